using System;

internal class PlainElement : LineEndStyle2
{
	public PlainElement()
	{
	}

	public override void __n4e07408562bedb8b60ce05c1(PenSettings pen)
	{
		pen.Transform.akeq(this.ToPostScriptStyle());
	}

	public override LineEndStyle2 Clone()
	{
		PlainElement copy = new PlainElement();
		this.CopyTo(copy);
		return copy;
	}
}
