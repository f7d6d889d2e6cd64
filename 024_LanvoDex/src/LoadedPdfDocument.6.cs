/*
 * Loads a PDF from a path, byte array or stream into a private MemoryStream copy with trailing
 * zero bytes removed, then builds the cross-reference object store and the catalog and reads the
 * version and the tagged flag. Form, attachment, bookmark and security objects are created lazily
 * on first request and cached in fields. The signature methods find signature fields by name in
 * the form's FieldsWidget list and check the bytes named by a ByteRange array against m_stream.
 * Saving either copies the original bytes and appends an incremental update, or writes the whole
 * document through a temporary object store and then restores the original store. Disposal runs at
 * most once, guarded by m_disposed.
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
using System.Xml;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	#region Properties
	/// <summary>
	/// Reports the flag that InspectCatalog sets while the catalog is inspected during loading.
	/// </summary>
	internal bool GetIsLoaded()
	{
		return m_isLoaded;
	}

	internal void SetIsLoaded(bool value)
	{
		m_isLoaded = value;
	}

	/// <summary>
	/// 获取页码信息，用于设置Header Footer的页码域
	/// </summary>
	public override PdfPageNumber GetPageNumber()
	{
		return m_pageNumber;
	}

	/// <summary>
	/// 分配Pdf Header Footer的页码信息，用于替换页码域
	/// </summary>
	/// <param name="value"></param>
	public override void SetPageNumber(PdfPageNumber value)
	{
		// Each call appends to m_pageNumbers rather than replacing an entry, so the order of calls
		// decides which entry BuildPageNumbers pairs with each top-level page-tree kid.
		if (m_pageNumbers == null)
		{
			m_pageNumbers = new PdfPageNumberCollection();
		}
		// This flag makes WriteDocument call BuildPageNumbers on every later save.
		m_hasSetPageNumber = true;
		m_pageNumbers.Add(value);
	}

	internal string GetLanguage()
	{
		return m_language;
	}

	internal void SetLanguage(string value)
	{
		m_language = value;
	}

	/// <summary>
	/// 获取附加信息
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		// The collection is built once and cached. An existing dictionary in the catalog is
		// wrapped and registered with the catalog; otherwise CreateAttachments installs a new
		// empty collection.
		if (m_attachments == null)
		{
			PdfDictionary names = GetNamesDictionary();
			if (names != null)
			{
				m_attachments = new PdfAttachmentCollection(names, CrossTable);
				if (m_attachments != null)
				{
					Catalog.Register(m_attachments);
				}
			}
			else
			{
				CreateAttachments();
			}
		}
		return m_attachments;
	}

	/// <summary>
	/// 获取文档颜色空间
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		// Only GrayScale, CMYK and RGB are kept; any other stored value is reported as RGB, and
		// SetColorSpace stores RGB for any other input in the same way.
		if (m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.RGB) return m_colorSpace; else return PdfColorSpace.RGB;
	}

	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK || value == PdfColorSpace.RGB) m_colorSpace = value; else m_colorSpace = PdfColorSpace.RGB;
	}

	public bool IsSealed()
	{
		return m_isSealed;
	}

	public void SetIsSealed(bool value)
	{
		m_isSealed = value;
	}

	/// <summary>
	/// 获取FORM域集合
	/// </summary>
	public override PdfForm GetInteractiveForm()
	{
		// Tries, in order: a form dictionary found through GetOrCreateNames, a new form referenced
		// from the catalog when the document is sealed, and a merge of page widget annotations.
		// The merge runs only on the first call that ends with no form, because m_formMerged stays
		// set afterwards. If no source yields a form, m_form stays null and later calls repeat the
		// lookup without merging again.
		if (m_form == null)
		{
			PdfDictionary formDictionary = GetOrCreateNames();
			if (formDictionary != null)
			{
				m_form = new PdfFormWidget(formDictionary, CrossTable);
				if (m_form != null)
				{
					Catalog.Register(m_form);
				}
			}
			else if (IsSealed())
			{
				m_form = new PdfFormWidget(CrossTable);
				Catalog.Put(PdfNamedAction.b("", 13), new PdfReference(m_form));
				Catalog.Register(m_form);
			}
			if (m_form == null && !m_formMerged)
			{
				m_formMerged = true;
				MergePageWidgetFields();
			}
			if (formDictionary != null && m_form != null)
			{
				// NeedAppearances is copied only from a boolean entry; a missing entry, or one of
				// any other type, gives false.
				if (formDictionary.ContainsKey(PdfNamedAction.b("", 13)) && formDictionary.Get(PdfNamedAction.b("", 13)) is PdfBoolean)
				{
					m_form.SetNeedAppearances((formDictionary.Get(PdfNamedAction.b("", 13)) as PdfBoolean).GetValue());
				}
				else
				{
					m_form.SetNeedAppearances(false);
				}
			}
		}
		return m_form;
	}

	private void MergePageWidgetFields()
	{
		// loadedForm is only a scratch form used to turn each annotation into a PdfField; accepted
		// fields go into m_form.
		PdfFormWidget loadedForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		// This static switch makes the method return without touching m_form, so
		// GetInteractiveForm can then return null.
		if (PdfPageBase.SkipFieldMerge)
			return;
		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget))
				continue;
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				field = loadedForm.FieldsWidget.Add(annotation);
				if (field == null)
					continue;
				// The form is created and registered only when the first annotation yields a
				// field, so pages without mergeable widgets leave m_form null.
				if (m_form == null)
				{
					m_form = new PdfFormWidget(CrossTable);
					Catalog.Register(m_form);
				}
				m_form.TerminalFields.Add(annotation);
				m_form.FieldsWidget.Add(field);
			}
		}
	}

	public override PdfBookmarkCollection GetBookmarks()
	{
		// When the catalog has the outline entry, the collection is read from it once and cached.
		// Otherwise CreateBookmarks makes an empty collection and puts a reference to it in the
		// catalog.
		if (Catalog.ContainsKey(PdfNamedAction.b("", 7)))
		{
			if (m_bookmarks == null)
			{
				PdfDictionary oBookmarks = PdfObjectStore.Dereference(Catalog.Get(PdfNamedAction.b("", 7))) as PdfDictionary;
				m_bookmarks = new PdfBookmarkCollection(oBookmarks, CrossTable);
				m_bookmarks.ReadBookmarks();
			}
		}
		else if (m_bookmarks == null)
		{
			m_bookmarks = CreateBookmarks();
		}
		return m_bookmarks;
	}

	internal DocumentSecurityContext GetSecurityContext()
	{
		// Created on first use and reused, so every caller shares one context per document.
		if (m_securityContext == null)
		{
			m_securityContext = new DocumentSecurityContext(this);
		}
		return m_securityContext;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		m_conformanceLevel = value;
	}

	public override PdfConformanceLevel GetConformanceLevel()
	{
		// A level set explicitly, or already found by an earlier call, is returned without
		// inspecting the file.
		if (m_conformanceLevel != PdfConformanceLevel.None)
			return m_conformanceLevel;

		PdfObject intents = Catalog.Get(PdfNamedAction.b("", 13));
		if (intents is PdfReference)
			intents = (intents as PdfReference).GetObject();
		// The entry may be an array held directly or through a reference, and each item may be a
		// dictionary or a reference to one.
		PdfArray intentArray = intents as PdfArray;
		if (intentArray != null)
		{
			for (int i = 0; i < intentArray.GetCount(); i++)
			{
				PdfDictionary intent = intentArray.GetItem(i) as PdfDictionary;
				if (intent == null && intentArray.GetItem(i) is PdfReference)
					intent = (intentArray.GetItem(i) as PdfReference).GetObject() as PdfDictionary;
				if (intent == null)
					continue;
				PdfName subtype = intent.Get(PdfNamedAction.b("", 13)) as PdfName;
				if (subtype.GetValue() == PdfNamedAction.b("", 13))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.GetValue() == PdfNamedAction.b("", 13)
					&& DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 13))
					&& (DocumentInformation.Dictionary.Get(PdfNamedAction.b("", 13)) as PdfString).GetValue() == PdfNamedAction.b("", 13))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
					break;
				}
			}
		}

		// Any result from the intent array is final except Pdf_A1B. That result, like the case
		// with no intent array, falls through to the XMP check, which confirms it or resets it.
		// For example, intents giving Pdf_A1B with no matching XMP child give None.
		if (intentArray != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			return m_conformanceLevel;

		string firstName = PdfNamedAction.b("", 13);
		string secondName = PdfNamedAction.b("", 13);
		XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// Only grandchildren of the xmpmeta element are examined. A pair of attributes or a pair
		// of child elements must both match, and the first match stops both loops through found.
		foreach (XmlNode node in xmpmeta.ChildNodes)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				XmlAttribute firstAttribute = child.Attributes[firstName];
				XmlAttribute secondAttribute = child.Attributes[secondName];
				if (firstAttribute != null && secondAttribute != null
					&& firstAttribute.Value == PdfNamedAction.b("", 13)
					&& secondAttribute.Value == PdfNamedAction.b("", 13))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (!child.InnerXml.Contains(PdfNamedAction.b("", 13)))
					continue;
				if (child[firstName] != null && child[firstName].InnerText == PdfNamedAction.b("", 13)
					&& child[secondName] != null && child[secondName].InnerText == PdfNamedAction.b("", 13))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (child[firstName] != null && child[firstName].InnerText == PdfNamedAction.b("", 13)
					&& child[secondName] != null && child[secondName].InnerText == PdfNamedAction.b("", 13))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
					found = true;
					break;
				}
				if (child[firstName] != null && child[firstName].InnerText == PdfNamedAction.b("", 13)
					&& child[secondName] != null && child[secondName].InnerText == PdfNamedAction.b("", 13))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_A2A;
					found = true;
					break;
				}
			}
			if (found)
				break;
		}
		if (!found)
			m_conformanceLevel = PdfConformanceLevel.None;
		return m_conformanceLevel;
	}
	#endregion

	#region Constructors
	/// <summary>
	/// The path constructors chain to the internal stream constructor with close set to true, so
	/// the file handle is released once its bytes are copied. m_canSmash lets ReleaseResources
	/// close m_stream, and m_filePath is where SaveToFile writes back.
	/// </summary>
	public LoadedPdfDocument(string path) : this(OpenFile(path), true)
	{
		m_canSmash = true;
		m_filePath = path;
	}
	public LoadedPdfDocument(string path, string password) : this(OpenFile(path), password)
	{
		m_canSmash = true;
		SetLanguage(password);
		m_filePath = path;
	}
	public LoadedPdfDocument(byte[] filedata) : this(OpenFile(filedata), true)
	{
		m_canSmash = true;
	}
	public LoadedPdfDocument(byte[] filedata, string password) : this(OpenFile(filedata), password)
	{
		SetLanguage(password);
		m_canSmash = true;
	}
	internal LoadedPdfDocument(Stream file, bool close)
	{
		// Created before loading as the target that SaveToFile uses for a full, non-incremental
		// save.
		m_secondStream = new MemoryStream();
		if (file != null)
		{
			// The document works only on this trimmed in-memory copy, so the caller's stream can
			// be disposed at once without affecting it.
			Stream newFile = RemoveTrailingZeros(file);//remove trailing 0s of stream
			if (close)
				file.Dispose();
			LoadDocument(newFile);
		}
		else
			throw new ArgumentNullException("file");
	}

	/// <summary>
	/// Only for internal method FileStream
	/// </summary>
	/// <param name="file"></param>
	/// <param name="password"></param>
	/// <param name="close"></param>
	internal LoadedPdfDocument(Stream file, string password, bool close)
	{
		m_secondStream = new MemoryStream();
		if (file != null)
		{
			Stream newFile = RemoveTrailingZeros(file);//remove trailing 0s of stream
			if (close)
				file.Dispose();
			// The password is stored before LoadDocument because Security.Decrypt reads it and may
			// update it through ref m_password.
			m_password = password;
			LoadDocument(newFile);
		}
		else
			throw new ArgumentNullException("file");
	}
	/// <summary>
	/// The caller's stream is never disposed here; m_canSmash allows only the internal copy in
	/// m_stream to be closed later.
	/// </summary>
	public LoadedPdfDocument(Stream file)
	{
		m_secondStream = new MemoryStream();
		if (file == null)
			throw new ArgumentNullException("file");
		Stream newFile = RemoveTrailingZeros(file);
		LoadDocument(newFile);
		m_canSmash = true;
	}
	/// <summary>
	/// Create Document instance and opens a document.
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="password"></param>
	public LoadedPdfDocument(Stream stream, string password)
	{
		m_secondStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException("stream");
		// Unlike the other constructors, this one rejects a null password with
		// ArgumentNullException.
		if (password == null)
			throw new ArgumentNullException("password");
		m_password = password;
		Stream newStream = RemoveTrailingZeros(stream);
		LoadDocument(newStream);
	}

	~LoadedPdfDocument()
	{
		// Passing false skips page render results, which are disposed only on an explicit
		// Dispose3.
		ReleaseResources(false);
	}

	private static Stream OpenFile(string file)
	{
		// A missing path gives ArgumentException and a null path gives ArgumentNullException, both
		// before any file is opened.
		if (file == null)
			throw new ArgumentNullException("file");
		if (!System.IO.File.Exists(file))
			throw new ArgumentException("file", "file");

		FileInfo fileInfoObj = new FileInfo(file);
		bool isReadOnly = ((fileInfoObj.Attributes & FileAttributes.ReadOnly) != 0);
		//Detect, if the file has Read only attribute set
		//if yes, use the normal filestream AND NOT filestream with Read Share
		//as this throws IOException - used in advanced printing.
		if (isReadOnly)
		{
			return fileInfoObj.OpenRead();
		}
		try
		{
			return fileInfoObj.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			return fileInfoObj.OpenRead();
		}
	}
	private static Stream OpenFile(byte[] filedata)
	{
		if (filedata == null)
		{
			throw new ArgumentNullException("filedata");
		}
		//always read only - stream
		return new MemoryStream(filedata);
	}
	#endregion

	#region Methods
	public void SaveToFile()
	{
		// Throws PdfException when m_stream cannot be written.
		m_stream.Position = 0;
		if (!m_stream.CanWrite)
			throw new PdfException(PdfNamedAction.b("", 8));
		using (PdfFileWriter writer = new PdfFileWriter(m_stream))
		{
			// The same test Save uses for an incremental update: the security state has not
			// changed since loading, the document is either unencrypted or its encryptor lacks
			// edit permission, and incremental update is enabled. When it holds, m_stream is
			// truncated and saved into directly.
			if (Security.Enabled == m_encrypt
				&& (!m_encrypt || !Security.Encryptor.HasEditPermission())
				&& FileStructure.IncrementalUpdate
				&& m_stream.CanWrite)
			{
				writer.SetLength(0L);
				Save(m_stream);
				return;
			}
			// Otherwise the document is written to m_secondStream. The file on disk is rewritten
			// only when the document came from a path.
			Save(m_secondStream);
			if (string.IsNullOrEmpty(m_filePath))
				return;
			using (FileStream fs = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
			{
				int length = (int)m_stream.Length;
				m_stream.Position = 0;
				byte[] data = new byte[length];
				m_stream.Read(data, 0, length);
				fs.Write(data, 0, length);
				fs.Flush();
			}
		}
	}

	public void CreateAcroForm()
	{
		// Does nothing when a form already exists; otherwise the new form is referenced from the
		// catalog and registered.
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.Put(PdfNamedAction.b("", 8), new PdfReference(m_form));
			Catalog.Register(m_form);
		}
	}

	/// <summary>
	/// Verify with the name. 
	/// </summary>
	/// <param name="name">The signature name</param>
	/// <returns>If true, it is valid signature, otherwise, it means that the signature was forbidden.</returns>
	/// <exception cref="System.ArgumentException">Param name can not be null or empty.</exception>
	/// <exception cref="System.ApplicationException">When the form has no fields or the signature does not exist.</exception>
	internal override bool VerifySignature(string name)
	{
		// Null and empty names throw ArgumentException, a form with no fields throws
		// ApplicationException, and an unknown name throws ApplicationException before any bytes
		// are read.
		if (name == null)
			throw new ArgumentException(PdfNamedAction.b("", 18));
		if (name == "")
			throw new ArgumentException(PdfNamedAction.b("", 18));
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null)
				throw new ApplicationException(PdfNamedAction.b("", 18));
			if (form.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b("", 18));
		}
		PdfSignatureFieldWidget signature = FindSignatureWidget(form, name);
		if (signature == null)
			throw new ApplicationException(string.Format("The signature name {0} does not exist.", name));
		PdfDictionary dic = signature.Dictionary;
		try
		{
			PdfDictionary v;
			if (dic.Get("V") is PdfReference)
				v = (dic.Get("V") as PdfReference).GetObject() as PdfDictionary;
			else
				v = dic.Get("V") as PdfDictionary;
			// A signature field without a value dictionary counts as unsigned rather than raising
			// an error.
			if (v == null)
				return false;
			PdfArray byteRange = v.Get("ByteRange") as PdfArray;
			byte[] signedBytes = ReadSignedBytes(byteRange);
			bool signed = PdfSignatureVerifier.Create(v).Verify(signedBytes);
			if (signed)
			{
				// A valid signature must also cover the file to its end: the last offset plus the
				// last length must equal the stream length. For example, ByteRange [0 100 200 50]
				// covers 250 bytes, so a 300-byte stream gives false.
				int coveredLength = 0;
				if (byteRange.GetCount() >= 2)
				{
					int lastOffset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).IntValue;
					int lastLength = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).IntValue;
					coveredLength = lastOffset + lastLength;
				}
				if (m_stream.Length != coveredLength)
					signed = false;
			}
			return signed;
		}
		catch (Exception)
		{
			// Any failure while reading or verifying is reported as ArgumentException, so a
			// corrupt ByteRange looks the same to callers as an unknown name.
			throw new ArgumentException(string.Format("The signature name {0} does not exist.", name));
		}
	}

	internal bool IsSignatureInvalid(string name)
	{
		// The exceptions thrown by VerifySignature propagate unchanged.
		return !VerifySignature(name);
	}

	private PdfSignatureFieldWidget FindSignatureWidget(PdfFormWidget form, string name)
	{
		// A field matches on its signature's SignatureName or on its T string, and the first match
		// in list order is returned. Fields that are not signature fields are skipped.
		PdfSignatureFieldWidget sig = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			sig = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (sig == null)
				continue;
			PdfDictionary dic = sig.Dictionary;
			if (sig.Signature != null && sig.Signature.SignatureName == name)
				return sig;
			if (dic == null)
				continue;
			if (dic.Get("T") == null)
				continue;
			if ((dic.Get("T") as PdfString).GetValue() == name)
				return sig;
		}
		return null;
	}

	internal bool HasValidSignatures()
	{
		// Throws ApplicationException when the form has no fields. Otherwise returns true on the
		// first reference dictionary whose string entry matches; failing that, the result depends
		// only on whether the catalog's permissions dictionary holds the key.
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b("", 16));
		}
		PdfSignatureFieldWidget sig = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			sig = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (sig == null)
				continue;
			PdfDictionary dic = sig.Dictionary;
			if (!dic.ContainsKey(PdfNamedAction.b("", 16)))
				continue;
			PdfArray references = PdfObjectStore.Dereference(dic.Get(PdfNamedAction.b("", 16))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.b("", 16))
					&& (PdfObjectStore.Dereference(reference.Get(PdfNamedAction.b("", 16))) as PdfString).GetValue() == PdfNamedAction.b("", 16))
				{
					return true;
				}
			}
		}
		PdfDictionary permissions = PdfObjectStore.Dereference(Catalog.Get(PdfNamedAction.b("", 16))) as PdfDictionary;
		if (permissions == null)
			return false;
		return permissions.ContainsKey(PdfNamedAction.b("", 16));
	}

	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b("", 4));
		}
		PdfSignatureFieldWidget sig = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			sig = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (sig == null)
				continue;
			PdfDictionary dic = sig.Dictionary;
			if (!dic.ContainsKey(PdfNamedAction.b("", 4)))
				continue;
			PdfArray references = PdfObjectStore.Dereference(dic.Get(PdfNamedAction.b("", 4))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (!reference.ContainsKey(PdfNamedAction.b("", 4)))
					continue;
				if ((PdfObjectStore.Dereference(reference.Get(PdfNamedAction.b("", 4))) as PdfString).GetValue() == PdfNamedAction.b("", 4))
				{
					// Decrementing i makes the loop revisit this index, which now holds the next
					// field. The break stops scanning the array of the removed field.
					form.FieldsWidget.Remove(sig);
					i--;
					break;
				}
			}
		}
		// The permissions key is removed only when the dictionary exists and holds it.
		PdfDictionary permissions = PdfObjectStore.Dereference(Catalog.Get(PdfNamedAction.b("", 4))) as PdfDictionary;
		if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 4)))
		{
			permissions.Remove(PdfNamedAction.b("", 4));
		}
	}

	internal byte[] GetSignatureContent(string name)
	{
		PdfDictionary signature = FindSignatureDictionary(name);
		if (signature == null)
			return null;
		byte[] content;
		try
		{
			// Contents held as an encrypted stream give null rather than being decoded. Any
			// failure also gives null, whereas GetSignatureValue throws instead.
			PdfObject contents = signature.Get(PdfNamedAction.b("", 2));
			if (contents is PdfEncryptedStream)
				content = null;
			else
				content = PdfSignatureVerifier.Create(signature).GetContents();
		}
		catch
		{
			return null;
		}
		return content;
	}

	internal byte[] GetSignatureValue(string name)
	{
		PdfDictionary signature = FindSignatureDictionary(name);
		if (signature == null)
			return null;
		byte[] bytes;
		try
		{
			// Returns the raw bytes of the Contents string; a missing or non-string entry becomes
			// ArgumentException.
			bytes = (signature.Get("Contents") as PdfString).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format("The signature name {0} does not exist.", name));
		}
		return bytes;
	}

	internal PdfDictionary FindSignatureDictionary(string name)
	{
		// Only the T string is matched here, not SignatureName as in FindSignatureWidget. A field
		// that matches but has no V dictionary returns null.
		if (name == null)
			throw new ArgumentException(PdfNamedAction.b("", 9));
		if (name == "")
			throw new ArgumentException(PdfNamedAction.b("", 9));
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null)
				throw new ApplicationException(PdfNamedAction.b("", 9));
			if (form.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b("", 9));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dic = field.Dictionary;
			if (dic == null)
				continue;
			if (dic.Get("T") == null)
				continue;
			if ((dic.Get("T") as PdfString).GetValue() != name)
				continue;
			if (dic.Get("V") is PdfReference)
				return (dic.Get("V") as PdfReference).GetObject() as PdfDictionary;
			return dic.Get("V") as PdfDictionary;
		}
		return null;
	}

	private byte[] ReadSignedBytes(PdfArray byteRange)
	{
		// The first pass validates every (offset, count) pair before anything is allocated. A
		// negative value, a range past the end of the stream, or a total longer than the stream
		// throws InvalidDataException. An odd final item is ignored because of the integer
		// division.
		long streamLength = m_stream.Length;
		long length = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			long offset = (byteRange.GetItem(2 * i) as PdfNumber).IntValue;
			long count = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue;
			if (offset < 0 || count < 0 || offset + count > streamLength)
				throw new InvalidDataException("Invalid signature byte range.");
			length += count;
			if (length > streamLength)
				throw new InvalidDataException("Invalid signature byte range.");
		}
		// For ByteRange [0 100 200 50] and a 300-byte stream, the buffer has 150 bytes.
		byte[] buffer = new byte[length];
		int index = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			ReadFileData(buffer, (byteRange.GetItem(2 * i) as PdfNumber).IntValue, index, (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue);
			index = (byteRange.GetItem(2 * i + 1) as PdfNumber).IntValue;
		}
		return buffer;
	}

	private int ReadFileData(byte[] buffer, int offset, int index, int count)
	{
		// The stream position is saved and restored so this read does not disturb other users of
		// m_stream. The return value is the count Stream.Read reports, which can be less than
		// count.
		long position = m_stream.Position;
		m_stream.Seek((long)offset, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, index, count);
		m_stream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Create PdfAttachmentCollection object for this document.
	/// </summary>
	/// <returns>Return new created PdfAttachmentCollection.</returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any existing collection. EnsureNames must run first so that GetNames returns a
		// dictionary to attach the embedded files to.
		m_attachments = new PdfAttachmentCollection();
		Catalog.EnsureNames();
		Catalog.GetNames().SetEmbeddedFiles(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Create PdfBookmarkCollection object for this document.
	/// </summary>
	/// <returns>Return new created PdfBookmarkCollection.</returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.Put(PdfNamedAction.b("", 10), new PdfReference(m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// Save this document to stream.
	/// </summary>
	/// <param name="stream">Stream for document.</param>
	public override void Save(Stream stream)
	{
		using (PdfFileWriter writer = new PdfFileWriter(stream))
		{
			// PrepareSave runs before the save mode is chosen, on both paths.
			PrepareSave();
			// Incremental saving also requires that the version read from the header now, with
			// loading false so IncrementalUpdate is not touched, still equals
			// FileStructure.Version.
			if (Security.Enabled == m_encrypt
				&& (!m_encrypt || !Security.Encryptor.HasEditPermission())
				&& FileStructure.IncrementalUpdate
				&& ReadFileVersion(false) == FileStructure.Version)
			{
				// The original bytes are written first, and WriteDocument then appends the update
				// after them.
				CopyOriginalBytes(writer);
				m_incrementalSaved = true;
				WriteDocument(writer);
				return;
			}
			PdfObjectStore cross = CrossTable;
			// A full save writes through a temporary store over the same stream and document, so
			// the loaded store stays intact.
			SetCrossTable(new PdfObjectStore(cross.GetStream(), cross.GetDocument()));
			CrossTable.OnDocumentSaved(this);
			if (cross.GetDocumentCatalog() != null)
			{
				foreach (KeyValuePair<PdfName, PdfObject> keyValue in cross.GetDocumentCatalog().GetItems())
				{
					if (keyValue.Key == null)
						continue;
					// Catalog entries whose lower-cased key matches are carried into the temporary
					// store's catalog.
					if (keyValue.Key.GetValue().ToLower() == PdfNamedAction.b("", 4))
					{
						CrossTable.GetDocumentCatalog().GetItems().Add(keyValue.Key, keyValue.Value);
					}
				}
			}
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				// The original store is restored even when writing throws, so the document stays
				// usable after a failed save.
				SetCrossTable(cross);
			}
		}
	}

	/// <summary>
	/// Add PdfField objects to specified page.
	/// </summary>
	/// <param name="doc"></param>
	/// <param name="page"></param>
	/// <param name="fieldList">Fields list.</param>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fieldList)
	{
		int i;
		int count;
		// An AcroForm is created only when there is at least one field to add; an empty list
		// leaves the document unchanged.
		if (fieldList.Count > 0 && Form == null)
			CreateAcroForm();
		for (i = 0, count = fieldList.Count; i < count; i++)
		{
			PdfField fld = fieldList[i];
			Form.Fields.Add(fld, page);
		}
	}

	/// <summary>
	/// Clone a PdfPage to this document.
	/// </summary>
	/// <param name="doc">destination</param>
	/// <param name="page">Source PdfPage object.</param>
	/// <param name="list">The dependent objects in the Source PdfPage object.</param>
	/// <returns>Return a new PdfPage.</returns>
	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> list)
	{
		return Pages.Add(doc, page, list);
	}

	/// <summary>
	/// 获取文档属性
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		return base.DocumentInformation;
	}

	internal override PdfForm GetForm()
	{
		// Makes sure a form exists before returning it.
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			CreateAcroForm();
		}
		return Form;
	}

	public override void Dispose3()
	{
		ReleaseResources(true);
		// The finalizer is suppressed because ReleaseResources has already run with disposing set
		// to true.
		GC.SuppressFinalize(this);
	}

	private void ReleaseResources(bool disposing)
	{
		// Repeated calls, including the finalizer after an explicit dispose, return at once.
		if (m_disposed)
			return;
		m_disposed = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PdfRenderResult render = page.RenderPage;
				if (render != null)
				{
					render.Dispose();
				}
				page = null;
			}
		}
		// m_stream is closed only when m_canSmash is set; m_secondStream is closed whenever it
		// exists.
		if (m_canSmash && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}
		if (m_secondStream != null)
		{
			m_secondStream.Close();
			m_secondStream = null;
		}
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	/// <summary>
	/// Close Document releasing opened stream.
	/// </summary>
	public override void Close(bool completingClose)
	{
		// Clears the sections, lets the base class close, then disposes this document.
		m_sections = null;
		base.Close(completingClose);
		Dispose();
	}

	public override object Clone()
	{
		// MemberwiseClone is shallow, so the copy shares streams, catalog and cross table with
		// this document.
		return MemberwiseClone();
	}

	/// <summary>
	/// 写入Pdf Header Footer的页码信息
	/// </summary>
	internal void BuildPageNumbers()
	{
		// Rebuilds the page label array from nothing on each call. It stores, for each top-level
		// kid of the page tree, the index of that kid's first page followed by its page-number
		// element. For example, kids holding 3 and 2 pages give [0, n0, 3, n1].
		PdfDictionary labels = Catalog.Get(PdfNamedAction.b("", 7)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.Set(PdfNamedAction.b("", 7), labels);
		}
		PdfArray numbers = new PdfArray();
		labels.Set(PdfNamedAction.b("", 7), numbers);
		PdfObject pagesObject = Catalog.Get(PdfNamedAction.b("", 7));
		PdfDictionary pages = CrossTable.Resolve(pagesObject) as PdfDictionary;
		PdfArray kids = pages.Get(PdfNamedAction.b("", 7)) as PdfArray;
		int start = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			// Entries of m_pageNumbers are taken by kid position, and a null entry is replaced by
			// a default PdfPageNumber.
			PdfPageNumber number = m_pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.Add(new PdfNumber(start));
			PdfReference kid = kids.GetItem(i) as PdfReference;
			PdfDictionary kidDictionary = CrossTable.Resolve(kid) as PdfDictionary;
			PdfArray kidPages = kidDictionary.Get(PdfNamedAction.b("", 7)) as PdfArray;
			start += kidPages.GetCount();
			numbers.Add(((IPdfWrapper)number).GetElement());
		}
	}

	internal override bool IsEncrypted()
	{
		return m_encrypt;
	}

	private void LoadDocument(Stream stream)
	{
		// The stream must be readable and seekable, since the cross-reference reader and later
		// reads seek within it.
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
		m_stream = stream;
		PdfSecurityInfo security = new PdfSecurityInfo();
		SetSecurity(security);
		m_sections = new PdfSectionCollection(this);
		PdfObjectStore store = new PdfObjectStore(stream, this);
		// Cross-reference entries are read from the stream only when the store has not already
		// loaded its index.
		if (!store.GetXRefIndex().IsLoaded)
		{
			PdfXRefReader reader = new PdfXRefReader(stream, store.GetXRefIndex());
			Dictionary<long, PdfXRefIndex.XRefEntry> entries = reader.ReadEntries();
			store.GetXRefIndex().Load(entries, store);
		}
		SetCrossTable(store);
		// Decryption runs after the store exists but before the catalog is created, so catalog
		// objects are read already decrypted.
		m_encrypt = Security.Decrypt(ref m_password);
		SetCatalog(CreateCatalog());
		LoadVersion();
		ReadMarkInfo();
		if (Catalog.ContainsKey(PdfNamedAction.b("", 13)))
		{
			PdfObject value = Catalog.Get(PdfNamedAction.b("", 13));
			if (value is PdfBoolean && (value as PdfBoolean).GetValue())
			{
				OnCatalogFlagSet();
			}
		}
	}

	private void OnCatalogFlagSet()
	{
	}

	private void ReadMarkInfo()
	{
		// TaggedPdf is changed only when the root's dictionary holds the boolean entry; otherwise
		// it keeps its current value.
		PdfDictionary markInfo = CrossTable.GetRootDictionary().Get(PdfNamedAction.b("", 16)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 16)))
		{
			PdfBoolean marked = markInfo.Get(PdfNamedAction.b("", 16)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void LoadVersion()
	{
		// LoadFile is set only while the version is read during loading.
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadFileVersion(true);
		FileStructure.LoadFile = false;
	}

	private PdfVersion ReadFileVersion(bool loading)
	{
		// Version1_5 is the result when the first line lacks the expected prefix, when no second
		// line exists, or when the value is not recognised.
		PdfVersion version = PdfVersion.Version1_5;
		PdfFileReader reader = new PdfFileReader(m_stream);
		reader.SetPosition(0L);
		string header = reader.ReadLine();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 8)))
		{
			PdfObject value = Catalog.Get(PdfNamedAction.b("", 8));
			if (value is PdfReference)
			{
				value = (value as PdfReference).GetObject();
			}
			catalogVersion = string.Concat(PdfNamedAction.b("", 8), (value as PdfName).GetValue());
		}
		if (!header.StartsWith(PdfNamedAction.b("", 8)))
			return version;
		header = reader.ReadLine();
		if (header == null)
			return version;
		// The catalog's version is used when the header value sorts lower under string.Compare, so
		// the higher of the two wins.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_0;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_1;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_2;
			// Only during loading does this version turn off incremental update; a later call with
			// loading false leaves the setting alone.
			if (loading)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_3;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_4;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_5;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_6;
		}
		else if (header == PdfNamedAction.b("", 8))
		{
			version = PdfVersion.Version1_7;
		}
		return version;
	}

	private PdfCatalog CreateCatalog()
	{
		// The catalog wrapper replaces the root dictionary in the object table, so later lookups
		// of the root return this PdfCatalog.
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetRootDictionary());
		PdfObjects.ReplaceObject(CrossTable.GetRootDictionary(), catalog);
		PdfDictionary dictionary = catalog;
		if (dictionary != null)
		{
			InspectCatalog(dictionary);
		}
		return catalog;
	}

	private void InspectCatalog(PdfDictionary catalog)
	{
		// The loaded flag is set when one catalog entry, stored either as a reference or inline,
		// contains the expected keys. The second check runs only when the first did not set the
		// flag.
		if (catalog.ContainsKey(PdfNamedAction.b("", 1)))
		{
			if (catalog.Get(PdfNamedAction.b("", 1)) is PdfReference)
			{
				PdfReference reference = catalog.Get(PdfNamedAction.b("", 1)) as PdfReference;
				PdfDictionary target = reference.GetObject() as PdfDictionary;
				if (target != null && target.ContainsKey(PdfNamedAction.b("", 1)))
				{
					SetIsLoaded(true);
				}
			}
			else if (catalog.Get(PdfNamedAction.b("", 1)) is PdfDictionary)
			{
				PdfDictionary target = catalog.Get(PdfNamedAction.b("", 1)) as PdfDictionary;
				if (target.ContainsKey(PdfNamedAction.b("", 1)))
				{
					SetIsLoaded(true);
				}
				else if (target.ContainsKey(PdfNamedAction.b("", 1)))
				{
					SetIsLoaded(true);
				}
			}
		}
		if (GetIsLoaded())
			return;
		if (!catalog.ContainsKey(PdfNamedAction.b("", 1)))
			return;
		if (catalog.Get(PdfNamedAction.b("", 1)) is PdfReference)
		{
			PdfReference reference = catalog.Get(PdfNamedAction.b("", 1)) as PdfReference;
			PdfDictionary target = reference.GetObject() as PdfDictionary;
			if (target != null && (target.ContainsKey(PdfNamedAction.b("", 1)) || target.ContainsKey(PdfNamedAction.b("", 1))))
			{
				SetIsLoaded(true);
			}
		}
		else if (catalog.Get(PdfNamedAction.b("", 1)) is PdfDictionary)
		{
			PdfDictionary target = catalog.Get(PdfNamedAction.b("", 1)) as PdfDictionary;
			if (target.ContainsKey(PdfNamedAction.b("", 1)) || target.ContainsKey(PdfNamedAction.b("", 1)))
			{
				SetIsLoaded(true);
			}
		}
	}

	internal PdfDictionary GetOrCreateNames()
	{
		// Only reads and dereferences the catalog entry and never adds anything to the catalog.
		// The result is null when the entry is absent or is not a dictionary.
		PdfCatalog catalog = Catalog;
		PdfDictionary formDictionary = PdfObjectStore.Dereference(catalog.Get(PdfNamedAction.b("", 3))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 3)))
		{
			fields = formDictionary.Get(PdfNamedAction.b("", 3)) as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.b("", 3)) && fields.GetCount() == 0)
		{
			formDictionary = PdfObjectStore.Dereference(catalog.Get(PdfNamedAction.b("", 3))) as PdfDictionary;
		}
		return formDictionary;
	}

	private PdfDictionary GetNamesDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary names = PdfObjectStore.Dereference(catalog.Get(PdfNamedAction.b("", 16))) as PdfDictionary;
		return names;
	}

	private void WriteDocument(PdfFileWriter writer)
	{
		// Page labels are rebuilt before the cross table is saved so that they are written with
		// it, and the trailer is created last.
		writer.SetDocument(this);
		if (m_hasSetPageNumber)
		{
			BuildPageNumbers();
		}
		CrossTable.Save(writer);
		PdfFileTrailer trailer = new PdfFileTrailer(writer);
		SetTrailer(trailer);
	}

	private void CopyOriginalBytes(PdfFileWriter writer)
	{
		// The whole stream is read into one array; the length is cast to int, which bounds the
		// size this copy can handle.
		long length = m_stream.Length;
		byte[] data = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	private Stream RemoveTrailingZeros(Stream file)
	{
		// Reads the whole stream from position 0 and steps back over zero bytes from the end. For
		// example, a 10-byte stream ending in two zeros gives 8 bytes. The returned MemoryStream
		// is left positioned at its end.
		byte[] data = new byte[file.Length];
		file.Position = 0L;
		file.Read(data, 0, data.Length);
		int end = data.Length - 1;
		while (data[end] == 0)
		{
			end--;
		}
		byte[] trimmed = new byte[end + 1];
		Array.Copy(data, trimmed, end + 1);
		data = null;
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
	#endregion
}
