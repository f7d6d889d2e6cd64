/*
 * Wraps an integer font weight with ordering and equality based only on that number, and formats
 * it as a preset name when FontWeightPresets knows one, else as the number.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

[DebuggerDisplay("'{Weight}'")]
internal class FontWeightValue : IFormattable
{
	private int weight;

	internal FontWeightValue(int value)
	{
		weight = value;
	}

	[SpecialName]
	public int Weight()
	{
		return weight;
	}

	public static int Compare(FontWeightValue left, FontWeightValue right)
	{
		// The sign of the difference gives the order; for 700 and 400 it returns 300, so the left
		// weight is heavier.
		return left.weight - right.weight;
	}

	public static bool operator <(FontWeightValue left, FontWeightValue right)
	{
		return FontWeightValue.Compare(left, right) < 0;
	}

	public static bool operator <=(FontWeightValue left, FontWeightValue right)
	{
		return FontWeightValue.Compare(left, right) <= 0;
	}

	public static bool operator >(FontWeightValue left, FontWeightValue right)
	{
		return FontWeightValue.Compare(left, right) > 0;
	}

	public static bool operator >=(FontWeightValue left, FontWeightValue right)
	{
		return FontWeightValue.Compare(left, right) >= 0;
	}

	public static bool operator ==(FontWeightValue left, FontWeightValue right)
	{
		return FontWeightValue.Compare(left, right) == 0;
	}

	public static bool operator !=(FontWeightValue left, FontWeightValue right)
	{
		return !(left == right);
	}

	public bool Equals(FontWeightValue other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		return obj is FontWeightValue && this == (FontWeightValue)obj;
	}

	public override int GetHashCode()
	{
		// Hashing the weight itself keeps values that compare equal, which share a weight, in the
		// same hash bucket.
		return this.Weight();
	}

	public override string ToString()
	{
		return this.Format(null, null);
	}

	string IFormattable.ToString(string format, IFormatProvider formatProvider)
	{
		return this.Format(format, formatProvider);
	}

	private string Format(string format, IFormatProvider formatProvider)
	{
		// The format string is not used; only the provider matters, and only when no name exists,
		// e.g. 450 prints as "450".
		string text;
		if (!FontWeightPresets.TryGetWeightName(this.Weight(), out text))
		{
			return this.Weight().ToString(formatProvider);
		}
		return text;
	}
}
