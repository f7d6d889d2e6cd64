using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// MulRK is used to store a row of real numbers compactly. The row index is stored once,
/// and shared by all the RK values in the record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.MulRK)]
internal partial class MulRkRecord : ChartCoordinateRecordBase, BiffRecord4
{
	#region Import
	/// <summary>
	/// One RK value (u16 XF and RK) in MulRk
	/// </summary>
	[CLSCompliant(false)]
	internal class RkEntry
	{
		private ushort xfIndex;
		private int rkValue;

		private RkEntry() {}
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="ixfe">XF index of the cell.</param>
		/// <param name="rk">Encoded RK value.</param>
		public RkEntry(ushort ixfe, int rk)
		{
			xfIndex = ixfe;
			rkValue = rk;
		}
		public ushort XfIndex
		{
			get {return xfIndex;}
			set {xfIndex = value;}
		}
		public int RkValue
		{
			get {return rkValue;}
			set {rkValue = value;}
		}
		/// <summary>
		/// Converts integer to real, because we store integer value as real when it is decoded.
		/// </summary>
		public double Number
		{
			get
			{
				bool integer, divide100;
				double dbl;
				long lval;

				integer = (rkValue & 0x02) == 0x02;
				divide100 = (rkValue & 0x01) == 0x01;
				lval = rkValue >> 2;
				if (integer) // this is an integer
				{
					dbl = lval;
				}
				else
				{
                    unchecked
                    {
                        dbl = DoubleBitsConverter.BitsToDouble(lval << 34);
                    }
				}
                if (divide100)
                    return dbl / 100;
                return dbl;
			}
		}
	}
	#endregion

	private int lastRow;
	private List<RkEntry> cells;

	public MulRkRecord()
	{
	}

	#region Properties

	public int FirstRow
	{
		get { return secondValue; }
		set { secondValue = value; }
	}

	public int LastRow
	{
		get { return lastRow; }
		set { lastRow = value; }
	}

	public List<RkEntry> Cells
	{
		get { return cells; }
		set { cells = value; }
	}

	public override int MinimumRecordSize
	{
		get { return 6; }
	}

	public int Row
	{
		get { return 6; }
	}

	public TBIFFRecord RecordType
	{
		get { return TBIFFRecord.RK; }
	}

	#endregion

	#region Protected members

	protected override void ReadExtraData(DataProvider provider, int offset, ExcelVersion version)
	{
		offset -= 2;

	    int dataLen = Length - 6;

        if (version != ExcelVersion.Version97to2003)
            dataLen -= 6;

        dataLen /= 6;
        cells = new List<RkEntry>(dataLen);

        if (Length % 6 != 0)
            throw new TableLoadException();

		// copy the raw data
		int p = offset;
		int xfCounter = 0;
		while (xfCounter < dataLen) 
		{
			RkEntry rk = new RkEntry(provider.ReadUInt16(p), provider.ReadInt32(p + 2));
			cells.Add(rk);
			xfCounter++;
			p += 6;
		}       

        if (version == ExcelVersion.Version97to2003)
            lastRow = provider.ReadUInt16(p);
        else
        {
            lastRow = provider.ReadInt32(p);                                        
        }			
	}

	protected override void WriteExtraData(DataProvider provider, int offset, ExcelVersion version)
	{
        m_iLength = this.GetStoreSize(version);

		offset -= 2;

	    int count = cells.Count;

		// copy the data to its destination
		int xfCounter = 0;			
		while (xfCounter < count) 
		{
			RkEntry rk = cells[xfCounter];
            
			provider.WriteUInt16(offset, rk.XfIndex);
			provider.WriteInt32(offset + 2, rk.RkValue);
			xfCounter++;
			offset += 6;
        }

        if (version == ExcelVersion.Version97to2003)
            provider.WriteUInt16(offset, (ushort)lastRow);
        else
        {
            provider.WriteInt32(offset, lastRow);
        }
	}

    public override int GetStoreSize(ExcelVersion version)
    {
        int dataLength = cells.Count * 6 + 6;

        if (version != ExcelVersion.Version97to2003)
        {
            dataLength += 6;
        }       

        return dataLength;
    }

    public int GetHeaderSize(ExcelVersion version)
    {
        int headerSize = 14;

        if (version != ExcelVersion.Version97to2003)
        {
            headerSize += 4;
        }

        return headerSize;
    }
	#endregion

	#region Public members
    /// <summary>
    /// Merges a record into this MulRk record.
    /// </summary>
    /// <param name="sourceRecord"></param>
    public void Add(BiffRecord3 sourceRecord)
    {
        if (sourceRecord.TypeCode == TypeCode)
	        CopyFrom((MulRkRecord)sourceRecord);
        else
            UpsertCell(sourceRecord);
    }
    private void CopyFrom(MulRkRecord record)
    {
        if (record == null)
            throw new ArgumentNullException("record");
        // check bounds            
        if (record.FirstValue != firstValue)
            throw new ArgumentOutOfRangeException("record", "Record is outside row.");

        // Record follows this record
        if (record.FirstRow == LastRow + 1)
        {
            lastRow = record.LastRow;
            cells.AddRange(record.cells);
            return;
        }
        // Record precedes this record
        if (record.LastRow + 1 != FirstRow)
            throw new ArgumentException("Record is not right after this record in sheet.");

        secondValue = record.secondValue;
        cells.InsertRange(0, record.cells);
    }
	/// <summary>
	/// Updates one entry. Creates, appends or prepends the entry, depending on the
	/// row and column indexes
	/// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Source not RK, entry does not belong here or ranges do not touch.
    /// </exception>
    public void UpsertCell(BiffRecord3 record)
    {
	    // Validate source
	    if (record.TypeCode != TBIFFRecord.RK)
		    throw new ArgumentOutOfRangeException("Wrong record type in MulRkRecord.UpdateEntry");

	    int srcCol = ((RkRecord)record).Priority;
	    int srcRow = ((RkRecord)record).FirstValue;
	    ushort ixf = ((RkRecord)record).ShortValue;
	    bool noCells = cells == null;

	    // Empty record takes the entry as it is
	    if (noCells || cells.Count == 0)
	    {
		    if (noCells)
			    cells = new List<RkEntry>();

		    cells.Add(CreateEntry((RkRecord)record));
		    firstValue = srcRow;
		    lastRow = secondValue = srcCol;
		    return;
	    }

	    // Check bounds regarding row
	    if (FirstValue != srcRow)
		    throw new ArgumentOutOfRangeException("Entry does not belong on current MulRkRecord");

	    // Update this instance
	    if (secondValue <= srcCol && srcCol <= lastRow)
	    {
		    RkRecord srcRK = (RkRecord)record;
		    RkEntry entry = cells[srcCol - secondValue];
		    entry.XfIndex = ixf;
		    entry.RkValue = srcRK.RawValue;
		    return;
	    }
	    // Copy before
	    if (srcCol == secondValue - 1)
	    {
		    RkEntry newRk = CreateEntry((RkRecord)record);
		    cells.Insert(0, newRk);
		    secondValue--;
		    return;
	    }
	    if (srcCol != lastRow + 1)
		    throw new ArgumentOutOfRangeException("Range for update. Bad direction.");

	    RkEntry newrk = CreateEntry((RkRecord)record);
	    cells.Add(newrk);
	    lastRow++;
    }

    private RkEntry CreateEntry(RkRecord record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        return new RkEntry(record.ShortValue, record.RawValue);
    }

	/// <summary>
	/// Splits the range around one column. If the column is out of range, no split occurs.
	/// </summary>
	/// <param name="column"></param>
	/// <returns></returns>
	public BiffRecord3[] Split(int column)
	{
		if (column < secondValue || column > lastRow)
			return new BiffRecord3[] { this };

		BiffRecord3 before = CloneSplitted(secondValue, column - 1);
		BiffRecord3 after = CloneSplitted(column + 1, lastRow);
		return new BiffRecord3[] { before, after };
	}
    //------------------------------------------------------------------------------
    /// <summary>
    /// Creates a copy of part of this range.
    /// </summary>
    private BiffRecord3 CloneSplitted(int first, int last)
    {
        if (first > last)
            return null;
        if (first == last)
            return CustomClone(first);

        // Create destination
        MulRkRecord record = (MulRkRecord)RecordFactory.CreateRecord(TBIFFRecord.MulRK);
        record.secondValue = first;
        record.lastRow = last;
        record.firstValue = firstValue;

        // Create
        int len = last - first + 1;
        List<RkEntry> arrRK = new List<RkEntry>(len);
        record.cells = arrRK;
        int dstPos = 0;
        int srcPos = first - secondValue;
        // Copy XF,RK
        while (dstPos < len)
        {
            arrRK.Add(cells[srcPos]);
            dstPos++;
            srcPos++;
        }

        return record;
    }
    //------------------------------------------------------------------------------
	private BiffRecord3 CustomClone(int col)
	{
		RkRecord rk = (RkRecord)RecordFactory.CreateRecord(TBIFFRecord.RK);
		RkEntry internalRk = cells[col - secondValue];
        rk.ShortValue = internalRk.XfIndex;
        rk.SetRawValue(internalRk.RkValue);
		rk.FirstValue = FirstValue;
		rk.Priority = col;
		return rk;
	}
	/// <summary>
	/// Copy entries to single RK records.
	/// </summary>
	/// <param name="ignoreLeadingEmptyRKMULRKRecord"></param>
	/// <returns></returns>
	public BiffRecordRaw[] GetRawRecords(bool ignoreLeadingEmptyRKMULRKRecord)
	{
		if (cells == null || (long)lastRow - secondValue + 1 != cells.Count)
			throw new TableLoadException();

		BiffRecordRaw[] arr = new BiffRecordRaw[lastRow - secondValue + 1];
		int srcCol = secondValue;
		int dstPos = 0;
		while(srcCol <= lastRow)
		{
			arr[dstPos] = (BiffRecordRaw)CustomClone(srcCol);
			srcCol++;
			dstPos++;
		}
		return arr;
	}
    #endregion
}
