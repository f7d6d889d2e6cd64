using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using System.Globalization;
using WelriTec.Documents.Convertors.NML;

internal partial class DocumentReader : ContentReaderBase
{
    internal bool isMarked;
    private readonly StringBuilder _buffer = new StringBuilder();
    private Stack<byte[]> _hexStringStack;
    private readonly Stack _fieldState = new Stack();
    private bool _dontPushChild;
    private int _fieldDepth;
    private Document _document;
    private Paragraph _paragraph;
    private Stack<Field> _fields = new Stack<Field>();
    internal DocumentReader(Stream input)
        : base(input)
    {
    }
    internal DocumentReader(Document document)
    {
        _document = document;
    }
    internal DocumentReader(string str, Hashtable symTable)
        : base(str, symTable)
    {
    }
    #region Methods
    public override void jht()
    {

    }
    internal void Finish()
    {
        base.jht();
    }
#if WELRITEC_DOCUMENTREADER_ISSUPPORTED_UNUSED // named by no file; its message RTFHelper.NotSupportedError is written nowhere
    internal virtual bool IsSupported
    {
        get { throw new InvalidOperationException(RTFHelper.NotSupportedError); }
    }
#endif
    #endregion

    #region Parse Values
#if WELRITEC_DOCUMENTREADER_READTEXT_UNUSED // named by no file; the attribute name RTFHelper.Text is written nowhere (a hidden string in the twin DocFieldReader)
    internal string ReadText()
    {
        return jhm(RTFHelper.Text, (string)null);
    }
#endif
    internal string ReadValue()
    {
        return jhm(RTFHelper.Gr, null);
    }
    internal int ReadInt()
    {
        string str = ReadValue();
        if (Utilities.IsNonEmptyString(str))
        {
            return NumberParser.adfn(str);
        }
        return 0;
    }
    internal long ReadLong()
    {
        string str = ReadValue();
        if (Utilities.IsNonEmptyString(str))
        {
            return long.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
        return 0;
    }
    internal bool ReadBool()
    {
        string str = ReadValue();
        if (Utilities.IsNonEmptyString(str))
        {
            return IsOnValue(str);
        }
        return true;
    }
    internal FlagValue ReadOnOff()
    {
        string str = ReadValue();
        if (Utilities.IsNonEmptyString(str))
        {
            return IsOnValue(str) ? FlagValue.On : FlagValue.Off;
        }
        return FlagValue.On;
    }
    internal bool ReadToggle(bool defaultValue)
    {
        string str = jhx();
        if (str != null)
        {
            if (str == RTFHelper.True || str == RTFHelper.One)
                return true;
            if (str == RTFHelper.False || str == RTFHelper.Zero)
                return false;
        }
        return defaultValue;
    }

#if WELRITEC_DOCUMENTREADER_SYMBOL_BORDER_SHADING_UNUSED // ParseSymbol, ParseBorderValue, ReadShadowBorder, ReadShadingProperties: named only by the out docx readers (ParagraphFormatReader.2 and others, through AttributeReader jji/jjj); RTFHelper Symbol/Brsp/BrdrWidth/BrdrTbl/BrdrSz, AttributeParser and ShadingInfo adly/adlx are settled by no twin
    internal char ParseSymbol(CharacterFormat charFormat)
    {
        char c = '\xF0FF';
        string fontName = RTFHelper.Symbol;
        while (jhw())
        {
            string name = jhl();
            if (name == null)
                continue;
            if (name == RTFHelper.F)
            {
                fontName = jhn();
                continue;
            }
            if (name == RTFHelper.Char)
            {
                c = (char)MeasureConverter.din(jhn());
            }
        }

        charFormat.FontName = fontName;
        return c;
    }

    internal Border ParseBorderValue(Border aBorder)
    {
        return ParseBorderValue(true, aBorder);
    }
    internal Border ReadShadowBorder(Border aBorder)
    {
        return ParseBorderValue(false, aBorder);
    }
    private Border ParseBorderValue(bool addBottomBorderValue, Border aBorder)
    {
        bool hasSpaceToken = false;
        bool zeroSize = false;
        float tempBorderWidthFloatValue;
        float tempBorderSpaceValue;
        float tempBorderSizeFloatValue;
        while (jhw())
        {
            string name = jhl();
            if (name == null)
                continue;
            switch (name)
            {
                case RTFHelper.Brdrs:
                    aBorder.BorderType = ReadBorderStyle();
                    hasSpaceToken = jhn() == RTFHelper.Brsp;
                    aBorder.IsChanged = true;
                    break;
                case RTFHelper.BrdrWidth:
                    tempBorderWidthFloatValue = ReadScaledValue(8.0f);
                    if (tempBorderWidthFloatValue != float.MaxValue)
                    {
                        aBorder.LineWidth = tempBorderWidthFloatValue;
                        aBorder.IsChanged = true;
                    }
                    break;
                case RTFHelper.BrdrSp:
                    tempBorderSpaceValue = ReadScaledValue(1.0f);
                    if (tempBorderSpaceValue != float.MaxValue)
                    {
                        aBorder.Space = tempBorderSpaceValue;
                        aBorder.IsChanged = true;
                    }
                    break;
                case RTFHelper.BrdrColor:
                    aBorder.Color = MeasureConverter.dip(jhn());
                    aBorder.IsChanged = true;
                    break;
                case RTFHelper.BrdrShadow:
                    aBorder.Shadow = ReadShadowFlag();
                    break;
                case RTFHelper.BrdrTbl:
                    break;
                case RTFHelper.BrdrThemeColor:
                    aBorder.ColorShemeName = jhn();
                    break;
                case RTFHelper.BrdrThemeShade:
                    aBorder.ShadeTheme = jhn();
                    break;
                case RTFHelper.BrdrTint:
                    break;
                case RTFHelper.BrdrSz:
                    tempBorderSizeFloatValue = ReadScaledValue(20.0f);
                    aBorder.LineWidth = tempBorderSizeFloatValue;
                    zeroSize = jho() == 0;
                    break;
                default:
                    break;
            }
        }
        if (addBottomBorderValue && hasSpaceToken && !zeroSize)
            return null;
        return aBorder;
    }



    internal void ParseBorderValue(Border aBorder, bool addBottomBorderValue)
    {
        float tempBorderLineWidth, tempBorderSpaceValue;
        while (jhw())
        {
            string name = jhl();
            if (name == null)
                continue;
            switch (name)
            {
                case RTFHelper.Brdrs:
                    aBorder.BorderType = ReadBorderStyle();
                    jhn();
                    break;
                case RTFHelper.BrdrWidth:
                    tempBorderLineWidth = ReadScaledValue(8);
                    if (tempBorderLineWidth != float.MaxValue)
                        aBorder.LineWidth = tempBorderLineWidth;
                    break;
                case RTFHelper.BrdrSp:
                    tempBorderSpaceValue = ReadScaledValue(1);
                    if (tempBorderSpaceValue != float.MaxValue)
                        aBorder.Space = tempBorderSpaceValue;
                    break;
                case RTFHelper.BrdrColor:
                    aBorder.Color = MeasureConverter.dip(jhn());
                    break;
                case RTFHelper.BrdrShadow:
                    aBorder.Shadow = ReadShadowFlag();
                    break;
                case RTFHelper.BrdrTbl:
                    break;
                case RTFHelper.BrdrThemeColor:
                    aBorder.ColorShemeName = jhn();
                    break;
                case RTFHelper.BrdrThemeShade:
                    aBorder.ShadeTheme = jhn();
                    break;
                case RTFHelper.BrdrTint:
                    break;
                case RTFHelper.BrdrSz:
                    jho();
                    break;
                default:
                    break;
            }
        }
    }

    internal ShadingInfo ReadShadingProperties()
    {
        ShadingInfo shading = new ShadingInfo();
        while (jhw())
        {
            string name = jhl();
            if (name == null)
                continue;
            switch (name)
            {
                case RTFHelper.ShdVal:
                    shading.SetAttr(1, AttributeParser.jrj(jhn()));
                    break;
                case RTFHelper.ShdColor:
                    shading.SetForeColor(MeasureConverter.dip(jhn()));
                    break;
                case RTFHelper.ShdFill:
                    shading.SetPatternColor(MeasureConverter.dip(jhn()));
                    break;
                case RTFHelper.ShdThemeFill:
                    shading.SetComment(jhn());
                    break;
                case RTFHelper.ShdThemeFillShade:
                    shading.adly(jhn());
                    break;
                case RTFHelper.ShdThemeColor:
                    shading.SetCaption(jhn());
                    break;
                case RTFHelper.ShdThemeFillTint:
                    shading.adlx(jhn());
                    break;
                case RTFHelper.ShdThemeShade:
                    shading.SetAlias(jhn());
                    break;
                case RTFHelper.ShdThemeTint:
                    shading.SetTitle(jhn());
                    break;
                default:
                    break;
            }
        }
        return shading;
    }
#endif

    internal int ReadPreferredWidthValue()
    {
        return (int)ReadPreferredWidth().WidthValue;
    }
    internal float ReadPointsValue()
    {
        return float.Parse(ReadPreferredWidth().WidthValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
    }
    internal float ReadLineWidth()
    {
        float lineWidth;
        string value = jhm(RTFHelper.W, string.Empty);
        string type = jhm(RTFHelper.Type, string.Empty);
        if (type == RTFHelper.Pt)
            lineWidth = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        else
            lineWidth = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        return lineWidth;
    }

    internal PreferredWidth ReadTableWidth()
    {
        int tableWidth = 0;
        WidthType2 unitType = WidthType2.Auto;
        bool isPercent = false;
        while (jhw())
        {
            string name = jhl();
            if (name == null)
                continue;
            if (name == RTFHelper.TblW)
            {
                isPercent = IsPercentage(jhn());
                tableWidth = ParseTwips(jhn());
                continue;
            }
            if (name == RTFHelper.TblWDef)
            {
                unitType = (FtsWidth)EmptyMarker.ParseWidthType(jhn());
            }
        }
        if (unitType == WidthType2.Percentage && !isPercent)
        {
            tableWidth /= 50;
        }
        return new PreferredWidth(unitType, tableWidth);
    }
    internal PreferredWidth ReadPreferredWidth()
    {
        Int16 tableWidth = 0;
        WidthType unitType = WidthType.Auto;
        bool isPercent = false;
        while (jhw())
        {
            string name = jhl();
            if (name == null)
                continue;
            if (name == RTFHelper.TblW)
            {
                isPercent = IsPercentage(jhn());
                tableWidth = (Int16)ParseTwips(jhn());
                continue;
            }
            if (name == RTFHelper.TblWDef)
            {
                unitType = EmptyMarker.ParseWidthType(jhn());
            }
        }
        if (unitType == WidthType.Percentage && !isPercent)
        {
            tableWidth /= 50;
        }
        return new PreferredWidth((FtsWidth)unitType, tableWidth);

    }
    internal void ParseCellWidth(CellFormat cellFormat)
    {
        PreferredWidth preferredWidth = ReadTableWidth();
        cellFormat.PreferredWidth = preferredWidth;
        switch (preferredWidth.ResolvedWidthType)
        {
            case WidthType2.Auto:
                cellFormat.WidthUnit = WidthType2.Auto;
                cellFormat.CellWidth = 0f;
                return;
            case WidthType2.None:
                cellFormat.WidthUnit = WidthType2.None;
                cellFormat.CellWidth = 0f;
                return;
            case WidthType2.Percentage:
                cellFormat.WidthUnit = WidthType2.Percentage;
                cellFormat.CellScaling = preferredWidth.GetWidthValue() / 50.0f;
                return;
            case WidthType2.Point:
                cellFormat.WidthUnit = WidthType2.Point;
                cellFormat.CellWidth = (float)preferredWidth.GetWidthValue() / 20.0f;
                return;
        }

    }
    internal void ParseTableWidth(RowFormat rowFormat)
    {
        PreferredWidth preferredWidth = ReadTableWidth();
        PreferredWidth rWidth = rowFormat.TablePreferredWidthInfo;
        switch (preferredWidth.ResolvedWidthType)
        {
            case WidthType2.Auto:
                rWidth.SetWidthType(WidthType2.Auto);
                rWidth.SetWidth(0f);
                break;
            case WidthType2.None:
                rWidth.SetWidthType(WidthType2.None);
                rWidth.SetWidth(0f);
                break;
            case WidthType2.Percentage:
                rWidth.SetWidthType(WidthType2.Percentage);
                rWidth.SetWidth(preferredWidth.GetWidthValue());
                break;
            case WidthType2.Point:
                rWidth.SetWidthType(WidthType2.Point);
                rWidth.SetWidth(preferredWidth.GetWidthValue());
                break;
        }
    }

#if WELRITEC_DOCUMENTREADER_MEASURE_UNUSED // ReadLeftMargin/ReadRightMargin(Raw), ParseMeasure, ConvertMeasure: named only by the out docx readers (through AttributeReader jjz); the message RTFHelper.DefaultUnitTypeError is written nowhere
    internal int ReadLeftMargin()
    {
        return RoundOff(ParseMeasure(ReadValue(), NMLUnit.HalfPoints));
    }

    internal int ReadRightMargin()
    {
        return RoundOff(ParseMeasure(ReadValue(), NMLUnit.Twips));
    }

    internal double ParseMeasure(string str, NMLUnit defaultUnit)
    {
        double result = 0d;
        if (str != string.Empty)
        {
            double scaleFactor;
            NMLUnit unitType;

            #region Parse Factor and Units
            int val;
            for (val = str.Length - 1; val >= 0; val--)
            {
                if (str[val] <= '9' && str[val] >= '0')
                    break;
            }
            scaleFactor = NumberParser.adfm(str.Substring(0, val + 1));
            unitType = ParseUnitType(
                str.Substring(val + 1, str.Length - val - 1), defaultUnit);

            #endregion
            if (!Double.IsNaN(scaleFactor))
            {
                result = (float)ConvertMeasure(scaleFactor, unitType, defaultUnit);
            }
        }
        return result;
    }
#endif
    internal int ParseTwips(string str)
    {
        if (IsPercentage(str))
        {
            return (int)NumberParser.adfp(str.Substring(0, str.Length - 1));
        }
        return NumberParser.adfn(str);
    }
    protected virtual BorderStyle ReadBorderStyle()
    {
        return BorderStyle.None;
    }
    private static bool IsPercentage(string str)
    {
        if (str.Length >= 1)
        {
            return str[str.Length - 1] == '%';
        }
        return false;
    }
#if WELRITEC_DOCUMENTREADER_MEASURE_UNUSED // ReadLeftMargin/ReadRightMargin(Raw), ParseMeasure, ConvertMeasure: named only by the out docx readers (through AttributeReader jjz); the message RTFHelper.DefaultUnitTypeError is written nowhere
    private static double ConvertMeasure(double value, NMLUnit unitType, NMLUnit targetUnit)
    {
        double scaleFactor = value;
        if (unitType == targetUnit)
            return scaleFactor;
        switch (unitType)
        {
            case NMLUnit.Pica:
                scaleFactor *= 12.0;
                break;
            case NMLUnit.Point:
                break;
            case NMLUnit.Inch:
                scaleFactor = UnitConverter.InchesToPoints(value);
                break;
            case NMLUnit.Centimeter:
                scaleFactor = UnitConverter.CentimetersToPoints(value);
                break;
            case NMLUnit.Milimiter:
                scaleFactor = UnitConverter.MillimetersToPoints(value);
                break;
            default:
                throw new InvalidOperationException(RTFHelper.DefaultUnitTypeError);
        }
        scaleFactor *= GetConversionFactor(targetUnit);
        return scaleFactor;
    }
#endif
    private static float GetConversionFactor(NMLUnit unitType)
    {
        switch (unitType)
        {
            case NMLUnit.HalfPoints:
                return 2f;
            case NMLUnit.Twips:
                return 20f;
            default:
                return 1f;
        }
    }
    private static NMLUnit ParseUnitType(string str, NMLUnit defaultUnit)
    {
        switch (str)
        {
            case RTFHelper.UnitIn:
                return NMLUnit.Inch;
            case RTFHelper.UnitPt:
                return NMLUnit.Point;
            case RTFHelper.UnitCm:
                return NMLUnit.Centimeter;
            case RTFHelper.UnitMm:
                return NMLUnit.Milimiter;
            case RTFHelper.UnitPc:
            case RTFHelper.UnitPi:
                return NMLUnit.Pica;
            case "":
                return defaultUnit;
            default:
                throw new ArgumentOutOfRangeException(string.Format("Not Supported...", str));
        }
    }
    private static int RoundOff(double d)
    {
        return (int)Math.Round(d);
    }


    #endregion

    #region Properties

    internal StringBuilder TextBuffer
    {
        get { return _buffer; }
    }
    internal Stack FieldCharStack
    {
        get { return _fieldState; }
    }
    internal FieldCharType CurrentFieldCharType
    {
        get
        {
            if (_fieldState != null && _fieldState.Count > 0)
                return (FieldCharType)_fieldState.Peek();
            return FieldCharType.Unknown;
        }
    }

    internal Stack<Field> FieldStack
    {
        get { return _fields; }
    }
    internal bool IsFlagged
    {
        get { return _dontPushChild; }
    }
    internal void SetFlagged(bool value)
    {
        _dontPushChild = value;
    }

    internal Field CurrentField
    {
        get
        {
            if (_fields != null && _fields.Count > 0)
                return _fields.Peek();
            return null;
        }
    }
    internal int Level
    {
        get { return _fieldDepth; }
        set { _fieldDepth = value; }
    }

#if WELRITEC_DOCUMENTREADER_MEASURE_UNUSED // ReadLeftMargin/ReadRightMargin(Raw), ParseMeasure, ConvertMeasure: named only by the out docx readers (through AttributeReader jjz); the message RTFHelper.DefaultUnitTypeError is written nowhere
    internal int ReadLeftMarginRaw()
    {
        return RoundOff(ParseMeasure(jhn(), NMLUnit.HalfPoints));
    }
    internal int ReadRightMarginRaw()
    {
        return RoundOff(ParseMeasure(jhn(), NMLUnit.Twips));
    }
#endif

    internal float ReadSpacingPoints()
    {
        if (!string.IsNullOrEmpty(jhn()))
            return float.Parse(jhn(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        return float.MaxValue;
    }
    internal bool ReadShadowFlag()
    {
        return IsOnValue(jhn());
    }

    internal Paragraph CurrentParagraph
    {
        get { return _paragraph; }
        set { _paragraph = value; }
    }
    internal Document Document
    {
        get { return _document; }
    }
    internal byte[] TopBytes
    {
        get
        {
            if (_hexStringStack == null || _hexStringStack.Count == 0)
                return null;
            return _hexStringStack.Peek();
        }
    }
    internal Stack<byte[]> ByteStack
    {
        get
        {
            if (_hexStringStack == null)
                _hexStringStack = new Stack<byte[]>();
            return _hexStringStack;
        }
    }

    internal float ReadScaledValue(float defaultWidth)
    {
        if (!float.IsNaN(defaultWidth))
        {
            if (!string.IsNullOrEmpty(jhn()))
                return (float)(float.Parse(jhn(), NumberStyles.Float, CultureInfo.InvariantCulture) / defaultWidth);
        }
        return float.MaxValue;
    }
    #endregion
    internal bool IsOnValue(string val)
    {
        switch (val)
        {
            case string d when d == RTFHelper.D:
            case RTFHelper.One:
            case RTFHelper.True:
            case RTFHelper.On:
                return true;
            case RTFHelper.Zero:
            case RTFHelper.False:
            case RTFHelper.Off:
            case string n when n == RTFHelper.None:
                return false;
            default:
                throw new InvalidOperationException(RTFHelper.InvalidBooleanError);
        }
    }
}
