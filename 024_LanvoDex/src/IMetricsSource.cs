using LanvoDex.General.Render.Decode.Jpeg;

/// <summary>
/// Adds four float accessors to the base metrics contract.
/// </summary>
internal interface IMetricsSource : IBaseMetrics
{
	[System.Runtime.CompilerServices.SpecialName]
	float Tolerance();

	[System.Runtime.CompilerServices.SpecialName]
	float Ratio();

	[System.Runtime.CompilerServices.SpecialName]
	float Threshold();

	[System.Runtime.CompilerServices.SpecialName]
	float Offset();
}
