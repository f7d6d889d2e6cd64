/// <summary>
/// Provides an IResourceLoader header and a ParentContext2 context.
/// </summary>
internal interface IElementSource
{
	[System.Runtime.CompilerServices.SpecialName]
	IResourceLoader Header();

	[System.Runtime.CompilerServices.SpecialName]
	ParentContext2 Context();
}
