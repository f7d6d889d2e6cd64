/*
 * Holds the settings and shared state for a formula engine's function layer. The constructor fills
 * many index, limit, marker and text fields, binds to the IFormulaEngine it is given, subscribes
 * OnValueChanged to that engine's CaculateValueChanged event, and then calls RegisterHandlers. The
 * static constructor seeds lookup tables and thread-static defaults. Name tables come from a
 * per-engine CalculationContext when IsStateValid holds, and otherwise from lazily created
 * instance Hashtables. Handler lists change through lock-free compare-and-swap loops, and many of
 * the other public methods just read or write one field.
 */
using System;
using System.Collections;
using System.Threading;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
	/// <summary>
	/// Restores pageList to the contents of afpl, creating the list first if it is null, so later
	/// edits to pageList can be undone.
	/// </summary>
	public void ResetPageList()
	{
		if (this.pageList == null)
		{
			this.pageList = new ArrayList();
		}
		// Clearing before AddRange keeps repeated resets from piling up copies, so the list always
		// ends with exactly afpl.Length entries.
		this.pageList.Clear();
		this.pageList.AddRange(this.afpl);
	}

	/// <summary>
	/// Reads SkipEmptyCells, the same flag that SetCalculationSuspended writes.
	/// </summary>
	public bool IsCalculationSuspended()
	{
		return this.SkipEmptyCells;
	}

	public void SetCalculationSuspended(bool value)
	{
		// The flag is written only when the value actually changes.
		if (this.SkipEmptyCells != value)
		{
			this.SkipEmptyCells = value;
		}
	}

	/// <summary>
	/// Order matters here. afox is set before baseDateSerial is derived from it, afpl is filled
	/// before pageList copies it, and afps is stored before it is dereferenced to subscribe to the
	/// engine event.
	/// </summary>
	public SpreadsheetFunctions(IFormulaEngine engine)
	{
		int seed = 6;
		// Tolerance (1E-20) is far tighter than convergenceTolerance (0.001), which is set further
		// down.
		this.Tolerance = 1E-20;
		this.DefaultRowLimit = 28;
		this.autoRecalculate = true;
		this.DefaultColumnCount = 21;
		this.afoa = 14;
		this.MissingOperandIndex = 2;
		char c = '\u0092';
		string str = c.ToString();
		c = '\u0092';
		this.doubleMarker = str + c.ToString();
		this.listSeparators = new char[]
		{
			','
		};
		// Every string field in this constructor comes from b with the same seed value, 6.
		this.afoe = RecordTableEnumerator.b("", seed);
		this.afof = RecordTableEnumerator.b("", seed);
		this.NumErrorIndex = 29;
		this.SheetIndex = 1;
		this.afok = "";
		this.UnknownFunctionIndex = 20;
		this.afom = 'i';
		this.afon = 'r';
		this.afoo = 'x';
		this.afop = 'w';
		// Indexing [0] requires b to return a non-empty string here; an empty result would throw
		// IndexOutOfRangeException.
		this.QuoteChar = RecordTableEnumerator.b("", seed)[0];
		this.afos = new ArrayList();
		this.afot = 16;
		// afou starts at -1, and CurrentTokenIndex returns it until SetCurrentTokenIndex changes
		// it.
		this.afou = -1;
		this.afox = new DateTime(1900, 1, 1, 0, 0, 0);
		this.ArgumentErrorIndex = 22;
		this.MaxArgumentCount = 5;
		this.FalseText = RecordTableEnumerator.b("", seed);
		// afpl holds 31 entries, and the one at index 23 is the literal empty string.
		// ResetPageList and the end of this constructor copy these entries into pageList.
		this.afpl = new string[]
		{
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			"",
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed),
			RecordTableEnumerator.b("", seed)
		};
		this.MaxTokenLength = 18;
		this.ErrorIndex = 26;
		this.ArityMin = 3;
		this.OperandCount = 7;
		this.PrecedenceLevel = 6;
		this.ResultColumn = 19;
		this.AltLabelIndex = 12;
		this.convergenceTolerance = 0.001;
		this.EmptyResultIndex = 27;
		this.ReplacementSeparator = '`';
		this.defaultSheetName = RecordTableEnumerator.b("", seed);
		this.cacheSize = 100;
		this.MissingSheetErrorIndex = 8;
		this.BufferSize = 24;
		this.LineCount = 17;
		this.MaxIterations = 30;
		this.Precision = 4;
		this.afra = new ArrayList();
		this.afrd = 13;
		this.afre = 11;
		this.NameErrorIndex = 10;
		this.afrg = 1;
		this.EndTokenIndex = 5;
		this.afri = 3;
		this.StringLiteralIndex = 6;
		this.afrl = 4;
		this.afrm = 2;
		this.afro = true;
		this.CloseBracketReplacement = '\u0083';
		this.afrr = '\u0082';
		this.afrs = RecordTableEnumerator.b("", seed) + '\u0082';
		this.afrt = -1;
		this.PlaceholderText = RecordTableEnumerator.b("", seed);
		this.afry = RecordTableEnumerator.b("", seed);
		this.RangeToken = RecordTableEnumerator.b("", seed);
		this.ArrayToken = RecordTableEnumerator.b("", seed);
		this.AltPlaceholderText = RecordTableEnumerator.b("", seed);
		this.afse = true;
		this.cellSeparator = '\u0085';
		this.afsh = RecordTableEnumerator.b("", seed);
		this.RowCountLimit = 15;
		this.TrueText = RecordTableEnumerator.b("", seed);
		this.MarkerChar = '\u007f';
		this.ErrorLevel = 9;
		this.isLocked = true;
		this.afss = RecordTableEnumerator.b("", seed);
		this.ColumnLimit = 23;
		this.ResultIndex = 25;
		this.aftd = true;
		// A null engine fails on the next line with NullReferenceException, because the event
		// subscription dereferences afps.
		this.afps = engine;
		this.afps.CaculateValueChanged += new ValueChangedEventHandler(this.OnValueChanged);
		// RegisterHandlers runs only after the engine is bound and subscribed.
		this.RegisterHandlers();
		// These twelve characters match the LetterA…LetterS and TildeChar constants declared
		// below.
		this.SeparatorChars = new char[]
		{
			'a',
			's',
			'm',
			'd',
			'l',
			'g',
			'e',
			'k',
			'j',
			'o',
			'c',
			'~'
		};
		// ToOADate counts days from 30 Dec 1899. For 1 Jan 1900 at midnight that gives 2.0, so
		// baseDateSerial is 2.0.
		this.baseDateSerial = this.afox.ToOADate();
		this.afrc = new Hashtable();
		// The capacity is preset to afpl.Length (31) so the AddRange does not need to grow the
		// list.
		this.pageList = new ArrayList(this.afpl.Length);
		this.pageList.AddRange(this.afpl);
	}

	/// <summary>
	/// Seeds the numeric tables and the defaults shared by all instances.
	/// </summary>
	static SpreadsheetFunctions()
	{
		threadCache = null;
		// Entry n is n! for n from 0 to 12. 12! = 479001600 is the last factorial that fits in an
		// int, because 13! = 6227020800 overflows.
		factorialTable = new int[]
		{
			1, 1, 2, 6, 24, 120, 720, 5040, 40320, 362880, 3628800, 39916800, 479001600
		};
		equalsChar = '=';
		// These values match terms of Stirling's series for ln Γ, in reverse order: ln√(2π),
		// 1/1680, 1/1260, 1/360 and 1/12.
		StirlingCoefficients = new double[]
		{
			0.918938533204673, 0.000595238095238, 0.000793650793651, 0.002777777777778, 0.083333333333333
		};
		GammaDegree = 16;
		// DensityTable and CumulativeTable each hold 16 values, matching GammaDegree.
		// CumulativeTable rises within (0, 1) while DensityTable falls.
		DensityTable = new double[]
		{
			0.09654008851, 0.09563872008, 0.09384439908, 0.0911738787, 0.087652093, 0.08331192423, 0.07819389579, 0.07234579411,
			0.06582222278, 0.05868409348, 0.05099805926, 0.04283589802, 0.03427386291, 0.02539206531, 0.01627439473, 0.00701861001
		};
		CumulativeTable = new double[]
		{
			0.04830766569, 0.14447196158, 0.23928736225, 0.33186860228, 0.42135127613, 0.50689990893, 0.58771575724, 0.66304426693,
			0.73218211874, 0.79448379597, 0.84936761373, 0.89632115577, 0.93490607594, 0.96476225559, 0.98561151155, 0.99726386185
		};
		defaultPrecision = 50;
		// The ThreadStatic fields set here (threadCache, equalsChar, defaultPrecision,
		// EngineIndexes, argumentSeparator, decimalPointChar, ThreadEngineValues, ThreadCounter,
		// KeyCounter) get these values only on the thread that runs the static constructor. Every
		// other thread sees the type defaults ('\0', 0, null).
		EngineIndexes = null;
		argumentSeparator = ',';
		decimalPointChar = '.';
		ThreadEngineValues = null;
		ThreadCounter = 0;
		KeyCounter = 0;
		// IsDate1904 is a plain static field, so this value is shared by all threads and all
		// instances.
		IsDate1904 = true;
		equalsChar = '=';
	}

	/// <summary>
	/// Adds a handler without a lock. It combines the handler into a snapshot and publishes the
	/// result only if the field still holds that snapshot, retrying otherwise so that concurrent
	/// adds are not lost.
	/// </summary>
	internal void AddValueChangeHandler(StringFormattingHandler handler)
	{
		StringFormattingHandler current = this.formattingHandlers;
		StringFormattingHandler previous;
		do
		{
			previous = current;
			StringFormattingHandler combined = (StringFormattingHandler)Delegate.Combine(previous, handler);
			// CompareExchange returns the field's value before the swap. If that differs from
			// previous, another thread changed the list in between, and the loop rebuilds from the
			// newer value.
			current = Interlocked.CompareExchange<StringFormattingHandler>(ref this.formattingHandlers, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	/// <summary>
	/// This is the lock-free counterpart of AddValueChangeHandler. Delegate.Remove drops the last
	/// matching entry and returns the list unchanged if the handler is absent.
	/// </summary>
	internal void RemoveValueChangeHandler(StringFormattingHandler handler)
	{
		StringFormattingHandler current = this.formattingHandlers;
		StringFormattingHandler previous;
		do
		{
			previous = current;
			StringFormattingHandler remaining = (StringFormattingHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<StringFormattingHandler>(ref this.formattingHandlers, remaining, previous);
		}
		while ((object)current != (object)previous);
	}

	/// <summary>
	/// This uses the same compare-and-swap loop as AddValueChangeHandler, but on changeHandlers.
	/// Combining onto a null list yields just the new handler.
	/// </summary>
	internal void AddChangeHandler(ChangeEventHandler handler)
	{
		ChangeEventHandler current = this.changeHandlers;
		ChangeEventHandler previous;
		do
		{
			previous = current;
			ChangeEventHandler combined = (ChangeEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<ChangeEventHandler>(ref this.changeHandlers, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	/// <summary>
	/// This removes from changeHandlers with the same retry loop. Removing the only handler leaves
	/// the field null.
	/// </summary>
	internal void RemoveChangeHandler(ChangeEventHandler handler)
	{
		ChangeEventHandler current = this.changeHandlers;
		ChangeEventHandler previous;
		do
		{
			previous = current;
			ChangeEventHandler remaining = (ChangeEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<ChangeEventHandler>(ref this.changeHandlers, remaining, previous);
		}
		while ((object)current != (object)previous);
	}

	public string GetDefaultPrefix()
	{
		return this.afok;
	}

	public bool IsBusy()
	{
		return this.isBusy;
	}

	public void SetBusy(bool value)
	{
		this.isBusy = value;
	}

	public bool IsAutoRecalculate()
	{
		return this.autoRecalculate;
	}

	public void SetAutoRecalculate(bool value)
	{
		this.autoRecalculate = value;
	}

	public bool IsAllowingEmptyArgs()
	{
		return this.allowEmptyArgs;
	}

	public void SetAllowingEmptyArgs(bool value)
	{
		this.allowEmptyArgs = value;
	}

	public bool IsEvaluating()
	{
		return this.evaluationFlag;
	}

	public void SetEvaluating(bool value)
	{
		this.evaluationFlag = value;
	}

	public int CurrentTokenIndex()
	{
		return this.afou;
	}

	public void SetCurrentTokenIndex(int value)
	{
		this.afou = value;
	}

	/// <summary>
	/// When IsStateValid holds, the table lives in the CalculationContext returned for afps, so it
	/// belongs to that engine's context. Otherwise an instance table is used. Either table is
	/// created on first request and then returned as the same object, so callers mutate it
	/// directly.
	/// </summary>
	public Hashtable GetCellNames()
	{
		if (this.IsStateValid())
		{
			CalculationContext context = GetCacheForEngine(this.afps);
			if (context.namedCells == null)
			{
				context.namedCells = new Hashtable();
			}
			return context.namedCells;
		}
		if (this.namedCellTable == null)
		{
			this.namedCellTable = new Hashtable();
		}
		return this.namedCellTable;
	}

	/// <summary>
	/// Follows the same branch as GetCellNames, but the context-backed table it returns is the
	/// context's precedents field. The fallback is rowNameTable.
	/// </summary>
	public Hashtable GetRowNames()
	{
		if (this.IsStateValid())
		{
			CalculationContext context = GetCacheForEngine(this.afps);
			if (context.precedents == null)
			{
				context.precedents = new Hashtable();
			}
			return context.precedents;
		}
		if (this.rowNameTable == null)
		{
			this.rowNameTable = new Hashtable();
		}
		return this.rowNameTable;
	}

	/// <summary>
	/// Builds the default list of seven names (from b with seed 12) on first use and then returns
	/// that same list on every call.
	/// </summary>
	public ArrayList GetFunctionNames()
	{
		int seed = 12;
		if (this.functionNames == null)
		{
			this.functionNames = new ArrayList();
			this.functionNames.AddRange(new string[]
			{
				RecordTableEnumerator.b("", seed),
				RecordTableEnumerator.b("", seed),
				RecordTableEnumerator.b("", seed),
				RecordTableEnumerator.b("", seed),
				RecordTableEnumerator.b("", seed),
				RecordTableEnumerator.b("", seed),
				RecordTableEnumerator.b("", seed)
			});
		}
		return this.functionNames;
	}

	/// <summary>
	/// Assigning null makes the next GetFunctionNames call rebuild the seven defaults.
	/// </summary>
	public void SetFunctionNames(ArrayList value)
	{
		this.functionNames = value;
	}

	public bool IsCaseSensitive()
	{
		return this.isCaseSensitive;
	}

	public void SetCaseSensitive(bool value)
	{
		this.isCaseSensitive = value;
	}

	/// <summary>
	/// The numeric-mode accessors read and write PreserveState.
	/// </summary>
	public bool IsNumericMode()
	{
		return this.PreserveState;
	}

	public void SetNumericMode(bool value)
	{
		this.PreserveState = value;
	}

	/// <summary>
	/// equalsChar is thread-static, so threads other than the one that ran the static constructor
	/// start with '\0'. The check gives each such thread '=' on first use.
	/// </summary>
	public static char GetEqualsSign()
	{
		if (equalsChar == '\0')
		{
			equalsChar = '=';
		}
		return equalsChar;
	}

	private const char ReservedCharOne = '\u0092';

	private const char PlusChar = '+';

	private const char ReservedCharTwo = '\u008C';

	private const char SlashChar = '/';

	private const char ReservedCharThree = '\u0090';

	private const char EqualsChar = '=';

	private const char GreaterChar = '>';

	private const char LetterH = 'h';

	private const char ReservedCharFour = '\u008E';

	private const char LessChar = '<';

	private const char LetterF = 'f';

	private const char StarChar = '*';

	private const char LetterP = 'p';

	private const char ReservedCharFive = '\u0091';

	private const char ReservedCharSix = '\u008B';

	private const char MinusChar = '-';

	private const char ReservedCharSeven = '\u008F';

	private const char ReservedCharEight = '\u008D';

	private const char ExclamationChar = '!';

	private const string EmptyText = "";

	private const string DollarText = "$";

	private const string GreaterOrEqualText = ">=";

	private const string LessOrEqualText = "<=";

	private const string NotEqualText = "<>";

	private const char LetterA = 'a';

	private const char LetterC = 'c';

	private const char ReservedCharNine = '\u0085';

	private const char LetterD = 'd';

	private const char ReservedCharTen = '\u0089';

	private const char LetterV = 'v';

	private const char LetterT = 't';

	private const char LetterE = 'e';

	private const char LetterG = 'g';

	private const char LetterJ = 'j';

	private const char ReservedCharEleven = '\u0087';

	private const char LetterL = 'l';

	private const char LetterK = 'k';

	private const char LetterM = 'm';

	private const char LetterO = 'o';

	private const char ReservedCharTwelve = '\u008A';

	private const char TildeChar = '~';

	private const char ReservedCharThirteen = '\u0084';

	private const char LetterS = 's';

	private const char ReservedCharFourteen = '\u0088';

	private const char ReservedCharFifteen = '\u0086';

	/// <summary>
	/// This has the same value as Math.PI.
	/// </summary>
	private const double PiValue = 3.141592653589793;

	private Hashtable cellCache;

	private double Tolerance;

	private bool isBusy;

	internal int DefaultRowLimit;

	private bool autoRecalculate;

	internal int DefaultColumnCount;

	internal int afoa;

	internal int MissingOperandIndex;

	private string doubleMarker;

	private char[] listSeparators;

	private string afoe;

	private string afof;

	private int afog;

	internal int NumErrorIndex;

	private bool allowEmptyArgs;

	internal int SheetIndex;

	internal string afok;

	internal int UnknownFunctionIndex;

	private char afom;

	private char afon;

	private char afoo;

	private char afop;

	private char QuoteChar;

	private bool evaluationFlag;

	private ArrayList afos;

	internal int afot;

	private int afou;

	private int afov;

	private int afow;

	private DateTime afox;

	private double baseDateSerial;

	/// <summary>
	/// Each thread has its own copy of this field, and it starts null on every thread.
	/// </summary>
	[ThreadStatic]
	private static CalculationContext threadCache;

	private int PendingCount;

	private Hashtable namedCellTable;

	private Hashtable rowNameTable;

	internal int ArgumentErrorIndex;

	private ArrayList functionNames;

	internal int MaxArgumentCount;

	private bool isCaseSensitive;

	/// <summary>
	/// Indexed by n for 0 ≤ n ≤ 12. Any index outside that range throws.
	/// </summary>
	private static int[] factorialTable;

	private string FalseText;

	private bool PreserveState;

	[ThreadStatic]
	private static char equalsChar;

	/// <summary>
	/// Holds the 31 entries that pageList is restored from.
	/// </summary>
	internal string[] afpl;

	/// <summary>
	/// This is a working copy of afpl that ResetPageList rebuilds.
	/// </summary>
	private ArrayList pageList;

	private static double[] StirlingCoefficients;

	private static int GammaDegree;

	private static double[] DensityTable;

	private static double[] CumulativeTable;

	private bool afpr;

	/// <summary>
	/// The engine passed to the constructor, whose CaculateValueChanged event is wired to
	/// OnValueChanged. GetCellNames and GetRowNames also use it to look up their context.
	/// </summary>
	private IFormulaEngine afps;

	internal bool HasErrors;

	internal int MaxTokenLength;

	private bool isEvaluating;

	private bool IsUpdating;

	private bool IsSuspended;

	internal int ErrorIndex;

	internal int ArityMin;

	internal int OperandCount;

	internal int PrecedenceLevel;

	internal int ResultColumn;

	internal int AltLabelIndex;

	private bool IsEscaped;

	private int pendingCount;

	private double convergenceTolerance;

	internal int EmptyResultIndex;

	private Hashtable functionTable;

	private Exception lastError;

	private Hashtable functionTable2;

	private bool isDirty;

	private char ReplacementSeparator;

	private string defaultSheetName;

	private int cacheSize;

	[ThreadStatic]
	private static int defaultPrecision;

	internal int MissingSheetErrorIndex;

	internal int BufferSize;

	internal int LineCount;

	internal int MaxIterations;

	/// <summary>
	/// This is per-thread and starts null everywhere, including on the thread that ran the static
	/// constructor.
	/// </summary>
	[ThreadStatic]
	internal static Hashtable EngineIndexes;

	private Hashtable dependencyMap;

	internal int Precision;

	internal int Scale;

	[ThreadStatic]
	private static char argumentSeparator;

	[ThreadStatic]
	private static char decimalPointChar;

	private ArrayList afra;

	private Random random;

	private Hashtable afrc;

	internal int afrd;

	internal int afre;

	internal int NameErrorIndex;

	internal int afrg;

	internal int EndTokenIndex;

	internal int afri;

	internal int StringLiteralIndex;

	internal int afrk;

	internal int afrl;

	internal int afrm;

	private string[] afrn;

	private bool afro;

	private bool rethrowErrors;

	private char CloseBracketReplacement;

	private char afrr;

	private string afrs;

	private int afrt;

	[ThreadStatic]
	private static Hashtable ThreadEngineValues;

	[ThreadStatic]
	private static int ThreadCounter;

	private ArrayList PendingChanges;

	private string PlaceholderText;

	private string afry;

	private string RangeToken;

	private string ArrayToken;

	private string AltPlaceholderText;

	private bool isCalculated;

	private bool UseExtendedParsing;

	private bool afse;

	private char cellSeparator;

	private bool cachingEnabled;

	private string afsh;

	[ThreadStatic]
	internal static int KeyCounter;

	private char[] SeparatorChars;

	internal int RowCountLimit;

	/// <summary>
	/// The static constructor sets this to true.
	/// </summary>
	internal static bool IsDate1904;

	private string TrueText;

	private char MarkerChar;

	internal int ErrorLevel;

	private bool afsp;

	private bool isHidden;

	private bool isLocked;

	private string afss;

	private string afst;

	private Hashtable NameToKey;

	private Hashtable KeyToName;

	internal int ColumnLimit;

	internal int ResultIndex;

	private bool afsy;

	/// <summary>
	/// This backs IsCalculationSuspended and SetCalculationSuspended.
	/// </summary>
	private bool SkipEmptyCells;

	/// <summary>
	/// This is only replaced through the compare-and-swap loops in AddValueChangeHandler and
	/// RemoveValueChangeHandler.
	/// </summary>
	private StringFormattingHandler formattingHandlers;

	/// <summary>
	/// This is updated only by AddChangeHandler and RemoveChangeHandler, using the same
	/// compare-and-swap pattern.
	/// </summary>
	private ChangeEventHandler changeHandlers;

	private Hashtable cacheTable;

	private bool aftd;
}
