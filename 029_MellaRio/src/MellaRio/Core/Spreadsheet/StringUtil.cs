/*
 * Derives pixel metrics from a workbook's first font for sizing columns. ComputeFontMetrics first
 * tries a small built-in table of letter widths keyed by family name and truncated point size.
 * That table applies only at 96 horizontal DPI with a regular style. Otherwise it measures with
 * GDI+ through MeasureTextWidth at full size and MeasureSampleTextWidth at half size. Both
 * measurers bound the first character of a constant string and retry with a fallback font when the
 * width truncates to zero.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// string dimension
    /// </summary>
    public partial class StringUtil
    {
        #region method
        /// <summary>
        /// Computes the metrics of the workbook's default font.
        /// </summary>
        /// <param name="baseWorkbook">workbook</param>
        /// <returns>horizontal dpi, vertical dpi, letter width, optimal width and maximum width</returns>
        internal static int[] ComputeFontMetrics(XlsWorkbook baseWorkbook)
        {
            int dpix;
            int dpiy;
            int pointToPixel;
            int letterWidth;
            int columnWidth2;
            bool metricsFound;
            int maxWidth;
            int optimalWidth;
            int resultCount;
            double fontSize;
            System.Drawing.FontStyle fontStyle;
            IFont currentFont;
            string fontName;
            string familyName;
            int[] reValue = new int[5];

            // Requires InnerFonts to hold at least one font; only the first one is read.
            currentFont = baseWorkbook.InnerFonts[0];

            // Rejects a zero size before any GDI+ object is created from it.
            if (currentFont.Size == 0)
                throw new RecordException(ErrorCode.InvalidArgument, StringUtil.fontSizeErrorMessage);

            columnWidth2 = 0;
            // Placeholders that are overwritten from the graphics object inside the using block.
            dpix = 96;
            dpiy = 96;
            letterWidth = 0;
            maxWidth = 0;
            optimalWidth = 0;
            metricsFound = false;

            // A 1x1 bitmap supplies a Graphics for reading DPI and measuring text without a
            // window; both are disposed when the block ends.
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                dpix = (int)graphics.DpiX;
                dpiy = (int)graphics.DpiY;

                fontStyle = System.Drawing.FontStyle.Regular;

                if (currentFont.IsBold)
                    fontStyle |= System.Drawing.FontStyle.Bold;
                if (currentFont.IsItalic)
                    fontStyle |= System.Drawing.FontStyle.Italic;

                fontName = currentFont.FontName;
                fontSize = currentFont.Size;

                // Sizes above 409.5 are replaced by the constString2 face at 10 points, but the
                // padding step later reads the original size, so such fonts get 2 pixels of
                // padding.
                if (fontSize > 409.5)
                {
                    fontName = StringUtil.constString2;
                    fontSize = 10;
                }

                using (var font = new System.Drawing.Font(fontName, (float)fontSize, fontStyle))
                {
                    // The table path runs only at 96 horizontal DPI with no bold or italic; any
                    // other case falls through to measurement.
                    if (dpix == 96 && fontStyle == System.Drawing.FontStyle.Regular)
                    {
                        // Asks for the family name in language 1033 rather than the current UI
                        // language, so the name compares against one fixed set of keys.
                        familyName = font.FontFamily.GetName(1033);
                        if (familyName != null)
                        {
                            // Built on the first call and kept in the static LookupTables field,
                            // so later calls reuse the same seven-entry map.
                            if (LookupTables.LookupTable114 == null)
                            {
                                Dictionary<string, int> familyTable = new Dictionary<string, int>(7);
                                familyTable.Add(StringUtil.fontFamilyName0, 0);
                                familyTable.Add(StringUtil.fontFamilyName1, 1);
                                familyTable.Add(StringUtil.fontFamilyName2, 2);
                                familyTable.Add(StringUtil.fontFamilyName3, 3);
                                familyTable.Add(StringUtil.fontFamilyName4, 4);
                                familyTable.Add(StringUtil.fontFamilyName5, 5);
                                familyTable.Add(StringUtil.fontFamilyName6, 6);
                                LookupTables.LookupTable114 = familyTable;
                            }

                            int familyIndex;
                            if (LookupTables.LookupTable114.TryGetValue(familyName, out familyIndex))
                            {
                                // The size is truncated, so 10.5 points matches the size 10
                                // entries; families 2 and 3 share one case.
                                int size = (int)fontSize;
                                int knownWidth = 0;

                                switch (familyIndex)
                                {
                                    case 0:
                                        if (size == 8)
                                            knownWidth = 6;
                                        else if (size == 10)
                                            knownWidth = 7;
                                        break;
                                    case 1:
                                        if (size == 7)
                                            knownWidth = 7;
                                        break;
                                    case 2:
                                    case 3:
                                        if (size == 11)
                                            knownWidth = 8;
                                        break;
                                    case 4:
                                        if (size == 9)
                                            knownWidth = 6;
                                        else if (size == 11)
                                            knownWidth = 8;
                                        break;
                                    case 5:
                                        if (size == 10)
                                            knownWidth = 6;
                                        break;
                                    case 6:
                                        if (size == 10)
                                            knownWidth = 8;
                                        break;
                                }

                                // A knownWidth of zero means the family has no entry for this
                                // size, and measurement is used instead; a hit fixes columnWidth2
                                // at 5 and skips both measurements.
                                if (knownWidth != 0)
                                {
                                    letterWidth = knownWidth;
                                    columnWidth2 = 5;
                                    metricsFound = true;
                                }
                            }
                        }
                    }

                    // Measures at the real size and style; a truncated width of 0 makes
                    // MeasureTextWidth retry with its fallback font.
                    if (!metricsFound)
                        letterWidth = StringUtil.MeasureTextWidth(graphics, font);
                }

                if (!metricsFound)
                {
                    // The sample font is half the point size, truncated before the division: 11
                    // points gives 5, 10.5 gives 5, and sizes of 1 or less use 1.
                    if (fontSize > 1)
                        pointToPixel = (int)fontSize / 2;
                    else
                        pointToPixel = 1;

                    using (var fontTemp = new System.Drawing.Font(fontName, pointToPixel, fontStyle))
                        columnWidth2 = StringUtil.MeasureSampleTextWidth(graphics, fontTemp);
                }
            }

            // Table hits use columnWidth2 unchanged. Measured widths get 1 pixel of padding, or 2
            // when the original font size exceeds 30, so a measured 6 becomes 7, or 8 for a
            // 36-point font.
            if (metricsFound)
            {
                maxWidth = columnWidth2;
            }
            else
            {
                if (currentFont.Size > 30)
                    resultCount = 2;
                else
                    resultCount = 1;

                maxWidth = columnWidth2 + resultCount;
            }

            // Ratio of maxWidth to letterWidth in 1/256 units, truncated: a table hit with
            // letterWidth 7 and maxWidth 5 gives 5 / 7 * 256 = 182.86, stored as 182.
            optimalWidth = (int)(maxWidth * 1.0 / letterWidth * 256.0);

            reValue[0] = dpix;
            reValue[1] = dpiy;
            reValue[2] = letterWidth;
            reValue[3] = optimalWidth;
            reValue[4] = maxWidth;
            return reValue;
        }

        /// <summary>
        /// Measures the width of the first character of the measure string.
        /// </summary>
        /// <param name="graphics">graphics</param>
        /// <param name="font">font</param>
        /// <returns></returns>
        internal static int MeasureTextWidth(System.Drawing.Graphics graphics, System.Drawing.Font font)
        {
            int width = 0;

            // Sizes below 1 truncate to 0 and are rejected, including when this method calls
            // itself with the fallback font at the same size.
            if ((int)font.Size == 0)
                throw new RecordException(ErrorCode.InvalidArgument, StringUtil.fontSizeErrorMessage);

            string strMeasure = StringUtil.constString2;
            // Only the character at index 0 is measured, laid out in a 100 by 100 box at the
            // origin.
            CharacterRange[] characterRanges = { new CharacterRange(0, 1) };
            float x = 0.0f;
            float y = 0.0f;
            float width1 = 100.0f;
            float height = 100.0f;
            RectangleF layoutRect = new RectangleF(x, y, width1, height);
            StringFormat stringFormat = new StringFormat();
            stringFormat.SetMeasurableCharacterRanges(characterRanges);
            Region[] characterRange = new Region[1];
            characterRange = graphics.MeasureCharacterRanges(strMeasure, font, layoutRect, stringFormat);
            // The bounds come back in the units of the given graphics and are truncated, so a
            // width of 7.9 becomes 7.
            RectangleF bounds = characterRange[0].GetBounds(graphics);
            width = (int)bounds.Width;

            // A zero width retries with fallbackFontName at the same size, keeping the size but
            // using the constructor's default regular style.
            if (width == 0)
            {
                using (var fallbackFont = new System.Drawing.Font(StringUtil.fallbackFontName, font.Size))
                    width = StringUtil.MeasureTextWidth(graphics, fallbackFont);
            }

            return width;
        }

        /// <summary>
        /// Measures the width of the first character of the sample string.
        /// </summary>
        /// <param name="graphics">graphics</param>
        /// <param name="font">font</param>
        /// <returns></returns>
        internal static int MeasureSampleTextWidth(System.Drawing.Graphics graphics, System.Drawing.Font font)
        {
            int width = 0;
            // Uses the same measurement as MeasureTextWidth but has no size check of its own.
            string strMeasure = StringUtil.constString2;
            CharacterRange[] characterRanges = { new CharacterRange(0, 1) };
            float x = 0.0f;
            float y = 0.0f;
            float width1 = 100.0f;
            float height = 100.0f;
            RectangleF layoutRect = new RectangleF(x, y, width1, height);
            StringFormat stringFormat = new StringFormat();
            stringFormat.SetMeasurableCharacterRanges(characterRanges);
            Region[] characterRange = new Region[1];
            characterRange = graphics.MeasureCharacterRanges(strMeasure, font, layoutRect, stringFormat);
            RectangleF bounds = characterRange[0].GetBounds(graphics);
            width = (int)bounds.Width;

            // As in MeasureTextWidth, a truncated width of 0 retries with fallbackFontName at the
            // same size in regular style.
            if (width == 0)
            {
                using (var fallbackFont = new System.Drawing.Font(StringUtil.fallbackFontName, font.Size))
                    width = StringUtil.MeasureSampleTextWidth(graphics, fallbackFont);
            }

            return width;
        }
        #endregion
    }
}
