/*
 * Holds one positioned run of text from a SourceElement. In no-wrap mode it keeps a ready font
 * object; in wrap mode it keeps a font name, style and spacing instead. HasSameLayout and
 * IsCompatibleWith compare runs by formatting or geometry, and SortComparer orders runs and line
 * breaks by horizontal position. WrapText uses MeasureWidth as a unit to turn the gap before the
 * run into spaces, carrying leftover width between calls through its ref argument.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing.Text;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextSegment
{
    /// <summary>
    /// 字符尺寸.
    /// </summary>
    private SizeF textSize;

    /// <summary>
    /// 字符定位范围.
    /// </summary>
    private RectangleF bounds;

    /// <summary>
    /// 字符
    /// </summary>
    private string text = null;

    /// <summary>
    /// 水平位置.
    /// </summary>
    private float originX = .0f;

    /// <summary>
    /// 上标状态.
    /// </summary>
    private SuperscriptStateEnum superscript;

    /// <summary>
    /// 上下标偏移高度.
    /// </summary>
    private float spacing = .0f;

    /// <summary>
    /// 字体名称.
    /// </summary>
    private string fontName = null;

    /// <summary>
    /// 字体.
    /// </summary>
    private FontInfo font = null;

    /// <summary>
    /// 文字样式.
    /// </summary>
    private FontStyle style;

    /// <summary>
    /// 文字坐标.
    /// </summary>
    private RectangleF clipBounds;

    /// <summary>
    /// 文字显示颜色.
    /// </summary>
    private Argb colour = null;

    /// <summary>
    /// 行号.
    /// </summary>
    private int sortOrder = 0;

    /// <summary>
    /// 初始化字符元素.
    /// </summary>
    /// <param name="elem">输出的字符定义</param>
    /// <param name="noWrap"></param>
    /// <param name="sss"></param>
    internal TextSegment(SourceElement elem, bool noWrap,
        SuperscriptStateEnum sss)
    {
        textSize = SizeF.Empty;
        bounds = RectangleF.Empty;

        text = elem.ᜌ();
        bounds = elem.ᜃ();
        originX = elem.ᜂ().X;
        superscript = sss;

        // The two modes fill different fields: no-wrap leaves fontName, style and spacing at their
        // defaults, while wrap mode leaves font null, which is what MeasureWidth checks to choose
        // where its font comes from.
        if (noWrap)
        {
            font = elem.spw();
        }
        else
        {
            fontName = elem.ᜐ();
            style = elem.ᜉ();
            spacing = elem.ᜎ();
        }

        clipBounds = elem.ᜇ();
        colour = elem.ᜈ();

        if (noWrap)
        {
            textSize = elem.spw().ᜃ(elem.ᜌ());

            // When that width exceeds the clip width, the whole clip size replaces it, height
            // included; for example, a 120-wide result inside a 100 by 14 clip becomes 100 by 14.
            if (textSize.Width > clipBounds.Size.Width)
            {
                textSize = clipBounds.Size;
            }
        }
        else
        {
            textSize = clipBounds.Size;
        }
    }

    /// <summary>
    /// Returns false for null or for any object that is not a TextSegment; otherwise it defers to
    /// HasSameLayout.
    /// </summary>
    internal bool MatchesObject(object obj)
    {
        TextSegment elem;

        if ((elem = obj as TextSegment) == null)
        {
            return false;
        }

        return HasSameLayout(elem);
    }

    /// <summary>
    /// 判断相等.
    /// </summary>
    /// <param name="elem"></param>
    /// <returns></returns>
    internal bool HasSameLayout(TextSegment elem)
    {
        // Compares formatting only: text, bounds, origin and sort order are ignored, so runs at
        // different places with the same superscript state, font, spacing, name, style and colour
        // count as matching.
        return (Superscript == elem.Superscript
            && GeometryComparer.ᜀ(Font, elem.Font)
            && Spacing == elem.Spacing
            && FontName == elem.FontName
            && Style == elem.Style
            && Argb.ᜁ(colour, elem.colour));
    }

    internal static IComparer CreateComparer()
    {
        return new SortComparer();
    }

    /// <summary>
    /// 行号.
    /// </summary>
    internal int SortOrder
    {
        get
        {
            return sortOrder;
        }
        set
        {
            sortOrder = value;
        }
    }

    /// <summary>
    /// 字符.
    /// </summary>
    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }

    /// <summary>
    /// 字符坐标.
    /// </summary>
    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    /// <summary>
    /// 水平范围.
    /// </summary>
    internal float OriginX
    {
        get
        {
            return originX;
        }
    }

    /// <summary>
    /// 上标状态.
    /// </summary>
    internal SuperscriptStateEnum Superscript
    {
        get
        {
            return superscript;
        }
    }

    /// <summary>
    /// 上下标偏移高度.
    /// </summary>
    internal float Spacing
    {
        get
        {
            return spacing;
        }
        set
        {
            spacing = value;
        }
    }

    /// <summary>
    /// 字体名称.
    /// </summary>
    internal string FontName
    {
        get
        {
            return fontName;
        }
    }

    /// <summary>
    /// 字体.
    /// </summary>
    internal FontInfo Font
    {
        get
        {
            return font;
        }
    }

    /// <summary>
    /// 字体样式.
    /// </summary>
    internal FontStyle Style
    {
        get
        {
            return style;
        }
    }

    /// <summary>
    /// 文本显示范围.
    /// </summary>
    internal RectangleF ClipBounds
    {
        get
        {
            return clipBounds;
        }
    }

    /// <summary>
    /// 字符显示颜色.
    /// </summary>
    internal Argb Colour
    {
        get
        {
            return colour;
        }
    }

    /// <summary>
    /// 字符大小 (不包括行间距和对行距). 
    /// </summary>
    public SizeF Size
    {
        get
        {
            return textSize;
        }
        set
        {
            textSize = value;
        }
    }

    /// <summary>
    /// The fonts must pass GeometryComparer.ᜀ first; only then are the clip bounds compared, with
    /// this run's font passed along, and a font mismatch returns false without looking at the
    /// bounds.
    /// </summary>
    internal bool IsCompatibleWith(TextSegment elem)
    {
        if (GeometryComparer.ᜀ(elem.Font, Font))
            return GeometryComparer.ᜀ(elem.ClipBounds, ClipBounds, Font);
        return false;
    }

    /// <summary>
    /// split string to fit the max width, return the left string 
    /// which has no width
    /// </summary>
    /// <param name="xoffset"></param>
    /// <param name="mwidth"></param>
    /// <param name="uwidth"></param>
    /// <returns></returns>
    internal string WrapText(float xoffset, float mwidth, ref float uwidth)
    {
        // The padding unit is fNormalWidth, and fleftx is the gap between xoffset and this run's
        // origin.
        StringBuilder sret = new StringBuilder();
        // 左侧余下的空间
        float fleftx = OriginX - xoffset;
        float fNormalWidth = MeasureWidth();

        int index, blankCount, ifloor;

        double findex;
        float flastx;
        // When the gap alone exceeds 0.6 of a unit, and still does with the carried uwidth added,
        // the carry is folded into the gap and cleared, so it is consumed only once.
        if (fleftx / fNormalWidth > 0.6f)
        {
            if ((uwidth + fleftx) / fNormalWidth > 0.6f)
            {
                fleftx += uwidth;
                uwidth = 0;
            }
        }
        findex = fleftx / fNormalWidth;
        index = 0;
        // Gaps of 0.6 units or less produce no spaces. Otherwise the unit count is rounded down
        // unless its fraction exceeds 0.6; when a limit is given (mwidth not -1), rounding up
        // happens only if the run would still end before mwidth.
        if (findex > 0.6f)
        {
            ifloor = (int)Math.Floor(findex);
            if (mwidth != -1f)
            {
                if (findex - ifloor > 0.6f)
                {
                    flastx = fNormalWidth * (ifloor + 1) + OriginX;
                    SizeF size = Size;
                    if (flastx + size.Width < mwidth)
                    {
                        index = ifloor + 1;
                    }
                    else
                    {
                        index = ifloor;
                    }
                }
                else
                {
                    index = ifloor;
                }
            }
            else if (findex - ifloor > 0.6f)
            {
                index = ifloor + 1;
            }
            else
            {
                index = ifloor;
            }

            blankCount = 0;
            while (blankCount < index)
            {
                sret.Append(' ');
                blankCount++;
            }
        }
        // The difference between the gap and the width of the emitted spaces goes into uwidth for
        // the next call. Example: OriginX 50, xoffset 20, unit 10, uwidth 2, mwidth -1 gives a gap
        // of 32, 3 spaces and uwidth 2; a gap of 37 with uwidth 0 gives 4 spaces and uwidth -3.
        if (fleftx > 0f)
        {
            uwidth = uwidth - (index * fNormalWidth - fleftx);
        }
        return sret.ToString();
    }

    /// <summary>
    /// 获取字符标准宽度.
    /// </summary>
    /// <returns></returns>
    internal float MeasureWidth()
    {
        FontInfo elem;
        System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

        // Only the Bold and Italic flags carry over to the System.Drawing style; any other flags
        // in Style are dropped.
        if ((Style & FontStyle.Bold) == FontStyle.Bold)
        {
            fontStyle |= System.Drawing.FontStyle.Bold;
        }
        if ((Style & FontStyle.Italic) == FontStyle.Italic)
        {
            fontStyle |= System.Drawing.FontStyle.Italic;
        }

        // A no-wrap run uses its own font as is, so the computed fontStyle matters only for
        // wrap-mode runs, whose font comes from FontFactory using FontName, Spacing and that
        // style.
        if (font != null)
        {
            elem = font;
        }
        else
        {
            elem = ((FontProvider)FontFactory.ᜁ()).ᜀ(FontName, Spacing, fontStyle);
        }

        // The unit is the width of the size the font object returns for the single character
        // U+00AD.
        SizeF size = elem.ᜃ("\u00AD"); // 减号的显示.

        return size.Width;
    }

    /// <summary>
    /// 字符数组正序排序器.
    /// </summary>
    private class SortComparer : IComparer
    {
        /// <summary>
        /// Sorts by horizontal position, ascending. Each argument may be a TextSegment, which uses
        /// OriginX, or a LineBreakElement, which uses the X of its ᜇ() result. Anything else, null
        /// included, throws ArgumentException.
        /// </summary>
        public int Compare(object obj1, object obj2)
        {
            TextSegment elem1, elem2;
            float x1, x2;
            int ret;

            elem1 = obj1 as TextSegment;
            elem2 = obj2 as TextSegment;

            x1 = x2 = 0;

            if (elem1 != null)
            {
                x1 = elem1.OriginX;
            }
            else
            {
                LineBreakElement lineBreak1 = obj1 as LineBreakElement;
                if (lineBreak1 == null)
                {
                    throw new ArgumentException();
                }
                x1 = lineBreak1.ᜇ().X;
            }

            if (elem2 != null)
            {
                x2 = elem2.OriginX;
            }
            else
            {
                LineBreakElement lineBreak2 = obj2 as LineBreakElement;
                if (lineBreak2 == null)
                {
                    throw new ArgumentException();
                }
                x2 = lineBreak2.ᜇ().X;
            }

            // Positions that FloatComparer.ᜀ accepts as equal are treated as ties before the plain
            // less-than test runs.
            if (FloatComparer.ᜀ(x1, x2))
            {
                ret = 0;
            }
            else if (x1 < x2)
            {
                ret = -1;
            }
            else
            {
                ret = 1;
            }

            return ret;
        }
    }
}
