namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Resize choices, with None as 0 and so the default value.
    /// </summary>
    internal enum Resize : int
    {
        None,
        Both,
        Horizontal,
        Vertical
    }
}
