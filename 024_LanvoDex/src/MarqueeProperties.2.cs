/*
 * Reads the marquee properties of a ScopedStyle through the base class's GetProperty. It passes
 * each property's type and a fallback value object, then unwraps the current value. The loop count
 * is turned into an int, while the play count stays a float.
 */
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Gives the marquee settings of a style.
/// </summary>
internal class MarqueeProperties : StyleAccessorBase
{
    internal MarqueeProperties(ScopedStyle style)
        : base(style)
    {
    }

    public MarqueeDirection GetMarqueeDirection()
    {
        return this.GetProperty<MarqueeDirectionProperty>(PropertyType.MarqueeDirection, MarqueeDirectionProperty.Default()).CurrentValue().GetValue();
    }

    public MarqueeSpeed GetMarqueeSpeed()
    {
        return this.GetProperty<MarqueeSpeedValue>(PropertyType.MarqueeSpeed, MarqueeSpeedValue.Default()).CurrentValue().GetValue();
    }

    public MarqueeStyle GetMarqueeStyle()
    {
        return this.GetProperty<MarqueeStyleValue>(PropertyType.MarqueeStyle, MarqueeStyleValue.Default()).CurrentValue().GetValue();
    }

    public int GetMarqueeLoop()
    {
        float loop = this.GetProperty<MarqueeLoopValue>(PropertyType.MarqueeLoop, MarqueeLoopValue.Default()).CurrentValue().GetLength().GetNumber();
        // Positive infinity maps to int.MaxValue; other values are cast, which drops the fraction,
        // so 2.7 gives 2.
        if (float.IsPositiveInfinity(loop))
        {
            return int.MaxValue;
        }

        return (int)loop;
    }

    public float GetMarqueePlayCount()
    {
        return this.GetProperty<MarqueePlayCountProperty>(PropertyType.MarqueePlayCount, MarqueePlayCountProperty.CreateInitial()).CurrentValue().GetLength().GetNumber();
    }
}
