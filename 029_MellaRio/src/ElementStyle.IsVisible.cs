// Other names under which the chart renderers reach the chart line style's accessors (ElementStyle.cs).
using System.Drawing;

internal partial class ElementStyle
{
	internal bool IsVisible() => GetVisible();

	internal TextAlign GetKind() => GetMode();

	internal void SetAlignment(TextAlign value) => SetMode(value);

	internal void SetColor(Color value) => LineColor(value);
}
