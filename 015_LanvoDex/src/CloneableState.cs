/*
 * Applies a value taken from this element to the pen's wcc() result, and clones by copying state
 * through kns.
 */
using System.Windows;
using System.Windows.Controls;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class CloneableState : ElementBase2
{
	public override void Apply(Pen2 pen)
	{
		pen.wcc().akbh(this.knu());
	}

	public override ElementBase2 Clone()
	{
		CloneableState clone = new CloneableState();
		this.kns(clone);
		return clone;
	}
}
