/*
 * Base class for a BIFF record whose data continues in later records. When loaded, it appends the
 * data of the records the reader yields to Data and keeps the boundaries between the pieces in
 * RecordOffsets. Serialize writes a four-byte header and the data. When an encryptor is given,
 * each piece is encrypted with its own stream position. A RecordChunkWriter created in
 * InfillInternalData can replace the header's length value through its Flushed event. FillRecord
 * must set Reader before DecryptRecords runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio;

[CLSCompliant(false)]
internal abstract class RecordTable3 : RawDataRecord, ICloneable
{
    protected BiffRecordReader Reader;

    private RecordChunkWriter tracker;

    /// <summary>
    /// Throws until InfillInternalData has created the tracker.
    /// </summary>
    protected RecordChunkWriter Tracker
    {
        get
        {
            if (tracker == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
            return tracker;
        }
    }

    protected internal List<int> RecordOffsets = new List<int>();

    /// <summary>
    /// -1 means the tracker has not flushed, so Serialize writes m_iLength instead.
    /// </summary>
    private int lengthPosition = -1;

    protected RecordTable3()
    {
    }

    protected RecordTable3(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    protected RecordTable3(int length) : base(length)
    {
    }

    public override void AfterDataLoaded()
    {
        DecryptRecords();
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        AutoGrowData = true;
        tracker = CreateTracker();
    }

    protected virtual RecordChunkWriter CreateTracker()
    {
        RecordChunkWriter writer = new RecordChunkWriter(this);
        writer.Flushed += OnTrackerFlushed;
        return writer;
    }

    public override int FillRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
    {
        // Starts a new list on each load, so boundaries from an earlier load are not kept.
        this.RecordOffsets = new List<int>();
        Reader = new BiffRecordReader(reader, decryptor, provider);
        return base.FillRecord(reader, provider, decryptor, buffer);
    }

    public override int Serialize(BinaryWriter writer, IEncryptor encryptor, int streamPosition)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        ((RawDataRecord)(this)).PrepareForSave(ExcelVersion.Version97to2003);
        if (m_iLength < 0)
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 15));
        }
        // The header is a 2-byte code and a 2-byte length, which is why streamPosition advances by
        // 4.
        writer.Write((ushort)m_iCode);
        if (lengthPosition >= 0)
        {
            writer.Write((ushort)lengthPosition);
        }
        else
        {
            writer.Write((ushort)this.m_iLength);
        }
        streamPosition += 4;
        if (Data.Length < m_iLength)
        {
            throw new ApplicationException(RecordTableEnumerator.b("ࠀ㕂垄缆腈ੈొ܌ⵎ༐", 15) + base.GetType().Name);
        }
        if (encryptor != null)
        {
            int offset = StartDecodingOffset;
            int count = RecordOffsets.Count;
            ByteArrayDataProvider provider = new ByteArrayDataProvider(Data);
            // Adds m_iLength as the last boundary and encrypts each piece at its own position,
            // skipping 4 bytes between pieces. For example, with StartDecodingOffset 0, offsets
            // [10], length 20 and position 4, it encrypts 0..10 at position 4, then 14..20 at
            // position 18.
            if (count > 0)
            {
                RecordOffsets.Add(m_iLength);
                count++;
                int start = StartDecodingOffset;
                for (int index = 0; index < count; index++)
                {
                    int end = this.RecordOffsets[index];
                    int length = end - start;
                    encryptor.Encrypt(provider, start, length, streamPosition);
                    streamPosition += length + 4;
                    start = end + 4;
                }
            }
            else
            {
                // With no boundaries, everything after StartDecodingOffset is encrypted in one
                // call, at the position shifted by that offset.
                encryptor.Encrypt(provider, offset, m_iLength - offset, (streamPosition + offset));
            }
        }
        writer.Write(Data, 0, m_iLength);
        // The return value counts the header bytes as well as the data.
        return 4 + m_iLength;
    }

    /// <summary>
    /// RecordOffsets starts with Data.Length and gains the running end of each appended piece. For
    /// example, with 8 bytes of data and records of 4 and 6 bytes, it becomes [8, 12, 18] and Data
    /// grows to 18 bytes. Returns true when at least one record was appended.
    /// </summary>
    protected virtual bool DecryptRecords()
    {
        if (Reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        Reader.MarkStart();
        int num = Data.Length;
        this.RecordOffsets.Clear();
        RecordOffsets.Add(num);
        ((IEnumerator)Reader).Reset();
        int num2;
        List<byte[]> list = this.CollectRecordData(out num2, ref num);
        int num3 = list.Count;
        if (num3 > 0)
        {
            byte[] array = new byte[num2 + m_iLength];
            Buffer.BlockCopy(Data, 0, array, 0, m_iLength);
            int position = m_iLength;
            for (int index = 0; index < num3; index++)
            {
                byte[] part = list[index];
                int partLength = part.Length;
                Buffer.BlockCopy(part, 0, array, position, partLength);
                position += partLength;
            }
            Data = array;
        }
        return num3 > 0;
    }

    /// <summary>
    /// offset advances by the byte count of each record, and the result is recorded after that
    /// record; totalLength is the sum of those counts.
    /// </summary>
    protected System.Collections.Generic.List<byte[]> CollectRecordData(out int totalLength, ref int offset)
    {
        ((IEnumerator)Reader).Reset();
        System.Collections.Generic.List<byte[]> list = new System.Collections.Generic.List<byte[]>();
        totalLength = 0;
        while (((IEnumerator)Reader).MoveNext())
        {
            int num = this.AddRecordData(list, this.Reader.GetCurrentRecord());
            offset += num;
            totalLength += num;
            this.RecordOffsets.Add(offset);
        }
        return list;
    }

    /// <summary>
    /// Subclasses can override this to store other bytes. The returned count is what
    /// CollectRecordData uses to advance the offsets.
    /// </summary>
    protected virtual int AddRecordData(System.Collections.Generic.List<byte[]> dataList, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
    {
        if (dataList == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ࠀ㕂垄缆腈ੈొ܌ⵎ༐", 14));
        }
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ࠀ㕂垄缆腈ੈొ܌ⵎ༐", 14));
        }
        byte[] data = record.Data;
        dataList.Add(data);
        return data.Length;
    }

    protected virtual void OnTrackerFlushed(object sender, System.EventArgs e)
    {
        // Unsubscribes, so only the first flush sets lengthPosition.
        RecordChunkWriter writer = (RecordChunkWriter)sender;
        writer.Flushed -= OnTrackerFlushed;
        lengthPosition = writer.Position;
    }

    protected void TrackRecordId(MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordId)
    {
        Reader.TrackRecordId(recordId);
    }

    public override object Clone()
    {
        RecordTable3 obj = (RecordTable3)base.Clone();
        obj.RecordOffsets = ArrayCloner.CloneList<int>(this.RecordOffsets);
        return obj;
    }
}
