/*
 * Holds CSS-derived formatting for HTML table conversion in two nested classes. CssPropertyReader
 * keeps paragraph-level values in an int-keyed dictionary, where typed getters return fixed
 * defaults for absent keys and setters add or overwrite entries. BorderFormat keeps a colour,
 * width and style for each of four sides plus a default set, and ParseBorder fills them from a CSS
 * key and value. ParseBorder creates a short-lived HtmlTableConverter to turn length tokens into
 * floats and hands combined per-side values to ParseSide, which sorts each token into colour,
 * width or style. CssPropertyReader.Copy shares its Borders instance with the original rather than
 * duplicating it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    internal partial class CssPropertyReader
    {
        /// <summary>
        /// isEmpty starts true and is cleared by SetRaw on the first typed write; SetFlag leaves it
        /// unchanged, so boolean-only writes keep the reader counted as empty.
        /// </summary>
        bool isEnabled = true, isEmpty = true, isDefault = true;
        /// <summary>
        /// Starts as a border set with no parent. Copy hands this same reference to the copy, so
        /// edits to its fields show through both readers.
        /// </summary>
        public BorderFormat Borders = new BorderFormat(null);

        internal CssPropertyReader()
        {
            // Each property is stored boxed under an int key. Getters unbox to the exact type the
            // matching setter stored, so a value of another type under the same key makes the
            // getter throw InvalidCastException.
            values = new Dictionary<int, object>();
        }


        /// <summary>
        /// The new dictionary holds the same entries as this one, so later adds or removes on
        /// either reader leave the other alone. Boxed values are shared, but they are immutable
        /// floats, bools and enums. Borders is assigned by reference, not cloned through
        /// BorderFormat.Copy.
        /// </summary>
        public CssPropertyReader Copy()
        {

            CssPropertyReader gg = new CssPropertyReader();

            gg.values = new Dictionary<int, object>(values);
            gg.IsLocked = this.IsLocked;
            gg.IsVisible = this.IsVisible;
            gg.IsLinked = this.IsLinked;
            gg.Borders = this.Borders;
            return gg;

        }


        /// <summary>
        /// Dictionary.Remove returns false for a missing key and does not throw, so calling this
        /// for an absent key does nothing.
        /// </summary>
        internal void RemoveKey(int key)
        {

            values.Remove(key);

        }
        /// <summary>
        /// Removes keys 12, 14, 11 and 13, which SetLeftIndent, SetFirstLineIndent, SetSpaceBefore
        /// and SetSpaceAfter write. Afterwards the getters return their defaults: 0 for the two
        /// indents and -1 for the two spacings. Key 15, used by SetRightIndent, is not touched
        /// here.
        /// </summary>
        internal void ClearIndents()
        {

            values.Remove(12);
            values.Remove(14);
            values.Remove(11);
            values.Remove(13);

        }
        /// <summary>
        /// Removes four fixed keys in one call; each key that is absent is skipped silently.
        /// </summary>
        internal void ClearLayoutKeys()
        {

            values.Remove(25);
            values.Remove(30);
            values.Remove(31);
            values.Remove(32);

        }



        /// <summary>
        /// Inserts or overwrites without touching isEmpty, unlike SetRaw. Writing the same key
        /// twice keeps only the last value.
        /// </summary>
        private void SetFlag(int key, bool value)
        {


            if (!this.values.ContainsKey(key))
            {
                this.values.Add(key, value);
            }
            else
            {
                this.values[key] = value;

            }

        }
        internal bool HasKey(int key)
        {
            if (this.values.ContainsKey(key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Key 27 holds a bool written by SetHidden; when it is absent the result is false.
        /// </summary>
        internal bool GetHidden()
        {
            if (HasKey(27))
                return (bool)values[27];
            return false;
        }
        internal void SetHidden(bool value)
        {

            SetFlag(27, value);

        }
        /// <summary>
        /// Same insert-or-overwrite as SetFlag, but it also marks the reader as no longer empty.
        /// All float and alignment setters go through here.
        /// </summary>
        private void SetRaw(int key, object value)
        {
            this.isEmpty = false;
            if (!this.values.ContainsKey(key))
            {
                this.values.Add(key, value);
            }
            else
            {
                this.values[key] = value;

            }

        }

        /// <summary>
        /// If s already contains the separator string returned by spr6414.a, it comes back
        /// unchanged. Otherwise a two-character s is doubled around that separator, so "ab" becomes
        /// "ab", separator, "ab". Any other length is returned as is.
        /// </summary>
        private string QuoteIfNeeded(string s)
        {
            if (s.Contains(spr6414.a("f86d6843-1a94-4496-a357-76d0c24edca1", 7)))
            {
                return (s);
            }
            if (s.Length == 2)
            {
                return (s + spr6414.a("f86d6843-1a94-4496-a357-76d0c24edca1", 7) + s);
            }

            return (s);
        }
        /// <summary>
        /// Returns Left when key 10 was never set, so callers cannot tell an explicit Left from an
        /// unset value.
        /// </summary>
        public HorizontalAlignment GetAlignment()
        {
            if (HasKey(10))
            {
                return ((HorizontalAlignment)values[10]);
            }
            else
            {
                return HorizontalAlignment.Left;
            }
        }
        public void SetAlignment(HorizontalAlignment value)
        {
            SetRaw(10, value);
        }
        /// <summary>
        /// Indent getters return 0 when unset, so a missing indent and an explicit 0 read the same.
        /// </summary>
        public float GetLeftIndent()
        {
            if (HasKey(12))
            {
                return ((float)values[12]);
            }
            else
            {
                return 0;
            }
        }

        public void SetLeftIndent(float value)
        {
            SetRaw(12, value);
        }
        public float GetRightIndent()
        {
            if (HasKey(15))
            {
                return ((float)values[15]);
            }
            return 0f;
        }

        public void SetRightIndent(float value)
        {
            SetRaw(15, value);
        }
        public float GetFirstLineIndent()
        {
            if (HasKey(14))
                return ((float)values[14]);
            return 0;
        }

        public void SetFirstLineIndent(float value)
        {
            SetRaw(14, value);
        }


        /// <summary>
        /// Spacing getters return -1 rather than 0 when unset, so an explicit 0 stays distinct from
        /// a missing value.
        /// </summary>
        public float GetSpaceBefore()
        {
            if (HasKey(11))
                return ((float)values[11]);
            return -1f;
        }

        public void SetSpaceBefore(float value)
        {
            SetRaw(11, value);
        }

        public float GetSpaceAfter()
        {
            if (HasKey(13))
                return ((float)values[13]);
            return -1f;
        }

        public void SetSpaceAfter(float value)
        {
            SetRaw(13, value);
        }

        /// <summary>
        /// KeepWithNext (key 20) and KeepTogether (key 48) are written through SetFlag, so setting
        /// them does not clear isEmpty.
        /// </summary>
        public bool GetKeepWithNext()
        {
            if (HasKey(20))
            {
                return ((bool)values[20]);
            }
            return false;
        }

        public void SetKeepWithNext(bool value)
        {
            SetFlag(20, value);
        }

        public bool GetKeepTogether()
        {
            if (HasKey(48))
            {
                return ((bool)values[48]);
            }
            return false;
        }
        public void SetKeepTogether(bool value)
        {
            SetFlag(48, value);

        }

    }

    internal partial class BorderFormat
    {

        /// <summary>
        /// Color, DefaultStyle and DefaultWidth form the shorthand set, written when one value
        /// covers all sides. Widths start at -1 and colours at Color.Empty, and these act as the
        /// unset markers.
        /// </summary>
        public System.Drawing.Color Color = System.Drawing.Color.Empty;
        public BorderStyle DefaultStyle;
        public float DefaultWidth = -1;
        public System.Drawing.Color TopColor = System.Drawing.Color.Empty;
        public BorderStyle TopStyle;
        public float TopWidth = -1;
        public System.Drawing.Color BottomColor = System.Drawing.Color.Empty;
        public BorderStyle BottomStyle;
        public float BottomWidth = -1;
        public System.Drawing.Color LeftColor = System.Drawing.Color.Empty;
        public BorderStyle LeftStyle;
        public float LeftWidth = -1;
        public System.Drawing.Color RightColor = System.Drawing.Color.Empty;
        public BorderStyle RightStyle;
        public float RightWidth = -1;
        /// <summary>
        /// Set by ParseSide when a token matches the style list, and reset right after that token
        /// is parsed as a style.
        /// </summary>
        private bool pendingStyle;
        /// <summary>
        /// Copy passes this same reference to the new instance, so a copy keeps the original's
        /// parent.
        /// </summary>
        public BorderFormat Parent;

        public BorderFormat(BorderFormat p)
        {

            this.Parent = p;

        }

        /// <summary>
        /// Copies every colour, width and style field by value. pendingStyle is not copied and
        /// starts false, which matches its state between ParseSide calls.
        /// </summary>
        internal BorderFormat Copy()
        {

            BorderFormat ag = new BorderFormat(this.Parent);
            ag.Color = this.Color;
            ag.DefaultStyle = this.DefaultStyle;
            ag.DefaultWidth = this.DefaultWidth;
            ag.TopColor = this.TopColor;
            ag.TopStyle = this.TopStyle;
            ag.TopWidth = this.TopWidth;
            ag.BottomColor = this.BottomColor;
            ag.BottomStyle = this.BottomStyle;
            ag.BottomWidth = this.BottomWidth;
            ag.LeftColor = this.LeftColor;
            ag.LeftStyle = this.LeftStyle;
            ag.LeftWidth = this.LeftWidth;
            ag.RightColor = this.RightColor;
            ag.RightStyle = this.RightStyle;
            ag.RightWidth = this.RightWidth;
            return ag;
        }

        /// <summary>
        /// Matches key against fixed strings in order, and the first match wins. A key that matches
        /// none leaves the object unchanged. Keys handled here set per-side or multi-side fields.
        /// Only the single-token forms and the final all-sides branch also write Color,
        /// DefaultWidth or DefaultStyle.
        /// </summary>
        internal void ParseBorder(string key, string value)
        {
            // A fresh converter is built and disposed on every call, including the null-key early
            // return. It is used only for IsLengthValue and ParseLengthValue.
            using (HtmlTableConverter converter = new HtmlTableConverter())
            {
                if (key == null)
                {
                    return;
                }

                if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 27))
                {
                    // Splitting on spaces with empty entries removed tolerates repeated spaces. A
                    // null value throws here and in the other multi-token branches.
                    string[] arrTwo = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    int length = arrTwo.Length;
                    // Counts follow the CSS top, right, bottom, left shorthand. Counts of 0 or
                    // more than 4 match no case and change nothing.
                    switch ((length))
                    {

                        case 4:
                            {
                                this.TopColor = ColorParser.acic(arrTwo[0]);
                                this.RightColor = ColorParser.acic(arrTwo[1]);
                                this.BottomColor = ColorParser.acic(arrTwo[2]);
                                this.LeftColor = ColorParser.acic(arrTwo[3]);
                                break;
                            }

                        // With three tokens the middle one covers both right and left. For
                        // example, "red green blue" gives Top red, Right and Left green, and
                        // Bottom blue.
                        case 3:
                            {
                                this.TopColor = ColorParser.acic(arrTwo[0]);
                                this.RightColor = ColorParser.acic(arrTwo[1]);
                                this.BottomColor = ColorParser.acic(arrTwo[2]);

                                this.LeftColor = ColorParser.acic(arrTwo[1]);
                                break;
                            }

                        case 1:
                            {
                                {
                                    Color color = ColorParser.acic(arrTwo[0]);
                                    this.Color = color;
                                    this.RightColor = color;
                                    this.LeftColor = color;
                                    this.BottomColor = color;
                                    this.TopColor = color;
                                }
                                break;
                            }

                        // With two tokens the first covers top and bottom and the second covers
                        // right and left.
                        case 2:
                            {
                                this.TopColor = ColorParser.acic(arrTwo[0]);
                                this.RightColor = ColorParser.acic(arrTwo[1]);
                                this.BottomColor = ColorParser.acic(arrTwo[0]);

                                this.LeftColor = ColorParser.acic(arrTwo[1]);
                                break;
                            }

                    }
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.LeftColor = ColorParser.acic(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.RightColor = ColorParser.acic(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.TopColor = ColorParser.acic(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.BottomColor = ColorParser.acic(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    // Widths follow the same 1 to 4 token layout as colours. For example, "1px 2px
                    // 3px" sets TopWidth from 1px, LeftWidth and RightWidth from 2px, and
                    // BottomWidth from 3px.
                    string[] widths = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    switch (widths.Length)
                    {
                        case 1:
                            {
                                // Only the single-token form also updates DefaultWidth. Forms with
                                // two to four tokens leave it as it was.
                                this.DefaultWidth = this.RightWidth = this.LeftWidth = this.BottomWidth = this.TopWidth = converter.ParseLengthValue(widths[0]);
                                break;
                            }

                        case 2:
                            {
                                this.BottomWidth = this.TopWidth = converter.ParseLengthValue(widths[0]);
                                this.RightWidth = this.LeftWidth = converter.ParseLengthValue(widths[1]);
                                break;
                            }

                        case 3:
                            {
                                this.TopWidth = converter.ParseLengthValue(widths[0]);
                                this.RightWidth = this.LeftWidth = converter.ParseLengthValue(widths[1]);
                                this.BottomWidth = converter.ParseLengthValue(widths[2]);
                                break;
                            }

                        case 4:
                            {
                                this.TopWidth = converter.ParseLengthValue(widths[0]);
                                this.RightWidth = converter.ParseLengthValue(widths[1]);
                                this.BottomWidth = converter.ParseLengthValue(widths[2]);
                                this.LeftWidth = converter.ParseLengthValue(widths[3]);
                                break;
                            }
                    }
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.LeftWidth = converter.ParseLengthValue(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.RightWidth = converter.ParseLengthValue(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.TopWidth = converter.ParseLengthValue(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.BottomWidth = converter.ParseLengthValue(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 7))
                {

                    // Style tokens are spread over the sides in the same way as colours and
                    // widths. Each token goes through ParseBorderStyle separately, even when two
                    // sides share it.
                    string[] arrThree =
                        value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    switch (arrThree.Length)
                    {
                        case 1:
                            {
                                // As with widths, only one token updates DefaultStyle as well.
                                this.DefaultStyle = this.RightStyle = this.LeftStyle = this.BottomStyle = this.TopStyle = this.ParseBorderStyle(arrThree[0]);
                                break;
                            }

                        case 2:
                            {
                                this.BottomStyle = this.TopStyle = this.ParseBorderStyle(arrThree[0]);
                                this.RightStyle = this.LeftStyle = this.ParseBorderStyle(arrThree[1]);
                                break;
                            }

                        case 3:
                            {
                                this.TopStyle = this.ParseBorderStyle(arrThree[0]);
                                this.RightStyle = this.LeftStyle = this.ParseBorderStyle(arrThree[1]);
                                this.BottomStyle = this.ParseBorderStyle(arrThree[2]);
                                break;
                            }

                        case 4:
                            {
                                this.TopStyle = this.ParseBorderStyle(arrThree[0]);
                                this.RightStyle = this.ParseBorderStyle(arrThree[1]);
                                this.BottomStyle = this.ParseBorderStyle(arrThree[2]);
                                this.LeftStyle = this.ParseBorderStyle(arrThree[3]);
                                break;
                            }
                    }
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.LeftStyle = this.ParseBorderStyle(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 28))
                {
                    this.RightStyle = this.ParseBorderStyle(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.TopStyle = this.ParseBorderStyle(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.BottomStyle = this.ParseBorderStyle(value);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    // Each ref argument points at this object's own field, so ParseSide writes the
                    // side's colour, width and style in place. A part missing from value leaves
                    // that field as it was.
                    this.ParseSide(value, ref this.BottomColor, ref this.BottomWidth, ref this.BottomStyle, converter);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.ParseSide(value, ref this.TopColor, ref this.TopWidth, ref this.TopStyle, converter);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.ParseSide(value, ref this.LeftColor, ref this.LeftWidth, ref this.LeftStyle, converter);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    this.ParseSide(value, ref this.RightColor, ref this.RightWidth, ref this.RightStyle, converter);
                }
                else if (key == spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 8))
                {
                    // The same value string is parsed five times: once for the default set and
                    // once for each side. All five sets end up with identical colour, width and
                    // style.
                    this.ParseSide(value, ref this.Color, ref this.DefaultWidth, ref this.DefaultStyle, converter);
                    this.ParseSide(value, ref this.BottomColor, ref this.BottomWidth, ref this.BottomStyle, converter);
                    this.ParseSide(value, ref this.RightColor, ref this.RightWidth, ref this.RightStyle, converter);
                    this.ParseSide(value, ref this.TopColor, ref this.TopWidth, ref this.TopStyle, converter);
                    this.ParseSide(value, ref this.LeftColor, ref this.LeftWidth, ref this.LeftStyle, converter);
                }
            }

        }

        /// <summary>
        /// Tokens are handled left to right, and each one is treated as a colour, a width or a
        /// style. A later token of the same kind overwrites an earlier one, so "1px 3px" leaves the
        /// width from 3px.
        /// </summary>
        private void ParseSide(string value, ref System.Drawing.Color color, ref float width, ref BorderStyle style, HtmlTableConverter converter)
        {
            // The list of strings that mark a token as a style name rather than a colour.
            string[] pa = { spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11) };

            // Split without RemoveEmptyEntries, so doubled spaces produce empty tokens. An empty
            // token that is not a length or a listed style goes to ColorParser.acic.
            string[] p1 = value.Split(' ');

            for (int pic = 0; pic < p1.Length; pic++)
            {
                if (p1[pic].StartsWith(spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11)))
                {
                    // Tokens longer than six characters, prefix included, are read as hexadecimal
                    // digits. Shorter ones go to ColorParser.acic.
                    if (p1[pic].Length > 6)
                    {
                        p1[pic] = p1[pic].Replace(spr6414.a("0b69f85c-9ab6-4f89-b3a0-d2f1504a8599", 11), string.Empty);
                        // After the prefix is removed, the first six characters are read as hex
                        // pairs. For example, "1a2b3c" gives r=26, g=43 and b=60. Fewer than six
                        // remaining characters make Substring throw, and non-hex characters make
                        // Int32.Parse throw FormatException.
                        int r = Int32.Parse(p1[pic].Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        int g = Int32.Parse(p1[pic].Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        int b = Int32.Parse(p1[pic].Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        color = System.Drawing.Color.FromArgb(r, g, b);
                    }
                    else
                    {
                        color = ColorParser.acic(p1[pic]);
                    }
                }
                else if (converter.IsLengthValue(p1[pic]))
                {
                    width = converter.ParseLengthValue(p1[pic]);
                    // A zero width forces the style to None. A later style token in the same value
                    // can set it again, because tokens are processed in order.
                    if (width == 0 && style != BorderStyle.None)
                    {
                        style = BorderStyle.None;
                    }
                }
                else
                {
                    // Scans the whole list with no early exit; a single match is enough to set the
                    // flag.
                    foreach (string q in pa)
                    {
                        if (p1[pic] == q)
                        {
                            this.pendingStyle = true;
                        }
                    }

                    if (this.pendingStyle)
                    {
                        style = this.ParseBorderStyle(p1[pic]);
                        this.pendingStyle = false;
                    }
                    else
                    {
                        // Any token that is not a prefixed colour, a length or a listed style
                        // falls through to ColorParser.acic as a colour.
                        color = ColorParser.acic(p1[pic]);
                    }
                }
            }

        }
    }

}
