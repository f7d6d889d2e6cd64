/*
 * Holds a record made of a flag-store header and a UTF-16 text payload, which may be two strings
 * joined by a NUL character. Bit-field accessors pack values into the store, SetPrimaryText
 * recomputes the size byte, and ReadFromBuffer and WriteToBuffer move header plus text, using a
 * stored position to find where the second string starts. Because the size counts the secondary
 * text, SetSecondaryText must run before SetPrimaryText.
 */
using WelriTec;
using System;
using System.Text;

[CLSCompliant(false)]
internal class PrefixedTextRecord : RecordBase3
{
	private const int MaxRecordSize = 65;

	private const int KindMask = 3;

	private const int CompressedReadMask = 4;

	private const int CompressedWriteMask = 2;

	private const int CategoryMask = 112;

	private const int CategoryShift = 4;

	private string primaryText;

	private string secondaryText;

	private byte[] rawBytes;

	protected override BinaryCodec GetFlagStore()
	{
		return jpm;
	}

	private byte GetDataLength()
	{
		return jpm.iex();
	}

	internal override int GetEncodedLength()
	{
		// ReadFromBuffer sizes the payload from this, and WriteToBuffer checks its written span
		// against it.
		return GetDataLength() + 1;
	}

	internal byte GetKind()
	{
		return (byte)cjg((int)jpm.iez(), KindMask, 0);
	}

	internal void SetKind(byte value)
	{
		// Each setter here returns early when the stored value already matches, so the store is
		// written only on change.
		if (GetKind() == value)
		{
			return;
		}
		jpm.ifa((byte)cjf((int)jpm.iez(), KindMask, (int)value));
	}

	internal bool IsCompressed()
	{
		return cjf(jpm.iez(), CompressedReadMask);
	}

	internal void SetCompressed(bool value)
	{
		if (IsCompressed() == value)
		{
			return;
		}
		jpm.ifa((byte)cjf((int)jpm.iez(), CompressedWriteMask, value));
	}

	internal byte GetCategory()
	{
		return (byte)cjg((int)jpm.iez(), CategoryMask, CategoryShift);
	}

	internal void SetCategory(byte value)
	{
		if (GetCategory() == value)
		{
			return;
		}
		jpm.ifa((byte)cjf((int)jpm.iez(), CategoryMask, (int)value));
	}

	internal short GetCharCount()
	{
		return jpm.ifb();
	}

	internal void SetCharCount(short value)
	{
		if (jpm.ifb() == value)
		{
			return;
		}
		jpm.ifa(value);
	}

	internal byte GetRecordSize()
	{
		return jpm.iey();
	}

	internal void SetRecordSize(byte value)
	{
		if (jpm.iey() == value)
		{
			return;
		}
		jpm.iez(value);
	}

	internal string GetPrimaryText()
	{
		return primaryText;
	}

	internal void SetPrimaryText(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Cjk.cji(0, 507603));
		}
		if (value.Length + secondaryText.Length > MaxRecordSize)
		{
			throw new ArgumentOutOfRangeException(Cjk.cji(0, 507603) + secondaryText.ToString() + Cjk.cji(0, 507603));
		}
		// An unchanged non-empty value skips the size update; an empty value always falls through
		// and is replaced by a fixed placeholder string.
		if (primaryText == value && value != string.Empty)
		{
			return;
		}
		Encoding encoding = System.Text.Encoding.Unicode;
		primaryText = ((value == string.Empty) ? Cjk.cji(0, 507603) : value);
		int primaryBytes = encoding.GetByteCount(primaryText);
		int secondaryBytes = encoding.GetByteCount(secondaryText);
		// Size = header size + primary UTF-16 bytes + 1, plus secondary bytes + 2 when a secondary
		// exists; e.g. primary "ab" alone gives header + 4 + 1.
		jpm.iey((byte)(jpm.__n5feceb66ffc86f38d952786c() + primaryBytes + 1 + ((secondaryBytes > 0) ? (secondaryBytes + 2) : 0)));
	}

	internal string GetSecondaryText()
	{
		return secondaryText;
	}

	internal void SetSecondaryText(string value)
	{
		secondaryText = value;
	}

	/// <summary>
	/// Constructor
	/// </summary>
	internal PrefixedTextRecord()
	{
		jpm = new FlagStore();
		primaryText = string.Empty;
		secondaryText = string.Empty;
	}

	/// <summary>
	/// Reads the structure from a buffer
	/// </summary>
	/// <param name="buffer"></param>
	/// <param name="index"></param>
	/// <param name="size"></param>
	internal override void ReadFromBuffer(byte[] buffer, int index, int size)
	{
		base.cjf(buffer, index, size);
		int headerSize = jpm.__n5feceb66ffc86f38d952786c();
		index += headerSize;
		// Payload bytes after the header, capped at MaxRecordSize; the last two are the zero
		// terminator WriteToBuffer appends, so only length - 2 are decoded.
		int length = GetEncodedLength() - headerSize;
		if (length > MaxRecordSize)
		{
			length = MaxRecordSize;
		}
		rawBytes = new byte[length];
		Array.Copy((Array)buffer, index, (Array)rawBytes, 0, length);
		primaryText = cjf(buffer, index, (ushort)(length - 2));
		if (jpm.ifc() == (byte)0)
		{
			// With no split position stored, the text is cut at its first NUL character.
			primaryText = primaryText.Split(new char[1])[0];
			return;
		}
		// The position points just past the separator: for "ab\0cd" with position 3, secondary
		// becomes "cd" and primary "ab".
		secondaryText = primaryText.Substring((int)jpm.ifc());
		primaryText = primaryText.Substring(0, jpm.ifc() - 1);
		if (string.IsNullOrEmpty(primaryText.Trim()))
		{
			primaryText = secondaryText;
		}
	}

	/// <summary>
	/// Writes the structure to a buffer
	/// </summary>
	/// <param name="buffer"></param>
	/// <param name="index"></param>
	/// <returns></returns>
	internal override int WriteToBuffer(byte[] buffer, int index)
	{
		int start = index;
		if (GetSecondaryText() != string.Empty)
		{
			// The position is the primary length plus one to step over the separator, and the
			// primaryText field itself becomes the joined string.
			jpm.ifc((byte)(primaryText.Length + 1));
			char separator = '\0';
			primaryText = primaryText + separator.ToString() + GetSecondaryText();
		}
		base.cjf(buffer, index);
		index += jpm.__n5feceb66ffc86f38d952786c();
		cjf(buffer, primaryText, ref index);
		buffer[index++] = 0;
		buffer[index++] = 0;
		// The bytes written must equal GetEncodedLength, so the size byte from SetPrimaryText must
		// match the joined text or this throws; otherwise the index just past the record is
		// returned.
		if (index - start != GetEncodedLength())
		{
			throw new Exception(Cjk.cji(0, 507587));
		}
		return index;
	}
}
