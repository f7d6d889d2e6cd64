/*
 * Wraps raw image data in a PdfImage whose stream is filled in on the first Save. Each constructor
 * chains down to the Stream overload. That overload copies the input to memory, passes it to a
 * PdfDocumentParser, calls arzn, and keeps the result of arzo(1) in aryh, which Width and Height
 * then read. Save writes the stream's entries and content, and adds an indirectly referenced
 * stream when arzm returns bytes. It then releases the parser and aryh and sets aryi, so later
 * calls do nothing.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System.Drawing;
using System.IO;

internal sealed partial class PdfRasterImage : PdfImage
{
  public override int Width
  {
    get
    {
      return this.aryh.asag;
    }
  }

  public override int Height
  {
    get
    {
      return this.aryh.asah;
    }
  }

  internal override Image Thumbnail
  {
    get
    {
      // No thumbnail is produced for this image type.
      return (Image) null;
    }
  }

  public override float HorizontalUnit
  {
    get
    {
      return PdfUnitConvertor.axez;
    }
  }

  public override float VerticalUnit
  {
    get
    {
      return PdfUnitConvertor.axfa;
    }
  }

  public PdfRasterImage(string fileName)
    : this(File.ReadAllBytes(fileName))
  {
  }

  public PdfRasterImage(byte[] imageData)
    : this((Stream) new MemoryStream(imageData))
  {
  }

  public PdfRasterImage(Stream imageStream)
  {
    this.aryg = new PdfDocumentParser(PdfStringHelpers.CopyStreamToMemory(imageStream));
    this.aryg.arzn();
    this.aryh = this.aryg.arzo(1);
  }

  internal override void Save(int lenght)
  {
    this.Save();
  }

  internal override void Save()
  {
    if (this.aryi)
      return;
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfName(PdfNamedAction.b("", 14)));
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfName(PdfNamedAction.b("", 14)));
    // Width and Height are read here, before ReleaseResources clears aryh, because both depend on
    // it.
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfNumber(this.Width));
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfNumber(this.Height));
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfNumber(1));
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfName(PdfNamedAction.b("", 14)));
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfName(PdfNamedAction.b("", 14)));
    this.Stream.Content = this.aryh.asai(true);
    // The length entry is set only after Content is assigned, so it equals the byte count of the
    // content just stored.
    this.Stream.SetValue2(PdfNamedAction.b("", 14), new PdfNumber(this.Stream.Content.Length));
    byte[] numArray = this.aryg.arzm(true);
    if (numArray != null)
    {
      PdfStream globalsStream = new PdfStream(new MemoryStream(numArray));
      PdfDictionary stream = new PdfDictionary();
      stream.SetValue2(PdfNamedAction.b("", 14), new IndirectReference(globalsStream));
      this.Stream.SetValue2(PdfNamedAction.b("", 14), stream);
    }
    this.ReleaseResources();
    this.aryi = true;
    this.Stream.IsNew = false;
  }

  /// <summary>
  /// Calls arzp on the parser before dropping it. After this, Width and Height would dereference a
  /// null aryh.
  /// </summary>
  private void ReleaseResources()
  {
    if (this.aryg != null)
    {
      this.aryg.arzp();
      this.aryg = null;
    }
    if (this.aryh != null)
      this.aryh = null;
  }
}
