/*
 * Translates border and formatting attribute strings into typed settings and applies them to table
 * rows and cells. ElementContext keeps loose attributes in an integer-keyed dictionary, which can
 * be cloned, and exposes one flag through GetExempt/SetExempt. BorderSettings gathers colour,
 * width and style for all sides and for each side. ParseBorders looks the property name up in a
 * shared static table and routes the value to the matching fields. ApplyRowBorders or
 * ApplyCellBorders then copy those fields onto the target format. Cell borders can also fall back
 * to the Parent settings when the cell sets nothing for all sides.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    /// <summary>
    /// Represents normal attributes of all related formatting inforamtion for both runs and paragraphs.
    /// </summary>
    internal partial class ElementContext
    {
        private bool fontSizeSet = true;
        /// <summary>
        /// Starts true, and every SetValue call sets it to false, whatever the key.
        /// </summary>
        private bool fontNameSet = true;
        private bool dirty = true;
        /// <summary>
        /// Starts with no parent. Clone hands the same instance to the copy.
        /// </summary>
        public BorderSettings Borders = new BorderSettings(null);

        /// <summary>
        /// Holds only an empty dictionary here; Clone replaces it with a copy of the source's
        /// entries.
        /// </summary>
        internal ElementContext()
        {
            values = new Dictionary<int, object>();
        }

        /// <summary>
        /// Key 20 must hold a boxed bool, which SetExempt stores. An absent key reads as false,
        /// while any other type stored under 20 makes the cast throw.
        /// </summary>
        public bool GetExempt()
        {
            if (this.HasFlag(20))
            {
                return (bool)values[20];
            }
            return false;
        }

        /// <summary>
        /// Adds or overwrites key 20, so HasFlag(20) is true afterwards even when value is false.
        /// </summary>
        public void SetExempt(bool value)
        {
            this.SetFlag(20, value);
        }

        /// <summary>
        /// 创建对象自身的副本。
        /// </summary>
        /// <returns></returns>
        public ElementContext Clone()
        {
            // The dictionary entries are copied into a new dictionary, so adding or removing keys
            // on the clone leaves the original unchanged.
            ElementContext context = new ElementContext();
            context.values = new Dictionary<int, object>(values);
            context.Enabled = Enabled;
            context.IsComplexScript = IsComplexScript;
            context.IsEastAsian = IsEastAsian;
            // Assigned by reference: both contexts share one BorderSettings, and a change made
            // through either one shows in both.
            context.Borders = Borders;
            return context;
        }

        /// <summary>
        /// Remoke dic entry
        /// </summary>
        /// <param name="index"></param>    
        internal void RemoveKey(int index)
        {
            // Dictionary.Remove returns false for a missing key and does not throw, so removing an
            // absent key is harmless.
            values.Remove(index);
        }

        /// <summary>
        /// Remove some attributes of the cell
        /// </summary>
        internal void ResetCellKeys()
        {
            // Drops keys 11 to 14 together, and each one may be absent.
            values.Remove(12);
            values.Remove(14);
            values.Remove(11);
            values.Remove(13);
        }

        /// <summary>
        /// Remove properties from values
        /// </summary>
        internal void ResetRowKeys()
        {
            // Removes keys 25, 30, 31 and 32 and leaves all other keys in place.
            values.Remove(25);
            values.Remove(30);
            values.Remove(31);
            values.Remove(32);
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="index">属性类型索引</param>
        /// <param name="value">属性值</param>
        private void SetFlag(int index, bool value)
        {
            // Inserts or overwrites, so repeated calls with the same index keep a single entry
            // holding the last value.
            if (!values.ContainsKey(index))
            {
                values.Add(index, value);
                return;
            }
            values[index] = value;
        }

        /// <summary>
        /// To check whether the dic contains the key
        /// </summary>
        /// <param name="index">The atrribute key.</param>
        /// <returns></returns>
        internal bool HasFlag(int index)
        {
            // Tests only that the key exists: a flag stored as false still returns true.
            if (values.ContainsKey(index))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Add entry to dic
        /// </summary>
        /// <param name="index">The atrribute key.</param>
        /// <param name="value">The atrribute value.</param>
        private void SetValue(int index, object value)
        {
            // Cleared before the store on every call, whether or not the key already exists.
            fontNameSet = false;
            if (!values.ContainsKey(index))
            {
                values.Add(index, value);
                return;
            }
            values[index] = value;
        }
    }

    /// <summary>
    /// Secondary class, used for processing properties of borders.
    /// </summary>
    internal partial class BorderSettings
    {
        public BorderStyle AllStyle;
        public BorderStyle TopStyle;
        public BorderStyle BottomStyle;
        public BorderStyle LeftStyle;
        public BorderStyle RightStyle;
        /// <summary>
        /// Read only by ApplyCellBorders, which uses it as a fallback when the cell sets no border
        /// for all sides. Clone copies the reference, not the parent's contents.
        /// </summary>
        public BorderSettings Parent;
        /// <summary>
        /// Set and cleared within a single loop pass of ParseBorderPart, so it never carries a
        /// value from one call to the next.
        /// </summary>
        private bool isPendingStyle;
        /// <summary>
        /// Color.Empty marks a colour that has not been set; the Apply methods test for it.
        /// </summary>
        public Color AllColor = Color.Empty;
        /// <summary>
        /// -1 marks a width that has not been set. ApplyRowBorders and ApplyCellBorders compare
        /// against exactly -1f.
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

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parent"></param>
        public BorderSettings(BorderSettings parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// 创建对象自身的深拷贝。
        /// </summary>
        /// <returns></returns>
        internal BorderSettings Clone()
        {
            // Every field is a value type apart from Parent, so the copy's sides are independent
            // of the source while both keep the same parent.
            BorderSettings settings = new BorderSettings(Parent);
            settings.AllColor = AllColor;
            settings.AllStyle = AllStyle;
            settings.AllWidth = AllWidth;
            settings.TopColor = TopColor;
            settings.TopStyle = TopStyle;
            settings.TopWidth = TopWidth;
            settings.BottomColor = BottomColor;
            settings.BottomStyle = BottomStyle;
            settings.BottomWidth = BottomWidth;
            settings.LeftColor = LeftColor;
            settings.LeftStyle = LeftStyle;
            settings.LeftWidth = LeftWidth;
            settings.RightColor = RightColor;
            settings.RightStyle = RightStyle;
            settings.RightWidth = RightWidth;
            return settings;
        }

        /// <summary>
        /// Sets the Properties of the borders.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="value"></param>
        internal void ParseBorders(string property, string value)
        {
            // Created for each call only to reach ParseBorderWidth and IsLengthValue, and disposed
            // when the method returns.
            using (HtmlImporter importer = new HtmlImporter())
            {
                // A null property returns without changing any field; the importer has already
                // been created by then.
                if (property == null)
                {
                    return;
                }
                // The name table is built once and stored in the static LookupTables.afwi, where
                // later calls share it. Each of the 20 keys maps to one case index from 0 to 19.
                if (LookupTables.afwi == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(20);
                    names.Add(ColumnCollection.b("", 11), 0);
                    names.Add(ColumnCollection.b("", 11), 1);
                    names.Add(ColumnCollection.b("", 11), 2);
                    names.Add(ColumnCollection.b("", 11), 3);
                    names.Add(ColumnCollection.b("", 11), 4);
                    names.Add(ColumnCollection.b("", 11), 5);
                    names.Add(ColumnCollection.b("", 11), 6);
                    names.Add(ColumnCollection.b("", 11), 7);
                    names.Add(ColumnCollection.b("", 11), 8);
                    names.Add(ColumnCollection.b("", 11), 9);
                    names.Add(ColumnCollection.b("", 11), 10);
                    names.Add(ColumnCollection.b("", 11), 11);
                    names.Add(ColumnCollection.b("", 11), 12);
                    names.Add(ColumnCollection.b("", 11), 13);
                    names.Add(ColumnCollection.b("", 11), 14);
                    names.Add(ColumnCollection.b("", 11), 15);
                    names.Add(ColumnCollection.b("", 11), 16);
                    names.Add(ColumnCollection.b("", 11), 17);
                    names.Add(ColumnCollection.b("", 11), 18);
                    names.Add(ColumnCollection.b("", 11), 19);
                    LookupTables.afwi = names;
                }
                int index;
                // Any property not in the table is ignored and no field changes.
                if (!LookupTables.afwi.TryGetValue(property, out index))
                {
                    return;
                }
                switch (index)
                {
                    case 0:
                        {
                            // Splitting drops empty entries, so runs of spaces count as one. One
                            // token sets all five colours; two give top/bottom then left/right;
                            // three give top, left/right, bottom; four give top, right, bottom,
                            // left. Zero tokens, or more than four, leave everything unchanged.
                            // For example, "a b c" sets Top from a, Left and Right from b, and
                            // Bottom from c. This case, like 5 and 10, calls Split, so value must
                            // be non-null here.
                            string[] colors = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            switch (colors.Length)
                            {
                                case 1:
                                    AllColor = ColorParser.ewr(colors[0]);
                                    RightColor = AllColor;
                                    LeftColor = AllColor;
                                    BottomColor = AllColor;
                                    TopColor = AllColor;
                                    break;
                                case 2:
                                    BottomColor = ColorParser.ewr(colors[0]);
                                    TopColor = BottomColor;
                                    RightColor = ColorParser.ewr(colors[1]);
                                    LeftColor = RightColor;
                                    break;
                                case 3:
                                    TopColor = ColorParser.ewr(colors[0]);
                                    RightColor = ColorParser.ewr(colors[1]);
                                    LeftColor = RightColor;
                                    BottomColor = ColorParser.ewr(colors[2]);
                                    break;
                                case 4:
                                    TopColor = ColorParser.ewr(colors[0]);
                                    RightColor = ColorParser.ewr(colors[1]);
                                    BottomColor = ColorParser.ewr(colors[2]);
                                    LeftColor = ColorParser.ewr(colors[3]);
                                    break;
                            }
                            break;
                        }
                    // Cases 1 to 4 set the colour of a single side and leave AllColor as it was.
                    case 1:
                        LeftColor = ColorParser.ewr(value);
                        break;
                    case 2:
                        RightColor = ColorParser.ewr(value);
                        break;
                    case 3:
                        TopColor = ColorParser.ewr(value);
                        break;
                    case 4:
                        BottomColor = ColorParser.ewr(value);
                        break;
                    case 5:
                        {
                            // Uses the same token layout as case 0, but for widths. Only a single
                            // token also updates AllWidth, which is the value the Apply methods
                            // test.
                            string[] widths = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            switch (widths.Length)
                            {
                                case 1:
                                    AllWidth = importer.ParseBorderWidth(widths[0]);
                                    RightWidth = AllWidth;
                                    LeftWidth = AllWidth;
                                    BottomWidth = AllWidth;
                                    TopWidth = AllWidth;
                                    break;
                                case 2:
                                    BottomWidth = importer.ParseBorderWidth(widths[0]);
                                    TopWidth = BottomWidth;
                                    RightWidth = importer.ParseBorderWidth(widths[1]);
                                    LeftWidth = RightWidth;
                                    break;
                                case 3:
                                    TopWidth = importer.ParseBorderWidth(widths[0]);
                                    RightWidth = importer.ParseBorderWidth(widths[1]);
                                    LeftWidth = RightWidth;
                                    BottomWidth = importer.ParseBorderWidth(widths[2]);
                                    break;
                                case 4:
                                    TopWidth = importer.ParseBorderWidth(widths[0]);
                                    RightWidth = importer.ParseBorderWidth(widths[1]);
                                    BottomWidth = importer.ParseBorderWidth(widths[2]);
                                    LeftWidth = importer.ParseBorderWidth(widths[3]);
                                    break;
                            }
                            break;
                        }
                    // Cases 6 to 9 set the width of a single side.
                    case 6:
                        LeftWidth = importer.ParseBorderWidth(value);
                        break;
                    case 7:
                        RightWidth = importer.ParseBorderWidth(value);
                        break;
                    case 8:
                        TopWidth = importer.ParseBorderWidth(value);
                        break;
                    case 9:
                        BottomWidth = importer.ParseBorderWidth(value);
                        break;
                    case 10:
                        {
                            // Uses the same layout again, for styles through ParseBorderStyle. As
                            // with colours and widths, only the one-token form writes AllStyle.
                            string[] styles = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            switch (styles.Length)
                            {
                                case 1:
                                    AllStyle = ParseBorderStyle(styles[0]);
                                    RightStyle = AllStyle;
                                    LeftStyle = AllStyle;
                                    BottomStyle = AllStyle;
                                    TopStyle = AllStyle;
                                    break;
                                case 2:
                                    BottomStyle = ParseBorderStyle(styles[0]);
                                    TopStyle = BottomStyle;
                                    RightStyle = ParseBorderStyle(styles[1]);
                                    LeftStyle = RightStyle;
                                    break;
                                case 3:
                                    TopStyle = ParseBorderStyle(styles[0]);
                                    RightStyle = ParseBorderStyle(styles[1]);
                                    LeftStyle = RightStyle;
                                    BottomStyle = ParseBorderStyle(styles[2]);
                                    break;
                                case 4:
                                    TopStyle = ParseBorderStyle(styles[0]);
                                    RightStyle = ParseBorderStyle(styles[1]);
                                    BottomStyle = ParseBorderStyle(styles[2]);
                                    LeftStyle = ParseBorderStyle(styles[3]);
                                    break;
                            }
                            break;
                        }
                    // Cases 11 to 14 set the style of a single side.
                    case 11:
                        LeftStyle = ParseBorderStyle(value);
                        break;
                    case 12:
                        RightStyle = ParseBorderStyle(value);
                        break;
                    case 13:
                        TopStyle = ParseBorderStyle(value);
                        break;
                    case 14:
                        BottomStyle = ParseBorderStyle(value);
                        break;
                    case 15:
                        // Cases 15 to 18 hand a value holding colour, width and style together for
                        // one side to ParseBorderPart, which writes that side's three fields by
                        // reference.
                        ParseBorderPart(value, ref BottomColor, ref BottomWidth, ref BottomStyle, importer);
                        break;
                    case 16:
                        ParseBorderPart(value, ref TopColor, ref TopWidth, ref TopStyle, importer);
                        break;
                    case 17:
                        ParseBorderPart(value, ref LeftColor, ref LeftWidth, ref LeftStyle, importer);
                        break;
                    case 18:
                        ParseBorderPart(value, ref RightColor, ref RightWidth, ref RightStyle, importer);
                        break;
                    case 19:
                        // The same text is parsed five times: once into the All fields and once
                        // into each side, so all ten targets end up with equal values.
                        ParseBorderPart(value, ref AllColor, ref AllWidth, ref AllStyle, importer);
                        ParseBorderPart(value, ref BottomColor, ref BottomWidth, ref BottomStyle, importer);
                        ParseBorderPart(value, ref RightColor, ref RightWidth, ref RightStyle, importer);
                        ParseBorderPart(value, ref TopColor, ref TopWidth, ref TopStyle, importer);
                        ParseBorderPart(value, ref LeftColor, ref LeftWidth, ref LeftStyle, importer);
                        break;
                }
            }
        }

        /// <summary>
        /// Sorts each space-separated token into colour, width or style and writes it through the
        /// ref arguments. Tokens are handled left to right, so a later token of the same kind
        /// replaces an earlier one. Any field that no token matches keeps its previous value.
        /// </summary>
        private void ParseBorderPart(string text, ref Color color, ref float width, ref BorderStyle style, HtmlImporter importer)
        {
            // Holds the ten names a token must equal exactly, case-sensitively, to be read as a
            // style rather than as a colour.
            string[] styleNames = new string[10];
            styleNames[0] = ColumnCollection.b("", 16);
            styleNames[1] = ColumnCollection.b("", 16);
            styleNames[2] = ColumnCollection.b("", 16);
            styleNames[3] = ColumnCollection.b("", 16);
            styleNames[4] = ColumnCollection.b("", 16);
            styleNames[5] = ColumnCollection.b("", 16);
            styleNames[6] = ColumnCollection.b("", 16);
            styleNames[7] = ColumnCollection.b("", 16);
            styleNames[8] = ColumnCollection.b("", 16);
            styleNames[9] = ColumnCollection.b("", 16);
            // Splitting here keeps empty entries, so two spaces in a row yield an empty token that
            // still passes through the checks below.
            string[] parts = text.Split(new char[] { ' ' });
            for (int i = 0; i < parts.Length; i++)
            {
                // The prefix test runs before the length and style tests, so a token with this
                // prefix is always taken as a colour.
                if (parts[i].StartsWith(ColumnCollection.b("", 16)))
                {
                    // Longer tokens have the prefix removed, and the first six remaining
                    // characters are read as three hex pairs. For example, "FF8000" gives red 255,
                    // green 128 and blue 0. Any characters after the sixth are ignored, and
                    // non-hex characters make int.Parse throw.
                    if (parts[i].Length > 6)
                    {
                        parts[i] = parts[i].Replace(ColumnCollection.b("", 16), string.Empty);
                        int red = int.Parse(parts[i].Substring(0, 2), NumberStyles.AllowHexSpecifier);
                        int green = int.Parse(parts[i].Substring(2, 2), NumberStyles.AllowHexSpecifier);
                        int blue = int.Parse(parts[i].Substring(4, 2), NumberStyles.AllowHexSpecifier);
                        color = Color.FromArgb(red, green, blue);
                    }
                    else
                    {
                        color = ColorParser.ewr(parts[i]);
                    }
                }
                else if (importer.IsLengthValue(parts[i]))
                {
                    // A token that IsLengthValue accepts becomes the width; the colour and style
                    // are not touched.
                    width = importer.ParseBorderWidth(parts[i]);
                }
                else
                {
                    // Scans every name without stopping early; one match is enough to mark the
                    // token as a style.
                    for (int j = 0; j < styleNames.Length; j++)
                    {
                        if (parts[i] == styleNames[j])
                        {
                            isPendingStyle = true;
                        }
                    }
                    // Resets the marker straight after use, so the next token starts unmarked.
                    if (isPendingStyle)
                    {
                        style = ParseBorderStyle(parts[i]);
                        isPendingStyle = false;
                    }
                    else
                    {
                        // A token matching none of the earlier checks is handed to ColorParser.ewr
                        // as a colour.
                        color = ColorParser.ewr(parts[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 设置边框
        /// </summary>
        /// <param name="rowFormat"></param>
        internal void ApplyRowBorders(RowFormat rowFormat)
        {
            // An unset overall width marks all six row borders, including the vertical and
            // horizontal inner ones, as having no style. The AllStyle block below can still assign
            // a style to them afterwards.
            if (AllWidth == -1f)
            {
                rowFormat.Borders.Left.HasNoneStyle = true;
                rowFormat.Borders.Right.HasNoneStyle = true;
                rowFormat.Borders.Top.HasNoneStyle = true;
                rowFormat.Borders.Bottom.HasNoneStyle = true;
                rowFormat.Borders.Vertical.HasNoneStyle = true;
                rowFormat.Borders.Horizontal.HasNoneStyle = true;
            }
            else
            {
                // When an overall width is given, the borders get that width and Outset, plus
                // Silver when no colour was set. For example, AllWidth 2 with nothing else set
                // gives width 2, Outset and Silver.
                MakeBorder(rowFormat.Borders, AllWidth);
                MakeBorder(rowFormat.Borders, BorderStyle.Outset);
                if (AllColor == Color.Empty)
                {
                    MakeBorder(rowFormat.Borders, Color.Silver);
                }
            }
            // An explicit overall style replaces Outset and resets the colour to Silver. If no
            // width was set, it also assigns width 1.
            if (AllStyle != BorderStyle.None)
            {
                MakeBorder(rowFormat.Borders, AllStyle);
                MakeBorder(rowFormat.Borders, Color.Silver);
                if (AllWidth == -1f)
                {
                    MakeBorder(rowFormat.Borders, 1f);
                }
            }
            // Comes after the Silver defaults above, so an explicit overall colour is the last
            // colour applied to all borders.
            if (AllColor != Color.Empty)
            {
                MakeBorder(rowFormat.Borders, AllColor);
            }
            // The per-side values are applied last, after the all-side settings, and each side
            // takes its own style, width and colour.
            MakeBorder(rowFormat.Borders.Top, TopStyle, TopWidth, TopColor);
            MakeBorder(rowFormat.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
            MakeBorder(rowFormat.Borders.Left, LeftStyle, LeftWidth, LeftColor);
            MakeBorder(rowFormat.Borders.Right, RightStyle, RightWidth, RightColor);
        }

        /// <summary>
        /// 设置边框
        /// </summary>
        /// <param name="cellFormat"></param>
        internal void ApplyCellBorders(CellFormat cellFormat)
        {
            // Stays true only while neither an overall width nor an overall style is set, and only
            // then may the borders be inherited from Parent.
            bool flag = true;
            if (AllWidth != -1f)
            {
                flag = false;
                // An overall width is applied only together with an overall style. Width on its
                // own just clears the flag and adds no border.
                if (AllStyle != BorderStyle.None)
                {
                    MakeBorder(cellFormat.Borders, AllWidth);
                    MakeBorder(cellFormat.Borders, BorderStyle.Outset);
                }
            }
            // Runs after the width block, so AllStyle replaces the Outset set there, and the
            // colour becomes Silver. Width becomes 1 if no width was given.
            if (AllStyle != BorderStyle.None)
            {
                flag = false;
                MakeBorder(cellFormat.Borders, AllStyle);
                MakeBorder(cellFormat.Borders, Color.Silver);
                if (AllWidth == -1f)
                {
                    MakeBorder(cellFormat.Borders, 1f);
                }
            }
            if (AllColor != Color.Empty)
            {
                MakeBorder(cellFormat.Borders, AllColor);
            }
            MakeBorder(cellFormat.Borders.Top, TopStyle, TopWidth, TopColor);
            MakeBorder(cellFormat.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
            MakeBorder(cellFormat.Borders.Left, LeftStyle, LeftWidth, LeftColor);
            MakeBorder(cellFormat.Borders.Right, RightStyle, RightWidth, RightColor);
            // Inheritance is skipped when the cell has an overall width or style of its own, or
            // when there is no parent.
            if (!flag || Parent == null)
            {
                return;
            }
            // Each side whose own style is None is rebuilt through Resolve. Resolve receives the
            // cell's value for that side, the parent's value for the same side and the parent's
            // overall value, separately for colour, width and style.
            if (TopStyle == BorderStyle.None)
            {
                Color topColor = Resolve(TopColor, Parent.TopColor, Parent.AllColor);
                float topWidth = Resolve(TopWidth, Parent.TopWidth, Parent.AllWidth);
                BorderStyle topStyle = Resolve(TopStyle, Parent.TopStyle, Parent.AllStyle);
                MakeBorder(cellFormat.Borders.Top, topStyle, topWidth, topColor);
            }
            if (BottomStyle == BorderStyle.None)
            {
                Color bottomColor = Resolve(BottomColor, Parent.BottomColor, Parent.AllColor);
                float bottomWidth = Resolve(BottomWidth, Parent.BottomWidth, Parent.AllWidth);
                BorderStyle bottomStyle = Resolve(BottomStyle, Parent.BottomStyle, Parent.AllStyle);
                MakeBorder(cellFormat.Borders.Bottom, bottomStyle, bottomWidth, bottomColor);
            }
            if (LeftStyle == BorderStyle.None)
            {
                Color leftColor = Resolve(LeftColor, Parent.LeftColor, Parent.AllColor);
                float leftWidth = Resolve(LeftWidth, Parent.LeftWidth, Parent.AllWidth);
                BorderStyle leftStyle = Resolve(LeftStyle, Parent.LeftStyle, Parent.AllStyle);
                MakeBorder(cellFormat.Borders.Left, leftStyle, leftWidth, leftColor);
            }
            if (RightStyle == BorderStyle.None)
            {
                Color rightColor = Resolve(RightColor, Parent.RightColor, Parent.AllColor);
                float rightWidth = Resolve(RightWidth, Parent.RightWidth, Parent.AllWidth);
                BorderStyle rightStyle = Resolve(RightStyle, Parent.RightStyle, Parent.AllStyle);
                MakeBorder(cellFormat.Borders.Right, rightStyle, rightWidth, rightColor);
            }
        }
    }
}
