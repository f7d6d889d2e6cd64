/*
 * Models a record as a two-byte opcode followed by a property payload held in a ByteReader, with
 * typed properties that read and write single payload entries by fixed keys. ParseFrom fills both
 * parts from a byte range and skips the opcode when dataOnly is set. WriteTo emits the opcode,
 * then the payload.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Drawing;
using System;

[CLSCompliant(false)]
internal class ParagraphPropertyRecord : RecordBase
{
	protected ushort Opcode;

	protected ByteReader Payload = new ByteReader();

	private bool dataOnly;

	internal ushort RecordCode
	{
		get
		{
			return Opcode;
		}
		set
		{
			Opcode = value;
		}
	}

	internal ByteReader Properties
	{
		get
		{
			return Payload;
		}
		set
		{
			Payload = value;
		}
	}

	internal int PayloadLength
	{
		get
		{
			return Payload.GetLength();
		}
	}

	internal override int Size
	{
		get
		{
			return 2 + Payload.Size;
		}
	}

	internal ushort Indent
	{
		get
		{
			return Payload.GetUInt16(17920, 0);
		}
		set
		{
			// Skips the write when the value already matches, so setting 0 on a payload without
			// this key leaves it unchanged.
			if (Indent == value)
			{
				return;
			}
			Payload.SetUInt16(17920, value);
		}
	}

	internal WelriTec.Core.Biff_Records.ParagraphJustify Justification
	{
		get
		{
			return (WelriTec.Core.Biff_Records.ParagraphJustify)Payload.GetByte(9219, 0);
		}
		set
		{
			Payload.SetByte(9219, (byte)value);
		}
	}

	internal bool KeepTogether
	{
		get
		{
			return Payload.GetBoolean(9221, false);
		}
		set
		{
			Payload.SetBoolean(9221, value);
		}
	}

	internal bool KeepWithNext
	{
		get
		{
			return Payload.GetBoolean(9222, false);
		}
		set
		{
			Payload.SetBoolean(9222, value);
		}
	}

	/// <summary>
	/// Uses the same key as KeepWithNext, so both properties read and write one stored value.
	/// </summary>
	internal bool KeepWithNextFlag
	{
		get
		{
			return Payload.GetBoolean(9222, false);
		}
		set
		{
			Payload.SetBoolean(9222, value);
		}
	}


	internal ParagraphPropertyRecord()
	{
	}

	internal ParagraphPropertyRecord(byte[] bytes)
	{
		ParseFrom(bytes);
	}

	internal ParagraphPropertyRecord(byte[] bytes, int offset)
	{
		ParseFrom(bytes, offset);
	}

	internal ParagraphPropertyRecord(byte[] bytes, int offset, int length)
	{
		ParseFrom(bytes, offset, length);
	}

	internal ParagraphPropertyRecord(Stream stream, int length, bool dataOnly)
	{
		this.dataOnly = dataOnly;
		ParseFrom(stream, length);
	}

	internal ParagraphPropertyRecord(RecordReader reader)
	{
		// dataOnly is false here, so the first two bytes of the record data are taken as the
		// opcode.
		byte[] array = reader.ReadRecordData();
		ParseFrom(array, 0, array.Length);
	}

	internal override void ParseFrom(byte[] bytes, int offset, int length)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException("bytes");
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException("offset");
		}
		if (offset > bytes.Length)
		{
			throw new ArgumentOutOfRangeException("offset");
		}
		// At least two bytes are required even when dataOnly skips the opcode read.
		if (length < 2)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		// For example, offset 4 with length 10 on a 12-byte array needs bytes up to 14 and is
		// rejected.
		if (length + offset > bytes.Length)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		if (!dataOnly)
		{
			Opcode = BitConverter.ToUInt16(bytes, offset);
			offset += 2;
			length -= 2;
		}
		Payload.ParseFrom(bytes, offset, length);
	}

	internal override int WriteTo(Stream stream)
	{
		// The count starts at 2 for the opcode and adds whatever the payload reports writing.
		int num = 2;
		stream.Write(BitConverter.GetBytes(Opcode), 0, 2);
		if (Payload != null)
		{
			num += Payload.WriteTo(stream);
		}
		return num;
	}

	/// <summary>
	/// Writes the payload alone, without the opcode, to the stream and returns the byte count.
	/// </summary>
	internal int ReadFrom(Stream stream)
	{
		int num = 0;
		if (Payload != null)
		{
			num += Payload.WriteTo(stream);
		}
		return num;
	}
}
