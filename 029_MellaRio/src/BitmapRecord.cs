/*
 * Reads and writes a bitmap record made of a 20-byte header (version, image type, data and header
 * sizes, width, height, planes, bits per pixel) followed by 24-bit pixel rows stored bottom-up.
 * ReadRecord parses the header from Data, copies the pixel bytes into unmanaged memory and builds
 * a Bitmap that points into that memory, which m_pUnmanagedData keeps until a new Image is
 * assigned. Serialize flattens the image with SaveToArray, writes the header with FillArray and
 * passes any bytes beyond MaximumRecordSize to Tracker as continue data.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Bitmap)]
internal class BitmapRecord : RecordTable3
{
    private ushort m_Version;
    private ushort m_ImageType;
    private int m_DataSize;
    private int m_HeaderSize;
    private ushort m_Width;
    private ushort m_Height;
    private ushort m_Planes;
    private ushort m_BitsPerPixel;
    private Bitmap m_Image;
    /// <summary>
    /// Unmanaged buffer that holds the pixels of the Bitmap built by ReadRecord; it must stay
    /// allocated while that Bitmap is in use.
    /// </summary>
    private IntPtr m_pUnmanagedData;

    #region Init
    public BitmapRecord()
    {
        // Defaults describe a single-plane 24-bit image with a 12-byte header, so pixel data
        // starts at 8 + 12 = 20.
        m_Version = 9;
        m_ImageType = 1;
        m_HeaderSize = 12;
        m_Planes = 1;
        m_BitsPerPixel = 24;
    }
    public BitmapRecord(int MaximumRecordSize)
        :
            base(MaximumRecordSize)
    {
        m_Version = 9;
        m_ImageType = 1;
        m_HeaderSize = 12;
        m_Planes = 1;
        m_BitsPerPixel = 24;
    }
    #endregion

    #region Properties
    public ushort Version
    {
        get { return m_Version; }
        set { m_Version = value; }
    }
    public ushort ImageType
    {
        get { return m_ImageType; }
        set { m_ImageType = value; }
    }
    public int DataSize
    {
        get { return m_DataSize; }
        set { m_DataSize = value; }
    }
    public int HeaderSize
    {
        get { return m_HeaderSize; }
        set { m_HeaderSize = value; }
    }
    public ushort Width
    {
        get { return m_Width; }
        set { m_Width = value; }
    }
    public ushort Height
    {
        get { return m_Height; }
        set { m_Height = value; }
    }
    public ushort Planes
    {
        get { return m_Planes; }
        set { m_Planes = value; }
    }
    public ushort BitsPerPixel
    {
        get { return m_BitsPerPixel; }
        set { m_BitsPerPixel = value; }
    }

    #region Bitmap
    public Bitmap Image
    {
        get { return m_Image; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Value");
            // Frees the buffer behind an image read earlier, since the newly assigned image does
            // not use it.
            if (m_pUnmanagedData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_pUnmanagedData);
                m_pUnmanagedData = IntPtr.Zero;
            }
            m_Image = value;
            // The casts keep only 16 bits, so a width of 65536 would be stored as 0.
            m_Width = (UInt16)Image.Width;
            m_Height = (UInt16)Image.Height;
        }
    }
    #endregion
    #endregion

    public override void ReadRecord()
    {
        base.Prepare();

        m_Version = BiffRecordRaw.GetUInt16(Data, 0);
        m_ImageType = BiffRecordRaw.GetUInt16(Data, 2);
        m_DataSize = BiffRecordRaw.GetInt32(Data, 4);
        m_HeaderSize = BiffRecordRaw.GetInt32(Data, 8);
        m_Width = BiffRecordRaw.GetUInt16(Data, 12);
        m_Height = BiffRecordRaw.GetUInt16(Data, 14);
        m_Planes = BiffRecordRaw.GetUInt16(Data, 16);
        m_BitsPerPixel = BiffRecordRaw.GetUInt16(Data, 18);

        // Each row takes 3 bytes per pixel, padded up to a multiple of 4; for width 5, 15 % 4 = 3,
        // so 1 byte is added to give 16.
        int rem = 3 * m_Width;
        int adjust = rem % 4;

        if (adjust != 0)
        {
            adjust = 4 - adjust;
            rem += adjust;
        }

        long dataLength = Data.Length;
        // Pixels follow the 8 bytes of version, type and DataSize plus HeaderSize, and DataSize
        // includes the header, so subtracting it leaves the pixel byte count.
        long srcDataOffsetLong = 8L + HeaderSize;
        long imgDataSizeLong = (long)DataSize - HeaderSize;

        // Long arithmetic keeps the checks from overflowing; the pixel data must cover rem *
        // Height bytes and fit inside Data after the offset.
        if (HeaderSize < 0 || srcDataOffsetLong > dataLength)
            throw new ArgumentOutOfRangeException("HeaderSize");
        if (imgDataSizeLong < (long)rem * m_Height || imgDataSizeLong > dataLength - srcDataOffsetLong)
            throw new ArgumentOutOfRangeException("DataSize");

        int imgDataSize = (int)imgDataSizeLong;
        IntPtr handle = Marshal.AllocHGlobal(imgDataSize);
        // Rows are bottom-up, so the Bitmap starts at the last row and uses a negative stride; for
        // 100 bytes with rem 16, start is handle + 84.
        IntPtr start = new IntPtr(handle.ToInt64() + imgDataSize - rem);
        int srcDataOffset = (int)srcDataOffsetLong;
        Marshal.Copy(Data, srcDataOffset, handle, imgDataSize);

        m_Image = new Bitmap((int)m_Width, (int)m_Height, -rem, PixelFormat.Format24bppRgb, start);

        m_pUnmanagedData = handle;
    }

    public override void Serialize(ExcelVersion version)
    {
        int headerLength = 0;
        byte[] converted;
        int len, recordLength;

        // SaveToArray also sets m_DataSize, so it must run before FillArray writes the header.
        converted = SaveToArray();
        AutoGrowData = true;
        len = converted.Length;
        m_iLength = recordLength = len + HeaderSize + 8;

        // With 10000 pixel bytes and HeaderSize 12, recordLength is 10020; if the maximum were
        // 8224, this record carries 8224 - 20 = 8204 pixel bytes and 1796 go to Tracker.
        m_iLength = recordLength > MaximumRecordSize ? MaximumRecordSize : recordLength;
        headerLength = FillArray();
        SetBytes(headerLength, converted, 0, m_iLength - headerLength);
        base.WriteRecord(version);

        if (recordLength <= MaximumRecordSize)
            return;

        int written = m_iLength - headerLength;
        int remaining = len - written;
        Tracker.AddContinueData(converted, written, remaining);
        // After continuation, the length reported is the total that Tracker holds.
        m_iLength = Tracker.GetTotalLength();
    }

    private byte[] SaveToArray()
    {
        int rowSize, width;
        byte[] array;
        IntPtr start;
        BitmapData bitmapData;
        int biSizeImage;

        bitmapData = m_Image.LockBits(new Rectangle(0, 0, m_Image.Width,
            m_Image.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
        // Stride is negative for bottom-up bitmaps; its absolute value is the padded row width.
        rowSize = bitmapData.Stride;
        width = Math.Abs(rowSize);
        biSizeImage = Math.Abs(rowSize) * m_Image.Height;

        m_DataSize = biSizeImage + 8;

        array = new byte[biSizeImage];
        start = bitmapData.Scan0;

        // Points start at the bottom row for either sign of stride, so the loop steps back one row
        // at a time and fills the array bottom row first, the order ReadRecord expects.
        if (rowSize > 0)
            start = new IntPtr(start.ToInt64() + biSizeImage - rowSize);
        else
            start = new IntPtr(start.ToInt64() - biSizeImage - rowSize);

        for (int i = 0, len = 0; i < m_Height; ++i)
        {
            Marshal.Copy(start, array, len, width);
            start = new IntPtr(start.ToInt64() - rowSize);
            len += width;
        }

        m_Image.UnlockBits(bitmapData);

        return array;
    }

    private int FillArray()
    {
        SetUInt16(0, m_Version);
        SetUInt16(2, m_ImageType);
        WriteInt32(4, m_DataSize);
        WriteInt32(8, m_HeaderSize);
        SetUInt16(12, m_Width);
        SetUInt16(14, m_Height);
        SetUInt16(16, m_Planes);
        SetUInt16(18, m_BitsPerPixel);
        // Returns the offset where pixel data begins, 20 with the default header.
        return 0x0008 + HeaderSize;
    }
}
