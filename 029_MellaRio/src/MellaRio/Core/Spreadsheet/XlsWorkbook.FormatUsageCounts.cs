// Written from its callers: XlsWorkbook.ConvertRecord GetSheetNameByReference (the name of a sheet of this
// workbook an EXTERNSHEET entry points at), the file-load constructor of XlsWorkbook.InitializeCollections (the chart sheets list) and
// StyleCollection.2 (how many times each format index was registered: index -> count).
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook
    {
        internal Dictionary<int, int> FormatUsageCounts = new Dictionary<int, int>();

        // MS-XLS 2.5.173 XTI: itabFirst/itabLast are tab indexes of this workbook's sheets; 0xFFFE is a reference to
        // the workbook itself and 0xFFFF a deleted sheet: no sheet name, as the callers read null (#REF!).
        private string GetLocalSheetName(ExternSheetRecord.ExternSheetEntry entry)
        {
            int firstTab = entry.FirstTab();
            int lastTab = entry.LastTab();
            if (firstTab >= objects.Count || lastTab >= objects.Count)
                return null;

            string name = objects[firstTab].Name;
            if (lastTab != firstTab)
                name += ":" + objects[lastTab].Name;
            return name;
        }

        // The chart sheets of the loaded file (the factory makes every chart sheet a ChartSheet), for Chartsheets.
        private void UpdateChartSheet()
        {
            chartSheets.Clear();
            foreach (IChart chart in charts)
            {
                ChartSheet chartSheet = chart as ChartSheet;
                if (chartSheet != null)
                    chartSheets.Add(chartSheet);
            }
        }
    }
}
