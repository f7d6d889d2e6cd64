/*
 * Writes a PDF to a stream in order. Initialize writes the header, fills the info dictionary from
 * the options, creates the object registry and generates two random 16-byte ids. Pages are written
 * one at a time between BeginPage and EndPage, with only one page open at once. WriteDocument then
 * emits the trailer builder, info dictionary, object registry and optional pageTreeRoot, followed
 * by the trailer and the recorded position. The stream is closed only when this writer created it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;

internal partial class PdfDocumentWriter
{
	private ContentWriter writer;

	/// <summary>
	/// True only for the path constructor, which creates the file itself; streams supplied by the
	/// caller are left open after WriteDocument.
	/// </summary>
	private bool ownsStream;

	private ObjectRegistry objects;

	private CompressionOptions2 settings;

	private HostAdapterOwner host;

	private ContextInfo trailerBuilder;

	/// <summary>
	/// Both ids come from a new GUID each and are written as a hex pair in the trailer.
	/// </summary>
	private byte[] firstId;

	private byte[] secondId;

	private PdfEncryptionHandler pageTreeRoot;

	public PdfDocumentWriter(string path, CompressionOptions2 settings)
	{
		Initialize(File.Create(path), settings, true);
	}

	public PdfDocumentWriter(Stream stream, CompressionOptions2 settings)
	{
		Initialize(stream, settings, false);
	}

	/// <summary>
	/// The memory stream stays open after WriteDocument, so the bytes can be read through
	/// GetOutputStream.
	/// </summary>
	public PdfDocumentWriter(CompressionOptions2 settings)
		: this(new MemoryStream(), settings)
	{
	}

	public void WriteDocument()
	{
		trailerBuilder.WriteTo(writer);
		infoDictionary.Emit(writer);
		objects.Emit(writer);
		if (GetPageTreeRoot() != null)
		{
			((ResourceObject)GetPageTreeRoot()).Emit(writer);
		}
		// The position after all objects have been emitted is passed to WriteTrailer, which writes
		// it as the last line.
		int position = writer.GetPosition();
		WriteTrailer(position);
		writer.Write(PdfNamedAction.GetString(string.Empty, 10));
		if (ownsStream)
		{
			writer.Close();
		}
	}

	/// <summary>
	/// Throws if a page is already open. The page reference is registered with the object writer at
	/// begin time, so page order follows the order of BeginPage calls.
	/// </summary>
	public void BeginPage(float width, float height)
	{
		if (currentPage != null)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString(string.Empty, 19));
		}
		currentPage = new Layer2(host, width, height);
		objects.GetWriter().AddPageReference(currentPage.IndexKey());
	}

	public void BeginPageWithSize(SizeF size)
	{
		BeginPage(size.Width, size.Height);
	}

	/// <summary>
	/// The page is flushed before it is emitted. Resetting currentPage to null is what allows the
	/// next BeginPage; calling EndPage with no open page throws.
	/// </summary>
	public void EndPage()
	{
		if (currentPage == null)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString(string.Empty, 6));
		}
		currentPage.Flush();
		currentPage.Emit(writer);
		currentPage = null;
	}

	private void Initialize(Stream stream, CompressionOptions2 options, bool closeStream)
	{
		ownsStream = closeStream;
		settings = options;
		host = new HostAdapterOwner(this);
		writer = new ContentWriter(stream);
		writer.CompressStreams = options.CompressStreams;
		trailerBuilder = new ContextInfo();
		infoDictionary = new DocumentInfoDictionary(host);
		objects = new ObjectRegistry(host);
		writer.WriteLine(PdfNamedAction.GetString(string.Empty, 5));
		// These extra header bytes are written only for PdfA1b compliance.
		if (settings.GetCompliance() == PdfCompliance.PdfA1b)
		{
			writer.Write(PdfNamedAction.GetString(string.Empty, 5));
			writer.Write((byte)200);
			writer.Write((byte)201);
			writer.Write((byte)202);
			writer.Write((byte)203);
			writer.Write((byte)13);
			writer.Write((byte)10);
		}
		infoDictionary.SetTitle(options.GetTitle());
		infoDictionary.SetAuthor(options.GetAuthor());
		infoDictionary.SetSubject(options.GetSubject());
		infoDictionary.SetProducer(GeneralUtils.GetDefaultString());
		// The creation date is recorded in UTC at construction time, not when the document is
		// finished.
		infoDictionary.SetCreationDate(DateTime.UtcNow);
		infoDictionary.SetKeywords(options.GetKeywords());
		firstId = Guid.NewGuid().ToByteArray();
		secondId = Guid.NewGuid().ToByteArray();
	}

	/// <summary>
	/// Each byte becomes two uppercase hex digits; for example, 10 gives "a" from Convert.ToString,
	/// which is padded to "0a" and then upper-cased to "0A".
	/// </summary>
	private string ToHexString(byte[] bytes)
	{
		StringBuilder builder = new StringBuilder(bytes.Length);
		foreach (byte value in bytes)
		{
			builder.Append(Convert.ToString(value, 16).PadLeft(2, '0'));
		}
		return builder.ToString().ToUpper();
	}

	/// <summary>
	/// The trailer dictionary holds the object count, references to the info dictionary and the
	/// object registry, and the two ids. When the host service has security options, it also holds
	/// a reference to the host document. The position follows after the dictionary.
	/// </summary>
	private void WriteTrailer(int position)
	{
		writer.WriteLine(PdfNamedAction.GetString(string.Empty, 5));
		writer.BeginDictionary();
		writer.WriteEntry(PdfNamedAction.GetString(string.Empty, 5), writer.GetObjectCount());
		writer.WriteReference(PdfNamedAction.GetString(string.Empty, 5), infoDictionary.IndexKey());
		writer.WriteReference(PdfNamedAction.GetString(string.Empty, 5), objects.IndexKey());
		string text = ToHexString(GetFirstId());
		string text2 = ToHexString(GetSecondId());
		writer.WriteLine(PdfNamedAction.GetString(string.Empty, 5) + text + PdfNamedAction.GetString(string.Empty, 5) + text2 + PdfNamedAction.GetString(string.Empty, 5));
		if (host.HostService().GetSecurityOptions() != null)
		{
			writer.WriteReference(PdfNamedAction.GetString(string.Empty, 5), host.HostDocument().IndexKey());
		}
		writer.EndDictionary();
		writer.WriteNewLine();
		writer.WriteLine(PdfNamedAction.GetString(string.Empty, 5));
		writer.WriteLine(position.ToString());
	}

	public ContentWriter GetStreamWriter()
	{
		return writer;
	}

	public Stream GetOutputStream()
	{
		return writer.BaseStream();
	}

	public DocumentInfoDictionary GetInfoDictionary()
	{
		return infoDictionary;
	}

	public CompressionOptions2 GetSettings()
	{
		return settings;
	}

	public void SetSettings(CompressionOptions2 value)
	{
		settings = value;
	}

	public Layer2 GetCurrentPage()
	{
		return currentPage;
	}

	internal PdfResourceManager GetViewerPreferences()
	{
		return GetObjectWriter().GetResourceManager();
	}

	internal ContextInfo GetTrailerBuilder()
	{
		return trailerBuilder;
	}

	internal ChainedResourceList GetResourceSet()
	{
		return objects.GetResourceList();
	}

	internal ObjectWriter GetObjectWriter()
	{
		return objects.GetWriter();
	}

	internal OutputIntent GetOutputIntent()
	{
		return outputIntent;
	}

	internal HostAdapterOwner GetWriterContext()
	{
		return host;
	}

	internal byte[] GetFirstId()
	{
		return firstId;
	}

	internal byte[] GetSecondId()
	{
		return secondId;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions GetSecurityOptions()
	{
		return settings.GetSecurityOptions();
	}

	internal PdfEncryptionHandler GetPageTreeRoot()
	{
		return pageTreeRoot;
	}

	internal void SetPageTreeRoot(PdfEncryptionHandler value)
	{
		pageTreeRoot = value;
	}
}
