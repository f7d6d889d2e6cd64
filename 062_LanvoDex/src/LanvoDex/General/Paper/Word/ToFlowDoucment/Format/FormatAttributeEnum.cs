using System.Collections.Generic;
using System.Linq;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Format
{
    /// <summary>
    /// Enumeration of Format Attributes
    /// </summary>
    internal enum FormatAttributeEnum
    {
        /// <summary>
        /// Horizontal point.
        /// </summary>
        X,
        /// <summary>
        /// Vertical point.
        /// </summary>
        Y,
        /// <summary>
        /// Margin to the left from the parent specified in points.
        /// </summary>
        LeftMargin,
        /// <summary>
        /// Margin to the right from the parent specified in points.
        /// </summary>
        RightMargin,
        /// <summary>
        /// Top margin from the parent specified in points.
        /// </summary>
        TopMargin,
        /// <summary>
        /// Bottom margin from the parent specified in points.
        /// </summary>
        BottomMargin,
        /// <summary>
        /// Width specified in points.
        /// </summary>
        Width,
        /// <summary>
        /// Height specified in points.
        /// </summary>
        Height,
        /// <summary>
        /// Font face attribute of text.
        /// </summary>
        FontFace,
        /// <summary>
        /// Font size attribute of text.
        /// </summary>
        FontSize,
        /// <summary>
        /// Font style attribute of text.
        /// </summary>
        FontStyle,
        /// <summary>
        /// Horizontal alignment attribute of text.
        /// </summary>
        HorizontalAlignment,
        /// <summary>
        /// Vertical alignment attribute of text.
        /// </summary>
        VerticalAlignment,
        /// <summary>
        /// Vertical space between text lines.
        /// </summary>
        LineInterval,
        /// <summary>
        /// Horizontal placement for the tab stop in points.
        /// </summary>
        TabPosition,
        /// <summary>
        /// Space from the list element beginning to the list nubmer/bullet.
        /// </summary>
        ListNumberPosition,
        /// <summary>
        /// Space from the list element beginning to the formatted list element.
        /// </summary>
        ListTextPosition,
        /// <summary>
        /// List level.
        /// </summary>
        ListLevel,
        /// <summary>
        /// Starting position for numbered lists.
        /// </summary>
        ListStartAt,
        /// <summary>
        /// List style.
        /// </summary>
        ListStyleName,
        /// <summary>
        /// List number format. For numbered lists.
        /// </summary>
        ListNumberFormat,
        /// <summary>
        /// Members have no explicit values, so each number is its position in the list: X is 0,
        /// Color is 21 and ZId is 24. Inserting a member renumbers everything after it.
        /// default(FormatAttributeEnum) is X, so an unset field reads as X rather than as no
        /// attribute.
        /// </summary>
        Color,
        /// <summary>
        /// Spacing between cell borders in tables.
        /// </summary>
        CellSpacing,
        /// <summary>
        /// Text font family.
        /// </summary>
        Font,
        /// <summary>
        /// Sets the cascading z order of the element.
        /// </summary>
        ZId
    }
}
