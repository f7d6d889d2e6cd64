internal enum GroupKind
{
	/// <summary>
	/// Four consecutive groups, 0 to 3; Group0 is the default value.
	/// </summary>
	Group0 = 0,
	Group1 = 1,
	Group2 = 2,
	Group3 = 3
}
