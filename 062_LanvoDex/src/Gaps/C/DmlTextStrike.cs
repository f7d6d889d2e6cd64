// DmlTextStrike: a DrawingML text run's strikethrough (strike attribute) as 062 RunProperties keeps it (Strikethrough; the font
// style gets Strikeout when it is not NoStrike). Held by no folder; written from its caller, in the namespace it names: only the member it uses.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlTextStrike
    {
        NoStrike
    }
}
