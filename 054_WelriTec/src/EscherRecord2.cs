/*
 * Reads and writes the 8-byte header that comes before each drawing record. The first 32-bit word
 * packs a 4-bit version, a 12-bit instance and a 16-bit type, and the second word is the length.
 * Read parses a header and uses CreateRecord to pick a concrete record class from the type. It
 * then passes the header and stream to that record's TryReadBody and returns null if the body read
 * fails. Types with no dedicated class become a generic container when the version is 0xF, and a
 * raw blob otherwise.
 */
using System;
using System.IO;
using WelriTec.Core.Escher;

internal class EscherRecord2 : BinaryIoHelper
{
	internal const Int32 RecordInstanceMask = 0xf;

	/// <summary>
	/// Low 4 bits of the header word. The value 0xF marks a container.
	/// </summary>
	private Int32 version;

	/// <summary>
	/// Bits 4 to 15 of the header word.
	/// </summary>
	private Int32 instance;

	/// <summary>
	/// High 16 bits of the header word.
	/// </summary>
	private Int32 recordType;

	private Int32 length;

	/// <summary>
	/// Passed to every record that CreateRecord builds.
	/// </summary>
	internal WelriTec.Document Document;

	internal Int32 Instance
	{
		get
		{
			return instance;
		}

		set
		{
			instance = value;
		}
	}

	internal bool IsContainer
	{
		get
		{
			return version == 0xf;
		}

		set
		{
			// Assigning false changes nothing, so a container version of 0xF stays set.
			if (value)
			{
				version = 0xf;
			}
		}
	}

	internal Int32 Length
	{
		get
		{
			return length;
		}

		set
		{
			length = value;
		}
	}

	internal MSOFBT Type
	{
		get
		{
			return (MSOFBT)recordType;
		}

		set
		{
			recordType = (Int32)value;
		}
	}

	internal Int32 Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	internal EscherRecord2(WelriTec.Document document)
	{
		Document = document;
	}

	internal EscherRecord2(Stream stream, WelriTec.Document document)
	{
		Document = document;
		ReadHeader(stream);
	}

	internal void ReadHeader(Stream stream)
	{
		// Example: 0xF00B0023 gives version 3, instance (0x0020 >> 4) = 2 and type 0xF00B.
		Int32 header = ReadInt32(stream);
		version = header & 0xF;
		instance = (header & 0xFFF0) >> 4;
		// The Int32 is sign-extended to long before the long mask is applied, so the result is
		// 0xF00B0000 and shifts to a value from 0 to 0xFFFF.
		recordType = (Int32)((header & 0xFFFF0000L) >> 0x10);
		length = ReadInt32(stream);
	}

	/// <summary>
	/// Version must fit in 4 bits and instance in 12 bits, or their bits spill into the
	/// neighbouring fields of the packed word.
	/// </summary>
	internal void WriteHeader(Stream stream)
	{
		Int32 header = 0;
		header |= version;
		header |= instance << 4;
		// Types of 0x8000 or above shift into the sign bit, but the written bit pattern is still
		// correct.
		header |= recordType << 0x10;
		WriteInt32(stream, header);
		WriteInt32(stream, length);
	}

	/// <summary>
	/// Container types map to their container classes and known atom types to their record classes.
	/// Both EMF and WMF blips share one class, as do JPEG, PNG and DIB.
	/// </summary>
	internal OfficeArtRecord CreateRecord()
	{
		switch (Type)
		{
			case MSOFBT.msofbtDggContainer:
				return new DrawingGroup2(Document);

			case MSOFBT.msofbtBstoreContainer:
				return new BlipStoreContainer(Document);
			case MSOFBT.msofbtDgContainer:
				return new DrawingContainerRecord(Document);

			case MSOFBT.msofbtSpgrContainer:
				return new ShapeGroupContainer(Document);

			case MSOFBT.msofbtSpContainer:
				return new ShapeRecordBuilder(Document);

			case MSOFBT.msofbtSolverContainer:
				return new WelriTec.Core.SolverContainerWriter(Document);

			case MSOFBT.msofbtDgg:
				return new DrawingGroupContainer(Document);

			case MSOFBT.msofbtBSE:
				return new PictureBlipEntry(Document);

			case MSOFBT.msofbtDg:
				return new DrawingGroupRecord(Document);

			case MSOFBT.msofbtSpgr:
				return new ClientAnchor(Document);

			case MSOFBT.msofbtSp:
				return new ShapeRecord(Document);

			case MSOFBT.msofbtOPT:
				return new EscherOptRecord(Document);

			case MSOFBT.msofbtClientTextbox:
				return new ClientTextboxRecord(Document);

			case MSOFBT.msofbtChildAnchor:
				return new ChildAnchorRecord(Document);

			case MSOFBT.msofbtClientAnchor:
				return new ClientAnchorRecord(Document);

			case MSOFBT.msofbtClientData:
				return new ClientDataRecord(Document);

			case MSOFBT.msofbtBlipEMF:
			case MSOFBT.msofbtBlipWMF:
				return new LinkedImage(Document);

			case MSOFBT.msofbtBlipJPEG:
			case MSOFBT.msofbtBlipPNG:
			case MSOFBT.msofbtBlipDIB:
				return new BlipImageRecord(Document);

			case MSOFBT.msofbtREGROUPItems:
				return new BinaryBlob(Document);

			case MSOFBT.msofbtSecondaryFOPT:
				return new SecondaryPropertiesRecord(Document);

			case MSOFBT.msofbtTertiaryFOPT:
				return new ShapeLayoutRecord(Document);

			// These types have no class of their own and take the default path, which the
			// container flag decides.
			case MSOFBT.msofbtTextbox:
			case MSOFBT.msofbtAnchor:
			case MSOFBT.msofbtConnectorRule:
			case MSOFBT.msofbtAlignRule:
			case MSOFBT.msofbtArcRule:
			case MSOFBT.msofbtClientRule:
			case MSOFBT.msofbtCLSID:
			case MSOFBT.msofbtCalloutRule:
			case MSOFBT.msofbtBlipFirst:
			default:
				if (IsContainer)
				{
					return new EscherContainerBase(Document);
				}
				else
				{
					return new BinaryBlob(Document);
				}
		}
	}

	internal EscherRecord2 Clone()
	{
		// MemberwiseClone copies the four header fields and the Document reference, so the copy
		// shares the same Document.
		EscherRecord2 copy = (EscherRecord2)MemberwiseClone();
		copy.Document = Document;
		return copy;
	}

	internal static OfficeArtRecord Read(Stream stream, WelriTec.Document document)
	{
		// Reading the header moves the stream 8 bytes forward, to the start of the body.
		EscherRecord2 header = new EscherRecord2(stream, document);
		OfficeArtRecord record = header.CreateRecord();

		bool success = record.TryReadBody(header, stream);
		// Callers get null when TryReadBody reports failure, so they must check the result.
		return success ? record : null;
	}
}
