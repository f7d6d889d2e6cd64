/*
 * Holds a picture stored in a drawing blip record as a 16-byte Uid, a one-byte Tag and the image
 * bytes. Reading takes the Uid and Tag from the stream, copies the rest of the record into
 * dataStream and builds Picture from it. For DIB blips, a 14-byte bitmap file header is put in
 * front so the data loads as an image. Writing saves Picture in the parent's format and, for DIB,
 * drops those 14 bytes again. The parent must be a BlipStoreEntry, since IsDibFormat, UpdateUid
 * and writing all read its BlipType.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal class PictureBlip : MsoRecordBase, IDisposable, IBlipContent
{
    private static readonly byte[] BitmapSignature;
    private static readonly byte[] Trailer;
    /// <summary>
    /// Kept at 16 bytes: set_Uid rejects any other length, and set_Picture refills it with a hash
    /// of the saved image.
    /// </summary>
    private byte[] Uid;
    private byte Tag;
    private int Size2;
    private Image Picture;
    private MemoryStream dataStream;

    public PictureBlip(MsoRecordBase A_0) : base(A_0)
	{
        Uid = new byte[16];
        Tag = byte.MaxValue;
	}

    public PictureBlip(MsoRecordBase A_0, byte[] A_1, int A_2) : base(A_0, A_1, A_2)
	{
        Uid = new byte[16];
        Tag = byte.MaxValue;
	}

    public PictureBlip(MsoRecordBase A_0, Stream A_1) : base(A_0, A_1, (BlipOptions)null)
	{
        Uid = new byte[16];
        Tag = byte.MaxValue;
	}

	public Image get_Picture()
	{
        return Picture;
	}

	public void set_Picture(Image A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("value");
		}
		Picture = A_0;
		// Uid follows the image, so it is recomputed from the picture's saved bytes.
		this.UpdateUid();
	}

	public byte[] get_Uid()
	{
        return Uid;
	}

	public void set_Uid(byte[] A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("value");
		}
		if (A_0.Length != Uid.Length)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		Uid = A_0;
	}

	public byte get_Tag()
	{
        return Tag;
	}

	public void set_Tag(byte A_0)
	{
        Tag = A_0;
	}

	public int get_Size()
	{
        return Size2;
	}

	public void set_Size(int A_0)
	{
        Size2 = A_0;
	}

	public bool IsDibFormat
	{
		get
		{
			BlipStoreEntry blipStoreEntry = GetParent() as BlipStoreEntry;
			return blipStoreEntry.BlipType == MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoBlipType.msoblipDIB;
		}
	}

    public override void WriteContent(Stream A_0, int A_1, List<int> A_2, List<List<BiffRecordRaw>> A_3)
    {
        if (GetInstance() == 0)
        {
            // Instance 0 switches the record type to PNG before writing.
            SetRecordType(MsoRecords.msofbtBlipPNG);
        }
        m_iLength = 0;
        A_0.Write(Uid, 0, 16);
        m_iLength += 16;
        A_0.WriteByte(Tag);
        m_iLength++;
        // DIB content is stored without the 14-byte file header that Image.Save writes, so that
        // many bytes are skipped.
        int a = IsDibFormat ? 14 : 0;
        MemoryStream memoryStream = new MemoryStream();
        Picture.Save(memoryStream, BlipStoreEntry.ToImageFormat((GetParent() as BlipStoreEntry).BlipType));
        memoryStream.Position = 0L;
        int num = (int)memoryStream.Length;
        byte[] buffer = new byte[10240];
        memoryStream.Position = a;
        A_1 = a;
        while (A_1 < num)
        {
            int num2 = memoryStream.Read(buffer, 0, 10240);
            A_0.Write(buffer, 0, num2);
            A_1 += num2;
        }
        // Example: a 1000-byte saved DIB writes 986 image bytes, so m_iLength ends at 16 + 1 + 986
        // = 1003.
        m_iLength += num - a;
    }

	public override void WriteContent(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		A_0.Read(Uid, 0, 16);
		// GetHeaderOffset returns 0, so the picture data starts after 17 bytes (Uid plus Tag).
		int num = GetHeaderOffset(A_0) + 16;
		Tag = (byte)A_0.ReadByte();
		num++;
		Size2 = num;
		ReadPictureData(A_0, num);
		Picture = HeapBuffers.CreateImage(dataStream);
	}

	private int GetHeaderOffset(Stream A_0)
	{
        return 0;
	}

	protected override object CloneImpl()
	{
        PictureBlip pictureBlip = (PictureBlip)base.CloneImpl();
        if (Uid != null)
        {
            pictureBlip.Uid = ArrayCopier.Copy(Uid);
        }
        if (dataStream != null)
        {
            pictureBlip.dataStream = UtilityMethods.CloneStream(dataStream);
        }
        if (Picture != null)
        {
            // With a stream present, the copy's image is built from the copy's own cloned stream;
            // otherwise the Image itself is cloned.
            pictureBlip.Picture = dataStream != null ? HeapBuffers.CreateImage(pictureBlip.dataStream) : (Image)Picture.Clone();
        }
        return pictureBlip;
	}

	private void ReadPictureData(Stream A_0, int A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (dataStream != null)
		{
			dataStream.Close();
		}
		// Example: m_iLength 1017 and offset 17 give num 1000; for DIB, num2 is 1014, the total
		// size written into the prepended header.
		int num = m_iLength - A_1;
		bool flag = IsDibFormat;
		int num2 = num;
		if (flag)
		{
			num2 += 14;
		}
		dataStream = new MemoryStream(num + 14);
		if (flag)
		{
			uint num3 = MsoRecordBase.ReadUInt32(A_0);
			// Rewinding keeps the DIB header in the copied data; ReadColorsUsed also leaves the
			// position where it found it.
			A_0.Position -= 4L;
			WriteBitmapHeader(dataStream, num2, num3, this.ReadColorsUsed(A_0, A_1));
		}
		byte[] buffer = new byte[10240];
		int remaining = num;
		int num5;
		while ((num5 = A_0.Read(buffer, 0, Math.Min(10240, remaining))) > 0 && remaining > 0)
		{
			dataStream.Write(buffer, 0, num5);
			remaining -= num5;
		}
		dataStream.Position = 0L;
	}

	private uint ReadColorsUsed(Stream A_0, int A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("reader");
		}
		byte[] array = new byte[4];
		// Peeks at the 4 bytes at offset 32 of the DIB header, the colors-used count, then moves
		// back the full 36 bytes.
		A_0.Position += 32L;
		A_0.Read(array, 0, 4);
		A_0.Position -= 36L;
		return BitConverter.ToUInt32(array, 0);
	}

	private void UpdateUid()
	{
		MemoryStream memoryStream = new MemoryStream();
		Picture.Save(memoryStream, BlipStoreEntry.ToImageFormat((GetParent() as BlipStoreEntry).BlipType));
		memoryStream.Position = 0L;
		try
		{
			new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(memoryStream).CopyTo(Uid, 0);
		}
		catch (InvalidOperationException)
		{
			new System.Security.Cryptography.MACTripleDES().ComputeHash(memoryStream).CopyTo(Uid, 0);
		}
	}

	public static void WriteBitmapHeader(MemoryStream A_0, int A_1, uint A_2, uint A_3)
	{
		// Writes 2 + 4 + 4 + 4 = 14 bytes: the signature, the total size, the zero trailer and the
		// pixel offset.
		byte[] bytes = BitConverter.GetBytes(A_1);
		A_0.Write(BitmapSignature, 0, BitmapSignature.Length);
		A_0.Write(bytes, 0, bytes.Length);
		A_0.Write(Trailer, 0, Trailer.Length);
		// Pixel offset is the DIB header size plus 14 plus 4 bytes per palette color, e.g. 40 + 14
		// + 256 * 4 = 1078.
		uint val = A_2 + 14u + A_3 * 4u;
		bytes = BitConverter.GetBytes(val);
		A_0.Write(bytes, 0, bytes.Length);
	}

	protected override void ReleaseResources()
	{
		if (dataStream != null)
		{
			dataStream.Close();
			dataStream = null;
		}
	}

	static PictureBlip()
	{
		byte[] array = new byte[2];
		array[0] = 66;
		array[1] = 77;

        BitmapSignature = array;
        // Four zero bytes, written between the size and offset fields of the header.
        Trailer = new byte[4];
	}
}
