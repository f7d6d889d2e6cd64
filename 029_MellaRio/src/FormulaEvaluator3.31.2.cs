internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Evaluates the first A_2 children of A_0 into strings. It then looks up the node's label in a
    /// cached table that maps 18 labels to case numbers 0 to 17, and calls the matching
    /// FunctionLibrary member. The result is null when the label is null or not in the table.
    /// </summary>
    private object EvaluateFunction(SpreadsheetNode A_0, EvaluationContext2 A_1, int A_2)
    {
        object obj;
        string label;
        int val;

        // A null child result becomes an empty string. An ErrorValue3 from any child is returned
        // at once, so later children are never evaluated. For example, with A_2 = 2, an error from
        // child 0 skips child 1. Every case reads args[0], so A_2 must be at least 1.
        var args = new string[A_2];
        for (int i = 0; i < args.Length; i++)
        {
            obj = ahxo((SpreadsheetNode)A_0.Children()[i], A_1);

            if (obj == null)
                args[i] = "";
            else if (obj is ErrorValue3)
                return obj;
            else
                args[i] = obj.ToString();
        }

        // The label is checked only after all A_2 children are evaluated, so a null label still
        // costs that evaluation.
        if ((label = A_0.Label()) == null)
            return null;

        // The table is built on the first call, stored in the static field and reused afterwards.
        // Each key gets its own index, and these indexes drive the switch below. Dictionary.Add
        // throws if two keys are equal.
        if (ColorIndexTable.azyr == null)
        {
            var dic = new System.Collections.Generic.Dictionary<string, int>(18);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("邾", 15), 0);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("鄹", 15), 1);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("郻", 15), 2);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("郮", 15), 3);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("酫", 15), 4);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("酈", 15), 5);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("鋌", 15), 6);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("鋏", 15), 7);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("鍄", 15), 8);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("鎦", 15), 9);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("醼", 15), 10);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("爩", 15), 11);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("牧", 15), 12);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("飐", 15), 13);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("飶", 15), 14);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("飬", 15), 15);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("闒", 15), 16);
            dic.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("闄", 15), 17);
            ColorIndexTable.azyr = dic;
        }

        // An unknown label gives null, the same result as a null label.
        if (!ColorIndexTable.azyr.TryGetValue(label, out val))
            return null;

        object arg;
        switch (val)
        {
            // If there is only one child, the one-argument overload is used. Otherwise the second
            // child is evaluated again through ahxo instead of being taken from args. A null
            // result counts as 0, an ErrorValue3 from ValueConverter.lhl is returned, and the aown
            // result is cast to int. If aown yields a double, 2.9 becomes 2 and -2.9 becomes -2.
            case 0:
                if (A_0.Children().Count <= 1)
                    return FunctionLibrary.tno(args[0]);
                arg = ahxo((SpreadsheetNode)A_0.Children()[1], A_1);
                if (arg == null)
                    arg = 0d;
                else
                {
                    arg = ValueConverter.lhl(Context2, arg, false);
                    if (arg is ErrorValue3)
                        return arg;
                }
                return FunctionLibrary.tno(args[0], (int)NumberConverter.aown(arg));
            case 1:
                return FunctionLibrary.tnc(args[0]);
            case 2:
                // Follows the same optional second-argument path as case 0, but calls tmz.
                if (A_0.Children().Count <= 1)
                    return FunctionLibrary.tmz(args[0]);
                arg = ahxo((SpreadsheetNode)A_0.Children()[1], A_1);
                if (arg == null)
                    arg = 0d;
                else
                {
                    arg = ValueConverter.lhl(Context2, arg, false);
                    if (arg is ErrorValue3)
                        return arg;
                }
                return FunctionLibrary.tmz(args[0], (int)NumberConverter.aown(arg));
            case 3:
                return FunctionLibrary.tnf(args[0]);
            case 4:
                return FunctionLibrary.tne(args[0]);
            case 5:
                return FunctionLibrary.tnn(args[0]);
            case 6:
                return FunctionLibrary.tna(args[0]);
            case 7:
                return FunctionLibrary.tnl(args[0]);
            // Passes two raw strings from args, so A_2 must be at least 2 for this label.
            case 8:
                return FunctionLibrary.tmz(args[0], args[1]);
            case 9:
                return FunctionLibrary.tnm(args[0]);
            case 10:
                return FunctionLibrary.tng(args[0]);
            case 11:
                return FunctionLibrary.tni(args[0]);
            case 12:
                return FunctionLibrary.tnh(args[0]);
            case 13:
                // Unlike cases 0 and 2, the second child is evaluated without checking the child
                // count. The converted value is cast directly to double instead of going through
                // aown.
                arg = ahxo((SpreadsheetNode)A_0.Children()[1], A_1);
                if (arg == null)
                    arg = 0d;
                else
                {
                    arg = ValueConverter.lhl(Context2, arg, false);
                    if (arg is ErrorValue3)
                        return arg;
                }
                return FunctionLibrary.tmz(args[0], (double)arg);
            case 14:
                return FunctionLibrary.tnd(args[0]);
            case 15:
                return FunctionLibrary.tnk(args[0]);
            case 16:
                return FunctionLibrary.tnj(args[0]);
            case 17:
                // This is the two-string overload of tnc; case 1 calls the one-string overload.
                return FunctionLibrary.tnc(args[0], args[1]);
        }
        // The switch covers every index 0 to 17 that the table holds, so a label found in the
        // table returns before this line.
        return null;
    }
}
