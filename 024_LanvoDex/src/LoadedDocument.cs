/*
 * Loads a PDF from a path, byte array or stream by copying the input into an in-memory stream with
 * trailing zero bytes trimmed, then parses cross-reference data, security and the catalog, and
 * records the file version. The form, bookmarks, attachments and conformance level are built from
 * the catalog on first access and cached in fields. Saving either appends an incremental update
 * after the original bytes or rewrites the whole document through a temporary cross table.
 * Signature helpers find signature fields in the form and check their signed byte ranges against
 * the loaded stream. Dispose releases page renderers and the held streams once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class LoadedDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Opening password. OpenDocument passes it by ref to Security.ᜀ, so it may hold a different
	/// value after opening.
	/// </summary>
	private string myPassword;
	/// <summary>
	/// In-memory copy built by Create and stored by OpenDocument. Version detection, signature byte
	/// ranges and incremental copying all read through it, and SaveToFile writes into it.
	/// </summary>
	private Stream writingStream;
	/// <summary>
	/// Result of Security.ᜀ at open time. Save and SaveToFile compare it with Security.Enabled and
	/// allow an incremental save only when the two match.
	/// </summary>
	private bool mencryptionFlag;
	private PdfFormWidget mDocForm;
	/// <summary>
	/// Guards CreateNoFieldForm so the page annotation scan runs at most once when the catalog has
	/// no form dictionary.
	/// </summary>
	private bool mFieldsLoaded;
	private PdfBookmarkCollection mBookmark;
	/// <summary>
	/// Set by the public path, array and stream constructors. Dispose closes writingStream only
	/// when this is true.
	/// </summary>
	private bool mloaded;
	private bool mHasDisposed;
	/// <summary>
	/// Target of the full save in SaveToFile. Every stream constructor creates it before validating
	/// input, and Dispose closes it.
	/// </summary>
	private MemoryStream mSaveStream;
	private PdfColorSpace mColorMode;
	private PdfAttachmentCollection mAttachments;
	private string mAuthor;
	private PdfPageNumber mPageNumber;
	private PdfPageNumberCollection mPageNumbers;
	/// <summary>
	/// Set by the PageNumber setter. SaveDocument rebuilds the page index only when this is true,
	/// and it guarantees mPageNumbers is non-null at that point.
	/// </summary>
	private bool hasSetPageNumber;
	private bool mRecovering;
	private string mFileName;
	private PdfConformanceLevel mconformance;
	private bool mIncrementalSaved;
	private bool mModified;
	private cbv mResources;

	/// <summary>
	/// Only LoadCatalog sets this, and only ever to true, when certain catalog entries are found.
	/// </summary>
	internal bool IsRecovering
	{
		get { return mRecovering; }
		set { mRecovering = value; }
	}

	/// <summary>
	/// Gets the page number, or adds a page number to the collection of page numbers.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return mPageNumber;
		}
		// Assigning does not change what the getter returns. The value is appended to
		// mPageNumbers, which is created on first assignment, and the index is marked for
		// rebuilding on save. Setting it twice adds two entries while the getter still returns
		// mPageNumber.
		set
		{
			if (mPageNumbers == null)
			{
				mPageNumbers = new PdfPageNumberCollection();
			}
			hasSetPageNumber = true;
			mPageNumbers.Add(value);
		}
	}

	internal string Author
	{
		get { return mAuthor; }
		set { mAuthor = value; }
	}

	/// <summary>
	/// Gets the collection of attachments.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// Built once. When the catalog resolves an embedded-files dictionary, that dictionary
			// is wrapped and registered with the catalog. Otherwise CreateAttachments makes an
			// empty collection and stores it in mAttachments itself.
			if (mAttachments == null)
			{
				PdfContentStream embeddedFiles = this.GetEmbeddedFiles();
				if (embeddedFiles == null)
				{
					CreateAttachments();
				}
				else
				{
					mAttachments = new PdfAttachmentCollection(embeddedFiles, this.CrossTable);
					this.Catalog.ᜀ(mAttachments);
				}
			}

			return mAttachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only CMYK, GrayScale and RGB are kept. Any other value is stored and reported as
			// RGB, so the getter can return only these three.
			if (mColorMode == PdfColorSpace.CMYK || mColorMode == PdfColorSpace.GrayScale || mColorMode == PdfColorSpace.RGB)
			{
				return mColorMode;
			}
			else
			{
				return PdfColorSpace.RGB;
			}
		}
		set
		{
			if (value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale || value == PdfColorSpace.RGB)
			{
				mColorMode = value;
			}
			else
			{
				mColorMode = PdfColorSpace.RGB;
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the Document is modified.
	/// </summary>
	/// <remarks>A value of <c>True</c> if the Document is modified; otherwise, <c>False</c>.</remarks>
	public bool IsModified
	{
		get
		{
			return mModified;
		}
		set
		{
			mModified = value;
		}
	}

	/// <summary>
	/// Gets the AcroForm.
	/// </summary>
	/// <value>The Form.</value>
	public override PdfForm Form
	{
		get
		{
			// Resolution order: the cached widget, then the catalog's form dictionary, then a new
			// form if the document is marked modified, and finally one scan of page annotations.
			// The result can still be null when none of these yields a form.
			if (mDocForm != null)
			{
				return mDocForm;
			}
			PdfContentStream acroForm = ResolveInfoDictionary();
			if (acroForm != null)
			{
				mDocForm = new PdfFormWidget(acroForm, this.CrossTable);
				this.Catalog.ᜀ(mDocForm);
			}
			else if (IsModified)
			{
				mDocForm = new PdfFormWidget(this.CrossTable);
				// A new form is also added to the catalog as a reference, so it is written out
				// with the document.
				this.Catalog.ᜁ(PdfNamedAction.b("", 17), new sprᝑ(mDocForm));
				this.Catalog.ᜀ(mDocForm);
			}
			// mFieldsLoaded is set before the scan, so a later access that still finds no form
			// skips the page walk.
			if (mDocForm == null && !mFieldsLoaded)
			{
				mFieldsLoaded = true;
				CreateNoFieldForm();
			}
			// Copies a boolean entry of the form dictionary into the widget. A missing or
			// non-boolean entry gives false.
			if (acroForm != null && mDocForm != null)
			{
				if (acroForm.ᜆ(PdfNamedAction.b("", 17)) && acroForm.ᜈ(PdfNamedAction.b("", 17)) is avw)
				{
					mDocForm.ᜄ((acroForm.ᜈ(PdfNamedAction.b("", 17)) as avw).ᜃ());
				}
				else
				{
					mDocForm.ᜄ(false);
				}
			}
			return mDocForm;
		}
	}

	/// <summary>
	/// Skipped while PdfPageBase.efx is set. Each terminal annotation of every PdfPageWidget page
	/// is offered to a scratch form. The first annotation that yields a field creates and registers
	/// mDocForm, and each yielding annotation is added with its field. If none yields a field,
	/// mDocForm stays null.
	/// </summary>
	private void CreateNoFieldForm()
	{
		PdfFormWidget noForm = new PdfFormWidget(this.CrossTable);
		PdfField nForm = null;
		if (!PdfPageBase.efx)
		{
			#region get widget animation field
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageWidget wpage = this.Pages[i] as PdfPageWidget;
				if (wpage != null)
				{
					foreach (PdfContentStream field in wpage.TerminalAnnotation)
					{
						nForm = noForm.FieldsWidget.ᜀ(field);
						if (nForm != null)
						{
							if (mDocForm == null)
							{
								mDocForm = new PdfFormWidget(this.CrossTable);
								this.Catalog.ᜀ(mDocForm);
							}
							mDocForm.TerminalFields.Add(field);
							mDocForm.FieldsWidget.ᜀ(nForm);
						}
					}
				}
			}
			#endregion
		}
	}

	/// <summary>
	/// Collection of bookmarks.
	/// </summary>
	/// <remarks>A <see cref="T:LanvoDex.Bookmarks.PdfBookmarkCollection"></see> that holds a list of all bookmarks in the current PDF document.
	/// This list does not include the sub-bookmarks.
	/// The Bookmarks list represents the pointers to the start of each section.</remarks>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			//Create bookmark collection instance
			if (mBookmark == null)
			{
				// When the catalog has the outline entry, it is resolved through bji.ᜂ and
				// wrapped, and ᜈ() is called on the new collection. Otherwise CreateBookmarks
				// builds an empty collection and adds a reference to it in the catalog. Either
				// result is cached.
				if (this.Catalog.ᜆ(PdfNamedAction.b("", 12)))
				{
					PdfContentStream outline = bji.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 12))) as PdfContentStream;
					mBookmark = new PdfBookmarkCollection(outline, this.CrossTable);
					mBookmark.ᜈ();
				}
				else
				{
					mBookmark = CreateBookmarks();
				}
			}
			return mBookmark;
		}

	}

	internal cbv Resources
	{
		get
		{
			if (this.mResources == null)
			{
				this.mResources = new cbv(this);
			}
			return mResources;
		}
	}

	/// <summary>
	/// Gets or sets the conformance level.
	/// </summary>
	/// <value>The conformance level.</value>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A non-None value, whether assigned or detected earlier, is returned without
			// re-reading anything. When detection finds nothing, None is stored, so each later
			// read repeats the detection.
			if (mconformance != PdfConformanceLevel.None)
			{
				return mconformance;
			}
			// First pass: each output-intent entry is resolved if it is a reference and skipped if
			// it is not a dictionary. Its subtype name is then compared; one match gives Pdf_A1B.
			// The other branch also needs a version string in the document information and gives
			// Pdf_X1A2001.
			IPdfPrimitive outputIntents = this.Catalog.ᜈ(PdfNamedAction.b("", 6));
			if (outputIntents is sprᝑ)
			{
				outputIntents = (outputIntents as sprᝑ).ᜅ();
			}
			cbt intents = outputIntents as cbt;
			if (intents != null)
			{
				for (int i = 0; i < intents.ᜊ(); i++)
				{
					PdfContentStream intent = intents.ᜂ(i) as PdfContentStream;
					if (intent == null && intents.ᜂ(i) is sprᝑ)
					{
						intent = (intents.ᜂ(i) as sprᝑ).ᜅ() as PdfContentStream;
					}
					if (intent == null)
					{
						continue;
					}
					PdfNameObject subtype = intent.ᜈ(PdfNamedAction.b("", 6)) as PdfNameObject;
					if (subtype.ᜅ() == PdfNamedAction.b("", 6))
					{
						mconformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.ᜅ() == PdfNamedAction.b("", 6) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 6)))
					{
						ox version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 6)) as ox;
						if (version.ᜆ() == PdfNamedAction.b("", 6))
						{
							mconformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// The XMP scan below runs only when there were no output intents or the first pass
			// chose Pdf_A1B. Any other result, including None with intents present, is returned
			// here.
			if (!(intents == null || mconformance == PdfConformanceLevel.Pdf_A1B))
			{
				return mconformance;
			}
			string name = PdfNamedAction.b("", 6);
			string attribute = PdfNamedAction.b("", 6);
			// The scan walks the grandchildren of the XMP root. A node matches either through two
			// attributes or, when its inner XML contains a marker text, through child elements
			// with the same two names. The element checks are tried in order for A1B, A1A and A2A,
			// and the first hit ends both loops.
			XmlElement metadata = DocumentInformation.XmpMetadata.Xmpmeta;
			bool match = false;
			foreach (XmlNode metadataItem in metadata.ChildNodes)
			{
				foreach (XmlNode xmpNode in metadataItem.ChildNodes)
				{
					XmlAttribute partAttribute = xmpNode.Attributes[name];
					XmlAttribute conformanceAttribute = xmpNode.Attributes[attribute];
					if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", 6) && conformanceAttribute.Value == PdfNamedAction.b("", 6))
					{
						mconformance = PdfConformanceLevel.Pdf_A1B;
						match = true;
						break;
					}
					if (!xmpNode.InnerXml.Contains(PdfNamedAction.b("", 6)))
					{
						continue;
					}
					if (xmpNode[name] != null && xmpNode[name].InnerText == PdfNamedAction.b("", 6) && xmpNode[attribute] != null && xmpNode[attribute].InnerText == PdfNamedAction.b("", 6))
					{
						mconformance = PdfConformanceLevel.Pdf_A1B;
						match = true;
						break;
					}
					if (xmpNode[name] != null && xmpNode[name].InnerText == PdfNamedAction.b("", 6) && xmpNode[attribute] != null && xmpNode[attribute].InnerText == PdfNamedAction.b("", 6))
					{
						mconformance = PdfConformanceLevel.Pdf_A1A;
						match = true;
						break;
					}
					if (xmpNode[name] != null && xmpNode[name].InnerText == PdfNamedAction.b("", 6) && xmpNode[attribute] != null && xmpNode[attribute].InnerText == PdfNamedAction.b("", 6))
					{
						mconformance = PdfConformanceLevel.Pdf_A2A;
						match = true;
						break;
					}
				}
				if (match)
				{
					break;
				}
			}
			// Without a match any earlier level is reset, including the Pdf_A1B that the intent
			// pass may have set.
			if (!match)
			{
				mconformance = PdfConformanceLevel.None;
			}
			return mconformance;
		}
		set
		{
			this.mconformance = value;
		}
	}

	/// <summary>
	/// Opens a PDF document from a file.
	/// </summary>
	/// <param name="file">File path</param>
	public LoadedDocument(string file) : this(File(file), true)
	{
		this.mloaded = true;
		this.mFileName = file;
	}

	/// <summary>
	/// The password reaches the internal constructor, which stores it in myPassword before
	/// OpenDocument runs Security.ᜀ.
	/// </summary>
	public LoadedDocument(string file, string password) : this(File(file), password)
	{
		this.mloaded = true;
		this.Author = password;
		this.mFileName = file;
	}

	/// <summary>
	/// Opens a PDF document from a byte array.
	/// </summary>
	/// <param name="data">PDF file contents.</param>
	public LoadedDocument(byte[] data) : this(File(data), true)
	{
		this.mloaded = true;
	}

	/// <summary>
	/// Opens a PDF document from a byte array with an opening password.
	/// </summary>
	/// <param name="data">PDF file contents.</param>
	/// <param name="password">The password used to open the document</param>
	public LoadedDocument(byte[] data, string password) : this(File(data), password)
	{
		this.Author = password;
		this.mloaded = true;
	}

	/// <summary>
	/// Opens a PDF document from a data stream.
	/// </summary>
	/// <param name="stream">Stream of PDF file contents.</param>
	/// <param name="remove">Dispose the given stream once its contents are copied.</param>
	internal LoadedDocument(Stream stream, bool remove)
	{
		mSaveStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Stream stream2 = this.Create(stream);

		if (remove)
		{
			stream.Dispose();
		}
		this.OpenDocument(stream2);
	}

	/// <summary>
	/// Opens a PDF document from a data stream with an opening password.
	/// </summary>
	/// <param name="stream">Stream of PDF file contents.</param>
	/// <param name="password">The password used to open the document</param>
	/// <param name="remove">Dispose the given stream once its contents are copied.</param>
	internal LoadedDocument(Stream stream, string password, bool remove)
	{
		mSaveStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		Stream stream2 = this.Create(stream);

		if (remove)
		{
			stream.Dispose();
		}
		this.myPassword = password;
		this.OpenDocument(stream2);
	}

	/// <summary>
	/// The caller's stream is copied but never disposed. mloaded is set only after OpenDocument
	/// succeeds.
	/// </summary>
	public LoadedDocument(Stream stream)
	{
		mSaveStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		Stream stream2 = this.Create(stream);
		this.OpenDocument(stream2);
		this.mloaded = true;
	}

	/// <summary>
	/// Both stream and password must be non-null. mloaded stays false on this path, and Dispose
	/// checks it before closing writingStream.
	/// </summary>
	public LoadedDocument(Stream stream, string password)
	{
		mSaveStream = new MemoryStream();
		if (stream != null)
		{
			if (password != null)
			{
				this.myPassword = password;
				Stream stream2 = this.Create(stream);
				this.OpenDocument(stream2);
			}
			else
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 7));
			}
		}
		else
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
	}

	/// <summary>
	/// Finalizer path: Dispose(false) skips page renderers and only releases the streams and
	/// references.
	/// </summary>
	~LoadedDocument()
	{
		this.Dispose(false);
	}

	/// <summary>
	/// Null or nonexistent paths throw. A file without the read-only attribute is opened for
	/// reading with shared read access, falling back to OpenRead if that throws IOException. A
	/// read-only file goes straight to OpenRead.
	/// </summary>
	private static Stream File(string path)
	{
		if (path == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));

		if (!System.IO.File.Exists(path))
		{
			throw new ArgumentException(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11));
		}

		FileInfo fileinfo = new FileInfo(path);
		bool readOnly = (fileinfo.Attributes & FileAttributes.ReadOnly) != 0;

		if (!readOnly)
		{
			try
			{

				return fileinfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				return fileinfo.OpenRead();
			}
		}
		else
		{
			return fileinfo.OpenRead();
		}
	}

	private static Stream File(byte[] array)
	{
		if (array != null)
		{
			return new MemoryStream(array);
		}
		else
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
	}

	/// <summary>
	/// Two paths. When the encryption state is unchanged, the encryptor check is false, incremental
	/// update is on and writingStream is writable, writer.ᜁ(0L) runs and Save writes into
	/// writingStream itself. Otherwise Save writes to mSaveStream, and if a file name is known,
	/// writingStream's bytes are copied into that file.
	/// </summary>
	public void SaveToFile()
	{
		this.writingStream.Position = 0;
		if (this.writingStream.CanWrite == false)
		{
			throw new LanvoDex.Exceptions.PdfException(PdfNamedAction.b("", 10));
		}

		bdt writer = new bdt(this.writingStream);
		try
		{
			if (Security.Enabled == mencryptionFlag && (!mencryptionFlag || !Security.Encryptor.vea()) && FileStructure.IncrementalUpdate && this.writingStream.CanWrite)
			{
				writer.ᜁ(0L);
				Save(writingStream);
				return;
			}

			Save(mSaveStream);
			if (string.IsNullOrEmpty(mFileName))
			{
				return;
			}

			FileStream fileStream = null;
			try
			{
				// FileMode.Open needs the file to exist and does not truncate it, so bytes beyond
				// the written length remain in a longer file.
				fileStream = new FileStream(mFileName, FileMode.Open, FileAccess.Write);

				// The int cast limits this copy to streams shorter than 2 GB.
				int size = (int)writingStream.Length;
				writingStream.Position = 0;
				byte[] data = new byte[size];
				writingStream.Read(data, 0, size);
				fileStream.Write(data, 0, size);
				fileStream.Flush();
			}
			finally
			{
				if (fileStream != null)
				{
					((IDisposable)fileStream).Dispose();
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
	/// Creates a form only when none is cached, puts a reference to it in the catalog and registers
	/// it. AddFields and GetForm call this after Form has produced nothing.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (mDocForm == null)
		{
			mDocForm = new PdfFormWidget(this.CrossTable);
			this.Catalog.ᜁ(PdfNamedAction.b("", 11), new sprᝑ(mDocForm));
			this.Catalog.ᜀ(mDocForm);
		}
	}

	/// <summary>
	/// Reads Form, requires at least one field, then finds the named widget and resolves its
	/// signature dictionary. The bytes in its byte range are passed to tw.ᜀ(signature).ᜀ, and that
	/// result becomes the validity. Any exception inside becomes an ArgumentException naming the
	/// signature.
	/// </summary>
	internal override bool VerifySignature(string signName)
	{
		if (signName == null || signName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 19));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 19));
		}
		PdfSignatureFieldWidget field = FindSignatureWidget(form, signName);
		if (field == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 19), signName));
		}
		PdfContentStream fieldDictionary = field.Dictionary;
		bool result;
		try
		{
			PdfContentStream signature;
			if (fieldDictionary.ᜈ(PdfNamedAction.b("", 19)) is sprᝑ)
			{
				signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 19)) as sprᝑ).ᜅ() as PdfContentStream;
			}
			else
			{
				signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 19)) as PdfContentStream;
			}
			if (signature == null)
			{
				result = false;
			}
			else
			{
				cbt byteRange = signature.ᜈ(PdfNamedAction.b("", 19)) as cbt;
				byte[] signedBytes = GetSignedBytes(byteRange);
				bool valid = tw.ᜀ(signature).ᜀ(signedBytes);
				if (valid)
				{
					int coveredLength = 0;
					// The last pair must end exactly at the stream length. For byte range [0 840
					// 960 240], 960 + 240 = 1200, so a 1300-byte stream fails. With fewer than two
					// entries, coveredLength stays 0.
					if (byteRange.ᜊ() >= 2)
					{
						int start = (byteRange.ᜂ(byteRange.ᜊ() - 2) as PdfNumericObject).ᜀ();
						int length = (byteRange.ᜂ(byteRange.ᜊ() - 1) as PdfNumericObject).ᜀ();
						coveredLength = start + length;
					}
					if (writingStream.Length != coveredLength)
					{
						valid = false;
					}
				}
				result = valid;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), signName));
		}
		return result;
	}

	/// <summary>
	/// Plain negation of VerifySignature, so its argument and lookup exceptions pass straight
	/// through.
	/// </summary>
	internal bool IsSignatureTampered(string signName)
	{
		return !VerifySignature(signName);
	}

	/// <summary>
	/// Only PdfSignatureFieldWidget entries are considered. Each is matched first by
	/// Signature.SignatureName, then by a string entry in its dictionary. The first field in order
	/// wins, and null means no match.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureWidget(PdfFormWidget form, string signName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfContentStream dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signName)
			{
				return field;
			}
			if (dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 6)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 6)) as ox).ᜆ() == signName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true once any signature field has a kid whose resolved string entry equals a fixed
	/// value. Otherwise the result is whether the catalog's form dictionary has a given entry. A
	/// form with no fields throws ApplicationException.
	/// </summary>
	internal bool ContainsSignatureField()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 7));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfContentStream dictionary = field.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 7)))
			{
				continue;
			}
			cbt kids = bji.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 7))) as cbt;
			foreach (PdfContentStream kid in kids)
			{
				if (kid.ᜆ(PdfNamedAction.b("", 7)) && (bji.ᜂ(kid.ᜈ(PdfNamedAction.b("", 7))) as ox).ᜆ() == PdfNamedAction.b("", 7))
				{
					return true;
				}
			}
		}
		PdfContentStream acroForm = bji.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 7))) as PdfContentStream;
		if (acroForm == null || !acroForm.ᜆ(PdfNamedAction.b("", 7)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes from FieldsWidget each signature field that has a matching kid, using the same test
	/// as ContainsSignatureField. Afterwards an entry is deleted from the catalog's form dictionary
	/// when present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 7));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfContentStream dictionary = field.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 7)))
			{
				continue;
			}
			cbt kids = bji.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 7))) as cbt;
			foreach (PdfContentStream kid in kids)
			{
				if (kid.ᜆ(PdfNamedAction.b("", 7)) && (bji.ᜂ(kid.ᜈ(PdfNamedAction.b("", 7))) as ox).ᜆ() == PdfNamedAction.b("", 7))
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}
		PdfContentStream acroForm = bji.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 7))) as PdfContentStream;
		if (acroForm.ᜆ(PdfNamedAction.b("", 7)))
		{
			acroForm.ᜇ(PdfNamedAction.b("", 7));
		}
	}

	/// <summary>
	/// Returns null when no signature dictionary is found, when one entry is a cbr, or when
	/// anything throws. Otherwise it returns the bytes from tw.ᜀ(signature).ᜄ().
	/// </summary>
	internal byte[] FindSignatureField(string signName)
	{
		PdfContentStream signature = FindSignatureDictionary(signName);
		if (signature == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			IPdfPrimitive value = signature.ᜈ(PdfNamedAction.b("", 0));
			if (value is cbr)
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
	/// The entry is read as an ox and its bytes come from ᜎ(). A missing or differently typed entry
	/// fails inside the try and is reported as ArgumentException with the signature name.
	/// </summary>
	internal byte[] GetSignatureValue(string signName)
	{
		PdfContentStream signature = FindSignatureDictionary(signName);
		if (signature == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			result = (signature.ᜈ(PdfNamedAction.b("", 5)) as ox).ᜎ();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), signName));
		}
		return result;
	}

	/// <summary>
	/// Same search as FindSignatureWidget, but matching only by the string entry of each signature
	/// field's dictionary. For the first match, the entry read through PdfNamedAction.b is resolved
	/// if it is a reference and returned when it is a dictionary.
	/// </summary>
	internal PdfContentStream FindSignatureDictionary(string signName)
	{
		if (signName == null || signName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 11));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 11));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfContentStream dictionary = field.Dictionary;
			if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 11)) == null)
			{
				continue;
			}
			if ((dictionary.ᜈ(PdfNamedAction.b("", 11)) as ox).ᜆ() != signName)
			{
				continue;
			}
			if (dictionary.ᜈ(PdfNamedAction.b("", 11)) is sprᝑ)
			{
				return (dictionary.ᜈ(PdfNamedAction.b("", 11)) as sprᝑ).ᜅ() as PdfContentStream;
			}
			return dictionary.ᜈ(PdfNamedAction.b("", 11)) as PdfContentStream;
		}
		return null;
	}

	/// <summary>
	/// The byte range holds (start, length) pairs. A first pass checks every pair lies inside
	/// writingStream and that the running total stays within its length. A second pass reads the
	/// spans into consecutive slots. For [0 100 150 50] on a 200-byte stream, the buffer is 150
	/// bytes: 0–99 then 150–199. An odd trailing element is ignored by the integer division.
	/// </summary>
	private byte[] GetSignedBytes(cbt byteRange)
	{
		long streamLength = writingStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.ᜊ() / 2; i++)
		{
			int start = (byteRange.ᜂ(2 * i) as PdfNumericObject).ᜀ();
			int length = (byteRange.ᜂ(2 * i + 1) as PdfNumericObject).ᜀ();
			if (start < 0 || length < 0 || (long)start + length > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += length;
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		int offset = (int)total;
		byte[] signedBytes = new byte[offset];
		offset = 0;
		for (int i = 0; i < byteRange.ᜊ() / 2; i++)
		{
			this.ReadAt(signedBytes, (byteRange.ᜂ(2 * i) as PdfNumericObject).ᜀ(), offset, (byteRange.ᜂ(2 * i + 1) as PdfNumericObject).ᜀ());
			offset += (byteRange.ᜂ(2 * i + 1) as PdfNumericObject).ᜀ();
		}
		return signedBytes;
	}

	/// <summary>
	/// Restores the stream position afterwards, so other readers of writingStream keep their place.
	/// The returned count may be short, but GetSignedBytes advances by the requested length
	/// regardless.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long oldPosition = writingStream.Position;
		writingStream.Seek(position, SeekOrigin.Begin);
		int read = writingStream.Read(buffer, offset, count);
		writingStream.Seek(oldPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Creates an empty Attachment collection.
	/// </summary>
	/// <returns>An empty Attachment collection.</returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		mAttachments = new PdfAttachmentCollection();
		this.Catalog.ᜇ();
		this.Catalog.ᜁ().ᜀ(mAttachments);

		return mAttachments;
	}

	/// <summary>
	/// Creates a new Bookmarks collection.
	/// </summary>
	/// <returns>An empty Bookmark collection</returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		mBookmark = new PdfBookmarkCollection();
		this.Catalog.ᜁ(PdfNamedAction.b("", 6), new sprᝑ(mBookmark));

		return mBookmark;
	}

	/// <summary>
	/// Saves the current document to a stream.
	/// </summary>
	public override void Save(Stream outputStream)
	{
		bdt writer = new bdt(outputStream);
		try
		{
			ᜪ();
			if (Security.Enabled == mencryptionFlag && (!mencryptionFlag || !Security.Encryptor.vea()) && FileStructure.IncrementalUpdate && this.GetFileVersion(false) == FileStructure.Version)
			{
				this.CopyOriginalBytes(writer);
				mIncrementalSaved = true;
				SaveDocument(writer);
				return;
			}

			// Full rewrite: a fresh bji is built from the old table's parts, and some old entries
			// are copied into it by lowercased key name. The finally block restores the original
			// table, so the loaded document keeps working after the save even if writing fails.
			bji crossTable = this.CrossTable;
			base.ᜀ(new bji(crossTable.ᜉ(), crossTable.ᜇ()));
			this.CrossTable.ᜂ(this);
			if (crossTable.ᜋ() != null)
			{
				foreach (KeyValuePair<PdfNameObject, IPdfPrimitive> st in crossTable.ᜋ().hmb())
				{
					if (st.Key != null && st.Key.ᜅ().ToLower() == PdfNamedAction.b("", 18))
					{
						this.CrossTable.ᜋ().hmb().Add(st.Key, st.Value);
					}
				}
			}
			try
			{
				SaveDocument(writer);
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
	/// A form is ensured only when there is at least one field. Each field is then added with its
	/// page, and Form returns the cached widget on every iteration.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			EnsureFormWidget();
		}
		for (int i = 0, count = fields.Count; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.ᜀ(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<cbt> kids)
	{
		return Pages.ᜀ(doc, page, kids);
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get { return (base.DocumentInformation); }
	}


	/// <summary>
	/// Unlike Form, this never returns null, because EnsureFormWidget fills mDocForm and Form then
	/// returns it from the cache.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}

	#region IDisposable Members
	/// <summary>
	/// Runs the shared cleanup and suppresses the finalizer, which would otherwise repeat it with
	/// disposing false.
	/// </summary>
	public override void Dispose()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}
	/// <summary>
	/// Routes the interface call to the public override, so both entry points share the
	/// mHasDisposed guard.
	/// </summary>
	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}
	/// <summary>
	/// The flag is set before any cleanup, so repeated or recursive calls do nothing. Page
	/// renderers are disposed only on an explicit Dispose. writingStream is closed only for
	/// documents marked mloaded, while references are cleared in every case.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (mHasDisposed)
		{
			return;
		}
		mHasDisposed = true;

		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				aqj render = page.RenderPage;
				if (render != null)
				{
					render.Dispose();
				}
			}
		}

		if (this.mloaded && this.writingStream != null)
		{
			this.writingStream.Close();
			this.writingStream.Dispose();
		}

		if (mSaveStream != null)
		{
			mSaveStream.Close();
			mSaveStream = null;
		}

		this.writingStream = null;
		mDocForm = null;
		MPages = null;
		mBookmark = null;
	}

	/// <summary>
	/// Sections are cleared before the base close runs, and Dispose then releases the streams.
	/// </summary>
	public override void Close(bool send)
	{
		m_sections = null;
		base.Close(send);
		Dispose();
	}

	/// <summary>
	/// Shallow copy: the clone shares streams, form, catalog and collections with the original, so
	/// disposing either closes streams that both use. Each copy keeps its own mHasDisposed flag.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}
	#endregion

	/// <summary>
	/// Ensures the catalog holds the numbering dictionary and gives it a new empty array. For each
	/// entry of the array read back from the resolved catalog object, it appends the running page
	/// index and the matching page number's ᜀ() value. Kids with 3 and 5 pages produce pairs at
	/// indexes 0 and 3.
	/// </summary>
	internal void RebuildPageIndex()
	{
		PdfContentStream numbersObj = this.Catalog.ᜈ(PdfNamedAction.b("", 4)) as PdfContentStream;
		if (numbersObj == null)
		{
			numbersObj = new PdfContentStream();
			this.Catalog.ᜀ(PdfNamedAction.b("", 4), numbersObj);
		}
		cbt thisLevel = new cbt();
		numbersObj.ᜀ(PdfNamedAction.b("", 4), thisLevel);
		IPdfPrimitive numbersRef = this.Catalog.ᜈ(PdfNamedAction.b("", 4));
		PdfContentStream firstSubNumbersObj = this.CrossTable.ᜄ(numbersRef) as PdfContentStream;
		cbt firstSubNumbers = firstSubNumbersObj.ᜈ(PdfNamedAction.b("", 4)) as cbt;
		int pageIndex = 0;
		for (int i = 0; i < firstSubNumbers.ᜊ(); i++)
		{
			PdfPageNumber pageNumber = mPageNumbers[i];
			// A null slot in mPageNumbers is replaced by a default PdfPageNumber, so every kid
			// still gets a label.
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			thisLevel.ᜃ(new PdfNumericObject(pageIndex));
			sprᝑ kidRef = firstSubNumbers.ᜂ(i) as sprᝑ;
			PdfContentStream kid = this.CrossTable.ᜄ(kidRef) as PdfContentStream;
			cbt kidPages = kid.ᜈ(PdfNamedAction.b("", 4)) as cbt;
			pageIndex += kidPages.ᜊ();
			thisLevel.ᜃ(((k)pageNumber).ᜀ());
		}
	}

	internal override bool IsEncrypted
	{
		get { return mencryptionFlag; }
	}

	/// <summary>
	/// Order matters: the stream must be readable and seekable, sections and the bji storage come
	/// first, and a bd parser pass runs when storage.ᜌ().ᜍ is false. The catalog is installed
	/// before RefComplement because GetFileVersion reads a version entry from it.
	/// </summary>
	private void OpenDocument(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
		}

		this.writingStream = stream;
		sprᩍ sections = new sprᩍ();
		base.ᜀ(sections);
		m_sections = new PdfSectionCollection(this);
		bji storage = new bji(stream, this);
		if (!storage.ᜌ().ᜍ)
		{
			bd parser = new bd(stream, storage.ᜌ());
			Dictionary<long, aw.bb> refMap = parser.ᜀ();
			storage.ᜌ().ᜀ(refMap, storage);
		}

		base.ᜀ(storage);
		mencryptionFlag = Security.ᜀ(ref myPassword);
		base.ᜀ(InitializeCatalog());
		this.RefComplement();
		this.ProcessDocument();

		if (this.Catalog.ᜆ(PdfNamedAction.b("", 5)))
		{
			IPdfPrimitive value = this.Catalog.ᜈ(PdfNamedAction.b("", 5));
			// A true boolean catalog entry triggers OnCatalogFlag, whose body is empty.
			if (value is avw && (value as avw).ᜃ())
			{
				OnCatalogFlag();
			}
		}
	}

	private void OnCatalogFlag()
	{
	}

	/// <summary>
	/// Copies a boolean from the dictionary under CrossTable.ᜊ() into FileStructure.TaggedPdf. When
	/// the entry is absent, TaggedPdf keeps its prior value.
	/// </summary>
	private void ProcessDocument()
	{
		PdfContentStream mark = this.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 8)) as PdfContentStream;
		if (mark != null && mark.ᜆ(PdfNamedAction.b("", 8)))
		{
			avw value = mark.ᜈ(PdfNamedAction.b("", 8)) as avw;
			FileStructure.TaggedPdf = value.ᜃ();
		}
	}


	/// <summary>
	/// LoadFile is raised only around version detection. GetFileVersion(true) can also switch
	/// IncrementalUpdate off.
	/// </summary>
	private void RefComplement()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = GetFileVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to Version1_5. The first line read from the start of writingStream must begin with
	/// a prefix, and a second read supplies the version text. A null read keeps the default.
	/// </summary>
	private PdfVersion GetFileVersion(bool isVersion)
	{
		PdfVersion documentVersion = PdfVersion.Version1_5;
		bdu reader = new bdu(writingStream);
		reader.ᜁ(0L);
		string stringOfVersion = reader.ᜂ();
		string headVersion = string.Empty;


		if (this.Catalog != null && this.Catalog.ᜆ(PdfNamedAction.b("", 13)))
		{
			IPdfPrimitive versionObject = this.Catalog.ᜈ(PdfNamedAction.b("", 13));
			if (versionObject is sprᝑ)
			{
				versionObject = (versionObject as sprᝑ).ᜅ();
			}
			headVersion = string.Concat(PdfNamedAction.b("", 13), (versionObject as PdfNameObject).ᜅ());
		}

		if (!stringOfVersion.StartsWith(PdfNamedAction.b("", 13)))
		{
			return documentVersion;
		}

		stringOfVersion = reader.ᜂ();
		if (stringOfVersion == null)
		{
			return documentVersion;
		}

		// When the catalog's version text sorts after the header text by string.Compare, the
		// catalog value is used instead.
		if (headVersion != string.Empty && string.Compare(stringOfVersion, headVersion) < 0)
		{
			stringOfVersion = headVersion;
		}

		// The lookup table is static and built once, mapping eight texts to indexes 0–7 for
		// Version1_0 through Version1_7. Unknown text keeps the default.
		if (sprᣢ.whh == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(PdfNamedAction.b("", 13), 0);
			dictionary.Add(PdfNamedAction.b("", 13), 1);
			dictionary.Add(PdfNamedAction.b("", 13), 2);
			dictionary.Add(PdfNamedAction.b("", 13), 3);
			dictionary.Add(PdfNamedAction.b("", 13), 4);
			dictionary.Add(PdfNamedAction.b("", 13), 5);
			dictionary.Add(PdfNamedAction.b("", 13), 6);
			dictionary.Add(PdfNamedAction.b("", 13), 7);
			sprᣢ.whh = dictionary;
		}

		int versionIndex;
		if (sprᣢ.whh.TryGetValue(stringOfVersion, out versionIndex))
		{
			switch (versionIndex)
			{
				case 0:
					documentVersion = PdfVersion.Version1_0;
					break;
				case 1:
					documentVersion = PdfVersion.Version1_1;
					break;
				case 2:
					documentVersion = PdfVersion.Version1_2;
					// During loading only, a Version1_2 result turns off incremental update, so
					// such documents are always saved by a full rewrite.
					if (isVersion)
					{
						FileStructure.IncrementalUpdate = false;
					}
					break;
				case 3:
					documentVersion = PdfVersion.Version1_3;
					break;
				case 4:
					documentVersion = PdfVersion.Version1_4;
					break;
				case 5:
					documentVersion = PdfVersion.Version1_5;
					break;
				case 6:
					documentVersion = PdfVersion.Version1_6;
					break;
				case 7:
					documentVersion = PdfVersion.Version1_7;
					break;
			}
		}

		return documentVersion;
	}

	/// <summary>
	/// Wraps the dictionary from CrossTable.ᜊ() in a cbu, registers it with PdfObjects and scans it
	/// for the recovery flag.
	/// </summary>
	private cbu InitializeCatalog()
	{
		cbu catalog = new cbu(this, CrossTable.ᜊ());
		PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
		PdfContentStream catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			LoadCatalog(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// The first block sets IsRecovering when a catalog entry resolves to a dictionary that holds
	/// certain keys. The second block runs only if the flag is still false and another entry
	/// exists, and applies the same test.
	/// </summary>
	private void LoadCatalog(PdfContentStream catalog)
	{
		if (catalog.ᜆ(PdfNamedAction.b("", 6)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", 6)) is sprᝑ)
			{
				sprᝑ reference = catalog.ᜈ(PdfNamedAction.b("", 6)) as sprᝑ;
				PdfContentStream dictionary = reference.ᜅ() as PdfContentStream;
				if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 6)))
				{
					IsRecovering = true;
				}
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 6)) is PdfContentStream)
			{
				PdfContentStream dictionary = catalog.ᜈ(PdfNamedAction.b("", 6)) as PdfContentStream;
				if (dictionary.ᜆ(PdfNamedAction.b("", 6)) || dictionary.ᜆ(PdfNamedAction.b("", 6)))
				{
					IsRecovering = true;
				}
			}
		}

		if (IsRecovering || !catalog.ᜆ(PdfNamedAction.b("", 6)))
		{
			return;
		}

		if (catalog.ᜈ(PdfNamedAction.b("", 6)) is sprᝑ)
		{
			sprᝑ reference = catalog.ᜈ(PdfNamedAction.b("", 6)) as sprᝑ;
			PdfContentStream dictionary = reference.ᜅ() as PdfContentStream;
			if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", 6)) || dictionary.ᜆ(PdfNamedAction.b("", 6))))
			{
				IsRecovering = true;
			}
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", 6)) is PdfContentStream)
		{
			PdfContentStream dictionary = catalog.ᜈ(PdfNamedAction.b("", 6)) as PdfContentStream;
			if (dictionary.ᜆ(PdfNamedAction.b("", 6)) || dictionary.ᜆ(PdfNamedAction.b("", 6)))
			{
				IsRecovering = true;
			}
		}
	}

	/// <summary>
	/// Form uses the result as its form dictionary, and null means the document has none. fields
	/// starts as an empty array when the dictionary lacks the entry.
	/// </summary>
	internal PdfContentStream ResolveInfoDictionary()
	{
		cbu catalog = this.Catalog;
		PdfContentStream acroForm = bji.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 1))) as PdfContentStream;
		cbt fields = new cbt();
		if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("", 1)))
		{
			fields = acroForm.ᜈ(PdfNamedAction.b("", 1)) as cbt;
		}
		if (catalog.ᜆ(PdfNamedAction.b("", 1)) && fields.ᜊ() == 0)
		{
			acroForm = bji.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 1))) as PdfContentStream;
		}
		return acroForm;
	}

	/// <summary>
	/// The as cast gives null when the entry is missing or is not a dictionary, and Attachments
	/// then creates an empty collection.
	/// </summary>
	private PdfContentStream GetEmbeddedFiles()
	{
		cbu catalog = this.Catalog;
		return bji.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as PdfContentStream;
	}

	/// <summary>
	/// Writes the document body, rebuilds the page index only when PageNumber was assigned, writes
	/// the cross table, then builds a trailer from the writer and installs it on the base.
	/// </summary>
	private void SaveDocument(bdt writer)
	{
		writer.ᜀ(this);
		if (hasSetPageNumber)
		{
			RebuildPageIndex();
		}
		CrossTable.ᜅ(writer);
		sprᬣ trailer = new sprᬣ(writer);
		base.ᜀ(trailer);
	}

	/// <summary>
	/// The whole loaded stream is copied first, so an incremental update is appended after the
	/// unchanged original. The int cast limits this to streams under 2 GB.
	/// </summary>
	private void CopyOriginalBytes(bdt writer)
	{
		long length = this.writingStream.Length;
		byte[] data = new byte[length];
		this.writingStream.Position = 0;
		this.writingStream.Read(data, 0, (int)length);
		writer.ᜀ(data);
	}

	/// <summary>
	/// Reads the whole source from position 0, which needs a seekable source with a known Length.
	/// Trailing zero bytes are trimmed, so ten bytes ending in three zeros become a 7-byte copy.
	/// The returned stream is left positioned at its end.
	/// </summary>
	private Stream Create(Stream source)
	{
		byte[] input = new byte[source.Length];
		source.Position = 0L;
		source.Read(input, 0, input.Length);
		int num = input.Length - 1;
		while (input[num] == 0)
		{
			num--;
		}
		byte[] smallInput = new byte[num + 1];
		Array.Copy(input, smallInput, num + 1);
		input = null;
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(smallInput, 0, smallInput.Length);
		smallInput = null;
		return memoryStream;
	}
}
