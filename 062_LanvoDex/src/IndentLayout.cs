internal class IndentLayout : IMeasureSource
{
	readonly double indentSize;

	public IndentLayout(double indentSize)
	{
		this.indentSize = indentSize;
	}

	public double Measure(ColorSource source)
	{
		return indentSize;
	}

	public LayoutSize Convert(LayoutSize size)
	{
		Dimensions3D succ = new Dimensions3D();
		succ.SetDepth(indentSize);

		double scale = 0d;
		if (size.Scale() != 0d)
			scale = succ.GetDepth() / size.Scale();

		succ.SetWidth(size.Horizontal() * scale);
		succ.SetHeight(size.Vertical() * scale);
		return succ;
	}
}
