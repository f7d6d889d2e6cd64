/// <summary>
/// Builds a PrintOptions with the given caption and adds it to the worksheet's Protection2
/// collection before reading the document, so it is added even when parsing stops early. Parsing
/// stops early when the document has zero or several ds:schemaRef elements. For the single
/// schemaRef, a fixed uri value clears SelectableState and a fixed itemID value clears
/// PrintableState.
/// </summary>
internal class PageInfoLoader
{
	private ItemIndex itemIndex;
	private Worksheet2 worksheet;
	private string caption;
	private System.Xml.XmlDocument document;
	internal PageInfoLoader(ItemIndex index, string caption)
	{
		itemIndex = index;
		worksheet = index.Schema;
		this.caption = caption;
	}

	internal void Parse(System.Xml.XmlDocument document)
	{
		this.document = document;
		LoadInfo();
	}

	private void LoadInfo()
	{
		PrintOptions options;
		System.Xml.XmlNodeList nodes;
		System.Xml.XmlElement element;
		string uri;
		string itemId;
		options = new PrintOptions();
		options.Caption = caption;
		worksheet.Protection2().AddItem(options);
		nodes = document.GetElementsByTagName("ds:schemaRef");
		if (nodes == null)
		{
			return;
		}
		if (nodes.Count != 1)
		{
			return;
		}
		element = (System.Xml.XmlElement)nodes[0];
		uri = EnumTextConverter2.GetAttributeValue(element, "ds:uri");
		if (uri == "http://schemas.microsoft.com/2003/10/Serialization/Arrays")
		{
			options.SelectableState = false;
		}
		itemId = EnumTextConverter2.GetAttributeValue(element, "ds:itemID");
		if (itemId == "{00000000-0000-0000-0000-000000000000}")
		{
			options.PrintableState = false;
		}
	}
}
