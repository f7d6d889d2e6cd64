namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Numeral reading modes: Digits is 0 and Continuous is 1.
    /// </summary>
    internal enum SpeakNumeral : int
    {
        Digits,
        Continuous
    }
}
