/*
 * Static helpers that turn spreadsheet data into layout and print values. They map fill patterns
 * to GDI+ hatch styles, test cell layouts against ranges, read padding and colors from
 * ';'-separated number format sections, and measure text in 96-dpi pixels through cached fonts.
 * Other helpers compute column widths, paper sizes and print scales, and parse range references,
 * including table references. The methods call each other in a few chains: FitText uses
 * MeasureTextWidth and RepeatToWidth; GetPrintScale uses GetFontScaleFactors and the two fit-scale
 * helpers; ParseRanges goes through ParseRange to ParseStructuredReference; CreateRangeFormat uses
 * GetCellFormat. The only shared state is the two static Regex fields.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Stateless container of static helpers; the two regex fields are its only static state and are
/// built once at type initialization.
/// </summary>
internal class ColorConverter2
{
    /// <summary>
    /// Built from the pattern string returned by RecordTableEnumerator.b; every caller shares this
    /// one Regex instance.
    /// </summary>
    internal static Regex PrimaryPattern = new Regex(RecordTableEnumerator.b("", 16));

    internal static Regex SecondaryPattern = new Regex(RecordTableEnumerator.b("", 16));

    /// <summary>
    /// Converts the integer value of the pattern into a GDI+ hatch style. Each value from 2 through
    /// 18 has its own style, and every other value, including 0, 1 and out-of-range values, falls
    /// back to HatchStyle.Horizontal.
    /// </summary>
    internal static HatchStyle ToHatchStyle(FillPattern3 pattern)
    {
        switch ((int)pattern)
        {
            case 2:
                return HatchStyle.Percent50;
            case 3:
                return HatchStyle.Percent70;
            case 4:
                return HatchStyle.Percent25;
            case 5:
                return HatchStyle.DarkHorizontal;
            case 6:
                return HatchStyle.DarkVertical;
            case 7:
                return HatchStyle.DarkDownwardDiagonal;
            case 8:
                return HatchStyle.DarkUpwardDiagonal;
            case 9:
                return HatchStyle.SmallCheckerBoard;
            case 10:
                return HatchStyle.Trellis;
            case 11:
                return HatchStyle.LightHorizontal;
            case 12:
                return HatchStyle.LightVertical;
            case 13:
                return HatchStyle.LightDownwardDiagonal;
            case 14:
                return HatchStyle.LightUpwardDiagonal;
            case 15:
                return HatchStyle.SmallGrid;
            case 16:
                return HatchStyle.Percent30;
            case 17:
                return HatchStyle.Percent20;
            case 18:
                return HatchStyle.Percent10;
            default:
                return HatchStyle.Horizontal;
        }
    }

    internal static bool IntersectsRange(CellLayout layout, RangeBounds bounds, int sheetIndex)
    {
        // The layout only counts when the given index equals the value read from its sheet's
        // layout; any other index rejects it before any geometry is built.
        if (sheetIndex != layout.Sheet().GetSheetLayout().RowCount())
        {
            return false;
        }
        // Cell ends are inclusive, so one is added to each span: FirstColumn 2 with RowOffset 4
        // gives X 2 and width 3 for columns 2..4. Here RowOffset serves as the last column and
        // ColumnOffset as the last row. Rectangle.IntersectsWith treats right and bottom edges as
        // exclusive, so with the +1, columns 2..4 and 5..6 report no overlap while 2..4 and 4..6
        // do.
        Rectangle rectangle = new Rectangle(layout.FirstColumn(), layout.FirstRow(), layout.RowOffset() - layout.FirstColumn() + 1, layout.ColumnOffset() - layout.FirstRow() + 1);
        // RangeBounds keeps rows in its X fields and columns in its Y fields, so FirstY becomes
        // the rectangle's X and FirstX its Y.
        Rectangle other = new Rectangle(bounds.FirstY, bounds.FirstX, bounds.LastY - bounds.FirstY + 1, bounds.LastX - bounds.FirstX + 1);
        return rectangle.IntersectsWith(other);
    }

    /// <summary>
    /// Stricter variant for a CellRange5. Besides the index check, it rejects layouts whose first
    /// row or column lies past the last one and objects with zero area. It then runs the same
    /// inclusive rectangle test.
    /// </summary>
    internal static bool IntersectsRange(CellLayout layout, CellRange5 range, int sheetIndex)
    {
        if (sheetIndex != layout.Sheet().GetSheetLayout().RowCount())
        {
            return false;
        }
        if (layout.FirstRow() > layout.ColumnOffset())
        {
            return false;
        }
        if (layout.FirstColumn() > layout.RowOffset())
        {
            return false;
        }
        // The area test depends on the object kind. Non-StyledCell objects use the width times
        // height of GetBounds, and StyledCell objects use the pixel width and height of their
        // style value; a product of zero rejects the layout in both cases.
        if (!(layout.Sheet() is StyledCell))
        {
            RectangleF bounds = layout.Sheet().GetBounds();
            if (bounds.Width * layout.Sheet().GetBounds().Height == 0f)
            {
                return false;
            }
        }
        if (layout.Sheet() is StyledCell)
        {
            StyledCell styled = (StyledCell)layout.Sheet();
            if (styled.StyleValue().StyledCell.GetWidthPixels() * styled.StyleValue().StyledCell.GetHeightPixels() == 0)
            {
                return false;
            }
        }
        Rectangle rectangle = new Rectangle(layout.FirstColumn(), layout.FirstRow(), layout.RowOffset() - layout.FirstColumn() + 1, layout.ColumnOffset() - layout.FirstRow() + 1);
        // Range columns map to X and rows to Y, matching the layout rectangle; EndCol and EndRow
        // are inclusive.
        Rectangle rectangle2 = new Rectangle(range.StartCol, range.StartRow, range.EndCol - range.StartCol + 1, range.EndRow - range.StartRow + 1);
        return rectangle.IntersectsWith(rectangle2);
    }

    /// <summary>
    /// Derives a padding segment from the fourth ';'-separated section of the format name. It
    /// returns null for an empty name, a name containing '/', fewer than four sections, or a scan
    /// that collects nothing. Otherwise the segment carries the font, the collected characters and
    /// Limit (BorderStyle2)4, and hasRepeat reports whether a '*' was met.
    /// </summary>
    internal static Segment2 GetTextSectionPadding(int width, CellFormat7 format, FontInfo2 font, out bool hasRepeat)
    {
        hasRepeat = false;
        if (string.IsNullOrEmpty(format.Name()))
        {
            return null;
        }
        if (format.Name().IndexOf('/') != -1)
        {
            return null;
        }
        string[] sections = format.Name().Split(new char[] { ';' });
        if (sections.Length < 4)
        {
            return null;
        }
        char[] chars = sections[3].ToCharArray();
        StringBuilder builder = new StringBuilder();
        int index = chars.Length - 1;
        // Scans backward from the last character; index 0 is only ever examined as the previous
        // character. Trailing '?' characters and characters preceded by '_' are collected in
        // reverse order, and any other character ends the scan by setting index to 0. Example:
        // section "@_)" — ')' follows '_', so ")" is collected, the underscore is stepped over and
        // the loop ends with Text ")".
        while (index > 0)
        {
            if (chars[index] == '?')
            {
                builder.Append(chars[index]);
            }
            else
            {
                char previous = chars[index - 1];
                // A '*' before the current character discards what was collected and rebuilds from
                // the start of the section up to that '*'.
                if (previous == '*')
                {
                    hasRepeat = true;
                    builder = new StringBuilder();
                    int position = 0;
                    // The forward scan keeps leading '?' characters. For '_' it appends the
                    // underscore itself, and the double increment skips the character after it.
                    // The first other character stops the scan by moving position to index.
                    while (position < index - 1)
                    {
                        char current = chars[position];
                        if (current == '?')
                        {
                            builder.Append(chars[position]);
                        }
                        else if (current == '_')
                        {
                            builder.Append(chars[position++]);
                        }
                        else
                        {
                            position = index;
                        }
                        position++;
                    }
                }
                else if (previous == '_')
                {
                    // Appends the character after the underscore; the extra decrement steps over
                    // the underscore so it is not examined again.
                    builder.Append(chars[index--]);
                }
                else
                {
                    index = 0;
                }
            }
            index--;
        }
        if (builder.Length == 0)
        {
            return null;
        }
        return new Segment2
        {
            Token = font,
            Text = builder.ToString(),
            Limit = (BorderStyle2)4
        };
    }

    /// <summary>
    /// Runs the same backward scan as GetTextSectionPadding, with the same null cases for an empty
    /// name or a '/', but on a section chosen by the sign of value.
    /// </summary>
    internal static Segment2 GetNumberSectionPadding(double value, int width, CellFormat7 format, FontInfo2 font, out bool hasRepeat)
    {
        hasRepeat = false;
        if (string.IsNullOrEmpty(format.Name()))
        {
            return null;
        }
        if (format.Name().IndexOf('/') != -1)
        {
            return null;
        }
        string[] sections = format.Name().Split(new char[] { ';' });
        char[] chars;
        // With a single section, that section covers every value. With two, the first serves zero
        // and positives and the second negatives. With three or more, positive, negative and zero
        // values use the first, second and third. NaN fails both comparisons, so it takes the
        // second section of two and the third of more. Example: "0_);(0)" with 5 picks "0_)" and
        // yields ")"; with -5 it picks "(0)", whose last character ends the scan at once, giving
        // null.
        if (sections.Length == 1)
        {
            chars = format.Name().ToCharArray();
        }
        else if (sections.Length == 2)
        {
            chars = value >= 0.0 ? sections[0].ToCharArray() : sections[1].ToCharArray();
        }
        else if (value > 0.0)
        {
            chars = sections[0].ToCharArray();
        }
        else if (value < 0.0)
        {
            chars = sections[1].ToCharArray();
        }
        else
        {
            chars = sections[2].ToCharArray();
        }
        StringBuilder builder = new StringBuilder();
        // An empty chosen section, as in "0;;" for zero, gives index -1, so the loop is skipped
        // and null is returned.
        int index = chars.Length - 1;
        while (index > 0)
        {
            if (chars[index] == '?')
            {
                builder.Append(chars[index]);
            }
            else
            {
                char previous = chars[index - 1];
                if (previous == '*')
                {
                    hasRepeat = true;
                    builder = new StringBuilder();
                    int position = 0;
                    while (position < index - 1)
                    {
                        char current = chars[position];
                        if (current == '?')
                        {
                            builder.Append(chars[position]);
                        }
                        else if (current == '_')
                        {
                            builder.Append(chars[position++]);
                        }
                        else
                        {
                            position = index;
                        }
                        position++;
                    }
                }
                else if (previous == '_')
                {
                    builder.Append(chars[index--]);
                }
                else
                {
                    index = 0;
                }
            }
            index--;
        }
        if (builder.Length == 0)
        {
            return null;
        }
        return new Segment2
        {
            Token = font,
            Text = builder.ToString(),
            Limit = (BorderStyle2)4
        };
    }

    /// <summary>
    /// Converts pixels at the given dpi to points, rounded to two decimals: 100 pixels at 96 dpi
    /// give 75. A dpi of 0 gives infinity (NaN for zero pixels) under double division rather than
    /// an exception.
    /// </summary>
    internal static double ToPoints(double dpi, double pixels)
    {
        return Math.Round(pixels / dpi * 72.0, 2);
    }

    /// <summary>
    /// Returns text unchanged when no font is given or when its width at scale 1 fits. Otherwise it
    /// returns as many copies of fill as fit in width.
    /// </summary>
    internal static string FitText(int width, string text, char fill, FontInfo2 font)
    {
        if (font == null)
        {
            return text;
        }
        if (MeasureTextWidth(text, font, 1.0) <= width)
        {
            return text;
        }
        return RepeatToWidth(width, fill, font);
    }

    internal static string RepeatToWidth(int width, char fill, FontInfo2 font)
    {
        StringBuilder builder = new StringBuilder();
        int fillWidth = MeasureTextWidth(fill.ToString(), font, 1.0);
        // Integer division keeps only whole copies: width 50 with a 7-pixel fill gives 7 copies
        // (49 pixels). A fill that measures 0 pixels makes this division throw
        // DivideByZeroException.
        int count = width / fillWidth;
        for (int index = 0; index < count; index++)
        {
            builder.Append(fill);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Splits text into a head that fits width and a tail holding the rest. Every early return
    /// leaves head as the whole text, headWidth as textWidth and tail as null.
    /// </summary>
    internal static void SplitToWidth(int width, string text, int textWidth, FontInfo2 font, out string head, out string tail, out int headWidth)
    {
        head = text;
        tail = null;
        headWidth = textWidth;
        // When the text is within 2 pixels of the target, it is left whole.
        if (Math.Abs(textWidth - width) <= 2)
        {
            return;
        }
        // Guesses the cut from the average character width, then corrects it once by measuring.
        // Example: 10 characters with textWidth 100 and width 55 give charWidth 10 and length 5.
        // If that head measures 40, remaining 15 gives step 1 and a 6-character head; if it
        // measures 48, step is 0 and the 5-character head stays.
        double charWidth = (double)textWidth / (double)text.Length;
        int length = (int)(width / charWidth);
        // A target wider than the text (length above text.Length) or a negative width keeps the
        // whole text.
        if (text.Length < length || length < 0)
        {
            return;
        }
        head = text.Substring(0, length);
        headWidth = MeasureTextWidth(head, font, 1.0);
        int remaining = width - headWidth;
        // The cast truncates toward zero, so the correction turns negative when the head came out
        // wider than width. A measured 75 gives -25/10, so step is -2 and the head has 3
        // characters; a measured 62 gives step 0.
        int step = (int)(remaining / charWidth);
        if (step != 0)
        {
            length += step;
            // Growing past the end means the whole text fits, so it is returned with no tail.
            if (length > text.Length)
            {
                head = text;
                headWidth = textWidth;
                return;
            }
            head = text.Substring(0, length);
            headWidth = MeasureTextWidth(head, font, 1.0);
        }
        // tail receives everything after the head and stays null when the head is the whole text.
        if (length < text.Length)
        {
            tail = text.Substring(length, text.Length - length);
        }
    }

    /// <summary>
    /// Resolves the format for a position by precedence. The existing cell's format for the range
    /// comes first, then the format of a row block covering row if that block has a selection, then
    /// the format entry for column. Last comes the format table's head, with defaultFormat used
    /// when the head yields null.
    /// </summary>
    internal static CellFormat7 GetCellFormat(Allocator sheet, Cell cell, int row, int column, CellFormat7 defaultFormat, CellRange5 range)
    {
        if (cell != null)
        {
            return cell.GetRangeCells(range.StartRow, range.StartCol, range.EndRow, range.EndCol);
        }
        int index = sheet.Cells().FindBlockIndex(row);
        if (index != -1)
        {
            Track track = sheet.Cells().GetBlock(index);
            if (track.HasSelection())
            {
                return track.GetSelectionEvent();
            }
        }
        index = sheet.FormatTable().FindEntryIndex(column);
        if (index != -1)
        {
            AttributeValue attribute = sheet.FormatTable().GetEntry(index);
            if (attribute.IsHandleValid())
            {
                return attribute.ResolveToken();
            }
        }
        // CreateToken is called twice, once for the null test and once for the returned value.
        if (sheet.FormatTable().Head.CreateToken() == null)
        {
            return defaultFormat;
        }
        return sheet.FormatTable().Head.CreateToken();
    }

    /// <summary>
    /// Builds a new format from the one resolved for the range's start cell. It then clears the
    /// style of all four border edges, so the copy keeps the other settings but has no borders.
    /// </summary>
    internal static CellFormat7 CreateRangeFormat(Allocator sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, CellRange5 range)
    {
        CellFormat7 format = new CellFormat7(sheet.Context());
        Cell cell = sheet.GetCellOrCreate(range.StartRow, range.StartCol);
        // FromCoordinates takes the column before the row, so the first and last rows and columns
        // are passed in that order here.
        CellRange5 bounds = CellRange5.FromCoordinates(firstColumn, firstRow, lastColumn, lastRow);
        // The default format from sheet.Context().rhx() is what GetCellFormat falls back to when
        // no other source supplies one.
        CellFormat7 source = GetCellFormat(sheet, cell, range.StartRow, range.EndCol, sheet.Context().rhx(), bounds);
        sheet.GetCellOrCreate(range.EndRow, range.EndCol);
        format.CopyFrom(source);
        format.Annotation2().ysb((BorderEdge)1).Style(default(ImageLayer));
        format.Annotation2().ysb((BorderEdge)4).Style(default(ImageLayer));
        format.Annotation2().ysb((BorderEdge)2).Style(default(ImageLayer));
        format.Annotation2().ysb((BorderEdge)8).Style(default(ImageLayer));
        return format;
    }

    /// <summary>
    /// Fills pixels and points for columns firstColumn..lastColumn inclusive. Both arrays are
    /// indexed by absolute column number and must be longer than lastColumn. Widths are truncated
    /// to whole pixels and converted with 72/dpi, so at 96 dpi a 64-pixel column becomes 48 points.
    /// </summary>
    internal static void FillColumnWidths(double[] points, int[] pixels, int firstColumn, int lastColumn, Allocator sheet, double dpi)
    {
        double ratio = 72.0 / dpi;
        // previous starts at -1, which no width equals, so the first column is always computed and
        // the copy branch, which reads column - 1, never runs for it.
        double previous = -1.0;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            double width = sheet.GetColumnWidth2(column);
            if (width != previous)
            {
                previous = width;
                if (width != 0.0)
                {
                    pixels[column] = (int)width;
                    points[column] = pixels[column] * ratio;
                }
                else
                {
                    pixels[column] = 0;
                    points[column] = 0.0;
                }
            }
            else
            {
                // A width equal to the previous column's reuses that column's results instead of
                // recomputing them.
                pixels[column] = pixels[column - 1];
                points[column] = points[column - 1];
            }
        }
    }

    /// <summary>
    /// Derives a column width in pixels from the font's digit advances. It takes the widest digit
    /// and the rounded-up average, adds a padding term and rounds the result to a multiple of 8.
    /// </summary>
    internal static int GetStandardColumnWidth(FontInfo2 font)
    {
        int[] digitWidths = new int[10];
        TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(font.FontName(), font.ToFontStyle(), false);
        for (int digit = 0; digit < 10; digit++)
        {
            digitWidths[digit] = (int)measurer.GlyphAdvance(digit.ToString()[0], font.IntegerSize());
        }
        int total = 0;
        int maxWidth = digitWidths[0];
        for (int index = 0; index < 10; index++)
        {
            int current = digitWidths[index];
            total += current;
            if (maxWidth < current)
            {
                maxWidth = current;
            }
        }
        // Adding 9 before dividing rounds the average up: digits totalling 71 give 8.
        int average = (total + 9) / 10;
        if (maxWidth < average)
        {
            maxWidth = average;
        }
        int padding = (average + 3 + maxWidth % 4) / 4;
        // The mask 65528 clears the three low bits and drops bits above 16, rounding down to a
        // multiple of 8. Example: if every digit is 7 pixels, average is 7 and padding is
        // (7+3+3)/4 = 3. That gives 56+6+8 = 70, masked to 64.
        return (maxWidth * 8 + padding * 2 + 7 + 1) & 65528;
    }

    /// <summary>
    /// Returns the height that TextMeasurer.MeasureString reports for a fixed sample string in the
    /// font's name, integer size and style.
    /// </summary>
    internal static int GetTextHeight(FontInfo2 font)
    {
        Size size = TextMeasurer.MeasureString(font.FontName(), font.IntegerSize(), RecordTableEnumerator.b("", 6), font.ToFontStyle());
        return size.Height;
    }

    /// <summary>
    /// Returns a two-element correction pair, element 0 for width and element 1 for height as
    /// GetPrintScale uses them. The pair is chosen from the workbook's default font name and size
    /// and, in several branches, the page setup's PrintQuality. Conditions are tested in order and
    /// the first match returns; some branches compare names by equality and others by prefix. Fonts
    /// that match no branch use the PrintQuality table at the end, where unlisted qualities take
    /// its default pair. Each call returns a new array, so callers may modify it.
    /// </summary>
    internal static double[] GetFontScaleFactors(Worksheet2 sheet)
    {
        FontInfo2 font = sheet.Document().adbc().rid();
        if (font.FontName() == RecordTableEnumerator.b("", 11))
        {
            switch (font.IntegerSize())
            {
                case 10:
                    return new double[] { 1.1186943620178043, 1.0214285714285714 };
                case 11:
                    return new double[] { 1.0505836575875487, 0.940809968847352 };
                case 12:
                    return new double[] { 1.0103703703703704, 0.9439024390243902 };
                default:
                    return new double[] { 1.0, 1.0 };
            }
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 10)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 0.9422492401215805 };
                case 100:
                    return new double[] { 0.9600591715976331, 1.0163934426229508 };
                case 120:
                    return new double[] { 1.0268987341772151, 1.0356347438752784 };
                case 200:
                    return new double[] { 0.9600591715976331, 1.0449438202247192 };
                case 600:
                    return new double[] { 0.9614814814814815, 1.0276243093922652 };
                default:
                    return new double[] { 0.9614814814814815, 1.0367892976588629 };
            }
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 12)
        {
            return new double[] { 1.0, 1.0238095238095237 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 11)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 0.950920245398773 };
                case 100:
                    return new double[] { 0.9600591715976331, 0.9126594700686947 };
                case 120:
                    return new double[] { 1.0268987341772151, 0.9198813056379822 };
                case 200:
                    return new double[] { 1.0962837837837838, 0.9607438016528925 };
                case 600:
                    return new double[] { 1.0700389105058365, 0.9666666666666667 };
                default:
                    return new double[] { 1.0518638573743921, 0.9607438016528925 };
            }
        }
        if (font.FontName().StartsWith(RecordTableEnumerator.b("", 11)) && font.IntegerSize() == 9)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 1.0010764262648009 };
                case 100:
                    return new double[] { 1.1151202749140894, 1.024229074889868 };
                case 120:
                    return new double[] { 1.0709570957095709, 0.9597523219814241 };
                case 200:
                    return new double[] { 1.0384, 0.9281437125748503 };
                case 600:
                    return new double[] { 1.0156494522691706, 0.908203125 };
                default:
                    return new double[] { 1.0140625, 0.9393939393939394 };
            }
        }
        if (font.FontName().StartsWith(RecordTableEnumerator.b("", 11)) && font.IntegerSize() == 10)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 1.0010764262648009 };
                case 100:
                    return new double[] { 0.9600591715976331, 1.0208562019758507 };
                case 120:
                    return new double[] { 1.0268987341772151, 1.0 };
                case 200:
                    return new double[] { 0.9600591715976331, 0.9607438016528925 };
                case 600:
                    return new double[] { 0.9614814814814815, 0.9309309309309309 };
                default:
                    return new double[] { 0.9614814814814815, 0.9607438016528925 };
            }
        }
        if (font.FontName().StartsWith(RecordTableEnumerator.b("", 11)) && font.IntegerSize() == 11)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 1.0010764262648009 };
                case 100:
                    return new double[] { 0.9600591715976331, 0.9607438016528925 };
                case 120:
                    return new double[] { 0.9001386962552012, 0.9337349397590361 };
                case 200:
                    return new double[] { 0.9600591715976331, 0.9337349397590361 };
                case 600:
                    return new double[] { 0.921875, 0.908203125 };
                default:
                    return new double[] { 0.921875, 0.9253731343283582 };
            }
        }
        if (font.FontName().StartsWith(RecordTableEnumerator.b("", 11)) && font.IntegerSize() == 12)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 1.0010764262648009 };
                case 100:
                    return new double[] { 1.0798668885191347, 1.0108695652173914 };
                case 120:
                    return new double[] { 1.0, 0.96875 };
                case 200:
                    return new double[] { 1.020440251572327, 0.9346733668341709 };
                case 600:
                    return new double[] { 1.001543209876543, 0.9272183449651047 };
                default:
                    return new double[] { 1.001543209876543, 0.9441624365482234 };
            }
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 9)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 1.0010764262648009 };
                case 100:
                    return new double[] { 0.9600591715976331, 1.0208562019758507 };
                case 120:
                    return new double[] { 0.9127988748241913, 0.9002904162633107 };
                case 200:
                    return new double[] { 0.9600591715976331, 0.93 };
                case 600:
                    return new double[] { 0.9481481481481482, 0.9309309309309309 };
                default:
                    return new double[] { 0.9614814814814815, 0.9607438016528925 };
            }
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 10)
        {
            return new double[] { 1.0521920668058455, 0.9679144385026738 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 11)
        {
            switch (sheet.ActiveCell().PrintQuality)
            {
                case 96:
                    return new double[] { 1.001543209876543, 0.9480122324159022 };
                case 100:
                    return new double[] { 0.9600591715976331, 0.9099804305283757 };
                case 120:
                    return new double[] { 1.0, 0.96875 };
                case 200:
                    return new double[] { 1.020440251572327, 0.9607438016528925 };
                case 600:
                    return new double[] { 1.020440251572327, 0.9617373319544984 };
                default:
                    return new double[] { 1.0417335473515248, 0.9779179810725552 };
            }
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 8)
        {
            return new double[] { 0.9866369710467706, 0.90625 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 9)
        {
            return new double[] { 1.0807600950118765, 1.0551470588235294 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 10)
        {
            return new double[] { 1.055363321799308, 1.013840830449827 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 8)
        {
            return new double[] { 0.9607201309328969, 0.9396551724137931 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 12)
        {
            return new double[] { 0.995850622406639, 0.983402489626556 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 10)
        {
            return new double[] { 1.0260416666666667, 1.0 };
        }
        if (font.FontName() == RecordTableEnumerator.b("", 11) && font.IntegerSize() == 8)
        {
            return new double[] { 0.9006410256410257, 0.9548387096774194 };
        }
        switch (sheet.ActiveCell().PrintQuality)
        {
            case 96:
                return new double[] { 1.001543209876543, 1.0010764262648009 };
            case 100:
                return new double[] { 1.0944350758853287, 0.9607438016528925 };
            case 120:
                return new double[] { 1.0268987341772151, 0.9883103081827843 };
            case 200:
                return new double[] { 1.0962837837837838, 0.9883103081827843 };
            case 600:
                return new double[] { 1.0535714285714286, 0.9707724425887265 };
            default:
                return new double[] { 1.0518638573743921, 0.9799789251844047 };
        }
    }

    /// <summary>
    /// Computes the horizontal and vertical print scales. Percent scaling, or no fit-to-pages count
    /// in either direction, returns the zoom percentage for both axes (150 gives 1.5). Otherwise
    /// each axis with a fit count gets a fit scale clamped to at least 0.1, and an axis without one
    /// stays 1.0. The pair is then reconciled with the font correction factors and rounded to three
    /// decimals.
    /// </summary>
    internal static double[] GetPrintScale(Worksheet2 sheet, double pageWidth, double pageHeight, int firstColumn, int lastColumn, int firstRow, int lastRow, int firstTitleRow, int lastTitleRow, int firstTitleColumn, int lastTitleColumn)
    {
        Allocator cells = sheet.Context();
        double[] scale = new double[] { 1.0, 1.0 };
        PageSetup2 setup = sheet.ActiveCell();
        double[] factors = GetFontScaleFactors(sheet);
        double titleWidth = 0.0;
        double titleHeight = 0.0;
        if (setup.IsPercentScale || (setup.FitToPagesTall == 0 && setup.FitToPagesWide == 0))
        {
            double zoom = setup.Zoom() / 100.0;
            return new double[] { zoom, zoom };
        }
        if (setup.FitToPagesWide != 0)
        {
            // Title columns repeat on every page, so their width is summed here for
            // GetHorizontalFitScale to add once per extra page. The column >= 0 guard skips the
            // loop when no title columns are set (-1).
            for (int column = firstTitleColumn; column <= lastTitleColumn && column >= 0; column++)
            {
                titleWidth += cells.GetColumnWidthInches(column) * 72.0;
            }
            scale[0] = GetHorizontalFitScale(sheet, pageWidth, firstColumn, lastColumn, titleWidth);
            if (scale[0] < 0.1)
            {
                scale[0] = 0.1;
            }
        }
        if (setup.FitToPagesTall != 0)
        {
            for (int row = firstTitleRow; row <= lastTitleRow && row >= 0; row++)
            {
                titleHeight += cells.GetWidthInInches(row) * 72.0;
            }
            // The summed title row height is treated as 96-dpi pixels and converted to points
            // (×72/96) before use.
            titleHeight = titleHeight / 96.0 * 72.0;
            scale[1] = GetVerticalFitScale(sheet, pageHeight, firstRow, lastRow, titleHeight);
            if (scale[1] < 0.1)
            {
                scale[1] = 0.1;
            }
        }
        if (setup.FitToPagesTall == 0 && setup.FitToPagesWide == 0)
        {
            scale[0] *= factors[0];
            scale[1] *= factors[1];
        }
        else
        {
            // Example: fit 1 page wide and none tall, with fit scale 0.8 and factors {1.05, 0.96}.
            // The minimum 0.8 is neither above 0.96 nor above 1, and the counts differ, so the
            // last branch gives {0.8, 0.96/1.05×0.8}, which rounds to {0.8, 0.731}.
            double minimum = Math.Min(scale[0], scale[1]);
            // When even the smaller fit scale exceeds the smaller correction factor, the
            // correction factors replace both fit scales.
            if (minimum > Math.Min(factors[0], factors[1]))
            {
                scale[0] = factors[0];
                scale[1] = factors[1];
            }
            else if (minimum > 1.0)
            {
                // Reached when minimum > 1 but not above the smaller factor. The factor array
                // itself becomes the result and is rounded in place, which affects no other caller
                // because GetFontScaleFactors returns a new array each call.
                scale = factors;
            }
            else if (setup.FitToPagesTall == setup.FitToPagesWide && setup.FitToPagesWide == 1 && Math.Abs((scale[0] - scale[1]) / scale[0]) < 0.15)
            {
                // One page by one page, with fit scales within 15% of each other relative to the
                // horizontal one, returns both fit scales unrounded.
                return scale;
            }
            else
            {
                // Otherwise the smaller fit scale drives the width, and the height follows in the
                // ratio of the two factors.
                scale[0] = minimum;
                scale[1] = factors[1] / factors[0] * scale[0];
            }
        }
        scale[0] = Math.Round(scale[0], 3);
        scale[1] = Math.Round(scale[1], 3);
        return scale;
    }

    /// <summary>
    /// Scale that fits columns firstColumn..lastColumn onto FitToPagesWide pages of pageWidth; it
    /// is 0 for percent scaling or a zero total. Widths are summed in points (inches × 72), so
    /// pageWidth must be in points too. The title width is added once per page after the first
    /// because titles repeat. Example: 2 pages of 540 with 1200 points of columns and 60 of titles
    /// give 1080/1260 ≈ 0.857.
    /// </summary>
    internal static double GetHorizontalFitScale(Worksheet2 sheet, double pageWidth, int firstColumn, int lastColumn, double titleWidth)
    {
        double scale = 0.0;
        double totalWidth = 0.0;
        Allocator cells = sheet.Context();
        PageSetup2 setup = sheet.ActiveCell();
        if (setup.IsPercentScale)
        {
            return scale;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            totalWidth += cells.GetColumnWidthInches(column) * 72.0;
        }
        totalWidth += titleWidth * (setup.FitToPagesWide - 1);
        if (totalWidth == 0.0)
        {
            return scale;
        }
        scale = setup.FitToPagesWide * pageWidth / totalWidth;
        return scale;
    }

    /// <summary>
    /// Vertical counterpart of GetHorizontalFitScale. It sums row heights from GetWidthInInches ×
    /// 72, adds titleHeight per extra page, then returns FitToPagesTall × pageHeight / total; the
    /// result is 0 for percent scaling or a zero total.
    /// </summary>
    internal static double GetVerticalFitScale(Worksheet2 sheet, double pageHeight, int firstRow, int lastRow, double titleHeight)
    {
        double scale = 0.0;
        double totalHeight = 0.0;
        Allocator cells = sheet.Context();
        PageSetup2 setup = sheet.ActiveCell();
        if (setup.IsPercentScale)
        {
            return scale;
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            totalHeight += cells.GetWidthInInches(row) * 72.0;
        }
        totalHeight += titleHeight * (setup.FitToPagesTall - 1);
        if (totalHeight == 0.0)
        {
            return scale;
        }
        scale = setup.FitToPagesTall * pageHeight / totalHeight;
        return scale;
    }

    /// <summary>
    /// Subtracts each pair of margins from the page size and multiplies by 72, so page size and
    /// margins must share the unit that 72 converts to points. Example: width 8.5 with margins of
    /// 0.7 each gives 7.1 × 72 = 511.2.
    /// </summary>
    internal static void GetPrintableArea(Worksheet2 sheet, out double width, out double height, double pageWidth, double pageHeight)
    {
        PageSetup2 setup = sheet.ActiveCell();
        width = (pageWidth - (setup.LeftMargin() + setup.RightMargin())) * 72.0;
        height = (pageHeight - (setup.TopMargin() + setup.BottomMargin())) * 72.0;
    }

    /// <summary>
    /// Applies eight replacements in sequence; each works on the output of the one before, so
    /// reordering them can change the result.
    /// </summary>
    private static string EscapeName(string name)
    {
        return name.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))
            .Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))
            .Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))
            .Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))
            .Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))
            .Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))
            .Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6))
            .Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
    }

    /// <summary>
    /// Returns the extension string for the five listed formats, compared with ImageFormat.Equals;
    /// any other format gives null.
    /// </summary>
    private static string GetFileExtension(ImageFormat format)
    {
        if (format.Equals(ImageFormat.Jpeg))
        {
            return RecordTableEnumerator.b("", 15);
        }
        if (format.Equals(ImageFormat.Png))
        {
            return RecordTableEnumerator.b("", 15);
        }
        if (format.Equals(ImageFormat.Emf))
        {
            return RecordTableEnumerator.b("", 15);
        }
        if (format.Equals(ImageFormat.Wmf))
        {
            return RecordTableEnumerator.b("", 15);
        }
        if (format.Equals(ImageFormat.Bmp))
        {
            return RecordTableEnumerator.b("", 15);
        }
        return null;
    }

    /// <summary>
    /// Joins the escaped name, a fixed separator, the index and the extension. string.Concat turns
    /// a null extension into nothing, so an unlisted format yields a name without an extension.
    /// </summary>
    internal static string BuildImageFileName(string name, int index, ImageFormat format)
    {
        return string.Concat(new object[]
        {
            EscapeName(name),
            RecordTableEnumerator.b("", 16),
            index,
            GetFileExtension(format)
        });
    }

    /// <summary>
    /// Sets width and height for the paper code, in the unit GetPrintableArea converts with 72.
    /// Several codes share a size, fractional sizes are rounded to two decimals (11.692913385826772
    /// becomes 11.69), and unlisted codes take the default of 8.27 by 11.69.
    /// </summary>
    internal static void GetPaperSize(PageSetup2 pageSetup, out double width, out double height)
    {
        switch ((int)pageSetup.PaperSize())
        {
            case 1:
            case 2:
            case 18:
                width = 8.5;
                height = 11.0;
                break;
            case 3:
            case 17:
                width = 11.0;
                height = 17.0;
                break;
            case 4:
                width = 17.0;
                height = 11.0;
                break;
            case 5:
                width = 8.5;
                height = 14.0;
                break;
            case 6:
                width = 5.5;
                height = 8.5;
                break;
            case 7:
                width = 7.5;
                height = 10.5;
                break;
            case 8:
                width = Math.Round(11.692913385826772, 2);
                height = Math.Round(16.535433070866144, 2);
                break;
            case 11:
                width = Math.Round(5.826771653543307, 2);
                height = Math.Round(8.267716535433072, 2);
                break;
            case 12:
                width = Math.Round(9.84251968503937, 2);
                height = Math.Round(13.937007874015748, 2);
                break;
            case 13:
                width = Math.Round(7.165354330708662, 2);
                height = Math.Round(10.118110236220472, 2);
                break;
            case 14:
            case 41:
                width = 8.5;
                height = 13.0;
                break;
            case 15:
                width = Math.Round(8.46456692913386, 2);
                height = Math.Round(10.826771653543307, 2);
                break;
            case 16:
                width = 10.0;
                height = 14.0;
                break;
            case 19:
                width = Math.Round(3.875, 2);
                height = Math.Round(8.875, 2);
                break;
            case 20:
                width = Math.Round(4.125, 2);
                height = 9.5;
                break;
            case 21:
                width = 4.5;
                height = Math.Round(10.375, 2);
                break;
            case 22:
                width = 4.75;
                height = 11.0;
                break;
            case 23:
                width = 5.0;
                height = 11.5;
                break;
            case 24:
                width = 17.0;
                height = 22.0;
                break;
            case 25:
                width = 22.0;
                height = 34.0;
                break;
            case 26:
                width = 34.0;
                height = 44.0;
                break;
            case 27:
                width = Math.Round(4.330708661417323, 2);
                height = Math.Round(8.661417322834646, 2);
                break;
            case 28:
                width = Math.Round(6.377952755905512, 2);
                height = Math.Round(9.015748031496063, 2);
                break;
            case 29:
                width = Math.Round(12.755905511811024, 2);
                height = Math.Round(18.031496062992126, 2);
                break;
            case 30:
                width = Math.Round(9.015748031496063, 2);
                height = Math.Round(12.755905511811024, 2);
                break;
            case 31:
                width = Math.Round(4.488188976377953, 2);
                height = Math.Round(6.377952755905512, 2);
                break;
            case 32:
                width = Math.Round(4.488188976377953, 2);
                height = Math.Round(9.015748031496063, 2);
                break;
            case 33:
                width = Math.Round(9.84251968503937, 2);
                height = Math.Round(13.89763779527559, 2);
                break;
            case 34:
                width = Math.Round(6.929133858267717, 2);
                height = Math.Round(9.84251968503937, 2);
                break;
            case 35:
                width = Math.Round(6.929133858267717, 2);
                height = Math.Round(4.921259842519685, 2);
                break;
            case 36:
                width = Math.Round(4.330708661417323, 2);
                height = Math.Round(9.05511811023622, 2);
                break;
            case 37:
                width = Math.Round(3.875, 2);
                height = 7.5;
                break;
            case 38:
                width = Math.Round(3.625, 2);
                height = 6.5;
                break;
            case 39:
                width = Math.Round(14.875, 2);
                height = 11.0;
                break;
            case 40:
                width = 8.5;
                height = 12.0;
                break;
            case 66:
                width = Math.Round(16.535433070866144, 2);
                height = Math.Round(23.385826771653544, 2);
                break;
            case 75:
                width = 11.0;
                height = 8.5;
                break;
            default:
                width = Math.Round(8.267716535433072, 2);
                height = Math.Round(11.692913385826772, 2);
                break;
        }
        // Orientation 0 swaps the pair for every code, including codes such as 4 and 75 whose
        // listed width already exceeds their height.
        if (pageSetup.Orientation() == 0)
        {
            double swap = width;
            width = height;
            height = swap;
        }
    }

    /// <summary>
    /// True when format differs visibly from baseFormat: a different background ARGB, any non-zero
    /// pattern, or a non-zero style on any of the four border edges. A null format gives false, and
    /// baseFormat must not be null. When Annotation is null, no border is checked.
    /// </summary>
    internal static bool HasVisibleStyle(CellFormat7 format, CellFormat7 baseFormat)
    {
        if (format == null)
        {
            return false;
        }
        Color backColor = format.BackColor();
        if (backColor.ToArgb() != baseFormat.BackColor().ToArgb())
        {
            return true;
        }
        if (format.PatternKind() != 0)
        {
            return true;
        }
        if (format.Annotation() == null)
        {
            return false;
        }
        if (format.Annotation2().ysb((BorderEdge)4).Style() != 0)
        {
            return true;
        }
        if (format.Annotation2().ysb((BorderEdge)8).Style() != 0)
        {
            return true;
        }
        if (format.Annotation2().ysb((BorderEdge)1).Style() != 0)
        {
            return true;
        }
        return format.Annotation2().ysb((BorderEdge)2).Style() != 0;
    }

    /// <summary>
    /// Compares by reference only, so two separate formats with identical settings do not count as
    /// the same.
    /// </summary>
    internal static bool IsSameFormat(CellFormat7 first, CellFormat7 second)
    {
        return object.ReferenceEquals(first, second);
    }

    /// <summary>
    /// A null border counts as the default style with Color.Empty. Styles must be equal, and colors
    /// are compared on RGB only, since the mask 16777215 (0xFFFFFF) drops alpha. Because
    /// Color.Empty.ToArgb() is 0, a null border matches a default-style black border of any alpha.
    /// </summary>
    internal static bool BordersMatch(BorderFormat first, BorderFormat second)
    {
        ImageLayer firstStyle = first == null ? default(ImageLayer) : first.Style();
        Color firstColor = first == null ? Color.Empty : first.Color;
        ImageLayer secondStyle = second == null ? default(ImageLayer) : second.Style();
        Color secondColor = second == null ? Color.Empty : second.Color;
        if (firstStyle != secondStyle)
        {
            return false;
        }
        return (firstColor.ToArgb() & 16777215) == (secondColor.ToArgb() & 16777215);
    }

    /// <summary>
    /// Returns one boxed RangeBounds per reference. Without a comma, the whole string is one
    /// reference. Otherwise FormulaHelper.SplitTopLevel splits it, and a null split result falls
    /// back to a single reference. references must not be null.
    /// </summary>
    internal static ArrayList ParseRanges(string references, Worksheet2 sheet)
    {
        ArrayList ranges = new ArrayList();
        if (references.IndexOf(',') == -1)
        {
            ranges.Add(ParseRange(references, sheet));
            return ranges;
        }
        string[] parts = FormulaHelper.SplitTopLevel(references);
        if (parts != null)
        {
            for (int index = 0; index < parts.Length; index++)
            {
                ranges.Add(ParseRange(parts[index], sheet));
            }
        }
        else
        {
            ranges.Add(ParseRange(references, sheet));
        }
        return ranges;
    }

    /// <summary>
    /// Resolves a table reference. The text before the first '[' names a region of the sheet, and
    /// the bracketed rest selects part of it. Rows go to FirstX/LastX and columns to FirstY/LastY;
    /// all four start at -1, which is what comes back when no region matches.
    /// </summary>
    internal static RangeBounds ParseStructuredReference(string reference, Worksheet2 sheet)
    {
        RangeBounds bounds = default(RangeBounds);
        bounds.FirstX = bounds.FirstY = bounds.LastY = bounds.LastX = -1;
        int bracket = reference.IndexOf('[');
        string tableName = "";
        string item = "";
        if (bracket >= 0)
        {
            tableName = reference.Substring(0, bracket);
            item = reference.Substring(bracket);
        }
        else
        {
            tableName = reference;
        }
        SheetRegion region = null;
        // There is no break, so when several regions share the name, the last one wins.
        foreach (SheetRegion candidate in sheet.jwh())
        {
            if (candidate.BaseName() == tableName)
            {
                region = candidate;
            }
        }
        if (region == null)
        {
            return bounds;
        }
        // A bare table name covers all of the region's rows and columns.
        if (item.Length == 0)
        {
            bounds.FirstY = region.FirstColumn();
            bounds.FirstX = region.FirstRow();
            bounds.LastY = region.LastColumn();
            bounds.LastX = region.LastRow();
            return bounds;
        }
        Match specifierMatch = new Regex(RecordTableEnumerator.b("", 7)).Match(item);
        if (!specifierMatch.Success)
        {
            // Without a specifier match, a column pattern is tried. No column match returns the
            // region's own range bounds. A matching column name narrows the region bounds to that
            // column's position, and the last matching column wins.
            Match columnMatch = new Regex(RecordTableEnumerator.b("", 7)).Match(item);
            if (!columnMatch.Success)
            {
                return region.CreateRangeInfo().Bounds;
            }
            string columnName = columnMatch.Groups[1].Value;
            foreach (ChartSeries5 column in region.Cells())
            {
                if (column.Name() == columnName)
                {
                    bounds = region.CreateRangeInfo().Bounds;
                    bounds.LastY = bounds.FirstY = column.Position();
                }
            }
        }
        string specifier = specifierMatch.Groups[1].Value;
        if (specifier == null)
        {
            return bounds;
        }
        // The first specifier case spans Scale() rows from the region's first row, the second
        // covers the whole region, and the third takes the single row parsed from sheet.Filter()
        // as a cell address. Each case covers all region columns. Any other specifier returns the
        // bounds as they stand.
        if (specifier == RecordTableEnumerator.b("", 7))
        {
            bounds.FirstX = region.FirstRow();
            bounds.LastX = bounds.FirstX + region.Scale() - 1;
            bounds.FirstY = region.FirstColumn();
            bounds.LastY = region.LastColumn();
        }
        else if (specifier == RecordTableEnumerator.b("", 7))
        {
            bounds.FirstX = region.FirstRow();
            bounds.FirstY = region.FirstColumn();
            bounds.LastY = region.LastColumn();
            bounds.LastX = region.LastRow();
        }
        else if (specifier == RecordTableEnumerator.b("", 7))
        {
            int row = -1;
            int column = -1;
            FormatDetector.ParseCellAddress(sheet.Filter(), out row, out column);
            bounds.LastX = bounds.FirstX = row;
            bounds.FirstY = region.FirstColumn();
            bounds.LastY = region.LastColumn();
        }
        return bounds;
    }

    /// <summary>
    /// Parses a reference into RangeBounds with 0-based rows in the X fields and columns in the Y
    /// fields; -1 marks an axis the reference leaves open.
    /// </summary>
    internal static RangeBounds ParseRange(string reference, Worksheet2 sheet)
    {
        // A fixed substring is removed first, then the text is split at the first match of the
        // separator pattern; the end part starts one character after the match index.
        reference = reference.Replace(RecordTableEnumerator.b("", 11), "");
        Regex separator = new Regex(RecordTableEnumerator.b("", 11));
        Match match = separator.Match(reference);
        RangeBounds bounds = default(RangeBounds);
        int row;
        int column;
        if (match.Success)
        {
            string start = reference.Substring(0, match.Index).Trim();
            string end = reference.Substring(match.Index + 1).Trim();
            // A start beginning with a digit is a row-only range converted from 1-based, so "3"
            // and "5" give rows 2..4 with columns -1. An empty start throws
            // IndexOutOfRangeException here.
            if (char.IsDigit(start[0]))
            {
                bounds.FirstX = int.Parse(start) - 1;
                bounds.LastY = bounds.FirstY = -1;
                bounds.LastX = int.Parse(end) - 1;
            }
            else if (char.IsLetter(start[start.Length - 1]))
            {
                // A start ending in a letter is a column-only range, converted by
                // ColumnLettersToIndex, with rows left at -1.
                bounds.LastX = bounds.FirstX = -1;
                bounds.FirstY = FormatDetector.ColumnLettersToIndex(start);
                bounds.LastY = FormatDetector.ColumnLettersToIndex(end);
            }
            else
            {
                // Otherwise both ends are parsed as cell addresses.
                FormatDetector.ParseCellAddress(start, out row, out column);
                bounds.FirstX = row;
                bounds.FirstY = column;
                FormatDetector.ParseCellAddress(end, out row, out column);
                bounds.LastX = row;
                bounds.LastY = column;
            }
            return bounds;
        }
        // Without a separator, a string that begins with a letter and ends with a digit is a
        // single cell; anything else is tried as a table reference.
        if (reference != null && char.IsLetter(reference, 0) && char.IsDigit(reference, reference.Length - 1))
        {
            FormatDetector.ParseCellAddress(reference, out row, out column);
            bounds.LastX = bounds.FirstX = row;
            bounds.LastY = bounds.FirstY = column;
            return bounds;
        }
        return ParseStructuredReference(reference, sheet);
    }

    /// <summary>
    /// Starting at column, finds the last column reached within the remaining width; a first column
    /// wider than remaining is returned alone. Example: widths 50, 60, 70 with remaining 100. The
    /// 50 fits and leaves 50; the 60 takes it to -10, so the scan stops at column+1, and
    /// excludePartial steps back to column. An exact fit (remaining reaches 0) keeps the last
    /// column either way.
    /// </summary>
    internal static int FindLastFittingColumn(Allocator sheet, int column, int remaining, bool excludePartial)
    {
        int width = sheet.GetColumnWidth2(column);
        if (width > remaining)
        {
            return column;
        }
        remaining -= width;
        column++;
        while (true)
        {
            width = sheet.GetColumnWidth2(column);
            remaining -= width;
            if (remaining <= 0)
            {
                break;
            }
            column++;
            // The scan stops when the index reaches 255, even if width remains.
            if (column == 255)
            {
                break;
            }
        }
        if (remaining < 0 && excludePartial)
        {
            column--;
        }
        return column;
    }

    /// <summary>
    /// Returns 0 for any input; neither argument is read.
    /// </summary>
    internal static int GetExtraRowCount(Worksheet2 sheet, ArrayList ranges)
    {
        return 0;
    }

    internal static int GetExtraColumnCount(Worksheet2 sheet, ArrayList ranges)
    {
        return 0;
    }

    /// <summary>
    /// Returns the pixel extent of text in font at scale. The style combines the bold, italic,
    /// strikeout and underline flags. The font size is size × scale, truncated and at least 1. For
    /// a rotation of ±90 the measured height is used instead of the width.
    /// </summary>
    internal static int MeasureRotatedText(string text, FontInfo2 font, double scale, int rotation)
    {
        Segment2 segment = new Segment2();
        segment.Text = text;
        segment.Token = font;
        int size = Math.Max(1, (int)(segment.Token.IntegerSize() * scale));
        FontStyle style = segment.Token.IsBold() ? FontStyle.Bold : FontStyle.Regular;
        if (segment.Token.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (segment.Token.IsStrikeout())
        {
            style |= FontStyle.Strikeout;
        }
        if (segment.Token.UnderlineKind() != 0)
        {
            style |= FontStyle.Underline;
        }
        FontCache cachedFont = FontCache.GetCached(segment.Token.FontName(), size, style);
        TextElement2 element = new TextElement2(cachedFont.ToDescriptor(), Color.Black, new PointF(0f, 0f), segment.Text, segment.Token.IsSuperscript(), segment.Token.IsSubscript());
        if (Math.Abs(rotation) == 90)
        {
            SizeF rotated = element.MeasureSize();
            // Converts points to 96-dpi pixels, multiplies by scale again and rounds up via +0.999
            // and truncation: 36 points at scale 1 give 48, and 36.3 points give 48.4, so 49.
            return (int)(rotated.Height / 72f * 96f * scale + 0.999f);
        }
        SizeF measured = element.MeasureSize();
        return (int)(measured.Width / 72f * 96f * scale + 0.999f);
    }

    /// <summary>
    /// Same as MeasureRotatedText without rotation: it returns the width only, in 96-dpi pixels
    /// rounded up, with scale applied to both the font size and the result. Most callers here pass
    /// 1.0.
    /// </summary>
    internal static int MeasureTextWidth(string text, FontInfo2 font, double scale)
    {
        Segment2 segment = new Segment2();
        segment.Text = text;
        segment.Token = font;
        int size = Math.Max(1, (int)(segment.Token.IntegerSize() * scale));
        FontStyle style = segment.Token.IsBold() ? FontStyle.Bold : FontStyle.Regular;
        if (segment.Token.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (segment.Token.IsStrikeout())
        {
            style |= FontStyle.Strikeout;
        }
        if (segment.Token.UnderlineKind() != 0)
        {
            style |= FontStyle.Underline;
        }
        FontCache cachedFont = FontCache.GetCached(segment.Token.FontName(), size, style);
        TextElement2 element = new TextElement2(cachedFont.ToDescriptor(), Color.Black, new PointF(0f, 0f), segment.Text, segment.Token.IsSuperscript(), segment.Token.IsSubscript());
        SizeF measured = element.MeasureSize();
        return (int)(measured.Width / 72f * 96f * scale + 0.999f);
    }

    /// <summary>
    /// Returns the raw measured size at the font's unscaled integer size (at least 1), without
    /// pixel conversion or rounding.
    /// </summary>
    public static SizeF MeasureText(string text, FontInfo2 font, double[] scale)
    {
        Segment2 segment = new Segment2();
        segment.Text = text;
        segment.Token = font;
        float size = Math.Max(1f, segment.Token.IntegerSize());
        FontStyle style = segment.Token.IsBold() ? FontStyle.Bold : FontStyle.Regular;
        if (segment.Token.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (segment.Token.IsStrikeout())
        {
            style |= FontStyle.Strikeout;
        }
        if (segment.Token.UnderlineKind() != 0)
        {
            style |= FontStyle.Underline;
        }
        FontCache cachedFont = FontCache.GetCached(segment.Token.FontName(), size, style);
        TextElement2 element = new TextElement2(cachedFont.ToDescriptor(), Color.Black, new PointF(0f, 0f), segment.Text, segment.Token.IsSuperscript(), segment.Token.IsSubscript());
        return element.MeasureSize();
    }

    /// <summary>
    /// A null or empty section returns defaultColor. Otherwise the section is lowercased with the
    /// current culture, and Red or Green is returned when it contains the matching fixed substring,
    /// with Red tested first.
    /// </summary>
    private static Color ParseColorName(string section, Color defaultColor)
    {
        if (section == null)
        {
            return defaultColor;
        }
        if (section.Length == 0)
        {
            return defaultColor;
        }
        section = section.ToLower();
        if (section.IndexOf(RecordTableEnumerator.b("", 1)) >= 0)
        {
            return Color.Red;
        }
        if (section.IndexOf(RecordTableEnumerator.b("", 1)) >= 0)
        {
            return Color.Green;
        }
        return defaultColor;
    }

    /// <summary>
    /// Picks the color for value from the format's ';' sections. Positives use the first, negatives
    /// the second when present, and values with magnitude under 1e-14 the third when present. A
    /// missing section gives defaultColor rather than the first: -3 with one section gets
    /// defaultColor, and NaN also falls through to it.
    /// </summary>
    internal static Color GetFormatColor(double value, string format, Color defaultColor)
    {
        string[] sections = format.Split(new char[] { ';' });
        if (sections.Length < 1)
        {
            return defaultColor;
        }
        if (value > 0.0)
        {
            return ParseColorName(sections[0], defaultColor);
        }
        if (value < 0.0 && sections.Length >= 2)
        {
            return ParseColorName(sections[1], defaultColor);
        }
        if (Math.Abs(value) < 1e-14 && sections.Length >= 3)
        {
            return ParseColorName(sections[2], defaultColor);
        }
        return defaultColor;
    }

    /// <summary>
    /// Only cells of ValueKind 4 take a format-driven color; null cells and other kinds use the
    /// font color. OutlineLevel 0 lets the custom format string decide, with an empty string giving
    /// the font color. Levels 6, 8, 38 and 40 turn negatives red, and other levels keep the font
    /// color.
    /// </summary>
    internal static Color GetValueColor(CellFormat7 format, FontInfo2 font, Cell cell)
    {
        if (cell == null || cell.ValueKind() != (ValueKind8)4)
        {
            return font.Color();
        }
        int formatIndex = format.OutlineLevel();
        if (formatIndex == 0)
        {
            string formatText = format.Name();
            if (formatText == null || formatText == "")
            {
                return font.Color();
            }
            return GetFormatColor(cell.ToDouble(), format.Name(), font.Color());
        }
        switch (formatIndex)
        {
            case 6:
            case 8:
            case 38:
            case 40:
                if (cell.ToDouble() < 0.0)
                {
                    return Color.Red;
                }
                return font.Color();
            default:
                return font.Color();
        }
    }

    /// <summary>
    /// A background color is returned only when a pattern is set; Color.Empty means no fill.
    /// </summary>
    internal static Color GetBackColor(CellFormat7 format)
    {
        if (format.PatternKind() != 0)
        {
            return format.BackColor();
        }
        return Color.Empty;
    }

    /// <summary>
    /// The outputs start at their defaults. When format is null or its VerticalAlignment is 5, the
    /// cell's value kind picks the alignment (kinds 0, 1 or 4, and 5 each set one; other kinds keep
    /// the default), so cell must then be non-null. Otherwise values 1, 2, 4, 6, 7 and 8 set
    /// alignment: 2 also sets isJustified, and 7 and 8 also set extraAlignment. Unlisted values
    /// keep the defaults.
    /// </summary>
    internal static void GetAlignment(Cell cell, CellFormat7 format, out string alignment, out string extraAlignment, out bool isJustified)
    {
        alignment = RecordTableEnumerator.b("", 11);
        extraAlignment = "";
        isJustified = false;
        if (format == null || format.VerticalAlignment() == (ItemKind)5)
        {
            switch ((int)cell.ValueKind())
            {
                case 0:
                    alignment = RecordTableEnumerator.b("", 11);
                    return;
                case 1:
                case 4:
                    alignment = RecordTableEnumerator.b("", 11);
                    return;
                case 5:
                    alignment = RecordTableEnumerator.b("", 11);
                    return;
                default:
                    return;
            }
        }
        switch ((int)format.VerticalAlignment())
        {
            case 1:
                alignment = RecordTableEnumerator.b("", 11);
                break;
            case 2:
                alignment = RecordTableEnumerator.b("", 11);
                isJustified = true;
                break;
            case 4:
                alignment = RecordTableEnumerator.b("", 11);
                break;
            case 6:
                alignment = RecordTableEnumerator.b("", 11);
                break;
            case 7:
                alignment = RecordTableEnumerator.b("", 11);
                extraAlignment = RecordTableEnumerator.b("", 11);
                break;
            case 8:
                alignment = RecordTableEnumerator.b("", 11);
                extraAlignment = RecordTableEnumerator.b("", 11);
                break;
        }
    }

    /// <summary>
    /// Has three outcomes: kind 0, kinds 1 and 3, and every other kind.
    /// </summary>
    internal static string GetVerticalAlignmentKeyword(ItemKind kind)
    {
        switch ((int)kind)
        {
            case 0:
                return RecordTableEnumerator.b("", 3);
            case 1:
            case 3:
                return RecordTableEnumerator.b("", 3);
            default:
                return RecordTableEnumerator.b("", 3);
        }
    }

    /// <summary>
    /// Splits totalWidth among three header parts, each starting at a third rounded to two
    /// decimals. A null part gets half of that, capped at 30, and the freed width goes evenly to
    /// the non-null parts. Example: 300 with only left set gives share 100. Center and right get
    /// 50, capped to 30, so extra is (300−100−30−30)/1 = 140 and left becomes 240. When all three
    /// are null, each keeps its third.
    /// </summary>
    internal static void SplitHeaderWidths(double totalWidth, string left, string center, string right, out double leftWidth, out double centerWidth, out double rightWidth)
    {
        int emptyCount = 0;
        double share = Math.Round(totalWidth / 3.0, 2);
        rightWidth = centerWidth = leftWidth = share;
        double extra = 0.0;
        if (left == null && center == null && right == null)
        {
            return;
        }
        if (left == null)
        {
            leftWidth = Math.Round(leftWidth / 2.0, 2);
            emptyCount++;
            if (leftWidth > 30.0)
            {
                leftWidth = 30.0;
            }
        }
        if (center == null)
        {
            centerWidth = Math.Round(centerWidth / 2.0, 2);
            emptyCount++;
            if (centerWidth > 30.0)
            {
                centerWidth = 30.0;
            }
        }
        if (right == null)
        {
            rightWidth = Math.Round(rightWidth / 2.0, 2);
            emptyCount++;
            if (rightWidth > 30.0)
            {
                rightWidth = 30.0;
            }
        }
        if (emptyCount != 3)
        {
            extra = (totalWidth - leftWidth - centerWidth - rightWidth) / (3 - emptyCount);
        }
        // A width still equal to share marks a non-null part, and only those parts receive the
        // extra.
        if (leftWidth == share)
        {
            leftWidth = Math.Round(leftWidth + extra, 2);
        }
        if (centerWidth == share)
        {
            centerWidth = Math.Round(centerWidth + extra, 2);
        }
        if (rightWidth == share)
        {
            rightWidth = Math.Round(rightWidth + extra, 2);
        }
    }

    /// <summary>
    /// Reads the print title columns as two parts around ':' and returns their column indexes in
    /// order. No titles sets both to -1. Any other number of parts returns at once, leaving the
    /// refs and their order untouched.
    /// </summary>
    internal static void GetTitleColumns(Worksheet2 sheet, ArrayList ranges, ref int firstColumn, ref int lastColumn)
    {
        string titles = sheet.ActiveCell().PrintTitleColumns();
        if (titles == null)
        {
            firstColumn = -1;
            lastColumn = -1;
        }
        else
        {
            string[] parts = titles.Split(new char[] { ':' });
            if (parts.Length != 2)
            {
                return;
            }
            // A leading '$' is removed and a fixed suffix appended so the column-only text parses
            // as a cell address; only the column result is used. An empty part throws at this
            // indexing.
            if (parts[0][0] == '$')
            {
                parts[0] = parts[0].Substring(1) + RecordTableEnumerator.b("", 1);
            }
            int row = 0;
            int column = 0;
            FormatDetector.ParseCellAddress(parts[0], out row, out column);
            firstColumn = column;
            if (parts[1][0] == '$')
            {
                parts[1] = parts[1].Substring(1) + RecordTableEnumerator.b("", 1);
            }
            FormatDetector.ParseCellAddress(parts[1], out row, out column);
            lastColumn = column;
        }
        // Orders the pair so firstColumn ≤ lastColumn, which also covers titles given in reverse.
        int lower = Math.Min(firstColumn, lastColumn);
        lastColumn = Math.Max(firstColumn, lastColumn);
        firstColumn = lower;
    }

    /// <summary>
    /// Row counterpart of GetTitleColumns. The parts are plain row numbers with an optional leading
    /// '$', converted from 1-based, so "$2" and "$3" give rows 1 and 2. Non-numeric parts make
    /// int.Parse throw FormatException.
    /// </summary>
    internal static void GetTitleRows(Worksheet2 sheet, ArrayList ranges, ref int firstRow, ref int lastRow)
    {
        string titles = sheet.ActiveCell().PrintTitleRows();
        if (titles == null)
        {
            firstRow = -1;
            lastRow = -1;
        }
        else
        {
            string[] parts = titles.Split(new char[] { ':' });
            if (parts.Length != 2)
            {
                return;
            }
            if (parts[0][0] == '$')
            {
                parts[0] = parts[0].Substring(1);
            }
            firstRow = int.Parse(parts[0]) - 1;
            if (parts[1][0] == '$')
            {
                parts[1] = parts[1].Substring(1);
            }
            lastRow = int.Parse(parts[1]) - 1;
        }
        int lower = Math.Min(firstRow, lastRow);
        lastRow = Math.Max(firstRow, lastRow);
        firstRow = lower;
    }

    /// <summary>
    /// The format is read from the cell only when NeedsRecalculation is set; otherwise it becomes
    /// null and the alignment refs are left unchanged. Listed VerticalAlignment values overwrite
    /// alignment, and 7 and 8 also overwrite extraAlignment; other values keep the caller's values.
    /// </summary>
    internal static void GetCellAlignment(Cell cell, ref CellFormat7 format, ref string alignment, ref string extraAlignment)
    {
        if (cell.NeedsRecalculation)
        {
            format = cell.GetRecord2();
        }
        else
        {
            format = null;
        }
        if (format == null)
        {
            return;
        }
        switch ((int)format.VerticalAlignment())
        {
            case 1:
                alignment = RecordTableEnumerator.b("", 13);
                break;
            case 2:
                alignment = RecordTableEnumerator.b("", 13);
                break;
            case 4:
                alignment = RecordTableEnumerator.b("", 13);
                break;
            case 6:
                alignment = RecordTableEnumerator.b("", 13);
                break;
            case 7:
                alignment = RecordTableEnumerator.b("", 13);
                extraAlignment = RecordTableEnumerator.b("", 13);
                break;
            case 8:
                alignment = RecordTableEnumerator.b("", 13);
                extraAlignment = RecordTableEnumerator.b("", 13);
                break;
        }
    }

    /// <summary>
    /// Maps kinds 1, 2, 4, 6, 7 and 8 each to their own keyword and all other kinds to a default
    /// keyword.
    /// </summary>
    internal static string GetHorizontalAlignmentKeyword(ItemKind kind)
    {
        switch ((int)kind)
        {
            case 1:
                return RecordTableEnumerator.b("", 18);
            case 2:
                return RecordTableEnumerator.b("", 18);
            case 4:
                return RecordTableEnumerator.b("", 18);
            case 6:
                return RecordTableEnumerator.b("", 18);
            case 7:
                return RecordTableEnumerator.b("", 18);
            case 8:
                return RecordTableEnumerator.b("", 18);
            default:
                return RecordTableEnumerator.b("", 18);
        }
    }

    /// <summary>
    /// Builds Indent() copies of a fixed unit string and measures them with the format's font. With
    /// a null format the string stays empty and is measured with the fallback format's font, or 0
    /// is returned if that is null too. An Indent of 0 gives 0.
    /// </summary>
    internal static double GetIndentWidth(CellFormat7 fallbackFormat, CellFormat7 format, double scale)
    {
        double width = 0.0;
        string indent = "";
        for (int level = 0; format != null && level < format.Indent(); level++)
        {
            indent += RecordTableEnumerator.b("", 1);
        }
        if (format == null)
        {
            if (fallbackFormat == null)
            {
                return width;
            }
            width = MeasureTextWidth(indent, fallbackFormat.Rules(), scale);
        }
        else if (format.Indent() != 0)
        {
            width = MeasureTextWidth(indent, format.Rules(), scale);
        }
        return width;
    }

    /// <summary>
    /// Returns space glyph width × level × scale, with multiplier 2 when the current culture equals
    /// the culture named by a fixed string and 3 otherwise. A 4-unit space at level 2 and scale 1
    /// gives 16 or 24.
    /// </summary>
    internal static double GetIndentSpacing(int level, FontInfo2 font, double scale)
    {
        TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(font.FontName(), font.ToFontStyle(), false);
        if (Thread.CurrentThread.CurrentCulture == CultureInfo.GetCultureInfo(RecordTableEnumerator.b("", 0)))
        {
            return measurer.GlyphWidth(' ', font.IntegerSize()) * 2f * level * (float)scale;
        }
        return measurer.GlyphWidth(' ', font.IntegerSize()) * 3f * level * (float)scale;
    }

    /// <summary>
    /// The width is the number's text plus a fixed suffix, times scale[0]; the height is the font's
    /// scaled baseline times scale[1]. scale needs at least two elements.
    /// </summary>
    internal static SizeF MeasureNumber(int number, FontInfo2 font, double[] scale)
    {
        TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(font.FontName(), font.ToFontStyle(), false);
        float width = measurer.TextWidthUnits(number.ToString() + RecordTableEnumerator.b("", 16), (float)font.IntegerSize()) * (float)scale[0];
        float height = measurer.ScaledBaseline(font.IntegerSize()) * (float)scale[1];
        return new SizeF(width, height);
    }

    /// <summary>
    /// True when any layout's first row and first column equal row and column; an empty list gives
    /// false. Every element must be a CellLayout, or the foreach cast throws InvalidCastException.
    /// </summary>
    internal static bool ContainsAnchor(ArrayList layouts, int row, int column)
    {
        foreach (CellLayout layout in layouts)
        {
            if (layout.FirstRow() != row)
            {
                continue;
            }
            if (layout.FirstColumn() != column)
            {
                continue;
            }
            return true;
        }
        return false;
    }
}
