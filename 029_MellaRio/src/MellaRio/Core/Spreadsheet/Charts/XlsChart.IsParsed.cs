// Written from its callers (XlsChart.ParseData/ParseChartRecord read a chart substream, XlsChart.CollectSeriesRecords
// SerializeDataToList writes one): the sheet-level records of a chart substream (MS-XLS 2.1.7.20.1 CHARTSHEETCONTENT):
// the protection records (2.4.207 Protect, 2.4.180 ObjProtect, 2.4.245 ScenarioProtect, 2.4.191 Password), the window's
// Scl and the DIMENSIONS as read, the parsed flag, and the parts the writer takes from the records as read (cfn): the
// header/footer pictures (HFPicture) and the drawing objects (OBJECTS: MsoDrawing, Obj, TxO, Continue ... up to Units;
// the parse makes no shapes of them), and the VBA code name (CodeName). A chart made in memory has no records as read,
// so it writes no pictures or drawing objects.
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart
    {
        // the Scl record of the chart sheet's window (WINDOW = Window2 [PLV] [Scl]); the chart's own Scl, inside the
        // Chart block, is chartWrapper
        private ChartWrapperRecord m_windowZoom;

        // the chart substream has been read
        internal bool IsParsed { get; set; }

        private void ParseWindowZoom(ChartWrapperRecord record)
        {
            m_windowZoom = record;
        }

        // The DIMENSIONS of a chart sheet is made again when it is written (SerializeDataToList: from its series), so
        // nothing of the one read is kept.
        private void ParseDimensions(DimensionsRecord3 record)
        {
        }

        // PROTECT: fLock, the sheet is protected
        private void cgq(ProtectRecord record)
        {
            isProtected = record.IsProtected;
            if (isProtected)
                InnerProtection |= SheetProtectionType.Content;
        }

        // OBJPROTECT: fLockObj, the objects of the sheet are protected
        private void cgq(ObjectProtectRecord record)
        {
            if (record.IsProtected())
                InnerProtection |= SheetProtectionType.Objects;
        }

        // SCENPROTECT: fScenProtect
        private void cgq(ScenProtectRecord record)
        {
            if (record.ScenarioProtected)
                InnerProtection |= SheetProtectionType.Scenarios;
        }

        // PASSWORD: the hash of the sheet's protection password
        private void cgq(PasswordRecord record)
        {
            Password = record;
        }

        // The protection read passes the chart's option rule, as the Protection setter applies it to a value set.
        private void PrepareProtection()
        {
            if (InnerProtection != SheetProtectionType.None)
                InnerProtection = PrepareProtectionOptions(InnerProtection);
        }

        // PROTECTION = [Protect] [ScenarioProtect] [ObjProtect] [Password]. A chart sheet has no scenarios (Protection
        // drops the flag), so it writes no ScenarioProtect.
        private void SerializeProtection(RecordArrayList records, bool isChartSheet)
        {
            SheetProtectionType protection = InnerProtection;
            ProtectRecord protect = (ProtectRecord)RecordFactory.CreateRecord(TBIFFRecord.Protect);
            protect.IsProtected = (protection & SheetProtectionType.Content) != 0;
            records.Add(protect);
            if (protection == SheetProtectionType.None)
                return;

            if (!isChartSheet)
            {
                ScenProtectRecord scenarios = (ScenProtectRecord)RecordFactory.CreateRecord(TBIFFRecord.ScenProtect);
                scenarios.ScenarioProtected = (protection & SheetProtectionType.Scenarios) != 0;
                records.Add(scenarios);
            }

            ObjectProtectRecord objects = (ObjectProtectRecord)RecordFactory.CreateRecord(TBIFFRecord.ObjectProtect);
            objects.SetProtected((protection & SheetProtectionType.Objects) != 0);
            records.Add(objects);

            if (Password.PasswordHash != 0)
                records.Add(Password);
        }

        // *HFPicture, as read
        private void SerializeHeaderFooterPictures(RecordArrayList records)
        {
            int nesting = 0;
            foreach (BiffRecordRaw record in cfn)
            {
                if (record.TypeCode == TBIFFRecord.BOF)
                    nesting++;
                else if (record.TypeCode == TBIFFRecord.EOF)
                    nesting--;
                else if (nesting == 1 && record.TypeCode == TBIFFRecord.HeaderFooterImage)
                    records.Add((BiffRecordRaw)record.Clone());
            }
        }

        // OBJECTS, as read: from the first MsoDrawing to the Units record of the chart substream (objects that are
        // substreams of their own, BOF to EOF, go along whole)
        private void SerializeMsoDrawings(RecordArrayList records)
        {
            if (m_iMsoStartIndex < 0)
                return;

            int nesting = 0;
            for (int i = m_iMsoStartIndex; i < cfn.Count; i++)
            {
                BiffRecordRaw record = cfn[i];
                if (nesting == 0 && (record.TypeCode == TBIFFRecord.ChartUnits || record.TypeCode == TBIFFRecord.EOF))
                    break;
                if (record.TypeCode == TBIFFRecord.BOF)
                    nesting++;
                else if (record.TypeCode == TBIFFRecord.EOF)
                    nesting--;
                records.Add((BiffRecordRaw)record.Clone());
            }
        }

        // [CodeName]: the sheet's VBA code name, read by ParseChartRecord
        private void SerializeMacrosSupport(RecordArrayList records)
        {
            if (m_strCodeName == null)
                return;

            CodeNameRecord codeName = (CodeNameRecord)RecordFactory.CreateRecord(TBIFFRecord.CodeName);
            codeName.Text = m_strCodeName;
            records.Add(codeName);
        }
    }
}
