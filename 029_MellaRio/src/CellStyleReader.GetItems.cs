/*
 * Reads one shape's placement from XML into a ShapeLayout2 and exposes the reader's item list. The
 * first ReadElement takes one of two routes, chosen by layout.IsVisible. On the first route it
 * walks to an anchor element and reads start and end cells from two of its children. On the second
 * it reads the element's own attribute and children, handing two kinds of child to the
 * three-argument overload with isFrom true or false. Pixel values go through EmuToPixels with the
 * offset member.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

partial class CellStyleReader
{
    /// <summary>
    /// Returns isDefaultWH, which stays false on the visible route and on every early return; it
    /// turns true only when the other route meets its last matched child tag. The layout is changed
    /// in place.
    /// </summary>
    bool ReadElement(XmlElement ele, ShapeLayout2 layout)
    {
        bool isDefaultWH = false;
        if (layout.IsVisible)
        {
            layout.Kind = RecordTableEnumerator.b("", 1);
            XmlElement anchorEle = null;
            // The anchor is either a direct child of ele, when ele's own name matches, or a
            // grandchild reached through one of two parents; the second parent lookup runs only
            // when the first finds nothing.
            if (ele.LocalName == RecordTableEnumerator.b("", 1))
            {
                anchorEle = EnumTextConverter2.FindChildElement(ele, RecordTableEnumerator.b("", 1));
            }
            else
            {
                XmlElement parentEle = EnumTextConverter2.FindChildElement(ele, RecordTableEnumerator.b("", 1));
                if (parentEle == null)
                {
                    parentEle = EnumTextConverter2.FindChildElement(ele, RecordTableEnumerator.b("", 1));
                }
                if (parentEle != null)
                {
                    anchorEle = EnumTextConverter2.FindChildElement(parentEle, RecordTableEnumerator.b("", 1));
                }
            }
            // With no anchor, only Kind has been set and false is returned.
            if (anchorEle == null)
            {
                return isDefaultWH;
            }
            XmlElement fromEle = EnumTextConverter2.FindChildElement(anchorEle, RecordTableEnumerator.b("", 1));
            // Any exception while reading the start values is swallowed. A bad column leaves both
            // ColumnStart and RowStart unchanged, while a bad row keeps the column already stored.
            try
            {
                if (fromEle != null)
                {
                    string column = EnumTextConverter2.GetAttributeValue(fromEle, RecordTableEnumerator.b("", 1));
                    if (column != null)
                    {
                        layout.ColumnStart = EnumTextConverter2.ParseInt(column);
                    }
                    string row = EnumTextConverter2.GetAttributeValue(fromEle, RecordTableEnumerator.b("", 1));
                    // The row is parsed as a double and truncated by the cast, so "3.7" gives
                    // RowStart 3. Values at or above int.MaxValue, and NaN (which fails the
                    // comparison), leave RowStart as it was.
                    double rowValue = EnumTextConverter2.ParseDouble(row);
                    if (rowValue < int.MaxValue)
                    {
                        layout.RowStart = (int)rowValue;
                    }
                }
            }
            catch
            {
            }
            // The end values are read outside the try block, so a parse failure here reaches the
            // caller. A missing end element returns false with only the start values set.
            XmlElement toEle = EnumTextConverter2.FindChildElement(anchorEle, RecordTableEnumerator.b("", 1));
            if (toEle == null)
            {
                return isDefaultWH;
            }
            string endColumn = EnumTextConverter2.GetAttributeValue(toEle, RecordTableEnumerator.b("", 1));
            if (endColumn != null)
            {
                layout.ColumnEnd = EnumTextConverter2.ParseInt(endColumn);
            }
            string endRow = EnumTextConverter2.GetAttributeValue(toEle, RecordTableEnumerator.b("", 1));
            if (endRow != null)
            {
                layout.RowEnd = EnumTextConverter2.ParseInt(endRow);
            }
            return isDefaultWH;
        }

        layout.Kind = ele.LocalName;
        layout.Text = EnumTextConverter2.GetAttributeValue(ele, RecordTableEnumerator.b("", 1));
        XmlNodeList childs = ele.ChildNodes;
        for (int i = 0; i < childs.Count; i++)
        {
            // Only element children are handled; text, comment and other nodes are skipped.
            if (!(childs[i] is XmlElement))
            {
                continue;
            }
            XmlElement child = (XmlElement)childs[i];
            string tagName = child.LocalName;
            if (tagName == RecordTableEnumerator.b("", 1))
            {
                // These two tags fill the start and end field sets through the overload below, and
                // the loop then moves on to later siblings.
                ReadElement(child, layout, true);
                continue;
            }
            else if (tagName == RecordTableEnumerator.b("", 1))
            {
                ReadElement(child, layout, false);
                continue;
            }
            else if (tagName == RecordTableEnumerator.b("", 1))
            {
                // A missing width or height attribute leaves the earlier layout value in place.
                string width = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 1));
                if (width != null)
                {
                    layout.WidthUnits = EnumTextConverter2.EmuToPixels(EnumTextConverter2.ParseInt(width), offset);
                }
                string height = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 1));
                if (height != null)
                {
                    layout.HeightUnits = EnumTextConverter2.EmuToPixels(EnumTextConverter2.ParseInt(height), offset);
                }
                continue;
            }
            else if (tagName == RecordTableEnumerator.b("", 1) && layout.ColumnStart == 0)
            {
                // This branch runs only while ColumnStart is 0, so a nonzero start column already
                // in the layout is kept. A column that converts to 0 lets a later matching tag
                // replace it.
                string column = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 1));
                if (column != null)
                {
                    layout.ColumnStart = EnumTextConverter2.EmuToPixels(EnumTextConverter2.ParseInt(column), offset);
                }
                string row = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 1));
                if (row != null)
                {
                    layout.RowStart = EnumTextConverter2.EmuToPixels(EnumTextConverter2.ParseInt(row), offset);
                }
                continue;
            }
            else if (tagName == RecordTableEnumerator.b("", 1))
            {
                // This tag only sets the result; its contents are not read.
                isDefaultWH = true;
                continue;
            }
        }
        return isDefaultWH;
    }

    /// <summary>
    /// Each recognised child's inner text goes into one of two layout fields, picked by isFrom. Two
    /// tags store plain integers, two store values converted with EmuToPixels, and two store
    /// doubles. Unmatched tags are ignored, and a repeated tag overwrites the earlier value.
    /// </summary>
    void ReadElement(XmlElement ele, ShapeLayout2 layout, bool isFrom)
    {
        XmlNodeList childs = ele.ChildNodes;
        for (int i = 0; i < childs.Count; i++)
        {
            if (!(childs[i] is XmlElement))
            {
                continue;
            }
            XmlElement child = (XmlElement)childs[i];
            string tagName = child.LocalName;
            string value = XmlHelper2.GetInnerText(child);
            if (tagName == RecordTableEnumerator.b("", 13))
            {
                int column = EnumTextConverter2.ParseInt(value);
                if (isFrom)
                {
                    layout.LeftOffset = column;
                }
                else
                {
                    layout.ToColumn = column;
                }
            }
            else if (tagName == RecordTableEnumerator.b("", 13))
            {
                // Unlike the integer tags above, this value passes through EmuToPixels before it
                // is stored.
                int columnOffset = EnumTextConverter2.EmuToPixels(EnumTextConverter2.ParseInt(value), offset);
                if (isFrom)
                {
                    layout.TopOffset = columnOffset;
                }
                else
                {
                    layout.ToRow = columnOffset;
                }
            }
            else if (tagName == RecordTableEnumerator.b("", 13))
            {
                int row = EnumTextConverter2.ParseInt(value);
                if (isFrom)
                {
                    layout.FromColumn = row;
                }
                else
                {
                    layout.RightOffset = row;
                }
            }
            else if (tagName == RecordTableEnumerator.b("", 13))
            {
                int rowOffset = EnumTextConverter2.EmuToPixels(EnumTextConverter2.ParseInt(value), offset);
                if (isFrom)
                {
                    layout.FromRow = rowOffset;
                }
                else
                {
                    layout.BottomOffset = rowOffset;
                }
            }
            else if (tagName == RecordTableEnumerator.b("", 13))
            {
                // The last two tags keep their parsed double as is, with no pixel conversion.
                double horizontal = EnumTextConverter2.ParseDouble(value);
                if (isFrom)
                {
                    layout.RelLeft = horizontal;
                }
                else
                {
                    layout.RelRight = horizontal;
                }
            }
            else if (tagName == RecordTableEnumerator.b("", 13))
            {
                double vertical = EnumTextConverter2.ParseDouble(value);
                if (isFrom)
                {
                    layout.RelTop = vertical;
                }
                else
                {
                    layout.RelBottom = vertical;
                }
            }
        }
    }

    /// <summary>
    /// Returns the items list itself rather than a copy, so a caller's changes are seen by this
    /// reader.
    /// </summary>
    internal ArrayList GetItems()
    {
        return items;
    }
}
