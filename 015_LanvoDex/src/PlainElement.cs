/*
 * PlainElement is a line end style that sets its ToPsLineStyle() result as the pen's line end, and
 * Clone copies its state through CopyTo.
 */
using System;

internal class PlainElement : LineEndStyle2
{
	public PlainElement()
	{
	}

	public override void ApplyTo(PenSettings pen)
	{
		pen.Transform.SetEnd(this.ToPsLineStyle());
	}

	public override LineEndStyle2 Clone()
	{
		PlainElement copy = new PlainElement();
		this.CopyTo(copy);
		return copy;
	}
}
