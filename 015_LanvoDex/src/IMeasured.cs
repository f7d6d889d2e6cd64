/// <summary>
/// Reports a float opacity and a list of IStyle entries.
/// </summary>
internal interface IMeasured
{
	[System.Runtime.CompilerServices.SpecialName]
	float Opacity();

	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.Generic.IList<IStyle> Styles();
}
