/// <summary>
/// Writes one object dictionary that refers to a sprᶎ object it owns by key. When its ResourceTree
/// has entries, the dictionary refers to the tree as well. Both children are then written right
/// after this object's own xref header. They are created in the constructor with the same context,
/// and the accessors expose them so callers can fill them before Write.
/// </summary>
internal class FontDescriptor2 : PdfObject2
{
	private sprᶎ widths;

	private ResourceTree names;

	internal FontDescriptor2(FontContext2 context)
		: base(context)
	{
		owner = context;
		widths = new sprᶎ(context);
		names = new ResourceTree(context);
	}

	public override void Write(CrossReferenceWriter writer)
	{
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRzaC", 5), LanvoDex.Actions.PdfNamedAction.DecryptString("tNrNAtaLrRtNO", 5));
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRzaC", 5), widths.get_ResourceKey());
		// An empty tree adds no keys to the dictionary, though its WriteNodes call below still
		// runs.
		if (!names.IsEmpty())
		{
			writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRzaC", 5), LanvoDex.Actions.PdfNamedAction.DecryptString("tNrNu", 5));
			writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRzaC", 5), names.ᜀ());
		}
		writer.WriteSeparator();
		writer.WriteXrefHeader();
		widths.Write(writer);
		names.WriteNodes(writer);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᶎ Widths()
	{
		return widths;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ResourceTree Names()
	{
		return names;
	}
}
