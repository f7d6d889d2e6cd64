/*
 * Writes a PDF file in order through a ContentWriter. Initialize writes the header and fills the
 * info dictionary. Each page is opened with BeginPage, drawn through the Page writer and written
 * out by EndPage. Save then writes the catalog, info, resources and any pending security object,
 * followed by the cross-reference table and trailer. Only one page can be open at a time, and that
 * page is held in the page field. Save closes the output only when this writer created the file
 * itself.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;


internal partial class PdfDocumentWriter2
{
	public PdfDocumentWriter2(string path, PdfWriterOptions options)
	{
		// The file stream is created here, so this writer owns it and Save closes it.
		Initialize(File.Create(path), options, true);
	}


	public PdfDocumentWriter2(Stream stream, PdfWriterOptions options)
	{
		// A stream passed in by the caller is not owned, so Save leaves it open.
		Initialize(stream, options, false);
	}


	/// <summary>
	/// The memory stream goes through the stream constructor and is not owned, so after Save its
	/// bytes can still be read through BaseStream.
	/// </summary>
	public PdfDocumentWriter2(PdfWriterOptions options) : this(new MemoryStream(), options)
	{
	}

	public void Save()
	{
		catalog.WriteTo(writer);
		info.Write(writer);
		resources.Write(writer);
		if (PendingPage != null)
		{
			((PdfObject)PendingPage).Write(writer);
		}
		// The table is written after every object above so that it can list them. Its return value
		// is passed to WriteTrailer and becomes the last number written before the closing raw
		// string.
		int value = writer.WriteCrossReferenceTable();
		WriteTrailer(value);
		writer.WriteRaw(PdfNamedAction.b("", 0));
		if (ownsStream)
		{
			writer.Close();
		}
	}

	public void BeginPage(float width, float height)
	{
		int num = 18;
		// Only one page may be open, so a second BeginPage before EndPage throws.
		if (page != null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", num));
		}
		page = new PdfShapeWriter(context, width, height);
		// The new page's reference goes into the resource collection as soon as the page is
		// opened, before any of its content exists.
		resources.GetCollection().AddEntry(page.GetReference());
	}

	public void BeginPage(SizeF size)
	{
		BeginPage(size.Width, size.Height);
	}

	public void EndPage()
	{
		if (page == null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 12));
		}
		// Reset runs before Write. Clearing page afterwards is what allows the next BeginPage to
		// succeed.
		page.Reset();
		page.Write(writer);
		page = null;
	}

	private void Initialize(Stream stream, PdfWriterOptions options, bool ownsStream)
	{
		this.ownsStream = ownsStream;
		this.options = options;
		context = new PdfWriterContext(this);
		writer = new ContentWriter(stream);
		writer.Settings = options.Writer;
		catalog = new PdfCatalog();
		info = new PdfInfoDictionary(context);
		resources = new PdfResources(context);
		writer.WriteLine(PdfNamedAction.b("", 17));
		// For PDF/A-1b a second line follows the header: the raw string, four bytes above 127,
		// then CR LF (13, 10).
		if (this.options.GetCompliance() == PdfCompliance.PdfA1b)
		{
			writer.WriteRaw(PdfNamedAction.b("", 17));
			writer.WriteByte(200);
			writer.WriteByte(201);
			writer.WriteByte(202);
			writer.WriteByte(203);
			writer.WriteByte(13);
			writer.WriteByte(10);
		}
		info.SetTitle(options.GetTitle());
		info.SetAuthor(options.GetAuthor());
		info.SetSubject(options.GetSubject());
		info.SetProducer(StringUtil.GetProducerName());
		info.SetCreationDate(DateTime.UtcNow);
		info.SetCreator(options.GetCreator());
		// Two fresh 16-byte GUIDs become the file identifiers that WriteTrailer prints as hex.
		fileIdPrimary = Guid.NewGuid().ToByteArray();
		fileIdSecondary = Guid.NewGuid().ToByteArray();
	}

	/// <summary>
	/// Turns each byte into two hex digits, padding a single digit with a zero, and uppercases the
	/// result. For example 0x0A becomes "0A", and a 16-byte identifier gives 32 characters.
	/// </summary>
	private string ToHex(byte[] bytes)
	{
		StringBuilder stringBuilder = new StringBuilder(bytes.Length);
		foreach (byte value in bytes)
		{
			stringBuilder.Append(Convert.ToString(value, 16).PadLeft(2, '0'));
		}
		return stringBuilder.ToString().ToUpper();
	}

	private void WriteTrailer(int xrefOffset)
	{
		int num = 2;
		writer.WriteLine(PdfNamedAction.b("", num));
		writer.BeginDictionary();
		// The object count is read from the writer when the trailer is written, so every object
		// must already have been written.
		writer.WriteEntry(PdfNamedAction.b("", num), writer.GetObjectCount());
		writer.WriteEntry(PdfNamedAction.b("", num), info.GetReference());
		writer.WriteEntry(PdfNamedAction.b("", num), resources.GetReference());
		string text = ToHex(FileIdPrimary);
		string text2 = ToHex(FileIdSecondary);
		// Both identifiers are written on one raw line between three fixed strings, not through
		// WriteEntry.
		writer.WriteLine(string.Concat(new string[]
		{
			PdfNamedAction.b("", num),
			text,
			PdfNamedAction.b("", num),
			text2,
			PdfNamedAction.b("", num)
		}));
		// The security handler entry is added only when security options are configured.
		if (context.GetOptions().GetSecurityOptions() != null)
		{
			writer.WriteEntry(PdfNamedAction.b("", num), context.GetSecurityHandler().GetReference());
		}
		writer.EndDictionary();
		writer.NewLine();
		// The trailer ends with a label line followed by the cross-reference offset passed in from
		// Save.
		writer.WriteLine(PdfNamedAction.b("", num));
		writer.WriteLine(xrefOffset.ToString());
	}

	public ContentWriter Writer
	{
		get
		{
			return writer;
		}
	}

	public Stream BaseStream
	{
		get
		{
			return writer.GetBaseStream();
		}
	}

	public PdfInfoDictionary Info
	{
		get
		{
			return info;
		}
	}

	public PdfWriterOptions Document
	{
		get
		{
			return options;
		}
		// Replacing the options does not rerun Initialize, so the header and the info values
		// already set keep the earlier settings.
		set
		{
			options = value;
		}
	}

	public PdfShapeWriter Page
	{
		get
		{
			return page;
		}
	}

	internal ActionTree Canvas
	{
		get
		{
			return ResourceCollection.GetChildTree();
		}
	}

	internal PdfCatalog Catalog
	{
		get
		{
			return catalog;
		}
	}

	internal PdfResourceDictionary Resources
	{
		get
		{
			return resources.GetResourceDictionary();
		}
	}

	internal ActionList ResourceCollection
	{
		get
		{
			return resources.GetCollection();
		}
	}

	internal PdfEncoder2 Encoder
	{
		get
		{
			return encoder;
		}
	}

	internal PdfWriterContext WriterContext
	{
		get
		{
			return context;
		}
	}

	internal byte[] FileIdPrimary
	{
		get
		{
			return fileIdPrimary;
		}
	}

	internal byte[] FileIdSecondary
	{
		get
		{
			return fileIdSecondary;
		}
	}

	internal PdfSecurityOptions SecurityOptions
	{
		get
		{
			return options.GetSecurityOptions();
		}
	}

	/// <summary>
	/// Save writes whatever handler is stored here, if there is one, before the cross-reference
	/// table.
	/// </summary>
	internal StandardSecurityHandler PendingPage
	{
		get
		{
			return securityHandler;
		}
		set
		{
			securityHandler = value;
		}
	}

	private ContentWriter writer;

	private bool ownsStream;

	private PdfResources resources;

	private PdfWriterOptions options;

	private PdfWriterContext context;

	private PdfCatalog catalog;

	private byte[] fileIdPrimary;

	private byte[] fileIdSecondary;

	private StandardSecurityHandler securityHandler;
}
