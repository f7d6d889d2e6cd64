/// <summary>
/// Orders entries by where they come from in the stylesheets: a CssError source plus line, column
/// and ordinal. Within one source, CompareTo looks only at lines. Across sources, it finds each
/// source's root IndexedSourceInfo, walking import parents through ood(), and orders first by the
/// roots' sit(). It then orders by the import lines, with import-derived entries placed before the
/// root's own entries.
/// </summary>
internal class SourceOrderKey : System.IComparable<SourceOrderKey> {
	public SourceOrderKey(CssError source, int line, int column, int ordinal)
	{
		this.line = line;
		this.column = column;
		this.ordinal = ordinal;
		this.source = source;
	}

	public CssError Source
	{
		get
		{
			return this.source;
		}
	}

	public int Ordinal
	{
		get
		{
			return this.ordinal;
		}
	}

	public int Line
	{
		get
		{
			return this.line;
		}
	}

	public int Column
	{
		get
		{
			return this.column;
		}
	}

	public static SourceOrderKey Default
	{
		get
		{
			return new SourceOrderKey(CssError.ony(), 0, 0, 0);
		}
	}

	public int CompareTo(SourceOrderKey other)
	{
		// Column and ordinal are never compared, so two keys on the same line of one source
		// compare as equal.
		if (this.source.Equals(other.source))
		{
			return this.Line.CompareTo(other.Line);
		}
		IndexedSourceInfo indexed = SourceOrderKey.GetIndexedSource(this.source);
		IndexedSourceInfo otherIndexed = SourceOrderKey.GetIndexedSource(other.source);
		int num = indexed.sit().CompareTo(otherIndexed.sit());
		if (num != 0)
		{
			return num;
		}
		// When both sources are imports under the same root, the lines reported by their ooc()
		// values decide the order.
		if (this.source.__n9400f1b21cb527d7fa3d3eab() == CssError.SourceType.Import && other.source.__n9400f1b21cb527d7fa3d3eab() == CssError.SourceType.Import)
		{
			return (this.source as StyleSource).ooc().Line.CompareTo((other.source as StyleSource).ooc().Line);
		}
		// For example, with a shared root where this source is Indexed and the other is an Import,
		// the result is 1, so this key sorts after the imported one.
		if (this.source.__n9400f1b21cb527d7fa3d3eab() != CssError.SourceType.Import)
		{
			return 1;
		}
		return -1;
	}

	private static IndexedSourceInfo GetIndexedSource(CssError source)
	{
		if (source.__n9400f1b21cb527d7fa3d3eab() == CssError.SourceType.Indexed)
		{
			return source as IndexedSourceInfo;
		}
		if (source.__n9400f1b21cb527d7fa3d3eab() != CssError.SourceType.Import)
		{
			return null;
		}
		StyleSource import = source as StyleSource;
		// The loop climbs parent links while a parent isn't Indexed, then returns the first
		// Indexed parent it finds.
		while (import.ood().__n9400f1b21cb527d7fa3d3eab() != CssError.SourceType.Indexed)
		{
			import = import.ood() as StyleSource;
		}
		return import.ood() as IndexedSourceInfo;
	}

	public override string ToString()
	{
		// The source is added as a fourth format argument only when its onx() text is non-empty.
		if (string.IsNullOrEmpty(this.source.onx()))
		{
			return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 3), this.line, this.column, this.ordinal);
		}
		return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 3), new object[]
		{
			this.line,
			this.column,
			this.ordinal,
			this.source
		});
	}

	private CssError source;

	private int ordinal;

	private int line;

	private int column;
}
