/*
 * Reads attribute values from the underlying reader and turns them into integers, flags, preferred
 * widths and measures in half-points or twips. A measure is split into a numeric prefix and a unit
 * suffix. The suffix is looked up in a lazily built static table, and the number is converted to
 * points and then scaled to the requested unit. Flag values are matched against fixed keyword
 * sets, and unknown values throw. The reader also stores parse state for callers: a text buffer, a
 * name stack, a nesting level and the current paragraph.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Fields.Shape.Nrx;
using LanvoDex.General.Paper.Base;

/// <summary>
/// Reader that parses attribute values and measures.
/// </summary>
internal class DocumentReader : ReaderBase
{
    #region Fields

    StringBuilder stringBuilder = new StringBuilder();
    Stack tagStack = new Stack();
    Paragraph paragraph;
    private int level;
    private WarningController myController;
    private WarningSourceCore warningSource;
    /// <summary>
    /// Suffix-to-index table shared by all instances; it is filled on the first call to
    /// GetUnitFromString.
    /// </summary>
    private static Dictionary<string, int> unitIndices;
    #endregion


    #region Constructors

    /// <summary>
    /// Without a controller, warnings have no target, and the source defaults to DOC.
    /// </summary>
    internal DocumentReader(Stream stream)
        : this(stream, null, WarningSourceCore.DOC)
    {
    }

    internal DocumentReader(Stream stream, WarningController c, WarningSourceCore source)
        : base(stream)
    {
        myController = c;
        this.warningSource = source;
    }

    internal DocumentReader(string fileName, Hashtable namespaceManager)
        : this(fileName, namespaceManager, null, WarningSourceCore.DOC)
    {
    }

    internal DocumentReader(string fileName, Hashtable namespaceManager, WarningController c, WarningSourceCore source)
        : base(fileName, namespaceManager)
    {
        myController = c;
        this.warningSource = source;
    }
    #endregion


    #region Overrided methods

    /// <summary>
    /// Does nothing; Finish is the path that reaches the base reset.
    /// </summary>
    public override void Reset()
    {
    }

    internal void WriteWarning(WarningTypeCore type, WarningSourceCore warnSource, string warnText)
    {
        base.Reset();
    }

    #endregion

    internal void Finish()
    {
        base.Reset();
    }

    internal virtual bool IsStrict
    {
        get
        {
            throw new InvalidOperationException(osmString.m[2]);
        }
    }

    internal string ReadText()
    {
        return base.GetAttribute("s", null);
    }

    internal string ReadName()
    {
        return base.GetAttribute(osmString.m[1], null);
    }

    internal int ReadInt()
    {
        // Returns 0 when the attribute is absent or empty.
        string sLength = ReadName();
        if (StringHelper.HasText(sLength))
            return NumberParser.ToInt32(sLength);
        else
            return 0;
    }

    internal bool ReadFlag()
    {
        // An absent value counts as true; a present value must be one of IsAutoKeyword's keywords
        // or it throws.
        string sEnable = ReadName();
        if (StringHelper.HasText(sEnable))
            return IsAutoKeyword(sEnable);
        else
            return true;
    }

    internal bool TryReadOption(bool defaultValue)
    {
        string value;

        // A missing value, or one outside both keyword pairs, yields defaultValue.
        if ((value = base.ReadValue()) == null)
            return defaultValue;

        if (value == osmString.m[5] || value == osmString.m[9])
            return true;

        if (value == osmString.m[12] || value == osmString.m[15])
            return false;

        return defaultValue;
    }

    internal int ReadWidthValue()
    {
        return ReadPreferredWidth().Value;
    }

    internal PreferredWidth ReadPreferredWidth()
    {
        string name;
        int i = 0;
        WidthType type = WidthType.Auto;
        bool isPercentage = false;

        // Scans every attribute, so the last occurrence of each name wins; with neither present
        // the result is Auto with value 0.
        while (base.ReadNextAttribute())
        {
            if ((name = base.AttributeName) == null)
                continue;

            if (name == osmString.m[0])
            {
                isPercentage = DefinesPercentage(base.AttributeValue);
                i = ParseTwips(base.AttributeValue);
            }
            else if (name == osmString.m[13])
            {
                type = WidthTypeHelper.EnumStrToWts(base.AttributeValue);
            }
        }

        // A percentage given with a trailing '%' is scaled by 50, so "50%" becomes 2500; a bare
        // number is kept as is.
        if (type == WidthType.Percentage && isPercentage)
            i *= 50;

        return new PreferredWidth(type, (short)i);
    }

    internal int ReadMeasureInHalfPoints()
    {
        return MathHelper.ToInt32((double)ParseMeasure(ReadName(), NrxUnit.HalfPoints));
    }

    internal int ReadMeasureInTwips()
    {
        return MathHelper.ToInt32((double)ParseMeasure(ReadName(), NrxUnit.Twips));
    }

    internal float ParseMeasure(string value, NrxUnit defaultUnit)
    {
        float result = 0;

        if (value != string.Empty)
        {
            int min_value_id = value.Length - 1;

            // Walks back from the end past every non-digit, so "12pt" splits into "12" and "pt",
            // and "240" leaves an empty suffix.
            while (min_value_id >= 0 && ((value[min_value_id] < '0') || (value[min_value_id] > '9')))
                min_value_id--;

            double val = NumberParser.ToDouble(value.Substring(0, min_value_id + 1));
            NrxUnit nrxUnit = GetUnitFromString(value.Substring(min_value_id + 1, value.Length - min_value_id - 1), defaultUnit);

            // A NaN number leaves the result at 0.
            if (!double.IsNaN(val))
                result = (float)ConvertToDefaultUnit(val, nrxUnit, defaultUnit);
        }

        return result;
    }

    internal int ParseTwips(string val)
    {
        // A trailing '%' is stripped and the rest parsed as a double before integer conversion;
        // for example, "50%" parses as 50.
        if (DefinesPercentage(val))
            return MathHelper.ToInt32(NumberParser.ParseDouble(val.Substring(0, val.Length - 1)));
        else
            return NumberParser.ToInt32(val);
    }

    protected virtual BorderStyle GetDefaultBorderStyle()
    {
        return BorderStyle.None;
    }

    private static bool DefinesPercentage(string val)
    {
        // The length check keeps an empty string from indexing out of range.
        return val.Length >= 1 && val[val.Length - 1] == '%';
    }

    private static double ConvertToDefaultUnit(double val, NrxUnit valUnit, NrxUnit resultUnit)
    {
        double result = val;

        // An empty suffix maps to the default unit, so the value returns unscaled; "240" read as
        // twips stays 240.
        if (valUnit == resultUnit)
            return result;

        // Each listed unit is first converted to points. Units outside the switch throw, which
        // only happens when the parsed unit is a non-default half-point or twip unit.
        switch (valUnit)
        {
            case NrxUnit.Pica:
                result = val * 12;
                break;
            case NrxUnit.Centimeter:
                result = UnitConverter.CentimetersToPoints(val);
                break;
            case NrxUnit.Point:
                result = val;
                break;
            case NrxUnit.Milimiter:
                result = UnitConverter.MillimetersToPoints(val);
                break;
            case NrxUnit.Inch:
                result = UnitConverter.InchesToPoints(val);
                break;
            default:
                throw new InvalidOperationException(osmString.m[10]);
        }

        // Points are scaled to the target: "12pt" gives 24 half-points or 240 twips, and 1 pica
        // becomes 12 points, then 240 twips.
        result *= GetUnityMultiplyer(resultUnit);

        return result;
    }

    private static float GetUnityMultiplyer(NrxUnit unit)
    {
        switch (unit)
        {
            case NrxUnit.HalfPoints:
                return 2;
            case NrxUnit.Twips:
                return 20;
            default:
                return 1;
        }
    }

    private static NrxUnit GetUnitFromString(string value, NrxUnit defaultUnit)
    {
        NrxUnit nrxUnit = defaultUnit;
        int index;

        // A null suffix throws instead of falling back to the default unit.
        if (value == null)
            throw new ArgumentOutOfRangeException(String.Format(osmString.m[3], value));

        if (unitIndices == null)
        {
            Dictionary<string, int> dictionaryUnit = new Dictionary<string, int>(7);
            dictionaryUnit.Add(osmString.m[4], 0);
            dictionaryUnit.Add("pt", 1);
            dictionaryUnit.Add(osmString.m[8], 2);
            dictionaryUnit.Add(osmString.m[7], 3);
            dictionaryUnit.Add(osmString.m[6], 4);
            dictionaryUnit.Add(osmString.m[14], 5);
            dictionaryUnit.Add("", 6);
            unitIndices = dictionaryUnit;
        }

        // Any suffix not in the table throws ArgumentOutOfRangeException.
        if (!unitIndices.TryGetValue(value, out index))
            throw new ArgumentOutOfRangeException(string.Format(osmString.m[3], value));

        switch (index)
        {
            case 0:
                nrxUnit = NrxUnit.Inch;
                break;
            case 1:
                nrxUnit = NrxUnit.Point;
                break;
            case 2:
                nrxUnit = NrxUnit.Milimiter;
                break;
            case 3:
                nrxUnit = NrxUnit.Centimeter;
                break;
            // Two different suffixes both map to picas.
            case 4:
            case 5:
                nrxUnit = NrxUnit.Pica;
                break;
            case 6:
                nrxUnit = defaultUnit;
                break;
        }

        return nrxUnit;
    }

    internal StringBuilder TextBuilder
    {
        get
        {
            return stringBuilder;
        }
    }

    internal Stack NameStack
    {
        get
        {
            return tagStack;
        }
    }

    internal int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    internal int HalfPointsValue
    {
        get
        {
            // Parses the current attribute value, whereas ReadMeasureInHalfPoints reads its value
            // through ReadName.
            return MathHelper.ToInt32((double)ParseMeasure(base.AttributeValue, NrxUnit.HalfPoints));
        }
    }

    internal int TwipsValue
    {
        get
        {
            return MathHelper.ToInt32((double)ParseMeasure(base.AttributeValue, NrxUnit.Twips));
        }
    }

    internal bool IsPercentValue
    {
        get
        {
            return IsAutoKeyword(base.AttributeValue);
        }
    }

    internal Paragraph CurrentParagraph
    {
        get
        {
            return paragraph;
        }

        set
        {
            paragraph = value;
        }
    }

    internal bool IsAutoKeyword(string value)
    {
        // Four keywords give true and four give false; any other value, including null, throws.
        if (value == osmString.m[16] ||
            value == osmString.m[17] ||
            value == osmString.m[18] ||
            value == osmString.m[19])
            return true;

        if (value == osmString.m[20] ||
            value == osmString.m[21] ||
            value == osmString.m[22] ||
            value == osmString.m[23])
            return false;

        throw new InvalidOperationException(osmString.m[24]);
    }
}
