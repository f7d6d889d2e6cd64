/// <summary>
/// Gathers fixed values shared by the spreadsheet code: cell error strings, row and column limits
/// one less than a power of two (1048575 is 2^20 − 1, 16383 is 2^14 − 1), a signed 29-bit range of
/// ±536870911, and currency and CJK date-part characters with two-character AM and PM markers. It
/// also holds math constants as doubles and scale factors such as 12700 EMUs per point. The static
/// constructor boxes true, false, int 0 and double 0 once each into shared objects, and it fills
/// the readonly marker arrays and the four reference dates. The boxed and scale fields are static
/// but not readonly, so any code can reassign them.
/// </summary>
internal class SpreadsheetConstants {
    public const byte MaxByte = 255;

    public const ushort MaxUShort = 65535;

    internal const string DivZeroError = "#DIV/0!";

    internal const string ValueError = "#VALUE!";

    internal const string NotAvailableError = "#N/A";

    internal const string NameError = "#NAME?";

    internal const string NumError = "#NUM!";

    internal const string RecursiveRefError = "#Recursive Reference!";

    internal const string NullError = "#NULL!";

    internal const string RefError = "#REF!";

    internal const int MaxRowsExcel2007 = 1048575;

    internal const int MaxColumnsBiff8 = 16383;

    internal const int MaxRowsBiff8 = 65535;

    internal const int MaxColumnsBiff5 = 255;

    internal const string LastColumnName = "XFD";

    internal const int MaxPositiveInt29 = 536870911;

    internal const int MinNegativeInt29 = -536870911;

    internal const char YenSign = (char)65509;

    internal const char FullWidthPound = (char)65505;

    internal const char PoundSign = (char)163;

    internal const char EuroSign = (char)8364;

    internal const char YearChar = (char)24180;

    internal const char MonthChar = (char)26376;

    internal const char DayChar = (char)26085;

    internal const char HourChar = (char)26102;

    internal const char MinuteChar = (char)20998;

    internal const char SecondChar = (char)31186;

    internal static readonly char[] AmMarkers;

    internal static readonly char[] PmMarkers;

    public const double E = 2.718281828459045;

    public const double Log2E = 1.4426950408889634;

    public const double Log10E = 0.4342944819032518;

    public const double Ln2 = 0.6931471805599453;

    public const double Ln10 = 2.302585092994046;

    public const double LnPi = 1.1447298858494002;

    public const double InverseE = 0.36787944117144233;

    public const double SqrtE = 1.6487212707001282;

    public const double Sqrt2 = 1.4142135623730951;

    public const double SqrtHalf = 0.7071067811865476;

    public const double SqrtThreeHalves = 0.8660254037844386;

    public const double Pi = 3.141592653589793;

    public const double PiOverTwo = 1.5707963267948966;

    public const double PiOverFour = 0.7853981633974483;

    public const double SqrtPi = 1.772453850905516;

    public const double Sqrt2Pi = 2.5066282746310007;

    public const double OneOverPi = 0.3183098861837907;

    public const double TwoOverPi = 0.6366197723675814;

    public const double OneOverSqrtPi = 0.5641895835477563;

    public const double OneOverSqrt2Pi = 0.3989422804014327;

    public const double TwoOverSqrtPi = 1.1283791670955126;

    public const double RadiansPerDegree = 0.017453292519943295;

    public const double RadiansPerGrad = 0.015707963267948967;

    public const double DecibelFactor = 0.11512925464970228;

    public const double DecibelFactorTen = 0.23025850929940456;

    public const double Catalan = 0.915965594177219;

    public const double EulerMascheroni = 0.5772156649015329;

    public const double GoldenRatio = 1.618033988749895;

    public const double Glaisher = 1.2824271291006226;

    public const double KhinchinConstant = 2.6854520010653062;

    internal static object TrueValue;

    internal static object FalseValue;

    internal static object ZeroInt;

    internal static object ZeroDouble;

    internal static double EmusPerPoint;

    internal static int MillisecondsPerMinute;

    internal static int MaxScaleFactor;

    internal static readonly System.DateTime LotusEpoch;

    internal static readonly System.DateTime MacEpoch;

    internal static readonly System.DateTime ExcelEpoch;

    internal static readonly System.DateTime ExcelLeapYearEpoch;

    public SpreadsheetConstants()
    {
    }

    static SpreadsheetConstants()
    {
        AmMarkers = new char[2]
        {
                    '上',
                    '午'
        };
        PmMarkers = new char[2]
        {
                    '下',
                    '午'
        };
        TrueValue = true;
        FalseValue = false;
        ZeroInt = 0;
        ZeroDouble = 0.0;
        EmusPerPoint = 12700;
        MillisecondsPerMinute = 60000;
        MaxScaleFactor = 100000;
        LotusEpoch = new System.DateTime(1900, 3, 1);
        MacEpoch = new System.DateTime(1904, 1, 1);
        ExcelEpoch = new System.DateTime(1899, 12, 30);
        ExcelLeapYearEpoch = new System.DateTime(1899, 12, 31);
    }
}
