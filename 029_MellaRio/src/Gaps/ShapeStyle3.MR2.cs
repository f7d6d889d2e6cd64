// Other names under which the shape renderers read and set the line style's settings (ShapeStyle3.cs).
using System.Drawing;

internal partial class ShapeStyle3
{
	internal bool avic() => IsActive;

	internal Color avif() => BorderColor;

	internal float avij() => BorderWidth;

	// start and end arrow heads
	internal PaperSize2 avik() => Offset;

	internal void avid(PaperSize2 value) => Offset = value;

	internal PaperSize2 avin() => Origin;

	internal void avig(PaperSize2 value) => Origin = value;
}
