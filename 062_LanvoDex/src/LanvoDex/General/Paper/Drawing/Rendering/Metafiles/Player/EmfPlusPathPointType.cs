namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    /// <summary>
    /// These are codes, not bits: Bezier is 3, so test by equality, not by masking.
    /// </summary>
    internal enum EmfPlusPathPointType : int
    {
        PathPointTypeStart = 0x00000000, // move
        PathPointTypeLine = 0x00000001, // line
        PathPointTypeBezier = 0x00000003, // default Bezier (= cubic Bezier)
    }
}
