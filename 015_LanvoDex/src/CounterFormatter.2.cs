/*
 * Picks a counter formatter from the kind that a counter style reports. Create maps each supported
 * kind to one subclass, which keeps the style for its own use and turns integers into counter text
 * through FormatNumber.
 */
using System;

internal abstract class CounterFormatter
{
    /// <summary>
    /// Set only by the constructor, so each formatter stays tied to the one style it was created
    /// for.
    /// </summary>
    private CounterStyleType counterStyle;

    protected CounterStyleType CounterStyle
    {
        get
        {
            return counterStyle;
        }
    }
    protected CounterFormatter(CounterStyleType channel)
    {
        this.counterStyle = channel;
    }

    public static CounterFormatter Create(CounterStyleType channel)
    {
        // Each kind maps to exactly one subclass. For example, a style whose GetKind returns
        // Numeric yields a NumericFormatter.
        switch (channel.GetKind())
        {
            case CounterStyleType.CounterStyleType.Repeating:
                return new SelectorValueFinder(channel);

            case CounterStyleType.CounterStyleType.NonRepeating:
                return new NonRepeatingFormatter(channel);

            case CounterStyleType.CounterStyleType.Numeric:
                return new NumericFormatter(channel);

            case CounterStyleType.CounterStyleType.Alphabetic:
                return new AlphabeticFormatter(channel);

            case CounterStyleType.CounterStyleType.Symbolic:
                return new BulletFormatter(channel);

            case CounterStyleType.CounterStyleType.Additive:
                return new AdditiveFormatter(channel);

            // Any other kind throws NotSupportedException, so a new kind needs its own case here.
            default:
                throw new NotSupportedException();
        }
    }
    public abstract string FormatNumber(int i);
}
