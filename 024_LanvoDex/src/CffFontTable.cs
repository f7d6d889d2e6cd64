/// <summary>
/// A font table for CFF data. After the base parse, it seeks the reader to the table offset and
/// keeps the source that Duplicate returns from the file's stream source, seeked to that same
/// offset. Font calls EnsureLoaded before returning it.
/// </summary>
internal class CffFontTable : FontTable
{
	public CffFontTable(GlyphIdentifier identifier, uint checkSum, uint offset, uint length) : base(identifier, checkSum, offset, length)
	{
	}

	protected override void ParseFontData(GlyphDataReader reader)
	{
		base.ParseFontData(reader);
		reader.Seek((long)this.GetOffset());
		this.font = (DataSource)this.GetFile().GetStream().GetSource().Duplicate();
		this.font.Seek((long)this.GetOffset());
	}

	internal override void ReadFrom(GlyphDataReader reader)
	{
		base.ReadTable(reader);
	}

	public DataSource Font
	{
		get
		{
			this.EnsureLoaded();
			return this.font;
		}
	}

	public const string CffTag = "cff";

	public const string CffName = "cff";

	private DataSource font;
}
