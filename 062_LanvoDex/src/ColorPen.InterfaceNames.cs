// ColorPen's pen, brush and width (properties NativePen, Color, Opacity) under the method names of its interface IOpacity, which
// the PS canvas calls (PageRenderer4.PaintShape: GetPen(), SetOpacity/GetOpacity for the line width).
internal partial class ColorPen
{
	object IOpacity.GetPen()
	{
		return this.NativePen;
	}

	IByteProperty IOpacity.Color()
	{
		return this.Color;
	}

	float IOpacity.GetOpacity()
	{
		return this.Opacity;
	}

	void IOpacity.SetOpacity(float value)
	{
		this.Opacity = value;
	}
}
