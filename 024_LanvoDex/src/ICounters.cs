/// <summary>
/// Exposes three integer readings: a count, a capacity and a size.
/// </summary>
internal interface ICounters
{
	[System.Runtime.CompilerServices.SpecialName]
	int Count();

	[System.Runtime.CompilerServices.SpecialName]
	int Capacity();

	[System.Runtime.CompilerServices.SpecialName]
	int Size();
}
