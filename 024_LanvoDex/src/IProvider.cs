/// <summary>
/// Positioned element that exposes a ChartAxis through Source.
/// </summary>
internal interface IProvider : IPositioned
{
	[System.Runtime.CompilerServices.SpecialName]
	ChartAxis Source();
}
