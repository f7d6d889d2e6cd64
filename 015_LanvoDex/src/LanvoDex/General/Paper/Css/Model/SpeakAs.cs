namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Five speak-as modes, Normal (0) through NoPunctuation (4).
    /// </summary>
    internal enum SpeakAs : int
    {
        Normal,
        SpellOut,
        Digits,
        LiteralPunctuation,
        NoPunctuation
    }
}
