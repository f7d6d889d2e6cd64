namespace LanvoDex.Graphics
{
    internal enum TtfNameID
    {
        /// <summary>
        /// The order gives the TrueType name IDs 0 to 7, so members must not be reordered.
        /// </summary>
        Copyright,
        FontFamily,
        FontSubFamily,
        FontIdentifier,
        FontName,
        Version,
        PostScriptName,
        Trademark
    }
}
