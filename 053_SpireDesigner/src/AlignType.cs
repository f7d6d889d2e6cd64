using System;

namespace Spire.Designer
{
    /// <summary>
    /// The align type of control.
    /// </summary>
    [Flags]
    public enum AlignType
    {
        /// <summary>
        /// Align left.
        /// </summary>
        AlignLeft = 0x01,
        /// <summary>
        /// Align right.
        /// </summary>
        AlignRight = 0x02,
        /// <summary>
        /// Align center.
        /// </summary>
        AlignCenter = 0x04,
        /// <summary>
        /// Align top.
        /// </summary>
        AlignTop = 0x08,
        /// <summary>
        /// Align middle.
        /// </summary>
        AlignMiddle = 0x10,
        /// <summary>
        /// Align bottom.
        /// </summary>
        AlignBottom = 0x20,
    }
}
