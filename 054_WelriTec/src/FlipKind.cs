internal enum FlipKind
{
	/// <summary>
	/// Four consecutive kinds, 0 to 3; Kind0 is the default value.
	/// </summary>
	Kind0 = 0,
	Kind1 = 1,
	Kind2 = 2,
	Kind3 = 3
}
