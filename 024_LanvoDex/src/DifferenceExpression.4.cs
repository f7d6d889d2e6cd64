/*
 * Computes a difference from a context by calling ᜀ on the objects from ᜁ() and ᜂ(), and describes
 * itself by joining both around a looked-up string.
 */
using System.Linq;

internal class DifferenceExpression : sprṍ
{
    public DifferenceExpression(sprỎ left, sprỎ right) : base(left, right)
    {
    }

    protected internal override double GetDifference(sprẦ context)
    {
      // The order of subtraction matters: values 5 and 3 give 2, and swapped they give -2.
      return this.ᜁ().ᜀ(context) - this.ᜂ().ᜀ(context);
    }

    public override string Describe()
    {
        int i = 4;
        return string.Concat((object)this.ᜁ(), (object)LanvoDex.Actions.PdfNamedAction.b("", i), (object)this.ᜂ());
    }
}
