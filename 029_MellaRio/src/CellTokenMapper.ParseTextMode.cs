#pragma warning disable
using System;
using System.Text;

internal partial class CellTokenMapper
{
#if MELLARIO_CELLTOKENMAPPER14_UNUSED // text-mode / alignment / axis-kind converters called by no built file (only the out SheetReader3.12/.13, or none); TextMode2, AlignmentStyle, AxisKind2 are declared nowhere
    internal static TextMode2 ParseTextMode(string value)
    {
        if (value == null)
        {
            return 0;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            return TextMode2.Vertical;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            return TextMode2.Horizontal;
        }
        return 0;
    }

    internal static string GetTextModeLabel(TextMode2 mode)
    {
        switch (mode)
        {
            case TextMode2.Horizontal:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case TextMode2.Vertical:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        }
        return null;
    }
#endif

    internal static ValueKind3 ParseDisplayMode(string value)
    {
        if (value != null)
        {
            if (FunctionTable.DisplayModeIndex == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(8);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 0);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 1);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 2);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 3);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 4);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 5);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 6);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 7);
                FunctionTable.DisplayModeIndex = map;
            }
            int index;
            if (FunctionTable.DisplayModeIndex.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return ValueKind3.General;
                    case 1:
                        return ValueKind3.Number;
                    case 2:
                        return ValueKind3.Text;
                    case 3:
                        return ValueKind3.Boolean;
                    case 4:
                        return ValueKind3.Date;
                    case 5:
                        return ValueKind3.Time;
                    case 6:
                        return ValueKind3.Error;
                    case 7:
                        return ValueKind3.Blank;
                }
            }
        }
        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    }

#if MELLARIO_CELLTOKENMAPPER14_UNUSED // text-mode / alignment / axis-kind converters called by no built file (only the out SheetReader3.12/.13, or none); TextMode2, AlignmentStyle, AxisKind2 are declared nowhere
    internal static string GetAlignmentLabel(AlignmentStyle style)
    {
        switch (style)
        {
            case AlignmentStyle.Left:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.Center:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.Right:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.Fill:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.General:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.Justify:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.CenterContinuous:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.Distributed:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.JustifyLow:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case AlignmentStyle.ThaiDistributed:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        }
        return null;
    }

    internal static AlignmentStyle ParseAlignmentStyle(string value)
    {
        if (value != null)
        {
            if (FunctionTable.AlignmentStyleIndex == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(10);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 0);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 1);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 2);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 3);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 4);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 5);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 6);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 7);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 8);
                map.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), 9);
                FunctionTable.AlignmentStyleIndex = map;
            }
            int index;
            if (FunctionTable.AlignmentStyleIndex.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return AlignmentStyle.Right;
                    case 1:
                        return AlignmentStyle.Justify;
                    case 2:
                        return AlignmentStyle.JustifyLow;
                    case 3:
                        return AlignmentStyle.CenterContinuous;
                    case 4:
                        return AlignmentStyle.ThaiDistributed;
                    case 5:
                        return AlignmentStyle.Fill;
                    case 6:
                        return AlignmentStyle.Distributed;
                    case 7:
                        return AlignmentStyle.General;
                    case 8:
                        return AlignmentStyle.Center;
                    case 9:
                        return AlignmentStyle.Left;
                }
            }
        }
        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
    }
#endif

    internal static int GetDataTypeGroup(Cell5 type)
    {
        switch (type)
        {
            case Cell5.ThreeArrows:
            case Cell5.ThreeArrowsGray:
            case Cell5.ThreeFlags:
            case Cell5.ThreeTrafficLights1:
            case Cell5.ThreeTrafficLights2:
            case Cell5.ThreeSigns:
            case Cell5.ThreeSymbols:
            case Cell5.ThreeSymbols2:
            case Cell5.ThreeStars:
            case Cell5.ThreeTriangles:
                return 3;
            case Cell5.FourArrows:
            case Cell5.FourArrowsGray:
            case Cell5.FourRedToBlack:
            case Cell5.FourRating:
            case Cell5.FourTrafficLights:
                return 4;
            case Cell5.FiveArrows:
            case Cell5.FiveArrowsGray:
            case Cell5.FiveRating:
            case Cell5.FiveQuarters:
            case Cell5.FiveBoxes:
                return 5;
        }
        return 0;
    }

    internal static int ExtractTrailingNumber(string value)
    {
        if (value == null || value.Length == 0)
        {
            return -1;
        }
        int result = -1;
        try
        {
            bool found = false;
            StringBuilder digits = new StringBuilder(value.Length);
            int index = value.Length - 1;
            while (index >= 0)
            {
                char ch = value[index];
                if (ch < '0' || ch > '9')
                {
                    break;
                }
                found = true;
                digits.Insert(0, ch);
                index--;
            }
            if (found)
            {
                result = ParseInt32(digits.ToString());
            }
        }
        catch
        {
        }
        return result;
    }

    internal static string GetPatternLabel(CacheSourceType type)
    {
        switch (type)
        {
            case CacheSourceType.Worksheet:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case CacheSourceType.External:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case CacheSourceType.Consolidation:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case CacheSourceType.Scenario:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        return null;
    }

    internal static CacheSourceType ParsePatternKind(string value)
    {
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                return CacheSourceType.Worksheet;
            }

            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                return CacheSourceType.Consolidation;
            }

            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                return CacheSourceType.External;
            }

            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
            {
                return CacheSourceType.Scenario;
            }
        }
        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
    }

    internal static int GetFormatCode(CellKind3 kind)
    {
        switch (kind)
        {
            case CellKind3.None:
                return 4117;
            case CellKind3.General:
                return 4096;
            case CellKind3.Number:
                return 4097;
            case CellKind3.Currency:
                return 4098;
            case CellKind3.Accounting:
                return 4099;
            case CellKind3.Date:
                return 4100;
            case CellKind3.Time:
                return 4101;
            case CellKind3.Percentage:
                return 4102;
            case CellKind3.Fraction:
                return 4103;
            case CellKind3.Scientific:
                return 4104;
            case CellKind3.Text:
                return 4105;
            case CellKind3.Special:
                return 4106;
            case CellKind3.Custom:
                return 4107;
            case CellKind3.Boolean:
                return 4108;
            case CellKind3.Error:
                return 4109;
            case CellKind3.Formula:
                return 4110;
            case CellKind3.Array:
                return 4111;
            case CellKind3.Reference:
                return 4112;
            case CellKind3.Name:
                return 4113;
            case CellKind3.Table:
                return 4114;
            case CellKind3.Blank:
                return 4115;
        }
        return 4117;
    }

    internal static CellKind3 FromFormatCode(int code)
    {
        switch (code)
        {
            case 4096:
                return CellKind3.General;
            case 4097:
                return CellKind3.Number;
            case 4098:
                return CellKind3.Currency;
            case 4099:
                return CellKind3.Accounting;
            case 4100:
                return CellKind3.Date;
            case 4101:
                return CellKind3.Time;
            case 4102:
                return CellKind3.Percentage;
            case 4103:
                return CellKind3.Fraction;
            case 4104:
                return CellKind3.Scientific;
            case 4105:
                return CellKind3.Text;
            case 4106:
                return CellKind3.Special;
            case 4107:
                return CellKind3.Custom;
            case 4108:
                return CellKind3.Boolean;
            case 4109:
                return CellKind3.Error;
            case 4110:
                return CellKind3.Formula;
            case 4111:
                return CellKind3.Array;
            case 4112:
                return CellKind3.Reference;
            case 4113:
                return CellKind3.Name;
            case 4114:
                return CellKind3.Table;
            case 4115:
                return CellKind3.Blank;
            case 4117:
                return CellKind3.None;
        }
        return CellKind3.None;
    }

#if MELLARIO_CELLTOKENMAPPER14_UNUSED // text-mode / alignment / axis-kind converters called by no built file (only the out SheetReader3.12/.13, or none); TextMode2, AlignmentStyle, AxisKind2 are declared nowhere
    internal static string GetBorderLabel(AxisKind2 kind)
    {
        switch (kind)
        {
            case AxisKind2.Category:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case AxisKind2.Value:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case AxisKind2.Series:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case AxisKind2.Date:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }
        return null;
    }

    internal static AxisKind2 ParseBorderKind(string value)
    {
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                return AxisKind2.Series;
            }

            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                return AxisKind2.Category;
            }

            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                return AxisKind2.Value;
            }

            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                return AxisKind2.Date;
            }
        }
        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    }
#endif
}
