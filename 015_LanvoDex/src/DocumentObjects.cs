/// <summary>
/// Holds five document-level objects. Catalog and Trailer have no setters and are created empty on
/// first read, so callers never see them as null. Info, Encryption and Security are plain
/// properties that stay null until assigned.
/// </summary>
internal class DocumentObjects
{
	private ElementConfig catalog;

	private ChartDocument2 trailer;

	private PlotLayout info;

	private NamedActionState encryption;

	private SeriesTextSource security;

	internal PlotLayout Info
	{
		get { return info; }
		set { info = value; }
	}

	internal NamedActionState Encryption
	{
		get { return encryption; }
		set { encryption = value; }
	}

	internal ElementConfig Catalog
	{
		get
		{
			if (catalog == null)
			{
				catalog = new ElementConfig();
			}
			return catalog;
		}
	}

	internal SeriesTextSource Security
	{
		get { return security; }
		set { security = value; }
	}

	internal ChartDocument2 Trailer
	{
		get
		{
			if (trailer == null)
			{
				trailer = new ChartDocument2();
			}
			return trailer;
		}
	}
}
