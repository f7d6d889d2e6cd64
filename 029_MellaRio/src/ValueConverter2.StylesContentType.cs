using System;
using System.Collections.Generic;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class ValueConverter2
{
    internal const string StylesContentType = "application/vnd.ms-excel.styles";

    internal const string MacroEnabledSheetContentType = "application/vnd.ms-excel.sheet.binary.macroEnabled.main";

    internal const string WorksheetContentType = "application/vnd.ms-excel.worksheet";

    internal const string ChartsheetContentType = "application/vnd.ms-excel.chartsheet";

    internal const string CommentsContentType = "application/vnd.ms-excel.comments";

    internal const string TableContentType = "application/vnd.ms-excel.table";

    internal const string SharedStringsContentType = "application/vnd.ms-excel.sharedStrings";

    internal static ValueKind8 ParseTextAlignment(int code)
    {
        switch (code)
        {
            case 0:
                return ValueKind8.Value6;
            case 1:
                return ValueKind8.Value0;
            case 2:
                return ValueKind8.Value7;
            case 3:
                return ValueKind8.Value1;
            case 4:
                return ValueKind8.Value8;
            case 5:
                return ValueKind8.Value2;
            case 6:
                return ValueKind8.Value4;
            case 7:
                return ValueKind8.Value3;
            case 8:
                return ValueKind8.Value5;
        }

        return ValueKind8.Value6;
    }

    internal static int ToCode(ValueKind8 kind)
    {
        switch (kind)
        {
            case ValueKind8.Value0:
                return 1;
            case ValueKind8.Value1:
                return 3;
            case ValueKind8.Value2:
                return 5;
            case ValueKind8.Value3:
                return 7;
            case ValueKind8.Value4:
                return 6;
            case ValueKind8.Value5:
                return 8;
            case ValueKind8.Value6:
                return 0;
            case ValueKind8.Value7:
                return 2;
            case ValueKind8.Value8:
                return 4;
        }

        return 0;
    }

    internal static string BuildText(int index, int number)
    {
        switch (index)
        {
            case 0:
                return CellsColor.GetColorRGB("", 10);
            case 1:
                return CellsColor.GetColorRGB("", 10) + number;
            case 2:
                return CellsColor.GetColorRGB("", 10) + number;
            case 3:
                return CellsColor.GetColorRGB("", 10);
            case 4:
                return CellsColor.GetColorRGB("", 10);
            case 5:
                return CellsColor.GetColorRGB("", 10);
            case 6:
                return CellsColor.GetColorRGB("", 10);
            case 7:
                return CellsColor.GetColorRGB("", 10);
            case 8:
                return CellsColor.GetColorRGB("", 10);
            case 9:
                return CellsColor.GetColorRGB("", 10);
            case 10:
                return CellsColor.GetColorRGB("", 10);
            case 11:
                return CellsColor.GetColorRGB("", 10);
            case 12:
            case 13:
            case 14:
                return null;
            case 15:
                return CellsColor.GetColorRGB("", 10);
            case 16:
            case 17:
            case 18:
            case 19:
                return CellsColor.GetColorRGB("", 10) + (index - 15);
        }

        return null;
    }

    internal static int IndexOfName(string name)
    {
        int index;

        if (name == null)
        {
            return -1;
        }

        if (ColorIndexTable.NameIndex == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(17);
            table.Add(CellsColor.GetColorRGB("", 18), 0);
            table.Add(CellsColor.GetColorRGB("", 18), 1);
            table.Add(CellsColor.GetColorRGB("", 18), 2);
            table.Add(CellsColor.GetColorRGB("", 18), 3);
            table.Add(CellsColor.GetColorRGB("", 18), 4);
            table.Add(CellsColor.GetColorRGB("", 18), 5);
            table.Add(CellsColor.GetColorRGB("", 18), 6);
            table.Add(CellsColor.GetColorRGB("", 18), 7);
            table.Add(CellsColor.GetColorRGB("", 18), 8);
            table.Add(CellsColor.GetColorRGB("", 18), 9);
            table.Add(CellsColor.GetColorRGB("", 18), 10);
            table.Add(CellsColor.GetColorRGB("", 18), 11);
            table.Add(CellsColor.GetColorRGB("", 18), 12);
            table.Add(CellsColor.GetColorRGB("", 18), 13);
            table.Add(CellsColor.GetColorRGB("", 18), 14);
            table.Add(CellsColor.GetColorRGB("", 18), 15);
            table.Add(CellsColor.GetColorRGB("", 18), 16);
            ColorIndexTable.NameIndex = table;
        }

        if (!ColorIndexTable.NameIndex.TryGetValue(name, out index))
        {
            return -1;
        }

        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 4;
            case 5:
                return 5;
            case 6:
                return 6;
            case 7:
                return 7;
            case 8:
                return 8;
            case 9:
                return 9;
            case 10:
                return 10;
            case 11:
                return 11;
            case 12:
                return 15;
            case 13:
                return 16;
            case 14:
                return 17;
            case 15:
                return 18;
            case 16:
                return 19;
        }

        return -1;
    }

    internal static BorderKind3 ParseVerticalOrientation(int code)
    {
        switch (code)
        {
            case 1:
                return BorderKind3.Single;
            case 2:
                return BorderKind3.Double;
            case 33:
                return BorderKind3.SingleAccounting;
            case 34:
                return BorderKind3.DoubleAccounting;
        }

        return BorderKind3.None;
    }

    internal static int ToCode(BorderKind3 kind)
    {
        switch (kind)
        {
            case BorderKind3.Single:
                return 1;
            case BorderKind3.Double:
                return 2;
            case BorderKind3.SingleAccounting:
                return 33;
            case BorderKind3.DoubleAccounting:
                return 34;
        }

        return 0;
    }

    internal static Alignment2 ParseStyle(int code)
    {
        switch (code)
        {
            case 0:
                return Alignment2.Top;
            case 1:
                return Alignment2.Center;
            case 2:
                return Alignment2.Bottom;
            case 3:
                return Alignment2.Justify;
            case 4:
                return Alignment2.Distributed;
        }

        return Alignment2.Center;
    }

    internal static int GetBorderWeight(Alignment2 alignment)
    {
        switch (alignment)
        {
            case Alignment2.Bottom:
                return 2;
            case Alignment2.Distributed:
                return 4;
            case Alignment2.Justify:
                return 3;
            case Alignment2.Top:
                return 0;
        }

        return 1;
    }

    internal static Alignment2 ParseBorderEdge(int code)
    {
        switch (code)
        {
            case 1:
                return Alignment2.Left;
            case 2:
                return Alignment2.Center;
            case 3:
                return Alignment2.Right;
            case 4:
                return Alignment2.Fill;
            case 5:
                return Alignment2.Justify;
            case 6:
                return Alignment2.CenterAcrossSelection;
            case 7:
                return Alignment2.Distributed;
        }

        return Alignment2.General;
    }

    internal static int ToCode(Alignment2 alignment)
    {
        switch (alignment)
        {
            case Alignment2.Center:
                return 2;
            case Alignment2.CenterAcrossSelection:
                return 6;
            case Alignment2.Distributed:
                return 7;
            case Alignment2.Fill:
                return 4;
            case Alignment2.General:
                return 0;
            case Alignment2.Justify:
                return 5;
            case Alignment2.Left:
                return 1;
            case Alignment2.Right:
                return 3;
        }

        return 0;
    }

    internal static ImageLayer ParseNumberFormat(int code)
    {
        switch (code)
        {
            case 1:
                return ImageLayer.Thin;
            case 2:
                return ImageLayer.Medium;
            case 3:
                return ImageLayer.Dashed;
            case 4:
                return ImageLayer.Dotted;
            case 5:
                return ImageLayer.Thick;
            case 6:
                return ImageLayer.Double;
            case 7:
                return ImageLayer.Hair;
            case 8:
                return ImageLayer.MediumDashed;
            case 9:
                return ImageLayer.DashDot;
            case 10:
                return ImageLayer.MediumDashDot;
            case 11:
                return ImageLayer.DashDotDot;
            case 12:
                return ImageLayer.MediumDashDotDot;
            case 13:
                return ImageLayer.SlantedDashDot;
        }

        return ImageLayer.None;
    }

    internal static int ToCode(ImageLayer kind)
    {
        switch (kind)
        {
            case ImageLayer.Thin:
                return 1;
            case ImageLayer.Medium:
                return 2;
            case ImageLayer.Dashed:
                return 3;
            case ImageLayer.Dotted:
                return 4;
            case ImageLayer.Thick:
                return 5;
            case ImageLayer.Double:
                return 6;
            case ImageLayer.Hair:
                return 7;
            case ImageLayer.MediumDashed:
                return 8;
            case ImageLayer.DashDot:
                return 9;
            case ImageLayer.MediumDashDot:
                return 10;
            case ImageLayer.DashDotDot:
                return 11;
            case ImageLayer.MediumDashDotDot:
                return 12;
            case ImageLayer.SlantedDashDot:
                return 13;
        }

        return 0;
    }

    internal static int ToCode(FillPattern4 pattern)
    {
        switch (pattern)
        {
            case FillPattern4.None:
                return 0;
            case FillPattern4.Solid:
                return 1;
            case FillPattern4.MediumGray:
                return 2;
            case FillPattern4.DarkGray:
                return 3;
            case FillPattern4.LightGray:
                return 4;
            case FillPattern4.DarkHorizontal:
                return 5;
            case FillPattern4.DarkVertical:
                return 6;
            case FillPattern4.DarkDown:
                return 7;
            case FillPattern4.DarkUp:
                return 8;
            case FillPattern4.DarkGrid:
                return 9;
            case FillPattern4.DarkTrellis:
                return 10;
            case FillPattern4.LightHorizontal:
                return 11;
            case FillPattern4.LightVertical:
                return 12;
            case FillPattern4.LightDown:
                return 13;
            case FillPattern4.LightUp:
                return 14;
            case FillPattern4.LightGrid:
                return 15;
            case FillPattern4.LightTrellis:
                return 16;
            case FillPattern4.Gray125:
                return 17;
            case FillPattern4.Gray0625:
                return 18;
        }

        return 0;
    }

    internal static FillPattern4 ParseProtection(int code)
    {
        switch (code)
        {
            case 0:
                return FillPattern4.None;
            case 1:
                return FillPattern4.Solid;
            case 2:
                return FillPattern4.MediumGray;
            case 3:
                return FillPattern4.DarkGray;
            case 4:
                return FillPattern4.LightGray;
            case 5:
                return FillPattern4.DarkHorizontal;
            case 6:
                return FillPattern4.DarkVertical;
            case 7:
                return FillPattern4.DarkDown;
            case 8:
                return FillPattern4.DarkUp;
            case 9:
                return FillPattern4.DarkGrid;
            case 10:
                return FillPattern4.DarkTrellis;
            case 11:
                return FillPattern4.LightHorizontal;
            case 12:
                return FillPattern4.LightVertical;
            case 13:
                return FillPattern4.LightDown;
            case 14:
                return FillPattern4.LightUp;
            case 15:
                return FillPattern4.LightGrid;
            case 16:
                return FillPattern4.LightTrellis;
            case 17:
                return FillPattern4.Gray125;
            case 18:
                return FillPattern4.Gray0625;
        }

        return FillPattern4.None;
    }

    internal static CellLocation ParseVerticalAlignment(int code)
    {
        switch (code)
        {
            case 0:
                return CellLocation.ThreeArrows;
            case 1:
                return CellLocation.ThreeArrowsGray;
            case 2:
                return CellLocation.ThreeFlags;
            case 3:
                return CellLocation.ThreeTrafficLights1;
            case 4:
                return CellLocation.ThreeTrafficLights2;
            case 5:
                return CellLocation.ThreeSigns;
            case 6:
                return CellLocation.ThreeSymbols;
            case 7:
                return CellLocation.ThreeSymbols2;
            case 8:
                return CellLocation.FourArrows;
            case 9:
                return CellLocation.FourArrowsGray;
            case 10:
                return CellLocation.FourRedToBlack;
            case 11:
                return CellLocation.FourRating;
            case 12:
                return CellLocation.FourTrafficLights;
            case 13:
                return CellLocation.FiveArrows;
            case 14:
                return CellLocation.FiveArrowsGray;
            case 15:
                return CellLocation.FiveRating;
            case 16:
                return CellLocation.FiveQuarters;
        }

        return CellLocation.ThreeArrows;
    }

    internal static int ToCode(CellLocation iconSet)
    {
        switch (iconSet)
        {
            case CellLocation.ThreeArrows:
                return 0;
            case CellLocation.ThreeArrowsGray:
                return 1;
            case CellLocation.ThreeFlags:
                return 2;
            case CellLocation.ThreeSigns:
                return 5;
            case CellLocation.ThreeSymbols:
                return 6;
            case CellLocation.ThreeSymbols2:
                return 7;
            case CellLocation.ThreeTrafficLights1:
                return 3;
            case CellLocation.ThreeTrafficLights2:
                return 4;
            case CellLocation.FourArrows:
                return 8;
            case CellLocation.FourArrowsGray:
                return 9;
            case CellLocation.FourRating:
                return 11;
            case CellLocation.FourRedToBlack:
                return 10;
            case CellLocation.FourTrafficLights:
                return 12;
            case CellLocation.FiveArrows:
                return 13;
            case CellLocation.FiveArrowsGray:
                return 14;
            case CellLocation.FiveQuarters:
                return 16;
            case CellLocation.FiveRating:
                return 15;
        }

        return -1;
    }

    internal static string FormatCellRef(int code)
    {
        switch (code)
        {
            case 1:
                return CellsColor.GetColorRGB("", 19);
            case 2:
                return CellsColor.GetColorRGB("", 19);
            case 3:
                return CellsColor.GetColorRGB("", 19);
            case 4:
                return CellsColor.GetColorRGB("", 19);
            case 5:
                return CellsColor.GetColorRGB("", 19);
            case 6:
                return CellsColor.GetColorRGB("", 19);
            case 7:
                return CellsColor.GetColorRGB("", 19);
            case 8:
                return CellsColor.GetColorRGB("", 19);
            case 9:
                return CellsColor.GetColorRGB("", 19);
            case 10:
                return CellsColor.GetColorRGB("", 19);
            case 11:
                return CellsColor.GetColorRGB("", 19);
            case 12:
                return CellsColor.GetColorRGB("", 19);
        }

        return CellsColor.GetColorRGB("", 19);
    }

    internal static PeriodKind ParseBuiltInFormat(int code)
    {
        switch (code)
        {
            case 1:
                return PeriodKind.AboveAverage;
            case 2:
                return PeriodKind.BelowAverage;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                return PeriodKind.Null;
            case 8:
                return PeriodKind.Tomorrow;
            case 9:
                return PeriodKind.Today;
            case 10:
                return PeriodKind.Yesterday;
            case 11:
                return PeriodKind.NextWeek;
            case 12:
                return PeriodKind.ThisWeek;
            case 13:
                return PeriodKind.LastWeek;
            case 14:
                return PeriodKind.NextMonth;
            case 15:
                return PeriodKind.ThisMonth;
            case 16:
                return PeriodKind.LastMonth;
            case 17:
                return PeriodKind.NextQuarter;
            case 18:
                return PeriodKind.ThisQuarter;
            case 19:
                return PeriodKind.LastQuarter;
            case 20:
                return PeriodKind.NextYear;
            case 21:
                return PeriodKind.ThisYear;
            case 22:
                return PeriodKind.LastYear;
            case 23:
                return PeriodKind.YearToDate;
            case 24:
                return PeriodKind.Q1;
            case 25:
                return PeriodKind.Q2;
            case 26:
                return PeriodKind.Q3;
            case 27:
                return PeriodKind.Q4;
            case 28:
                return PeriodKind.M1;
            case 29:
                return PeriodKind.M2;
            case 30:
                return PeriodKind.M3;
            case 31:
                return PeriodKind.M4;
            case 32:
                return PeriodKind.M5;
            case 33:
                return PeriodKind.M6;
            case 34:
                return PeriodKind.M7;
            case 35:
                return PeriodKind.M8;
            case 36:
                return PeriodKind.M9;
            case 37:
                return PeriodKind.M10;
            case 38:
                return PeriodKind.M11;
            case 39:
                return PeriodKind.M12;
        }

        return PeriodKind.Null;
    }

    internal static int ToCode(PeriodKind period)
    {
        switch (period)
        {
            case PeriodKind.AboveAverage:
                return 1;
            case PeriodKind.BelowAverage:
                return 2;
            case PeriodKind.LastMonth:
                return 16;
            case PeriodKind.LastQuarter:
                return 19;
            case PeriodKind.LastWeek:
                return 13;
            case PeriodKind.LastYear:
                return 22;
            case PeriodKind.M1:
                return 28;
            case PeriodKind.M10:
                return 37;
            case PeriodKind.M11:
                return 38;
            case PeriodKind.M12:
                return 39;
            case PeriodKind.M2:
                return 29;
            case PeriodKind.M3:
                return 30;
            case PeriodKind.M4:
                return 31;
            case PeriodKind.M5:
                return 32;
            case PeriodKind.M6:
                return 33;
            case PeriodKind.M7:
                return 34;
            case PeriodKind.M8:
                return 35;
            case PeriodKind.M9:
                return 36;
            case PeriodKind.NextMonth:
                return 14;
            case PeriodKind.NextQuarter:
                return 17;
            case PeriodKind.NextWeek:
                return 11;
            case PeriodKind.NextYear:
                return 20;
            case PeriodKind.Null:
                return 0;
            case PeriodKind.Q1:
                return 24;
            case PeriodKind.Q2:
                return 25;
            case PeriodKind.Q3:
                return 26;
            case PeriodKind.Q4:
                return 27;
            case PeriodKind.ThisMonth:
                return 15;
            case PeriodKind.ThisQuarter:
                return 18;
            case PeriodKind.ThisWeek:
                return 12;
            case PeriodKind.ThisYear:
                return 21;
            case PeriodKind.Today:
                return 9;
            case PeriodKind.Tomorrow:
                return 8;
            case PeriodKind.YearToDate:
                return 23;
            case PeriodKind.Yesterday:
                return 10;
        }

        return 0;
    }

    internal static AnchorType ParseFillPattern(int code)
    {
        switch (code)
        {
            case 1:
                return AnchorType.Anchor1;
            case 2:
                return AnchorType.Anchor2;
            case 3:
                return AnchorType.Anchor0;
            case 4:
                return AnchorType.Anchor3;
            case 5:
                return AnchorType.Anchor4;
            case 6:
                return AnchorType.Anchor5;
        }

        return AnchorType.Anchor2;
    }

    internal static byte ToCode(AnchorType type)
    {
        switch (type)
        {
            case AnchorType.Anchor0:
                return 3;
            case AnchorType.Anchor1:
                return 1;
            case AnchorType.Anchor2:
                return 2;
            case AnchorType.Anchor3:
                return 4;
            case AnchorType.Anchor4:
                return 5;
            case AnchorType.Anchor5:
                return 6;
        }

        return 0;
    }

    internal static DataType2 ParseComparison(int code)
    {
        switch (code)
        {
            case -1:
                return DataType2.Value0;
            case 0:
                return DataType2.Value5;
            case 1:
                return DataType2.Value3;
            case 2:
                return DataType2.Value0;
            case 3:
                return DataType2.Value1;
            case 4:
                return DataType2.Value2;
            case 5:
                return DataType2.Value4;
        }

        return DataType2.Value0;
    }

    internal static int ToCode(DataType2 type)
    {
        switch (type)
        {
            case DataType2.Value0:
                return 2;
            case DataType2.Value1:
                return 3;
            case DataType2.Value2:
                return 4;
            case DataType2.Value3:
                return 1;
            case DataType2.Value4:
                return 5;
            case DataType2.Value5:
                return 0;
        }

        return -1;
    }

#if MELLARIO_CFRULE_UNUSED // writes the rule into FormulaCell.2.cs (out: a repeat of the conditional-format rule FormulaCell3) - called by no file
    internal static void WriteCell(byte[] data, int ruleType, int template, int textOperator, FormulaCell rule)
    {
        switch (ruleType)
        {
            case 1:
                rule.Category(ValueKind3.CellIs);
                return;
            case 2:
                switch (template)
                {
                    case 7:
                        rule.Category(ValueKind3.UniqueValues);
                        return;
                    case 8:
                        switch (textOperator)
                        {
                            case 0:
                                rule.Category(ValueKind3.ContainsText);
                                return;
                            case 1:
                                rule.Category(ValueKind3.NotContainsText);
                                return;
                            case 2:
                                rule.Category(ValueKind3.BeginsWith);
                                return;
                            case 3:
                                rule.Category(ValueKind3.EndsWith);
                                return;
                        }

                        rule.Category(ValueKind3.ContainsText);
                        return;
                    case 9:
                        rule.Category(ValueKind3.ContainsBlanks);
                        return;
                    case 10:
                        rule.Category(ValueKind3.NotContainsBlanks);
                        return;
                    case 11:
                        rule.Category(ValueKind3.ContainsErrors);
                        return;
                    case 12:
                        rule.Category(ValueKind3.NotContainsErrors);
                        return;
                    case 13:
                    case 14:
                        rule.Category(ValueKind3.Expression);
                        return;
                    case 15:
                        rule.Link(LinkInfo.Today);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 16:
                        rule.Link(LinkInfo.Tomorrow);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 17:
                        rule.Link(LinkInfo.Yesterday);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 18:
                        rule.Link(LinkInfo.Last7Days);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 19:
                        rule.Link(LinkInfo.LastMonth);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 20:
                        rule.Link(LinkInfo.NextMonth);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 21:
                        rule.Link(LinkInfo.ThisWeek);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 22:
                        rule.Link(LinkInfo.NextWeek);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 23:
                        rule.Link(LinkInfo.LastWeek);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 24:
                        rule.Link(LinkInfo.ThisMonth);
                        rule.Category(ValueKind3.TimePeriod);
                        return;
                    case 25:
                        rule.Category(ValueKind3.AboveAverage);
                        rule.Extension().IsAboveAverage(true);
                        rule.Extension().IsEqualAverage(false);
                        rule.Extension().StdDev(BitConverter.ToInt32(data, 16));
                        return;
                    case 26:
                        rule.Category(ValueKind3.AboveAverage);
                        rule.Extension().IsAboveAverage(false);
                        rule.Extension().IsEqualAverage(false);
                        rule.Extension().StdDev(BitConverter.ToInt32(data, 16));
                        return;
                    case 27:
                        rule.Category(ValueKind3.DuplicateValues);
                        return;
                    case 28:
                        rule.Category(ValueKind3.Expression);
                        return;
                    case 29:
                        rule.Category(ValueKind3.AboveAverage);
                        rule.Extension().IsAboveAverage(true);
                        rule.Extension().IsEqualAverage(true);
                        rule.Extension().StdDev(BitConverter.ToInt32(data, 16));
                        return;
                    case 30:
                        rule.Category(ValueKind3.AboveAverage);
                        rule.Extension().IsAboveAverage(false);
                        rule.Extension().IsEqualAverage(true);
                        rule.Extension().StdDev(BitConverter.ToInt32(data, 16));
                        return;
                }

                rule.Category(ValueKind3.Expression);
                return;
            case 3:
                rule.Category(ValueKind3.ColorScale);
                return;
            case 4:
                rule.Category(ValueKind3.DataBar);
                return;
            case 5:
                rule.Category(ValueKind3.Top10);
                DisplayOptions options = new DisplayOptions();
                rule.Top10(options);
                options.IsEnabled = (data[28] & 8) != 0;
                options.IsVisible = (data[28] & 16) != 0;
                options.Thickness = BitConverter.ToInt32(data, 16);
                return;
            case 6:
                rule.Category(ValueKind3.IconSet);
                return;
        }

        throw new FormulaException3(ErrorCode.InvalidData, CellsColor.GetColorRGB("", 10));
    }
#endif

    internal static NodeKind ParseShadow(int code)
    {
        switch (code)
        {
            case 1:
                return NodeKind.Number;
            case 2:
                return NodeKind.Min;
            case 3:
                return NodeKind.Max;
            case 4:
                return NodeKind.Percent;
            case 5:
                return NodeKind.Percentile;
            case 7:
                return NodeKind.Automatic;
        }

        throw new FormulaException3(ErrorCode.InvalidData, CellsColor.GetColorRGB("", 5));
    }

    internal static int ToCode(NodeKind kind)
    {
        switch (kind)
        {
            case NodeKind.Automatic:
                return 7;
            case NodeKind.Max:
                return 3;
            case NodeKind.Min:
                return 2;
            case NodeKind.Number:
                return 1;
            case NodeKind.Percent:
                return 4;
            case NodeKind.Percentile:
                return 5;
        }

        throw new FormulaException3(ErrorCode.InvalidData, CellsColor.GetColorRGB("", 1));
    }

    internal static RecalcPolicy ParseHyperlink(int code)
    {
        switch (code)
        {
            case 0:
            case 1:
                return RecalcPolicy.Policy0;
            case 2:
                return RecalcPolicy.Policy2;
            case 3:
                return RecalcPolicy.Policy3;
        }

        return RecalcPolicy.Policy0;
    }

    internal static int ToCode(RecalcPolicy kind)
    {
        switch (kind)
        {
            case RecalcPolicy.Policy0:
            case RecalcPolicy.Policy1:
                return 0;
            case RecalcPolicy.Policy2:
                return 2;
            case RecalcPolicy.Policy3:
                return 3;
        }

        return 0;
    }

    internal static ValueKind6 ParseValidation(int code)
    {
        switch (code)
        {
            case 0:
                return ValueKind6.None;
            case 1:
                return ValueKind6.Sum;
            case 2:
                return ValueKind6.Min;
            case 3:
                return ValueKind6.Max;
            case 4:
                return ValueKind6.Average;
            case 5:
                return ValueKind6.Count;
            case 6:
                return ValueKind6.CountNumbers;
            case 7:
                return ValueKind6.StdDev;
            case 8:
                return ValueKind6.Var;
            case 9:
                return ValueKind6.Custom;
        }

        return ValueKind6.None;
    }

    internal static int ToCode(ValueKind6 kind)
    {
        switch (kind)
        {
            case ValueKind6.None:
                return 0;
            case ValueKind6.Sum:
                return 1;
            case ValueKind6.Min:
                return 2;
            case ValueKind6.Max:
                return 3;
            case ValueKind6.Average:
                return 4;
            case ValueKind6.Count:
                return 5;
            case ValueKind6.CountNumbers:
                return 6;
            case ValueKind6.StdDev:
                return 7;
            case ValueKind6.Var:
                return 8;
            case ValueKind6.Custom:
                return 9;
        }

        return 0;
    }

    internal static TableStyleElementType ParseFormulaError(int code)
    {
        switch (code)
        {
            case 0:
                return TableStyleElementType.WholeTable;
            case 1:
                return TableStyleElementType.HeaderRow;
            case 2:
                return TableStyleElementType.TotalRow;
            case 3:
                return TableStyleElementType.FirstColumn;
            case 4:
                return TableStyleElementType.LastColumn;
            case 5:
                return TableStyleElementType.FirstRowStripe;
            case 6:
                return TableStyleElementType.SecondRowStripe;
            case 7:
                return TableStyleElementType.FirstColumnStripe;
            case 8:
                return TableStyleElementType.SecondColumnStripe;
            case 9:
                return TableStyleElementType.FirstHeaderCell;
            case 10:
                return TableStyleElementType.LastHeaderCell;
            case 11:
                return TableStyleElementType.FirstTotalCell;
            case 12:
                return TableStyleElementType.LastTotalCell;
            case 13:
                return TableStyleElementType.FirstSubtotalColumn;
            case 14:
                return TableStyleElementType.SecondSubtotalColumn;
            case 15:
                return TableStyleElementType.ThirdSubtotalColumn;
            case 16:
                return TableStyleElementType.FirstSubtotalRow;
            case 17:
                return TableStyleElementType.SecondSubtotalRow;
            case 18:
                return TableStyleElementType.ThirdSubtotalRow;
            case 19:
                return TableStyleElementType.BlankRow;
            case 20:
                return TableStyleElementType.FirstColumnSubheading;
            case 21:
                return TableStyleElementType.SecondColumnSubheading;
            case 22:
                return TableStyleElementType.ThirdColumnSubheading;
            case 23:
                return TableStyleElementType.FirstRowSubheading;
            case 24:
                return TableStyleElementType.SecondRowSubheading;
            case 25:
                return TableStyleElementType.ThirdRowSubheading;
            case 26:
                return TableStyleElementType.PageFieldLabels;
            case 27:
                return TableStyleElementType.PageFieldValues;
        }

        throw new FormulaException3(ErrorCode.InvalidData, CellsColor.GetColorRGB("", 4));
    }

    internal static int ToCode(TableStyleElementType type)
    {
        switch (type)
        {
            case TableStyleElementType.WholeTable:
                return 0;
            case TableStyleElementType.PageFieldLabels:
                return 26;
            case TableStyleElementType.PageFieldValues:
                return 27;
            case TableStyleElementType.FirstColumnStripe:
                return 7;
            case TableStyleElementType.SecondColumnStripe:
                return 8;
            case TableStyleElementType.FirstRowStripe:
                return 5;
            case TableStyleElementType.SecondRowStripe:
                return 6;
            case TableStyleElementType.LastColumn:
                return 4;
            case TableStyleElementType.FirstColumn:
                return 3;
            case TableStyleElementType.HeaderRow:
                return 1;
            case TableStyleElementType.TotalRow:
                return 2;
            case TableStyleElementType.FirstHeaderCell:
                return 9;
            case TableStyleElementType.LastHeaderCell:
                return 10;
            case TableStyleElementType.FirstTotalCell:
                return 11;
            case TableStyleElementType.LastTotalCell:
                return 12;
            case TableStyleElementType.FirstSubtotalColumn:
                return 13;
            case TableStyleElementType.SecondSubtotalColumn:
                return 14;
            case TableStyleElementType.ThirdSubtotalColumn:
                return 15;
            case TableStyleElementType.BlankRow:
                return 19;
            case TableStyleElementType.FirstSubtotalRow:
                return 16;
            case TableStyleElementType.SecondSubtotalRow:
                return 17;
            case TableStyleElementType.ThirdSubtotalRow:
                return 18;
            case TableStyleElementType.FirstColumnSubheading:
                return 20;
            case TableStyleElementType.SecondColumnSubheading:
                return 21;
            case TableStyleElementType.ThirdColumnSubheading:
                return 22;
            case TableStyleElementType.FirstRowSubheading:
                return 23;
            case TableStyleElementType.SecondRowSubheading:
                return 24;
            case TableStyleElementType.ThirdRowSubheading:
                return 25;
            case TableStyleElementType.ExtraElement1:
                return 28;
            case TableStyleElementType.ExtraElement2:
                return 29;
        }

        throw new FormulaException3(ErrorCode.InvalidData, CellsColor.GetColorRGB("", 6));
    }

    internal static FillKind2 ParseFontFlag(byte code)
    {
        switch (code)
        {
            case 2:
                return FillKind2.Sum;
            case 3:
                return FillKind2.Count;
            case 4:
                return FillKind2.Average;
            case 5:
                return FillKind2.Max;
            case 6:
                return FillKind2.Min;
            case 7:
                return FillKind2.Product;
            case 8:
                return FillKind2.CountNumbers;
            case 9:
                return FillKind2.StdDev;
            case 10:
                return FillKind2.StdDevP;
            case 11:
                return FillKind2.Var;
            case 12:
                return FillKind2.VarP;
        }

        return FillKind2.Automatic;
    }

    internal static byte ToCode(FillKind2 kind)
    {
        switch (kind)
        {
            case FillKind2.Sum:
                return 2;
            case FillKind2.CountNumbers:
                return 8;
            case FillKind2.Average:
                return 4;
            case FillKind2.Max:
                return 5;
            case FillKind2.Min:
                return 6;
            case FillKind2.Product:
                return 7;
            case FillKind2.Count:
                return 3;
            case FillKind2.StdDev:
                return 9;
            case FillKind2.StdDevP:
                return 10;
            case FillKind2.Var:
                return 11;
            case FillKind2.VarP:
                return 12;
        }

        return 1;
    }

    internal static FormatKind ParseOrientation(int code)
    {
        switch (code)
        {
            case 0:
                return FormatKind.Row;
            case 1:
                return FormatKind.Column;
            case 2:
                return FormatKind.Page;
            case 3:
                return FormatKind.Data;
        }

        return FormatKind.Row;
    }

    internal int ToOrientationCode(FormatKind kind)
    {
        switch (kind)
        {
            case FormatKind.Row:
                return 0;
            case FormatKind.Column:
                return 1;
            case FormatKind.Page:
                return 2;
            case FormatKind.Data:
                return 3;
        }

        return 0;
    }

    internal static AnchorStyle ParseColor(int code)
    {
        switch (code)
        {
            case 1:
                return AnchorStyle.Count;
            case 2:
                return AnchorStyle.Percent;
            case 3:
                return AnchorStyle.Sum;
            case 4:
                return AnchorStyle.CaptionEqual;
            case 5:
                return AnchorStyle.CaptionNotEqual;
            case 6:
                return AnchorStyle.CaptionBeginsWith;
            case 7:
                return AnchorStyle.CaptionNotBeginsWith;
            case 8:
                return AnchorStyle.CaptionEndsWith;
            case 9:
                return AnchorStyle.CaptionNotEndsWith;
            case 10:
                return AnchorStyle.CaptionContains;
            case 11:
                return AnchorStyle.CaptionNotContains;
            case 12:
                return AnchorStyle.CaptionGreaterThan;
            case 13:
                return AnchorStyle.CaptionGreaterThanOrEqual;
            case 14:
                return AnchorStyle.CaptionLessThan;
            case 15:
                return AnchorStyle.CaptionLessThanOrEqual;
            case 16:
                return AnchorStyle.CaptionBetween;
            case 17:
                return AnchorStyle.CaptionNotBetween;
            case 18:
                return AnchorStyle.ValueEqual;
            case 19:
                return AnchorStyle.ValueNotEqual;
            case 20:
                return AnchorStyle.ValueGreaterThan;
            case 21:
                return AnchorStyle.ValueGreaterThanOrEqual;
            case 22:
                return AnchorStyle.ValueLessThan;
            case 23:
                return AnchorStyle.ValueLessThanOrEqual;
            case 24:
                return AnchorStyle.ValueBetween;
            case 25:
                return AnchorStyle.ValueNotBetween;
            case 26:
                return AnchorStyle.DateEqual;
            case 27:
                return AnchorStyle.DateOlderThan;
            case 28:
                return AnchorStyle.DateNewerThan;
            case 29:
                return AnchorStyle.DateBetween;
            case 30:
                return AnchorStyle.Tomorrow;
            case 31:
                return AnchorStyle.Today;
            case 32:
                return AnchorStyle.Yesterday;
            case 33:
                return AnchorStyle.NextWeek;
            case 34:
                return AnchorStyle.ThisWeek;
            case 35:
                return AnchorStyle.LastWeek;
            case 36:
                return AnchorStyle.NextMonth;
            case 37:
                return AnchorStyle.ThisMonth;
            case 38:
                return AnchorStyle.LastMonth;
            case 39:
                return AnchorStyle.NextQuarter;
            case 40:
                return AnchorStyle.ThisQuarter;
            case 41:
                return AnchorStyle.LastQuarter;
            case 42:
                return AnchorStyle.NextYear;
            case 43:
                return AnchorStyle.ThisYear;
            case 44:
                return AnchorStyle.LastYear;
            case 45:
                return AnchorStyle.YearToDate;
            case 46:
                return AnchorStyle.Q1;
            case 47:
                return AnchorStyle.Q2;
            case 48:
                return AnchorStyle.Q3;
            case 49:
                return AnchorStyle.Q4;
            case 50:
                return AnchorStyle.M1;
            case 51:
                return AnchorStyle.M2;
            case 52:
                return AnchorStyle.M3;
            case 53:
                return AnchorStyle.M4;
            case 54:
                return AnchorStyle.M5;
            case 55:
                return AnchorStyle.M6;
            case 56:
                return AnchorStyle.M7;
            case 57:
                return AnchorStyle.M8;
            case 58:
                return AnchorStyle.M9;
            case 59:
                return AnchorStyle.M10;
            case 60:
                return AnchorStyle.M11;
            case 61:
                return AnchorStyle.M12;
            case 62:
                return AnchorStyle.DateNotEqual;
            case 63:
                return AnchorStyle.DateOlderThanOrEqual;
            case 64:
                return AnchorStyle.DateNewerThanOrEqual;
            case 65:
                return AnchorStyle.DateNotBetween;
        }

        return AnchorStyle.Unknown;
    }

    internal static int ToCode(AnchorStyle style)
    {
        switch (style)
        {
            case AnchorStyle.CaptionBeginsWith:
                return 6;
            case AnchorStyle.CaptionBetween:
                return 16;
            case AnchorStyle.CaptionContains:
                return 10;
            case AnchorStyle.CaptionEndsWith:
                return 8;
            case AnchorStyle.CaptionEqual:
                return 4;
            case AnchorStyle.CaptionGreaterThan:
                return 12;
            case AnchorStyle.CaptionGreaterThanOrEqual:
                return 13;
            case AnchorStyle.CaptionLessThan:
                return 14;
            case AnchorStyle.CaptionLessThanOrEqual:
                return 15;
            case AnchorStyle.CaptionNotBeginsWith:
                return 7;
            case AnchorStyle.CaptionNotBetween:
                return 17;
            case AnchorStyle.CaptionNotContains:
                return 11;
            case AnchorStyle.CaptionNotEndsWith:
                return 9;
            case AnchorStyle.CaptionNotEqual:
                return 5;
            case AnchorStyle.Count:
                return 1;
            case AnchorStyle.DateBetween:
                return 29;
            case AnchorStyle.DateEqual:
                return 26;
            case AnchorStyle.DateNewerThan:
                return 28;
            case AnchorStyle.DateNewerThanOrEqual:
                return 64;
            case AnchorStyle.DateNotBetween:
                return 65;
            case AnchorStyle.DateNotEqual:
                return 62;
            case AnchorStyle.DateOlderThan:
                return 27;
            case AnchorStyle.DateOlderThanOrEqual:
                return 63;
            case AnchorStyle.LastMonth:
                return 38;
            case AnchorStyle.LastQuarter:
                return 41;
            case AnchorStyle.LastWeek:
                return 35;
            case AnchorStyle.LastYear:
                return 44;
            case AnchorStyle.M1:
                return 50;
            case AnchorStyle.M2:
                return 51;
            case AnchorStyle.M3:
                return 52;
            case AnchorStyle.M4:
                return 53;
            case AnchorStyle.M5:
                return 54;
            case AnchorStyle.M6:
                return 55;
            case AnchorStyle.M7:
                return 56;
            case AnchorStyle.M8:
                return 57;
            case AnchorStyle.M9:
                return 58;
            case AnchorStyle.M10:
                return 59;
            case AnchorStyle.M11:
                return 60;
            case AnchorStyle.M12:
                return 61;
            case AnchorStyle.NextMonth:
                return 36;
            case AnchorStyle.NextQuarter:
                return 39;
            case AnchorStyle.NextWeek:
                return 33;
            case AnchorStyle.NextYear:
                return 42;
            case AnchorStyle.Percent:
                return 2;
            case AnchorStyle.Q1:
                return 46;
            case AnchorStyle.Q2:
                return 47;
            case AnchorStyle.Q3:
                return 48;
            case AnchorStyle.Q4:
                return 49;
            case AnchorStyle.Sum:
                return 3;
            case AnchorStyle.ThisMonth:
                return 37;
            case AnchorStyle.ThisQuarter:
                return 40;
            case AnchorStyle.ThisWeek:
                return 34;
            case AnchorStyle.ThisYear:
                return 43;
            case AnchorStyle.Today:
                return 31;
            case AnchorStyle.Tomorrow:
                return 30;
            case AnchorStyle.Unknown:
                return -1;
            case AnchorStyle.ValueBetween:
                return 24;
            case AnchorStyle.ValueEqual:
                return 18;
            case AnchorStyle.ValueGreaterThan:
                return 20;
            case AnchorStyle.ValueGreaterThanOrEqual:
                return 21;
            case AnchorStyle.ValueLessThan:
                return 22;
            case AnchorStyle.ValueLessThanOrEqual:
                return 23;
            case AnchorStyle.ValueNotBetween:
                return 25;
            case AnchorStyle.ValueNotEqual:
                return 19;
            case AnchorStyle.YearToDate:
                return 45;
            case AnchorStyle.Yesterday:
                return 32;
        }

        return -1;
    }

    internal static ShapeKind ParseShape(int code)
    {
        switch (code)
        {
            case 0:
                return ShapeKind.None;
            case 1:
                return ShapeKind.Automatic;
            case 2:
                return ShapeKind.Middle;
        }

        return ShapeKind.None;
    }

    internal static int ToCode(ShapeKind kind)
    {
        switch (kind)
        {
            case ShapeKind.Automatic:
                return 1;
            case ShapeKind.Middle:
                return 2;
            case ShapeKind.None:
                return 0;
        }

        return 0;
    }

    internal static ChartKind ParseChartType(int code)
    {
        switch (code)
        {
            case 0:
                return ChartKind.Value0;
            case 1:
                return ChartKind.Value1;
            case 2:
                return ChartKind.Value2;
            case 3:
                return ChartKind.Value3;
            case 4:
                return ChartKind.Value4;
            case 5:
                return ChartKind.Value5;
            case 6:
                return ChartKind.Value6;
            case 7:
                return ChartKind.Value7;
        }

        return ChartKind.Value0;
    }

    internal static int ToCode(ChartKind kind)
    {
        switch (kind)
        {
            case ChartKind.Value0:
                return 0;
            case ChartKind.Value1:
                return 1;
            case ChartKind.Value2:
                return 2;
            case ChartKind.Value3:
                return 3;
            case ChartKind.Value4:
                return 4;
            case ChartKind.Value5:
                return 5;
            case ChartKind.Value6:
                return 6;
            case ChartKind.Value7:
                return 7;
        }

        return 0;
    }

    internal static FontSchemeType ParseBoolean(byte code)
    {
        switch (code)
        {
            case 1:
                return FontSchemeType.Major;
            case 2:
                return FontSchemeType.Minor;
        }

        return FontSchemeType.None;
    }

    internal static string FormatByteText(byte code)
    {
        switch (code)
        {
            case 0:
                return null;
            case 1:
                return CellsColor.GetColorRGB("", 7);
            case 2:
                return CellsColor.GetColorRGB("", 7);
        }

        return null;
    }

    internal static byte LookupCode(string text)
    {
        if (text == null)
        {
            return 0;
        }

        if (text == CellsColor.GetColorRGB("", 9))
        {
            return 1;
        }

        if (text == CellsColor.GetColorRGB("", 9))
        {
            return 2;
        }

        return 0;
    }
}
