/*
 * Reads and writes a bitmap picture record in an Escher stream. ReadImage takes a 16-byte UID, an
 * optional second UID and a tag byte, then treats the rest of the declared length as image bytes.
 * It keeps those bytes in Data and decodes them into a Bitmap. WriteBlip writes a BSE header and
 * blip data, then an inner record header, the uid and a tag byte, and finally the raw image bytes.
 * ReleaseResources closes the held stream.
 */
using System;
using WelriTec.Core.Escher;
using System.IO;
using System.Drawing;

internal class EscherBitmapBlip : EscherRecordBase
{
	private byte[] primaryUid;

	private byte[] secondaryUid;

	private byte tag;

	private MemoryStream data;

	public EscherBitmapBlip()
	{
		primaryUid = new byte[16];
		secondaryUid = new byte[16];
	}

	public byte[] PrimaryUid
	{
		get
		{
			return primaryUid;
		}
		set
		{
			primaryUid = value;
		}
	}

	public byte[] SecondaryUid
	{
		get
		{
			return secondaryUid;
		}
		set
		{
			secondaryUid = value;
		}
	}

	public byte Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public MemoryStream Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public override Image ReadImage(Stream stream, int length, bool hasSecondaryUid)
	{
		int num = 0;
		byte[] array;
		stream.Read(PrimaryUid, 0, PrimaryUid.Length);
		num = 16;
		if (hasSecondaryUid)
		{
			stream.Read(SecondaryUid, 0, SecondaryUid.Length);
			num += 16;
		}
		Tag = (byte)stream.ReadByte();
		Data = null;
		num++;
		// Image size is the declared length minus the bytes already consumed; for example, 1000
		// with a secondary UID gives 1000 - 33 = 967.
		int size = length - num;
		// Rejects a negative size, and on seekable streams a size larger than what remains.
		if (size < 0 || (stream.CanSeek && size > stream.Length - stream.Position))
		{
			throw new ArgumentOutOfRangeException("length");
		}
		array = new byte[size];
		int read = 0;
		// Read may return fewer bytes than asked, so this loops; if the stream ends early, the
		// unread tail stays zero.
		while (read < array.Length)
		{
			int count = stream.Read(array, read, array.Length - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		Data = new MemoryStream(array, 0, array.Length);
		// Data is kept open after decoding and is closed only in ReleaseResources.
		return new Bitmap(Data);
	}

	internal override void WriteBlip(Stream stream, MemoryStream imageData, MSOBlipType blipType, byte[] uid)
	{
		WriteHeaders(stream, imageData.Length, blipType, uid);
		byte[] array = new byte[imageData.Length];
		// Rewinds so the whole buffer is copied whatever the caller's position.
		imageData.Position = 0L;
		imageData.Read(array, 0, array.Length);
		stream.Write(array, 0, array.Length);
	}

	private void WriteHeaders(Stream stream, long length, MSOBlipType blipType, byte[] uid)
	{
		EscherRecordHeader header = new EscherRecordHeader();
		header.Type = MSOFBT.msofbtBSE;
		header.Instance = 6u;
		header.Version = 2u;
		header.Length = (uint)(length + 61L);
		header.Write(stream);
		EscherBlipData blipData = new EscherBlipData();
		blipData.BlipTypeWin32 = blipType;
		blipData.BlipTypeMacOS = blipType;
		uid.CopyTo(blipData.Uid, 0);
		blipData.Usage = MSOBlipUsage.msoblipUsageDefault;
		blipData.NameLength = 0;
		blipData.Size = (uint)(length + 25L);
		blipData.Delay = 68u;
		blipData.RefCount = 1u;
		blipData.Tag = 255;
		blipData.Unused2 = 0;
		blipData.Unused3 = 0;
		blipData.Write(stream);
		header = new EscherRecordHeader();
		// The inner length adds 17 for the 16-byte uid and the tag byte written after this header.
		header.Length = (uint)length + 17u;
		header.Type = (MSOFBT)(61464 + (int)blipType);
		header.Instance = 1760u;
		header.Version = 0u;
		header.Write(stream);
		stream.Write(uid, 0, uid.Length);
		// This tag byte matches the 255 written into the BSE data.
		stream.WriteByte(byte.MaxValue);
	}

	internal override void ReleaseResources()
	{
		base.ReleaseResources();
		primaryUid = null;
		secondaryUid = null;
		if (data != null)
		{
			data.Close();
		}
		data = null;
	}
}
