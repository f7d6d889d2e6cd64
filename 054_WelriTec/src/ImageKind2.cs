/// <summary>
/// Even codes 0, 2 and 6 through 14; 4 has no name.
/// </summary>
internal enum ImageKind2
{
	Kind0 = 0,
	Kind2 = 0x2,
	Kind6 = 0x6,
	Kind8 = 0x8,
	Kind10 = 0xA,
	Kind12 = 0xC,
	Kind14 = 0xE
}
