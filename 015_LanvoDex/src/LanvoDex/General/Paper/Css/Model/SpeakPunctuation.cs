namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Punctuation reading modes: Code is 0 and the default, while None is 1.
    /// </summary>
    internal enum SpeakPunctuation : int
    {
        Code,
        None
    }
}
