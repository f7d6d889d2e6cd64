/*
 * Turns border settings collected for an HTML table into the border objects of table rows and
 * cells. A width of -1, Color.Empty and BorderStyle.None mean "not set" throughout. Each apply
 * method first sets defaults on all edges and on the Horizontal and Vertical entries, then lets an
 * explicit Color override, then applies per-side settings through ApplyBorder. A cell with no
 * default width or style of its own also fills unset sides from its Parent's side value, and then
 * from the Parent's default. ParseBorderStyle maps a style name through a lookup table that is
 * built once and shared.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Drawing;
using System.Drawing;
using WelriTec.Tables;
using Spire.License;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    internal partial class BorderFormat
    {
        /// <summary>
        /// Later steps overwrite earlier ones, so the order matters: DefaultWidth first, then
        /// DefaultStyle, then Color, then each side.
        /// </summary>
        internal void ApplyRowBorders(RowFormat A_0)
        {
            if (this.DefaultWidth != -1f)
            {
                this.SetBorderWidth(A_0.Borders, this.DefaultWidth);
                // A default width with no style still gives a visible Outset border, and a
                // DefaultStyle set below replaces it.
                this.SetBorderStyle(A_0.Borders, BorderStyle.Outset);
                if (this.Color == Color.Empty)
                {
                    this.SetBorderColor(A_0.Borders, Color.Silver);
                }
            }
            else
            {
                // With no default width, every outer and inner edge is marked as having no border.
                // The row then shows none unless a style or side setting below adds one.
                A_0.Borders.Left.HasNoneStyle = true;
                A_0.Borders.Right.HasNoneStyle = true;
                A_0.Borders.Top.HasNoneStyle = true;
                A_0.Borders.Bottom.HasNoneStyle = true;
                A_0.Borders.Vertical.HasNoneStyle = true;
                A_0.Borders.Horizontal.HasNoneStyle = true;
            }
            if (this.DefaultStyle != BorderStyle.None)
            {
                this.SetBorderStyle(A_0.Borders, this.DefaultStyle);
                this.SetBorderColor(A_0.Borders, Color.Silver);
                // Example: DefaultStyle Dot with DefaultWidth -1 gives dotted Silver borders of
                // width 1.
                if (this.DefaultWidth == -1f)
                {
                    this.SetBorderWidth(A_0.Borders, 1f);
                }
            }
            if (this.Color != Color.Empty)
            {
                this.SetBorderColor(A_0.Borders, this.Color);
            }
            this.ApplyBorder(A_0.Borders.Top, this.TopStyle, this.TopWidth, this.TopColor);
            this.ApplyBorder(A_0.Borders.Bottom, this.BottomStyle, this.BottomWidth, this.BottomColor);
            this.ApplyBorder(A_0.Borders.Left, this.LeftStyle, this.LeftWidth, this.LeftColor);
            this.ApplyBorder(A_0.Borders.Right, this.RightStyle, this.RightWidth, this.RightColor);
        }

        internal void ApplyCellBorders(CellFormat A_0)
        {
            // This stays true only when neither DefaultWidth nor DefaultStyle is set. Only then
            // are unset sides filled from Parent at the end.
            bool inheritFromParent = true;
            if (this.DefaultWidth != -1f)
            {
                inheritFromParent = false;
                // Unlike rows, a width alone changes nothing on a cell. When a style is also set,
                // the width is applied here and the Outset style is replaced just below.
                if (this.DefaultStyle != BorderStyle.None)
                {
                    this.SetBorderWidth(A_0.Borders, this.DefaultWidth);
                    this.SetBorderStyle(A_0.Borders, BorderStyle.Outset);
                }
            }
            if (this.DefaultStyle != BorderStyle.None)
            {
                inheritFromParent = false;
                this.SetBorderStyle(A_0.Borders, this.DefaultStyle);
                this.SetBorderColor(A_0.Borders, Color.Silver);
                if (this.DefaultWidth == -1f)
                {
                    this.SetBorderWidth(A_0.Borders, 1f);
                }
            }
            if (this.Color != Color.Empty)
            {
                this.SetBorderColor(A_0.Borders, this.Color);
            }
            this.ApplyBorder(A_0.Borders.Top, this.TopStyle, this.TopWidth, this.TopColor);
            this.ApplyBorder(A_0.Borders.Bottom, this.BottomStyle, this.BottomWidth, this.BottomColor);
            this.ApplyBorder(A_0.Borders.Left, this.LeftStyle, this.LeftWidth, this.LeftColor);
            this.ApplyBorder(A_0.Borders.Right, this.RightStyle, this.RightWidth, this.RightColor);

            if (!inheritFromParent || this.Parent == null)
            {
                return;
            }
            // Only sides with no style of their own take Parent values. Example: TopWidth -1,
            // Parent.TopWidth -1 and Parent.DefaultWidth 2 give width 2. With Parent.TopStyle None
            // and Parent.DefaultStyle Single, the style is Single.
            if (this.TopStyle == BorderStyle.None)
            {
                Color topColor = this.ResolveColor(this.TopColor, this.Parent.TopColor, this.Parent.Color);
                float topWidth = this.ResolveWidth(this.TopWidth, this.Parent.TopWidth, this.Parent.DefaultWidth);
                BorderStyle topStyle = this.ResolveBorderStyle(this.TopStyle, this.Parent.TopStyle, this.Parent.DefaultStyle);
                this.ApplyBorder(A_0.Borders.Top, topStyle, topWidth, topColor);
            }
            if (this.BottomStyle == BorderStyle.None)
            {
                Color bottomColor = this.ResolveColor(this.BottomColor, this.Parent.BottomColor, this.Parent.Color);
                float bottomWidth = this.ResolveWidth(this.BottomWidth, this.Parent.BottomWidth, this.Parent.DefaultWidth);
                BorderStyle bottomStyle = this.ResolveBorderStyle(this.BottomStyle, this.Parent.BottomStyle, this.Parent.DefaultStyle);
                this.ApplyBorder(A_0.Borders.Bottom, bottomStyle, bottomWidth, bottomColor);
            }
            if (this.LeftStyle == BorderStyle.None)
            {
                Color leftColor = this.ResolveColor(this.LeftColor, this.Parent.LeftColor, this.Parent.Color);
                float leftWidth = this.ResolveWidth(this.LeftWidth, this.Parent.LeftWidth, this.Parent.DefaultWidth);
                BorderStyle leftStyle = this.ResolveBorderStyle(this.LeftStyle, this.Parent.LeftStyle, this.Parent.DefaultStyle);
                this.ApplyBorder(A_0.Borders.Left, leftStyle, leftWidth, leftColor);
            }
            if (this.RightStyle == BorderStyle.None)
            {
                Color rightColor = this.ResolveColor(this.RightColor, this.Parent.RightColor, this.Parent.Color);
                float rightWidth = this.ResolveWidth(this.RightWidth, this.Parent.RightWidth, this.Parent.DefaultWidth);
                BorderStyle rightStyle = this.ResolveBorderStyle(this.RightStyle, this.Parent.RightStyle, this.Parent.DefaultStyle);
                this.ApplyBorder(A_0.Borders.Right, rightStyle, rightWidth, rightColor);
            }
        }

        /// <summary>
        /// Returns the first of the three values that is not Color.Empty. The fallback is returned
        /// even when it is Empty as well.
        /// </summary>
        private Color ResolveColor(Color value, Color parentValue, Color fallback)
        {
            if (value != Color.Empty)
            {
                return value;
            }
            if (parentValue != Color.Empty)
            {
                return parentValue;
            }
            return fallback;
        }

        /// <summary>
        /// Returns the first value that is not -1. The fallback is returned even when it is also
        /// -1.
        /// </summary>
        private float ResolveWidth(float value, float parentValue, float fallback)
        {
            if (value != -1f)
            {
                return value;
            }
            if (parentValue != -1f)
            {
                return parentValue;
            }
            return fallback;
        }

        /// <summary>
        /// Returns the first value that is not None. Because callers pass a side already known to
        /// be None, the result comes from the Parent side or the Parent default.
        /// </summary>
        private BorderStyle ResolveBorderStyle(BorderStyle value, BorderStyle parentValue, BorderStyle fallback)
        {
            if (value != BorderStyle.None)
            {
                return value;
            }
            if (parentValue != BorderStyle.None)
            {
                return parentValue;
            }
            return fallback;
        }

        /// <summary>
        /// Sets one side. Example: width 2, style None and color Empty give BorderType None and a
        /// Silver color, with no width set. Width -1, style Dot and color Red give Dot, width 1 and
        /// Red, because an explicit color is applied last.
        /// </summary>
        private void ApplyBorder(Border border, BorderStyle style, float width, Color color)
        {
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
        /// Writes the width to the whole Borders object and also to its Horizontal and Vertical
        /// entries, so that all of them match.
        /// </summary>
        private void SetBorderWidth(Borders A_0, float A_1)
        {
            A_0.LineWidth = A_1;
            A_0.Horizontal.LineWidth = A_1;
            A_0.Vertical.LineWidth = A_1;
        }

        /// <summary>
        /// Writes the color to Borders, Horizontal and Vertical together.
        /// </summary>
        private void SetBorderColor(Borders A_0, Color A_1)
        {
            A_0.Color = A_1;
            A_0.Horizontal.Color = A_1;
            A_0.Vertical.Color = A_1;
        }

        /// <summary>
        /// Writes the style to Borders, Horizontal and Vertical together.
        /// </summary>
        private void SetBorderStyle(Borders A_0, BorderStyle A_1)
        {
            A_0.BorderType = A_1;
            A_0.Horizontal.BorderType = A_1;
            A_0.Vertical.BorderType = A_1;
        }

        /// <summary>
        /// Matching runs on the lowercased name, so the lookup ignores case, and a null name throws
        /// on ToLower. The table is built on the first call and kept in the shared
        /// LookupTables.nameLookup for later calls.
        /// </summary>
        private BorderStyle ParseBorderStyle(string A_0)
        {
            string key = A_0.ToLower();
            if (LookupTables.nameLookup == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                dictionary.Add(BookmarkStart.b("á·蔦컧", 19), 0);
                dictionary.Add(BookmarkStart.b("á·蔦컯", 19), 1);
                dictionary.Add(BookmarkStart.b("á·蔦컵", 19), 2);
                dictionary.Add(BookmarkStart.b("á·蔦컿", 19), 3);
                dictionary.Add(BookmarkStart.b("á·català컽", 19), 4);
                dictionary.Add(BookmarkStart.b("á·català컱", 19), 5);
                dictionary.Add(BookmarkStart.b("á·català컳", 19), 6);
                dictionary.Add(BookmarkStart.b("á·català컹", 19), 7);
                dictionary.Add(BookmarkStart.b("á·català캦", 19), 8);
                dictionary.Add(BookmarkStart.b("á·català캧", 19), 9);
                LookupTables.nameLookup = dictionary;
            }
            int index;
            if (!LookupTables.nameLookup.TryGetValue(key, out index))
            {
                return BorderStyle.None;
            }
            // Unknown names and indices 8 and 9 all give BorderStyle.None, the same value the
            // apply methods treat as unset.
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

            default:
                return BorderStyle.None;
            }
        }
    }

    internal enum BorderSource : int
    {
        Inherited = 0,
        Explicit = 1,
        Default = 2,
        Custom = 3,
        Cleared = 4
    }

    internal enum BorderKind : int
    {
        First = 0,
        Second = 1,
        Third = 2
    }
}
