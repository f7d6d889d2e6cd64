/// <summary>
/// Returns a stored value as an object.
/// </summary>
internal interface IValueProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	object GetValue();
}
