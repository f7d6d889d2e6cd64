/*
 * Writes an integer in positional notation whose base is the number of symbols, with one symbol
 * per digit and a leading '-' for negative values.
 */
using System.Text;

internal class SymbolNumberFormatter : CounterStyleFormatter
{
	public SymbolNumberFormatter(CounterContext context)
		: base(context)
	{
	}

	public override string Format(int value)
	{
		bool flag = false;
		StringBuilder stringBuilder = new StringBuilder();
		int count = CounterStyle().GetSymbols().Count;
		// Zero is handled here because the loop below would produce an empty string.
		if (value == 0)
		{
			return CounterStyle().GetSymbols()[0];
		}
		if (value < 0)
		{
			flag = true;
			value *= -1;
		}
		// With the symbols "0" and "1", the value 5 gives the digits 1, 0, 1, each inserted at the
		// front, which yields "101".
		while (value != 0)
		{
			int index = value % count;
			stringBuilder.Insert(0, CounterStyle().GetSymbols()[index]);
			value /= count;
		}
		if (flag)
		{
			stringBuilder.Insert(0, "-");
		}
		return stringBuilder.ToString();
	}
}
