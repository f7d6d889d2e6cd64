using System;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Specifies the text line type of a paginated ParagraphLayout operation.
    /// </summary>
    [Flags]
    public enum LineType
    {
        /// <summary>
        /// None. The line is a regular line break. There is at least one more line available.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// The line break represents a line break as defined in the text.
        /// </summary>
        NewLineBreak = 0x00000001,
        /// <summary>
        /// The line break represents a layout break (soft break).
        /// </summary>
        LayoutBreak = 0x00000002,
        /// <summary>
        /// The line is the first in a paragraph.
        /// </summary>
        FirstParagraphLine = 0x00000004,
        /// <summary>
        /// The line is the last in a paragraph.
        /// </summary>
        LastParagraphLine = 0x00000008
    }
}
