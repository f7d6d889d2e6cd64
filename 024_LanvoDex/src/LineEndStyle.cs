/// <summary>
/// Applies its settings to a Pen2 as a PsLineStyle, and clones itself through CopyTo.
/// </summary>
internal class LineEndStyle : LineEndStyleBase
{
	public override void ApplyTo(Pen2 pen)
	{
		pen.yzt().apbl(ToPsLineStyle());
	}

	public override LineEndStyleBase Clone()
	{
		LineEndStyle copy = new LineEndStyle();
		CopyTo(copy);
		return copy;
	}
}
