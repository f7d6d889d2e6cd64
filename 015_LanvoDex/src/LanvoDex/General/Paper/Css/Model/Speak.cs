namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Speech modes; None is 0, so a zero-initialised value means None.
    /// </summary>
    internal enum Speak : int
    {
        None,
        Normal,
        SpellOut
    }
}
