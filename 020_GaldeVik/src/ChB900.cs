/*
 * Decodes runs of base-900 codewords into decimal digits. Each codeword is folded into a big
 * integer, and every 15 codewords, or the remainder left when a mode latch or the end of input
 * stops the loop, are converted to decimal and appended to codeword without the most significant
 * digit.
 */
using System.Text;

internal class ChB900 : CodecState
{
	public int CopyOne(int[] cwArray, ref int cwOffset, ref int codeIndex, ref IntList2 codeword, int width)
	{
		BigInteger longInteger = BigInteger.ZERO;
		int count = 0;
		int newWidth = width;
		while (codeIndex >= 0)
		{
			if (CodewordModeSwitch.TryLatch(cwArray, ref cwOffset, ref codeIndex, width, out newWidth))
			{
				width = newWidth;
				break;
			}
			// Horner step, value = value * 900 + cw: codewords 1 then 2 give 1 * 900 + 2 = 902.
			longInteger = BigInteger.Add(BigInteger.Multiply(longInteger, BigInteger.valueOf(900)), BigInteger.valueOf(cwArray[cwOffset]));
			count++;
			if (count == 15)
			{
				StringBuilder groupBuffer = new StringBuilder();
				while (BigInteger.notEquals(longInteger, BigInteger.valueOf(0)))
				{
					groupBuffer.Append(BigInteger.mod(longInteger, BigInteger.valueOf(10)).intValue());
					longInteger = BigInteger.divide(longInteger, BigInteger.valueOf(10L));
				}
				string groupDigits = groupBuffer.ToString();
				// Digits were collected least significant first, so walking back from Length - 2
				// restores their order and omits the leading digit.
				int g = groupDigits.Length - 2;
				while (g >= 0)
				{
					codeword.Add(groupDigits[g]);
					g--;
				}
				count = 0;
				longInteger = BigInteger.ZERO;
			}
			cwOffset++;
			codeIndex--;
		}
		if (count <= 0)
		{
			return width;
		}
		StringBuilder buffer = new StringBuilder();
		while (BigInteger.notEquals(longInteger, BigInteger.valueOf(0)))
		{
			buffer.Append(BigInteger.mod(longInteger, BigInteger.valueOf(10)).intValue());
			longInteger = BigInteger.divide(longInteger, BigInteger.valueOf(10L));
		}
		string digits = buffer.ToString();
		int t = digits.Length - 2;
		while (t >= 0)
		{
			codeword.Add(digits[t]);
			t--;
		}
		return width;
	}
}
