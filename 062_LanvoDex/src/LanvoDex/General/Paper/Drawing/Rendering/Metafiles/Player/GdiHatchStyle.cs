namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    /// <summary>
    /// The hatch style of a GDI hatched brush or pen record (EMF/WMF), with the values the GDI format
    /// gives them; the readers cast the record field to this type.
    /// </summary>
    internal enum GdiHatchStyle
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3,
        Cross = 4,
        DiagonalCross = 5
    }
}
