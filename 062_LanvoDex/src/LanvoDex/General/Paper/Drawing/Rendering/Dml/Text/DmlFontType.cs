// DmlFontType: which of a DrawingML text run's four fonts (latin, ea, sym, cs) 062 RunProperties.ResolveFont picks. Held by no
// folder; written from its caller (the switch in ResolveFont), in the namespace it names; members as the caller names them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlFontType
    {
        Latin,
        EastAsian,
        Symbol,
        ComplexScript
    }
}
