/// <summary>
/// Holds three mutable language identifiers for bidirectional, East Asian and ASCII text, starting
/// at 1025, 2052 and 1033. The setters accept any short without checks.
/// </summary>
internal class LanguageIds
{
	private short bidiLanguageId = 1025;

	private short farEastLanguageId = 2052;

	private short asciiLanguageId = 1033;

	public short BidiLanguageId
	{
		get
		{
			return bidiLanguageId;
		}
		set
		{
			bidiLanguageId = value;
		}
	}

	public short FarEastLanguageId
	{
		get
		{
			return farEastLanguageId;
		}
		set
		{
			farEastLanguageId = value;
		}
	}

	public short AsciiLanguageId
	{
		get
		{
			return asciiLanguageId;
		}
		set
		{
			asciiLanguageId = value;
		}
	}
}
