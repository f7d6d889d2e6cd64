// Written from its callers (SparklineGroup, the xlsx sparkline reader WorksheetXmlReader.SparklineGroups, XlsWorksheet
// SparklineGroups, ISparklineList): a sheet's sparkline group as the sheet lists it. The built callers
// only hold and cast the groups (the writers cast them to SparklineGroup, the one implementation), so it declares
// no members of its own.
namespace MellaRio.Core.Spreadsheet
{
    public interface ISparklineGroup
    {
    }
}
