/// <summary>
/// Decodes the codeword run for mode 2 (reached by latch 901 or 924) into output. It reads
/// codewords until TextCodec.TryDecodeToken reports a control codeword or the end of input, then
/// returns the mode it reported. Full groups of five become six values each, and a short or raw
/// final group is copied unchanged.
/// </summary>
class SymbolDecoder2 : CodecState
{
	public int Decode(int[] codewords, ref int index, ref int remaining, ref IntList2 output, int mode)
	{
		BigNumber value;
		int count = 0;
		int[] bytes = new int[5];
		int[] groupBytes = new int[6];
		int nextMode = mode;
		bool rawTail = false;
		// The latch codeword just before index tells 924 from 901; both give mode 2.
		bool latch924 = index > 0 && codewords[index - 1] == 924;
		while (remaining >= 0)
		{
			if (TextCodec.TryDecodeToken(codewords, ref index, ref remaining, mode, out nextMode))
			{
				mode = nextMode;
				break;
			}
			bytes[count++] = codewords[index];
			if (count != 5)
			{
				rawTail = false;
			}
			else if (remaining != 1 && (codewords.Length <= index + 1 || codewords[index + 1] < 900))
			{
				rawTail = false;
			}
			else
			{
				rawTail = bytes[0] <= 255 && bytes[1] <= 255 && bytes[2] <= 255 && bytes[3] <= 255 && bytes[4] <= 255;
			}
			// After a 924 latch, full groups are always converted and never copied raw.
			if (latch924)
			{
				rawTail = false;
			}
			if (count == 5 && !rawTail)
			{
				// The five codewords are folded into one BigNumber using 900, then six values are
				// drawn out with 256 into groupBytes from slot 5 down to 0, so the first value
				// drawn lands last.
				value = BigNumber.ᜁ(bytes[0]);
				for (int i = 1; i < 5; i++)
				{
					value = BigNumber.ᜎ(BigNumber.ᜊ(value, BigNumber.ᜀ(900L)), BigNumber.ᜀ(bytes[i]));
				}
				for (int i = 0; i <= 5; i++)
				{
					groupBytes[5 - i] = BigNumber.ᜆ(value, BigNumber.ᜀ(256L)).ᜎ();
					value = BigNumber.ᜈ(value, BigNumber.ᜀ(256L));
				}
				for (int i = 0; i <= 5; i++)
				{
					output.Add(groupBytes[i]);
				}
				count = 0;
			}
			index = index + 1;
			remaining = remaining - 1;
		}
		// An unconverted raw group is still held here with count 5, since count resets only after
		// a conversion.
		if (count > 0 && (count < 5 || rawTail))
		{
			for (int i = 0; i < count; i++)
			{
				output.Add(bytes[i]);
			}
		}
		return mode;
	}
}
