/// <summary>
/// A single boolean enabled flag that can be read and written through Get and Set methods.
/// </summary>
internal interface IToggle
{
	[System.Runtime.CompilerServices.SpecialName]
	bool GetEnabled();
	[System.Runtime.CompilerServices.SpecialName]
	void SetEnabled(bool value);
}
