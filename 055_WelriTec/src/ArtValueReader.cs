#region Using
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape.Nrx;
using LanvoDex.General.Paper.Base;
#endregion

/// <summary>
/// Reads attribute values and converts measurements.
/// </summary>
internal partial class ArtValueReader: ArtDataReader
{
    private const string ValueAttribute = "<value-attribute>";
    private const string NameAttribute = "<name-attribute>";
    private const string WidthValueAttribute = "<width-value-attribute>";
    private const string WidthTypeAttribute = "<width-type-attribute>";
    private const string TrueFlag1 = "<true-flag-1>";
    private const string TrueFlag2 = "<true-flag-2>";
    private const string FalseFlag1 = "<false-flag-1>";
    private const string FalseFlag2 = "<false-flag-2>";
    private const string TrueKeyword1 = "<true-keyword-1>";
    private const string TrueKeyword2 = "<true-keyword-2>";
    private const string TrueKeyword3 = "<true-keyword-3>";
    private const string TrueKeyword4 = "<true-keyword-4>";
    private const string FalseKeyword1 = "<false-keyword-1>";
    private const string FalseKeyword2 = "<false-keyword-2>";
    private const string FalseKeyword3 = "<false-keyword-3>";
    private const string FalseKeyword4 = "<false-keyword-4>";
    private const string InchUnit = "<inch-unit>";
    private const string PointUnit = "<point-unit>";
    private const string MillimeterUnit = "<millimeter-unit>";
    private const string CentimeterUnit = "<centimeter-unit>";
    private const string PicaUnit = "<pica-unit>";
    private const string PicaAltUnit = "<pica-alt-unit>";
    private const string UnknownUnitFormat = "Unsupported unit '{0}'.";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stream">The stream object</param>
    internal ArtValueReader(Stream srcStream): this(srcStream, null, WarningSourceCore.fRTF)
    {
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stream">The stream object</param>
    /// <param name="warning">State warning event implementation</param>
    /// <param name="warningSource">The source of the warning messages</param>
    internal ArtValueReader(Stream srcStream, __n000c00d18a7e196d90bfed07 warning, WarningSourceCore warningSource): base(srcStream)
    {
        iau = new System.Text.StringBuilder();
        iav = new System.Collections.Stack();
        iay = warning;
        iaz = warningSource;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="filePath">File path</param>
    /// <param name="hashTable">The Hashtable</param>
    internal ArtValueReader(string filePath, System.Collections.Hashtable hashTable): this(filePath, hashTable, null, WarningSourceCore.fRTF)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="filePath">File path</param>
    /// <param name="hashTable">The Hashtable</param>
    /// <param name="warning">State warning event implementation</param>
    /// <param name="warningSource">The source of the warning messages</param>
    internal ArtValueReader(string filePath, System.Collections.Hashtable hashTable, __n000c00d18a7e196d90bfed07 warning, WarningSourceCore warningSource): base(filePath, hashTable)
    {
        iau = new System.Text.StringBuilder();
        iav = new System.Collections.Stack();
        iay = warning;
        iaz = warningSource;
    }

    #region Override members
    public override void Initialize()
    {
    }
    #endregion

    internal void AddWarning(WarningTypeCore type, WarningSourceCore source, string description)
    {
        base.Initialize();
    }

    internal void Complete()
    {
        base.Initialize();
    }

    internal virtual bool IsEnabled
    {
        get { throw new InvalidOperationException(); }
    }

    /// <summary>
    /// Retrieves the raw text
    /// </summary>
    /// <returns>the raw text</returns>
    internal string ReadValueAttribute()
    {
        return base.ᜀ(ValueAttribute, null);
    }

    internal string ReadNameAttribute()
    {
        return base.ᜀ(NameAttribute, null);
    }

    internal int ReadIntValue()
    {
        string value = ReadNameAttribute();
        if (ArgumentValidator.ᜋ(value))
        {
            return NumberParser.ᜐ(value);
        }
        return 0;
    }

    internal bool ReadBoolValue()
    {
        string value = ReadNameAttribute();
        if (!ArgumentValidator.ᜋ(value))
        {
            return true;
        }
        return MatchesKeyword(value);
    }

    internal bool ReadOptionalFlag(bool defaultValue)
    {
        string value;
        if ((value = base.__n9ba8e90e2376b82eff7294a5()) == null)
        {
            return defaultValue;
        }
        if (value == TrueFlag1 || value == TrueFlag2)
        {
            return true;
        }
        if (value == FalseFlag1 || value == FalseFlag2)
        {
            return false;
        }
        return defaultValue;
    }

    /// <summary>
    /// Gets the preferred width value
    /// </summary>
    internal int ReadWidthValue()
    {
        return ReadPreferredWidth().Value;
    }

    /// <summary>
    /// Gets the preferred width
    /// </summary>
    internal PreferredWidth ReadPreferredWidth()
    {
        string v = null;
        int offset = 0;
        WidthType width = WidthType.Auto;
        bool isPercent = false;

        while (base.__nf49f21b85715087a7275ff65())
        {
            if ((v = base.ᜟ()) == null)
            {
                continue;
            }
            if (v == WidthValueAttribute)
            {
                isPercent = EndsWithPercent(base.__ne22aa5195d3e052c35b9387e());
                offset = ParseTwips(base.__ne22aa5195d3e052c35b9387e());
            }
            else if (v == WidthTypeAttribute)
            {
                width = gb.ᜂ(base.__ne22aa5195d3e052c35b9387e());
            }
        }

        if (width == WidthType.Percentage && isPercent)
        {
            offset *= 50;
        }

        return new PreferredWidth(width, (short)offset);
    }

    /// <summary>
    /// Gets the value in 1/2 point measurements.
    /// </summary>
    internal int ReadHalfPoints()
    {
        return MathUtil.ᜂ((double)ParseMeasurement(ReadNameAttribute(), NrxUnit.HalfPoints));
    }

    /// <summary>
    /// Gets the value in twips measuments.
    /// </summary>
    internal int ReadTwips()
    {
        return MathUtil.ᜂ((double)ParseMeasurement(ReadNameAttribute(), NrxUnit.Twips));
    }

    /// <summary>
    /// Parses a string and abstracts it into a value.
    /// </summary>
    /// <param name="raw">Raw text</param>
    /// <param name="requestUnit">Sprecifies what unit is to abstract</param>
    /// <returns>The number of the request unit</returns>
    internal float ParseMeasurement(string raw, NrxUnit requestUnit)
    {
        float length = 0F;
        if (raw != string.Empty)
        {
            int end = raw.Length - 1;
            while (end >= 0 && (raw[end] < '0' || raw[end] > '9'))
            {
                end--;
            }
            double result = NumberParser.ᜍ(raw.Substring(0, end + 1));
            NrxUnit mark = ParseUnit(raw.Substring(end + 1, raw.Length - end - 1), requestUnit);
            if (!double.IsNaN(result))
            {
                length = (float)ConvertUnit(result, mark, requestUnit);
            }
        }
        return length;
    }

    /// <summary>
    /// Parses a string and converts into a valid unit
    /// </summary>
    /// <param name="val">Raw text</param>
    internal int ParseTwips(string val)
    {
        if (EndsWithPercent(val))
        {
            return MathUtil.ᜂ(NumberParser.ᜏ(val.Substring(0, val.Length - 1)));
        }
        return NumberParser.ᜐ(val);
    }

    /// <summary>
    /// Gets the style of text border(frame).
    /// </summary>
    /// <returns>The style of text border(frame)</returns>
    protected virtual BorderStyle GetDefaultBorderStyle()
    {
        return BorderStyle.None;
    }

    /// <summary>
    /// Checks whether the string is string of percentage.
    /// </summary>
    /// <param name="val">The value of type string to be checked.</param>
    /// <returns>If the value of type string is the string of percentage, returns true.Otherwise, returns false.</returns>
    private static bool EndsWithPercent(string val)
    {
        if (val.Length >= 1)
        {
            return val[val.Length - 1] == '%';
        }
        return false;
    }

    /// <summary>
    /// Converst from a specified unit of fundation to requested unit of fundation.
    /// </summary>
    /// <param name="number">The number to be converted</param>
    /// <param name="from">The original unit of fundation</param>
    /// <param name="to">The requested unit of fundation</param>
    /// <returns>The value after convertion</returns>
    private static double ConvertUnit(double number, NrxUnit from, NrxUnit to)
    {
        double result = number;
        if (from == to)
        {
            return result;
        }
        switch (from)
        {
            case NrxUnit.Pica:
                result *= 12;
                break;
            case NrxUnit.Point:
                break;
            case NrxUnit.Inch:
                result = sprỈ.dxq(number);
                break;
            case NrxUnit.Milimiter:
                result = sprỈ.dxs(number);
                break;
            case NrxUnit.Centimeter:
                result = sprỈ.ᜐ(number);
                break;
            default:
                throw new InvalidOperationException();
        }
        result *= GetScalar(to);
        return result;
    }

    /// <summary>
    /// Gets the scalar of conversion
    /// </summary>
    /// <param name="unit">Spacefies which unit of fundation to convert</param>
    /// <returns>The scalar</returns>
    private static float GetScalar(NrxUnit unit)
    {
        float scalar;
        switch (unit)
        {
            case NrxUnit.HalfPoints:
                scalar = 2F;
                break;
            case NrxUnit.Twips:
                scalar = 20;
                break;
            default:
                scalar = 1;
                break;
        }
        return scalar;
    }

    /// <summary>
    /// Gets the unit that matches the raw unit.
    /// </summary>
    /// <param name="unit">The raw unit</param>
    /// <param name="defaultUnit">The unit used when no unit is given</param>
    /// <returns>The unit that matches the raw unit</returns>
    private static NrxUnit ParseUnit(string unit, NrxUnit defaultUnit)
    {
        NrxUnit result;
        switch (unit)
        {
            case InchUnit:
                result = NrxUnit.Inch;
                break;
            case PointUnit:
                result = NrxUnit.Point;
                break;
            case MillimeterUnit:
                result = NrxUnit.Milimiter;
                break;
            case CentimeterUnit:
                result = NrxUnit.Centimeter;
                break;
            case PicaUnit:
            case PicaAltUnit:
                result = NrxUnit.Pica;
                break;
            case "":
                result = defaultUnit;
                break;
            default:
                throw new ArgumentOutOfRangeException(string.Format(UnknownUnitFormat, unit));
        }

        return result;
    }

    /// <summary>
    /// Gets the StringBuilder that used within this converter.
    /// </summary>
    internal System.Text.StringBuilder TextBuffer
    {
        get { return this.iau; }
    }

    /// <summary>
    /// Gets the groups, a stack that used within this converter.
    /// </summary>
    internal System.Collections.Stack StateStack
    {
        get { return this.iav; }
    }

    internal int Level
    {
        get { return this.iaw; }
        set { this.iaw = value; }
    }

    /// <summary>
    /// Gets the value in 1/2 point measurements.
    /// </summary>
    internal int HalfPointWidth
    {
        get { return MathUtil.ᜂ((double)ParseMeasurement(base.__ne22aa5195d3e052c35b9387e(), NrxUnit.HalfPoints)); }
    }

    /// <summary>
    /// Gets the value in twips measuments.
    /// </summary>
    internal int TwipWidth
    {
        get { return MathUtil.ᜂ((double)ParseMeasurement(base.__ne22aa5195d3e052c35b9387e(), NrxUnit.Twips)); }
    }

    internal bool IsPercent
    {
        get { return MatchesKeyword(base.__ne22aa5195d3e052c35b9387e()); }
    }

    /// <summary>
    /// Gets or set the word Paragraph
    /// </summary>
    internal Paragraph CurrentParagraph
    {
        get
        {
            return this.iax;
        }
        set
        {
            this.iax = value;
        }
    }

    /// <summary>
    /// Analyses the raw and converts it to a bool value.
    /// </summary>
    /// <param name="raw">Raw text</param>
    /// <returns>value in bool.</returns>
    internal bool MatchesKeyword(string raw)
    {
        if (raw == TrueKeyword1 || raw == TrueKeyword2 ||
            raw == TrueKeyword3 || raw == TrueKeyword4)
        {
            return true;
        }
        if (raw == FalseKeyword1 || raw == FalseKeyword2 ||
            raw == FalseKeyword3 || raw == FalseKeyword4)
        {
            return false;
        }
        
        throw new InvalidOperationException(raw);
    }
}
