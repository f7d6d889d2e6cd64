/// <summary>
/// Width reports the size of the font's optional table, or 0 when that table is absent. HasText
/// reports whether the cmap has any subtable for the identifier pair (3, 0).
/// </summary>
internal class MeasureSource : FontFlags2
{
	private TrueTypeFont font;

	internal MeasureSource(TrueTypeFont font)
	{
		this.font = font;
	}

	public long Width()
	{
		long result;
		if (this.font.GetTables().OptionalTable() == null)
		{
			result = 0L;
		}
		else
		{
			result = this.font.GetTables().OptionalTable().Size();
		}
		return result;
	}

	public bool HasText()
	{
		return this.font.GetTables().CmapTable().FindSubtables((ushort)3, (ushort)0).Length > 0;
	}
}
