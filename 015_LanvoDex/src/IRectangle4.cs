/// <summary>
/// Exposes a rectangle's four edges as doubles: left, top, right and bottom, in that declared
/// order.
/// </summary>
internal interface IRectangle4
{
	[System.Runtime.CompilerServices.SpecialName]
	double Left();

	[System.Runtime.CompilerServices.SpecialName]
	double Top();

	[System.Runtime.CompilerServices.SpecialName]
	double Right();

	[System.Runtime.CompilerServices.SpecialName]
	double Bottom();
}
