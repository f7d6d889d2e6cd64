// Written from its callers (the .doc writer WordDocumentWriter.cs, ChunkWriter, WordBinaryDocument.BuildTables) and [MS-DOC]: the write side of the bin-table navigator ChunkReader (ChpxFkp/PapxFkp pages and section Sepx, each 512-aligned), the PapxFkp page serialiser, the FIB text bounds and the Sed setters.
using System;
using System.Collections.Generic;
using System.IO;

internal partial class ChunkReader
{
	// The sections the writer closes: the CP each starts at and its properties (Sepx).
	private readonly List<int> sectionPositions = new List<int>();

	private readonly List<DocumentProperties> pendingSections = new List<DocumentProperties>();

	/// <summary>
	/// The file offset the character runs must reach: text after the last registered run gets a run without properties.
	/// </summary>
	internal void SetTextEnd(uint offset)
	{
		if (this.characterOffsets.Count == 0 || this.characterOffsets[this.characterOffsets.Count - 1] < offset)
		{
			this.pee(offset, null);
		}
	}

	/// <summary>
	/// The file offset the paragraph runs must reach: text after the last registered paragraph gets the Normal style.
	/// </summary>
	internal void AddPosition(uint offset)
	{
		if (this.paragraphOffsets.Count == 0 || this.paragraphOffsets[this.paragraphOffsets.Count - 1] < offset)
		{
			this.paragraphOffsets.Add(offset);
			this.paragraphEntries.Add(new ParagraphSprmRecord());
		}
	}

	/// <summary>
	/// Registers the section that starts at the given CP with its properties.
	/// </summary>
	internal void AddSection(int position, DocumentProperties properties)
	{
		this.sectionPositions.Add(position);
		this.pendingSections.Add(properties);
	}

	/// <summary>
	/// Writes the character FKPs, the paragraph FKPs and the section Sepx to the WordDocument stream, each on a 512-byte
	/// boundary, and hands their pages to the table document (PlcBteChpx, PlcBtePapx, PlcfSed).
	/// </summary>
	internal void WriteTo(Stream stream)
	{
		this.WriteCharacterPages(stream);
		this.WriteParagraphPages(stream);
		this.WriteSections(stream);
	}

	private void WriteCharacterPages(Stream stream)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		uint first = (uint)this.fib.TextStart();
		int index = 0;
		while (index < this.characterOffsets.Count)
		{
			int count = this.CountCharacterRuns(index);
			CharacterPropertyPage page = new CharacterPropertyPage();
			page.Allocate(count);
			page.GetOffsets()[0] = first;
			for (int i = 0; i < count; i++)
			{
				page.GetSectors()[i] = this.characterEntries[index];
				page.GetOffsets()[i + 1] = this.characterOffsets[index];
				index++;
			}
			int pageNumber = AlignToPage(stream);
			this.document.AddChangeOffset(first, pageNumber);
			page.WriteTable(writer, stream);
			first = this.characterOffsets[index - 1];
		}
	}

	// The runs from start that fit one ChpxFkp: 4 bytes of rgfc and 1 of rgb each, the CHPX (even size) unless an
	// earlier run of the page has the same one.
	private int CountCharacterRuns(int start)
	{
		int size = 0;
		int i = start;
		while (i < this.characterEntries.Count)
		{
			PropertySet2 entry = this.characterEntries[i];
			int length = entry.ComputeSize();
			if (length % 2 != 0)
			{
				length++;
			}
			bool same = false;
			for (int j = start; j < i && !same; j++)
			{
				same = entry.SameContentAs(this.characterEntries[j]);
			}
			if (same)
			{
				if (size + 8 + 1 >= 511)
				{
					break;
				}
				size += 5;
			}
			else
			{
				if (size + length + 8 + 1 >= 511)
				{
					break;
				}
				size += length + 4 + 1;
			}
			i++;
		}
		return i - start;
	}

	private void WriteParagraphPages(Stream stream)
	{
		uint first = (uint)this.fib.TextStart();
		int index = 0;
		while (index < this.paragraphOffsets.Count)
		{
			int count = this.CountParagraphs(index);
			if (count == 0)
			{
				throw new InvalidOperationException();
			}
			uint[] offsets = new uint[count + 1];
			ParagraphSprmRecord[] records = new ParagraphSprmRecord[count];
			offsets[0] = first;
			for (int i = 0; i < count; i++)
			{
				records[i] = this.paragraphEntries[index];
				offsets[i + 1] = this.paragraphOffsets[index];
				index++;
			}
			int pageNumber = AlignToPage(stream);
			this.document.AddExtraOffset(first, pageNumber);
			new ParagraphPropertyPage(offsets, records).WriteTo(stream);
			first = this.paragraphOffsets[index - 1];
		}
	}

	// The paragraphs from start that fit one PapxFkp: 4 bytes of rgfc, a 13-byte BxPap and the PapxInFkp each.
	private int CountParagraphs(int start)
	{
		int size = 0;
		int i = start;
		while (i < this.paragraphEntries.Count)
		{
			int length = this.paragraphEntries[i].ComputeSize();
			if (length + 13 + 8 + size > 511)
			{
				break;
			}
			size += length + 13 + 4;
			i++;
		}
		return i - start;
	}

	private void WriteSections(Stream stream)
	{
		for (int i = 0; i < this.sectionPositions.Count; i++)
		{
			int pageNumber = AlignToPage(stream);
			this.document.AddFileOffset(this.sectionPositions[i], pageNumber);
			this.pendingSections[i].WriteTo(stream);
		}
	}

	// Pads the stream to the next 512-byte page and returns that page's number.
	private static int AlignToPage(Stream stream)
	{
		long position = stream.Position;
		int page = (int)((position + DiskPage.PageSize - 1) / DiskPage.PageSize);
		long aligned = (long)page * DiskPage.PageSize;
		if (position < aligned)
		{
			byte[] padding = new byte[aligned - position];
			stream.Write(padding, 0, padding.Length);
		}
		return page;
	}
}

/// <summary>
/// The write side of a PapxFkp: rgfc (crun + 1 file offsets), crun BxPap (bOffset in words, 12 zero bytes of PHE),
/// the PapxInFkp from the end of the page down, crun in byte 511.
/// </summary>
internal partial class ParagraphPropertyPage
{
	internal ParagraphPropertyPage(uint[] offsets, ParagraphSprmRecord[] records)
	{
		this.offsets = offsets;
		this.records = records;
	}

	internal void WriteTo(Stream stream)
	{
		DiskPage page = new DiskPage();
		byte[] data = page.GetData();
		int count = this.records.Length;
		Buffer.BlockCopy(this.offsets, 0, data, 0, (count + 1) * 4);
		int bxStart = (count + 1) * 4;
		int position = DiskPage.PageSize - 1;
		for (int i = count - 1; i >= 0; i--)
		{
			ParagraphSprmRecord record = (ParagraphSprmRecord)this.records[i];
			int start = position - record.ComputeSize();
			if (start % 2 != 0)
			{
				start--;
			}
			if (start < bxStart + count * BxSize)
			{
				throw new InvalidOperationException();
			}
			position = start;
			record.CopyToBuffer(data, position);
			data[bxStart + i * BxSize] = (byte)(position / 2);
		}
		page.SetCount((byte)count);
		stream.Write(data, 0, DiskPage.PageSize);
	}
}

internal partial class SectionDescriptor
{
	// fcMpr (MUST be ignored; the writer stores -1).
	internal void SetPieceIndex(int value)
	{
		mprOffset = value;
	}

	// fcSepx: the offset of the section's Sepx in the WordDocument stream.
	internal void SetAttributes(uint value)
	{
		sepxOffset = (int)value;
	}
}

internal partial class FileInformationBlock
{
	// fcMin: where the text starts in the WordDocument stream; a new file puts it at 0x800, after the FIB, where the
	// piece table BuildTables writes places it.
	internal int TextStart()
	{
		if (FcMin == 0)
		{
			FcMin = 0x800;
		}
		return FcMin;
	}

	// fcMac: the end of all the text (every story), once the writer is done with it.
	internal void CloseText()
	{
		int length = MainTextLength() + FootnoteTextLength() + HeaderTextLength() + AnnotationTextLength()
			+ EndnoteTextLength() + TextBoxTextLength() + HeaderTextBoxTextLength();
		FcMac = TextStart() + length * omd();
	}

	// The WordDocument stream reaches at least the end of the text.
	internal int MinStreamLength()
	{
		return FcMac;
	}

	// cbMac (FibRgLw97): the bytes of the WordDocument stream in use.
	internal void SetEndPosition(int value)
	{
		FcStshf = value;
	}

	// fComplex: the file was saved incrementally (fast save).
	internal void SetModified(bool value)
	{
		IsComplex = value;
	}

	// fWriteReservation: the file asks for a password to save changes (Document.WriteProtected, read back by oup()).
	internal void SetLoadedState(bool value)
	{
		HasWriteReservation = value;
	}
}

internal partial class CompoundStorage
{
	/// <summary>
	/// Writes the streams of the new document as a compound file ([MS-DOC] 2.1: WordDocument, the table stream, Data, the
	/// summary information streams, the Macros and ObjectPool storages) to the file or stream it was created on, through
	/// the served OpenMcdf.
	/// </summary>
	internal void Commit()
	{
		Stream target = this.stream;
		MemoryStream buffer = null;
		if (this.fileName == null && !target.CanSeek)
		{
			buffer = new MemoryStream();
			target = buffer;
		}
		OpenMcdf.RootStorage root = this.fileName != null
			? OpenMcdf.RootStorage.Create(this.fileName, OpenMcdf.Version.V3, OpenMcdf.StorageModeFlags.None)
			: OpenMcdf.RootStorage.Create(target, OpenMcdf.Version.V3, OpenMcdf.StorageModeFlags.LeaveOpen);
		using (root)
		{
			WriteEntry(root, "WordDocument", this.due());
			WriteEntry(root, this.useTable1 ? "1Table" : "0Table", this.duf());
			WriteEntry(root, "Data", this.dataStream);
			WriteEntry(root, "\u0005SummaryInformation", this.summaryInformationStream);
			WriteEntry(root, "\u0005DocumentSummaryInformation", this.documentSummaryInformationStream);
			CopyStorage(root, "Macros", this.macrosStream);
			CopyStorage(root, "ObjectPool", this.objectPoolStream);
			root.Flush(false);
		}
		if (buffer != null)
		{
			buffer.WriteTo(this.stream);
		}
	}

	private static void WriteEntry(OpenMcdf.Storage storage, string name, MemoryStream data)
	{
		if (data == null || data.Length == 0)
		{
			return;
		}
		using (Stream entry = storage.CreateStream(name))
		{
			data.WriteTo(entry);
		}
	}

	// A storage kept as the compound file image it was read as (Document.MacrosData / ObjectPool) goes back under its name.
	private static void CopyStorage(OpenMcdf.Storage storage, string name, MemoryStream data)
	{
		if (data == null)
		{
			return;
		}
		byte[] signature = new byte[4];
		data.Position = 0;
		int count = data.Read(signature, 0, signature.Length);
		data.Position = 0;
		if (!MatchesSignature(signature, count))
		{
			return;
		}
		using (OpenMcdf.RootStorage source = OpenMcdf.RootStorage.Open(data, OpenMcdf.StorageModeFlags.LeaveOpen))
		{
			source.CopyTo(storage.CreateStorage(name));
		}
	}
}
