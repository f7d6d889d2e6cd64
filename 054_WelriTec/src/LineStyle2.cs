/// <summary>
/// Default aliases Style0, since both are zero; the styles run 0 to 5.
/// </summary>
internal enum LineStyle2
{
	Style0 = 0,
	Style1 = 1,
	Style2 = 2,
	Style3 = 3,
	Style4 = 4,
	Style5 = 5,
	Default = 0,
}
