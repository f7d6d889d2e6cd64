/// <summary>
/// Loads an existing PDF from a path, byte array or stream, then gives lazily built views of its
/// form, attachments, bookmarks, document information and conformance level, and can verify, read
/// or remove its signatures. Each constructor reaches TrimTrailingZeros and Load, so the document
/// always works on an in-memory copy kept in `stream`. Load builds the ObjectResolver, then
/// security, then the catalog and document information, in that order. Signature checks, byte-range
/// reads, version detection and saving all read from that copy. Save either appends the document to
/// the original bytes or writes everything through a temporary fresh resolver.
/// </summary>
internal class SignablePdfDocument : LanvoDex.PdfDocumentBase, System.IDisposable
{
	/// <summary>
	/// Set to true only by CheckCatalogChanges while the catalog is being built during Load.
	/// </summary>
	private bool isDirty;

	/// <summary>
	/// Returned by the PageNumber getter; the setter never assigns it.
	/// </summary>
	private LanvoDex.PdfPageNumber pageNumber;

	/// <summary>
	/// Labels added in order through the PageNumber setter. BuildPageTree reads them by page-tree
	/// kid position, so the nth label added belongs to the nth kid.
	/// </summary>
	private LanvoDex.PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// When true, WriteDocument rebuilds the page-label numbers before the cross table is written.
	/// </summary>
	private bool pageNumbersChanged;

	private string sourcePath;

	private LanvoDex.Attachments.PdfAttachmentCollection attachments;

	private LanvoDex.Graphics.PdfColorSpace colorSpace;

	private bool isLinearized;

	private LanvoDex.Widget.PdfFormWidget form;

	private bool formFieldsMerged;

	private LanvoDex.Bookmarks.PdfBookmarkCollection bookmarks;

	/// <summary>
	/// Created on first access and then reused for the life of the document.
	/// </summary>
	private SecurityHandler crossReferenceCache;

	private LanvoDex.PdfConformanceLevel conformanceLevel;

	/// <summary>
	/// Decides whether ReleaseResources closes `stream`, which is always the trimmed copy and not
	/// the caller's original stream.
	/// </summary>
	private bool ownsStream;

	private string filePath;

	private string password;

	/// <summary>
	/// Receives the full rewrite made by CommitToFile when an incremental save is not possible.
	/// </summary>
	private System.IO.MemoryStream outputStream = new System.IO.MemoryStream();

	/// <summary>
	/// The trimmed in-memory copy stored by Load. It is the single source for byte ranges, version
	/// detection and incremental saves.
	/// </summary>
	private System.IO.Stream stream;

	/// <summary>
	/// Result of InitializeSecurity. Save and CommitToFile compare it with Security.Enabled to
	/// decide whether an incremental save keeps the same encryption state.
	/// </summary>
	private bool isEncrypted;

	/// <summary>
	/// Makes ReleaseResources run its cleanup once, whether it is reached from Dispose or from the
	/// finalizer.
	/// </summary>
	private bool isDisposed;

	private LanvoDex.PdfDocumentInformation documentInformation;

	/// <summary>
	/// Set by Save only on the path that appends to the original bytes.
	/// </summary>
	private bool savedIncrementally;

	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	public override LanvoDex.PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		// Each assignment appends a label instead of replacing one; the collection is created on
		// first use. Setting the property three times prepares labels for the first three
		// page-tree kids.
		set
		{
			if (pageNumbers == null)
			{
				pageNumbers = new LanvoDex.PdfPageNumberCollection();
			}
			pageNumbersChanged = true;
			pageNumbers.Add(value);
		}
	}

	internal string SourcePath
	{
		get
		{
			return sourcePath;
		}
		set
		{
			sourcePath = value;
		}
	}

	public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
	{
		// Built once and cached. If the catalog has no names dictionary, CreateAttachments adds an
		// empty one and registers a new collection. Otherwise the existing entries are wrapped and
		// registered with the catalog.
		get
		{
			if (attachments == null)
			{
				PdfDictionary names = GetNamesDictionary();
				if (names == null)
				{
					CreateAttachments();
				}
				else
				{
					attachments = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
					if (attachments != null)
					{
						Catalog.SetAttachments(attachments);
					}
				}
			}
			return attachments;
		}
	}

	public override LanvoDex.Graphics.PdfColorSpace ColorSpace
	{
		// Only the default value, CMYK and GrayScale are kept; any other stored value is reported
		// as RGB.
		get
		{
			if (colorSpace == default(LanvoDex.Graphics.PdfColorSpace)
				|| colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK
				|| colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
			{
				return colorSpace;
			}
			return LanvoDex.Graphics.PdfColorSpace.RGB;
		}
		// The setter applies the same filter as the getter, so assigning any value other than the
		// three accepted ones stores RGB.
		set
		{
			if (value == default(LanvoDex.Graphics.PdfColorSpace)
				|| value == LanvoDex.Graphics.PdfColorSpace.CMYK
				|| value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
			{
				colorSpace = value;
				return;
			}
			colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
		}
	}

	public bool IsLinearized
	{
		get
		{
			return isLinearized;
		}
		set
		{
			isLinearized = value;
		}
	}

	public override LanvoDex.Fields.PdfForm InteractiveForm
	{
		// Three sources are tried in turn: the cached form, the catalog's form dictionary, then a
		// new empty form for linearized files. If none gives a form, page widget annotations are
		// merged into one, and this happens at most once.
		get
		{
			int stringId = 13;
			if (form != null)
			{
				return form;
			}
			PdfDictionary formDictionary = GetFormDictionary();
			if (formDictionary != null)
			{
				form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
				if (form != null)
				{
					Catalog.SetForm(form);
					// Each PdfPageWidget loads its own fields so they attach to the form that has
					// just been registered. SkipFieldLoading turns this off for every page.
					if (!LanvoDex.PdfPageBase.SkipFieldLoading)
					{
						// Pages are taken from the document that the form's cross table reports,
						// cast back to this class.
						for (int i = 0; i < (form.CrossTable.GetDocument() as SignablePdfDocument).Pages.Count; i++)
						{
							LanvoDex.PdfPageWidget page = (form.CrossTable.GetDocument() as SignablePdfDocument).Pages[i] as LanvoDex.PdfPageWidget;
							if (page != null)
							{
								page.LoadFields();
							}
						}
					}
				}
			}
			else if (IsLinearized)
			{
				// In a linearized file without a form dictionary, an empty form is created, stored
				// in the catalog by reference and registered.
				form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
				Catalog.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfReferenceHolder((IPdfElement)form));
				Catalog.SetForm(form);
			}
			if (form == null && !formFieldsMerged)
			{
				// The flag is set before merging, so a document whose pages have no field
				// annotations does not rescan its pages on every later access while the form stays
				// null.
				formFieldsMerged = true;
				MergePageWidgetFields();
			}
			return form;
		}
	}

	private void MergePageWidgetFields()
	{
		// The scratch form only turns annotations into field objects. The real form is created on
		// the first annotation that yields a field, so a document with no such annotations keeps
		// `form` null.
		LanvoDex.Widget.PdfFormWidget scratchForm = new LanvoDex.Widget.PdfFormWidget(CrossTable);
		LanvoDex.Fields.PdfField field = null;
		// Checked after the scratch form is made; when field loading is skipped nothing is merged
		// and `form` is left unchanged.
		if (LanvoDex.PdfPageBase.SkipFieldLoading)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
			if (page == null)
			{
				continue;
			}
			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				// Annotations that CreateField cannot turn into a field return null and are
				// skipped.
				field = scratchForm.FieldsWidget.CreateField(annotation);
				if (field == null)
				{
					continue;
				}
				if (form == null)
				{
					form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
					Catalog.SetForm(form);
				}
				// The raw annotation dictionary and its field object are both recorded so the form
				// keeps them in step.
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.AddField(field);
			}
		}
	}

	public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
	{
		// An outline entry in the catalog is wrapped and loaded only on the first access. Later
		// calls return the cached collection.
		get
		{
			int stringId = 17;
			if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)) && bookmarks == null)
			{
				PdfDictionary outlines = ObjectResolver.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfDictionary;
				bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.Load();
				return bookmarks;
			}
			if (bookmarks == null)
			{
				// When the catalog has no outline entry, CreateBookmarks makes an empty collection
				// and links it into the catalog.
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	internal SecurityHandler CrossReferenceCache
	{
		get
		{
			if (crossReferenceCache == null)
			{
				crossReferenceCache = new SecurityHandler(this);
			}
			return crossReferenceCache;
		}
	}

	public override LanvoDex.PdfConformanceLevel ConformanceLevel
	{
		// A non-default stored value, whether set through the setter or found earlier, is returned
		// without scanning again.
		get
		{
			int stringId = 14;
			if (conformanceLevel != default(LanvoDex.PdfConformanceLevel))
			{
				return conformanceLevel;
			}
			// First pass: each dictionary in the output-intent array is checked by its subtype
			// name. One match gives Pdf_A1B. Another match, combined with a matching text value in
			// the information dictionary, gives Pdf_X1A2001. Entries that are not dictionaries are
			// skipped.
			PdfArray outputIntents = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfNameToken subtype = intent.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameToken;
					if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", stringId))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", stringId)
						&& DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
					{
						PdfNameValue version = DocumentInformation.Dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue;
						if (version.GetText() == LanvoDex.Actions.PdfNamedAction.b("", stringId))
						{
							conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// When an output-intent array exists, any result other than Pdf_A1B is returned here,
			// including an unchanged default. The XMP scan runs only when the array is absent or
			// the first pass found Pdf_A1B.
			if (outputIntents != null && conformanceLevel != LanvoDex.PdfConformanceLevel.Pdf_A1B)
			{
				return conformanceLevel;
			}
			string partKey = LanvoDex.Actions.PdfNamedAction.b("", stringId);
			string conformanceKey = LanvoDex.Actions.PdfNamedAction.b("", stringId);
			// Second pass: walks the children of each child of the XMP root and looks for the part
			// and conformance values, first as attributes and then as child elements. The first
			// match stops both loops.
			System.Xml.XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			foreach (System.Xml.XmlNode description in xmpmeta.ChildNodes)
			{
				foreach (System.Xml.XmlNode node in description.ChildNodes)
				{
					System.Xml.XmlAttribute partAttribute = node.Attributes[partKey];
					System.Xml.XmlAttribute conformanceAttribute = node.Attributes[conformanceKey];
					if (partAttribute != null && conformanceAttribute != null
						&& partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", stringId)
						&& conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", stringId))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					// Nodes whose inner XML lacks the marker text are skipped before their child
					// elements are compared.
					if (!node.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
					{
						continue;
					}
					if (node[partKey] != null && node[partKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", stringId)
						&& node[conformanceKey] != null && node[conformanceKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", stringId))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (node[partKey] != null && node[partKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", stringId)
						&& node[conformanceKey] != null && node[conformanceKey].InnerText == LanvoDex.Actions.PdfNamedAction.b("", stringId))
					{
						conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1A;
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
			// When neither pass matches in the XMP scan, the result is None, and it is also stored
			// in the field.
			if (!found)
			{
				conformanceLevel = LanvoDex.PdfConformanceLevel.None;
			}
			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	/// <summary>
	/// OpenFile opens the file read-only. The chained constructor copies it and then disposes the
	/// file stream, so the file is not held open after construction.
	/// </summary>
	public SignablePdfDocument(string filePath) : this(OpenFile(filePath), true)
	{
		ownsStream = true;
		this.filePath = filePath;
	}

	public SignablePdfDocument(string filePath, string password) : this(OpenFile(filePath), password)
	{
		ownsStream = true;
		SourcePath = password;
		this.filePath = filePath;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream and then copied by the chained constructor, so later
	/// changes to `data` do not reach the document.
	/// </summary>
	public SignablePdfDocument(byte[] data) : this(OpenBytes(data), true)
	{
		ownsStream = true;
	}

	public SignablePdfDocument(byte[] data, string password) : this(OpenBytes(data), password)
	{
		SourcePath = password;
		ownsStream = true;
	}

	/// <summary>
	/// The source is read into a trimmed copy before it may be disposed. Only the copy is passed to
	/// Load and kept.
	/// </summary>
	internal SignablePdfDocument(System.IO.Stream source, bool disposeSource)
	{
		int stringId = 14;
		if (source == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		System.IO.Stream copy = TrimTrailingZeros(source);
		if (disposeSource)
		{
			source.Dispose();
		}
		Load(copy);
	}

	internal SignablePdfDocument(System.IO.Stream source, string password, bool disposeSource)
	{
		int stringId = 0;
		if (source == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		System.IO.Stream copy = TrimTrailingZeros(source);
		if (disposeSource)
		{
			source.Dispose();
		}
		// The password must be stored before Load, because InitializeSecurity reads it during
		// loading.
		this.password = password;
		Load(copy);
	}

	/// <summary>
	/// The caller's stream is copied but not disposed, so the caller still owns it. ownsStream
	/// refers to the copy.
	/// </summary>
	public SignablePdfDocument(System.IO.Stream source)
	{
		int stringId = 16;
		if (source == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		System.IO.Stream copy = TrimTrailingZeros(source);
		Load(copy);
		ownsStream = true;
	}

	/// <summary>
	/// Unlike the other constructors, this one rejects a null password and leaves ownsStream false,
	/// so ReleaseResources does not close the copy.
	/// </summary>
	public SignablePdfDocument(System.IO.Stream source, string password)
	{
		int stringId = 15;
		if (source == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		if (password == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		this.password = password;
		System.IO.Stream copy = TrimTrailingZeros(source);
		Load(copy);
	}

	/// <summary>
	/// Passes false so page renderers are not touched during finalization; an owned stream is still
	/// closed.
	/// </summary>
	~SignablePdfDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// A missing path throws ArgumentNullException and a nonexistent file throws ArgumentException.
	/// Both open routes give read access only.
	/// </summary>
	private static System.IO.Stream OpenFile(string path)
	{
		int stringId = 19;
		if (path == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		if (!System.IO.File.Exists(path))
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId), LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		System.IO.FileInfo file = new System.IO.FileInfo(path);
		// Read-only files go straight to OpenRead. Other files first try a read open that shares
		// read access, and fall back to OpenRead if that open raises IOException.
		bool readOnly = (file.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return file.OpenRead();
		}
		try
		{
			return file.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
		}
		catch (System.IO.IOException)
		{
			return file.OpenRead();
		}
	}

	private static System.IO.Stream OpenBytes(byte[] data)
	{
		int stringId = 10;
		if (data == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		return new System.IO.MemoryStream(data);
	}

	/// <summary>
	/// Writes the document back into its own stream, or rebuilds it and copies bytes to the file it
	/// was opened from. A stream that cannot be written raises PdfException.
	/// </summary>
	public void CommitToFile()
	{
		int stringId = 15;
		stream.Position = 0L;
		if (!stream.CanWrite)
		{
			throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		using (DocumentSaver saver = new DocumentSaver(stream))
		{
			// Incremental saving needs three things: the security state is the same as when
			// loaded, an encrypted file's encryptor is unchanged, and FileStructure allows
			// incremental updates.
			bool incremental = Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.IsChanged())
				&& FileStructure.IncrementalUpdate
				&& stream.CanWrite;
			if (incremental)
			{
				// On the incremental path Save writes into `stream` itself and the method returns
				// without opening the file.
				saver.SetPosition(0L);
				Save(stream);
				return;
			}
			// On the full path the rewrite goes to outputStream. Documents opened from bytes or
			// streams have no filePath and stop here.
			Save((System.IO.Stream)outputStream);
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}
			// Opens the existing file for writing without truncating it. It then writes the full
			// length of `stream` from its start, read in one call into a buffer sized by an int
			// cast of that length.
			using (System.IO.FileStream file = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Write))
			{
				int length = (int)stream.Length;
				stream.Position = 0L;
				byte[] buffer = new byte[length];
				stream.Read(buffer, 0, length);
				file.Write(buffer, 0, length);
				file.Flush();
			}
		}
	}

	/// <summary>
	/// Creates an empty form only when none is cached, stores it in the catalog by reference and
	/// registers it. When a form exists it does nothing.
	/// </summary>
	public void EnsureFormExists()
	{
		int stringId = 0;
		if (form == null)
		{
			form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
			Catalog.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfReferenceHolder((IPdfElement)form));
			Catalog.SetForm(form);
		}
	}

	internal override bool VerifySignature(string signatureName)
	{
		// Lenient check: strict is false. VerifySignatureByName is the same check with strict set
		// to true.
		return CheckSignature(signatureName, false);
	}

	internal bool VerifySignatureByName(string signatureName)
	{
		return CheckSignature(signatureName, true);
	}

	/// <summary>
	/// Finds the named signature field, reads the bytes its byte range covers, and passes them to
	/// SignatureValidator. Returns false when the field has no signature dictionary or the
	/// validator rejects the data. An empty or null name raises ArgumentException, and a form with
	/// no fields or no matching field raises ApplicationException.
	/// </summary>
	internal bool CheckSignature(string signatureName, bool strict)
	{
		int stringId = 16;
		if (signatureName == null || signatureName == "")
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
		{
			throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", stringId), signatureName));
		}
		PdfDictionary fieldDictionary = field.Dictionary;
		try
		{
			PdfDictionary signature;
			// The signature value may be an indirect reference or a direct dictionary; both forms
			// are resolved to a dictionary.
			if (fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) is PdfReferenceHolder)
			{
				signature = (fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfReferenceHolder).GetObject() as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
			if (byteRange == null)
			{
				byteRange = signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
			}
			// ReadByteRanges throws on out-of-range pairs. Inside this try block that throw, like
			// any other, becomes an ArgumentException naming the signature.
			byte[] signedData = ReadByteRanges(byteRange);
			LanvoDex.Widget.PdfSignatureFieldWidget nextField = FindSignatureFieldOrNext(formWidget, signatureName);
			PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
			// When the field after the match carries a name entry different from the requested
			// name, the requested signature is verified against the bytes of that field's byte
			// range instead of its own.
			if (nextDictionary != null
				&& nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) != null
				&& (nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText() != signatureName)
			{
				PdfArray nextByteRange = nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
				if (nextByteRange == null)
				{
					nextByteRange = nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
				}
				if (nextByteRange != null)
				{
					byte[] nextData = ReadByteRanges(nextByteRange);
					return SignatureValidator.Create(signature, strict).Verify(nextData);
				}
			}
			return SignatureValidator.Create(signature, strict).Verify(signedData);
		}
		catch (System.Exception)
		{
			throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", stringId), signatureName));
		}
	}

	/// <summary>
	/// Returns the first signature field, in form order, whose loaded Signature name or whose
	/// dictionary name entry equals signatureName. Returns null when no field matches.
	/// </summary>
	private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget formWidget, string signatureName)
	{
		int stringId = 11;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (dictionary != null
				&& dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) != null
				&& (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when any signature field has a kid whose resolved name entry equals the
	/// expected text. Otherwise the answer depends on whether the catalog's form dictionary exists
	/// and contains the checked key.
	/// </summary>
	internal bool HasSignatures()
	{
		int stringId = 17;
		LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
			{
				continue;
			}
			PdfArray kids = ObjectResolver.Dereference(dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfArray;
			// Each kid is cast to PdfDictionary by the foreach, and kids without the checked entry
			// are skipped.
			foreach (PdfDictionary kid in kids)
			{
				if (!kid.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
				{
					continue;
				}
				if ((ObjectResolver.Dereference(kid.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfNameValue).GetText() == LanvoDex.Actions.PdfNamedAction.b("", stringId))
				{
					return true;
				}
			}
		}
		PdfDictionary formDictionary = ObjectResolver.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfDictionary;
		if (formDictionary == null)
		{
			return false;
		}
		if (!formDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes each signature field that has a kid with the matching name entry. Then it deletes
	/// the checked key from the catalog's form dictionary if the key is present.
	/// </summary>
	internal void RemoveSignatureField()
	{
		int stringId = 2;
		LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
			{
				continue;
			}
			PdfArray kids = ObjectResolver.Dereference(dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (!kid.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
				{
					continue;
				}
				if ((ObjectResolver.Dereference(kid.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfNameValue).GetText() == LanvoDex.Actions.PdfNamedAction.b("", stringId))
				{
					formWidget.FieldsWidget.Remove(field);
				}
			}
		}
		PdfDictionary formDictionary = ObjectResolver.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfDictionary;
		if (formDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			formDictionary.Remove(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
	}

	/// <summary>
	/// Finds the first field matching the name, as in FindSignatureField, and returns the field
	/// after it. Example with fields [S1, S2, T], where T is not a signature field: S1 gives S2; S2
	/// gives T cast to null. A match in last place returns itself. With no match, the cast of the
	/// last field is returned, which is null here.
	/// </summary>
	private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureFieldOrNext(LanvoDex.Widget.PdfFormWidget formWidget, string signatureName)
	{
		int stringId = 16;
		LanvoDex.Widget.PdfSignatureFieldWidget field = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			bool matches = dictionary != null
				&& dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) != null
				&& (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText() == signatureName;
			if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
			{
				continue;
			}
			if (i != formWidget.FieldsWidget.Count - 1)
			{
				return formWidget.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
			}
			return field;
		}
		return field;
	}

	/// <summary>
	/// Uses the same name matching as FindSignatureField. A field that throws while being read is
	/// skipped and the search continues. Contents stored as a raw stream give null; otherwise the
	/// validator extracts the signature bytes. Null means no field produced a value.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName)
	{
		int stringId = 3;
		if (signatureName == null || signatureName == "")
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			bool matches = dictionary != null
				&& dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) != null
				&& (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText() == signatureName;
			if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) is PdfReferenceHolder)
				{
					signature = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfReferenceHolder).GetObject() as PdfDictionary;
				}
				else
				{
					signature = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfDictionary;
				}
				PdfObject contents = signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId));
				if (contents is PdfRawStream)
				{
					return null;
				}
				return SignatureValidator.Create(signature).GetSignatureBytes();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches only on the dictionary name entry, not on the loaded Signature name. Unlike
	/// GetSignatureValue, a failure on the matched field is rethrown as ArgumentException instead
	/// of moving on to the next field.
	/// </summary>
	internal byte[] GetSignatureData(string signatureName)
	{
		int stringId = 4;
		if (signatureName == null || signatureName == "")
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		LanvoDex.Widget.PdfFormWidget formWidget = (LanvoDex.Widget.PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new System.ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null
				|| dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) == null
				|| (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) is PdfReferenceHolder)
				{
					signature = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfReferenceHolder).GetObject() as PdfDictionary;
				}
				else
				{
					signature = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfDictionary;
				}
				return (signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetBytes();
			}
			catch
			{
				throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", stringId), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Reads (start, length) pairs; an odd trailing element is ignored because the count is halved.
	/// Each pair must fit inside the stream, and the running total may not exceed the stream
	/// length. Example on a 400-byte stream, [0, 100, 300, 50] gives 150 bytes: 0–99 followed by
	/// 300–349.
	/// </summary>
	private byte[] ReadByteRanges(PdfArray byteRange)
	{
		long streamLength = stream.Length;
		long totalLength = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetItem(2 * i) as PdfNumber).IntValue();
			int length = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
			if (start < 0 || length < 0 || (long)start + length > streamLength)
			{
				throw new System.ArgumentOutOfRangeException("byteRange");
			}
			totalLength += length;
			if (totalLength > streamLength)
			{
				throw new System.ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] data = new byte[totalLength];
		int offset = 0;
		// Second pass: copies each range one after another into the buffer, advancing the write
		// offset by each length.
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumber).IntValue(), offset, (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue());
			offset += (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue();
		}
		return data;
	}

	/// <summary>
	/// Restores the stream position afterwards so other readers of `stream` are not disturbed.
	/// ReadByteRanges ignores the returned count; its ranges were checked against the length of
	/// this in-memory copy.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long previousPosition = stream.Position;
		stream.Seek(position, System.IO.SeekOrigin.Begin);
		int read = stream.Read(buffer, offset, count);
		stream.Seek(previousPosition, System.IO.SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one, creates the catalog's names dictionary and
	/// sets the collection as its embedded files.
	/// </summary>
	public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
	{
		attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(attachments);
		return attachments;
	}

	/// <summary>
	/// Stores a new empty collection in the catalog by reference, which overwrites any outline
	/// entry already there.
	/// </summary>
	public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
	{
		int stringId = 0;
		bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		Catalog.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfReferenceHolder((IPdfElement)bookmarks));
		return bookmarks;
	}

	public override void Save(System.IO.Stream target)
	{
		using (DocumentSaver saver = new DocumentSaver(target))
		{
			// PrepareForSave runs before the mode is chosen. The incremental test matches
			// CommitToFile's but also requires the version read from the header, and from the
			// catalog if that is higher, to equal FileStructure.Version. DetectVersion(false) is
			// used so this check cannot turn incremental updates off.
			PrepareForSave();
			bool incremental = Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.IsChanged())
				&& FileStructure.IncrementalUpdate
				&& DetectVersion(false) == FileStructure.Version;
			if (incremental)
			{
				// Incremental mode copies the original bytes unchanged and then lets WriteDocument
				// append the cross table after them.
				WriteOriginal(saver);
				savedIncrementally = true;
				WriteDocument(saver);
				return;
			}
			// Full mode writes through a new resolver built from the same stream and encrypt
			// dictionary. The finally block puts the original resolver back even when writing
			// throws, so the document stays usable after the save.
			ObjectResolver crossTable = CrossTable;
			base.SetCrossTable(new ObjectResolver(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
			CrossTable.SetDocument(this);
			try
			{
				WriteDocument(saver);
			}
			finally
			{
				base.SetCrossTable(crossTable);
			}
		}
	}

	internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> fields)
	{
		// A form is created only when there is at least one field to add. With an empty list
		// nothing changes.
		if (fields.Count > 0 && Form == null)
		{
			EnsureFormExists();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			LanvoDex.Fields.PdfField field = fields[i];
			Form.Fields.Add(field, page);
		}
	}

	internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfArray> annotations)
	{
		LanvoDex.PdfPageBase clone = Pages.ImportPage(document, page, annotations);
		return clone;
	}

	public override LanvoDex.PdfDocumentInformation DocumentInformation
	{
		// Built on first access from the trailer's information dictionary, or from the base class
		// when the trailer has none. SyncDocumentInformation usually fills the field during Load
		// already.
		get
		{
			int stringId = 11;
			if (documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.GetTrailer();
				PdfDictionary info = ObjectResolver.Dereference(trailer.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfDictionary;
				if (info == null)
				{
					documentInformation = base.DocumentInformation;
				}
				else
				{
					documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
				}
			}
			return documentInformation;
		}
	}

	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		// Makes sure a form exists before returning Form, so callers get an empty registered form
		// instead of null.
		LanvoDex.Widget.PdfFormWidget formWidget = Form as LanvoDex.Widget.PdfFormWidget;
		if (formWidget == null)
		{
			EnsureFormExists();
		}
		return Form;
	}

	/// <summary>
	/// Releases with disposing set to true and then suppresses finalization, so cleanup is not
	/// repeated by the finalizer.
	/// </summary>
	public override void Dispose()
	{
		ReleaseResources(true);
		System.GC.SuppressFinalize(this);
	}

	void System.IDisposable.Dispose()
	{
		((LanvoDex.PdfDocumentBase)this).Dispose();
	}

	private void ReleaseResources(bool disposing)
	{
		if (isDisposed)
		{
			return;
		}
		isDisposed = true;
		// Page renderers are disposed only on an explicit dispose, never from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				LanvoDex.PdfPageBase page = Pages[i];
				PageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (ownsStream && stream != null)
		{
			stream.Close();
			stream.Dispose();
		}
		// References are dropped in every case, so the document cannot be used after release.
		stream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	public override void Close(bool dispose)
	{
		// Sections are cleared before the base close, and the instance is disposed afterwards,
		// whatever value `dispose` has.
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}

	/// <summary>
	/// Shallow copy: the clone shares the stream, form, catalog and other references. Disposing
	/// either instance therefore closes an owned stream that the other still uses.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the number array of the catalog's page-label dictionary, creating the dictionary if
	/// it is missing. For each kid of the page-tree root it adds the starting page index and that
	/// kid's label. Example: kids holding 3 and 2 pages give [0, label0, 3, label1]. A missing
	/// label is replaced by a default PdfPageNumber.
	/// </summary>
	internal void BuildPageTree()
	{
		int stringId = 12;
		PdfDictionary pageLabels = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), pageLabels);
		}
		PdfArray numbers = new PdfArray();
		pageLabels.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), numbers);
		PdfObject pagesReference = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		PdfDictionary pagesRoot = CrossTable.GetObject(pagesReference) as PdfDictionary;
		PdfArray kids = pagesRoot.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			LanvoDex.PdfPageNumber label = pageNumbers[i];
			if (label == null)
			{
				label = new LanvoDex.PdfPageNumber();
			}
			numbers.Add(new PdfNumber(pageIndex));
			PdfReferenceHolder kidReference = kids.GetItem(i) as PdfReferenceHolder;
			PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
			// The running index grows by the size of each kid's own kids array, so the next label
			// starts after the pages already counted.
			pageIndex += kidPages.GetCount();
			numbers.Add(((IPdfElement)label).GetElement());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}

	/// <summary>
	/// The stream must be readable and seekable. The resolver is built first; if its parser reports
	/// the cross-reference data invalid, entries are rebuilt by scanning with XrefReader. Security
	/// is set up before the catalog is created, so the encryptor is already attached to the cross
	/// table. Information and version are read last because both use the catalog.
	/// </summary>
	private void Load(System.IO.Stream source)
	{
		int stringId = 12;
		if (!source.CanRead || !source.CanSeek)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId), LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		stream = source;
		DocumentState state = new DocumentState();
		base.SetState(state);
		m_sections = new LanvoDex.PdfSectionCollection(this);
		ObjectResolver crossTable = new ObjectResolver(source, this);
		if (!crossTable.GetParser().IsValid)
		{
			XrefReader xrefReader = new XrefReader(source, crossTable.GetParser());
			System.Collections.Generic.Dictionary<long, CrossReferenceParser.Entry> entries = xrefReader.ReadEntries();
			crossTable.GetParser().Rebuild(entries, crossTable);
		}
		base.SetCrossTable(crossTable);
		isEncrypted = InitializeSecurity();
		base.SetCatalog(CreateCatalog());
		SyncDocumentInformation();
		ReadVersion();
		ReadTaggedFlag();
	}

	/// <summary>
	/// Sets FileStructure.TaggedPdf from the boolean found in the catalog's mark dictionary. If the
	/// dictionary or its entry is absent, the setting is left unchanged.
	/// </summary>
	private void ReadTaggedFlag()
	{
		int stringId = 1;
		PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfDictionary;
		if (markInfo == null || !markInfo.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			return;
		}
		PdfBooleanValue marked = markInfo.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfBooleanValue;
		FileStructure.TaggedPdf = marked.ToBoolean();
	}

	/// <summary>
	/// LoadFile is on only while the version is detected with loading set to true.
	/// </summary>
	private void ReadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = DetectVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Reads the header line and compares it with the prefix. If the prefix is missing, or there is
	/// no next line, the default 1.5 is returned. The next line is compared with a version built
	/// from the catalog, and the catalog's value wins when it sorts higher. Lines that match none
	/// of the known values also give 1.5.
	/// </summary>
	private LanvoDex.PdfVersion DetectVersion(bool loading)
	{
		int stringId = 14;
		LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
		StreamReader reader = new StreamReader(stream);
		reader.SetPosition(0L);
		string line = reader.ReadLine();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			PdfObject versionObject = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId));
			if (versionObject is PdfReferenceHolder)
			{
				versionObject = (versionObject as PdfReferenceHolder).GetObject();
			}
			catalogVersion = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", stringId), (versionObject as PdfNameToken).GetValue());
		}
		if (!line.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			return version;
		}
		line = reader.ReadLine();
		if (line == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(line, catalogVersion) < 0)
		{
			line = catalogVersion;
		}
		if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_0;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_1;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_2;
			// Only during loading does this version turn incremental updates off. The check in
			// Save passes false, so it leaves the flag alone.
			if (loading)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_3;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_4;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_5;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_6;
		}
		else if (line == LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			version = LanvoDex.PdfVersion.Version1_7;
		}
		return version;
	}

	/// <summary>
	/// Wraps the catalog dictionary in a DocumentCatalog and replaces the raw dictionary in
	/// PdfObjects, so other objects pointing at it now reach the wrapper. It then checks the
	/// catalog for entries that mark the document dirty.
	/// </summary>
	private DocumentCatalog CreateCatalog()
	{
		DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.GetCatalogDictionary());
		PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
		CheckCatalogChanges(catalog);
		return catalog;
	}

	/// <summary>
	/// Sets IsDirty when a catalog entry, given directly or by reference, contains one of the
	/// checked keys. The second group of checks runs only when the first has not already set the
	/// flag.
	/// </summary>
	private void CheckCatalogChanges(PdfDictionary catalog)
	{
		int stringId = 14;
		if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) is PdfReferenceHolder)
			{
				PdfReferenceHolder reference = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfReferenceHolder;
				PdfDictionary entry = reference.GetObject() as PdfDictionary;
				if (entry != null && entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
				{
					IsDirty = true;
				}
			}
			else if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) is PdfDictionary)
			{
				PdfDictionary entry = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfDictionary;
				if (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
				{
					IsDirty = true;
				}
				else if (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
				{
					IsDirty = true;
				}
			}
		}
		if (IsDirty || !catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			return;
		}
		if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) is PdfReferenceHolder)
		{
			PdfReferenceHolder reference = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfReferenceHolder;
			PdfDictionary entry = reference.GetObject() as PdfDictionary;
			if (entry != null && (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)) || entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId))))
			{
				IsDirty = true;
			}
		}
		else if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) is PdfDictionary)
		{
			PdfDictionary entry = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfDictionary;
			if (entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)) || entry.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
			{
				IsDirty = true;
			}
		}
	}

	/// <summary>
	/// Finds the trailer's information dictionary. A direct value is wrapped in a reference,
	/// dereferenced and added to the cross table's pending objects.
	/// </summary>
	private void SyncDocumentInformation()
	{
		int stringId = 11;
		PdfDictionary info = null;
		PdfObject infoObject = CrossTable.GetTrailer().GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		if (infoObject != null)
		{
			if (infoObject is PdfReferenceHolder)
			{
				info = ObjectResolver.Dereference(infoObject) as PdfDictionary;
			}
			else
			{
				PdfReferenceHolder reference = new PdfReferenceHolder(infoObject);
				info = ObjectResolver.Dereference(reference) as PdfDictionary;
				CrossTable.GetPendingObjects().Add(info);
			}
		}
		// Only for encrypted files with XMP metadata: each information entry that already exists
		// is overwritten with the matching non-empty XMP value when the two differ. Missing
		// entries are not added.
		if (info != null && isEncrypted && Catalog.GetMetadata() != null)
		{
			LanvoDex.Xmp.XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText())
			{
				info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfNameValue(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId))
				&& metadata.DublinCoreSchema.GetCreators().GetValues() != null
				&& metadata.DublinCoreSchema.GetCreators().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreators().GetValues()[0] != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText())
			{
				info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfNameValue(metadata.DublinCoreSchema.GetCreators().GetValues()[0]));
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefault() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefault() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText())
			{
				info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfNameValue(metadata.DublinCoreSchema.GetTitle().GetDefault()));
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText())
			{
				info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfNameValue(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText())
			{
				// XMP dates are written back as text using a fixed format string.
				System.DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfNameValue(createDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", stringId))));
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfNameValue).GetText())
			{
				System.DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", stringId), new PdfNameValue(modifyDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", stringId))));
			}
		}
		// The wrapper replaces the raw dictionary in PdfObjects, as CreateCatalog does for the
		// catalog.
		if (info != null)
		{
			documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
			PdfObjects.Replace(info, ((IPdfElement)documentInformation).GetElement());
		}
	}

	/// <summary>
	/// Returns false when there is no encrypt dictionary. Otherwise a trailer ID is required, and
	/// its first element, together with the password, must authenticate. A missing ID or a wrong
	/// password raises PdfDocumentException.
	/// </summary>
	private bool InitializeSecurity()
	{
		int stringId = 6;
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
		if (encryptDictionary == null)
		{
			return encrypted;
		}
		if (password == null)
		{
			// A document opened without a password is authenticated with an empty string.
			password = string.Empty;
		}
		PdfObject idObject = trailer.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		if (idObject == null)
		{
			throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		PdfArray ids = idObject as PdfArray;
		PdfNameValue firstId = ids.GetItem(0) as PdfNameValue;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		// The metadata flag is applied before ReadFromDictionary reads the remaining encryption
		// settings.
		if (encryptDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			encryptor.SetEncryptMetadata((encryptDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfBooleanValue).ToBoolean());
		}
		encryptor.ReadFromDictionary(encryptDictionary);
		if (!encryptor.Authenticate(password, firstId))
		{
			throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		// Clearing the modified flag keeps the encrypt dictionary from being treated as changed
		// just because it was read.
		encryptDictionary.SetModified(false);
		LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		return encrypted;
	}

	/// <summary>
	/// Resolves the catalog's form dictionary. When its fields array is missing or empty and the
	/// catalog has the checked entry, the dictionary is resolved again from the catalog. A missing
	/// dictionary gives null.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		int stringId = 14;
		DocumentCatalog catalog = Catalog;
		PdfDictionary formDictionary = ObjectResolver.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (formDictionary != null && formDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)))
		{
			fields = formDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId)) as PdfArray;
		}
		if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", stringId)) && fields.GetCount() == 0)
		{
			formDictionary = ObjectResolver.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfDictionary;
		}
		return formDictionary;
	}

	private PdfDictionary GetNamesDictionary()
	{
		int stringId = 2;
		DocumentCatalog catalog = Catalog;
		PdfDictionary names = ObjectResolver.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", stringId))) as PdfDictionary;
		return names;
	}

	/// <summary>
	/// Page labels are rebuilt before the cross table writes its objects, so the new number array
	/// is included in the output. The writer is attached to the base only after writing.
	/// </summary>
	private void WriteDocument(DocumentSaver saver)
	{
		saver.SetDocument(this);
		if (pageNumbersChanged)
		{
			BuildPageTree();
		}
		CrossTable.WriteTo(saver);
		DocumentWriter writer = new DocumentWriter(saver);
		base.SetWriter(writer);
	}

	/// <summary>
	/// Copies the entire current stream from its start in one read, leaving its position at the
	/// end.
	/// </summary>
	private void WriteOriginal(DocumentSaver saver)
	{
		long length = stream.Length;
		byte[] buffer = new byte[length];
		stream.Position = 0L;
		stream.Read(buffer, 0, (int)length);
		saver.Write(buffer);
	}

	/// <summary>
	/// Reads the whole source from position 0 and walks back from the last byte past any zero
	/// bytes. The rest goes into a new MemoryStream, so a 10-byte input ending in three zeros
	/// becomes 7 bytes. The returned stream's position is left at its end.
	/// </summary>
	private System.IO.Stream TrimTrailingZeros(System.IO.Stream source)
	{
		byte[] buffer = new byte[source.Length];
		source.Position = 0L;
		source.Read(buffer, 0, buffer.Length);
		int last = buffer.Length - 1;
		while (buffer[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		System.Array.Copy(buffer, trimmed, last + 1);
		buffer = null;
		System.IO.MemoryStream result = new System.IO.MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
}
