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
	// the line properties: TestFlag looks the number up in the shape's property table (MS-ODRAW lineColor 0x01C0, lineOpacity 0x01C1)
	LineColor = Flag448,
	LineOpacity = Flag449,
	// the ten adjust values: EnumTextConverter2.KindToName names ten options by text index 0-9, ShapeConverter keeps the property codes 327-336
	// (MS-ODRAW adjustValue 0x0147 to adjust10Value 0x0150)
	Option1 = Flag327,
	Option2 = Flag328,
	Option3 = Flag329,
	Option4 = Flag330,
	Option5 = Flag331,
	Option6 = Flag332,
	Option7 = Flag333,
	Option8 = Flag334,
	Option9 = Flag335,
	Option10 = Flag336,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Unknown = 450
}
