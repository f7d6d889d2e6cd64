/*
 * Holds imported block formatting and border settings and turns border attribute text into
 * per-side values. FormatSnapshot keeps alignment, spacing, padding, margin, width, height and a
 * suppression flag in a dictionary keyed by integer slots, and each getter returns a fixed default
 * when its slot is absent. BorderProperties takes attribute/value string pairs through
 * ParseBorderSpec, which looks the attribute up in a lazily built static table and spreads
 * one-to-four-value shorthands across the four sides. Combined per-side specs go through
 * ParseSide, which sorts each token into color, width or style. Once all specs are parsed,
 * ApplyBorders writes the collected values onto a RowFormat.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    internal partial class FormatSnapshot
    {
        /// <summary>
        /// Reads slot 10 and falls back to Left when the slot was never set.
        /// </summary>
        public HorizontalAlignment GetAlignment()
        {
            if (this.HasValue(10))
                return (HorizontalAlignment)this.propertyValues[10];
            return HorizontalAlignment.Left;
        }

        public void SetAlignment(HorizontalAlignment value)
        {
            this.StoreValue(10, (object)value);
        }

        /// <summary>
        /// The stored object is unboxed as float, so slot 12 must only ever receive a boxed float
        /// (as SetSpacing does), or the cast throws InvalidCastException.
        /// </summary>
        public float GetSpacing()
        {
            return this.HasValue(12) ? (float)this.propertyValues[12] : 0f;
        }

        public void SetSpacing(float value)
        {
            this.StoreValue(12, (object)value);
        }

        public float GetPadding()
        {
            return this.HasValue(15) ? (float)this.propertyValues[15] : 0f;
        }

        public void SetPadding(float value)
        {
            this.StoreValue(15, (object)value);
        }

        public float GetMargin()
        {
            return this.HasValue(14) ? (float)this.propertyValues[14] : 0f;
        }

        public void SetMargin(float value)
        {
            this.StoreValue(14, (object)value);
        }

        public float GetWidth()
        {
            return this.HasValue(11) ? (float)this.propertyValues[11] : 0f;
        }

        public void SetWidth(float value)
        {
            this.StoreValue(11, (object)value);
        }

        /// <summary>
        /// Unlike the other sizes, height defaults to -1 rather than 0, so callers can tell "not
        /// set" apart from an explicit zero height.
        /// </summary>
        public float GetHeight()
        {
            return this.HasValue(13) ? (float)this.propertyValues[13] : -1f;
        }

        public void SetHeight(float value)
        {
            this.StoreValue(13, (object)value);
        }

        public bool GetIsSuppressed()
        {
            if (this.HasValue(20))
                return (bool)this.propertyValues[20];
            return false;
        }

        /// <summary>
        /// Setting true first empties the whole dictionary, so a suppressed snapshot keeps only
        /// slot 20. For example, after SetWidth(5) then SetIsSuppressed(true), GetWidth returns 0
        /// again. Setting false keeps every other stored value.
        /// </summary>
        public void SetIsSuppressed(bool value)
        {
            if (value)
            {
                this.propertyValues.Clear();
            }
            this.StoreFlag(20, value);
        }

        /// <summary>
        /// Starts with a null base spec; Duplicate copies this reference, so a snapshot and its
        /// copies share one BorderProperties object.
        /// </summary>
        public BorderProperties borders = new BorderProperties(null);

        internal FormatSnapshot()
        {
            this.propertyValues = new Dictionary<int, object>();
        }

        /// <summary>
        /// The value dictionary is copied into a new one, so later sets on the copy do not change
        /// the original. The borders object is shared, though, so border edits on either snapshot
        /// show up in both.
        /// </summary>
        public FormatSnapshot Duplicate()
        {
            FormatSnapshot copy = new FormatSnapshot();
            copy.propertyValues = new Dictionary<int, object>(this.propertyValues);
            copy.IsSealed = this.IsSealed;
            copy.IsDirty = this.IsDirty;
            copy.IsVisible = this.IsVisible;
            copy.borders = this.borders;
            return copy;
        }

        /// <summary>
        /// Adds the slot or overwrites it, so the most recent set always wins.
        /// </summary>
        private void StoreFlag(int index, bool value)
        {
            if (!this.propertyValues.ContainsKey(index))
            {
                this.propertyValues.Add(index, value);
            }
            else
            {
                this.propertyValues[index] = value;
            }
        }

        /// <summary>
        /// Only tests whether the slot exists; a slot set to a value equal to the default still
        /// counts as present.
        /// </summary>
        internal bool HasValue(int propIndex)
        {
            if (this.propertyValues.ContainsKey(propIndex))
                return true;
            return false;
        }

        private void StoreValue(int index, object value)
        {
            if (!this.propertyValues.ContainsKey(index))
            {
                this.propertyValues.Add(index, value);
            }
            else
            {
                this.propertyValues[index] = value;
            }
        }
    }

    internal partial class BorderProperties
    {
        /// <summary>
        /// Static and shared by all instances; it is filled on the first ParseBorderSpec call and
        /// maps an attribute name to the case index 0–19 used by the switch below.
        /// </summary>
        private static Dictionary<string, int> borderPropertyKeys;

        /// <summary>
        /// The All* fields are written only by the single-value shorthand cases and are read by
        /// ApplyBorders as whole-table defaults.
        /// </summary>
        public BorderStyle AllBorderStyle;
        public BorderStyle TopBorderStyle;
        public BorderStyle BottomBorderStyle;
        public BorderStyle LeftBorderStyle;
        public BorderStyle RightBorderStyle;
        public BorderProperties BaseSpec;
        /// <summary>
        /// Scratch flag used only inside ParseSide to mark that the current token matched a style
        /// name; it is reset right after use.
        /// </summary>
        bool isInheriting = false;
        public Color AllColor = Color.Empty;
        /// <summary>
        /// -1 marks a width that was never parsed, and Color.Empty does the same for colors;
        /// ApplyBorders checks for these markers.
        /// </summary>
        public float AllWidth = -1;
        public Color TopColor = Color.Empty;
        public Color BottomColor = Color.Empty;
        public Color LeftColor = Color.Empty;
        public Color RightColor = Color.Empty;
        public float TopWidth = -1;
        public float BottomWidth = -1;
        public float LeftWidth = -1;
        public float RightWidth = -1;

        /// <summary>
        /// Stores the given spec as BaseSpec; FormatSnapshot passes null here.
        /// </summary>
        public BorderProperties(BorderProperties bf)
        {
            this.BaseSpec = bf;
        }

        /// <summary>
        /// Each call creates its own HtmlImporter, used only for width parsing and disposed when
        /// the using block ends, even on an early return.
        /// </summary>
        internal void ParseBorderSpec(string sAttributes, string sValues)
        {
            using (HtmlImporter importer = new HtmlImporter())
            {
                // A null attribute leaves every field unchanged.
                if (sAttributes == null)
                    return;
                if (borderPropertyKeys == null)
                {
                    Dictionary<string, int> keys = new Dictionary<string, int>(20);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 0);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 1);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 2);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 3);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 4);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 5);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 6);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 7);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 8);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 9);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 10);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 11);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 12);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 13);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 14);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 15);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 16);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 17);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 18);
                    keys.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 16), 19);
                    borderPropertyKeys = keys;
                }
                int index;
                // The lookup uses the default string comparer, so it is case-sensitive; an
                // attribute that is not in the table returns without changing anything.
                if (!borderPropertyKeys.TryGetValue(sAttributes, out index))
                    return;
                string[] members = null;
                switch (index)
                {
                    case 0:
                        // Splitting with RemoveEmptyEntries drops repeated spaces, so a value with
                        // two tokens separated by several spaces still yields 2 members.
                        members = sValues.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // Count-based shorthand: 1 value sets all sides, 2 values set top/bottom
                        // then left/right, 3 values set top, left/right, bottom, and 4 values go
                        // clockwise as top, right, bottom, left. With five or more values nothing
                        // changes. Only the one-value form also sets AllColor.
                        switch (members.Length)
                        {
                            case 1:
                                TopColor = BottomColor = LeftColor = RightColor = AllColor = ColorParser.ParseColor(members[0]);
                                break;
                            case 2:
                                TopColor = BottomColor = ColorParser.ParseColor(members[0]);
                                LeftColor = RightColor = ColorParser.ParseColor(members[1]);
                                break;
                            case 3:
                                TopColor = ColorParser.ParseColor(members[0]);
                                LeftColor = RightColor = ColorParser.ParseColor(members[1]);
                                BottomColor = ColorParser.ParseColor(members[2]);
                                break;
                            case 4:
                                TopColor = ColorParser.ParseColor(members[0]);
                                RightColor = ColorParser.ParseColor(members[1]);
                                BottomColor = ColorParser.ParseColor(members[2]);
                                LeftColor = ColorParser.ParseColor(members[3]);
                                break;
                            default: break;
                        }
                        break;
                    // The single-side cases pass the whole unsplit value string to the parser.
                    case 1:
                        LeftColor = ColorParser.ParseColor(sValues);
                        break;
                    case 2:
                        RightColor = ColorParser.ParseColor(sValues);
                        break;
                    case 3:
                        TopColor = ColorParser.ParseColor(sValues);
                        break;
                    case 4:
                        BottomColor = ColorParser.ParseColor(sValues);
                        break;
                    case 5:
                        // Same 1–4 value layout as the color case, with widths parsed by the
                        // importer; for example "1 3" gives top and bottom width from "1" and left
                        // and right from "3", and AllWidth stays -1.
                        members = sValues.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        switch (members.Length)
                        {
                            case 1:
                                TopWidth = BottomWidth = LeftWidth = RightWidth = AllWidth = importer.ParseBorderWidth(members[0]);
                                break;
                            case 2:
                                TopWidth = BottomWidth = importer.ParseBorderWidth(members[0]);
                                LeftWidth = RightWidth = importer.ParseBorderWidth(members[1]);
                                break;
                            case 3:
                                TopWidth = importer.ParseBorderWidth(members[0]);
                                LeftWidth = RightWidth = importer.ParseBorderWidth(members[1]);
                                BottomWidth = importer.ParseBorderWidth(members[2]);
                                break;
                            case 4:
                                TopWidth = importer.ParseBorderWidth(members[0]);
                                RightWidth = importer.ParseBorderWidth(members[1]);
                                BottomWidth = importer.ParseBorderWidth(members[2]);
                                LeftWidth = importer.ParseBorderWidth(members[3]);
                                break;
                            default: break;
                        }
                        break;
                    case 6:
                        LeftWidth = importer.ParseBorderWidth(sValues);
                        break;
                    case 7:
                        RightWidth = importer.ParseBorderWidth(sValues);
                        break;
                    case 8:
                        TopWidth = importer.ParseBorderWidth(sValues);
                        break;
                    case 9:
                        BottomWidth = importer.ParseBorderWidth(sValues);
                        break;
                    case 10:
                        // Same 1–4 value layout for styles; only a single value sets
                        // AllBorderStyle, which ApplyBorders later applies to the whole table.
                        members = sValues.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        switch (members.Length)
                        {
                            case 1:
                                TopBorderStyle = BottomBorderStyle = LeftBorderStyle = RightBorderStyle = AllBorderStyle = ParseBorderStyle(members[0]);
                                break;
                            case 2:
                                TopBorderStyle = BottomBorderStyle = ParseBorderStyle(members[0]);
                                LeftBorderStyle = RightBorderStyle = ParseBorderStyle(members[1]);
                                break;
                            case 3:
                                TopBorderStyle = ParseBorderStyle(members[0]);
                                LeftBorderStyle = RightBorderStyle = ParseBorderStyle(members[1]);
                                BottomBorderStyle = ParseBorderStyle(members[2]);
                                break;
                            case 4:
                                TopBorderStyle = ParseBorderStyle(members[0]);
                                RightBorderStyle = ParseBorderStyle(members[1]);
                                BottomBorderStyle = ParseBorderStyle(members[2]);
                                LeftBorderStyle = ParseBorderStyle(members[3]);
                                break;
                            default: break;
                        }
                        break;
                    case 11:
                        LeftBorderStyle = ParseBorderStyle(sValues);
                        break;
                    case 12:
                        RightBorderStyle = ParseBorderStyle(sValues);
                        break;
                    case 13:
                        TopBorderStyle = ParseBorderStyle(sValues);
                        break;
                    case 14:
                        BottomBorderStyle = ParseBorderStyle(sValues);
                        break;
                    case 15:
                        // Cases 15–18 parse a combined color/width/style value for one side,
                        // writing through ref into that side's fields.
                        this.ParseSide(sValues, ref this.BottomColor, ref this.BottomWidth, ref this.BottomBorderStyle, importer);
                        break;
                    case 16:
                        this.ParseSide(sValues, ref this.TopColor, ref this.TopWidth, ref this.TopBorderStyle, importer);
                        break;
                    case 17:
                        this.ParseSide(sValues, ref this.LeftColor, ref this.LeftWidth, ref this.LeftBorderStyle, importer);
                        break;
                    case 18:
                        this.ParseSide(sValues, ref this.RightColor, ref this.RightWidth, ref this.RightBorderStyle, importer);
                        break;
                    // Parses the same combined value once for each side, so all four sides end up
                    // with identical values, though AllColor, AllWidth and AllBorderStyle stay
                    // unset.
                    case 19:
                        this.ParseSide(sValues, ref this.BottomColor, ref this.BottomWidth, ref this.BottomBorderStyle, importer);
                        this.ParseSide(sValues, ref this.RightColor, ref this.RightWidth, ref this.RightBorderStyle, importer);
                        this.ParseSide(sValues, ref this.TopColor, ref this.TopWidth, ref this.TopBorderStyle, importer);
                        this.ParseSide(sValues, ref this.LeftColor, ref this.LeftWidth, ref this.LeftBorderStyle, importer);
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Tokens are handled left to right and each one overwrites its target, so if a value has
        /// two color tokens the last one wins.
        /// </summary>
        private void ParseSide(string values, ref Color color, ref float width, ref BorderStyle bstyle, HtmlImporter importer)
        {
            string[] styleNames = new string[]
            {
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                Spire.CompoundFile.Doc.ClipboardData.b("", 11)
            };
            // This split keeps empty entries, so consecutive spaces produce empty tokens; these
            // reach the final branch and are passed to ColorParser.
            string[] members = values.Split(new char[] { ' ' });
            for (int count = 0; count < members.Length; count++)
            {
                // A token that starts with the marker string is treated as a color.
                if (members[count].StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 11)))
                {
                    // For longer tokens the marker is removed and the next six characters are read
                    // as two-hex-digit red, green and blue pairs; for example, a remainder of
                    // FF8000 gives red 255, green 128 and blue 0. A non-hex pair makes int.Parse
                    // throw FormatException, and fewer than six remaining characters make
                    // Substring throw.
                    if (members[count].Length > 6)
                    {
                        members[count] = members[count].Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 11), string.Empty);
                        int red = int.Parse(members[count].Substring(0, 2), NumberStyles.AllowHexSpecifier);
                        int green = int.Parse(members[count].Substring(2, 2), NumberStyles.AllowHexSpecifier);
                        int blue = int.Parse(members[count].Substring(4, 2), NumberStyles.AllowHexSpecifier);
                        color = Color.FromArgb(red, green, blue);
                    }
                    else
                    {
                        color = ColorParser.ParseColor(members[count]);
                    }
                }
                else if (importer.HasUnitSuffix(members[count]))
                {
                    width = importer.ParseBorderWidth(members[count]);
                }
                else
                {
                    // Compares exactly against each of the ten style names; any match sets the
                    // flag.
                    foreach (string styleName in styleNames)
                    {
                        if (members[count] == styleName)
                            this.isInheriting = true;
                    }
                    // A matched token becomes the style, and the flag is cleared so the next token
                    // starts fresh; a token that is not a style name falls back to being parsed as
                    // a color.
                    if (this.isInheriting)
                    {
                        bstyle = ParseBorderStyle(members[count]);
                        this.isInheriting = false;
                    }
                    else
                    {
                        color = ColorParser.ParseColor(members[count]);
                    }
                }
            }
        }

        /// <summary>
        /// The order of steps decides which value wins: table-wide defaults come first, then the
        /// all-sides style, then the all-sides color, and the per-side values are applied last so
        /// they override everything before them.
        /// </summary>
        internal void ApplyBorders(RowFormat f)
        {
            // With no single-value width, all six borders (including the inner vertical and
            // horizontal ones) are first marked as having no style; otherwise every border gets
            // that width with an Outset style. For example, AllWidth 2 and no color gives 2-wide
            // Outset silver borders.
            if (AllWidth == -1)
            {
                f.Borders.Left.HasNoneStyle = true;
                f.Borders.Right.HasNoneStyle = true;
                f.Borders.Top.HasNoneStyle = true;
                f.Borders.Bottom.HasNoneStyle = true;
                f.Borders.Vertical.HasNoneStyle = true;
                f.Borders.Horizontal.HasNoneStyle = true;
            }
            else
            {
                SetBorderWidth(f.Borders, AllWidth);
                SetBorderStyle(f.Borders, BorderStyle.Outset);
                if (AllColor == Color.Empty)
                    SetBorderColor(f.Borders, Color.Silver);
            }
            // An explicit all-sides style replaces the Outset default and resets the color to
            // silver; if no all-sides width was parsed, the width becomes 1.
            if (AllBorderStyle != BorderStyle.None)
            {
                SetBorderStyle(f.Borders, AllBorderStyle);
                SetBorderColor(f.Borders, Color.Silver);
                if (AllWidth == -1)
                    SetBorderWidth(f.Borders, 1f);
            }
            // Runs after the silver defaults above, so an explicitly parsed all-sides color always
            // replaces them.
            if (AllColor != Color.Empty)
                SetBorderColor(f.Borders, AllColor);
            // Each side is passed its own parsed style, width and color, which may still hold the
            // unset markers.
            ApplySingleBorder(f.Borders.Top, TopBorderStyle, TopWidth, TopColor);
            ApplySingleBorder(f.Borders.Bottom, BottomBorderStyle, BottomWidth, BottomColor);
            ApplySingleBorder(f.Borders.Left, LeftBorderStyle, LeftWidth, LeftColor);
            ApplySingleBorder(f.Borders.Right, RightBorderStyle, RightWidth, RightColor);
        }
    }
}
