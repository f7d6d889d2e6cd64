// DmlTextStrike: a DrawingML text run's strikethrough (strike attribute) as 062 RunProperties keeps it (Strikethrough; the font
// style gets Strikeout when it is not No; 062 RunPropertyDefaults' default). Held by no folder; written from its callers, in the namespace they name: only
// the member they use, under the name of the code's own table (015 DmlTextReader.ReadStrike: No, Single, Double; ECMA-376 ST_TextStrikeType).
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlTextStrike
    {
        No
    }
}
