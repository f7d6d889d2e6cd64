/// <summary>
/// None and Default are both -1, so default(SpacingUnit), which is 0, is Value0, not Default.
/// </summary>
internal enum SpacingUnit : int
{
	None = -1,
	Value0 = 0,
	Value1 = 1,
	Default = -1 
}
