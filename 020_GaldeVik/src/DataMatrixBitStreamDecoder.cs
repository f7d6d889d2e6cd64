/*
 * Holds the state for decoding a Data Matrix bit stream. A mode index picks one of eight decoders,
 * and each decoder appends text to a shared StringBuilder and returns the next mode. The static
 * helpers undo 255-state randomisation and split a two-byte value into three base-40 values.
 */
using System.Text;

internal class DataMatrixBitStreamDecoder
{
	internal const string C40BasicSet = "*** 0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

	internal const string C40ShiftSet = "!\"#$%&\"()*+,-./:;<=>?@[\\]^_";

	internal const string TextBasicSet = "*** 0123456789abcdefghijklmnopqrstuvwxyz";

	internal const string TextShiftSet = "\"ABCDEFGHIJKLMNOPQRSTUVWXYZ{|}~ħ";

	private int mode = 0;

	private StringBuilder result = new StringBuilder();

	private sprᡭ[] decoders = new sprᡭ[8]
	{
		new sprᢡ(),
		new sprᡠ(),
		new sprᢡ(),
		new sprᢼ(),
		new r(),
		new sprឞ(),
		new sprᢚ(),
		new sprᠬ()
	};

	internal static byte Unrandomize255State(int value, int position)
	{
		// Example: position 1 gives 149 % 255 + 1 = 150; value 100 gives -50, which wraps to 206.
		int pseudoRandom = 149 * position % 255 + 1;
		int temp = value - pseudoRandom;
		if (temp >= 0)
		{
			return (byte)temp;
		}
		return (byte)(temp + 256);
	}

	internal static void DecodeTriple(int first, int second, int[] values)
	{
		// Example: first 1 and second 2 give 257, which splits into 0, 6 and 17, since 0*1600 +
		// 6*40 + 17 = 257.
		int full = (first << 8) + second - 1;
		int part = full / 1600;
		values[0] = part;
		full -= part * 1600;
		part = full / 40;
		values[1] = part;
		values[2] = full - part * 40;
	}

	internal virtual StringBuilder Decode(sprᡬ bits)
	{
		this.Decode(bits, (int)bits.Length);
		return result;
	}

	internal virtual void Decode(sprᡬ bits, int length)
	{
		// The loop stops once the bit source reports nothing left or a decoder returns a negative
		// mode.
		while (bits.ᜀ() > 0L && mode > -1)
		{
			sprᡭ decoder = decoders[mode];
			if (decoder != null)
			{
				mode = decoder.ᜀ(bits, ref length, ref result, mode);
			}
		}
	}
}
