/*
 * Divides the left target's ratio by the right target's ratio, both computed over the same items,
 * and prints itself as the left operand, a string from PdfNamedAction.b, then the right operand.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

using LanvoDex.Actions;

internal class RatioCalculator : BinaryExpression
{
    public RatioCalculator(ActionTarget left, ActionTarget right) : 
      base(left, right)
    {
    }

    protected internal override double GetRatio(ItemCollection2 items)
    {
        // This is double division, so a zero right ratio gives infinity or NaN instead of
        // throwing.
        return GetLeft().GetRatio(items) / GetRight().GetRatio(items);
    }

    public override string ToString()
    {
	   int v = 4;
        return GetLeft() + PdfNamedAction.b("", v) + GetRight();
    }
}
