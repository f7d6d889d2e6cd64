/*
 * Collects border settings for a table row from style key/value pairs and later writes them onto a
 * RowFormat. Parse looks each key up in a lazily built static table that maps it to one of twenty
 * cases. These set the color, width or style of one side, set all four sides in shorthand form, or
 * hand a combined per-side value to ParseBorder. Results accumulate in the instance fields, where
 * a width of -1 and Color.Empty mean unset, so every pair is parsed before ApplyTo runs. ApplyTo
 * first lays down whole-row settings from the aggregate fields and then passes each side's own
 * values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
    internal partial class HtmlStyleReader
    {
        internal partial class WordAttributeReaderEx
        {
            /// <summary>
            /// Shared by every instance and filled on the first Parse call with a non-null key;
            /// maps each recognized property key to the case index used by the switch in Parse.
            /// </summary>
            private static Dictionary<string, int> propertyIndexes;

            /// <summary>
            /// Aggregate style for all sides; only the one-value style shorthand (case 10) sets it,
            /// and ApplyTo treats anything other than BorderStyle.None as a request to style every
            /// border.
            /// </summary>
            public BorderStyle border;
            public BorderStyle bottomBorder;
            public BorderStyle leftBorder;
            public WordAttributeReaderEx parent;
            public BorderStyle rightBorder;
            public BorderStyle topBorder;
            /// <summary>
            /// Scratch flag for ParseBorder: set when a token matches a known style name and
            /// cleared right after that token is converted, so it never carries over to the next
            /// token.
            /// </summary>
            private bool isBorderStyle;
            /// <summary>
            /// Aggregate color and width are set only by the one-value shorthands (cases 0 and 5);
            /// Color.Empty and -1 mean not given, and ApplyTo branches on exactly these sentinels.
            /// </summary>
            public Color borderColor = Color.Empty;
            public float borderWidth = -1f;
            /// <summary>
            /// Per-side values start at the same unset sentinels and are overwritten by
            /// side-specific keys, by the shorthands, or by ParseBorder.
            /// </summary>
            public Color topColor = Color.Empty;
            public Color bottomColor = Color.Empty;
            public Color leftColor = Color.Empty;
            public Color rightColor = Color.Empty;
            public float topWidth = -1f;
            public float bottomWidth = -1f;
            public float leftWidth = -1f;
            public float rightWidth = -1f;

            public WordAttributeReaderEx(WordAttributeReaderEx parent)
            {
                this.parent = parent;
            }

            internal void Parse(string key, string val)
            {
                int i = 9;

                // A fresh reader supplies ParseLength and IsLength for width values and is
                // disposed when Parse returns, on every path including the early returns.
                using (HtmlStyleReader reader = new HtmlStyleReader())
                {
                    // A null key is ignored without touching any field.
                    if (key == null)
                    {
                        return;
                    }

                    // Built once and then reused; the capacity of 20 matches the twenty entries,
                    // indices 0 to 19, one per switch case.
                    if (propertyIndexes == null)
                    {
                        Dictionary<string, int> indexes = new Dictionary<string, int>(20);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 0);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 1);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 2);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 3);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 4);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 5);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 6);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 7);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 8);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 9);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 10);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 11);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 12);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 13);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 14);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 15);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 16);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 17);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 18);
                        indexes.Add(WelriTec.BookmarkStart.b("", i), 19);
                        propertyIndexes = indexes;
                    }

                    int index;
                    // Keys not in the table are ignored, so unrelated style properties pass
                    // through with no effect.
                    if (!propertyIndexes.TryGetValue(key, out index))
                    {
                        return;
                    }

                    string[] values;
                    switch (index)
                    {
                        // Color shorthand: the value is split on spaces with empty entries
                        // dropped, then assigned in top, right, bottom, left order with
                        // repetition. Example: "red blue" gives top and bottom red, left and right
                        // blue; three values set top, then left and right, then bottom. Only a
                        // single value also sets the aggregate borderColor, and zero or more than
                        // four values change nothing.
                        case 0:
                            values = val.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            switch (values.Length)
                            {
                                case 1:
                                    this.borderColor = this.rightColor = this.leftColor = this.bottomColor = this.topColor = Utility.GetColor(values[0]);
                                    break;
                                case 2:
                                    this.bottomColor = this.topColor = Utility.GetColor(values[0]);
                                    this.rightColor = this.leftColor = Utility.GetColor(values[1]);
                                    break;
                                case 3:
                                    this.topColor = Utility.GetColor(values[0]);
                                    this.rightColor = this.leftColor = Utility.GetColor(values[1]);
                                    this.bottomColor = Utility.GetColor(values[2]);
                                    break;
                                case 4:
                                    this.topColor = Utility.GetColor(values[0]);
                                    this.rightColor = Utility.GetColor(values[1]);
                                    this.bottomColor = Utility.GetColor(values[2]);
                                    this.leftColor = Utility.GetColor(values[3]);
                                    break;
                            }
                            return;

                        // Cases 1 to 4 set one side's color from the whole value.
                        case 1:
                            this.leftColor = Utility.GetColor(val);
                            return;

                        case 2:
                            this.rightColor = Utility.GetColor(val);
                            return;

                        case 3:
                            this.topColor = Utility.GetColor(val);
                            return;

                        case 4:
                            this.bottomColor = Utility.GetColor(val);
                            return;

                        // Width shorthand with the same one-to-four value layout as case 0, each
                        // token read by ParseLength; only the one-value form fills borderWidth,
                        // which ApplyTo checks.
                        case 5:
                            values = val.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            switch (values.Length)
                            {
                                case 1:
                                    this.borderWidth = this.rightWidth = this.leftWidth = this.bottomWidth = this.topWidth = reader.ParseLength(values[0]);
                                    break;
                                case 2:
                                    this.bottomWidth = this.topWidth = reader.ParseLength(values[0]);
                                    this.rightWidth = this.leftWidth = reader.ParseLength(values[1]);
                                    break;
                                case 3:
                                    this.topWidth = reader.ParseLength(values[0]);
                                    this.rightWidth = this.leftWidth = reader.ParseLength(values[1]);
                                    this.bottomWidth = reader.ParseLength(values[2]);
                                    break;
                                case 4:
                                    this.topWidth = reader.ParseLength(values[0]);
                                    this.rightWidth = reader.ParseLength(values[1]);
                                    this.bottomWidth = reader.ParseLength(values[2]);
                                    this.leftWidth = reader.ParseLength(values[3]);
                                    break;
                            }
                            return;

                        // Cases 6 to 9 set one side's width.
                        case 6:
                            this.leftWidth = reader.ParseLength(val);
                            return;

                        case 7:
                            this.rightWidth = reader.ParseLength(val);
                            return;

                        case 8:
                            this.topWidth = reader.ParseLength(val);
                            return;

                        case 9:
                            this.bottomWidth = reader.ParseLength(val);
                            return;

                        // Style shorthand in the same layout, each token mapped through
                        // GetBorderStyle; only the one-value form sets the aggregate border field.
                        case 10:
                            values = val.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            switch (values.Length)
                            {
                                case 1:
                                    this.border = this.rightBorder = this.leftBorder = this.bottomBorder = this.topBorder = GetBorderStyle(values[0]);
                                    break;
                                case 2:
                                    this.bottomBorder = this.topBorder = GetBorderStyle(values[0]);
                                    this.rightBorder = this.leftBorder = GetBorderStyle(values[1]);
                                    break;
                                case 3:
                                    this.topBorder = GetBorderStyle(values[0]);
                                    this.rightBorder = this.leftBorder = GetBorderStyle(values[1]);
                                    this.bottomBorder = GetBorderStyle(values[2]);
                                    break;
                                case 4:
                                    this.topBorder = GetBorderStyle(values[0]);
                                    this.rightBorder = GetBorderStyle(values[1]);
                                    this.bottomBorder = GetBorderStyle(values[2]);
                                    this.leftBorder = GetBorderStyle(values[3]);
                                    break;
                            }
                            return;

                        // Cases 11 to 14 set one side's style.
                        case 11:
                            this.leftBorder = GetBorderStyle(val);
                            return;

                        case 12:
                            this.rightBorder = GetBorderStyle(val);
                            return;

                        case 13:
                            this.topBorder = GetBorderStyle(val);
                            return;

                        case 14:
                            this.bottomBorder = GetBorderStyle(val);
                            return;

                        // Cases 15 to 18 read a combined value of color, width and style tokens
                        // for one side; case 15 and the first step of case 19 both target the
                        // bottom side.
                        case 15:
                            ParseBorder(val, ref this.bottomColor, ref this.bottomWidth, ref this.bottomBorder, reader);
                            return;

                        case 16:
                            ParseBorder(val, ref this.topColor, ref this.topWidth, ref this.topBorder, reader);
                            return;

                        case 17:
                            ParseBorder(val, ref this.leftColor, ref this.leftWidth, ref this.leftBorder, reader);
                            return;

                        case 18:
                            ParseBorder(val, ref this.rightColor, ref this.rightWidth, ref this.rightBorder, reader);
                            return;

                        // The same combined value is parsed four times, once per side, so every
                        // side gets the same tokens. The aggregate fields are left untouched, so
                        // unless another key set borderWidth it stays -1 and ApplyTo first flags
                        // every border none-style before the side values are passed.
                        case 19:
                            ParseBorder(val, ref this.bottomColor, ref this.bottomWidth, ref this.bottomBorder, reader);
                            ParseBorder(val, ref this.rightColor, ref this.rightWidth, ref this.rightBorder, reader);
                            ParseBorder(val, ref this.topColor, ref this.topWidth, ref this.topBorder, reader);
                            ParseBorder(val, ref this.leftColor, ref this.leftWidth, ref this.leftBorder, reader);
                            return;
                    }
                }
            }

            /// <summary>
            /// Reads space-separated tokens in any order and writes each recognized token into the
            /// ref targets, so a later token of the same kind overrides an earlier one. Tokens with
            /// the prefix below are colors and tokens IsLength accepts are widths. Names found in
            /// styleNames are styles, and anything else falls back to a color lookup.
            /// </summary>
            private void ParseBorder(string val, ref Color color, ref float width, ref BorderStyle style, HtmlStyleReader reader)
            {
                int i = 3;
                // Ten style names, compared exactly and case-sensitively against each token; the
                // array is rebuilt on every call.
                string[] styleNames = new string[]
                {
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i),
                    WelriTec.BookmarkStart.b("", i)
                };
                // Split without removing empty entries, so doubled spaces give empty tokens that
                // still go through the checks below.
                string[] parts = val.Split(new char[] { ' ' });

                for (int index = 0; index < parts.Length; index++)
                {
                    // A token with this prefix is a color. If it is longer than six characters,
                    // the prefix is stripped and the next six characters are read as hex pairs;
                    // otherwise the whole token goes to Utility.GetColor.
                    if (parts[index].StartsWith(WelriTec.BookmarkStart.b("", i)))
                    {
                        if (parts[index].Length > 6)
                        {
                            parts[index] = parts[index].Replace(WelriTec.BookmarkStart.b("", i), string.Empty);
                            // Example: if the stripped token is "1A2B3C", red = 0x1A = 26, green =
                            // 0x2B = 43 and blue = 0x3C = 60, giving an opaque color. Characters
                            // past the sixth are ignored, Replace removes every occurrence of the
                            // prefix and not only the leading one, and non-hex digits make
                            // int.Parse throw a FormatException.
                            int red = int.Parse(parts[index].Substring(0, 2), NumberStyles.AllowHexSpecifier);
                            int green = int.Parse(parts[index].Substring(2, 2), NumberStyles.AllowHexSpecifier);
                            int blue = int.Parse(parts[index].Substring(4, 2), NumberStyles.AllowHexSpecifier);
                            color = Color.FromArgb(red, green, blue);
                        }
                        else
                        {
                            color = Utility.GetColor(parts[index]);
                        }
                    }
                    else if (reader.IsLength(parts[index]))
                    {
                        width = reader.ParseLength(parts[index]);
                    }
                    else
                    {
                        // The loop keeps scanning after a match; the flag only records whether any
                        // name matched.
                        for (int n = 0; n < styleNames.Length; n++)
                        {
                            if (parts[index] == styleNames[n])
                            {
                                this.isBorderStyle = true;
                            }
                        }

                        if (this.isBorderStyle)
                        {
                            style = GetBorderStyle(parts[index]);
                            this.isBorderStyle = false;
                        }
                        else
                        {
                            // A token that is neither a prefixed color, a length nor a known style
                            // name is taken as a color name.
                            color = Utility.GetColor(parts[index]);
                        }
                    }
                }
            }

            /// <summary>
            /// Writes the accumulated values onto the row's borders in a fixed order: aggregate
            /// width, then aggregate style, then aggregate color, then each side, so later steps
            /// overwrite earlier ones. Example: with borderWidth set and no color, every border
            /// gets that width, Outset and Silver. A one-value style then replaces Outset and
            /// reapplies Silver, and a parsed borderColor finally replaces Silver.
            /// </summary>
            internal void ApplyTo(RowFormat rf)
            {
                // No aggregate width, so all six borders, including the inner Vertical and
                // Horizontal lines, are flagged none-style.
                if (this.borderWidth == -1f)
                {
                    rf.Borders.Left.HasNoneStyle = true;
                    rf.Borders.Right.HasNoneStyle = true;
                    rf.Borders.Top.HasNoneStyle = true;
                    rf.Borders.Bottom.HasNoneStyle = true;
                    rf.Borders.Vertical.HasNoneStyle = true;
                    rf.Borders.Horizontal.HasNoneStyle = true;
                }
                else
                {
                    this.Apply(rf.Borders, this.borderWidth);
                    this.Apply(rf.Borders, BorderStyle.Outset);
                    // Silver is the fallback only when no aggregate color was parsed.
                    if (this.borderColor == Color.Empty)
                    {
                        this.Apply(rf.Borders, Color.Silver);
                    }
                }

                // Runs after the width branch and replaces the Outset style chosen there; Silver
                // is forced again, and a width of 1 is supplied when no aggregate width exists.
                if (this.border != BorderStyle.None)
                {
                    this.Apply(rf.Borders, this.border);
                    this.Apply(rf.Borders, Color.Silver);
                    if (this.borderWidth == -1f)
                    {
                        this.Apply(rf.Borders, 1f);
                    }
                }

                // Applied after both Silver defaults so a parsed aggregate color wins.
                if (this.borderColor != Color.Empty)
                {
                    this.Apply(rf.Borders, this.borderColor);
                }

                // Per-side values come last, after every whole-row step, and are passed even when
                // still at their unset sentinels (-1 width, Color.Empty).
                this.Apply(rf.Borders.Top, this.topBorder, this.topWidth, this.topColor);
                this.Apply(rf.Borders.Bottom, this.bottomBorder, this.bottomWidth, this.bottomColor);
                this.Apply(rf.Borders.Left, this.leftBorder, this.leftWidth, this.leftColor);
                this.Apply(rf.Borders.Right, this.rightBorder, this.rightWidth, this.rightColor);
            }
        }
    }
}
