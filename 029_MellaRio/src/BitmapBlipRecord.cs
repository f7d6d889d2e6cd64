/*
 * Reads and writes bitmap picture records of an Escher drawing stream, plus a record type that
 * passes its payload through as raw bytes. On read, BitmapBlipRecord takes a 16-byte signature and
 * one flag byte, then copies the rest of the record into a memory stream and decodes an Image from
 * it. When the parent store entry reports DIB, that stream is first given a 14-byte bitmap file
 * header. On write it emits the signature and flag, re-encodes the Image in the parent's format
 * and drops the first 14 bytes for DIB, so the stored data never carries the file header. Setting
 * Picture recomputes the signature from the encoded image bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Keeps a record's content as an opaque byte array: the read overload fills Data with exactly
/// m_iLength bytes, and the write overload emits Data unchanged and resets m_iLength to its size,
/// which is zero when Data is null.
/// </summary>
[CLSCompliant ( false )]
[MsoRecordsAttribute ( MsoRecords.msofbtRegroupItems )]
internal class RawPayloadRecord : EscherRecord {
    public RawPayloadRecord ( EscherRecord parent ) : base ( parent ) { }
    public RawPayloadRecord ( EscherRecord parent, byte [] arrData, int iOffset ) : base ( parent, arrData, iOffset ) {
    }
    public override void WriteContent ( Stream stream, int iMaxTotalSize, List<int> Sizes, List<List<BiffRecordRaw>> addBlips ) {
        m_iLength = Data == null ? 0 : Data.Length;
        if ( m_iLength > 0 ) {
            stream.Write ( Data, 0, m_iLength );
        }
    }
    public override void WriteContent ( Stream stream ) {
        if( m_iLength > 0 ) {
            // m_iLength must already be set from the record header before this call; with a zero
            // length Data is left as it was.
            Data = new byte[m_iLength];
            stream.Read( Data, 0, m_iLength );
        }
    }
}

[CLSCompliant ( false )]
internal class BitmapBlipRecord : EscherRecord, IDisposable, IBlipData {
    /// <summary>
    /// Sixteen-byte signature written first in the record content; setting Picture overwrites it
    /// with a hash of the encoded image.
    /// </summary>
    private byte[] m_arrUID;
    /// <summary>
    /// Single byte that follows the signature; it starts as 0xFF and is read and written unchanged.
    /// </summary>
    private byte m_bRgbUid;
    /// <summary>
    /// Count of header bytes before the image data, set on read as 16 + GetExtraHeaderSize + 1, so
    /// 17; DataLength exposes this value.
    /// </summary>
    private int m_iOffsetInStream;
    private Image m_imgPicture;
    /// <summary>
    /// Raw image bytes as loaded, with a synthesized file header for DIB; closed on reload and in
    /// ReleaseResources.
    /// </summary>
    private MemoryStream m_objImageData;

    public BitmapBlipRecord ( EscherRecord parent )
        : base ( parent ) {
        m_arrUID = new byte[16];
        m_bRgbUid = 0xFF;
    }
    public BitmapBlipRecord ( EscherRecord parent, byte[] arrData, int iOffset )
        : base ( parent, arrData, iOffset ) {
        m_arrUID = new byte[16];
        m_bRgbUid = 0xFF;
    }
    public BitmapBlipRecord ( EscherRecord parent, Stream stream )
        : base ( parent, stream, null ) {
        m_arrUID = new byte[16];
        m_bRgbUid = 0xFF;
    }
    #region Properties
    public Image Picture {
        get { return m_imgPicture; }
        // Requires Parent to be a BlipStoreEntry, since the checksum encodes the image in the
        // parent's format.
        set {
            if ( value == null )
                throw new ArgumentNullException ( "Image" );

            m_imgPicture = value;
            CalculateChecksum ();
        }
    }
    public byte[] Signature {
        get { return m_arrUID; }
        set {
            if ( value == null )
                throw new ArgumentNullException ( "value" );
            // Only a 16-byte array is accepted, and it is stored by reference rather than copied.
            if ( value.Length != m_arrUID.Length )
                throw new ArgumentOutOfRangeException ( "length of UID = " );
            m_arrUID = value;
        }
    }
    public byte Flags {
        get { return m_bRgbUid; }
        set { m_bRgbUid = value; }
    }
    public int DataLength {
        get { return m_iOffsetInStream; }
        set { m_iOffsetInStream = value; }
    }
    public bool IsDibFormat {
        get {
            // Requires the parent to be a BlipStoreEntry; the result decides whether 14
            // file-header bytes are stripped on write and added on read.
            BlipStoreEntry bse = Parent as BlipStoreEntry;
            return ( bse.BlipType() == MsoBlipType.msoblipDIB );
        }
    }
    #endregion
    #region Overrides
    #region Write
    public override void WriteContent ( Stream stream, int iMaxTotalSize, List<int> Sizes, List<List<BiffRecordRaw>> addBlips ) {
        // A zero type counts as unset and defaults to the PNG blip type before writing.
        if ( MsoType == 0 )
        {
            this.MsoType = MsoRecords.msofbtBlipPNG;
        }

        // m_iLength is rebuilt to count every byte written, so after this call it matches the
        // content just emitted.
        m_iLength = 0;

        stream.Write ( m_arrUID, 0, 16 );
        m_iLength += 16;
        stream.WriteByte ( m_bRgbUid );
        m_iLength++;


        // Saving Image Data To Stream
        int iStartStream = IsDibFormat ? 14 : 0;

        // The image is re-encoded on every write. Example: a DIB that saves to 5014 bytes writes
        // 5000 image bytes and leaves m_iLength at 17 + 5000 = 5017.
        MemoryStream streamImage = new MemoryStream ();
        m_imgPicture.Save ( streamImage, BlipStoreEntry.GetImageFormat ( ( Parent as BlipStoreEntry ).BlipType() ) );
        streamImage.Position = 0;
        int iImageLength = (int)streamImage.Length;
        const int cBufferSize = 10240;

        byte[] arrBuffer = new byte[cBufferSize];

        streamImage.Position = iStartStream;

        int iReadBytes = iStartStream;
        // Copies in 10 KB chunks from position iStartStream until the counted bytes reach the
        // encoded length.
        while ( iReadBytes < iImageLength )
        {
            int iRead = streamImage.Read ( arrBuffer, 0, cBufferSize );
            stream.Write ( arrBuffer, 0, iRead );
            iReadBytes += iRead;
        }

        m_iLength += iImageLength - iStartStream;
    }
    #endregion
    #region ReadData
    /// <summary>
    /// This overload reads: signature, then flag byte, then the image payload; m_iLength must
    /// already hold the record's content length.
    /// </summary>
    public override void WriteContent ( Stream stream ) {
        if ( stream == null )
            throw new ArgumentNullException ( "stream" );

        stream.Read ( m_arrUID, 0, 16 );
        int iHeaderLength = GetExtraHeaderSize ( stream ) + 16;
        m_bRgbUid = (byte)stream.ReadByte ();
        iHeaderLength++;
        m_iOffsetInStream = iHeaderLength;
        LoadPictures ( stream, iHeaderLength );
        m_imgPicture = UnitConverter.LoadImage ( m_objImageData );
    }
    private int GetExtraHeaderSize ( Stream stream ) {
        return 0;
    }
    /// <summary>
    /// Peeks four bytes 32 bytes past the current position, inside the DIB header, then steps back;
    /// the net move is +32 + 4 − 36 = 0, so the caller's read point is kept.
    /// </summary>
    private uint GetHeaderSize ( Stream stream, int iStart ) {
        const int iReadingUIDOffset = 32;
        const int iReadingHeaderOffset = 36;

        if ( stream == null )
            throw new ArgumentNullException ( "stream" );

        byte[] arrUID = new byte[4];

        stream.Position += iReadingUIDOffset;
        stream.Read ( arrUID, 0, 4 );
        stream.Position -= iReadingHeaderOffset;
        return BitConverter.ToUInt32 ( arrUID, 0 );
    }
    #endregion
    /// <summary>
    /// Deep copies signature and image data; when image data exists the clone's picture is decoded
    /// again from its own stream, so the two records share no Image or stream.
    /// </summary>
    protected override object CloneImpl () {
        BitmapBlipRecord blip = (BitmapBlipRecord)base.CloneImpl ();

        if ( m_arrUID != null )
            blip.m_arrUID = ArrayCloner.CloneByteArray ( m_arrUID );
        if ( m_objImageData != null )
            blip.m_objImageData = UtilityMethods.CloneStream ( m_objImageData );
        if ( m_imgPicture != null )
            blip.m_imgPicture = m_objImageData != null
                ? UnitConverter.LoadImage ( blip.m_objImageData )
                : (Image)m_imgPicture.Clone ();

        return blip;
    }
    #endregion
    #region Private Members
    #region LoadPictures
    /// <summary>
    /// Loads the pictures.
    /// </summary>
    private void LoadPictures ( Stream streamSource, int iStart ) {
        if ( streamSource == null )
            throw new ArgumentNullException ( "streamSource" );

        if ( m_objImageData != null )
            m_objImageData.Close ();

        // Payload is the content length minus the header already read: m_iLength 1000 and iStart
        // 17 leave 983 bytes, and for DIB the synthesized file size becomes 983 + 14 = 997.
        int iLength = m_iLength - iStart;
        if ( iLength < 0 )
            throw new ArgumentOutOfRangeException ( "streamSource", "Record length is smaller than its header." );
        bool bIsDib = IsDibFormat;
        int iFileSize = iLength + ( bIsDib ? 14 : 0 );

        long lAvailable = Math.Max ( 0L, streamSource.Length - streamSource.Position );
        // Initial capacity is capped by the bytes actually left in the source, plus 14 for a
        // possible file header, so a large declared length does not preallocate beyond the stream.
        int iCapacity = (int)Math.Min ( iLength, lAvailable ) + 14;
        m_objImageData = new MemoryStream ( iCapacity );
        int iLeft = iLength;

        if ( bIsDib ) {
            // Reads the DIB header size, then steps back four bytes so those header bytes are
            // still copied as payload below.
            uint iDibHeaderSize = ReadUInt32 ( streamSource );
            streamSource.Position -= 4;
            WriteHeader ( m_objImageData, iFileSize, iDibHeaderSize, GetHeaderSize ( streamSource, iStart ) );
        }

        const int iBufferSize = 10240;
        byte[] arrReadBuffer = new byte[iBufferSize];
        int iRead;

        // Each read asks for at most iLeft bytes; the loop ends when the source returns nothing or
        // the whole payload has been copied.
        while ( ( iRead = streamSource.Read ( arrReadBuffer, 0, Math.Min ( iBufferSize, iLeft ) ) ) > 0 && iLeft > 0 )
        {
            m_objImageData.Write ( arrReadBuffer, 0, iRead );
            iLeft -= iRead;
        }

        // Rewinds so UnitConverter.LoadImage decodes from the start.
        m_objImageData.Position = 0;
    }
    #endregion
    /// <summary>
    /// Calculates the checksum.
    /// </summary>
    private void CalculateChecksum () {
        // The hash covers the image as encoded in the parent's format; MD5 fills all 16 signature
        // bytes, while the MACTripleDES fallback yields 8 bytes and overwrites only the first
        // half.
        using ( MemoryStream ms = new MemoryStream () ) {
            m_imgPicture.Save ( ms, BlipStoreEntry.GetImageFormat ( ( Parent as BlipStoreEntry ).BlipType() ) );
            ms.Position = 0;

            try {
                new MD5CryptoServiceProvider ().ComputeHash ( ms ).CopyTo ( m_arrUID, 0 );
            } catch ( InvalidOperationException ) {
                new MACTripleDES ().ComputeHash ( ms ).CopyTo ( m_arrUID, 0 );
            }
        }
    }
    #region Write Members
    #region WriteHeader
    /// <summary>
    /// Writes a 14-byte file header: two fixed bytes, the total size, four zero bytes, then the
    /// pixel-data offset. That offset is m_iVerInstance (the DIB header size) + 14 + four bytes per
    /// entry counted by iSizeOfImage; header 40 and count 256 give 40 + 14 + 1024 = 1078.
    /// </summary>
    public static void WriteHeader ( MemoryStream stream, int cbSize, uint m_iVerInstance,
        uint iSizeOfImage ) {
        byte[] arrSize = BitConverter.GetBytes ( cbSize );

        stream.Write ( m_arrHeader, 0, m_arrHeader.Length );
        stream.Write ( arrSize, 0, arrSize.Length );
        stream.Write ( m_arrFooterOfHeader, 0, m_arrFooterOfHeader.Length );

        uint iUncompressedData = ( m_iVerInstance + 14 +
            ( iSizeOfImage ) * 4 );

        arrSize = BitConverter.GetBytes ( iUncompressedData );

        stream.Write ( arrSize, 0, arrSize.Length );
    }
    #endregion
    #endregion
    #region Dispose
    /// <summary>
    /// Only the image data stream is closed and cleared; the Image in m_imgPicture is kept.
    /// </summary>
    protected override void ReleaseResources () {
        if ( m_objImageData != null ) {
            m_objImageData.Close ();
            m_objImageData = null;
        }
    }
    #endregion
    #endregion
    #region Static members.
    /// <summary>
    /// Constant parts of the file header, built once by the static constructor and shared by
    /// WriteHeader.
    /// </summary>
    private static readonly byte[] m_arrHeader;
    private static readonly byte[] m_arrFooterOfHeader;

    static BitmapBlipRecord () {
        m_arrHeader = new byte[] { 0x42, 0x4D };
        m_arrFooterOfHeader = new byte[4];
    }
    #endregion
}
