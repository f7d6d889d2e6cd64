/// <summary>
/// Holds document metadata strings and an ActionSettings container, and turns them into arrays of
/// ChildNode and ActionItem objects built from fixed identifier strings and values returned by
/// PdfNamedAction.b.
/// </summary>
internal class DocumentProperties : ElementBase {
	private string title;
	private string author;
	private string keywords;
	private string creator;
	private string producer;
	private ActionSettings container = null;
	public ActionSettings Container
	{
		get { return container; }
		set { container = value; }
	}
	public string Title
	{
		get { return title; }
		set { title = value; }
	}
	public string Author
	{
		get { return author; }
		set { author = value; }
	}
	public string Keywords
	{
		get { return keywords; }
		set { keywords = value; }
	}
	public string Creator
	{
		get { return creator; }
		set { creator = value; }
	}
	public string Producer
	{
		get { return producer; }
		set { producer = value; }
	}
	public ChildNode[] BuildNodes()
	{
		System.Collections.ArrayList obj = new System.Collections.ArrayList();
		// The same num is passed with every string this method gives to PdfNamedAction.b.
		int num = 3;
		obj.Add((object)new ChildNode("bm_\t90e74c0b-2215-4928-8a24-40b65856b07d", global::LanvoDex.Actions.PdfNamedAction.b("bm#[+", num), title, "bhxeihw~ln^pnidcdfIl`vv|y~"));
		obj.Add((object)new ChildNode("nm_\t1d4b04e1-ccaa-4ec4-b72f-ad8c71eac228", global::LanvoDex.Actions.PdfNamedAction.b("bm#[+", num), author, "bhxeihw~ln^pnidcdfIl`vv|y~"));
		// The first two nodes carry title and author as their values, while this third node takes
		// its value from PdfNamedAction.b rather than from a field.
		obj.Add((object)new ChildNode("{m_\tbddc9bd2-ba05-4244-bbd3-fe782a95d061", global::LanvoDex.Actions.PdfNamedAction.b("bm#[+", num), global::LanvoDex.Actions.PdfNamedAction.b("~m_\tmsrf", num), "bhxeihw~ln^pnidcdfIl`vv|y~"));
		// ToArray with typeof(ChildNode) yields a ChildNode array, so the as cast returns all
		// three nodes in insertion order.
		return obj.ToArray(typeof(ChildNode)) as ChildNode[];
	}
	public ActionItem[] BuildChildEntries()
	{
		int num = 19;
		// Exactly one item is returned, pairing the container cast to ElementBase with three
		// PdfNamedAction.b values; a null container stays null through the cast.
		return new ActionItem[1]
		{
			new ActionItem(global::LanvoDex.Actions.PdfNamedAction.b("gjjc", num), global::LanvoDex.Actions.PdfNamedAction.b("fhjxed", num), (ElementBase)container, global::LanvoDex.Actions.PdfNamedAction.b("gjq`II", num))
		};
	}
}
