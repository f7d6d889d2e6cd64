/// <summary>
/// Style0 is 0, so default(ArrowStyle) and uninitialized fields give Style0.
/// </summary>
internal enum ArrowStyle
{
	Style0=0x0,
	Style1 = 0x1,
	Style2 =0x2,
	Style3 =0x3,
}
