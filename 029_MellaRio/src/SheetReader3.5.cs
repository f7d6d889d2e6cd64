/*
 * Reads parts of a spreadsheet XML part with a forward-only XmlTextReader and stores what it finds
 * on workbook2 and Context. ReadSheetElement takes attributes off its element, then walks the
 * children and hands them to ReadCellFlags or ElementReader2.nlj. ReadStyleElement gathers
 * attribute values and uses ApplyScaledWidth to turn widths into host units. ReadRowsElement
 * passes each matching child to ReadCellElement, which resolves a relationship id through
 * Context.gju and adds an entry to workbook2.jub(). The methods shown that take a reader leave it
 * past the element they were called on.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
	private void ReadSheetElement(XmlTextReader reader)
	{
		string firstValue = reader.GetAttribute(RecordTableEnumerator.b("", 7));
		if (firstValue != null && firstValue.Length > 0)
		{
			workbook2.jtn(firstValue);
		}
		// Assigned even when the attribute is absent, so a missing attribute sets avpt to null.
		workbook2.jrn.avpt = reader.GetAttribute(RecordTableEnumerator.b("", 7));
		string flagValue = reader.GetAttribute(RecordTableEnumerator.b("", 7));
		if (flagValue != null)
		{
			// Equality with a fixed string, so any other present value passes false.
			workbook2.jsj(flagValue == RecordTableEnumerator.b("", 7));
		}
		string keywordValue = reader.GetAttribute(RecordTableEnumerator.b("", 7));
		if (keywordValue != null)
		{
			workbook2.jtn(CellTokenMapper.MatchesKeyword(keywordValue));
		}
		// An empty element has no children or end tag, so Skip is used instead of the child loop,
		// which would otherwise run on to the parent's end tag.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// ReferenceEquals matches only when namespaceUri is the very string instance the
			// reader returns, such as one taken from its name table.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string value = reader.GetAttribute(RecordTableEnumerator.b("", 7));
				if (value != null)
				{
					PageMargins2 margins = workbook2.juh();
					margins.txb(value == RecordTableEnumerator.b("", 7));
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				// No Skip follows, so nlj itself must move past the child or the loop would see
				// the same element again.
				workbook2.jrz = ElementReader2.nlj(reader, workbook);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				ReadCellFlags(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// A flag on jvd() is cleared only when its attribute carries the matching value; other values
	/// leave it unchanged. MoveToElement is needed so Skip passes the whole element, not just the
	/// current attribute.
	/// </summary>
	private void ReadCellFlags(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 13))
				{
					if (reader.Value == RecordTableEnumerator.b("", 13))
					{
						workbook2.jvd().ort = false;
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 13))
				{
					if (reader.Value == RecordTableEnumerator.b("", 13))
					{
						workbook2.jvd().oru = false;
					}
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	/// <summary>
	/// Near-zero values store 0. Otherwise value is scaled by the host unit, plus 10 when padded,
	/// and 5 is taken off. For value 2, unit 7 and padding: 14 + 10 = 24, and (24 - 5) / 7 ≈ 2.71.
	/// At 5 or below, aeal is 0 and an unset aogb gets the rounded scaled value, so 0.5 at unit 7
	/// gives 4.
	/// </summary>
	private void ApplyScaledWidth(double value, bool addPadding)
	{
		if (Math.Abs(value - 0d) < 0.0001)
		{
			workbook2.jsq().aeal(0d);
			return;
		}
		int unit = workbook.Host.acym().rfp();
		double scaled = value * unit;
		if (addPadding)
		{
			scaled += 10d;
		}
		if (scaled > 5d)
		{
			workbook2.jsq().aeal((scaled - 5d) / unit);
			return;
		}
		workbook2.jsq().aeal(0d);
		RecordTable3 table = workbook2.jsq().aebn();
		if (table.aogb == null)
		{
			table.aoge().vlt((int)(scaled + 0.5));
		}
	}

	private void ReadStyleElement(XmlTextReader reader)
	{
		bool flag = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Attributes in any namespace are ignored.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					workbook2.jsq().aeae(CellTokenMapper.ParseDouble(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					double width = CellTokenMapper.ParseDouble(reader.Value);
					this.ApplyScaledWidth(width, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					double paddedWidth = CellTokenMapper.ParseDouble(reader.Value);
					// A zero padded width is skipped, while a zero unpadded width resets aeal to
					// 0.
					if (paddedWidth != 0d)
					{
						this.ApplyScaledWidth(paddedWidth, true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					// In an unchecked context the cast wraps, so 300 becomes 44.
					workbook2.jsq().aeao((byte)CellTokenMapper.ParseInt32(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					workbook2.jsq().aeas((byte)CellTokenMapper.ParseInt32(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.Value == RecordTableEnumerator.b("", 1))
				{
					workbook2.jsq().aeao(true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.Value == RecordTableEnumerator.b("", 1))
				{
					flag = true;
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
		// Runs after Skip, so every call sets aeas: false if the marked attribute appeared, true
		// otherwise.
		if (flag)
		{
			workbook2.jsq().aeas(false);
			return;
		}
		workbook2.jsq().aeas(true);
	}

	private void ReadHyperlinkTarget(XmlTextReader reader)
	{
		// gjv is assigned before the check, so it stays null when the exception is thrown.
		Context.gjv = reader.GetAttribute(RecordTableEnumerator.b("", 2), LegacyNamespaceUri);
		reader.Skip();
		if (Context.gjv == null)
		{
			throw new RecordException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 2));
		}
		string target = Context.gkf(Context.gjv);
		// A path starting with '/' loses three leading characters, any other path loses two, and
		// the remainder gets a fixed prefix.
		if (target[0] != '/')
		{
			workbook2.jrn.avps = RecordTableEnumerator.b("", 2) + target.Substring(2);
			return;
		}
		workbook2.jrn.avps = RecordTableEnumerator.b("", 2) + target.Substring(3);
	}

	private void ReadRowsElement(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Called before Read, while the reader is still on this element's attributes; its result
		// is discarded.
		CellTokenMapper.ReadIntAttribute(reader);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 16))
				{
					ReadCellElement(reader);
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
		reader.ReadEndElement();
	}

	private void ReadCellElement(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			throw new RecordException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 5));
		}
		string areaText = null;
		string relationId = null;
		string address = null;
		string secondValue = null;
		string thirdValue = null;
		// A repeated attribute overwrites the earlier value. The last branch accepts any
		// namespace.
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 5) && reader.NamespaceURI == "")
			{
				areaText = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5) && reader.NamespaceURI == LegacyNamespaceUri)
			{
				relationId = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5) && reader.NamespaceURI == "")
			{
				address = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5) && reader.NamespaceURI == "")
			{
				secondValue = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				thirdValue = reader.Value;
			}
		}
		reader.MoveToElement();
		reader.Skip();
		if (areaText == null)
		{
			throw new RecordException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 5));
		}
		CellRange7 range = CellTokenMapper.ParseArea(areaText);
		// A known id replaces address with the location path, joined to the element's own address
		// when both exist; an unknown id leaves address unchanged.
		if (relationId != null)
		{
			Hashtable locations = Context.gju;
			if (locations != null && locations.ContainsKey(relationId))
			{
				FileLocation location = (FileLocation)locations[relationId];
				if (address != null)
				{
					address = location.path + RecordTableEnumerator.b("", 5) + address;
				}
				else
				{
					address = location.path;
				}
			}
		}
		// Without an address nothing is added, even though the area parsed.
		if (address == null)
		{
			return;
		}
		// aqwg returns the new entry's index, which is used to set the optional tooltip and label.
		int index = workbook2.jub().aqwg(range.StartRow, range.EndRow, range.StartColumn - range.StartRow + 1, range.EndColumn - range.EndRow + 1, address);
		CellData2 cell = workbook2.jub()[index];
		if (secondValue != null)
		{
			cell.SetToolTip(secondValue);
		}
		if (thirdValue != null)
		{
			cell.SetLabel(thirdValue);
		}
	}

	internal void ReadElementList(XmlTextReader reader, bool flag)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		CellTokenMapper.ReadIntAttribute(reader);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Unlike ReadRowsElement, children are matched by local name only, with no namespace
			// check.
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 7))
				{
					this.ReadCellBody(reader, flag);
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
		reader.ReadEndElement();
	}
}
