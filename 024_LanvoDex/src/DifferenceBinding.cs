/*
 * For a data point, takes the first operand's value minus the second's, and describes itself as
 * the two operands joined by a string from PdfNamedAction.b.
 */
using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
internal class DifferenceBinding : DifferenceBase
{
    public DifferenceBinding(Length2 A_0, Length2 A_1) : base(A_0, A_1)
    {
    }
    protected internal override double GetValue(DataPoint3 A_0)
    {
        return ᜁ().ᜀ(A_0) - ᜂ().ᜀ(A_0);
    }
    public override string Describe()
    {
        int @namespace = 3;
        return ᜁ() + LanvoDex.Actions.PdfNamedAction.b("", @namespace) + ᜂ();
    }
}
