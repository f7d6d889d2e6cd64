/*
 * Picks a concrete counter formatter from the style type that an AlphabetSource reports through
 * wiw. It keeps the source for subclasses, which read it via CounterStyle and implement
 * FormatValue to turn an integer into text.
 */
using System;

internal abstract class CounterFormatter
{
    private AlphabetSource source;

    public abstract string FormatValue(int value);

    protected CounterFormatter(AlphabetSource source)
    {
        this.source = source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected AlphabetSource CounterStyle()
    {
        return source;
    }

    public static CounterFormatter Create(AlphabetSource source)
    {
        switch (source.wiw())
        {
            case AlphabetSource.CounterStyleType.Repeating:
                return new SequenceLabelProvider(source);
            case AlphabetSource.CounterStyleType.Numeric:
                return new NumberEncoder(source);
            case AlphabetSource.CounterStyleType.Alphabetic:
                return new ColumnNameFormatter(source);
            case AlphabetSource.CounterStyleType.Symbolic:
                return new SymbolicCounterFormatter(source);
            case AlphabetSource.CounterStyleType.Additive:
                return new SortedTextLines(source);
            case AlphabetSource.CounterStyleType.NonRepeating:
                return new NonRepeatingCounterFormatter(source);
        }

        // A style type with no case here throws NotSupportedException instead of falling back to a
        // default.
        throw new NotSupportedException();
    }
}
