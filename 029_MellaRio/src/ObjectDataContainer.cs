/*
 * Collects the BIFF records that belong to a drawing's client-data entry. Built from a record
 * provider, or refilled by Reset from Context(), it copies the supplied records and drops any run
 * of NoteRecord entries at the end. WriteContent writes no bytes itself: it reports a length of 0
 * and hands its offset and record list to the caller's lists, so the caller can emit the records
 * at that position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[MsoRecordsAttribute(MsoRecords.msofbtClientData)]
internal partial class ObjectDataContainer : EscherRecord
{
    #region Properties

    [SpecialName]
    public ObjRecord2 ClientData()
    {
        // Only the first record counts; null is returned when the list is empty or starts with
        // another record type.
        if (anmm.Count > 0 && anmm[0] is ObjRecord2)
        {
            return (ObjRecord2)anmm[0];
        }

        return null;
    }

    [SpecialName]
    public BiffRecordRaw[] Records()
    {
        if (anmm == null)
        {
            return null;
        }

        // ToArray returns a new array, so changes to it don't alter the list.
        return anmm.ToArray();
    }
    #endregion

    #region Constructors
    public ObjectDataContainer(EscherRecord parent) : base(parent) 
    {
        anmm = new List<BiffRecordRaw>(); 
    }

    public ObjectDataContainer(EscherRecord parent, byte[] data, int iOffset) 
        : base(parent, data, iOffset) 
    {
        anmm = new List<BiffRecordRaw>();
    }

    public ObjectDataContainer(EscherRecord parent, byte[] data, int iOffset, BiffRecordProvider getRecordsArray) 
        : base(parent, data, iOffset, getRecordsArray) 
    {
        anmm = new List<BiffRecordRaw>();

        BiffRecordRaw[] olds = getRecordsArray();

        if (olds == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 13));
        }

        anmm.Clear();
        anmm.AddRange(olds);

        // Walks back from the end, removing notes until the first other record: [Obj, Note, Note]
        // becomes [Obj], while a note in the middle stays.
        int state = anmm.Count - 1;

        while (state >= 0)
        {
            if (!(anmm[state] is NoteRecord))
            {
                break;
            }

            anmm.RemoveAt(state);
            --state;
        }
    }
    #endregion

    #region Methods

    #region Public

    public override void WriteContent(System.IO.Stream arrData, int offset, List<int> arrOffsetPos, List<List<BiffRecordRaw>> arrIMDATA)
    {
        m_iLength = 0;

        if (arrOffsetPos == null)
        {
            return;
        }

        if (arrIMDATA == null)
        {
            return;
        }

        // m_iLength is 0 here, so the recorded position is just offset. Both lists grow together,
        // keeping each offset paired with its record list.
        arrOffsetPos.Add(m_iLength + offset);
        arrIMDATA.Add(anmm);
    }

    public override void WriteContent(System.IO.Stream arrData)
    {
    }
    #endregion

    #region Protected

    protected override object CloneImpl()
    {
        ObjectDataContainer retval = (ObjectDataContainer)base.CloneImpl();

        retval.anmm = ArrayCloner.CloneBiffRecordList(anmm);

        return retval;
    }
    #endregion

    public override void Reset()
    {
        BiffRecordRaw[] olds = Context();

        if (olds == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 5));
        }

        anmm.Clear();

        anmm.AddRange(olds);

        // Same trailing-note trim as the provider constructor.
        int index = anmm.Count - 1;

        while (index >= 0)
        {
            if (!(anmm[index] is NoteRecord))
            {
                break;
            }

            anmm.RemoveAt(index);
            index--;
        }
    }

    #region Private
    public void AddRecord(BiffRecordRaw record)
    {
        anmm.Add(record);
    }

    public void AddRecords(ICollection<BiffRecordRaw> records)
    {
        anmm.AddRange(records);
    }

    public void AddRecordItems(IList records)
    {
        int index = 0;
        int count = records.Count;

        for (; index < count; ++index)
        {
            // The as cast adds null for any item that isn't a BiffRecordRaw.
            anmm.Add(records[index] as BiffRecordRaw);
        }
    }
    #endregion
    #endregion
}
