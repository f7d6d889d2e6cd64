/*
 * Loads a PDF from a path, byte array or stream into a private MemoryStream copy (jaz) with
 * trailing zero bytes removed. It then builds the reader, security state, catalog and file version
 * from that copy. Form, attachment and bookmark collections are built lazily from catalog entries
 * and cached in jbb, jbj and jbd. Signatures are checked by reading byte ranges back out of jaz
 * and by comparing its length with the signed extent. Save either appends an incremental update
 * after the original bytes or rewrites the whole file through a temporary cross table.
 * ReleaseResources runs at most once and nulls the shared fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Widget;

internal partial class SignablePdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by UpdateReadOnlyState during loading when the catalog entries it checks are
	/// present; nothing in this class sets it back to false.
	/// </summary>
	internal bool GetIsReadOnly() {return jbo;}

	internal void SetIsReadOnly(bool value) {jbo = value;}

	public override PdfPageNumber GetPageNumber() {return jbl;}

	/// <summary>
	/// Each call appends to jbm rather than replacing a value, and sets jbn so the next
	/// WriteDocument runs RebuildPageNumbers. RebuildPageNumbers reads jbm by page index, so the
	/// i-th value added here describes the i-th kid of the pages node.
	/// </summary>
	public override void SetPageNumber(PdfPageNumber value)
	{
		if (jbm == null) jbm = new PdfPageNumberCollection();
		jbn = true;
		jbm.Add(value);
	}

	/// <summary>
	/// The password-taking constructors store the password here through SetAuthor, in addition to
	/// the jay field.
	/// </summary>
	internal string GetAuthor() {return jbk;}

	internal void SetAuthor(string value) {jbk = value;}

	/// <summary>
	/// Builds the collection once and caches it in jbj. If the catalog has no attachments
	/// dictionary, CreateAttachments makes an empty one. Otherwise the existing dictionary is
	/// wrapped and registered with the catalog.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		PdfDictionaryObject val1 = null;
		if (jbj == null)
		{
			val1 = GetAttachmentsDictionary();
			if (val1 == null)
			{
				CreateAttachments();
			}
			else
			{
				jbj = new PdfAttachmentCollection(val1, CrossTable);
				Catalog.ᜀ(jbj);
			}
		}
		return jbj;
	}

	public override LanvoDex.Graphics.PdfColorSpace GetColorSpace()
	{
		// Any stored value outside RGB, CMYK and GrayScale reads back as RGB, so callers only ever
		// see one of those three.
		if (jbi != LanvoDex.Graphics.PdfColorSpace.RGB && jbi != LanvoDex.Graphics.PdfColorSpace.CMYK && jbi != LanvoDex.Graphics.PdfColorSpace.GrayScale)
			return LanvoDex.Graphics.PdfColorSpace.RGB;
		return jbi;
	}

	public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace value)
	{
		// Coerces the value the same way as the getter, so an unsupported colour space is stored
		// as RGB instead of being rejected.
		if (value != LanvoDex.Graphics.PdfColorSpace.GrayScale && value != LanvoDex.Graphics.PdfColorSpace.RGB && value != LanvoDex.Graphics.PdfColorSpace.CMYK)
			value = LanvoDex.Graphics.PdfColorSpace.RGB;
		jbi = value;
	}

	/// <summary>
	/// GetFormWidget checks this flag to decide whether to create and link a new empty form when
	/// the catalog has none.
	/// </summary>
	public bool IsDirty() {return jbs;}

	public void SetDirty(bool value) {jbs = value;}

	/// <summary>
	/// Runs its body only while jbb is null, so later calls return the cached form unchanged.
	/// </summary>
	public override PdfForm GetFormWidget()
	{
		PdfDictionaryObject catalg = null;
		if (jbb == null)
		{
			// If the catalog yields a form dictionary, it is wrapped. Otherwise a brand-new form
			// is created only when the document is dirty.
			catalg = GetPagesNode();
			if (catalg != null)
			{
				jbb = new PdfFormWidget(catalg, CrossTable);
				Catalog.ᜀ(jbb);
			}
			else if (IsDirty())
			{
				jbb = new PdfFormWidget(CrossTable);
				Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b ("", 14), new spr᷹(jbb));
				Catalog.ᜀ(jbb);
			}
			// jbc makes the page scan run at most once, even when it finds no fields and jbb stays
			// null.
			if (jbb == null && !jbc)
			{
				jbc = true;
				LoadTerminalFields();
			}
			// Copies a boolean flag from the catalog form dictionary into the new form. A missing
			// entry, or one that is not a boolean object, yields false.
			if (catalg != null && jbb != null)
			{
				if (catalg.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 14)) && catalg.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 14)) is PdfBooleanObject)
					jbb.ᜄ((catalg.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 14)) as PdfBooleanObject).ᜃ());
				else
					jbb.ᜄ(false);
			}
		}
		return jbb;
	}

	/// <summary>
	/// jbb is created on the first annotation that parses to a field. A document with no parseable
	/// terminal annotations therefore leaves jbb null. Pages that are not PdfPageWidget are
	/// skipped.
	/// </summary>
	private void LoadTerminalFields()
	{
		// This scratch form is used only to turn annotation dictionaries into fields; each
		// resulting field is then attached to jbb, not to this instance.
		PdfFormWidget form = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.dlx)
			return;
		for (int i = 0; i < Pages.Count; i++)
		{
			if (Pages[i] is PdfPageWidget)
			{
				PdfPageWidget PageWidget = Pages[i] as PdfPageWidget;
				foreach (PdfDictionaryObject TerminalAnnotation in PageWidget.TerminalAnnotation)
				{
					field = form.FieldsWidget.ᜀ(TerminalAnnotation);
					if (field != null)
					{
						if (jbb == null)
						{
							jbb = new PdfFormWidget(CrossTable);
							Catalog.ᜀ(jbb);
						}
						jbb.TerminalFields.Add(TerminalAnnotation);
						jbb.FieldsWidget.ᜀ(field);
					}
				}
			}
		}
	}

	/// <summary>
	/// When the catalog holds an outline entry, it is resolved and wrapped once, and ᜈ is called on
	/// the new collection. Otherwise CreateBookmarks makes an empty collection and links it into
	/// the catalog. Either result is cached in jbd.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		PdfDictionaryObject catlog = null;
		if (Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 5)) && jbd == null)
		{
			catlog = PdfObjectReader.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 5))) as PdfDictionaryObject;
			jbd = new PdfBookmarkCollection(catlog, CrossTable);
			jbd.ᜈ();
		}
		else if (jbd == null)
		{
			jbd = CreateBookmarks();
		}
		return jbd;
	}

	/// <summary>
	/// Creates at most one handler per document and returns the same instance afterwards.
	/// </summary>
	internal PdfSecurityHandler EnsureSecurityHandler()
	{
		if (jbt == null)
		{
			jbt = new PdfSecurityHandler(this);
		}
		return jbt;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value) {jbq = value;}

	/// <summary>
	/// A level set through SetConformanceLevel is returned as is. Otherwise the level is detected
	/// and cached in jbq, so a detected None is recomputed on every call.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (jbq != PdfConformanceLevel.None)
			return jbq;
		sprᤱ outputIntents = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as sprᤱ;
		if (outputIntents != null)
		{
			// Output intent items may be direct dictionaries or references; references are
			// resolved through ᜅ, and anything that is not a dictionary is skipped.
			for (int k = 0; k < outputIntents.ᜊ(); k++)
			{
				PdfDictionaryObject intent = outputIntents.ᜂ(k) as PdfDictionaryObject;
				if (intent == null && outputIntents.ᜂ(k) is spr᷹)
					intent = (outputIntents.ᜂ(k) as spr᷹).ᜅ() as PdfDictionaryObject;
				if (intent == null)
					continue;
				PdfName name = intent.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as PdfName;
				if (name.ᜅ() == LanvoDex.Actions.PdfNamedAction.b ("", 17))
				{
					jbq = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (name.ᜅ() == LanvoDex.Actions.PdfNamedAction.b ("", 17) && DocumentInformation.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17)))
				{
					PdfByteString version = DocumentInformation.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as PdfByteString;
					if (version.ᜆ() == LanvoDex.Actions.PdfNamedAction.b ("", 17))
					{
						jbq = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		if (outputIntents != null && jbq != PdfConformanceLevel.Pdf_A1B)
			return jbq;

		string part = LanvoDex.Actions.PdfNamedAction.b ("", 17);
		string conformance = LanvoDex.Actions.PdfNamedAction.b ("", 17);
		XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool isPdfA1 = false;
		// Only grandchildren of the xmpmeta element are examined. Each node's attributes are tried
		// first, then its child elements, and isPdfA1 breaks out of both loops on the first match.
		foreach (XmlNode node in xmpMeta.ChildNodes)
		{
			foreach (XmlNode n in node.ChildNodes)
			{
				XmlAttribute partAttribute = n.Attributes[part];
				XmlAttribute conformanceAttribute = n.Attributes[conformance];
				if (partAttribute != null && conformanceAttribute != null
					&& partAttribute.Value == LanvoDex.Actions.PdfNamedAction.b ("", 17)
					&& conformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b ("", 17))
				{
					jbq = PdfConformanceLevel.Pdf_A1B;
					isPdfA1 = true;
					break;
				}
				if (!n.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b ("", 17)))
					continue;
				if (n[part] != null && n[part].InnerText == LanvoDex.Actions.PdfNamedAction.b ("", 17)
					&& n[conformance] != null && n[conformance].InnerText == LanvoDex.Actions.PdfNamedAction.b ("", 17))
				{
					jbq = PdfConformanceLevel.Pdf_A1B;
					isPdfA1 = true;
					break;
				}
				if (n[part] != null && n[part].InnerText == LanvoDex.Actions.PdfNamedAction.b ("", 17)
					&& n[conformance] != null && n[conformance].InnerText == LanvoDex.Actions.PdfNamedAction.b ("", 17))
				{
					jbq = PdfConformanceLevel.Pdf_A1A;
					isPdfA1 = true;
					break;
				}
			}
			if (isPdfA1) break;
		}
		if (!isPdfA1)
			jbq = PdfConformanceLevel.None;
		return jbq;
	}

	/// <summary>
	/// The file stream is passed on with closeStream true, so the file handle is disposed once its
	/// bytes are copied. jbp keeps the path for SaveToFile, and jbe lets ReleaseResources close the
	/// internal copy.
	/// </summary>
	public SignablePdfDocument(string filename)
		: this(OpenFileStream(filename), true)
	{
		jbe = true;
		jbp=filename;
	}

	/// <summary>
	/// Delegates to the public stream-and-password constructor, which rejects a null password. The
	/// password is also kept through SetAuthor.
	/// </summary>
	public SignablePdfDocument(string filename, string password)
		: this(OpenFileStream(filename), password)
	{
		jbe = true;
		SetAuthor(password);
		jbp=filename;
	}

	/// <summary>
	/// The array is wrapped, then copied by CopyTrimmedStream. The wrapper is disposed because
	/// closeStream is true.
	/// </summary>
	public SignablePdfDocument(byte[] bytes)
		: this(CreateMemoryStream(bytes), true)
	{
		jbe = true;
	}

	public SignablePdfDocument(byte[] bytes, string password)
		: this(CreateMemoryStream(bytes), password)
	{
		SetAuthor(password);
		jbe = true;
	}

	internal SignablePdfDocument(Stream stream, bool closeStream)
	{
		// jbh is the target for full saves in SaveToFile, so it is created before any validation.
		jbh = new MemoryStream ();
		if (stream == null)
			throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 16));
		// Loading works on the trimmed copy, which is why the caller's stream can be disposed
		// straight after.
		Stream m_stream = CopyTrimmedStream(stream);
		if (closeStream)
			stream.Dispose();
		LoadDocument(m_stream);
	}

	internal SignablePdfDocument(Stream stream, string password, bool closeStream)
	{
		jbh = new MemoryStream ();
		if (stream == null)
			throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 6));
		Stream m_stream = CopyTrimmedStream(stream);
		if (closeStream)
			stream.Dispose();
		// jay must be set before LoadDocument, which passes it by reference to Security.ᜀ.
		jay=password;
		LoadDocument(m_stream);
	}

	/// <summary>
	/// The caller's stream is left open. jbe is set after loading, so Dispose closes only the
	/// internal copy.
	/// </summary>
	public SignablePdfDocument(Stream stream)
	{
		jbh = new MemoryStream ();
		if (stream == null)
			throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 4));
		Stream m_stream = CopyTrimmedStream(stream);
		LoadDocument(m_stream);
		jbe = true;
	}

	public SignablePdfDocument(Stream stream, string password)
	{
		jbh = new MemoryStream ();
		if (stream == null)
			throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 8));
		// Both arguments are checked, and the password is stored before loading so the security
		// setup can use it.
		if (password == null)
			throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 8));
		jay=password;
		Stream m_stream = CopyTrimmedStream(stream);
		LoadDocument(m_stream);
	}

	/// <summary>
	/// Passes false so page render handles, which are other managed objects, are not touched during
	/// finalization.
	/// </summary>
	~SignablePdfDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// Always returns a read-only stream. A missing path or file throws before anything is opened.
	/// If the shared-read open throws IOException, it retries with OpenRead.
	/// </summary>
	private static Stream OpenFileStream(string m_path)
	{
		if (m_path == null)
			throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 2));
		if (!File.Exists(m_path))
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b ("", 2), LanvoDex.Actions.PdfNamedAction.b ("", 2));
		FileInfo fileInfo = new FileInfo (m_path);
		bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
		{
			return fileInfo.OpenRead();
		}
		else 
		{
			try
			{
				return fileInfo.Open (FileMode.Open, FileAccess.Read, FileShare.Read);
			} 
			catch (IOException )
			{
				return fileInfo.OpenRead();
			}
		}
	}

	/// <summary>
	/// The MemoryStream wraps the caller's array without copying it; the copy happens later in
	/// CopyTrimmedStream.
	/// </summary>
	private static Stream CreateMemoryStream(byte[] bytes)
	{
		if (bytes == null)
			throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 4));
		MemoryStream stream = new MemoryStream(bytes);
		return stream;
	}

	/// <summary>
	/// Throws if the in-memory copy is not writable. The incremental path needs the security state
	/// to match the load-time value in jba, and IncrementalUpdate must be set. Encrypted documents
	/// take it only when Encryptor.umg() is false.
	/// </summary>
	public void SaveToFile()
	{
		jaz.Position = 0;
		if (!jaz.CanWrite)
			throw new PdfException(LanvoDex.Actions.PdfNamedAction.b ("", 6));
		using (PdfWriter m_tempStream = new PdfWriter(jaz))
		{
			if (Security.Enabled == jba && (!jba || !Security.Encryptor.umg()) && FileStructure.IncrementalUpdate && jaz.CanWrite)
			{
				// The writer is positioned at 0 and Save writes straight back into jaz.
				m_tempStream.ᜁ(0L);
				Save(jaz);
				return;
			}
			// A full rewrite goes to jbh. When the document came from a path, the file is then
			// opened for writing and the current contents of jaz are written over it from offset
			// 0.
			Save(jbh);
			if (string.IsNullOrEmpty(jbp))
				return;
			FileStream fs = new FileStream(jbp, FileMode.Open, FileAccess.Write);
			try
			{
				int docLength = (int)jaz.Length;
				jaz.Position = 0;
				byte[] data = new byte[docLength];
				jaz.Read(data, 0, docLength);
				fs.Write(data, 0, docLength);
				fs.Flush();
			}
			finally
			{
				if (fs != null)
					fs.Dispose();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists. Otherwise it creates one, links a catalog entry to
	/// a reference to it, and registers it.
	/// </summary>
	public void InitializeForm()
	{
		if (jbb == null)
		{
			jbb = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(LanvoDex.Actions.PdfNamedAction.b ("", 14), new spr᷹(jbb));
			Catalog.ᜀ(jbb);
		}
	}
	
	/// <summary>
	/// Returns false when the field has no signature dictionary. Any exception after the field is
	/// found is rethrown as ArgumentException carrying the name.
	/// </summary>
	internal override bool VerifySignature(string _name)
	{
		if (_name == null || _name == "")
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b ("", 16));
		PdfFormWidget pdfForm = (PdfFormWidget)Form;
		if (pdfForm != null)
		{
			if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
				throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b ("", 16));
		}
		PdfSignatureFieldWidget signWidget = FindSignatureField(pdfForm, _name);
		if (signWidget == null)
			throw new ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b ("", 16), _name));
		PdfDictionaryObject fieldDictionary = signWidget.Dictionary;
		try
		{
			PdfDictionaryObject sigDictionary;
			if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16)) is spr᷹)
				sigDictionary = (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16)) as spr᷹).ᜅ() as PdfDictionaryObject;
			else
				sigDictionary = fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16)) as PdfDictionaryObject;
			if (sigDictionary == null)
				return false;

			sprᤱ range_array = sigDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16)) as sprᤱ;
			byte[] range = ReadByteRange(range_array);
			bool result = sprᢅ.ᜀ(sigDictionary).ᜀ(range);
			// A valid signature must also cover the file to its end. For ByteRange [0 840 960
			// 5000], docLength is 960 + 5000 = 5960, so a 6200-byte jaz with data appended after
			// signing yields false.
			if (result)
			{
				int docLength = 0;
				if (range_array.ᜊ() >= 2)
				{
					int pos = (range_array.ᜂ(range_array.ᜊ() - 2) as PdfInteger).ᜀ();
					int len = (range_array.ᜂ(range_array.ᜊ() - 1) as PdfInteger).ᜀ();
					docLength = pos + len;
				}
				if (jaz.Length != docLength)
					result = false;
			}
			return result;
		} 
		catch (Exception)
		{
			throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b ("", 16), _name));
		}
	}

	/// <summary>
	/// The exact inverse of VerifySignature; its exceptions propagate unchanged.
	/// </summary>
	internal bool HasInvalidSignature(string _name)
	{
		return !this.VerifySignature(_name);
	}

	/// <summary>
	/// Returns the first signature field whose Signature.SignatureName equals the name, or whose
	/// string entry in the field dictionary does.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget _pdfForm, string _name)
	{
		PdfDictionaryObject fieldDictionary=null;
		PdfSignatureFieldWidget result=null;
		for (int i = 0; i < _pdfForm.FieldsWidget.Count; i++)
		{
			result=_pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
				continue;
			fieldDictionary = result.Dictionary;
			if (result.Signature != null && result.Signature.SignatureName == _name)
			{
				return result;
			}
			if (fieldDictionary != null && fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16)) != null)
			{
				if ((fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16)) as PdfByteString).ᜆ() == _name)
				{
					return result;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true on the first signature field kid whose string entry equals a fixed value.
	/// Otherwise it falls back to whether the resolved catalog form dictionary contains a given
	/// key, returning false when that dictionary is absent.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b ("", 1));
		PdfSignatureFieldWidget signWidget=null;
		PdfDictionaryObject fieldDictionary = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			signWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signWidget == null)
				continue;
			fieldDictionary = signWidget.Dictionary;
			if (!fieldDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 1)))
				continue;
			sprᤱ kids = PdfObjectReader.ᜂ(fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 1))) as sprᤱ;
			foreach (PdfDictionaryObject Fields in kids)
			{
				if (Fields.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 1)))
				{
					if ((PdfObjectReader.ᜂ(Fields.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 1))) as PdfByteString).ᜆ() == LanvoDex.Actions.PdfNamedAction.b ("", 1))
					{
						return true;
					}
				}
			}
		}
		PdfDictionaryObject Acroform = PdfObjectReader.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 1))) as PdfDictionaryObject;
		if (Acroform == null)
			return false;
		return Acroform.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 1));
	}

	/// <summary>
	/// Uses the same kid walk as HasSignatures, but removes each matching signature field from the
	/// form. It then deletes a key from the resolved catalog form dictionary when present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b ("", 16));
		PdfSignatureFieldWidget signWidget=null;
		PdfDictionaryObject fieldDictionary = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			signWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signWidget == null)
				continue;
			fieldDictionary = signWidget.Dictionary;
			if (!fieldDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 16)))
				continue;
			sprᤱ kids = PdfObjectReader.ᜂ(fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16))) as sprᤱ;
			foreach (PdfDictionaryObject Fields in kids)
			{
				if (Fields.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 16)))
				{
					if ((PdfObjectReader.ᜂ(Fields.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16))) as PdfByteString).ᜆ() == LanvoDex.Actions.PdfNamedAction.b ("", 16))
					{
						form.FieldsWidget.Remove(signWidget);
					}
				}
			}
		}
		PdfDictionaryObject Acroform = PdfObjectReader.ᜂ(Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 16))) as PdfDictionaryObject;
		if (Acroform.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 16)))
			Acroform.ᜇ(LanvoDex.Actions.PdfNamedAction.b ("", 16));
	}

	/// <summary>
	/// Returns null when no dictionary matches, when the entry is an spr⃥ instance, or when reading
	/// throws. Otherwise the bytes come from sprᢅ.ᜀ(sigDictionary).ᜄ().
	/// </summary>
	internal byte[] GetSignatureBytes(string _name)
	{
		byte[] valueContents = null;
		PdfDictionaryObject sigDictionary = FindSignatureDictionary(_name);
		if (sigDictionary == null)
			return null;
		IPdfPrimitive value = null;
		try
		{
			value = sigDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 11));
			if (value is spr⃥)
			{
				valueContents = null;
			}
			else
			{
				valueContents = sprᢅ.ᜀ(sigDictionary).ᜄ();
			}
		} 
		catch
		{
			return null;
		}
		return valueContents;
	}

	/// <summary>
	/// Unlike GetSignatureBytes, a failure while reading the entry throws ArgumentException naming
	/// the signature. Null means only that no dictionary matched.
	/// </summary>
	internal byte[] GetSignatureContents(string _name)
	{
		byte[] valueContents = null;
		PdfDictionaryObject sigDictionary = FindSignatureDictionary(_name);
		if (sigDictionary == null)
			return null;
		try
		{
			valueContents = (sigDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as PdfByteString).ᜎ();
		}
		catch
		{
			throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b ("", 17), _name));
		}
		return valueContents;
	}

	/// <summary>
	/// Matches a signature field by the string entry in its field dictionary and returns the
	/// resolved signature dictionary. Returns null when nothing matches; a null or empty name
	/// throws.
	/// </summary>
	internal PdfDictionaryObject FindSignatureDictionary(string value)
	{
		PdfSignatureFieldWidget signWidget = null;
		PdfDictionaryObject fieldDictionary = null;
		if (value == null || value == "")
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b ("", 5));
		PdfFormWidget pdfForm=(PdfFormWidget)Form;
		if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b ("", 5));
		for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
		{
			signWidget = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signWidget == null)
				continue;
			fieldDictionary = signWidget.Dictionary;
			if (fieldDictionary == null || fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 5)) == null)
				continue;
			if ((fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 5)) as PdfByteString).ᜆ() != value)
				continue;
			if (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 5)) is spr᷹)
				return (fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 5)) as spr᷹).ᜅ() as PdfDictionaryObject;
			return fieldDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 5)) as PdfDictionaryObject;
		}
		return null;
	}

	/// <summary>
	/// The first pass checks every offset/length pair before any allocation. Offsets are widened to
	/// long, so offset + length cannot overflow. Both each pair and the running total must fit
	/// inside jaz, and an odd trailing element is ignored by the integer division.
	/// </summary>
	private byte[] ReadByteRange(sprᤱ range)
	{
		byte[] range_1;
		int range_position = 0;
		int range_length = 0;
		long streamLength = jaz.Length;
		long total_length = 0;
		for (int i = 0; i < range.ᜊ() / 2; i++)
		{
			long offset = (range.ᜂ(2 * i) as PdfInteger).ᜀ();
			long length = (range.ᜂ(2 * i + 1) as PdfInteger).ᜀ();
			if (offset < 0 || length < 0 || offset + length > streamLength)
				throw new PdfException("Invalid byte range.");
			total_length = total_length + length;
			if (total_length > streamLength)
				throw new PdfException("Invalid byte range.");
		}
		range_length = (int)total_length;
		range_1 = new byte[range_length];
		range_position = 0;
		// For [0 840 960 5000], bytes 0–839 fill buffer[0..839] and bytes 960–5959 fill
		// buffer[840..5839].
		for (int j = 0; j < range.ᜊ() / 2; j++)
		{
			ReadChunk(range_1, (range.ᜂ(2 * j) as PdfInteger).ᜀ(), range_position, (range.ᜂ(2 * j + 1) as PdfInteger).ᜀ());
			range_position = (range.ᜂ(2 * j + 1) as PdfInteger).ᜀ();
		}
		return range_1;
	}

	/// <summary>
	/// Saves and restores jaz.Position so callers reading jaz elsewhere are unaffected. Returns
	/// whatever count Stream.Read reported, which may be smaller than _length.
	/// </summary>
	private int ReadChunk(byte[] _data, int _filePos, int _dataPos, int _length)
	{
		long last_position = jaz.Position;
		jaz.Seek((long)_filePos, SeekOrigin.Begin);
		int chunk_size = jaz.Read(_data, _dataPos, _length);
		jaz.Seek(last_position, SeekOrigin.Begin);
		return chunk_size;
	}
	
	/// <summary>
	/// Replaces any cached collection; the catalog is updated through ᜇ and then ᜁ().ᜀ.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		jbj = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ (jbj);
		return jbj;
	}
	
	/// <summary>
	/// Replaces any cached bookmarks and links the catalog entry to a reference to the new empty
	/// collection.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		jbd=new PdfBookmarkCollection();
		Catalog.ᜁ (LanvoDex.Actions.PdfNamedAction.b ("", 8), new spr᷹(jbd));
		return jbd;
	}
	
	public override void Save(Stream stream)
	{
		using (PdfWriter m_tempSaver = new PdfWriter(stream))
		{
			ᜣ();
			// Incremental saving needs the same security conditions as SaveToFile. The header
			// version from jaz must also still equal FileStructure.Version, so changing Version
			// forces a full rewrite. isLoading is false, so this check never alters
			// IncrementalUpdate.
			if (Security.Enabled == jba && (!jba || !Security.Encryptor.umg()) && FileStructure.IncrementalUpdate && DetectVersion(false) == FileStructure.Version)
			{
				// The original bytes go first, and jbr marks that the update follows them.
				WriteOriginalContent(m_tempSaver);
				jbr = true;
				WriteDocument(m_tempSaver);
				return;
			}
			// A full rewrite swaps in a fresh reader built from the old one. Entries of the old ᜋ
			// dictionary whose lower-cased key equals a fixed name are carried over. The finally
			// block restores the original table even if writing throws, so the document stays
			// usable after saving.
			PdfObjectReader previousTable = CrossTable;
			base.ᜀ(new PdfObjectReader(previousTable.ᜉ(), previousTable.ᜇ()));
			CrossTable.ᜂ(this);
			if (previousTable.ᜋ() != null)
			{
				foreach (KeyValuePair<PdfName, IPdfPrimitive> dic in previousTable.ᜋ().gux())
				{
					if (dic.Key != null && dic.Key.ᜅ().ToLower() == LanvoDex.Actions.PdfNamedAction.b ("", 7))
					{
						CrossTable.ᜋ().gux().Add(dic.Key, dic.Value);
					}
				}
			}
			try
			{
				WriteDocument(m_tempSaver);
			}
			finally
			{
				base.ᜀ(previousTable);
			}
		}
	}

	internal override void AddFields(PdfDocumentBase _doc, PdfPageBase _page, List<PdfField> _fieldCollection)
	{
		// A form is created only when there is at least one field to add; fields are then added in
		// list order, each bound to _page.
		if (_fieldCollection.Count > 0 && Form == null)
		{
			InitializeForm();
		}
		int num = 0;
		int count =_fieldCollection.Count;
		while (num < count)
		{
			PdfField widget = _fieldCollection[num];
			Form.Fields.ᜀ(widget,_page); 
			num++;
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase _doc, PdfPageBase _page, List<sprᤱ> _phList)
	{
		return Pages.ᜀ(_doc, _page,_phList);
	}

	public override PdfDocumentInformation GetDocumentInformation() {return base.DocumentInformation;}
	
	/// <summary>
	/// Ensures a form exists by calling InitializeForm when Form is not a PdfFormWidget, without
	/// the catalog or page scan that GetFormWidget does.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget formWidget; 
		formWidget=Form as PdfFormWidget;
		if (formWidget == null)
		{
			InitializeForm();
		}
		return Form;
	}

	/// <summary>
	/// Resources are already released, so the finalizer is suppressed.
	/// </summary>
	public override void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

    void IDisposable.Dispose()
    {
      Dispose();
    }

	/// <summary>
	/// jbf makes repeat calls no-ops, covering Dispose followed by the finalizer and Close calling
	/// Dispose.
	/// </summary>
	private void ReleaseResources(bool isDisposing)
	{
		if(jbf)
			return;
		
		jbf = true;
		
		if (isDisposing && Pages.Count > 0)
		{
			for(int i = 0; i < Pages.Count; i ++)
			{
				PdfPageBase pagebase = Pages[i];
				PdfPageRenderHandle tempWidget = pagebase.RenderPage;
				if (tempWidget != null)
					tempWidget.Dispose();
			}
		}

		// jaz is closed only when jbe was set by a constructor; jbh is always closed.
		if(jbe && jaz != null)
		{
			jaz.Close();
			jaz.Dispose();
		}

		if (jbh != null)
		{
			jbh.Close();
			jbh = null;
		}

		// Cached collections and the stream are nulled, so the object cannot be used after
		// release.
		jaz = null;
		jbb = null;
		MPages = null;
		jbd = null;
	}

	/// <summary>
	/// Always ends by disposing, so the document cannot be used after Close whatever closeStream
	/// is.
	/// </summary>
	public override void Close(bool closeStream)
	{
		m_sections = null;
		base.Close(closeStream);
		this.Dispose();
	}

	/// <summary>
	/// A shallow copy: the clone shares jaz, jbh, the cached collections and the jbf flag with this
	/// instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the number array from scratch, creating the containing dictionary if needed. Each
	/// kid contributes its starting page index, then its jbm entry or a default PdfPageNumber. Kids
	/// whose arrays hold 3 and 2 entries give [0, pn0, 3, pn1].
	/// </summary>
	internal void RebuildPageNumbers()
	{
		PdfDictionaryObject names = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 8)) as PdfDictionaryObject;
		if (names == null)
		{
			names = new PdfDictionaryObject();
			Catalog.ᜀ(LanvoDex.Actions.PdfNamedAction.b ("", 8), names);
		}
		sprᤱ destination = new sprᤱ();
		names.ᜀ(LanvoDex.Actions.PdfNamedAction.b ("", 8), destination);
		IPdfPrimitive pagesReference = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 8));
		PdfDictionaryObject pages = CrossTable.ᜄ(pagesReference) as PdfDictionaryObject;
		sprᤱ kids = pages.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 8)) as sprᤱ;
		int count = 0;
		for (int i = 0; i < kids.ᜊ(); i++)
		{
			PdfPageNumber pnumber = jbm[i];
			if (pnumber == null)
				pnumber = new PdfPageNumber();
			destination.ᜃ((IPdfPrimitive)new PdfInteger(count));
			spr᷹ pi = kids.ᜂ(i) as spr᷹;
			PdfDictionaryObject pic = CrossTable.ᜄ(pi) as PdfDictionaryObject;
			sprᤱ indexdes = pic.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 8)) as sprᤱ;
			count = count + indexdes.ᜊ();
			destination.ᜃ(((IPdfElement)pnumber).ᜀ());
		}
	}

	internal override bool IsEncryptionActive() {return jba;}

	/// <summary>
	/// Order matters. The reader must be installed before Security.ᜀ reads it. The cross-reference
	/// table must exist before DetectFileVersion reads Catalog, and ReadMarkInfo reads CrossTable.
	/// </summary>
	private void LoadDocument(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b ("", 3), LanvoDex.Actions.PdfNamedAction.b ("", 3));
		jaz = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.ᜀ(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfObjectReader reader = new PdfObjectReader(stream, this);
		// When the reader reports ᜍ as false, entries parsed straight from the stream are fed back
		// into it before it is installed.
		if (!reader.ᜌ().ᜍ)
		{
			PdfStreamParser parser = new PdfStreamParser(stream, reader.ᜌ());
			Dictionary<long, ar.PdfXrefEntry> entries = parser.ᜀ();
			reader.ᜌ().ᜀ(entries, reader);
		}
		base.ᜀ(reader);
		jba = Security.ᜀ(ref jay);
		base.ᜀ(CreateCrossReferenceTable());
		DetectFileVersion();
		ReadMarkInfo();
	}

	/// <summary>
	/// FileStructure.TaggedPdf is left untouched when the dictionary or its entry is missing.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionaryObject markInfo = CrossTable.ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 6)) as PdfDictionaryObject;
		if (markInfo != null && markInfo.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 6)))
		{
			PdfBooleanObject marked = markInfo.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 6)) as PdfBooleanObject;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is detected; passing true also lets a version 1.2
	/// header disable incremental updates.
	/// </summary>
	private void DetectFileVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = DetectVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Reads from offset 0 of jaz and defaults to Version1_5. The default is kept when the first
	/// read lacks the expected prefix or the second read returns null.
	/// </summary>
	private PdfVersion DetectVersion(bool isLoading)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfLineReader reader = new PdfLineReader(jaz);
		reader.ᜁ(0L);
		string header = reader.ᜂ();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 10)))
		{
			IPdfPrimitive versionEntry = Catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 10));
			if (versionEntry is spr᷹)
				versionEntry = (versionEntry as spr᷹).ᜅ();
			catalogVersion = string.Concat(LanvoDex.Actions.PdfNamedAction.b ("", 10), (versionEntry as PdfName).ᜅ());
		}
		if (!header.StartsWith(LanvoDex.Actions.PdfNamedAction.b ("", 10)))
			return version;
		header = reader.ᜂ();
		if (header == null)
			return version;
		// A catalog-derived string that sorts after the header string replaces it, so the later of
		// the two decides the version.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
			header = catalogVersion;

		if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
			version = PdfVersion.Version1_0;
		else if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
			version = PdfVersion.Version1_1;
		else if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
		{
			// Only this branch changes IncrementalUpdate, and only during loading, so Save's later
			// calls leave it alone.
			version = PdfVersion.Version1_2;
			if (isLoading)
				FileStructure.IncrementalUpdate = false;
		}
		else if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
			version = PdfVersion.Version1_3;
		else if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
			version = PdfVersion.Version1_4;
		else if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
			version = PdfVersion.Version1_5;
		else if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
			version = PdfVersion.Version1_6;
		else if (header == LanvoDex.Actions.PdfNamedAction.b ("", 10))
			version = PdfVersion.Version1_7;
		return version;
	}

	/// <summary>
	/// Wraps the trailer's ᜊ dictionary, passes the original and the wrapper to PdfObjects.ᜀ, and
	/// then sets the read-only flag from the wrapped catalog.
	/// </summary>
	private PdfCrossReferenceTable CreateCrossReferenceTable()
	{
		PdfCrossReferenceTable catalog = new PdfCrossReferenceTable(this, CrossTable.ᜊ());
		PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
		UpdateReadOnlyState(catalog);
		return catalog;
	}

	/// <summary>
	/// Each checked entry may be a reference, resolved via ᜅ, or a direct dictionary. The first
	/// check tests one key for a reference and either of two for a direct dictionary. Once
	/// read-only is set, the second check is skipped.
	/// </summary>
	private void UpdateReadOnlyState(PdfDictionaryObject catalog)
	{
		if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17)))
		{
			if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) is spr᷹)
			{
				PdfDictionaryObject target = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as spr᷹).ᜅ() as PdfDictionaryObject;
				if (target != null && target.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17)))
					SetIsReadOnly(true);
			}
			else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) is PdfDictionaryObject)
			{
				PdfDictionaryObject target = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as PdfDictionaryObject;
				if (target.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) || target.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17)))
					SetIsReadOnly(true);
			}
		}
		if (GetIsReadOnly() || !catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17)))
			return;
		PdfDictionaryObject entry = null;
		if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) is spr᷹)
			entry = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as spr᷹).ᜅ() as PdfDictionaryObject;
		else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) is PdfDictionaryObject)
			entry = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) as PdfDictionaryObject;
		if (entry != null && (entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17)) || entry.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 17))))
			SetIsReadOnly(true);
	}

	/// <summary>
	/// An empty placeholder array stands in when the node lacks the entry, so the fallback check
	/// sees a count of zero and re-resolves the node from the catalog.
	/// </summary>
	internal PdfDictionaryObject GetPagesNode()
	{
		PdfCrossReferenceTable catalog = Catalog;
		PdfDictionaryObject node = PdfObjectReader.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 18))) as PdfDictionaryObject;
		sprᤱ entries = new sprᤱ();
		if (node != null && node.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 18)))
			entries = node.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 18)) as sprᤱ;
		if (catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b ("", 18)) && entries.ᜊ() == 0)
			node = PdfObjectReader.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 18))) as PdfDictionaryObject;
		return node;
	}

	private PdfDictionaryObject GetAttachmentsDictionary()
	{
		PdfCrossReferenceTable catalog = Catalog;
		return PdfObjectReader.ᜂ(catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b ("", 14))) as PdfDictionaryObject;
	}

	/// <summary>
	/// Page numbers are rebuilt before CrossTable.ᜅ runs, so the rebuilt entries are already in the
	/// catalog when it does.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ(this);
		if (jbn)
			RebuildPageNumbers();
		CrossTable.ᜅ(writer);
		sprὩ crossReferenceWriter = new sprὩ(writer);
		base.ᜀ(crossReferenceWriter);
	}

	/// <summary>
	/// Copies the whole of jaz with one Read call; the incremental update is then written after
	/// these bytes.
	/// </summary>
	private void WriteOriginalContent(PdfWriter writer)
	{
		long length = jaz.Length;
		byte[] data = new byte[length];
		jaz.Position = 0;
		jaz.Read(data, 0, (int)length);
		writer.ᜀ(data);
	}

	/// <summary>
	/// Reads the whole source from position 0, so the source must support Length and seeking.
	/// Trailing zero bytes are dropped: a 10-byte stream ending in 3 zeros becomes a 7-byte copy.
	/// Later reads and saves work on this independent copy.
	/// </summary>
	private Stream CopyTrimmedStream(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while (data[last] == 0)
			last--;
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		data = null;
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
}
