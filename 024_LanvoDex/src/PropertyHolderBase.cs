internal interface PropertyHolderBase : IEncoding
{
	/// <summary>
	/// Adds a hidden flag on top of IEncoding.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool IsHidden();
}
