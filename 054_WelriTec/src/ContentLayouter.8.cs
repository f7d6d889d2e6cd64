/*
 * Part of the layouter that places content inside lines and measures its child layouters, each
 * reached through ᜈ() with bounds from dpg() and an entity from dpj(). ComputeLineOffset finds an
 * item's vertical offset from the paragraph's line-spacing rule and alignment. MeasureContent
 * collects the tallest heights and updates the shared dns and CurrentIndex fields. The remaining
 * helpers walk children for row height, maximum size, page-top checks and a trailing column break,
 * or spread a scaled value over the children.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

#region (class)ContentLayouter
internal partial class ContentLayouter : IDisposable
{
    #region ComputeLineOffset(method)
    /// <summary>
    /// Takes the line height from ᜄ() when line.ᜊ() is true and from ᜆ() otherwise, then lets the
    /// spacing rule change it: Exactly uses |LineSpacing| and AtLeast keeps the larger value, so a
    /// measured 12 with AtLeast -15 becomes 15; Multiple keeps the measured height. A line whose
    /// ᜂ() is not positive gets offset 0.
    /// </summary>
    private double ComputeLineOffset(Paragraph paragraph, LineInfo line, spr᪽ context, ContentLayouter item)
    {
        if (line.ᜂ() <= 0)
            return 0;
        double offset = 0;
        double lineHeight;
        RectangleF bounds = item.dpg();
        double itemHeight = bounds.Height;
        bounds = item.ᜃ().dpg();
        double parentWidth = bounds.Width;

        double height;
        if (line.ᜊ())
        {
            height = line.ᜄ();
        }
        else
        {
            height = line.ᜆ();
        }
        lineHeight = height;

        LineSpacingRule rule = paragraph.Format.LineSpacingRule;
        if (rule != LineSpacingRule.Multiple)
        {
            float lineSpacing = Math.Abs(paragraph.Format.LineSpacing);
            if (rule == LineSpacingRule.Exactly)
            {
                lineHeight = lineSpacing;
            }
            else if (rule == LineSpacingRule.AtLeast)
            {
                lineHeight = Math.Max(lineHeight, (double)lineSpacing);
            }
        }

        // With the default spacing rule, the parent-width test here can end the method with a zero
        // offset before any alignment work.
        if (rule == default(LineSpacingRule) && t.ᜀ(parentWidth, 0, 0.005) <= 0)
            return 0;

        // The item's own line metrics come from context by entity kind; other entities keep
        // default(LineInfo), and the formulas below fall back to the item's rectangle height
        // wherever itemLine.ᜎ() is 0.
        LineInfo itemLine = default(LineInfo);
        if (item.dpj() is TextRange)
        {
            TextRange range = item.dpj() as TextRange;
            itemLine = context.ᜆ(range);
        }
        else if (item.dpj() is FieldRun)
        {
            TextRange range = (item.dpj() as FieldRun).ᜂ() as TextRange;
            itemLine = context.ᜆ(range);
        }
        else if (item.dpj() is Footnote)
        {
            itemLine = context.ᜀ(item.dpj() as Footnote);
        }
        else if (item.dpj() is Symbol)
        {
            itemLine.ᜆ(context.ᜀ(item.dpj() as Symbol));
        }

        TextAlignment alignment = paragraph.Format.TextAlignment;
        TextDirection direction = paragraph.ᝎ().TextDirection;
        // Auto alignment in a right-to-left or rotated paragraph is treated as Center, but only
        // when paragraph.ᜏ() is null.
        if (paragraph.ᜏ() == null
            && (direction == TextDirection.RightToLeft || direction == TextDirection.TopToBottomRotated)
            && alignment == TextAlignment.Auto)
        {
            alignment = TextAlignment.Center;
        }

        switch (alignment)
        {
            case TextAlignment.Center:
                offset = (lineHeight - (itemLine.ᜎ() == 0 ? itemHeight : itemLine.ᜎ())) / 2;
                break;

            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                // Aligns baselines: lineHeight 20 with line.ᜃ() of 0.8 gives 16, and subtracting
                // an itemLine.ᜇ() of 12 leaves 4.
                offset = lineHeight * line.ᜃ() - (itemLine.ᜎ() == 0 ? itemHeight + line.ᜑ() : itemLine.ᜇ());
                break;

            case TextAlignment.Bottom:
                offset = lineHeight - (itemLine.ᜎ() == 0 ? itemHeight : itemLine.ᜎ());
                break;

            // Top and any other alignment leave the offset at 0.
            default:
                break;
        }

        // Adds itemLine.ᜌ(). When that is not positive and ᜎ() differs from ᜂ(), the offset drops
        // by half the gap: ᜂ() 14 and ᜎ() 10 take off 2.
        if (itemLine.ᜊ())
        {
            offset += itemLine.ᜌ();
            if (itemLine.ᜌ() <= 0
                && t.ᜀ(itemLine.ᜎ(), itemLine.ᜂ(), 0.005) != 0)
            {
                double difference = itemLine.ᜂ() - itemLine.ᜎ();
                offset -= difference * 0.5;
            }
        }
        return offset;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Divides total evenly by count, using 0 when count is 0 so nothing is divided by zero. From
    /// startIndex to the end, each child gets the scale through ᜁ and values[index] * scale through
    /// ᜅ, so values needs as many entries as ᜈ() has children. A total of 30 over 4 gives 7.5.
    /// </summary>
    private float FillScaledValues(int count, double total, int[] values, int startIndex)
    {
        float scale;
        if (count != 0)
        {
            scale = Convert.ToSingle(total) / count;
        }
        else
        {
            scale = 0;
        }

        ᜅ(Convert.ToSingle(total));
        int index = startIndex;

        while (index < ᜈ().Count)
        {
            // A scale below 1 is handed on negated; 1 or more is handed on as it is.
            if (scale < 1.0f)
            {
                ᜈ().ᜀ(index).ᜁ(Convert.ToSingle(scale) * -1);
            }
            else
            {
                ᜈ().ᜀ(index).ᜁ(Convert.ToSingle(scale));
            }

            ᜈ().ᜀ(index).ᜅ(values[index] * scale);
            index++;
        }
        return scale;
    }
    #endregion
    /// <summary>
    /// Follows the last child down to the deepest last descendant and checks whether its entity is
    /// a Break. It needs at least one direct child.
    /// </summary>
    internal bool EndsWithColumnBreak()
    {
        ContentLayouter last = ᜈ().ᜀ(ᜈ().Count - 1);
        CellLayout entity = last.dpj();

        while (last != null && last.ᜈ().Count > 0)
        {
            last = last.ᜈ().ᜀ(last.ᜈ().Count - 1);
            entity = last.dpj();
        }

        if (!(entity is Break))
            return false;

        // A break with the default BreakType counts as a column break as well.
        if ((entity as Break).BreakType == default(BreakType))
            return true;

        if ((entity as Break).BreakType
                != BreakType.ColumnBreak)
            return false;

        return true;
    }
    internal void ResetLayout()
    {
        if (pageList != null && pageList.Count > 0)
        {
            pageList.ᜁ();
        }
        if (ParentCell != null)
        {
            if (ParentCell is DocumentBase)
            {
                ((DocumentBase)ParentCell).ResetLayoutInfo();
            }
        }
    }
    /// <summary>
    /// Two layouters are equal when their dpg() rectangles match and their dpj() entities compare
    /// equal with ==. Any other object, including null, gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is ContentLayouter)
        {
            ContentLayouter other = obj as ContentLayouter;
            if (this.dpg() != other.dpg())
            {
                return false;
            }
            else
            {
                return this.dpj() == other.dpj();
            }
        }
        return false;
    }

    #region (method)GetRowHeight
    /// <summary>
    /// Only a TableRow entity yields a height: the tallest first child among TableCell children
    /// whose first child is also a TableCell. Otherwise the result is 0.
    /// </summary>
    internal float GetRowHeight()
    {
        float height = 0;

        if (dpj() is TableRow)
        {
            ContentLayouter child;
            for (int index = 0, count = ᜈ().Count; index < count; index++)
            {
                child = ᜈ().ᜀ(index);
                if (child.dpj() is TableCell
                    && child.ᜈ().Count > 0
                    && child.ᜈ().ᜀ(0).dpj() is TableCell)
                {
                    height = Math.Max(height, child.ᜈ().ᜀ(0).dpg().Height);
                }
            }
        }
        return height;
    }
    #endregion

    #region (method)GetMaxItemHeight
    /// <summary>
    /// Starts at 0, so no children or only negative ᜠ() values give 0.
    /// </summary>
    internal float GetMaxItemHeight()
    {
        float height = 0;
        foreach (ContentLayouter child in ᜈ())
        {
            height = Math.Max(height, child.ᜠ());
        }

        return height;
    }
    #endregion

    #region (method)GetMaxWidth
    internal float GetMaxWidth()
    {
        float width = 0;

        foreach (ContentLayouter child in ᜈ())
        {
            width = Math.Max(width, child.dpg().Width);
        }

        return width;
    }
    #endregion
    /// <summary>
    /// Returns false as soon as one child's top is at or above pageBounds.Top; with no children it
    /// returns true.
    /// </summary>
    internal bool IsWithinPageBounds()
    {
        foreach (ContentLayouter child in ᜈ())
        {
            if (child.dpg().Top <= pageBounds.Top)
            {
                return false;
            }
        }
        return true;
    }

    #region (method)MeasureContent
    /// <summary>
    /// Skips children with no positive height and those whose entity's ᜁ().ᜅ() is true. maxHeight
    /// tracks the tallest child, textHeight tracks run heights, and shapeHeight tracks the other
    /// entities. dns is only compared here, never reset, so a taller line kept from before the call
    /// stays in place.
    /// </summary>
    private void MeasureContent(spr᪽ context, out double maxHeight, out double textHeight, out double shapeHeight)
    {
        maxHeight = 0;
        textHeight = 0;
        shapeHeight = 0;

        for (int index = 0; index < ᜈ().Count; index++)
        {
            ContentLayouter child = ᜈ().ᜀ(index);
            if (child.dpg().Height <= 0)
                continue;
            if (child.dpj().ᜁ().ᜅ())
                continue;

            maxHeight = Math.Max(maxHeight, (double)child.dpg().Height);
            CellLayout entity = child.dpj();

            // A FieldRun is measured through the run returned by its ᜂ(); if no run is found, the
            // child is skipped.
            if (entity is sprᷤ || entity is FieldRun)
            {
                sprᷤ run = null;
                if (entity is sprᷤ)
                {
                    run = entity as sprᷤ;
                }
                else
                {
                    FieldRun field = entity as FieldRun;
                    if (field != null)
                        run = field.ᜂ();
                }
                if (run == null)
                    continue;

                LineInfo runLine = run.ᜀ(context, true);
                double height = runLine.ᜇ();
                // A checkbox with the default size type is measured from a string from
                // BookmarkStart.b in its character format, on one of two context paths chosen by
                // context.byc().
                if (entity is CheckBoxFormField
                    && (entity as CheckBoxFormField).SizeType == default(CheckBoxSizeType))
                {
                    CheckBoxFormField checkBox = entity as CheckBoxFormField;
                    if (context.byc())
                    {
                        height = context.ᜀ(BookmarkStart.b("", 16), context.ᜂ(checkBox.CharacterFormat), (System.Drawing.StringFormat)null).Height;
                    }
                    else
                    {
                        height = context.ᜁ(BookmarkStart.b("", 16), checkBox.CharacterFormat.Font, (System.Drawing.StringFormat)null).Height;
                    }
                }
                textHeight = Math.Max(textHeight, height);
                // A taller line replaces dns, and CurrentIndex records which child supplied it.
                if (dns.ᜇ() < height)
                {
                    dns = runLine;
                    CurrentIndex = index;
                }
            }
            else if (entity is Symbol)
            {
                LineInfo symbolLine = context.ᜁ(entity as Symbol);
                double height = symbolLine.ᜇ();
                if (dns.ᜇ() < height)
                {
                    dns = symbolLine;
                    CurrentIndex = index;
                }
            }
            else if (!(entity is BookmarkEnd) && !(entity is BookmarkStart) && !(entity is FieldMark))
            {
                // Any other entity except bookmarks and field marks sets textHeight to the largest
                // height so far, and it counts toward shapeHeight only when entity.ᜁ().ᜆ() is
                // true.
                textHeight = maxHeight;
                if (!entity.ᜁ().ᜆ())
                    continue;

                if (entity is ShapeObject && (entity as ShapeObject).IsHorizontalRule)
                {
                    LineInfo shapeLine = context.ᜁ(entity as ShapeObject);
                    double height = shapeLine.ᜇ();
                    if (dns.ᜇ() < height)
                    {
                        dns = shapeLine;
                        CurrentIndex = index;
                    }
                }
                shapeHeight = Math.Max(shapeHeight, (double)child.dpg().Height);
            }
        }
    }
    #endregion
}
#endregion
