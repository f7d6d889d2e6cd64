/*
 * Reads one chart text-body element and its nested parts from a forward-only XmlTextReader. Each
 * method consumes its whole element, end tag included, so the caller's loop resumes at the next
 * sibling. ReadSeriesBody dispatches child elements to the helpers: ReadShapeCollection and
 * ReadItemEntry/ReadShapeStyle build FormulaWriter objects, ReadOptionalRecord/ReadRecordDetails
 * fill a ChartAnchorRecord, and ReadSectionBody hands off to a ColorParser. After the loop the
 * collected writers are applied to the TextBlock2; when neither writer was built, defaults are
 * chosen from the shared relationships field.
 */
using System.Drawing;
using System.Xml;

internal partial class WorksheetXmlReader2
{
	/// <summary>
	/// Takes the text of each non-empty index inside each non-empty softEdge child and skips every
	/// other node, so the last index read wins. If the cell already has a value, the text goes to
	/// cellText instead of replacing that value.
	/// </summary>
	private void ReadTextElement2(XmlTextReader A_0, CellEntry A_1)
	{
		string text = null;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element && !A_0.IsEmptyElement && A_0.LocalName == "softEdge")
			{
				A_0.Read();
				while (A_0.NodeType != XmlNodeType.EndElement)
				{
					A_0.MoveToContent();
					if (A_0.NodeType == XmlNodeType.Element && !A_0.IsEmptyElement && A_0.LocalName == "index")
					{
						text = A_0.ReadElementString();
						if (A_1.CellValue() != null)
						{
							A_1.cellText = text;
						}
						else
						{
							A_1.CellValue(text);
						}
					}
					else
					{
						A_0.Skip();
					}
				}
				A_0.ReadEndElement();
			}
			else
			{
				A_0.Skip();
			}
		}
		// Consumes the end tag of the element this method was called on, leaving the reader on its
		// next sibling.
		A_0.ReadEndElement();
	}

	private void ReadSeriesBody(XmlTextReader A_0, TextBlock2 A_1, bool A_2)
	{
		A_1.SetVisible(false);
		FormulaWriter shapeWriter = null;
		FormulaWriter styleWriter = null;
		bool flag = false;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "prstShdw")
			{
				// prstShdw is tested before the empty-element check, so an empty prstShdw carrying
				// a val attribute is still read; SetModified is true only for the exact value
				// "prst".
				string attribute = ReadStringValue(A_0);
				A_1.SetModified(attribute == "prst");
			}
			else if (A_0.IsEmptyElement)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "outerShdw")
			{
				// flag records that outerShdw was seen even when ReadShapeCollection returns null.
				shapeWriter = ReadShapeCollection(A_0);
				flag = true;
			}
			else if (A_0.LocalName == "innerShdw")
			{
				styleWriter = ReadItemEntry(A_0);
			}
			else if (A_0.LocalName == "glow")
			{
				ChartAnchorRecord anchor = ReadOptionalRecord(A_0);
				if (anchor != null)
				{
					anchor.ApplyAnchor(relationships, A_1);
				}
			}
			else if (A_0.LocalName == "scene3d")
			{
				this.ReadSectionBody(A_0, A_1.GetTransition());
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// The style writer is applied first, and its CurrentFormatting is later handed to the
		// shape writer's runs.
		if (styleWriter != null)
		{
			styleWriter.WriteCells(A_1, workbookContext, A_2);
		}
		// Without outerShdw the block is auto-sized; with it, a block left with neither runs nor
		// text gets an empty string.
		if (!flag)
		{
			A_1.SetAutoSized(true);
		}
		else
		{
			if (shapeWriter != null)
			{
				CellStyle8 style = null;
				if (styleWriter != null)
				{
					style = styleWriter.CurrentFormatting;
				}
				shapeWriter.WriteRuns(style, A_1, workbookContext, A_2);
			}
			if (A_1.GetCharacterRuns() == null && A_1.GetText() == null)
			{
				A_1.SetText("");
			}
		}
		// The defaults below run only when no writer was built; an outerShdw that produced nothing
		// still falls through.
		if (styleWriter != null || shapeWriter != null)
		{
			return;
		}
		// With A_2 false only the colour can change: ptc values 41 to 48 set white, any other
		// value leaves the display as it is.
		if (!A_2)
		{
			switch (relationships.ptc())
			{
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
				A_1.BuildDisplay().viv(Color.White);
				break;
			}
			return;
		}
		// With A_2 true the first matching rule sets the size: 1.2 times the pum display size when
		// kind 12 notifies (10 becomes 12), otherwise 18, with white added for ptc 41 to 48.
		A_1.SetAutoSized(true);
		if (!relationships.pum().BuildDisplay().ShouldNotify((RecordKind4)17))
		{
			A_1.BuildDisplay().vjc(true);
		}
		if (relationships.pum().BuildDisplay().ShouldNotify((RecordKind4)12))
		{
			A_1.BuildDisplay().SetSize(relationships.pum().BuildDisplay().Size() * 1.2);
			return;
		}
		int num = relationships.ptc();
		if (num == -1 || num == 2)
		{
			A_1.BuildDisplay().SetSize(18.0);
			return;
		}
		switch (num)
		{
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:
			A_1.BuildDisplay().SetSize(18.0);
			A_1.BuildDisplay().viv(Color.White);
			return;
		}
		A_1.BuildDisplay().SetSize(18.0);
	}

	/// <summary>
	/// Prefers the val attribute and skips the element; otherwise returns the element's text.
	/// Either way the reader ends past the element.
	/// </summary>
	private string ReadStringValue(XmlTextReader A_0)
	{
		string text = A_0.GetAttribute("val");
		if (text == null)
		{
			text = A_0.ReadElementString();
		}
		else
		{
			A_0.Skip();
		}
		return text;
	}

	private void ReadSectionBody(XmlTextReader A_0, ChartItem A_1)
	{
		ColorParser parser = new ColorParser(A_1, sheetContext, relationships, lookupTable);
		parser.Read(A_0, A_1.target);
	}

	/// <summary>
	/// Returns null for an empty element or when no non-empty alphaOff child exists; with several
	/// alphaOff children the last one wins.
	/// </summary>
	private ChartAnchorRecord ReadOptionalRecord(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return null;
		}
		ChartAnchorRecord result = null;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "alphaOff" && !A_0.IsEmptyElement)
			{
				result = ReadRecordDetails(A_0);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		return result;
	}

	private FormulaWriter ReadItemEntry(XmlTextReader A_0)
	{
		return ReadShapeStyle(A_0);
	}

	/// <summary>
	/// Each recognised child sets one property through ReadStringValue; properties whose child is
	/// absent stay unset.
	/// </summary>
	private ChartAnchorRecord ReadRecordDetails(XmlTextReader A_0)
	{
		ChartAnchorRecord record = new ChartAnchorRecord();
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if (A_0.LocalName == "shade")
				{
					record.TopLeftRef = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "alpha")
				{
					record.TopRef = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "hslClr")
				{
					record.LeftRef = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "lumOff")
				{
					record.RightRef = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "lumMod")
				{
					record.BottomRef = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "schemeClr")
				{
					record.WidthText = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "srgbClr")
				{
					record.HeightText = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "prstClr")
				{
					record.OffsetXText = ReadStringValue(A_0);
				}
				else if (A_0.LocalName == "sysClr")
				{
					record.OffsetYText = ReadStringValue(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		return record;
	}

	/// <summary>
	/// A later scrgbClr or colour child replaces the result; a colour child does so only when at
	/// least one of the first two array entries is non-null.
	/// </summary>
	private FormulaWriter ReadShapeCollection(XmlTextReader A_0)
	{
		string[] array = null;
		FormulaWriter result = null;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "scrgbClr")
			{
				result = ReadShapeStyle(A_0);
			}
			else if (A_0.LocalName == "schemeClr" || A_0.LocalName == "prstClr" || A_0.LocalName == "srgbClr")
			{
				array = ReadTagArray(A_0);
				if (array[0] != null || array[1] != null)
				{
					result = new FormulaWriter();
					result.ParseBracedText(array[0], array[1]);
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		return result;
	}

	/// <summary>
	/// blurRad is integer-divided by -60000 (120000 gives -2); dir values "reflection" and "hslClr"
	/// are checked afterwards and override SortIndex with 255 or 90. Only the first prstMaterial
	/// gets flag true.
	/// </summary>
	private static FormulaWriter ReadShapeStyle(XmlTextReader A_0)
	{
		FormulaWriter writer = new FormulaWriter();
		bool flag = true;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "sp3d")
			{
				string attribute = A_0.GetAttribute("blurRad");
				string attribute2 = A_0.GetAttribute("dist");
				string attribute3 = A_0.GetAttribute("dir");
				if (attribute != null)
				{
					writer.SortIndex = EnumTextConverter2.ParseInt(attribute) / -60000;
				}
				if (attribute2 != null)
				{
					writer.HorizontalAlign(EnumTextConverter2.ParseTokenKind2(attribute2));
				}
				if (attribute3 == "reflection")
				{
					writer.SortIndex = 255;
				}
				if (attribute3 == "hslClr")
				{
					writer.SortIndex = 90;
				}
				// Only the attributes of sp3d are used; Skip discards its children.
				A_0.Skip();
			}
			else if (A_0.LocalName == "prstMaterial")
			{
				ReadRecords(A_0, writer, flag);
				flag = false;
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		return writer;
	}
}
