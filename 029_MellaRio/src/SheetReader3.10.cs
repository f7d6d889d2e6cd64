internal partial class SheetReader3
{
	/// <summary>
	/// Reads one column element's attributes, applies them to the column records for the zero-based
	/// range first to last, and returns the larger of lastColumn and last, so a caller can carry
	/// the highest column index seen into the next call. An element with no attributes is skipped
	/// and lastColumn comes back unchanged.
	/// </summary>
	private int ReadColumn(System.Xml.XmlTextReader reader, int lastColumn)
	{
		int seed = 4;
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return lastColumn;
		}
		// A value of -1, or a false flag, means the attribute was not given; later steps test
		// these values to decide what to apply.
		int first = -1;
		int last = -1;
		int style = -1;
		short outlineLevel = -1;
		double width = -1d;
		bool hasWidth = false;
		bool firstOption = false;
		bool secondOption = false;
		bool thirdOption = false;
		while (reader.MoveToNextAttribute())
		{
			string name = reader.LocalName;
			if (name == null)
			{
				continue;
			}
			// The name-to-case table is built on the first call only and kept in a shared static
			// field, so later calls reuse it. It has nine entries, and case 5 has no branch in the
			// switch, so an attribute mapped to 5 is recognised but has no effect.
			if (FunctionTable.ayxa == null)
			{
				System.Collections.Generic.Dictionary<string, int> keys = new System.Collections.Generic.Dictionary<string, int>(9);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 0);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 1);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 2);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 3);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 4);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 5);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 6);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 7);
				keys.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 8);
				FunctionTable.ayxa = keys;
			}
			int key;
			if (!FunctionTable.ayxa.TryGetValue(name, out key))
			{
				continue;
			}
			switch (key)
			{
			case 0:
				// Attribute values are one-based and stored zero-based, so "3" becomes 2. Setting
				// last to the same index covers an element that gives only a start.
				first = CellTokenMapper.ParseInt32(reader.Value) - 1;
				last = first;
				break;
			case 1:
				// This overrides the end set by case 0 only if it comes later. If this attribute
				// appears first, case 0 then resets last back to first.
				last = CellTokenMapper.ParseInt32(reader.Value) - 1;
				break;
			case 2:
				width = CellTokenMapper.ParseDouble(reader.Value);
				hasWidth = true;
				break;
			case 3:
				style = CellTokenMapper.ParseInt32(reader.Value);
				break;
			case 4:
				firstOption = CellTokenMapper.MatchesKeyword(reader.Value);
				break;
			case 6:
				outlineLevel = CellTokenMapper.ParseInt16(reader.Value);
				break;
			case 7:
				secondOption = CellTokenMapper.MatchesKeyword(reader.Value);
				break;
			case 8:
				thirdOption = CellTokenMapper.MatchesKeyword(reader.Value);
				break;
			}
		}
		// Returning from the attributes to the element makes Skip move past the whole element,
		// including any children.
		reader.MoveToElement();
		reader.Skip();
		RecordTable3 columns = workbook2.jsq().aebn();
		double defaultWidth = columns.aogf();
		// A given width is converted through the pixel metrics; otherwise the column table's
		// default width is used.
		double columnWidth = hasWidth ? ConvertWidth(width) : defaultWidth;
		// Fallback style index, used when no style attribute is given or the Offsets lookup yields
		// null.
		int styleIndex = 15;
		if (style != -1)
		{
			object offset = workbook.Offsets[style];
			if (offset != null)
			{
				styleIndex = (int)offset;
			}
		}
		for (int index = first; index <= last; index++)
		{
			Cell column;
			// Below 16383, each index gets its own record. Which of the two lookups is used
			// depends on whether the range starts at or beyond lastColumn, the highest column
			// handled so far.
			if (last < 16383)
			{
				if (first >= lastColumn)
				{
					column = columns.aogl(index);
				}
				else
				{
					column = columns[index];
				}
			}
			else
			{
				// When the range reaches 16383, a single record is taken and given the start
				// index. The break after one pass means such a range is never walked index by
				// index; for example, first 5 and last 16383 yields one record that starts at 5.
				column = columns.aoge();
				column.vlq(first);
			}
			// Width and outline level are applied only when given. The style index and the three
			// flags are always written, so absent flags are written as false.
			if (hasWidth)
			{
				column.vlr(columnWidth);
			}
			column.vlr(styleIndex);
			if (outlineLevel != -1)
			{
				column.vlr((byte)outlineLevel);
			}
			column.vls(firstOption);
			column.vlr(secondOption);
			column.vlt(thirdOption);
			if (last >= 16383)
			{
				break;
			}
		}
		return lastColumn > last ? lastColumn : last;
	}

	/// <summary>
	/// Turns a width into pixels as round(width × charWidth). Below one character plus margin it
	/// returns a plain fraction; otherwise it subtracts the rounded padding (charWidth × padding /
	/// 256), divides by charWidth, rounds to two decimals and caps the result at 255. With
	/// charWidth 7, padding 128, margin 5 and width 10: pixels are 70, padding is 4, and
	/// (70−4)×100/7 rounds to 943, giving 9.43. With width 1: 7 pixels is below 12, giving 7/12 ≈
	/// 0.583.
	/// </summary>
	private double ConvertWidth(double width)
	{
		Workbook2 metrics = workbook.Host.acym();
		int pixels = (int)(width * metrics.rfp() + 0.5);
		int charWidth = metrics.rfp();
		int padding = metrics.rfo();
		int margin = metrics.rfq();
		if (pixels < charWidth + margin)
		{
			return 1d * pixels / (charWidth + margin);
		}
		double result = (int)((pixels - (int)(charWidth * padding / 256d + 0.5)) * 100d / charWidth + 0.5) / 100d;
		if (result > 255d)
		{
			result = 255d;
		}
		return result;
	}

	/// <summary>
	/// Walks the children of a list element and hands each matching child to ReadProperties,
	/// skipping every other node. The namespace test uses reference equality, so it matches only if
	/// namespaceUri is the atomised string from this reader's name table. ReadEndElement consumes
	/// the closing tag so the caller resumes after the list.
	/// </summary>
	private void ReadPropertiesList(System.Xml.XmlTextReader reader)
	{
		int seed = 6;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (object.ReferenceEquals(reader.NamespaceURI, namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				ReadProperties(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Applies each recognised unqualified attribute to a workbook2 setter. Then, for a non-empty
	/// element, it gathers legend and text-setting children into a GroupDefinition and applies that
	/// group to workbook2.
	/// </summary>
	private void ReadProperties(System.Xml.XmlTextReader reader)
	{
		int seed = 4;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jtd(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jtc(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jtl(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jsk(CellTokenMapper.ParseAlignment2(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jtm(CellTokenMapper.ParseInt32(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					// Three separate attributes fill slots 0, 1 and 2 of the same array.
					workbook2.jvg()[0] = CellTokenMapper.ParseInt32(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jvg()[1] = CellTokenMapper.ParseInt32(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jvg()[2] = CellTokenMapper.ParseInt32(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					string value = reader.Value;
					int row = 0;
					int column = 0;
					// The value is split into a row and a column, which are then passed to
					// separate setters.
					DateConverter.asia(value, out row, out column);
					workbook2.jsl(row);
					workbook2.jsj(column);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jtm(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jsz(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jtf(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jsy(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					// known attribute without a setting
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jta(CellTokenMapper.ParseInt32(reader.Value));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
				{
					workbook2.jtb(CellTokenMapper.MatchesKeyword(reader.Value));
				}
			}
			// IsEmptyElement is false on an attribute node, so without moving back to the element
			// an empty element would be read as having content.
			reader.MoveToElement();
		}
		// An empty element builds no group, so aymw is never called for it.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		GroupDefinition group = new GroupDefinition();
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Text, comments and elements from other namespaces are skipped.
			if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				// With several legend children the last one wins, and a legend without attributes
				// yields null, which overwrites an earlier legend.
				group.aymt = ReadLegend(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				// An item is added only when the element has attributes. GetAttribute gives null
				// for any that are missing, and Level is set only when present.
				if (reader.HasAttributes)
				{
					TextSettings2 item = new TextSettings2();
					item.Subtitle = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
					item.Caption = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
					item.Title = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
					string level = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
					if (level != null)
					{
						item.Level = CellTokenMapper.ParseInt32(level);
					}
					group.aymu.Add(item);
				}
				// GetAttribute does not move the reader, so Skip is still needed to pass the
				// element.
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The group is applied only after all children have been read, so it sees every item.
		group.aymw(workbook2);
	}

	/// <summary>
	/// Returns null for an element without attributes. Otherwise it copies up to five unqualified
	/// attributes: three stay raw strings and width and height are parsed as doubles. Fields with
	/// no matching attribute keep the values set by the constructor.
	/// </summary>
	private LegendSettings ReadLegend(System.Xml.XmlTextReader reader)
	{
		int seed = 8;
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return null;
		}
		LegendSettings legend = new LegendSettings();
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				legend.label = reader.Value;
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				legend.title = reader.Value;
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				legend.caption = reader.Value;
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				legend.width = CellTokenMapper.ParseDouble(reader.Value);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
			{
				legend.height = CellTokenMapper.ParseDouble(reader.Value);
			}
		}
		reader.MoveToElement();
		reader.Skip();
		return legend;
	}
}
