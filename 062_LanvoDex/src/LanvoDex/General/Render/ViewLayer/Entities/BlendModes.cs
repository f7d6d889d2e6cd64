namespace LanvoDex.General.Render.ViewLayer.Entities
{
    /// <summary>
    /// The blend modes of a graphics state (the PDF /BM names), in the order the PDF format lists
    /// them; written from the renderer's graphics-state classes that hold and switch on it.
    /// </summary>
    internal enum BlendModes
    {
        Normal,
        Multiply,
        Screen,
        Overlay,
        Darken,
        Lighten,
        ColorDodge,
        ColorBurn,
        HardLight,
        SoftLight,
        Difference,
        Exclusion,
        Hue,
        Saturation,
        Color,
        Luminosity
    }
}
