// Written from its callers: the font underline text the workbook writer (WorksheetXmlWriter2.WriteFont and the
// differential font) writes for an underline kind, the reverse of ParseKindOf (the same five texts, read in the same order).
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    internal static string ToKeyword(MellaRio.FontUnderlineType kind)
    {
        switch (kind)
        {
            case MellaRio.FontUnderlineType.Single:
                return RecordTableEnumerator.b("", 7);
            case MellaRio.FontUnderlineType.SingleAccounting:
                return RecordTableEnumerator.b("", 7);
            case MellaRio.FontUnderlineType.Double:
                return RecordTableEnumerator.b("", 7);
            case MellaRio.FontUnderlineType.DoubleAccounting:
                return RecordTableEnumerator.b("", 7);
            case MellaRio.FontUnderlineType.None:
                return RecordTableEnumerator.b("", 7);
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 7));
        }
    }
}
