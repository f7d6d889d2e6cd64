// Written from its callers: a cell range read from the next cell record of a BIFF reader
// (XlsRange(application, parent, reader)), and the formula cell's name bindings made again (XlsRange.Refresh).
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange
    {
        // The reader stands at a cell record: the range becomes that cell (as from a list of records).
        internal void LoadFromRecord(BiffRecordReader2 reader)
        {
            BiffRecordRaw[] records = new BiffRecordRaw[] { reader.ReadRecord() };
            int index = 0;
            LoadFromRecords(records, ref index);
        }

        // Hooks the cell to the NameIndexChanged events of every name its formula uses (UpdateFormulaTokens binds
        // all names when both indexes are -1), so the tokens follow the names when they are renumbered.
        private void ReadFormulaRecord(FormulaRecord record)
        {
            Ptg[] ptgs = record.Tokens();
            if (ptgs == null)
                return;
            ParseFormulaTokens(ptgs, -1, -1, false);
        }
    }
}
