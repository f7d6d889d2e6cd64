/*
 * Holds Packet records in an ArrayList kept in ascending order of GetPayloadLength(), which serves
 * as each record's key. GetOrAddRecord inserts records at their sorted position, and FindRecord
 * and IndexOfKeyRange depend on that order. SetValue and GetValue read and write fields through
 * the record located for a key. A ValueMap store is created lazily alongside the records.
 */
using System;
using System.Collections;

internal partial class SortedRecordList2
{
    /// <summary>
    /// Must stay sorted by key with no duplicate keys; GetOrAddRecord expects a new Packet(n) to
    /// report n from GetPayloadLength().
    /// </summary>
    internal ArrayList Records;
    internal ValueMap m_store;

    internal ValueMap GetStore()
    {
        if (m_store == null)
        {
            m_store = new ValueMap();
        }

        return m_store;
    }

    internal SortedRecordList2()
    {
        Records = new ArrayList();
    }

    /// <summary>
    /// Replaces any existing records with a copy of every source record, each a new Packet built
    /// with the source's key and then filled by Packet.CopyFrom.
    /// </summary>
    internal void CopyFrom(SortedRecordList2 table)
    {
        Records = new ArrayList(table.Records.Count);
        for (int i = 0; i < table.Records.Count; i++)
        {
            Packet row = (Packet)table.Records[i];
            Packet newRow = new Packet(row.GetPayloadLength());
            this.Records.Add(newRow);
            newRow.CopyFrom(row);
        }
    }

    internal int LastKey
    {
        get
        {
            // An empty list reports 0, which cannot be told apart from a record whose key is 0.
            if (Records.Count == 0)
                return 0;

            return ((Packet)Records[Records.Count - 1]).GetPayloadLength();
        }
    }

    internal int FirstKey
    {
        get
        {
            if (Records.Count == 0)
                return 0;

            return ((Packet)Records[0]).GetPayloadLength();
        }
    }

    internal bool HasRecords
    {
        get
        {
            return Records.Count != 0;
        }
    }

    /// <summary>
    /// Scans in order and returns the index of the first record with a key in [nMinRecord,
    /// nMaxRecord]. It stops early at the first key above the maximum, because the list is sorted.
    /// For example, with keys 2, 5 and 9 and a range of 6..8, the scan returns -1 when it reaches
    /// 9.
    /// </summary>
    internal int IndexOfKeyRange(int nMinRecord, int nMaxRecord)
    {
        if (Records.Count == 0)
            return -1;

        for (int nRow = 0; nRow < Records.Count; nRow++)
        {
            Packet row = (Packet)Records[nRow];
            if (row.GetPayloadLength() > nMaxRecord)
                return -1;

            if (row.GetPayloadLength() >= nMinRecord)
                return nRow;
        }

        return -1;
    }

    internal Packet FindRecord(int nRow)
    {
        if (Records.Count == 0)
            return null;

        int nMin = 0;
        int nMax = Records.Count - 1;
        int nMid = 0;
        // Checking the last record first answers keys equal to or beyond the end without running
        // the binary search.
        Packet row = (Packet)Records[nMax];
        if (row.GetPayloadLength() == nRow)
            return row;

        if (row.GetPayloadLength() < nRow)
            return null;

        while (nMin <= nMax)
        {
            nMid = (nMin + nMax) / 2;
            row = (Packet)Records[nMid];
            if (row.GetPayloadLength() == nRow)
                return row;

            if (row.GetPayloadLength() < nRow)
                nMin = nMid + 1;
            else
                nMax = nMid - 1;
        }

        return null;
    }

    internal object GetValue(int nRow, int nCol)
    {
        Packet row = FindRecord(nRow);
        if (row != null)
        {
            return row.ReadObjectAt(nCol);
        }

        return null;
    }

    /// <summary>
    /// Returns the existing record for the key or creates one at its sorted position. A key beyond
    /// the current last key is appended directly.
    /// </summary>
    internal Packet GetOrAddRecord(int nRow)
    {
        if (Records.Count == 0)
        {
            Packet firstRow = new Packet(nRow);
            Records.Add(firstRow);
            return firstRow;
        }

        int nMin = 0;
        int nMax = Records.Count - 1;
        int nMid = 0;
        Packet row = (Packet)Records[nMax];
        if (row.GetPayloadLength() == nRow)
            return row;

        if (row.GetPayloadLength() < nRow)
        {
            Packet lastRow = new Packet(nRow);
            Records.Add(lastRow);
            return lastRow;
        }

        while (nMin <= nMax)
        {
            nMid = (nMin + nMax) / 2;
            row = (Packet)Records[nMid];
            if (row.GetPayloadLength() == nRow)
                return row;

            if (row.GetPayloadLength() < nRow)
                nMin = nMid + 1;
            else
                nMax = nMid - 1;
        }

        Packet newRow = new Packet(nRow);
        // After a miss, nMid is the last record probed. For example, inserting 6 into keys 2, 5
        // and 9 probes 5 and then 9; since 9 is at least 6, the new record is inserted at index 2,
        // giving 2, 5, 6, 9.
        if (row.GetPayloadLength() >= nRow)
            Records.Insert(nMid, newRow);
        else
            Records.Insert(nMid + 1, newRow);

        return newRow;
    }

    /// <summary>
    /// Creates the record when the key is absent, so a write never fails for lack of a row.
    /// </summary>
    internal void SetValue(int nRow, int nColumn, object objValue)
    {
        Packet row = GetOrAddRecord(nRow);
        row.WriteField(nColumn, objValue);
    }
}
