/*
 * Holds the state of a formula evaluator: token characters and strings, numeric limits and index
 * settings, lookup tables, caches and handler delegates, plus the constructor and accessor methods
 * that use them. The constructor ties the instance to an IFormulaEngine, subscribes to its
 * value-changed event and fills the delimiter set, the base date and the header items. Most
 * settings are exposed as pairs of same-named methods, a getter with no argument and a setter
 * taking A_0. CellCache and NameCache build their tables on first use, choosing per call between a
 * per-thread context and fields of this instance. Two handler delegates are combined and removed
 * with lock-free compare-and-swap loops, so concurrent subscribers do not overwrite each other.
 */
using System;
using System.Collections;
using System.Threading;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
	private const char SentinelHigh = '\u0092';

	private const char PlusChar = '+';

	private const char SentinelLow = '\u008c';

	private const char SlashChar = '/';

	private const char SentinelMid = '\u0090';

	private const char EqualChar = '=';

	private const char GreaterChar = '>';

	private const char HexHChar = 'h';

	private const char SentinelE = '\u008e';

	private const char LessChar = '<';

	private const char FChar = 'f';

	private const char StarChar = '*';

	private const char PChar = 'p';

	private const char SentinelCtl = '\u0091';

	private const char SentinelB = '\u008b';

	private const char MinusChar = '-';

	private const char SentinelF = '\u008f';

	private const char SentinelD = '\u008d';

	private const char BangChar = '!';

	private const string EmptyString = "";

	private const string DollarString = "$";

	private const string GreaterEqualOp = ">=";

	private const string LessEqualOp = "<=";

	private const string NotEqualOp = "<>";

	private const char AChar = 'a';

	private const char CChar = 'c';

	private const char SentinelY = '\u0085';

	private const char DChar = 'd';

	private const char SentinelN = '\u0089';

	private const char VChar = 'v';

	private const char TChar = 't';

	private const char EChar = 'e';

	private const char GChar = 'g';

	private const char JChar = 'j';

	private const char SentinelG = '\u0087';

	private const char LChar = 'l';

	private const char KChar = 'k';

	private const char MChar = 'm';

	private const char OChar = 'o';

	private const char SentinelL = '\u008a';

	private const char TildeChar = '~';

	private const char SentinelO = '\u0084';

	private const char SChar = 's';

	private const char SentinelJ = '\u0088';

	private const char SentinelQ = '\u0086';

	private const double PiConstant = Math.PI;

	private Hashtable NameTable;

	private double RelativeThreshold = 1E-20;

	private bool enabledState;

	internal int maxPrecision = 28;

	private bool autoRecalcState = true;

	internal int CurrentIndex = 21;

	internal int CurrentErrorIndex = 14;

	internal int roundMode = 2;

	/// <summary>
	/// Two copies of the same character, so the pair can be matched as one two-character token.
	/// </summary>
	private string separatorPair = '\u0092'.ToString() + '\u0092';

	private char[] listSeparators = new char[1] { ',' };

	private string arrayRowSeparator = "";

	private string arrayColumnSeparator = "";

	private int DefaultIndex;

	internal int FallbackIndex = 29;

	private bool calculatingState;

	internal int firstRow = 1;

	internal string CurrentKey = "";

	internal int lastColumn = 20;

	private char opStartChar = 'i';

	private char EscapeCharLeft = 'r';

	private char EscapeCharRight = 'x';

	private char opWChar = 'w';

	private char QuoteChar = 'p';

	private bool dirtyState;

	private ArrayList PendingKeys = new ArrayList();

	internal int ErrorMessageIndex = 16;

	private int errorCode = -1;

	private int PendingCount;

	private int NestingDepth;

	/// <summary>
	/// Midnight on 1 January 1900; the constructor converts it to BaseOADate, which is 2.0 because
	/// OLE Automation dates count days from 30 December 1899.
	/// </summary>
	private DateTime BaseDate = new DateTime(1900, 1, 1, 0, 0, 0);

	private double BaseOADate;

	[ThreadStatic]
	private static FormulaCache ThreadContext;

	private int RecalcDepth;

	private Hashtable cellCacheMap;

	private Hashtable nameCacheMap;

	internal int GeneralErrorIndex = 22;

	private ArrayList headerList;

	internal int headerCount = 5;

	private bool frozenState;

	/// <summary>
	/// Holds 0! through 12! by index, so factorials[5] is 120; 12! is the largest factorial that
	/// fits in an int, so larger arguments cannot be looked up here.
	/// </summary>
	private static int[] factorials = new int[13]
	{
		1, 1, 2, 6, 24, 120, 720, 5040, 40320, 362880,
		3628800, 39916800, 479001600
	};

	private string falseText = "";

	private bool UseBooleanValue;

	/// <summary>
	/// ThreadStatic initializers run only on the thread that runs the type initializer; any other
	/// thread reads '\0' here until the field is assigned on that thread.
	/// </summary>
	[ThreadStatic]
	private static char FormulaPrefix = '=';

	/// <summary>
	/// Thirty-one entries; entry 23 is the only empty one, and RebuildHeaderList and the
	/// constructor copy the whole array into headerItems.
	/// </summary>
	internal string[] ErrorMessages = new string[31]
	{
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα",
		"ααα"
	};

	private ArrayList headerItems;

	private static double[] stirlingCoefficients = new double[5] { 0.918938533204673, 0.000595238095238, 0.000793650793651, 0.002777777777778, 0.083333333333333 };

	private static int QuadratureOrder = 16;

	/// <summary>
	/// One weight per entry of QuadratureNodes, both sized to match QuadratureOrder; the arrays
	/// must be kept the same length and order.
	/// </summary>
	private static double[] QuadratureWeights = new double[16]
	{
		0.09654008851, 0.09563872008, 0.09384439908, 0.0911738787, 0.087652093, 0.08331192423, 0.07819389579, 0.07234579411, 0.06582222278, 0.05868409348,
		0.05099805926, 0.04283589802, 0.03427386291, 0.02539206531, 0.01627439473, 0.00701861001
	};

	private static double[] QuadratureNodes = new double[16]
	{
		0.04830766569, 0.14447196158, 0.23928736225, 0.33186860228, 0.42135127613, 0.50689990893, 0.58771575724, 0.66304426693, 0.73218211874, 0.79448379597,
		0.84936761373, 0.89632115577, 0.93490607594, 0.96476225559, 0.98561151155, 0.99726386185
	};

	private bool IsCalculating;

	private IFormulaEngine formulaEngine;

	internal bool IsCalculating2;

	internal int defaultColumn = 18;

	private bool IgnoreErrors;

	private bool SkipRecalc;

	private bool IsSuspended;

	internal int ValueErrorIndex = 26;

	internal int sepWidth = 3;

	internal int itemCount = 7;

	internal int argCount = 6;

	internal int precisionLimit = 19;

	internal int BadRangeIndex = 12;

	private bool changedFlag;

	private int IterationCount;

	private double Epsilon = 0.001;

	internal int DivideErrorIndex = 27;

	private Hashtable FunctionCache;

	private Exception LastError;

	private Hashtable NameDefinitions;

	private bool IsDirty;

	private char RangeReplacement = '`';

	private string allowedChars = "";

	private int RecursionDepth = 100;

	/// <summary>
	/// As with the other ThreadStatic fields, only the initializing thread starts with 50; other
	/// threads start at 0.
	/// </summary>
	[ThreadStatic]
	private static int DefaultIterationLimit = 50;

	internal int ErrorIndex = 8;

	internal int ArgumentErrorIndex = 24;

	internal int columnLimit = 17;

	internal int LookupErrorIndex = 30;

	[ThreadStatic]
	internal static Hashtable EngineIds = null;

	private Hashtable ReferenceTable;

	internal int depth = 4;

	internal int maxDepth;

	/// <summary>
	/// Like DecimalSeparator below, other threads see '\0' rather than this value until it is set
	/// on that thread.
	/// </summary>
	[ThreadStatic]
	private static char ListSeparator = ',';

	[ThreadStatic]
	private static char DecimalSeparator = '.';

	private ArrayList operandStack = new ArrayList();

	private Random random;

	private Hashtable tokenMap;

	internal int ErrorIndex2 = 13;

	internal int DefaultIndex2 = 11;

	internal int ReferenceErrorIndex = 10;

	internal int IntersectOperatorIndex = 1;

	internal int CloseDelimiterIndex = 5;

	internal int OpenDelimiterIndex = 3;

	internal int RangeOperatorIndex = 6;

	internal int UnionOperatorIndex;

	internal int SeparatorIndex = 4;

	internal int NegateOperatorIndex = 2;

	private string[] CellColorNames;

	private bool IsHidden = true;

	private bool ThrowOnError;

	private char SeparatorChar = '\u0083';

	private char OpenParenReplacement = '\u0082';

	private string ExpressionPrefix = "" + '\u0082';

	private int SheetIndex = -1;

	[ThreadStatic]
	private static Hashtable ContextTable = null;

	[ThreadStatic]
	private static int ContextState = 0;

	private ArrayList PendingItems;

	private string aliasTokenA = "";

	private string AbsoluteColumnToken = "";

	private string SheetSeparatorToken = "";

	private string AbsoluteRowToken = "";

	private string aliasTokenB = "";

	private bool IsFirstPass;

	private bool IsSaved;

	private bool HasErrors = true;

	private char escapeChar = '\u0085';

	private bool IsVolatile;

	private string Delimiter = "";

	[ThreadStatic]
	internal static int NameCounter;

	private char[] Delimiters;

	internal int levelLimit = 15;

	/// <summary>
	/// Not ThreadStatic, so one value is shared by every thread and every instance.
	/// </summary>
	internal static bool Excel1900LeapBug = true;

	private string trueText = "";

	private char Separator = '\u007f';

	internal int ReferenceErrorIndex2 = 9;

	private bool IsRecalcNeeded;

	private bool IsArray;

	private bool IsNumeric;

	private string IdentifierChars = "";

	private string FormulaText;

	private Hashtable NameMap;

	private Hashtable ReverseNameMap;

	internal int minLimit = 23;

	internal int CurrentIndex2 = 25;

	private bool IsParsed;

	private bool IgnoreBlanks;

	private TextFormattingHandler TextFormatting;

	private RecalcHandler ReferenceResolved;

	private Hashtable ResolvedCache;

	private bool autoCalc = true;

	public void RebuildHeaderList()
	{
		// Runs at most once, since the loop body makes headerItems non-null; it works like an if.
		while (headerItems == null)
		{
			headerItems = new ArrayList();
		}
		// Clearing first means headerItems ends up as an exact copy of ErrorMessages and does not
		// keep entries from an earlier call.
		headerItems.Clear();
		headerItems.AddRange(ErrorMessages);
	}

	public bool IsSuspended2()
	{
		return IgnoreBlanks;
	}

	/// <summary>
	/// Writes IgnoreBlanks only when the new value differs; assigning the same value again changes
	/// nothing.
	/// </summary>
	public void IsSuspended2(bool A_0)
	{
		if (IgnoreBlanks != A_0)
		{
			IgnoreBlanks = A_0;
		}
	}

	internal void AddValueChangedHandler(TextFormattingHandler A_0)
	{
		// Reads the current delegate, builds the combined one, and publishes it only if the field
		// still holds what was read; if another thread changed it meanwhile, the loop retries, so
		// no subscription is lost.
		TextFormattingHandler val;
		TextFormattingHandler val2;
		do
		{
			val = TextFormatting;
			val2 = (TextFormattingHandler)System.Delegate.Combine(val, A_0);
		}
		while ((object)Interlocked.CompareExchange(ref TextFormatting, val2, val) != val);
	}

	/// <summary>
	/// Same compare-and-swap retry as the add method; if A_0 is not subscribed, Delegate.Remove
	/// returns the list unchanged.
	/// </summary>
	internal void RemoveValueChangedHandler(TextFormattingHandler A_0)
	{
		TextFormattingHandler val;
		TextFormattingHandler val2;
		do
		{
			val = TextFormatting;
			val2 = (TextFormattingHandler)System.Delegate.Remove(val, A_0);
		}
		while ((object)Interlocked.CompareExchange(ref TextFormatting, val2, val) != val);
	}

	/// <summary>
	/// Lock-free add for ReferenceResolved, using the same retry pattern as AddValueChangedHandler.
	/// </summary>
	internal void AddRecalcHandler(RecalcHandler A_0)
	{
		RecalcHandler val;
		RecalcHandler val2;
		do
		{
			val = ReferenceResolved;
			val2 = (RecalcHandler)System.Delegate.Combine(val, A_0);
		}
		while ((object)Interlocked.CompareExchange(ref ReferenceResolved, val2, val) != val);
	}

	/// <summary>
	/// Lock-free remove for ReferenceResolved; removing the last handler leaves the field null.
	/// </summary>
	internal void RemoveRecalcHandler(RecalcHandler A_0)
	{
		RecalcHandler val;
		RecalcHandler val2;
		do
		{
			val = ReferenceResolved;
			val2 = (RecalcHandler)System.Delegate.Remove(val, A_0);
		}
		while ((object)Interlocked.CompareExchange(ref ReferenceResolved, val2, val) != val);
	}

	public string Caption()
	{
		return CurrentKey;
	}

	public bool IsEnabled()
	{
		return enabledState;
	}

	public void IsEnabled(bool A_0)
	{
		enabledState = A_0;
	}

	public bool AutoRecalc()
	{
		return autoRecalcState;
	}

	public void AutoRecalc(bool A_0)
	{
		autoRecalcState = A_0;
	}

	public bool IsCalculating3()
	{
		return calculatingState;
	}

	public void IsCalculating3(bool A_0)
	{
		calculatingState = A_0;
	}

	public bool IsDirty2()
	{
		return dirtyState;
	}

	public void IsDirty2(bool A_0)
	{
		dirtyState = A_0;
	}

	public int ErrorCode()
	{
		return errorCode;
	}

	public void ErrorCode(int A_0)
	{
		errorCode = A_0;
	}

	/// <summary>
	/// Returns one of two tables depending on HasFlaggedSheet at the time of the call. Entries
	/// stored while it returns true go into the thread context and are not visible in cellCacheMap,
	/// and the reverse.
	/// </summary>
	public Hashtable CellCache()
	{
		if (HasFlaggedSheet())
		{
			FormulaCache obj = GetThreadContext(formulaEngine);
			// The context's table is created on first use and then reused by later calls on the
			// same context.
			if (obj.kbw == null)
			{
				obj.kbw = new Hashtable();
			}
			return obj.kbw;
		}
		if (cellCacheMap == null)
		{
			cellCacheMap = new Hashtable();
		}
		return cellCacheMap;
	}

	/// <summary>
	/// Chooses the table the same way as CellCache, with its own pair of storage locations kbx and
	/// nameCacheMap.
	/// </summary>
	public Hashtable NameCache()
	{
		if (HasFlaggedSheet())
		{
			FormulaCache obj = GetThreadContext(formulaEngine);
			if (obj.kbx == null)
			{
				obj.kbx = new Hashtable();
			}
			return obj.kbx;
		}
		if (nameCacheMap == null)
		{
			nameCacheMap = new Hashtable();
		}
		return nameCacheMap;
	}

	/// <summary>
	/// On first use, or after the setter stores null, builds a list of seven "2" entries; later
	/// calls return that same list object, so changes made by callers persist.
	/// </summary>
	public ArrayList Headers()
	{
		if (headerList == null)
		{
			headerList = new ArrayList();
			ArrayList arrayList = headerList;
			string[] items = new string[7]
			{
				"2",
				"2",
				"2",
				"2",
				"2",
				"2",
				"2"
			};
			arrayList.AddRange(items);
		}
		return headerList;
	}

	/// <summary>
	/// Replaces the list without copying it; passing null makes the next Headers() call rebuild the
	/// seven defaults.
	/// </summary>
	public void Headers(ArrayList A_0)
	{
		headerList = A_0;
	}

	public bool IsFrozen()
	{
		return frozenState;
	}

	public void IsFrozen(bool A_0)
	{
		frozenState = A_0;
	}

	public bool IsLocked()
	{
		return UseBooleanValue;
	}

	public void IsLocked(bool A_0)
	{
		UseBooleanValue = A_0;
	}

	/// <summary>
	/// A_0 must not be null, since the constructor dereferences it to subscribe OnValueChanged.
	/// formulaEngine is assigned before RegisterHandlers runs, so that method can rely on it.
	/// </summary>
	public FormulaEvaluator(IFormulaEngine A_0)
	{
		formulaEngine = A_0;
		formulaEngine.CaculateValueChanged += OnValueChanged;
		RegisterHandlers();
		// The same twelve characters as the AChar, SChar, MChar, DChar, LChar, GChar, EChar,
		// KChar, JChar, OChar, CChar and TildeChar constants, in that order.
		Delimiters = new char[12]
		{
			'a', 's', 'm', 'd', 'l', 'g', 'e', 'k', 'j', 'o',
			'c', '~'
		};
		BaseOADate = BaseDate.ToOADate();
		tokenMap = new Hashtable();
		// Capacity is set to the array length (31) before the copy, so AddRange fills the list
		// without growing it.
		headerItems = new ArrayList(ErrorMessages.Length);
		headerItems.AddRange(ErrorMessages);
	}

	/// <summary>
	/// These assignments run once on the initializing thread and repeat the field initializers;
	/// they do not reset the ThreadStatic fields on other threads.
	/// </summary>
	static FormulaEvaluator()
	{
		ThreadContext = null;
		EngineIds = null;
		ContextTable = null;
		FormulaPrefix = '=';
	}
}
