/*
 * Turns the border settings held by a BorderFormat into the borders of a CellFormat. Throughout
 * the class, a width of -1, Color.Empty and BorderStyle.None each mean "not set". ApplyCellBorders
 * works in a fixed order: it first applies the shorthand All values to the whole border set, then
 * the per-side values, and finally side values taken from the Fallback format when no shorthand
 * width or style exists. The Pick helpers choose the first set value among child, parent and
 * default, and ApplyBorder writes one side. ParseBorderStyle maps a lower-cased style name to a
 * BorderStyle through a lookup table that is built lazily and shared.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter
{
    internal partial class BorderFormat
    {
        /// <summary>
        /// Applies the borders to the cell format.
        /// </summary>
        /// <param name="cellFormat">The cell format.</param>
        internal void ApplyCellBorders(CellFormat cellFormat)
        {
            // This stays true only when neither AllWidth nor AllStyle is set; AllColor on its own
            // does not stop the fallback pass.
            bool useFallback = true;
            // A width of 0 counts as set here; only -1 means unset.
            if (AllWidth != -1f)
            {
                useFallback = false;
                if (AllStyle != BorderStyle.None)
                {
                    // The width goes to the outer lines and to the inner horizontal and vertical
                    // lines, but only when a shorthand style is also present.
                    SetBorderWidth(cellFormat.Borders, AllWidth);
                    SetBorderStyle(cellFormat.Borders, BorderStyle.Outset);
                }
            }
            if (AllStyle != BorderStyle.None)
            {
                useFallback = false;
                // This block runs in every case where the block above assigned Outset, so the
                // style that remains on the set is AllStyle.
                SetBorderStyle(cellFormat.Borders, AllStyle);
                // Silver is the default color; a set AllColor replaces it just below.
                SetBorderColor(cellFormat.Borders, Color.Silver);
                if (AllWidth == -1f)
                {
                    // A shorthand style with no width gets a line width of 1.
                    SetBorderWidth(cellFormat.Borders, 1f);
                }
            }
            if (AllColor != Color.Empty)
            {
                SetBorderColor(cellFormat.Borders, AllColor);
            }
            // Per-side values run after the shorthand, so a set side value overrides it; a side
            // with width -1, style None and color Empty leaves the shorthand result untouched.
            ApplyBorder(cellFormat.Borders.Top, TopStyle, TopWidth, TopColor);
            ApplyBorder(cellFormat.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
            ApplyBorder(cellFormat.Borders.Left, LeftStyle, LeftWidth, LeftColor);
            ApplyBorder(cellFormat.Borders.Right, RightStyle, RightWidth, RightColor);
            // The fallback pass needs a non-null Fallback and no shorthand width or style on this
            // format.
            if (!useFallback || Fallback == null)
            {
                return;
            }
            if (TopStyle == BorderStyle.None)
            {
                Color color = PickColor(TopColor, Fallback.TopColor, Fallback.AllColor);
                float width = PickWidth(TopWidth, Fallback.TopWidth, Fallback.AllWidth);
                BorderStyle style = PickStyle(TopStyle, Fallback.TopStyle, Fallback.AllStyle);
                ApplyBorder(cellFormat.Borders.Top, style, width, color);
            }
            if (BottomStyle == BorderStyle.None)
            {
                Color color = PickColor(BottomColor, Fallback.BottomColor, Fallback.AllColor);
                float width = PickWidth(BottomWidth, Fallback.BottomWidth, Fallback.AllWidth);
                BorderStyle style = PickStyle(BottomStyle, Fallback.BottomStyle, Fallback.AllStyle);
                ApplyBorder(cellFormat.Borders.Bottom, style, width, color);
            }
            if (LeftStyle == BorderStyle.None)
            {
                Color color = PickColor(LeftColor, Fallback.LeftColor, Fallback.AllColor);
                float width = PickWidth(LeftWidth, Fallback.LeftWidth, Fallback.AllWidth);
                BorderStyle style = PickStyle(LeftStyle, Fallback.LeftStyle, Fallback.AllStyle);
                ApplyBorder(cellFormat.Borders.Left, style, width, color);
            }
            if (RightStyle == BorderStyle.None)
            {
                Color color = PickColor(RightColor, Fallback.RightColor, Fallback.AllColor);
                float width = PickWidth(RightWidth, Fallback.RightWidth, Fallback.AllWidth);
                BorderStyle style = PickStyle(RightStyle, Fallback.RightStyle, Fallback.AllStyle);
                ApplyBorder(cellFormat.Borders.Right, style, width, color);
            }
        }

        /// <summary>
        /// Gets the color by child color, parent color, default color.
        /// </summary>
        /// <param name="childColor">The child color.</param>
        /// <param name="parentColor">The parent color.</param>
        /// <param name="defaultColor">The default color.</param>
        private Color PickColor(Color childColor, Color parentColor, Color defaultColor)
        {
            // defaultColor is returned as given, even when it is also Empty.
            if (childColor != Color.Empty)
            {
                return childColor;
            }
            if (parentColor != Color.Empty)
            {
                return parentColor;
            }
            return defaultColor;
        }

        /// <summary>
        /// Gets the width by child width, parent width, default width.
        /// </summary>
        /// <param name="childWidth">The child width.</param>
        /// <param name="parentWidth">The parent width.</param>
        /// <param name="defaultWidth">The default width.</param>
        private float PickWidth(float childWidth, float parentWidth, float defaultWidth)
        {
            // Only -1 is skipped, so a child or parent width of 0 wins over the default.
            if (childWidth != -1f)
            {
                return childWidth;
            }
            if (parentWidth != -1f)
            {
                return parentWidth;
            }
            return defaultWidth;
        }

        /// <summary>
        /// Gets the border style by child style, parent style, default style.
        /// </summary>
        /// <param name="childStyle">The child border style.</param>
        /// <param name="parentStyle">The parent border style.</param>
        /// <param name="defaultStyle">The default border style.</param>
        private BorderStyle PickStyle(BorderStyle childStyle, BorderStyle parentStyle, BorderStyle defaultStyle)
        {
            // Because None means unset, a child style of None always falls through to the parent
            // or the default.
            if (childStyle != BorderStyle.None)
            {
                return childStyle;
            }
            if (parentStyle != BorderStyle.None)
            {
                return parentStyle;
            }
            return defaultStyle;
        }

        /// <summary>
        /// Applies the values to a border.
        /// </summary>
        /// <param name="border">The border.</param>
        /// <param name="style">The border style.</param>
        /// <param name="width">The width.</param>
        /// <param name="color">The color.</param>
        private void ApplyBorder(Border border, BorderStyle style, float width, Color color)
        {
            // With a set width, LineWidth is written only when a style is also set, but BorderType
            // is assigned even when the style is None. For example, width 2 with no style leaves
            // BorderType None with a Silver color.
            if (width != -1f)
            {
                if (style != BorderStyle.None)
                {
                    border.LineWidth = width;
                }
                border.BorderType = style;
                if (color == Color.Empty)
                {
                    border.Color = Color.Silver;
                }
            }
            // This resets the color to Silver; the last step puts a set color back. Example: style
            // Dot, width -1 and color Empty end as Dot, width 1, Silver.
            if (style != BorderStyle.None)
            {
                border.BorderType = style;
                border.Color = Color.Silver;
                if (width == -1f)
                {
                    border.LineWidth = 1f;
                }
            }
            // This runs last so that a set color wins over the Silver written by either branch
            // above.
            if (color != Color.Empty)
            {
                border.Color = color;
            }
        }

        /// <summary>
        /// Applies the widths.
        /// </summary>
        /// <param name="borders">The borders.</param>
        /// <param name="width">The width.</param>
        private void SetBorderWidth(Borders borders, float width)
        {
            // The outer lines and the inner horizontal and vertical lines all get the same value.
            borders.LineWidth = width;
            borders.Horizontal.LineWidth = width;
            borders.Vertical.LineWidth = width;
        }

        /// <summary>
        /// Applies the colors.
        /// </summary>
        /// <param name="borders">The borders.</param>
        /// <param name="color">The color.</param>
        private void SetBorderColor(Borders borders, Color color)
        {
            borders.Color = color;
            borders.Horizontal.Color = color;
            borders.Vertical.Color = color;
        }

        /// <summary>
        /// Applies the border styles.
        /// </summary>
        /// <param name="borders">The borders.</param>
        /// <param name="style">The border style.</param>
        private void SetBorderStyle(Borders borders, BorderStyle style)
        {
            borders.BorderType = style;
            borders.Horizontal.BorderType = style;
            borders.Vertical.BorderType = style;
        }

        /// <summary>
        /// Gets the border style.
        /// </summary>
        /// <param name="value">The style name.</param>
        /// <returns>A table border style.</returns>
        private BorderStyle ParseBorderStyle(string value)
        {
            int key = 18;
            // Lower-casing makes the lookup case-insensitive; a null value throws here.
            string text = value.ToLower();
            // The table is stored in a static field on first use, and every later call reuses it.
            if (LookupTables.pdu == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(10);
                table.Add(ColumnCollection.b("陧ࠚ", key), 0);
                table.Add(ColumnCollection.b("掭粰", key), 1);
                table.Add(ColumnCollection.b("粭牻", key), 2);
                table.Add(ColumnCollection.b("業确", key), 3);
                table.Add(ColumnCollection.b("業䁮", key), 4);
                table.Add(ColumnCollection.b("潯祴搮䍯", key), 5);
                table.Add(ColumnCollection.b("朧潲", key), 6);
                table.Add(ColumnCollection.b("猧湩", key), 7);
                table.Add(ColumnCollection.b("渧湯", key), 8);
                table.Add(ColumnCollection.b("渧湯", key), 9);
                LookupTables.pdu = table;
            }
            int index;
            // A name that is not in the table yields None instead of an error.
            if (!LookupTables.pdu.TryGetValue(text, out index))
            {
                return BorderStyle.None;
            }
            switch (index)
            {
                case 0:
                    return BorderStyle.DashLargeGap;
                case 1:
                    return BorderStyle.Dot;
                case 2:
                    return BorderStyle.Double;
                case 3:
                    return BorderStyle.Engrave3D;
                case 4:
                    return BorderStyle.Inset;
                case 5:
                    return BorderStyle.Outset;
                case 6:
                    return BorderStyle.Emboss3D;
                case 7:
                    return BorderStyle.Single;
                // Indexes 8 and 9 return None, the same result as an unknown name.
                case 8:
                case 9:
                    return BorderStyle.None;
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
