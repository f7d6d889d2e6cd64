/// <summary>
/// Three layout values, 0 to 2; Default aliases Value0, so default(LayoutModes) equals Default.
/// </summary>
internal enum LayoutModes : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Default = 0 
}
