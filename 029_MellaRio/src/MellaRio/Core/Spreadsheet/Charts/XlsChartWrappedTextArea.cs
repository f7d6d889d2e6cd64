// Written from its callers (XlsChart.ParseChartRecords: a ChartWrapper record whose inner record is a Text
// record starts a text area): a chart text area (ATTACHEDLABEL) read from records wrapped in FrtWrapper records
// (MS-XLS 2.4.130, a non-FRT record carried as an FRT one). The block is read with its records unwrapped, from the
// Text record to the End that closes it, as XlsChartTextArea reads a plain one; it is written back unwrapped, in the
// place its link type gives (title, data label).
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartWrappedTextArea : XlsChartTextArea
    {
        internal XlsChartWrappedTextArea(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos)
            : base(application, parent)
        {
            List<BiffRecordRaw> block = new List<BiffRecordRaw>();
            block.Add(Unwrap(records[pos++]));
            int depth = 0;
            while (pos < records.Count)
            {
                BiffRecordRaw record = Unwrap(records[pos]);
                if (depth == 0 && (block.Count > 1 || record.TypeCode != TBIFFRecord.Begin))
                    break;
                if (record.TypeCode == TBIFFRecord.Begin)
                    depth++;
                else if (record.TypeCode == TBIFFRecord.End)
                    depth--;
                block.Add(record);
                pos++;
            }
            Parse(block, 0);
        }

        private static BiffRecordRaw Unwrap(BiffRecordRaw record)
        {
            WrapperRecord wrapper = record as WrapperRecord;
            return wrapper != null ? wrapper.InnerRecord() : record;
        }
    }
}
