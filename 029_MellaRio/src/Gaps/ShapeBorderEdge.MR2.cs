// Other names under which the callers reach a border edge's colour and copy (CellFormat2.2.cs, ShapeBorderEdge).
internal partial class ShapeBorderEdge
{
	internal ColorSpec aybo
	{
		get
		{
			return ColorValue;
		}
		set
		{
			ColorValue = value;
		}
	}

	internal ColorSpec lineColor => ColorValue;

	internal ColorSpec FillColor => ColorValue;

	internal void aybs(ShapeBorderEdge other) => CopyFrom(other);

	internal ImageLayer GetLineStyle() => Pattern();

	internal void SetLineStyle(ImageLayer value) => Pattern(value);
}
