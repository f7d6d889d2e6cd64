namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Five rest strengths numbered 0 (XWeak) to 4 (XStrong) in rising order.
    /// </summary>
    internal enum Rest : int
    {
        XWeak,
        Weak,
        Medium,
        Strong,
        XStrong
    }
}
