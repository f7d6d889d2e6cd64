// Other names under which the shape renderers read and set the line style's settings (ShapeStyle3.cs).
using System.Drawing;

internal partial class ShapeStyle3
{
	internal bool avic() => IsActive();

	internal Color avif() => BorderColor();

	internal float avij() => BorderWidth();

	// start and end arrow heads
	internal ArrowHead avik() => Offset();

	internal void avid(ArrowHead value) => Offset(value);

	internal ArrowHead avin() => Origin();

	internal void avig(ArrowHead value) => Origin(value);
}
