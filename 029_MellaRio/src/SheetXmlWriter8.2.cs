/*
 * Serializes sheet and workbook settings held in sheetContext as XML through a caller-supplied
 * XmlTextWriter, with one method per fragment: raw extension markup, a recent-colors list, a
 * workbook element of option flags, and a sorted-range element. Each method closes every element
 * it opens, so the caller controls where the fragment lands. WriteItem derives one cell range per
 * entry and hands it to WriteAnchor, which writes the child element for that entry.
 */
using System;
using System.Collections;
using System.Security;
using System.Xml;

#pragma warning disable
internal partial class SheetXmlWriter8
{
	/// <summary>
	/// WriteRaw does no escaping, so each Description and each raw entry must already be
	/// well-formed markup or the output document breaks.
	/// </summary>
	private void WriteRawRecords(XmlTextWriter writer)
	{
		if (sheetContext.Extensions != null && sheetContext.Extensions.FormatRecords.Count > 0)
		{
			// All format records share a single extLst/ext/x14:dxfs wrapper, written only when at
			// least one record exists.
			ArrayList arrayList = sheetContext.Extensions.FormatRecords;
			writer.WriteRaw("<extLst>");
			writer.WriteRaw("<ext xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\" uri=\"{46F421CA-312F-682f-3DD2-61675219B42D}\">");
			writer.WriteRaw("<x14:dxfs>");
			for (int i = 0; i < arrayList.Count; i++)
			{
				FormatSettings2 record = (FormatSettings2)arrayList[i];
				writer.WriteRaw(record.Description);
			}
			writer.WriteRaw("</x14:dxfs>");
			writer.WriteRaw("</ext>");
			writer.WriteRaw("</extLst>");
		}
		// Raw entries are written after the extension block, without a wrapper, in list order;
		// each must be a string or the cast throws.
		if (sheetContext.Extensions != null && sheetContext.Extensions.RawEntries.Count != 0)
		{
			ArrayList entries = sheetContext.Extensions.RawEntries;
			for (int i = 0; i < entries.Count; i++)
			{
				writer.WriteRaw((string)entries[i]);
			}
		}
	}

	private void WriteAttributeGroup(XmlTextWriter writer)
	{
		// Nothing is written when there are no recent colors; if every item has empty Values, an
		// empty mruColors element is still produced.
		ItemCollection colors = sheetContext.RecentColors();
		if (colors.Count != 0)
		{
			writer.WriteStartElement("mruColors");
			foreach (EntrySource item in colors)
			{
				if (item.Values() == null || item.Values().Count == 0)
				{
					continue;
				}
				writer.WriteStartElement("color");
				// Tint is left out when it is zero, and the value is cast to int before
				// formatting.
				if (item.Tint() != 0)
				{
					writer.WriteAttributeString("tint", NumberFormatter3.ToInvariantString((int)item.Tint()));
				}
				// rgb is the hex form of every byte in Values, from index 0 through its full
				// count.
				string text = CellTokenMapper.ToHexString(item.Values(), 0, item.Values().Count);
				writer.WriteAttributeString("rgb", text);
				writer.WriteAttributeString("alpha", item.Alpha());
				if (item.Theme() != null)
				{
					writer.WriteAttributeString("theme", item.Theme());
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	private void WriteOptionElements(XmlTextWriter writer)
	{
		// A null Options() result skips the whole workbook element.
		ElementBuilder options = sheetContext.Options();
		if (options != null)
		{
			writer.WriteStartElement("workbook");
			if (options.Entry != null)
			{
				// When Text is set, Bytes and Extra must be non-null because
				// Convert.ToBase64String throws on null; otherwise iterateCount appears only for a
				// non-zero Code().
				EncodedEntry entry = options.Entry;
				if (entry.Text != null)
				{
					writer.WriteAttributeString("codeName", entry.Text);
					writer.WriteAttributeString("hashData", Convert.ToBase64String(entry.Bytes));
					writer.WriteAttributeString("saltData", Convert.ToBase64String(entry.Extra));
					writer.WriteAttributeString("iterateDelta", CellTokenMapper.ToInvariantString(entry.Rounds));
				}
				else if (entry.Code() != 0)
				{
					writer.WriteAttributeString("iterateCount", NumberFormatter3.ToInvariantString(entry.Code()));
				}
			}
			// The negated checks write their attribute when the option returns false, so only
			// non-default states are recorded.
			if (!options.CalcIdEnabled())
			{
				writer.WriteAttributeString("calcId", "0");
			}
			if (!options.FullPrecision())
			{
				writer.WriteAttributeString("fullPrecision", "0");
			}
			if (!options.CalcOnLoadDisabled())
			{
				writer.WriteAttributeString("fullCalcOnLoad", "1");
			}
			if (options.UsesDefaultTheme())
			{
				writer.WriteAttributeString("defaultThemeVersion", "124226");
			}
			if (options.ShowPivotChartFilter())
			{
				writer.WriteAttributeString("showPivotChartFilter", "1");
			}
			if (options.NeverUpdateLinks())
			{
				writer.WriteAttributeString("updateLinks", "never");
			}
			if (options.Iterate())
			{
				writer.WriteAttributeString("iterate", "1");
			}
			if (options.HidePivotFieldList())
			{
				writer.WriteAttributeString("hidePivotFieldList", "1");
			}
			if (options.PivotChartFilterVisible())
			{
				writer.WriteAttributeString("showPivotChartFilter", "1");
			}
			if (options.ForceFullCalc())
			{
				writer.WriteAttributeString("forceFullCalc", "1");
			}
			if (options.Date1904())
			{
				writer.WriteAttributeString("date1904", "1");
			}
			if (!options.VerticalScrollVisible())
			{
				writer.WriteAttributeString("hideVerticalScroll", "1");
			}
			if (options.FilterPrivacy())
			{
				writer.WriteAttributeString("filterPrivacy", "1");
			}
			if (options.ShowVerticalScroll())
			{
				writer.WriteAttributeString("showVerticalScroll", "1");
			}
			if (options.FullCalcForced())
			{
				writer.WriteAttributeString("forceFullCalc", "1");
			}
			if (!options.KeepsPersonalInfo())
			{
				writer.WriteAttributeString("filterPrivacy", "1");
			}
			writer.WriteEndElement();
		}
	}

	internal static void WriteItem(XmlTextWriter writer, GridSorter sorter)
	{
		writer.WriteStartElement("mergeCells");
		// Label, when non-empty, is checked after Locked.
		if (sorter.Locked())
		{
			writer.WriteAttributeString("count", "0");
		}
		if (sorter.Label != null && sorter.Label != "")
		{
			writer.WriteAttributeString("count", sorter.Label);
		}
		if (sorter.Filtered())
		{
			writer.WriteAttributeString("filtered", "1");
		}
		CellRange7 range = sorter.Range();
		writer.WriteAttributeString("ref", CellTokenMapper.FormatAreaCore(range));
		// Each entry's range is derived from the sorter range and the entry's SortOrder. For
		// example, with rows 2–9 and columns 2–5, SortOrder 4, and Filtered false, the result
		// starts at (2,2) and ends at (4,4); with Filtered true it starts at (4,4) and ends at
		// (9,5).
		foreach (FormulaReference reference in sorter.Entries())
		{
			CellRange7 cellRange = default(CellRange7);
			if (sorter.Filtered())
			{
				cellRange.StartRow = reference.SortOrder();
				cellRange.StartColumn = reference.SortOrder();
				cellRange.EndRow = range.EndRow;
				cellRange.EndColumn = range.EndColumn;
			}
			else
			{
				cellRange.StartRow = range.StartRow;
				cellRange.StartColumn = range.StartColumn;
				cellRange.EndRow = reference.SortOrder();
				cellRange.EndColumn = reference.SortOrder();
			}
			WriteAnchor(writer, reference, cellRange);
		}
		writer.WriteEndElement();
	}

	private static void WriteAnchor(XmlTextWriter writer, FormulaReference reference, CellRange7 range)
	{
		writer.WriteStartElement("mergeCell");
		// target is written only for the Reversed value; any other target adds no attribute.
		if (reference.Target() == CellTarget.Reversed)
		{
			writer.WriteAttributeString("target", "1");
		}
		CellValueKind kind = reference.Kind();
		// Kinds not listed here get only the ref attribute.
		switch (kind)
		{
		case CellValueKind.Text:
			// For text, a non-empty Label becomes field; a null or empty one is marked as type
			// err.
			if (reference.Label() != null && reference.Label() != "")
			{
				writer.WriteAttributeString("field", reference.Label());
			}
			else
			{
				writer.WriteAttributeString("type", "err");
			}
			break;
		case CellValueKind.Date:
			writer.WriteAttributeString("type", "date");
			writer.WriteAttributeString("value", CellTokenMapper.ToInvariantString(reference.Depth()));
			break;
		case CellValueKind.Boolean:
			writer.WriteAttributeString("type", "bool");
			writer.WriteAttributeString("value", CellTokenMapper.ToInvariantString(reference.Depth()));
			break;
		case CellValueKind.Symbol:
			writer.WriteAttributeString("type", "bool");
			writer.WriteAttributeString("value", CellTokenMapper.GetRangeName(reference.Range()));
			// A Position of -1 means none; any other value writes a further value attribute after
			// the range name.
			if (reference.Position() != -1)
			{
				writer.WriteAttributeString("value", CellTokenMapper.ToInvariantString(reference.Position()));
			}
			break;
		}
		writer.WriteAttributeString("ref", CellTokenMapper.FormatAreaCore(range));
		writer.WriteEndElement();
	}
}
#pragma warning restore
