namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Specifies the type of hyperlink.
    /// </summary>
    internal enum ApsHyperlinkType
    {
        /// <summary>
        /// UriLink is 0, the default for an unset hyperlink type.
        /// </summary>
        UriLink,
        JumpLink
    }
}
