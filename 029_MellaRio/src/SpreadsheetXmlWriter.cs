using System;
using System.Xml;
using System.Collections;


internal partial class SpreadsheetXmlWriter
{
	private XmlTextWriter writer;
	private SheetExporter exporter;


	public SpreadsheetXmlWriter(SheetExporter doc)
	{
		exporter = doc;
	}


	/// <summary>
	/// Save from the Book
	/// </summary>
	internal void WriteDocument(ArrayList sheetBaseStreams, ArchiveWriter workbookStream)
	{
		writer = SpreadsheetWriter.CreateXmlPart("", workbookStream);
		TextPair workbookBaseStream = new TextPair("", "");
		sheetBaseStreams.Add(workbookBaseStream);
		writer.WriteStartDocument();
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
		WriteColumnGroups();
		WriteShapes();
		SheetXmlWriter7 sheetWriter = new SheetXmlWriter7(this.exporter);
		sheetWriter.WriteSheet(writer);
		PageWriter pageWriter = new PageWriter(this.exporter);
		pageWriter.WriteDocument(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}


    private void WriteColumnGroups()
    {
		writer.WriteStartElement("");
        foreach (SessionInfo group in this.exporter.ColumnGroups)
		{
			this.WriteColumnGroup(group);
		}
		writer.WriteEndElement();
    }


	private void WriteShapes()
	{
		writer.WriteStartElement("");
		foreach (FormulaParser2 shape in this.exporter.Rows)
		{
			this.WriteShape(shape);
		}

		SheetXmlWriter3 filterWriter = new SheetXmlWriter3(this.exporter, writer);
		foreach (RecordCursor cursor in this.exporter.Formulas)
		{
			// the style cursor's record (RecordCursor.Record, GetFilter) is held by no member
#if MELLARIO_UNSETTLED_CURSORRECORD
			if (cursor.Record.GetFilter() != null)
			{
				filterWriter.WriteFilter(cursor);
			}
#endif
		}

		if (this.exporter.Workbook.GetSheets() != null && this.exporter.Workbook.GetSheets().Count > 0)
		{
			foreach (Worksheet2 sheet in this.exporter.Workbook.GetSheets())
			{
				if (sheet.Sorting() == null || sheet.Sorting().Count <= 0)
					continue;
				foreach (DrawingObject drawing in sheet.Sorting())
				{
					this.WriteDrawing(drawing);
				}
			}
		}
		writer.WriteEndElement();
	}


	private void WriteDrawing(DrawingObject drawing)
	{
		if (drawing == null)
			return;
		writer.WriteStartElement("");
		int index = drawing.GetSheetLayout().RowCount() + drawing.FindIndex() + 1;
		writer.WriteAttributeString("", "", null, "" + index);
		FillFormat3 fill = drawing.Fill();
		CellFlags3 crop = fill.Crop();
		if (crop == CellFlags3.Image)
		{
			writer.WriteAttributeString("", "", null, fill.ImagePath());
		}
		writer.WriteAttributeString("", "", null, "");
		writer.WriteAttributeString("", "", null, "");
		writer.WriteEndElement();
	}


	private void WriteColumnGroup(SessionInfo group)
	{
		writer.WriteStartElement("");
		writer.WriteAttributeString("", "", null, group.Token);
		writer.WriteAttributeString("", "", null, group.Token);
		if (!SpreadsheetHelpers.IsEmpty(group.Path))
		{
			writer.WriteAttributeString("", "", null, group.Path);
		}
		if (!SpreadsheetHelpers.IsEmpty(group.Owner))
		{
			writer.WriteAttributeString("", "", null, group.Owner);
		}
		writer.WriteEndElement();
	}


	private void WriteItems(ItemGroup group, string prefix)
	{
		for (int i = 0; i < group.Parts.Count; i++)
		{
			string[] pair = (string[])group.Parts[i];
			writer.WriteAttributeString(prefix, pair[0], null, pair[1]);
		}
	}


	private void WriteShape(FormulaParser2 shape)
	{
		string tag = null;
		switch (shape.State)
		{
			case ErrorClass.Kind0:
				tag = "";
				break;
			case ErrorClass.Kind1:
				tag = "";
				break;
			case ErrorClass.Kind2:
				tag = "";
				break;
			case ErrorClass.Kind3:
				tag = "";
				break;
			case ErrorClass.Kind4:
				tag = "";
				break;
			case ErrorClass.Kind5:
				tag = "";
				break;
			case ErrorClass.Kind6:
				tag = "";
				break;
			case ErrorClass.Kind7:
				tag = "";
				break;
		}

		writer.WriteStartElement(tag);
		writer.WriteAttributeString("", "", null, shape.Source);
		for (int i = 0; i < shape.Items.Count; i++)
		{
			string[] attribute = (string[])shape.Items[i];
			char[] chars = { ':' };
			string[] prefixStrs = attribute[0].Split(chars);
			writer.WriteAttributeString(prefixStrs[0], prefixStrs[1], null, attribute[1]);
		}

		for (int i = 0; i < shape.Tokens.Count; i++)
		{
			ItemGroup child = (ItemGroup)shape.Tokens[i];
			switch (child.Kind)
			{
				case ShapeKind6.Kind0:
					writer.WriteStartElement("");
					if (!SpreadsheetHelpers.IsEmpty(child.Text2))
					{
						writer.WriteString(child.Text2);
					}
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind1:
					writer.WriteStartElement("");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind2:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind3:
					writer.WriteStartElement("");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind4:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind5:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind6:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind7:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind8:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind9:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind10:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind11:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind12:
					writer.WriteStartElement("");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind13:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind14:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
				case ShapeKind6.Kind15:
					writer.WriteStartElement("");
					this.WriteItems(child, "");
					writer.WriteEndElement();
					break;
			}
		}
		writer.WriteEndElement();
	}
}
