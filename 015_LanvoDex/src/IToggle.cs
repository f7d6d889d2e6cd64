/// <summary>
/// Reports a single enabled-or-disabled state through the IsEnabled method.
/// </summary>
interface IToggle
{
	bool IsEnabled();
}
