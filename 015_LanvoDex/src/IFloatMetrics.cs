/// <summary>
/// A graphics object that exposes four float values (scale, offset, tolerance and weight), which
/// are read-only through this interface.
/// </summary>
internal interface IFloatMetrics : IGraphicsBase
{
	[System.Runtime.CompilerServices.SpecialName]
	float Scale();

	[System.Runtime.CompilerServices.SpecialName]
	float Offset();

	[System.Runtime.CompilerServices.SpecialName]
	float Tolerance();

	[System.Runtime.CompilerServices.SpecialName]
	float Weight();
}
