/*
 * Implements Unicode Hangul syllable arithmetic together with table-driven lookups for jamo names,
 * character values and canonical pair composition. Syllables are composed and split by index
 * arithmetic over the lead, vowel and trailing-consonant ranges. Other characters go through
 * two-level tables, where the high byte of a char selects a row and the low byte selects an entry.
 * ComposeCharacters first tries the single-partner tables and then falls back to the pair table.
 */
using System.Text;

internal partial class HangulJamo
{
	private const int SBase = 44032;

	private const int LBase = 4352;

	private const int VBase = 4449;

	private const int TBase = 4519;

	private const int LCount = 19;

	private const int VCount = 21;

	private const int TCount = 28;

	private const int NCount = 588;

	private const int SCount = 11172;

	private static readonly uint[][] valueBlocks;

	private static readonly uint[] valueBlockIndex;

	private static readonly uint[][] compositionBlocks;

	private static readonly uint[] compositionBlockIndex;

	private static readonly ushort[][] firstOnlyTable;

	private static readonly ushort[][] secondOnlyTable;

	private static readonly ushort[][] pairTable;

	private static readonly ushort firstOnlyStart;

	private static readonly ushort secondOnlyStart;

	private static readonly ushort secondStart;

	private static readonly string[] names;

	private static readonly int[] nameIndex;

	/// <summary>
	/// Binary search over nameIndex, which stores sorted keys and their name positions as
	/// interleaved pairs. It returns -1 once the range cannot shrink further without a match.
	/// </summary>
	private static int GetNameIndex(char A_0)
	{
		int low = 0;
		int high = nameIndex.Length / 2;
		while (true)
		{
			int mid = (low + high) / 2;
			char key = (char)nameIndex[mid * 2];
			if (A_0 == key)
			{
				return nameIndex[mid * 2 + 1];
			}
			if (mid == low)
			{
				return -1;
			}
			if (A_0 < key)
			{
				high = mid;
			}
			else
			{
				low = mid;
			}
		}
	}

	internal static string GetJamoName(char A_0)
	{
		int index = GetNameIndex(A_0);
		if (index != -1)
		{
			return names[index];
		}
		return A_0.ToString();
	}

	internal static int GetCharValue(char A_0)
	{
		int block = A_0 >> 8;
		int offset = A_0 & 0xFF;
		// A row value of -1 marks a high byte with no block, and the lookup then yields 0.
		int row = (int)valueBlockIndex[block];
		if (row > -1)
		{
			return (int)valueBlocks[row][offset];
		}
		return 0;
	}

	private static int GetCompositionIndex(char A_0)
	{
		if (A_0 >> 8 >= compositionBlockIndex.Length)
		{
			return -1;
		}
		int row = (int)compositionBlockIndex[A_0 >> 8];
		if (row != -1)
		{
			return (int)compositionBlocks[row][A_0 & 0xFF];
		}
		return -1;
	}

	/// <summary>
	/// Composition indices split into ranges. Indices below secondStart start a pair. Indices from
	/// secondStart up to firstOnlyStart end a pair. Indices in firstOnlyStart..secondOnlyStart, and
	/// those from secondOnlyStart up, pair with exactly one partner, stored as [partner, result].
	/// </summary>
	internal static int ComposeCharacters(char A_0, char A_1)
	{
		int result = -1;
		int first = GetCompositionIndex(A_0);
		int second = GetCompositionIndex(A_1);
		if (first >= firstOnlyStart && first < secondOnlyStart)
		{
			if (A_1 == firstOnlyTable[first - firstOnlyStart][0])
			{
				result = firstOnlyTable[first - firstOnlyStart][1];
			}
			else
			{
				result = -1;
			}
		}
		if (result == -1 && second >= secondOnlyStart)
		{
			if (A_0 == secondOnlyTable[second - secondOnlyStart][0])
			{
				result = secondOnlyTable[second - secondOnlyStart][1];
			}
			else
			{
				result = -1;
			}
		}
		if (result != -1)
		{
			return result;
		}
		if (first < 0 || first >= secondStart || second < secondStart || second >= firstOnlyStart)
		{
			return result;
		}
		ushort[] row = pairTable[first];
		if (second - secondStart >= row.Length)
		{
			return result;
		}
		// A zero entry in a pair row means the two characters do not compose.
		char composed = (char)row[second - secondStart];
		if (composed == '\0')
		{
			return -1;
		}
		return composed;
	}

	internal static int ComposeSyllable(char A_0, char A_1)
	{
		int leadIndex = A_0 - LBase;
		if (0 <= leadIndex && leadIndex < LCount)
		{
			int vowelIndex = A_1 - VBase;
			if (0 <= vowelIndex && vowelIndex < VCount)
			{
				// For example, lead index 1 and vowel index 0 give 44032 + 21 * 28 = 44620.
				return SBase + (leadIndex * VCount + vowelIndex) * TCount;
			}
		}
		int syllableIndex = A_0 - SBase;
		// Only a syllable with no trailing consonant (index divisible by 28) may take one.
		if (0 > syllableIndex || syllableIndex >= SCount || syllableIndex % TCount != 0)
		{
			return -1;
		}
		int trailIndex = A_1 - TBase;
		// Index 0 (TBase itself) means no trailing consonant, so it is rejected.
		if (0 >= trailIndex || trailIndex >= TCount)
		{
			return -1;
		}
		return A_0 + trailIndex;
	}

	internal static string DecomposeSyllable(char A_0)
	{
		int syllableIndex = A_0 - SBase;
		if (syllableIndex < 0 || syllableIndex >= SCount)
		{
			return A_0.ToString();
		}
		StringBuilder stringBuilder = new StringBuilder();
		int lead = LBase + syllableIndex / NCount;
		// For index 589: lead 4353, vowel 4449 + 1/28 = 4449, trail 4519 + 1, which is appended.
		int vowel = VBase + syllableIndex % NCount / TCount;
		int trail = TBase + syllableIndex % TCount;
		stringBuilder.Append((char)lead);
		stringBuilder.Append((char)vowel);
		if (trail != TBase)
		{
			stringBuilder.Append((char)trail);
		}
		return stringBuilder.ToString();
	}

	internal static bool IsHangulSyllable(char A_0)
	{
		return A_0 >= SBase && A_0 <= 55215;
	}
}
