internal partial class SheetXmlWriter5
{
	private SheetPartWriter partWriter;

	/// <summary>
	/// Supplies every value the writer methods read: table bounds, flags, columns, filter, sort
	/// state and slot arrays.
	/// </summary>
	private CellContext context;

	internal SheetXmlWriter5(SheetPartWriter partWriter, CellContext context)
	{
		this.context = context;
		this.partWriter = partWriter;
	}

	/// <summary>
	/// Writes the whole table document in a fixed order: root element, its attributes, optional
	/// auto filter, optional sort state, columns, then style info. Attributes must come before any
	/// child element, because an XmlWriter throws once an attribute follows child content. Keep
	/// WriteTableAttributes ahead of the child writers for that reason.
	/// </summary>
	internal void WriteRoot(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("");
		writer.WriteAttributeString("", CellTokenMapper.akna);
		WriteTableAttributes(writer);
		// A filter that exists but covers zero cells is left out entirely.
		if (context.HasAutoFilter() && context.AutoFilter().CellCount > 0)
		{
			SheetXmlWriter8.WriteItem(writer, context.AutoFilter());
		}
		if (context.SortState != null)
		{
			SheetXmlWriter8.WriteItem(writer, context.SortState);
		}
		WriteColumns(writer);
		WriteStyleInfo(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output through, but the writer is not closed, so the caller keeps
		// ownership of it.
		writer.Flush();
	}

	/// <summary>
	/// Adds one child element. The style name is written only when it is neither null nor empty.
	/// The four flag attributes are written on every call, each value picked by its matching
	/// context flag.
	/// </summary>
	private void WriteStyleInfo(System.Xml.XmlTextWriter writer)
	{
		string str;
		writer.WriteStartElement("");
		if (context.StyleName() != null && context.StyleName() != "")
		{
			writer.WriteAttributeString("", context.StyleName());
		}
		if (context.ShowFirstColumn())
		{
			str = "";
		}
		else
		{
			str = "";
		}
		writer.WriteAttributeString("", str);
		if (context.ShowLastColumn())
		{
			str = "";
		}
		else
		{
			str = "";
		}
		writer.WriteAttributeString("", str);
		if (context.ShowRowStripes())
		{
			str = "";
		}
		else
		{
			str = "";
		}
		writer.WriteAttributeString("", str);
		if (context.ShowColumnStripes())
		{
			str = "";
		}
		else
		{
			str = "";
		}
		writer.WriteAttributeString("", str);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a count attribute and then one child per column in list order. The count is read
	/// once, and each column is then fetched by index. An empty list yields the element with a
	/// count of 0 and no children.
	/// </summary>
	private void WriteColumns(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement("");
		int count = context.Columns().Count;
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(count));
		int num = 0;
		while (num < count)
		{
			WriteColumn(writer, context.Columns()[num]);
			num++;
		}
		writer.WriteEndElement();
	}

	private void WriteColumn(System.Xml.XmlTextWriter writer, CellRecord7 column)
	{
		writer.WriteStartElement("");
		// Column indexes are held zero-based but written one-based, so index 0 becomes 1 and index
		// 4 becomes 5.
		int num = column.GetIndex() + 1;
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(num));
		if (column.GetNote() != null)
		{
			writer.WriteAttributeString("", CellTokenMapper.EncodeNameLenient(column.GetNote()));
		}
		writer.WriteAttributeString("", CellTokenMapper.EncodeNameLenient(column.GetName()));
		string b = GetColumnSlotValue(column, 1);
		if (b != null)
		{
			writer.WriteAttributeString("", b);
		}
		// A level of -1 means none and a kind of 0 means default, so neither is written in those
		// cases.
		if (column.GetLevel() != -1)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(column.GetLevel()));
		}
		if (column.GetKind() != 0)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToDisplayName(column.GetKind()));
		}
		if (column.GetTitle() != null)
		{
			writer.WriteAttributeString("", column.GetTitle());
		}
		// Slot values are written in the order 1, 0, 2, and each one only when GetColumnSlotValue
		// returns non-null.
		string b2 = GetColumnSlotValue(column, 0);
		if (b2 != null)
		{
			writer.WriteAttributeString("", b2);
		}
		string b3 = GetColumnSlotValue(column, 2);
		if (b3 != null)
		{
			writer.WriteAttributeString("", b3);
		}
		// Child elements for formula, alias and tag follow all attributes, as the writer requires.
		if (column.formula != null)
		{
			writer.WriteStartElement("");
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(column.formula.MapId));
			writer.WriteAttributeString("", column.formula.XPath);
			writer.WriteAttributeString("", column.formula.XmlDataType);
			writer.WriteEndElement();
		}
		if (column.GetAlias() != null)
		{
			writer.WriteStartElement("");
			if (column.IsAliasMarked())
			{
				writer.WriteAttributeString("", "");
			}
			writer.WriteString(column.GetAlias());
			writer.WriteEndElement();
		}
		if (column.GetTag() != null)
		{
			writer.WriteStartElement("");
			// The tag element's attribute uses the same alias-marked flag as the alias element
			// above.
			if (column.IsAliasMarked())
			{
				writer.WriteAttributeString("", "");
			}
			writer.WriteString(column.GetTag());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Formats the table area from the context bounds. When LastRow equals FirstRow, for example
	/// both 5, the value taken from LastRow is raised to 6 before formatting.
	/// </summary>
	private string BuildReference()
	{
		CellRange7 obj = default(CellRange7);
		obj.StartRow = context.FirstRow();
		obj.EndRow = context.FirstColumn();
		obj.StartColumn = context.LastRow();
		if (context.LastRow() - context.FirstRow() == 0)
		{
			obj.StartColumn += 1;
		}
		obj.EndColumn = context.LastColumn();
		return CellTokenMapper.FormatAreaCore(obj);
	}

	/// <summary>
	/// Writes the root element's attributes, so it must run before any child element is started.
	/// </summary>
	private void WriteTableAttributes(System.Xml.XmlTextWriter writer)
	{
		string text = CellTokenMapper.ToInvariantString(context.Id());
		writer.WriteAttributeString("", text);
		text = context.Name();
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		text = context.DisplayName();
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		writer.WriteAttributeString("", BuildReference());
		if (context.TableType() != 0)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToDisplayName(context.TableType()));
		}
		text = context.Comment();
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		if (context.InsertRow())
		{
			writer.WriteAttributeString("", "");
		}
		// A header count of -1 is treated as 1, and 1 is left unwritten. For example, 0 is written
		// as "0" and 2 as "2".
		int headerCount = context.HeaderRowCount() == -1 ? 1 : context.HeaderRowCount();
		if (headerCount != 1)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(headerCount));
		}
		if (context.ShowTotalsRow())
		{
			// When a totals row is shown, at least 1 is written. A count of 0 gives 1, and 3 gives
			// 3.
			int totalsCount = context.TotalsRowCount() > 1 ? context.TotalsRowCount() : 1;
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(totalsCount));
		}
		else
		{
			writer.WriteAttributeString("", "");
		}
		if (context.Published())
		{
			writer.WriteAttributeString("", "");
		}
		// The six slots are written in order 0 to 5, each only when set.
		text = GetSlotValue(0);
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		text = GetSlotValue(1);
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		text = GetSlotValue(2);
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		text = GetSlotValue(3);
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		text = GetSlotValue(4);
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		text = GetSlotValue(5);
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		// A connection id of -1 means no connection, and the attribute is omitted.
		if (context.ConnectionId() != -1)
		{
			int num = context.ConnectionId();
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(num));
		}
	}

	/// <summary>
	/// Returns null when the slot array is missing, when the index is outside 0 to 5, or when the
	/// entry is -1. Otherwise it returns the entry as invariant text.
	/// </summary>
	private string GetSlotValue(int index)
	{
		if (context.DxfIds == null)
		{
			return null;
		}
		if (index >= 0 && index <= 5 && context.DxfIds[index] != -1)
		{
			return CellTokenMapper.ToInvariantString(context.DxfIds[index]);
		}
		return null;
	}

	/// <summary>
	/// Works like GetSlotValue but reads the column's own slots, limited to indexes 0 to 2.
	/// </summary>
	private string GetColumnSlotValue(CellRecord7 column, int index)
	{
		if (column.slots == null)
		{
			return null;
		}
		if (index >= 0 && index <= 2 && column.slots[index] != -1)
		{
			return CellTokenMapper.ToInvariantString(column.slots[index]);
		}
		return null;
	}
}
