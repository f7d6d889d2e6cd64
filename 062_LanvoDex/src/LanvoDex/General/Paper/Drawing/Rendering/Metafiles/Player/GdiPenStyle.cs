namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    /// <summary>
    /// The pen style field of a GDI pen record (EMF/WMF CreatePen, ExtCreatePen): the line style in the
    /// low bits, the end cap and the line join in their own masks, with the values the GDI format gives them.
    /// </summary>
    [System.Flags]
    internal enum GdiPenStyle
    {
        Solid = 0x0000,
        Dash = 0x0001,
        Dot = 0x0002,
        DashDot = 0x0003,
        DashDotDot = 0x0004,
        Null = 0x0005,
        InsideFrame = 0x0006,
        UserStyle = 0x0007,
        Alternate = 0x0008,
        StyleMask = 0x000F,
        EndCapRound = 0x0000,
        EndCapSquare = 0x0100,
        EndCapFlat = 0x0200,
        EndCapMask = 0x0F00,
        JoinRound = 0x0000,
        JoinBevel = 0x1000,
        JoinMiter = 0x2000,
        JoinMask = 0xF000,
        Geometric = 0x10000,
        TypeMask = 0xF0000
    }
}
