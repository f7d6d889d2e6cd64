using System;
using MellaRio.Core.Spreadsheet.Collections;

class StatusCodeMapper
{
    /// <summary>
    /// Maps the integer codes 2 through 12 one-to-one onto ErrorCode2.Code2 through
    /// ErrorCode2.Code12. Any other value, including 0, 1 and negatives, falls through and returns
    /// the caller's defaultCode unchanged.
    /// </summary>
    internal static ErrorCode2 ResolveErrorCode(int code, ErrorCode2 defaultCode)
    {
        switch (code)
        {
            case 2:
                return ErrorCode2.Code2;
            case 3:
                return ErrorCode2.Code3;
            case 4:
                return ErrorCode2.Code4;
            case 5:
                return ErrorCode2.Code5;
            case 6:
                return ErrorCode2.Code6;
            case 7:
                return ErrorCode2.Code7;
            case 8:
                return ErrorCode2.Code8;
            case 9:
                return ErrorCode2.Code9;
            case 10:
                return ErrorCode2.Code10;
            case 11:
                return ErrorCode2.Code11;
            case 12:
                return ErrorCode2.Code12;
        }
        // Reached only when no case matched, so the caller decides what an unrecognised code
        // becomes.
        return defaultCode;
    }

    /// <summary>
    /// Accepts the same 2 through 12 keys as ResolveErrorCode and returns a fixed digit string for
    /// each. The strings do not follow the order of the keys; for example, 11 gives "2047" while 4
    /// gives "2049".
    /// </summary>
    internal static string GetErrorMessage(int recordCode)
    {
        switch (recordCode)
        {
            case 2:
                return "2045";
            case 3:
                return "2046";
            case 4:
                return "2049";
            case 5:
                return "2048";
            case 6:
                return "2051";
            case 7:
                return "2053";
            case 8:
                return "2050";
            case 9:
                return "2054";
            case 10:
                return "2055";
            case 11:
                return "2047";
            case 12:
                return "2260";
        }
        // Callers must handle null, which is returned for every code outside 2 through 12.
        return null;
    }

    /// <summary>
    /// Compares two cell values that may be empty, boolean, numeric, date or text.
    /// </summary>
    /// <param name="attributeValue"></param>
    /// <param name="indexValue"></param>
    /// <returns></returns>
    internal static int CompareValues(object attributeValue, object indexValue)
    {
        // A null value ranks above every non-null value. CompareValues(null, 5) gives 1,
        // CompareValues(5, null) gives -1, and two nulls compare equal.
        if (attributeValue == null)
        {
            return indexValue != null ? 1 : 0;
        }
        if (indexValue == null)
        {
            return -1;
        }

        // Only the first value's type code picks the branch. A type with no branch, such as long
        // or decimal, reaches the final return 0 and compares equal to anything non-null.
        TypeCode typeA = Type.GetTypeCode(attributeValue.GetType());
        TypeCode typeB;

        if (typeA == TypeCode.Boolean)
        {
            typeB = Type.GetTypeCode(indexValue.GetType());
            if (typeB == TypeCode.Boolean)
            {
                // Among booleans, true ranks above false.
                if ((bool)attributeValue)
                {
                    return (bool)indexValue ? 0 : 1;
                }
                return (bool)indexValue ? -1 : 0;
            }
            // A boolean ranks above numbers and below dates. Against a string it ranks below one
            // for which ErrorConverter.vyg is true and above any other string. Any other type
            // gives 0.
            switch (typeB)
            {
                case TypeCode.Int32:
                case TypeCode.Double:
                    return 1;
                case TypeCode.DateTime:
                    return -1;
                case TypeCode.String:
                    return ErrorConverter.vyg((string)indexValue) ? -1 : 1;
            }
            return 0;
        }

        // A number ranks below booleans, dates and all strings. It is only compared by value
        // against another Int32 or Double.
        if (typeA == TypeCode.Int32 || typeA == TypeCode.Double)
        {
            typeB = Type.GetTypeCode(indexValue.GetType());
            switch (typeB)
            {
                case TypeCode.Boolean:
                    return -1;
                case TypeCode.DateTime:
                case TypeCode.String:
                    return -1;
                case TypeCode.Int32:
                case TypeCode.Double:
                    break;
                default:
                    return 0;
            }

            // Both sides are widened to double, so an int and a double holding the same value
            // compare by value.
            var convertedA = attributeValue is double ? (double)attributeValue : (int)attributeValue;
            var convertedB = indexValue is double ? (double)indexValue : (int)indexValue;

            // The difference counts as equal only when its absolute value is below double.Epsilon,
            // the smallest positive double. For CompareValues(3, 2.5) the difference is 0.5, which
            // is not below it, and 3.0 > 2.5 gives 1.
            const double delta = double.Epsilon;

            var absoluteA = Math.Abs(convertedA - convertedB);
            if( absoluteA < delta )
                return 0;
            // A NaN on either side fails both this test and the equality test above, so the result
            // is -1.
            if ( convertedA > convertedB)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        // A date ranks above booleans, numbers and strings. Two dates use DateTime.CompareTo.
        if (typeA == TypeCode.DateTime)
        {
            typeB = Type.GetTypeCode(indexValue.GetType());
            switch (typeB)
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.String:
                    return 1;
                case TypeCode.DateTime:
                    return ((DateTime)attributeValue).CompareTo((DateTime)indexValue);
            }
            return 0;
        }

        if (typeA == TypeCode.String)
        {
            string textA = (string)attributeValue;
            typeB = Type.GetTypeCode(indexValue.GetType());
            // Strings split into two groups by ErrorConverter.vyg, and each group has its own
            // ordering against other types.
            if (ErrorConverter.vyg(textA))
            {
                switch (typeB)
                {
                    case TypeCode.Boolean:
                    case TypeCode.Int32:
                    case TypeCode.Double:
                        return 1;
                    case TypeCode.DateTime:
                        return -1;
                    // When both strings satisfy vyg, the result is 1 even for identical text. The
                    // text is compared with string.CompareTo, which uses the current culture, only
                    // when the other string does not satisfy vyg.
                    case TypeCode.String:
                        string errorB = (string)indexValue;
                        if (ErrorConverter.vyg(errorB))
                        {
                            return 1;
                        }
                        return textA.CompareTo(errorB);
                }
                return 0;
            }

            // A string that does not satisfy vyg ranks above numbers and below booleans, dates and
            // vyg strings. Two such strings compare with string.CompareTo under the current
            // culture.
            switch (typeB)
            {
                case TypeCode.Boolean:
                    return -1;
                case TypeCode.Int32:
                case TypeCode.Double:
                    return 1;
                case TypeCode.DateTime:
                    return -1;
                case TypeCode.String:
                    string textB = (string)indexValue;
                    if (ErrorConverter.vyg(textB))
                    {
                        return -1;
                    }
                    return textA.CompareTo(textB);
            }
            return 0;
        }

        // Reached when the first value's type is none of Boolean, Int32, Double, DateTime or
        // String.
        return 0;
    }

    /// <summary>
    /// Each RecordXXXX member maps to the decimal value of the hex digits in its name, for example
    /// Record100A to 4106 and Record1015 to 4117.
    /// </summary>
    internal static int ToRecordCode(CellKind3 kind)
    {
        switch (kind)
        {
            case CellKind3.Record1015:
                return 4117;
            // Unknown gives 1, the same value as the fallback below.
            case CellKind3.Unknown:
                return 1;
            case CellKind3.Record1000:
                return 4096;
            case CellKind3.Record1001:
                return 4097;
            case CellKind3.Record1002:
                return 4098;
            case CellKind3.Record1003:
                return 4099;
            case CellKind3.Record1004:
                return 4100;
            case CellKind3.Record1005:
                return 4101;
            case CellKind3.Record1006:
                return 4102;
            case CellKind3.Record1007:
                return 4103;
            case CellKind3.Record1008:
                return 4104;
            case CellKind3.Record1009:
                return 4105;
            case CellKind3.Record100A:
                return 4106;
            case CellKind3.Record100B:
                return 4107;
            case CellKind3.Record100C:
                return 4108;
            case CellKind3.Record100D:
                return 4109;
            case CellKind3.Record100E:
                return 4110;
            case CellKind3.Record100F:
                return 4111;
            case CellKind3.Record1010:
                return 4112;
            case CellKind3.Record1011:
                return 4113;
            case CellKind3.Record1012:
                return 4114;
            case CellKind3.Record1013:
                return 4115;
        }
        // Any enum value without a case also yields 1.
        return 1;
    }

    /// <summary>
    /// Accepts codes 4096 through 4117 and maps each to the RecordXXXX member whose hex digits
    /// equal it, for example 4111 to Record100F.
    /// </summary>
    internal static CellKind3 FromRecordCode(ushort recordCode)
    {
        switch (recordCode)
        {
            case 4096:
                return CellKind3.Record1000;
            case 4097:
                return CellKind3.Record1001;
            case 4098:
                return CellKind3.Record1002;
            case 4099:
                return CellKind3.Record1003;
            case 4100:
                return CellKind3.Record1004;
            case 4101:
                return CellKind3.Record1005;
            case 4102:
                return CellKind3.Record1006;
            case 4103:
                return CellKind3.Record1007;
            case 4104:
                return CellKind3.Record1008;
            case 4105:
                return CellKind3.Record1009;
            case 4106:
                return CellKind3.Record100A;
            case 4107:
                return CellKind3.Record100B;
            case 4108:
                return CellKind3.Record100C;
            case 4109:
                return CellKind3.Record100D;
            case 4110:
                return CellKind3.Record100E;
            case 4111:
                return CellKind3.Record100F;
            case 4112:
                return CellKind3.Record1010;
            case 4113:
                return CellKind3.Record1011;
            case 4114:
                return CellKind3.Record1012;
            case 4115:
                return CellKind3.Record1013;
            // Code 4116 maps to Unknown rather than to a member of its own, so ToRecordCode turns
            // it back into 1, not 4116.
            case 4116:
                return CellKind3.Unknown;
            case 4117:
                return CellKind3.Record1015;
        }
        // Every code outside 4096 through 4117, including 0 and 1, gives Unknown.
        return CellKind3.Unknown;
    }
}
