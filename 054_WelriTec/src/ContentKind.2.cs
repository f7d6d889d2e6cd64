internal enum ContentKind
{
	/// <summary>
	/// Three consecutive kinds, 0 to 2; Kind0 is the zero default.
	/// </summary>
	Kind0 = 0,
	Kind1 = 1,
	Kind2 = 2
}
