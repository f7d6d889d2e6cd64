/// <summary>
/// Reports whether a value is set and whether it has a value, and sets the value raw or normally.
/// </summary>
internal interface IFlaggedValue
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsSet();

	[System.Runtime.CompilerServices.SpecialName]
	bool HasValue();

	void SetRaw(string value);

	void SetValue(string value);
}
