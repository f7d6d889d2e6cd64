/// <summary>
/// Builds a custom XML node from the reader's current element. The namespace URI and local name are
/// set first. Each further item the reader yields either sets the node's prefix, when it matches
/// one specific URI and name pair, or is added to the node's properties.
/// </summary>
internal class RangeCopier
{
	private RangeCopier()
	{
	}

	internal static CustomXmlNode CopyRange(DocumentContext3 context, CustomXmlContainer container)
	{
		DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
		CustomXmlNode obj = new CustomXmlNode(context.__n5feceb66ffc86f38d952786c(), container);
		obj.SetUri(reader.jgd());
		obj.SetLocalName(reader.jgj());
		while (reader.jgo())
		{
			if (reader.jgd() == LocalString.xb59d && reader.jgj() == LocalString.xb59e)
			{
				obj.SetPrefix(reader.jgf());
			}
			else
			{
				HyperlinkInfo item = new HyperlinkInfo(reader.jgd(), reader.jgj(), reader.jgf());
				obj.GetProperties().kbs(item);
			}
		}
		return obj;
	}
}
