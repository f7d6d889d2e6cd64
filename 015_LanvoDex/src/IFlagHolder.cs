/// <summary>
/// Reports a single boolean flag through IsSet.
/// </summary>
internal interface IFlagHolder
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsSet();
}
