namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects
{
    /// <summary>
    /// Specifies how a palette entry is to be used.
    /// </summary>
    internal enum PeFlags
    {
        /// <summary>
        /// No flags are set.
        /// </summary>
        Null       = 0x00,

        /// <summary>
        /// The low-order word of the entry is a hardware palette index.
        /// </summary>
        Explicit   = 0x02,

        /// <summary>
        /// The color is placed in an unused entry of the system palette.
        /// </summary>
        Nocollapse = 0x04,

        /// <summary>
        /// The entry is used for palette animation.
        /// </summary>
        Reserved   = 0x01,
    }
}
