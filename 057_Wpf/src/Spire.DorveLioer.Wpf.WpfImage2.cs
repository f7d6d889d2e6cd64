/*
 * Wraps a WPF BitmapSource built from a bitmap, a file path, a stream or a System.Drawing image,
 * and reports its pixel size, DPI, scaled size and format. Each public constructor that loads an
 * image ends with DetectFormat, which first asks IsJpeg. IsJpeg turns the source's string form
 * into a file path through GetImageName and UnescapeUrl, then checks that file's leading bytes in
 * TryReadHeader. Non-JPEG sources are mapped to Png or Gif through a table built once into the
 * static FileFormatLookup.FormatIndexes, which every instance shares. IsAnimated and PixelStream
 * open the same path with GDI+ on first use and cache what they find in nullable fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Spire.DorveLioer.Wpf.Graphics;

internal class ImageWrapper : IDisposable
{
    private bool disposed;
    private bool enabled = true;
    private ImageFormat imageFormat;
    /// <summary>
    /// Null until EvaluateJpeg or LoadImageInfo has run. LoadImageInfo can overwrite a value that
    /// came from the header check.
    /// </summary>
    private bool? isJpeg;
    /// <summary>
    /// Stays null while LoadImageInfo has not yet succeeded, so every call to IsAnimated or
    /// PixelStream retries the load until it does.
    /// </summary>
    private bool? isAnimated;
    /// <summary>
    /// Set only when GDI+ reports the image as JPEG and re-saving it produced at least one byte.
    /// </summary>
    private MemoryStream pixelStream;
    internal BitmapSource source;
    internal string filePath;
    private Image gdiImage;

    protected ImageWrapper()
    {
    }
    public ImageWrapper(BitmapSource source)
    {
        this.source = source;
        this.DetectFormat();
    }
    public ImageWrapper(string path)
    {
        // The path is resolved to a full path before the existence check, so a relative path is
        // read against the current directory.
        path = Path.GetFullPath(path);
        if (!File.Exists(path))
        {
            throw new FileNotFoundException(WpfFontFamily.TransformAndIntern(string.Empty, 2));
        }
        this.filePath = path;
        this.source = new BitmapImage(new Uri(path));
        this.DetectFormat();
    }
    public ImageWrapper(Stream stream)
    {
        BitmapImage image;
        image = new BitmapImage();
        image.BeginInit();
        image.StreamSource = stream;
        image.EndInit();
        // Freezing makes the decoded image read-only, so a WPF object created on one thread can be
        // used from other threads.
        image.Freeze();
        this.source = image;
        this.DetectFormat();
    }

    public ImageWrapper(Image drawingImage)
    {
        // Any failure while converting is swallowed, which leaves source null and imageFormat at
        // its default. The size and DPI accessors dereference source.
        try
        {
            MemoryStream a = new MemoryStream();
            BitmapImage image;
            // The image is re-encoded in its own original format, so the WPF decoder sees the same
            // kind of data that GDI+ loaded.
            drawingImage.Save(a, drawingImage.RawFormat);
            image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = a;
            image.EndInit();
            image.Freeze();
            this.source = image;
            this.DetectFormat();
        }
        catch (Exception)
        {
        }
    }
    public static ImageWrapper FromBitmapSource(BitmapSource source)
    {
        return new ImageWrapper(source);
    }
    public static ImageWrapper FromFile(string path)
    {
        return new ImageWrapper(path);
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }
    private void DetectFormat()
    {
        string formatName = null;
        bool isJpegFormat = false;
        if (this.source == null)
        {
            return;
        }
        else
        {
            // Only used as the lookup key below when the header check does not find a JPEG.
            formatName = this.source.Format.ToString();
            GetImageName(this.source);
            isJpegFormat = IsJpeg();
            if (!isJpegFormat)
            {
                string key = formatName;
                int formatIndex;
                // The table is created lazily on first use and is then kept in a static field for
                // all later instances.
                if (FileFormatLookup.FormatIndexes == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                    string[] keys = new string[8] { WpfFontFamily.TransformAndIntern(string.Empty, 12), WpfFontFamily.TransformAndIntern(string.Empty, 12), WpfFontFamily.TransformAndIntern(string.Empty, 12), WpfFontFamily.TransformAndIntern(string.Empty, 12), WpfFontFamily.TransformAndIntern(string.Empty, 12), WpfFontFamily.TransformAndIntern(string.Empty, 12), WpfFontFamily.TransformAndIntern(string.Empty, 12), WpfFontFamily.TransformAndIntern(string.Empty, 12) };
                    int[] values = new int[] { 0, 1, 2, 3, 4, 5, 6, 7 };
                    for (int i = 0; i < keys.Length; i++)
                    {
                        dictionary.Add(keys[i], values[i]);
                    }
                    FileFormatLookup.FormatIndexes = dictionary;
                }
                if ((key != null) && FileFormatLookup.FormatIndexes.TryGetValue(key, out formatIndex))
                {
                    // Indexes 0 to 2 select Png and 3 to 7 select Gif. A key that is not in the
                    // table also ends at Gif on the line after the switch.
                    switch (formatIndex)
                    {
                        case 0:
                        case 1:
                        case 2:
                            this.imageFormat = Spire.DorveLioer.Wpf.Graphics.ImageFormat.Png;
                            return;

                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            this.imageFormat = Spire.DorveLioer.Wpf.Graphics.ImageFormat.Gif;
                            return;
                    }
                }
                this.imageFormat = Spire.DorveLioer.Wpf.Graphics.ImageFormat.Gif;
            }
            else
            {
                this.imageFormat = Spire.DorveLioer.Wpf.Graphics.ImageFormat.Jpeg;
            }
        }
    }

    /// <summary>
    /// Unescapes the source's string form, then removes an 8-character prefix when it starts with
    /// the given marker; the else branch removes 5 characters instead. The result is then used as a
    /// file path by EvaluateJpeg and LoadImageInfo.
    /// </summary>
    internal static string GetImageName(BitmapSource image)
    {
        string str = image.ToString();
        str = UnescapeUrl(str);
        if (str.StartsWith(WpfFontFamily.TransformAndIntern(string.Empty, 9)))
        {
            str = str.Substring(8);
        }
        else if (str.StartsWith(WpfFontFamily.TransformAndIntern(string.Empty, 9)))
        {
            str = str.Substring(5);
        }
        return str;
    }

    /// <summary>
    /// Decodes '+' to a space, %XX to one char and %uXXXX to one UTF-16 unit. For example,
    /// "a+b%20c%u0041" becomes "a b cA". Each %XX byte becomes its own char, so "%C3%A9" yields two
    /// chars and is not combined as UTF-8.
    /// </summary>
    private static string UnescapeUrl(string text)
    {
        int length = text.Length;
        string str = string.Empty;
        for (int i = 0; i < length; i++)
        {
            char ch = text[i];
            if (ch == '+')
            {
                ch = ' ';
            }
            else if ((ch == '%') && (i < (length - 2)))
            {
                // A "%u" with fewer than four chars after the 'u' falls into the two-digit branch.
                // There HexValue('u') is -1, so the '%' is copied and decoding goes on with the
                // 'u'.
                if ((text[i + 1] == 'u') && (i < (length - 5)))
                {
                    int digit1 = HexValue(text[i + 2]);
                    int digit2 = HexValue(text[i + 3]);
                    int digit3 = HexValue(text[i + 4]);
                    int digit4 = HexValue(text[i + 5]);
                    // If any of the four digits is not hex, the '%' is copied literally and the
                    // following chars are processed one by one.
                    if ((digit1 >= 0) && (digit2 >= 0) && (digit3 >= 0) && (digit4 >= 0))
                    {
                        ch = (char)((digit1 << 12) | (digit2 << 8) | (digit3 << 4) | digit4);
                        i += 5;
                        str = str + ch;
                        continue;
                    }
                }
                else
                {
                    int high = HexValue(text[i + 1]);
                    int low = HexValue(text[i + 2]);
                    if ((high >= 0) && (low >= 0))
                    {
                        byte value = (byte)((high << 4) | low);
                        i += 2;
                        str = str + (char)value;
                        continue;
                    }
                }
            }
            str = str + ch;
        }
        return str;
    }
    /// <summary>
    /// Returns the value 0 to 15 of a hex digit in either case, for example 'b' and 'B' both give
    /// 11. Any other char gives -1.
    /// </summary>
    private static int HexValue(char c)
    {
        switch (c)
        {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return (c - '0');

            case '@':
            case 'G':
            case 'H':
            case 'I':
            case 'J':
            case 'K':
            case 'L':
            case 'M':
            case 'N':
            case 'O':
            case 'P':
            case 'Q':
            case 'R':
            case 'S':
            case 'T':
            case 'U':
            case 'V':
            case 'W':
            case 'X':
            case 'Y':
            case 'Z':
            case '[':
            case '\\':
            case ']':
            case '^':
            case '_':
            case '`':
            case 'g':
            case 'h':
            case 'i':
            case 'j':
            case 'k':
            case 'l':
            case 'm':
            case 'n':
            case 'o':
            case 'p':
            case 'q':
            case 'r':
            case 's':
            case 't':
            case 'u':
            case 'v':
            case 'w':
            case 'x':
            case 'y':
            case 'z':
                return -1;

            case 'A':
            case 'B':
            case 'C':
            case 'D':
            case 'E':
            case 'F':
                return ((c - 'A') + 10);

            case 'a':
            case 'b':
            case 'c':
            case 'd':
            case 'e':
            case 'f':
                return ((c - 'a') + 10);
        }
        return -1;
    }
    internal static bool IsJpegFile(string path)
    {
        byte[] header = null;
        // Sixteen bytes cover every index the JPEG test reads, which goes up to index 10.
        return TryReadHeader(path, 0x10, ref header);
    }
    /// <summary>
    /// A count of -1 reads the whole file into header. Any other count must be at least 11, because
    /// indexes up to 10 are read whenever the first three bytes match.
    /// </summary>
    internal static bool TryReadHeader(string path, int count, ref byte[] header)
    {
        FileStream stream;
        string str;
        int byteCount;
        if (!File.Exists(path))
        {
            return false;
        }
        try
        {
            // FileShare.ReadWrite lets the open succeed while another process has the file open
            // for writing. Any exception on open returns false.
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
        catch
        {
            return false;
        }
        // Files shorter than 16 bytes are rejected before any byte is read.
        if (stream.Length < 0x10L)
        {
            stream.Close();
            return false;
        }
        if (-1 == count)
        {
            byteCount = (int)stream.Length;
        }
        else
        {
            byteCount = count;
        }
        header = new byte[byteCount];
        stream.Read(header, 0, byteCount);
        stream.Close();
        // FF D8 FF is the JPEG start-of-image marker followed by the next marker's prefix. E0 with
        // the byte pattern at 6 to 10 is accepted directly, while E1 is accepted only if the path
        // has one of the given extensions.
        if ((header[0] == 0xff) && (header[1] == 0xd8) && (header[2] == 0xff))
        {
            if ((header[3] == 0xe0) && (header[6] == 0x4a) && (header[7] == 0x46) && (header[8] == 0x49) && (header[9] == 0x46) && (header[10] == 0))
            {
                return true;
            }
            if (header[3] == 0xe1)
            {
                str = path.ToLower();
                if (str.EndsWith(WpfFontFamily.TransformAndIntern(string.Empty, 4)) || str.EndsWith(WpfFontFamily.TransformAndIntern(string.Empty, 4)))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void Dispose()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// Marks the object disposed and drops the reference to source. After this, every accessor that
    /// reads source throws a NullReferenceException.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        if (this.source != null)
        {
            this.source = null;
        }
    }
    public virtual double WidthPixels()
    {
        return (double)this.source.PixelWidth;
    }
    public virtual double HeightPixels()
    {
        return (double)this.source.PixelHeight;
    }
    public virtual double WidthDips()
    {
        // Scales by 72/96, so a source width of 960 gives 720. HeightDips and Size use the same
        // ratio.
        return ((this.source.Width * 72.0) / 96.0);
    }
    public virtual double HeightDips()
    {
        return ((this.source.Height * 72.0) / 96.0);
    }
    public virtual int PixelWidth()
    {
        return this.source.PixelWidth;
    }
    public virtual int PixelHeight()
    {
        return this.source.PixelHeight;
    }
    public virtual System.Windows.Size Size()
    {
        return new System.Windows.Size(this.WidthDips(), this.HeightDips());
    }
    public virtual double DpiX()
    {
        return this.source.DpiX;
    }
    public virtual double DpiY()
    {
        return this.source.DpiY;
    }
    public virtual bool Enabled()
    {
        return this.enabled;
    }
    public virtual void Enabled(bool value)
    {
        this.enabled = value;
    }
    public ImageFormat ImageFormat()
    {
        return this.imageFormat;
    }
    /// <summary>
    /// The result is cached after the first evaluation, which reads the file named by the source.
    /// </summary>
    public virtual bool IsJpeg()
    {
        if (!this.isJpeg.HasValue)
        {
            this.EvaluateJpeg();
        }
        return this.isJpeg.Value;
    }
    public virtual bool IsAnimated()
    {
        if (!this.isAnimated.HasValue)
        {
            this.LoadImageInfo();
        }
        // If LoadImageInfo failed, isAnimated is still null and this returns false.
        return this.isAnimated.HasValue && this.isAnimated.Value;
    }
    /// <summary>
    /// Returns null unless the image loaded through GDI+ was detected as JPEG.
    /// </summary>
    public virtual MemoryStream PixelStream()
    {
        if (!this.isAnimated.HasValue)
        {
            this.LoadImageInfo();
        }
        return this.pixelStream;
    }
    private void EvaluateJpeg()
    {
        this.isJpeg = new bool?(IsJpegFile(GetImageName(this.source)));
    }
    private void LoadImageInfo()
    {
        if (!this.isAnimated.HasValue)
        {
            try
            {
                // Loads the file named by the source with GDI+. If that name is not a readable
                // image path, the exception is swallowed by the outer catch and nothing is cached.
                Image image = new Bitmap(GetImageName(this.source));
                try
                {
                    Guid guid = image.RawFormat.Guid;
                    // The format GUID is turned into a string with the given format specifier and
                    // uppercased, so the comparison that follows does not depend on letter case.
                    string str = guid.ToString(WpfFontFamily.TransformAndIntern(string.Empty, 9)).ToUpper();
                    this.isJpeg = new bool?(str == WpfFontFamily.TransformAndIntern(string.Empty, 9));
                    // The image counts as animated when any bit of the 0x120 mask is set in the
                    // GDI+ image flags.
                    this.isAnimated = new bool?((image.Flags & 0x120) != 0);
                    if (this.isJpeg.Value)
                    {
                        this.pixelStream = new MemoryStream();
                        image.Save(this.pixelStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        // An empty result is replaced by null, so callers of PixelStream get null
                        // rather than an empty stream.
                        if (((int)this.pixelStream.Length) == 0)
                        {
                            this.pixelStream = null;
                        }
                    }
                }
                finally
                {
                    // The GDI+ image is disposed even when saving throws, which releases its hold
                    // on the file.
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
