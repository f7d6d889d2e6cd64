/// <summary>
/// A key-value block tied to an IContextProvider: Bind associates a value with a key, and Resolve
/// looks one up.
/// </summary>
internal interface IDataBlock
{
	[System.Runtime.CompilerServices.SpecialName]
	IContextProvider Provider();

	[System.Runtime.CompilerServices.SpecialName]
	void SetProvider(IContextProvider provider);

	object Resolve(object key);

	void Bind(object key, object value);
}
