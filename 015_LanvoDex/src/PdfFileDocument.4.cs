/*
 * Loads a PDF from a path, byte array or stream, builds attachments, form and page-number state on
 * demand, and writes the document back out. The path and byte constructors copy the input through
 * TrimStream before handing it to ᜁ; the password constructors pass their stream on untrimmed.
 * Reads of the version, the original bytes and signature byte ranges all go through exe. Save
 * either appends to the original bytes or rewrites everything using a temporary cross table, and
 * SaveToFile copies the result back to the source path. Release is reached from Dispose or the
 * finalizer and runs once, guarded by exj.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using System;
using System.Collections.Generic;
using System.IO;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	internal bool GetExtended()
	{
		return ext;
	}

	internal void SetExtended(bool value)
	{
		ext = value;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return exq;
	}

	/// <summary>
	/// The collection is created on first use. Setting exs makes WriteDocument call eyb on the next
	/// write, and nothing here clears exs again.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber pageNumber)
	{
		if (exr == null)
		{
			exr = new PdfPageNumberCollection();
		}
		exs = true;
		exr.Add(pageNumber);
	}

	internal string GetDocumentName()
	{
		return exo;
	}

	internal void SetDocumentName(string value)
	{
		exo = value;
	}

	/// <summary>
	/// Reuses exn once it is built. Otherwise it wraps the reference from ᜀ with the cross table
	/// and registers the result in the catalog. When ᜀ returns null, it falls back to
	/// CreateAttachments, which also assigns exn.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (exn == null)
		{
			PdfObjectRef attachments = this.ᜀ();
			if (attachments != null)
			{
				exn = new PdfAttachmentCollection(attachments, CrossTable);
				Catalog.ᜀ(exn);
			}
			else
			{
				CreateAttachments();
			}
		}
		return exn;
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept, so any other stored value reads back as RGB, matching
	/// the fallback in SetColorSpace.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (exm == PdfColorSpace.RGB || exm == PdfColorSpace.CMYK || exm == PdfColorSpace.GrayScale)
		{
			return exm;
		}
		return PdfColorSpace.RGB;
	}

	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
		{
			exm = value;
		}
		else
		{
			exm = PdfColorSpace.RGB;
		}
	}

	public bool IsModified()
	{
		return exw;
	}

	public void SetModified(bool value)
	{
		exw = value;
	}

	/// <summary>
	/// Returns the cached exg if there is one. Otherwise it wraps the existing form reference, or
	/// creates an empty widget when there is no form reference and the document is flagged
	/// modified. If neither case applies, exg stays null and null is returned.
	/// </summary>
	public override PdfForm LoadFormWidget()
	{
		if (exg != null)
		{
			return exg;
		}
		PdfObjectRef form = this.ᜁ();
		if (form != null)
		{
			exg = new PdfFormWidget(form, CrossTable);
			Catalog.ᜀ(exg);
			// Unless PdfPageBase.pmy is set, poi is called on every PdfPageWidget page of the
			// document that owns the form's cross table.
			if (!PdfPageBase.pmy)
			{
				PdfFileDocument document = exg.CrossTable.ᜍ() as PdfFileDocument;
				for (int i = 0; i < document.Pages.Count; i++)
				{
					PdfPageWidget page = document.Pages[i] as PdfPageWidget;
					if (page != null)
					{
						page.poi();
					}
				}
			}
		}
		else if (IsModified())
		{
			exg = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(sprṚ.ᜀ(1, 218788344), new WidgetAction(exg));
			Catalog.ᜀ(exg);
		}
		return exg;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		exv = value;
	}

	/// <summary>
	/// Setting exi lets Release close the stream opened here. Storing exu gives SaveToFile a file
	/// to copy the saved bytes into.
	/// </summary>
	public PdfFileDocument(string path)
		: this(OpenFile(path), true)
	{
		exi = true;
		exu = path;
	}

	public PdfFileDocument(string path, string password)
		: this(OpenFile(path), password)
	{
		exi = true;
		SetDocumentName(password);
		exu = path;
	}

	public PdfFileDocument(byte[] bytes)
		: this(OpenBytes(bytes), true)
	{
		exi = true;
	}

	public PdfFileDocument(byte[] bytes, string password)
		: this(OpenBytes(bytes), password)
	{
		SetDocumentName(password);
		exi = true;
	}

	/// <summary>
	/// Works from the copy made by TrimStream, so the source stream, such as the file handle from
	/// OpenFile, can be disposed right away when disposeSource is true.
	/// </summary>
	private PdfFileDocument(Stream stream, bool disposeSource)
	{
		exl = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(sprṚ.ᜀ(0, 683500783));
		}
		Stream copy = TrimStream(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		ᜁ(copy);
	}

	public PdfFileDocument(Stream stream)
	{
		exl = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(sprṚ.ᜀ(0, 683500783));
		}
		Stream copy = TrimStream(stream);
		ᜁ(copy);
		exi = true;
	}

	/// <summary>
	/// Skips TrimStream and leaves exi unset, so Release will not close this stream unless a
	/// chaining constructor sets exi afterwards.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		exl = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(sprṚ.ᜀ(0, 683500783));
		}
		if (password == null)
		{
			throw new ArgumentNullException(sprṚ.ᜀ(0, 683500783));
		}
		exd = password;
		ᜁ(stream);
	}

	~PdfFileDocument()
	{
		Release(false);
	}

	/// <summary>
	/// Read-only files are opened for reading only. Other files are opened read-write with
	/// FileShare.Read, falling back to read-only if that open throws IOException.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(sprṚ.ᜀ(0, 683500783));
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException(sprṚ.ᜀ(3, 1095728292), sprṚ.ᜀ(3, 1095728292));
		}
		FileInfo fileInfo = new FileInfo(path);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		try
		{
			return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			return fileInfo.OpenRead();
		}
	}

	private static Stream OpenBytes(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException(sprṚ.ᜀ(4, 745760486));
		}
		return new MemoryStream(bytes);
	}

	/// <summary>
	/// First serializes into the scratch stream exl, then requires exe to be writable. With
	/// incremental update, the writer is positioned at ᜅ() and only the document is appended.
	/// Otherwise the writer starts at 0 and the whole document is saved over exe. When a path is
	/// known, all of exe is then copied into that file.
	/// </summary>
	public void SaveToFile()
	{
		Save(exl);
		if (!exe.CanWrite)
		{
			throw new PdfException(sprṚ.ᜀ(2, 2092555036));
		}
		using (PdfWriter writer = new PdfWriter(exe))
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.ᜁ(writer.ᜅ());
				WriteDocument(writer);
			}
			else
			{
				writer.ᜁ(0L);
				Save(exe);
			}
			if (!string.IsNullOrEmpty(exu))
			{
				using (FileStream fileStream = new FileStream(exu, FileMode.Open, FileAccess.Write))
				{
					int num = (int)exe.Length;
					exe.Position = 0L;
					byte[] buffer = new byte[num];
					exe.Read(buffer, 0, num);
					fileStream.Write(buffer, 0, num);
					fileStream.Flush();
				}
			}
		}
	}

	public void CreateFormWidget()
	{
		if (exg == null)
		{
			exg = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(sprṚ.ᜀ(268, 701217081), new WidgetAction(exg));
			Catalog.ᜀ(exg);
		}
	}

	/// <summary>
	/// The array holds start/length pairs. For example, [0, 100, 200, 50] reads bytes 0–99 and
	/// 200–249 into one 150-byte array. The first pass checks every pair against the stream length
	/// and caps the total at int.MaxValue before allocating. The second pass copies the ranges in
	/// order, and an unpaired last element is ignored by the division by 2.
	/// </summary>
	private byte[] ReadByteRange(sprἆ byteRange)
	{
		long length = 0L;
		long streamLength = exe.Length;
		for (int i = 0; i < byteRange.ᜈ() / 2; i++)
		{
			int start = ((PdfNumberObject)byteRange[2 * i]).ᜀ();
			int size = ((PdfNumberObject)byteRange[2 * i + 1]).ᜀ();
			// start > streamLength - size is the overflow-free form of start + size >
			// streamLength.
			if (start < 0 || size < 0 || start > streamLength - size)
			{
				throw new PdfException("Invalid byte range.");
			}
			length += size;
			if (length > int.MaxValue)
			{
				throw new PdfException("Invalid byte range.");
			}
		}
		byte[] array = new byte[(int)length];
		int position = 0;
		for (int i = 0; i < byteRange.ᜈ() / 2; i++)
		{
			int count = ((PdfNumberObject)byteRange[2 * i + 1]).ᜀ();
			ReadAt(array, ((PdfNumberObject)byteRange[2 * i]).ᜀ(), position, count);
			position += count;
		}
		return array;
	}

	/// <summary>
	/// Restores exe's position afterwards so other readers are not disturbed. Returns the count
	/// that Read actually delivered.
	/// </summary>
	private int ReadAt(byte[] buffer, int offset, int index, int count)
	{
		long position = exe.Position;
		exe.Seek(offset, SeekOrigin.Begin);
		int result = exe.Read(buffer, index, count);
		exe.Seek(position, SeekOrigin.Begin);
		return result;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		exn = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(exn);
		return exn;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		exh = new PdfBookmarkCollection();
		Catalog.ᜁ(sprṚ.ᜀ(8, 218788344), new WidgetAction(exh));
		return exh;
	}

	/// <summary>
	/// The append path needs four things: encryption state equal to exf, exf and Encryptor.ncm()
	/// not both true, incremental update on, and a header version equal to FileStructure.Version.
	/// On that path the original bytes are copied and the new objects follow them.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			ᜧ();
			if (Security.Enabled == exf
				&& !(exf && Security.Encryptor.ncm())
				&& FileStructure.IncrementalUpdate
				&& ReadVersion(false) == FileStructure.Version)
			{
				WriteOriginal(writer);
				WriteDocument(writer);
				return;
			}
			// A fresh cross table built from the current one is swapped in for the full rewrite.
			// The finally block restores the original even if writing throws, so the loaded object
			// graph stays usable.
			sprᵦ crossTable = CrossTable;
			base.ᜀ(new sprᵦ(crossTable.ᜉ(), crossTable.ᜇ()));
			CrossTable.ᜂ(this);
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				base.ᜀ(crossTable);
			}
		}
	}

	/// <summary>
	/// A form widget is created only when there is at least one field and no form yet. Each field
	/// is then added together with the target page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField fieldWidget = fields[i];
			Form.Fields.ᜀ(fieldWidget, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<sprἆ> references)
	{
		PdfPageBase result = Pages.ᜀ(document, page, references);
		return result;
	}

	/// <summary>
	/// CreateFormWidget is called when the form is missing or is not a PdfFormWidget, but it builds
	/// one only while exg is null.
	/// </summary>
	internal override PdfForm GetForm()
	{
		if (Form == null || !(Form is PdfFormWidget))
		{
			CreateFormWidget();
		}
		return Form;
	}

	public override void Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// Page render resources are disposed only when disposing is true, not from the finalizer. The
	/// stream is closed only when exi is set. The remaining references are cleared in every case.
	/// </summary>
	private void Release(bool disposing)
	{
		if (exj)
		{
			return;
		}
		exj = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = Pages[i];
				sprᾳ renderPage = pdfPageBase.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
				pdfPageBase = null;
			}
		}
		if (exi && exe != null)
		{
			exe.Close();
			exe.Dispose();
		}
		exe = null;
		exg = null;
		MPages = null;
		exh = null;
	}

	public override void Close(bool A_0)
	{
		m_sections = null;
		base.Close(A_0);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares exe, the cross table and the cached
	/// collections with this instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	internal override bool IsEncrypted()
	{
		return exf;
	}

	private void UpdateVersion()
	{
		FileStructure.Version = ReadVersion(true);
	}

	/// <summary>
	/// Requires the first token to start with the expected prefix, then maps the next token through
	/// a lookup built once and cached in vt.oaj. A missing or unknown token yields Version1_5. Only
	/// entry 2 (Version1_2) has a side effect: when updateStructure is true, it turns off
	/// incremental update.
	/// </summary>
	private PdfVersion ReadVersion(bool updateStructure)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfStreamReader reader = new PdfStreamReader(exe);
		reader.ᜁ(0L);
		string token = reader.ᜂ();
		if (!token.StartsWith(PdfNamedAction.b("", 15)))
		{
			return result;
		}
		token = reader.ᜂ();
		if (token == null)
		{
			return result;
		}
		if (vt.oaj == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(sprṚ.ᜀ(15, 324744141), 0);
			dictionary.Add(sprṚ.ᜀ(15, 324744219), 1);
			dictionary.Add(sprṚ.ᜀ(15, 324743999), 2);
			dictionary.Add(sprṚ.ᜀ(15, 324745073), 3);
			dictionary.Add(sprṚ.ᜀ(15, 324744989), 4);
			dictionary.Add(sprṚ.ᜀ(15, 324745001), 5);
			dictionary.Add(sprṚ.ᜀ(15, 324744071), 6);
			dictionary.Add(sprṚ.ᜀ(15, 324745057), 7);
			vt.oaj = dictionary;
		}
		int value;
		if (!vt.oaj.TryGetValue(token, out value))
		{
			return result;
		}
		switch (value)
		{
		case 0:
			result = PdfVersion.Version1_0;
			break;
		case 1:
			result = PdfVersion.Version1_1;
			break;
		case 2:
			result = PdfVersion.Version1_2;
			if (updateStructure)
			{
				FileStructure.IncrementalUpdate = false;
			}
			break;
		case 3:
			result = PdfVersion.Version1_3;
			break;
		case 4:
			result = PdfVersion.Version1_4;
			break;
		case 5:
			result = PdfVersion.Version1_5;
			break;
		case 6:
			result = PdfVersion.Version1_6;
			break;
		case 7:
			result = PdfVersion.Version1_7;
			break;
		}
		return result;
	}

	/// <summary>
	/// Creates the catalog under the cross table's ᜊ() reference, stores it in PdfObjects under
	/// that same reference, and passes it to ᜀ.
	/// </summary>
	private ReferenceCatalog CreateCatalog()
	{
		ReferenceCatalog catalog = new ReferenceCatalog(this, CrossTable.ᜊ());
		PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
		PdfObjectRef reference = catalog;
		if (reference != null)
		{
			this.ᜀ(reference);
		}
		return catalog;
	}

	/// <summary>
	/// eyb runs only when page numbers were added. The cross table is written before the trailer,
	/// which is built last from the writer.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ(this);
		if (exs)
		{
			eyb();
		}
		CrossTable.ᜅ(writer);
		sprᴫ trailer = new sprᴫ(writer);
		base.ᜀ(trailer);
	}

	/// <summary>
	/// Copies the loaded bytes verbatim as the base for an incremental update.
	/// </summary>
	private void WriteOriginal(PdfWriter writer)
	{
		long num = exe.Length;
		byte[] array = new byte[num];
		exe.Position = 0L;
		exe.Read(array, 0, (int)num);
		writer.ᜀ(array);
	}

	/// <summary>
	/// Strips trailing zero bytes, so a 10-byte input ending in three zeros yields a 7-byte copy.
	/// The returned MemoryStream is left positioned at its end.
	/// </summary>
	private Stream TrimStream(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int num = array.Length - 1;
		while (array[num] == 0)
		{
			num--;
		}
		byte[] array2 = new byte[num + 1];
		Array.Copy(array, array2, num + 1);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(array2, 0, array2.Length);
		array = null;
		array2 = null;
		return memoryStream;
	}
}
