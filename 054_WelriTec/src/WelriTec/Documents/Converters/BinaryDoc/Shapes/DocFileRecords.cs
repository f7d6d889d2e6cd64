// Written from its callers and [MS-DOC]: the .doc Dop record ContextSource, the section descriptor SectionDescriptor and ChunkReader.pef (section Sepx), the piece descriptor PieceTableEntry, the PICF enums PicfType/PicfSubType.
using System.IO;

/// <summary>
/// The document properties record of a .doc file ([MS-DOC] Dop, at fcDop/lcbDop in the table stream), kept as its
/// bytes and written back as read: facing pages, revision marking, the default tab stop, the saved view and zoom
/// (DopBase) and the document protection (DopBase lock flags; from Dop2003 on, fEnforceDocProt and iDocProtCur).
/// </summary>
internal partial class ContextSource
{
	// [MS-DOC]: DopBase is 84 bytes; Dop2003 starts at byte 594 and a record that has it is at least 616 bytes long.
	private const int DopBaseSize = 84;

	private const int Dop2003Start = 594;

	private const int Dop2003End = 616;

	private byte[] data;

	/// <summary>
	/// A new record (Dop2003 size): half-inch default tab stop (dxaTab 720), print layout at 100 percent, no protection.
	/// </summary>
	internal ContextSource()
	{
		data = new byte[Dop2003End];
		SetDefaultTabStop(720);
		SetUInt16(82, (1 | (100 << 3)));
		data[Dop2003Start + 4] = 7 << 4;
	}

	internal ContextSource(Stream stream, int offset, int length)
	{
		data = new byte[length];
		stream.Position = offset;
		int read = 0;
		while (read < length)
		{
			int count = stream.Read(data, read, length - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		if (read < DopBaseSize)
		{
			// A short or missing record is read as a new one.
			data = new ContextSource().data;
		}
	}

	/// <summary>
	/// Writes the record at the stream's position; returns its length in bytes (lcbDop).
	/// </summary>
	internal int WriteTo(Stream stream)
	{
		stream.Write(data, 0, data.Length);
		return data.Length;
	}

	// fFacingPages: different odd and even page headers and footers.
	internal bool FacingPages()
	{
		return (data[0] & 0x01) != 0;
	}

	// fRevMarking: changes are tracked.
	internal bool HasChanges()
	{
		return (data[5] & 0x80) != 0;
	}

	internal void SetHasChanges(bool value)
	{
		data[5] = (byte)(value ? data[5] | 0x80 : data[5] & 0x7F);
	}

	// dxaTab, in twips (720 = half an inch).
	internal ushort DefaultTabStop()
	{
		return GetUInt16(10);
	}

	internal void SetDefaultTabStop(ushort value)
	{
		SetUInt16(10, value);
	}

	// Bytes 82-83: wvkoSaved (bits 0-2), pctWwdSaved (bits 3-11), zkSaved (bits 12-13).
	internal byte ViewKind()
	{
		return (byte)(GetUInt16(82) & 0x0007);
	}

	internal ushort ZoomPercent()
	{
		return (ushort)((GetUInt16(82) & 0x0FF8) >> 3);
	}

	internal byte ZoomType()
	{
		return (byte)((GetUInt16(82) & 0x3000) >> 12);
	}

	/// <summary>
	/// The protection: the lock flag (fLockRev, fLockAtn, fProtEnabled) together with the current protection kind
	/// (iDocProtCur: 0 revisions, 1 comments, 2 forms, 3 read only, 7 none) when enforced; a record older than
	/// Dop2003 has only the lock flags, each of which stands for its kind.
	/// </summary>
	internal WelriTec.ProtectionType Protection()
	{
		int flags = GetUInt16(6);
		bool lockComments = (flags & 0x0010) != 0;
		bool protectionEnabled = (flags & 0x0200) != 0;
		bool lockRevisions = (flags & 0x4000) != 0;
		bool enforced;
		int kind;
		bool commentsAsReadOnly = false;
		if (data.Length >= Dop2003End)
		{
			commentsAsReadOnly = (data[Dop2003Start] & 0x01) != 0;
			enforced = (data[Dop2003Start + 4] & 0x08) != 0;
			kind = (data[Dop2003Start + 4] >> 4) & 0x07;
		}
		else
		{
			enforced = lockComments || protectionEnabled || lockRevisions;
			kind = lockComments ? 1 : (protectionEnabled ? 2 : (lockRevisions ? 0 : 7));
		}
		if (!enforced || kind == 7)
		{
			return WelriTec.ProtectionType.NoProtection;
		}
		if (protectionEnabled && kind == 2)
		{
			return WelriTec.ProtectionType.AllowOnlyFormFields;
		}
		if (lockComments)
		{
			if (commentsAsReadOnly && kind == 3)
			{
				return WelriTec.ProtectionType.AllowOnlyReading;
			}
			if (kind == 1)
			{
				return WelriTec.ProtectionType.AllowOnlyComments;
			}
		}
		if (lockRevisions && kind == 0)
		{
			return WelriTec.ProtectionType.AllowOnlyRevisions;
		}
		return WelriTec.ProtectionType.NoProtection;
	}

	private ushort GetUInt16(int offset)
	{
		return (ushort)(data[offset] | (data[offset + 1] << 8));
	}

	private void SetUInt16(int offset, ushort value)
	{
		data[offset] = (byte)value;
		data[offset + 1] = (byte)(value >> 8);
	}
}

/// <summary>
/// A section descriptor of the section table (PlcfSed, SectorIndex): [MS-DOC] Sed, 12 bytes: fn (2), fcSepx (4), fnMpr (2),
/// fcMpr (4). fcSepx is the offset in the WordDocument stream of the section's properties (Sepx); 0xFFFFFFFF means none.
/// </summary>
[System.CLSCompliant(false)]
internal partial class SectionDescriptor : BinaryIoHelper
{
	internal const int Size = 12;

	private short fn;

	private int sepxOffset = -1;

	private short fnMpr;

	private int mprOffset;

	internal SectionDescriptor()
	{
	}

	internal SectionDescriptor(byte[] data, int offset)
		: base(data, offset)
	{
	}

	internal int GetSepxOffset()
	{
		return sepxOffset;
	}

	internal void SetSepxOffset(int value)
	{
		sepxOffset = value;
	}

	internal override void WriteRange(byte[] buffer, int offset, int count)
	{
		fn = System.BitConverter.ToInt16(buffer, offset);
		sepxOffset = System.BitConverter.ToInt32(buffer, offset + 2);
		fnMpr = System.BitConverter.ToInt16(buffer, offset + 6);
		mprOffset = System.BitConverter.ToInt32(buffer, offset + 8);
	}

	internal override int ComputeSize()
	{
		return Size;
	}

	internal override int CopyToBuffer(byte[] buffer, int index)
	{
		System.BitConverter.GetBytes(fn).CopyTo(buffer, index);
		System.BitConverter.GetBytes(sepxOffset).CopyTo(buffer, index + 2);
		System.BitConverter.GetBytes(fnMpr).CopyTo(buffer, index + 6);
		System.BitConverter.GetBytes(mprOffset).CopyTo(buffer, index + 8);
		return Size;
	}
}

internal partial class ChunkReader
{
	// The properties (Sepx) of each section of the section table, read with the FKP pages.
	private DocumentProperties[] sections = new DocumentProperties[0];

	/// <summary>
	/// Reads each section's Sepx from the WordDocument stream at its descriptor's fcSepx; a section without one gets
	/// the default section properties.
	/// </summary>
	private void ReadSections(Stream stream)
	{
		SectionDescriptor[] descriptors = this.document.CharacterPositions.GetEntries();
		this.sections = new DocumentProperties[descriptors == null ? 0 : descriptors.Length];
		for (int i = 0; i < this.sections.Length; i++)
		{
			int offset = descriptors[i].GetSepxOffset();
			if (offset == -1)
			{
				this.sections[i] = new DocumentProperties(true);
				continue;
			}
			stream.Position = offset;
			this.sections[i] = new DocumentProperties(stream);
		}
	}

	// The properties of section index.
	internal DocumentProperties pef(int index)
	{
		return this.sections[index];
	}
}

namespace WelriTec.Documents.Converters.BinaryDoc.Shapes
{
	/// <summary>
	/// The picture kind of a PICF ([MS-DOC] PICF.mfpf.mm): MM_SHAPE (0x0064), the picture is an OfficeArt shape that
	/// follows the PICF; MM_SHAPEFILE (0x0066), a linked picture whose file name (stPicName) comes before the shape.
	/// </summary>
	internal enum PicfType : ushort
	{
		InlineEscher = 0x0064,
		LinkedImage8Byte = 0x0064,
		LinkedImage = 0x0066
	}

	/// <summary>
	/// The kind of inline object a PICF carries (the word after mfpf): a shape 2 and a picture 8, the values the .doc
	/// picture writer (ImageStreamWriter) stores.
	/// </summary>
	internal enum PicfSubType : ushort
	{
		InlineShape = 2,
		InlineImage8 = 8
	}
}

/// <summary>
/// A piece descriptor of the piece table (PlcPcd, EntryTable): [MS-DOC] Pcd, 8 bytes: the flags word (fNoParaLast, fR1,
/// fDirty, fR2), fc (FcCompressed: the file offset of the piece's text, bit 30 set when it is 8-bit text stored at fc / 2)
/// and prm.
/// </summary>
[System.CLSCompliant(false)]
internal partial class PieceTableEntry : BinaryIoHelper
{
	internal const int Size = 8;

	private ushort flags;

	private uint fileOffset;

	private ushort prm;

	internal PieceTableEntry()
	{
	}

	// The FcCompressed value as stored.
	internal uint FileOffset()
	{
		return fileOffset;
	}

	internal void SetFileOffset(uint value)
	{
		fileOffset = value;
	}

	internal override void WriteRange(byte[] buffer, int offset, int count)
	{
		flags = System.BitConverter.ToUInt16(buffer, offset);
		fileOffset = System.BitConverter.ToUInt32(buffer, offset + 2);
		prm = System.BitConverter.ToUInt16(buffer, offset + 6);
	}

	internal override int ComputeSize()
	{
		return Size;
	}

	internal override int CopyToBuffer(byte[] buffer, int index)
	{
		System.BitConverter.GetBytes(flags).CopyTo(buffer, index);
		System.BitConverter.GetBytes(fileOffset).CopyTo(buffer, index + 2);
		System.BitConverter.GetBytes(prm).CopyTo(buffer, index + 6);
		return Size;
	}
}
