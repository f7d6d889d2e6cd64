/// <summary>
/// Supplies one string through GetText, with no null rule stated.
/// </summary>
internal interface ITextSource
{
	[System.Runtime.CompilerServices.SpecialName]
	string GetText();
}
