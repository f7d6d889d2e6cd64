/// <summary>
/// Unknown is zero, so an unset LayoutState reads as Unknown.
/// </summary>
internal enum LayoutState
{
	Unknown = 0,
	Fitted = 1,
	NotFitted = 2,
	Splitted = 3,
	Breaked = 4,
}
