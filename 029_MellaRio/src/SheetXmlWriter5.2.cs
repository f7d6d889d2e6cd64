internal partial class SheetXmlWriter5
{
	private SheetPartWriter partWriter;

	private CellContext context;

	internal SheetXmlWriter5(SheetPartWriter partWriter, CellContext context)
	{
		this.context = context;
		this.partWriter = partWriter;
	}

	internal void WriteRoot(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("");
		writer.WriteAttributeString("", CellTokenMapper.akna);
		WriteTableAttributes(writer);
		if (context.ovm() != null && context.ovm().aecp() > 0)
		{
			SheetXmlWriter8.WriteItem(writer, context.ovm());
		}
		if (context.oso != null)
		{
			SheetXmlWriter8.WriteItem(writer, context.oso);
		}
		WriteColumns(writer);
		WriteStyleInfo(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteStyleInfo(System.Xml.XmlTextWriter writer)
	{
		string str;
		writer.WriteStartElement("");
		if (context.oub() != null && context.oub() != "")
		{
			writer.WriteAttributeString("", context.oub());
		}
		if (context.ovr())
		{
			str = "";
		}
		else
		{
			str = "";
		}
		writer.WriteAttributeString("", str);
		if (context.ovs())
		{
			str = "";
		}
		else
		{
			str = "";
		}
		writer.WriteAttributeString("", str);
		if (context.ovt())
		{
			str = "";
		}
		else
		{
			str = "";
		}
		writer.WriteAttributeString("", str);
		if (context.ouy())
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

	private void WriteColumns(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement("");
		int count = context.ouf().Count;
		writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(count));
		int num = 0;
		while (num < count)
		{
			WriteColumn(writer, context.ouf()[num]);
			num++;
		}
		writer.WriteEndElement();
	}

	private void WriteColumn(System.Xml.XmlTextWriter writer, CellRecord7 column)
	{
		writer.WriteStartElement("");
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
		if (column.formula != null)
		{
			writer.WriteStartElement("");
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(column.formula.rmh));
			writer.WriteAttributeString("", column.formula.rmi);
			writer.WriteAttributeString("", column.formula.rmj);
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
			if (column.IsAliasMarked())
			{
				writer.WriteAttributeString("", "");
			}
			writer.WriteString(column.GetTag());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private string BuildReference()
	{
		CellRange7 obj = default(CellRange7);
		obj.StartRow = context.otz();
		obj.EndRow = context.oua();
		obj.StartColumn = context.ouc();
		if (context.ouc() - context.otz() == 0)
		{
			obj.StartColumn += 1;
		}
		obj.EndColumn = context.oue();
		return CellTokenMapper.FormatAreaCore(obj);
	}

	private void WriteTableAttributes(System.Xml.XmlTextWriter writer)
	{
		string text = CellTokenMapper.ToInvariantString(context.otx());
		writer.WriteAttributeString("", text);
		text = context.ouq();
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		text = context.ovo();
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		writer.WriteAttributeString("", BuildReference());
		if (context.ous() != 0)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToDisplayName(context.ous()));
		}
		text = context.ovp();
		if (text != null)
		{
			writer.WriteAttributeString("", text);
		}
		if (context.ouv())
		{
			writer.WriteAttributeString("", "");
		}
		int headerCount = context.ouk() == -1 ? 1 : context.ouk();
		if (headerCount != 1)
		{
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(headerCount));
		}
		if (context.oux())
		{
			int totalsCount = context.ouh() > 1 ? context.ouh() : 1;
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(totalsCount));
		}
		else
		{
			writer.WriteAttributeString("", "");
		}
		if (context.ovd())
		{
			writer.WriteAttributeString("", "");
		}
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
		if (context.ovk() != -1)
		{
			int num = context.ovk();
			writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(num));
		}
	}

	private string GetSlotValue(int index)
	{
		if (context.otu == null)
		{
			return null;
		}
		if (index >= 0 && index <= 5 && context.otu[index] != -1)
		{
			return CellTokenMapper.ToInvariantString(context.otu[index]);
		}
		return null;
	}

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
