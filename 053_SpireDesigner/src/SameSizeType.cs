using System;

namespace Spire.Designer
{
    /// <summary>
    /// Same size type.
    /// </summary>
    [Flags]
    public enum SameSizeType
    {
        /// <summary>
        /// The same width.
        /// </summary>
        Width = 0x01,
        /// <summary>
        /// The same height.
        /// </summary>
        Height = 0x02,
    }
}
