/*
 * Wraps a WPF bitmap and works out facts about it on demand: its ImageFormat category, whether it
 * is JPEG, whether it has alpha, and a re-encoded JPEG stream. Every public constructor that loads
 * a bitmap then calls DetectFormat. DetectFormat calls IsJpeg, which reads a file header through
 * TryReadHeader using the bitmap's decoded text form as a path. If the bitmap is not JPEG,
 * DetectFormat maps its pixel format through a dictionary that is built once and shared through
 * GlyphNameMaps. HasAlpha and JpegStream load the same path with System.Drawing, cache the results
 * in nullable fields, and retry on later calls if loading failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Media.Imaging;
using LanvoDex.General.Render.Graphics;

internal class BitmapWrapper : IDisposable
{
    private bool disposed;
    private ImageFormat format;
    /// <summary>
    /// Null means not yet detected; DetectJpeg sets it, and DetectImageInfo may later overwrite it.
    /// </summary>
    private bool? isJpeg;
    /// <summary>
    /// Null until DetectImageInfo succeeds; JpegStream also uses it as the flag that detection has
    /// run.
    /// </summary>
    private bool? hasAlpha;
    private MemoryStream jpegStream;
    internal BitmapSource bitmap;
    /// <summary>
    /// Set only by the path constructor, as a full path.
    /// </summary>
    internal string filePath;
    private bool renderEnabled = true;
    private Image image;

    /// <summary>
    /// Leaves bitmap null, so a subclass must set it before calling any size or DPI member.
    /// </summary>
    protected BitmapWrapper()
    {
    }

    public BitmapWrapper(BitmapSource source)
    {
        this.bitmap = source;
        this.DetectFormat();
    }

    public BitmapWrapper(string path)
    {
        // Resolving to a full path first means both the existence check and the Uri see an
        // absolute path; a missing file throws with an empty message.
        path = Path.GetFullPath(path);
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("");
        }
        this.filePath = path;
        this.bitmap = new BitmapImage(new Uri(path));
        this.DetectFormat();
    }

    public BitmapWrapper(Stream stream)
    {
        BitmapImage bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        bitmapImage.StreamSource = stream;
        bitmapImage.EndInit();
        // Freezing makes the bitmap immutable and usable from other threads.
        bitmapImage.Freeze();
        this.bitmap = bitmapImage;
        this.DetectFormat();
    }

    public BitmapWrapper(Image source)
    {
        // Any failure is swallowed, leaving bitmap null and format at its default; DetectFormat is
        // then never called.
        try
        {
            MemoryStream stream = new MemoryStream();
            // Re-encoding in the image's own RawFormat and rewinding lets WPF decode the stream
            // from its start.
            source.Save(stream, source.RawFormat);
            stream.Position = 0;
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            this.bitmap = bitmapImage;
            this.DetectFormat();
        }
        catch (Exception)
        {
        }
    }

    public static BitmapWrapper FromBitmap(BitmapSource source)
    {
        return new BitmapWrapper(source);
    }

    public static BitmapWrapper FromFile(string path)
    {
        return new BitmapWrapper(path);
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    private void DetectFormat()
    {
        if (this.bitmap != null)
        {
            // Pixel format name, e.g. "Bgra32", used as the dictionary key below.
            string formatName = this.bitmap.Format.ToString();
            BitmapWrapper.GetFormatName(this.bitmap);
            // Reads the file header through DetectJpeg on first use, so a JPEG result wins before
            // any pixel format lookup.
            bool jpeg = this.IsJpeg();
            if (jpeg)
            {
                this.format = ImageFormat.Jpeg;
                return;
            }
            if (formatName != null)
            {
                // Built lazily on first use and then reused by every instance through the shared
                // static field.
                if (GlyphNameMaps.CharCodeMap87 == null)
                {
                    GlyphNameMaps.CharCodeMap87 = new Dictionary<string, int>(8)
                    {
                        { "Cmyk", 0 },
                        { "Bgr32", 1 },
                        { "Bgra32", 2 },
                        { "Pbgra32", 3 },
                        { "Gray2", 4 },
                        { "Gray4", 5 },
                        { "Gray8", 6 },
                        { "Gray16", 7 }
                    };
                }
                int index;
                if (GlyphNameMaps.CharCodeMap87.TryGetValue(formatName, out index))
                {
                    // E.g. Bgra32 gives 2, so Png; Gray8 gives 6, so Gif.
                    switch (index)
                    {
                        case 0:
                        case 1:
                        case 2:
                            this.format = ImageFormat.Png;
                            return;
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            this.format = ImageFormat.Gif;
                            return;
                        default:
                            break;
                    }
                }
            }
            // Any pixel format not in the dictionary, such as Rgb24, also ends up as Gif.
            this.format = ImageFormat.Gif;
        }
    }

    internal static string GetFormatName(BitmapSource source)
    {
        // The bitmap's text form is percent-decoded, then shortened by a fixed count when it
        // starts with one of two decoder prefixes.
        string text = source.ToString();
        text = BitmapWrapper.UrlDecode(text);
        if (text.StartsWith("System.Drawing.Imaging.TiffBitmapDecoder"))
        {
            text = text.Substring(8);
        }
        else if (text.StartsWith("System.Windows.Media.Imaging.JpegBitmapDecoder"))
        {
            text = text.Substring(5);
        }
        return text;
    }

    /// <summary>
    /// Decodes '+' as a space, "%XX" as one byte-sized char and "%uXXXX" as one UTF-16 char, e.g.
    /// "%41" and "%u0041" both give 'A'. A '%' without enough valid hex digits after it is kept as
    /// written.
    /// </summary>
    private static string UrlDecode(string value)
    {
        int length = value.Length;
        string text = "";
        for (int i = 0; i < length; i++)
        {
            char c = value[i];
            if (c == '+')
            {
                c = ' ';
            }
            else if (c == '%' && i < length - 2)
            {
                if (value[i + 1] == 'u' && i < length - 5)
                {
                    int digit1 = BitmapWrapper.HexValue(value[i + 2]);
                    int digit2 = BitmapWrapper.HexValue(value[i + 3]);
                    int digit3 = BitmapWrapper.HexValue(value[i + 4]);
                    int digit4 = BitmapWrapper.HexValue(value[i + 5]);
                    if (digit1 >= 0 && digit2 >= 0 && digit3 >= 0 && digit4 >= 0)
                    {
                        text += (char)(digit1 << 12 | digit2 << 8 | digit3 << 4 | digit4);
                        i += 5;
                        continue;
                    }
                }
                else
                {
                    int high = BitmapWrapper.HexValue(value[i + 1]);
                    int low = BitmapWrapper.HexValue(value[i + 2]);
                    if (high >= 0 && low >= 0)
                    {
                        text += (char)(byte)(high << 4 | low);
                        i += 2;
                        continue;
                    }
                }
            }
            text += c;
        }
        return text;
    }

    /// <summary>
    /// Returns the digit's value or -1 for a non-hex character, e.g. 'c' gives 2 + 10 = 12, since
    /// '\n' is 10.
    /// </summary>
    private static int HexValue(char value)
    {
        if (value >= '0' && value <= '9')
        {
            return (int)(value - '0');
        }
        if (value >= 'a' && value <= 'f')
        {
            return (int)(value - 'a' + '\n');
        }
        if (value >= 'A' && value <= 'F')
        {
            return (int)(value - 'A' + '\n');
        }
        return -1;
    }

    internal static bool IsImageFile(string path)
    {
        byte[] array = null;
        // Only the first 16 bytes are read, which covers every header index checked.
        return BitmapWrapper.TryReadHeader(path, 16, ref array);
    }

    /// <summary>
    /// A length of -1 reads the whole file; any other length must be at least 11 because header
    /// indexes up to 10 are checked. A missing, unopenable or shorter-than-16-byte file returns
    /// false.
    /// </summary>
    internal static bool TryReadHeader(string path, int length, ref byte[] header)
    {
        if (!File.Exists(path))
        {
            return false;
        }
        FileStream fileStream = null;
        try
        {
            // FileShare.ReadWrite lets the file be opened even while another process has it open
            // for writing.
            fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }
        catch
        {
            return false;
        }
        try
        {
            if (fileStream.Length < 16L)
            {
                return false;
            }
            if (length == -1)
            {
                length = (int)fileStream.Length;
            }
            header = new byte[length];
            fileStream.Read(header, 0, length);
        }
        finally
        {
            fileStream.Close();
        }
        // A match on this first fixed byte pattern is accepted at once.
        if (header[0] == 255 && header[1] == 216 && header[2] == 255 && header[3] == 224 && header[6] == 74 && header[7] == 70 && header[8] == 73 && header[9] == 70 && header[10] == 0)
        {
            return true;
        }
        // A header matching the second four-byte pattern is accepted only when the path ends in
        // ".bmp", ignoring case.
        if (header[0] != 255 || header[1] != 216 || header[2] != 255 || header[3] != 225)
        {
            return false;
        }
        string text = path.ToLower();
        if (text.EndsWith(".bmp"))
        {
            return true;
        }
        return text.EndsWith(".bmp");
    }

    public void Dispose()
    {
        this.Dispose2(true);
    }

    /// <summary>
    /// Repeated calls are harmless; after the first, bitmap is null, so the size and DPI members
    /// below must not be called.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        if (this.bitmap != null)
        {
            this.bitmap = null;
        }
    }

    public virtual double PixelWidth()
    {
        return (double)this.bitmap.PixelWidth;
    }

    public virtual double PixelHeight()
    {
        return (double)this.bitmap.PixelHeight;
    }

    /// <summary>
    /// WPF Width is in 1/96-inch units and points are 1/72 inch, so 96 units become 72 points.
    /// </summary>
    public virtual double WidthPoints()
    {
        return this.bitmap.Width * 72.0 / 96.0;
    }

    public virtual double HeightPoints()
    {
        return this.bitmap.Height * 72.0 / 96.0;
    }

    public virtual int IntPixelWidth()
    {
        return this.bitmap.PixelWidth;
    }

    public virtual int IntPixelHeight()
    {
        return this.bitmap.PixelHeight;
    }

    public virtual System.Windows.Size SizePoints()
    {
        return new System.Windows.Size(this.WidthPoints(), this.HeightPoints());
    }

    public virtual double DpiX()
    {
        return this.bitmap.DpiX;
    }

    public virtual double DpiY()
    {
        return this.bitmap.DpiY;
    }

    public virtual bool RenderEnabled()
    {
        return this.renderEnabled;
    }

    public virtual void SetRenderEnabled(bool value)
    {
        this.renderEnabled = value;
    }

    public ImageFormat Format()
    {
        return this.format;
    }

    /// <summary>
    /// Detection runs only while the value is unknown, so the header is read at most once.
    /// </summary>
    public virtual bool IsJpeg()
    {
        if (!this.isJpeg.HasValue)
        {
            this.DetectJpeg();
        }
        if (this.isJpeg.HasValue)
        {
            return this.isJpeg.Value;
        }
        return false;
    }

    public virtual bool HasAlpha()
    {
        if (!this.hasAlpha.HasValue)
        {
            this.DetectImageInfo();
        }
        if (this.hasAlpha.HasValue)
        {
            return this.hasAlpha.Value;
        }
        return false;
    }

    /// <summary>
    /// Returns null if the image is not JPEG, could not be loaded, or re-encoded to an empty
    /// stream.
    /// </summary>
    public virtual MemoryStream JpegStream()
    {
        if (!this.hasAlpha.HasValue)
        {
            this.DetectImageInfo();
        }
        return this.jpegStream;
    }

    private void DetectJpeg()
    {
        // Uses the bitmap's decoded text form as the file path to inspect.
        this.isJpeg = new bool?(BitmapWrapper.IsImageFile(BitmapWrapper.GetFormatName(this.bitmap)));
    }

    private void DetectImageInfo()
    {
        // If loading throws, hasAlpha stays null, so the next HasAlpha or JpegStream call tries
        // again.
        if (!this.hasAlpha.HasValue)
        {
            try
            {
                Image image = new Bitmap(BitmapWrapper.GetFormatName(this.bitmap));
                try
                {
                    // The format GUID is written in braced uppercase form so it can match the
                    // fixed string exactly.
                    string text = image.RawFormat.Guid.ToString("B").ToUpper();
                    this.isJpeg = new bool?(text == "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}");
                    // Alpha is reported if either of the two flag bits is set.
                    this.hasAlpha = new bool?(!((image.Flags & 32) == 0) || !((image.Flags & 256) == 0));
                    if (this.isJpeg.Value)
                    {
                        this.jpegStream = new MemoryStream();
                        image.Save(this.jpegStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        // An empty re-encoding is stored as null, so callers see the same result
                        // as a non-JPEG image.
                        if (this.jpegStream.Length == 0L)
                        {
                            this.jpegStream = null;
                        }
                    }
                }
                finally
                {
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
