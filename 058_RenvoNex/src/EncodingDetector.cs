/*
 * Guesses which code pages can represent a body of text. AllocateCounts must run first; the Count
 * methods then tally each character by the class that SecondaryCodeBytes maps it to.
 * DetectCodePage or DetectCodePages then AND together the code-page bit masks of every class that
 * was seen, so only pages able to represent all of the text survive. ResolveCodePage turns a mask
 * into page numbers, preferred pages first. GetConfidencePercent and SelectCodePage score pages by
 * how many counted characters they cover. The static FlagMask limits results to pages whose
 * encodings CodePageLookup can use.
 */
using System;
using System.IO;

internal struct EncodingDetector
{
	/// <summary>
	/// Union of the Flags of every table entry whose code page CodePageLookup finds and can use; it
	/// is computed once by the static constructor.
	/// </summary>
	internal static uint FlagMask;

	/// <summary>
	/// One tally per character class, sized to CharacterFlagTable; it stays null until
	/// AllocateCounts runs.
	/// </summary>
	private int[] counts;

	/// <summary>
	/// Per-bit scores built by SelectCodePage and reused across its calls.
	/// </summary>
	private int[] scores;

	public void AllocateCounts()
	{
		counts = new int[CodePageTables.CharacterFlagTable.Length];
	}

	/// <summary>
	/// PrimaryCodeBytes is indexed by the code page modulo its length, so different pages can share
	/// a slot. The stored CodePage is therefore checked against the request, with two listed page
	/// pairs treated as matching; 255 marks an empty slot.
	/// </summary>
	public static bool IsCandidate(int codePage, bool onlyValidCodePages)
	{
		byte index = CodePageTables.PrimaryCodeBytes[codePage % CodePageTables.PrimaryCodeBytes.Length];
		if (index == 255)
		{
			return false;
		}
		int tableCodePage = CodePageTables.CodePageTable[index].CodePage;
		if (tableCodePage != codePage
			&& !(tableCodePage == 38598 && codePage == 28598)
			&& !(tableCodePage == 936 && codePage == 54936))
		{
			return false;
		}
		if (!onlyValidCodePages)
		{
			return true;
		}
		return (FlagMask & CodePageTables.CodePageTable[index].Flags) != 0;
	}

	public static char[] GetCharTable()
	{
		// Returns a copy, so callers can change it without touching the shared table.
		return CodePageTables.ExtendedSymbolChars.Clone() as char[];
	}

	public static int[] GetCodePages()
	{
		int[] array = new int[CodePageTables.CodePageTable.Length];
		for (int i = 0; i < CodePageTables.CodePageTable.Length; i++)
		{
			array[i] = CodePageTables.CodePageTable[i].CodePage;
		}
		return array;
	}

	public void ClearCounts()
	{
		for (int i = 0; i < counts.Length; i++)
		{
			counts[i] = 0;
		}
	}

	/// <summary>
	/// Counting before AllocateCounts fails because counts is still null.
	/// </summary>
	public void CountChar(char ch)
	{
		counts[CodePageTables.SecondaryCodeBytes[ch]]++;
	}

	public void CountChars(char[] buffer, int offset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			counts[CodePageTables.SecondaryCodeBytes[buffer[offset]]]++;
			offset++;
		}
	}

	public void CountString(string text, int offset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			counts[CodePageTables.SecondaryCodeBytes[text[offset]]]++;
			offset++;
		}
	}

	public void CountReader(TextReader reader, int maxChars)
	{
		char[] array = new char[1024];
		// A maxChars of 0 reads nothing. Reading stops early when the reader returns 0 at end of
		// input.
		while (maxChars != 0)
		{
			int read = reader.Read(array, 0, Math.Min(array.Length, maxChars));
			if (read == 0)
			{
				return;
			}
			maxChars -= read;
			for (int i = 0; i < read; i++)
			{
				counts[CodePageTables.SecondaryCodeBytes[array[i]]]++;
			}
		}
	}

	public int DetectCodePage(int[] preferredCodePages, bool allowCommonFallbacks, bool allowAnyFallbacks, bool onlyValidCodePages)
	{
		// All bits start set; each class seen removes the pages that cannot represent it.
		uint candidates = uint.MaxValue;
		for (int i = 0; i < counts.Length; i++)
		{
			if (counts[i] == 0)
			{
				continue;
			}
			uint charFlags = CodePageTables.CharacterFlagTable[i];
			// Bit 0 of SecondaryFlagTable marks a class with common fallbacks. Only the other bits
			// are added as extra candidate pages.
			if (allowAnyFallbacks || (allowCommonFallbacks && (CodePageTables.SecondaryFlagTable[i] & 1u) != 0))
			{
				charFlags |= CodePageTables.SecondaryFlagTable[i] & 0xFFFFFFFEu;
			}
			candidates &= charFlags;
			// Once no candidate is left, further classes cannot change the result.
			if (candidates == 0)
			{
				break;
			}
		}
		if (onlyValidCodePages)
		{
			candidates &= FlagMask;
		}
		return ResolveCodePage(ref candidates, preferredCodePages);
	}

	/// <summary>
	/// With an empty mask the result is 65001. Otherwise a matching preferred page is returned
	/// first, in the caller's order, and then the first table entry with a bit still in the mask.
	/// The chosen entry's Flags are cleared from mask, so repeated calls list the pages one by one.
	/// </summary>
	internal static int ResolveCodePage(ref uint mask, int[] preferredCodePages)
	{
		if (mask == 0)
		{
			return 65001;
		}
		if (preferredCodePages != null)
		{
			for (int i = 0; i < preferredCodePages.Length; i++)
			{
				byte index = CodePageTables.PrimaryCodeBytes[preferredCodePages[i] % CodePageTables.PrimaryCodeBytes.Length];
				if (index == 255)
				{
					continue;
				}
				if ((mask & CodePageTables.CodePageTable[index].Flags) == 0)
				{
					continue;
				}
				int tableCodePage = CodePageTables.CodePageTable[index].CodePage;
				if (tableCodePage == preferredCodePages[i]
					|| (tableCodePage == 38598 && preferredCodePages[i] == 28598)
					|| (tableCodePage == 936 && preferredCodePages[i] == 54936))
				{
					mask &= ~CodePageTables.CodePageTable[index].Flags;
					return preferredCodePages[i];
				}
			}
		}
		for (int j = 0; j < CodePageTables.CodePageTable.Length; j++)
		{
			if ((mask & CodePageTables.CodePageTable[j].Flags) != 0)
			{
				mask &= ~CodePageTables.CodePageTable[j].Flags;
				return CodePageTables.CodePageTable[j].CodePage;
			}
		}
		return 65001;
	}

	/// <summary>
	/// Counts the set bits and adds one, for example 0b1011 gives 4.
	/// </summary>
	internal static int CountSetBitsPlusOne(uint value)
	{
		int num = 1;
		while (value != 0)
		{
			if ((value & 1u) != 0)
			{
				num++;
			}
			value >>= 1;
		}
		return num;
	}

	public int[] DetectCodePages(int[] preferredCodePages, bool allowCommonFallbacks, bool allowAnyFallbacks, bool onlyValidCodePages)
	{
		uint candidates = uint.MaxValue;
		for (int i = 0; i < counts.Length; i++)
		{
			if (counts[i] == 0)
			{
				continue;
			}
			uint charFlags = CodePageTables.CharacterFlagTable[i];
			if (allowAnyFallbacks || (allowCommonFallbacks && (CodePageTables.SecondaryFlagTable[i] & 1u) != 0))
			{
				charFlags |= CodePageTables.SecondaryFlagTable[i] & 0xFFFFFFFEu;
			}
			candidates &= charFlags;
			if (candidates == 0)
			{
				break;
			}
		}
		if (onlyValidCodePages)
		{
			candidates &= FlagMask;
		}
		// A returned table entry clears at least one set bit, so the entries fit, with the extra
		// slot left for the final 65001. When an entry covers several bits, zero slots remain
		// after the 65001.
		int[] array = new int[CountSetBitsPlusOne(candidates)];
		int count = 0;
		while (candidates != 0)
		{
			array[count++] = ResolveCodePage(ref candidates, preferredCodePages);
		}
		array[count] = 65001;
		return array;
	}

	/// <summary>
	/// Gives the share of counted characters whose class supports every flag bit of the page. For
	/// example, if 30 of 40 characters qualify, the result is 75. The product uses long so large
	/// counts cannot overflow. An unknown page or no counted characters gives 0.
	/// </summary>
	public int GetConfidencePercent(int codePage)
	{
		uint pageMask = 0u;
		int covered = 0;
		int total = 0;
		byte index = CodePageTables.PrimaryCodeBytes[codePage % CodePageTables.PrimaryCodeBytes.Length];
		if (index != 255)
		{
			int tableCodePage = CodePageTables.CodePageTable[index].CodePage;
			if (tableCodePage == codePage
				|| (tableCodePage == 38598 && codePage == 28598)
				|| (tableCodePage == 936 && codePage == 54936))
			{
				pageMask = CodePageTables.CodePageTable[index].Flags;
			}
		}
		if (pageMask != 0)
		{
			for (int i = 0; i < counts.Length; i++)
			{
				if (pageMask == (CodePageTables.CharacterFlagTable[i] & pageMask))
				{
					covered += counts[i];
				}
				total += counts[i];
			}
		}
		if (total == 0)
		{
			return 0;
		}
		return (int)(covered * 100L / total);
	}

	public int SelectCodePage(bool allowCommonFallbacks, bool allowAnyFallbacks)
	{
		if (scores == null)
		{
			scores = new int[CodePageTables.CodePageTable.Length + 1];
		}
		else
		{
			for (int i = 0; i < scores.Length; i++)
			{
				scores[i] = 0;
			}
		}
		for (int j = 0; j < counts.Length; j++)
		{
			if (counts[j] == 0)
			{
				continue;
			}
			uint num = CodePageTables.CharacterFlagTable[j];
			if (allowAnyFallbacks || (allowCommonFallbacks && (CodePageTables.SecondaryFlagTable[j] & 1u) != 0))
			{
				num |= CodePageTables.SecondaryFlagTable[j] & 0xFFFFFFFEu;
			}
			// Only the bits in this fixed mask are scored.
			num &= 260038656u;
			for (int bit = 0; num != 0; bit++)
			{
				if ((num & 1u) != 0)
				{
					scores[bit] += counts[j];
				}
				num >>= 1;
			}
		}
		int bestScore = 0;
		int result = 0;
		uint remaining = 260038656u;
		// Walks the table entries until their Flags have covered every scored bit. It keeps the
		// Windows page with the highest score, and a tie with code page 1252 goes to 1252. With no
		// score above zero, entry 0 is returned unless 1252 takes a tie.
		for (int k = 0; remaining != 0; k++)
		{
			if (CodePageTables.CodePageTable[k].IsWindowsCodePage && scores[k] > bestScore)
			{
				bestScore = scores[k];
				result = k;
			}
			else if (scores[k] == bestScore && CodePageTables.CodePageTable[k].CodePage == 1252)
			{
				result = k;
			}
			remaining &= ~CodePageTables.CodePageTable[k].Flags;
		}
		return CodePageTables.CodePageTable[result].CodePage;
	}

	static EncodingDetector()
	{
		FlagMask = ComputeFlagMask();
	}

	private static uint ComputeFlagMask()
	{
		uint num = 0u;
		for (int i = 0; i < CodePageTables.CodePageTable.Length; i++)
		{
			CodePageLookup lookup;
			if (CodePageLookup.TryGetByCodePage(CodePageTables.CodePageTable[i].CodePage, out lookup) && lookup.CanUseEncoding())
			{
				num |= CodePageTables.CodePageTable[i].Flags;
			}
		}
		return num;
	}
}
