/// <summary>
/// Four values in a row from 0x2000, so a zero default names no member.
/// </summary>
internal enum RevisionKind
{
	Value0 = 0x2000,
	Value1 = 0x2001,
	Value2 = 0x2002,
	Value3 = 0x2003
}
