namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Six system font keywords, Caption (0) through StatusBar (5).
    /// </summary>
    internal enum ReferToSystemFont : int
    {
        Caption,
        Icon,
        Menu,
        MessageBox,
        SmallCaption,
        StatusBar
    }
}
