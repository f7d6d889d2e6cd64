/*
 * Writes a PDF to a stream one piece at a time. Init writes the header and builds the info
 * dictionary, the descriptor, the resource registry and two random file identifiers. Pages are
 * opened with AddPage and written at EndPage, and only one can be open at a time. Finish then
 * writes the registered elements, the info dictionary, the descriptor and the optional security
 * handler, followed by the trailer with the cross-reference offset. It closes the stream only when
 * this class created it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;

internal class PdfDocument2
{
	/// <summary>
	/// Every byte goes through this writer, which also supplies the object count and the xref
	/// offset used in the trailer.
	/// </summary>
	private CrossReferenceWriter writer;

	/// <summary>
	/// True only for the path constructor. A stream passed in by the caller, including the internal
	/// MemoryStream, is left open by Finish.
	/// </summary>
	private bool ownsStream;

	private DocumentInfo info;

	private FontDescriptor2 descriptor;

	private PageCanvasRenderer currentPage;

	private PdfWriterOptions options;

	private FontContext2 context;

	private DestinationRegistry resourceRegistry;

	private XmpMetadata2 nameMap;

	/// <summary>
	/// Sixteen random GUID bytes each, written as hex in the trailer.
	/// </summary>
	private byte[] firstFileId;

	private byte[] secondFileId;

	private PdfRc4SecurityHandler documentExtras;

	public PdfDocument2(string path, PdfWriterOptions options)
	{
		// File.Create creates or overwrites the file, and the resulting stream is owned here.
		this.Init(File.Create(path), options, true);
	}

	public PdfDocument2(Stream stream, PdfWriterOptions options)
	{
		this.Init(stream, options, false);
	}

	/// <summary>
	/// The MemoryStream is never closed, so the finished bytes stay readable through GetStream.
	/// </summary>
	public PdfDocument2(PdfWriterOptions options) : this(new MemoryStream(), options)
	{
	}

	public void Finish()
	{
		int flags = 3;
		// The objects are written before GetXrefOffset is read, so the trailer's info and
		// descriptor keys point at data that is already in the stream.
		this.resourceRegistry.WriteElements(this.writer);
		this.info.Write(this.writer);
		this.descriptor.Write(this.writer);
		if (this.GetDocumentExtras() != null)
		{
			((PdfObject2)this.GetDocumentExtras()).Write(this.writer);
		}
		this.WriteTrailer(this.writer.GetXrefOffset());
		this.writer.WriteRaw(PdfNamedAction.DecryptString("瘀氂쉎ὲ⚟饲", flags));
		if (this.ownsStream)
		{
			this.writer.CloseStream();
		}
	}

	public void AddPage(float width, float height)
	{
		int flags = 10;
		// Calling AddPage twice without an EndPage throws, because a page must be written before
		// the next one starts.
		if (this.currentPage != null)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("瘀氂쏌ῲ⛜饸⌊㣬", flags));
		}
		this.currentPage = new PageCanvasRenderer(this.context, width, height);
		// The page's key is added to the page tree list when the page is opened, so page order
		// follows the order of AddPage calls.
		this.descriptor.Widths().Add(this.currentPage.ResourceKey);
	}

	public void AddPage(SizeF size)
	{
		this.AddPage(size.Width, size.Height);
	}

	public void EndPage()
	{
		int flags = 7;
		if (this.currentPage == null)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("瘀氂쏌ἢ⚚饿⌃㿲➢", flags));
		}
		// The page is written when it ends, and currentPage is cleared so the next AddPage is
		// allowed. EndPage with no open page throws.
		this.currentPage.ResetState();
		((PdfObject2)this.currentPage).Write(this.writer);
		this.currentPage = null;
	}

	private void Init(Stream stream, PdfWriterOptions options, bool ownsStream)
	{
		int num = 2;
		this.ownsStream = ownsStream;
		this.options = options;
		this.context = new FontContext2(this);
		this.writer = new CrossReferenceWriter(stream);
		this.writer.CurrentReference = options.Writer;
		this.resourceRegistry = new DestinationRegistry();
		this.info = new DocumentInfo(this.context);
		this.descriptor = new FontDescriptor2(this.context);
		this.writer.WriteTextLine(PdfNamedAction.DecryptString("瘀氂쉎᠖㫃᪰", num));
		// PDF/A-1b output gets an extra header line ending in four bytes above 127, then CR LF.
		// PDF files commonly carry such a line so that tools treat the file as binary.
		if (this.options.ComplianceLevel() == PdfCompliance.PdfA1b)
		{
			this.writer.WriteRaw(PdfNamedAction.DecryptString("瘀氂쉎᠎㪃ឮ", num));
			this.writer.WriteByte(200);
			this.writer.WriteByte(201);
			this.writer.WriteByte(202);
			this.writer.WriteByte(203);
			this.writer.WriteByte(13);
			this.writer.WriteByte(10);
		}
		this.info.Author = options.Language();
		this.info.Title = options.Subject;
		this.info.Subject = options.Title;
		this.info.Producer = CommonUtils.GetDefaultValue();
		// The creation time is taken once, in UTC, when the document is built, not when Finish
		// runs.
		this.info.CreationDate = DateTime.UtcNow;
		this.info.Creator = options.Producer;
		this.firstFileId = Guid.NewGuid().ToByteArray();
		this.secondFileId = Guid.NewGuid().ToByteArray();
	}

	/// <summary>
	/// Each byte becomes two uppercase hex digits, so 0x0A gives "0A" and a 16-byte identifier
	/// gives 32 characters. The StringBuilder size is only its starting capacity.
	/// </summary>
	private string ToHex(byte[] bytes)
	{
		StringBuilder stringBuilder = new StringBuilder(bytes.Length);
		byte[] array = bytes;
		for (int num = 0; num != array.Length; num++)
		{
			byte b = array[num];
			stringBuilder.Append(Convert.ToString((int)b, 16).PadLeft(2, '0'));
		}
		return stringBuilder.ToString().ToUpper();
	}

	/// <summary>
	/// Writes the trailer dictionary, with the object count, the info and descriptor keys and both
	/// file identifiers as hex, then the offset given by Finish.
	/// </summary>
	private void WriteTrailer(int xrefOffset)
	{
		int flags = 7;
		this.writer.WriteTextLine(PdfNamedAction.DecryptString("瘀氂쒌᪕＠㼂㢈ぴ㡬", flags));
		this.writer.WriteDelimiter();
		this.writer.WriteInteger(PdfNamedAction.DecryptString("瘀氂쒐ᬟ", flags), this.writer.GetObjectCount());
		this.writer.WriteKeyValue(PdfNamedAction.DecryptString("瘀氂쓌᪕＠㼂㢈ぴ㡬", flags), this.info.ResourceKey);
		this.writer.WriteKeyValue(PdfNamedAction.DecryptString("瘀氂쏌敓瀕䙗⃙摛瑝㿟⠡␣㞥㛧⯩ⳫＮᥰḲᲴ", flags), this.descriptor.get_ResourceKey());
		string text = this.ToHex(this.GetFirstFileId());
		string text2 = this.ToHex(this.GetSecondFileId());
		this.writer.WriteTextLine(PdfNamedAction.DecryptString("瘀氂쒌᪕＠⼂⬈㮊❌㣎⸐⤒㥔⟖㷘㞚Ⳝ㞟㗡姣™♧敩䡫ᥭ⬯㝱㞳⧵㗷┹㡻⳽㤿╁⪃ቅ㚇⢉━礍᧏➑㤓⸕⤗㢙⟛㗝食ㄡ⚣捥䥧ύ慱渳⼵", flags) + text + PdfNamedAction.DecryptString("瘀氂쒌᪕＠⼂⬈㮊❌㣎⸐⤒㥔⟖㷘㞚Ⳝ㞟㗡姣™♧敩䡫ᥭ⬯㝱㞳⧵㗷┹㡻⳽㤿╁⪃ቅ㚇⢉━礍᧏➑㤓⸕⤗㢙⟛㗝食ㄡ⚣捥䥧ύ慱渳⼵", flags) + text2 + PdfNamedAction.DecryptString("瘀氂쒌᪕＠＞瘼ῂ╄㞆㚈᧊ぬ㡮➰╲⤴㥶⟸㗺᛼㜾㷀時❄敆䡈ར⫼㡾㷀│㡄㚆⢈敊㞌⪎⤐㛒ὔ㥖㟘㫚坜㣞⧠␢㣤㇦➨㚪㛬㛮⧰晲㷴⓶⌸敺㢼㚾㗀 ῄ捆㛈ㆊ ", flags));
		// The metadata key is written only when the catalog has metadata.
		if (this.context.Catalog().GetMetadata() != null)
		{
			this.writer.WriteKeyValue(PdfNamedAction.DecryptString("", flags), this.context.Metadata().ResourceKey);
		}
		this.writer.WriteSeparator();
		this.writer.WriteNewLine();
		this.writer.WriteTextLine(PdfNamedAction.DecryptString("", flags));
		// The cross-reference offset is written as decimal text on its own line.
		this.writer.WriteTextLine(xrefOffset.ToString());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CrossReferenceWriter GetWriter()
	{
		return this.writer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Stream GetStream()
	{
		return this.writer.BaseStream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DocumentInfo GetInfoDictionary()
	{
		return this.info;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfWriterOptions GetOptions()
	{
		return this.options;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOptions(PdfWriterOptions value)
	{
		this.options = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PageCanvasRenderer GetCurrentPage()
	{
		return this.currentPage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PageListNode GetPageItems()
	{
		// Returns the Tail of the page tree list that AddPage adds to.
		return this.GetPageTreeRoot().Tail();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DestinationRegistry GetResourceRegistry()
	{
		return this.resourceRegistry;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ResourceTree GetPageList()
	{
		return this.descriptor.Names();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PageReferenceList GetPageTreeRoot()
	{
		return this.descriptor.Widths();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal XmpMetadata2 GetNameMap()
	{
		return this.nameMap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontContext2 GetContext()
	{
		return this.context;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetFirstFileId()
	{
		return this.firstFileId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetSecondFileId()
	{
		return this.secondFileId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PdfSecurityOptions GetSecurityOptions()
	{
		return this.options.SecurityOptions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PdfRc4SecurityHandler GetDocumentExtras()
	{
		return this.documentExtras;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDocumentExtras(PdfRc4SecurityHandler value)
	{
		this.documentExtras = value;
	}
}
