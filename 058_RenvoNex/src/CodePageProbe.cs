/*
 * Works out which code pages can encode a body of text, from per-character-class counts. Callers
 * fill `counts` by calling InitializeCounts and then the Count methods, which map each char
 * through SecondaryCodeBytes to a class index. GetCodePages, ScoreCodePages, GetConfidence and
 * DetectCodePage then combine the flags of every class that occurred, using the tables in
 * CodePageTables. ExcludedMask is computed once, when the type is first used, and is shared by all
 * instances.
 */
using System;
using System.IO;
using System.Security.Permissions;
internal struct CodePageProbe
{
	/// <summary>
	/// Union of the flags of every table entry that CodePageLookup resolves and whose resolver
	/// reports CanUseEncoding; restrictToMask filters against it.
	/// </summary>
	internal static uint ExcludedMask;
	private int[] counts;
	private int[] scores;
	public void InitializeCounts()
	{
		// One counter per character class; call this before any Count method, which would
		// otherwise index a null array.
		counts = new int[CodePageTables.CharacterFlagTable.Length];
	}
	public static bool IsAllowedCodePage(int codePage, bool restrictToMask)
	{
		// PrimaryCodeBytes works as a hash from code page to table index, where 255 means there is
		// no entry; the later equality check rejects code pages that collide on the same slot.
		byte b = CodePageTables.PrimaryCodeBytes[codePage % CodePageTables.PrimaryCodeBytes.Length];
		if (b == 255)
		{
			return false;
		}
		int tableCodePage = CodePageTables.CodePageTable[b].CodePage;
		// Two fixed code page pairs are accepted as sharing one table entry.
		if (tableCodePage != codePage
			&& !(tableCodePage == 38598 && codePage == 28598)
			&& !(tableCodePage == 936 && codePage == 54936))
		{
			return false;
		}
		if (!restrictToMask)
		{
			return true;
		}
		return 0u != (CodePageProbe.ExcludedMask & CodePageTables.CodePageTable[b].Flags);
	}
	public static char[] CloneCharTable()
	{
		return (char[])CodePageTables.ExtendedSymbolChars.Clone();
	}
	public static int[] GetCodePageValues()
	{
		int[] codePages = new int[CodePageTables.CodePageTable.Length];
		for (int i = 0; i < CodePageTables.CodePageTable.Length; i++)
		{
			codePages[i] = CodePageTables.CodePageTable[i].CodePage;
		}
		return codePages;
	}
	public void ResetCounts()
	{
		for (int i = 0; i < this.counts.Length; i++)
		{
			this.counts[i] = 0;
		}
	}
	public void CountChar(char value)
	{
		// The char's code is used directly as the index, so SecondaryCodeBytes must cover every
		// char value it is given.
		this.counts[(int)CodePageTables.SecondaryCodeBytes[(int)value]]++;
	}
	public void CountChars(char[] buffer, int offset, int count)
	{
		// The pre-increment makes the loop run exactly count times: for count 3, the test sees 3,
		// 2, 1 and stops at 0, and count 0 counts nothing.
		count++;
		while ((count = count - 1) != 0)
		{
			this.counts[(int)CodePageTables.SecondaryCodeBytes[(int)buffer[offset]]]++;
			offset++;
		}
	}
	public void CountString(string text, int offset, int count)
	{
		count++;
		while ((count = count - 1) != 0)
		{
			this.counts[(int)CodePageTables.SecondaryCodeBytes[(int)text[offset]]]++;
			offset++;
		}
	}
	public void CountReader(TextReader reader, int count)
	{
		char[] buffer = new char[1024];
		int chunk;
		// Stops early if the reader runs out before count chars have been read.
		while (count != 0)
		{
			chunk = Math.Min(buffer.Length, count);
			int read = reader.Read(buffer, 0, chunk);
			if (read == 0)
			{
				break;
			}
			int index = 0;
			count -= read;
			read++;
			while ((read = read - 1) != 0)
			{
				this.counts[(int)CodePageTables.SecondaryCodeBytes[(int)buffer[index]]]++;
				index++;
			}
		}
	}
	public int GetCodePages(int[] preferred, bool allowMarkedExtensions, bool allowExtensions, bool restrictToMask)
	{
		// All bits set; each character class seen narrows the set to the code pages that can
		// encode it.
		uint candidates = 4294967295u;
		for (int i = 0; i < this.counts.Length; i++)
		{
			if (this.counts[i] != 0)
			{
				uint charFlags = CodePageTables.CharacterFlagTable[i];
				// Bit 0 of SecondaryFlagTable marks classes whose extension bits may be added
				// under allowMarkedExtensions; the mask keeps bit 0 itself out of the candidate
				// flags.
				if (allowExtensions || (allowMarkedExtensions && (CodePageTables.SecondaryFlagTable[i] & 1u) != 0u))
				{
					charFlags |= (CodePageTables.SecondaryFlagTable[i] & 4294967294u);
				}
				candidates &= charFlags;
				if (candidates == 0u)
				{
					// Once nothing is left, further classes cannot add bits back.
					break;
				}
			}
		}
		if (restrictToMask)
		{
			candidates &= CodePageProbe.ExcludedMask;
		}
		return CodePageProbe.ExtractCodePage(ref candidates, preferred);
	}
	/// <summary>
	/// Returns one code page from mask and clears that entry's flags in the caller's mask, so
	/// repeated calls list successive candidates: preferred pages first, in the given order, then
	/// table order. Returns 65001 once mask is empty.
	/// </summary>
	internal static int ExtractCodePage(ref uint mask, int[] preferred)
	{
		if (mask != 0u)
		{
			if (preferred != null)
			{
				for (int i = 0; i < preferred.Length; i++)
				{
					byte b = CodePageTables.PrimaryCodeBytes[preferred[i] % CodePageTables.PrimaryCodeBytes.Length];
					if (b != 255)
					{
						if ((mask & CodePageTables.CodePageTable[b].Flags) != 0u)
						{
							int tableCodePage = CodePageTables.CodePageTable[b].CodePage;
							if (tableCodePage == preferred[i]
								|| (tableCodePage == 38598 && preferred[i] == 28598)
								|| (tableCodePage == 936 && preferred[i] == 54936))
							{
								mask &= ~CodePageTables.CodePageTable[b].Flags;
								return preferred[i];
							}
						}
					}
				}
			}
			for (int i = 0; i < CodePageTables.CodePageTable.Length; i++)
			{
				if ((mask & CodePageTables.CodePageTable[i].Flags) != 0u)
				{
					mask &= ~CodePageTables.CodePageTable[i].Flags;
					return CodePageTables.CodePageTable[i].CodePage;
				}
			}
		}
		return 65001;
	}
	/// <summary>
	/// For 0b101 this returns 3, which leaves one slot for each page that can be extracted plus the
	/// trailing 65001.
	/// </summary>
	internal static int CountSetBitsPlusOne(uint value)
	{
		int count = 1;
		while (value != 0u)
		{
			if ((value & 1u) != 0u)
			{
				count++;
			}
			value >>= 1;
		}
		return count;
	}
	public int[] ScoreCodePages(int[] preferred, bool allowMarkedExtensions, bool allowExtensions, bool restrictToMask)
	{
		uint candidates = 4294967295u;
		for (int i = 0; i < this.counts.Length; i++)
		{
			if (this.counts[i] != 0)
			{
				uint charFlags = CodePageTables.CharacterFlagTable[i];
				if (allowExtensions || (allowMarkedExtensions && (CodePageTables.SecondaryFlagTable[i] & 1u) != 0u))
				{
					charFlags |= (CodePageTables.SecondaryFlagTable[i] & 4294967294u);
				}
				candidates &= charFlags;
				if (candidates == 0u)
				{
					break;
				}
			}
		}
		if (restrictToMask)
		{
			candidates &= CodePageProbe.ExcludedMask;
		}
		int[] codePages = new int[CodePageProbe.CountSetBitsPlusOne(candidates)];
		int filled = 0;
		// Each extraction clears at least one set bit, so the loop cannot run past the array.
		while (candidates != 0u)
		{
			codePages[filled++] = CodePageProbe.ExtractCodePage(ref candidates, preferred);
		}
		codePages[filled] = 65001;
		return codePages;
	}
	/// <summary>
	/// Percentage of counted characters whose class has all of the code page's flags; for 30 of 40
	/// chars it gives 30*100/40 = 75. Unknown code pages and an empty count both give 0.
	/// </summary>
	public int GetConfidence(int codePage)
	{
		uint num = 0u;
		int i = 0;
		int num2 = 0;
		byte b = CodePageTables.PrimaryCodeBytes[codePage % CodePageTables.PrimaryCodeBytes.Length];
		if (b == 255)
		{
			return 0;
		}
		int tableCodePage = CodePageTables.CodePageTable[b].CodePage;
		if (tableCodePage == codePage
			|| (tableCodePage == 38598 && codePage == 28598)
			|| (tableCodePage == 936 && codePage == 54936))
		{
			num = CodePageTables.CodePageTable[b].Flags;
		}
		if (num != 0u)
		{
			for (int j = 0; j < this.counts.Length; j++)
			{
				if ((CodePageTables.CharacterFlagTable[j] & num) == num)
				{
					num2 += this.counts[j];
				}
				i += this.counts[j];
			}
		}
		if (i == 0)
		{
			return 0;
		}
		// The long arithmetic keeps the product num2*100 from overflowing int.
		return (int)((long)num2 * 100L / (long)i);
	}
	public int DetectCodePage(bool allowMarkedExtensions, bool allowExtensions)
	{
		// The scores are reused between calls, so they are zeroed rather than reallocated.
		if (this.scores == null)
		{
			this.scores = new int[CodePageTables.CodePageTable.Length + 1];
		}
		else
		{
			for (int i = 0; i < this.scores.Length; i++)
			{
				this.scores[i] = 0;
			}
		}
		for (int i = 0; i < this.counts.Length; i++)
		{
			if (this.counts[i] != 0)
			{
				uint num = CodePageTables.CharacterFlagTable[i];
				if (allowExtensions || (allowMarkedExtensions && (CodePageTables.SecondaryFlagTable[i] & 1u) != 0u))
				{
					num |= (CodePageTables.SecondaryFlagTable[i] & 4294967294u);
				}
				// Only the bits in this fixed mask are scored, and each class's count is added to
				// the slot of every such bit it has.
				num &= 260038656u;
				int bit = 0;
				while (num != 0u)
				{
					if ((num & 1u) != 0u)
					{
						this.scores[bit] += this.counts[i];
					}
					bit++;
					num >>= 1;
				}
			}
		}
		int num2 = 0;
		int num3 = 0;
		uint num4 = 260038656u;
		// Walks entries from index 0 until their flags cover the whole fixed mask, keeping the
		// Windows code page with the highest score. A score equal to the best so far moves the
		// choice to code page 1252, and if no entry wins, index 0 is used.
		for (int j = 0; num4 != 0u; j++)
		{
			if (CodePageTables.CodePageTable[j].IsWindowsCodePage && this.scores[j] > num2)
			{
				num2 = this.scores[j];
				num3 = j;
			}
			else if (this.scores[j] == num2 && CodePageTables.CodePageTable[j].CodePage == 1252)
			{
				num3 = j;
			}
			num4 &= ~CodePageTables.CodePageTable[j].Flags;
		}
		return CodePageTables.CodePageTable[num3].CodePage;
	}
	private static uint ComputeExcludedMask()
	{
		uint num = 0u;
		for (int i = 0; i < CodePageTables.CodePageTable.Length; i++)
		{
			CodePageLookup resolver;
			if (!CodePageLookup.TryGetByCodePage(CodePageTables.CodePageTable[i].CodePage, out resolver))
			{
				continue;
			}
			if (resolver.CanUseEncoding())
			{
				num |= CodePageTables.CodePageTable[i].Flags;
			}
		}
		return num;
	}
	static CodePageProbe()
	{
		CodePageProbe.ExcludedMask = CodePageProbe.ComputeExcludedMask();
	}
}
