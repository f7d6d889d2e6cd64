using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter3
{
	// Out: halves of the worksheet part writer over WorkbookModel; their only caller is SheetXmlWriter3.12's
	// WriteDocument (.4-.12 are out, nothing builds that writer); the built rendering writes the worksheet with SheetXmlWriter9.
#if SHEETXMLWRITER3_WORKSHEET_DOCUMENT
	private void WriteRawStyleEntries(XmlTextWriter writer)
	{
		if (this.aizg.arcr != null)
		{
			if (this.aizg.arcr.xyq.Count > 0)
			{
				ArrayList xyq = this.aizg.arcr.xyq;
				writer.WriteRaw(CellsColor.b("", 14));
				writer.WriteRaw(CellsColor.b("", 14));
				writer.WriteRaw(CellsColor.b("", 14));
				for (int num = 0; num != xyq.Count; num++)
				{
					CellRecord7 record = (CellRecord7)xyq[num];
					writer.WriteRaw(record.aave);
				}
				writer.WriteRaw(CellsColor.b("", 14));
				writer.WriteRaw(CellsColor.b("", 14));
				writer.WriteRaw(CellsColor.b("", 14));
			}
			if (this.aizg.arcr.xys.Count != 0)
			{
				ArrayList xys = this.aizg.arcr.xys;
				int num2 = 0;
				while (num2 != xys.Count)
				{
					writer.WriteRaw((string)xys[num2]);
					num2++;
				}
			}
		}
	}
#endif

	internal static void WriteStyleRecords(XmlTextWriter writer, RangeSelection selection)
	{
		writer.WriteStartElement(CellsColor.b("", 10));
		if (selection.IsDirty())
		{
			writer.WriteAttributeString(CellsColor.b("", 10), CellsColor.b("", 10));
		}
		if (selection.IsLocked())
		{
			writer.WriteAttributeString(CellsColor.b("", 10), CellsColor.b("", 10));
		}
		CellRange5 bounds = selection.Bounds();
		writer.WriteAttributeString(CellsColor.b("", 10), ValueConverter4.adrv(bounds));
		if (selection.Caption != null && selection.Caption != "")
		{
			writer.WriteAttributeString(CellsColor.b("", 10), selection.Caption);
		}
		foreach (CellValue5 entry in selection.Entries())
		{
			CellRange5 range = default(CellRange5);
			if (selection.IsLocked())
			{
				range.afra = entry.Row;
				range.lastColumn = entry.Row;
				range.afrc = bounds.afrc;
				range.afrd = bounds.afrd;
			}
			else
			{
				range.afra = bounds.afra;
				range.lastColumn = bounds.lastColumn;
				range.afrc = entry.Row;
				range.afrd = entry.Row;
			}
			WriteNodeAttributes(writer, entry, range);
		}
		writer.WriteEndElement();
	}

	// Out: halves of the worksheet part writer over WorkbookModel; their only caller is SheetXmlWriter3.12's
	// WriteDocument (.4-.12 are out, nothing builds that writer); the built rendering writes the worksheet with SheetXmlWriter9.
#if SHEETXMLWRITER3_WORKSHEET_DOCUMENT
	private void WriteStyleElements(XmlTextWriter writer)
	{
		ColumnSet groups = this.aizg.arge();
		if (groups.Count != 0)
		{
			writer.WriteStartElement(CellsColor.b("", 2));
			foreach (RangeGroup rangeGroup in groups)
			{
				if (rangeGroup.Items != null && rangeGroup.Items.Count != 0)
				{
					writer.WriteStartElement(CellsColor.b("", 2));
					if (rangeGroup.PrefixId != 0)
					{
						writer.WriteAttributeString(CellsColor.b("", 2), ColorHexFormatter.afkn((int)rangeGroup.PrefixId));
					}
					string text = ValueConverter4.adru(rangeGroup.Items, 0, rangeGroup.Items.Count);
					writer.WriteAttributeString(CellsColor.b("", 2), text);
					writer.WriteAttributeString(CellsColor.b("", 2), rangeGroup.Name);
					if (rangeGroup.Description != null)
					{
						writer.WriteAttributeString(CellsColor.b("", 2), rangeGroup.Description);
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
	}

	private void WriteStyleProperties(XmlTextWriter writer)
	{
		ItemWriter itemWriter = this.aizg.ardn();
		if (itemWriter == null)
		{
			return;
		}
		writer.WriteStartElement(CellsColor.b("", 14));
		if (itemWriter.fsa != null)
		{
			StyleBinaryData styleData = itemWriter.fsa;
			if (styleData.lir != null)
			{
				writer.WriteAttributeString(CellsColor.b("", 14), styleData.lir);
				writer.WriteAttributeString(CellsColor.b("", 14), Convert.ToBase64String(styleData.lis));
				writer.WriteAttributeString(CellsColor.b("", 14), Convert.ToBase64String(styleData.lit));
				writer.WriteAttributeString(CellsColor.b("", 14), ValueConverter4.adtj(styleData.liu));
			}
			else if (styleData.liv() != 0)
			{
				writer.WriteAttributeString(CellsColor.b("", 14), ColorHexFormatter.afkn(styleData.liv()));
			}
		}
		if (!itemWriter.fth())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (!itemWriter.fsr())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (!itemWriter.fsz())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fsj())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fsn())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fst())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fsw())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.ftd())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fta())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fsd())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fsh())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (!itemWriter.fti())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fse())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.fsk())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (itemWriter.ftg())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		if (!itemWriter.ftk())
		{
			writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
		}
		writer.WriteEndElement();
	}
#endif
}
