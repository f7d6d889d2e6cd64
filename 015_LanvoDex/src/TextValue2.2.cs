/// <summary>
/// Holds a number as text. Doubles are formatted by NumberFormatter, and strings that CommonHelpers
/// does not accept as non-empty become "0". The text is parsed back on demand, optionally converted
/// to points through UnitConverter.
/// </summary>
internal class TextValue2
{
    private readonly string text;

    internal TextValue2(double value)
    {
        text = NumberFormatter.Format(value);
    }

    internal TextValue2(string value)
    {
        if (!CommonHelpers.IsNotEmpty(value))
        {
            text = "0";
            return;
        }
        text = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Text()
    {
        return text;
    }

    internal double ParseNumber(ConversionContext2 context)
    {
        return NumberParser.ParseNumber(text, context);
    }
    internal double ParseNumberToPoints(ConversionContext2 context)
    {
        return UnitConverter.ToPoints(ParseNumber(context));
    }
}
