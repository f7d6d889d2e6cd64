namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Enumeration of sorting index dimensions used on page elements
    /// </summary>
    internal enum PageElementSortDimensionEnum
    {
        /// <summary>
        /// Default dimension. In the general case this value is equivalent to Top.
        /// </summary>
        Default,
        /// <summary>
        /// Top Y axis value.
        /// </summary>
        Top,
        /// <summary>
        /// Bottom Y axis value.
        /// </summary>
        Bottom,
        /// <summary>
        /// Left X axis value.
        /// </summary>
        Left,
        /// <summary>
        /// Right X axis value.
        /// </summary>
        Right,
        /// <summary>
        /// Center point on X axis.
        /// </summary>
        Center,
        /// <summary>
        /// Center of mass for X axis.
        /// </summary>
        MassCenterX,
        /// <summary>
        /// Center of mass for Y axis.
        /// </summary>
        MassCenterY,
        /// <summary>
        /// Height of the page element in points.
        /// </summary>
        Height,
        /// <summary>
        /// Width of the page element in points.
        /// </summary>
        Width,
        /// <summary>
        /// Square area in points.
        /// </summary>
        Area,
        /// <summary>
        /// Aspect ratio of the rectangular bounding box of the item.
        /// </summary>
        AspectRatio,
        /// <summary>
        /// Compactness index taking the area/perimiter ratio.
        /// </summary>
        Compactness
    }
}
