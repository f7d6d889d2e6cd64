// 015 OptimizerSettings is the CFF Top DICT (its fields in operator order: UnderlinePosition -100, UnderlineThickness 50, PaintType,
// CharstringType 2, FontMatrix, UniqueID, FontBBox, ..., CIDCount 8720); xpw is the callers' name (015 PdfFont2's glyph reader mode,
// DocumentLoader's subroutine bias test `== 1`) of the CharstringType, the field Precision.
internal partial class OptimizerSettings
{
    public int xpw
    {
        get { return Precision; }
    }
}
