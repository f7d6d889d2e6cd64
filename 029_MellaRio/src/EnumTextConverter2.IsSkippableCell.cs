using System.Collections.Generic;

internal partial class EnumTextConverter2
{
    internal static bool IsSkippableCell(DrawingObject drawingObject)
    {
        switch (drawingObject.Mode())
        {
            case ShapeKind.Button:
            case ShapeKind.CheckBox:
            case ShapeKind.OptionButton:
            case ShapeKind.Label:
            case ShapeKind.Spinner:
            case ShapeKind.ScrollBar:
            case ShapeKind.ListBox:
            case ShapeKind.GroupBox:
                return true;
            case ShapeKind.TextBox:
                if (!drawingObject.HasTextFrame())
                {
                    return true;
                }

                SharedString textShape = (SharedString)(object)drawingObject;

                if (textShape.Source() is CellRangeState)
                {
                    return false;
                }

                if (textShape.Source() is SharedFormula)
                {
                    return false;
                }

                return !(textShape.Source() is CellRangeScanner);
            default:
                return false;
        }
    }

    internal static string ToDisplayText(AnchorKind anchorKind)
    {
        int key = 1;

        switch (anchorKind)
        {
            case AnchorKind.TwoCell:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case AnchorKind.OneCell:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case AnchorKind.Absolute:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }

    internal static AnchorKind ParseTriState(string text)
    {
        int key = 7;

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return AnchorKind.TwoCell;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return AnchorKind.OneCell;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return AnchorKind.Absolute;
        }

        return AnchorKind.TwoCell;
    }

    internal static bool IsBooleanText(string text)
    {
        int key = 13;

        if (text.Length != 1)
        {
            return string.Compare(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), true) == 0;
        }

        return text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
            || text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
            || text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    }

    internal static SheetState ParseLineStyle(string text)
    {
        int key = 14;

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return SheetState.Hidden;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return SheetState.VeryHidden;
        }

        return SheetState.Visible;
    }

    internal static string ToDisplayText(SheetState sheetState)
    {
        int key = 4;

        switch (sheetState)
        {
            case SheetState.Hidden:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case SheetState.VeryHidden:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return null;
        }
    }

    internal static AlignKind ParseHorizontalAlign(string text)
    {
        int key = 15;

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return AlignKind.Near;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return AlignKind.Center;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return AlignKind.Far;
        }

        return AlignKind.Center;
    }

    internal static string ToDisplayText(AlignKind alignKind)
    {
        int key = 16;

        switch (alignKind)
        {
            case AlignKind.Near:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case AlignKind.Center:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case AlignKind.Far:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }

    internal static CellKind4 ParseNamedColor(string text)
    {
        int key = 5;

        if (text == null)
        {
            return CellKind4.None;
        }

        if (LookupTables.LookupTable176 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(10);

            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);

            LookupTables.LookupTable176 = table;
        }

        int index;

        if (!LookupTables.LookupTable176.TryGetValue(text, out index))
        {
            return CellKind4.None;
        }

        switch (index)
        {
            case 0:
                return CellKind4.Average;
            case 1:
                return CellKind4.Count;
            case 2:
                return CellKind4.CountNums;
            case 3:
                return CellKind4.Custom;
            case 4:
                return CellKind4.Max;
            case 5:
                return CellKind4.Min;
            case 6:
                return CellKind4.None;
            case 7:
                return CellKind4.StdDev;
            case 8:
                return CellKind4.Sum;
            case 9:
                return CellKind4.Var;
            default:
                return CellKind4.None;
        }
    }

    internal static string ToDisplayText(CellKind4 borderStyle)
    {
        int key = 17;

        switch (borderStyle)
        {
            case CellKind4.None:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.Average:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.Count:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.CountNums:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.Max:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.Min:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.Sum:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.StdDev:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.Var:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case CellKind4.Custom:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }

    internal static RecalcPolicy ParseOrientation(string text)
    {
        int key = 6;

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return RecalcPolicy.SemiAutomatic;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return RecalcPolicy.Manual;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return RecalcPolicy.Automatic;
        }

        return RecalcPolicy.Automatic;
    }

    internal static string ToDisplayText(RecalcPolicy recalcPolicy)
    {
        int key = 12;

        switch (recalcPolicy)
        {
            case RecalcPolicy.Manual:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case RecalcPolicy.SemiAutomatic:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }
}
