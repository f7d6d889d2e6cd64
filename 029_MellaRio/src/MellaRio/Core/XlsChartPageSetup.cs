// Written from its callers (XlsChart: the chart sheet's page setup made with the chart, read from the
// chart substream at its HEADER record, written back, cloned; the xlsx chart writers' pageSetup): a chart sheet's
// page setup, the page setup every sheet has (XlsPageSetupBase) with nothing of its own. A clone shares the
// setup's records with its source until either changes them (no deep copy exists for XlsPageSetupBase).
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core
{
    public interface IChartPageSetup : MellaRio.Core.Interfaces.IPageSetupBase
    {
    }
}

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartPageSetup : XlsPageSetupBase, IChartPageSetup
    {
        internal XlsChartPageSetup(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // reads the page setup records from pos on; pos is left on the first record after them
        internal XlsChartPageSetup(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos)
            : base(application, parent)
        {
            int last = Parse(records, pos);
            pos = last < records.Count ? last + 1 : last;
        }

        internal XlsChartPageSetup Clone(object parent)
        {
            XlsChartPageSetup copy = (XlsChartPageSetup)MemberwiseClone();
            copy.SetParent(parent);
            copy.FindParents();
            return copy;
        }
    }
}

namespace MellaRio.Charts
{
    public class ChartPageSetup : MellaRio.Core.Spreadsheet.Charts.XlsChartPageSetup
    {
        internal ChartPageSetup(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal ChartPageSetup(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos)
            : base(application, parent, records, ref pos)
        {
        }
    }
}
