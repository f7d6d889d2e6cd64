/*
 * Holds a color component both as percentage text and as a fraction, where 100% equals 1.0. The
 * numeric constructor builds the text from the value times 100. The string constructor keeps only
 * text that matches the pattern and derives the value from it through Parse, so "50%" yields 0.5
 * while "50" yields empty text and 0.
 */
using System.Text.RegularExpressions;

internal class ColorComponentValue
{
    /// <summary>
    /// Accepts an optional minus sign, digits, an optional decimal part and a final percent sign,
    /// such as "-12.5%"; exponents and spaces do not match.
    /// </summary>
    private static readonly Regex pattern = new Regex(@"^-?\d+(\.\d+)?%$", RegexOptions.Compiled);
    private readonly string text;
    private double value;

    public ColorComponentValue(double value)
    {
        text = InvariantConvert.FormatDoublePatternC(value * 100d) + "%";
        this.value = value;
    }

    public ColorComponentValue(string value)
    {
        string candidate = value != null ? value : string.Empty;
        if (!pattern.IsMatch(candidate))
            candidate = string.Empty;
        text = candidate;
        this.value = 0d;
        Parse();
    }

    public double Value
    {
        get { return value; }
    }

    public string Text
    {
        get { return text; }
    }

    public bool Equals(ColorComponentValue other)
    {
        if (object.ReferenceEquals(null, other))
            return false;
        if (object.ReferenceEquals(this, other))
            return true;
        if (!object.Equals(other.text, text))
            return false;
        return other.value.Equals(value);
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
            return false;
        if (object.ReferenceEquals(this, obj))
            return true;
        if (obj.GetType() != typeof(ColorComponentValue))
            return false;
        return Equals((ColorComponentValue)obj);
    }

    public override int GetHashCode()
    {
        int hash = text != null ? text.GetHashCode() : 0;
        return (hash * 397) ^ value.GetHashCode();
    }

    /// <summary>
    /// Text is either empty or passed the pattern, so dropping its last character removes the
    /// percent sign: "-12.5%" becomes -12.5 and then -0.125.
    /// </summary>
    private void Parse()
    {
        if (Text.Length == 0)
        {
            value = 0d;
            return;
        }
        string number = Text.Substring(0, Text.Length - 1);
        double parsed = InvariantConvert.ParseDoubleOrZero(number);
        value = parsed / 100d;
    }
}
