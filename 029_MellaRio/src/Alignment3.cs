/// <summary>
/// Mode0 is 0, so it is the value of an uninitialized field.
/// </summary>
internal enum Alignment3
{
	Mode0 = 0x0,
	Mode1 = 0x1,
	Mode2 = 0x2,
}
