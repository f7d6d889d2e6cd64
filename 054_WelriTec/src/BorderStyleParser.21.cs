/*
 * Translates parsed border settings onto a cell's border format. Each setting uses a "not set"
 * marker: -1 for widths, Color.Empty for colors and BorderStyle.None for styles. ApplyCellBorders
 * applies the settings in a fixed order. The whole-box width, style and color come first, then
 * each side through ApplyBorder, so a side's own values override the whole-box ones. When no
 * whole-box width or style was given, sides without a style take their color from the Fallback
 * set. ParseBorderStyle turns a style name into a BorderStyle through a lazily built static lookup
 * table.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Rendering;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
internal partial class BorderStyleParser : ConverterBase, System.IDisposable {
    internal partial class BorderSet {
        internal void ApplyCellBorders(CellFormat format)
        {
            Color empty;
            Color color;
            Color empty2;
            Color empty3;
            // Stays true only when neither a whole-box width nor a whole-box style was given; the
            // Fallback color pass below runs only in that case.
            bool flag = true;
            if (AllWidth != -1f)
            {
                flag = false;
                SetBordersWidth(format.Borders, AllWidth);
                // A width given without a style would leave the lines with no visible type, so
                // Outset is assumed; a whole-box style set below replaces it.
                SetBordersStyle(format.Borders, BorderStyle.Outset);
            }
            if (AllBorderStyle != BorderStyle.None)
            {
                flag = false;
                SetBordersStyle(format.Borders, AllBorderStyle);
                // Starts the lines as Silver so a style without a color still draws; AllColor or a
                // side color set later replaces it.
                SetBordersColor(format.Borders, Color.Silver);
                if (AllWidth == -1f)
                {
                    SetBordersWidth(format.Borders, 1f);
                }
            }
            if (AllColor != Color.Empty)
            {
                SetBordersColor(format.Borders, AllColor);
            }
            ApplyBorder(format.Borders.Top, TopStyle, TopWidth, TopColor);
            ApplyBorder(format.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
            ApplyBorder(format.Borders.Left, LeftStyle, LeftWidth, LeftColor);
            ApplyBorder(format.Borders.Right, RightStyle, RightWidth, RightColor);
            // Sides that have a style keep the colors ApplyBorder already gave them; only unstyled
            // sides are recolored below.
            if (!flag || Fallback == null)
            {
                return;
            }
            if (TopStyle == BorderStyle.None)
            {
                // The color is chosen as the side's own, then the fallback's matching side, then
                // the fallback's whole-box color. With style None, ApplyBorder sets only the color
                // and, if TopWidth is set, the type None.
                empty = BlendBorderColor(TopColor, Fallback.TopColor, Fallback.AllColor);
                ApplyBorder(format.Borders.Top, BorderStyle.None, TopWidth, empty);
            }
            if (BottomStyle == BorderStyle.None)
            {
                color = BlendBorderColor(BottomColor, Fallback.BottomColor, Fallback.AllColor);
                ApplyBorder(format.Borders.Bottom, BorderStyle.None, BottomWidth, color);
            }
            if (LeftStyle == BorderStyle.None)
            {
                empty2 = BlendBorderColor(LeftColor, Fallback.LeftColor, Fallback.AllColor);
                ApplyBorder(format.Borders.Left, BorderStyle.None, LeftWidth, empty2);
            }
            if (RightStyle == BorderStyle.None)
            {
                empty3 = BlendBorderColor(RightColor, Fallback.RightColor, Fallback.AllColor);
                ApplyBorder(format.Borders.Right, BorderStyle.None, RightWidth, empty3);
            }
        }

        /// <summary>
        /// Returns the first of the three colors that is not Color.Empty; if all three are empty,
        /// Color.Empty comes back and the caller leaves the border color unchanged.
        /// </summary>
        private Color BlendBorderColor(Color own, Color inherited, Color fallback)
        {
            if (own != Color.Empty)
            {
                return own;
            }
            if (inherited != Color.Empty)
            {
                return inherited;
            }
            return fallback;
        }

        /// <summary>
        /// Merges one side's values into its border; each unset value leaves what the whole-box
        /// pass wrote. For example, style Single, width -1 and an empty color give type Single,
        /// color Silver and width 1. Style None, width 2 and an empty color set the type to None
        /// and the color to Silver, and leave the line width alone.
        /// </summary>
        private void ApplyBorder(Border border, BorderStyle style, float width, Color color)
        {
            if (width != -1f)
            {
                if (style != BorderStyle.None)
                {
                    border.LineWidth = width;
                }
                // A given width also writes the style, even when it is None, so a side with a
                // width but no style loses any whole-box style.
                border.BorderType = style;
                if (color == Color.Empty)
                {
                    border.Color = Color.Silver;
                }
            }
            if (style != BorderStyle.None)
            {
                border.BorderType = style;
                border.Color = Color.Silver;
                if (width == -1f)
                {
                    border.LineWidth = 1f;
                }
            }
            if (color != Color.Empty)
            {
                border.Color = color;
            }
        }

        /// <summary>
        /// Sets the outer lines and the inner horizontal and vertical lines alike; the two helpers
        /// below do the same for color and style.
        /// </summary>
        private void SetBordersWidth(Borders borders, float width)
        {
            borders.LineWidth = width;
            borders.Horizontal.LineWidth = width;
            borders.Vertical.LineWidth = width;
        }

        private void SetBordersColor(Borders borders, Color color)
        {
            borders.Color = color;
            borders.Horizontal.Color = color;
            borders.Vertical.Color = color;
        }

        private void SetBordersStyle(Borders borders, BorderStyle style)
        {
            borders.BorderType = style;
            borders.Horizontal.BorderType = style;
            borders.Vertical.BorderType = style;
        }

        private BorderStyle ParseBorderStyle(string name)
        {
            string text;
            // Lookup is case-insensitive because the keys are compared against the lowercased
            // name.
            if ((text = name.ToLower()) == null)
            {
                return BorderStyle.None;
            }
            // The table is built once on first use and stored in a static field; later calls, from
            // any instance, reuse it.
            if (LookupTables.wfs == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                int key = 19;
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u0002\u001a\u001e\f<+\u0010\r:&\u0011", key), 0);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\f\b\u0006\u000b3{\n&%\u001f", key), 1);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u0005\u0007\b\u0002\b+\u000e\u0000", key), 2);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\r\u001d\u0005\u000f)*\t!9", key), 3);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u0011\u000b\u0011\f,.\u0013&\u00047", key), 4);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u0006\u0000\f\u000f:+\t \"", key), 5);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u0000\u0018\b.%\r", key), 6);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u0007\u0019\u0005\u0010*", key), 7);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u000e\u001d\u00041,\u0005", key), 8);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("\u0002\u001f\u0001(%\u0004", key), 9);
                LookupTables.wfs = dictionary;
            }
            int index;
            // Names not in the table give BorderStyle.None, the same result as an explicit "no
            // border" entry, so callers cannot tell the two apart.
            if (!LookupTables.wfs.TryGetValue(text, out index))
            {
                return BorderStyle.None;
            }
            switch (index)
            {
                case 0:
                    return BorderStyle.DashLargeGap;
                case 2:
                    return BorderStyle.Double;
                case 6:
                    return BorderStyle.Emboss3D;
                case 7:
                    return BorderStyle.Single;
                case 3:
                    return BorderStyle.Engrave3D;
                case 5:
                    return BorderStyle.Outset;
                case 8:
                // Two distinct table entries both mean no border.
                case 9:
                    return BorderStyle.None;
                case 1:
                    return BorderStyle.Dot;
                case 4:
                    return BorderStyle.Inset;
            }
            return BorderStyle.None;
        }
    }

    internal enum HtmlPageBreak
    {
        Auto,
        Always,
        Avoid,
        Left,
        Right
    }

    internal enum ThreeState
    {
        False,
        True,
        Unknown
    }
}
