/// <summary>
/// Holds one PageCounter, hands rendering to it, reports no elements, and pairs it with a resolved
/// named action in a one-item NamedEntry array.
/// </summary>
internal class WorkbookPart : ElementBase
{
	private PageCounter registry = new PageCounter();

	public PageCounter Registry() => registry;

	public ElementEntry[] GetElements()
	{
		return new ElementEntry[0];
	}

	/// <summary>
	/// This explicit interface member forwards to the public method.
	/// </summary>
	ElementEntry[] ElementBase.GetElements()
	{
		return GetElements();
	}

	public NamedEntry[] BuildNamedEntries()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		arrayList.Add(new NamedEntry(LanvoDex.Actions.PdfNamedAction.Resolve("", 7), registry));
		return (NamedEntry[])arrayList.ToArray(typeof(NamedEntry));
	}

	public void Render(WordDocument document, ApplyContext context)
	{
		registry.Render(document, context);
	}
}
