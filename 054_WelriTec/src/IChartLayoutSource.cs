/// <summary>
/// Supplies one ChartLayoutKind value, read through the GetLayoutKind method.
/// </summary>
internal interface IChartLayoutSource
{
	[System.Runtime.CompilerServices.SpecialName]
	ChartLayoutKind GetLayoutKind();
}
