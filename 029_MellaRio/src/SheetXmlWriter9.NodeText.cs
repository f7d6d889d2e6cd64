using System;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter9
{
#if MELLARIO_SHEETMODEL_UNUSED // the series list of the chart SheetModel (SheetCell, out with it), reached by nothing built; no file calls it
    private static string JoinRecordTexts(Worksheet2 worksheet) {
        StringBuilder builder = new StringBuilder();
        string sequenceArrayDelimiter = "";
        foreach (SheetCell arrayConstValue in worksheet.Cells()) {
            builder.Append(sequenceArrayDelimiter);
            AppendNodeText(arrayConstValue.FormulaObject(), builder);
            sequenceArrayDelimiter = RecordTableEnumerator.b("", 17);
        }

        if (builder.Length > 0) {
            return builder.ToString();
        }

        return null;
    }
#endif

    private static void AppendNodeText(IRecordProperties node, StringBuilder builder) {
        ValueKind4 gettingTokenType = default(ValueKind4);
        if (node == null) {
            return;
        }

        gettingTokenType = node.Owner();
        switch (gettingTokenType) {
            case ValueKind4.Reference:
            case ValueKind4.Area:
            case ValueKind4.Reference3D:
                builder.Append(GetNodeText(node));
                break;
        }
    }

    private static string GetNodeText(IRecordProperties node) {
        string title = node.Title();
        return ExpandReferenceText(title);
    }

    private static string ExpandReferenceText(string reference) {
        string result = "";
        string separator = "";
        string sheetName = "";
        string[] splitRangeArray;
        string[] cellNames;
        int ic = 0;

        if (!reference.StartsWith(RecordTableEnumerator.b("", 7))) {
            return reference;
        }

        reference = reference.Substring(1);
        reference = reference.Replace(RecordTableEnumerator.b("", 7), "");
        if (reference.IndexOf(RecordTableEnumerator.b("", 7)) >= 0) {
            splitRangeArray = reference.Split('!');
            sheetName = splitRangeArray[0];
            cellNames = splitRangeArray[1].Split(':');
            result = "";
            separator = "";
            for (ic = 0; ic < cellNames.Length; ic++) {
                result += separator + sheetName + RecordTableEnumerator.b("", 7) + cellNames[ic];
                separator = RecordTableEnumerator.b("", 7);
            }

            return result;
        }
        else {
            return reference;
        }
    }
}
