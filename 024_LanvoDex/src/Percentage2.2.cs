/*
 * Pairs a fractional value with its percent text, either formatting the text from a number or
 * validating and parsing a string into the number; equality and hashing use both the text and the
 * value.
 */
using System.Text.RegularExpressions;

internal class Percentage2
{
	private static readonly Regex pattern;

	private readonly string text;

	private double value;

	static Percentage2()
	{
		pattern = new Regex(StringTable.PercentPattern, RegexOptions.Compiled);
	}

	public Percentage2(double value)
	{
		// The stored fraction is multiplied by 100 for display, so 0.25 is formatted as 25 and
		// then followed by the percent suffix.
		text = NumberFormatter2.Format(value * 100.0) + StringTable.PercentSuffix;
		this.value = value;
	}

	public Percentage2(string text)
	{
		// Null, or text that fails the pattern, becomes an empty string, which ParseValue turns
		// into a value of 0.
		string candidate = text ?? string.Empty;
		if (!pattern.IsMatch(candidate))
		{
			candidate = string.Empty;
		}
		this.text = candidate;
		value = 0.0;
		ParseValue();
	}

	public double Value
	{
		get
		{
			return value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	public bool IsEqualTo(Percentage2 other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (!object.Equals(other.text, text))
		{
			return false;
		}
		return other.value.Equals(value);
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
		if (obj.GetType() != typeof(Percentage2))
		{
			return false;
		}
		return IsEqualTo((Percentage2)obj);
	}

	public override int GetHashCode()
	{
		int hash = text != null ? text.GetHashCode() : 0;
		// Mixes the text hash (0 when the text is null) with the value hash through the multiplier
		// 397.
		return (hash * 397) ^ value.GetHashCode();
	}

	private void ParseValue()
	{
		if (Text.Length == 0)
		{
			value = 0.0;
			return;
		}
		// Drops only the final character, then divides by 100: a text of 25 followed by a
		// one-character suffix gives 0.25.
		string s = Text.Substring(0, Text.Length - 1);
		double num = NumberFormatter2.ParseDouble(s);
		value = num / 100.0;
	}
}
