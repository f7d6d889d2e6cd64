// DmlCapitalization: a DrawingML text run's capitalization (cap attribute) as 062 RunProperties keeps it (Capitalization get/set
// through its property map). Held by no folder; written from its caller, in the namespace it names; the caller names no member.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlCapitalization
    {
    }
}
