namespace LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering
{
    /// <summary>
    /// Represents pdf object resources, e.g. fonts.
    /// </summary>
    internal enum PdfResourceType
    {
        /// <summary>
        /// Indicates that flag is not set.
        /// </summary>
        None,
        /// <summary>
        /// Indicates that document has a font resources.
        /// </summary>
        Font,
        /// <summary>
        /// Indicates that document has a pattern resources.
        /// </summary>
        Pattern,
        /// <summary>
        /// Indicates that document has a extended graphics state resources.
        /// </summary>
        ExtGState,
        /// <summary>
        /// Indicates that document has an external object resources.
        /// </summary>
        XObject,
        /// <summary>
        /// Indicates that document has a shading resources.
        /// </summary>
        Shading
    }
}
