/*
 * Parses four kinds of chart-group elements from worksheet XML into ChartOptions objects. Each
 * reader creates a ChartOptions, registers it in relationships.GroupItems, sets a default kind,
 * then walks the child elements until the parent's end tag and dispatches on each child's local
 * name. Text values come from ReadStringValue and are converted by EnumTextConverter2; nested
 * content goes to ReadSheet, ReadOptionalRecord or ReadSheetPropertiesDetail followed by
 * relationships.Records.VisitMatching. After ReadEndElement the final kind is passed to
 * relationships.ptz, and two of the readers also store the joined range text in cellTexts keyed by
 * the options.
 */
using System.Collections;
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
	private void ReadCell(XmlTextReader reader)
	{
		// The options are added to GroupItems before any child is read, so they stay registered
		// with their defaults even when the element has no usable children.
		ChartOptions options = new ChartOptions(relationships.GroupItems);
		relationships.GroupItems.Add(options);
		// This default stays in place when no kind child is present or when its text matches
		// neither of the two kind branches below.
		options.Kind(FunctionId.PieOfPie);

		// The reader must start on the group's start tag; this Read steps onto its first child.
		// Every branch below has to consume the child it handles, or the loop would never reach
		// the end tag.
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string kindText = ReadStringValue(reader);

				// A null value leaves the current kind untouched rather than resetting it.
				if (kindText != null)
				{
					if (kindText == RecordTableEnumerator.Decode("", 3))
					{
						options.Kind(FunctionId.PieOfPie);
					}
					else if (kindText == RecordTableEnumerator.Decode("", 3))
					{
						options.Kind(FunctionId.PieBar);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string zoomText = ReadStringValue(reader);

				if (zoomText != null)
				{
					// A zoom child without a value is ignored, so the options keep their prior
					// zoom setting.
					options.ZoomPercent(EnumTextConverter2.ParseInt(zoomText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string categoryText = ReadStringValue(reader);

				if (categoryText != null)
				{
					options.FillFormat(EnumTextConverter2.ParseCategory(categoryText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string scaleText = ReadStringValue(reader);

				if (scaleText != null)
				{
					options.ScaleFactor(EnumTextConverter2.ParseDouble(scaleText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string holeText = ReadStringValue(reader);

				if (holeText != null)
				{
					options.HoleSizePercent(EnumTextConverter2.ParseInt(holeText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				ReadOptionalRecord(reader, options.Markers());
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string printText = ReadStringValue(reader);

				if (printText != null)
				{
					// Printable becomes false only when the text equals the compared token; any
					// other non-null text turns it on.
					options.Printable(printText != RecordTableEnumerator.Decode("", 3));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				ReadSheet(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string rotationText = ReadStringValue(reader);

				if (rotationText != null)
				{
					options.Rotation(EnumTextConverter2.ParseInt(rotationText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3) && !reader.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(relationships, relationships);
				ReadSheetPropertiesDetail(reader, format, null);
				relationships.Records.VisitMatching(options, format);
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();
		// ptz is called only after all children are consumed, so it sees the kind chosen by the
		// last kind child.
		relationships.ptz(options.Kind());
	}

	private void ReadStringCell(XmlTextReader reader, bool threeDimensional)
	{
		ChartOptions options = new ChartOptions(relationships.GroupItems);
		relationships.GroupItems.Add(options);
		options.Kind(FunctionId.ColumnClustered);

		// The kind text is only stored during the loop and parsed after the end tag, so children
		// may appear in any order and threeDimensional is applied once to the final text.
		string kindText = RecordTableEnumerator.Decode("", 5);
		StringBuilder ranges = new StringBuilder(20);

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 5))
			{
				// A kind child with no value sets kindText to null, which is what reaches
				// ParseKind.
				kindText = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 5))
			{
				string printText = ReadStringValue(reader);

				if (printText != null)
				{
					options.Printable(printText != RecordTableEnumerator.Decode("", 5));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 5))
			{
				ReadSheet(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 5))
			{
				// Transparent is switched on as soon as this child appears, before its nested
				// record is read.
				options.Transparent(true);
				ReadOptionalRecord(reader, options.DataLabels());
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 5))
			{
				string range = ReadStringValue(reader);

				if (range != null)
				{
					// The separator goes only between values, so ranges "A" and "B" become "A",
					// separator, "B"; null values add nothing and never leave a leading separator.
					if (ranges.Length > 0)
					{
						ranges.Append(RecordTableEnumerator.Decode("", 5));
					}

					ranges.Append(range);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 5) && !reader.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(relationships, relationships);
				ReadSheetPropertiesDetail(reader, format, null);
				relationships.Records.VisitMatching(options, format);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 5))
			{
				string indexText = ReadStringValue(reader);

				if (indexText != null)
				{
					relationships.pve(EnumTextConverter2.ParseInt(indexText));
				}
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();
		options.Kind(EnumTextConverter2.ParseKind(kindText, threeDimensional));
		// The joined ranges are stored against these options even when empty.
		cellTexts.Add(options, ranges.ToString());
		relationships.ptz(options.Kind());
	}

	private void ReadRowCells(XmlTextReader reader, bool threeDimensional)
	{
		ChartOptions options = new ChartOptions(relationships.GroupItems);
		relationships.GroupItems.Add(options);
		options.Kind(FunctionId.Pie);

		reader.Read();

		// Entries collected here come only from this element and are used after the loop to pick
		// the lowest-ordered one.
		ArrayList entries = new ArrayList();
		int order = 0;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 1))
			{
				string printText = ReadStringValue(reader);

				if (printText != null)
				{
					options.Printable(printText != RecordTableEnumerator.Decode("", 1));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 1))
			{
				CellEntry entry = ReadSheet(reader, options);

				// An entry with no index of its own (-1) inherits the index of the one before it,
				// starting at 0; indices -1, 4, -1 become 0, 4, 4.
				if (entry.linkIndex == -1)
				{
					entry.linkIndex = order;
				}

				order = entry.linkIndex;
				entries.Add(entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 1))
			{
				string rotationText = ReadStringValue(reader);

				if (rotationText != null)
				{
					options.Rotation(EnumTextConverter2.ParseInt(rotationText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 1) && !reader.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(relationships, relationships);
				ReadSheetPropertiesDetail(reader, format, null);
				relationships.Records.VisitMatching(options, format);
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();

		bool exploded = false;
		// The explode check scans every entry in relationships.Records, not only the entries read
		// from this element; a single entry with IndentLevel above zero is enough.
		RecordList5 seriesList = relationships.Records;

		for (int index = 0; index < seriesList.Count; index++)
		{
			CellEntry series = seriesList.GetItem(index);

			if (series.IndentLevel > 0)
			{
				exploded = true;
				break;
			}
		}

		// Four kinds come from two flags: no indent and flat gives Pie, no indent and 3D gives
		// Pie3D, and indented gives the exploded form of each.
		if (!exploded)
		{
			if (!threeDimensional)
			{
				options.SetKind(FunctionId.Pie);
			}
			else
			{
				options.SetKind(FunctionId.Pie3D);
			}
		}
		else
		{
			if (!threeDimensional)
			{
				options.SetKind(FunctionId.PieExploded);
			}
			else
			{
				options.SetKind(FunctionId.Pie3DExploded);
			}
		}

		// ptz receives the kind picked by the explode check, not the default set at the start.
		relationships.ptz(options.Kind());

		CellEntry first = null;

		foreach (CellEntry entry in entries)
		{
			if (first == null)
			{
				first = entry;
			}
			else if (entry.linkIndex < first.linkIndex)
			{
				first = entry;
			}
		}

		// With no entries read, no HasSpill flag is changed.
		if (first != null)
		{
			first.HasSpill = first.IsFrozen;
		}
	}

	private void ReadFormulaCell(XmlTextReader reader)
	{
		ChartOptions options = new ChartOptions(relationships.GroupItems);
		relationships.GroupItems.Add(options);
		options.Kind(FunctionId.Area);

		// As in ReadStringCell, the kind text is kept until the end tag and then parsed once, here
		// by ParseToken without a three-dimensional flag.
		string kindText = RecordTableEnumerator.Decode("", 7);
		StringBuilder ranges = new StringBuilder(20);

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				kindText = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				ReadSheet(reader, options);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				string range = ReadStringValue(reader);

				if (range != null)
				{
					if (ranges.Length > 0)
					{
						// Range values are joined the same way as in ReadStringCell, with the
						// separator only between non-null values.
						ranges.Append(RecordTableEnumerator.Decode("", 7));
					}

					ranges.Append(range);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7) && !reader.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(relationships, relationships);
				ReadSheetPropertiesDetail(reader, format, null);
				relationships.Records.VisitMatching(options, format);
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();
		options.Kind(EnumTextConverter2.ParseToken(kindText));
		cellTexts.Add(options, ranges.ToString());
		// The parsed kind replaces the Area default before it is passed to ptz.
		relationships.ptz(options.Kind());
	}
}
