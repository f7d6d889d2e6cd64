/*
 * Loads an existing PDF from a file path, byte array or stream and exposes its parts on demand.
 * Every constructor first copies the input into an in-memory stream with trailing zero bytes
 * removed, then Load builds the cross-reference table and object resolver, installs security when
 * an encryption dictionary exists, creates the catalog wrapper, syncs the document information and
 * reads the file version and tagged flag, in that order. Accessors for attachments, form,
 * bookmarks, document information and conformance level resolve catalog entries on first use and
 * cache the result in fields. Signature helpers locate signature fields by name, read the signed
 * byte ranges from the held stream and pass them to PdfSignatureVerifier. Save either appends an
 * incremental update after the original bytes or writes the whole document through a temporary
 * resolver.
 */
using LanvoDex;
using LanvoDex.Actions;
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
using System.Runtime.CompilerServices;
using System.Xml;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Built by DetectVersion the first time it runs and then shared by every instance; it maps a
	/// header string to a position from 0 to 7, which the switch in DetectVersion turns into a
	/// PdfVersion.
	/// </summary>
	private static Dictionary<string, int> versionIndices;

	[SpecialName]
	internal bool GetDirtyFlag()
	{
		return this.dirtyFlag;
	}

	[SpecialName]
	internal void SetDirtyFlag(bool dirty)
	{
		this.dirtyFlag = dirty;
	}

	[SpecialName]
	public override PdfPageNumber GetPageNumber()
	{
		return this.pageNumber;
	}

	/// <summary>
	/// Appends rather than replaces: the collection is created on the first call and grows with
	/// each later call, and pageNumbersModified makes WriteDocument run RebuildPageIndex before the
	/// cross table is written.
	/// </summary>
	[SpecialName]
	public override void ᜀ(PdfPageNumber number)
	{
		if (this.pageNumbers == null)
		{
			this.pageNumbers = new PdfPageNumberCollection();
		}
		this.pageNumbersModified = true;
		this.pageNumbers.Add(number);
	}

	[SpecialName]
	internal string GetDocumentPassword()
	{
		return this.documentPassword;
	}

	[SpecialName]
	internal void SetDocumentPassword(string password)
	{
		this.documentPassword = password;
	}

	/// <summary>
	/// On the first call, wraps the catalog's attachments dictionary when one exists and hands the
	/// collection to the catalog; otherwise CreateAttachments builds and registers an empty
	/// collection. Later calls return the cached field without looking at the catalog again.
	/// </summary>
	[SpecialName]
	public override PdfAttachmentCollection GetAttachments()
	{
		if (this.attachments == null)
		{
			PdfDictionary attachmentsDictionary = this.GetAttachmentsDictionary();
			if (attachmentsDictionary != null)
			{
				this.attachments = new PdfAttachmentCollection(attachmentsDictionary, this.CrossTable);
				if (this.attachments != null)
				{
					this.Catalog.ᜀ(this.attachments);
				}
			}
			else
			{
				this.CreateAttachments();
			}
		}
		return this.attachments;
	}

	[SpecialName]
	public override PdfColorSpace GetColorSpace()
	{
		PdfColorSpace result;
		// Only GrayScale and CMYK are reported as stored; any other value, including an unset
		// default, is reported as RGB.
		if (this.colorSpace == PdfColorSpace.GrayScale || this.colorSpace == PdfColorSpace.CMYK)
		{
			result = this.colorSpace;
		}
		else
		{
			result = PdfColorSpace.RGB;
		}
		return result;
	}

	[SpecialName]
	public override void ᜀ(PdfColorSpace space)
	{
		// Applies the same normalisation as the getter, so after this setter runs the stored value
		// is one of GrayScale, CMYK or RGB.
		if (space == PdfColorSpace.GrayScale || space == PdfColorSpace.CMYK)
		{
			this.colorSpace = space;
		}
		else
		{
			this.colorSpace = PdfColorSpace.RGB;
		}
	}

	[SpecialName]
	public bool GetHasSignatures()
	{
		// Read by GetForm2: when the catalog has no form dictionary but this flag is set, an empty
		// form is created and linked from the catalog.
		return this.hasSignatures;
	}

	[SpecialName]
	public void SetHasSignatures(bool signed)
	{
		this.hasSignatures = signed;
	}

	[SpecialName]
	public override PdfForm GetForm2()
	{
		// Three ways can produce the form: wrapping the catalog's form dictionary, creating an
		// empty one for a signed document, or scanning page annotations once through
		// CollectFormFields. The result is cached, so later calls skip all three.
		if (this.form == null)
		{
			PdfDictionary formDictionary = this.GetAcroFormDictionary();
			if (formDictionary != null)
			{
				this.form = new PdfFormWidget(formDictionary, this.CrossTable);
				if (this.form != null)
				{
					this.Catalog.ᜀ(this.form);
					// When PdfPageBase.dly is false, dni is called on every page widget of the
					// document that owns the form's cross table, right after the form is wrapped.
					if (!PdfPageBase.dly)
					{
						PdfFileDocument document = this.form.CrossTable.ᜍ() as PdfFileDocument;
						for (int i = 0; i < document.Pages.Count; i++)
						{
							if (document.Pages[i] is PdfPageWidget)
							{
								(document.Pages[i] as PdfPageWidget).dni();
							}
						}
					}
				}
			}
			else if (this.GetHasSignatures())
			{
				// A new empty form gets a catalog entry pointing at it, so it is written out with
				// the document even though the file had none.
				this.form = new PdfFormWidget(this.CrossTable);
				this.Catalog.ᜁ(PdfNamedAction.b("", 9), new PdfReference((IPdfWrapper)this.form));
				this.Catalog.ᜀ(this.form);
			}
			// formInitialized makes the annotation scan run at most once per document, and only
			// when neither earlier path produced a form.
			if (this.form == null && !this.formInitialized)
			{
				this.formInitialized = true;
				this.CollectFormFields();
			}
		}
		return this.form;
	}

	/// <summary>
	/// Builds a form from page annotations when the catalog has none. A throwaway widget tests each
	/// terminal annotation; the first one that yields a field creates the real form and registers
	/// it with the catalog, and every matching annotation is then added to both TerminalFields and
	/// FieldsWidget. If no annotation yields a field, this.form stays null. Nothing is scanned when
	/// PdfPageBase.dly is true.
	/// </summary>
	private void CollectFormFields()
	{
		PdfFormWidget formWidget = new PdfFormWidget(this.CrossTable);
		PdfField field = null;
		if (PdfPageBase.dly)
		{
			return;
		}
		for (int i = 0; i < this.Pages.Count; i++)
		{
			if (this.Pages[i] is PdfPageWidget)
			{
				PdfPageWidget page = this.Pages[i] as PdfPageWidget;
				foreach (PdfDictionary annotation in page.TerminalAnnotation)
				{
					field = formWidget.FieldsWidget.ᜀ(annotation);
					if (field != null)
					{
						if (this.form == null)
						{
							this.form = new PdfFormWidget(this.CrossTable);
							this.Catalog.ᜀ(this.form);
						}
						this.form.TerminalFields.Add(annotation);
						this.form.FieldsWidget.ᜀ(field);
					}
				}
			}
		}
	}

	[SpecialName]
	public override PdfBookmarkCollection GetBookmarks()
	{
		// When the catalog has the outlines entry, it is resolved (it may be a reference) and
		// wrapped, and ᜈ is called on the new collection; otherwise CreateBookmarks adds a fresh
		// entry to the catalog.
		if (this.bookmarks == null)
		{
			if (this.Catalog.ᜆ(PdfNamedAction.b("", 5)))
			{
				PdfDictionary outlines = PdfObjectResolver.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 5))) as PdfDictionary;
				this.bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
				this.bookmarks.ᜈ();
			}
			else
			{
				this.bookmarks = this.CreateBookmarks();
			}
		}
		return this.bookmarks;
	}

	[SpecialName]
	internal PdfAcroFormHelper GetPdfaHelper()
	{
		PdfAcroFormHelper result;
		// Created on first request and reused afterwards; the helper is constructed with this
		// document.
		if ((result = this.pdfaHelper) == null)
		{
			result = (this.pdfaHelper = new PdfAcroFormHelper(this));
		}
		return result;
	}

	[SpecialName]
	public override PdfConformanceLevel GetConformanceLevel()
	{
		// Detection runs only while the stored level is None, so a level set through the setter is
		// returned unchanged, and a document found to have no level is examined again on every
		// call.
		if (this.conformanceLevel == PdfConformanceLevel.None)
		{
			// Output intents are checked first; entries that are not dictionaries are skipped, and
			// the first match stops the loop.
			PdfArray outputIntents = this.Catalog.ᜈ(PdfNamedAction.b("", 7)) as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.ᜉ(); i++)
				{
					PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfStringValue entry = intent.ᜈ(PdfNamedAction.b("", 7)) as PdfStringValue;
					if (entry.ᜅ() == PdfNamedAction.b("", 7))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (entry.ᜅ() == PdfNamedAction.b("", 7) && this.DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 7)))
					{
						PdfNameValue marker = this.DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 7)) as PdfNameValue;
						if (marker.ᜆ() == PdfNamedAction.b("", 7))
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// The XMP packet is searched when there are no output intents, or when the intents
			// already indicated PDF/A-1B. When the XMP search finds nothing, the level is reset to
			// None, which also discards an A-1B result taken from the intents. When intents exist
			// but none matched, the XMP search is skipped and the level stays None.
			if (outputIntents == null || this.conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string firstKey = PdfNamedAction.b("", 7);
				string secondKey = PdfNamedAction.b("", 7);
				XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				// Searches two levels deep under the xmpmeta element. Each child is tested first
				// by its attributes and then, if its inner XML contains the marker text, by child
				// elements with the same names; the first match ends both loops.
				foreach (XmlNode node in xmpmeta.ChildNodes)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						XmlAttribute firstAttribute = child.Attributes[firstKey];
						XmlAttribute secondAttribute = child.Attributes[secondKey];
						if (firstAttribute != null && secondAttribute != null && firstAttribute.Value == PdfNamedAction.b("", 7) && secondAttribute.Value == PdfNamedAction.b("", 7))
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (child.InnerXml.Contains(PdfNamedAction.b("", 7)))
						{
							if (child[firstKey] != null && child[firstKey].InnerText == PdfNamedAction.b("", 7) && child[secondKey] != null && child[secondKey].InnerText == PdfNamedAction.b("", 7))
							{
								this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								found = true;
								break;
							}
							if (child[firstKey] != null && child[firstKey].InnerText == PdfNamedAction.b("", 7) && child[secondKey] != null && child[secondKey].InnerText == PdfNamedAction.b("", 7))
							{
								this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
								found = true;
								break;
							}
						}
					}
					if (found)
					{
						break;
					}
				}
				if (!found)
				{
					this.conformanceLevel = PdfConformanceLevel.None;
				}
			}
		}
		return this.conformanceLevel;
	}

	[SpecialName]
	public override void ᜀ(PdfConformanceLevel level)
	{
		this.conformanceLevel = level;
	}

	/// <summary>
	/// The internal constructor is called with closeStream true, so the file handle is released
	/// once its bytes are copied. The path is kept for CommitToFile.
	/// </summary>
	public PdfFileDocument(string path) : this(PdfFileDocument.OpenFileStream(path), true)
	{
		this.isNewDocument = true;
		this.filePath = path;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, which reads the password before
	/// loading. The path and password are then stored for later saving and security checks.
	/// </summary>
	public PdfFileDocument(string path, string password) : this(PdfFileDocument.OpenFileStream(path), password)
	{
		this.isNewDocument = true;
		this.SetDocumentPassword(password);
		this.filePath = path;
	}

	public PdfFileDocument(byte[] data) : this(PdfFileDocument.CreateMemoryStream(data), true)
	{
		this.isNewDocument = true;
	}

	public PdfFileDocument(byte[] data, string password) : this(PdfFileDocument.CreateMemoryStream(data), password)
	{
		this.SetDocumentPassword(password);
		this.isNewDocument = true;
	}

	/// <summary>
	/// The input is copied by TrimTrailingZeros before it is optionally disposed, so Load and every
	/// later read work on the private copy and never on the caller's stream. memoryBuffer is
	/// created first because CommitToFile saves into it.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool closeStream)
	{
		this.memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		Stream trimmed = this.TrimTrailingZeros(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		this.Load(trimmed);
	}

	internal PdfFileDocument(Stream stream, string password, bool closeStream)
	{
		this.memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		Stream trimmed = this.TrimTrailingZeros(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		// userPassword has to be set before Load, because InitializeSecurity reads it while the
		// document loads.
		this.userPassword = password;
		this.Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is not disposed. isNewDocument is set after Load, so ReleaseResources
	/// will close the in-memory copy that Load stored.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		this.memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Stream trimmed = this.TrimTrailingZeros(stream);
		this.Load(trimmed);
		this.isNewDocument = true;
	}

	public PdfFileDocument(Stream stream, string password)
	{
		this.memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		// Unlike the other constructors, this one rejects a null password outright. It leaves
		// isNewDocument false.
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		this.userPassword = password;
		Stream trimmed = this.TrimTrailingZeros(stream);
		this.Load(trimmed);
	}

	/// <summary>
	/// Passing false skips disposing the page renderers; only the stream and cached fields are
	/// released on this path.
	/// </summary>
	~PdfFileDocument()
	{
		this.ReleaseResources(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException. Both
	/// branches open the file read-only: a writable file is opened with FileShare.Read, falling
	/// back to OpenRead on IOException, and a read-only file goes straight to OpenRead.
	/// </summary>
	private static Stream OpenFileStream(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));
		}
		FileInfo fileInfo = new FileInfo(path);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != (FileAttributes)0;
		if (!flag)
		{
			FileStream result;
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
		return fileInfo.OpenRead();
	}

	private static Stream CreateMemoryStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// Throws PdfException when the held stream cannot be written. With unchanged security state,
	/// no pending encryptor condition and incremental updates on, the document saves straight back
	/// into the held stream. Otherwise it saves into memoryBuffer and, when the document came from
	/// a path, copies bytes into that file.
	/// </summary>
	public void CommitToFile()
	{
		this.fileStream.Position = 0L;
		if (!this.fileStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 5));
		}
		using (PdfWriter writer = new PdfWriter(this.fileStream))
		{
			if (this.Security.Enabled == this.isEncrypted && !(this.isEncrypted && this.Security.Encryptor.ssf()) && this.FileStructure.IncrementalUpdate && this.fileStream.CanWrite)
			{
				writer.ᜁ(0L);
				this.Save(this.fileStream);
				return;
			}
			this.Save((Stream)this.memoryBuffer);
			if (!string.IsNullOrEmpty(this.filePath))
			{
				// FileMode.Open with write access overwrites the existing file starting at offset
				// 0 and does not truncate it first.
				using (FileStream stream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
				{
					// The length is cast to int, so this copy handles streams of up to
					// int.MaxValue bytes.
					int length = (int)this.fileStream.Length;
					this.fileStream.Position = 0L;
					byte[] buffer = new byte[length];
					this.fileStream.Read(buffer, 0, length);
					stream.Write(buffer, 0, length);
					stream.Flush();
				}
			}
		}
	}

	/// <summary>
	/// No-op when a form already exists. Otherwise it creates an empty form, points the catalog's
	/// form entry at it and registers it, which lets AddFields and GetForm add fields to documents
	/// that had no form.
	/// </summary>
	public void EnsureFormExists()
	{
		if (this.form == null)
		{
			this.form = new PdfFormWidget(this.CrossTable);
			this.Catalog.ᜁ(PdfNamedAction.b("", 9), new PdfReference((IPdfWrapper)this.form));
			this.Catalog.ᜀ(this.form);
		}
	}

	/// <summary>
	/// Verifies with option false; VerifySignatureWithFlag below passes true. The flag is handed on
	/// unchanged to PdfSignatureVerifier.ᜀ.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		return this.VerifySignature(signatureName, false);
	}

	internal bool VerifySignatureWithFlag(string signatureName)
	{
		return this.VerifySignature(signatureName, true);
	}

	/// <summary>
	/// Throws ArgumentException for a null or empty name, and ApplicationException when the form
	/// has no fields or no signature field matches. Within the try block, a missing signature
	/// dictionary returns false. Every other failure, including one raised by the verifier, is
	/// rethrown as ArgumentException carrying the name.
	/// </summary>
	internal bool VerifySignature(string signatureName, bool option)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 15));
		}
		PdfFormWidget formWidget = (PdfFormWidget)this.Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 15));
			}
		}
		PdfSignatureFieldWidget signatureField = this.FindSignatureField(formWidget, signatureName);
		if (signatureField == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 15), signatureName));
		}
		PdfDictionary fieldDictionary = signatureField.Dictionary;
		try
		{
			PdfDictionary signatureDictionary;
			// The signature value entry may be stored directly or as an indirect reference; both
			// forms resolve to the same dictionary.
			if (fieldDictionary.ᜈ(PdfNamedAction.b("", 15)) is PdfReference)
			{
				signatureDictionary = (fieldDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfReference).ᜅ() as PdfDictionary;
			}
			else
			{
				signatureDictionary = fieldDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfDictionary;
			}
			if (signatureDictionary == null)
			{
				return false;
			}
			// When the first key gives no array, the byte range is looked up again under a second
			// key.
			PdfArray byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfArray;
			if (byteRange == null)
			{
				byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfArray;
			}
			byte[] signedData = this.ReadByteRanges(byteRange);
			PdfSignatureFieldWidget nextField = this.FindNextSignatureField(formWidget, signatureName);
			PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
			// When the field after the named one has a name other than signatureName and a byte
			// range, the bytes of that field's range are passed to this signature's verifier
			// instead of this signature's own range.
			if (nextDictionary != null && nextDictionary.ᜈ(PdfNamedAction.b("", 15)) != null && (nextDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfNameValue).ᜆ() != signatureName)
			{
				PdfArray nextByteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfArray;
				if (nextByteRange == null)
				{
					nextByteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfArray;
				}
				if (nextByteRange != null)
				{
					byte[] nextData = this.ReadByteRanges(nextByteRange);
					return PdfSignatureVerifier.ᜀ(signatureDictionary, option).ᜀ(nextData);
				}
			}
			return PdfSignatureVerifier.ᜀ(signatureDictionary, option).ᜀ(signedData);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 15), signatureName));
		}
	}

	/// <summary>
	/// Returns the first signature field whose Signature.SignatureName matches, or whose dictionary
	/// name entry matches; fields of other types are skipped, and null is returned when nothing
	/// matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
			{
				return signatureField;
			}
			if (dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 2)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 2)) as PdfNameValue).ᜆ() == signatureName)
			{
				return signatureField;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when any signature field lists a reference dictionary whose name entry equals a
	/// fixed value. Otherwise the answer comes from whether a catalog dictionary contains a given
	/// key. A form without fields throws ApplicationException.
	/// </summary>
	internal bool CheckSignaturesExist()
	{
		PdfFormWidget formWidget = (PdfFormWidget)this.Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 0));
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 0)))
			{
				continue;
			}
			PdfArray references = PdfObjectResolver.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 0))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 0)) && (PdfObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 0))) as PdfNameValue).ᜆ() == PdfNamedAction.b("", 0))
				{
					return true;
				}
			}
		}
		PdfDictionary catalogEntry = PdfObjectResolver.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 0))) as PdfDictionary;
		if (catalogEntry == null || !catalogEntry.ᜆ(PdfNamedAction.b("", 0)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same test as CheckSignaturesExist to remove matching signature fields from
	/// FieldsWidget, then deletes a key from a catalog dictionary if that key is present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget formWidget = (PdfFormWidget)this.Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 17));
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 17)))
			{
				continue;
			}
			PdfArray references = PdfObjectResolver.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 17))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 17)) && (PdfObjectResolver.ᜂ(reference.ᜈ(PdfNamedAction.b("", 17))) as PdfNameValue).ᜆ() == PdfNamedAction.b("", 17))
				{
					formWidget.FieldsWidget.Remove(signatureField);
				}
			}
		}
		PdfDictionary catalogEntry = PdfObjectResolver.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("", 17))) as PdfDictionary;
		if (catalogEntry.ᜆ(PdfNamedAction.b("", 17)))
		{
			catalogEntry.ᜇ(PdfNamedAction.b("", 17));
		}
	}

	/// <summary>
	/// Finds the named field by its dictionary name or its Signature name, then returns the entry
	/// after it cast to a signature field (null if that entry is another field type), or the field
	/// itself when it is last. Example: for fields A, B, C, name A gives B and name C gives C; an
	/// unknown name gives the last field's cast, which is null unless C is a signature field.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			bool matches = dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 0)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfNameValue).ᜆ() == signatureName;
			if (!matches)
			{
				if (signatureField.Signature == null || signatureField.Signature.SignatureName != signatureName)
				{
					continue;
				}
			}
			if (i != formWidget.FieldsWidget.Count - 1)
			{
				return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return signatureField;
		}
		return signatureField;
	}

	/// <summary>
	/// Matches fields the same way as FindNextSignatureField. A placeholder in the contents entry
	/// means the signature was never filled, so null is returned. A failure while reading one field
	/// moves on to the next field, and null is returned when none succeeds.
	/// </summary>
	internal byte[] GetSignatureData(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 8));
		}
		PdfFormWidget formWidget = (PdfFormWidget)this.Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 8));
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			bool matches = dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 8)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 8)) as PdfNameValue).ᜆ() == signatureName;
			if (!matches)
			{
				if (signatureField.Signature == null || signatureField.Signature.SignatureName != signatureName)
				{
					continue;
				}
			}
			try
			{
				PdfDictionary signatureDictionary;
				if (dictionary.ᜈ(PdfNamedAction.b("", 8)) is PdfReference)
				{
					signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 8)) as PdfReference).ᜅ() as PdfDictionary;
				}
				else
				{
					signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
				}
				PdfObject contents = signatureDictionary.ᜈ(PdfNamedAction.b("", 8));
				if (contents is PdfPlaceholder)
				{
					return null;
				}
				return PdfSignatureVerifier.ᜀ(signatureDictionary).ᜄ();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the other lookups, this one matches only the dictionary name entry and ignores
	/// Signature.SignatureName. A read failure on the matched field is rethrown as
	/// ArgumentException carrying the name.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 4));
		}
		PdfFormWidget formWidget = (PdfFormWidget)this.Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 4));
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 4)) == null)
			{
				continue;
			}
			if ((dictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfNameValue).ᜆ() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signatureDictionary;
				if (dictionary.ᜈ(PdfNamedAction.b("", 4)) is PdfReference)
				{
					signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfReference).ᜅ() as PdfDictionary;
				}
				else
				{
					signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfDictionary;
				}
				return (signatureDictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfNameValue).ᜎ();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 4), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The array holds offset and length pairs; a trailing odd element is ignored because the loop
	/// runs Count / 2 times. Every pair is checked against the stream length in long arithmetic
	/// before anything is allocated, and the running total is capped as well, so the buffer cannot
	/// exceed the document. Example: [0, 100, 200, 50] on a 300-byte stream yields 150 bytes, bytes
	/// 0 to 99 followed by bytes 200 to 249.
	/// </summary>
	private byte[] ReadByteRanges(PdfArray byteRange)
	{
		long streamLength = this.fileStream.Length;
		long length = 0L;
		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			int start = (byteRange.ᜂ(2 * i) as PdfNumberValue).ᜀ();
			int count = (byteRange.ᜂ(2 * i + 1) as PdfNumberValue).ᜀ();
			if (start < 0 || count < 0 || (long)start + (long)count > streamLength)
			{
				throw new PdfException("The signature byte range lies outside the document.");
			}
			length += count;
			if (length > streamLength)
			{
				throw new PdfException("The signature byte range lies outside the document.");
			}
		}
		byte[] data = new byte[(int)length];
		int offset = 0;
		// The second pass reads each range into the next free part of the buffer, so the ranges
		// end up back to back in array order.
		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			int count = (byteRange.ᜂ(2 * i + 1) as PdfNumberValue).ᜀ();
			this.ReadFromFile(data, (byteRange.ᜂ(2 * i) as PdfNumberValue).ᜀ(), offset, count);
			offset += count;
		}
		return data;
	}

	/// <summary>
	/// Restores the stream position after reading, so other code reading the held stream keeps its
	/// place.
	/// </summary>
	private int ReadFromFile(byte[] buffer, int position, int offset, int count)
	{
		long savedPosition = this.fileStream.Position;
		this.fileStream.Seek((long)position, SeekOrigin.Begin);
		int result = this.fileStream.Read(buffer, offset, count);
		this.fileStream.Seek(savedPosition, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any cached collection with a new empty one, calls Catalog.ᜇ, and hands the
	/// collection to the object returned by Catalog.ᜁ().
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		this.attachments = new PdfAttachmentCollection();
		this.Catalog.ᜇ();
		this.Catalog.ᜁ().ᜀ(this.attachments);
		return this.attachments;
	}

	/// <summary>
	/// Points the catalog's outlines entry at a new empty collection, replacing any existing
	/// outline tree.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		this.bookmarks = new PdfBookmarkCollection();
		this.Catalog.ᜁ(PdfNamedAction.b("", 15), new PdfReference((IPdfWrapper)this.bookmarks));
		return this.bookmarks;
	}

	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			this.ᜥ();
			// The incremental path needs four things: the security setting equals the loaded
			// encryption state, the encryptor check does not hold for an encrypted file,
			// incremental updates are on, and the detected header version equals
			// FileStructure.Version. The original bytes are copied first so the update is appended
			// after them.
			if (this.Security.Enabled == this.isEncrypted && !(this.isEncrypted && this.Security.Encryptor.ssf()) && this.FileStructure.IncrementalUpdate && this.DetectVersion(false) == this.FileStructure.Version)
			{
				this.CopyOriginalContent(writer);
				this.isSaving = true;
				this.WriteDocument(writer);
			}
			else
			{
				// The full rewrite uses a temporary resolver built from the current one's ᜉ and ᜇ,
				// with this document attached. The finally block restores the original resolver
				// even when writing throws, so the loaded objects stay bound to it.
				PdfObjectResolver crossTable = this.CrossTable;
				base.ᜀ(new PdfObjectResolver(crossTable.ᜉ(), crossTable.ᜇ()));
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
		}
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there is at least one field, so an empty list leaves the
		// document unchanged.
		if (fields.Count > 0)
		{
			if (this.Form == null)
			{
				this.EnsureFormExists();
			}
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			PdfField pdfField = fields[i];
			this.Form.Fields.ᜀ(pdfField, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
	{
		PdfPageBase result = this.Pages.ᜀ(document, page, references);
		return result;
	}

	[SpecialName]
	public override PdfDocumentInformation GetDocumentInformation()
	{
		// The trailer's information entry is resolved on first use and the base class's
		// information object is used when it is absent; Load normally fills this field already
		// through SyncDocumentInformation.
		if (this.documentInformation == null)
		{
			PdfDictionary trailer = this.CrossTable.ᜋ();
			PdfDictionary dictionary = PdfObjectResolver.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 11))) as PdfDictionary;
			if (dictionary == null)
			{
				this.documentInformation = base.DocumentInformation;
			}
			else
			{
				this.documentInformation = new PdfDocumentInformation(dictionary, this.Catalog);
			}
		}
		return this.documentInformation;
	}

	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			this.EnsureFormExists();
		}
		return this.Form;
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// isDisposed makes repeated calls no-ops. Page renderers are disposed only on the Dispose
	/// path. The held stream is closed only when isNewDocument is set, which the
	/// stream-and-password constructor and the internal constructors leave false; the cached
	/// stream, form, pages and bookmarks are dropped in every case.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (this.isDisposed)
		{
			return;
		}
		this.isDisposed = true;
		if (disposing && this.Pages.Count > 0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = this.Pages[i];
				PdfPageRenderer renderer = pdfPageBase.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (this.isNewDocument && this.fileStream != null)
		{
			this.fileStream.Close();
			this.fileStream.Dispose();
		}
		this.fileStream = null;
		this.form = null;
		this.MPages = null;
		this.bookmarks = null;
	}

	/// <summary>
	/// Clears the section collection, lets the base class close, then disposes, which also
	/// suppresses the finalizer.
	/// </summary>
	public override void Close(bool dispose)
	{
		this.m_sections = null;
		base.Close(dispose);
		this.Dispose();
	}

	public override void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// MemberwiseClone is shallow: the clone shares fileStream, the catalog and every cached
	/// collection with the original, and disposing either can close that shared stream.
	/// </summary>
	public override object Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Rewrites the page-label number tree: the labels dictionary is created in the catalog if
	/// missing, and its number array is replaced. For each kid of the root pages node, the start
	/// index and that entry's page number object are appended, and the index advances by the size
	/// of the kid's own kids array. Example: kids with 3 and 2 pages give [0, n0, 3, n1].
	/// pageNumbers needs an entry for every root kid; a null entry becomes a default PdfPageNumber.
	/// </summary>
	internal void RebuildPageIndex()
	{
		PdfDictionary pageLabels = this.Catalog.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			this.Catalog.ᜀ(PdfNamedAction.b("", 8), pageLabels);
		}
		PdfArray numbers = new PdfArray();
		pageLabels.ᜀ(PdfNamedAction.b("", 8), numbers);
		PdfObject pagesObject = this.Catalog.ᜈ(PdfNamedAction.b("", 8));
		PdfDictionary pages = this.CrossTable.ᜄ(pagesObject) as PdfDictionary;
		PdfArray kids = pages.ᜈ(PdfNamedAction.b("", 8)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.ᜉ(); i++)
		{
			PdfPageNumber number = this.pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.ᜃ(new PdfNumberValue(pageIndex));
			PdfReference kidReference = kids.ᜂ(i) as PdfReference;
			PdfDictionary kid = this.CrossTable.ᜄ(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 8)) as PdfArray;
			pageIndex += kidPages.ᜉ();
			numbers.ᜃ(((IPdfWrapper)number).ᜀ());
		}
	}

	[SpecialName]
	internal override bool GetIsEncrypted()
	{
		return this.isEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. The resolver is installed before
	/// InitializeSecurity because that method reads the trailer and encryption dictionary through
	/// CrossTable, and the catalog is created before SyncDocumentInformation and LoadFileVersion
	/// because both read this.Catalog. Objects are parsed up front only when the resolver's ᜌ().ᜍ
	/// is false.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		}
		this.fileStream = stream;
		PdfCrossReferenceTable table = new PdfCrossReferenceTable();
		base.ᜀ(table);
		this.m_sections = new PdfSectionCollection(this);
		PdfObjectResolver resolver = new PdfObjectResolver(stream, this);
		if (!resolver.ᜌ().ᜍ)
		{
			PdfObjectParser parser = new PdfObjectParser(stream, resolver.ᜌ());
			var objects = parser.ᜀ();
			resolver.ᜌ().ᜀ(objects, resolver);
		}
		base.ᜀ(resolver);
		this.isEncrypted = this.InitializeSecurity();
		base.ᜀ(this.CreateCatalog());
		this.SyncDocumentInformation();
		this.LoadFileVersion();
		this.LoadTaggedFlag();
		if (this.Catalog.ᜆ(PdfNamedAction.b("", 18)))
		{
			PdfObject entry = this.Catalog.ᜈ(PdfNamedAction.b("", 18));
			if (entry is PdfStreamObject && (entry as PdfStreamObject).ᜃ())
			{
				this.HandleFlaggedStream();
			}
		}
	}

	private void HandleFlaggedStream()
	{
	}

	private void LoadTaggedFlag()
	{
		// Sets TaggedPdf from the ᜃ value of the marked entry when the dictionary and key exist;
		// otherwise the current value is left as it is.
		PdfDictionary markInfo = this.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 8)))
		{
			PdfStreamObject marked = markInfo.ᜈ(PdfNamedAction.b("", 8)) as PdfStreamObject;
			this.FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	private void LoadFileVersion()
	{
		// LoadFile is true only while the detected version is assigned, and DetectVersion runs
		// with loading true, so a version at index 2 also turns off incremental updates.
		this.FileStructure.LoadFile = true;
		this.FileStructure.Version = this.DetectVersion(true);
		this.FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to 1.5. The first token read from offset 0 must start with the header marker,
	/// otherwise the default is returned; the next token is the header version. A catalog version
	/// that compares greater replaces it. Example: a header mapping to index 4 with a catalog value
	/// mapping to index 7 yields 1.7. An unrecognised string keeps 1.5. The reader moves the held
	/// stream's position, which CopyOriginalContent resets before it reads.
	/// </summary>
	private PdfVersion DetectVersion(bool loading)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfReader reader = new PdfReader(this.fileStream);
		reader.ᜁ(0L);
		string header = reader.ᜂ();
		string catalogVersion = string.Empty;
		if (this.Catalog != null && this.Catalog.ᜆ(PdfNamedAction.b("", 15)))
		{
			PdfObject versionObject = this.Catalog.ᜈ(PdfNamedAction.b("", 15));
			if (versionObject is PdfReference)
			{
				versionObject = (versionObject as PdfReference).ᜅ();
			}
			catalogVersion = PdfNamedAction.b("", 15) + (versionObject as PdfStringValue).ᜅ();
		}
		if (!header.StartsWith(PdfNamedAction.b("", 15)))
		{
			return version;
		}
		header = reader.ᜂ();
		if (header == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (PdfFileDocument.versionIndices == null)
		{
			// Dictionary.Add throws on a duplicate key, so the eight header strings must be
			// distinct; each index from 0 to 7 matches one case of the switch below.
			Dictionary<string, int> indices = new Dictionary<string, int>(8);
			indices.Add(PdfNamedAction.b("", 15), 0);
			indices.Add(PdfNamedAction.b("", 15), 1);
			indices.Add(PdfNamedAction.b("", 15), 2);
			indices.Add(PdfNamedAction.b("", 15), 3);
			indices.Add(PdfNamedAction.b("", 15), 4);
			indices.Add(PdfNamedAction.b("", 15), 5);
			indices.Add(PdfNamedAction.b("", 15), 6);
			indices.Add(PdfNamedAction.b("", 15), 7);
			PdfFileDocument.versionIndices = indices;
		}
		int index;
		if (PdfFileDocument.versionIndices.TryGetValue(header, out index))
		{
			switch (index)
			{
			case 0:
				version = PdfVersion.Version1_0;
				break;
			case 1:
				version = PdfVersion.Version1_1;
				break;
			case 2:
				version = PdfVersion.Version1_2;
				if (loading)
				{
					this.FileStructure.IncrementalUpdate = false;
				}
				break;
			case 3:
				version = PdfVersion.Version1_3;
				break;
			case 4:
				version = PdfVersion.Version1_4;
				break;
			case 5:
				version = PdfVersion.Version1_5;
				break;
			case 6:
				version = PdfVersion.Version1_6;
				break;
			case 7:
				version = PdfVersion.Version1_7;
				break;
			}
		}
		return version;
	}

	/// <summary>
	/// Wraps the raw catalog dictionary from CrossTable.ᜊ() and records the raw and wrapped objects
	/// as a pair in PdfObjects, then runs CheckCatalog on the wrapper.
	/// </summary>
	private PdfXRefStreamBuilder CreateCatalog()
	{
		PdfXRefStreamBuilder catalog = new PdfXRefStreamBuilder(this, this.CrossTable.ᜊ());
		this.PdfObjects.ᜀ((PdfObject)this.CrossTable.ᜊ(), (PdfObject)catalog);
		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			this.CheckCatalog(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Sets the dirty flag when either of two catalog entries, given directly or through a
	/// reference, contains one of the tested keys. The second entry is examined only when the first
	/// check left the flag unset. The flag is only ever set here, never cleared.
	/// </summary>
	private void CheckCatalog(PdfDictionary catalog)
	{
		if (catalog.ᜆ(PdfNamedAction.b("", 15)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", 15)) is PdfReference)
			{
				PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfReference;
				PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;
				if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 15)))
				{
					this.SetDirtyFlag(true);
				}
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 15)) is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfDictionary;
				if (dictionary.ᜆ(PdfNamedAction.b("", 15)))
				{
					this.SetDirtyFlag(true);
				}
				else if (dictionary.ᜆ(PdfNamedAction.b("", 15)))
				{
					this.SetDirtyFlag(true);
				}
			}
		}
		if (this.GetDirtyFlag())
		{
			return;
		}
		if (catalog.ᜆ(PdfNamedAction.b("", 15)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", 15)) is PdfReference)
			{
				PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfReference;
				PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;
				if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 15)))
				{
					this.SetDirtyFlag(true);
				}
				else if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 15)))
				{
					this.SetDirtyFlag(true);
				}
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 15)) is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.ᜈ(PdfNamedAction.b("", 15)) as PdfDictionary;
				if (dictionary.ᜆ(PdfNamedAction.b("", 15)))
				{
					this.SetDirtyFlag(true);
				}
				else if (dictionary.ᜆ(PdfNamedAction.b("", 15)))
				{
					this.SetDirtyFlag(true);
				}
			}
		}
	}

	private void SyncDocumentInformation()
	{
		PdfDictionary information = null;
		// A reference is resolved as it is; a direct dictionary is wrapped in a new reference and
		// passed to CrossTable.pkm().ᜃ.
		PdfObject informationObject = this.CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 17));
		if (informationObject != null)
		{
			if (informationObject is PdfReference)
			{
				information = PdfObjectResolver.ᜂ(informationObject) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(informationObject);
				information = PdfObjectResolver.ᜂ(reference) as PdfDictionary;
				this.CrossTable.pkm().ᜃ(information);
			}
		}
		// Only for encrypted documents that carry XMP metadata: each information entry that exists
		// is overwritten with its XMP counterpart when that value is non-empty and differs. The
		// two dates are written with a fixed format string.
		if (information != null && this.isEncrypted && this.Catalog.ᜊ() != null)
		{
			XmpMetadata metadata = this.Catalog.ᜊ();
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.PDFSchema != null && metadata.PDFSchema.ᜅ() != string.Empty && metadata.PDFSchema.ᜅ() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfNameValue).ᜆ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), new PdfNameValue(metadata.PDFSchema.ᜅ()));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfNameValue).ᜆ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), new PdfNameValue(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && metadata.DublinCoreSchema.ᜂ().ᜀ() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfNameValue).ᜆ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), new PdfNameValue(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜌ() != string.Empty && metadata.BasicSchema.ᜌ() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfNameValue).ᜆ())
			{
				information.ᜀ(PdfNamedAction.b("", 17), new PdfNameValue(metadata.BasicSchema.ᜌ()));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜅ().ToString() != string.Empty && metadata.BasicSchema.ᜅ().ToString() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfNameValue).ᜆ())
			{
				DateTime modified = metadata.BasicSchema.ᜅ();
				information.ᜀ(PdfNamedAction.b("", 17), new PdfNameValue(modified.ToString(PdfNamedAction.b("", 17))));
			}
			if (information.ᜆ(PdfNamedAction.b("", 17)) && metadata.BasicSchema != null && metadata.BasicSchema.ᜋ().ToString() != string.Empty && metadata.BasicSchema.ᜋ().ToString() != (information.ᜈ(PdfNamedAction.b("", 17)) as PdfNameValue).ᜆ())
			{
				DateTime created = metadata.BasicSchema.ᜋ();
				information.ᜀ(PdfNamedAction.b("", 17), new PdfNameValue(created.ToString(PdfNamedAction.b("", 17))));
			}
		}
		// Records the raw dictionary and its wrapper as a pair in PdfObjects. When there is no
		// information entry, documentInformation stays null and GetDocumentInformation falls back
		// to the base class later.
		if (information != null)
		{
			this.documentInformation = new PdfDocumentInformation(information, this.Catalog);
			this.PdfObjects.ᜀ((PdfObject)information, ((IPdfWrapper)this.documentInformation).ᜀ());
		}
	}

	/// <summary>
	/// Returns false and installs no security when there is no encryption dictionary. A null
	/// password becomes an empty string, so a file whose user password is empty opens without one.
	/// A missing ID array or a password that fails the encryptor's check against the first ID
	/// element throws PdfDocumentException. On success the encryptor is shared by the new
	/// PdfSecurity and the cross table.
	/// </summary>
	private bool InitializeSecurity()
	{
		bool encrypted = false;
		PdfDictionary trailer = this.CrossTable.ᜋ();
		PdfDictionary encryptDictionary = this.CrossTable.ᜇ();
		if (encryptDictionary == null)
		{
			return encrypted;
		}
		if (this.userPassword == null)
		{
			this.userPassword = string.Empty;
		}
		PdfObject idObject = trailer.ᜈ(PdfNamedAction.b("", 17));
		if (idObject == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 17));
		}
		PdfArray idArray = idObject as PdfArray;
		PdfNameValue firstId = idArray.ᜂ(0) as PdfNameValue;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptDictionary.ᜆ(PdfNamedAction.b("", 17)))
		{
			encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfStreamObject).ᜃ());
		}
		encryptor.ᜁ(encryptDictionary);
		if (!encryptor.ᜀ(this.userPassword, firstId))
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 17));
		}
		encryptDictionary.ᜃ(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.ᜀ(security);
		this.CrossTable.ᜀ(encryptor);
		return encrypted;
	}

	private PdfDictionary GetAcroFormDictionary()
	{
		PdfXRefStreamBuilder catalog = this.Catalog;
		// Resolves the catalog's form entry. When the second key is present and the fields array
		// from the first lookup is empty, the dictionary is resolved again from that key.
		PdfDictionary formDictionary = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 14))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (formDictionary != null && formDictionary.ᜆ(PdfNamedAction.b("", 14)))
		{
			fields = formDictionary.ᜈ(PdfNamedAction.b("", 14)) as PdfArray;
		}
		if (catalog.ᜆ(PdfNamedAction.b("", 14)) && fields.ᜉ() == 0)
		{
			formDictionary = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 14))) as PdfDictionary;
		}
		return formDictionary;
	}

	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfXRefStreamBuilder catalog = this.Catalog;
		PdfDictionary dictionary = PdfObjectResolver.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 17))) as PdfDictionary;
		return dictionary;
	}

	/// <summary>
	/// Page labels are rebuilt only after page numbers have been added. The cross table writes its
	/// objects before the cross-reference writer is installed on the base class.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ((PdfDocumentBase)this);
		if (this.pageNumbersModified)
		{
			this.RebuildPageIndex();
		}
		this.CrossTable.ᜅ(writer);
		PdfXRefWriter xrefWriter = new PdfXRefWriter(writer);
		base.ᜀ(xrefWriter);
	}

	/// <summary>
	/// Reads the whole held stream from offset 0 into one array and writes it ahead of the new
	/// objects, so an incremental save keeps every original byte; the int cast limits this to
	/// streams of up to int.MaxValue bytes.
	/// </summary>
	private void CopyOriginalContent(PdfWriter writer)
	{
		long length = this.fileStream.Length;
		byte[] buffer = new byte[length];
		this.fileStream.Position = 0L;
		this.fileStream.Read(buffer, 0, (int)length);
		writer.ᜀ(buffer);
	}

	/// <summary>
	/// Reads the whole input from position 0, so it needs a stream that supports Length and
	/// Position. Trailing 0x00 bytes are dropped and the rest is written to a new MemoryStream.
	/// Example: a 10-byte input ending in three zero bytes gives a 7-byte stream. The returned
	/// stream is left positioned at its end.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int last = array.Length - 1;
		while (array[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(array, trimmed, last + 1);
		array = null;
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
}
