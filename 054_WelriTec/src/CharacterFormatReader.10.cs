/*
 * Reads table cell and row formatting from XML into the document model: cell text direction, cell
 * width, widths derived from the owning table's grid, and row properties. Grid positions and twip
 * values are divided by 20 to give points, and fiftieths-of-a-percent values by 50. Two shared
 * flags, cellRevisionEnabled for cells and hasContent for rows, decide whether values go into the
 * live format or into the format held by its FormatRevision. ReadRow sets hasContent itself while
 * it recurses into a revision-change element, so the nested pass writes into the revision format
 * and the outer pass writes into the live one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

    internal partial class CharacterFormatReader : System.IDisposable
    {
        /// <summary>
        /// Maps the direction attribute to a TextDirection value. A missing or empty attribute
        /// leaves the cell's current direction unchanged. Any non-empty value that matches none of
        /// the five known strings falls through to TopToBottom.
        /// </summary>
        private void ReadTextDirection(System.Xml.XmlReader reader, WelriTec.Formatting.CellFormat cellFormat)
        {
            string value = reader.GetAttribute(spr9741.nml(-3396), namespaceUris[spr9741.nml(-3396)]);
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            if (value == spr9741.nml(-3508))
            {
                cellFormat.TextDirection = TextDirection.LeftToRight;
            }
            else if (value == spr9741.nml(-3361))
            {
                cellFormat.TextDirection = WelriTec.Documents.TextDirection.LeftToRightRotated;
            }
            else if (value == spr9741.nml(-3214))
            {
                cellFormat.TextDirection = TextDirection.RightToLeft;
            }
            else if (value == spr9741.nml(-3051))
            {
                cellFormat.TextDirection = TextDirection.RightToLeftRotated;
            }
            else if (value == spr9741.nml(-2880))
            {
                cellFormat.TextDirection = TextDirection.TopToBottomRotated;
            }
            else
            {
                cellFormat.TextDirection = TextDirection.TopToBottom;
            }
        }

        /// <summary>
        /// When cellRevisionEnabled is set, the width is written into the cell's revision format
        /// instead of its live format. A missing width-type attribute returns early and leaves the
        /// width unchanged.
        /// </summary>
        private void ReadCellFormat(System.Xml.XmlReader reader, WelriTec.TableCell cell)
        {
            WelriTec.Formatting.CellFormat cellFormat;
            if (cellRevisionEnabled)
            {
                cellFormat = cell.CellFormat.FormatRevision.abwg() as WelriTec.Formatting.CellFormat;
            }
            else
            {
                cellFormat = cell.CellFormat;
            }
            string widthType = reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
            if (widthType == null)
            {
                return;
            }
            if (widthType == BookmarkStart.b("", 16))
            {
                cellFormat.IsAutoResized = true;
                return;
            }
            if (widthType == BookmarkStart.b("", 16))
            {
                string width = reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                // A width that matches this pattern has a marker stripped and the rest is parsed
                // as a float percentage. Otherwise the width is read as an integer in fiftieths of
                // a percent, so 2500 becomes 50.
                System.Text.RegularExpressions.Regex regex = new Regex(BookmarkStart.b("", 16));
                // int.Parse below throws if the width attribute is missing or is not a whole
                // number.
                if (regex.IsMatch(width))
                {
                    float percent = float.Parse(width.Replace(BookmarkStart.b("", 16), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                    cellFormat.WidthUnit = WidthType2.Percentage;
                    cellFormat.CellWidth = percent;
                    return;
                }
                float cellWidth = int.Parse(width, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
                cellFormat.WidthUnit = WidthType2.Percentage;
                cellFormat.CellWidth = cellWidth;
                return;
            }
            // Any other width type is treated as twips and converted to points, so 1440 twips
            // gives 72 points.
            int twips = ParseTwips2(reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]));
            cellFormat.WidthUnit = WidthType2.Point;
            cellFormat.CellWidth = twips / 20f;
        }

        /// <summary>
        /// Takes the last entry of the owning table's grid and scales it first by the table's
        /// Scaling percentage and then by the cell's. For example, 9000 at 50 percent gives 4500,
        /// and at 80 percent that gives 3600. Cells not yet attached to a row or table are left
        /// unchanged.
        /// </summary>
        private void ApplyCellScaling(WelriTec.TableCell cell)
        {
            if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
            {
                return;
            }
            System.Collections.Generic.List<float> tableGrid = cell.OwnerRow.OwnerTable.TableGrid;
            float cellWidth = tableGrid[tableGrid.Count - 1];
            cellWidth = cellWidth * cell.OwnerRow.OwnerTable.TableFormat.Scaling / 100f;
            if (cellRevisionEnabled)
            {
                (cell.CellFormat.FormatRevision.abwg() as WelriTec.Formatting.CellFormat).CellWidth = (cellWidth * cell.Scaling) / 100f;
                return;
            }
            cell.CellFormat.CellWidth = (cellWidth * cell.Scaling) / 100f;
        }

        /// <summary>
        /// Grid entries are column boundary positions in twips, so the width of column index is the
        /// gap to the next boundary. With grid [0, 1440, 4320] and index 1, the width is 2880
        /// twips, or 144 points.
        /// </summary>
        private void SetGridCellWidth(WelriTec.TableCell cell, int index)
        {
            if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
            {
                return;
            }
            System.Collections.Generic.List<float> list = cell.OwnerRow.OwnerTable.TableGrid;
            float cellWidth = 0.0f;
            // With no grid, the table width is split evenly across the row's cells and that share
            // is divided by 20 as well, so 300 across 3 cells gives 100 and then 5. A zero table
            // width leaves cellWidth at 0.
            if (list == null || list.Count == 0)
            {
                float width = cell.OwnerRow.OwnerTable.Width;
                if (width != 0f)
                {
                    cellWidth = width / cell.OwnerRow.Cells.Count;
                }
            }
            else
            {
                // The last column has no following boundary, so this index leaves the width
                // unchanged.
                if (index + 1 >= list.Count)
                {
                    return;
                }
                cellWidth = list[index + 1] - list[index];
            }
            if (cellRevisionEnabled)
            {
                (cell.CellFormat.FormatRevision.abwg() as WelriTec.Formatting.CellFormat).CellWidth = cellWidth / 20f;
                return;
            }
            cell.CellFormat.CellWidth = cellWidth / 20f;
        }

        /// <summary>
        /// Like SetGridCellWidth, but measures from boundary index to boundary index+span, so a
        /// cell spanning several columns gets their combined width. With grid [0, 1440, 4320],
        /// index 0 and span 2 give 4320 twips, or 216 points. An empty grid or a span past the last
        /// boundary leaves the width unchanged.
        /// </summary>
        private void SetSpannedCellWidth(WelriTec.TableCell cell, int index, int span)
        {
            if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
            {
                return;
            }
            System.Collections.Generic.List<float> list = cell.OwnerRow.OwnerTable.TableGrid;
            if (list == null || list.Count == 0)
            {
                return;
            }
            float cellWidth = 0.0f;
            if (index + span >= list.Count)
            {
                return;
            }
            cellWidth = list[index + span] - list[index];
            if (cellRevisionEnabled)
            {
                (cell.CellFormat.FormatRevision.abwg() as WelriTec.Formatting.CellFormat).CellWidth = cellWidth / 20f;
                return;
            }
            cell.CellFormat.CellWidth = cellWidth / 20f;
        }

        /// <summary>
        /// Reads the child elements of a row-properties element until its end tag with the same
        /// local name, or the end of input. A null row throws ArgumentException, and an element
        /// with the wrong name throws XmlException. An empty element is accepted with no change.
        /// </summary>
        private void ReadRow(System.Xml.XmlReader reader, WelriTec.TableRow row)
        {
            if (row == null)
            {
                throw new ArgumentException(BookmarkStart.b("", 2));
            }
            if (reader.LocalName != BookmarkStart.b("", 2))
            {
                throw new XmlException(BookmarkStart.b("", 2));
            }
            if (reader.IsEmptyElement)
            {
                return;
            }
            string elementName = reader.LocalName;
            bool isRead = false;
            reader.Read();
            SkipWhitespace(reader);
            WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
            // hasContent is true only during the nested call made for a revision-change element,
            // so here properties are read into the revision format.
            if (hasContent)
            {
                rowFormat = row.RowFormat.FormatRevision.abwg() as WelriTec.Formatting.RowFormat;
            }
            rowFormat.GridBeforeWidth = rowFormat.GridBeforeWidth;
            rowFormat.GridAfterWidth = rowFormat.GridAfterWidth;
            // On each pass the reader is advanced once at the bottom unless a branch has already
            // consumed the node and set isRead.
            while (reader.LocalName != elementName && !reader.EOF)
            {
                isRead = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string name = reader.LocalName;
                if (name == spr9741.nml(-4183))
                {
                    ReadRowHeight(reader, row);
                }
                else if (name == spr9741.nml(-4070))
                {
                    // HasCellSpacing is set even when the spacing attribute is missing.
                    // ReadTwipsAttribute returns float.MaxValue in that case, and the spacing
                    // value is then left untouched.
                    rowFormat.HasCellSpacing = true;
                    float spacing = ReadTwipsAttribute(reader, BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);
                    if (spacing != float.MaxValue)
                    {
                        rowFormat.CellSpacingEx = spacing;
                    }
                }
                else if (name == spr9741.nml(-3957))
                {
                    rowFormat.IsHeader = true;
                }
                else if (name == spr9741.nml(-3844))
                {
                    rowFormat.IsDeleteRevision = true;
                    string author = reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);
                    // The author and date attributes become a RevisionInfo stored on the row
                    // format alongside the deletion flag.
                    System.DateTime date = NumberParser.adfh(reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]));
                    rowFormat.DeleteRevision = new RevisionInfo(RevisionType.Deletion, author, date);
                }
                else if (name == spr9741.nml(-3731))
                {
                    rowFormat.IsInsertRevision = true;
                    string author = reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);
                    System.DateTime date = NumberParser.adfh(reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]));
                    rowFormat.InsertRevision = new RevisionInfo(RevisionType.Insertion, author, date);
                }
                else if (name == spr9741.nml(-3618))
                {
                    rowFormat.IsBreakAcrossPages = false;
                }
                else if (name == spr9741.nml(-3509))
                {
                }
                else if (name == spr9741.nml(-3398))
                {
                    // ReadAttributeValue returns null when the element has no attributes, and
                    // Convert.ToInt32(null) gives 0, so GridBefore becomes 0.
                    rowFormat.GridBefore = Convert.ToInt32(ReadAttributeValue(reader, BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]));
                }
                else if (name == spr9741.nml(-3283))
                {
                    rowFormat.GridAfter = Convert.ToInt32(ReadAttributeValue(reader, BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]));
                }
                else if (name == spr9741.nml(-3170))
                {
                    string widthType = reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);
                    if (widthType != null)
                    {
                        // The parsed integer and its unit are passed to GridBeforeWidth. int.Parse
                        // throws if the value attribute is missing or not an integer.
                        if (widthType == BookmarkStart.b("", 2))
                        {
                            rowFormat.GridBeforeWidth.vqb(int.Parse(reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)])));
                            rowFormat.GridBeforeWidth.vqd(WidthType2.Percentage);
                        }
                        else if (widthType == BookmarkStart.b("", 2))
                        {
                            rowFormat.GridBeforeWidth.vqd(WidthType2.Point);
                            rowFormat.GridBeforeWidth.vqb(int.Parse(reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)])));
                        }
                    }
                }
                else if (name == spr9741.nml(-3060))
                {
                    string widthType = reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);
                    if (widthType != null)
                    {
                        if (widthType == BookmarkStart.b("", 2))
                        {
                            rowFormat.GridAfterWidth.vqb(int.Parse(reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)])));
                            rowFormat.GridAfterWidth.vqd(WidthType2.Percentage);
                        }
                        else if (widthType == BookmarkStart.b("", 2))
                        {
                            rowFormat.GridAfterWidth.vqd(WidthType2.Point);
                            rowFormat.GridAfterWidth.vqb(int.Parse(reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)])));
                        }
                    }
                }
                else if (name == spr9741.nml(-2951))
                {
                    // The revision author and date are read before the reader moves into the
                    // change element's content.
                    hasContent = true;
                    string author = reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);
                    System.DateTime date = NumberParser.adfh(reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]));
                    reader.Read();
                    SkipWhitespace(reader);
                    // A FormatRevision is created only once per row format, holding an empty
                    // RowFormat for the same document and owner. Later change elements reuse it.
                    if (!rowFormat.IsChangedFormat)
                    {
                        rowFormat.IsChangedFormat = true;
                        WelriTec.Formatting.RowFormat revisionFormat = new WelriTec.Formatting.RowFormat(document);
                        rowFormat.FormatRevision = new FormatRevision2(revisionFormat, author, date);
                        revisionFormat.apb(rowFormat.OwnerBase);
                    }
                    // The recursive call reads the nested properties into the revision format
                    // because hasContent is now true. hasContent is then cleared so the remaining
                    // siblings go back to the live format.
                    ReadRow(reader, row);
                    hasContent = false;
                }
                else if (reader.LocalName != string.Empty)
                {
                    // Unrecognised elements are stored on XmlProps2010 through ReadNodeToStream.
                    // That call moves the reader past the node itself, so isRead stops a second
                    // Read.
                    rowFormat.XmlProps2010.Add(ReadNodeToStream(reader));
                    isRead = true;
                }
                if (!isRead)
                {
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Returns null when the current element has no attributes. A null namespace falls back to
        /// looking the attribute up by local name alone.
        /// </summary>
        private string ReadAttributeValue(System.Xml.XmlReader reader, string localName, string namespaceUri)
        {
            if (reader.AttributeCount == 0)
            {
                return null;
            }
            if (namespaceUri != null)
            {
                return reader.GetAttribute(localName, namespaceUri);
            }
            return reader.GetAttribute(localName);
        }

        /// <summary>
        /// Uses the same hasContent rule as ReadRow to choose between the live row format and its
        /// revision format.
        /// </summary>
        private void ReadRowHeight(System.Xml.XmlReader reader, WelriTec.TableRow row)
        {
            float height = ReadTwipsAttribute(reader, BookmarkStart.b("", 8), namespaceUris[BookmarkStart.b("", 8)]);
            WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
            if (hasContent)
            {
                rowFormat = (row.RowFormat.FormatRevision.abwg() as WelriTec.Formatting.RowFormat);
            }
            // float.MaxValue means the height attribute was absent, so the existing height is
            // kept.
            if (height != float.MaxValue)
            {
                rowFormat.Height = height;
            }
            string heightRule = reader.GetAttribute(spr9741.nml(-2499), namespaceUris[spr9741.nml(-2499)]);
            // Only one height-rule value is mapped, and it sets Exactly. A missing or different
            // rule leaves HeightType unchanged.
            if (heightRule != null && heightRule == spr9741.nml(-3967))
            {
                rowFormat.HeightType = WelriTec.Documents.TableRowHeightType.Exactly;
            }
        }
    }
