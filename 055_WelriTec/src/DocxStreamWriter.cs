/*
 * Reads attribute values from the element a MarkupReaderBase is positioned on and turns them into
 * integers, on/off flags, preferred widths and lengths in twips or half-points. ReadText fetches
 * one named attribute, and ReadInt, ReadFlag, ReadHalfPoints and ReadTwips build on it.
 * ReadPreferredWidth and ResolveFlag work on the reader's current attributes instead. Lengths go
 * through ParseMeasure, which splits a number from its unit suffix, converts it to points and
 * scales it to the target unit. A text buffer, node stack, depth counter and current paragraph are
 * kept here for callers to share while reading.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using LanvoDex.General.Paper.Base;

internal class DocxStreamWriter : MarkupReaderBase
{
    #region Fields

    internal byte[] ByteBuffer;

    private readonly StringBuilder _textBuffer = new StringBuilder();
    private readonly Stack _nodeStack = new Stack();

    private int _depth;
    private WelriTec.Documents.Paragraph _currentParagraph = null;
    private ReaderOptions _options = null;
    private WarningSourceCore _warningSource;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Uses no reader options and reports as the Writer warning source; the path overload below
    /// does the same.
    /// </summary>
    internal DocxStreamWriter(Stream stream) : this(stream, null, WarningSourceCore.Writer)
    {
    }

    internal DocxStreamWriter(Stream stream, ReaderOptions options, WarningSourceCore warningSource) : base(stream)
    {
        _options = options;
        _warningSource = warningSource;
    }

    internal DocxStreamWriter(string path, Hashtable autoStyles) : this(path, autoStyles, null, WarningSourceCore.Writer)
    {
    }

    internal DocxStreamWriter(string path, Hashtable autoStyles, ReaderOptions options, WarningSourceCore warningSource) : base(path, autoStyles)
    {
        _options = options;
        _warningSource = warningSource;
    }

    #endregion Constructors

    #region Methods

    public override void Reset()
    {
        return;
    }

    internal void RaiseWarning(WarningTypeCore type, WarningSourceCore source, string description)
    {
        base.Reset();
    }

    internal void Finish()
    {
        base.Reset();
    }

    internal string ReadRawText()
    {
        return base.GetAttribute("Alias", null);
    }

    internal string ReadText()
    {
        return base.GetAttribute(WriterHelper.DocRelsContents(-668469371), null);
    }

    internal int ReadInt()
    {
        string valAttr = ReadText();
        // When FlagChecker rejects the text, the method returns 0 and does not try to parse it.
        if (FlagChecker.IsNotNullString(valAttr))
        {
            return IntConverter.ParseInt32(valAttr);
        }
        else
        {
            return 0;
        }
    }

    internal bool ReadFlag()
    {
        string valAttr = ReadText();
        // With no usable value the flag counts as set, so only an explicit value can turn it off;
        // an unrecognised value throws from MatchesSpecialValue.
        if (FlagChecker.IsNotNullString(valAttr))
        {
            return MatchesSpecialValue(valAttr);
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Unlike ReadFlag, this reads the reader's current attribute value and never throws: a null or
    /// unrecognised value falls back to defaultValue, and two spellings each map to true and to
    /// false.
    /// </summary>
    internal bool ResolveFlag(bool defaultValue)
    {
        string valAttr = base.ReadAttributeValue();
        if (valAttr == null)
        {
            return defaultValue;
        }

        if (valAttr == WriterHelper.DocRelsContents(-668469370) || valAttr == WriterHelper.DocRelsContents(-668469373))
        {
            return true;
        }

        if (valAttr == WriterHelper.DocRelsContents(-668469379) || valAttr == WriterHelper.DocRelsContents(-668469382))
        {
            return false;
        }

        return defaultValue;
    }

    internal int ReadWidthValue()
    {
        return ReadPreferredWidth().Value;
    }

    /// <summary>
    /// Walks every remaining attribute of the current element, so the reader ends up past them;
    /// attributes with a null local name are skipped and unknown names are ignored.
    /// </summary>
    internal PreferredWidth ReadPreferredWidth()
    {
        int width = 0;
        WidthType widthType = WidthType.Auto;
        bool isPercent = false;

        while (base.MoveToNextAttribute())
        {
            string name = base.GetLocalName();
            if (name == null)
            {
                continue;
            }

            if (name == WriterHelper.DocRelsContents(-668469340))
            {
                isPercent = ContainsPercent(base.GetValue());
                width = ParseSize(base.GetValue());
            }
            else if (name == WriterHelper.DocRelsContents(-668469298))
            {
                widthType = WidthFormatter.ParseWidthType(base.GetValue());
            }
        }

        // A value marked with '%' is scaled by 50 only when the type attribute also says
        // Percentage, so "25%" gives 25 from ParseSize and 1250 here; a plain number is kept as
        // is.
        if (widthType == WidthType.Percentage && isPercent)
        {
            width *= 50;
        }

        // The cast to short wraps any width outside -32768 to 32767.
        return new PreferredWidth(widthType, (short)width);
    }

    internal int ReadHalfPoints()
    {
        // A bare number is taken to be in half-points already, and the result is rounded to a
        // whole number.
        return AngleConverter.Round((double)ParseMeasure(ReadText(), WelriTec.Fields.Shape.Nrx.NrxUnit.HalfPoints));
    }

    internal int ReadTwips()
    {
        return AngleConverter.Round((double)ParseMeasure(ReadText(), WelriTec.Fields.Shape.Nrx.NrxUnit.Twips));
    }

    /// <summary>
    /// Value must not be null. The number is the text up to and including the last digit and the
    /// unit is whatever follows, so "12" has no suffix, takes targetUnit as its unit and is
    /// returned unchanged.
    /// </summary>
    internal float ParseMeasure(string value, WelriTec.Fields.Shape.Nrx.NrxUnit targetUnit)
    {
        if (value == string.Empty)
            return 0F;

        // Scans backwards for the last digit; with no digit at all the index ends at -1, the
        // number part is empty and the whole string is treated as the unit.
        int commonDigitCharPos = value.Length - 1;
        for (; commonDigitCharPos >= 0; commonDigitCharPos--)
        {
            if (value[commonDigitCharPos] >= '0' && value[commonDigitCharPos] <= '9')
            {
                break;
            }
        }

        double commonValue = IntConverter.GetDoubleValue(value.Substring(0, commonDigitCharPos + 1));
        // The unit is resolved before the NaN check, so an unknown suffix throws even when the
        // number part did not parse.
        WelriTec.Fields.Shape.Nrx.NrxUnit valueSrcType = GetUnitType(value.Substring(commonDigitCharPos + 1, value.Length - commonDigitCharPos - 1), targetUnit);

        // An unparsable number gives 0 and raises no exception.
        if (double.IsNaN(commonValue))
            return 0F;

        return (float)ConvertIntoTwips(commonValue, valueSrcType, targetUnit);
    }

    internal int ParseSize(string prefValueString)
    {
        // A value ending in '%' loses the sign, is parsed as a possibly fractional number and is
        // rounded through AngleConverter.Round, so "25%" gives 25; any other value must be a plain
        // integer.
        if (ContainsPercent(prefValueString))
        {
            // process a value contain percent 
            return AngleConverter.Round(IntConverter.GetSingle(prefValueString.Substring(0, prefValueString.Length - 1)));
        }
        else
        {
            // normal value
            return (IntConverter.ParseInt32(prefValueString));
        }
    }

    protected virtual BorderStyle GetBorderStyle()
    {
        return BorderStyle.None;
    }

    private static bool ContainsPercent(string value)
    {
        return value.Length >= 1 && value[value.Length - 1] == '%';
    }

    private static double ConvertIntoTwips(double value, WelriTec.Fields.Shape.Nrx.NrxUnit srcType, WelriTec.Fields.Shape.Nrx.NrxUnit destType)
    {
        // Converts the source unit to points first, then scales to the destination. For example, 2
        // picas to twips is 2 × 12 = 24 points, then 24 × 20 = 480. Matching units return early,
        // and that early return is the only way a half-point or twip source gets through; any
        // other unlisted source unit throws.
        double pointValue = value;
        if (srcType == destType)
        {
            return pointValue;
        }

        switch (srcType)
        {
            case WelriTec.Fields.Shape.Nrx.NrxUnit.Pica:
                pointValue *= 12;
                break;

            case WelriTec.Fields.Shape.Nrx.NrxUnit.Point:
                break;

            case WelriTec.Fields.Shape.Nrx.NrxUnit.Inch:
                pointValue = OpenXmlConvert.InchToPoint(value);
                break;

            case WelriTec.Fields.Shape.Nrx.NrxUnit.Milimiter:
                pointValue = OpenXmlConvert.MillimeterToPoint(value);
                break;

            case WelriTec.Fields.Shape.Nrx.NrxUnit.Centimeter:
                pointValue = OpenXmlConvert.CentimeterToPoint(value);
                break;

            default:
                throw new InvalidOperationException(WriterHelper.DocRelsContents(-668469288));
        }

        pointValue *= GetModifyValue(destType);
        return pointValue;
    }

    private static float GetModifyValue(WelriTec.Fields.Shape.Nrx.NrxUnit type)
    {
        // Factor from points to the target unit; units other than half-points and twips leave the
        // point value unchanged.
        switch (type)
        {
            case WelriTec.Fields.Shape.Nrx.NrxUnit.HalfPoints:
                return 2;
            case WelriTec.Fields.Shape.Nrx.NrxUnit.Twips:
                return 20;
        }
        return 1;
    }

    private static WelriTec.Fields.Shape.Nrx.NrxUnit GetUnitType(string str, WelriTec.Fields.Shape.Nrx.NrxUnit defaultType)
    {
        // Two different suffixes both map to pica, an empty suffix keeps the caller's default, and
        // any other suffix throws ArgumentOutOfRangeException.
        if (str == WriterHelper.DocRelsContents(-668469275))
            return WelriTec.Fields.Shape.Nrx.NrxUnit.Inch;

        if (str == WriterHelper.DocRelsContents(-668469290))
            return WelriTec.Fields.Shape.Nrx.NrxUnit.Point;

        if (str == WriterHelper.DocRelsContents(-668469300))
            return WelriTec.Fields.Shape.Nrx.NrxUnit.Milimiter;

        if (str == WriterHelper.DocRelsContents(-668469293))
            return WelriTec.Fields.Shape.Nrx.NrxUnit.Centimeter;

        if (str == WriterHelper.DocRelsContents(-668469292))
            return WelriTec.Fields.Shape.Nrx.NrxUnit.Pica;

        if (str == WriterHelper.DocRelsContents(-668469285))
            return WelriTec.Fields.Shape.Nrx.NrxUnit.Pica;

        if (str == "")
            return defaultType;

        throw new ArgumentOutOfRangeException(string.Format(WriterHelper.DocRelsContents(-668469376), str));
    }

    internal bool MatchesSpecialValue(string value)
    {
        // Four spellings mean true and four mean false; any other value, null included, falls
        // through to the exception.
        if (value == WriterHelper.DocRelsContents(-668469366)
            || value == WriterHelper.DocRelsContents(-668469361)
            || value == WriterHelper.DocRelsContents(-668469356)
            || value == WriterHelper.DocRelsContents(-668469352))
        {
            return true;
        }

        if (value == WriterHelper.DocRelsContents(-668469348)
            || value == WriterHelper.DocRelsContents(-668469345)
            || value == WriterHelper.DocRelsContents(-668469336)
            || value == WriterHelper.DocRelsContents(-668469333))
        {
            return false;
        }

        throw new InvalidOperationException(WriterHelper.DocRelsContents(-668469330));
    }

    #endregion Methods

    #region Properties

    internal virtual bool HasMoreInput
    {
        get
        {
            throw new InvalidOperationException(WriterHelper.DocRelsContents(-668469342));
        }
    }

    internal StringBuilder TextBuffer
    {
        get
        {
            return _textBuffer;
        }
    }

    internal Stack NodeStack
    {
        get
        {
            return _nodeStack;
        }
    }

    internal int Depth
    {
        get
        {
            return _depth;
        }
        set
        {
            _depth = value;
        }
    }

    internal int HalfPoints
    {
        get
        {
            // Same conversion as ReadHalfPoints, but applied to the reader's current value and not
            // to a named attribute.
            return AngleConverter.Round((double)ParseMeasure(base.GetValue(), WelriTec.Fields.Shape.Nrx.NrxUnit.HalfPoints));
        }
    }

    internal int Twips
    {
        get
        {
            return AngleConverter.Round((double)ParseMeasure(base.GetValue(), WelriTec.Fields.Shape.Nrx.NrxUnit.Twips));
        }
    }

    internal bool HasSpecialValue
    {
        get
        {
            // Throws through MatchesSpecialValue when the current value is not a recognised flag.
            return MatchesSpecialValue(base.GetValue());
        }
    }

    internal WelriTec.Documents.Paragraph CurrentParagraph
    {
        get
        {
            return _currentParagraph;
        }

        set
        {
            _currentParagraph = value;
        }
    }

    #endregion Properties
}
