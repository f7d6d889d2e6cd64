namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Ruby overhang choices; a zero-initialised value reads as Auto.
    /// </summary>
    internal enum RubyOverhang : int
    {
        Auto,
        Start,
        End,
        None
    }
}
