namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Relative font sizes: Larger is 0 and Smaller is 1.
    /// </summary>
    internal enum RelativeFontSize : int
    {
        Larger,
        Smaller
    }
}
