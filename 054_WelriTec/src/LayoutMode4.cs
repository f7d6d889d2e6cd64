/// <summary>
/// Default aliases Mode1, while default(LayoutMode4) is Mode0 (zero).
/// </summary>
internal enum LayoutMode4 : int
{
	Mode0 = 0,
	Mode1 = 1,
	Default = Mode1,
}
