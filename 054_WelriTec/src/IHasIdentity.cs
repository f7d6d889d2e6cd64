internal partial interface IHasIdentity
{
	/// <summary>
	/// Each implementer supplies its LayoutInfo through this single method.
	/// </summary>
	LayoutInfo Identity();
}
