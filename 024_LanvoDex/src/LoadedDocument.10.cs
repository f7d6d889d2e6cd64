/*
 * Opens a PDF from a path, byte array or stream and exposes its form, bookmarks, attachments,
 * document information and conformance level, each built lazily from the catalog and cached in a
 * field. Load attaches a cross table to the source stream (kept in cae), authenticates with the
 * stored password, wraps the catalog, and then syncs Info with XMP metadata and reads the header
 * version and MarkInfo. Save either rewrites everything through a temporary cross table or copies
 * the original bytes and appends an update; cav also writes the result back to cae and to the
 * original file. Signature checks read their signed byte ranges straight from cae, which
 * ReleaseResources closes only when the document opened that stream itself (cai).
 */
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class LoadedDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by CheckEncryptDictionary when the catalog's Encrypt dictionary has a CF or CFM
	/// key.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool ᜎ()
	{
		return this.cas;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ᜁ(bool value)
	{
		this.cas = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override PdfPageNumber __n8e460346e8391531988bbcb9()
	{
		return this.cap;
	}

	/// <summary>
	/// Appends to caq, creating it on first use, and sets car so that the next WriteDocument runs
	/// cax.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override void ᜀ(PdfPageNumber value)
	{
		if (this.caq == null)
		{
			this.caq = new PdfPageNumberCollection();
		}
		this.car = true;
		this.caq.Add(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string ᜌ()
	{
		return this.cao;
	}

	/// <summary>
	/// Called by the two password constructors with the password they were given.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void ᜁ(string value)
	{
		this.cao = value;
	}

	/// <summary>
	/// Builds the attachment collection from the catalog's Names dictionary on first use. When
	/// there is no Names dictionary, can is still null at that point, so the call returns null and
	/// tries again next time.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfAttachmentCollection ᜏ()
	{
		PdfDictionary names;
		if (this.can != null)
		{
			return this.can;
		}
		names = this.GetNamesDictionary();
		if (names == null)
		{
			return this.can;
		}
		this.can = new PdfAttachmentCollection(names, this.CrossTable);
		Catalog.ᜀ(this.can);
		return this.can;
	}

	/// <summary>
	/// Only RGB, GrayScale and CMYK come out of this getter; any other stored value reads as RGB.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfColorSpace ᜇ()
	{
		if (this.cam == PdfColorSpace.RGB || this.cam == PdfColorSpace.GrayScale)
		{
			return this.cam;
		}
		if (this.cam == PdfColorSpace.CMYK)
		{
			return PdfColorSpace.CMYK;
		}
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// GrayScale and CMYK are kept as given; every other value, RGB included, is stored as RGB.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override void ᜀ(PdfColorSpace value)
	{
		if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
		{
			this.cam = value;
			return;
		}
		this.cam = PdfColorSpace.RGB;
	}

	/// <summary>
	/// The form comes from the catalog's AcroForm dictionary and is cached in cag. Without that
	/// dictionary this returns null; ᜐ or GetForm creates an empty form instead. Unless
	/// PdfPageBase.oof is set, every page of the owning document that is a PdfPageWidget then gets
	/// opt called once, right after the form is first built.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfForm ᜑ()
	{
		if (this.cag != null)
		{
			return this.cag;
		}
		PdfDictionary form = this.GetAcroFormDictionary();
		if (form == null)
		{
			return this.cag;
		}
		this.cag = new PdfFormWidget(form, this.CrossTable);
		Catalog.ᜀ(this.cag);
		if (!PdfPageBase.oof)
		{
			for (int i = 0; i < (this.cag.CrossTable.ᜍ() as LoadedDocument).Pages.Count; i++)
			{
				if ((this.cag.CrossTable.ᜍ() as LoadedDocument).Pages[i] is PdfPageWidget)
				{
					((this.cag.CrossTable.ᜍ() as LoadedDocument).Pages[i] as PdfPageWidget).opt();
				}
			}
		}
		return this.cag;
	}

	/// <summary>
	/// With an Outlines entry, the collection is built from the resolved dictionary and ᜇ is called
	/// on it. Without one, ᜍ creates an empty collection and also writes a new Outlines entry into
	/// the catalog, so reading this property can change the catalog.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfBookmarkCollection __n72e339a6c48df2d7f70e5ceb()
	{
		if (this.cah == null && Catalog.ᜆ("Outlines"))
		{
			PdfDictionary value = PdfCrossTable.ᜂ(Catalog.ᜈ("Outlines")) as PdfDictionary;
			this.cah = new PdfBookmarkCollection(value, this.CrossTable);
			this.cah.ᜇ();
		}
		else if (this.cah == null)
		{
			this.cah = this.ᜍ();
		}
		return this.cah;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void ᜀ(PdfConformanceLevel value)
	{
		this.cau = value;
	}

	/// <summary>
	/// A level set through the setter (anything but None) wins and is returned without scanning.
	/// Otherwise the Metadata array is scanned: a Subtype of XML gives Pdf_A1B, and a Subtype of
	/// Metadata together with an Info InstanceID equal to "DocumentID" gives Pdf_X1A2001. None is
	/// never cached, so a document with no detected level is rescanned on every call.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfConformanceLevel ᜋ()
	{
		if (this.cau != PdfConformanceLevel.None)
		{
			return this.cau;
		}
		PdfArray entries = Catalog.ᜈ("Metadata") as PdfArray;
		if (entries != null)
		{
			for (int i = 0; i < entries.ᜈ(); i++)
			{
				PdfDictionary entry = entries.ᜂ(i) as PdfDictionary;
				if (entry == null)
				{
					continue;
				}
				PdfReferenceObject subtype = entry.ᜈ("Subtype") as PdfReferenceObject;
				if (subtype.ᜅ() == "XML")
				{
					this.cau = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.ᜅ() == "Metadata" && this.DocumentInformation.Dictionary.ᜆ("InstanceID"))
				{
					PdfString pdfString = this.DocumentInformation.Dictionary.ᜈ("InstanceID") as PdfString;
					if (pdfString.ᜆ() == "DocumentID")
					{
						this.cau = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// Runs when there is no Metadata array, or when the array gave Pdf_A1B. In the second case
		// a failed XMP scan resets cau to None. For example, an XML entry sets Pdf_A1B, and then
		// no XMP node matches, so the call returns None.
		if (entries == null || this.cau == PdfConformanceLevel.Pdf_A1B)
		{
			string firstName = "PufaAtom";
			string secondName = "rdf:nodeID";
			XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
			bool flag = false;
			// Checks only the grandchildren of xmpmeta. A node matches when it carries both named
			// attributes, or names both child elements while its inner XML mentions pdfinstanceid,
			// with the URN value and an empty node ID.
			foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
			{
				foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
				{
					XmlAttribute xmlAttribute = xmlNode2.Attributes[firstName];
					XmlAttribute xmlAttribute2 = xmlNode2.Attributes[secondName];
					if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == "urn:schemas-pdf-tools:id" && xmlAttribute2.Value == string.Empty)
					{
						this.cau = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (xmlNode2.InnerXml.Contains("pdfinstanceid") && xmlNode2[firstName].InnerText == "urn:schemas-pdf-tools:id" && xmlNode2[secondName].InnerText == string.Empty)
					{
						this.cau = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}
			if (!flag)
			{
				this.cau = PdfConformanceLevel.None;
			}
		}
		return this.cau;
	}

	/// <summary>
	/// Path constructors set cai so ReleaseResources closes the file stream, and they set cat so
	/// cav can write the saved bytes back to the same file.
	/// </summary>
	public LoadedDocument(string path) : this(LoadedDocument.OpenFile(path))
	{
		this.cai = true;
		this.cat = path;
	}

	public LoadedDocument(string path, string password) : this(LoadedDocument.OpenFile(path), password)
	{
		this.cai = true;
		// Runs after the chained constructor has already loaded and authenticated with the
		// password.
		this.ᜁ(password);
		this.cat = path;
	}

	/// <summary>
	/// Sets cai so the MemoryStream made from the array is closed on release.
	/// </summary>
	public LoadedDocument(byte[] bytes) : this(LoadedDocument.CreateStream(bytes))
	{
		this.cai = true;
	}

	public LoadedDocument(byte[] bytes, string password) : this(LoadedDocument.CreateStream(bytes), password)
	{
		this.ᜁ(password);
		this.cai = true;
	}

	/// <summary>
	/// cal is the scratch stream that cav saves into first. Without a password the input passes
	/// through TrimTrailingZeros, which replaces it with a new MemoryStream and disposes the
	/// caller's stream.
	/// </summary>
	public LoadedDocument(Stream stream)
	{
		this.cal = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("streamOrPath");
		}
		Stream trimmed = this.TrimTrailingZeros(stream);
		this.Load(trimmed);
	}

	public LoadedDocument(Stream stream, string password)
	{
		this.cal = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("streamOrPath");
		}
		if (password == null)
		{
			throw new ArgumentNullException("password");
		}
		// cad must be set before Load, because CheckEncryption uses it to authenticate. The
		// password overload loads the stream as given, without trimming.
		this.cad = password;
		this.Load(stream);
	}

	/// <summary>
	/// Passes false so the finalizer leaves page renderers alone and only releases the stream, if
	/// it is owned, and clears the references.
	/// </summary>
	~LoadedDocument()
	{
		this.ReleaseResources(false);
	}

	/// <summary>
	/// A writable file is opened ReadWrite with FileShare.Read so that cav can write to it later.
	/// If that fails with an IOException, for example because the file is already open elsewhere,
	/// and likewise for read-only files, a read-only stream is returned and cav will later throw.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException("path", "file not exists");
		}
		FileInfo fileInfo = new FileInfo(path);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != (FileAttributes)0;
		if (!flag)
		{
			try
			{
				FileStream result = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
				return result;
			}
			catch (IOException)
			{
				FileStream result = fileInfo.OpenRead();
				return result;
			}
		}
		FileStream result2 = fileInfo.OpenRead();
		return result2;
	}

	private static Stream CreateStream(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException("byteArray");
		}
		return new MemoryStream(bytes);
	}

	/// <summary>
	/// Saves into cal first, then writes into cae itself. When IncrementalUpdate is off, the whole
	/// document is saved from offset 0. Otherwise only WriteDocument runs, with no copy of the
	/// original bytes, since cae already holds them.
	/// </summary>
	public void cav()
	{
		this.Save(this.cal);
		if (this.cae.CanWrite)
		{
			PdfWriter writer = new PdfWriter(this.cae);
			try
			{
				if (!FileStructure.IncrementalUpdate)
				{
					writer.ᜁ(0L);
					this.Save(this.cae);
				}
				else
				{
					writer.ᜁ(writer.ᜅ());
					this.WriteDocument(writer);
				}
				// Copies all of cae, from position 0, into the file at cat; this happens only for
				// documents opened from a path.
				if (!string.IsNullOrEmpty(this.cat))
				{
					FileStream fileStream = new FileStream(this.cat, FileMode.Open, FileAccess.Write);
					try
					{
						int num = (int)this.cae.Length;
						this.cae.Position = 0L;
						byte[] array = new byte[num];
						this.cae.Read(array, 0, num);
						fileStream.Write(array, 0, num);
						fileStream.Flush();
					}
					finally
					{
						IDisposable disposable;
						if ((disposable = (fileStream as IDisposable)) != null)
						{
							disposable.Dispose();
						}
					}
				}
			}
			finally
			{
				IDisposable disposable2;
				if ((disposable2 = (writer as IDisposable)) != null)
				{
					disposable2.Dispose();
				}
			}
			return;
		}
		// Reached when cae cannot be written, for example after OpenFile fell back to a read-only
		// stream.
		throw new PdfException("document is not allow to write");
	}

	/// <summary>
	/// Creates an empty form only when none is cached and registers it under AcroForm in the
	/// catalog. It checks cag directly rather than Form, so callers test Form first to pick up an
	/// existing AcroForm.
	/// </summary>
	public void ᜐ()
	{
		if (this.cag == null)
		{
			this.cag = new PdfFormWidget(this.CrossTable);
			this.Catalog.ᜁ("AcroForm", new PdfIndirectReference((IPdfWrapper)this.cag));
			Catalog.ᜀ(this.cag);
		}
	}

	/// <summary>
	/// Looks for a signature field whose Name string equals signatureName and that has a V entry. V
	/// may be an indirect reference or a direct dictionary. The bytes covered by its ByteRange are
	/// read from cae and checked by PdfSignatureContent. Any exception inside the try, including an
	/// invalid ByteRange, surfaces as ArgumentException, and no matching field at all gives
	/// ApplicationException.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null)
		{
			throw new ArgumentException("signatureName is null");
		}
		if (signatureName == "")
		{
			throw new ArgumentException("name is empty");
		}
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("document has no fields");
			}
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget != null)
			{
				PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				if (dictionary != null && dictionary.ᜈ("V") != null && (dictionary.ᜈ("Name") as PdfString).ᜆ() == signatureName)
				{
					try
					{
						PdfDictionary element;
						if (dictionary.ᜈ("V") is PdfIndirectReference)
						{
							element = (dictionary.ᜈ("V") as PdfIndirectReference).ᜅ() as PdfDictionary;
						}
						else
						{
							element = dictionary.ᜈ("V") as PdfDictionary;
						}
						byte[] array = this.GetSignedBytes(element.ᜈ("ByteRange") as PdfArray);
						bool result = PdfSignatureContent.ᜀ(element).ᜀ(array);
						return result;
					}
					catch
					{
						throw new ArgumentException(string.Format("signatureName {0} is invalid", signatureName));
					}
				}
			}
		}
		throw new ApplicationException(string.Format("signatureName {0} is not exist", signatureName));
	}

	/// <summary>
	/// Finds the signature the same way as VerifySignature but returns PdfSignatureContent.ᜄ() for
	/// it. It returns null instead of throwing when no field matches.
	/// </summary>
	internal byte[] ᜃ(string signatureName)
	{
		if (signatureName == null)
		{
			throw new ArgumentException("signatureName is null");
		}
		if (signatureName == "")
		{
			throw new ArgumentException("name is empty");
		}
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("document has no fields");
			}
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget != null)
			{
				PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				if (dictionary != null && dictionary.ᜈ("V") != null && (dictionary.ᜈ("Name") as PdfString).ᜆ() == signatureName)
				{
					try
					{
						PdfDictionary element;
						if (dictionary.ᜈ("V") is PdfIndirectReference)
						{
							element = (dictionary.ᜈ("V") as PdfIndirectReference).ᜅ() as PdfDictionary;
						}
						else
						{
							element = dictionary.ᜈ("V") as PdfDictionary;
						}
						byte[] result = PdfSignatureContent.ᜀ(element).ᜄ();
						return result;
					}
					catch
					{
						throw new ArgumentException(string.Format("signatureName {0} is invalid", signatureName));
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// ByteRange holds (offset, length) pairs; a trailing odd element is ignored by the integer
	/// halving. The first pass validates every pair before anything is allocated, and the second
	/// pass reads them back to back.
	/// </summary>
	private byte[] GetSignedBytes(PdfArray byteRange)
	{
		if (byteRange == null)
		{
			throw new PdfException("byte range is invalid");
		}
		long streamLength = this.cae.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.ᜈ() / 2; i++)
		{
			PdfNumber start = byteRange.ᜂ(2 * i) as PdfNumber;
			PdfNumber count = byteRange.ᜂ(2 * i + 1) as PdfNumber;
			if (start == null || count == null)
			{
				throw new PdfException("byte range is invalid");
			}
			int startValue = start.ᜀ();
			int countValue = count.ᜀ();
			// Adding in long keeps start+count from overflowing. For example, with a 400-byte
			// stream the range [0,100,300,50] passes and yields a 150-byte buffer, while [300,150]
			// fails because 450 is greater than 400.
			if (startValue < 0 || countValue < 0 || (long)startValue + (long)countValue > streamLength)
			{
				throw new PdfException("byte range is invalid");
			}
			total += countValue;
			if (total > streamLength || total > int.MaxValue)
			{
				throw new PdfException("byte range is invalid");
			}
		}
		byte[] array = new byte[(int)total];
		int num = 0;
		for (int j = 0; j < byteRange.ᜈ() / 2; j++)
		{
			int count = (byteRange.ᜂ(2 * j + 1) as PdfNumber).ᜀ();
			this.ReadAt(array, (byteRange.ᜂ(2 * j) as PdfNumber).ᜀ(), num, count);
			num += count;
		}
		return array;
	}

	/// <summary>
	/// The previous position is restored so reading signed bytes does not move cae under other
	/// readers of the same stream.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long previous = this.cae.Position;
		this.cae.Seek((long)position, SeekOrigin.Begin);
		int num = this.cae.Read(buffer, offset, count);
		this.cae.Seek(previous, SeekOrigin.Begin);
		return num;
	}

	/// <summary>
	/// Discards any cached collection and hooks a new empty one into the catalog through Catalog.ᜇ
	/// and Catalog.ᜁ.
	/// </summary>
	public PdfAttachmentCollection caw()
	{
		this.can = new PdfAttachmentCollection();
		this.Catalog.ᜇ();
		this.Catalog.ᜁ().ᜀ(this.can);
		return this.can;
	}

	/// <summary>
	/// Overwrites any existing Outlines entry in the catalog with a reference to a new empty
	/// collection.
	/// </summary>
	public PdfBookmarkCollection ᜍ()
	{
		this.cah = new PdfBookmarkCollection();
		Catalog.ᜁ("Outlines", new PdfIndirectReference((IPdfWrapper)this.cah));
		return this.cah;
	}

	/// <summary>
	/// A full rewrite happens when the security Enabled flag differs from the load-time encryption
	/// flag caf, or when the document is encrypted and the encryptor reports fkd, or when
	/// IncrementalUpdate is off. Otherwise the original bytes are copied and an update is appended
	/// after them.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfWriter writer = new PdfWriter(stream);
		PdfCrossTable crossTable = null;
		try
		{
			this.ᜠ();
			if (Security.Enabled != this.caf || (this.caf && Security.Encryptor.fkd()) || !FileStructure.IncrementalUpdate)
			{
				crossTable = this.CrossTable;
				// The rewrite goes through a fresh cross table built from the loaded one's parts.
				// The finally block puts the loaded table back even if writing throws, so the
				// document keeps resolving objects from its source.
				base.ᜀ(new PdfCrossTable(crossTable.ᜉ(), crossTable.ᜇ()));
				this.CrossTable.ᜂ((PdfDocumentBase)this);
				try
				{
					this.WriteDocument(writer);
				}
				finally
				{
					base.ᜀ(crossTable);
				}
			}
			else
			{
				this.CopyOriginalBytes(writer);
				this.WriteDocument(writer);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (writer as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// An empty form is created only when there are fields to add; each field is then attached to
	/// newPage.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase newPage, List<PdfField> fields)
	{
		if (fields.Count > 0 && this.Form == null)
		{
			this.ᜐ();
		}
		int i = 0;
		int count = fields.Count;
		while (i < count)
		{
			PdfField field = fields[i];
			this.Form.Fields.ᜀ(field, newPage);
			i++;
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> acroRefList)
	{
		PdfPageBase result = this.Pages.ᜀ(doc, page, acroRefList);
		return result;
	}

	/// <summary>
	/// Read from the trailer's Info entry and cached in cak. SynchronizeMetadata usually sets cak
	/// during Load already; without an Info dictionary the base class's default is used.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfDocumentInformation __nb90eea43b1018d208bd0d121()
	{
		if (this.cak == null)
		{
			PdfDictionary trailer = this.CrossTable.ᜋ();
			PdfDictionary dictionary = PdfCrossTable.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;
			if (dictionary == null)
			{
				this.cak = base.DocumentInformation;
			}
			else
			{
				this.cak = new PdfDocumentInformation(dictionary, this.Catalog);
			}
		}
		return this.cak;
	}

	/// <summary>
	/// Guarantees a form: an existing AcroForm is loaded through the Form getter, otherwise ᜐ
	/// creates an empty one.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			this.ᜐ();
		}
		return this.Form;
	}

	public override void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// caj makes release happen at most once. Page renderers are disposed only on the Dispose path,
	/// and cae is closed only when the document opened it (cai). Clearing cag and cah lets the lazy
	/// getters rebuild them from the catalog if they are read again.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (this.caj)
		{
			return;
		}
		this.caj = true;
		if (this.Pages.Count > 0 && disposing)
		{
			for (int num = 0; num < this.Pages.Count; num++)
			{
				PdfPageBase pdfPageBase = this.Pages[num];
				PageRenderer renderer = pdfPageBase.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (this.cai && this.cae != null)
		{
			this.cae.Close();
			this.cae.Dispose();
		}
		this.cae = null;
		this.cag = null;
		this.MPages = null;
		this.cah = null;
	}

	/// <summary>
	/// Clears sections before the base close, then disposes.
	/// </summary>
	public override void Close(bool dispose)
	{
		this.m_sections = null;
		base.Close(dispose);
		this.Dispose();
	}

	/// <summary>
	/// A shallow copy: the clone shares cae, the cross table and every cached collection with this
	/// instance, so disposing either one affects both.
	/// </summary>
	public override object Clone()
	{
		object result = this.MemberwiseClone();
		return result;
	}

	/// <summary>
	/// Rebuilds the catalog's Nums dictionary with a fresh Nums array. For each entry of the array
	/// read back, it appends a running start index and then the page number at the same position in
	/// caq, or a default one. The index advances by the size of the entry's Limits array; with
	/// two-element Limits the starts run 0, 2, 4.
	/// </summary>
	internal void cax()
	{
		PdfDictionary pdfDictionary = this.Catalog.ᜈ("Nums") as PdfDictionary;
		if (pdfDictionary == null)
		{
			pdfDictionary = new PdfDictionary();
			this.Catalog.ᜀ("Nums", pdfDictionary);
		}
		PdfArray numbers = new PdfArray();
		pdfDictionary.ᜀ("Nums", numbers);
		IPdfPrimitive value = this.Catalog.ᜈ("Nums");
		PdfDictionary pagesDictionary = this.CrossTable.ᜄ(value) as PdfDictionary;
		PdfArray pdfArray = pagesDictionary.ᜈ("Nums") as PdfArray;
		int num = 0;
		int num2 = 0;
		while (num2 < pdfArray.ᜈ())
		{
			PdfPageNumber pdfPageNumber = this.caq[num2];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			numbers.ᜃ(new PdfNumber(num));
			PdfIndirectReference reference = pdfArray.ᜂ(num2) as PdfIndirectReference;
			PdfDictionary pdfDictionary2 = this.CrossTable.ᜄ(reference) as PdfDictionary;
			PdfArray pdfArray2 = pdfDictionary2.ᜈ("Limits") as PdfArray;
			num += pdfArray2.ᜈ();
			numbers.ᜃ(((IPdfWrapper)pdfPageNumber).ᜀ());
			num2++;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool __n9ba8e90e2376b82eff7294a5()
	{
		return this.caf;
	}

	/// <summary>
	/// The stream must be readable and seekable because the cross table, ReadVersion and signature
	/// reads all seek in it. CheckEncryption has to run before LoadCatalog because it hands the
	/// encryptor to the cross table. SynchronizeMetadata relies on caf and the catalog, both set
	/// just before it.
	/// </summary>
	private void Load(Stream stream)
	{
		if (stream.CanRead && stream.CanSeek)
		{
			this.cae = stream;
			DocumentSecurityState document = new DocumentSecurityState();
			base.ᜀ(document);
			this.m_sections = new PdfSectionCollection(this);
			PdfCrossTable crossTable = new PdfCrossTable(stream);
			crossTable.ᜂ((PdfDocumentBase)this);
			base.ᜀ(crossTable);
			this.caf = this.CheckEncryption();
			base.ᜀ(this.LoadCatalog());
			this.SynchronizeMetadata();
			this.ReadVersion();
			this.ReadMarkInfo();
			return;
		}
		throw new ArgumentException("streamOrPath", "can't support the specified open mode");
	}

	/// <summary>
	/// TaggedPdf keeps its default unless MarkInfo exists and has a Marked entry.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionary pdfDictionary = this.CrossTable.ᜊ().ᜈ("MarkInfo") as PdfDictionary;
		if (pdfDictionary == null)
		{
			return;
		}
		if (!pdfDictionary.ᜆ("Marked"))
		{
			return;
		}
		PdfBoolean pdfBoolean = pdfDictionary.ᜈ("Marked") as PdfBoolean;
		this.FileStructure.TaggedPdf = pdfBoolean.ᜃ();
	}

	/// <summary>
	/// Reads the first two tokens from offset 0. The first must start with the version1_0 constant
	/// and the second selects the version; an unrecognised second token leaves Version unchanged.
	/// Version 1.2 also turns off incremental update, which makes Save rewrite the whole file.
	/// </summary>
	private void ReadVersion()
	{
		PdfLexer lexer = new PdfLexer(this.cae);
		lexer.ᜀ(0L);
		string text = lexer.ᜂ();
		if (!text.StartsWith(PdfDocumentVersion.version1_0))
		{
			return;
		}
		text = lexer.ᜂ();
		if (text == null)
		{
			return;
		}
		if (text == PdfDocumentVersion.version1_4)
		{
			this.FileStructure.Version = PdfVersion.Version1_4;
		}
		else if (text == PdfDocumentVersion.version1_0)
		{
			this.FileStructure.Version = PdfVersion.Version1_0;
		}
		else if (text == PdfDocumentVersion.version1_1)
		{
			this.FileStructure.Version = PdfVersion.Version1_1;
		}
		else if (text == PdfDocumentVersion.version1_2)
		{
			this.FileStructure.Version = PdfVersion.Version1_2;
			this.FileStructure.IncrementalUpdate = false;
		}
		else if (text == PdfDocumentVersion.version1_3)
		{
			this.FileStructure.Version = PdfVersion.Version1_3;
		}
		else if (text == PdfDocumentVersion.version1_5)
		{
			this.FileStructure.Version = PdfVersion.Version1_5;
		}
		else if (text == PdfDocumentVersion.version1_6)
		{
			this.FileStructure.Version = PdfVersion.Version1_6;
		}
	}

	/// <summary>
	/// Wraps the cross table's dictionary in an XrefTable and registers it with PdfObjects as a
	/// replacement for that dictionary, then flags CF/CFM encryption.
	/// </summary>
	private XrefTable LoadCatalog()
	{
		XrefTable catalog = new XrefTable(this, this.CrossTable.ᜊ());
		PdfObjects.ᜀ((IPdfPrimitive)this.CrossTable.ᜊ(), (IPdfPrimitive)catalog);
		PdfDictionary pdfDictionary = catalog;
		if (pdfDictionary != null)
		{
			this.CheckEncryptDictionary(pdfDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Encrypt may be a direct dictionary or an indirect reference. Only the presence of a CF or
	/// CFM key sets the flag; the values are not read.
	/// </summary>
	private void CheckEncryptDictionary(PdfDictionary dictionary)
	{
		if (!dictionary.ᜆ("Encrypt"))
		{
			return;
		}
		if (dictionary.ᜈ("Encrypt") is PdfIndirectReference)
		{
			PdfIndirectReference reference = dictionary.ᜈ("Encrypt") as PdfIndirectReference;
			PdfDictionary pdfDictionary = reference.ᜅ() as PdfDictionary;
			if (pdfDictionary != null && (pdfDictionary.ᜆ("CF") || pdfDictionary.ᜆ("CFM")))
			{
				this.ᜁ(true);
			}
		}
		else if (dictionary.ᜈ("Encrypt") is PdfDictionary)
		{
			PdfDictionary pdfDictionary2 = dictionary.ᜈ("Encrypt") as PdfDictionary;
			if (pdfDictionary2.ᜆ("CF") || pdfDictionary2.ᜆ("CFM"))
			{
				this.ᜁ(true);
			}
		}
	}

	/// <summary>
	/// Info values are overwritten from XMP only for an encrypted document whose catalog has XMP
	/// metadata. Each of Subtype, Contributor, Format, CreatorTool, CreateDate and ModDate is
	/// replaced only when it is already present in Info and the XMP value is non-empty and
	/// different. Dates are written in the round-trip "O" format.
	/// </summary>
	private void SynchronizeMetadata()
	{
		PdfDictionary pdfDictionary = null;
		IPdfPrimitive info = this.CrossTable.ᜋ().ᜈ("Info");
		if (info != null)
		{
			PdfIndirectReference reference = new PdfIndirectReference(info);
			pdfDictionary = PdfCrossTable.ᜂ((IPdfPrimitive)reference) as PdfDictionary;
		}
		if (pdfDictionary != null && this.caf && this.Catalog.ᜉ() != null)
		{
			XmpMetadata xmpMetadata = this.Catalog.ᜉ();
			if (pdfDictionary.ᜆ("Subtype") && xmpMetadata.PDFSchema != null && xmpMetadata.PDFSchema.ᜅ() != string.Empty && xmpMetadata.PDFSchema.ᜅ() != (pdfDictionary.ᜈ("Subtype") as PdfString).ᜆ())
			{
				pdfDictionary.ᜀ("Subtype", new PdfString(xmpMetadata.PDFSchema.ᜅ()));
			}
			if (pdfDictionary.ᜆ("Contributor") && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ() != null && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (pdfDictionary.ᜈ("Contributor") as PdfString).ᜆ())
			{
				pdfDictionary.ᜀ("Contributor", new PdfString(xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (pdfDictionary.ᜆ("Format") && xmpMetadata.DublinCoreSchema != null && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != (pdfDictionary.ᜈ("Format") as PdfString).ᜆ())
			{
				pdfDictionary.ᜀ("Format", new PdfString(xmpMetadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (pdfDictionary.ᜆ("CreatorTool") && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.ᜌ() != string.Empty && xmpMetadata.BasicSchema.ᜌ() != (pdfDictionary.ᜈ("CreatorTool") as PdfString).ᜆ())
			{
				pdfDictionary.ᜀ("CreatorTool", new PdfString(xmpMetadata.BasicSchema.ᜌ()));
			}
			if (pdfDictionary.ᜆ("CreateDate") && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.ᜅ().ToString() != string.Empty && xmpMetadata.BasicSchema.ᜅ().ToString() != (pdfDictionary.ᜈ("CreateDate") as PdfString).ᜆ())
			{
				DateTime dateTime = xmpMetadata.BasicSchema.ᜅ();
				pdfDictionary.ᜀ("CreateDate", new PdfString(dateTime.ToString("O")));
			}
			if (pdfDictionary.ᜆ("ModDate") && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.ᜋ().ToString() != string.Empty && xmpMetadata.BasicSchema.ᜋ().ToString() != (pdfDictionary.ᜈ("ModDate") as PdfString).ᜆ())
			{
				DateTime dateTime2 = xmpMetadata.BasicSchema.ᜋ();
				pdfDictionary.ᜀ("ModDate", new PdfString(dateTime2.ToString("O")));
			}
		}
		// cak is built whenever Info resolves to a dictionary, encrypted or not, and the new
		// wrapper is registered with PdfObjects against that dictionary.
		if (pdfDictionary != null)
		{
			this.cak = new PdfDocumentInformation(pdfDictionary, this.Catalog);
			PdfObjects.ᜀ((IPdfPrimitive)pdfDictionary, ((IPdfWrapper)this.cak).ᜀ());
		}
	}

	/// <summary>
	/// Returns false, treating the document as unencrypted, when CrossTable.ᜇ() gives no dictionary
	/// or its EncryptMetadata is false. Otherwise the trailer ID is required, and its first element
	/// is passed with the password to the encryptor; a null password counts as empty. On success
	/// the encryptor is installed both as document security and on the cross table.
	/// </summary>
	private bool CheckEncryption()
	{
		bool result = false;
		PdfDictionary trailer = this.CrossTable.ᜋ();
		PdfDictionary pdfDictionary = this.CrossTable.ᜇ();
		bool encryptMetadata = true;
		if (pdfDictionary != null && pdfDictionary.ᜆ("EncryptMetadata"))
		{
			encryptMetadata = (pdfDictionary.ᜈ("EncryptMetadata") as PdfBoolean).ᜃ();
		}
		if (pdfDictionary == null || !encryptMetadata)
		{
			return result;
		}
		if (this.cad == null)
		{
			this.cad = string.Empty;
		}
		IPdfPrimitive obj = trailer.ᜈ("ID");
		if (obj == null)
		{
			throw new PdfDocumentException("document identifier is missing");
		}
		PdfArray idArray = obj as PdfArray;
		PdfString pdfString = idArray.ᜂ(0) as PdfString;
		result = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		encryptor.ᜁ(pdfDictionary);
		if (encryptor.ᜀ(this.cad, pdfString))
		{
			pdfDictionary.ᜃ(false);
			PdfSecurity pdfSecurity = new PdfSecurity();
			pdfSecurity.Encryptor = encryptor;
			base.ᜀ(pdfSecurity);
			this.CrossTable.ᜀ(encryptor);
			return result;
		}
		// Close runs before the throw, so a stream opened by a path or bytes constructor is
		// released even though construction fails.
		this.Close(true);
		throw new PdfDocumentException("password is invalid");
	}

	/// <summary>
	/// Null when the catalog has no AcroForm entry or it does not resolve to a dictionary.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		XrefTable catalog = this.Catalog;
		return (PdfCrossTable.ᜂ(catalog.ᜈ("AcroForm")) as PdfDictionary);
	}

	/// <summary>
	/// Null when the catalog has no Names entry or it does not resolve to a dictionary.
	/// </summary>
	private PdfDictionary GetNamesDictionary()
	{
		XrefTable catalog = this.Catalog;
		return (PdfCrossTable.ᜂ(catalog.ᜈ("Names")) as PdfDictionary);
	}

	/// <summary>
	/// Page labels (cax) are rebuilt before the cross table is written so that the new Nums array
	/// is included. An IncrementalUpdateWriter built on this writer is then handed to the base
	/// class.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ((PdfDocumentBase)this);
		if (this.car)
		{
			this.cax();
		}
		this.CrossTable.ᜅ(writer);
		IncrementalUpdateWriter updateWriter = new IncrementalUpdateWriter(writer);
		base.ᜀ(updateWriter);
	}

	/// <summary>
	/// Copies all of cae from position 0 into the writer, so the appended update follows the
	/// unchanged original bytes. This leaves cae positioned at its end.
	/// </summary>
	private void CopyOriginalBytes(PdfWriter writer)
	{
		long num = this.cae.Length;
		byte[] array = new byte[num];
		this.cae.Position = 0L;
		this.cae.Read(array, 0, (int)num);
		writer.ᜀ(array);
	}

	/// <summary>
	/// Reads the whole stream, steps back from the last byte past every 0x00 byte, and copies the
	/// remainder into a new MemoryStream. For example, 10 bytes whose last two are zero become an
	/// 8-byte stream. The input stream is disposed, and the returned stream is left positioned at
	/// its end.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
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
		stream.Dispose();
		return memoryStream;
	}
}
