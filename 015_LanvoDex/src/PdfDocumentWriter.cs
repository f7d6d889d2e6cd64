/*
 * Writes a PDF file in one forward pass. The constructor writes the header, with an extra binary
 * line for PDF/A-1b, fills the document info and creates two random IDs. Pages are written one at
 * a time: AddPage opens one, ClosePage writes it, and no second page may be opened before that.
 * WriteDocument then writes the object table, info dictionary, page tree and optional security
 * handler, then the cross-reference table, and finally the trailer built by WriteTail. The shared
 * RenderContext created here is handed to the info, page tree and every page, and it links them
 * back to this writer.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity;


/// <summary>Provides methods used for working with PDF documents.</summary>
class PdfDocumentWriter
{
    private XrefWriter _file;
	/// <summary>
	/// True only for the path constructor, which creates the stream itself; WriteDocument then
	/// closes it, while a stream passed in by the caller is left open.
	/// </summary>
	private bool _autoCloseStreamAndSetNull;
	private NavigationActionWriter _pagesTree;
    private PdfWriterSettings _document;
    private RenderContext _ctx;
    private PdfAnnotationCollection2 _changeSystem;
    /// <summary>
    /// Two separate GUIDs of 16 bytes each, written as a hex pair in the trailer's ID line.
    /// </summary>
    private byte[] _idFirst;
    private byte[] _idSecond;
    
    private DocumentInfo _info;

    /// <summary>
    /// Null whenever no page is open; AddPage requires null here and ClosePage requires a value.
    /// </summary>
    private PageContentWriter _page = null;

    private PdfSecurityHandler _content;

    private DocumentInfo3 _outputOptions;

	/// <summary>Initiates a new instance of the <see cref="PdfDocumentWriter"/> class by
	/// specifying the path to the document to be created.</summary>
	/// <param name="path">Path to the file to be created.</param>
	/// <param name="document">The application-specific document.</param>
    public PdfDocumentWriter(string path, PdfWriterSettings document)
	: this(File.Create(path), document, true)
	{
	}

	/// <summary>Initiates a new instance of the <see cref="PdfDocumentWriter"/> class
	/// using the specified stream.</summary>
	/// <param name="stream">The stream where the document data will be written to.</param>
	/// <param name="document">The application-specific document.</param>
    public PdfDocumentWriter(Stream stream, PdfWriterSettings document)
        : this(stream, document, false)
	{
	}

	/// <summary>Initiates a new instance of the <see cref="PdfDocumentWriter"/> class.</summary>
	/// <param name="document">The application-specific document.</param>
    public PdfDocumentWriter(PdfWriterSettings document)
        : this(new MemoryStream(), document)
	{
	}

	/// <summary>Finishes creation of the PDF document and closes the underlying stream
	/// when the writer created it.</summary>
    public void WriteDocument()
	{
		// All of these are written before WriteXrefTable, so the table it writes follows every
		// object; the position it returns is handed to the trailer.
		_changeSystem.WriteAll(_file);

		_info.WriteTo(_file);

		_pagesTree.WriteTo(_file);

		// The handler is written only if something has set SecurityHandler; that property is the
		// only place _content is assigned.
		if (SecurityHandler != null)
		{
			((NamedResource)SecurityHandler).WriteTo(_file);
		}

		int startLocation = _file.WriteXrefTable();

		WriteTail(startLocation);

		_file.WriteRaw(PdfNamedAction.b("", 4));

		// Streams passed to the public stream constructor, including the MemoryStream created by
		// the settings-only constructor, stay open.
		if (_autoCloseStreamAndSetNull)
		{
			_file.Close();
		}
	}

	public void AddPage(float width, float height)
	{
		if (_page != null)
		{
			// Opening a second page before ClosePage throws, so AddPage and ClosePage calls must
			// alternate.
			throw new InvalidOperationException(PdfNamedAction.b("", 3));
		}

		_page = new PageContentWriter(_ctx, width, height);
		// The page key goes into the page tree's primary list as soon as the page is opened,
		// before its content is written.
		_pagesTree.PrimaryAction.AddEntry(_page.Key);
	}

	public void AddPage(SizeF size)
	{
		AddPage(size.Width, size.Height);
	}

	public void ClosePage()
	{
		if (_page == null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 17));
		}

		_page.aley();
		_page.WriteTo(_file);
		// Cleared only after aley() and WriteTo have both returned, which is what lets the next
		// AddPage succeed.
		_page = null;
	}

	private PdfDocumentWriter(Stream stream, PdfWriterSettings document, bool autoCloseStreamAndSetNull)
	{
		this._autoCloseStreamAndSetNull = autoCloseStreamAndSetNull;
		_document = document;
		_ctx = new RenderContext(this);
		_file = new XrefWriter(stream);
		_file.cache = document.Writer;
		_changeSystem = new PdfAnnotationCollection2();
		_info = new DocumentInfo(_ctx);
		_pagesTree = new NavigationActionWriter(_ctx);

		// The header is written at construction, so it comes before every object in the file.
		_file.WriteLine2(PdfNamedAction.b("", 13));

		// For PDF/A-1b a second line follows with four bytes above 127, ended by CR LF, as PDF/A-1
		// expects right after the header.
		if (_document.Compliance == PdfCompliance.PdfA1b)
		{
			_file.WriteRaw(PdfNamedAction.b("", 13));
			_file.WriteByte(200);
			_file.WriteByte(201);
			_file.WriteByte(202);
			_file.WriteByte(203);
			_file.WriteByte(13);
			_file.WriteByte(10);
		}

		_info.Author = document.Keywords;
		_info.Title = document.Author;
		_info.Subject = document.Title;
		_info.Creator = DataUtilities.GetLabel();
		// The creation date is UTC at construction time, not when WriteDocument runs.
		_info.CreationDate = DateTime.UtcNow;
		_info.Keywords = document.Creator;

		_idFirst = Guid.NewGuid().ToByteArray();
		_idSecond = Guid.NewGuid().ToByteArray();
	}

	private string ToHex(byte[] bytes)
	{
		// The capacity is only bytes.Length although the output is twice as long; the builder
		// grows as needed. Example: bytes 0x0A, 0xFF give "a" padded to "0a", then "ff", then
		// "0AFF".
		var builder = new StringBuilder(bytes.Length);

		foreach (byte value in bytes)
		{
			builder.Append(Convert.ToString(value, 16).PadLeft(2, '0'));
		}

		return builder.ToString().ToUpper();
	}

	private void WriteTail(int startLocation)
	{
		_file.WriteLine2(PdfNamedAction.b("", 16));
		_file.WriteStartObject();
		// The trailer lists the object count from _file.Count, then the info key and the page tree
		// key.
		_file.WriteNamedInt(PdfNamedAction.b("", 16), _file.Count);
		_file.WriteNamedValue(PdfNamedAction.b("", 16), _info.Key);
		_file.WriteNamedValue(PdfNamedAction.b("", 16), _pagesTree.Key);

		string first = ToHex(DocumentIdFirst);
		string second = ToHex(DocumentIdSecond);

		// Both IDs go on one line, first then second, between three literal pieces.
		_file.WriteLine2(string.Concat(new string[]
		{
			PdfNamedAction.b("", 16), first, PdfNamedAction.b("", 16), second, PdfNamedAction.b("", 16)
		}));

		// This extra entry depends on _ctx.Primary.SecurityOptions, a separate check from the
		// SecurityHandler test in WriteDocument.
		if (_ctx.Primary.SecurityOptions != null)
		{
			_file.WriteNamedValue(PdfNamedAction.b("", 16), _ctx.Fallback.Key);
		}

		_file.WriteEndObject();
		_file.WriteNewLine();
		_file.WriteLine2(PdfNamedAction.b("", 16));
		// The cross-reference position from WriteDocument is the last line the trailer writes.
		_file.WriteLine2(startLocation.ToString());
	}

	public XrefWriter Writer
	{
	    get
	    {
	        return _file;
	    }
	}

	public Stream OutputStream
	{
	    get
	    {
	        return _file.BaseStream;
	    }
	}

	public DocumentInfo InfoDictionary
	{
	    get
	    {
	        return _info;
	    }
	}

	public PdfWriterSettings Settings
	{
	    get
	    {
	        return _document;
	    }
	    set
	    {
	        _document = value;
	    }
	}

	public PageContentWriter CurrentPage
	{
	    get
	    {
	        return _page;
	    }
	}

	internal ResourceRegistry2 CatalogRoot
	{
	    get
	    {
	        // Reads through Catalog, so these are the resources of the page tree's primary list.
	        return Catalog.GetResources();
	    }
	}

	internal PdfAnnotationCollection2 ObjectTable
	{
	    get
	    {
	        return _changeSystem;
	    }
	}

	internal ResourceList3 CatalogObject
	{
	    get
	    {
	        return _pagesTree.SecondaryAction;
	    }
	}

	internal ResourceList Catalog
	{
	    get
	    {
	        return _pagesTree.PrimaryAction;
	    }
	}

	internal DocumentInfo3 OutputOptions
	{
	    get
	    {
	        return _outputOptions;
	    }
	}

	internal RenderContext Context
	{
	    get
	    {
	        return _ctx;
	    }
	}

	internal byte[] DocumentIdFirst
	{
	    get
	    {
	        // The array itself is returned, so a caller that changes it changes the ID that
	        // WriteTail writes.
	        return _idFirst;
	    }
	}

	internal byte[] DocumentIdSecond
	{
	    get
	    {
	        return _idSecond;
	    }
	}

	internal PdfSecurityOptions SecurityOptions
	{
	    get
	    {
	        return _document.SecurityOptions;
	    }
	}

	internal PdfSecurityHandler SecurityHandler
	{
	    get
	    {
	        return _content;
	    }
	    set
	    {
	        _content = value;
	    }
	}
}
