/// <summary>
/// Visual exposing a float range through MinValue and MaxValue.
/// </summary>
internal interface IMetricsSource : IVisualBase
{
	[System.Runtime.CompilerServices.SpecialName]
	float MinValue();
	[System.Runtime.CompilerServices.SpecialName]
	float MaxValue();
}
