internal enum DisplayKind
{
	/// <summary>
	/// Six consecutive display kinds, 0 to 5; Display0 is the default value.
	/// </summary>
	Display0 = 0,
	Display1 = 1,
	Display2 = 2,
	Display3 = 3,
	Display4 = 4,
	Display5 = 5
}
