/// <summary>
/// Mirrors a font name record: four ushort identifiers, a length and offset, and a string Value.
/// </summary>
internal struct FontNameInfo
{
	public ushort PlatformId;

	public ushort EncodingId;

	public ushort LanguageId;

	public ushort NameId;

	public ushort Length;

	public ushort Offset;

	public string Value;
}
