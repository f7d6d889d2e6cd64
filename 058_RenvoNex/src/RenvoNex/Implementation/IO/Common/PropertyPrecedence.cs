namespace RenvoNex.Implementation.IO.Common
{
    /// <summary>
    /// Byte values with a gap from 2 to 8; InlineStyle is zero, so an unset precedence reads as
    /// InlineStyle.
    /// </summary>
    internal enum PropertyPrecedence : byte
    {
        /// <summary>
        /// Style attributes on the tag itself, e.g. the "style" attribute in HTML.
        /// </summary>
        InlineStyle = 0x0,

        /// <summary>
        /// Style attributes imported from external style sheets.
        /// </summary>
        StyleBase = 0x1,

        /// <summary>
        /// When no precedence information is used.
        /// </summary>
        NonStyle = 0x9,

        /// <summary>
        /// Within tag attributes such as "width" as opposed to "style" in HTML.
        /// </summary>
        TagDefault = 0xA
    }
}
