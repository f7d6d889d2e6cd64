namespace LanvoDex.General.Paper.Font.Rendering.Renderers
{
    /// <summary>
    /// Specifies type of renderer to render font glyph.
    /// </summary>
    /// <remarks>
    /// Current implementation supports outline render.
    /// </remarks>
    internal enum RendererVersion
    {
        /// <summary>
        /// Zero selects the outline renderer, so a default value picks it.
        /// </summary>
        OutlineRenderer = 0,
        Resterizer_V1 = 1
    }
}
