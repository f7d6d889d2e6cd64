/// <summary>
/// Supplies an IFlagHolder whose IsSet reports the flag.
/// </summary>
internal interface IFlagProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	IFlagHolder Flag();
}
