/*
 * Combines two action targets: its total adds both children's totals over the same items, and its
 * text joins left and right around a separator from PdfNamedAction.b.
 */
using LanvoDex.Actions;

internal class CombinedAction : BinaryExpression
{
  public CombinedAction(ActionTarget left, ActionTarget right) : base(left, right)
  {
  }

  protected internal override double ComputeTotal(ItemCollection2 items)
  {
    return Left().ComputeTotal(items) + Right().ComputeTotal(items);
  }

  public override string ToString()
  {
    int a = 10;
    return string.Concat((object) Left(), (object) PdfNamedAction.b("", a), (object) Right());
  }
}
