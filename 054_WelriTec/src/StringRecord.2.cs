/*
 * Models a length-prefixed string record. A header packs its flags, identifier, count, length and
 * separator index, and UTF-16 text follows it, optionally holding a text part and a suffix split
 * by a NUL. Setting Text recomputes the header length. WriteRange parses the text and suffix out
 * of a buffer, and CopyToBuffer writes them back, checking that the bytes written match
 * ComputeSize.
 */
using System;
using System.Text;

[System.CLSCompliant(false)]
internal class StringRecord : BinaryIoHelper
{
	protected override ByteBlock CreateBlock()
	{
		return header;
	}

	const int MaxTextLength = 65;
	/// <summary>
	/// Flag layout: bits 0-1 hold TypeBits, bit 2 is the extended flag (mask 4), and bits 4-6 (mask
	/// 112, shift 4) hold KindBits.
	/// </summary>
	const int TypeMask = 3;
	const int ExtendedMask = 4;
	const int ExtendedBit = 2;
	const int KindMask = 112;
	const int KindShift = 4;
	string text;
	string suffix;
	byte[] rawData;
	FontRecordHeader header;
	internal override int ComputeSize()
	{
		// The stored length byte excludes one byte, so the full record is Length + 1.
		return this.RecordLength + 1;
	}
	byte RecordLength
	{
		get
		{
			return header.Length;
		}
	}
	internal byte TypeBits
	{
		get
		{
			return (byte)BinaryIoHelper.ExtractIntBits(this.header.Flags, TypeMask, 0);
		}
		set
		{
			if (this.TypeBits != value)
			{
				this.header.Flags = (byte)BinaryIoHelper.ReplaceIntBits(this.header.Flags, TypeMask, value);
			}
		}
	}
	internal bool IsExtended
	{
		get
		{
			return BinaryIoHelper.TestByteBit(header.Flags, ExtendedBit);
		}
		set
		{
			if (this.IsExtended != value)
			{
				header.Flags = (byte)BinaryIoHelper.SetIntBit(this.header.Flags, ExtendedBit, value);
			}
		}
	}
	internal byte KindBits
	{
		get
		{
			return (byte)BinaryIoHelper.ExtractIntBits(this.header.Flags, KindMask, KindShift);
		}
		set
		{
			if (this.KindBits != value)
			{
				header.Flags = (byte)BinaryIoHelper.InsertIntBits(this.header.Flags, KindMask, KindShift, value);
			}
		}
	}
	internal short Identifier
	{
		get
		{
			return this.header.Identifier;
		}
		set
		{
			if (this.header.Identifier != value)
			{
				header.Identifier = value;
			}
		}
	}

	internal byte RawCount
	{
		get
		{
			return this.header.Count;
		}
		set
		{
			if (this.header.Count != value)
			{
				this.header.Count = value;
			}
		}
	}
	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			if (value == null)
				throw new System.ArgumentNullException("value");
			// The limit of 65 is counted in characters across text and suffix together, so the
			// suffix must be set before the text.
			if (value.Length + suffix.Length > MaxTextLength)
				throw new System.ArgumentOutOfRangeException("value.Length + simpleCommand.Length >" + suffix.ToString() + MaxTextLength.ToString());
			if (text != value || value == string.Empty)
			{
				System.Text.Encoding encoding = System.Text.Encoding.Unicode;
				// An empty value is stored as "not_found", which is why an empty value is always
				// rewritten even when it matches the current text.
				text = value == string.Empty ? "not_found" : value;

				int signatureLen = encoding.GetByteCount(text);
				int simpleLen = encoding.GetByteCount(suffix);

				// UTF-16 uses 2 bytes per character. For text "Arial" with no suffix this is
				// HeaderSize + 10 + 1. A suffix adds its own bytes plus 2 for the separator. The
				// byte cast wraps totals above 255.
				int len = header.HeaderSize + signatureLen + 1 + (simpleLen > 0 ? simpleLen + 2 : 0);

				header.Length = (byte)len;
			}
		}
	}
	internal string Suffix
	{
		get
		{
			return suffix;
		}
		set
		{
			this.suffix = value;
		}
	}
	internal StringRecord()
		: base()
	{
		header = new FontRecordHeader();
		text = string.Empty;
		suffix = string.Empty;
	}
	internal override void WriteRange(byte[] pps, int curPos, int cbLength)
	{
		base.WriteRange(pps, curPos, cbLength);
		int headerSize = header.HeaderSize;
		curPos += headerSize;
		cbLength = ComputeSize() - headerSize;
		// At most 65 bytes after the header are copied and decoded, whatever the stored length
		// says.
		if (cbLength > MaxTextLength)
			cbLength = MaxTextLength;

		rawData = new byte[cbLength];
		System.Array.Copy(pps, curPos, rawData, 0, cbLength);
		text = BinaryIoHelper.ReadUnicodeStringWithLength(pps, curPos, (ushort)(cbLength - 2));
		if (this.header.SeparatorIndex == 0)
		{
			// With no separator index, the text is cut at its first NUL, the default value of the
			// one-element char array.
			string[] redWords = this.text.Split(new char[1]);
			text = redWords[0];
			return;
		}
		// For "Arial\0Bold" with SeparatorIndex 6, the suffix is "Bold" and the text is the first
		// 5 characters, "Arial".
		suffix = text.Substring(this.header.SeparatorIndex);
		text = text.Substring(0, this.header.SeparatorIndex - 1);
		if (text == string.Empty)
		{
			text = suffix;
		}
	}
	internal override int CopyToBuffer(byte[] data, int offset)
	{
		int oldOffset = offset;
		if (this.Suffix != string.Empty)
		{
			// The separator index is the position just past the NUL that is about to be inserted.
			// The text field itself is rewritten to hold both parts.
			header.SeparatorIndex = (byte)(text.Length + 1);
			StringRecord record = this;
			record.text = record.text + '\0' + this.Suffix;
		}
		base.CopyToBuffer(data, offset);
		offset += header.HeaderSize;
		BinaryIoHelper.WriteUnicodeStringAt(data, text, ref offset);
		data[offset++] = 0;
		data[offset++] = 0;
		// The offset returned lies just past the record, but only when the bytes written equal
		// ComputeSize; a mismatch throws.
		if (offset - oldOffset == ComputeSize())
		{
			return offset;
		}
		throw new System.Exception("Unreachable code detected.");
	}
}
