/*
 * Holds one colour component as a fraction together with its text form, kept in step by the two
 * constructors. The numeric constructor scales the fraction by 100, formats it and appends a
 * decoded suffix. The text constructor keeps the input only if it matches a compiled pattern, then
 * derives the fraction from it. Equality and hashing use both the text and the value.
 */
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal class ColorComponent
{
    private static readonly Regex pattern;
    private readonly string text;
    private double value;

    public ColorComponent(double value)
    {
        int num = 9;
        // For example, 0.25 is formatted as 25, followed by the suffix.
        this.text = NumberFormatter.FormatDoublePattern7(value * 100.0) + PdfNamedAction.DecodeString("̸ई", num);
        this.value = value;
    }

    public ColorComponent(string text)
    {
        string candidate = text ?? string.Empty;
        // Null or non-matching input becomes an empty text, which later parses to a value of 0.
        this.text = pattern.IsMatch(candidate) ? candidate : string.Empty;
        this.value = 0.0;
        this.ParseValue();
    }

    public double Value
    {
        get { return this.value; }
    }

    public string Text
    {
        get { return this.text; }
    }

    public bool Equals(ColorComponent other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        if (!object.Equals(other.text, this.text))
        {
            return false;
        }
        // Two components are equal only when both the text and the value match.
        return other.value.Equals(this.value);
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        // Requires the exact runtime type, so an instance of a derived type never equals a
        // ColorComponent.
        if (obj.GetType() != typeof(ColorComponent))
        {
            return false;
        }
        return this.Equals((ColorComponent)obj);
    }

    public override int GetHashCode()
    {
        int num = this.text != null ? this.text.GetHashCode() : 0;
        return num * 397 ^ this.value.GetHashCode();
    }

    private void ParseValue()
    {
        if (this.Text.Length == 0)
        {
            this.value = 0.0;
            return;
        }
        // Drops the final character (the suffix) and divides the rest by 100, so the digits 50
        // followed by one character give 0.5.
        string number = this.Text.Substring(0, this.Text.Length - 1);
        double parsed = NumberFormatter.ParseDoubleOrZero(number);
        this.value = parsed / 100.0;
    }

    static ColorComponent()
    {
        int num = 18;
        // The pattern is compiled once and shared by every instance for validating text input.
        pattern = new Regex(PdfNamedAction.DecodeString("ṾẃẼţ", num), RegexOptions.Compiled);
    }
}
