/// <summary>
/// Three consecutive styles, 0 to 2; Style0 is the default value.
/// </summary>
internal enum LineCapStyle
{
	Style0 = 0,
	Style1 = 1,
	Style2 = 2
}
