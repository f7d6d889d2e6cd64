/// <summary>
/// Implements SettingsBag for one chart document. The value calculator is built once from the
/// storage of the document's parent. The primary and secondary colours and the font metrics are
/// asked of the context on every call, with the document passed in.
/// </summary>
internal class SeriesDataBinding : SettingsBag
{
	private readonly ChartDocument document;

	private readonly IContext context;

	private readonly ValueCalculatorBase calculator;

	public SeriesDataBinding(ChartDocument document, IContext context)
	{
		this.document = document;
		this.context = context;
		calculator = new MemoryValueStore(document.GetParent().GetStorage());
	}

	[System.Runtime.CompilerServices.SpecialName]
	ValueCalculatorBase SettingsBag.GetCalculator()
	{
		return calculator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	ColorValue SettingsBag.GetPrimaryColor()
	{
		return context.Resolver().GetPrimaryColor(document);
	}

	[System.Runtime.CompilerServices.SpecialName]
	ColorValue SettingsBag.GetSecondaryColor()
	{
		return context.Resolver().GetSecondaryColor(document);
	}

	[System.Runtime.CompilerServices.SpecialName]
	FontMetrics2 SettingsBag.GetFontMetrics()
	{
		return context.Options().GetFontMetrics(document);
	}
}
