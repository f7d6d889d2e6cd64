/*
 * Serializes one link object into a standalone XML document whose body layout depends on the
 * link's record kind. WriteDocument opens the document and root element, hands off to the
 * external-book, DDE or OLE writer, then closes and flushes. Each layout writer reads only from
 * the link supplied at construction (its sub-addresses, entries or split address). The package
 * writer is used only to give formulas their workbook context. The external-book layout writes
 * sheet names, then defined names, then cached sheet data, in that order.
 */
using MellaRio;
using System;
using System.Collections;
using System.Data;
using System.Xml;

internal class SheetWriter2
{
	/// <summary>
	/// Source of every value written; all methods read from it, so it must be non-null before
	/// WriteDocument is called.
	/// </summary>
	private Hyperlink3 link;

	private PackageWriter5 packageWriter;

	internal SheetWriter2(PackageWriter5 packageWriter, Hyperlink3 link)
	{
		this.packageWriter = packageWriter;
		this.link = link;
	}

	/// <summary>
	/// Kinds other than the three handled throw CriteriaException after the root element has been
	/// started, so nothing past the root start is written and Flush is not reached.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		writer.WriteStartDocument(true);
		writer.WriteStartElement("" + 19);
		writer.WriteAttributeString("" + 19, EnumTextConverter2.akpl);

		RecordKind2 kind = link.Kind();

		switch (kind)
		{
		case RecordKind2.ExternalBook:
			WriteExternalBook(writer);
			break;
		case RecordKind2.DdeLink:
			WriteDdeLink(writer);
			break;
		case RecordKind2.OleLink:
			WriteOleLink(writer);
			break;
		default:
			throw new CriteriaException(StatusCode.Unsupported, "" + 19 + kind);
		}

		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteExternalBook(XmlTextWriter writer)
	{
		writer.WriteStartElement("" + 12);
		writer.WriteAttributeString("" + 12, "" + 12, null, "" + 12);
		writer.WriteAttributeString("" + 12, "" + 12);
		WriteSheetNames(writer);
		WriteDefinedNames(writer);
		WriteSheetDataSet(writer);
		writer.WriteEndElement();
	}

	/// <summary>
	/// A first pass checks whether any sub-address has a detail, so that no empty container element
	/// is written when none does. Each detail element carries the index of its sub-address in the
	/// array, not a running count of written elements. For sub-addresses [A, B, C] with details
	/// only for A and C, the indexes written are 0 and 2.
	/// </summary>
	private void WriteSheetDataSet(XmlTextWriter writer)
	{
		string[] array = link.SubAddresses();
		if (array == null || array.Length == 0)
		{
			return;
		}
		int length = array.Length;
		bool hasDetails = false;
		for (int d = 0; d < length; d++)
		{
			if (link.FindDetail(array[d]) != null)
			{
				hasDetails = true;
				break;
			}
		}
		if (!hasDetails)
		{
			return;
		}
		writer.WriteStartElement("" + 14);
		for (int g = 0; g < length; g++)
		{
			// This second lookup must return the same details as the first pass, or the container
			// could end up empty.
			SortedRecordList2 detail = link.FindDetail(array[g]);
			if (detail == null)
			{
				continue;
			}
			writer.WriteStartElement("" + 14);
			writer.WriteAttributeString("" + 14, EnumTextConverter2.ToInvariantString(g));
			if (detail.m_store != null)
			{
				// The stored refresh-error value is cast to string, so a value of any other type
				// throws InvalidCastException.
				object refreshError = detail.m_store.GetValue(ContentKind.RefreshError);
				if (refreshError != null)
				{
					writer.WriteAttributeString("" + 14, (string)refreshError);
				}
			}
			if (detail.HasRecords)
			{
				ArrayList rows = detail.Records;
				int rowCount = rows.Count;
				for (int r = 0; r < rowCount; r++)
				{
					Packet row = (Packet)rows[r];
					writer.WriteStartElement("" + 14);
					// The row attribute is the payload length plus one, so a payload length of 4
					// writes "5". The same unadjusted length is combined with each cell's typeTag
					// to build the cell address.
					writer.WriteAttributeString("" + 14, EnumTextConverter2.ToInvariantString(row.GetPayloadLength() + 1));
					if (row.HasPayload())
					{
						ArrayList cells = row.ReadAllEntries();
						int cellCount = cells.Count;
						for (int x = 0; x < cellCount; x++)
						{
							DynamicValue cell = (DynamicValue)cells[x];
							writer.WriteStartElement("" + 14);
							writer.WriteAttributeString("" + 14, FormatDetector.FormatCellAddress(row.GetPayloadLength(), cell.typeTag));
							string type = null;
							string text = null;
							GetCellTypeAndValue(cell, out type, out text);
							// The type attribute is written only when it differs from that one
							// value, so cells of that type carry no type attribute.
							if (type != "" + 14)
							{
								writer.WriteAttributeString("" + 14, type);
							}
							writer.WriteElementString("" + 14, text);
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Both Number and DateTime cast the raw value to double, so a raw value whose type does not
	/// match its kind throws InvalidCastException. Integer and any unlisted kind fall back to
	/// ToString on the raw value, which throws on null.
	/// </summary>
	private void GetCellTypeAndValue(DynamicValue cell, out string type, out string text)
	{
		object rawValue = cell.rawValue;
		ValueKind8 kind = cell.Kind;
		switch (kind)
		{
		case ValueKind8.Boolean:
			type = "" + 12;
			text = (bool)rawValue ? "" + 12 : "" + 12;
			break;
		case ValueKind8.Number:
		case ValueKind8.DateTime:
			type = "" + 12;
			text = EnumTextConverter2.ToInvariantString((double)rawValue);
			break;
		case ValueKind8.Error:
			type = "" + 12;
			text = CodeConverter.FormatToken((ErrorValue2)rawValue);
			break;
		case ValueKind8.String:
			type = "" + 12;
			text = (string)rawValue;
			break;
		case ValueKind8.Integer:
		default:
			type = "" + 12;
			text = rawValue.ToString();
			break;
		}
	}

	/// <summary>
	/// One child per sub-address, in array order, with each string written exactly as stored.
	/// </summary>
	private void WriteSheetNames(XmlTextWriter writer)
	{
		string[] array = link.SubAddresses();
		if (array == null || array.Length == 0)
		{
			return;
		}
		writer.WriteStartElement("" + 2);
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			writer.WriteStartElement("" + 2);
			writer.WriteAttributeString("" + 2, text);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteDefinedNames(XmlTextWriter writer)
	{
		ArrayList arrayList = link.Entries();
		// Entries must return a non-null list, because Count is read without a check.
		if (arrayList.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("" + 12);
		for (int i = 0; i < arrayList.Count; i++)
		{
			CellRecord3 record = (CellRecord3)arrayList[i];
			writer.WriteStartElement("" + 12);
			writer.WriteAttributeString("" + 12, record.Text());
			// The index is written zero-based and only when ShortIndex is between 1 and 65534. For
			// example, 3 writes "2", while 0 and 65535 omit the attribute.
			if (record.ShortIndex() < 65535 && record.ShortIndex() > 0)
			{
				writer.WriteAttributeString("" + 12, EnumTextConverter2.ToInvariantString(record.ShortIndex() - 1));
			}
			// The formula text is produced using the workbook's feb() result and is left out when
			// it is null or empty.
			string text = record.GetFormula(packageWriter.Workbook.feb());
			if (text != null && text != "")
			{
				writer.WriteAttributeString("" + 12, text);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteDdeLink(XmlTextWriter writer)
	{
		writer.WriteStartElement("" + 6);
		string service;
		string topic;
		// The link address is split into two parts, which are written as separate attributes.
		link.SplitAddress(out service, out topic);
		writer.WriteAttributeString("" + 6, "" + 6, null, "" + 6);
		writer.WriteAttributeString("" + 6, service);
		writer.WriteAttributeString("" + 6, topic);
		WriteDdeItems(writer);
		writer.WriteEndElement();
	}

	private void WriteDdeItems(XmlTextWriter writer)
	{
		ArrayList arrayList = link.Entries();
		if (arrayList.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("" + 4);
		for (int i = 0; i < arrayList.Count; i++)
		{
			CellRecord3 record = (CellRecord3)arrayList[i];
			writer.WriteStartElement("" + 4);
			writer.WriteAttributeString("" + 4, record.Text());
			// The two optional flag attributes appear only when the matching record flag is set.
			if (record.IsFlagEight())
			{
				writer.WriteAttributeString("" + 4, "" + 4);
			}
			if (record.IsAdvise())
			{
				writer.WriteAttributeString("" + 4, "" + 4);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteOleLink(XmlTextWriter writer)
	{
		writer.WriteStartElement("" + 0);
		string progId;
		string topic;
		// Only the first part of the split address is written as an attribute.
		link.SplitAddress(out progId, out topic);
		writer.WriteAttributeString("" + 0, "" + 0, null, "" + 0);
		writer.WriteAttributeString("" + 0, "" + 0);
		writer.WriteAttributeString("" + 0, progId);
		WriteOleItems(writer);
		writer.WriteEndElement();
	}

	private void WriteOleItems(XmlTextWriter writer)
	{
		ArrayList arrayList = link.Entries();
		if (arrayList.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("" + 1);
		for (int i = 0; i < arrayList.Count; i++)
		{
			CellRecord3 record = (CellRecord3)arrayList[i];
			writer.WriteStartElement("" + 1);
			writer.WriteAttributeString("" + 1, record.Text());
			// Works like the DDE items, but the optional flags here are advise and prefer-picture.
			if (record.IsAdvise())
			{
				writer.WriteAttributeString("" + 1, "" + 1);
			}
			if (record.IsPreferPicture())
			{
				writer.WriteAttributeString("" + 1, "" + 1);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
