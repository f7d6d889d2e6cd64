/*
 * Wraps an integer font weight, compares and orders instances by that integer, and formats them as
 * a name from FontWeightNames when one exists, otherwise as the number. ToString and
 * IFormattable.ToString share one Format path, where only the provider affects the numeric
 * fallback. Equality, the relational operators and the hash all derive from the weight field
 * alone, so equal values hash alike.
 */
using System;
using System.Diagnostics;

[DebuggerDisplay("'{Weight}'")]
internal class FontWeightValue : IFormattable
{
	private int weight;

	internal FontWeightValue(int weight)
	{
		this.weight = weight;
	}

	public int Weight
	{
		get
		{
			return this.weight;
		}
	}

	public override string ToString()
	{
		return this.Format(null, null);
	}

	string System.IFormattable.ToString(string format, IFormatProvider formatProvider)
	{
		return this.Format(format, formatProvider);
	}

	private string Format(string format, IFormatProvider formatProvider)
	{
		string result;
		if (!FontWeightNames.TryGetName(this.Weight, out result))
		{
			return this.Weight.ToString(formatProvider);
		}
		return result;
	}

	public static int Compare(FontWeightValue left, FontWeightValue right)
	{
		// Returns the difference of the weights, so its sign gives the order; for example, 700
		// against 400 gives 300.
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

	public override bool Equals(object obj)
	{
		// The type test runs first, so null or any other type returns false without reaching
		// Compare.
		return obj is FontWeightValue && this == (FontWeightValue)obj;
	}

	public bool Equals(FontWeightValue other)
	{
		return this == other;
	}

	public override int GetHashCode()
	{
		return this.Weight;
	}
}
