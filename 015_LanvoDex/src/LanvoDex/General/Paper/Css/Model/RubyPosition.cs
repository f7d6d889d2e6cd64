namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Ruby placement choices numbered 0 (Before) to 3 (Inline).
    /// </summary>
    internal enum RubyPosition : int
    {
        Before,
        After,
        InterCharacter,
        Inline
    }
}
