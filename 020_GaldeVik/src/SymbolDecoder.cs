/*
 * Reads a digit run from a bit stream: a character count whose bit width comes from ModeBitCounts,
 * then three digits per 10 bits, with a leftover two digits in 7 bits or one in 4. Any value too
 * large for its digit count returns -1; success returns 0.
 */
using System.Collections;
using System.Text;

using System.Runtime.CompilerServices;

internal class SymbolDecoder : BaseEncoder
{
	public int Decode(BitStreamReader reader, ref int position, ref StringBuilder result, int mode, int version, ref bool finished, ref ArrayList segments)
	{
		const int modeIndex = 1;
		int remaining = reader.ReadBits(ModeBitCounts.CountBits(modeIndex, version));
		while (remaining >= 3)
		{
			int num = reader.ReadBits(10);
			if (num >= 1000)
			{
				return -1;
			}
			// Example: value 47 appends 0, 4, 7.
			result.Append(CodeTables.NumericChars[num / 100]);
			result.Append(CodeTables.NumericChars[num / 10 % 10]);
			result.Append(CodeTables.NumericChars[num % 10]);
			remaining -= 3;
		}
		if (remaining == 2)
		{
			int num2 = reader.ReadBits(7);
			if (num2 >= 100)
			{
				return -1;
			}
			result.Append(CodeTables.NumericChars[num2 / 10]);
			result.Append(CodeTables.NumericChars[num2 % 10]);
		}
		else if (remaining == 1)
		{
			int num3 = reader.ReadBits(4);
			if (num3 >= 10)
			{
				return -1;
			}
			result.Append(CodeTables.NumericChars[num3]);
		}
		return 0;
	}
}
