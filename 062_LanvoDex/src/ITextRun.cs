// 015's font-face interface, named ITextRun by its callers (TrueTypeParser/Type1FontLoader/ObjectConverter return it, FontLoader2.Program,
// ITextState.TextFont, IStyledElement) and implemented by DocumentFont, PdfFont2 and OpenTypeFace. No folder holds it; its slots are 062
// IFontFace's in 015's names and types (FamilyName = Family, PostScriptName and FullName = Name: the faces keep one face name, which
// OpenTypeFace.SetFamilyName writes as both the FullName and PostScriptName records; Ascent = Pen, Descent = Outline,
// Metrics = Transform, Encoding = Metrics, Glyphs = Glyph, GlyphNames = GetChars, Charset = Encoding). Text is the style name
// (OpenTypeFace/PdfFont2 SetStyleName; the FontSubfamily record), which IFontFace has no slot for. Only the slots the three faces
// name alike are listed; the face key (IFontFace.Name) and measuring slots stand under a different name in each of them. The glyph lookup
// GetGlyphPage is PdfFont2's name (FontLoader2.Program calls it); DocumentFont (FindGlyph) and OpenTypeFace (GetGlyph) forward to theirs.
using LanvoDex.General.Paper.Font.Common;

internal interface ITextRun
{
    string Family();
    string Name();
    FontStyle Style();
    string Text();
    CultureNameTable Pen();
    CultureNameTable Outline();
    FontEncoding2 Transform();
    CostModel Metrics();
    CharMapBase Glyph();
    ValueBase[] GetChars();
    GlyphIDTypeEnum GlyphIdType();
    NamePair2 Encoding();
    GlyphPage GetGlyphPage(ValueBase glyphId);
}
