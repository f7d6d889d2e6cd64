internal interface PropertyHolderBase : DataSourceBase
{
	/// <summary>
	/// Adds a hidden flag on top of DataSourceBase.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool IsHidden();
}
