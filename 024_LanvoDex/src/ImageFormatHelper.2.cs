/*
 * Recognizes image and document formats from their leading bytes, reads basic size and resolution
 * from each recognized format, and builds or strips the byte headers used to wrap bitmap data.
 * DetectFormatFromStream runs a fixed sequence of signature probes and rewinds the stream after
 * each one. LoadFromStreamAs then passes the detected FileFormat to a per-format reader, which
 * returns an IDrawState, and restores the stream position. Most byte-array entry points wrap their
 * input in a MemoryStream and defer to the stream versions. CombineHeaderAndData and
 * BuildEmfPlusRecord assemble a 14-byte RecordHeader, a MetafileHeader, palette or extra bytes,
 * then pixel rows, while WrapDibInWmf, CreateWmfHeader and WrapInPlaceableWmf write metafile
 * headers and records field by field.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Base;
using System.Drawing.Imaging;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

/// <summary>
/// 图像格式的工具函数等
/// </summary>
internal class ImageFormatHelper
{
    /// <summary>
    /// INCH is the number of inches in one metre (1 / 0.0254); it converts between counts per metre
    /// and counts per inch.
    /// </summary>
    private const double INCH = 39.37007874015748;//inch to metric conversion
	/// <summary>
	/// Resolution stamped on every bitmap that CreateBitmap creates.
	/// </summary>
	public const float DefaultDpi = 96.0f;
	public const int PrintDpi = 300;

    /// <summary>
    /// The private constructor prevents instances; every member of the class is static.
    /// </summary>
    private ImageFormatHelper()
    {
    }

    #region 判断图片格式

    /// <summary>
    /// 判断图像的类型
    /// </summary>
    /// <param name="buffer">传入的数据</param>
    /// <returns>FileFormat</returns>
    public static FileFormat DetectFormatFromBytes(byte[] buffer)
    {
        // Null and empty input both return Unknown without creating a stream.
        if (buffer == null)
            return FileFormat.Unknown;
        if (buffer.Length == 0)
            return FileFormat.Unknown;
        using (Stream bufferStream = new MemoryStream(buffer))
        {
            return DetectFormatFromStream(bufferStream);
        }
    }

    /// <summary>
    /// 创建32位ARGB位图
    /// </summary>
    /// <param name="width">宽度</param>
    /// <param name="height">高度</param>
    /// <returns>32位ARGB位图</returns>
    internal static Bitmap CreateBitmap(int width, int height)
    {
        // Every new bitmap is 32-bit ARGB at DefaultDpi; callers that need another resolution,
        // such as CopyToWhiteBitmap, override it afterwards.
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(DefaultDpi, DefaultDpi);
        return bitmap;
    }
    /// <summary>
    /// 把位图绘制到白色背景的32位ARGB位图上
    /// </summary>
    /// <param name="bmp"></param>
    /// <returns></returns>
    internal static Bitmap CopyToWhiteBitmap(Bitmap bmp)
    {
        // The copy takes the source's pixel size. The resolution set next replaces the 96 dpi from
        // CreateBitmap, because DrawImage at a point scales by the images' resolutions, and
        // matching them keeps the mapping one pixel to one pixel.
        Bitmap argbBmp = CreateBitmap(bmp.Width, bmp.Height);
        //保证最终图片数据和原图片保持一致
        argbBmp.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
        Graphics g = Graphics.FromImage(argbBmp);
        try
        {
            // Clearing to opaque white first means transparent or partly transparent source pixels
            // are blended onto white instead of staying transparent.
            g.Clear(Color.White);
            g.DrawImage(bmp, 0, 0);
        }
        finally
        {
            // The Graphics is released even if drawing throws; the returned bitmap belongs to the
            // caller.
            g.Dispose();
        }
        return argbBmp;
    }
    /// <summary>
    /// 判断图像的类型
    /// </summary>
    /// <param name="stream">传入 的流</param>
    public static FileFormat DetectFormatFromStream(Stream stream)
    {
        if (stream == null)
            return FileFormat.Unknown;
        // Length and Position need a seekable stream; this check and the save below run outside
        // the try, so a stream that cannot seek throws to the caller.
        if (stream.Length == 0)
            return FileFormat.Unknown;
        // Each probe reads from the current position, so the position is saved once and restored
        // after every probe, whatever the probe returns.
        long position = stream.Position;
        try
        {
            //注意顺序
            bool found = IsSizedHeaderStream(stream);
            // The stream is rewound before the result is tested, so the caller also gets the
            // stream back at its starting position on a match.
            stream.Position = position;
            // Two WMF layouts map to FileFormat.Wmf: the 18-byte header tested first, then the
            // 22-byte placeable header.
            if (found) return FileFormat.Wmf;
            found = IsWmfPlaceableStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Wmf;
            found = IsEmfStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Emf;
            found = IsJpegStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Jpeg;
            found = IsPngStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Png;
            found = IsBmpStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Bmp;
            // IsGenericHeaderStream looks only at bytes 10 onward, so it runs after the probes
            // that test leading bytes; metafiles, JPEG, PNG and BMP are classified before it could
            // match them.
            found = IsGenericHeaderStream(stream);
            stream.Position = position;
            if (found) return FileFormat.MacPICT;
            // IsIcoStream tests for the "GIF" signature, so its match returns FileFormat.Gif.
            found = IsIcoStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Gif;
            // IsNativeStreamFormat defers to TiffImageReader.IsTiffFile; a match returns Tiff.
            found = IsNativeStreamFormat(stream);
            stream.Position = position;
            if (found) return FileFormat.Tiff;
            found = IsPdfStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Pdf;
            // IsSupportedDocumentStream is the last probe and maps to Svg; nothing is tested after
            // it.
            found = IsSupportedDocumentStream(stream);
            stream.Position = position;
            if (found) return FileFormat.Svg;
        }
        catch
        {
        }
        // Reached when no probe matches or when any probe throws, for example EndOfStreamException
        // from BinaryReader on data shorter than the probe reads; the exception is swallowed and
        // the position restored.
        stream.Position = position;
        return FileFormat.Unknown;
    }

    /// <summary>
    /// 根据文件扩展名判断格式类型
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static FileFormat DetectFormatFromExtension(string path)
    {
        // Only the extension is passed on, so the rest of the path has no effect and the file is
        // never opened.
        return FormatLookup.lvl(System.IO.Path.GetExtension(path));
    }
    /// <summary>
    /// 利用文档读取图片
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static IDrawState LoadFromFile(string path)
    {
        // FileMode.Open throws FileNotFoundException when the file is missing; the file is closed
        // once its header has been read.
        using (FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open))
        {
            return LoadFromStream(fs);
        }
    }
    /// <summary>
    /// 利用文档读取图片
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static IDrawState LoadFromStream(Stream stream)
    {
        // Detection leaves the position unchanged, so the reader chosen next starts where the
        // caller's stream was.
        return LoadFromStreamAs(stream, DetectFormatFromStream(stream));
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public static IDrawState LoadFromBytes(byte[] buffer)
    {
        // An empty buffer is detected as Unknown and yields the default result of 100 by 100
        // pixels at 96 dpi.
        return LoadFromBytesAs(buffer, DetectFormatFromBytes(buffer));
    }
    /// <summary>
    /// 加载图片 
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="fileFormat"></param>
    /// <returns></returns>
    public static IDrawState LoadFromBytesAs(byte[] buffer, FileFormat fileFormat)
    {
        return LoadFromStreamAs(new MemoryStream(buffer), fileFormat);
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="fileFormat"></param>
    /// <returns></returns>
    public static IDrawState LoadFromStreamAs(Stream stream, FileFormat fileFormat)
    {
        IDrawState metaData = null;
        long position = stream.Position;
        // The format decides which reader parses the header; formats that have no case here, such
        // as Pdf, Svg and Unknown, fall through to the default.
        switch (fileFormat)
        {
            // EMF and WMF both go through ReadGenericImageInfo, which hands the stream to
            // PageContext2.
            case FileFormat.Emf:
            case FileFormat.Wmf:
                metaData = ReadGenericImageInfo(stream);
                break;
            // MacPICT is read by ReadWmfPlaceableHeader, whose result carries bounds as well as
            // size.
            case FileFormat.MacPICT:
                metaData = ReadWmfPlaceableHeader(stream);
                break;
            case FileFormat.Jpeg:
                metaData = ReadJpegInfo(stream);
                break;
            case FileFormat.Png:
                metaData = ReadPngDimensions(stream);
                break;
            case FileFormat.Bmp:
                metaData = ReadDibImage(stream);
                break;
            case FileFormat.Tiff:
                metaData = ReadTiffInfo(stream);
                break;
            case FileFormat.Gif:
                metaData = ReadGifScreenSize(stream);
                break;
            default:
                // The fallback size is 100 by 100 pixels.
                metaData = IDrawState.ith(100, 100, 96d, 96d); //默认分辨率
                break;
        }
        // The position is restored only when the reader returns. A reader that throws leaves the
        // stream where it stopped, and several readers seek to absolute offsets such as 6, 8 or
        // 14.
        stream.Position = position;
        return metaData;
    }

    /// <summary>
    /// 获取EMF文件是否带有EMF+记录
    /// </summary>
    /// <param name="buffer"></param>
    public static MfMetafileType GetEmfPlusType(byte[] buffer)
    {
        // IsEmfBytes requires record type 1 and the EMF signature at offset 40; any other buffer
        // is Invalid.
        if (!IsEmfBytes(buffer))
            return MfMetafileType.Invalid;
        using (MemoryStream bufferStream = new MemoryStream(buffer))
        {
            // BinaryReader throws EndOfStreamException if the buffer ends before any of the reads
            // below.
            BinaryReader reader = new BinaryReader(bufferStream);
            reader.ReadUInt32();
            // The second field of the EMF header record is its size in bytes, and it is used to
            // jump to the first record after the header.
            uint headerSize = reader.ReadUInt32();

            reader.BaseStream.Position = headerSize;
            uint recordType = reader.ReadUInt32();

            // 文件头之后的注释记录
            if (recordType != 70)
                return MfMetafileType.EmfOnly;

            // The two skipped ints are the comment record's size and its data size, which leaves
            // the reader at the comment identifier.
            reader.ReadInt32();
            reader.ReadInt32();
            int commentId = reader.ReadInt32();

            // "EMF+"注释标识
            if (commentId != 0x2B464D45)
                return MfMetafileType.EmfOnly;

            int plusRecordType = reader.ReadUInt16();
            // EMF+文件头记录
            if (plusRecordType != 0x4001)
                return MfMetafileType.EmfOnly;

            // In the EMF+ header record, bit 0 of the flags marks a dual file that also holds
            // plain EMF records; when it is clear the result is EmfPlusOnly.
            int flags = reader.ReadUInt16();
            if ((flags & 1) != 1)
                return MfMetafileType.EmfPlusOnly;
            return MfMetafileType.EmfPlusDual;
        }
    }
    /// <summary>
    /// 获取metafile的类型
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static MfMetafileType GetMetafileTypeFromBytes(byte[] data)
    {
        // The checks run in order: the 18-byte WMF header through IsIcoBytes, then the placeable
        // key, then EMF analysis. The first match wins, so a buffer that passes IsIcoBytes never
        // reaches the EMF tests.
        if (IsIcoBytes(data))
            return MfMetafileType.Wmf;

        if (IsWmfPlaceableBytes(data))
            return MfMetafileType.WmfPlaceable;

        return GetEmfPlusType(data);
    }

    public static MfMetafileType GetMetafileTypeFromStream(Stream stream)
    {
        // The stream is always rewound to 0, and the caller's position is neither used nor
        // restored; the stream and 0x200 are passed to StreamUtil.aaws, and the returned buffer is
        // classified.
        stream.Position = 0;
        byte[] buffer = StreamUtil.aaws(stream, 0x200);
        return GetMetafileTypeFromBytes(buffer);
    }
    #endregion

    #region 数据转换工具函数
    /// <summary>
    /// 从reader开始的位置读取n个字节
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="n"></param>
    /// <returns></returns>
    public static byte[] ReadRecordBlock(BinaryReader reader, int n)
    {
        // The header is parsed only to learn its length; the position then goes back so that
        // ReadPaddedBlock parses it again from the same start.
        int startPos = (int)reader.BaseStream.Position;
        MetafileHeader header = new MetafileHeader();
        header.akrh(reader);
        reader.BaseStream.Position = startPos;
        // headerLen is akrc plus the value from akrh(), and the rest of the n bytes is treated as
        // image data. For example, n = 1000, akrc 40 and akrh() 8 give headerLen 48 and 952 image
        // bytes.
        int headerLen = header.akrc + header.akrh();

        return ReadPaddedBlock(reader, headerLen, n - headerLen);
    }

    /// <summary>
    /// 读取头信息和数据并组合为位图数据
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="metafileLen"></param>
    /// <param name="imageLength"></param>
    /// <returns></returns>
    public static byte[] ReadPaddedBlock(BinaryReader reader, int metafileLen, int imageLength)
    {
        int startPos = (int)reader.BaseStream.Position;

        MetafileHeader header = new MetafileHeader();
        header.akrh(reader);
        // After parsing, akrh() gives the number of extra bytes after the header. A negative
        // count, or one larger than a seekable stream still holds, throws InvalidDataException
        // before anything is allocated.
        int metafileCount = header.akrh();
        Stream source = reader.BaseStream;
        if (metafileCount < 0 || (source.CanSeek && metafileCount > source.Length - source.Position))
            throw new InvalidDataException();
        byte[] metafileData = reader.ReadBytes(metafileCount);
        // Jumping to startPos + metafileLen skips any bytes between the extra data and the image,
        // so image reading starts metafileLen bytes after the header start, however much the
        // header consumed.
        reader.BaseStream.Position = (startPos + metafileLen);

        return CombineHeaderAndData(header, metafileData, reader, imageLength);
    }

    /// <summary>
    /// 用调色板组合位图数据
    /// </summary>
    /// <param name="header"></param>
    /// <param name="palette"></param>
    /// <param name="reader"></param>
    /// <param name="imageLength"></param>
    /// <returns></returns>
    internal static byte[] AssembleMetafile(MetafileHeader header, ArgbColor[] palette, BinaryReader reader, int imageLength)
    {
        // The palette is turned into bytes and placed where CombineHeaderAndData puts extra data.
        return CombineHeaderAndData(header, ConvertBytes(palette), reader, imageLength);
    }
    private static byte[] ConvertBytes(ArgbColor[] palette)
    {
        // Each entry takes four bytes: the color's aaou, aaot and aaos values in that order, then
        // a zero. Three entries give 12 bytes.
        byte[] leftArr = new byte[palette.Length * 4];
        for (int i = 0; i < palette.Length; i++)
        {
            leftArr[4 * i + 0] = (byte)palette[i].aaou();
            leftArr[4 * i + 1] = (byte)palette[i].aaot();
            leftArr[4 * i + 2] = (byte)palette[i].aaos();
            leftArr[4 * i + 3] = 0;
        }

        return leftArr;
    }
    /// <summary>
    /// 写入文件头、信息头和附加数据，再从reader读取图像数据
    /// </summary>
    /// <param name="header"></param>
    /// <param name="metafileData"></param>
    /// <param name="reader"></param>
    /// <param name="imageLength"></param>
    /// <returns></returns>
    internal static byte[] CombineHeaderAndData(MetafileHeader header, byte[] metafileData, BinaryReader reader, int imageLength)
    {
        // len counts the 14-byte file header, akrc and the extra bytes, and the image bytes follow
        // at offset len. For example, akrc 40 with a two-entry palette (8 bytes) gives len 62.
        int len = 14 + header.akrc + metafileData.Length;
        Stream source = reader.BaseStream;
        // Negative sizes, a total above int.MaxValue, and an image length larger than a seekable
        // stream still holds all throw InvalidDataException before the allocation.
        if (header.akrc < 0 || len < 0 || imageLength < 0 || imageLength > int.MaxValue - len
            || (source.CanSeek && imageLength > source.Length - source.Position))
            throw new InvalidDataException();
        byte[] data = new byte[len + imageLength];
        using (MemoryStream ms = new MemoryStream(data))
        {
            BinaryWriter writer = new BinaryWriter(ms);

            //写文件头
            RecordHeader fileHeader = new RecordHeader();
            // aape receives the total byte count and aapb the offset of the image bytes;
            // RecordHeader.aapg then writes the header.
            fileHeader.aape = (uint)(len + imageLength);
            fileHeader.aapb = (uint)len;
            fileHeader.aapg(writer);

            // The parsed header is written back through the akrh(writer) overload, right after the
            // 14-byte file header.
            header.akrh(writer);
            writer.Write(metafileData);
            writer.Flush();
            // The writer fills data from the front, and the image bytes are read straight into the
            // tail of the same array, starting at len.
            reader.Read(data, len, imageLength);
            return data;
        }

    }
    #endregion
    #region 位图数据

    /// <summary>
    /// 把单色图像数据组合为带文件头和调色板的位图数据
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="xResolution"></param>
    /// <param name="yResolution"></param>
    /// <param name="planes"></param>
    /// <param name="bitCount"></param>
    /// <param name="widthBytes"></param>
    /// <param name="imageData"></param>
    /// <returns></returns>
    public static byte[] BuildEmfPlusRecord(int width, int height,
        int xResolution, int yResolution,
        int planes, int bitCount,
        int widthBytes, byte[] imageData
        )
    {
        // Only one plane at one bit per pixel is accepted; anything else throws
        // InvalidOperationException before any allocation.
        if (planes != 1)
            throw new InvalidOperationException(PdfNamedAction.b("", 18));
        if (bitCount != 1)
            throw new InvalidOperationException(PdfNamedAction.b("", 18));

        // The code takes 62 as the offset of the pixels, which follow the file header, the info
        // header and two 4-byte palette entries; aapb is set to the same 62, and the rows are
        // copied into ret from that offset.
        int totalLength = 62 + imageData.Length * 2;
        byte[] ret = new byte[totalLength];

        using (MemoryStream ms = new MemoryStream(ret))
        {
            BinaryWriter writer = new BinaryWriter((Stream)ms);

            // 文件头
            RecordHeader fileHeader = new RecordHeader();
            fileHeader.aape = (uint)totalLength;
            fileHeader.aapb = 62u;
            fileHeader.aapg(writer);

            // 信息头
            MetafileHeader infoHeader = new MetafileHeader();
            infoHeader.akre = width;
            infoHeader.akra = height;
            infoHeader.akrb = (ushort)planes;
            infoHeader.akqw = (ushort)bitCount;
            infoHeader.akrf = xResolution;
            infoHeader.akrg = yResolution;
            infoHeader.akrh(writer);
            writer.Write((int)0);                // 调色板：黑色
            writer.Write((int)0x00ffffff);       // 调色板：白色
            writer.Flush();

            // Each row takes scanLineSize bytes: widthBytes bytes copied from imageData, followed
            // by padding zero bytes.
            int scanLineSize = StreamUtil.aaws((long)widthBytes, 4);
            int padding = scanLineSize - widthBytes;
            int offBits = (int)fileHeader.aapb;

            // Rows are copied from the last row of imageData to the first, which is the bottom-up
            // row order of a BMP with positive height. For example, with height 3, source row 2 is
            // written first.
            for (int j = height - 1; j >= 0; j--)
            {
                for (int i = 0; i < widthBytes; i++)
                {
                    ret[offBits++] = imageData[j * widthBytes + i];
                }
                for (int k = 0; k < padding; k++)
                {
                    ret[offBits++] = 0;
                }
            }

            return ret;
        }
    }
    #endregion

    #region 转换大小

    /// <summary>
    /// 得到绘图环境
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    public static Graphics CreateGraphics(Image image)
    {
        // The caller owns the returned Graphics and must dispose it; Graphics.FromImage throws for
        // images with an indexed pixel format.
        Graphics graphics = Graphics.FromImage(image);
        return graphics;
    }
    /// <summary>
    /// 测试图片的大小是否超出允许的最大值
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static bool IsLargeImage(int width, int height)
    {
        // The limit is 20 * 1024 * 1024 = 20,971,520 pixels. For example, 5000 by 5000 gives
        // 25,000,000 and returns true, while 4000 by 5000 gives 20,000,000 and returns false.
        return width * height > 1024 * 1024 * 20;
    }

    /// <summary>
    /// 每米像素数转换为每英寸像素数
    /// </summary>
    /// <param name="metre"></param>
    /// <returns></returns>
	internal static double InchesToMeters(long metre)
	{
		// Divides a count per metre by INCH; for example, 3780 pixels per metre gives about 96.01
		// pixels per inch.
		return metre / INCH;
	}

    /// <summary>
    /// 每英寸像素数转换为每米像素数
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    internal static int MetersToInches(double device)
    {
        // Multiplies by INCH and truncates; for example, 96 gives 3779.53, which is returned as
        // 3779.
        return (int)(device * INCH);
    }
    #endregion

    /// <summary>
    /// 获取元文件中的文本
    /// </summary>
    /// <param name="imageBytes"></param>
    /// <returns></returns>
    public static StringCollection ExtractMetafileText(byte[] imageBytes)
    {
        // Only EMF and WMF are handed to text extractors; every other format, including null or
        // empty input, returns null and not an empty collection.
        switch (DetectFormatFromBytes(imageBytes))
        {
            case FileFormat.Emf:
                return EmfTextExtractor.qwp(imageBytes);
            case FileFormat.Wmf:
                return WmfTextExtractor.acux(imageBytes);
            default:
                break;
        }
        return null;
    }

    #region 从流里解析出图片信息

    /// <summary>
    /// 读取位图的大小和分辨率
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IDrawState LoadPlaceableBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return ReadDibImage(sr);
        }
    }
    public static IDrawState ReadDibImage(Stream data)
    {
        // The position is set to absolute offset 14, whatever the stream's starting position was;
        // the header parsed next supplies the width, height and per-metre resolutions.
        data.Position = 14; //跳过文件头
        BinaryReader r = new BinaryReader(data);

        MetafileHeader header = new MetafileHeader();
        header.akrh(r);

        // Height goes through Math.Abs because a negative height marks rows stored top-down; both
        // resolutions are converted from per metre to per inch.
        IDrawState metaData = IDrawState.ith(
            header.akre,
            Math.Abs(header.akra),
            InchesToMeters((long)header.akrf),
            InchesToMeters((long)header.akrg));

        return metaData;
    }

    /// <summary>
    /// 读取GIF的逻辑屏幕大小
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IDrawState LoadGifBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return ReadGifScreenSize(sr);
        }
    }
    public static IDrawState ReadGifScreenSize(Stream data)
    {
        // Width and height are the two little-endian 16-bit values after the 6-byte signature and
        // version; resolution is reported as 0 because none is read.
        data.Position = 6;
        BinaryReader r = new BinaryReader(data);
        ushort width = r.ReadUInt16();
        ushort height = r.ReadUInt16();
        return IDrawState.ith((int)width, (int)height, 0d, 0d);
    }

    /// <summary>
    /// 读取PNG的大小和分辨率
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IDrawState LoadPngBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return ReadPngDimensions(sr);
        }
    }
    public static IDrawState ReadPngDimensions(Stream data)
    {
        ByteReader2 reader = new ByteReader2(data);
        // After the 8 signature bytes, each chunk begins with a 4-byte length and a 4-byte type.
        // The loop ends at the end of the stream or when a branch sets done.
        data.Position = 8; //跳过PNG签名
        int width = 0;
        int height = 0;
        double xResolution = 0d;
        double yResolution = 0d;
        bool done = false;

        while (!done && data.Position < data.Length)
        {
            uint chunkLength = reader.aaze();
            string chunkType = new string(reader.aazd(4));
            // All three chunk-type tests compare against strings returned by PdfNamedAction.b.
            if (chunkType == PdfNamedAction.b("", 18))
            {
                width = reader.aazc();
                height = reader.aazc();
                // Reading width and height moved 8 bytes into the chunk data; stepping back lets
                // the skip at the bottom, which expects to start at the data, land on the next
                // chunk.
                data.Seek(-8L, SeekOrigin.Current);
            }
            else if (chunkType == PdfNamedAction.b("", 18))
            {
                // This branch reads two per-unit counts and a unit value. Only unit 1 converts the
                // counts from per metre to per inch, and the loop ends in either case.
                long pixelsX = reader.aaze();
                long pixelsY = reader.aaze();
                short unit = reader.aazj();
                if (unit == 1)
                {
                    xResolution = InchesToMeters(pixelsX);
                    yResolution = InchesToMeters(pixelsY);
                }
                done = true;
            }
            else if (chunkType == PdfNamedAction.b("", 18))
            {
                // This branch only ends the loop, so width, height and resolution keep whatever
                // was found before it.
                done = true;
            }
            //跳过数据块和CRC
            data.Seek((long)(chunkLength + 4u), SeekOrigin.Current);
        }

        // Any field that no chunk supplied stays 0.
        return IDrawState.ith(width, height, xResolution, yResolution);
    }

    /// <summary>
    /// 读取JPEG的大小和分辨率
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IDrawState LoadJpegBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return ReadJpegInfo(sr);
        }
    }
    public static IDrawState ReadJpegInfo(Stream data)
    {
        ByteReader2 reader = new ByteReader2(data);
        // The first two bytes are consumed without being checked; the loop then walks segment by
        // segment until a start-of-frame marker.
        reader.aazg(); //SOI
        ushort marker = reader.aazg();
        PointF resolution = PointF.Empty;

        // The loop continues for every marker outside 0xFFC0 to 0xFFCF, and also for 0xFFC4 and
        // 0xFFCC, which lie in that range but are not frame headers.
        while ((marker & 0xFFF0) != 0xFFC0 || marker == 0xFFC4 || marker == 0xFFCC)
        {
            if (!ReadAppSegment(marker, reader, ref resolution))
            {
                ushort length = reader.aazg();
                // The segment length counts its own two bytes, so length - 2 more bytes reach the
                // next marker.
                data.Seek((long)(length - 2), SeekOrigin.Current);
            }
            marker = reader.aazg();
            // If the value read is not a marker (its high byte is not 0xFF), FindNextMarker scans
            // forward for one.
            if ((marker & 0xFF00) != 0xFF00)
            {
                marker = FindNextMarker(reader);
            }
        }

        //SOF段：长度和精度
        data.Seek(3L, SeekOrigin.Current);
        // Height comes before width in the frame header. The resolution stays 0,0 when no APP0 or
        // APP1 segment supplied one.
        int height = reader.aazg();
        int width = reader.aazg();
        return IDrawState.ith(width, height, (double)resolution.X, (double)resolution.Y);
    }
    private static bool ReadAppSegment(ushort marker, ByteReader2 reader, ref PointF resolution)
    {
        // APP0 (0xFFE0) and APP1 (0xFFE1) are parsed for resolution and leave the reader at the
        // end of their segment; false tells the caller to skip the segment by its length.
        if (marker == 0xFFE0)
        {
            ReadJfifDensity(reader, ref resolution);
            return true;
        }
        if (marker == 0xFFE1)
        {
            ReadExifResolution(reader, ref resolution);
            return true;
        }
        return false;
    }
    private static void ReadJfifDensity(ByteReader2 reader, ref PointF resolution)
    {
        ushort length = reader.aazg();
        // The 7 skipped bytes are the identifier and version that come before the units field.
        reader.aazb().Seek(7L, SeekOrigin.Current);
        short units = reader.aazj();
        ushort xDensity = reader.aazg();
        ushort yDensity = reader.aazg();
        // Units 1 are dots per inch and kept as they are. Units 2 are dots per centimetre and
        // multiplied by 2.54, so 38 becomes 96.52. Any other value leaves resolution unchanged.
        switch (units)
        {
            case 1:
                resolution = new PointF((float)xDensity, (float)yDensity);
                break;
            case 2:
                resolution = new PointF((float)(xDensity * 2.54), (float)(yDensity * 2.54));
                break;
            default:
                break;
        }
        // Seeking length - 14 passes whatever follows the densities, counting the length field,
        // the skipped bytes, the units and both densities as 14 bytes.
        reader.aazb().Seek((long)(length - 14), SeekOrigin.Current);
    }
    private static void ReadExifResolution(ByteReader2 reader, ref PointF resolution)
    {
        // start is taken before the length field, and the length counts that field, so start +
        // length is the end of the segment wherever TiffImageReader leaves the stream.
        long start = reader.aazb().Position;
        ushort length = reader.aazg();
        string identifier = new string(reader.aazd(6));
        // When the identifier starts with the string from PdfNamedAction.b, the data after it is
        // parsed by TiffImageReader, and its resolution is used only when both values are
        // positive.
        if (identifier.StartsWith(PdfNamedAction.b("", 16)))
        {
            TiffImageReader tiff = new TiffImageReader(reader);
            if (tiff.XResolution > 0d && tiff.YResolution > 0d)
            {
                resolution = new PointF((float)tiff.XResolution, (float)tiff.YResolution);
            }
        }
        reader.aazb().Position = start + length;
    }
    private static ushort FindNextMarker(ByteReader2 reader)
    {
        short prefix;
        do
        {
            // Reads until a value whose low byte is 0xFF, then reads one more value; the marker is
            // built from that 0xFF shifted into the high byte, combined with the next value.
            prefix = reader.aazj();
        } while ((prefix & 0xFF) != 0xFF);
        short code = reader.aazj();
        return (ushort)((ushort)(prefix << 8) | (ushort)code);
    }

    /// <summary>
    /// 获取tiff图片的大小信息
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IDrawState LoadTiffBytes(byte[] data)
    {
        return ReadTiffInfo(new MemoryStream(data));
    }

    public static IDrawState ReadTiffInfo(Stream data)
    {
        // Width, height and both resolutions all come from TiffImageReader.
        TiffImageReader reader = new TiffImageReader(data);
        return IDrawState.ith(reader.Width, reader.Height, reader.XResolution, reader.YResolution);
    }

    /// <summary>
    /// 读取图片的大小和分辨率
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IDrawState LoadImageInfoBytes(byte[] data)
    {
        return ReadGenericImageInfo(new MemoryStream(data));
    }
    public static IDrawState ReadGenericImageInfo(Stream data)
    {
        // PageContext2 parses the stream; the size is truncated to whole pixels, and the
        // resolutions come from aida and aidb.
        PageContext2 context = new PageContext2(data);
        SizeF size = context.aidg();
        return IDrawState.ith((int)size.Width, (int)context.aidg().Height, (double)context.aida(), (double)context.aidb());
    }

    /// <summary>
    /// 读取图片的边界
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IDrawState LoadWmfPlaceableBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return ReadWmfPlaceableHeader(sr);
        }
    }
    public static IDrawState ReadWmfPlaceableHeader(Stream data)
    {
        BinaryReader sr = new BinaryReader(data);
        // The first 16-bit value is skipped; the four bounds follow in top, left, bottom, right
        // order, and each is passed through BitFlags.aayu.
        sr.ReadUInt16();
        //图像的上
        int TOP = BitFlags.aayu(sr.ReadUInt16());
        //图像的左
        int LEFT = BitFlags.aayu(sr.ReadUInt16());
        //图像的下
        int BOTTOM = BitFlags.aayu(sr.ReadUInt16());
        //图像的右
        int RIGHT = BitFlags.aayu(sr.ReadUInt16());
        // Width and height are the differences between the bounds, passed through AngleUtil.aler;
        // the result holds both the bounds and the size.
        int WIDTH = AngleUtil.aler((double)(RIGHT - LEFT));
        int HEIGHT = AngleUtil.aler((double)(BOTTOM - TOP));

        return IDrawState.ith(LEFT, TOP, RIGHT, BOTTOM, WIDTH, HEIGHT);
    }
    #endregion

    #region 构造图片的数据结构
    /// <summary>
    /// 在数据前加上可放置WMF的22字节文件头
    /// </summary>
    /// <param name="data"></param>
    /// <param name="metaData"></param>
    /// <returns></returns>
    public static byte[] WrapInPlaceableWmf(byte[] data, IDrawState metaData)
    {
        using (MemoryStream mem = new MemoryStream())
        {
            BinaryWriter w = new BinaryWriter(mem, Encoding.Unicode);

            // Check accumulates the XOR of the ten 16-bit words written before it. XOR on int
            // keeps the low 16 bits equal to the XOR of the 16-bit values, so the final ushort
            // cast gives the checksum.
            int Check = 0;
            // 0xCDD7 followed by 0x9AC6, both written little-endian, form the 32-bit key
            // 0x9AC6CDD7 that IsWmfPlaceableStream checks.
            w.Write((ushort)0xCDD7);
            Check ^= 0xCDD7;
            w.Write((ushort)0x9AC6);
            Check ^= 0x9AC6;
            // A zero handle, as IsWmfPlaceableStream requires.
            w.Write((short)0);
            Check ^= 0;
            // Five values from metaData follow, isq, isr, iss, ist and isw, each truncated to 16
            // bits.
            w.Write((short)metaData.isq());
            Check ^= metaData.isq();
            w.Write((short)metaData.isr());
            Check ^= metaData.isr();
            w.Write((short)metaData.iss());
            Check ^= metaData.iss();
            w.Write((short)metaData.ist());
            Check ^= metaData.ist();
            w.Write((short)metaData.isw());
            Check ^= (int)metaData.isw();
            // The header totals 22 bytes (4 key, 2 handle, 10 from metaData, 4 zero, 2 checksum),
            // which is the number of bytes StripPlaceableHeader removes.
            w.Write((short)0);
            Check ^= 0;
            w.Write((short)0);
            Check ^= 0;
            w.Write((ushort)Check);

            // The original bytes follow the header unchanged.
            w.Write(data);
            return mem.ToArray();
        }
    }
    /// <summary>
    /// 去掉图片的WMF文件前面的22个字节，只保留图片数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] StripPlaceableHeader(byte[] data)
    {
        // The 22 bytes are removed only when the key and a zero handle are present; otherwise the
        // same array is returned, not a copy.
        if (data.Length >= 22 && IsWmfPlaceableBytes(data))
        {
            byte[] buffer = new byte[data.Length - 22];
            Array.Copy(data, 22, buffer, 0, buffer.Length);
            return buffer;
        }
        return data;
    }

    /// <summary>
    /// 把位图数据包装为WMF
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] WrapDibInWmf(byte[] data)
    {
        MemoryStream sr = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(sr);
        RecordHeader fileHeader = new RecordHeader();
        fileHeader.aapg(reader);
        MetafileHeader infoHeader = new MetafileHeader();
        infoHeader.akrh(reader);

        sr.Seek(-40, SeekOrigin.Current);//回到信息头的开头

        // Everything after the 14-byte file header, the info header included, becomes the DIB
        // payload of the DIBSTRETCHBLT record.
        byte[] metafileData = new byte[data.Length - 14];
        sr.Read(metafileData, 0, metafileData.Length);

        // The DIBSTRETCHBLT record has 26 fixed bytes before the payload (size 4, function 2,
        // raster operation 4, eight 16-bit fields 16), and adding 1 before halving rounds up to
        // whole words. For example, a 1000-byte payload gives (1000 + 27) / 2 = 513 words.
        int words = (metafileData.Length + 26 + 1) / 2;

        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);

        //Writes the header records
        writer.Write((ushort)0x0001);                  // Type of metafile (MEMORYMETAFILE)
        writer.Write((ushort)0x0009);                  // size of header in words (always 9)
        writer.Write((ushort)0x0300);                  // Version of metafile (0x300   - Windows 3.x)
        // The 30 words cover the 9-word header plus the records before DIBSTRETCHBLT (4 + 5 + 5 +
        // 3 + 4), and the 4 and 3 are RESTOREDC and EOF. With 513 words the total is 550.
        writer.Write((uint)(30 + words + 4 + 3));        // size of metafile in words
        writer.Write((ushort)0);                        // number of objects in file
        writer.Write((uint)words);                    // size of the largest record in words
        writer.Write((ushort)0);                        // not used (always 0)

        // Writes the records in the METAFILE
        writer.Write((uint)4);            // Size of record
        writer.Write((ushort)0x0103);    // Function SETMAPMODE
        writer.Write((ushort)8);                     // MM_ANISOTROPIC Map Mode

        writer.Write((uint)5);             // Size of record
        writer.Write((ushort)0x020B);    // Function SETWINDOWORG
        writer.Write((ushort)0);                     // Y coordinate of window origin
        writer.Write((ushort)0);                     // X coordinate of window origin

        writer.Write((uint)5);            // Size of record
        writer.Write((ushort)0x020C);    // Function SETWINDOWEXT
        // The window extents are one more than the bitmap's height and width.
        writer.Write((ushort)(infoHeader.akra + 1));     // Height of window
        writer.Write((ushort)(infoHeader.akre + 1));      // Width of window

        writer.Write((uint)3);            // Size of record
        writer.Write((ushort)0x001E);    // Function SAVEDC

        writer.Write((uint)4);            // Size of record
        writer.Write((ushort)0x0107);    // Function SETSTRETCHBLTMODE
        writer.Write((ushort)4);                     // COLORONCOLOR

        writer.Write((uint)words);                // Size of record
        writer.Write((ushort)0x0B41);        // Function DIBSTRETCHBLT
        writer.Write((uint)0x00CC0020);             // Ternary Raster Operation (SRCCOPY)
        writer.Write((ushort)infoHeader.akra);           // Source Height
        writer.Write((ushort)infoHeader.akre);           // Source Width
        writer.Write((ushort)0);                         // Y Source
        writer.Write((ushort)0);                         // X Source
        writer.Write((ushort)infoHeader.akra);           // Dest Height
        writer.Write((ushort)infoHeader.akre);           // Dest Width
        writer.Write((ushort)0);                         // Y Dest
        writer.Write((ushort)0);                         // X Dest
        writer.Write(metafileData);                 // BITMAPINFO and bits

        // One zero byte is added when StreamUtil.aaws returns true for the payload length.
        if (StreamUtil.aaws((long)metafileData.Length))
        {
            writer.Write((byte)0);
        }

        writer.Write((uint)4);                  // Size of record
        writer.Write((ushort)0x0127);            // Function RESTOREDC
        writer.Write((ushort)0xFFFF);                    // -1

        writer.Write((uint)3);                  // Size of record
        writer.Write((ushort)0x0000);            // Function EOF (end of metafile)
        // Closing the writer also closes ms; MemoryStream.ToArray still works after that.
        writer.Close();

        byte[] buffer = ms.ToArray();
        return buffer;
    }
    public static byte[] CreateWmfHeader(int width, int height)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);
        // These first 18 bytes (type 1, header size 9, version, total size, zero object count,
        // largest record, zero) meet every test in IsSizedHeaderStream.
        writer.Write((ushort)0x0001);                  // Type of metafile (MEMORYMETAFILE)
        writer.Write((ushort)0x0009);                  // size of header in words (always 9)
        writer.Write((ushort)0x0300);                  // Version of metafile (0x300   - Windows 3.x)
        // The total is 26 words: the 9-word header plus SETMAPMODE 4, SETWINDOWORG 5, SETWINDOWEXT
        // 5 and EOF 3. The largest record is 5 words.
        writer.Write((uint)26);                       // size of metafile in words
        writer.Write((ushort)0);                        // number of objects in file

        writer.Write((uint)5);                    // size of the largest record in words
        writer.Write((ushort)0);                        // not used (always 0)
        writer.Write((uint)4);                    // Size of record
        writer.Write((ushort)0x0103);            // Function SETMAPMODE
        writer.Write((ushort)8);                         // MM_ANISOTROPIC Map Mode
        writer.Write((uint)5);                     // Size of record
        writer.Write((ushort)0x020B);            // Function SETWINDOWORG
        writer.Write((ushort)0);                         // Y coordinate of window origin
        writer.Write((ushort)0);                         // X coordinate of window origin
        writer.Write((uint)5);                    // Size of record
        writer.Write((ushort)0x020C);            // Function SETWINDOWEXT
        // The window extent is written here as width + 1 followed by height + 1.
        writer.Write((ushort)(width + 1));
        writer.Write((ushort)(height + 1));
        writer.Write((uint)3);                        // Size of record
        writer.Write((ushort)0x0000);            // Function EOF (end of metafile)

        writer.Close();

        byte[] buffer = ms.ToArray();
        return buffer;
    }
    #endregion

    #region 图像格式判断

    /// <summary>
    /// 是否是TIFF格式
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool IsNativeBytesFormat(byte[] data)
    {
        // Defers entirely to TiffImageReader.IsTiffFile.
        return TiffImageReader.IsTiffFile(data);
    }
    public static bool IsNativeStreamFormat(Stream data)
    {
        return TiffImageReader.IsTiffFile(data);
    }

    /// <summary>
    /// 判断一个图像格式是不是jpg格式
    /// </summary>
    /// <param name="data">图像数据</param>
    /// <returns>true 是jpeg格式 false 不是jpeg格式</returns>
    public static bool IsJpegBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsJpegStream(sr);
        }
    }
    public static bool IsJpegStream(Stream stream)
    {
        BinaryReader r = new BinaryReader(stream);
        // A little-endian read of 0xD8FF means the bytes FF D8, the JPEG start-of-image marker;
        // nothing after it is checked.
        uint tag = r.ReadUInt16();
        if (tag != 0xD8FF)
            return false;
        return true;
    }

    /// <summary>
    /// 判断是否是png格式
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool IsPngBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsPngStream(sr);
        }
    }
    public static bool IsPngStream(Stream stream)
    {
        BinaryReader r = new BinaryReader(stream);
        // The first eight bytes, read as two little-endian 32-bit values, must equal these two
        // constants; the second value is read only if the first matches.
        uint png1 = r.ReadUInt32();
        if (png1 != 1196314761)
            return false;
        uint png2 = r.ReadUInt32();
        if (png2 != 169478669)
            return false;
        return true;
    }

    /// <summary>
    /// 是否是BMP格式
    /// </summary>
    /// <param name="data">图片数据</param>
    /// <returns>true 是BMP格式 false 不是BMP格式</returns>
    public static bool IsBmpBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsBmpStream(sr);
        }
    }
    public static bool IsBmpStream(Stream data)
    {
        BinaryReader reader = new BinaryReader(data);
        uint type = reader.ReadUInt16();
        // "BM"
        if (type != 0x4D42)
            return false;

        // A data offset beyond a non-zero file size rejects the data; a file size of zero skips
        // this test.
        uint fileSize = reader.ReadUInt32();
        reader.ReadUInt32();
        uint dataOffset = reader.ReadUInt32();
        if (fileSize != 0 && dataOffset > fileSize)
            return false;

        uint headerSize = reader.ReadUInt32();
        // A 12-byte header stores width and height as 16-bit values, read together as one uint.
        // Larger headers of at least 16 bytes use two 32-bit values. Sizes below 12 and sizes 13
        // to 15 reject.
        bool isCoreHeader = headerSize == 12;
        if (!isCoreHeader && headerSize < 16)
            return false;

        if (!isCoreHeader)
        {
            reader.ReadInt32();
            reader.ReadInt32();
        }
        else
        {
            reader.ReadUInt32();
        }

        // Planes must be 1, and the bit count must be one of 1, 4, 8, 16, 24 or 32.
        uint planes = reader.ReadUInt16();
        if (planes != 1)
            return false;

        uint bitCount = reader.ReadUInt16();
        return bitCount == 1 || bitCount == 4 || bitCount == 8
            || bitCount == 16 || bitCount == 24 || bitCount == 32;
    }

    /// <summary>
    /// 判断是否是GIF格式
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool IsGifBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsIcoStream(sr);
        }
    }
    public static bool IsIcoStream(Stream stream)
    {
        BinaryReader r = new BinaryReader(stream);
        // Masking the little-endian int keeps its first three bytes, so the signature matches
        // whatever version bytes follow.
        int signature = r.ReadInt32() & 0xFFFFFF;
        // "GIF"
        return signature == 0x464947;
    }

    /// <summary>
    /// 是否是一个mac的图片数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool IsGenericHeaderBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsGenericHeaderStream(sr);
        }
    }
    public static bool IsGenericHeaderStream(Stream buffer)
    {
        BinaryReader reader = new BinaryReader(buffer);
        //长度和图像边界
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        // Only bytes 10 onward decide the result: 0x0111 there, after BitFlags.aayu, accepts;
        // 0x0011 accepts only if 0x02FF comes next; anything else rejects.
        int version = BitFlags.aayu(reader.ReadUInt16());
        if (version == 0x0111)
            return true;
        if (version != 0x0011)
            return false;
        int version2 = BitFlags.aayu(reader.ReadUInt16());
        if (version2 != 0x02FF)
            return false;
        return true;
    }

    /// <summary>
    /// 判断数据开头是否是大小为40的信息头
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool IsDibBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            BinaryReader reader = new BinaryReader(sr);
            // Only the first two bytes are read as the size, so any data that begins with byte 40
            // followed by a zero byte passes.
            uint size = reader.ReadUInt16();
            if (size == 40)
                return true;
            return false;
        }
    }

    /// <summary>
    /// 判断文件是不是WMF格式
    /// </summary>
    /// <param name="data">文件头</param>
    /// <returns>true是WMF格式，false不是WMF格式</returns>
    public static bool IsIcoBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsSizedHeaderStream(sr);
        }
    }
    public static bool IsSizedHeaderStream(Stream stream)
    {
        // Data shorter than the 18-byte header is rejected without any read.
        if (stream.Length < 18)
            return false;

        BinaryReader r = new BinaryReader(stream);
        // Type must be 0 or 1 and the header size 9. The fields after them (version, size, object
        // count, largest record) are skipped, and the last 16-bit field must be 0.
        int type = r.ReadInt16();
        if (type != 0 && type != 1)
            return false;

        int headerSize = r.ReadInt16();
        if (headerSize != 9)
            return false;

        r.ReadInt16();
        r.ReadInt32();
        r.ReadInt16();
        r.ReadInt32();
        int reserved = r.ReadInt16();
        if (reserved == 0)
            return true;
        return false;
    }

    /// <summary>
    /// 判断是否是可放置的WMF格式
    /// </summary>
    /// <param name="data">文件数据</param>
    /// <returns>true是WMF格式 false不是WMF格式</returns>
    public static bool IsWmfPlaceableBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsWmfPlaceableStream(sr);
        }
    }
    public static bool IsWmfPlaceableStream(Stream data)
    {
        BinaryReader reader = new BinaryReader(data);
        // This is the same key that WrapInPlaceableWmf writes as two 16-bit halves.
        uint Key = reader.ReadUInt32(); //第一个4 Byte为文件标志
        if (Key != 0x9AC6CDD7)
            return false;
        int Handle = reader.ReadInt16(); //文件句柄(一般为0) 
        if (Handle == 0)
            return true;
        return false;
    }

    public static bool IsIcoOrGenericBytes(byte[] data)
    {
        // True for either the 18-byte WMF header or the placeable key.
        if (IsIcoBytes(data))
            return true;
        return IsWmfPlaceableBytes(data);
    }

    /// <summary>
    /// 是否是EMF格式
    /// </summary>
    /// <param name="data">EMF文件头</param>
    /// <returns>true 是EMF格式，false 不是EMF格式</returns>
    public static bool IsEmfBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsEmfStream(sr);
        }
    }
    public static bool IsEmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint recordType = reader.ReadUInt32();
        // EMR_HEADER
        if (recordType != 1)
            return false;

        // Offset 40 is absolute, so the signature test assumes the record starts at position 0.
        reader.BaseStream.Position = 40;
        uint nSignature = reader.ReadUInt32();
        // " EMF"
        if (nSignature == 0x464D4520)
            return true;
        return false;
    }

    public static bool IsMetafileFormat(FileFormat type)
    {
        // Only Wmf and Emf count as metafile formats.
        if (type == FileFormat.Wmf || type == FileFormat.Emf)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 一个缓冲区是不是wmf或emf格式的图像
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool IsMetafileBytes(byte[] data)
    {
        return IsMetafileFormat(DetectFormatFromBytes(data));
    }

    /// <summary>
    /// 是否是PDF格式
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool IsPdfStream(Stream data)
    {
        // The stream and 4 are passed to StreamUtil.aaws, and the returned bytes are tested;
        // IsPdfBytes rejects null or fewer than 4 bytes.
        return IsPdfBytes(StreamUtil.aaws(data, 4));
    }
    public static bool IsPdfBytes(byte[] data)
    {
        if (data == null || data.Length < 4)
            return false;
        // "%PDF"
        if (data[0] != 0x25)
            return false;
        if (data[1] != 0x50)
            return false;
        if (data[2] != 0x44)
            return false;
        return data[3] == 0x46;
    }

    public static bool IsSupportedDocumentBytes(byte[] data)
    {
        using (MemoryStream sr = new MemoryStream(data))
        {
            return IsSupportedDocumentStream(sr);
        }
    }
    public static bool IsSupportedDocumentStream(Stream data)
    {
        DocumentSignatureChecker checker = new DocumentSignatureChecker(data);
        // aqiz runs before the two aqir checks, and either check returning true counts as a match.
        checker.aqiz();
        return checker.aqir(PdfNamedAction.b("", 2)) || checker.aqir(PdfNamedAction.b("", 2));
    }
    #endregion
}
