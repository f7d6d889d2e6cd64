/*
 * Loads a PDF from a file path, byte array or stream and exposes its form, bookmarks, attachments,
 * conformance level and signatures through lazily built members. Each constructor first copies its
 * input through TrimStream into a MemoryStream. Load then builds the cross table, encryption
 * state, catalog and file-structure version from that copy, which becomes sourceStream. Most
 * getters return a cached field and build from the catalog only while it is null, registering new
 * objects with Catalog. Save either appends to a full copy of the source bytes or writes under a
 * temporary cross table that is swapped back afterwards, and Release frees render data and streams
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Only ever set to true, by CheckModified while the catalog is created during Load.
	/// </summary>
	internal bool ModifiedFlag
	{
		get
		{
			return this.modifiedFlag;
		}
		set
		{
			this.modifiedFlag = value;
		}
	}

	/// <summary>
	/// Setting appends each value to pageNumbers, creating the collection on first use, and raises
	/// pageNumbersSet so WriteDocument rebuilds page labels through BuildPageTree; setting it twice
	/// adds two entries, and the i-th value pairs with the i-th kid of the page tree.
	/// </summary>
	public override PdfPageNumber StartPageNumber
	{
		get
		{
			return this.startPageNumber;
		}
		set
		{
			if (this.pageNumbers == null)
			{
				this.pageNumbers = new PdfPageNumberCollection();
			}
			this.pageNumbersSet = true;
			this.pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Filled by the password constructors alongside the password field that Load passes to
	/// Security.
	/// </summary>
	internal string UserPassword
	{
		get
		{
			return this.userPassword;
		}
		set
		{
			this.userPassword = value;
		}
	}

	/// <summary>
	/// Built once: an attachments dictionary from the catalog is wrapped together with the cross
	/// table and registered with Catalog, while a missing one makes CreateAttachments install an
	/// empty collection.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (this.attachments == null)
			{
				TiffWriter dictionary = this.GetAttachmentsDictionary();
				if (dictionary == null)
				{
					this.CreateAttachments();
				}
				else
				{
					this.attachments = new PdfAttachmentCollection(dictionary, base.CrossTable);
					this.Catalog.ᜀ(this.attachments);
				}
			}
			return this.attachments;
		}
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept; any other value is stored as RGB by the setter and
	/// reported as RGB by the getter.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (this.colorSpace == PdfColorSpace.RGB || this.colorSpace == PdfColorSpace.CMYK || this.colorSpace == PdfColorSpace.GrayScale)
			{
				return this.colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value != PdfColorSpace.RGB && value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
			{
				this.colorSpace = PdfColorSpace.RGB;
				return;
			}
			this.colorSpace = value;
		}
	}

	/// <summary>
	/// Read by the Form getter: when GetPageTreeRoot finds no dictionary, a true flag makes it
	/// create an empty form and store it in the catalog instead of scanning pages.
	/// </summary>
	public bool LinearizedFlag
	{
		get
		{
			return this.linearized;
		}
		set
		{
			this.linearized = value;
		}
	}

	/// <summary>
	/// Order of attempts: the cached form, then the dictionary from GetPageTreeRoot, then an empty
	/// form for linearized files, then one scan of page annotations guarded by formLoaded so a
	/// form-less document is scanned only once. The trailing flag step runs only on the call that
	/// builds the form, because a cached form returns at once.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (this.form != null)
			{
				return this.form;
			}
			TiffWriter formDictionary = this.GetPageTreeRoot();
			if (formDictionary != null)
			{
				this.form = new PdfFormWidget(formDictionary, base.CrossTable);
				this.Catalog.ᜀ(this.form);
			}
			else if (this.LinearizedFlag)
			{
				this.form = new PdfFormWidget(base.CrossTable);
				this.Catalog.ᜁ(PdfNamedAction.b("", 9), new sprᝑ(this.form));
				this.Catalog.ᜀ(this.form);
			}
			if (this.form == null && !this.formLoaded)
			{
				this.formLoaded = true;
				this.LoadFormFromAnnotations();
			}
			if (formDictionary != null && this.form != null)
			{
				// When the dictionary holds an avp under that entry, its ᜃ() result is handed to
				// form.ᜄ; any other case hands it false.
				if (formDictionary.ᜆ(PdfNamedAction.b("", 9)) && formDictionary.ᜈ(PdfNamedAction.b("", 9)) is avp)
				{
					this.form.ᜄ((formDictionary.ᜈ(PdfNamedAction.b("", 9)) as avp).ᜃ());
				}
				else
				{
					this.form.ᜄ(false);
				}
			}
			return this.form;
		}
	}

	/// <summary>
	/// The local PdfFormWidget only turns annotations into fields; the real form is created and
	/// registered with Catalog on the first annotation that yields a field, so a document with no
	/// such annotation keeps form null. Nothing is scanned while PdfPageBase.eel is true.
	/// </summary>
	private void LoadFormFromAnnotations()
	{
		PdfFormWidget pdfFormWidget = new PdfFormWidget(base.CrossTable);
		if (PdfPageBase.eel)
		{
			return;
		}
		// Pages that are not PdfPageWidget carry no TerminalAnnotation list and are skipped.
		for (int i = 0; i < this.Pages.Count; i++)
		{
			if (!(this.Pages[i] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget pageWidget = this.Pages[i] as PdfPageWidget;
			foreach (TiffWriter annotation in pageWidget.TerminalAnnotation)
			{
				PdfField pdfField = pdfFormWidget.FieldsWidget.ᜀ(annotation);
				if (pdfField != null)
				{
					if (this.form == null)
					{
						this.form = new PdfFormWidget(base.CrossTable);
						this.Catalog.ᜀ(this.form);
					}
					this.form.TerminalFields.Add(annotation);
					this.form.FieldsWidget.ᜀ(pdfField);
				}
			}
		}
	}

	/// <summary>
	/// A catalog entry with no cached collection loads bookmarks from the resolved TiffWriter and
	/// calls ᜈ() on them; without the entry, CreateBookmarks adds an empty collection to the
	/// catalog. After the first read the cached value is returned either way.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (this.Catalog.ᜆ(PdfNamedAction.b("", 18)) && this.bookmarks == null)
			{
				TiffWriter outlines = bja.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 18))) as TiffWriter;
				this.bookmarks = new PdfBookmarkCollection(outlines, base.CrossTable);
				this.bookmarks.ᜈ();
				return this.bookmarks;
			}
			if (this.bookmarks == null)
			{
				this.bookmarks = this.CreateBookmarks();
			}
			return this.bookmarks;
		}
	}

	/// <summary>
	/// Created on first use, bound to this document and cached.
	/// </summary>
	internal cbi Metadata
	{
		get
		{
			if (this.metadata == null)
			{
				this.metadata = new cbi(this);
			}
			return this.metadata;
		}
	}

	/// <summary>
	/// A non-None value returns at once; None reruns detection on every read. Step one walks the
	/// catalog's intents array, resolving sprᝑ items, and picks Pdf_A1B or, when the document
	/// information also holds a matching version string, Pdf_X1A2001. When intents exist and the
	/// result is not Pdf_A1B, that result, None included, is returned. Otherwise the XMP search
	/// runs and its result replaces the value, so a Pdf_A1B from step one becomes None when the XMP
	/// search finds no match.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (this.conformanceLevel != PdfConformanceLevel.None)
			{
				return this.conformanceLevel;
			}
			TiffTagValue outputIntents = this.Catalog.ᜈ(PdfNamedAction.b("", 0));
			if (outputIntents is sprᝑ)
			{
				outputIntents = (outputIntents as sprᝑ).ᜅ();
			}
			ShortArrayTagValue intents = outputIntents as ShortArrayTagValue;
			if (intents != null)
			{
				// Items that are neither TiffWriter nor sprᝑ resolving to one are skipped.
				for (int i = 0; i < intents.ᜊ(); i++)
				{
					TiffWriter intent = intents.ᜂ(i) as TiffWriter;
					if (intent == null && intents.ᜂ(i) is sprᝑ)
					{
						intent = (intents.ᜂ(i) as sprᝑ).ᜅ() as TiffWriter;
					}
					if (intent == null)
					{
						continue;
					}
					AsciiTagValue subtype = intent.ᜈ(PdfNamedAction.b("", 0)) as AsciiTagValue;
					if (subtype.ᜅ() == PdfNamedAction.b("", 0))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.ᜅ() == PdfNamedAction.b("", 0) && this.DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 0)))
					{
						ow version = this.DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 0)) as ow;
						if (version.ᜆ() == PdfNamedAction.b("", 0))
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			if (intents != null && this.conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return this.conformanceLevel;
			}
			string partName = PdfNamedAction.b("", 0);
			string conformanceName = PdfNamedAction.b("", 0);
			XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Description nodes of the XMP root are searched in order; the inner break stops the
			// current node's children and found stops the outer loop, so the first match wins.
			foreach (XmlNode description in xmpmeta.ChildNodes)
			{
				foreach (XmlNode node in description.ChildNodes)
				{
					// The attribute form is tested before the InnerXml filter below, so it matches
					// even on nodes that filter would skip.
					XmlAttribute partAttribute = node.Attributes[partName];
					XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
					if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", 0) && conformanceAttribute.Value == PdfNamedAction.b("", 0))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (!node.InnerXml.Contains(PdfNamedAction.b("", 0)))
					{
						continue;
					}
					if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 0) && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 0))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 0) && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 0))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
						found = true;
						break;
					}
					if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 0) && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 0))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A2A;
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
			// Resetting to None means the next read repeats the whole detection.
			if (!found)
			{
				this.conformanceLevel = PdfConformanceLevel.None;
			}
			return this.conformanceLevel;
		}
		set
		{
			this.conformanceLevel = value;
		}
	}

	/// <summary>
	/// OpenFileStream's handle is disposed right after TrimStream copies it, so the file is not
	/// held open; filePath is kept for SaveToFile.
	/// </summary>
	public LoadedPdfDocument(string filename) : this(LoadedPdfDocument.OpenFileStream(filename), true)
	{
		this.fromFile = true;
		this.filePath = filename;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, which throws ArgumentNullException for
	/// a null password before loading.
	/// </summary>
	public LoadedPdfDocument(string filename, string password) : this(LoadedPdfDocument.OpenFileStream(filename), password)
	{
		this.fromFile = true;
		this.UserPassword = password;
		this.filePath = filename;
	}

	/// <summary>
	/// No filePath is recorded, so SaveToFile never writes this document back to disk.
	/// </summary>
	public LoadedPdfDocument(byte[] data) : this(LoadedPdfDocument.OpenByteStream(data), true)
	{
		this.fromFile = true;
	}

	public LoadedPdfDocument(byte[] data, string password) : this(LoadedPdfDocument.OpenByteStream(data), password)
	{
		this.UserPassword = password;
		this.fromFile = true;
	}

	/// <summary>
	/// buffer is created before the null check, and TrimStream copies the data before the source
	/// may be disposed, so later reads never touch the caller's stream.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, bool disposeSource)
	{
		this.buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Stream trimmed = this.TrimStream(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		this.Load(trimmed);
	}

	/// <summary>
	/// password is assigned before Load because Load passes it by reference to Security.ᜀ when
	/// deciding whether the file is encrypted.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, string password, bool disposeSource)
	{
		this.buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		Stream trimmed = this.TrimStream(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		this.password = password;
		this.Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is neither disposed nor kept; fromFile is set after Load and makes
	/// Release close the trimmed copy.
	/// </summary>
	public LoadedPdfDocument(Stream stream)
	{
		this.buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		Stream trimmed = this.TrimStream(stream);
		this.Load(trimmed);
		this.fromFile = true;
	}

	/// <summary>
	/// Both arguments must be non-null; password is stored before Load for the same reason as in
	/// the internal overload.
	/// </summary>
	public LoadedPdfDocument(Stream stream, string password)
	{
		this.buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		this.password = password;
		Stream trimmed = this.TrimStream(stream);
		this.Load(trimmed);
	}

	/// <summary>
	/// Release(false) skips page render data; the base finalizer step runs even if Release throws.
	/// </summary>
	protected override void ReleaseOnFinalize()
	{
		try
		{
			this.Release(false);
		}
		finally
		{
			base.ReleaseOnFinalize();
		}
	}

	/// <summary>
	/// Null names throw ArgumentNullException and missing files ArgumentException. Read-only files
	/// open with OpenRead; others open for reading with FileShare.Read, and an IOException there
	/// retries with OpenRead.
	/// </summary>
	private static Stream OpenFileStream(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (File.Exists(filename))
		{
			FileInfo fileInfo = new FileInfo(filename);
			bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != (FileAttributes)0;
			if (readOnly)
			{
				return fileInfo.OpenRead();
			}
			Stream result;
			try
			{
				result = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				result = fileInfo.OpenRead();
			}
			return result;
		}
		throw new ArgumentException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
	}

	/// <summary>
	/// Null input throws ArgumentNullException; TrimStream copies the wrapped bytes, so later
	/// changes to the caller's array do not reach the document.
	/// </summary>
	private static Stream OpenByteStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		MemoryStream result = new MemoryStream(data);
		return result;
	}

	/// <summary>
	/// sourceStream is always the writable MemoryStream made by TrimStream, so the CanWrite check
	/// only fails if it has been replaced. The in-place condition matches Save's incremental test
	/// without the version comparison; when it holds, the document is saved straight into
	/// sourceStream. Otherwise Save writes to buffer and, only when filePath is set, the file is
	/// opened for writing.
	/// </summary>
	public void SaveToFile()
	{
		this.sourceStream.Position = 0L;
		if (!this.sourceStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 1));
		}
		bdp writer = new bdp(this.sourceStream);
		try
		{
			bool saveInPlace = Security.Enabled == this.encrypted
				&& (!this.encrypted || !Security.Encryptor.vcq())
				&& FileStructure.IncrementalUpdate
				&& this.sourceStream.CanWrite;
			if (saveInPlace)
			{
				writer.ᜁ(0L);
				this.Save(this.sourceStream);
			}
			else
			{
				this.Save(this.buffer);
				if (!string.IsNullOrEmpty(this.filePath))
				{
					using (FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
					{
						int length = (int)this.sourceStream.Length;
						this.sourceStream.Position = 0L;
						byte[] data = new byte[length];
						this.sourceStream.Read(data, 0, length);
						fileStream.Write(data, 0, length);
						fileStream.Flush();
					}
				}
			}
		}
		finally
		{
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	/// <summary>
	/// Only creates a form when none is cached and does not consult the Form getter; AddFields and
	/// GetForm read Form first so an existing form dictionary is loaded before this fallback runs.
	/// </summary>
	public void EnsureForm()
	{
		if (this.form == null)
		{
			this.form = new PdfFormWidget(base.CrossTable);
			this.Catalog.ᜁ(PdfNamedAction.b("", 16), new sprᝑ(this.form));
			this.Catalog.ᜀ(this.form);
		}
	}

	/// <summary>
	/// Null or empty names throw ArgumentException, and a form with a null or empty field list
	/// throws ApplicationException. A signature check that passes must also cover the source to its
	/// end: with a byte range of 0,100,200,50 the covered length is 250, so a 300-byte source
	/// reports false. Any exception while checking is rethrown as ArgumentException naming the
	/// signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 1));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 1));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 1));
			}
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 1), signatureName));
		}
		TiffWriter dictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try
		{
			TiffWriter signature;
			if (dictionary.ᜈ(PdfNamedAction.b("", 1)) is sprᝑ)
			{
				signature = (dictionary.ᜈ(PdfNamedAction.b("", 1)) as sprᝑ).ᜅ() as TiffWriter;
			}
			else
			{
				signature = dictionary.ᜈ(PdfNamedAction.b("", 1)) as TiffWriter;
			}
			// A field with no signature dictionary reports false rather than throwing.
			if (signature == null)
			{
				result = false;
			}
			else
			{
				ShortArrayTagValue byteRange = signature.ᜈ(PdfNamedAction.b("", 1)) as ShortArrayTagValue;
				byte[] signedBytes = this.ReadByteRange(byteRange);
				bool valid = tw.ᜀ(signature).ᜀ(signedBytes);
				if (valid)
				{
					int coveredLength = 0;
					if (byteRange.ᜊ() >= 2)
					{
						int start = (byteRange.ᜂ(byteRange.ᜊ() - 2) as LongTagValue).ᜀ();
						int length = (byteRange.ᜂ(byteRange.ᜊ() - 1) as LongTagValue).ᜀ();
						coveredLength = start + length;
					}
					if (this.sourceStream.Length != coveredLength)
					{
						valid = false;
					}
				}
				result = valid;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 1), signatureName));
		}
		return result;
	}

	/// <summary>
	/// Exceptions from VerifySignature pass through unchanged, so a missing field throws instead of
	/// returning true.
	/// </summary>
	internal bool HasInvalidSignature(string signatureName)
	{
		return !this.VerifySignature(signatureName);
	}

	/// <summary>
	/// A field matches first by its Signature's SignatureName, then by the string in its
	/// dictionary; fields are checked in list order and the first match wins when names repeat.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			TiffWriter dictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
			if (dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 17)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 17)) as ow).ᜆ() == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as one signature field's array holds a TiffWriter whose resolved ow
	/// string equals the compared value; if none does, the answer is whether the catalog's resolved
	/// dictionary has the entry, and a missing dictionary gives false.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 7));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 7));
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			TiffWriter dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 7)))
			{
				continue;
			}
			ShortArrayTagValue references = bja.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 7))) as ShortArrayTagValue;
			foreach (TiffWriter reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 7)) && (bja.ᜂ(reference.ᜈ(PdfNamedAction.b("", 7))) as ow).ᜆ() == PdfNamedAction.b("", 7))
				{
					return true;
				}
			}
		}
		TiffWriter catalogEntry = bja.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 7))) as TiffWriter;
		if (catalogEntry == null)
		{
			return false;
		}
		return catalogEntry.ᜆ(PdfNamedAction.b("", 7));
	}

	/// <summary>
	/// Uses the same per-field test as HasSignatureFields, removes each matching field from
	/// FieldsWidget, then removes the entry from the catalog's resolved dictionary when present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 13));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 13));
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			TiffWriter dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 13)))
			{
				continue;
			}
			ShortArrayTagValue references = bja.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 13))) as ShortArrayTagValue;
			foreach (TiffWriter reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 13)) && (bja.ᜂ(reference.ᜈ(PdfNamedAction.b("", 13))) as ow).ᜆ() == PdfNamedAction.b("", 13))
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		TiffWriter catalogEntry = bja.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 13))) as TiffWriter;
		if (catalogEntry.ᜆ(PdfNamedAction.b("", 13)))
		{
			catalogEntry.ᜇ(PdfNamedAction.b("", 13));
		}
	}

	/// <summary>
	/// Returns null when no dictionary matches, when its contents value is a cbf, or when reading
	/// throws; an empty name still throws, because FindSignatureDictionary runs outside the try.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		TiffWriter signature = this.FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			TiffTagValue contents = signature.ᜈ(PdfNamedAction.b("", 10));
			if (contents is cbf)
			{
				result = null;
			}
			else
			{
				result = tw.ᜀ(signature).ᜄ();
			}
		}
		catch
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// A missing entry makes the as ow cast yield null, the ᜎ() call then throws, and the catch
	/// turns that into an ArgumentException naming the signature.
	/// </summary>
	internal byte[] GetSignatureData(string signatureName)
	{
		TiffWriter signature = this.FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		byte[] array;
		try
		{
			array = (signature.ᜈ(PdfNamedAction.b("", 2)) as ow).ᜎ();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 2), signatureName));
		}
		return array;
	}

	/// <summary>
	/// Unlike FindSignatureField, this matches only on the dictionary's string, not on
	/// Signature.SignatureName, and returns the resolved TiffWriter; an sprᝑ that resolves to
	/// something else yields null.
	/// </summary>
	internal TiffWriter FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 6));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 6));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 6));
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			TiffWriter dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 6)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 6)) as ow).ᜆ() == signatureName)
			{
				TiffWriter signature;
				if (dictionary.ᜈ(PdfNamedAction.b("", 6)) is sprᝑ)
				{
					signature = (dictionary.ᜈ(PdfNamedAction.b("", 6)) as sprᝑ).ᜅ() as TiffWriter;
				}
				else
				{
					signature = dictionary.ᜈ(PdfNamedAction.b("", 6)) as TiffWriter;
				}
				return signature;
			}
		}
		return null;
	}

	/// <summary>
	/// Values are read as start and length pairs; an odd trailing value is ignored. The first pass
	/// rejects any negative value, any range past the source end and any total above the source
	/// length with ArgumentOutOfRangeException, before the buffer is allocated. For 0,100,200,50
	/// the buffer holds 150 bytes.
	/// </summary>
	private byte[] ReadByteRange(ShortArrayTagValue byteRange)
	{
		long sourceLength = this.sourceStream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.ᜊ() / 2; i++)
		{
			int start = (byteRange.ᜂ(2 * i) as LongTagValue).ᜀ();
			int length = (byteRange.ᜂ(2 * i + 1) as LongTagValue).ᜀ();
			if (start < 0 || length < 0 || (long)start + (long)length > sourceLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += length;
			if (total > sourceLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] data = new byte[(int)total];
		int offset = 0;
		for (int j = 0; j < byteRange.ᜊ() / 2; j++)
		{
			this.ReadSource(data, (byteRange.ᜂ(2 * j) as LongTagValue).ᜀ(), offset, (byteRange.ᜂ(2 * j + 1) as LongTagValue).ᜀ());
			offset = (byteRange.ᜂ(2 * j + 1) as LongTagValue).ᜀ();
		}
		return data;
	}

	/// <summary>
	/// The old position is restored so other users of sourceStream are not moved; the returned
	/// count may be smaller than count.
	/// </summary>
	private int ReadSource(byte[] target, int position, int offset, int count)
	{
		long previousPosition = this.sourceStream.Position;
		this.sourceStream.Seek((long)position, SeekOrigin.Begin);
		int result = this.sourceStream.Read(target, offset, count);
		this.sourceStream.Seek(previousPosition, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one; the Attachments getter calls it when the
	/// catalog has no attachments dictionary.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		this.attachments = new PdfAttachmentCollection();
		this.Catalog.ᜇ();
		this.Catalog.ᜁ().ᜀ(this.attachments);
		return this.attachments;
	}

	/// <summary>
	/// Stores an sprᝑ of the new empty collection in the catalog, replacing both the cached
	/// collection and that catalog entry.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		this.bookmarks = new PdfBookmarkCollection();
		this.Catalog.ᜁ(PdfNamedAction.b("", 9), new sprᝑ(this.bookmarks));
		return this.bookmarks;
	}

	/// <summary>
	/// Saving is incremental only when the security setting matches the encryption state, an
	/// encrypted file's Encryptor.vcq() is false, IncrementalUpdate is on, and the version read now
	/// equals FileStructure.Version; a file read as Version1_2 had IncrementalUpdate cleared during
	/// Load. The incremental path copies the whole source first and then writes the document after
	/// it.
	/// </summary>
	public override void Save(Stream stream)
	{
		bdp writer = new bdp(stream);
		try
		{
			this.ᜪ();
			bool incremental = Security.Enabled == this.encrypted
				&& (!this.encrypted || !Security.Encryptor.vcq())
				&& FileStructure.IncrementalUpdate
				&& this.ReadVersion(false) == FileStructure.Version;
			if (incremental)
			{
				this.CopySourceTo(writer);
				this.wasSaved = true;
				this.WriteDocument(writer);
				return;
			}
			// The full rewrite runs under a new bja built from the old one; only entries whose
			// lowercased key equals the compared string are copied across, and the original cross
			// table is restored in finally, so the document keeps working after a failed save.
			bja crossTable = base.CrossTable;
			base.ᜀ(new bja(crossTable.ᜉ(), crossTable.ᜇ()));
			base.CrossTable.ᜂ(this);
			if (crossTable.ᜋ() != null)
			{
				foreach (KeyValuePair<AsciiTagValue, TiffTagValue> entry in crossTable.ᜋ().hlh())
				{
					if (entry.Key != null && entry.Key.ᜅ().ToLower() == PdfNamedAction.b("", 15))
					{
						base.CrossTable.ᜋ().hlh().Add(entry.Key, entry.Value);
					}
				}
			}
			try
			{
				this.WriteDocument(writer);
			}
			finally
			{
				base.ᜀ(crossTable);
			}
		}
		finally
		{
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	/// <summary>
	/// An empty list leaves the form untouched; otherwise a form is ensured before each field is
	/// added with its page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0)
		{
			if (this.Form == null)
			{
				this.EnsureForm();
			}
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField field = fields[i];
			this.Form.Fields.ᜀ(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ShortArrayTagValue> references)
	{
		return this.Pages.ᜀ(document, page, references);
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			return base.DocumentInformation;
		}
	}

	/// <summary>
	/// After EnsureForm has stored a form, the second read of Form returns that cached instance, so
	/// the result is not null.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			this.EnsureForm();
		}
		return this.Form;
	}

	/// <summary>
	/// Release ignores repeated calls, and suppressing finalization stops ReleaseOnFinalize from
	/// running later.
	/// </summary>
	public override void Dispose()
	{
		this.Release(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// disposed is set first so a second call returns at once. Page render data is freed only on
	/// the disposing path, and sourceStream is closed only when fromFile is set, which the file,
	/// byte-array and public single-stream constructors do.
	/// </summary>
	private void Release(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}
		this.disposed = true;
		if (disposing && this.Pages.Count > 0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = this.Pages[i];
				aqc renderPage = pdfPageBase.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		if (this.fromFile && this.sourceStream != null)
		{
			this.sourceStream.Close();
			this.sourceStream.Dispose();
		}
		if (this.buffer != null)
		{
			this.buffer.Close();
			this.buffer = null;
		}
		this.sourceStream = null;
		this.form = null;
		this.MPages = null;
		this.bookmarks = null;
	}

	/// <summary>
	/// Dispose runs last, so the document cannot be used after Close.
	/// </summary>
	public override void Close(bool dispose)
	{
		this.m_sections = null;
		base.Close(dispose);
		this.Dispose();
	}

	/// <summary>
	/// MemberwiseClone copies references, so the clone shares sourceStream, the cross table and
	/// every cache, and releasing either can close the stream the other reads.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	/// <summary>
	/// Any previous array in the labels dictionary is replaced with a fresh one filled in pairs:
	/// the running page index, then the matching PdfPageNumber value, with a default PdfPageNumber
	/// standing in for a null entry. With two kids holding 3 and 2 pages, the indexes written are 0
	/// and 3.
	/// </summary>
	internal void BuildPageTree()
	{
		TiffWriter pageLabels = this.Catalog.ᜈ(PdfNamedAction.b("", 16)) as TiffWriter;
		if (pageLabels == null)
		{
			pageLabels = new TiffWriter();
			this.Catalog.ᜀ(PdfNamedAction.b("", 16), pageLabels);
		}
		ShortArrayTagValue numbers = new ShortArrayTagValue();
		pageLabels.ᜀ(PdfNamedAction.b("", 16), numbers);
		TiffTagValue pagesReference = this.Catalog.ᜈ(PdfNamedAction.b("", 16));
		TiffWriter pages = base.CrossTable.ᜄ(pagesReference) as TiffWriter;
		ShortArrayTagValue kids = pages.ᜈ(PdfNamedAction.b("", 16)) as ShortArrayTagValue;
		int pageIndex = 0;
		for (int i = 0; i < kids.ᜊ(); i++)
		{
			PdfPageNumber pdfPageNumber = this.pageNumbers[i];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			numbers.ᜃ(new LongTagValue(pageIndex));
			sprᝑ kidReference = kids.ᜂ(i) as sprᝑ;
			TiffWriter kid = base.CrossTable.ᜄ(kidReference) as TiffWriter;
			ShortArrayTagValue kidPages = kid.ᜈ(PdfNamedAction.b("", 16)) as ShortArrayTagValue;
			pageIndex += kidPages.ᜊ();
			numbers.ᜃ(((k)pdfPageNumber).ᜀ());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return this.encrypted;
		}
	}

	/// <summary>
	/// The TrimStream copy always reads and seeks, so the check matters only for other callers.
	/// Order matters: objects are collected by a be parser only when crossTable.ᜌ().ᜍ is false,
	/// encryption is decided before the catalog is built, and the catalog must exist before
	/// ReadFileStructure, because ReadVersion reads it.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
		}
		this.sourceStream = stream;
		sprᩎ structure = new sprᩎ();
		base.ᜀ(structure);
		this.m_sections = new PdfSectionCollection(this);
		bja crossTable = new bja(stream, this);
		if (!crossTable.ᜌ().ᜍ)
		{
			be parser = new be(stream, crossTable.ᜌ());
			Dictionary<long, az.bc> objects = parser.ᜀ();
			crossTable.ᜌ().ᜀ(objects, crossTable);
		}
		base.ᜀ(crossTable);
		this.encrypted = Security.ᜀ(ref this.password);
		base.ᜀ(this.CreateCatalog());
		this.ReadFileStructure();
		this.ReadTaggedFlag();
	}

	/// <summary>
	/// TaggedPdf changes only when the dictionary and its entry exist; otherwise the default is
	/// kept.
	/// </summary>
	private void ReadTaggedFlag()
	{
		TiffWriter markInfo = base.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 6)) as TiffWriter;
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 6)))
		{
			avp marked = markInfo.ᜈ(PdfNamedAction.b("", 6)) as avp;
			this.FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	/// <summary>
	/// LoadFile is raised only while Version is assigned, and updateFileStructure is true here so a
	/// Version1_2 file clears IncrementalUpdate.
	/// </summary>
	private void ReadFileStructure()
	{
		this.FileStructure.LoadFile = true;
		this.FileStructure.Version = this.ReadVersion(true);
		this.FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Falls back to Version1_5 when the first value read does not start with the fixed prefix,
	/// when no second value follows, or when no known string matches. If the catalog names a
	/// version, that prefixed string replaces the header value whenever the header sorts before it
	/// under string.Compare, so the later of the two wins.
	/// </summary>
	private PdfVersion ReadVersion(bool updateFileStructure)
	{
		PdfVersion pdfVersion = PdfVersion.Version1_5;
		bdq reader = new bdq(this.sourceStream);
		reader.ᜁ(0L);
		string header = reader.ᜂ();
		string catalogVersion = string.Empty;
		if (this.Catalog != null && this.Catalog.ᜆ(PdfNamedAction.b("", 4)))
		{
			TiffTagValue versionEntry = this.Catalog.ᜈ(PdfNamedAction.b("", 4));
			if (versionEntry is sprᝑ)
			{
				versionEntry = (versionEntry as sprᝑ).ᜅ();
			}
			catalogVersion = PdfNamedAction.b("", 4) + (versionEntry as AsciiTagValue).ᜅ();
		}
		if (!header.StartsWith(PdfNamedAction.b("", 4)))
		{
			return pdfVersion;
		}
		header = reader.ᜂ();
		if (header == null)
		{
			return pdfVersion;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_0;
		}
		else if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_1;
		}
		else if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_2;
			if (updateFileStructure)
			{
				this.FileStructure.IncrementalUpdate = false;
			}
		}
		else if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_3;
		}
		else if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_4;
		}
		else if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_5;
		}
		else if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_6;
		}
		else if (header == PdfNamedAction.b("", 4))
		{
			pdfVersion = PdfVersion.Version1_7;
		}
		return pdfVersion;
	}

	/// <summary>
	/// CheckModified runs here so ModifiedFlag is settled before Load returns.
	/// </summary>
	private cbh CreateCatalog()
	{
		cbh catalog = new cbh(this, base.CrossTable.ᜊ());
		PdfObjects.ᜀ(base.CrossTable.ᜊ(), catalog);
		this.CheckModified(catalog);
		return catalog;
	}

	/// <summary>
	/// Both passes inspect the same catalog entry, whether it is an sprᝑ or a direct TiffWriter,
	/// and can only set ModifiedFlag to true; the second pass is skipped once the first has set it.
	/// </summary>
	private void CheckModified(TiffWriter catalog)
	{
		if (catalog.ᜆ(PdfNamedAction.b("", 12)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", 12)) is sprᝑ)
			{
				TiffWriter entry = (catalog.ᜈ(PdfNamedAction.b("", 12)) as sprᝑ).ᜅ() as TiffWriter;
				if (entry != null && entry.ᜆ(PdfNamedAction.b("", 12)))
				{
					this.ModifiedFlag = true;
				}
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 12)) is TiffWriter)
			{
				TiffWriter entry = catalog.ᜈ(PdfNamedAction.b("", 12)) as TiffWriter;
				if (entry.ᜆ(PdfNamedAction.b("", 12)) || entry.ᜆ(PdfNamedAction.b("", 12)))
				{
					this.ModifiedFlag = true;
				}
			}
		}
		if (this.ModifiedFlag || !catalog.ᜆ(PdfNamedAction.b("", 12)))
		{
			return;
		}
		if (catalog.ᜈ(PdfNamedAction.b("", 12)) is sprᝑ)
		{
			TiffWriter entry = (catalog.ᜈ(PdfNamedAction.b("", 12)) as sprᝑ).ᜅ() as TiffWriter;
			if (entry != null && (entry.ᜆ(PdfNamedAction.b("", 12)) || entry.ᜆ(PdfNamedAction.b("", 12))))
			{
				this.ModifiedFlag = true;
			}
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", 12)) is TiffWriter)
		{
			TiffWriter entry = catalog.ᜈ(PdfNamedAction.b("", 12)) as TiffWriter;
			if (entry.ᜆ(PdfNamedAction.b("", 12)) || entry.ᜆ(PdfNamedAction.b("", 12)))
			{
				this.ModifiedFlag = true;
			}
		}
	}

	/// <summary>
	/// A fresh empty ShortArrayTagValue stands in when root is null or lacks the entry, so the
	/// later ᜊ() call never runs on null; a null result makes the Form getter try its fallbacks.
	/// </summary>
	internal TiffWriter GetPageTreeRoot()
	{
		cbh catalog = this.Catalog;
		TiffWriter root = bja.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 9))) as TiffWriter;
		ShortArrayTagValue kids = new ShortArrayTagValue();
		if (root != null && root.ᜆ(PdfNamedAction.b("", 9)))
		{
			kids = root.ᜈ(PdfNamedAction.b("", 9)) as ShortArrayTagValue;
		}
		if (catalog.ᜆ(PdfNamedAction.b("", 9)) && kids.ᜊ() == 0)
		{
			root = bja.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 9))) as TiffWriter;
		}
		return root;
	}

	/// <summary>
	/// A missing or non-TiffWriter entry yields null, and the Attachments getter then creates an
	/// empty collection.
	/// </summary>
	private TiffWriter GetAttachmentsDictionary()
	{
		cbh catalog = this.Catalog;
		TiffWriter dictionary = bja.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 14))) as TiffWriter;
		return dictionary;
	}

	/// <summary>
	/// pageNumbersSet is raised only by the StartPageNumber setter, so page labels are rebuilt only
	/// after a caller has set one; the new trailer replaces the previous one on the base.
	/// </summary>
	private void WriteDocument(bdp writer)
	{
		writer.ᜀ(this);
		if (this.pageNumbersSet)
		{
			this.BuildPageTree();
		}
		base.CrossTable.ᜅ(writer);
		sprᬤ trailer = new sprᬤ(writer);
		base.ᜀ(trailer);
	}

	/// <summary>
	/// The whole source is buffered in memory and sourceStream is left positioned at its end.
	/// </summary>
	private void CopySourceTo(bdp writer)
	{
		long length = this.sourceStream.Length;
		byte[] array = new byte[length];
		this.sourceStream.Position = 0L;
		this.sourceStream.Read(array, 0, (int)length);
		writer.ᜀ(array);
	}

	/// <summary>
	/// Reads the input from position 0, so it must be seekable with a known Length, and keeps
	/// everything up to the last non-zero byte; ten bytes ending in three zeros give a seven-byte
	/// copy. The result is a readable, writable MemoryStream, as Load and SaveToFile require.
	/// </summary>
	private Stream TrimStream(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int i = array.Length - 1;
		while (array[i] == 0)
		{
			i--;
		}
		byte[] array2 = new byte[i + 1];
		Array.Copy(array, array2, i + 1);
		array = null;
		MemoryStream result = new MemoryStream();
		result.Write(array2, 0, array2.Length);
		array2 = null;
		return result;
	}
}
