/*
 * Reads table row properties and cell width and text-direction attributes from
 * WordprocessingML-style XML into the row and cell format objects, converting twentieth-point and
 * fiftieth-percent values into points and percentages. ReadCellWidth records the width type and
 * raw value; the Apply* helpers later derive point widths from the owning table's grid, which is
 * read as cumulative column positions in twentieths of a point. The isCellTracked flag chooses
 * between the tracked-revision format and the live format for every width written. ReadRow walks
 * the children of a row-properties element until the first cell, dispatching through a lookup
 * table that is built once and shared.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Fields.DocProperties;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.ShapeGroup;
using Spire.DocToPdf;
using XmlTextReader = System.Xml.XmlTextReader;
using XmlReader = System.Xml.XmlReader;
using WelriTec.Base;
using WelriTec.Xml;
using System.Xml.Schema;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Maps the direction attribute onto the cell format by exact string comparison; a missing
    /// attribute and any unrecognised value both fall back to LeftToRight, so the format is always
    /// assigned.
    /// </summary>
    private void ReadTextDirection(XmlReader reader, WelriTec.Formatting.CellFormat cellFormat)
    {
        String textDirection = reader.GetAttribute(XMLTag.TextDirectionValue, XMLTag.XMLNS);
        if (textDirection == null)
            cellFormat.TextDirection = TextDirection.LeftToRight;
        else if (textDirection == XMLTag.LeftToRightRotatedDirection)
            cellFormat.TextDirection = TextDirection.LeftToRightRotated;
        else if (textDirection == XMLTag.RightToLeftDirection)
            cellFormat.TextDirection = TextDirection.RightToLeft;
        else if (textDirection == XMLTag.RightToLeftRotatedDirection)
            cellFormat.TextDirection = TextDirection.RightToLeftRotated;
        else if (textDirection == XMLTag.TopToBottomDirection)
            cellFormat.TextDirection = TextDirection.TopToBottom;
        else if (textDirection == XMLTag.TopToBottomRotatedDirection)
            cellFormat.TextDirection = TextDirection.TopToBottomRotated;
        else
            cellFormat.TextDirection = TextDirection.LeftToRight;
    }

    private void ReadCellWidth(XmlReader reader, TableCell cell)
    {
        String widthType = reader.GetAttribute(XMLTag.WidthTypeValue, XMLTag.XMLNS);
        if (widthType == null)
            return;

        // Auto width takes its size from the table grid column at the current cellIndex rather
        // than from the element itself.
        if (widthType == XMLTag.AutoType)
        {
            cell.CellFormat.IsAutoResized = true;
            this.ApplyGridColumnWidth(cell, cellIndex);
            return;
        }

        // Percent widths store only Scaling and the width type; the point width is computed later
        // by ApplyCellWidth once the table's grid and scaling are known.
        if (widthType == XMLTag.PercentType)
        {
            String percent = reader.GetAttribute(XMLTag.PercentValue, XMLTag.XMLNS);
            Regex regex = new Regex(@"pct");
            // A bare integer is read as fiftieths of a percent, e.g. 2500 / 50 = 50 percent.
            // Otherwise the value is parsed as a float after any percent sign is stripped.
            if (!regex.IsMatch(percent))
            {
                float scaling = int.Parse(percent, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
                cell.Scaling = scaling;
                cell.WidthType = FtsWidth.Percentage;
                return;
            }

            float value = float.Parse(percent.Replace("%", string.Empty), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
            cell.Scaling = value;
            cell.WidthType = FtsWidth.Percentage;
            return;
        }

        // Any other width type is taken as twentieths of a point, e.g. 1440 / 20 = 72 points.
        // int.Parse throws if the attribute is missing or not an integer.
        String widthAttr = reader.GetAttribute(XMLTag.WidthValue, XMLTag.XMLNS);
        int tmp = int.Parse(widthAttr, NumberStyles.Integer, CultureInfo.InvariantCulture);
        float width = tmp / 20f;

        if (isCellTracked)
            cell.TrackCellFormat.CellWidth = width;
        else
            cell.CellFormat.CellWidth = width;
        cell.WidthType = FtsWidth.Point;
    }

    #region scale cell width
    /// <summary>
    /// Converts the stored percentage into points: the last grid entry, read as the total grid
    /// width, is scaled by the table's percentage and then by the cell's. For example, with a last
    /// entry of 400, table scaling 100 and cell Scaling 25, the width is 400 * 100 / 100 = 400,
    /// then 400 * 25 / 100 = 100.
    /// </summary>
    private void ApplyCellWidth(TableCell cell)
    {
        List<float> widths;
        float width;

        if ((cell.OwnerRow == null))
            return;

        if (cell.OwnerRow.OwnerTable != null)
        {
            widths = cell.OwnerRow.OwnerTable.TableGrid;
            // Throws if the grid list is empty, because Count - 1 is then -1.
            width = widths[widths.Count - 1];
            width = width * cell.OwnerRow.OwnerTable.DocxTableFormat.Format.Scaling / 100;
        }
        else
            return;

        if (isCellTracked)
            cell.TrackCellFormat.CellWidth = width * cell.Scaling / 100;
        else
            cell.CellFormat.CellWidth = width * cell.Scaling / 100;
    }

    //if tablegrid is empty, use the tableWidth to average the tableCellWidth
    private void ApplyGridColumnWidth(TableCell cell, int index)
    {
        if ((cell.OwnerRow == null))
            return;
        if (cell.OwnerRow.OwnerTable == null)
            return;
        List<float> grids = cell.OwnerRow.OwnerTable.TableGrid;

        float width = 0;
        if (grids == null || grids.Count == 0)
        {
            // With no grid, the table width is split evenly across the row's cells; a zero table
            // width leaves width at 0, which is still written.
            float tableWidth = cell.OwnerRow.OwnerTable.Width;
            if (tableWidth != 0)
                width = tableWidth / cell.OwnerRow.Cells.Count;
        }
        else if (index + 1 < grids.Count)
            width = grids[index + 1] - grids[index];
        else
            return;
        if (isCellTracked)
            cell.TrackCellFormat.CellWidth = width / 20f;
        else
            cell.CellFormat.CellWidth = width / 20f;
    }

    /// <summary>
    /// Like ApplyGridColumnWidth but covers span columns: the distance from boundary index to
    /// boundary index + span, e.g. index 1 and span 2 use widths[3] - widths[1]. Nothing is written
    /// when the grid is empty or too short.
    /// </summary>
    private void ApplyGridSpanWidth(TableCell cell, int index, int span)
    {
        List<float> widths;
        float width = 0;
        if ((cell.OwnerRow == null))
            return;
        if (cell.OwnerRow.OwnerTable == null)
            return;
        widths = cell.OwnerRow.OwnerTable.TableGrid;
        if (widths == null || widths.Count == 0)
            return;
        if (index + span < widths.Count)
        {
            width = widths[index + span] - widths[index];
        }
        else
            return;
        if (isCellTracked)
            cell.TrackCellFormat.CellWidth = width / 20f;
        else
            cell.CellFormat.CellWidth = width / 20f;
    }

    #endregion

    private void ReadRow(XmlReader reader, TableRow row)
    {
        // The reader must sit on the row-properties element; an empty element leaves the row
        // untouched.
        if (reader.LocalName != XMLTag.RowProperty)
            throw new XmlException("Unexpected element, row properties expected.");
        if (reader.IsEmptyElement)
            return;
        if (row == null)
            throw new ArgumentException("row");

        bool acquireAttr = false;
        reader.Read();
        SkipWhitespace(reader);
        WelriTec.Formatting.RowFormat rowformat = row.RowFormat;

        // Stops at the first closing tag or at a cell element, so the reader is left positioned
        // for the cell parsing that follows; non-element nodes are stepped over.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != XMLTag.TableCell)
        {
            acquireAttr = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            String name = reader.LocalName;
            int value = -1;
            if (name != null)
            {
                // The name-to-case table is created lazily on first use and stored in a shared
                // static, so every later row reuses it.
                if (AlignmentLookup.RowPropertyIndexes == null)
                {
                    Dictionary<string, int> xmlPropertiesDictionary = new Dictionary<string, int>(11);
                    xmlPropertiesDictionary.Add(XMLProperty.RowHeight, 0);
                    xmlPropertiesDictionary.Add(XMLProperty.TrackCellSpacingTag, 1);
                    xmlPropertiesDictionary.Add(XMLProperty.Tag, 2);
                    xmlPropertiesDictionary.Add(XMLProperty.TrackDelete, 3);
                    xmlPropertiesDictionary.Add(XMLProperty.HiddenTag, 4);
                    xmlPropertiesDictionary.Add(XMLProperty.CantSplit, 5);
                    xmlPropertiesDictionary.Add(XMLProperty.ID, 6);
                    xmlPropertiesDictionary.Add(XMLProperty.GridBefore, 7);
                    xmlPropertiesDictionary.Add(XMLProperty.GridAfter, 8);
                    xmlPropertiesDictionary.Add(XMLProperty.GridBeforeWidth, 9);
                    xmlPropertiesDictionary.Add(XMLProperty.GridAfterWidth, 10);
                    AlignmentLookup.RowPropertyIndexes = xmlPropertiesDictionary;
                }
                // Names not in the table get -1 and fall to the default branch.
                if (!AlignmentLookup.RowPropertyIndexes.TryGetValue(name, out value))
                    value = -1;
            }

            switch (value)
            {
                case 0:
                    ReadRowHeight(reader, row);
                    break;
                case 1:
                    // float.MaxValue is the marker for an unusable attribute, so cell spacing
                    // keeps its previous value in that case.
                    float spacing = ReadTwentiethAttribute(reader, XMLTag.WidthValue, XMLTag.XMLNS);
                    if (spacing != float.MaxValue)
                        rowformat.CellSpacing = spacing;
                    break;
                case 2:
                    row.IsHeader = true;
                    break;
                case 3:
                    row.IsDeleteRevision = true;
                    break;
                case 4:
                    row.IsInsertRevision = true;
                    break;
                case 5:
                    rowformat.IsBreakAcrossPages = false;
                    break;
                // This property is recognised but deliberately ignored.
                case 6:
                    break;
                case 7:
                    rowformat.GridBefore = Convert.ToInt32(ReadAttributeValue(reader, XMLTag.ValueTag, XMLTag.XMLNS));
                    break;
                case 8:
                    rowformat.GridAfter = Convert.ToInt32(ReadAttributeValue(reader, XMLTag.ValueTag, XMLTag.XMLNS));
                    break;
                // GridBeforeWidth receives two entries per element; the order of value and width
                // type depends on which type was read.
                case 9:
                    String beforeType = reader.GetAttribute(XMLTag.WidthTypeValue, XMLTag.XMLNS);
                    if (beforeType == XMLTag.PercentType)
                    {
                        rowformat.GridBeforeWidth.Add(int.Parse(reader.GetAttribute(XMLTag.WidthValue, XMLTag.XMLNS)));
                        rowformat.GridBeforeWidth.Add(FtsWidth.Percentage);
                    }
                    else if (beforeType == XMLTag.DxaType)
                    {
                        rowformat.GridBeforeWidth.Add(FtsWidth.Point);
                        rowformat.GridBeforeWidth.Add(int.Parse(reader.GetAttribute(XMLTag.WidthValue, XMLTag.XMLNS)));
                    }
                    break;
                case 10:
                    String afterType = reader.GetAttribute(XMLTag.WidthTypeValue, XMLTag.XMLNS);
                    if (afterType == XMLTag.PercentType)
                    {
                        rowformat.GridAfterWidth.Add(int.Parse(reader.GetAttribute(XMLTag.WidthValue, XMLTag.XMLNS)));
                        rowformat.GridAfterWidth.Add(FtsWidth.Percentage);
                    }
                    else if (afterType == XMLTag.DxaType)
                    {
                        rowformat.GridAfterWidth.Add(FtsWidth.Point);
                        rowformat.GridAfterWidth.Add(int.Parse(reader.GetAttribute(XMLTag.WidthValue, XMLTag.XMLNS)));
                    }
                    break;
                // Unrecognised non-empty elements are kept as raw XML in XmlProps2010. Because
                // CopyNodeToStream consumes the node, acquireAttr suppresses the extra Read that
                // would otherwise skip a sibling.
                default:
                    if (reader.LocalName != string.Empty)
                    {
                        rowformat.XmlProps2010.Add(CopyNodeToStream(reader));
                        acquireAttr = true;
                    }
                    break;
            }

            if (!acquireAttr)
                reader.Read();
        }
    }
}
