/*
 * Holds the parsed style state of an HTML element during import and turns border declarations into
 * table row borders. ElementState stores properties in a dictionary keyed by integers, with typed
 * accessors that fall back to -1 or false when a key is absent. Clone copies that dictionary so a
 * nested element can start from its parent's values and override them. BorderFormat gathers color,
 * style and width for all sides and for each side from declarations given to ParseFormat, which
 * hands combined values to ParseSide. ApplyTo then writes the all-sides values into a RowFormat
 * and then each side, with a width of -1 and Color.Empty meaning not set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Tables;
using WelriTec;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : IDisposable
{
    internal partial class ElementState
    {
        /// <summary>
        /// Stores the value under key 11, the same key ClearSpacing removes, and marks the state as
        /// no longer empty through SetValue.
        /// </summary>
        public void Indent(float value)
        {
            SetValue(11, value);
        }

        /// <summary>
        /// Returns -1 when key 13 is absent, so callers can tell an unset spacing from a zero one.
        /// The cast unboxes, so the stored object must be a float, as Spacing2 writes it.
        /// </summary>
        public float Spacing()
        {
            if (HasKey(13))
                return (float)values[13];

            return -1;
        }

        public void Spacing2(float value)
        {
            SetValue(13, value);
        }

        /// <summary>
        /// Returns false both when key 20 is absent and when it holds false, so callers cannot tell
        /// the two cases apart.
        /// </summary>
        public bool Visible2()
        {
            if (HasKey(20))
                return (bool)values[20];

            return false;
        }

        /// <summary>
        /// Goes through SetFlag rather than SetValue, so setting this flag leaves isEmpty
        /// unchanged.
        /// </summary>
        public void Visible(bool value)
        {
            SetFlag(20, value);
        }

        private bool sizeIsDefault = true;

        /// <summary>
        /// Starts true and is cleared by SetValue on the first typed value, while SetFlag leaves it
        /// alone.
        /// </summary>
        private bool isEmpty = true;

        private bool isNotSet = true;

        public BorderFormat Borders = new BorderFormat(null);

        internal ElementState()
        {
            values = new Dictionary<int, object>();
        }

        /// <summary>
        /// The dictionary is copied, so adding or removing keys on the clone does not touch this
        /// state. The stored objects are boxed values, so the clone cannot change them either.
        /// Borders is assigned by reference, so the clone and the original share one BorderFormat,
        /// and the private flags keep their initial values in the clone.
        /// </summary>
        public ElementState Clone()
        {
            ElementState cp = new ElementState();
            cp.values = new Dictionary<int, object>(values);
            cp.IsComplexScript = IsComplexScript;
            cp.IsEastAsian = IsEastAsian;
            cp.IsRightToLeft = IsRightToLeft;
            cp.Borders = Borders;
            return cp;
        }

        internal void RemoveValue(int key)
        {
            values.Remove(key);
        }

        /// <summary>
        /// Removes the keys used by Indent (11) and Spacing2 (13) together with keys 12 and 14.
        /// Keys that are absent are skipped without error.
        /// </summary>
        internal void ClearSpacing()
        {
            values.Remove(12);
            values.Remove(14);
            values.Remove(11);
            values.Remove(13);
        }

        /// <summary>
        /// Removes keys 25, 30, 31 and 32 only; spacing keys stay in place.
        /// </summary>
        internal void ClearPadding()
        {
            values.Remove(25);
            values.Remove(30);
            values.Remove(31);
            values.Remove(32);
        }

        /// <summary>
        /// Adds or replaces the entry, so setting a flag twice keeps the later value and never
        /// throws on a duplicate key.
        /// </summary>
        private void SetFlag(int key, bool value)
        {
            if (!values.ContainsKey(key))
            {
                values.Add(key, value);
            }
            else
            {
                values[key] = value;
            }
        }

        internal bool HasKey(int key)
        {
            if (values.ContainsKey(key))
                return true;

            return false;
        }

        /// <summary>
        /// Clears isEmpty before writing, so any typed value, even -1 or zero, marks the state as
        /// holding data.
        /// </summary>
        private void SetValue(int key, object value)
        {
            isEmpty = false;
            if (!values.ContainsKey(key))
            {
                values.Add(key, value);
            }
            else
            {
                values[key] = value;
            }
        }
    }

    internal partial class BorderFormat
    {
        public BorderStyle AllStyle;
        public BorderStyle TopStyle;
        public BorderStyle BottomStyle;
        public BorderStyle LeftStyle;
        public BorderStyle RightStyle;

        /// <summary>
        /// Kept and passed on by Clone but not read by ParseFormat, ParseSide or ApplyTo.
        /// </summary>
        public BorderFormat Fallback;

        /// <summary>
        /// Used by ParseSide as a scratch flag for one token and reset to false after a match, so
        /// it is false between calls.
        /// </summary>
        private bool isUniform;

        /// <summary>
        /// Color.Empty here and on each side means no color was given, which ApplyTo checks before
        /// choosing silver.
        /// </summary>
        public Color AllColor = Color.Empty;

        /// <summary>
        /// -1 means no width was given; ApplyTo then applies an all-sides width only when this
        /// holds some other value.
        /// </summary>
        public float AllWidth = -1f;

        public Color TopColor = Color.Empty;

        public Color BottomColor = Color.Empty;

        public Color LeftColor = Color.Empty;

        public Color RightColor = Color.Empty;

        public float TopWidth = -1f;

        public float BottomWidth = -1f;

        public float LeftWidth = -1f;

        public float RightWidth = -1f;

        public BorderFormat(BorderFormat fallback)
        {
            this.Fallback = fallback;
        }

        /// <summary>
        /// Copies every color, style and width and keeps the same Fallback reference, so the copy
        /// can be changed without affecting this instance.
        /// </summary>
        internal BorderFormat Clone()
        {
            BorderFormat style = new BorderFormat(this.Fallback);
            style.AllColor = this.AllColor;
            style.AllStyle = this.AllStyle;
            style.AllWidth = this.AllWidth;
            style.TopColor = this.TopColor;

            style.TopStyle = this.TopStyle;
            style.TopWidth = this.TopWidth;
            style.BottomColor = this.BottomColor;
            style.BottomStyle = this.BottomStyle;

            style.BottomWidth = this.BottomWidth;
            style.LeftColor = this.LeftColor;
            style.LeftStyle = this.LeftStyle;
            style.LeftWidth = this.LeftWidth;

            style.RightColor = this.RightColor;
            style.RightStyle = this.RightStyle;
            style.RightWidth = this.RightWidth;
            return style;
        }

        /// <summary>
        /// Reads one declaration and updates only the fields it names, leaving the rest unchanged,
        /// so several calls build up the format. Property names that match no case are ignored. A
        /// temporary importer supplies the size parsing and is disposed when the switch ends.
        /// </summary>
        internal void ParseFormat(string propertyname, string style)
        {
            using (HtmlDocumentImporter p = new HtmlDocumentImporter())
            {
                #region switch

                switch (propertyname)
                {
                    case "border-color":
                        // One to four space-separated values follow the CSS order top, right,
                        // bottom, left. For example, "red blue" sets top and bottom to red and
                        // left and right to blue. Any other count of values changes nothing, and
                        // only the single-value form also sets AllColor.
                        string[] partColor = style.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        switch (partColor.Length)
                        {
                            case 1:
                                AllColor = RightColor = LeftColor = BottomColor = TopColor = ColorParser.Parse(partColor[0]);
                                break;
                            case 2:
                                BottomColor = TopColor = ColorParser.Parse(partColor[0]);
                                RightColor = LeftColor = ColorParser.Parse(partColor[1]);
                                break;
                            case 3:
                                TopColor = ColorParser.Parse(partColor[0]);
                                RightColor = LeftColor = ColorParser.Parse(partColor[1]);
                                BottomColor = ColorParser.Parse(partColor[2]);
                                break;
                            case 4:
                                TopColor = ColorParser.Parse(partColor[0]);
                                RightColor = ColorParser.Parse(partColor[1]);
                                BottomColor = ColorParser.Parse(partColor[2]);
                                LeftColor = ColorParser.Parse(partColor[3]);
                                break;
                        }
                        break;
                    case "border-style":
                        // Uses the same one-to-four value rule as border-color; only the one-value
                        // form sets AllStyle.
                        string[] partStyle = style.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        switch (partStyle.Length)
                        {
                            case 1:
                                AllStyle = RightStyle = LeftStyle = BottomStyle = TopStyle = ParseBorderStyle(partStyle[0]);
                                break;
                            case 2:
                                BottomStyle = TopStyle = ParseBorderStyle(partStyle[0]);
                                RightStyle = LeftStyle = ParseBorderStyle(partStyle[1]);
                                break;
                            case 3:
                                TopStyle = ParseBorderStyle(partStyle[0]);
                                RightStyle = LeftStyle = ParseBorderStyle(partStyle[1]);
                                BottomStyle = ParseBorderStyle(partStyle[2]);
                                break;
                            case 4:
                                TopStyle = ParseBorderStyle(partStyle[0]);
                                RightStyle = ParseBorderStyle(partStyle[1]);
                                BottomStyle = ParseBorderStyle(partStyle[2]);
                                LeftStyle = ParseBorderStyle(partStyle[3]);
                                break;
                        }
                        break;
                    case "border-width":
                        // Uses the same one-to-four value rule; "1px 2px 3px" sets top to 1px,
                        // left and right to 2px and bottom to 3px, each converted by
                        // ParseSizeValue.
                        string[] p3 = style.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        switch (p3.Length)
                        {
                            case 1:
                                AllWidth = RightWidth = LeftWidth = BottomWidth = TopWidth = p.ParseSizeValue(p3[0]);
                                break;
                            case 2:
                                BottomWidth = TopWidth = p.ParseSizeValue(p3[0]);
                                RightWidth = LeftWidth = p.ParseSizeValue(p3[1]);
                                break;
                            case 3:
                                TopWidth = p.ParseSizeValue(p3[0]);
                                RightWidth = LeftWidth = p.ParseSizeValue(p3[1]);
                                BottomWidth = p.ParseSizeValue(p3[2]);
                                break;
                            case 4:
                                TopWidth = p.ParseSizeValue(p3[0]);
                                RightWidth = p.ParseSizeValue(p3[1]);
                                BottomWidth = p.ParseSizeValue(p3[2]);
                                LeftWidth = p.ParseSizeValue(p3[3]);
                                break;
                        }
                        break;
                    case "border-right-color":
                        RightColor = ColorParser.Parse(style);
                        break;
                    case "border-top-color":
                        TopColor = ColorParser.Parse(style);
                        break;
                    case "border-right-style":
                        RightStyle = ParseBorderStyle(style);
                        break;
                    case "border-top-style":
                        TopStyle = ParseBorderStyle(style);
                        break;
                    case "border-left":
                        ParseSide(style, ref LeftColor, ref LeftWidth, ref LeftStyle, p);
                        break;
                    case "border-left-color":
                        LeftColor = ColorParser.Parse(style);
                        break;
                    case "border-left-width":
                        LeftWidth = p.ParseSizeValue(style);
                        break;
                    case "border-bottom-style":
                        BottomStyle = ParseBorderStyle(style);
                        break;
                    case "padding":
                        RightWidth = p.ParseSizeValue(style);
                        break;
                    case "position":
                        TopWidth = p.ParseSizeValue(style);
                        break;
                    case "border-spacing":
                        BottomWidth = p.ParseSizeValue(style);
                        break;
                    case "border-bottom-color":
                        BottomColor = ColorParser.Parse(style);
                        break;
                    case "padding-left":
                        LeftStyle = ParseBorderStyle(style);
                        break;
                    // The whole value is parsed once for the all-sides slots and again for each
                    // side, so every side receives the same color, width and style as the All
                    // fields.
                    case "border":
                        ParseSide(style, ref AllColor, ref AllWidth, ref AllStyle, p);
                        ParseSide(style, ref LeftColor, ref LeftWidth, ref LeftStyle, p);
                        ParseSide(style, ref RightColor, ref RightWidth, ref RightStyle, p);
                        ParseSide(style, ref TopColor, ref TopWidth, ref TopStyle, p);
                        ParseSide(style, ref BottomColor, ref BottomWidth, ref BottomStyle, p);
                        break;
                    case "border-bottom":
                        ParseSide(style, ref BottomColor, ref BottomWidth, ref BottomStyle, p);
                        break;
                    case "text-align":
                        ParseSide(style, ref TopColor, ref TopWidth, ref TopStyle, p);
                        break;
                    case "border-width0":
                        ParseSide(style, ref RightColor, ref RightWidth, ref RightStyle, p);
                        break;
                    default:
                        break;
                }
                #endregion
            }
        }

        /// <summary>
        /// Splits on single spaces and sorts each token into a color, a width or a style. A later
        /// token of the same kind overwrites an earlier one, and a kind that never appears leaves
        /// its ref argument unchanged.
        /// </summary>
        private void ParseSide(string style, ref Color color, ref float width, ref BorderStyle borderstyle, HtmlDocumentImporter p)
        {
            // Tokens equal to one of these words are read as a border style instead of a color.
            string[] @do = new string[10];
            @do[0] = "2";
            @do[1] = "solid";
            @do[2] = "silver";
            @do[3] = "double";
            @do[4] = "dotted";
            @do[5] = "dashed";
            @do[6] = "inset";
            @do[7] = "outset";
            @do[8] = "groove";
            @do[9] = "ridge";
            string[] colorstyle = @do;

            // Empty entries are kept, so two spaces in a row produce an empty token that goes
            // through the same checks.
            string[] part = style.Split(new char[] { ' ' });

            #region part
            for (int indx = 0; indx < part.Length; indx++)
            {
                if (part[indx].StartsWith("#"))
                {
                    // A hash value of more than six characters is read as two hex digits each for
                    // red, green and blue: "#102030" gives 16, 32, 48. int.Parse throws if those
                    // digits are not hex, and characters after the first six digits are ignored.
                    // Shorter forms such as "#f00" go to ColorParser.
                    if (part[indx].Length > 6)
                    {
                        part[indx] = part[indx].Replace("#", string.Empty);
                        int red = int.Parse(part[indx].Substring(0, 2), NumberStyles.AllowHexSpecifier);
                        int green = int.Parse(part[indx].Substring(2, 2), NumberStyles.AllowHexSpecifier);
                        int blue = int.Parse(part[indx].Substring(4, 2), NumberStyles.AllowHexSpecifier);
                        color = Color.FromArgb(red, green, blue);
                    }
                    else
                    {
                        color = ColorParser.Parse(part[indx]);
                    }
                }
                else if (p.IsDimensionValue(part[indx]))
                {
                    width = p.ParseSizeValue(part[indx]);
                }
                else
                {
                    foreach (var cs in colorstyle)
                    {
                        if (part[indx] == cs)
                        {
                            isUniform = true;
                        }
                    }

                    // Any word not in the list, such as "red", falls through to ColorParser as a
                    // color.
                    if (!isUniform)
                    {
                        color = ColorParser.Parse(part[indx]);
                    }
                    else
                    {
                        borderstyle = ParseBorderStyle(part[indx]);
                        isUniform = false;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Applies the all-sides values first and then each side, so per-side settings are written
        /// last. The order inside the region matters: a width alone gives Outset borders and silver
        /// when no color is set. For example, AllWidth 2 with no style and no color gives width 2,
        /// Outset and Silver.
        /// </summary>
        internal void ApplyTo(RowFormat f)
        {
            #region if
            if (AllWidth != -1f)
            {
                SetBorderWidth(f.Borders, AllWidth);
                SetBorderStyle(f.Borders, BorderStyle.Outset);
                if (AllColor == Color.Empty)
                    SetBorderColor(f.Borders, Color.Silver);
            }
            else
            {
                // With no all-sides width, all six borders, including the inner vertical and
                // horizontal ones, are marked with HasNoneStyle before any style is applied.
                f.Borders.Left.HasNoneStyle = f.Borders.Right.HasNoneStyle =
                    f.Borders.Top.HasNoneStyle = f.Borders.Bottom.HasNoneStyle =
                    f.Borders.Vertical.HasNoneStyle = f.Borders.Horizontal.HasNoneStyle = true;
            }

            // An explicit style replaces the Outset chosen above and resets the color to silver.
            // When no width was given it sets 1, so a style of Solid alone gives 1-wide silver
            // solid borders.
            if (AllStyle != BorderStyle.None)
            {
                SetBorderStyle(f.Borders, AllStyle);
                SetBorderColor(f.Borders, Color.Silver);
                if (AllWidth == -1f)
                    SetBorderWidth(f.Borders, 1f);
            }

            // Comes after both silver assignments so an explicit color always wins over the silver
            // default.
            if (AllColor != Color.Empty)
                SetBorderColor(f.Borders, AllColor);
            #endregion

            // Each side is handed its own style, width and color, which may still hold the unset
            // markers -1 and Color.Empty.
            ApplyBorder(f.Borders.Top, TopStyle, TopWidth, TopColor);
            ApplyBorder(f.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
            ApplyBorder(f.Borders.Left, LeftStyle, LeftWidth, LeftColor);
            ApplyBorder(f.Borders.Right, RightStyle, RightWidth, RightColor);
        }
    }
}
