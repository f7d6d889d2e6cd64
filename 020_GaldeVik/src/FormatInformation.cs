/// <summary>
/// Decodes a masked format word into an error-correction level and a mask pattern. DecodeFormatInfo
/// calls Decode, which matches the word against DigitTable.FormatInfoDecodeTable. The constructor
/// splits the matched entry's second value into the two fields that the accessors return.
/// </summary>
internal class FormatInformation
{
	private int errorCorrectionLevel;

	private byte maskPattern;

	private FormatInformation(int formatInfo)
	{
		// Bits 3–4 map to a level as 0→1, 1→0, 2→3 and 3→2; masking with 3 leaves the default case
		// unreachable. Example: 0x1D gives level 2 and mask 0x1D & 7 = 5.
		int num = (formatInfo >> 3) & 3;
		switch (num)
		{
		case 3:
			errorCorrectionLevel = 2;
			break;
		case 1:
			errorCorrectionLevel = 0;
			break;
		default:
			errorCorrectionLevel = 0;
			break;
		case 0:
			errorCorrectionLevel = 1;
			break;
		case 2:
			errorCorrectionLevel = 3;
			break;
		}
		maskPattern = (byte)(formatInfo & 7);
	}

	internal static int ComputeBchDigit(int value, int other)
	{
		value ^= other;
		// Sums DigitTable.BitCounts over all eight nibbles of value XOR other, and Decode uses the
		// sum as a distance.
		return DigitTable.BitCounts[value & 0xF] + DigitTable.BitCounts[(value >> 4) & 0xF] + DigitTable.BitCounts[(value >> 8) & 0xF] + DigitTable.BitCounts[(value >> 12) & 0xF] + DigitTable.BitCounts[(value >> 16) & 0xF] + DigitTable.BitCounts[(value >> 20) & 0xF] + DigitTable.BitCounts[(value >> 24) & 0xF] + DigitTable.BitCounts[(value >> 28) & 0xF];
	}

	internal static FormatInformation DecodeFormatInfo(int maskedFormatInfo)
	{
		FormatInformation formatInformation = Decode(maskedFormatInfo);
		if (formatInformation != null)
		{
			return formatInformation;
		}
		// Decode XORs with 21522, which is 0x5412, so this retry compares the raw word itself.
		return Decode(maskedFormatInfo ^ 0x5412);
	}

	private static FormatInformation Decode(int maskedFormatInfo)
	{
		int mask = 21522;
		int unmasked = maskedFormatInfo ^ mask;
		int bestDifference = int.MaxValue;
		int bestFormatInfo = 0;
		for (int i = 0; i < DigitTable.FormatInfoDecodeTable.Length; i++)
		{
			int[] entry = DigitTable.FormatInfoDecodeTable[i];
			int target = entry[0];
			if (target == unmasked)
			{
				return new FormatInformation(entry[1]);
			}
			int difference = ComputeBchDigit(unmasked, target);
			if (difference < bestDifference)
			{
				bestFormatInfo = entry[1];
				bestDifference = difference;
			}
		}
		// Without an exact match, the nearest entry wins only if its distance is at most 3; ties
		// keep the earlier entry.
		if (bestDifference > 3)
		{
			return null;
		}
		return new FormatInformation(bestFormatInfo);
	}

	internal int ErrorCorrectionLevel()
	{
		return errorCorrectionLevel;
	}

	internal byte MaskPattern()
	{
		return maskPattern;
	}
}
