namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Represents the repeat attribute of the background image.
    /// </summary>
    enum RepeatType
    {
        RepeatX,
        RepeatY,
        Repeat,
        NoRepeat
    }
}
