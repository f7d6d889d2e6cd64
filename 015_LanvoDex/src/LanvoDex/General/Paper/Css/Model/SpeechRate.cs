namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Speech rates; Faster (5) and Slower (6) follow XFast, so only 0–4 rise in order.
    /// </summary>
    internal enum SpeechRate : int
    {
        XSlow,
        Slow,
        Medium,
        Fast,
        XFast,
        Faster,
        Slower
    }
}
