/*
 * Writes the property markup for one table row through the shared XML writer, resolving each
 * element and attribute name through ColumnCollection.GetString and each namespace through
 * namespaceMap. WriteRowProperties is the entry point: it may first write a separate
 * table-exception block built by WriteRowFormat, then opens the row's own property element. It
 * then calls WriteRowConditionalStyle so that any conditional-style flags become the first child,
 * and adds the other children in a fixed sequence before closing. WriteRowConditionalStyle reads
 * the table style from the document's style collection and derives the flags from the row's
 * position and the table's Apply flags.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Every child element written after the element opened below must stay nested before the final
	/// WriteEndElement at the end, so each branch closes exactly what it opens.
	/// </summary>
	private void WriteRowProperties(TableRow row)
	{
		int key = 11;
		RowFormat format = row.RowFormat;

		// A row of a table that sits inside another table or row, or one flagged HasTblPrEx, gets
		// an extra element ahead of its own property element, filled by WriteRowFormat with a null
		// second argument.
		if ((row.OwnerTable.Owner != null
			&& (row.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.Table
				|| row.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.TableRow))
			|| row.HasTblPrEx)
		{
			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			WriteRowFormat(format, null);
			writer.WriteEndElement();
		}

		writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
		WriteRowConditionalStyle(row);

		// A row whose format has no value stored under this id writes nothing here, even if DivId
		// would read as a default.
		if (format.HasValue(123))
		{
			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], format.DivId.ToString());
			writer.WriteEndElement();
		}

		//Height
		if (row.Height != 0f)
		{
			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			// The sign of the height is dropped and the value is multiplied by 20 before rounding,
			// so a height of -12.5 or 12.5 is written as 250. Height types other than AtLeast and
			// Exactly add no type attribute.
			writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ToRoundedString(Math.Abs(row.Height) * 20f));
			switch (row.HeightType)
			{
				case TableRowHeightType.AtLeast:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
				case TableRowHeightType.Exactly:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
			}
			writer.WriteEndElement();
		}

		// An empty marker element is written when the row itself is flagged as a header or its
		// descriptor reports a repeated header row.
		if (row.IsHeader || (format.RowDescriptor != null && format.RowDescriptor.IsHeaderRowRepeated()))
		{
			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			writer.WriteEndElement();
		}

		//Write Table XML properties.
		WriteXmlProps(format);
		// The 2010 properties follow the ones WriteXmlProps writes, in list order.
		for (int i = 0; i < format.XmlProps2010.Count; i++)
		{
			WriteXmlProperty(format.XmlProps2010[i]);
		}

		// When GridBefore is positive, two elements follow: the count, then its width. A width
		// type other than Percentage or Point gets no type attribute, only the value from
		// GetWidthValue.
		if (format.GridBefore > 0)
		{
			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], format.GridBefore.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			switch (format.GridBeforeWidth.GetWidthType())
			{
				case FtsWidth.Percentage:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
				case FtsWidth.Point:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
			}
			writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], format.GridBeforeWidth.GetWidthValue().ToString());
			writer.WriteEndElement();
		}

		// Same two-element pattern as GridBefore, using the after values.
		if (format.GridAfter > 0)
		{
			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], format.GridAfter.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			switch (format.GridAfterWidth.GetWidthType())
			{
				case FtsWidth.Percentage:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
				case FtsWidth.Point:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
			}
			writer.WriteAttributeString(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], format.GridAfterWidth.GetWidthValue().ToString());
			writer.WriteEndElement();
		}

		//IsCantSplit !IsBreakAcrossPages
		if (format.HasValue(4360) && !format.IsBreakAcrossPages)
		{
			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			writer.WriteEndElement();
		}

		// Both the Bidi marker and the alignment element depend on this one stored value; without
		// it neither is written, even when Bidi is true.
		if (format.HasValue(4010))
		{
			if (format.Bidi)
			{
				writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
				writer.WriteEndElement();
			}

			writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
			switch (format.HorizontalAlignment)
			{
				case RowAlignment.Center:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
				case RowAlignment.Right:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
				// Any alignment other than Center or Right takes this branch, so Left and any
				// other value share one output.
				default:
					writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], ColumnCollection.GetString("", key));
					break;
			}
			writer.WriteEndElement();
		}

		// Each revision mark is followed by its own WriteEndElement, which keeps the count of
		// opened and closed elements in step so the last WriteEndElement still closes the row
		// property element.
		if (row.IsInsertRevision)
		{
			WriteEmptyRevision(ColumnCollection.GetString("", key));
			writer.WriteEndElement();
		}

		if (row.IsDeleteRevision)
		{
			WriteEmptyRevision(ColumnCollection.GetString("", key));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when the table's style name finds no table style or that style has no
	/// conditional formats; otherwise it starts with twelve flag strings at their initial value and
	/// sets only the four row-related ones.
	/// </summary>
	private void WriteRowConditionalStyle(TableRow row)
	{
		int key = 4;
		IStyle style = document.Styles.FindByName(row.OwnerTable.TableStyleName, StyleType.TableStyle);
		if (style == null || (style as ConditionalFormatSource).GetConditionalFormats().Count <= 0)
		{
			return;
		}

		// The row's index within its table decides banding. For a 5-row table (indices 0 to 4)
		// with banded rows on, odd banding applies to rows 1 and 3, even banding only to row 2,
		// since row 0 and the last row are left out of even banding.
		int rowIndex = row.GetRowIndex();
		Table table = row.OwnerTable;
		string firstRow = ColumnCollection.GetString("", key);
		string lastRow = ColumnCollection.GetString("", key);
		string firstColumn = ColumnCollection.GetString("", key);
		string lastColumn = ColumnCollection.GetString("", key);
		string oddColumnBand = ColumnCollection.GetString("", key);
		string evenColumnBand = ColumnCollection.GetString("", key);
		string oddRowBand = ColumnCollection.GetString("", key);
		string evenRowBand = ColumnCollection.GetString("", key);
		string firstRowLastCell = ColumnCollection.GetString("", key);
		string firstRowFirstCell = ColumnCollection.GetString("", key);
		string lastRowLastCell = ColumnCollection.GetString("", key);
		string lastRowFirstCell = ColumnCollection.GetString("", key);

		// Only conditional codes present in the style can set a flag; codes other than the four
		// row cases leave their flags unchanged, so the column and corner flags always keep their
		// initial value here.
		foreach (ConditionalFormattingCode code in (style as ConditionalFormatSource).GetConditionalFormats().Keys)
		{
			switch (code)
			{
				case ConditionalFormattingCode.OddRowBanding:
					if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
					{
						oddRowBand = ColumnCollection.GetString("", key);
					}
					break;
				case ConditionalFormattingCode.EvenRowBanding:
					if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
					{
						evenRowBand = ColumnCollection.GetString("", key);
					}
					break;
				case ConditionalFormattingCode.FirstRow:
					if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
					{
						firstRow = ColumnCollection.GetString("", key);
					}
					break;
				// A single-row table never gets the last-row flag, because index 0 is excluded
				// even though it is also the last index.
				case ConditionalFormattingCode.LastRow:
					if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
					{
						lastRow = ColumnCollection.GetString("", key);
					}
					break;
			}
		}

		// The combined value joins the twelve flags in this order. In the last four it differs
		// from the order the single attributes are written below, so changing either list changes
		// the output.
		string value = string.Concat(new string[]
		{
			firstRow, lastRow, firstColumn, lastColumn,
			oddColumnBand, evenColumnBand, oddRowBand, evenRowBand,
			firstRowFirstCell, firstRowLastCell, lastRowFirstCell, lastRowLastCell
		});
		// If the combined flags equal this comparison string, no element is written for the row.
		if (value == ColumnCollection.GetString("", key))
		{
			return;
		}

		// The element carries the combined value first, then one attribute per flag with the same
		// strings used to build it.
		writer.WriteStartElement(ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)]);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], value);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], firstRow);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], lastRow);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], firstColumn);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], lastColumn);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], oddColumnBand);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], evenColumnBand);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], oddRowBand);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], evenRowBand);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], firstRowLastCell);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], firstRowFirstCell);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], lastRowLastCell);
		writer.WriteAttributeString(ColumnCollection.GetString("", key), ColumnCollection.GetString("", key), namespaceMap[ColumnCollection.GetString("", key)], lastRowFirstCell);
		writer.WriteEndElement();
	}
}
