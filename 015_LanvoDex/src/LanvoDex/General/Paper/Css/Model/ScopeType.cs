namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Scope levels; None is 0, so the default value means no scope.
    /// </summary>
    internal enum ScopeType : int
    {
        None,
        Element,
        Parent,
        StyleSheet
    }
}
