/// <summary>
/// Serves the ISegmentStyle members for one document. Style returns a DefaultFontCache that the
/// constructor builds once from the document. The two Brush2 members call GetProvider and Brush
/// calls GetHost, and each passes the stored document on every call, so the font cache is the only
/// result kept between calls.
/// </summary>
internal class FontResourceProvider : ISegmentStyle
{
	private readonly DocumentModel document;

	private readonly IHostProvider2 hostProvider;

	private readonly FontCache fontCache;

	public FontResourceProvider(DocumentModel A_0, IHostProvider2 A_1)
	{
		document = A_0;
		hostProvider = A_1;
		fontCache = new DefaultFontCache(A_0.urn().abiq());
	}

	[System.Runtime.CompilerServices.SpecialName]
	FontCache ISegmentStyle.Style()
	{
		return fontCache;
	}

	[System.Runtime.CompilerServices.SpecialName]
	Brush2 ISegmentStyle.__nef2d127de37b942baad06145()
	{
		return hostProvider.GetProvider().__n5feceb66ffc86f38d952786c(document);
	}

	[System.Runtime.CompilerServices.SpecialName]
	Brush2 ISegmentStyle.End()
	{
		return hostProvider.GetProvider().__n6b86b273ff34fce19d6b804e(document);
	}

	[System.Runtime.CompilerServices.SpecialName]
	FontMetrics ISegmentStyle.Brush()
	{
		return hostProvider.GetHost().__n5feceb66ffc86f38d952786c(document);
	}
}
