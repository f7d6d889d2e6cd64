using System;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    [Flags]
    internal enum FontStyle
    {
        /// <summary>
        /// Each style is its own bit so they combine, for example Bold | Italic is 6. Undefined is
        /// 0, so HasFlag(Undefined) is true for every value.
        /// </summary>
        Undefined = 0,
        Regular = 1,
        Bold = 2,
        Italic = 4,
        Mixed = 8,
    }

    /// <summary>
    /// sort elements by geometric or statistical features
    /// </summary>
    internal enum PageElementSortDimensionEnum
    {
        Default,
        Top,
        Bottom,
        Left,
        Right,
        Center,
        MassCenterX,
        MassCenterY,
        Height,
        Width,
        Area,
        AspectRatio,
        Compactness
    }

    internal enum SuperscriptStateEnum
    {
        /// <summary>
        /// Element is subscript (it could be ascended)
        /// </summary>
        Subscript,

        /// <summary>
        /// Element is superscript
        /// </summary>
        Superscript,

        /// <summary>
        /// Element is a regular element in a line
        /// </summary>
        Regular
    }
}
