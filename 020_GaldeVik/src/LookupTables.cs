internal partial class LookupTables
{
	internal const int Limit21 = 21;

	internal const int Limit6 = 6;

	internal const int Limit8 = 8;

	internal const int Limit10 = 10;

	internal const int Limit17 = 17;

	/// <summary>
	/// Holds the 104 entries built by LoadRowPatterns. For each number from 1 through 52 there is
	/// one Horizontal entry followed by one Vertical entry, and each entry carries six small
	/// integers.
	/// </summary>
	internal static LookupTables.RowPatternList RowPatterns;

	/// <summary>
	/// Holds the four Bucket entries built by LoadGroupTable, keyed 1 to 4. Each bucket pairs a
	/// strictly ascending list of sizes with a second list of the same length.
	/// </summary>
	internal static LookupTables.BucketList GroupTable;

	/// <summary>
	/// Private list of the 34 Region entries built by LoadSegmentTable. The first two arguments of
	/// every region are a GroupTable key and one of that bucket's first-list sizes. Each such key
	/// and size pair occurs exactly once.
	/// </summary>
	private static LookupTables.RegionList SegmentTable;

	private static LookupTables.CellList spareSlot;

	internal static LookupTables.CellList Primary;

	internal static LookupTables.CellList Secondary;

	internal static LookupTables.CellList Tertiary;

	/// <summary>
	/// The runtime runs this static constructor once, before the first use of any static member of
	/// LookupTables. That means RowPatterns, GroupTable and SegmentTable are already filled when
	/// any caller reads them. If a loader throws, the type cannot be used, and every later access
	/// raises TypeInitializationException.
	/// </summary>
	static LookupTables()
	{
		// Each of the first three loaders replaces its field with a fresh list and then fills it,
		// so running one of them again rebuilds its table rather than adding duplicates.
		LookupTables.LoadRowPatterns();
		LookupTables.LoadGroupTable();
		LookupTables.LoadSegmentTable();
		LookupTables.LoadCellLists();
	}

	/// <summary>
	/// Builds RowPatterns by adding a pattern number, an orientation and a six-element array on
	/// each call. In every entry the six values add up to 10. Every Horizontal array opens with 2,
	/// 3 or 4, and every Vertical array opens with 1. The adds run in ascending number, Horizontal
	/// before Vertical. In insertion order, pattern n Horizontal is therefore add 2n-1 and its
	/// Vertical partner is add 2n; for example, pattern 3 Vertical is the sixth add.
	/// </summary>
	private static void LoadRowPatterns()
	{
		LookupTables.RowPatterns = new LookupTables.RowPatternList();
		// Pattern 1 Horizontal gives 2+2+1+3+1+1 = 10. Every array in this table keeps that total,
		// so any edited or new entry should keep it too.
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(1, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			1,
			3,
			1,
			1
		}));
		// Vertical partner of pattern 1 gives 1+1+2+2+3+1 = 10. Like every Vertical array here, it
		// opens with 1.
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(1, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			2,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(2, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			1,
			3,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(2, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			1,
			2,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(3, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			2,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(3, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			2,
			1,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(4, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			2,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(4, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			1,
			1,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(5, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			3,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(5, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			1,
			2,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(6, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			4,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(6, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			2,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(7, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			3,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(7, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			4,
			1,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(8, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			3,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(8, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			4,
			1,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(9, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			2,
			2,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(9, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			4,
			2,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(10, LookupTables.Orientation.Horizontal, new int[]
		{
			4,
			1,
			2,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(10, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			3,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(11, LookupTables.Orientation.Horizontal, new int[]
		{
			4,
			2,
			1,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(11, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			2,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(12, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			3,
			1,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(12, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			1,
			3,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(13, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			4,
			1,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(13, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			2,
			3,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(14, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			3,
			2,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(14, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			3,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(15, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			3,
			1,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(15, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			4,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(16, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			2,
			1,
			2,
			1,
			1
		}));
		// Pattern 16 Vertical holds the largest single value in the whole table, 5. Every other
		// value in RowPatterns lies between 1 and 4.
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(16, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			5,
			1,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(17, LookupTables.Orientation.Horizontal, new int[]
		{
			4,
			1,
			1,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(17, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			4,
			2,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(18, LookupTables.Orientation.Horizontal, new int[]
		{
			4,
			1,
			1,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(18, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			4,
			1,
			2,
			1
		}));
		// Pattern 19 Horizontal is the first Horizontal array whose last value is not 1. Patterns
		// 1 through 18 all end their Horizontal arrays with 1.
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(19, LookupTables.Orientation.Horizontal, new int[]
		{
			4,
			1,
			1,
			1,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(19, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			3,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(20, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			2,
			1,
			1,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(20, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			3,
			1,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(21, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			2,
			1,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(21, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			2,
			2,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(22, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			1,
			2,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(22, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			2,
			2,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(23, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			1,
			2,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(23, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			1,
			3,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(24, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			1,
			1,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(24, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			1,
			4,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(25, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			1,
			1,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(25, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			4,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(26, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			1,
			1,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(26, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			3,
			3,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(27, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			1,
			1,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(27, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			3,
			2,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(28, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			1,
			1,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(28, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			3,
			2,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(29, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			1,
			1,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(29, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			3,
			1,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(30, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			1,
			2,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(30, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			2,
			1,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(31, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			2,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(31, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			1,
			1,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(32, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			1,
			2,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(32, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			3,
			1,
			1,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(33, LookupTables.Orientation.Horizontal, new int[]
		{
			3,
			2,
			1,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(33, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			2,
			1,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(34, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			3,
			1,
			1,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(34, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			3,
			1,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(35, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			3,
			1,
			1,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(35, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			2,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(36, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			2,
			2,
			1,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(36, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			2,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(37, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			3,
			1,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(37, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			3,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(38, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			2,
			2,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(38, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			3,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(39, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			2,
			2,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(39, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			4,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(40, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			2,
			1,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(40, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			3,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(41, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			2,
			1,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(41, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			3,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(42, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			2,
			1,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(42, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			2,
			3,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(43, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			2,
			1,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(43, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			2,
			2,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(44, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			1,
			2,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(44, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			1,
			3,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(45, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			1,
			3,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(45, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			1,
			2,
			4
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(46, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			1,
			4,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(46, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			1,
			2,
			1,
			4
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(47, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			2,
			3,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(47, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			1,
			1,
			4
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(48, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			2,
			2,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(48, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			1,
			1,
			1,
			4
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(49, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			3,
			1,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(49, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			1,
			1,
			2,
			3
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(50, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			3,
			2,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(50, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			2,
			1,
			1,
			3,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(51, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			1,
			4,
			1,
			1
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(51, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			1,
			3,
			2
		}));
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(52, LookupTables.Orientation.Horizontal, new int[]
		{
			2,
			1,
			2,
			3,
			1,
			1
		}));
		// Last add, pattern 52 Vertical, which brings the list to 104 entries. No pattern number
		// above 52 is added, which is the same 1 to 52 range that every run in SegmentTable stays
		// inside.
		LookupTables.RowPatterns.Add(new LookupTables.RowPattern(52, LookupTables.Orientation.Vertical, new int[]
		{
			1,
			1,
			2,
			1,
			4,
			1
		}));
	}

	/// <summary>
	/// Builds GroupTable. Each bucket takes a key and two arrays of equal length. The first array
	/// rises strictly, and the second never falls from one position to the next. The first-array
	/// sizes are exactly the sizes that LoadSegmentTable pairs with the same key. Adding or
	/// removing a size here therefore leaves SegmentTable without a matching region unless it is
	/// changed too.
	/// </summary>
	private static void LoadGroupTable()
	{
		LookupTables.GroupTable = new LookupTables.BucketList();
		// Bucket 1 has six sizes, from 11 to 28, set against 7, 7, 7, 8, 8, 8. Read side by side,
		// size 20 sits with 8 and size 11 sits with 7.
		LookupTables.GroupTable.Add(new LookupTables.Bucket(1, new int[]
		{
			11,
			14,
			17,
			20,
			24,
			28
		}, new int[]
		{
			7,
			7,
			7,
			8,
			8,
			8
		}));
		// Bucket 2 has seven sizes. It starts lower, at 8, and stops at 26. Its second array
		// climbs from 8 to 15, with a repeated 9 at the sizes 11 and 14.
		LookupTables.GroupTable.Add(new LookupTables.Bucket(2, new int[]
		{
			8,
			11,
			14,
			17,
			20,
			23,
			26
		}, new int[]
		{
			8,
			9,
			9,
			10,
			11,
			13,
			15
		}));
		// Bucket 3 has ten sizes, from 6 to 44. At every position the second value is the first
		// plus 6, for example 6 with 12, 15 with 21 and 44 with 50.
		LookupTables.GroupTable.Add(new LookupTables.Bucket(3, new int[]
		{
			6,
			8,
			10,
			12,
			15,
			20,
			26,
			32,
			38,
			44
		}, new int[]
		{
			12,
			14,
			16,
			18,
			21,
			26,
			32,
			38,
			44,
			50
		}));
		// Bucket 4 repeats bucket 3 with one extra pair in front, 4 with 8. That pair is the only
		// one in buckets 3 and 4 whose values differ by 4 instead of 6.
		LookupTables.GroupTable.Add(new LookupTables.Bucket(4, new int[]
		{
			4,
			6,
			8,
			10,
			12,
			15,
			20,
			26,
			32,
			38,
			44
		}, new int[]
		{
			8,
			12,
			14,
			16,
			18,
			21,
			26,
			32,
			38,
			44,
			50
		}));
	}

	/// <summary>
	/// Builds SegmentTable. Regions for keys 1 and 2 take four trailing values, and regions for
	/// keys 3 and 4 take six. Each consecutive pair of those values marks a run of numbers within 1
	/// to 52 whose length equals the region's second argument. When a pair's end is lower than its
	/// start, the run counts on past 52 and back to 1.
	/// </summary>
	private static void LoadSegmentTable()
	{
		LookupTables.SegmentTable = new LookupTables.RegionList();
		// Size 11 with runs 1 to 11 and 9 to 19, each 11 numbers long. The two runs overlap on 9,
		// 10 and 11.
		LookupTables.SegmentTable.Add(new LookupTables.Region(1, 11, 1, 11, 9, 19));
		LookupTables.SegmentTable.Add(new LookupTables.Region(1, 14, 8, 21, 8, 21));
		LookupTables.SegmentTable.Add(new LookupTables.Region(1, 17, 36, 52, 36, 52));
		LookupTables.SegmentTable.Add(new LookupTables.Region(1, 20, 19, 38, 19, 38));
		LookupTables.SegmentTable.Add(new LookupTables.Region(1, 24, 9, 32, 17, 40));
		// Wrapping case. The run 25 to 52 covers 28 numbers. The run 33 to 8 covers 33 to 52 (20
		// numbers) and then 1 to 8 (8 numbers), also 28 in total.
		LookupTables.SegmentTable.Add(new LookupTables.Region(1, 28, 25, 52, 33, 8));
		// Key 2's smallest size, 8, uses the same run 1 to 8 twice. Its sizes 11 through 20 then
		// repeat key 1's regions of the same size.
		LookupTables.SegmentTable.Add(new LookupTables.Region(2, 8, 1, 8, 1, 8));
		LookupTables.SegmentTable.Add(new LookupTables.Region(2, 11, 1, 11, 9, 19));
		LookupTables.SegmentTable.Add(new LookupTables.Region(2, 14, 8, 21, 8, 21));
		LookupTables.SegmentTable.Add(new LookupTables.Region(2, 17, 36, 52, 36, 52));
		LookupTables.SegmentTable.Add(new LookupTables.Region(2, 20, 19, 38, 19, 38));
		// Size 23 gives runs 9 to 31 and 17 to 39, each 23 numbers long. Compared with key 1's
		// size-24 region, each run ends one number earlier.
		LookupTables.SegmentTable.Add(new LookupTables.Region(2, 23, 9, 31, 17, 39));
		// The second run wraps. 35 to 52 is 18 numbers, plus 1 to 8 for 8 more, which matches the
		// 26 numbers in 27 to 52.
		LookupTables.SegmentTable.Add(new LookupTables.Region(2, 26, 27, 52, 35, 8));
		// From here on, regions carry three runs. For sizes 6, 8, 10, 12 and 15, all three runs
		// are identical. Together those sizes cover 1 to 51 end to end with no overlap (1–6, 7–14,
		// 15–24, 25–36, 37–51), which leaves 52 outside all of them.
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 6, 1, 6, 1, 6, 1, 6));
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 8, 7, 14, 7, 14, 7, 14));
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 10, 15, 24, 15, 24, 15, 24));
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 12, 25, 36, 25, 36, 25, 36));
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 15, 37, 51, 37, 51, 37, 51));
		// Three runs of 20 with no wrap. The run 33 to 52 ends exactly at the top of the range,
		// and 17 to 36 overlaps both of the other runs.
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 20, 1, 20, 33, 52, 17, 36));
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 26, 1, 26, 17, 42, 9, 34));
		// Two runs wrap here. 37 to 16 is 16 numbers from 37 to 52 plus 16 from 1 to 16. 29 to 8
		// is 24 numbers plus 8. Both total 32, the same as 21 to 52.
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 32, 21, 52, 37, 16, 29, 8));
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 38, 15, 52, 47, 32, 31, 16));
		// Size 44 with runs 1 to 44, 49 to 40 (4 numbers then 40) and 25 to 16 (28 numbers then
		// 16), each 44 long.
		LookupTables.SegmentTable.Add(new LookupTables.Region(3, 44, 1, 44, 49, 40, 25, 16));
		// Key 4's extra size 4 has three different non-wrapping runs, 47–50, 43–46 and 19–22.
		// After it, every key 4 region repeats the key 3 region of the same size, with only the
		// first argument changed.
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 4, 47, 50, 43, 46, 19, 22));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 6, 1, 6, 1, 6, 1, 6));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 8, 7, 14, 7, 14, 7, 14));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 10, 15, 24, 15, 24, 15, 24));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 12, 25, 36, 25, 36, 25, 36));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 15, 37, 51, 37, 51, 37, 51));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 20, 1, 20, 33, 52, 17, 36));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 26, 1, 26, 17, 42, 9, 34));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 32, 21, 52, 37, 16, 29, 8));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 38, 15, 52, 47, 32, 31, 16));
		LookupTables.SegmentTable.Add(new LookupTables.Region(4, 44, 1, 44, 49, 40, 25, 16));
	}
}
