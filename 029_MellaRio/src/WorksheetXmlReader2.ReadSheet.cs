/*
 * Reads one XML element into a new CellEntry, then registers the entry with the object returned by
 * relationships.puh() and adds it to this.entries. A forward-only loop walks the element's
 * children and routes each one, by local name, to a helper reader or a property setter on the
 * entry. Unrecognised children and non-element nodes are skipped, so the reader always moves
 * forward. One child is kept as outer XML in textHolder and parsed again by a second reader, whose
 * content ReadDataRegion walks.
 */
using System;
using System.Xml;
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Encryption;
using MellaRio;
using Spire.Comparation;
using MellaRio.Core.Spreadsheet.Evaluation;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Autofilter;
using MellaRio.Core.Spreadsheet.HtmlConverter;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Parsing;

internal partial class WorksheetXmlReader2
{
    private CellEntry ReadSheet(XmlTextReader reader, ChartOptions chartOptions)
	{
		CellEntry result = new CellEntry(workbookContext, relationships.puh(), 0);
		result.SetCurrentRecord(chartOptions);
		// This flag becomes true once ReadCellRecord has run. The IndentLevel child passes its
		// value to the text runs only if that cell-record child came earlier in the document.
		bool flag = false;
		// This holds the raw value of the first child kind and is parsed into RowIndex only after
		// the closing tag. If that child repeats, the last value wins. If it never appears,
		// RowIndex keeps whatever the constructor set.
		string text = null;
		reader.Read();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				if (text != null)
				{
					result.RowIndex = EnumTextConverter2.ParseInt(text);
				}
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				// Each branch must consume its element, by reading a value, skipping, or
				// delegating, or the loop would not advance. Because this is an else-if chain,
				// only the first branch whose name matches runs.
				if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					text = ReadStringValue(reader);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					// The value is read only to move past the element and is then discarded.
					ReadStringValue(reader);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					ReadTextElement(reader, result);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					string text2 = ReadStringValue(reader);
					if (text2 != null)
					{
						result.IndentLevel = EnumTextConverter2.ParseInt(text2);
						// This runs only when isDirty is false and a cell-record child was already
						// read. It sets the new IndentLevel on each item of TextRun(). Every item
						// is cast to TabState, so an item of another type would throw
						// InvalidCastException.
						if (!isDirty && flag)
						{
							IEnumerator enumerator2 = result.TextRun().GetEnumerator();
							try
							{
								while (enumerator2.MoveNext())
								{
									TabState obj = (TabState)enumerator2.Current;
									obj.SelectItem(result.IndentLevel);
								}
							}
							finally
							{
								// This disposes the enumerator if it implements IDisposable, which
								// is what foreach would do.
								IDisposable disposable = enumerator2 as IDisposable;
								if (disposable != null)
								{
									disposable.Dispose();
								}
							}
						}
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					ReadSectionBody(reader, result.DependencyHandler);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					// ReadOuterXml moves the main reader past this element. The stored copy is
					// then read by a separate reader, so ReadDataRegion can consume it without
					// affecting the main loop. When neither condition holds, the element is
					// skipped and nothing is stored.
					if (result.FormatData().IsDirty() || result.IsCollapsed)
					{
						result.textHolder.Text = reader.ReadOuterXml();
						XmlTextReader xmlTextReader = XmlHelper.CreateXmlReaderFromStringReader(new StringReader(result.textHolder.Text));
						xmlTextReader.Read();
						xmlTextReader.MoveToContent();
						if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.LocalName == RecordTableEnumerator.b("",10))
						{
							ReadDataRegion(xmlTextReader, result);
						}
						xmlTextReader.Close();
					}
					else
					{
						reader.Skip();
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					string text3 = ReadStringValue(reader);
					if (text3 != null)
					{
						// The flag becomes true for any value other than the comparison string.
						result.FormatData().IsDirty(text3 != RecordTableEnumerator.b("",10));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					// An empty element with one of these names fails the IsEmptyElement test and
					// ends up skipped in the final else.
					result.IsLocked = ReadFontProperties(reader, result.FormatProperties());
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					ReadCellRecord(reader, result);
					flag = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					ReadSheetPropertiesDetail(reader, result.MergeRegion(), result);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					ReadStyleElement(reader, result);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					ReadConditionalFormat(reader, result);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					// These five branches differ only in the two boolean flags they pass to
					// ApplyRangeValues.
					string[] array = ReadStringArray(reader);
					ApplyRangeValues(result, array, false, true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					string[] array2 = ReadStringArray(reader);
					ApplyRangeValues(result, array2, false, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					string[] array3 = ReadStringArray(reader);
					ApplyRangeValues(result, array3, false, true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					string[] array4 = ReadStringArray(reader);
					ApplyRangeValues(result, array4, false, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10) && !reader.IsEmptyElement)
				{
					string[] array5 = ReadStringArray(reader);
					ApplyRangeValues(result, array5, true, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					string text4 = ReadStringValue(reader);
					if (text4 != null)
					{
						result.IsFilled = text4 != RecordTableEnumerator.b("",10);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					string text5 = ReadStringValue(reader);
					if (text5 != null)
					{
						result.SetMergeTarget(text5 != RecordTableEnumerator.b("",10));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					string text6 = ReadStringValue(reader);
					if (text6 != null)
					{
						result.Alignment = EnumTextConverter2.ParseOperandKind(text6);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("",10))
				{
					ReadProtectionOptions(reader, result);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Registration happens after the closing tag, so the entry is registered only once all its
		// children have been applied.
		relationships.puh().Include(result);
		this.entries.Add(result);
		return result;
	}
	/// <summary>
	/// Walks the children, sends each matching child to ReadSheetProperties2 and skips the rest. An
	/// empty element is consumed by Skip without reading children.
	/// </summary>
	private void ReadDataRegion(XmlTextReader reader, CellEntry entry)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("",1))
				{
					ReadSheetProperties2(reader, entry);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Unlike ReadSheet, this consumes the end tag after the loop instead of inside it.
		reader.ReadEndElement();
	}
}
