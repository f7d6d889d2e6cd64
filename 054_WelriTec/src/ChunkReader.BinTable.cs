// Written from its callers: the .doc bin-table navigator ChunkReader (RangeCursorBase and the *Cursor classes, DocumentReaderHost,
// CompoundDocumentFile, ChunkWriter), the FKP pages it hands out and the PlcBte page tables ([MS-DOC] PlcBteChpx, PlcBtePapx, ChpxFkp, PapxFkp).
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The bin-table navigator of a .doc file: the character (CHPX) and paragraph (PAPX) formatted disk pages the bin tables of the
/// table stream point at, read from the WordDocument stream, and the CHPX/PAPX runs the writer registers at their file offsets.
/// </summary>
[CLSCompliant(false)]
internal partial class ChunkReader
{
	private readonly FileInformationBlock fib;

	private readonly WordBinaryDocument document;

	private DiskPage[] characterDiskPages = new DiskPage[0];

	private DiskPage[] paragraphDiskPages = new DiskPage[0];

	private CharacterPropertyPage[] characterPages = new CharacterPropertyPage[0];

	private ParagraphPropertyPage[] paragraphPages = new ParagraphPropertyPage[0];

	private readonly List<uint> characterOffsets = new List<uint>();

	private readonly List<PropertySet2> characterEntries = new List<PropertySet2>();

	private readonly List<uint> paragraphOffsets = new List<uint>();

	private readonly List<ParagraphSprmRecord> paragraphEntries = new List<ParagraphSprmRecord>();

	internal ChunkReader(FileInformationBlock fib, WordBinaryDocument document)
	{
		this.fib = fib;
		this.document = document;
	}

	internal FileInformationBlock pee()
	{
		return this.fib;
	}

	internal WordBinaryDocument peh()
	{
		return this.document;
	}

	/// <summary>
	/// Reads the FKP pages that PlcBteChpx (FootnotePlc) and PlcBtePapx (EndnotePlc) point at from the WordDocument stream;
	/// the pages are parsed on first use.
	/// </summary>
	internal void pee(Stream stream)
	{
		this.characterDiskPages = ReadPages(stream, this.document.FootnotePlc);
		this.characterPages = new CharacterPropertyPage[this.characterDiskPages.Length];
		this.paragraphDiskPages = ReadPages(stream, this.document.EndnotePlc);
		this.paragraphPages = new ParagraphPropertyPage[this.paragraphDiskPages.Length];
		this.ReadSections(stream);
	}

	internal CharacterPropertyPage peg(int index)
	{
		if (this.characterPages[index] == null)
		{
			this.characterPages[index] = new CharacterPropertyPage(this.characterDiskPages[index]);
		}
		return this.characterPages[index];
	}

	internal ParagraphPropertyPage pei(int index)
	{
		if (this.paragraphPages[index] == null)
		{
			this.paragraphPages[index] = new ParagraphPropertyPage(this.paragraphDiskPages[index]);
		}
		return this.paragraphPages[index];
	}

	/// <summary>
	/// Registers the character properties of the run that ends at the given file offset.
	/// </summary>
	internal void pee(uint offset, PropertySet2 properties)
	{
		if (properties == null)
		{
			properties = new PropertySet2();
		}
		this.characterOffsets.Add(offset);
		this.characterEntries.Add(properties);
	}

	/// <summary>
	/// Registers the paragraph properties of the paragraph that ends at the given file offset. A PAPX too large for an FKP
	/// goes to the Data stream as a PrcData (cbGrpprl, grpprl) and the page keeps its istd with sprmPHugePapx (0x6646) = its offset.
	/// </summary>
	internal void pee(uint offset, ParagraphSprmRecord record, MemoryStream dataStream)
	{
		if (record == null)
		{
			record = new ParagraphSprmRecord();
		}
		this.paragraphOffsets.Add(offset);
		int size = record.Sprms.ComputeSize();
		if (size + 2 < 485)
		{
			this.paragraphEntries.Add(record);
			return;
		}
		int position = (int)dataStream.Position;
		byte[] sizeBytes = BitConverter.GetBytes((short)size);
		dataStream.Write(sizeBytes, 0, sizeBytes.Length);
		record.WriteSprms(dataStream);
		ParagraphSprmRecord huge = new ParagraphSprmRecord();
		huge.StyleId = record.StyleId;
		huge.Sprms.SetInt(26182, position);
		this.paragraphEntries.Add(huge);
	}

	private static DiskPage[] ReadPages(Stream stream, PositionTable table)
	{
		int count = table.ItemCount();
		DiskPage[] pages = new DiskPage[count];
		for (int i = 0; i < count; i++)
		{
			// PnFkp: the page number is in the low 22 bits.
			int pageNumber = table.Values()[i].GetValue() & 0x3FFFFF;
			stream.Position = (long)pageNumber * DiskPage.PageSize;
			pages[i] = new DiskPage(stream);
		}
		return pages;
	}
}

/// <summary>
/// One 512-byte formatted disk page as stored: rgfc, rgb and the property data, with crun in the last byte.
/// </summary>
internal class DiskPage
{
	internal const int PageSize = 512;

	private readonly byte[] data = new byte[PageSize];

	internal DiskPage()
	{
	}

	internal DiskPage(Stream stream)
	{
		int read = 0;
		while (read < PageSize)
		{
			int count = stream.Read(this.data, read, PageSize - read);
			if (count <= 0)
			{
				throw new EndOfStreamException();
			}
			read += count;
		}
	}

	internal byte[] GetData()
	{
		return this.data;
	}

	internal int GetCount()
	{
		return this.data[PageSize - 1];
	}

	internal void SetCount(byte count)
	{
		this.data[PageSize - 1] = count;
	}

	internal int CopyTo(byte[] buffer, int offset)
	{
		Buffer.BlockCopy(this.data, 0, buffer, offset, PageSize);
		return PageSize;
	}
}

/// <summary>
/// A PapxFkp: crun + 1 file offsets, crun 13-byte BxPap entries (bOffset, then 12 reserved bytes of PHE), and the PapxInFkp each
/// bOffset points at (in words): cb, or 0 and cb', then the istd and the grpprl.
/// </summary>
[CLSCompliant(false)]
internal partial class ParagraphPropertyPage
{
	private const int BxSize = 13;

	private uint[] offsets;

	private ParagraphRecord[] records;

	internal ParagraphPropertyPage(DiskPage page)
	{
		byte[] data = page.GetData();
		int count = page.GetCount();
		this.offsets = new uint[count + 1];
		Buffer.BlockCopy(data, 0, this.offsets, 0, (count + 1) * 4);
		this.records = new ParagraphRecord[count];
		int bxStart = (count + 1) * 4;
		for (int i = 0; i < count; i++)
		{
			int position = data[bxStart + i * BxSize] * 2;
			if (position == 0)
			{
				// bOffset 0: no properties, the Normal style.
				this.records[i] = new ParagraphRecord();
				continue;
			}
			int size = data[position] * 2 - 1;
			position++;
			if (size < 0)
			{
				size = data[position] * 2;
				position++;
			}
			this.records[i] = new ParagraphRecord(data, position, size);
		}
	}

	internal uint[] edp()
	{
		return this.offsets;
	}

	internal ParagraphRecord[] edr()
	{
		return this.records;
	}

	internal int eds()
	{
		return this.records.Length;
	}
}

/// <summary>
/// A PlcBte (PlcBteChpx / PlcBtePapx): n + 1 file offsets and n PnFkp values, the page number of each FKP in the low 22 bits.
/// </summary>
[CLSCompliant(false)]
internal class PositionTable
{
	private uint[] positions = new uint[1];

	private Int32Record[] values = new Int32Record[0];

	internal PositionTable()
	{
	}

	internal PositionTable(Stream stream, int length)
	{
		int count = length > 4 ? (length - 4) / 8 : 0;
		byte[] data = new byte[length];
		int read = 0;
		while (read < length)
		{
			int got = stream.Read(data, read, length - read);
			if (got <= 0)
			{
				throw new EndOfStreamException();
			}
			read += got;
		}
		SetItemCount(count);
		Buffer.BlockCopy(data, 0, this.positions, 0, (count + 1) * 4);
		int offset = (count + 1) * 4;
		for (int i = 0; i < count; i++)
		{
			offset = this.values[i].ReadFrom(data, offset);
		}
	}

	internal int ItemCount()
	{
		return this.values.Length;
	}

	internal void SetItemCount(int count)
	{
		this.positions = new uint[count + 1];
		this.values = new Int32Record[count];
		for (int i = 0; i < count; i++)
		{
			this.values[i] = new Int32Record();
		}
	}

	internal uint[] Positions()
	{
		return this.positions;
	}

	internal Int32Record[] Values()
	{
		return this.values;
	}

	internal int ComputeSize()
	{
		return this.positions.Length * 4 + this.values.Length * 4;
	}

	internal int WriteTo(Stream stream)
	{
		byte[] data = new byte[ComputeSize()];
		Buffer.BlockCopy(this.positions, 0, data, 0, this.positions.Length * 4);
		int offset = this.positions.Length * 4;
		for (int i = 0; i < this.values.Length; i++)
		{
			this.values[i].WriteTo(data, offset);
			offset += 4;
		}
		stream.Write(data, 0, data.Length);
		return data.Length;
	}
}

internal partial class FileInformationBlock
{
	// ccpAtn, ccpEdn, ccpTxbx, ccpHdrTxbx: the story lengths the cursors add up after ccpText/ccpFtn/ccpHdd (onr/ont/onv).
	internal int onz()
	{
		return AnnotationTextLength();
	}

	internal int oob()
	{
		return EndnoteTextLength();
	}

	internal int omy()
	{
		return TextBoxTextLength();
	}

	internal int ooe()
	{
		return HeaderTextBoxTextLength();
	}
}
