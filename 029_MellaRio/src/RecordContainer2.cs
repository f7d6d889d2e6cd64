using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// base class for records holding other records
/// </summary>
[CLSCompliant(false)]
abstract class RecordContainer2 : EscherRecord
{
    #region Fields
    private List<EscherRecord> m_lstRecords = new List<EscherRecord>();
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">parent record</param>
    public RecordContainer2(EscherRecord parent)
        : base(parent)
    {
    }

    /// <summary>
    /// creates a new RecordContainer2 from an already created byte array, stating at the specified 
    /// position
    /// </summary>
    /// <param name="data">byte array containing record data</param>
    /// <param name="pos">start position in the array</param>
    public RecordContainer2(EscherRecord parent, byte[] data, int pos)
        : base(parent, data, pos)
    {
    }

    /// <summary>
    /// creates a new RecordContainer2 from an already created byte array, stating at the specified 
    /// position
    /// </summary>
    /// <param name="data">byte array containing record data</param>
    /// <param name="pos">start position in the array</param>
    /// <param name="provider">data provider for existing record</param>
    public RecordContainer2(EscherRecord parent, byte[] data, int pos, BiffRecordProvider provider)
        : base(parent, data, pos, provider)
    {
    }

    #endregion

    #region Methods
    /// <summary>
    /// Reads child records until the record length is consumed
    /// </summary>
    private void Parse(Stream stream, int length)
    {
        long streamEnd = stream.Position + m_iLength;
        EscherRecord record;
        while (streamEnd > stream.Position)
        {
            if (Context == null)
                record = RecordRegistry.ReadRecord(this, stream);
            else
                record = RecordRegistry.ReadRecord(this, stream, Context);
            m_lstRecords.Add(record);
        }
    }

    /// <summary>
    /// Adds EscherRecord object into collection
    /// </summary>
    public void AddChild(EscherRecord record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        m_lstRecords.Add(record);
    }

    /// <summary>
    /// Adds collection of EscherRecord objects into collection
    /// </summary>
    public void AddChildren(ICollection<EscherRecord> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");
        m_lstRecords.AddRange(records);
    }

    /// <summary>
    /// records managed by the object
    /// </summary>
    public EscherRecord[] ToChildArray()
    {
        return m_lstRecords.ToArray();
    }

    /// <summary>
    /// records managed by the object
    /// </summary>
    internal List<EscherRecord> GetChildList()
    {
        return m_lstRecords;
    }

    /// <summary>
    /// Reads child records from the stream
    /// </summary>
    /// <param name="stream"></param>
    public override void WriteContent(Stream stream)
    {
        Parse(stream, 0);
    }

    public override void WriteContent(Stream stream, int pos, List<int> recordsCount, List<List<BiffRecordRaw>> arrRecors)
    {
        long before = stream.Position;

        int count = m_lstRecords.Count;
        for (int i = 0; i < count; i++)
        {
            EscherRecord record = m_lstRecords[i];
            record.WriteWithHeader(stream, (int)stream.Position, recordsCount, arrRecors);
        }

        m_iLength = (int)(stream.Position - before);
    }

    /// <summary>
    /// Overrides
    /// </summary>
    /// <returns></returns>
    protected override object CloneImpl()
    {
        RecordContainer2 retVal = (RecordContainer2)base.CloneImpl();
        if (retVal.m_lstRecords != null)
        {
            int count = m_lstRecords.Count;
            List<EscherRecord> lstTemp = new List<EscherRecord>(count);

            for (int i = 0; i < count; i++)
            {
                EscherRecord record = m_lstRecords[i].CloneWithParent(retVal);
                lstTemp.Add(record);
            }

            retVal.m_lstRecords = lstTemp;
        }

        return retVal;
    }
    #endregion

}
