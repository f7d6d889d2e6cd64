/// <summary>
/// Exposes one boolean, GetIsAvailable, read through a plain method call.
/// </summary>
internal interface IAvailability
{
	[System.Runtime.CompilerServices.SpecialName]
	bool GetIsAvailable();
}
