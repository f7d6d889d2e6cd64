/*
 * Helpers for the HTML importer that turn CSS-like text into document values. A border shorthand
 * is split on spaces into color, width and style; pixel text becomes points; alignment keywords
 * become enum values; Roman numerals become integers; and space padding is trimmed. ResetState
 * clears the importer's paragraph and list flags. ConversionState keeps a stack of
 * int-to-ArrayList maps. ColumnWidthTracker records a width for each HTML column as cells arrive,
 * and ComputeRowWidths then picks one width per column across rows, letting horizontally merged
 * cells count only when nothing else gives a width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter
{
    /// <summary>
    /// Tokens are read left to right, and each matching token overwrites its ref, so the last
    /// color, width or style wins. Refs with no matching token keep the caller's values. A width
    /// that is still exactly zero at the end, whether parsed or passed in, turns the border off
    /// entirely.
    /// </summary>
    private void ParseBorderShorthand(string borderName, string value, ref Color color, ref WelriTec.Documents.BorderStyle style, ref float width)
    {
        string colorText = null;
        string[] styleNames = new string[] 
        { @"cm", @"mm", @"in", @"pt", @"px", @"em", @"ex", @"pi", @"8th", @"dd" };
        string[] parts = value.Split(new char[] { ' ' });
        int index = 0;
        while (index < parts.Length)
        {
            if (parts[index].StartsWith(@"#"))
            {
                color = ColorParser.Parse(parts[index]);
            }
            else if (parts[index].StartsWith(@"rgb"))
            {
                // Functional color text can contain spaces and so gets split. The inner loop joins
                // the tokens with no separator until one ends with the terminator from
                // ColumnCollection.b("", 19); for example, "rgb(1," and "2," become "rgb(1,2,".
                // Index stops on the closing token so the outer index++ steps past it; with no
                // terminator, index reaches the end and the outer loop exits.
                colorText = string.Empty;
                while (index < parts.Length)
                {
                    colorText += parts[index];
                    if (parts[index].EndsWith(ColumnCollection.b("", 19)))
                    {
                        break;
                    }
                    index++;
                }
                color = ColorParser.Parse(colorText);
            }
            else if (this.IsDimensionValue(parts[index]))
            {
                width = this.ParseSizeValue(parts[index]);
            }
            else
            {
                // A token equal to one of the listed strings goes to ParseBorderStyle.
                // IsBorderPending serves only as the match marker and is cleared right after use,
                // but if it is already true on entry, the first unmatched token is also treated as
                // a style.
                foreach (string styleName in styleNames)
                {
                    if (parts[index] == styleName)
                    {
                        this.IsBorderPending = true;
                        break;
                    }
                }
                if (this.IsBorderPending)
                {
                    style = ParseBorderStyle(parts[index]);
                    this.IsBorderPending = false;
                }
                else
                {
                    // Any other token is taken as a color.
                    color = ColorParser.Parse(parts[index]);
                }
            }
            index++;
        }
        if (width == 0f)
        {
            width = -1f;
            style = WelriTec.Documents.BorderStyle.None;
            color = Color.Empty;
        }
    }
    /// <summary>
    /// If the value ends with the suffix from ColumnCollection.b("", 10), the last two characters
    /// are removed. The rest goes through Convert.ToSingle, which uses the current culture and
    /// throws FormatException on non-numeric text, and the number is converted from pixels to
    /// points.
    /// </summary>
    private float ParsePoints(string value)
    {
        float num = 0f;
        if (value.EndsWith(ColumnCollection.b("", 10)))
        {
            value = value.Substring(0, value.Length - 2);
        }
        num = Convert.ToSingle(value);
        return PointsConverter.FromPixel(num);
    }
    /// <summary>
    /// Matching ignores case. Besides "middle", the string from ColumnCollection.b("", 9) also maps
    /// to Middle, and anything unrecognised falls back to Top.
    /// </summary>
    private VerticalAlignment ParseVerticalAlignment(string value)
    {
        string lowered;
        if ((lowered = value.ToLower()) != null)
        {
            if (lowered == @"top")
            {
                return VerticalAlignment.Top;
            }
            else
            {
                if (lowered == @"middle" || lowered == ColumnCollection.b("", 9))
                {
                    return VerticalAlignment.Middle;
                }
                else
                {
                    if (lowered == @"bottom")
                    {
                        return VerticalAlignment.Bottom;
                    }
                }
            }
        }
        return VerticalAlignment.Top;
    }
    /// <summary>
    /// "left" and any unrecognised value both fall through to Left.
    /// </summary>
    private HorizontalAlignment ParseHorizontalAlignment(string value)
    {
        string lowered;
        if ((lowered = value.ToLower()) != null)
        {
            if (lowered == @"center")
            {
                return HorizontalAlignment.Center;
            }
            else
            {
                if (lowered == @"right")
                {
                    return HorizontalAlignment.Right;
                }
                else
                {
                    if (lowered == @"justify")
                    {
                        return HorizontalAlignment.Justify;
                    }
                }
            }
        }
        return HorizontalAlignment.Left;
    }
    /// <summary>
    /// Only space characters are stripped, not tabs or newlines. For example, "  ab " gives start 2
    /// and end 3, so Substring(2, 2) returns "ab". An empty or all-space string drives the first
    /// loop past the array and throws IndexOutOfRangeException.
    /// </summary>
    private string TrimText(string text)
    {
        char[] chars = text.ToCharArray();
        int position = 0;
        while (chars[position] == ' ')
        {
            position++;
        }
        int start = position;
        position = chars.Length - 1;
        while (chars[position] == ' ')
        {
            position--;
        }
        int end = position;
        return text.Substring(start, end - start + 1);
    }
    /// <summary>
    /// Letters are read right to left, and a letter smaller than the one after it is subtracted.
    /// For "XIV": V adds 5, I (1 &lt; 5) subtracts to 4, and X adds to reach 14. Unknown characters
    /// count as 0 and reset previous, so the next letter is always added. An empty string gives 0.
    /// </summary>
    private int RomanToInt(string numeral)
    {
        numeral = numeral.ToUpper();
        char[] chars = numeral.ToCharArray();
        int value = 0;
        int previous = 0;
        int result = 0;
        int position = chars.Length - 1;
        while (position >= 0)
        {
            if (chars[position] == 'M')
            {
                value = 1000;
            }
            else if (chars[position] == 'D')
            {
                value = 500;
            }
            else if (chars[position] == 'C')
            {
                value = 100;
            }
            else if (chars[position] == 'L')
            {
                value = 50;
            }
            else if (chars[position] == 'X')
            {
                value = 10;
            }
            else if (chars[position] == 'V')
            {
                value = 5;
            }
            else if (chars[position] == 'I')
            {
                value = 1;
            }
            else
            {
                value = 0;
            }
            if (previous <= value)
            {
                result += value;
            }
            else
            {
                result -= value;
            }
            previous = value;
            position--;
        }
        return result;
    }
    private void ResetState()
    {
        this.hasNestedStyle = false;
        this.hasPendingParagraph = false;
        this.listLevel = -1;
        this.listStyles = null;
    }

    /// <summary>
    /// The constructor creates an empty stack, so SpanStack is null only if the setter assigns
    /// null.
    /// </summary>
    internal class ConversionState
    {
        private Stack<Dictionary<int, ArrayList>> spanStacks;

        internal Stack<Dictionary<int, ArrayList>> SpanStack
        {
            get
            {
                return this.spanStacks;
            }
            set
            {
                this.spanStacks = value;
            }
        }

        public ConversionState()
        {
            this.spanStacks = new Stack<Dictionary<int, ArrayList>>();
        }
    }

    internal partial class ColumnWidthTracker
    {
        private int cellIndex;
        internal ArrayList ColumnWidths;
        private Queue<int> pendingSpans;
        internal float defaultWidth;
        internal float totalWidth;
        private ArrayList mergedColumns;
        private BitPacker cellStyle;
        private Dictionary<int, ArrayList> rowSpanMapStore;

        internal ColumnWidthTracker()
        {
            this.ColumnWidths = new ArrayList();
            this.pendingSpans = new Queue<int>();
            this.mergedColumns = new ArrayList();
            this.cellStyle = new BitPacker();
            this.rowSpanMapStore = new Dictionary<int, ArrayList>();
        }

        internal Dictionary<int, ArrayList> RowSpanMap
        {
            get
            {
                return this.rowSpanMapStore;
            }
            set
            {
                this.rowSpanMapStore = value;
            }
        }

        internal void ResetCellIndex()
        {
            this.cellIndex = 0;
        }
        /// <summary>
        /// Each column keeps the largest width seen. When HTMLColIndex lies past the list, the gap
        /// is padded with 3f before the cell's slot is set; for example, with Count 1 and index 3,
        /// three entries are added, giving [w0, 3, 3, width].
        /// </summary>
        internal void RecordCellWidth(TableCell cell)
        {
            float width = cell.Width;
            float emptyWidth = 0f;
            if (cell.Width == 0f)
            {
                width = emptyWidth;
            }
            else
            {
                width = cell.Width;
            }
            if (cell.HTMLColIndex < this.ColumnWidths.Count)
            {
                if ((float)this.ColumnWidths[cell.HTMLColIndex] < width)
                {
                    this.ColumnWidths[cell.HTMLColIndex] = width;
                }
            }
            else
            {
                while (cell.HTMLColIndex >= this.ColumnWidths.Count)
                {
                    this.ColumnWidths.Add(3f);
                }
                this.ColumnWidths[cell.HTMLColIndex] = width;
            }
        }
        internal void AdvanceCellIndex()
        {
            this.cellIndex++;
        }
        internal void EnqueueSpan(int span)
        {
            this.pendingSpans.Enqueue(span);
        }
        /// <summary>
        /// Both dictionaries are read by keys 0 to Count-1, so a missing key throws
        /// KeyNotFoundException. The column count is the longest list in RowSpanMap. For each
        /// column, a row's value is considered only if it exceeds the current width. Rows past the
        /// table, cells past the row, and unmerged cells set the width; merged cells only overwrite
        /// mergedWidth. For example, an unmerged 50 followed by a merged 80 gives 50.
        /// </summary>
        private ArrayList ComputeRowWidths(Dictionary<int, ArrayList> rowWidths, WelriTec.Table table)
        {
            int columnCount = 0;
            ArrayList list = new ArrayList();
            for (int key = 0; key < this.RowSpanMap.Count; key++)
            {
                if (columnCount < this.RowSpanMap[key].Count)
                {
                    columnCount = this.RowSpanMap[key].Count;
                }
            }
            for (int column = 0; column < columnCount; column++)
            {
                float width = 0f;
                float mergedWidth = 0f;
                bool onlyMerged = true;
                for (int row = 0; row < rowWidths.Count; row++)
                {
                    ArrayList widths = rowWidths[row];
                    if (column >= widths.Count || !(width < (float)widths[column]))
                    {
                        continue;
                    }
                    if (row > table.Rows.Count - 1
                        || column > table.Rows[row].Cells.Count - 1
                        || table.Rows[row].Cells[column].CellFormat.HorizontalMerge == CellMerge.None)
                    {
                        width = (float)widths[column];
                        onlyMerged = false;
                    }
                    else
                    {
                        mergedWidth = (float)widths[column];
                    }
                }
                // The merged fallback applies only when every candidate came from a merged cell.
                // Because mergedWidth holds the last qualifying value rather than the largest,
                // merged 60 then merged 40 gives 40.
                if (width == 0f && onlyMerged && mergedWidth != 0f)
                {
                    width = mergedWidth;
                }
                list.Add(width);
            }
            return list;
        }
    }
}
