/// <summary>
/// Wraps a raw cell value with an integer tag and classifies it in two ways. Kind and Category both
/// map null to Empty or Blank, an ErrorValue2 to Error, a double to Number and a bool to Boolean. A
/// string becomes Error when CodeConverter.IsValidIdentifier accepts it and text otherwise; Parsed
/// turns such a string into an ErrorValue2 through CodeConverter.ParseToken. The two properties
/// differ on an Int32, which Kind counts as Number and Category falls through to String. Kind
/// branches on TypeCode order: codes above Int32, such as Int64, Decimal or DateTime, become Text
/// unless they are Double or String, and codes below it, such as Byte or Char, become Text unless
/// they are Boolean. AsDouble and AsBool unbox directly and throw InvalidCastException on any other
/// type, including an int for AsDouble; AsText throws on null.
/// </summary>
internal class DynamicValue
{
    internal int typeTag;

    internal object rawValue;

    internal ValueKind8 Kind
    {
        get
        {
            if (rawValue == null)
            {
                return ValueKind8.Empty;
            }
            if (rawValue is ErrorValue2)
            {
                return ValueKind8.Error;
            }
            System.TypeCode code = System.Type.GetTypeCode(rawValue.GetType());
            if (code > System.TypeCode.Int32)
            {
                if (code == System.TypeCode.Double)
                {
                    return ValueKind8.Number;
                }
                if (code == System.TypeCode.String)
                {
                    if (!CodeConverter.IsValidIdentifier((string)rawValue))
                    {
                        return ValueKind8.Text;
                    }
                    return ValueKind8.Error;
                }
                return ValueKind8.Text;
            }
            if (code == System.TypeCode.Boolean)
            {
                return ValueKind8.Boolean;
            }
            if (code == System.TypeCode.Int32)
            {
                return ValueKind8.Number;
            }
            return ValueKind8.Text;
        }
    }

    internal MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType Category
    {
        get
        {
            if (rawValue == null)
            {
                return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Blank;
            }
            if (rawValue is ErrorValue2)
            {
                return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Error;
            }
            System.TypeCode code = System.Type.GetTypeCode(rawValue.GetType());
            if (code == System.TypeCode.Boolean)
            {
                return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Boolean;
            }
            if (code == System.TypeCode.Double)
            {
                return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Number;
            }
            if (code == System.TypeCode.String)
            {
                if (!CodeConverter.IsValidIdentifier((string)rawValue))
                {
                    return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.String;
                }
                return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Error;
            }
            return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.String;
        }
    }

    internal DynamicValue(int typeTag, object rawValue)
    {
        this.typeTag = typeTag;
        this.rawValue = rawValue;
    }

    internal double AsDouble
    {
        get { return (double)rawValue; }
    }

    internal ErrorValue2 Parsed
    {
        get
        {
            if (rawValue is string)
            {
                bool ok;
                return CodeConverter.ParseToken((string)rawValue, out ok);
            }
            return (ErrorValue2)rawValue;
        }
    }

    internal string AsText
    {
        get { return rawValue.ToString(); }
    }

    internal bool AsBool
    {
        get { return (bool)rawValue; }
    }
}
