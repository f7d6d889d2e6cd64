/// <summary>
/// Value1 is 1. A default field is Value0.
/// </summary>
internal enum ToggleKind
{
	Value0 = 0,
	Value1,
	// the bubble size: Formatter.ToFlagKind keeps GradientDirection.SizeByArea (0) as Value0, the rest (width) as Value1
	Area = Value0
}
