/// <summary>
/// Version numbers, ascender, descender, line gap, style and a family name.
/// </summary>
internal struct TableHeader
{
	public ushort Major;

	public ushort Minor;

	public ushort Ascender;

	public ushort Descender;

	public ushort LineGap;

	public ushort Style;

	public string Family;
}
