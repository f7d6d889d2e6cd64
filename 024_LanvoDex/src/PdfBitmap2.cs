/*
 * Wraps the first page of an image document as a PDF image. The constructors load the document
 * into an ImageDocumentReader and keep page 1. Save writes that page's data and its image entries
 * into the inherited Stream once, then releases the reader and the page.
 */
using System.Drawing;
using System.IO;
using LanvoDex.Graphics;

internal sealed class PdfBitmap2 : PdfImage
{
	private ImageDocumentReader reader;

	private ImageDocumentPage page;

	private bool saved;

	public override int PixelWidth
	{
		get
		{
			return page.Width;
		}
	}

	public override int PixelHeight
	{
		get
		{
			return page.Height;
		}
	}

	internal override Image Image
	{
		get
		{
			return null;
		}
	}

	public override float Width
	{
		get
		{
			return PdfUnitConvertor.HorizontalResolution;
		}
	}

	public override float Height
	{
		get
		{
			return PdfUnitConvertor.VerticalResolution;
		}
	}

	public PdfBitmap2(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public PdfBitmap2(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	/// <summary>
	/// The path and byte-array constructors both end here, and the whole stream is read into memory
	/// before the document is loaded.
	/// </summary>
	public PdfBitmap2(Stream stream)
	{
		reader = new ImageDocumentReader(FontNameUtility.ReadAllBytes(stream));
		reader.Load();
		page = reader.GetPage(1);
	}

	/// <summary>
	/// The index is ignored, so every call goes to the same one-time Save.
	/// </summary>
	internal override void Save(int index)
	{
		Save();
	}

	internal override void Save()
	{
		// After the first Save the reader and page have been released, so later calls return here;
		// PixelWidth and PixelHeight also read the page and cannot be used after that point.
		if (saved)
		{
			return;
		}
		Stream.SetProperty("", new PdfName("Image"));
		Stream.SetProperty("", new PdfName("XObject"));
		Stream.SetProperty("", new NumericPrimitive(PixelWidth));
		Stream.SetProperty("", new NumericPrimitive(PixelHeight));
		Stream.SetProperty("", new NumericPrimitive(1));
		Stream.SetProperty("", new PdfName("DeviceRGB"));
		Stream.SetProperty("", new PdfName("FlateDecode"));
		Stream.DataBytes = page.GetData(true);
		// The length entry is set after DataBytes is assigned, so it matches the number of bytes
		// actually stored.
		Stream.SetProperty("", new NumericPrimitive(Stream.DataBytes.Length));
		byte[] array = reader.GetData(true);
		// Data from the reader is attached only when present, as a dictionary holding a reference
		// to a new content stream built from those bytes.
		if (array != null)
		{
			ContentStream contentStream = new ContentStream(new MemoryStream(array));
			PdfDictionary dictionary = new PdfDictionary();
			dictionary.SetProperty("", new PdfReference(contentStream));
			Stream.SetProperty("", dictionary);
		}
		ReleaseReader();
		saved = true;
		Stream.IsDirty = false;
	}

	private void ReleaseReader()
	{
		if (reader != null)
		{
			reader.Close();
			reader = null;
		}
		if (page != null)
		{
			page = null;
		}
	}
}
