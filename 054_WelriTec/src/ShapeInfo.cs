/// <summary>
/// Holds the gathered settings of one shape as plain fields. Position and size are doubles,
/// wrapping is two enums and there are two flags; most other settings are strings kept with no
/// parsing or checks. Only Style gets a value at construction, a new ShapeStyle2, so every string
/// field starts null and the numbers start at zero.
/// </summary>
internal class ShapeInfo
{
	internal ShapeStyle2 Style;
	internal int ZIndex;
	internal string Id;
	internal string Label;
	internal string Href;
	internal string Src;
	internal string Alt;
	internal string Caption;
	internal string Tooltip;
	internal double Left;
	internal double Top;
	internal double Width;
	internal double Height;
	internal string Rotation;
	internal string Flip;
	internal string ContainerId;
	internal string Layer;
	internal string Visibility;
	internal string Anchor;
	internal WelriTec.Documents.TextWrappingStyle WrapStyle;
	internal WelriTec.Documents.TextWrappingType WrapType;
	internal string Tag;
	internal string Group;
	internal string LinkTarget;
	internal string Description;
	internal string Fill;
	internal string Stroke;
	internal string Shadow;
	internal string Glow;
	internal string Reflection;
	internal string Outline;
	internal string Bounds;
	internal string Margin;
	internal string Padding;
	internal string Spacing;
	internal string Ruler;
	internal string Guide;
	internal string Grid;
	internal string Snap;
	internal bool IsLocked;
	internal string Origin;
	internal string Pivot;
	internal string Axis;
	internal string Scale;
	internal bool IsHidden;

	internal ShapeInfo()
	{
		Style = new ShapeStyle2();
	}

}
