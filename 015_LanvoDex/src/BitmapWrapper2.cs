/*
 * Wraps a WPF BitmapSource built from another bitmap, a file path, a stream or a System.Drawing
 * image, and reports its size, resolution and an image format. Each constructor sets Source and
 * then runs Initialize, which picks Jpeg, Gif or Png from JPEG header detection and the source's
 * pixel format. JPEG and multi-frame facts are found lazily: IsJpeg reads the header of the file
 * named by the source's string form, while IsMultiFrame and JpegStream reopen that file through
 * System.Drawing. Both cache their answer in nullable fields, so each check runs at most once
 * after it succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.General.Render.Graphics;
using DrawingImage = System.Drawing.Image;
using LanvoDex.Actions;

internal class BitmapWrapper2 : IDisposable
{
    #region 成员变量
    /// <summary>
    /// Set once Dispose runs; after that Source is null and every property that reads Source
    /// throws.
    /// </summary>
    private bool disposed;
    private ImageFormat format;
    /// <summary>
    /// Null means not yet determined; DetectJpeg or LoadImageInfo fills it on first use.
    /// </summary>
    private bool? isJpeg = null;
    /// <summary>
    /// Null means LoadImageInfo has not yet succeeded, so JpegStream and IsMultiFrame retry it on
    /// every access until it does.
    /// </summary>
    private bool? isMultiFrame = null;
    private MemoryStream jpegStream = null;
    private bool enabled = true;

    internal BitmapSource Source;
    /// <summary>
    /// Only the file-path constructor sets this; the other constructors leave it null.
    /// </summary>
    internal string filePath;// 만일 图像数据是FILESTREAM时所包含文件路径

    private DrawingImage drawingImage = null;

    #endregion
    #region 构造
    protected BitmapWrapper2() { }

    public BitmapWrapper2(BitmapSource bitmapSource)
    {
        this.Source = bitmapSource;
        this.Initialize();
    }

    public BitmapWrapper2(string fileName)
    {
        // Relative names resolve against the current directory, so the existence check and the Uri
        // both see an absolute path.
        fileName = Path.GetFullPath(fileName);
        if (!File.Exists(fileName))
            throw new FileNotFoundException("文件不存在");

        filePath = fileName;
        Source = new BitmapImage(new Uri(fileName));
        this.Initialize();
    }

    public BitmapWrapper2(Stream stream)
    {
        BitmapImage bi = new BitmapImage();
        bi.BeginInit();
        bi.StreamSource = stream;
        bi.EndInit();
        // Freezing makes the decoded bitmap read-only and usable from threads other than the one
        // that created it.
        bi.Freeze();

        this.Source = bi;
        this.Initialize();
    }

    public BitmapWrapper2(DrawingImage image)
    {
        // Any failure while saving or decoding is swallowed, leaving Source null and format at its
        // default because Initialize is then skipped.
        try
        {
            MemoryStream memo = new MemoryStream();
            // Re-encodes in the image's own RawFormat, so the bytes WPF decodes keep the source's
            // container format.
            image.Save(memo, image.RawFormat);

            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.StreamSource = memo;
            bi.EndInit();
            bi.Freeze();

            this.Source = bi;
            this.Initialize();

        }
        catch (Exception) { }
    }
    #endregion
    #region 方法
    public static BitmapWrapper2 FromBitmap(BitmapSource bitmapSource)
    {
        return new BitmapWrapper2(bitmapSource);
    }

    public static BitmapWrapper2 FromFile(string path)
    {
        return new BitmapWrapper2(path);
    }
    public static bool FileExists(string path) { return File.Exists(path); }

    /// <summary>
    /// Initializes the wpf image.
    /// </summary>
    private void Initialize()
    {
        // Format choice: a JPEG-headed file gives Jpeg; otherwise Gif, raised to Png only when the
        // pixel format's name maps to index 0, 1 or 2 in the lookup table.
        if (Source != null)
        {
            String pixelFormat = Source.Format.ToString();
            GetImageTypeName(this.Source);
            bool gf = this.IsJpeg;
            if (gf)
            {
                format = ImageFormat.Jpeg;
            }
            else
            {
                format = ImageFormat.Gif;
                if (pixelFormat != null)
                {
                    // The name-to-index table lives in a shared static and is built only on first
                    // use, so later instances reuse it.
                    if (SymbolTables.NameIndex134 == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                        dictionary.Add(AppResource.GetString("lanvodex_010"), 0);
                        dictionary.Add(AppResource.GetString("lanvodex_021"), 1);
                        dictionary.Add(AppResource.GetString("lanvodex_022"), 2);
                        dictionary.Add(AppResource.GetString("lanvodex_023"), 3);
                        dictionary.Add(AppResource.GetString("lanvodex_024"), 4);
                        dictionary.Add(AppResource.GetString("lanvodex_025"), 5);
                        dictionary.Add(AppResource.GetString("lanvodex_026"), 6);
                        dictionary.Add(AppResource.GetString("lanvodex_027"), 7);
                        SymbolTables.NameIndex134 = dictionary;
                    }
                    int index;
                    // The lookup key is the pixel format's ToString text; names absent from the
                    // table keep the Gif default.
                    if (SymbolTables.NameIndex134.TryGetValue(pixelFormat, out index) && index < 3)
                    {
                        format = ImageFormat.Png;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the bitmap's string form, a URI for file-backed images, into a plain path by
    /// unescaping it and stripping one of two resource-defined prefixes.
    /// </summary>
    internal static string GetImageTypeName(BitmapSource image)
    {
        string text = UnescapeUrl(image.ToString());

        // The 8- and 5-character cuts drop exactly the prefix matched in each branch.
        if (text.StartsWith(AppResource.GetString("lanvodex_013")))
            text = text.Substring(8);
        else if (text.StartsWith(AppResource.GetString("lanvodex_012")))
            text = text.Substring(5);

        return text;
    }
    /// <summary>
    /// Decodes '+' as a space, "%XX" as one byte and "%uXXXX" as one 16-bit char; for example
    /// "a%41+b" becomes "aA b", while a '%' without valid hex digits after it stays literal.
    /// </summary>
    private static string UnescapeUrl(string source)
    {
        int num = source.Length;
        string text = "";
        char c;
        int num3 = 0;
        while (num3 < num)
        {
            c = source[num3];
            if (c == '+')
            {
                c = ' ';
            }
            else if ((c == '%') && (num3 < (num - 2)))
            {
                // The %u form needs five more characters; when fewer remain, the else branch reads
                // 'u' as a hex digit, gets -1 and keeps the '%'.
                if ((source[num3 + 1] == 'u') && (num3 < (num - 5)))
                {
                    int h1 = HexValue(source[num3 + 2]);
                    int h2 = HexValue(source[num3 + 3]);
                    int h3 = HexValue(source[num3 + 4]);
                    int h4 = HexValue(source[num3 + 5]);
                    if ((h1 >= 0) && (h2 >= 0) && (h3 >= 0) && (h4 >= 0))
                    {
                        c = (char)((h1 << 12) | (h2 << 8) | (h3 << 4) | h4);
                        // Skips the four hex digits and the 'u'; the loop's increment then passes
                        // the last digit.
                        num3 += 5;
                    }
                }
                else
                {
                    int hi = HexValue(source[num3 + 1]);
                    int lo = HexValue(source[num3 + 2]);
                    if ((hi >= 0) && (lo >= 0))
                    {
                        // Only the byte value is kept, so each %XX yields a char in the range 0 to
                        // 255.
                        byte b = (byte)((hi << 4) | lo);
                        num3 += 2;
                        c = (char)b;
                    }
                }
            }
            text = text + c;
            num3++;
        }
        return text;
    }

    /// <summary>
    /// Returns the digit's value 0 to 15 for 0-9, A-F or a-f, and -1 for any other character.
    /// </summary>
    private static int HexValue(char ch)
    {
        if (('0' <= ch) && (ch <= '9'))
        {
            return ch - '0';
        }
        if (('A' <= ch) && (ch <= 'F'))
        {
            return 10 + (ch - 'A');
        }
        if (('a' <= ch) && (ch <= 'f'))
        {
            return 10 + (ch - 'a');
        }
        return -1;
    }

    /// <summary>
    /// Asserts if a given file is a JPEG image file or not.
    /// </summary>
    /// <param name="fileName">the file full path</param>
    /// <returns>if it is the recognized format, true, else, false.</returns>
    internal static bool IsImageFile(string fileName)
    {
        byte[] header = null;
        // Only the first 16 bytes are read, enough for both JPEG signatures checked below.
        return TryReadImageHeader(fileName, 16, ref header);
    }

    internal static bool TryReadImageHeader(string fileName, int length, ref byte[] header)
    {
        Stream stream = null;
        // Missing, unreadable or shorter-than-16-byte files all return false instead of throwing.
        if (!System.IO.File.Exists(fileName))
        {
            return false;
        }
        // 为了保证文件大小正确，我们将使用流不要使用图像实例
        try
        {
            stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
        catch
        {
            return false;
        }

        // The 16-byte minimum keeps the header indexes below, up to 10, inside the buffer.
        if (stream.Length < 16)
        {
            stream.Close();
            return false;
        }

        if (length == -1)
        {
            // 将要传送整个文件
            length = (int)stream.Length;
        }

        header = new byte[length];
        stream.Read(header, 0, length); //读取信息

        stream.Close();

        //For JPEG:  The first two bytes of a JPEG file are FF D8 
        //           in hexadecimal(JPEG file format).
        //And the JPEG files that use the JFIF format specification
        //are guaranteed to contain these bytes at the beginning of the file
        if ((header[0] == 0xFF) && (header[1] == 0xD8)
            && (header[2] == 0xFF) && (header[3] == 0xE0)
            && (header[6] == 0x4A) && (header[7] == 0x46)
            && (header[8] == 0x49) && (header[9] == 0x46)
            && (header[10] == 0))
        {
            return true;
        }

        //For JPG:
        if ((header[0] == 0xFF) && (header[1] == 0xD8)
            && (header[2] == 0xFF) && (header[3] == 0xE1))
        {
            string extension = fileName.ToLower();
            //Checks if the file has the required (and the needed) extension or not.
            if (extension.EndsWith(AppResource.GetString("lanvodex_017")) || extension.EndsWith(AppResource.GetString("lanvodex_018")))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region IDisposable 实现

    public void Dispose()
    {
        this.Dispose4(true);
    }

    /// <summary>
    /// Disposes the specified allow disposing.
    /// </summary>
    /// <param name="allowDisposing">if set to <c>true</c> [allow disposing].</param>
    protected virtual void Dispose4(bool allowDisposing)
    {
        // Dispose4 keeps no other resources; it only marks the wrapper disposed and drops the
        // Source reference, so repeated calls are harmless.
        if (!this.disposed)
        {
            this.disposed = true;
        }
        if (Source != null)
        {
            Source = null;
        }
    }

    #endregion

    #region 属性

    /// <summary>
    /// Width and Height give pixel counts, the same values as PixelWidth and PixelHeight, not WPF
    /// device-independent units.
    /// </summary>
    public virtual double Width
    {
        get
        {
            return Source.PixelWidth;
        }
    }
    public virtual double Height
    {
        get
        {
            return Source.PixelHeight;
        }
    }
    public virtual double WidthPoints
    {
        get
        {
            // Source.Width is in 1/96-inch WPF units, and scaling by 72/96 gives points; for
            // example 960 units becomes 720 points.
            return this.Source.Width * 72 / 96;
        }
    }
    public virtual double HeightPoints
    {
        get
        {
            return this.Source.Height * 72 / 96;
        }
    }
    public virtual int PixelWidth
    {
        get
        {
            return Source.PixelWidth;
        }
    }
    public virtual int PixelHeight
    {
        get
        {
            return Source.PixelHeight;
        }
    }
    public virtual Size SizeInPoints
    {
        get
        {
            return new Size(this.WidthPoints, this.HeightPoints);
        }
    }
    public virtual double DpiX
    {
        get
        {
            return Source.DpiX;
        }
    }
    public virtual double DpiY
    {
        get
        {
            return Source.DpiY;
        }
    }
    public virtual bool IsEnabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.enabled = value;
        }
    }

    public ImageFormat Format
    {
        get
        {
            return this.format;
        }
    }
    public virtual bool IsJpeg
    {
        get
        {
            // Detection reads the file named by the source, so images with no backing file give
            // false.
            if (!this.isJpeg.HasValue)
            {
                this.DetectJpeg();
            }
            return this.isJpeg.GetValueOrDefault();
        }
    }
    public virtual bool IsMultiFrame
    {
        get
        {
            if (!this.isMultiFrame.HasValue)
            {
                this.LoadImageInfo();
            }
            return this.isMultiFrame.GetValueOrDefault();
        }
    }

    public virtual MemoryStream JpegStream
    {
        get
        {
            // The cache test uses isMultiFrame because LoadImageInfo sets that field and this
            // stream together.
            if (!this.isMultiFrame.HasValue)
            {
                this.LoadImageInfo();
            }
            return this.jpegStream;
        }
    }

    private void DetectJpeg()
    {
        // Uses the 16-byte header test rather than decoding the whole image.
        this.isJpeg = IsImageFile(GetImageTypeName(this.Source));
    }

    private void LoadImageInfo()
    {
        if (!this.isMultiFrame.HasValue)
        {
            try
            {
                // Reopens the backing file through System.Drawing; if the source names no readable
                // image, the constructor throws and the empty catch leaves both caches unset.
                using (System.Drawing.Image image = new System.Drawing.Bitmap(GetImageTypeName(this.Source)))
                {
                    Guid guid = image.RawFormat.Guid;
                    string text1 = guid.ToString(AppResource.GetString("lanvodex_020")).ToUpper();
                    // Overwrites any earlier header-based answer with one taken from the
                    // container's format GUID.
                    this.isJpeg = (text1 == AppResource.GetString("lanvodex_028"));
                    // The image's flag bits are tested against a fixed mask; any matching bit
                    // marks the image as multi-frame.
                    this.isMultiFrame = ((image.Flags & 288) != 0);
                    if (this.isJpeg.Value)
                    {
                        this.jpegStream = new MemoryStream();
                        // Re-encodes the image as JPEG into memory; the stream is left positioned
                        // at its end.
                        image.Save(jpegStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        // An empty result is reported as no stream rather than a zero-length one.
                        if (jpegStream.Length == 0)
                        {
                            this.jpegStream = null;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }

    #endregion
}
