/// <summary>
/// Supplies an IDataBlock, and IDataBlock in turn exposes its provider.
/// </summary>
internal interface IContextProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	IDataBlock Data();
}
