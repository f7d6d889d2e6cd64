namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills
{
    /// <summary>
    /// The shape a DrawingML path gradient fill follows (a:path/@path: "shape", "circle", "rect"; held by no folder,
    /// written from its callers 015 DmlFillParser / 062 ShapeFillReader, which read it, and 015 PathShadeFill.2, which
    /// switches on it). The members start at 1: PathShadeFill.2 takes default(DmlPathShadeType) as "no path shade set".
    /// </summary>
    internal enum DmlPathShadeType
    {
        Shape = 1,
        Circle = 2,
        Rectangle = 3
    }
}
