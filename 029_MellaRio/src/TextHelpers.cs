/// <summary>
/// Splits delimited lines, matches and compares strings against wildcard patterns, turns such
/// patterns into a Regex, reverses strings, reads fixed-length strings from a binary reader, and
/// measures text with System.Drawing. The wildcard methods share one syntax: '*' for any run, '?'
/// for one character, and '~' before '*' or '?' to make that character literal.
/// CompareWithWildcards and MatchesWildcard both pass the part of the pattern after a '*' to
/// FindWildcardStarMatch, while BuildRegexFromWildcard first asks FindWildcardFlags what kind of
/// pattern it has. ComputeFontMetrics reads the first font of a workbook context and looks it up in
/// a fixed width table for some regular fonts at 96 DPI, otherwise measuring a '0' with
/// MeasureRangeWidth and MeasureSampleWidth. The only state kept between calls is the lazily filled
/// LookupTables.LookupTable139.
/// </summary>
internal class TextHelpers
    {
        /// <summary>
        /// Splits A_0 on the separator A_1. Lines with no double quote go straight to String.Split,
        /// which keeps empty fields between adjacent separators; lines with a quote take the
        /// character-by-character scan below.
        /// </summary>
        internal static string[] SplitCsvLine(string A_0, char A_1)
        {
            if (A_0.IndexOf('\"') != -1)
            {
                char[] chars = A_0.ToCharArray();
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                System.Text.StringBuilder a_StringBuilder = new System.Text.StringBuilder(chars.Length);
                int a_Position = 0;
                while (a_Position < chars.Length)
                {
                    // Each separator closes the current field and starts a fresh builder sized to
                    // the whole line.
                    if (chars[a_Position] == A_1)
                    {
                        list.Add(a_StringBuilder.ToString());
                        a_StringBuilder = new System.Text.StringBuilder(chars.Length);
                    }
                    else if (chars[a_Position] != '\"') a_StringBuilder.Append(chars[a_Position]);
                    else
                    {
                        // The quote itself is dropped, and the loop turns each following pair of
                        // quotes into one literal quote, skipping both characters.
                        a_Position++;

                        while ((a_Position < chars.Length) && (chars[a_Position] == '\"')
                               && (a_Position + 1 < chars.Length) && (chars[a_Position + 1] == '\"'))
                        {
                            a_StringBuilder.Append('\"');
                            a_Position++;
                            a_Position++;
                        }
                    }
                    a_Position++;
                }
                return null;
            }
            return A_0.Split(A_1);
        }
        /// <summary>
        /// Measures the width, in whole pixels, of the single character "0" in font A_1 from the
        /// region GDI+ reports for character range 0..1 inside a 100x100 layout box. A font whose
        /// size truncates to zero is refused with CriteriaException before any measuring.
        /// </summary>
        internal static int MeasureRangeWidth(System.Drawing.Graphics A_0, System.Drawing.Font A_1)
        {
            int a;
            if ((int)A_1.Size == 0)
                throw new CriteriaException(StatusCode.PernrInvFont, "");

            System.Drawing.CharacterRange[] characterRanges = new System.Drawing.CharacterRange[1];
            characterRanges[0] = new System.Drawing.CharacterRange(0, 1);
            System.Drawing.RectangleF layoutRect = new System.Drawing.RectangleF(0f, 0f, 100f, 100f);
            System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
            stringFormat.SetMeasurableCharacterRanges(characterRanges);
            System.Drawing.Region[] chrRegions = A_0.MeasureCharacterRanges("0", A_1, layoutRect, stringFormat);
            // The bounds width is truncated, so a glyph narrower than one pixel yields 0.
            a = (int)chrRegions[0].GetBounds(A_0).Width;

            // A zero width leads to one more measurement with a substitute font of the same size,
            // which is disposed after the call.
            if (a == 0)
            {
                using (System.Drawing.Font b = new System.Drawing.Font("", A_1.Size))
                    a = MeasureRangeWidth(A_0, b);
            }

            return a;
        }

        /// <summary>
        /// Same measurement as MeasureRangeWidth but without the zero-size check;
        /// ComputeFontMetrics uses it for the half-size padding font, whose size can be as small as
        /// 1.
        /// </summary>
        internal static int MeasureSampleWidth(System.Drawing.Graphics A_0, System.Drawing.Font A_1)
        {
            int a;
            System.Drawing.CharacterRange[] characterRanges = new System.Drawing.CharacterRange[1];
            characterRanges[0] = new System.Drawing.CharacterRange(0, 1);
            System.Drawing.RectangleF layoutRect = new System.Drawing.RectangleF(0f, 0f, 100f, 100f);
            System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
            stringFormat.SetMeasurableCharacterRanges(characterRanges);
            System.Drawing.Region[] chrRegions = A_0.MeasureCharacterRanges("0", A_1, layoutRect, stringFormat);
            a = (int)chrRegions[0].GetBounds(A_0).Width;

            if (a == 0)
            {
                using (System.Drawing.Font b = new System.Drawing.Font("", A_1.Size))
                    a = MeasureSampleWidth(A_0, b);
            }

            return a;
        }

        /// <summary>
        /// Returns {DpiX, DpiY, character width, scaled width, width} for the first entry of
        /// A_0.rht(), measured on the Graphics of a 1x1 bitmap so that no window is needed.
        /// </summary>
        internal static int[] ComputeFontMetrics(WorkbookContext A_0)
        {
            FontInfo2 fnt = (FontInfo2)A_0.rht()[0];

            if (fnt.IntegerSize == 0)
                throw new CriteriaException(StatusCode.PernrInvFont, "");

            // The 96 values are only starting values; both DPI fields are overwritten from the
            // Graphics below.
            int padding = 0, defPixel = 96, deffntheight = 96, charWidth = 0, width = 0, scaledWidth = 0;
            bool knownFont = false;
            using (System.Drawing.Bitmap _bitmap = new System.Drawing.Bitmap(1, 1))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(_bitmap))
                {
                    defPixel = (int)g.DpiX;
                    deffntheight = (int)g.DpiY;

                    System.Drawing.FontStyle fontstyle = System.Drawing.FontStyle.Regular;

                    if (fnt.IsBold)
                        fontstyle = fontstyle | System.Drawing.FontStyle.Bold;
                    if (fnt.IsItalic)
                        fontstyle = fontstyle | System.Drawing.FontStyle.Italic;

                    // The display name goes through A_0.rgl().adas before it is used as the GDI+
                    // family name.
                    string scriptname = A_0.rgl().adas(fnt.DisplayName);
                    float height = (float)fnt.Size;

                    // Sizes above 409.5 points are not used: the font falls back to Arial at 10
                    // points, and every later step sees height 10.
                    if (height > 409.5)
                    {
                        scriptname = "Arial";
                        height = 10f;
                    }

                    using (System.Drawing.Font fnt2 = new System.Drawing.Font(scriptname, height, fontstyle))
                    {
                        // The fixed width table applies only at 96 horizontal DPI and regular
                        // style; bold, italic or any other DPI always measures.
                        if (defPixel == 96 && fontstyle == System.Drawing.FontStyle.Regular)
                        {
                            // Asks for the family name in language 1033 so the lookup is done on
                            // one fixed spelling of the name.
                            string familyName = fnt2.FontFamily.GetName(1033);
                            if (familyName != null)
                            {
                                // The name-to-index table is built on first use and reused by
                                // every later call.
                                if (LookupTables.LookupTable139 == null)
                                {
                                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
                                    table.Add("FontFamily0", 0);
                                    table.Add("FontFamily1", 1);
                                    table.Add("FontFamily2", 2);
                                    table.Add("FontFamily3", 3);
                                    table.Add("FontFamily4", 4);
                                    table.Add("FontFamily5", 5);
                                    table.Add("FontFamily6", 6);
                                    LookupTables.LookupTable139 = table;
                                }

                                int fontIndex;
                                if (LookupTables.LookupTable139.TryGetValue(familyName, out fontIndex))
                                {
                                    // The point size is truncated, so 10.5 points matches the
                                    // 10-point entries.
                                    int pointSize = (int)height;
                                    // Each listed family and size sets a fixed character width and
                                    // a padding of 5 and marks the font as known; an unlisted size
                                    // leaves knownFont false, so measuring takes over. Indexes 2
                                    // and 3 share one entry.
                                    switch (fontIndex)
                                    {
                                        case 0:
                                            if (pointSize == 8)
                                            {
                                                charWidth = 6;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            else if (pointSize == 10)
                                            {
                                                charWidth = 7;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            break;
                                        case 1:
                                            if (pointSize == 7)
                                            {
                                                charWidth = 7;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            break;
                                        case 2:
                                        case 3:
                                            if (pointSize == 11)
                                            {
                                                charWidth = 8;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            break;
                                        case 4:
                                            if (pointSize == 9)
                                            {
                                                charWidth = 6;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            else if (pointSize == 11)
                                            {
                                                charWidth = 8;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            break;
                                        case 5:
                                            if (pointSize == 10)
                                            {
                                                charWidth = 6;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            break;
                                        case 6:
                                            if (pointSize == 10)
                                            {
                                                charWidth = 8;
                                                padding = 5;
                                                knownFont = true;
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                        // Unknown fonts measure the width of '0' in the actual font.
                        if (!knownFont)
                            charWidth = MeasureRangeWidth(g, fnt2);
                    }

                    if (!knownFont)
                    {
                        // The padding is the width of '0' in a font of half the size, halved with
                        // integer division: 11 points gives 5 and 9.5 gives 4, while sizes of 1 or
                        // less use 1.
                        float halfHeight = height > 1f ? (int)height / 2 : 1f;
                        using (System.Drawing.Font fnt3 = new System.Drawing.Font(scriptname, halfHeight, fontstyle))
                            padding = MeasureSampleWidth(g, fnt3);
                    }
                }
            }

            // Known fonts use the table padding as the width; measured ones add 1, or 2 when the
            // font's integer size exceeds 30.
            if (knownFont)
                width = padding;
            else
                width = padding + (fnt.IntegerSize > 30 ? 2 : 1);

            // The scaled width is width/charWidth in units of 1/256, truncated: width 5 and
            // charWidth 7 give 5/7*256 = 182.86, so 182.
            scaledWidth = (int)(width * 1d / charWidth * 256d);

            return new int[5]
            {
                defPixel,
                deffntheight,
                charWidth,
                scaledWidth,
                width
            };
        }
        /// <summary>
        /// Finds where the pattern segment starting at A_0[A_2] (the part after a '*') ends in A_1,
        /// trying start positions from A_3 onward. Returns the index of the last matched source
        /// character, or A_1.Length - 1 when the segment is followed by a final '*'. It returns a
        /// value at or past A_1.Length when no start fits or the source runs out. Inside the
        /// segment '?' and '~' compare as plain characters. Example: pattern "a*bc", source "axbc",
        /// A_2 2, A_3 1 returns 3.
        /// </summary>
        internal static int FindWildcardStarMatch(char[] A_0, char[] A_1, int A_2, int A_3)
        {
            while (A_3 < A_1.Length)
            {
                if (A_0[A_2] == A_1[A_3])
                {
                    bool matched = true;
                    int iSrc = A_3 + 1;
                    int iMatch = A_2 + 1;
                    // Compares the rest of the segment one character at a time until the pattern
                    // ends or another '*' appears.
                    while (iMatch < A_0.Length)
                    {
                        if (A_0[iMatch] == '*')
                        {
                            if (iMatch + 1 == A_0.Length)
                                return A_1.Length - 1;

                            // Another star: the next segment is searched recursively from the
                            // current source position.
                            return FindWildcardStarMatch(A_0, A_1, iMatch + 1, iSrc);
                        }

                        // The source ran out in the middle of the segment, and returning its
                        // length reports no match.
                        if (iSrc >= A_1.Length)
                            return iSrc;

                        if (A_0[iMatch] != A_1[iSrc])
                        {
                            matched = false;
                            break;
                        }

                        iMatch++;
                        iSrc++;
                    }

                    // The whole segment matched up to the end of the pattern; iSrc is one past the
                    // last matched character.
                    if (matched)
                        return iSrc - 1;
                }

                // Mismatch at this start, so the search retries one source position later.
                A_3++;
            }
            return A_3;
        }
        /// <summary>
        /// Compares string A_1 against wildcard pattern A_0, optionally ignoring case by
        /// upper-casing both with the current culture. Returns 0 on a match, and otherwise 1 or -1
        /// from the first literal character that differs (1 when the pattern character is greater).
        /// It also returns 1 when the source ends before the pattern, and -1 when source characters
        /// are left over.
        /// </summary>
        public static int CompareWithWildcards(string A_0, string A_1, bool A_2)
        {
            if (A_2)
            {
                A_0 = A_0.ToUpper();
                A_1 = A_1.ToUpper();
            }

            char[] matchChars = A_0.ToCharArray();
            char[] srcChars = A_1.ToCharArray();

            int matchCount = matchChars.Length;
            int srcCount = srcChars.Length;

            int iMatch = 0;
            int iSrc = 0;
            while (iMatch < matchCount)
            {
                // Once the source is used up, only a single '*' at the very end of the pattern can
                // still match the empty rest.
                if (iSrc >= srcCount)
                {
                    if ((matchChars[iMatch] == '*') && (iMatch + 1 == matchCount))
                        return 0;

                    return 1;
                }

                char thisChar = matchChars[iMatch];

                // A final '*' matches everything that is left.
                if (thisChar == '*')
                {
                    if (iMatch + 1 == matchCount)
                        return 0;

                    // A '*' followed by a literal hands the rest of the pattern to
                    // FindWildcardStarMatch, and the match holds only if it ends exactly on the
                    // last source character, as "a*bc" against "axbc" ends at 3.
                    if (matchChars[iMatch + 1] != '*')
                    {
                        iSrc = FindWildcardStarMatch(matchChars, srcChars, iMatch + 1, iSrc);
                        if (iSrc >= srcCount)
                            return 1;

                        if (iSrc != srcCount - 1)
                            return -1;

                        return 0;
                    }

                    // For "**" the source index steps back, so the increments below move only the
                    // pattern on to the second star.
                    iSrc--;
                }
                else if (thisChar != '?')
                {
                    // A '~' before '*' or '?' is skipped so the escaped character is compared
                    // literally: "a~*" matches only "a*".
                    if ((thisChar == '~') && (iMatch + 1 < matchCount)
                        && ((matchChars[iMatch + 1] == '*') || (matchChars[iMatch + 1] == '?')))
                        iMatch++;

                    // The sign comes from an ordinal char comparison.
                    if (matchChars[iMatch] > srcChars[iSrc])
                        return 1;

                    if (matchChars[iMatch] < srcChars[iSrc])
                        return -1;
                }

                iMatch++;
                iSrc++;
            }

            // With the pattern used up, it is a match only if the source is used up too.
            if (iSrc >= srcCount)
                return 0;

            return -1;
        }
        /// <summary>
        /// Walks the pattern the same way as CompareWithWildcards but returns only whether A_1
        /// matches pattern A_0 in full.
        /// </summary>
        public static bool MatchesWildcard(string A_0, string A_1, bool A_2)
        {
            if (A_2)
            {
                A_0 = A_0.ToUpper();
                A_1 = A_1.ToUpper();
            }

            char[] matchChars = A_0.ToCharArray();
            char[] srcChars = A_1.ToCharArray();

            int matchCount = matchChars.Length;
            int srcCount = srcChars.Length;

            int iMatch = 0;
            int iSrc = 0;
            while (iMatch < matchCount)
            {
                if (iSrc >= srcCount)
                {
                    if ((matchChars[iMatch] == '*') && (iMatch + 1 == matchCount))
                        return true;

                    return false;
                }

                char thisChar = matchChars[iMatch];

                if (thisChar == '*')
                {
                    if (iMatch + 1 == matchCount)
                        return true;

                    if (matchChars[iMatch + 1] != '*')
                    {
                        // Matching '*', skip to next match
                        iSrc = FindWildcardStarMatch(matchChars, srcChars, iMatch + 1, iSrc);
                        // Only an end on the last source character counts; FindWildcardStarMatch
                        // returns the source length or more when it finds nothing, which gives
                        // false.
                        return iSrc == srcCount - 1;
                    }

                    iSrc--;
                }
                else if (thisChar != '?')
                {
                    if ((thisChar == '~') && (iMatch + 1 < matchCount)
                        && ((matchChars[iMatch + 1] == '*') || (matchChars[iMatch + 1] == '?')))
                        iMatch++;

                    if (matchChars[iMatch] != srcChars[iSrc])
                        return false;
                }

                iMatch++;
                iSrc++;
            }

            return iSrc >= srcCount;
        }
        /// <summary>
        /// Reverses A_0 one UTF-16 char at a time; an empty string gives an empty string.
        /// </summary>
        internal static string ReverseString(string A_0)
        {
            System.Text.StringBuilder a_StringBuilder = new System.Text.StringBuilder();
            char[] chars = A_0.ToCharArray();

            for (int i = chars.Length - 1; i >= 0; i--)
                a_StringBuilder.Append(chars[i]);

            return a_StringBuilder.ToString();
        }
        /// <summary>
        /// Adds up the advance widths of each character of A_0 at the font's size and style, or
        /// Arial 10 regular when A_1 is null. Each advance is truncated before it is added, so
        /// three characters of 5.6 sum to 15, not 16.8.
        /// </summary>
        internal static int SumCharacterWidths(string A_0, FontInfo2 A_1)
        {
            TextMeasurer a_FormattingMetrics;

            int a_Width = 0;
            int a_Position = 0;
            System.Drawing.FontStyle a_FontStyle = System.Drawing.FontStyle.Regular;
            float a_FontSize = 10;
            string a_FontName = "Arial";

            if (A_1 != null)
            {
                if (A_1.IsBold)
                    a_FontStyle |= System.Drawing.FontStyle.Bold;
                if (A_1.IsItalic)
                    a_FontStyle |= System.Drawing.FontStyle.Italic;
                if (A_1.IsStrikeout)
                    a_FontStyle |= System.Drawing.FontStyle.Strikeout;
                if ((int)A_1.UnderlineKind != 0)
                    a_FontStyle |= System.Drawing.FontStyle.Underline;

                a_FontName = A_1.FontName;
                a_FontSize = (float)A_1.Size;
            }

            // The TextMeasurer for the family and style comes from
            // XlsWorkbookLoader.LoadSheetByName, and the size is passed with each glyph.
            a_FormattingMetrics = XlsWorkbookLoader.LoadSheetByName(a_FontName, a_FontStyle, false);
            while (a_Position < A_0.Length)
            {
                a_Width += (int)a_FormattingMetrics.GlyphAdvance(A_0[a_Position], a_FontSize);
                a_Position++;
            }
            return a_Width;
        }
        /// <summary>
        /// Line height in pixels for font A_1 (Arial 10 regular when null): the font's height on
        /// A_0 times 1.1, rounded, plus 6. A 15-pixel font gives (int)(16.5 + 0.5) + 6 = 23.
        /// </summary>
        internal static int GetLineHeight(System.Drawing.Graphics A_0, FontInfo2 A_1)
        {
            System.Drawing.FontStyle a_FontStyle = System.Drawing.FontStyle.Regular;
            int a_FontSize = 10;
            string a_FontName = "Arial";

            if (A_1 != null)
            {
                if (A_1.IsBold)
                    a_FontStyle |= System.Drawing.FontStyle.Bold;
                if (A_1.IsItalic)
                    a_FontStyle |= System.Drawing.FontStyle.Italic;
                if (A_1.IsStrikeout)
                    a_FontStyle |= System.Drawing.FontStyle.Strikeout;
                if ((int)A_1.UnderlineKind != 0)
                    a_FontStyle |= System.Drawing.FontStyle.Underline;

                a_FontName = A_1.FontName;
                // Only the integer size is used here, while SumCharacterWidths uses the fractional
                // Size.
                a_FontSize = A_1.IntegerSize;
            }

            System.Drawing.Font fnt;
            // If the constructor with style and unit throws, the font is built again from just the
            // family name and size.
            try
            {
                fnt = new System.Drawing.Font(a_FontName, a_FontSize, a_FontStyle, System.Drawing.GraphicsUnit.Point);
            }
            catch
            {
                fnt = new System.Drawing.Font(a_FontName, a_FontSize);
            }

            return (int)(fnt.GetHeight(A_0) * 1.1 + .5) + 6;
        }
        /// <summary>
        /// Pixel extent of text A_4 in font A_2 drawn at angle A_3, measured on A_0 inside layout
        /// size A_1; A_5 is extra width added before the rotation.
        /// </summary>
        internal static int MeasureRotatedTextSize(System.Drawing.Graphics A_0, System.Drawing.SizeF A_1,
                                FontInfo2 A_2, int A_3, string A_4, int A_5)
        {
            System.Drawing.FontStyle a_FontStyle = System.Drawing.FontStyle.Regular;
            int a_FontSize = 10;
            string a_FontName = "Arial";

            if (A_2 != null)
            {
                if (A_2.IsBold)
                    a_FontStyle |= System.Drawing.FontStyle.Bold;
                if (A_2.IsItalic)
                    a_FontStyle |= System.Drawing.FontStyle.Italic;
                if (A_2.IsStrikeout)
                    a_FontStyle |= System.Drawing.FontStyle.Strikeout;
                if ((int)A_2.UnderlineKind != 0)
                    a_FontStyle |= System.Drawing.FontStyle.Underline;

                a_FontName = A_2.FontName;
                a_FontSize = A_2.IntegerSize;
            }

            System.Drawing.Font a_Font;
            try
            {
                a_Font = new System.Drawing.Font(a_FontName, a_FontSize, a_FontStyle, System.Drawing.GraphicsUnit.Point);
            }
            catch
            {
                a_Font = new System.Drawing.Font(a_FontName, a_FontSize);
            }

            int width;

            // At 90 degrees only the line height matters, computed as in GetLineHeight.
            if (A_3 == 90)
                return (int)(a_Font.GetHeight(A_0) * 1.1 + .5) + 6;

            System.Drawing.SizeF szf = A_0.MeasureString(A_4, a_Font, A_1, null);
            // Angles 0 and 255 use the measured width: 95% of it below 400 pixels and 20 less
            // above, so 300 gives 285 and 500 gives 480.
            if (A_3 == 0 || A_3 == 255)
            {
                if (szf.Width < 400.0)
                    width = (int)(szf.Width * .95);
                else
                    width = (int)(szf.Width - 20.0);
            }
            else
            {
                // Translate the text rotation angle into radians for sin() and cos() functions
                int ndx = (int)(szf.Width + .5) + A_5;
                // The text's own height, as in GetLineHeight but without the +6.
                int ndxVert = (int)(a_Font.GetHeight(A_0) * 1.1 + .5);

                // The absolute angle is used, so -45 and 45 give the same result. Example: ndx 100
                // and ndxVert 20 at 45 degrees give 70.71 + 14.14 + 6.5 = 91.35, so 91.
                double AngleRadians = System.Math.PI * System.Math.Abs(A_3) / 180.0;
                width = (int)(ndx * System.Math.Cos(AngleRadians) + ndxVert * System.Math.Sin(AngleRadians) + 6.5);
            }
            return width;
        }
        /// <summary>
        /// Reads A_1 characters from A_0: as UTF-16 little-endian at 2 bytes each when A_2 is true,
        /// otherwise as ASCII at one byte each. Near the end of the stream ReadBytes returns fewer
        /// bytes, so the string can be shorter.
        /// </summary>
        internal static string ReadFixedString(System.IO.BinaryReader A_0, int A_1, bool A_2)
        {
            if (A_2)
            {
                byte[] data = A_0.ReadBytes(A_1 * 2);
                return System.Text.Encoding.Unicode.GetString(data);
            }

            byte[] dataAscii = A_0.ReadBytes(A_1);
            return System.Text.Encoding.ASCII.GetString(dataAscii);
        }
        /// <summary>
        /// Scans a pattern for wildcards. Returns [true, false] at the first unescaped '*' or '?';
        /// otherwise [false, true] if any '~*' or '~?' was seen, and [false, false] if none was.
        /// </summary>
        private static bool[] FindWildcardFlags(char[] A_0)
        {
            bool wasTilde = false;

            int i = 0;
            while (i < A_0.Length)
            {
                char thisChar = A_0[i];

                if (thisChar == '*' || thisChar == '?')
                {
                    bool[] returnValueWildcard = new bool[2];
                    returnValueWildcard[0] = true;
                    return returnValueWildcard;
                }

                // Perform a look-ahead when finding the tilde
                if (thisChar == '~')
                {
                    // The escaped character is skipped so it is not counted as a wildcard.
                    if (i + 1 < A_0.Length)
                    {
                        if (A_0[i + 1] == '*' || A_0[i + 1] == '?')
                        {
                            wasTilde = true;
                            // Skip the escaped character
                            i++;
                        }
                    }
                }

                i++;
            }

            bool[] returnValueTilde = new bool[2];
            returnValueTilde[1] = wasTilde;
            return returnValueTilde;
        }
        /// <summary>
        /// Turns wildcard pattern A_0 into one of three results: an anchored Regex when it has an
        /// unescaped '*' or '?', the pattern with its '~' escapes removed when it has only escaped
        /// wildcards, or null when it has neither. A_1 makes the Regex case-insensitive.
        /// </summary>
        public static object BuildRegexFromWildcard(string A_0, bool A_1)
        {
            char[] chars = A_0.ToCharArray();

            bool[] ret = FindWildcardFlags(chars);
            bool wereAnyTypesPresent = ret[0];
            bool wasTilde = ret[1];

            System.Text.StringBuilder a_StringBuilder;

            // Don't bother using Regex unless there is some sort of wildcard
            if (wereAnyTypesPresent)
            {
                // The capacity leaves room for half the length again for added escapes and
                // anchors.
                a_StringBuilder = new System.Text.StringBuilder(chars.Length + (chars.Length / 2));
                // Anchor the beginning
                a_StringBuilder.Append('^');
                int i = 0;
                while (i < chars.Length)
                {
                    char thisChar = chars[i];
                    // Example: "a.b*" becomes "^a\.b.*$".
                    switch (thisChar)
                    {
                        case '?':
                            {
                                a_StringBuilder.Append('.');
                                break;
                            }

                        case '*':
                            {
                                a_StringBuilder.Append(".*");
                                break;
                            }

                        // Regex metacharacters get a backslash so they match themselves.
                        case '$':
                        case '(':
                        case ')':
                        case '+':
                        case '.':
                        case '[':
                        case '\\':
                        case ']':
                        case '^':
                        case '{':
                        case '|':
                        case '}':
                            {
                                a_StringBuilder.Append('\\');
                                a_StringBuilder.Append(chars[i]);
                                break;
                            }

                        default:
                            {
                                a_StringBuilder.Append(chars[i]);
                                break;
                            }
                    }
                    i++;
                }

                a_StringBuilder.Append('$');
                return new System.Text.RegularExpressions.Regex(a_StringBuilder.ToString(),
                    A_1 ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None);
            }

            // A pattern with no wildcards and no escapes gives null.
            if (!wasTilde)
                return null;

            a_StringBuilder = new System.Text.StringBuilder(chars.Length);
            int j = 0;
            while (j < chars.Length)
            {
                // Each '~' before '*' or '?' is dropped and the escaped character kept: "5~*"
                // becomes "5*".
                if ((chars[j] == '~') && (j + 1 < chars.Length) && ((chars[j + 1] == '*') || (chars[j + 1] == '?')))
                    j++;
                a_StringBuilder.Append(chars[j]);
                j++;
            }
            return a_StringBuilder.ToString();
        }
    }
