/*
 * Reads table cell widths and table row properties from an XmlReader into the document model's
 * cell and row formats, and derives cell widths from the owning table's column grid. The
 * InRevision and inRevisionRow flags decide whether values go into the live format or into the
 * revision format returned by FormatRevision.GetFormat(). ReadRowFormat walks the children of a
 * row-properties element, sends each known element name to a handler through a keyword table it
 * builds on first use, and stores unknown elements raw in XmlProps2010. For a row-change child,
 * ReadRowFormat sets inRevisionRow, creates the revision format if it is missing, calls itself on
 * the nested properties, and then clears the flag. ApplyTableBorders pushes table-level formatting
 * down onto a row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Reads the width-type attribute first and returns with nothing changed when it is absent. One
    /// type value only marks the cell auto-resized. A second reads the width as a percentage: if
    /// the regex matches, a suffix is stripped and the rest is parsed as a float percent. Otherwise
    /// the value is an integer in fiftieths of a percent, so 2500 becomes 50. Any other type is
    /// read as twips and stored in points.
    /// </summary>
    private void ReadCellWidth(XmlReader A_0, TableCell A_1)
    {
        CellFormat a = A_1.CellFormat;
        // Inside a revision, the width goes into the revision's copy of the cell format and the
        // live format keeps its value.
        if (InRevision)
            a = A_1.CellFormat.FormatRevision.GetFormat() as CellFormat;
        string b = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
        if (b == null)
            return;
        if (b == BookmarkStart.b("", 14))
        {
            a.IsAutoResized = true;
            return;
        }
        if (b == BookmarkStart.b("", 14))
        {
            string c = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
            Regex regex = new Regex(BookmarkStart.b("", 14));
            if (regex.IsMatch(c))
            {
                float e = float.Parse(c.Replace(BookmarkStart.b("", 14), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                a.WidthUnit = FtsWidth.Percentage;
                a.CellWidth = e;
            }
            else
            {
                // int.Parse throws on a null or non-integer value, and the exception leaves this
                // method.
                float p = int.Parse(c, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
                a.WidthUnit = FtsWidth.Percentage;
                a.CellWidth = p;
            }
            return;
        }
        string s = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
        // Twips are twentieths of a point, so dividing by 20 turns 1440 into 72 points.
        int i = ParseTwipsInt(s);
        float by = i / 20f;
        a.WidthUnit = FtsWidth.Point;
        a.CellWidth = by;
    }

    /// <summary>
    /// Treats the last grid entry as the full table width. The grid holds cumulative column
    /// boundaries, as the subtraction in ApplyColumnWidth shows. That width is scaled by the
    /// table's Scaling percent and then by the cell's Scaling percent. For example, 9000 at 50%
    /// table scaling gives 4500, and a cell at 20% gets 900. The grid must be non-null and hold at
    /// least one entry here.
    /// </summary>
    private void ApplyCellScaling(TableCell A_0)
    {
        if (A_0.OwnerRow == null)
            return;
        if (A_0.OwnerRow.OwnerTable == null)
            return;
        List<float> gridCols = A_0.OwnerRow.OwnerTable.TableGrid;
        float actualWidth = gridCols[gridCols.Count - 1];
        actualWidth = actualWidth * A_0.OwnerRow.OwnerTable.TableFormat.Scaling / 100f;
        if (InRevision)
            (A_0.CellFormat.FormatRevision.GetFormat() as CellFormat).CellWidth = actualWidth * A_0.Scaling / 100f;
        else
            A_0.CellFormat.CellWidth = actualWidth * A_0.Scaling / 100f;
    }

    /// <summary>
    /// Sets the width of the cell that sits in grid column A_1. The width is the distance between
    /// that column's boundary and the next one, divided by 20 for points. With grid [0, 1440, 4320]
    /// and A_1 = 1, the cell gets (4320 - 1440) / 20 = 144.
    /// </summary>
    private void ApplyColumnWidth(TableCell A_0, int A_1)
    {
        if (A_0.OwnerRow == null)
            return;
        if (A_0.OwnerRow.OwnerTable == null)
            return;
        var tableLayout = A_0.OwnerRow.OwnerTable;
        List<float> gridCols = tableLayout.TableGrid;
        float cellWidth = 0.0f;
        if (gridCols != null && gridCols.Count != 0)
        {
            // A column index with no following boundary leaves the cell width unchanged.
            if (A_1 + 1 >= gridCols.Count)
                return;
            cellWidth = gridCols[A_1 + 1] - gridCols[A_1];
        }
        else
        {
            // With no grid, the table width is split evenly across the row's cells. A zero table
            // width leaves cellWidth at 0, so the cell width is set to 0.
            float rTableWidth = A_0.OwnerRow.OwnerTable.Width;
            if (rTableWidth != 0.0f)
            {
                int cellsCount = A_0.OwnerRow.Cells.Count;
                cellWidth = rTableWidth / cellsCount;
            }
        }
        if (!InRevision)
            A_0.CellFormat.CellWidth = cellWidth / 20f;
        else
            (A_0.CellFormat.FormatRevision.GetFormat() as CellFormat).CellWidth = cellWidth / 20f;
    }

    /// <summary>
    /// Like ApplyColumnWidth, but for a cell spanning A_2 grid columns starting at column A_1. With
    /// grid [0, 1440, 2880, 4320], A_1 = 0 and A_2 = 2, the width is 2880 / 20 = 144. There is no
    /// even-split fallback: a missing or empty grid leaves the width untouched.
    /// </summary>
    private void ApplySpanWidth(TableCell A_0, int A_1, int A_2)
    {
        if (A_0.OwnerRow == null)
            return;
        if (A_0.OwnerRow.OwnerTable == null)
            return;
        var tableLayout = A_0.OwnerRow.OwnerTable;
        List<float> gridCols = tableLayout.TableGrid;
        if (gridCols == null)
            return;
        if (gridCols.Count == 0)
            return;
        float cellWidth = 0.0f;
        // A span running past the last boundary leaves the width unchanged.
        if (A_1 + A_2 >= gridCols.Count)
            return;
        cellWidth = gridCols[A_1 + A_2] - gridCols[A_1];
        if (!InRevision)
            A_0.CellFormat.CellWidth = cellWidth / 20f;
        else
            (A_0.CellFormat.FormatRevision.GetFormat() as CellFormat).CellWidth = cellWidth / 20f;
    }

    /// <summary>
    /// Expects the reader to be on the row-properties element and throws otherwise. An empty
    /// element has no children, so it returns at once. The loop stops at the next node with the
    /// same local name, normally the closing tag, or at end of input.
    /// </summary>
    private void ReadRowFormat(XmlReader A_0, TableRow A_1)
    {
        if (A_1 == null)
            throw new ArgumentException(BookmarkStart.b("", 14));
        if (A_0.LocalName != BookmarkStart.b("", 14))
            throw new XmlException(BookmarkStart.b("", 14));
        if (A_0.IsEmptyElement)
            return;

        string rowElement = A_0.LocalName;
        bool nodeCopied = false;
        A_0.Read();
        SkipToElement(A_0);
        RowFormat format = A_1.RowFormat;
        // When this call is the recursive one for a row change, every handler below writes into
        // the revision format.
        if (inRevisionRow)
            format = A_1.RowFormat.FormatRevision.GetFormat() as RowFormat;
        format.GridBeforeWidth = format.GridBeforeWidth;
        format.GridAfterWidth = format.GridAfterWidth;

        while (A_0.LocalName != rowElement && !A_0.EOF)
        {
            nodeCopied = false;
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            var elementName = A_0.LocalName;
            bool handled = false;
            if (elementName != null)
            {
                // The name table is static, so it is built on the first call and reused by later
                // calls and by the recursive call.
                if (KeywordTables.TokenTable061 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(12);
                    table.Add(BookmarkStart.b("", 14), 0);
                    table.Add(BookmarkStart.b("", 14), 1);
                    table.Add(BookmarkStart.b("", 14), 2);
                    table.Add(BookmarkStart.b("", 14), 3);
                    table.Add(BookmarkStart.b("", 14), 4);
                    table.Add(BookmarkStart.b("", 14), 5);
                    table.Add(BookmarkStart.b("", 14), 6);
                    table.Add(BookmarkStart.b("", 14), 7);
                    table.Add(BookmarkStart.b("", 14), 8);
                    table.Add(BookmarkStart.b("", 14), 9);
                    table.Add(BookmarkStart.b("", 14), 10);
                    table.Add(BookmarkStart.b("", 14), 11);
                    KeywordTables.TokenTable061 = table;
                }
                int elementType;
                // A name not in the table leaves handled false, so the element is copied raw
                // below.
                if (KeywordTables.TokenTable061.TryGetValue(elementName, out elementType))
                {
                    handled = true;
                    switch (elementType)
                    {
                        case 0:
                            {
                                ReadRowHeight(A_0, A_1);
                                break;
                            }
                        case 1:
                            {
                                format.HasCellSpacing = true;
                                float cellSpacingEx = ReadTwipsAttribute(A_0, BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
                                // ReadTwipsAttribute returns float.MaxValue when there is no
                                // value, and the existing spacing is then kept. HasCellSpacing is
                                // set either way.
                                if (cellSpacingEx != float.MaxValue)
                                    format.CellSpacingEx = cellSpacingEx;
                                break;
                            }
                        case 2:
                            {
                                format.IsHeader = true;
                                break;
                            }
                        case 3:
                            {
                                format.IsDeleteRevision = true;
                                string author = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
                                // The timestamp is parsed with invariant culture, so the result
                                // does not depend on the machine's locale.
                                DateTime time = ConversionHelper.ParseInvariantDateTime(A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]));
                                format.DeleteRevision = new RevisionMark(EditRevisionType.Deletion, author, time);
                                break;
                            }
                        case 4:
                            {
                                format.IsInsertRevision = true;
                                string author = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
                                DateTime time = ConversionHelper.ParseInvariantDateTime(A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]));
                                format.InsertRevision = new RevisionMark(EditRevisionType.Insertion, author, time);
                                break;
                            }
                        case 5:
                            {
                                // The presence of this element is enough to turn page breaking
                                // off. Its attributes are not read.
                                format.IsBreakAcrossPages = false;
                                break;
                            }
                        case 6:
                            {
                                // Recognised but ignored. Marking it handled keeps it out of
                                // XmlProps2010.
                                break;
                            }
                        case 7:
                            {
                                // When the element has no attributes, ReadAttributeValue returns
                                // null and Convert.ToInt32(null) yields 0. A non-numeric value
                                // throws.
                                format.GridBefore = Convert.ToInt32(ReadAttributeValue(A_0, BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]));
                                break;
                            }
                        case 8:
                            {
                                format.GridAfter = Convert.ToInt32(ReadAttributeValue(A_0, BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]));
                                break;
                            }
                        case 9:
                            {
                                // The type attribute chooses the unit. A missing type, or one
                                // matching neither branch, leaves the width as it was. A matching
                                // type with a missing or non-integer value makes int.Parse throw.
                                string widthType = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
                                if (widthType == null)
                                    break;
                                if (widthType == BookmarkStart.b("", 14))
                                {
                                    format.GridBeforeWidth.SetValue((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)])));
                                    format.GridBeforeWidth.SetUnit(FtsWidth.Percentage);
                                }
                                else if (widthType == BookmarkStart.b("", 14))
                                {
                                    format.GridBeforeWidth.SetUnit(FtsWidth.Point);
                                    format.GridBeforeWidth.SetValue((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)])));
                                }
                                break;
                            }
                        case 10:
                            {
                                // Same handling as the grid-before width above, applied to the
                                // width after the row's cells.
                                string widthType = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
                                if (widthType == null)
                                    break;
                                if (widthType == BookmarkStart.b("", 14))
                                {
                                    format.GridAfterWidth.SetValue((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)])));
                                    format.GridAfterWidth.SetUnit(FtsWidth.Percentage);
                                }
                                else if (widthType == BookmarkStart.b("", 14))
                                {
                                    format.GridAfterWidth.SetUnit(FtsWidth.Point);
                                    format.GridAfterWidth.SetValue((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)])));
                                }
                                break;
                            }
                        case 11:
                            {
                                // The flag must be set before the recursive call so that it, and
                                // ReadRowHeight, write into the revision format. It is cleared
                                // afterwards so that later siblings go back to the live format.
                                inRevisionRow = true;
                                string author = A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
                                DateTime time = ConversionHelper.ParseInvariantDateTime(A_0.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]));
                                // Steps inside the change element. The recursive call needs the
                                // nested row-properties element as the current node, or it throws.
                                A_0.Read();
                                SkipToElement(A_0);
                                // The revision format is created only once per row format, so a
                                // second change element adds to the same revision copy.
                                if (!format.IsChangedFormat)
                                {
                                    format.IsChangedFormat = true;
                                    RowFormat revisionFormat = new RowFormat(document);
                                    format.FormatRevision = new RevisionInfo(revisionFormat, author, time);
                                    ((OwnerHolder)revisionFormat).SetOwner(format.OwnerBase);
                                }
                                ReadRowFormat(A_0, A_1);
                                inRevisionRow = false;
                                break;
                            }
                        default:
                            {
                                handled = false;
                                break;
                            }
                    }
                }
            }

            // Unrecognised elements are kept as raw XML in XmlProps2010.
            if (!handled && A_0.LocalName != string.Empty)
            {
                format.XmlProps2010.Add(CopyNodeToStream(A_0));
                nodeCopied = true;
            }

            // Handlers leave the reader on their element, so the loop advances it here. After a
            // copy it does not, and moving past the element is left to CopyNodeToStream.
            if (!nodeCopied)
                A_0.Read();
        }
    }

    /// <summary>
    /// Returns null for an element without attributes. A_2 selects the namespace-qualified lookup,
    /// and a null A_2 falls back to lookup by name alone.
    /// </summary>
    private string ReadAttributeValue(XmlReader A_0, string A_1, string A_2)
    {
        if (A_0.AttributeCount == 0)
            return null;
        if (A_2 != null)
            return A_0.GetAttribute(A_1, A_2);
        return A_0.GetAttribute(A_1);
    }

    /// <summary>
    /// A missing height, signalled by float.MaxValue, keeps the current Height. Only one rule value
    /// switches HeightType to Exactly, and any other or missing rule leaves HeightType unchanged.
    /// </summary>
    private void ReadRowHeight(XmlReader A_0, TableRow A_1)
    {
        float height = ReadTwipsAttribute(A_0, BookmarkStart.b("", 12), namespaceUris[BookmarkStart.b("", 12)]);
        RowFormat format = A_1.RowFormat;
        if (inRevisionRow)
            format = A_1.RowFormat.FormatRevision.GetFormat() as RowFormat;
        if (height != float.MaxValue)
            format.Height = height;
        string strRule = A_0.GetAttribute(BookmarkStart.b("", 12), namespaceUris[BookmarkStart.b("", 12)]);
        if (strRule != null && strRule == BookmarkStart.b("", 12))
            format.HeightType = TableRowHeightType.Exactly;
    }

    /// <summary>
    /// Does nothing for a table whose format is still default. Otherwise it copies the table
    /// format's properties, scaling and layout type onto the row.
    /// </summary>
    private void ApplyTableBorders(TableRow A_0, Table A_1)
    {
        if (A_1.TableFormat.IsDefault)
            return;
        A_1.TableFormat.CopyPropertiesTo(A_0.RowFormat);
        A_0.RowFormat.Scaling = A_1.TableFormat.Scaling;
        A_0.RowFormat.LayoutType = A_1.TableFormat.LayoutType;
        // The border step runs only when property 4006 holds a non-empty string.
        if (string.IsNullOrEmpty((string)A_1.TableFormat.GetPropertyValue(4006)))
            return;
        Borders tableBorders = A_1.TableFormat.Borders;
        Borders rowBorders = A_0.RowFormat.Borders;
        // Each of the six sides is checked separately. Only a side whose table border has value 2
        // set and style None marks the row's matching border HasNoneStyle. Other sides keep
        // whatever the property copy gave them.
        if (tableBorders.Bottom.HasValue(2) && tableBorders.Bottom.BorderType == BorderStyle.None)
            rowBorders.Bottom.HasNoneStyle = true;
        if (tableBorders.Left.HasValue(2) && tableBorders.Left.BorderType == BorderStyle.None)
            rowBorders.Left.HasNoneStyle = true;
        if (tableBorders.Right.HasValue(2) && tableBorders.Right.BorderType == BorderStyle.None)
            rowBorders.Right.HasNoneStyle = true;
        if (tableBorders.Top.HasValue(2) && tableBorders.Top.BorderType == BorderStyle.None)
            rowBorders.Top.HasNoneStyle = true;
        if (tableBorders.Horizontal.HasValue(2) && tableBorders.Horizontal.BorderType == BorderStyle.None)
            rowBorders.Horizontal.HasNoneStyle = true;
        if (tableBorders.Vertical.HasValue(2) && tableBorders.Vertical.BorderType == BorderStyle.None)
            rowBorders.Vertical.HasNoneStyle = true;
    }

    private void CheckTableStyle(XmlTableFormat A_0)
    {
        string.IsNullOrEmpty(A_0.StyleName);
    }
}
