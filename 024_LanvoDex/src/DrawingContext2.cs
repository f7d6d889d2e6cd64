/// <summary>
/// Holds a pen, which is created as a SolidPen on first read if none is set, and a length. Layout
/// pairs the pen's value for a resolver and encoding with the length in a Point2. LayoutAt uses a
/// given offset instead of the length.
/// </summary>
class DrawingContext2
{
	private Pen2 pen;

	public Pen2 Pen
	{
		get { return pen ?? (pen = new SolidPen()); }
		set { pen = value; }
	}

	public GradientStopOffset Length
	{
		get { return length; }
		set { length = value; }
	}

	public DrawingContext2 Clone()
	{
		var ret = new DrawingContext2();
		ret.Pen = Pen.__n6b51d431df5d7f141cbececc();
		ret.Length = Length;
		return ret;
	}

	public Point2 Layout(IThemeResolver resolver, Encoding2 encoding)
	{
		return new Point2(Pen.__n6b86b273ff34fce19d6b804e(resolver, encoding), (float)Length.agdm());
	}

	public Point2 LayoutAt(float offset, IThemeResolver resolver, Encoding2 encoding)
	{
		return new Point2(Pen.__n6b86b273ff34fce19d6b804e(resolver, encoding), offset);
	}

	private GradientStopOffset length = new GradientStopOffset();
}
