/*
 * Wraps one GDI+ bitmap that the object owns, and handles loading, resizing, recoloring, saving
 * and encoding it into raw sample arrays. Each constructor ends in SetBitmap, which redraws CMYK
 * or YCCK images to 24-bit RGB and records the source file format. The useDefaultResolution flag
 * makes the resolution getters report 96 dpi. Each Save method first calls NormalizeResolution, so
 * that value is written into the bitmap itself. Methods that build a new bitmap, such as
 * ConvertToRgb24, ApplyColorKey and RenderWithEffects, dispose the old one or take over the new
 * one by clearing the helper's field, so only this object disposes it. ToEncodedImageWithKey locks
 * the pixels in a normalized format and sends them to EncodeRgb or EncodeIndexed.
 */
using System;
using System.IO;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using ColorModel = LanvoDex.General.Paper.Drawing.Images.ColorModel;
using TiffCompressionCore = LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore;
using ImageColorModeCore = LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore;
using PsBrushType = LanvoDex.General.Paper.Drawing.PsBrushType;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;

[SecuritySafeCritical]
internal class RasterImage : IDisposable
{

/// <summary>
/// Owned by this object; ReleaseBitmap disposes it and sets it to null, after which every getter
/// that reads it throws NullReferenceException.
/// </summary>
private System.Drawing.Bitmap bitmap;

/// <summary>
/// Captured from RawFormat when SetBitmap runs, so later replacements of the bitmap by effects or
/// color keys do not change it.
/// </summary>
private FileFormat fileFormat;

/// <summary>
/// When set, both resolution getters report 96 dpi, and NormalizeResolution stamps 96 dpi onto a
/// copy before saving.
/// </summary>
private bool useDefaultResolution;

/// <summary>
/// Converts dots per inch into pixels per meter for the PNG pHYs chunk, e.g. 96 / 0.0254 ≈ 3779.5,
/// rounded to 3780.
/// </summary>
private const double MetersPerInch = 0.0254;

/// <summary>
/// HasCmykFlag compares the bitmap's pixel format with this value as its last test.
/// </summary>
private const Int32 CmykPixelFormat = 8207;

public RasterImage(int width, int height) :
this(width, height, 96f, 96f)
{
}

public RasterImage(int width, int height, float dpiX, float dpiY) :
this(width, height, dpiX, dpiY, System.Drawing.Imaging.PixelFormat.Format32bppArgb)
{
}

/// <summary>
/// Indexed formats are replaced by 32bppArgb because GDI+ cannot create a Graphics on an indexed
/// bitmap, and DrawTo draws into bitmaps made here.
/// </summary>
public RasterImage(int width, int height, float dpiX, float dpiY, System.Drawing.Imaging.PixelFormat pixelFormat)
{
if (ToColorModel(pixelFormat) == ColorModel.Indexed)
{
pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
}
System.Drawing.Bitmap image = new System.Drawing.Bitmap(width, height, pixelFormat);
image.SetResolution(dpiX, dpiY);
this.SetBitmap(image);
}

/// <summary>
/// Copies data.Length bytes straight to Scan0, so data must already be laid out in GDI+ rows and
/// must not be longer than the locked buffer; stride is not read.
/// </summary>
public RasterImage(int width, int height, int stride, System.Drawing.Imaging.PixelFormat pixelFormat, byte[] data, ArgbColor[] palette)
{
System.Drawing.Bitmap image = new System.Drawing.Bitmap(width, height, pixelFormat);
try
{
if (palette != null)
{
// Image.Palette returns a copy, so the edited palette has to be assigned back for the entries to
// take effect.
System.Drawing.Imaging.ColorPalette imagePalette = image.Palette;
// Copies only as many entries as both palettes hold; extra source colors are dropped and extra
// bitmap entries keep their defaults.
for (int index = 0; (index < imagePalette.Entries.Length) && (index < palette.Length); index++)
{
imagePalette.Entries[index] = palette[index].ydn();
}
image.Palette = imagePalette;
}
System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, width, height);
System.Drawing.Imaging.BitmapData bits = image.LockBits(bounds, ImageLockMode.WriteOnly, pixelFormat);
try {
System.Runtime.InteropServices.Marshal.Copy(data, 0, bits.Scan0, data.Length);
}
finally {
image.UnlockBits(bits);
}
this.SetBitmap(image);
}
catch
{
// The partly built bitmap is disposed on any failure before rethrowing, because no RasterImage
// takes ownership of it.
image.Dispose();
throw;
}
}

public RasterImage(byte[] data)
{
try
{
// The MemoryStream is not disposed because GDI+ needs a stream-backed bitmap's stream for the
// bitmap's whole lifetime.
this.SetBitmap(new System.Drawing.Bitmap(new System.IO.MemoryStream(data)));
}
catch (System.ArgumentException)
{
// When GDI+ rejects the bytes, BitmapFactory2.igg decides whether ifl can convert them; if it can,
// the converted bytes are loaded, and if not, the original ArgumentException is rethrown.
if (BitmapFactory2.igg(data))
{
System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data));
data = BitmapFactory2.ifl(reader, data.Length);
this.SetBitmap(new System.Drawing.Bitmap(new System.IO.MemoryStream(data)));
}
else
{
throw;
}
}
// Runs on the final data, so after a fallback conversion the converted bytes decide the 96 dpi
// override.
useDefaultResolution = BitmapFactory2.ifp(data).iha();
}

public RasterImage(Canvas2 canvas)
{
// Only texture canvases are accepted; any other brush type raises ArgumentException.
if (canvas.pvu() == PsBrushType.Texture)
{
System.Drawing.TextureBrush brush = BrushConverter.wfl((FillSpec)canvas) as System.Drawing.TextureBrush;
try
{
this.SetBitmap(((System.Drawing.Bitmap) brush.Image));
// The 96 dpi override is set when either check on the canvas's pwf() result passes.
useDefaultResolution = ((BitmapFactory2.ifp(canvas.pwf()).iha() || BitmapFactory2.ifk(canvas.pwf())));
}
finally
{
	// Disposes the brush in every case, including when SetBitmap throws.
	if (brush != null) ((System.IDisposable)brush).Dispose();
}
}
else
{
throw new System.ArgumentException(PdfNamedAction.b("", 13));
}
}

private RasterImage(System.Drawing.Bitmap image)
{
this.SetBitmap(image);
}

/// <summary>
/// Every constructor funnels through here. Because fileFormat is read after the CMYK conversion, a
/// converted image reports the new in-memory bitmap's RawFormat, which matches none of
/// ToFileFormat's cases and gives Unknown.
/// </summary>
private void SetBitmap(System.Drawing.Bitmap image)
{
bitmap = image;
if (HasCmykFlag())
{
// No recursion is possible: the replacement bitmap is 24bppRgb, which does not carry the CMYK
// flags.
this.ConvertToRgb24();
}
fileFormat = ToFileFormat(bitmap.RawFormat);
}

public void Dispose()
{
this.ReleaseBitmap();
System.GC.SuppressFinalize(this);
}

/// <summary>
/// Safe to call more than once because the field is nulled after the first dispose.
/// </summary>
public void ReleaseBitmap()
{
if (bitmap != null)
{
bitmap.Dispose();
bitmap = null;
}
}

public int GetWidth()
{
return bitmap.Width;
}

public int GetHeight()
{
return bitmap.Height;
}

public float GetHorizontalResolution()
{
if (!useDefaultResolution)
{
return bitmap.HorizontalResolution;
}
else
{
return 96f;
}
}

public float GetVerticalResolution()
{
if (!useDefaultResolution)
{
return bitmap.VerticalResolution;
}
else
{
return 96f;
}
}

public FileFormat GetFileFormat()
{
return fileFormat;
}

public ColorModel GetColorModel()
{
return ToColorModel(NormalizePixelFormat(bitmap.PixelFormat));
}

public System.Drawing.Bitmap GetBitmap()
{
return bitmap;
}

public void SetPixel(int x, int y, ArgbColor color)
{
bitmap.SetPixel(x, y, color.ydn());
}

public int GetPixelArgb(int x, int y)
{
return bitmap.GetPixel(x, y).ToArgb();
}

/// <summary>
/// Scales the source rectangle of this bitmap into the destination rectangle of the target with
/// bicubic filtering; both rectangles are in pixels, and the target must not be indexed.
/// </summary>
public void DrawTo(System.Drawing.Rectangle source, RasterImage target, System.Drawing.Rectangle destination)
{
using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(target.bitmap))
{
graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
graphics.DrawImage(bitmap, destination, source, System.Drawing.GraphicsUnit.Pixel);
}
}

/// <summary>
/// Uses the resolution getters, so a flagged image produces a 96 dpi clone; indexed source formats
/// become 32bppArgb through the constructor.
/// </summary>
public RasterImage CloneRegion(System.Drawing.Rectangle region)
{
RasterImage result = new RasterImage(region.Width, region.Height, GetHorizontalResolution(), GetVerticalResolution(), bitmap.PixelFormat);
this.DrawTo(region, result, result.GetBounds());
return result;
}

public RasterImage CreateResized(int width, int height, float dpiX, float dpiY)
{
RasterImage result = new RasterImage(width, height, dpiX, dpiY, bitmap.PixelFormat);
this.DrawTo(GetBounds(), result, result.GetBounds());
return result;
}

public System.Drawing.Rectangle GetBounds()
{
return new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
}

public void SaveToFile(string path, FileFormat format)
{
using (Stream stream = File.Create(path))
{
this.SaveTo(stream, format);
}
}

/// <summary>
/// JPEG is saved at quality 80 and TIFF with LZW compression; GIF, EMF, WMF and Unknown raise
/// InvalidOperationException.
/// </summary>
public void SaveTo(System.IO.Stream stream, FileFormat format)
{
switch (format)
{
case FileFormat.Jpeg:
this.SaveAsJpeg(stream, 80);
return;
case FileFormat.Png:
this.SaveAsPng(stream);
return;
case FileFormat.Bmp:
this.SaveAsBmp(stream);
return;
case FileFormat.Tiff:
this.SaveAsTiff(stream, TiffCompressionCore.Lzw);
return;
default:
throw new System.InvalidOperationException(PdfNamedAction.b("", 13));
}
}

public void SaveAsJpeg(System.IO.Stream stream, int quality)
{
this.NormalizeResolution();
WriteJpeg(bitmap, stream, quality);
}

public void SaveAsPng(System.IO.Stream stream)
{
this.NormalizeResolution();
// When ImageOptions.alpb() is 0 the PNG is written as GDI+ produces it; otherwise it is buffered
// and rewritten by WritePngResolution to carry the resolution.
if ((int)ImageOptions.alpb() == 0)
{
WritePng(bitmap, stream);
}
else
{
System.IO.Stream buffer = new System.IO.MemoryStream();
WritePng(bitmap, buffer);
WritePngResolution(buffer, stream, GetHorizontalResolution(), GetVerticalResolution());
}
}

public void SaveAsBmp(System.IO.Stream stream)
{
this.NormalizeResolution();
WriteBmp(bitmap, stream);
}

public void SaveAsTiff(System.IO.Stream stream, TiffCompressionCore compression)
{
this.NormalizeResolution();
using (TiffEncoder encoder = new TiffEncoder())
{
// Passes the bitmap, stream, chosen compression and a false flag to the encoder, and disposes the
// encoder afterwards.
encoder.__n5feceb66ffc86f38d952786c(bitmap, stream, compression, false);
}
}

private static void WriteJpeg(System.Drawing.Image image, System.IO.Stream stream, int quality)
{
System.Drawing.Imaging.ImageCodecInfo codec = ImageCodecs.alqi(System.Drawing.Imaging.ImageFormat.Jpeg);
// The parameterless EncoderParameters holds exactly one slot, which the quality setting fills.
System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters();
parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
try
{
image.Save(stream, codec, parameters);
}
catch (System.Runtime.InteropServices.ExternalException )
{
// The retry rewinds to position 0, so the stream must be seekable, and encodes a fresh Bitmap copy
// of the image instead of the original.
stream.Position = 0L;
using (System.Drawing.Bitmap copy = new System.Drawing.Bitmap(image))
{
copy.Save(stream, codec, parameters);
}
}
}

private static void WritePng(System.Drawing.Image image, System.IO.Stream stream)
{
image.Save(stream, ImageCodecs.alqi(System.Drawing.Imaging.ImageFormat.Png), null);
}

private static void WriteBmp(System.Drawing.Image image, System.IO.Stream stream)
{
image.Save(stream, ImageCodecs.alqi(System.Drawing.Imaging.ImageFormat.Bmp), null);
}

/// <summary>
/// Runs once: the copy gets 96 dpi and the flag is cleared, so later getters read the real 96 dpi
/// from the bitmap.
/// </summary>
private void NormalizeResolution()
{
if (useDefaultResolution)
{
System.Drawing.Bitmap copy = new System.Drawing.Bitmap(bitmap);
copy.SetResolution(96f, 96f);
// The old bitmap is disposed only after the copy exists, so the copy's pixels are complete.
bitmap.Dispose();
bitmap = copy;
useDefaultResolution = false;
}
}

/// <summary>
/// Reworks only 16-bit BMP data, and only when ImageOptions.alpb() is nonzero; in every other case
/// the input array is returned unchanged.
/// </summary>
public static byte[] ApplyExifOrientation(byte[] data)
{
if ((int)ImageOptions.alpb() == 0)
{
return data;
}
// Bytes 0 and 1 must hold the BMP "BM" signature.
bool isBitmap = data[0] == 66 && data[1] == 77;
if (!isBitmap)
{
return data;
}
// Reads only the low 16 bits of the 32-bit pixel-data offset at byte 10.
uint pixelOffset = System.BitConverter.ToUInt16(data, 10);
System.UInt32 headerSize = System.BitConverter.ToUInt32(data, 14);
// A 12-byte core header stores the bit count at file offset 24 (14 + 10); longer headers store it
// at 28 (14 + 14), e.g. a 40-byte header gives 28.
int bitCountOffset = headerSize == 12 ? 24 : 28;
uint bitCount = System.BitConverter.ToUInt16(data, bitCountOffset);
if (bitCount != 16)
{
return data;
}
byte[] result;
using (System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(data)))
{
// The copy is cloned before the flip, so it holds the unflipped pixels that the flipped original
// is then drawn over.
using (System.Drawing.Image copy = (System.Drawing.Image) image.Clone())
{
using (System.Drawing.Graphics graphics = GraphicsFactory.aixv(copy))
{
// Rotate180FlipX gives the same result as a vertical flip, so rows are mirrored top to bottom.
image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
// The pixel-data offset selects the draw positions; for any offset other than 54, 70 or 66 nothing
// is drawn, and the unchanged clone is re-encoded.
switch (pixelOffset)
{
case 54:
graphics.DrawImage(image, new System.Drawing.Point(-(image.Width - 6), -1));
graphics.DrawImage(image, new System.Drawing.Point(6, 0));
break;
case 70:
graphics.DrawImage(image, new System.Drawing.Point(image.Width - 8, 1));
graphics.DrawImage(image, new System.Drawing.Point(-8, 0));
break;
case 66:
graphics.DrawImage(image, System.Drawing.Point.Empty);
break;
}
using (System.IO.MemoryStream output = new System.IO.MemoryStream())
{
WriteBmp(copy, output);
result = output.ToArray();
}
}
}
}
return result;
}

/// <summary>
/// Converts each GDI+ palette entry through ArgbColor.ydm, keeping the entries in the same order.
/// </summary>
public ArgbColor[] GetPalette()
{
System.Drawing.Color[] entries = bitmap.Palette.Entries;
ArgbColor[] result = new ArgbColor[entries.Length];
for (int index = 0; (index < entries.Length);index++)
{
result[index] = ArgbColor.ydm(entries[index]);
}
return result;
}

public EncodedImage ToEncodedImage(bool bilevel, bool flattenAlpha)
{
return this.ToEncodedImageWithKey(bilevel, flattenAlpha, ((ColorKeyMask) null));
}

/// <summary>
/// The bilevel path ignores flattenAlpha and colorKey and always reports 1-bit GrayScale.
/// </summary>
public EncodedImage ToEncodedImageWithKey(bool bilevel, bool flattenAlpha, ColorKeyMask colorKey)
{
if (bilevel)
{
BitmapBytesEncoder encoder = new BitmapBytesEncoder();
byte[] bytes = encoder.aamd(bitmap);
return new EncodedImage(bytes, ((byte[] ) null), false, ColorModel.GrayScale, 1);
}
System.Drawing.Imaging.BitmapData data = null;
try
{
System.Drawing.Imaging.PixelFormat format = NormalizePixelFormat(bitmap.PixelFormat);
// LockBits converts to the requested format, e.g. a 16bppRgb565 bitmap is read as 24bppRgb and
// 64bppArgb as 32bppArgb.
data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, format);
// NormalizePixelFormat produces only indexed, 24-bit or 32-bit formats, so this switch sees only
// Rgb or Indexed.
switch (ToColorModel(format))
{
case ColorModel.Rgb:
return EncodeRgb(data, flattenAlpha, colorKey);
case ColorModel.Indexed:
return EncodeIndexed(data, bitmap.Palette, colorKey);
default:
throw new System.InvalidOperationException(PdfNamedAction.b("", 3));
}
}
finally
{
// Unlocks in finally, so an encoding exception still releases the pixel lock.
if (data != null)
{
bitmap.UnlockBits(data);
}
}
}

/// <summary>
/// Encodes a 32bppArgb version of the image with no threshold and no alpha flattening.
/// </summary>
public EncodedImage EncodeCopy()
{
RasterImage copy = null;
EncodedImage result;
try
{
copy = this.ToArgb32();
result = copy.ToEncodedImage(false, false);
}
finally
{
	// ToArgb32 may return this object, so the result is disposed only when it is a separate
	// temporary.
	if (copy != null && !object.ReferenceEquals(copy, this))
	{
		copy.Dispose();
	}
}
return result;
}

/// <summary>
/// 16-bit and 48-bit formats are read as 24bppRgb, supported indexed and 32-bit formats pass
/// through, and all others, such as 16bppArgb1555 or 64bppArgb, become 32bppArgb.
/// </summary>
private static System.Drawing.Imaging.PixelFormat NormalizePixelFormat(System.Drawing.Imaging.PixelFormat format)
{
switch (format)
	{
		case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
		case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
		case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
		case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
			return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
		case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
		case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
		case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
		case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
			return format;
		default:
			return System.Drawing.Imaging.PixelFormat.Format32bppArgb;
	}
}

/// <summary>
/// Any format not listed, e.g. Undefined, raises InvalidOperationException.
/// </summary>
private static ColorModel ToColorModel(System.Drawing.Imaging.PixelFormat format)
{
switch (format)
	{
		case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
		case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
		case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
			return ColorModel.Indexed;
		case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
			return ColorModel.GrayScale;
		case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
		case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
		case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
		case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
		case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
		case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
			return ColorModel.Rgb;
	}
	throw new System.InvalidOperationException(PdfNamedAction.b("", 1));
}

private static EncodedImage EncodeRgb(System.Drawing.Imaging.BitmapData data, bool flattenAlpha, ColorKeyMask colorKey)
{
System.Drawing.Imaging.PixelFormat format = data.PixelFormat;
// Only 3- or 4-byte-per-pixel layouts are accepted, because the loop below steps through a row by
// those byte counts.
if (format != System.Drawing.Imaging.PixelFormat.Format24bppRgb
	&& format != System.Drawing.Imaging.PixelFormat.Format32bppRgb
	&& format != System.Drawing.Imaging.PixelFormat.Format32bppArgb
	&& format != System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
{
throw new System.InvalidOperationException(PdfNamedAction.b("", 5));
}
// Rows are walked by adding Stride to Scan0, which works only for top-down buffers with a positive
// stride.
if (data.Stride < 0)
{
throw new System.InvalidOperationException(PdfNamedAction.b("", 5));
}
byte[] rgb = new byte[data.Width * data.Height * 3];
bool hasAlpha = (data.PixelFormat & System.Drawing.Imaging.PixelFormat.Alpha) != 0;
// An alpha array is produced when the pixels carry alpha or a color key can make pixels
// transparent; otherwise it stays empty.
bool writeAlpha = hasAlpha || colorKey != null;
byte[] alpha = new byte[writeAlpha ? data.Width * data.Height : 0];
bool hasTransparency = false;
int rgbIndex = 0;
int alphaIndex = 0;
// Each row is copied in full, including padding; only the first Width pixels are read from it.
byte[] row = new byte[data.Stride];
long rowAddress = data.Scan0.ToInt64();
// 32bppRgb has no alpha flag but still uses 4 bytes per pixel, so the unused fourth byte is
// skipped.
bool skipPadding = data.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb;
for (int y = 0; y < data.Height; y++)
{
System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(rowAddress), row, 0, row.Length);
int offset = 0;
for (int x = 0; x < data.Width; x++)
{
// GDI+ stores pixels in blue, green, red order; they are written back as red, green, blue, e.g.
// memory bytes 10, 20, 30 become rgb bytes 30, 20, 10.
byte blue = row[offset++];
byte green = row[offset++];
byte red = row[offset++];
rgb[rgbIndex + 2] = blue;
rgb[rgbIndex + 1] = green;
rgb[rgbIndex] = red;
rgbIndex += 3;
byte value = 255;
if (hasAlpha)
{
value = row[offset++];
}
else if (skipPadding)
{
offset++;
}
if (writeAlpha)
{
// A pixel matching the color key gets alpha 0 even when its own alpha was opaque.
if (colorKey != null && colorKey.noh(red, green, blue))
{
value = 0;
}
if (value < 255)
{
hasTransparency = true;
}
alpha[alphaIndex++] = value;
}
}
rowAddress += data.Stride;
}
// Records whether transparency existed before flattening, because flattening clears
// hasTransparency.
bool hadTransparency = hasTransparency;
if (flattenAlpha && hasTransparency)
{
for (int index = 0; index < alpha.Length; index++)
{
// For a byte, alpha ^ 255 equals 255 - alpha, so the weight is alpha / 255; e.g. alpha 128 gives 1
// - 127/255 ≈ 0.502.
float weight = 1f - (alpha[index] ^ 255) / 255f;
int position = index * 3;
rgb[position] = (byte)ArgbColor.ydm(255, rgb[position], weight);
rgb[position + 1] = (byte)ArgbColor.ydm(255, rgb[position + 1], weight);
rgb[position + 2] = (byte)ArgbColor.ydm(255, rgb[position + 2], weight);
}
// After flattening, the per-pixel alpha array is replaced with PixelDefaults.afvs.
alpha = PixelDefaults.afvs;
hasTransparency = false;
}
return new EncodedImage(rgb, alpha, hasTransparency, hadTransparency, ColorModel.Rgb, 8);
}

private static EncodedImage EncodeIndexed(System.Drawing.Imaging.BitmapData data, System.Drawing.Imaging.ColorPalette palette, ColorKeyMask colorKey)
{
int bitsPerPixel;
switch (data.PixelFormat)
{
case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
bitsPerPixel = 1;
break;
case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
bitsPerPixel = 4;
break;
case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
bitsPerPixel = 8;
break;
default:
throw new System.InvalidOperationException(PdfNamedAction.b("", 14));
}
if (data.Stride < 0)
{
throw new System.InvalidOperationException(PdfNamedAction.b("", 14));
}
// Packed row length rounds up to whole bytes, e.g. 10 pixels at 4 bits need 5 bytes and at 1 bit
// need 2 bytes.
int rowLength = (int) System.Math.Ceiling(data.Width * (float) bitsPerPixel / 8f);
byte[] indices = new byte[rowLength * data.Height];
// An alpha array is built only when a color key is given or some palette entry is not fully
// opaque.
bool writeAlpha = colorKey != null || HasTransparentEntries(palette);
byte[] alpha = new byte[writeAlpha ? data.Width * data.Height : 0];
int alphaIndex = 0;
bool hasTransparency = false;
int offset = 0;
long rowAddress = data.Scan0.ToInt64();
for (int y = 0; y < data.Height; y++)
{
// Copies only the packed row bytes into the indices array, leaving out the stride padding, so the
// output rows are tightly packed.
System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(rowAddress), indices, offset, rowLength);
if (writeAlpha)
{
for (int x = 0; x < data.Width; x++)
{
ArgbColor color = GetIndexedPixel(indices, bitsPerPixel, palette, offset, x);
// The byte from color.ydh() is stored as the pixel's alpha unless the color key forces it to 0.
byte value = (byte)color.ydh();
if (colorKey != null && colorKey.noh(color))
{
value = 0;
}
alpha[alphaIndex++] = value;
if (value < 255)
{
hasTransparency = true;
}
}
}
offset += rowLength;
rowAddress += data.Stride;
}
return new EncodedImage(indices, alpha, hasTransparency, ColorModel.Indexed, bitsPerPixel);
}

private static bool HasTransparentEntries(System.Drawing.Imaging.ColorPalette palette)
{
foreach (var color in palette.Entries)
	if (color.A != 255)
		return true;
return false;
}

/// <summary>
/// Finds a pixel's palette index inside a packed row, e.g. at 4 bits column 3 gives byte 1 and
/// shift 4, so mask 0xF selects that byte's high four bits.
/// </summary>
private static ArgbColor GetIndexedPixel(byte[] data, int bitsPerPixel, System.Drawing.Imaging.ColorPalette palette, int offset, int column)
{
int byteIndex = (int) System.Math.Floor(column * (float) bitsPerPixel / 8f);
byte value = data[offset + byteIndex];
int shift = column * bitsPerPixel % 8;
int mask = (1 << bitsPerPixel) - 1;
int index = (value & (mask << shift)) >> shift;
return ArgbColor.ydm(palette.Entries[index]);
}

public static System.Drawing.Image LoadImage(System.IO.Stream stream)
{
return System.Drawing.Image.FromStream(stream);
}

/// <summary>
/// EMF and WMF images are re-recorded as metafiles, JPEG is saved at quality 80, and all other
/// formats are written as PNG; non-metafile images must be Bitmap instances or the cast throws.
/// </summary>
public static void SaveImage(System.Drawing.Image image, System.IO.Stream stream)
{
switch (ToFileFormat(image.RawFormat))
{
	case FileFormat.Emf:
	case FileFormat.Wmf:
		SaveMetafile((System.Drawing.Imaging.Metafile) image, stream);
		break;
	case FileFormat.Jpeg:
		RasterImage jpeg = new RasterImage((System.Drawing.Bitmap)image);
		jpeg.SaveAsJpeg(stream, 80);
		// Clearing the field drops the wrapper's reference to the caller's bitmap, so the wrapper
		// does not own the caller's image.
		jpeg.bitmap = null;
		break;
	default:
		RasterImage png = new RasterImage((System.Drawing.Bitmap)image);
		png.SaveAsPng(stream);
		png.bitmap = null;
		break;
}
}

private static void SaveMetafile(System.Drawing.Imaging.Metafile source, System.IO.Stream stream)
{
// A 1×1 bitmap set to the source's resolution provides the reference device context for recording
// the new metafile.
using (var reference = new RasterImage(1, 1))
{
	reference
	    .GetBitmap()
		.SetResolution(source.HorizontalResolution, source.VerticalResolution);

    using (var g1 = GraphicsFactory.aixv(reference.GetBitmap()))
    {
	    // While the HDC is held, g1 cannot draw; it is released in finally so that g1 can then be
	    // disposed.
	    var hdc = g1.GetHdc();
	    try
	    {
		    
		    // Records into the stream as EmfPlusDual, then replays the source at its header bounds
		    // without scaling.
		    using (System.Drawing.Imaging.Metafile metafile = 
			    new System.Drawing.Imaging.Metafile(stream, hdc, 
				    System.Drawing.Imaging.EmfType.EmfPlusDual))
		    {
			    using (var g2 = GraphicsFactory.aixv(metafile))
			    {
				    System.Drawing.Rectangle bounds = source.GetMetafileHeader().Bounds;
				    g2.DrawImageUnscaled(source, bounds);
			    }
			    stream.Flush();
		    }
	    }
	    finally
	    {
		    g1.ReleaseHdc(hdc);
	    }
    }
}
}

/// <summary>
/// Copies PNG chunks one by one from the start of the buffered source, adding a pHYs chunk before
/// the first IDAT when the file has none, so the resolution precedes the image data.
/// </summary>
private static void WritePngResolution(System.IO.Stream source, System.IO.Stream target, double dpiX, double dpiY)
{
source.Position = 0L;
var reader = new BinaryStreamReader(source);
var writer = new BinaryStreamWriter(target);
var signature = reader.ynv(8);
writer.ynk(signature, 0, 8);
bool isPngPhysAdded = false;
while (true)
{
	uint chunkLength = reader.yns();
	var chunkType = reader.ynv(4);
	// Each chunk is read as length, four-byte type, data of that length and a four-byte CRC, and
	// is later written back unchanged.
	var data = reader.ynv((int) chunkLength);
	var crc = reader.yns();
	var type = System.Text.Encoding.ASCII.GetString(chunkType);
	if (type == "pHYs")
		isPngPhysAdded = true;

	if (type == "IDAT" && !isPngPhysAdded)
	{
		// The inserted chunk's data is 9 bytes: X and Y pixels per unit as 4 bytes each, then a
		// unit byte of 1 for meters.
		writer.ynk(9u);
		writer.ynk(new byte[]
		{
			(byte) 'p',
			(byte) 'H',
			(byte) 'Y',
			(byte) 's'
		}, 0, 4);
		// E.g. 300 dpi / 0.0254 ≈ 11811.02, which rounds to 11811 pixels per meter.
		writer.ynk(System.Convert.ToUInt32(System.Math.Round(dpiX / MetersPerInch)));
		writer.ynk(System.Convert.ToUInt32(System.Math.Round(dpiY / MetersPerInch)));
		writer.ynk((byte)1);
		writer.ynk(0u);
		isPngPhysAdded = true;
	}

	writer.ynk(chunkLength);
	writer.ynk(chunkType, 0, 4);
	writer.ynk(data, 0, (int) chunkLength);
	writer.ynk(crc);
	// Copying ends after the chunk whose type equals the string from PdfNamedAction.b, so the
	// source must contain that chunk.
	if (type == PdfNamedAction.b("", 15))
		break;
}

writer.ynn();
}

/// <summary>
/// Redraws the image into a 24bppRgb bitmap of the same size and resolution, then takes over that
/// bitmap by clearing the helper's field.
/// </summary>
private void ConvertToRgb24()
{
RasterImage converted = new RasterImage(GetWidth(), GetHeight(), GetHorizontalResolution(), GetVerticalResolution(), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
System.Drawing.Rectangle bounds = GetBounds();
this.DrawTo(bounds, converted, bounds);
bitmap.Dispose();
bitmap = converted.bitmap;
converted.bitmap = null;
}

/// <summary>
/// Returns this object when the format is already 32bppArgb, so callers must compare references
/// before disposing the result.
/// </summary>
private RasterImage ToArgb32()
{
RasterImage result = null;
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
{
result = new RasterImage(GetWidth(), GetHeight(), GetHorizontalResolution(), GetVerticalResolution(), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
System.Drawing.Rectangle bounds = GetBounds();
this.DrawTo(bounds, result, bounds);
}
else
{
result = this;
}
return result;
}

/// <summary>
/// Replaces the image with a 32bppArgb mask in which pixels matching the key become transparent
/// black (alpha 0) and all others become opaque black.
/// </summary>
public void ApplyColorKey(ColorKeyMask mask)
{
var transparent = System.Drawing.Color.FromArgb(0, 0, 0, 0);
var opaque = System.Drawing.Color.Black;
using (var target = new RasterImage(GetWidth(), GetHeight(), GetHorizontalResolution(), GetVerticalResolution(), System.Drawing.Imaging.PixelFormat.Format32bppArgb))
{
	
	for (int x = 0; (x < bitmap.Width); x++)
	{
		for (int y = 0; (y < bitmap.Height); y++)
		{
			System.Drawing.Color color = mask.noh(ArgbColor.ydm(this.bitmap.GetPixel(x, y))) ? transparent : opaque;
			target.bitmap.SetPixel(x, y, color);
		}
	}

	bitmap.Dispose();
	bitmap = target.bitmap;
	// Clearing the helper's field stops the using block from disposing the bitmap now held by this
	// object.
	target.bitmap = null;
}
}

public void ApplyEffects(ImageEffects effects)
{
// RenderWithEffects disposes the current bitmap and returns a new one, so the field must be
// reassigned.
bitmap = RenderWithEffects(bitmap, effects);
}

/// <summary>
/// Checks the CMYK color-space flag, then the YCCK flag, and finally the CmykPixelFormat value.
/// </summary>
public bool HasCmykFlag()
{
System.Drawing.Imaging.ImageFlags flags = (System.Drawing.Imaging.ImageFlags)bitmap.Flags;
if ((flags & System.Drawing.Imaging.ImageFlags.ColorSpaceCmyk) == System.Drawing.Imaging.ImageFlags.ColorSpaceCmyk)
{
return true;
}
if ((flags & System.Drawing.Imaging.ImageFlags.ColorSpaceYcck) == System.Drawing.Imaging.ImageFlags.ColorSpaceYcck)
{
return true;
}
return bitmap.PixelFormat == (System.Drawing.Imaging.PixelFormat) CmykPixelFormat;
}

/// <summary>
/// Builds one GDI+ color map per entry, mapping the old color from aixy() to the new color from
/// aixz().
/// </summary>
private static System.Drawing.Imaging.ColorMap[] CreateColorMap(ColorRemapEntry[] entries)
{
System.Drawing.Imaging.ColorMap[] map = new System.Drawing.Imaging.ColorMap[entries.Length];
for (int index = 0; (index < entries.Length); index++)
{
System.Drawing.Imaging.ColorMap item = new System.Drawing.Imaging.ColorMap();
item.OldColor = entries[index].aixy().ydn();
item.NewColor = entries[index].aixz().ydn();
map[index] = item;
}
return map;
}

private static void SetColorKey(System.Drawing.Imaging.ImageAttributes attributes, ColorKeyMask mask)
{
// Sets the color key range from nof() as the low color to nog() as the high color.
attributes.SetColorKey(mask.nof().ydn(), mask.nog().ydn());
}

private static System.Drawing.Imaging.ColorMatrix CreateColorMatrix(ColorMatricydaRel source)
{
System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();
// Copies all 25 cells of the 5×5 color matrix from source.kwe.
for (int i = 0; (i < 5); i++)
{
for (int j = 0; (j < 5); j++)
{
matrix[i, j] = source.kwe(i, j);
}
}
return matrix;
}

public void ApplyAdjustment(ImageAdjustment adjustment)
{
// Leaves the image unchanged when BitmapFactory2.ifl accepts its width and height.
if (BitmapFactory2.ifl(bitmap.Width, bitmap.Height))
{
return;
}
// In black-and-white mode brightness and contrast are applied first and the color mode last; in
// other modes the order is reversed. Each step that renders disposes its input.
if (adjustment.kwi() == ImageColorModeCore.BlackAndWhite)
{
System.Drawing.Bitmap toned = ApplyBrightnessContrast(bitmap, adjustment.kwk(), adjustment.kwj());
bitmap = ApplyColorMode(toned, adjustment.kwi());
return;
}
System.Drawing.Bitmap colored = ApplyColorMode(bitmap, adjustment.kwi());
bitmap = ApplyBrightnessContrast(colored, adjustment.kwk(), adjustment.kwj());
}

	private static System.Drawing.Bitmap ApplyColorMode(System.Drawing.Bitmap image, ImageColorModeCore mode)
	{
		// None returns the same bitmap without copying it, so nothing is disposed.
		switch (mode)
		{
			case ImageColorModeCore.None:
				return image;

			case ImageColorModeCore.Grayscale:
				{
					var grayscale = new ImageEffects();
					grayscale.alqb(EffectFactory.pwo());
					return RenderWithEffects(image, grayscale);
				}
		}
		if (mode != ImageColorModeCore.BlackAndWhite)
		{
			throw new System.InvalidOperationException(PdfNamedAction.b("", 11));
		}
		var blackAndWhite = new ImageEffects();
		blackAndWhite.alqb(EffectFactory.pwo());
		// Black-and-white adds the 0.5 setting on top of the grayscale effect; any other unhandled
		// mode raises InvalidOperationException.
		blackAndWhite.alqb(0.5f);
		return RenderWithEffects(image, blackAndWhite);
	}

	private static System.Drawing.Bitmap ApplyBrightnessContrast(System.Drawing.Bitmap image, float brightness, float contrast)
	{
		// When both static checks on contrast and brightness pass, the input bitmap is returned
		// with no rendering.
		if (ImageAdjustment.kwl(contrast) && ImageAdjustment.kwj(brightness))
		{
			return image;
		}
		var effects = new ImageEffects();
		effects.alqb(EffectFactory.pwo(brightness, contrast));
		return RenderWithEffects(image, effects);
	}

	private static System.Drawing.Bitmap RenderWithEffects(System.Drawing.Bitmap image, ImageEffects effects)
	{
		System.Drawing.Imaging.ImageAttributes attributes = CreateAttributes(effects);
		// The new Bitmap(width, height) constructor yields 32bppArgb whatever the input format;
		// the resolution is copied across explicitly.
		System.Drawing.Bitmap result = new System.Drawing.Bitmap(image.Width, image.Height);
		result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		using (System.Drawing.Graphics graphics = GraphicsFactory.aixv(result))
		{
			graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
		}
		// The input is disposed, so callers must replace every reference to it with the returned
		// bitmap.
		image.Dispose();
		return result;
	}

	/// <summary>
	/// Each option is set only when present: the threshold when alqb() is true, the remap table
	/// when alqd() is non-empty, the matrix when alqe().kwe() is false, and the color key when
	/// alqf() is non-null.
	/// </summary>
	private static System.Drawing.Imaging.ImageAttributes CreateAttributes(ImageEffects effects)
	{
		System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
		if (effects.alqb())
		{
			imageAttributes.SetThreshold(effects.alqc());
		}
		if (effects.alqd().Length > 0)
		{
			imageAttributes.SetRemapTable(CreateColorMap(effects.alqd()));
		}
		if (!effects.alqe().kwe())
		{
			imageAttributes.SetColorMatrix(CreateColorMatrix(effects.alqe()));
		}
		if (effects.alqf() != null)
		{
			SetColorKey(imageAttributes, effects.alqf());
		}
		return imageAttributes;
	}

	/// <summary>
	/// Compares against the seven GDI+ formats in turn; any other format, including in-memory
	/// bitmaps, maps to Unknown.
	/// </summary>
	private static FileFormat ToFileFormat(System.Drawing.Imaging.ImageFormat format)
	{
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
		{
			return FileFormat.Jpeg;
		}
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
		{
			return FileFormat.Png;
		}
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
		{
			return FileFormat.Bmp;
		}
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
		{
			return FileFormat.Tiff;
		}
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
		{
			return FileFormat.Gif;
		}
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
		{
			return FileFormat.Wmf;
		}
		if (format.Equals(System.Drawing.Imaging.ImageFormat.Emf))
		{
			return FileFormat.Emf;
		}
		return FileFormat.Unknown;
	}
}
