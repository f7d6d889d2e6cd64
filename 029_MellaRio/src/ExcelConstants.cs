/// <summary>
/// Holds shared spreadsheet limits, error display strings, CJK date and currency characters, math
/// constants and date-system anchors for use elsewhere. The static constructor fills the non-const
/// members once, before the type is first used.
/// </summary>
internal class ExcelConstants
{
	public const byte MaxByte = byte.MaxValue;

	public const ushort MaxUInt16 = ushort.MaxValue;

	internal const string DivideByZeroError = "#DIV/0!";

	internal const string ValueError = "#VALUE!";

	internal const string NotAvailableError = "#N/A";

	internal const string NameError = "#NAME?";

	internal const string NumberError = "#NUM!";

	internal const string RecursiveReferenceError = "#Recursive Reference!";

	internal const string NullError = "#NULL!";

	internal const string ReferenceError = "#REF!";

	/// <summary>
	/// Zero-based last row, 2^20 − 1, giving 1048576 rows.
	/// </summary>
	internal const int MaxRowIndex = 1048575;

	/// <summary>
	/// Zero-based last column, 2^14 − 1, whose letter name is LastColumnName.
	/// </summary>
	internal const int LastColumnIndex = 16383;

	internal const int Max16BitValue = 65535;

	/// <summary>
	/// Last zero-based index of a 256-column grid.
	/// </summary>
	internal const int MaxLegacyColumnIndex = 255;

	internal const string LastColumnName = "XFD";

	/// <summary>
	/// This is 2^29 − 1, and MinPackedInteger is its negation, so the range is symmetric.
	/// </summary>
	internal const int MaxPackedInteger = 536870911;

	internal const int MinPackedInteger = -536870911;

	/// <summary>
	/// Full-width variants of the yen and pound signs, distinct code points from the ordinary forms
	/// below.
	/// </summary>
	internal const char YenSign = '￥';

	internal const char PoundSignFullWidth = '￡';

	internal const char PoundSign = '£';

	internal const char EuroSign = '€';

	/// <summary>
	/// CJK year, month, day, hour, minute and second characters.
	/// </summary>
	internal const char YearChar = '年';

	internal const char MonthChar = '月';

	internal const char DayChar = '日';

	internal const char HourChar = '时';

	internal const char MinuteChar = '分';

	internal const char SecondChar = '秒';

	/// <summary>
	/// Named values built from e, π and related numbers, for example Log2E = 1/ln 2 and
	/// InverseSqrtTwoPi = 1/√(2π).
	/// </summary>
	public const double EulerNumber = System.Math.E;

	public const double Log2E = 1.4426950408889634;

	public const double Log10E = 0.4342944819032518;

	public const double Ln2 = 0.6931471805599453;

	public const double Ln10 = 2.302585092994046;

	public const double LnPi = 1.1447298858494002;

	public const double InverseE = 0.36787944117144233;

	public const double SqrtE = 1.6487212707001282;

	public const double Sqrt2 = 1.4142135623730951;

	public const double InverseSqrt2 = 0.7071067811865476;

	public const double HalfSqrt3 = 0.8660254037844386;

	public const double Pi = System.Math.PI;

	public const double HalfPi = System.Math.PI / 2.0;

	public const double QuarterPi = System.Math.PI / 4.0;

	public const double SqrtPi = 1.772453850905516;

	public const double SqrtTwoPi = 2.5066282746310007;

	public const double InversePi = 0.3183098861837907;

	public const double TwoOverPi = 0.6366197723675814;

	public const double InverseSqrtPi = 0.5641895835477563;

	public const double InverseSqrtTwoPi = 0.3989422804014327;

	public const double TwoOverSqrtPi = 1.1283791670955126;

	/// <summary>
	/// Multiplying degrees by this gives radians: 180 × π/180 = π. GradiansToRadians is π/200.
	/// </summary>
	public const double DegreesToRadians = System.Math.PI / 180.0;

	public const double GradiansToRadians = 0.015707963267948967;

	/// <summary>
	/// These are ln(10)/20 and ln(10)/10, so exp(20 × Ln10Over20) equals 10.
	/// </summary>
	public const double Ln10Over20 = 0.11512925464970228;

	public const double Ln10Over10 = 0.23025850929940456;

	public const double HalfLnTwoPi = 0.915965594177219;

	public const double EulerGamma = 0.5772156649015329;

	public const double GoldenRatio = 1.618033988749895;

	public const double GlaisherConstant = 1.2824271291006226;

	public const double KhinchinConstant = 2.6854520010653062;

	/// <summary>
	/// 上午 and 下午 are the Chinese AM and PM markers.
	/// </summary>
	internal static readonly char[] MorningMarker;

	internal static readonly char[] AfternoonMarker;

	/// <summary>
	/// Each value is boxed once here, so every read returns the same object instead of boxing anew.
	/// </summary>
	internal static object TrueValue;

	internal static object FalseValue;

	internal static object ZeroValue;

	internal static object ZeroDoubleValue;

	/// <summary>
	/// One point is 12700 EMUs, which is 914400 per inch divided by 72 points.
	/// </summary>
	internal static double EmusPerPoint;

	internal static int MsPerMinute;

	internal static int CentiUnitsPerUnit;

	/// <summary>
	/// 1899-12-30 is day zero of OLE Automation dates, as DateTime.FromOADate uses. 1904-01-01
	/// starts the 1904 date system. 1900-03-01 is the first day after the 1900 system's nonexistent
	/// 29 February.
	/// </summary>
	internal static readonly System.DateTime Epoch1900Leap;

	internal static readonly System.DateTime Epoch1904;

	internal static readonly System.DateTime Epoch1899;

	internal static readonly System.DateTime Epoch1899Dec31;

	static ExcelConstants()
	{
		MorningMarker = new char[2] { '上', '午' };
		AfternoonMarker = new char[2] { '下', '午' };
		TrueValue = true;
		FalseValue = false;
		ZeroValue = 0;
		ZeroDoubleValue = 0.0;
		EmusPerPoint = 12700.0;
		MsPerMinute = 60000;
		CentiUnitsPerUnit = 100000;
		Epoch1900Leap = new System.DateTime(1900, 3, 1);
		Epoch1904 = new System.DateTime(1904, 1, 1);
		Epoch1899 = new System.DateTime(1899, 12, 30);
		Epoch1899Dec31 = new System.DateTime(1899, 12, 31);
	}
}
