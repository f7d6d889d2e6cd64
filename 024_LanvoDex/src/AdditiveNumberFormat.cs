using System.Collections.Generic;
using System.Text;

/// <summary>
/// Formats numbers as repeated symbols taken from a table of symbol values.
/// </summary>
internal class AdditiveNumberFormat : yg
{
	#region Constructor

	/// <summary>
	/// Initializes a new instance of the AdditiveNumberFormat class.
	/// </summary>
	public AdditiveNumberFormat(aph format)
		: base(format)
	{

	}

	#endregion

	#region Overrides

	/// <summary>
	/// Formats the number.
	/// </summary>
	/// <param name="number">The number to format.</param>
	public override string ᜀ(int number)
	{
		StringBuilder result = null;
		IEnumerator<aph.clc> symbols = null;
		int count;
		int remainder;

		if (number < 0)
		{
			// Negative numbers are always handed to the fallback formatter.
			return this.ᜀ().ᜁ().ᜀ(number);
		}

		// The shared table is sorted in place on every call, so the last entry holds the smallest
		// value.
		this.ᜀ().ᜉ().Sort(CompareByValueDescending);

		if (number == 0)
		{
			// Zero gets a symbol only when the smallest table value is zero.
			if (this.ᜀ().ᜉ()[this.ᜀ().ᜉ().Count - 1].ᜂ() == 0)
			{
				return this.ᜀ().ᜉ()[this.ᜀ().ᜉ().Count - 1].ᜀ();
			}
			else
			{
				return this.ᜀ().ᜁ().ᜀ(number);
			}
		}

		result = new StringBuilder();
		symbols = this.ᜀ().ᜉ().GetEnumerator();
		remainder = number;
		while (remainder > 0 && symbols.MoveNext())
		{
			// With values 10, 5 and 1, the number 27 yields 10, 10, 5, 1, 1.
			count = remainder / symbols.Current.ᜂ();
			// More than three repeats of one symbol hands the whole number to the fallback
			// formatter.
			if (count > 3)
			{
				return this.ᜀ().ᜁ().ᜀ(number);
			}
			while (count > 0)
			{
				result.Append(symbols.Current.ᜀ());
				remainder -= symbols.Current.ᜂ();
				count--;
			}
		}
		if (remainder > 0)
		{
			return this.ᜀ().ᜁ().ᜀ(number);
		}
		return result.ToString();
	}

	#endregion

	private static int CompareByValueDescending(aph.clc x, aph.clc y)
	{
		return x.ᜂ().CompareTo(y.ᜂ()) * -1;
	}
}
