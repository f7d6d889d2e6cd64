/*
 * Parses the XML for one filter column and records it as a StyleEntry2 in the cell store of the
 * given CellRangeState. ReadFilterColumn reads the column's attributes, then walks its child
 * elements, mapping each name through a cached lookup table to one of six filter kinds.
 * ReadCustomFilters and ReadFilters fill the value collections for two of those kinds and consume
 * their child element themselves. ReadPictureReference and ReadRelationId each store one required
 * attribute on Context2 and throw CriteriaException when it is absent.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
	/// <summary>
	/// Builds at most one record per call. Attributes are read first because Read and Skip move the
	/// reader off the element, after which GetAttribute no longer sees them.
	/// </summary>
	private static void ReadFilterColumn(XmlTextReader reader, CellRangeState state)
	{
		int key = 15;
		int columnIndex = 0;
		// An absent attribute leaves the column index at 0.
		string columnText = reader.GetAttribute(RecordTableEnumerator.b("", key), "");
		if (columnText != null)
		{
			columnIndex = EnumTextConverter2.ParseInt(columnText);
		}
		// hidden is true only when the attribute exists and equals the compared string, so an
		// absent attribute gives false.
		string flagText = reader.GetAttribute(RecordTableEnumerator.b("", key));
		bool hidden = false;
		if (flagText != null)
		{
			hidden = flagText == RecordTableEnumerator.b("", key);
		}
		flagText = reader.GetAttribute(RecordTableEnumerator.b("", key));
		// Unlike hidden, shown defaults to true when the attribute is absent.
		bool shown = true;
		if (flagText != null)
		{
			shown = flagText == RecordTableEnumerator.b("", key);
		}
		// Each recognized child replaces entry, so when a column has several recognized children
		// only the last one is recorded.
		StyleEntry2 entry = null;
		// An empty element has no children, so nothing is recorded and Skip moves past it.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Read steps inside the element, and the loop runs until the reader reaches this element's
		// own end tag.
		reader.Read();
		// Every branch must advance the reader, either by Skip or through a helper that consumes
		// the whole child, or this loop would not progress.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace and other non-content nodes before the element
			// test.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// The name-to-kind table is built on first use and then reused from the static
			// LookupTables field on later calls.
			if (LookupTables.LookupTable013 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(6);
				table.Add(RecordTableEnumerator.b("", key), 0);
				table.Add(RecordTableEnumerator.b("", key), 1);
				table.Add(RecordTableEnumerator.b("", key), 2);
				table.Add(RecordTableEnumerator.b("", key), 3);
				table.Add(RecordTableEnumerator.b("", key), 4);
				table.Add(RecordTableEnumerator.b("", key), 5);
				LookupTables.LookupTable013 = table;
			}
			int kind;
			// Child names missing from the table are skipped without creating an entry.
			if (!LookupTables.LookupTable013.TryGetValue(name, out kind))
			{
				reader.Skip();
				continue;
			}
			switch (kind)
			{
			case 0:
			{
				// Every case passes the same column index and the hidden and shown flags to the
				// new entry.
				entry = new StyleEntry2(state.CellStore(), columnIndex, hidden, shown);
				entry.SetKind(ChartType2.TopFilter);
				string topText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string percentText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string countText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string filterValue = reader.GetAttribute(RecordTableEnumerator.b("", key));
				// isTop is true unless the attribute equals the compared string, so an absent
				// attribute counts as top.
				bool isTop = topText != RecordTableEnumerator.b("", key);
				bool isPercent = percentText == RecordTableEnumerator.b("", key);
				// When the count attribute is absent, 10 items are used.
				int itemCount = 10;
				if (countText != null)
				{
					itemCount = EnumTextConverter2.ParseInt(countText);
				}
				ItemState itemState = new ItemState(isTop, isPercent, itemCount);
				entry.SetValue(itemState);
				// A value that fails to parse is ignored, and the entry is still kept with its
				// ItemState.
				try
				{
					itemState.Tag = EnumTextConverter2.ParseDouble(filterValue);
				}
				catch
				{
				}
				reader.Skip();
				break;
			}
			case 1:
			{
				entry = new StyleEntry2(state.CellStore(), columnIndex, hidden, shown);
				entry.SetKind(ChartType2.CustomFilter);
				CriteriaCollection criteria = new CriteriaCollection();
				entry.SetValue(criteria);
				// No Skip follows, because ReadCustomFilters reads through this child's end tag.
				ReadCustomFilters(reader, criteria);
				break;
			}
			case 2:
			{
				entry = new StyleEntry2(state.CellStore(), columnIndex, hidden, shown);
				entry.SetKind(ChartType2.ValueFilter);
				ConditionCollection conditions = new ConditionCollection();
				entry.SetValue(conditions);
				ReadFilters(reader, conditions);
				break;
			}
			case 3:
			{
				string typeText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string valueText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string maxValueText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				entry = new StyleEntry2(state.CellStore(), columnIndex, hidden, shown);
				entry.SetKind(ChartType2.DynamicFilter);
				PeriodWindow period = new PeriodWindow();
				entry.SetValue(period);
				period.FilterType = EnumTextConverter2.ParseFunctionCode(typeText);
				// Only numeric literals are stored, so any other text leaves Start or End
				// unchanged.
				if (valueText != null && SpreadsheetUtilities.IsNumericLiteral(valueText))
				{
					period.Start = EnumTextConverter2.ParseDouble(valueText);
				}
				if (maxValueText != null && SpreadsheetUtilities.IsNumericLiteral(maxValueText))
				{
					period.End = EnumTextConverter2.ParseDouble(maxValueText);
				}
				reader.Skip();
				break;
			}
			case 4:
			{
				string cellColorText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string formatIdText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				entry = new StyleEntry2(state.CellStore(), columnIndex, hidden, shown);
				entry.SetKind(ChartType2.ColorFilter);
				CellStyle10 colorFilter = new CellStyle10(entry);
				entry.SetValue(colorFilter);
				// An absent attribute counts as true, and a present one is true only on an exact
				// match.
				bool byCellColor = true;
				if (cellColorText != null)
				{
					byCellColor = cellColorText == RecordTableEnumerator.b("", key);
				}
				colorFilter.Visible(byCellColor);
				colorFilter.ColumnIndex(EnumTextConverter2.ParseInt(formatIdText));
				reader.Skip();
				break;
			}
			case 5:
			{
				string iconIdText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string iconSetText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				entry = new StyleEntry2(state.CellStore(), columnIndex, hidden, shown);
				entry.SetKind(ChartType2.IconFilter);
				ViewSlot iconFilter = new ViewSlot(entry);
				entry.SetValue(iconFilter);
				// Each attribute is applied only when present, so either part can stay at its
				// default.
				if (iconSetText != null)
				{
					iconFilter.Target(EnumTextConverter2.ParseValueKind2(iconSetText));
				}
				if (iconIdText != null)
				{
					iconFilter.Index(EnumTextConverter2.ParseInt(iconIdText));
				}
				reader.Skip();
				break;
			}
			default:
				reader.Skip();
				break;
			}
		}
		// ReadEndElement consumes this element's closing tag and leaves the reader on the
		// following node.
		reader.ReadEndElement();
		// If no child was recognized, the cell store receives nothing.
		if (entry != null)
		{
			state.CellStore().AddRecord(entry);
		}
	}

	/// <summary>
	/// Fills conditions from a child element and consumes it fully, including its end tag. It adds
	/// names and date items in document order.
	/// </summary>
	private static void ReadFilters(XmlTextReader reader, ConditionCollection conditions)
	{
		int key = 2;
		string blankText = reader.GetAttribute(RecordTableEnumerator.b("", key), "");
		// The flag is only ever set here, never cleared.
		if (blankText == RecordTableEnumerator.b("", key))
		{
			conditions.IsDirty = true;
		}
		// When the attribute is absent, name is set to null.
		conditions.name = reader.GetAttribute(RecordTableEnumerator.b("", key));
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
			}
			else if (name == RecordTableEnumerator.b("", key))
			{
				conditions.AddName(reader.GetAttribute(RecordTableEnumerator.b("", key)));
				reader.Skip();
			}
			else if (name == RecordTableEnumerator.b("", key))
			{
				// The DateSpec is added before its attributes are parsed, so it is kept even when
				// none match.
				DateSpec dateSpec = new DateSpec();
				conditions.AddItem(dateSpec);
				if (reader.HasAttributes)
				{
					// Every attribute is visited, and unrecognized names are ignored.
					while (reader.MoveToNextAttribute())
					{
						string attributeName = reader.LocalName;
						if (attributeName == null)
						{
							continue;
						}
						if (LookupTables.LookupTable014 == null)
						{
							Dictionary<string, int> table = new Dictionary<string, int>(7);
							table.Add(RecordTableEnumerator.b("", key), 0);
							table.Add(RecordTableEnumerator.b("", key), 1);
							table.Add(RecordTableEnumerator.b("", key), 2);
							table.Add(RecordTableEnumerator.b("", key), 3);
							table.Add(RecordTableEnumerator.b("", key), 4);
							table.Add(RecordTableEnumerator.b("", key), 5);
							table.Add(RecordTableEnumerator.b("", key), 6);
							LookupTables.LookupTable014 = table;
						}
						int field;
						if (!LookupTables.LookupTable014.TryGetValue(attributeName, out field))
						{
							continue;
						}
						switch (field)
						{
						case 0:
							dateSpec.Kind(EnumTextConverter2.ParsePatternKind(reader.Value));
							break;
						case 1:
							dateSpec.Year(EnumTextConverter2.ParseInt(reader.Value));
							break;
						case 2:
							dateSpec.Month(EnumTextConverter2.ParseInt(reader.Value));
							break;
						case 3:
							dateSpec.Day(EnumTextConverter2.ParseInt(reader.Value));
							break;
						case 4:
							dateSpec.Hour(EnumTextConverter2.ParseInt(reader.Value));
							break;
						case 5:
							dateSpec.Minute(EnumTextConverter2.ParseInt(reader.Value));
							break;
						case 6:
							dateSpec.Second(EnumTextConverter2.ParseInt(reader.Value));
							break;
						}
					}
					// MoveToElement returns from the attribute nodes to the element so that Skip
					// passes the whole element.
					reader.MoveToElement();
				}
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Fills criteria from a child element and consumes it fully.
	/// </summary>
	private static void ReadCustomFilters(XmlTextReader reader, CriteriaCollection criteria)
	{
		int key = 6;
		string joinText = reader.GetAttribute(RecordTableEnumerator.b("", key), "");
		// MatchAny is false when the attribute is absent.
		criteria.MatchAny(joinText == RecordTableEnumerator.b("", key));
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string operatorText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				string valueText = reader.GetAttribute(RecordTableEnumerator.b("", key));
				Binding criterion = new Binding();
				criteria.AddCriteria(criterion);
				// A value that passes IsNumericLiteral is stored as a double. Anything else is
				// stored as the raw string, which may be null.
				criterion.Mode = EnumTextConverter2.ParseFillPattern(operatorText);
				if (SpreadsheetUtilities.IsNumericLiteral(valueText))
				{
					criterion.Value = EnumTextConverter2.ParseDouble(valueText);
				}
				else
				{
					criterion.Value = valueText;
				}
			}
			// This runs for every element, whether matched or not, so each iteration advances the
			// reader.
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// The element is skipped before the null check, so it is consumed even when the method throws.
	/// </summary>
	private void ReadPictureReference(XmlTextReader reader)
	{
		int key = 9;
		Context2.Extension = reader.GetAttribute(RecordTableEnumerator.b("", key), ElementName);
		reader.Skip();
		if (Context2.Extension == null)
		{
			throw new CriteriaException(StatusCode.MissingAttribute, RecordTableEnumerator.b("", key));
		}
		string targetPath = Context2.GetTargetPath(Context2.Extension);
		// Substring(2) drops the first two characters of the resolved path. For example, a
		// 12-character path contributes its last 10 characters after the prefix.
		Context.Pictures.DrawingTarget = RecordTableEnumerator.b("", key) + targetPath.Substring(2);
	}

	/// <summary>
	/// Stores the attribute on Context2.Suffix. Like ReadPictureReference, it consumes the element
	/// before throwing on a missing value.
	/// </summary>
	private void ReadRelationId(XmlTextReader reader)
	{
		int key = 11;
		Context2.Suffix = reader.GetAttribute(RecordTableEnumerator.b("", key), ElementName);
		reader.Skip();
		if (Context2.Suffix == null)
		{
			throw new CriteriaException(StatusCode.MissingAttribute, RecordTableEnumerator.b("", key));
		}
	}
}
