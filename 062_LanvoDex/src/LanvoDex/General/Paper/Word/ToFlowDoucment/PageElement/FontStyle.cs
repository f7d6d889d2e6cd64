using System;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Enumeration of font style attributes
    /// </summary>
    [Flags]
    internal enum FontStyle
    {
        /// <summary>
        /// No font style.
        /// </summary>
        Undefined = 0x00000000,
        /// <summary>
        /// Regular font style.
        /// </summary>
        Regular = 0x00000001,
        /// <summary>
        /// Bold font style
        /// </summary>
        Bold = 0x00000002,
        /// <summary>
        /// Italic font style.
        /// </summary>
        Italic = 0x00000004,
        /// <summary>
        /// Mixed font style.(Bold and Italic)
        /// </summary>
        Mixed = 0x00000008
    }
}
