using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

#if MELLARIO_WORKBOOKSTREAMWRITER_COPY // a second rendering of PropertySetWriter (over StreamIndex = RecordIndex3, ListItem = RecordTableSerializer), named by no built file.
internal class WorkbookStreamWriter
{
	private CoreProperties coreProperties;

	private DocumentWriter documentProperties;

	private ListItem summarySection;

	private ListItem documentSummarySection;

	private ListItem customSection;

	private static readonly DateTime fileTimeEpoch;

	internal void WriteWorkbook(StreamCollection streams, CoreProperties properties, DocumentWriter writer)
	{
		try
		{
			coreProperties = properties;
			documentProperties = writer;
			Stream summaryStream = streams.FindStream(RecordTableEnumerator.b("", 6));
			if (summaryStream != null)
			{
				ReadSummaryStream(summaryStream);
			}
			Stream documentSummaryStream = streams.FindStream(RecordTableEnumerator.b("", 6));
			if (documentSummaryStream != null)
			{
				ReadDocumentSummaryStream(documentSummaryStream);
			}
		}
		catch
		{
		}
	}

	private void ReadSummaryStream(Stream stream)
	{
		StreamIndex index = new StreamIndex(stream);
		if (index.Entries().Count <= 0)
		{
			return;
		}
		NamedItemList items = index.Entries()[0].GetProperties();
		ReadProperties(items, coreProperties, CellStyle8.Summary);
	}

	private void ReadDocumentSummaryStream(Stream stream)
	{
		StreamIndex index = new StreamIndex(stream);
		if (index.Entries().Count > 0)
		{
			NamedItemList items = index.Entries()[0].GetProperties();
			ReadProperties(items, coreProperties, CellStyle8.DocumentSummary);
		}
		if (index.Entries().Count > 1)
		{
			NamedItemList customItems = index.Entries()[1].GetProperties();
			ReadProperties(customItems, documentProperties, CellStyle8.Custom);
		}
	}

	private static void ReadProperties(NamedItemList items, RecordWriter7 target, CellStyle8 kind)
	{
		for (int i = 0; i < items.Count; i++)
		{
			NamedValue2 item = items[i];
			string text = null;
			switch (kind)
			{
			case CellStyle8.Summary:
				text = CoreProperties.GetPropertyName(item.Id, kind);
				switch ((ValueKind8)item.Id)
				{
				case ValueKind8.RevisionNumber:
					try
					{
						item.Value = int.Parse((string)item.Value);
					}
					catch (Exception)
					{
						item.Value = 0;
					}
					break;
				case ValueKind8.EditTime:
					item.Value = ((DateTime)item.Value - fileTimeEpoch).TotalMinutes;
					break;
				}
				break;
			case CellStyle8.DocumentSummary:
				text = CoreProperties.GetPropertyName(item.Id, kind);
				break;
			case CellStyle8.Custom:
				text = item.Name;
				break;
			default:
				throw new Exception(RecordTableEnumerator.b("", 1));
			}
			bool isCustom = false;
			if (text == null)
			{
				text = $"{RecordTableEnumerator.b("", 1)}{(int)kind}{RecordTableEnumerator.b("", 1)}{item.Id}";
				isCustom = true;
			}
			target.Add(kind, item.Id, text, item.Value, isCustom);
		}
	}

	internal static byte[] EncodeUnicodeBytes(string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		byte[] array = new byte[bytes.Length + 2];
		Array.Copy(bytes, array, bytes.Length);
		return array;
	}

	internal void WriteDocumentProperties(CoreProperties properties, DocumentWriter writer, StreamCollection streams)
	{
		string text = null;
		coreProperties = properties;
		if (properties.ContainsKey(RecordTableEnumerator.b("", 4)))
		{
			text = properties.GetStoredText();
			properties.Remove(RecordTableEnumerator.b("", 4));
			if (text != null && text != "")
			{
				writer.Remove(RecordTableEnumerator.b("", 4));
				writer.SetValue(RecordTableEnumerator.b("", 4), EncodeUnicodeBytes(text));
			}
		}
		documentProperties = writer;
		StreamIndex summaryIndex = new StreamIndex();
		summarySection = new ListItem(ListItem.SummaryFormatId);
		summaryIndex.Entries().Add(summarySection);
		StreamIndex documentSummaryIndex = new StreamIndex();
		documentSummarySection = new ListItem(ListItem.DocumentSummaryFormatId);
		documentSummaryIndex.Entries().Add(documentSummarySection);
		customSection = new ListItem(ListItem.CustomFormatId);
		documentSummaryIndex.Entries().Add(customSection);
		WriteProperties(coreProperties);
		WriteProperties(documentProperties);
		if (customSection.GetProperties().Count == 0)
		{
			documentSummaryIndex.Entries().Remove(customSection);
		}
		MemoryStream summaryStream = new MemoryStream();
		summaryIndex.Save(summaryStream);
		streams[RecordTableEnumerator.b("", 4)] = summaryStream;
		MemoryStream documentSummaryStream = new MemoryStream();
		documentSummaryIndex.Save(documentSummaryStream);
		streams[RecordTableEnumerator.b("", 4)] = documentSummaryStream;
		if (text != null && text != "")
		{
			properties.SetStoredText(text);
			writer.Remove(RecordTableEnumerator.b("", 4));
		}
	}

	private void WriteProperties(RecordWriter7 source)
	{
		foreach (CellValue2 item in source)
		{
			switch (item.Style)
			{
			case CellStyle8.Summary:
			{
				object val = item.Value;
				switch ((ValueKind8)item.Flags)
				{
				case ValueKind8.RevisionNumber:
					val = val.ToString();
					break;
				case ValueKind8.EditTime:
					val = fileTimeEpoch + TimeSpan.FromMinutes((double)val);
					break;
				}
				summarySection.GetProperties().Add(new NamedValue2(item.Flags, null, val));
				break;
			}
			case CellStyle8.DocumentSummary:
				documentSummarySection.GetProperties().Add(new NamedValue2(item.Flags, null, item.Value));
				break;
			case CellStyle8.Custom:
			{
				string name = item.IsShared ? null : item.Text;
				customSection.GetProperties().Add(new NamedValue2(item.Flags, name, item.Value));
				break;
			}
			default:
				throw new Exception(RecordTableEnumerator.b("", 9));
			}
		}
	}

	static WorkbookStreamWriter()
	{
		fileTimeEpoch = new DateTime(1601, 1, 1);
	}
}
#endif
#if MELLARIO_UNSETTLED_NUMERICVALUE // the index/flag record over NumericValue, held nowhere; no file constructs it
internal class FlagsRecord2 : BiffRecord
{
	internal FlagsRecord2()
	{
		recordId = 369;
	}

	internal void WriteFlags(NumericValue value)
	{
		payload = new byte[5];
		Array.Copy(BitConverter.GetBytes(value.Number), 0, payload, 0, 4);
		payload[4] = (byte)((bool)value.Flag ? 1 : 0);
	}
}
#endif
internal class TwoPartRecord : BiffRecord
{
	internal TwoPartRecord(ColorValue2 color, Workbook3 workbook)
	{
		recordId = 564;
		payload = new byte[8];
		WriteCellValue(payload, 0, color, 0, workbook);
	}
}
internal class FourByteRecord2 : BiffRecord
{
	internal FourByteRecord2(byte last, byte first, byte second, byte third)
	{
		recordId = 475;
		payload = new byte[4];
		payload[0] = first;
		payload[1] = second;
		payload[2] = third;
		payload[3] = last;
	}
}
internal class CellFormatRecord3 : BiffRecord
{
	internal CellFormatRecord3()
	{
		recordId = 137;
	}

#if MELLARIO_WSVIEW_B // the sheet-view record over the B-engine sheet (SheetContext as a sheet); named by nothing built.
	internal void WriteCellFlags(SheetContext context)
	{
		payload = new byte[30];
		byte flags = 0;
		if (context.ShowGridlines())
		{
			flags |= 2;
		}
		if (context.ShowHeaders())
		{
			flags |= 4;
		}
		if (context.IsFrozen())
		{
			flags |= 8;
		}
		if (context.ShowZeros())
		{
			flags |= 0x10;
		}
		if (context.UseDefaultGridColor())
		{
			flags |= 0x20;
		}
		if (context.IsRightToLeft())
		{
			flags |= 0x40;
		}
		if (context.ShowOutlineSymbols())
		{
			flags |= 0x80;
		}
		payload[0] = flags;
		flags = 0;
		if (context.IsFrozenNoSplit())
		{
			flags |= 1;
		}
		payload[1] = flags;
		Array.Copy(BitConverter.GetBytes(context.TopRow()), 0, payload, 6, 4);
		Array.Copy(BitConverter.GetBytes(context.LeftColumn()), 0, payload, 10, 4);
		Array.Copy(BitConverter.GetBytes(context.GridColor()), 0, payload, 14, 4);
		Array.Copy(BitConverter.GetBytes((ushort)context.ViewType()), 0, payload, 18, 2);
		payload[20] = 100;
		payload[22] = 60;
		payload[24] = 100;
		payload[26] = 0;
	}
#endif
}
