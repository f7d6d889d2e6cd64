/*
 * Reads and writes a shape record laid out as a packed header, two 16-bit shape types, a 16-byte
 * anchor, an index, ids and flags, then a byte-length-prefixed UTF-16 text and an optional
 * trailing property record. Write goes through WriteChain, which builds each record's header from
 * the CreateHeader template. After writing a record, it follows the chain when the record's
 * properties begin with another TextShapeRecord. Otherwise it writes the properties, or nothing if
 * there are none, and stops.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class TextShapeRecord : RecordBase
{
	internal Msobliptype ShapeType
	{
		get
		{
			return this.shapeType;
		}
		set
		{
			this.shapeType = value;
		}
	}

	internal Msobliptype GroupShapeType
	{
		get
		{
			return this.groupShapeType;
		}
		set
		{
			this.groupShapeType = value;
		}
	}

	internal long ShapeId
	{
		get
		{
			return this.shapeId;
		}
		set
		{
			this.shapeId = value;
		}
	}

	internal PropertyRecord Properties
	{
		get
		{
			return this.properties;
		}
		set
		{
			this.properties = value;
		}
	}

	internal long Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	internal string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	internal byte[] Anchor
	{
		get
		{
			return this.anchor;
		}
		set
		{
			this.anchor = value;
		}
	}

	internal PackedHeader Header
	{
		get
		{
			return this.header;
		}
		set
		{
			this.header = value;
		}
	}

	internal long GroupId
	{
		get
		{
			return this.groupId;
		}
		set
		{
			this.groupId = value;
		}
	}

	internal int ChildIndex
	{
		get
		{
			return this.childIndex;
		}
		set
		{
			this.childIndex = value;
		}
	}

	public byte[] ExtraData
	{
		get
		{
			return this.extraData;
		}
		set
		{
			this.extraData = value;
		}
	}

	/// <summary>
	/// Builds the header template used for every record WriteChain emits. WriteChain then overrides
	/// the primary short with the group shape type and the long with the body length.
	/// </summary>
	public static ValueFilter CreateHeader()
	{
		ValueFilter filter = new ValueFilter();
		filter.ResetSecondaryShort(2);
		filter.AddPrimaryShort((short)0);
		filter.AddPrimaryShort((short)1);
		filter.AddPrimaryShort((short)2);
		filter.AddPrimaryShort((short)3);
		filter.AddPrimaryShort((short)4);
		filter.AddPrimaryShort((short)5);
		filter.AddPrimaryShort((short)6);
		filter.AddPrimaryShort((short)7);
		filter.AddPrimaryShort((short)17);
		filter.AddPrimaryShort((short)18);
		filter.ResetInt(61447);
		return filter;
	}

	protected override void Read(BinaryReader A_0)
	{
		this.Header.ReadFrom(A_0);
		this.GroupShapeType = (Msobliptype)(int)BinaryHelper.ReadInt16(A_0);
		this.ShapeType = (Msobliptype)(int)BinaryHelper.ReadInt16(A_0);
		this.Anchor = A_0.ReadBytes(16);
		this.ChildIndex = BinaryHelper.ReadInt32(A_0);
		this.GroupId = BinaryHelper.ReadUInt32(A_0);
		this.ShapeId = BinaryHelper.ReadUInt32(A_0);
		this.Flags = BinaryHelper.ReadUInt32(A_0);
		// This single byte is skipped. It matches the zero byte WriteChain writes between the
		// flags and the text length.
		A_0.ReadByte();
		short length = BinaryHelper.ReadInt16(A_0);
		A_0.ReadBytes(2);
		// The length is a byte count, not a character count. The bytes are decoded as UTF-16 and
		// trailing NULs are trimmed, so the terminator WriteChain appends never shows up in Text.
		this.Text = Encoding.Unicode.GetString(A_0.ReadBytes((int)length)).TrimEnd('\0');
		// The property record is read only when PropertyRecord.IsNext reports that one follows.
		if (PropertyRecord.IsNext(A_0))
		{
			this.Properties = new PropertyRecord();
			this.Properties.ReadFrom(A_0);
		}
	}

	private void WriteChain(BinaryWriter A_0)
	{
		TextShapeRecord current = this;
		while (current != null)
		{
			short length = 0;
			byte[] bytes = null;
			// An empty Text writes a length of zero and no text bytes. Otherwise a NUL is
			// appended, so "ab" becomes 6 bytes.
			if (current.Text.Length > 0)
			{
				bytes = Encoding.Unicode.GetBytes(current.Text + '\0');
				length = (short)bytes.Length;
			}
			ValueFilter filter = TextShapeRecord.CreateHeader();
			filter.ResetPrimaryShort((short)(int)current.GroupShapeType);
			// The header's long is the text byte count plus 36. For example, a 6-byte text gives
			// 42.
			filter.ResetLong((long)(length + 36));
			// Header is replaced for every record written, so after Write each record in the chain
			// holds its freshly built header.
			current.Header = filter.BuildEntry();
			current.Header.WriteTo(A_0);
			// Only the low byte of each shape type is written. For example, 0x1234 is written as
			// 0x34.
			BinaryHelper.WriteValue(A_0, (short)(byte)(int)current.GroupShapeType);
			BinaryHelper.WriteValue(A_0, (short)(byte)(int)current.ShapeType);
			A_0.Write(current.Anchor);
			BinaryHelper.WriteValue(A_0, current.ChildIndex);
			// The unchecked casts write the low 32 bits of each long, mirroring the 32-bit reads
			// in Read.
			BinaryHelper.WriteValue(A_0, unchecked((int)current.GroupId));
			BinaryHelper.WriteValue(A_0, unchecked((int)current.ShapeId));
			BinaryHelper.WriteValue(A_0, unchecked((int)current.Flags));
			A_0.Write((byte)0);
			BinaryHelper.WriteValue(A_0, length);
			A_0.Write(new byte[2]);
			if (length > 0 && bytes != null)
			{
				A_0.Write(bytes);
			}
			if (current.Properties == null)
			{
				return;
			}
			// When the properties begin with a TextShapeRecord, that record becomes the next link
			// and the property record itself is not written.
			if (!(current.Properties.GetFirstRecord() is TextShapeRecord))
			{
				current.Properties.WriteTo(A_0);
				return;
			}
			current = current.Properties.GetFirstRecord() as TextShapeRecord;
		}
	}

	protected override void Write(BinaryWriter A_0)
	{
		this.WriteChain(A_0);
	}

	/// <summary>
	/// Text starts empty and Header non-null, because Read calls Header.ReadFrom and WriteChain
	/// reads Text.Length without null checks.
	/// </summary>
	public TextShapeRecord()
	{
		this.text = "";
		this.header = new PackedHeader();
	}

	private Msobliptype shapeType;

	private Msobliptype groupShapeType;

	private long shapeId;

	private PropertyRecord properties;

	private long flags;

	private string text;

	private byte[] anchor;

	private PackedHeader header;

	private long groupId;

	private int childIndex;

	private byte[] extraData;
}
