/*
 * Writes an integer in positional notation using the counter style's symbol list as digits, with
 * the list length as the base.
 */
using System.Text;
using LanvoDex.Actions;

internal class NumberEncoder : CounterFormatter
{
	public NumberEncoder(AlphabetSource source)
		: base(source)
	{
	}

	public override string FormatValue(int value)
	{
		bool negative = false;
		StringBuilder stringBuilder = default(StringBuilder);
		int count = default(int);
		if (value == 0)
		{
			// Zero is the first symbol on its own, since the loop below would emit nothing.
			return CounterStyle().GetSymbols()[0];
		}
		if (value < 0)
		{
			negative = true;
			value *= -1;
		}
		stringBuilder = new StringBuilder();
		count = CounterStyle().GetSymbols().Count;
		while (value != 0)
		{
			// Digits come out least significant first and are inserted at the front; with ten
			// symbols s, 123 yields s[1]s[2]s[3].
			int index = value % count;
			stringBuilder.Insert(0, CounterStyle().GetSymbols()[index]);
			value /= count;
		}
		if (negative)
		{
			// A negative input gets the prefix from PdfNamedAction.b placed before its digits.
			stringBuilder.Insert(0, PdfNamedAction.b("", 6));
		}
		return stringBuilder.ToString();
	}
}
