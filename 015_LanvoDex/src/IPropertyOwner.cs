/// <summary>
/// Exposes a SettingsBag that holds this object's settings.
/// </summary>
internal interface IPropertyOwner
{
	[System.Runtime.CompilerServices.SpecialName]
	SettingsBag Settings();
}
