/*
 * Holds a 24-bit bitmap stored in a BIFF record. AfterDataLoaded parses a fixed header from Data
 * and copies the pixel bytes after it into an unmanaged buffer that backs a Bitmap.
 * InfillInternalData turns the current Bitmap back into row bytes and writes the header plus
 * pixels, handing any bytes beyond the record size limit to Tracker. The unmanaged buffer is kept
 * in m_imageMemory while that bitmap uses it and is released in SetImage when the image is
 * replaced.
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

    #region Fields Declaration
    private ushort m_kind;
    private ushort m_version;
    private int m_totalSize;
    private int m_headerSize;
    private ushort m_width;
    private ushort m_height;
    private ushort m_planes;
    private ushort m_bitCount;
    private Bitmap m_image;
    /// <summary>
    /// Start of the unmanaged buffer allocated in AfterDataLoaded; m_image reads its pixels
    /// directly from it, so it must stay allocated while that bitmap is in use.
    /// </summary>
    private IntPtr m_imageMemory;
    #endregion

    #region Properties

    public ushort GetKind()
    {
        return m_kind;
    }

    public void SetKind(ushort value)
    {
        m_kind = value;
    }

    public ushort GetVersion()
    {
        return m_version;
    }

    public void SetVersion(ushort value)
    {
        m_version = value;
    }

    public int GetTotalSize()
    {
        return m_totalSize;
    }

    public void SetTotalSize(int value)
    {
        m_totalSize = value;
    }

    public int GetHeaderSize()
    {
        return m_headerSize;
    }

    public void SetHeaderSize(int value)
    {
        m_headerSize = value;
    }

    public ushort GetWidth()
    {
        return m_width;
    }

    public void SetWidth(ushort value)
    {
        m_width = value;
    }

    public ushort GetHeight()
    {
        return m_height;
    }

    public void SetHeight(ushort value)
    {
        m_height = value;
    }

    public ushort GetPlanes()
    {
        return m_planes;
    }

    public void SetPlanes(ushort value)
    {
        m_planes = value;
    }

    public ushort GetBitCount()
    {
        return m_bitCount;
    }

    public void SetBitCount(ushort value)
    {
        m_bitCount = value;
    }

    public Bitmap GetImage()
    {
        return m_image;
    }

    /// <summary>
    /// Frees the unmanaged buffer left by AfterDataLoaded, since the new image does not use it;
    /// width and height are then taken from the image and cast to ushort, so a dimension above
    /// 65535 wraps.
    /// </summary>
    public void SetImage(Bitmap value)
    {
        if (value == null)
            throw new ArgumentNullException("Picture");
        if (m_imageMemory != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(m_imageMemory);
            m_imageMemory = IntPtr.Zero;
        }
        m_image = value;
        m_width = (ushort)GetImage().Width;
        m_height = (ushort)GetImage().Height;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Defaults describe a one-plane 24-bit image, matching the Format24bppRgb used elsewhere; the
    /// header size of 12 equals the bytes from offset 8 to 19 that hold the header size, width,
    /// height, planes and bit count.
    /// </summary>
    public BitmapRecord()
    {
        m_kind = 9;
        m_version = 1;
        m_headerSize = 12;
        m_planes = 1;
        m_bitCount = 24;
    }

    public BitmapRecord(int id)
        : base(id)
    {
        m_kind = 9;
        m_version = 1;
        m_headerSize = 12;
        m_planes = 1;
        m_bitCount = 24;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Reads the header at fixed offsets and expects the pixel rows to start at 8 plus the header
    /// size, which is where WriteHeader leaves off.
    /// </summary>
    public override void AfterDataLoaded()
    {
        base.AfterDataLoaded();
        m_kind = BiffRecordRaw.GetUInt16(Data, 0);
        m_version = BiffRecordRaw.GetUInt16(Data, 2);
        m_totalSize = BiffRecordRaw.GetInt32(Data, 4);
        m_headerSize = BiffRecordRaw.GetInt32(Data, 8);
        m_width = BiffRecordRaw.GetUInt16(Data, 12);
        m_height = BiffRecordRaw.GetUInt16(Data, 14);
        m_planes = BiffRecordRaw.GetUInt16(Data, 16);
        m_bitCount = BiffRecordRaw.GetUInt16(Data, 18);
        // Each row holds 3 bytes per pixel, rounded up to a multiple of 4; for a width of 5, 15
        // bytes become 16.
        int staride = 3 * m_width;
        int aligne=staride%4;
        if (aligne!=0)
        {
            staride=staride+(4-aligne);
        }
        int imageSize = GetTotalSize() - GetHeaderSize();
        int _iStartPos = 8 + GetHeaderSize();
        // Rejects negative sizes, pixel data that would run past the end of Data, and heights
        // whose rows do not fit in imageSize; the long casts keep the sums from overflowing int.
        if (GetHeaderSize() < 0 || imageSize < 0 || Data == null
            || (long)_iStartPos + imageSize > Data.Length
            || (long)staride * (m_height - 1) > imageSize)
        {
            throw new RecordFormatException();
        }
        // One extra zeroed row of stride bytes is allocated after the copied pixels, and scanLine
        // points at it.
        IntPtr memory = Marshal.AllocHGlobal(imageSize + staride);
        IntPtr scanLine = (IntPtr)((Int64)memory + imageSize);
        Marshal.Copy(Data, _iStartPos, memory, imageSize);
        Marshal.Copy(new byte[staride], 0, scanLine, staride);
        // This Bitmap constructor uses the given memory in place, and the negative stride puts
        // each later row stride bytes below the one before, so the buffer must outlive the bitmap.
        m_image = new Bitmap((int)m_width, (int)m_height, -staride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, scanLine);
        m_imageMemory = memory;

    }

    /// <summary>
    /// GetImageData must run before WriteHeader because it sets m_totalSize. When header plus
    /// pixels exceed MaximumRecordSize, the record holds as many pixel bytes as fit and the rest
    /// goes to Tracker; with a limit of 8000 and a 12-byte header, a 10000-byte image stores 7980
    /// bytes here and 2020 through Tracker.
    /// </summary>
    public override void InfillInternalData(ExcelVersion ver)
    {
        byte[] data = GetImageData();
        AutoGrowData = true;
        int imageSize = data.Length;
        m_iLength=imageSize+GetHeaderSize()+8;
        int iReserveLen = m_iLength;
        if (iReserveLen > this.MaximumRecordSize)
        {
            m_iLength = this.MaximumRecordSize;
        }
        else
        {
            m_iLength = iReserveLen;
        }
        int iWritedPos = WriteHeader();
        WriteBytes(iWritedPos, data, 0, m_iLength - iWritedPos);
        base.InfillInternalData(ver);
        if (iReserveLen > this.MaximumRecordSize)
        {
            int iStoredLength = m_iLength - iWritedPos;
            int iLeftLength = imageSize - iStoredLength;
            Tracker.Write(data, iStoredLength, iLeftLength);
            // Once the remaining bytes are written, the length becomes the total reported by
            // Tracker.
            m_iLength = Tracker.TotalSize;
        }
    }

    /// <summary>
    /// Copies the locked 24-bit pixels into a byte array row by row, stride padding included, and
    /// sets m_totalSize to the array length plus 8. With a positive stride it starts at the last
    /// row and steps back toward Scan0, so rows come out bottom-up; a 5 by 3 image with stride 16
    /// gives 48 bytes and a total size of 56.
    /// </summary>
    private byte[] GetImageData()
    {
        BitmapData bitmapData = m_image.LockBits(new System.Drawing.Rectangle(0, 0, m_image.Width, m_image.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        int staride = bitmapData.Stride, straideAbs = Math.Abs(staride);
        int imageSize = Math.Abs(staride) * m_image.Height,iIndex=0,iOffset=0;
        m_totalSize = imageSize + 8;
        byte[] data = new byte[imageSize];
        IntPtr scan = bitmapData.Scan0;
        if (staride > 0)
        {
            scan = scan + imageSize - staride;
            while (iIndex < m_height)
            {
                Marshal.Copy(scan, data, iOffset, straideAbs);
                scan = scan - staride;
                ++iIndex;
                iOffset += straideAbs;
            }
        }
        else
        {
            
            scan = scan - imageSize;
            while (iIndex < m_height)
            {
                Marshal.Copy(scan, data, iOffset, straideAbs);
                scan = scan - staride;
                ++iIndex;
                iOffset += straideAbs;
            }
        }
        m_image.UnlockBits(bitmapData);
        return data;
    }

    private int WriteHeader()
    {
        WriteUInt16(0, m_kind);
        WriteUInt16(2, m_version);
        WriteInt32(4, m_totalSize);
        WriteInt32(8, m_headerSize);
        WriteUInt16(12, m_width);
        WriteUInt16(14, m_height);
        WriteUInt16(16, m_planes);
        WriteUInt16(18, m_bitCount);
        // Returns the offset just past the header, where pixel data starts; with the default
        // header size of 12 that is 20.
        return 8 + GetHeaderSize();
    }

    #endregion
}
