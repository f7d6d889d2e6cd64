/*
 * Reads the conditional formatting sections of a worksheet's XML into the worksheet's conditional
 * format collections. ReadConditionalFormattings walks the sibling elements and sends each
 * conditionalFormatting element to ReadConditionalFormatting. That method sets up the cell ranges
 * and hands each cfRule to ReadConditionalFormatRule, which creates the rule from its attributes.
 * ReadRuleContent then reads the rule's child elements, and ReadConditionalFormatExtension reads
 * its extension list. The diffFormats list is shared by all of them, and a rule's dxfId is used as
 * an index into it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	#region Reader Methods

	/// <summary>
	/// Loops over the current sibling elements until their parent's end element is reached. Every
	/// element other than conditionalFormatting is skipped whole.
	/// </summary>
	public void ReadConditionalFormattings(XmlReader reader, XlsWorksheetConditionalFormats conditionalFormats, List<CellStyle6> diffFormats)
	{
		XlsConditionalFormats formats = null;
		bool haveFormats = false;

		if (reader == null)
			throw new ArgumentNullException("reader");

		// A reader that has not read anything yet returns here, before conditionalFormats is
		// checked.
		if (reader.NodeType == XmlNodeType.None)
			return;

		if (conditionalFormats == null)
			throw new ArgumentNullException("conditionalFormats");

		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == "conditionalFormatting")
			{
				formats = new XlsConditionalFormats(aprt.AppImplementation, conditionalFormats);
				haveFormats = this.ReadConditionalFormatting(reader, formats, diffFormats);

				// A false result means the rules went into an existing collection returned by
				// Find, so the new collection is dropped. A new collection with no rules is
				// dropped too, for example when none of its cfRule types could be parsed.
				if (haveFormats && formats.Count != 0)
					conditionalFormats.Add(formats);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Reads an extLst element: from each ext child, the text of an sqref child is stored as the
	/// format's ID, and any other element is skipped.
	/// </summary>
	private void ReadConditionalFormatExtension(XmlReader reader, XlsConditionalFormat format)
	{
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ext")
			{
				reader.Read();

				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();

					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sqref")
						format.ID = reader.ReadElementContentAsString();
					else
						reader.Skip();
				}

				// Closes the ext element, so the outer loop continues with the next sibling.
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();
	}

	/// <summary>
	/// Returns true when the rules were added to the given new collection, or false when a
	/// collection for the same rectangles already existed and was used in its place.
	/// </summary>
	public bool ReadConditionalFormatting(XmlReader reader, XlsConditionalFormats formats, List<CellStyle6> diffFormats)
	{
		bool boolValue = false;
		TAddr[] addresses = null;
		WorksheetConditionalFormats wsFormat = null;

		if (reader == null || reader.LocalName != "conditionalFormatting")
			throw new ArgumentException("reader");

		if (formats == null)
			throw new ArgumentNullException("formats");

		boolValue = true;

		if (reader.MoveToAttribute("sqref"))
		{
			addresses = ParseRangeList(reader.Value);
			// Goes from the collection's parent to its worksheet so the sqref text can be turned
			// into a range; if any link is missing, no existing collection is looked up.
			wsFormat = formats.Parent as WorksheetConditionalFormats;

			XlsWorksheet sheet = wsFormat != null ? wsFormat.Parent as XlsWorksheet : null;
			XlsRange range = sheet != null ? sheet.GetRangeByString(reader.Value, true) as XlsRange : null;

			if (range != null)
			{
				// An existing collection is reused when Find matches the range's rectangles; rules
				// then merge into it rather than creating a duplicate.
				XlsConditionalFormats refFormats = wsFormat.Find(range.GetRectangles());

				if (refFormats != null)
				{
					formats = refFormats;
					boolValue = false;
				}

				if (reader.MoveToAttribute("pivot"))
					formats.IsPivot = true;
			}

			// Each parsed address adds its rectangle, even when the collection was reused.
			for (int i = 0; i < addresses.Length; i++)
			{
				TAddr addr = addresses[i];
				Rectangle rectangle = addr.GetRectangle();

				formats.AddRectangle(rectangle);
			}
		}

		// Leaves the attribute and moves to the first child node.
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "cfRule")
			{
				this.ReadConditionalFormatRule(reader, formats, diffFormats, boolValue);
			}
			else
			{
				// Steps into an unknown element rather than skipping it, so any cfRule nested
				// inside is still visited.
				reader.Read();
			}
		}

		// Consumes the conditionalFormatting end element.
		reader.Read();
		return boolValue;
	}

	/// <summary>
	/// Creates one rule from a cfRule element's attributes and then reads its content.
	/// </summary>
	public void ReadConditionalFormatRule(XmlReader reader, XlsConditionalFormats formats, List<CellStyle6> diffFormats, bool flag)
	{
		ConditionalFormatRule conditon = null;
		bool typeParsed = false;
		bool operatorParsed = false;
		ConditionalFormatType type = ConditionalFormatType.CellValue;
		ComparisonOperatorType operatorType = ComparisonOperatorType.Between;

		if (reader.MoveToAttribute("type"))
			type = this.ParseConditionalFormatType(reader.Value, out typeParsed);

		if (reader.MoveToAttribute("operator"))
			operatorType = this.ParseComparisonOperator(reader.Value, out operatorParsed);

		// Without a recognized type, no rule is created and the element's content is not read
		// here.
		if (!typeParsed)
			return;

		conditon = formats.AddCondition() as ConditionalFormatRule;
		conditon.FormatType = type;

		if (operatorParsed)
			conditon.Operator = operatorType;

		// int.Parse throws on text that is not an integer.
		if (reader.MoveToAttribute("priority"))
			conditon.Priority = int.Parse(reader.Value);

		if (reader.MoveToAttribute("text"))
			(conditon as XlsConditionalFormat).Text = reader.Value;

		if (reader.MoveToAttribute("dxfId"))
			(conditon as XlsConditionalFormat).DxfId = int.Parse(reader.Value);

		if (reader.MoveToAttribute("stopIfTrue"))
		{
			// Only the value "1" sets the flag; any other value leaves the property unchanged.
			if (reader.Value == "1")
				(conditon as XlsConditionalFormat).StopIfTrue = true;
		}

		if (type == ConditionalFormatType.AboveAverage)
		{
			if (reader.MoveToAttribute("aboveAverage"))
			{
				// Only "0" changes this setting.
				if (reader.Value == "0")
					(conditon as XlsConditionalFormat).AboveAverage.IsAboveAverage = false;
			}

			if (reader.MoveToAttribute("equalAverage"))
			{
				if (reader.Value == "1")
					(conditon as XlsConditionalFormat).AboveAverage.IsEqualAverage = true;
			}

			if (reader.MoveToAttribute("stdDev"))
				(conditon as XlsConditionalFormat).AboveAverage.StdDev = int.Parse(reader.Value);
		}
		else if (type == ConditionalFormatType.Top10)
		{
			if (reader.MoveToAttribute("rank"))
				(conditon as XlsConditionalFormat).Top10.Rank = int.Parse(reader.Value);

			if (reader.MoveToAttribute("percent"))
			{
				if (reader.Value == "1")
					(conditon as XlsConditionalFormat).Top10.IsPercent = true;
			}

			if (reader.MoveToAttribute("bottom"))
			{
				if (reader.Value == "1")
					(conditon as XlsConditionalFormat).Top10.IsBottom = true;
			}
		}

		this.ReadRuleContent(reader, conditon, diffFormats);
	}

	/// <summary>
	/// Applies the referenced differential style, then reads the rule's formula, data bar, icon
	/// set, color scale and extension children.
	/// </summary>
	private void ReadRuleContent(XmlReader reader, ConditionalFormatRule format, List<CellStyle6> diffFormats)
	{
		XlsConditionalFormat newFormat;

		if (reader == null)
			throw new ArgumentNullException("reader");

		if (format == null)
			throw new ArgumentNullException("format");

		if (reader.MoveToAttribute("dxfId"))
		{
			int id = XmlConvert.ToInt32(reader.Value);
			// The dxfId must be a valid index into diffFormats, or the indexer throws.
			CellStyle6 diffFormat = diffFormats[id];

			diffFormat.ApplyTo(format);
			format.DxfId = id;
		}

		if (!reader.IsEmptyElement)
		{
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}

				// The cast throws if the rule is not an XlsConditionalFormat.
				newFormat = (XlsConditionalFormat)format;

				switch (reader.LocalName)
				{
					case "formula":
						this.ReadConditionalFormat(reader, newFormat);
						break;
					case "dataBar":
						this.ReadIconCriteria(reader, newFormat.InnerDataBar, newFormat.Workbook);
						break;
					case "iconSet":
						this.ReadIconSet(reader, newFormat.IconSet.Wrapped, newFormat.Workbook);
						break;
					case "colorScale":
						this.ReadColorScale(reader, newFormat.ColorScale.Wrapped, newFormat.Workbook);
						break;
					case "extLst":
						this.ReadConditionalFormatExtension(reader, newFormat);
						break;
					// Steps into unknown elements, so their children are also checked against
					// these names.
					default:
						reader.Read();
						break;
				}
			}
		}

		// Reads past the rule's end, unless the reader already stands on the parent
		// conditionalFormatting node, which the caller's loop must still see.
		if (reader.LocalName != "conditionalFormatting")
			reader.Read();
	}

	#endregion
}
