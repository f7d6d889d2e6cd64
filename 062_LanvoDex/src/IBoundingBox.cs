/// <summary>
/// Renderable item that exposes float left, top, right and bottom coordinates through
/// accessor-style methods.
/// </summary>
internal interface IBoundingBox : IRenderable
{
	[System.Runtime.CompilerServices.SpecialName]
	float Left();

	[System.Runtime.CompilerServices.SpecialName]
	float Top();

	[System.Runtime.CompilerServices.SpecialName]
	float Right();

	[System.Runtime.CompilerServices.SpecialName]
	float Bottom();
}
