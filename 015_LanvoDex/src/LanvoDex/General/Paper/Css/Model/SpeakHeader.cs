namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Header speaking choices: Once is 0 and the default, Always is 1.
    /// </summary>
    internal enum SpeakHeader : int
    {
        Once,
        Always
    }
}
