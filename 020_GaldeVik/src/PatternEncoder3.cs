/*
 * Decodes one run into result: a length field whose width comes from sprិ.ᜀ(2, version), then
 * 11-bit pairs and a final 6-bit character, each used as an index into CodeTables.ᜃ.
 */
using System.Collections;
using System.Text;

internal class PatternEncoder3 : BaseEncoder
{
	public int Encode(BitStreamReader reader, ref int position, ref StringBuilder result, int mode, int version, ref bool fnc1, ref ArrayList segments)
	{
		int count = reader.ReadBits(sprិ.ᜀ(2, version));
		int start = result.Length;
		while (count > 1)
		{
			// Each value holds two indexes: 1000 gives 1000 / 45 = 22 and 1000 % 45 = 10. Values
			// of 2025 or more throw.
			int value = reader.ReadBits(11);
			if (value >= 45 * 45)
			{
				throw new System.FormatException();
			}
			result.Append(CodeTables.ᜃ[value / 45]);
			result.Append(CodeTables.ᜃ[value % 45]);
			count -= 2;
		}
		if (count == 1)
		{
			result.Append(CodeTables.ᜃ[reader.ReadBits(6)]);
		}
		// Only text appended by this call is rewritten: a doubled '%' becomes one '%' and a lone
		// '%' becomes 0x1D, so "%%%" ends as "%" followed by 0x1D.
		if (fnc1)
		{
			for (int i = start; i < result.Length; i++)
			{
				if (result[i] == '%')
				{
					if (i < result.Length - 1 && result[i + 1] == '%')
					{
						result.Remove(i + 1, 1);
					}
					else
					{
						result[i] = '\u001d';
					}
				}
			}
		}
		return 0;
	}
}
