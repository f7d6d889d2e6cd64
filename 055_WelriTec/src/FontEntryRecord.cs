/*
 * Serializes a record laid out as a 34-byte header, a name list, a 16-bit count, an entry list,
 * another 16-bit count and an offset table. ReadFromStream reads these pieces in that order, and
 * WriteTo writes them in the same order and returns the number of bytes written. GetSerializedSize
 * sums the same parts, and ReadFrom from a byte array throws.
 */
using System;
using System.IO;
using WelriTec;

internal class FontEntryRecord : SerializableRecord
{
	internal override int GetSerializedSize()
	{
		// For example, with 5 names, 3 entries and 2 offsets the list sizes would be 10, 12 and 16
		// bytes, on top of 34 + 2 + 2.
		return 34 + NameList.ᜊ() + 2 + EntryList.ᜍ() + 2 + OffsetTable.ᜀ();
	}

	public void ReadFromStream(Stream A_0, bool A_1)
	{
		byte[] temp = new byte[34];
		// The 34-byte buffer is later reused for the two 2-byte counts, and only its first two
		// bytes are decoded each time.
		A_0.Read(temp, 0, 34);
		SerializerFactory.ᜀ().ᜀ(temp, Header);
		// When A_1 is true, counts saved by an earlier read with A_1 false replace the stored name
		// and entry counts; the offset count always comes from the stream.
		if (A_1)
		{
			Header.ᜏ = savedNameCount;
		}
		else
		{
			savedNameCount = Header.ᜏ;
		}
		// Each name takes 2 bytes, so a count of 5 reads 10 bytes.
		byte[] temp1 = new byte[Header.ᜏ * NameItemSize];
		A_0.Read(temp1, 0, temp1.Length);
		NameList.ᜀ(temp1);
		A_0.Read(temp, 0, 2);
		FirstOffset = BitConverter.ToUInt16(temp, 0);
		if (A_1)
		{
			FirstOffset = savedEntryCount;
		}
		else
		{
			savedEntryCount = FirstOffset;
		}
		// Each entry takes 4 bytes, so a count of 3 reads 12 bytes.
		temp1 = new byte[FirstOffset * EntryItemSize];
		A_0.Read(temp1, 0, temp1.Length);
		EntryList.ᜀ(temp1);
		A_0.Read(temp, 0, 2);
		SecondOffset = BitConverter.ToUInt16(temp, 0);
		// Each offset takes 8 bytes, so a count of 2 reads 16 bytes.
		temp1 = new byte[SecondOffset * OffsetItemSize];
		A_0.Read(temp1, 0, temp1.Length);
		OffsetTable.ᜀ(temp1);
	}

	internal override int WriteTo(byte[] A_0, int A_1)
	{
		SerializerFactory.ᜀ().ᜀ(Header, A_0, A_1, 34);
		int temp = 34;
		A_1 += 34;
		int temp1 = NameList.ᜀ(A_0, A_1);
		A_1 += temp1;
		temp += temp1;
		byte[] temp2 = BitConverter.GetBytes(FirstOffset);
		temp2.CopyTo(A_0, A_1);
		A_1 += 2;
		temp += 2;
		temp1 = EntryList.ᜀ(A_0, A_1);
		A_1 += temp1;
		temp += temp1;
		BitConverter.GetBytes(SecondOffset).CopyTo(A_0, A_1);
		A_1 += 2;
		temp += 2;
		temp1 = OffsetTable.ᜀ(A_0, A_1);
		A_1 += temp1;
		// The result is the total byte count from the starting offset, built from the 34-byte
		// header, both 2-byte counts and each list's own written length.
		return temp + temp1;
	}

	internal override void ReadFrom(byte[] A_0, int A_1)
	{
		int A_2 = 8;
		throw new Exception(BookmarkStart.b("", A_2));
	}

	internal RecordHeader Header = new RecordHeader();

	internal spr⃧ NameList = new spr⃧();

	internal sprῑ EntryList = new sprῑ();

	internal OffsetTable OffsetTable = new OffsetTable();

	internal ushort FirstOffset;

	private const int HeaderBaseSize = 32;

	internal ushort SecondOffset;

	private const int NameItemSize = 2;

	private ushort savedNameCount;

	private const int EntryItemSize = 4;

	private ushort savedEntryCount;

	private const int OffsetItemSize = 8;
}
