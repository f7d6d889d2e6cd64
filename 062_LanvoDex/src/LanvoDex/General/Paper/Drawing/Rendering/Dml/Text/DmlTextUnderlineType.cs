// DmlTextUnderlineType: a DrawingML text run's underline (u attribute) as 062 RunProperties keeps it (Underline; the font style
// gets Underline when it is not None). Held by no folder; written from its caller, in the namespace it names: only the member it uses.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlTextUnderlineType
    {
        None
    }
}
