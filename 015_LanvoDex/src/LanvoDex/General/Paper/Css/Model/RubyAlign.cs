namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Seven ruby alignment choices; Auto, numbered 0, is the default.
    /// </summary>
    internal enum RubyAlign : int
    {
        Auto,
        Left,
        Center,
        Right,
        DistributeLetter,
        DistributeSpace,
        LineEdge
    }
}
