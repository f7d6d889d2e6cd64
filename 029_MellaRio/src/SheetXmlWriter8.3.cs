using System.Xml;

internal partial class SheetXmlWriter8
{
#if AUTOFILTER_B
	// Out: B twin of SheetXmlWriter9.WriteTreeNode (SheetXmlWriter9.WriteTreeNode.cs) over CellRangeStyle; its column class is A's StyleEntry2; no caller.
	internal static void WriteContainer(XmlTextWriter writer, CellRangeStyle style)
	{
		writer.WriteStartElement("Container");
		writer.WriteAttributeString("Type", style.Address);
		style.RefreshCells();
		EntryCollection2 items = style.FormatList();
		if (items != null && items.Count > 0)
		{
			for (int index = 0; index < items.Count; index++)
			{
				SheetCellState item = items.GetItem(index);
				WriteEntry(writer, item);
			}
		}
		if (style.FormatHelper != null && style.FormatHelper.abfo().Count > 0)
		{
			WriteItem(writer, style.FormatHelper);
		}
		writer.WriteEndElement();
	}
#endif

#if AUTOFILTER_B
	// Out: B twin of SheetXmlWriter9.WriteSpreadsheetNode (SheetXmlWriter9.WriteTreeNode.cs); its column class is A's StyleEntry2.
	private static void WriteEntry(XmlTextWriter writer, SheetCellState state)
	{
		writer.WriteStartElement("Entry");
		writer.WriteAttributeString("Type", CellTokenMapper.ToInvariantString(state.Depth));
		if (state.Suppressed)
		{
			writer.WriteAttributeString("Suppressed", "true");
		}
		if (!state.Visible)
		{
			writer.WriteAttributeString("Visible", "false");
		}
		if (state.Kind == CellChangeKind.None)
		{
			writer.WriteEndElement();
			return;
		}
		CellChangeKind kind = state.Kind;
		switch (kind)
		{
		case CellChangeKind.ColorFilter:
		{
			CellBorderMatcher matcher = (CellBorderMatcher)state.Content();
			writer.WriteStartElement("Fill");
			writer.WriteAttributeString("Index", CellTokenMapper.ToInvariantString(matcher.GetRowIndex()));
			writer.WriteAttributeString("Preserve", matcher.GetUseDefault() ? "Preserve" : "Default");
			writer.WriteEndElement();
			break;
		}
		case CellChangeKind.CustomFilters:
		{
			FilterCollection2 filters = (FilterCollection2)state.Content();
			writer.WriteStartElement("CropPolygon");
			if (filters.GetReadOnly() && filters.Count > 1)
			{
				writer.WriteAttributeString("ReadOnly", "true");
			}
			for (int index = 0; index < filters.Count; index++)
			{
				ArrayItem item = filters[index];
				writer.WriteStartElement("PointPairs");
				writer.WriteAttributeString("Type", CellTokenMapper.ToDisplayName(item.imf()));
				if (item.img() != null)
				{
					writer.WriteAttributeString("Value", CellRangeStyle.FormatValue(item.img()));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			break;
		}
		case CellChangeKind.DynamicFilter:
		{
			DateRangeFilter range = (DateRangeFilter)state.Content();
			writer.WriteStartElement("ExternWordData");
			writer.WriteAttributeString("WordData", CellTokenMapper.GetFunctionKey(range.Kind));
			if (range.Start != null)
			{
				writer.WriteAttributeString("Start", CellRangeStyle.FormatValue(range.Start));
			}
			if (range.End != null)
			{
				writer.WriteAttributeString("End", CellRangeStyle.FormatValue(range.End));
			}
			writer.WriteEndElement();
			break;
		}
		case CellChangeKind.Filters:
		{
			ElementCollection3 elements = (ElementCollection3)state.Content();
			writer.WriteStartElement("Guid");
			if (elements.IsActive())
			{
				writer.WriteAttributeString("Active", "true");
			}
			if (elements.label != null)
			{
				writer.WriteAttributeString("Guid", elements.label);
			}
			for (int index = 0; index < elements.Count; index++)
			{
				object value = elements[index];
				if (value is Element2)
				{
					Element2 element = (Element2)value;
					writer.WriteStartElement("DrawingPoints");
					writer.WriteAttributeString("Points", CellTokenMapper.ToDisplayName(element.vns()));
					switch (element.vns())
					{
					case AttributeKind2.Day:
						writer.WriteAttributeString("A", CellTokenMapper.ToInvariantString(element.vnt()));
						writer.WriteAttributeString("B", CellTokenMapper.ToInvariantString(element.vnu()));
						writer.WriteAttributeString("C", CellTokenMapper.ToInvariantString(element.vnw()));
						break;
					case AttributeKind2.Hour:
						writer.WriteAttributeString("A", CellTokenMapper.ToInvariantString(element.vnt()));
						writer.WriteAttributeString("B", CellTokenMapper.ToInvariantString(element.vnu()));
						writer.WriteAttributeString("C", CellTokenMapper.ToInvariantString(element.vnw()));
						writer.WriteAttributeString("D", CellTokenMapper.ToInvariantString(element.vnx()));
						break;
					case AttributeKind2.Minute:
						writer.WriteAttributeString("A", CellTokenMapper.ToInvariantString(element.vnt()));
						writer.WriteAttributeString("B", CellTokenMapper.ToInvariantString(element.vnu()));
						writer.WriteAttributeString("C", CellTokenMapper.ToInvariantString(element.vnw()));
						writer.WriteAttributeString("D", CellTokenMapper.ToInvariantString(element.vnx()));
						writer.WriteAttributeString("E", CellTokenMapper.ToInvariantString(element.vnv()));
						break;
					case AttributeKind2.Month:
						writer.WriteAttributeString("A", CellTokenMapper.ToInvariantString(element.vnt()));
						writer.WriteAttributeString("B", CellTokenMapper.ToInvariantString(element.vnu()));
						break;
					case AttributeKind2.Second:
						writer.WriteAttributeString("A", CellTokenMapper.ToInvariantString(element.vnt()));
						writer.WriteAttributeString("B", CellTokenMapper.ToInvariantString(element.vnu()));
						writer.WriteAttributeString("C", CellTokenMapper.ToInvariantString(element.vnw()));
						writer.WriteAttributeString("D", CellTokenMapper.ToInvariantString(element.vnx()));
						writer.WriteAttributeString("E", CellTokenMapper.ToInvariantString(element.vnv()));
						writer.WriteAttributeString("F", CellTokenMapper.ToInvariantString(element.vnq()));
						break;
					case AttributeKind2.Year:
						writer.WriteAttributeString("A", CellTokenMapper.ToInvariantString(element.vnt()));
						break;
					}
					writer.WriteEndElement();
				}
				else
				{
					writer.WriteStartElement("ValueWithEntryType");
					writer.WriteAttributeString("Value", CellRangeStyle.FormatValue(value));
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			break;
		}
		case CellChangeKind.IconFilter:
		{
			ChartInfo info = (ChartInfo)state.Content();
			writer.WriteStartElement("PivotTableIndex");
			if (info.yui() != -1)
			{
				writer.WriteAttributeString("Index", CellTokenMapper.ToInvariantString(info.yui()));
			}
			writer.WriteAttributeString("Kind", CellTokenMapper.GetKindName(info.yuh()));
			writer.WriteEndElement();
			break;
		}
		case CellChangeKind.Top10:
		{
			CellSpanInfo span = (CellSpanInfo)state.Content();
			writer.WriteStartElement("SpireCodeName");
			if (!span.frx())
			{
				writer.WriteAttributeString("Top", "false");
			}
			if (span.frz())
			{
				writer.WriteAttributeString("Percent", "true");
			}
			writer.WriteAttributeString("Index", CellTokenMapper.ToInvariantString(span.frw()));
			if (span.fry() != null)
			{
				writer.WriteAttributeString("Name", CellRangeStyle.FormatValue(span.fry()));
			}
			writer.WriteEndElement();
			break;
		}
		}
		writer.WriteEndElement();
	}
#endif

	private void WriteSheetOptions(XmlTextWriter writer)
	{
		string reference = null;
		if (context.HasSheetSettings() && sheetContext.jtl() != null)
		{
			reference = sheetContext.jvp();
		}
		bool writeOutline = false;
		if (!sheetContext.jvd().oru || !sheetContext.jvd().ort)
		{
			writeOutline = true;
		}
		string codeName = null;
		if (sheetContext.jrn != null)
		{
			codeName = sheetContext.jrn.avpt;
		}
		string marked = null;
		if (sheetContext.jum())
		{
			marked = "true";
		}
		string synced = null;
		if (sheetContext.jun())
		{
			synced = "true";
		}
		if (sheetContext.juh().txl() && reference == null && sheetContext.jrz.fnq() && !writeOutline && codeName == null && marked == null && synced == null)
		{
			return;
		}
		writer.WriteStartElement("SheetOptions");
		if (codeName != null)
		{
			writer.WriteAttributeString("CodeName", codeName);
		}
		if (reference != null)
		{
			writer.WriteAttributeString("Reference", reference);
		}
		if (marked != null)
		{
			writer.WriteAttributeString("Marked", marked);
		}
		if (synced != null)
		{
			writer.WriteAttributeString("Synced", synced);
		}
		if (!sheetContext.jrz.fnq())
		{
			StylesheetWriter.WriteColorElement(writer, sheetContext.jrz, "TabColor");
		}
		if (writeOutline)
		{
			writer.WriteStartElement("Outline");
			if (!sheetContext.jvd().ort)
			{
				writer.WriteAttributeString("Below", "false");
			}
			if (!sheetContext.jvd().oru)
			{
				writer.WriteAttributeString("Right", "false");
			}
			writer.WriteEndElement();
		}
		if (!sheetContext.juh().txl())
		{
			writer.WriteStartElement("PageSetup");
			writer.WriteAttributeString("FitToPage", "true");
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
