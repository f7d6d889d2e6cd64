namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects
{
    /// <summary>
    /// The kind of a graphics object in a metafile player's object table (held by no folder; written from its
    /// callers): the GDI objects (brush, pen, font, region, palette, the current selection) and the EMF+ ones
    /// (path, image, string format, image attributes, pattern brush). The metafile objects report it
    /// (IGdiObject/MfObject.ObjectType) and 062 RenderContext.CreateGdiObject switches on it; no caller converts
    /// it to or from a number.
    /// </summary>
    internal enum MfGdiObjectType
    {
        Brush,
        Pen,
        Font,
        Region,
        Palette,
        Current,
        Path,
        Image,
        StringFormat,
        ImageAttributes,
        PatternBrush
    }
}
