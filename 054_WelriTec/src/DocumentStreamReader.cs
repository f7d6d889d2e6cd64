/*
 * Walks a binary block of header, toolbars and controls only to find where it ends, keeping none
 * of the decoded values. While walking, it records the positions of 32-bit fields that flagged
 * entries mark as offsets. After ReadHeader has filled that position list, FixupOffsets rewrites
 * those fields in a copy of the block so they point from a new base. The position list is state
 * shared between the parse and the fixup, so the parse must run first.
 */
using System.IO;
using System.Collections;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc.User;


class DocumentStreamReader
{
	BinaryReader reader;

	private readonly ArrayList offsetPositions = new ArrayList();

	/// <summary>
	/// The parse itself measures the block: the reader's position after ReadHeader minus the start
	/// gives the length. The reader is then rewound and the raw bytes are read. Example: a block at
	/// 1000 with a recorded field at 1040 holding 1200 becomes local index 40 holding 200.
	/// </summary>
	internal byte[] ReadBlock(BinaryReader source)
	{
		reader = source;
		int start = (int)reader.BaseStream.Position;
		ReadHeader();
		int length = (int)reader.BaseStream.Position - start;

		//	get length and initialize byte array;
		reader.BaseStream.Position = start;
		byte[] data = reader.ReadBytes(length);

		//	fixup access offsets
		FixupOffsets(data, start, 0);

		return data;
	}

	/// <summary>
	/// Recorded positions count from the start of source, so oldBase is 0. A stored 200 with
	/// baseOffset 1000 becomes 1200. Null or empty input returns null before any parsing.
	/// </summary>
	internal byte[] ReadBlock(byte[] source, int baseOffset)
	{
		byte[] data = null;
		int index;

		if (source == null)
			return null;

		if ((source.Length) > 0)
		{
			reader = new BinaryReader(new MemoryStream(source));
			ReadHeader();
			data = new byte[source.Length];
			for (index = 0; index < source.Length; ++index)
				data[index] = source[index];
		}
		else
			return null;

		FixupOffsets(data, 0, baseOffset);
		return data;
	}

	/// <summary>
	/// Reader and writer share one MemoryStream over data. Resetting Position before each write
	/// overwrites the same four bytes in place, and the array itself changes.
	/// </summary>
	private void FixupOffsets(byte[] data, int oldBase, int newBase)
	{
		if (offsetPositions.Count == 0)
			return;

		MemoryStream stream = new MemoryStream(data);
		BinaryReader dataReader = new BinaryReader(stream);

		BinaryWriter dataWriter = new BinaryWriter(stream);

		foreach (int position in offsetPositions)
		{
			int localPosition = position - oldBase;
			dataReader.BaseStream.Position = localPosition;
			int value = dataReader.ReadInt32();
			int adjusted = value - oldBase + newBase;
			dataReader.BaseStream.Position = localPosition;
			dataWriter.Write(adjusted);
		}
	}

	private void ReadHeader()
	{
		reader.ReadByte();
		reader.ReadInt16();
		reader.ReadByte();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		// Count of toolbar records that follow the skipped block whose 32-bit length comes next.
		int count = reader.ReadInt16();
		int skipLength = reader.ReadInt32();

		reader.ReadBytes(skipLength);

		for (int index = 0; index < count; ++index)
			ReadToolbar();
	}

	private void ReadToolbar()
	{
		int marker = reader.ReadInt32();
		reader.ReadInt16();
		int count = reader.ReadInt16();

		// A nonzero marker means count customization entries follow; zero means a control list
		// follows instead.
		if (marker != 0)
		{
			for (int index = 0; index < count; ++index)
				ReadCustomizationEntry();
		}
		else
			ReadToolbarControls();
	}

	private void ReadCustomizationEntry()
	{
		reader.ReadByte();
		reader.ReadByte();
		reader.ReadInt32();
		reader.ReadInt32();
		// The position is taken before the 32-bit field, so FixupOffsets later reads and rewrites
		// exactly that field when flag bit 0x0001 is set.
		int position = (int)reader.BaseStream.Position;
		reader.ReadInt32();
		int flags = reader.ReadUInt16();
		reader.ReadUInt16();

		bool hasOffset = (flags & 0x0001) != 0;
		if (hasOffset)
			offsetPositions.Add(position);
	}

	private void ReadToolbarControls()
	{
		StringCodec.ReadString(reader, true, false);
		// The length includes its own four bytes, so only length - 4 more are skipped. The next
		// Int32 is the control count.
		int length = reader.ReadInt32();
		reader.ReadBytes(length - 4);
		length = reader.ReadInt32();

		for (int index = 0; index < length; ++index)
			ReadControl();
	}

	private void ReadControl()
	{
		BorderCode header = new BorderCode(reader);
		ControlType controlType;

		// Only Spacing values other than 1 and 4177 carry this extra 32-bit field. ActiveX
		// controls end right after it, with no general info.
		if (header.Spacing != 1 && header.Spacing != 4177)
			reader.ReadInt32();

		if (header.Control == ControlType.ActiveX)
			return;

		ReadGeneralInfo();
		controlType = header.Control;
		switch (controlType)
		{
			case ControlType.Button:
			case ControlType.ExpandingGrid:
				ReadButtonInfo();
				break;
			case ControlType.Edit:
			case ControlType.DropDown:
			case ControlType.ComboBox:
			case ControlType.SplitDropDown:
			case ControlType.GraphicDropDown:
			case ControlType.GraphicCombo:
				// Drop-down data is present only when Spacing is exactly 1. Other values leave
				// these control types with general info alone.
				if (header.Spacing == 1)
					ReadDropDownInfo();
				break;
			case ControlType.Popup:
			case ControlType.ButtonPopup:
			case ControlType.SplitButtonPopup:
			case ControlType.SplitButtonMRUPopup:
				ReadPopupInfo();
				break;
		}
	}

	private void ReadPopupInfo()
	{
		int value = reader.ReadInt32();
		if (value == 1)
			ReadWideString();
	}

	private void ReadGeneralInfo()
	{
		TBCGIFlags flags = (TBCGIFlags)reader.ReadByte();

		if ((flags & TBCGIFlags.SaveText) != 0)
			ReadWideString();

		if ((flags & TBCGIFlags.SaveMiscUIStrings) != 0)
		{
			ReadWideString();
			ReadWideString();
		}

		if ((flags & TBCGIFlags.SaveMiscCustom) != 0)
			ReadExtraInfo();
	}

	private void ReadExtraInfo()
	{
		ReadWideString();
		reader.ReadInt32();
		ReadWideString();
		ReadWideString();
		ReadWideString();
		reader.ReadByte();
		reader.ReadByte();
	}

	private void ReadButtonInfo()
	{
		TBCBSFlags flags = (TBCBSFlags)reader.ReadByte();

		if ((flags & TBCBSFlags.CustomBitmap) != 0)
		{
			SkipBitmap();
			SkipBitmap();
		}
		
		if ((flags & TBCBSFlags.CustomBtnFace) != 0)
			reader.ReadUInt16();

		if ((flags & TBCBSFlags.Accelerator) != 0)
			ReadWideString();
	}

	private void SkipBitmap()
	{
		int size = reader.ReadInt32();
		// The size value covers 10 bytes beyond what is skipped here, so size 50 skips 40.
		reader.ReadBytes(size - 10);
	}

	private void ReadDropDownInfo()
	{
		int count = reader.ReadInt16();
		for (int index = 0; index < count; ++index)
			ReadWideString();

		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt16();
		ReadWideString();
	}

	private string ReadWideString()
	{
		// The length byte counts UTF-16 characters, not bytes. A length of 5 reads 10 bytes, and
		// no string can exceed 255 characters.
		int length = reader.ReadByte();
		byte[] data = reader.ReadBytes(length * 2);
		return Encoding.Unicode.GetString(data);
	}

}
