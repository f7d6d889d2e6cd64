/// <summary>
/// Holds a length as text, built by formatting a double or taken from a string that
/// NameComparer.IsValid accepts. Each conversion reparses that text through LengthParser for the
/// requested unit.
/// </summary>
internal class LengthValue2
{
    private readonly string text;

    internal LengthValue2(double value)
    {
        text = NumberFormatter.FormatDoublePattern7(value);
    }

    internal LengthValue2(string value)
    {
        if (!NameComparer.IsValid(value))
        {
            text = nameof(value);
            return;
        }
        text = value;
    }

    internal string GetText() => text;

    internal double ConvertTo(MeasureUnit unit) => LengthParser.ToUnits(text, unit);

    /// <summary>
    /// Parses the text into the given unit first, then passes that number through
    /// UnitConverter.AngleToNormalizedUnits.
    /// </summary>
    internal double ConvertToPoints(MeasureUnit unit) => UnitConverter.AngleToNormalizedUnits(ConvertTo(unit));
}
