/// <summary>
/// Provides one shared table, built on first request, that reports EncodingMode.Code128. The
/// private constructor copies seven integer rows into ranges, which RangeSet exposes, and loads row
/// 0 through PatternBase.Load. It then replaces the left, center and right groups with width lists:
/// three six-value entries, one seven-value entry and 103 six-value entries. The remaining
/// overrides return fixed constants and never read the tables.
/// </summary>
internal class SymbolTable : PatternBase
{
	/// <summary>
	/// This stays null until the first GetInstance call creates it, and nothing in this class
	/// resets it.
	/// </summary>
	private static SymbolTable instance;

	/// <summary>
	/// Row i is filled from tables[i] in the constructor, so callers index it from 0 to 6.
	/// </summary>
	private PathList ranges;

	internal static SymbolTable GetInstance()
	{
		// The constructor, with its seven rows and 107 group entries, runs only on the first call.
		// Every later call returns that same object.
		if (instance == null)
		{
			instance = new SymbolTable();
		}
		return instance;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PathList RangeSet()
	{
		return ranges;
	}

	private SymbolTable()
	{
		// Rows are paired by length: rows 1 and 2 hold 103 values each, rows 3 and 4 hold three
		// each, and rows 5 and 6 hold one each. Row 1 is in ascending order. Rows 2, 4 and 6
		// together contain each integer from 0 to 106 exactly once: row 2 is a permutation of 0 to
		// 102, row 4 of 103 to 105, and row 6 is 106. Row 0 holds the eight entries Load reads.
		int[][] tables = new int[7][]
		{
			new int[8] { 19, 6, 1, 5, 2, 3, 3, 3 },
			new int[]
			{
				-1913138137, -1913138105, -1913138077, -1913138045, -1912744927, -1912744895, -1911040991, -1911040959, -1908812767, -1908812735,
				-1898458079, -1898064857, -1898064797, -1898064765, -1522972483, -1520875331, -1508292419, -1507899197, -1507899171, -1507899137,
				-1140635453, -1140635427, -1140635393, -1140242243, -1138538301, -1138538275, -1138538241, -1138145091, -1136310083, -1125955389,
				-1125955363, -1125955329, -1125562141, -1125562111, -1125562081, -750338729, -750338697, -735265449, -735265417, -345099789,
				22163955, 24261107, 36844019, 37237241, 37237267, 37237301, 43111457, 43111489, 45208609, 45208641,
				57791521, 57791553, 58184743, 58184775, 58184803, 58184835, 425448487, 425448519, 425448547, 425448579,
				425841697, 425841729, 427545639, 427545671, 427545699, 427545731, 427938849, 427938881, 429773857, 429773889,
				433408189, 440128551, 440128611, 440128643, 440521829, 440521861, 448481469, 815745219, 815745245, 815745279,
				816138429, 817842365, 820070589, 830425277, 830818499, 830818525, 830818559, 1220984151, 1220984183, 1588247895,
				1588247927, 1590345047, 1602927959, 1602927991, 1603321181, 1603321213, 1603321241, 1603321273, 1978544627, 1993617907, 1999492129, 1999492161,
				2014565409
			},
			new int[]
			{
				82, 20, 26, 88, 3, 9, 5, 11, 68, 75,
				63, 80, 24, 86, 7, 38, 36, 43, 31, 58,
				13, 1, 28, 71, 44, 32, 59, 37, 73, 42,
				30, 57, 89, 23, 91, 17, 18, 15, 21, 96,
				84, 79, 95, 100, 90, 60, 4, 10, 35, 41,
				33, 39, 93, 49, 55, 98, 81, 19, 25, 87,
				65, 76, 94, 50, 56, 62, 34, 40, 67, 78,
				72, 92, 54, 97, 101, 102, 70, 14, 2, 29,
				6, 8, 74, 69, 12, 0, 27, 46, 52, 16,
				22, 47, 45, 51, 99, 53, 48, 77, 85, 83,
				66, 61, 64
			},
			new int[3] { -1898458047, -1898064825, 2014565441 },
			new int[3] { 104, 105, 103 },
			new int[1] { 1771151802 },
			new int[1] { 106 }
		};
		// A fresh list is filled row by row, so index i of ranges matches tables[i]. The bound of
		// 7 equals the outer array length.
		ranges = new PathList();
		for (int index = 0; index < 7; index++)
		{
			ranges.Add(new IntList());
			// Adds the row's values to the IntList just created at this index.
			ranges.GetAt(index).AddRange(tables[index]);
		}
		// Row 0 is {19, 6, 1, 5, 2, 3, 3, 3}. The values 19 and 6 go to Initialize with factors
		// 5.0, 1.8 and 4.3, then left = 1, top = 5, right = 2, bottom = 3, front = 3 and back = 3.
		Load(ranges.GetAt(0), 5.0f, 1.8f, 4.3f);
		// Clearing first makes each group hold exactly the entries added here, whatever was in it
		// before. The left group gets three entries, as many as rows 3 and 4 hold, and each sums
		// to 11.
		LeftGroup().Clear();
		LeftGroup().Add(new IntList(new int[6] { 2, 1, 1, 4, 1, 2 }));
		LeftGroup().Add(new IntList(new int[6] { 2, 1, 1, 2, 1, 4 }));
		LeftGroup().Add(new IntList(new int[6] { 2, 1, 1, 2, 3, 2 }));
		// The center group gets a single seven-value entry whose widths sum to 13.
		CenterGroup().Clear();
		CenterGroup().Add(new IntList(new int[7] { 2, 3, 3, 1, 1, 1, 2 }));
		// The right group receives 103 entries, as many as rows 1 and 2 hold. Every entry has six
		// values summing to 11, the same total as the left entries. Entry order is the order of
		// these calls, so inserting or moving a call shifts every later index.
		RightGroup().Clear();
		// This entry is index 0 of the right group; the last call below adds index 102.
		RightGroup().Add(new IntList(new int[6] { 2, 1, 2, 2, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 2, 1, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 2, 2, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 1, 2, 2, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 1, 3, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 1, 2, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 2, 2, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 2, 3, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 2, 2, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 1, 2, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 1, 3, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 2, 3, 1, 2, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 2, 2, 3, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 2, 1, 3, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 2, 2, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 3, 2, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 3, 1, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 3, 2, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 3, 2, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 1, 1, 3, 2 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 1, 2, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 3, 2, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 3, 1, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 2, 1, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 1, 2, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 3, 2, 1, 1, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 3, 2, 1, 2, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 2, 2, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 3, 2, 2, 1, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 3, 2, 2, 2, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 2, 1, 2, 3 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 2, 3, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 3, 2, 1, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 1, 3, 2, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 1, 1, 2, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 1, 3, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 2, 3, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 2, 1, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 2, 3, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 1, 3, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 2, 3, 1, 1, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 2, 3, 1, 3, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 2, 1, 3, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 2, 3, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 2, 1, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 3, 1, 2, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 3, 3, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 3, 1, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 3, 1, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 1, 3, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 3, 1, 1, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 3, 1, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 3, 3, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 3, 1, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 1, 1, 2, 3 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 1, 3, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 3, 1, 1, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 2, 1, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 2, 3, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 3, 2, 1, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 4, 1, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 1, 4, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 4, 3, 1, 1, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 1, 2, 2, 4 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 1, 4, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 1, 1, 2, 4 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 1, 4, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 4, 1, 1, 2, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 4, 1, 2, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 2, 2, 1, 4 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 2, 4, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 2, 1, 1, 4 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 2, 4, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 4, 2, 1, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 4, 2, 2, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 4, 1, 2, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 2, 1, 1, 1, 4 }));
		RightGroup().Add(new IntList(new int[6] { 4, 1, 3, 1, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 4, 1, 1, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 4, 1, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 1, 2, 4, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 1, 1, 4, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 1, 2, 4, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 4, 2, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 4, 1, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 1, 2, 4, 2, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 4, 1, 1, 2, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 4, 2, 1, 1, 1, 2 }));
		RightGroup().Add(new IntList(new int[6] { 4, 2, 1, 2, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 2, 1, 4, 1 }));
		RightGroup().Add(new IntList(new int[6] { 2, 1, 4, 1, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 4, 1, 2, 1, 2, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 1, 1, 4, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 1, 3, 4, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 3, 1, 1, 4, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 4, 1, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 4, 3, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 4, 1, 1, 1, 1, 3 }));
		RightGroup().Add(new IntList(new int[6] { 4, 1, 1, 3, 1, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 3, 1, 4, 1 }));
		RightGroup().Add(new IntList(new int[6] { 1, 1, 4, 1, 3, 1 }));
		RightGroup().Add(new IntList(new int[6] { 3, 1, 1, 1, 4, 1 }));
		RightGroup().Add(new IntList(new int[6] { 4, 1, 1, 1, 3, 1 }));
	}

	/// <summary>
	/// These overrides return fixed constants that ignore the tables. Because every caller shares
	/// one instance, changing one affects all of them.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int LeftIndex()
	{
		return 6;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int LeftPadding()
	{
		return 7;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int RightPadding()
	{
		return 6;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int TopPadding()
	{
		return 11;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int BottomPadding()
	{
		return 4;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int Revision()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override EncodingMode Orientation()
	{
		return EncodingMode.Code128;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int ModuleWidth()
	{
		return 7;
	}

	/// <summary>
	/// Only lowercase 'j' measures 7; every other char, including uppercase 'J', measures 6.
	/// </summary>
	internal override int MeasureChar(char symbol)
	{
		if (symbol == 'j')
		{
			return 7;
		}
		return 6;
	}
}
