/*
 * Writes a positive number as symbols in bijective base N, where N is the symbol count, as with
 * spreadsheet column letters. Zero and negative values go to another writer.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal class NumberToAlphabet : AlphabetWriterBase
{
	public NumberToAlphabet(CounterStyle2 style) : base(style)
	{
	}

	public override string __n5feceb66ffc86f38d952786c(int value)
	{
		if (value <= 0)
		{
			return this.swi().ToPdfAction().swi(value);
		}
		StringBuilder stringBuilder = new StringBuilder();
		int count = this.swi().GetSymbols().Count;
		while (value > 0)
		{
			// Decrementing first makes the digits run from 1 to N instead of 0 to N-1. With 26
			// symbols, 28 gives symbols[0] followed by symbols[1], and 26 gives symbols[25] alone.
			value--;
			int index = value % count;
			stringBuilder.Insert(0, this.swi().GetSymbols()[index]);
			value /= count;
		}
		return stringBuilder.ToString();
	}
}
