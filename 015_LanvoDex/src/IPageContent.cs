/// <summary>
/// Owner-referencing content that exposes a ChartAxis source.
/// </summary>
internal interface IPageContent : IOwnerRef
{
	[System.Runtime.CompilerServices.SpecialName]
	ChartAxis Source();
}
