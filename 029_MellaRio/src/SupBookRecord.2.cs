/*
 * Reads and writes a record that names a referenced workbook and its sheets, or marks a self
 * reference or an add-in reference. Two special url length values in a 4-byte record stand for
 * those markers, and such a record carries no strings. Otherwise the url and then each sheet name
 * follow as length-prefixed strings, and sheet names may be split across continuation records.
 * UpdateDataLength sizes the data for the same layout before writing.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.SupBook)]
internal class SupBookRecord : BiffRecordBase
{
	private bool selfReferencing;

	private bool isAddInReference;

	private ushort sheetCount;

	private ushort urlLength;

	private string url;

	private List<string> sheetNames;

	private string documentName;

	public bool SelfReferencing
	{
		get
		{
			return this.selfReferencing;
		}
		set
		{
			this.selfReferencing = value;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return 4;
		}
	}

	public override int MaximumRecordSize
	{
		get
		{
			if (this.selfReferencing)
			{
				return 4;
			}
			return base.MaximumRecordSize;
		}
	}

	public string Url
	{
		get
		{
			return this.url;
		}
		set
		{
			this.url = value;
			if (this.url != null)
			{
				this.urlLength = (ushort)value.Length;
			}
			else
			{
				this.urlLength = 0;
			}
		}
	}

	public string DocumentName
	{
		get
		{
			return this.documentName;
		}
		set
		{
			this.documentName = value;
		}
	}

	public List<string> SheetNames
	{
		get
		{
			return this.sheetNames;
		}
		set
		{
			this.sheetNames = value;
		}
	}

	public ushort SheetCount
	{
		get
		{
			// Except for a self reference, the count is taken from the sheet name list, so any
			// value given to the setter is overwritten.
			if (!this.SelfReferencing)
			{
				this.sheetCount = ((this.sheetNames != null) ? ((ushort)this.sheetNames.Count) : (ushort)0);
			}
			return this.sheetCount;
		}
		set
		{
			this.sheetCount = value;
			if (!this.SelfReferencing)
			{
				this.sheetCount = ((this.sheetNames != null) ? ((ushort)this.sheetNames.Count) : (ushort)0);
			}
		}
	}

	public bool IsAddInReference
	{
		get
		{
			return this.isAddInReference;
		}
		set
		{
			this.isAddInReference = value;
		}
	}

	public SupBookRecord()
	{
	}

	public override void ReadRecord()
	{
		this.sheetCount = this.dataArray.ReadUInt16(0);
		this.urlLength = this.dataArray.ReadUInt16(2);
		// Only a 4-byte record with one of two special length values is a marker record; both
		// cases return before any string is read.
		this.selfReferencing = (this.m_iLength == 4 && this.urlLength == 1025);
		if (this.selfReferencing)
		{
			return;
		}
		this.isAddInReference = (this.m_iLength == 4 && this.urlLength == 14849);
		if (this.isAddInReference)
		{
			return;
		}
		int index = 2;
		int requiredLength;
		// Reading starts at offset 2, so the url length field serves as the string's own length
		// prefix; url and document name both get the same value.
		this.url = (this.documentName = this.dataArray.ReadString16Bit(index, out requiredLength));
		index += requiredLength;
		this.sheetNames = new List<string>((int)this.sheetCount);
		int num = 0;
		while (num < (int)this.sheetCount)
		{
			string value = this.dataArray.ReadString16BitUpdateOffset(ref index);
			this.sheetNames.Add(value);
			// A sheet name that runs past the record end fails the read, and the check after the
			// loop requires the data to be used up exactly.
			if (index > this.m_iLength)
			{
				throw new RecordFormatException();
			}
			num++;
		}
		if (index != this.m_iLength)
		{
			throw new RecordFormatException();
		}
	}

	public override void WriteRecord(ExcelVersion version)
	{
		this.UpdateDataLength();
		this.continuePositions.Clear();
		if (this.selfReferencing)
		{
			this.urlLength = 1025;
		}
		else if (this.isAddInReference)
		{
			this.urlLength = 14849;
		}
		else if (this.documentName != null)
		{
			this.urlLength = (ushort)this.documentName.Length;
		}
		this.m_iLength = 0;
		RecordContinuationWriter writer = new RecordContinuationWriter(this, 4);
		writer.WriteUInt16(this.SheetCount);
		writer.WriteUInt16(this.urlLength);
		if (!this.selfReferencing && !this.isAddInReference)
		{
			byte[] buffer = null;
			// The buffer size is 3 bytes plus two per character; writing from index 2 skips the
			// length already written as urlLength. For "Book1", 13 bytes are built and 11 are
			// written.
			int size = (int)this.urlLength * 2 + 3;
			SstRecord.ResizeBuffer(ref buffer, size);
			int offset = 0;
			string name = (this.documentName != null) ? this.documentName : this.url;
			BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, name);
			writer.Write(buffer, 2, size - 2);
			if (this.sheetNames != null)
			{
				int i = 0;
				int count = this.sheetNames.Count;
				while (i < count)
				{
					string sheetName = this.sheetNames[i];
					size = sheetName.Length * 2 + 3;
					SstRecord.ResizeBuffer(ref buffer, size);
					offset = 0;
					BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, sheetName);
					// A sheet name that does not fit in the current block starts a continuation
					// record instead of being split.
					if (writer.RemainingSize < size)
					{
						writer.StartRecord();
					}
					writer.Write(buffer, 0, size);
					i++;
				}
			}
		}
		this.m_iLength = writer.BlockStart;
		this.continuePosition = writer.ContinuePosition;
		writer.Dispose();
		writer = null;
	}

	private void UpdateDataLength()
	{
		int num = 4;
		if (!this.selfReferencing && !this.isAddInReference)
		{
			num += 3 + (int)this.urlLength * 2;
			int num2 = num;
			if (this.sheetNames != null)
			{
				int i = 0;
				int count = this.sheetNames.Count;
				while (i < count)
				{
					string value = this.sheetNames[i];
					int num4 = value.Length * 2 + 3;
					// Mirrors the write loop: each name that would overflow a block adds a 4-byte
					// continuation header and starts a new running block size.
					if (num2 + num4 > DEF_RECORD_MAX_SIZE)
					{
						num += 4;
						num2 = 0;
					}
					num += num4;
					num2 += num4;
					i++;
				}
			}
		}
		this.dataArray.EnsureCapacity(num);
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// Internal data is filled only on the first call that needs it, before the stored length
		// is returned.
		if (this.NeedInfill)
		{
			this.InfillInternalData(version);
			this.NeedInfill = false;
		}
		return this.m_iLength;
	}
}
