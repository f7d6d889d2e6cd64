namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Where a new target opens: Window (0), Tab (1) or None (2).
    /// </summary>
    internal enum TargetNew : int
    {
        Window,
        Tab,
        None
    }
}
