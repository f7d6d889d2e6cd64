/*
 * Handles a lookup by caching the context, its options and the document's layout, layout
 * parameters, warning callback and font provider in fields. It then passes every layout page, in
 * index order, to a LayoutPageAggregator together with those layout parameters. The result always
 * names the image/png media type.
 */
using WelriTec;

internal class ImageLayoutResolver : ILookupResolver
{
	private ImageExportOptions settings;

	private LayoutDocumentModel layoutDocument;

	private PdfExportState layoutParams;

	private IMessageHandler warningCallback;

	private FontSource fontProvider;

	private LookupContext context;

	public LookupResult Lookup(LookupContext context)
	{
		this.context = context;
		// The cast throws InvalidCastException when the context carries options of another type,
		// before any field below is set.
		settings = (ImageExportOptions)context.Options;
		WelriTec.Document document = context.method_12();
		layoutDocument = document.LayoutDocument;
		layoutParams = document.DocLayoutParamsInternal;
		warningCallback = document.WarningCallback;
		fontProvider = document.FontProvider;
		LayoutPageAggregator aggregator = new LayoutPageAggregator();
		int count = layoutDocument.method_7();
		for (int i = 0; i < count; i++)
		{
			CollectPage(aggregator, i);
		}
		return new LookupResult("image/png");
	}

	private void CollectPage(LayoutPageAggregator aggregator, int pageIndex)
	{
		PageLayoutCollector page = layoutDocument.method_6(pageIndex);
		aggregator.method_3(page, layoutParams);
	}
}
