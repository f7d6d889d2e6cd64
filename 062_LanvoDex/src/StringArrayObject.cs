/// <summary>
/// Writes a PDF object that holds a list of strings. Add gathers the items in a StringListWriter.
/// Write records this object's offset and writes key/value entries, including the item count, with
/// the items placed between two raw markers. It then writes a reference to the tail object and,
/// after an xref header, the tail object itself.
/// </summary>
internal class StringArrayObject : PdfObject2 {
	private LinkedPdfObject tail;

	private StringListWriter items;

	internal StringArrayObject(FontContext2 context)
		: base(context)
	{
		items = new StringListWriter();
		tail = new LinkedPdfObject(context);
	}

	internal void Add(string item)
	{
		items.Add(item);
	}

	public override void Write(CrossReferenceWriter writer)
	{
		int a = 11;
		// The offset is recorded before any output, so the cross-reference entry points at the
		// start of this object.
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", a), LanvoDex.Actions.PdfNamedAction.DecryptString("", a));
		writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("", a), items.Count);
		writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.DecryptString("", a));
		items.WriteItems(writer);
		writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.DecryptString("", a));
		writer.WriteDelimiter();
		// The reference to the tail is written before the tail's own body is emitted below.
		tail.WriteReference(writer);
		writer.WriteSeparator();
		writer.WriteSeparator();
		writer.WriteXrefHeader();
		tail.Write(writer);
	}

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}

	public LinkedPdfObject Tail
	{
		get
		{
			return tail;
		}
	}
}
