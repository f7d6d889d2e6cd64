/// <summary>
/// Each name gives the decimal value, so Flag320 is 0x140 (320). The values are not contiguous.
/// </summary>
internal enum FlagId
{
	Flag320 = 0x140,
	Flag321 = 0x141,
	Flag322 = 0x142,
	Flag323 = 0x143,
	Flag324 = 0x144,
	Flag325 = 0x145,
	Flag326 = 0x146,
	Flag327 = 0x147,
	Flag328 = 0x148,
	Flag329 = 0x149,
	Flag330 = 0x14a,
	Flag331 = 0x14b,
	Flag332 = 0x14c,
	Flag333 = 0x14d,
	Flag334 = 0x14e,
	Flag335 = 0x14f,
	Flag336 = 0x150,
	Flag383 = 0x17f,
	Flag448 = 0x1c0,
	Flag449 = 0x1c1,
}
