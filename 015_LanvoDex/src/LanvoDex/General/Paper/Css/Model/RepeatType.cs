namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Background repeat modes; RepeatX is 0, so a zero-initialised value means RepeatX.
    /// </summary>
    internal enum RepeatType : int
    {
        RepeatX,
        RepeatY,
        Repeat,
        NoRepeat
    }
}
