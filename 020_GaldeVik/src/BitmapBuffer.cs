/*
 * Exposes a Bitmap as a pixel source whose rows and columns come back as int arrays filled through
 * GetPixel. Rewind locks the bitmap read-only and caches its scan pointer and stride, and Prepare
 * unlocks it, so pixel reads belong between the two calls.
 */
using System;
using System.Drawing;

internal abstract class BitmapBuffer : RasterSourceBase, IDisposable
{
  /// <summary>
  /// Goes up on each lock and down on each unlock that succeeds.
  /// </summary>
  private int lockCount;
  internal Bitmap Bitmap;
  internal System.Drawing.Imaging.BitmapData PixelData;
  internal int[] RowValues;
  internal int Offset;
  internal int[] ColumnValues;
  internal int Stride;
  private IntPtr scan0;

  internal BitmapBuffer(Bitmap bitmap)
  {
    this.Bitmap = bitmap;
    // Width() returns the bitmap's height, so this array has one slot per bitmap row, and
    // ColumnValues gets one slot per bitmap column.
    this.RowValues = new int[this.Width()];
    this.ColumnValues = new int[this.Height()];
  }

  internal override int[] GetRowSpans(int row)
  {
    int width = this.Width();
    for (int index = 0; index < width; ++index)
      this.RowValues[index] = this.GetPixel(row, index);
    // The same array is reused on every call, so copy it before asking for another row.
    return this.RowValues;
  }

  internal override int[] GetColumnSpans(int column)
  {
    int height = this.Height();
    for (int index = 0; index < height; ++index)
      this.ColumnValues[index] = this.GetPixel(index, column);
    return this.ColumnValues;
  }

  internal override void Rewind()
  {
    this.PixelData = this.Bitmap.LockBits(new Rectangle(0, 0, this.Bitmap.Width, this.Bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, this.Bitmap.PixelFormat);
    ++this.lockCount;
    this.scan0 = this.PixelData.Scan0;
    this.Stride = this.PixelData.Stride;
  }

  internal override void Prepare()
  {
    // An unlock that throws is ignored and leaves lockCount unchanged.
    try
    {
      this.Bitmap.UnlockBits(this.PixelData);
      --this.lockCount;
    }
    catch (Exception)
    {
    }
  }

  internal override int Width()
  {
    return this.Bitmap.Height;
  }

  internal override int Height()
  {
    return this.Bitmap.Width;
  }

  public override void Dispose()
  {
    if (this.Bitmap == null)
      return;
    this.Bitmap.Dispose();
    this.Bitmap = (Bitmap) null;
  }

  void IDisposable.Dispose()
  {
    this.Dispose();
  }
}
