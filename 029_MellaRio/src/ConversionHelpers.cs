/*
 * Translates between integer codes and library values, and orders mixed cell values. ConvertIndex
 * and GetLookupName accept the same indexes, 2 through 12: one turns an index into a CellKind2 and
 * the other into a string, and any other index falls back to the caller's default or to null.
 * FromCode and ToCode map the codes 4096 to 4117 to NumberFormatId members and back. CompareValues
 * is a standalone three-way comparison over boxed doubles, ints, strings, dates and booleans.
 * Every method is static and no state is kept between calls.
 */
using System;
using MellaRio.Core;

internal class ConversionHelpers
{
    #region Methods
    /// <summary>
    /// Index 9 yields Kind7 and 2 yields Kind0, but the mapping is not a plain offset, since 4
    /// yields Kind6 while 5 yields Kind2. Any index outside 2 to 12, including negatives, returns
    /// defaultValue unchanged.
    /// </summary>
    internal static CellKind2 ConvertIndex(int index, CellKind2 defaultValue)
    {
        switch (index)
        {
            case 9:
                return CellKind2.Kind7;
            case 7:
                return CellKind2.Kind4;
            case 3:
                return CellKind2.Kind1;
            case 11:
                return CellKind2.Kind9;
            case 2:
                return CellKind2.Kind0;
            case 12:
                return CellKind2.Kind10;
            case 5:
                return CellKind2.Kind2;
            case 8:
                return CellKind2.Kind5;
            case 10:
                return CellKind2.Kind8;
            case 6:
                return CellKind2.Kind3;
            case 4:
                return CellKind2.Kind6;
        }
        return defaultValue;
    }

    /// <summary>
    /// Each index from 2 to 12 returns the result of the same RecordTableEnumerator.b call as
    /// written, so the index only decides between that value and null. Any other index returns
    /// null, which callers must check for.
    /// </summary>
    internal static string GetLookupName(int index)
    {
        switch (index)
        {
            case 9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 12:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case 4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }
        return null;
    }
    #endregion
    /// <summary>
    /// Orders two boxed values, where a negative result puts the left value first. Across types the
    /// order is numbers, then strings that are not known keys, then booleans, then known keys, then
    /// dates, with null after everything. For example, 5 against true gives -1 and true against a
    /// date gives -1. A left value of any other type code, such as long or decimal, gives 0 against
    /// every non-null value.
    /// </summary>
    internal static int CompareValues(object leftValue, object rightValue)
    {
        // Nulls sort last: null against 7 gives 1, 7 against null gives -1, and two nulls are
        // equal.
        if (leftValue == null) return rightValue == null ? 0 : 1;
        if (rightValue == null) return -1;
        // Dispatch uses the runtime type code, so a boxed int and a boxed double take different
        // branches even though both are numbers.
        TypeCode leftTC = Type.GetTypeCode(leftValue.GetType());
        TypeCode RightTC = Type.GetTypeCode(rightValue.GetType());
        switch (leftTC)
        {
            case TypeCode.Double:
                {
                    double left;
                    left = (double)leftValue;
                    switch (RightTC)
                    {
                        case TypeCode.Double:
                            double right;
                            right = (double)rightValue;
                            // The tolerance is Double.Epsilon, the smallest positive double, so
                            // only exactly equal values give 0; 2.0 against 2.0000001 gives -1.
                            if (Math.Abs(left - right) < Double.Epsilon) return 0;
                            else if (left > right) return 1;
                            else return -1;
                        case TypeCode.Int32:
                            int rightInt32;
                            rightInt32 = (int)rightValue;
                            // Mixed numbers compare by value: 3.0 against a boxed 3 gives 0, and
                            // 2.5 against 3 gives -1.
                            if (Math.Abs(left - rightInt32) < Double.Epsilon) return 0;
                            else if (left > rightInt32) return 1;
                            else return -1;
                        // Any string sorts after any number, whether or not it is a known key.
                        case TypeCode.String:
                            return -1;
                        case TypeCode.DateTime:
                        case TypeCode.Boolean:
                            return -1;
                    }
                    // Right values of other type codes, such as long or decimal, count as equal.
                    return 0;
                }
            case TypeCode.Int32:
                {
                    int left;
                    left = (int)leftValue;
                    switch (RightTC)
                    {
                        case TypeCode.Int32:
                            int right;
                            right = (int)rightValue;
                            if (left == right) return 0;
                            else if (left > right) return 1;
                            else return -1;
                        case TypeCode.Double:
                            double rightDouble;
                            rightDouble = (double)rightValue;
                            // The int is widened to double before subtracting, so 3 against 2.5
                            // gives 1.
                            if (Math.Abs(left - rightDouble) < Double.Epsilon) return 0;
                            else if (left > rightDouble) return 1;
                            else return -1;
                        case TypeCode.String:
                            return -1;
                        case TypeCode.DateTime:
                        case TypeCode.Boolean:
                            return -1;
                    }
                    return 0;
                }
            case TypeCode.String:
                {
                    string left;
                    left = (string)leftValue;
                    // The result is read by both the string-to-string and string-to-Boolean
                    // branches below.
                    bool leftKnown = CodeConverter.IsKnownKey(left);
                    switch (RightTC)
                    {
                        case TypeCode.String:
                            {
                                string right;
                                right = (string)rightValue;
                                // When the right string is not a known key, String.CompareTo
                                // decides, using the current culture; this path is taken even when
                                // the left string is a known key.
                                if (!CodeConverter.IsKnownKey(right))
                                {
                                    return left.CompareTo(right);
                                }
                                // When the right string is a known key, the result depends only on
                                // the left: an unknown left gives -1 and a known left gives 1.
                                return leftKnown ? 1 : -1;
                            }
                        case TypeCode.Int32:
                        case TypeCode.Double:
                            return 1;
                        case TypeCode.Boolean:
                            // Known keys sort after booleans and other strings sort before them,
                            // which matches the Boolean branch below.
                            return leftKnown ? 1 : -1;
                        case TypeCode.DateTime:
                            // Dates sort after every string.
                            return -1;
                    }
                    return 0;
                }
            case TypeCode.DateTime:
                {
                    DateTime left;
                    left = (DateTime)leftValue;
                    switch (RightTC)
                    {
                        case TypeCode.DateTime:
                            DateTime right;
                            right = (DateTime)rightValue;
                            // Two dates compare chronologically by their ticks through
                            // DateTime.CompareTo.
                            return left.CompareTo(right);
                        case TypeCode.Int32:
                        case TypeCode.Double:
                        case TypeCode.String:
                        case TypeCode.Boolean:
                            // Dates sort after every other supported type.
                            return 1;
                        default:
                            return 0;
                    }
                }
            case TypeCode.Boolean:
                bool boolLeft;
                boolLeft = (bool)leftValue;
                switch (RightTC)
                {
                    case TypeCode.Boolean:
                        bool BoolRight;
                        BoolRight = (bool)rightValue;
                        // false sorts before true.
                        if (boolLeft == BoolRight) return 0;
                        else if (boolLeft) return 1;
                        else return -1;
                    case TypeCode.Int32:
                    case TypeCode.Double:
                        return 1;
                    case TypeCode.DateTime:
                        return -1;
                    case TypeCode.String:
                        // This mirrors the string branch: a boolean sorts before a known key and
                        // after any other string.
                        return CodeConverter.IsKnownKey((string)rightValue) ? -1 : 1;
                    default:
                        return 0;
                }
        }
        return 0;
    }

    /// <summary>
    /// Codes 4096 through 4117 each name one format; for example, 4101 gives Text and 4096 gives
    /// Varchar. Code 4116 maps to Unknown explicitly, and any other code, such as 0 or 4118, also
    /// returns Unknown.
    /// </summary>
    internal static NumberFormatId FromCode(ushort code)
    {
        switch (code)
        {
            case 4101:
                return NumberFormatId.Text;
            case 4109:
                return NumberFormatId.Number;
            case 4099:
                return NumberFormatId.Logic;
            case 4110:
                return NumberFormatId.Chinese;
            case 4100:
                return NumberFormatId.Scientific;
            case 4111:
                return NumberFormatId.Accounting;
            case 4103:
                return NumberFormatId.Currency;
            case 4097:
                return NumberFormatId.General;
            case 4112:
                return NumberFormatId.Custom;
            case 4106:
                return NumberFormatId.NaviginformationARD;
            case 4098:
                return NumberFormatId.LoopNumber;
            case 4116:
                return NumberFormatId.Unknown;
            case 4114:
                return NumberFormatId.DateAndTime;
            case 4113:
                return NumberFormatId.Date;
            case 4117:
                return NumberFormatId.Math;
            case 4102:
                return NumberFormatId.Percentage;
            case 4105:
                return NumberFormatId.Special;
            case 4108:
                return NumberFormatId.Time;
            case 4107:
                return NumberFormatId.HIDInformation;
            case 4115:
                return NumberFormatId.Duration;
            case 4104:
                return NumberFormatId.Fraction;
            case 4096:
                return NumberFormatId.Varchar;
        }
        return NumberFormatId.Unknown;
    }

    /// <summary>
    /// This inverts FromCode for every member except Unknown, which returns 1 rather than 4116.
    /// FromCode(1) still yields Unknown, but ToCode(FromCode(4116)) is 1. A value that is not a
    /// named member also returns 1.
    /// </summary>
    internal static int ToCode(NumberFormatId formatId)
    {
        switch (formatId)
        {
            case NumberFormatId.Text:
                return 4101;
            case NumberFormatId.Number:
                return 4109;
            case NumberFormatId.Logic:
                return 4099;
            case NumberFormatId.Chinese:
                return 4110;
            case NumberFormatId.Scientific:
                return 4100;
            case NumberFormatId.Accounting:
                return 4111;
            case NumberFormatId.Currency:
                return 4103;
            case NumberFormatId.General:
                return 4097;
            case NumberFormatId.Custom:
                return 4112;
            case NumberFormatId.NaviginformationARD:
                return 4106;
            case NumberFormatId.LoopNumber:
                return 4098;
            case NumberFormatId.DateAndTime:
                return 4114;
            case NumberFormatId.Date:
                return 4113;
            case NumberFormatId.Math:
                return 4117;
            case NumberFormatId.Percentage:
                return 4102;
            case NumberFormatId.Special:
                return 4105;
            case NumberFormatId.Time:
                return 4108;
            case NumberFormatId.HIDInformation:
                return 4107;
            case NumberFormatId.Duration:
                return 4115;
            case NumberFormatId.Fraction:
                return 4104;
            case NumberFormatId.Varchar:
                return 4096;
            case NumberFormatId.Unknown:
                return 1;
        }
        return 1;
    }
}
