/*
 * Enumerates the formatting properties FormatAttributeEnum can name: position, margins, size, font
 * face, size and style, alignment, line interval, tab and list settings, colour, cell spacing,
 * font and a ZId. It also gives the horizontal alignment choices and bullet versus numbered list
 * types. Every value here is implicit and starts at 0.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Format
{
    /// <summary>
    /// FormatAttribute
    /// </summary>
    internal enum FormatAttributeEnum
    {
        X,
        Y,
        LeftMargin,
        RightMargin,
        TopMargin,
        BottomMargin,
        Width,
        Height,
        FontFace,
        FontSize,
        FontStyle,
        HorizontalAlignment,
        VerticalAlignment,
        LineInterval,
        TabPosition,
        ListNumberPosition,
        ListTextPosition,
        ListLevel,
        ListStartAt,
        ListStyleName,
        ListNumberFormat,
        Color,
        CellSpacing,
        Font,
        ZId
    }

    /// <summary>
    /// HorizontalAlignment
    /// </summary>
    internal enum HorizontalAlignmentEnum
    {
        Left,
        Center,
        Right,
        Justified
    }

    /// <summary>
    /// List Type
    /// </summary>
    internal enum ListType
    {
        BulletList,
        NumberedList
    }
}
