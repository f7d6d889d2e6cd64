/*
 * Writes a cell range's filter entries and a worksheet's sheet properties as XML through an
 * XmlTextWriter. WriteTreeNode opens an "spTable" element named by the node's Address. It rebuilds
 * the node, then writes one "spObj" child per entry through WriteSpreadsheetNode, then the
 * drawings collection if it has entries. WriteSpreadsheetNode picks the inner element from the
 * entry's Kind and casts Value to the type that kind uses. WriteDocumentProperties reads the
 * worksheet and afem fields and writes a single "spRef" element, or nothing when none of its
 * optional parts applies.
 */
using System.Xml;

internal partial class SheetXmlWriter9
{
	static internal void WriteTreeNode(XmlTextWriter writer, CellRangeState node)
	{
		writer.WriteStartElement("spTable");
		writer.WriteAttributeString("spName", node.Address);
		// Rebuild runs before CellStore is read, so the entries written come from the node as it
		// stands after the rebuild.
		node.Rebuild();
		StyleEntryCollection entries = node.CellStore();
		// A null collection writes no spObj children, but the spTable element is still written
		// with its spName attribute.
		if (entries != null)
		{
			for (int index = 0; index < entries.Count; ++index)
			{
				WriteSpreadsheetNode(writer, entries.GetEntry(index));
			}
		}
		// Drawings are written only when the collection exists and holds at least one entry, so an
		// empty collection adds no child element.
		if (node.drawings != null)
		{
			if (node.drawings.Entries.Count > 0)
			{
				WriteSheetItem(writer, node.drawings);
			}
		}
		writer.WriteEndElement();
		return;
	}

	static private void WriteSpreadsheetNode(XmlTextWriter writer, StyleEntry2 entry)
	{
		writer.WriteStartElement("spObj");
		// spType is always written. spSaving and spShown appear only when Hidden is true or
		// Enabled returns false, and then only with the value "false".
		writer.WriteAttributeString("spType", EnumTextConverter2.ToInvariantString(entry.Key()));
		if (entry.Hidden)
		{
			writer.WriteAttributeString("spSaving", "false");
		}
		if (!entry.Enabled())
		{
			writer.WriteAttributeString("spShown", "false");
		}
		// Value must be of the type matching Kind, because each case casts it with as and then
		// reads members from the result.
		switch (entry.Kind())
		{
			case ChartType2.None:
				break;
			case ChartType2.ColorFilter:
			{
				var style = entry.Value() as CellStyle10;
				writer.WriteStartElement("spBoolVal");
				writer.WriteAttributeString("spVal", EnumTextConverter2.ToInvariantString(style.ColumnIndex()));
				writer.WriteAttributeString("spCellVal", style.Visible() ? "true" : "false");
				writer.WriteEndElement();
				break;
			}
			case ChartType2.CustomFilters:
			{
				var criteria = entry.Value() as CriteriaCollection;
				writer.WriteStartElement("spObjArray");
				// The flag needs both MatchAny and more than one criterion, so a single criterion
				// never gets spCount even when MatchAny is true.
				if (criteria.MatchAny() && criteria.Count > 1)
				{
					writer.WriteAttributeString("spCount", "true");
				}
				for (int index = 0; index < criteria.Count; index++)
				{
					var binding = criteria.GetCriteria(index);
					writer.WriteStartElement("spObj");
					writer.WriteAttributeString("spRef", EnumTextConverter2.ToText(binding.Mode));
					// A criterion whose Value is null is written with spRef only.
					if (binding.Value != null)
					{
						writer.WriteAttributeString("spVal", CellRangeState.FormatValue(binding.Value));
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				break;
			}
			case ChartType2.DynamicFilter:
			{
				var period = entry.Value() as PeriodWindow;
				writer.WriteStartElement("spNumVal");
				writer.WriteAttributeString("spVal", EnumTextConverter2.FunctionCodeToText(period.FilterType));
				// Start and End are each optional, so the spNumVal element can carry one, both or
				// neither of these attributes beside spVal.
				if (period.Start != null)
				{
					writer.WriteAttributeString("spCultureInfo", CellRangeState.FormatValue(period.Start));
				}
				if (period.End != null)
				{
					writer.WriteAttributeString("spFormatVal", CellRangeState.FormatValue(period.End));
				}
				writer.WriteEndElement();
				break;
			}
			case ChartType2.Filters:
			{
				var conditions = entry.Value() as ConditionCollection;
				writer.WriteStartElement("spArrayVal");
				// spBlank and spCalendar are set only when IsDirty is true or name is non-null.
				if (conditions.IsDirty)
				{
					writer.WriteAttributeString("spBlank", "true");
				}
				if (conditions.name != null)
				{
					writer.WriteAttributeString("spCalendar", conditions.name);
				}
				for (int index = 0; index < conditions.Count; index++)
				{
					object item = conditions[index];
					// Items that are not DateSpec are written as spEnum with a formatted value.
					// DateSpec items are written as spMethod carrying date parts.
					if (!(item is DateSpec))
					{
						writer.WriteStartElement("spEnum");
						writer.WriteAttributeString("spVal", CellRangeState.FormatValue(item));
						writer.WriteEndElement();
					}
					else
					{
						var date = item as DateSpec;
						writer.WriteStartElement("spMethod");
						writer.WriteAttributeString("spVal", EnumTextConverter2.PatternToText(date.Kind()));
						// Each kind writes the date parts from Year down to its own precision. For
						// example, Hour writes four attributes (Year, Month, Day, Hour) and Month
						// writes two. Other kinds write only spVal.
						switch (date.Kind())
						{
							case TableStyleKind.Day:
							{
								writer.WriteAttributeString("spChartType", EnumTextConverter2.ToInvariantString(date.Year()));
								writer.WriteAttributeString("spChartSubType", EnumTextConverter2.ToInvariantString(date.Month()));
								writer.WriteAttributeString("spLegendVis", EnumTextConverter2.ToInvariantString(date.Day()));
								break;
							}
							case TableStyleKind.Hour:
							{
								writer.WriteAttributeString("spChartType", EnumTextConverter2.ToInvariantString(date.Year()));
								writer.WriteAttributeString("spChartSubType", EnumTextConverter2.ToInvariantString(date.Month()));
								writer.WriteAttributeString("spLegendVis", EnumTextConverter2.ToInvariantString(date.Day()));
								writer.WriteAttributeString("spLegendFlow", EnumTextConverter2.ToInvariantString(date.Hour()));
								break;
							}
							case TableStyleKind.Minute:
							{
								writer.WriteAttributeString("spChartType", EnumTextConverter2.ToInvariantString(date.Year()));
								writer.WriteAttributeString("spChartSubType", EnumTextConverter2.ToInvariantString(date.Month()));
								writer.WriteAttributeString("spLegendVis", EnumTextConverter2.ToInvariantString(date.Day()));
								writer.WriteAttributeString("spLegendFlow", EnumTextConverter2.ToInvariantString(date.Hour()));
								writer.WriteAttributeString("spPlotPosType", EnumTextConverter2.ToInvariantString(date.Minute()));
								break;
							}
							case TableStyleKind.Month:
							{
								writer.WriteAttributeString("spChartType", EnumTextConverter2.ToInvariantString(date.Year()));
								writer.WriteAttributeString("spChartSubType", EnumTextConverter2.ToInvariantString(date.Month()));
								break;
							}
							case TableStyleKind.Second:
							{
								writer.WriteAttributeString("spChartType", EnumTextConverter2.ToInvariantString(date.Year()));
								writer.WriteAttributeString("spChartSubType", EnumTextConverter2.ToInvariantString(date.Month()));
								writer.WriteAttributeString("spLegendVis", EnumTextConverter2.ToInvariantString(date.Day()));
								writer.WriteAttributeString("spLegendFlow", EnumTextConverter2.ToInvariantString(date.Hour()));
								writer.WriteAttributeString("spPlotPosType", EnumTextConverter2.ToInvariantString(date.Minute()));
								writer.WriteAttributeString("spIs3D", EnumTextConverter2.ToInvariantString(date.Second()));
								break;
							}
							case TableStyleKind.Year:
							{
								writer.WriteAttributeString("spChartType", EnumTextConverter2.ToInvariantString(date.Year()));
								break;
							}
							default:
							{
								break;
							}
						}
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				break;
			}
			case ChartType2.IconFilter:
			{
				var slot = entry.Value() as ViewSlot;
				writer.WriteStartElement("spStrVal");
				// An Index of -1 leaves out spVal, while spSet is always written.
				if (slot.Index() != -1)
				{
					writer.WriteAttributeString("spVal", EnumTextConverter2.ToInvariantString(slot.Index()));
				}
				writer.WriteAttributeString("spSet", EnumTextConverter2.FormatValueKind(slot.Target()));
				writer.WriteEndElement();
				break;
			}
			case ChartType2.Top10:
			{
				var state = entry.Value() as ItemState;
				writer.WriteStartElement("spColor");
				// The attribute is written when IsReadOnly is false, which is the inverse of the
				// spPercent test below.
				if (!state.IsReadOnly)
				{
					writer.WriteAttributeString("spExternalConstant", "true");
				}
				if (state.IsEnabled)
				{
					writer.WriteAttributeString("spPercent", "true");
				}
				writer.WriteAttributeString("spEvent", EnumTextConverter2.ToInvariantString(state.Priority));
				if (state.Tag != null)
				{
					writer.WriteAttributeString("spExternal", CellRangeState.FormatValue(state.Tag));
				}
				writer.WriteEndElement();
				break;
			}
			// None and any kind not listed here produce an spObj with only its own attributes and
			// no inner element.
			default:
			{
				break;
			}
		}
		writer.WriteEndElement();
		return;
	}

	private void WriteDocumentProperties(XmlTextWriter writer)
	{
		// The tab name is taken only when afem.HasBinaryData is true and TabDisplay is non-null.
		// The written value comes from TabName, not from TabDisplay.
		string tabName = null;
		if (this.afem.HasBinaryData)
		{
			if (this.worksheet.TabDisplay() != null)
			{
				tabName = this.worksheet.TabName();
			}
		}
		// Outline output is needed unless IsVisible and IsActive are both true. For example,
		// visible but inactive gives writeOutline true, and later writes spBelow="false" but no
		// spRight.
		bool writeOutline = !(this.worksheet.ColorPalette().IsVisible && this.worksheet.ColorPalette().IsActive);
		string pictureName = null;
		if (this.worksheet.Pictures != null)
		{
			pictureName = this.worksheet.Pictures.CodeName;
		}
		string dirtyValue = null;
		if (this.worksheet.IsDirty())
		{
			dirtyValue = "spHierAttrTable";
		}
		string anchoredValue = null;
		if (this.worksheet.IsAnchored())
		{
			anchoredValue = "true";
		}
		// Returns without writing anything when every optional part would be absent. That means
		// IsPercentScale is true (no spFit), fqf is true (no color attribute), no outline is
		// needed, and the tab, picture, dirty and anchored values are all null.
		if (this.worksheet.ActiveCell().IsPercentScale && tabName == null && this.worksheet.objectFlags.fqf() && !writeOutline
			&& pictureName == null && dirtyValue == null && anchoredValue == null)
		{
			return;
		}
		writer.WriteStartElement("spRef");
		if (pictureName != null)
		{
			writer.WriteAttributeString("spAddr", pictureName);
		}
		if (tabName != null)
		{
			writer.WriteAttributeString("tableName", tabName);
		}
		if (dirtyValue != null)
		{
			writer.WriteAttributeString("spRange", dirtyValue);
		}
		if (anchoredValue != null)
		{
			writer.WriteAttributeString("spAnchored", anchoredValue);
		}
		// The color attribute is written only when fqf returns false, matching the early-return
		// test above.
		if (!this.worksheet.objectFlags.fqf())
		{
			WorksheetXmlWriter2.WriteColorAttribute(writer, this.worksheet.objectFlags, "spReference");
		}
		if (writeOutline)
		{
			writer.WriteStartElement("spNumRef");
			if (!this.worksheet.ColorPalette().IsActive)
			{
				writer.WriteAttributeString("spBelow", "false");
			}
			if (!this.worksheet.ColorPalette().IsVisible)
			{
				writer.WriteAttributeString("spRight", "false");
			}
			writer.WriteEndElement();
		}
		// spFit is written when IsPercentScale is false, always with spFitToPage set to "true".
		if (!this.worksheet.ActiveCell().IsPercentScale)
		{
			writer.WriteStartElement("spFit");
			writer.WriteAttributeString("spFitToPage", "true");
			writer.WriteEndElement();
		}
		// Closes spRef after its optional children, so the attributes above must all be written
		// before the first child element starts.
		writer.WriteEndElement();
		return;
	}
}
