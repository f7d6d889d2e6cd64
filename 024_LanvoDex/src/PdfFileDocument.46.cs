/*
 * Loads an existing PDF from a file path, byte array or stream by copying its bytes into an
 * in-memory stream with trailing zero bytes trimmed, then reads the cross-reference table,
 * encryption, catalog, document information, header version and mark info in that order. The
 * attachments, form, bookmarks, conformance level and document properties are built on first use
 * and cached in fields. Saving either appends an incremental section after a copy of the source
 * bytes, or writes through a fresh cross table and then restores the previous one. The signature
 * helpers find signature fields by name in the form's field list and read signed byte ranges from
 * the source stream. Disposal releases page renderers and the owned stream once, guarded by a
 * disposed flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Within this file, only DetectChanges sets this flag, and it sets it only to true while the
	/// catalog is read during Load.
	/// </summary>
	internal bool IsDirty()
	{
		return isDirty;
	}

	internal void SetDirty(bool value)
	{
		isDirty = value;
	}

	public override PdfPageNumber PageNumber()
	{
		return pageNumber;
	}

	/// <summary>
	/// The collection is created on the first call. Setting hasPageNumbers makes WriteDocument
	/// rebuild the catalog's page labels on every later save.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber number)
	{
		if (pageNumbers == null)
			pageNumbers = new PdfPageNumberCollection();
		hasPageNumbers = true;
		pageNumbers.Add(number);
	}

	/// <summary>
	/// Holds the password passed to a password constructor. Decryption in ReadEncryption uses
	/// openPassword instead.
	/// </summary>
	internal string Password()
	{
		return password;
	}

	internal void SetPassword(string value)
	{
		password = value;
	}

	/// <summary>
	/// The result is cached in attachments, so the catalog is examined only while that field is
	/// null.
	/// </summary>
	public override PdfAttachmentCollection Attachments()
	{
		if (attachments == null)
		{
			PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
			if (attachmentsDictionary == null)
			{
				// With no dictionary to wrap, CreateAttachments stores a new empty collection in
				// attachments and registers it as the catalog's embedded files.
				CreateAttachments();
			}
			else
			{
				// The wrapped collection is registered with the catalog so that later writes
				// include it.
				attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
				if (attachments != null)
				{
					Catalog.SetAttachments(attachments);
				}
			}
		}
		return attachments;
	}

	/// <summary>
	/// Any stored value other than CMYK, GrayScale or RGB reads back as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace()
	{
		if (colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.RGB)
		{
			return colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Normalizes the value the same way the getter does, so passing any other enum member stores
	/// RGB.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale || value == PdfColorSpace.RGB)
		{
			colorSpace = value;
		}
		else
		{
			colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// The flag matters only to AcroForm, which creates an empty form when it is set and no form
	/// dictionary is found.
	/// </summary>
	public bool IsReadOnly()
	{
		return isReadOnly;
	}

	public void SetReadOnly(bool value)
	{
		isReadOnly = value;
	}

	/// <summary>
	/// The form is built once and cached in loadedForm. A null result is not cached, so the lookup
	/// runs again on the next call.
	/// </summary>
	public override PdfForm AcroForm()
	{
		if (loadedForm == null)
		{
			PdfDictionary formDictionary = GetFormDictionary();
			if (formDictionary != null)
			{
				loadedForm = new PdfFormWidget(formDictionary, CrossTable);
				if (loadedForm != null)
				{
					Catalog.SetForm(loadedForm);
					// Widget initialization runs only when the static
					// PdfPageBase.SkipWidgetInitialization switch is off.
					if (!PdfPageBase.SkipWidgetInitialization)
					{
						// The pages are reached through the document that owns the form's cross
						// table, and only pages that are PdfPageWidget instances have their
						// widgets initialized.
						for (int i = 0; i < (loadedForm.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
						{
							if ((loadedForm.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
							{
								((loadedForm.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget).InitializeWidgets();
							}
						}
					}
				}
			}
			else
				if (IsReadOnly())
			{
				// Without a form dictionary, an empty form is created only for a read-only
				// document. It is stored by reference under the catalog's AcroForm key and
				// registered with the catalog.
				loadedForm = new PdfFormWidget(CrossTable);
				Catalog.SetItem("AcroForm", new PdfReferenceHolder(loadedForm));
				Catalog.SetForm(loadedForm);
			}
		}
		return loadedForm;
	}

	/// <summary>
	/// Existing outlines are loaded only once. Without an Outlines entry, CreateBookmarks adds an
	/// empty collection to the catalog, so this method does not return null.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks()
	{
		if (bookmarks == null && Catalog.ContainsKey("Outlines"))
		{
			// The Outlines entry may be a reference, so it is resolved to its dictionary before
			// being wrapped.
			PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetItem("Outlines")) as PdfDictionary;
			bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
			bookmarks.Load();
		}
		if (bookmarks == null)
		{
			bookmarks = CreateBookmarks();
		}
		return bookmarks;
	}

	/// <summary>
	/// A value other than None bypasses detection in ConformanceLevel. Setting None makes the next
	/// read detect the level again.
	/// </summary>
	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		conformanceLevel = value;
	}

	/// <summary>
	/// Detection runs only while the cached level is None, and a None result is not remembered. A
	/// document that matches nothing is therefore rescanned on every call.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel()
	{
		if (conformanceLevel == PdfConformanceLevel.None)
		{
			// Each dictionary in the catalog's Metadata array is checked in order, and
			// non-dictionary elements are skipped.
			PdfArray entries = Catalog.GetItem("Metadata") as PdfArray;
			if (entries != null)
			{
				for (int i = 0; i < entries.GetCount(); i++)
				{
					PdfDictionary entry = entries.GetElement(i) as PdfDictionary;
					if (entry == null)
					{
						continue;
					}
					PdfName name = entry.GetItem("Filter") as PdfName;
					// A FlateDecode filter sets PDF/A-1B only tentatively. The XMP check below
					// runs afterwards and resets the level to None unless it confirms the match.
					if (name.GetValue() == "FlateDecode")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (name.GetValue() == "" && DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
					{
						PdfStringValue version = DocumentInformation.Dictionary.GetItem("GTS_PDFXVersion") as PdfStringValue;
						if (version.GetValue() == "PDF/X-1A:2001")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// The XMP packet is consulted when there is no Metadata array or when the filter check
			// chose PDF/A-1B. A PDF/X result from the loop skips this step.
			if (entries == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = "pdfaid";
				string conformanceName = "part";
				XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				// Scans the grandchildren of the XMP root and stops both loops at the first node
				// that matches.
				foreach (XmlNode node in root.ChildNodes)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						// The attributes are looked up by the names held in partName and
						// conformanceName. A match needs the values "1" and "B" respectively.
						XmlAttribute part = child.Attributes[partName];
						XmlAttribute conformance = child.Attributes[conformanceName];
						if (part != null && conformance != null && part.Value == "1" && conformance.Value == "B")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						// This fallback accepts a node whose serialized inner XML contains the
						// literal conformance marker, provided the child elements named by the
						// same two strings have empty text.
						if (child.InnerXml.Contains("pdfaid:conformance=\"B\"") && child[partName].InnerText == "" && child[conformanceName].InnerText == "")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
					}
					if (found)
					{
						break;
					}
				}
				// Example: a FlateDecode metadata entry with no matching XMP node ends here as
				// None, not PDF/A-1B.
				if (!found)
				{
					conformanceLevel = PdfConformanceLevel.None;
				}
			}
		}
		return conformanceLevel;
	}

	/// <summary>
	/// Opens an existing PDF file.
	/// </summary>
	/// <param name="filename">The path to a PDF file.</param>
	public PdfFileDocument(string filename)
		: this(OpenFile(filename), true)
	{
		// The chained constructor disposes the file stream right after copying it, so ownsStream
		// covers the in-memory copy held in sourceStream. filePath is where WriteToFile later
		// writes the bytes back.
		ownsStream = true;
		filePath = filename;
	}

	/// <summary>
	/// Opens an existing encrypted PDF file.
	/// </summary>
	/// <param name="filename">The path to a PDF file.</param>
	/// <param name="documentPassword">The password to decode this PDF file.</param>
	public PdfFileDocument(string filename, string documentPassword)
		: this(OpenFile(filename), documentPassword)
	{
		// openPassword has already been set and used for decryption by the chained stream
		// constructor. Here the password is also kept for Password().
		ownsStream = true;
		SetPassword(documentPassword);
		filePath = filename;
	}

	/// <summary>
	/// Creates PDF document from byte array.
	/// </summary>
	/// <param name="data">Byte array.</param>
	public PdfFileDocument(byte[] data)
		: this(CreateStream(data), true)
	{
		// The temporary MemoryStream around the array is disposed by the chained constructor after
		// the copy. ownsStream then refers to the copy.
		ownsStream = true;
	}

	/// <summary>
	/// Creates encrypted PDF document from byte array.
	/// </summary>
	/// <param name="data">Byte array.</param>
	/// <param name="documentPassword">The password to decode this PDF file.</param>
	public PdfFileDocument(byte[] data, string documentPassword)
		: this(CreateStream(data), documentPassword)
	{
		SetPassword(documentPassword);
		ownsStream = true;
	}

	/// <summary>
	/// The bytes are copied before parsing, so the caller's stream can be disposed immediately when
	/// disposeStream is true. All later reading goes through the copy.
	/// </summary>
	private PdfFileDocument(Stream stream, bool disposeStream)
	{
		outputStream = new MemoryStream();
		if (stream != null)
		{
			Stream copy;
			copy = CopyWithoutTrailingZeros(stream);
			if (disposeStream)
			{
				stream.Dispose();
			}
			Load(copy);
		}
		else
		{
			throw new ArgumentNullException("stream");
		}
	}

	/// <summary>
	/// Opens an existing PDF file from the provided stream.
	/// </summary>
	/// <param name="stream">Stream to load the document from.</param>
	public PdfFileDocument(Stream stream)
	{
		// The caller's stream is copied but not disposed. CopyWithoutTrailingZeros reads its
		// Length and sets its Position, so that stream must support seeking.
		outputStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream copy;
		copy = CopyWithoutTrailingZeros(stream);
		Load(copy);
		ownsStream = true;
	}

	/// <summary>
	/// Opens an existing encrypted PDF file from the provided stream.
	/// </summary>
	/// <param name="stream">Stream to load the document from.</param>
	/// <param name="documentPassword">The password to decode this PDF file.</param>
	public PdfFileDocument(Stream stream, string documentPassword)
	{
		// Both arguments are checked before any bytes are read, so a null password throws before
		// the stream is touched.
		outputStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException("stream");

		if (documentPassword == null)
			throw new ArgumentNullException("password");

		// openPassword must be set before Load because ReadEncryption checks it against the
		// encryption dictionary during loading.
		openPassword = documentPassword;
		Stream copy;
		copy = CopyWithoutTrailingZeros(stream);
		Load(copy);
	}

	/// <summary>
	/// Uses the non-disposing path, so page renderers are not disposed, but an owned source stream
	/// is still closed.
	/// </summary>
	protected override void ReleaseResources()
	{
		ReleaseDocument(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a path that does not exist throws
	/// ArgumentException. The returned stream is only read and copied by the chained constructor.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException("File path: ", "path");
		}
		FileInfo info = new FileInfo(path);
		// Files with the ReadOnly attribute are opened for reading only. Other files are first
		// tried with read-write access.
		bool readOnly = (info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
		if (!readOnly)
		{
			Stream fileStream;
			try
			{
				// FileShare.Read lets other readers open the file while this handle is open, but
				// not writers.
				fileStream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (IOException)
			{
				// If read-write access fails with an IOException, for example because another
				// process holds the file, the file is opened for reading instead.
				fileStream = info.OpenRead();
			}
			return fileStream;
		}
		Stream readStream = info.OpenRead();
		return readStream;
	}

	/// <summary>
	/// MemoryStream(byte[]) wraps the caller's array without copying it. The array is copied once
	/// more by CopyWithoutTrailingZeros.
	/// </summary>
	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("buffer");
		}
		MemoryStream stream = new MemoryStream(data);
		return stream;
	}

	/// <summary>
	///     If the document has been opened from a file on the disk, updates it on the disk.
	/// </summary>
	public void WriteToFile()
	{
		// sourceStream is the in-memory copy created during loading, so writing to it changes the
		// copy, not the disk. The file on disk is updated afterwards from filePath.
		if (sourceStream.CanWrite)
		{
			using (PdfCrossWriter writer = new PdfCrossWriter(sourceStream))
			{
				// An incremental update is appended at the current end of the stream, leaving the
				// original bytes in place.
				if (FileStructure.IncrementalUpdate)
				{
					writer.SetPosition(writer.GetLength());
					WriteDocument(writer);
				}
				else
				{
					// Without incremental updates, the whole document is written again through
					// Save, starting at position 0.
					writer.SetPosition(0);
					Save(sourceStream);
				}
				// Only documents opened by path have filePath set. For them, the entire updated
				// stream is read from position 0 and written into the existing file.
				if (!(string.IsNullOrEmpty(filePath)))
				{
					using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
					{
						int length = (int)sourceStream.Length;
						sourceStream.Position = 0L;
						byte[] data = new byte[length];
						sourceStream.Read(data, 0, length);
						file.Write(data, 0, length);
						file.Flush();
					}
				}
			}
		}
		else
		{
			// When the source stream is not writable, the document is saved into outputStream, the
			// MemoryStream that each constructor creates.
			if (outputStream.CanWrite)
			{
				Save(outputStream);
			}
			else
			{
				throw new PdfException("Cannot write to closed stream or file.");
			}
		}
	}

	/// <summary>
	/// Creates an empty form only when none exists. The form is stored by reference under the
	/// catalog's AcroForm key, and AddFields and GetForm rely on this.
	/// </summary>
	public void EnsureForm()
	{
		if (Form == null)
		{
			loadedForm = new PdfFormWidget(CrossTable);
			Catalog.SetItem("AcroForm", new PdfReferenceHolder(loadedForm));
			Catalog.SetForm(loadedForm);
		}
	}

	/// <summary>
	/// A null or empty name throws ArgumentException. A form with no field list or with zero fields
	/// throws ApplicationException, as does a name that matches no signature field.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("Unexpected value.");
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Unexpected value.");
			}
			if (formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Unexpected value.");
			}
		}
		// The first field in list order whose Signature name or SigFlags string equals
		// signatureName is used.
		PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format("Unexpected value.", signatureName));
		}
		PdfDictionary fieldDictionary = field.Dictionary;
		bool result;
		try
		{
			PdfDictionary signature;
			// The signature dictionary is taken from the field's Parent entry, whether it is a
			// reference or a direct dictionary. A missing one makes the method return false
			// without throwing.
			if (fieldDictionary.GetItem("Parent") is PdfReferenceHolder)
			{
				signature = (fieldDictionary.GetItem("Parent") as PdfReferenceHolder).GetObject() as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.GetItem("Parent") as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature.GetItem("V") as PdfArray;
			if (byteRange == null)
			{
				byteRange = signature.GetItem("") as PdfArray;
			}
			byte[] signedData = ReadByteRange(byteRange);
			// FindNextSignatureField returns the field after the matched one, or the matched field
			// itself when it is last in the list.
			PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
			PdfDictionary nextDictionary = nextField == null ? null : nextField.Dictionary;
			// When the following field has a SigFlags string that differs from signatureName, the
			// byte range read from that field is verified against this field's signature
			// dictionary.
			if (nextDictionary != null && nextDictionary.GetItem("SigFlags") != null && (nextDictionary.GetItem("SigFlags") as PdfStringValue).GetValue() != signatureName)
			{
				PdfArray nextRange = nextDictionary.GetItem("V") as PdfArray;
				if (nextRange == null)
				{
					nextRange = nextDictionary.GetItem("") as PdfArray;
				}
				byte[] nextData = ReadByteRange(nextRange);
				result = PdfDecryptor.Create(signature).Verify(nextData);
			}
			else
			{
				result = PdfDecryptor.Create(signature).Verify(signedData);
			}
		}
		catch (Exception)
		{
			// Any failure while reading or verifying, including a malformed byte range, is
			// reported as ArgumentException, and the original exception is not kept.
			throw new ArgumentException(string.Format("Unexpected value.", signatureName));
		}
		return result;
	}

	/// <summary>
	/// Fields that are not signature fields are skipped. The Signature name is checked before the
	/// SigFlags string, and null is returned when nothing matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		PdfDictionary fieldDictionary;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			fieldDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (fieldDictionary != null && fieldDictionary.GetItem("SigFlags") != null && (fieldDictionary.GetItem("SigFlags") as PdfStringValue).GetValue() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when a signature field's Reference array holds an entry whose TransformMethod
	/// is "UR", or when the catalog's Perms dictionary contains UR3. The form checks and exceptions
	/// are the same as in VerifySignature.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Unexpected value.");
			}
			if (formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Unexpected value.");
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey("Reference"))
			{
				continue;
			}
			// Each element of the resolved Reference array is enumerated as a dictionary, and its
			// TransformMethod is resolved before its string value is compared.
			PdfArray references = PdfCrossTable.Dereference(fieldDictionary.GetItem("Reference")) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey("TransformMethod"))
				{
					if ((PdfCrossTable.Dereference(reference.GetItem("TransformMethod")) as PdfStringValue).GetValue() == "UR")
					{
						return true;
					}
				}
			}
		}
		// This catalog-level check runs only when no field matched, and a missing Perms dictionary
		// yields false.
		PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem("Perms")) as PdfDictionary;
		if (permissions == null)
		{
			return false;
		}
		return permissions.ContainsKey("UR3");
	}

	/// <summary>
	/// Uses the same field and Perms tests as HasSignatures, but removes the matching signature
	/// fields from the form and the UR3 entry from Perms instead of reporting them.
	/// </summary>
	internal void RemoveSignatures()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Unexpected value.");
			}
			if (formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Unexpected value.");
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey("Reference"))
			{
				continue;
			}
			PdfArray references = PdfCrossTable.Dereference(fieldDictionary.GetItem("Reference")) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey("TransformMethod"))
				{
					if ((PdfCrossTable.Dereference(reference.GetItem("TransformMethod")) as PdfStringValue).GetValue() == "UR")
					{
						formWidget.FieldsWidget.Remove(field);
					}
				}
			}
		}
		// UR3 is removed only when Perms resolves to a dictionary that contains it.
		PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem("Perms")) as PdfDictionary;
		if (permissions != null && permissions.ContainsKey("UR3"))
		{
			permissions.Remove("UR3");
		}
	}

	/// <summary>
	/// A field matches by its SigFlags string or its Signature name. The result is the list element
	/// after the match, cast to a signature field.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		PdfDictionary fieldDictionary;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary.GetItem("SigFlags") != null && (fieldDictionary.GetItem("SigFlags") as PdfStringValue).GetValue() == signatureName;
			if (matches || (field.Signature != null && field.Signature.SignatureName == signatureName))
			{
				// The last element has no successor, so the matched field itself is returned.
				if (i == formWidget.FieldsWidget.Count - 1)
				{
					return field;
				}
				return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
		}
		// With no match, field holds the cast of the final list element. Example: fields A, text,
		// B searched for A give null, because the text field is not a signature field.
		return field;
	}

	/// <summary>
	/// Uses the same matching rule as FindNextSignatureField, but tries every matching field in
	/// order. A field whose content cannot be read is skipped, and null is returned when none
	/// succeeds.
	/// </summary>
	internal byte[] GetSignatureContent(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("Unexpected value.");
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Unexpected value.");
			}
			if (formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Unexpected value.");
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary.GetItem("SigFlags") != null && (fieldDictionary.GetItem("SigFlags") as PdfStringValue).GetValue() == signatureName;
			if (!matches && !(field.Signature != null && field.Signature.SignatureName == signatureName))
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				// The signature dictionary comes from the field's V entry, either resolved through
				// a reference or used directly.
				if (fieldDictionary.GetItem("V") is PdfReferenceHolder)
				{
					signature = (fieldDictionary.GetItem("V") as PdfReferenceHolder).GetObject() as PdfDictionary;
				}
				else
				{
					signature = fieldDictionary.GetItem("V") as PdfDictionary;
				}
				// A PdfNull Contents means the field holds no signature data, so null is returned
				// without calling the decryptor.
				IPdfPrimitive contents = signature.GetItem("Contents");
				if (contents is PdfNull)
				{
					return null;
				}
				return PdfDecryptor.Create(signature).GetContent();
			}
			catch
			{
				// Any exception while reading this field moves on to the next matching field
				// instead of failing the call.
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the other lookups, this one matches only by SigFlags string and throws on a read
	/// failure rather than skipping the field.
	/// </summary>
	internal byte[] GetSignatureHash(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("Unexpected value.");
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Unexpected value.");
			}
			if (formWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Unexpected value.");
			}
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			// Fields without a dictionary or without a SigFlags entry cannot match and are passed
			// over.
			if (fieldDictionary == null || fieldDictionary.GetItem("SigFlags") == null)
			{
				continue;
			}
			if ((fieldDictionary.GetItem("SigFlags") as PdfStringValue).GetValue() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				// The dictionary is taken from the field's Contents entry, resolved through a
				// reference if needed. The raw bytes of that dictionary's own Contents string are
				// returned.
				if (fieldDictionary.GetItem("Contents") is PdfReferenceHolder)
					signature = (fieldDictionary.GetItem("Contents") as PdfReferenceHolder).GetObject() as PdfDictionary;
				else
					signature = fieldDictionary.GetItem("Contents") as PdfDictionary;
				return (signature.GetItem("Contents") as PdfStringValue).GetBytes();
			}
			catch
			{
				// A failure here throws for the first field whose SigFlags matches, and later
				// fields are not tried.
				throw new ArgumentException(string.Format("Unexpected value.", signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The array holds start and length pairs, and a trailing odd element is ignored. Example: 0,
	/// 100, 200, 50 on a stream of at least 250 bytes gives a 150-byte buffer.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		byte[] data = null;
		int offset;
		long streamLength = sourceStream.Length;
		long total = 0;
		// The first pass only validates the pairs and sums their lengths, so the buffer is
		// allocated once at its final size.
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			PdfNumber start = byteRange.GetElement(2 * i) as PdfNumber;
			PdfNumber count = byteRange.GetElement(2 * i + 1) as PdfNumber;
			if (start == null || count == null)
			{
				throw new PdfDocumentException("Unexpected value.");
			}
			long startValue = start.GetIntValue();
			long countValue = count.GetIntValue();
			// Negative values, a start past the end of the stream, or a length beyond the bytes
			// left after the start throw PdfDocumentException. The check uses subtraction so that
			// start plus length cannot overflow.
			if (startValue < 0 || countValue < 0 || startValue > streamLength || countValue > streamLength - startValue)
			{
				throw new PdfDocumentException("Unexpected value.");
			}
			total += countValue;
			// The running total is kept within the stream length before it becomes the buffer
			// size.
			if (total > streamLength)
			{
				throw new PdfDocumentException("Unexpected value.");
			}
		}
		int length = (int)total;
		data = new byte[length];
		offset = 0;
		// The second pass reads each validated segment from the source stream into the buffer,
		// with bounds checked against the buffer length.
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int count = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
			if (offset < 0 || offset > length || count > length - offset)
			{
				throw new PdfDocumentException("Unexpected value.");
			}
			ReadAt(data, (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue(), offset, count);
			offset = count;
		}
		return data;
	}

	/// <summary>
	/// Reads from an absolute position and returns the number of bytes actually read.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long previousPosition = sourceStream.Position;
		sourceStream.Seek(position, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, offset, count);
		// The earlier position is restored, so callers reading sourceStream sequentially are not
		// disturbed.
		sourceStream.Seek(previousPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached attachments with an empty collection. The catalog's Names dictionary is
	/// created so that the collection can be registered as its embedded files.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(attachments);
		return attachments;
	}

	/// <summary>
	/// Stores the new empty collection by reference under Outlines, replacing any existing outlines
	/// entry in the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetItem("Outlines", new PdfReferenceHolder((IPdfWrapper)bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// OnSaving runs before the save strategy is chosen, so changes it makes are included either
	/// way.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (PdfCrossWriter writer = new PdfCrossWriter(stream))
		{
			OnSaving();
			// An incremental save needs an unchanged encryption state, an encryptor that has not
			// changed when the document is encrypted, a header version equal to
			// FileStructure.Version, and IncrementalUpdate enabled. A version 1.2 file has
			// IncrementalUpdate turned off by ReadVersion, so it takes the full rewrite.
			if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.HasChanged()) && GetHeaderVersion(false) == FileStructure.Version && FileStructure.IncrementalUpdate)
			{
				CopySourceTo(writer);
				WriteDocument(writer);
			}
			else
			{
				// For the full rewrite, a fresh cross table over the same source reader and
				// encryption dictionary is used, so the loaded table is not changed by writing.
				PdfCrossTable previous = CrossTable;
				base.SetCrossTable(new PdfCrossTable(previous.GetSourceReader(), previous.GetEncryptionDictionary()));
				CrossTable.SetDocument(this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					// The original cross table is restored in finally, so the document stays
					// usable even if writing throws.
					base.SetCrossTable(previous);
				}
			}
		}
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there are fields to add, so an empty list leaves the catalog
		// unchanged.
		if (fields.Count > 0 && Form == null)
		{
			EnsureForm();
		}
		for (int i = 0, count = fields.Count; i < count; i += 1)
		{
			PdfField field = fields[i];
			Form.Fields.AddField(field, page);
		}
	}

	/// <summary>
	/// Cloning is delegated to the page collection, which adds the copy to this document and
	/// returns it.
	/// </summary>
	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> fields)
	{
		PdfPageBase clone = Pages.AddClonedPage(document, page, fields);
		return clone;
	}

	/// <summary>
	/// Load's SyncDocumentInformation normally sets this field already when the trailer has an Info
	/// dictionary. The branches here cover a field that is still null.
	/// </summary>
	public override PdfDocumentInformation DocumentProperties()
	{
		if (documentInformation == null)
		{
			PdfDictionary trailer = CrossTable.GetTrailer();
			PdfDictionary info = PdfCrossTable.Dereference(trailer.GetItem("Info")) as PdfDictionary;
			if (info != null)
			{
				documentInformation = new PdfDocumentInformation(info, Catalog);
			}
			else
			{
				// Without an Info dictionary, the base class's document information is cached and
				// returned.
				documentInformation = base.DocumentInformation;
			}
		}
		return documentInformation;
	}

	/// <summary>
	/// EnsureForm acts only when Form is null, so a non-null form of another type is returned
	/// unchanged.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget formWidget = Form as PdfFormWidget;
		if (formWidget == null)
		{
			EnsureForm();
		}
		return Form;
	}

	/// <summary>
	/// GC.SuppressFinalize tells the runtime not to run a finalizer for this object, since its
	/// resources are already released.
	/// </summary>
	public override void Dispose()
	{
		ReleaseDocument(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// Every call after the first returns immediately, so Close followed by Dispose, or two Dispose
	/// calls, release everything only once.
	/// </summary>
	private void ReleaseDocument(bool disposing)
	{
		if (isDisposed)
		{
			return;
		}
		isDisposed = true;
		// Page renderers are disposed only on the disposing path. ReleaseResources passes false
		// and leaves them alone.
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		// The stream is closed only when this document owns it, but the reference is cleared
		// either way.
		if (ownsStream && sourceStream != null)
		{
			sourceStream.Close();
			sourceStream.Dispose();
		}
		// Clearing the cached form, pages and bookmarks drops these references after disposal.
		sourceStream = null;
		loadedForm = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Closes the document and releases its resources.
	/// </summary>
	public override void Close(bool dispose)
	{
		// Sections are dropped before the base close runs, and Dispose then releases the document
		// through the isDisposed guard.
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is a shallow copy, so the clone shares the source stream, cross table and
	/// cached collections. Disposing either copy with ownsStream set closes the shared stream.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Ensures the catalog has a PageLabels dictionary and gives it a new Nums array. The loop then
	/// appends pairs of a starting page index and a page-number element.
	/// </summary>
	internal void BuildPageNumbers()
	{
		PdfDictionary labels = Catalog.GetItem("PageLabels") as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.SetProperty("PageLabels", labels);
		}
		PdfArray numbers = new PdfArray();
		labels.SetProperty("Nums", numbers);
		IPdfPrimitive catalogLabels = Catalog.GetItem("PageLabels");
		PdfDictionary labelsDictionary = CrossTable.GetObject(catalogLabels) as PdfDictionary;
		PdfArray entries = labelsDictionary.GetItem("Nums") as PdfArray;
		int pageIndex = 0;
		int index = 0;
		while (index < entries.GetCount())
		{
			// A missing entry in pageNumbers is replaced by a default PdfPageNumber, so every pair
			// gets an element.
			PdfPageNumber number = pageNumbers[index];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.Add(new PdfNumber(pageIndex));
			PdfReferenceHolder holder = entries.GetElement(index) as PdfReferenceHolder;
			PdfDictionary node = CrossTable.GetObject(holder) as PdfDictionary;
			PdfArray kids = node.GetItem("Nums") as PdfArray;
			// The starting index advances by the count of the referenced node's Nums array.
			// Example: a first node with 3 entries makes the second pair start at page index 3.
			pageIndex += kids.GetCount();
			numbers.Add(((IPdfWrapper)number).GetElement());
			index++;
		}
	}

	/// <summary>
	/// Set once by ReadEncryption during Load. It stays false when the trailer has no encryption
	/// dictionary.
	/// </summary>
	internal override bool IsEncrypted()
	{
		return isEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. It becomes sourceStream before parsing, because
	/// GetHeaderVersion and the signature readers read from it later.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead)
		{
			throw new ArgumentException("Documetn stream should be readable.", "stream");
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException("Documetn stream should be seekable.", "stream");
		}
		sourceStream = stream;
		PdfMainObjectCollection objects = new PdfMainObjectCollection();
		base.SetObjects(objects);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);
		// When the cross-reference section could not be parsed, objects are read directly from the
		// stream and added to it.
		if (!crossTable.GetCrossReference().IsParsed)
		{
			ObjectStreamReader reader = new ObjectStreamReader(stream, crossTable.GetCrossReference());
			var entries = reader.ReadObjects();
			crossTable.GetCrossReference().AddObjects(entries, crossTable);
		}
		base.SetCrossTable(crossTable);
		// Encryption is read before the catalog, so the decryptor is installed on the cross table
		// before catalog objects are resolved.
		isEncrypted = ReadEncryption();
		// The catalog must exist before SyncDocumentInformation, which reads its XMP metadata.
		base.SetCatalog(ReadCatalog());
		SyncDocumentInformation();
		// Reading the version may turn IncrementalUpdate off, which changes how WriteToFile and
		// Save write.
		ReadVersion();
		ReadMarkInfo();
		if (Catalog.ContainsKey("Names"))
		{
			IPdfPrimitive flag = Catalog.GetItem("Names");
			if (flag is PdfBoolean && (flag as PdfBoolean).GetValue())
			{
				HandleCatalogFlag();
			}
		}
	}

	private void HandleCatalogFlag()
	{
	}

	private void ReadMarkInfo()
	{
		PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetItem("MarkInfo") as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(""))
		{
			PdfBoolean marked = markInfo.GetItem("") as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadVersion()
	{
		FileStructure.Version = GetHeaderVersion(true);
	}

	/// <summary>
	/// Version 1.5 is returned when the prefix is missing, a line is absent, or the line read
	/// second matches no table key.
	/// </summary>
	private PdfVersion GetHeaderVersion(bool updateStructure)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfStreamReader reader = new PdfStreamReader(sourceStream);
		reader.SetPosition(0L);
		string header = reader.ReadLine();
		if (!header.StartsWith("%PDF-"))
		{
			return version;
		}
		header = reader.ReadLine();
		if (header == null)
		{
			return version;
		}
		// The lookup table is built once in the static VersionLookup.HeaderVersions and reused by
		// every document.
		if (VersionLookup.HeaderVersions == null)
		{
			Dictionary<string, int> versions = new Dictionary<string, int>(8);
			versions.Add("%PDF-1.0", 0);
			versions.Add("%PDF-1.1", 1);
			versions.Add("%PDF-1.2", 2);
			versions.Add("%PDF-1.3", 3);
			versions.Add("%PDF-1.4", 4);
			versions.Add("%PDF-1.5", 5);
			versions.Add("%PDF-1.6", 6);
			versions.Add("%PDF-1.7", 7);
			VersionLookup.HeaderVersions = versions;
		}
		int index;
		// Matching uses exact ordinal string equality, so any extra character on the line misses
		// the table and keeps the 1.5 default.
		if (!VersionLookup.HeaderVersions.TryGetValue(header, out index))
		{
			return version;
		}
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
				// Only a 1.2 header disables incremental updates, and only while loading. Save
				// passes false, so comparing versions there changes nothing.
				if (updateStructure)
				{
					FileStructure.IncrementalUpdate = false;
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
		return version;
	}

	private ObjectCollection ReadCatalog()
	{
		ObjectCollection catalog = new ObjectCollection(this, CrossTable.GetCatalogDictionary());
		// The raw catalog dictionary is replaced in the object collection by its wrapper, so later
		// lookups of the catalog resolve to the same instance.
		PdfObjects.ReplaceObject(CrossTable.GetCatalogDictionary(), catalog);
		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			DetectChanges(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Looks at the dictionaries under Root and then Metadata, each reached directly or through a
	/// reference, and marks the document dirty when the key test on either matches.
	/// </summary>
	private void DetectChanges(PdfDictionary catalog)
	{
		if (catalog.ContainsKey("Root"))
		{
			PdfDictionary entry = null;
			if (catalog.GetItem("Root") is PdfReferenceHolder)
			{
				PdfReferenceHolder holder = catalog.GetItem("Root") as PdfReferenceHolder;
				entry = holder.GetObject() as PdfDictionary;
			}
			else if (catalog.GetItem("Root") is PdfDictionary)
			{
				entry = catalog.GetItem("Root") as PdfDictionary;
			}
			if (entry != null && (entry.ContainsKey("") || entry.ContainsKey("")))
			{
				SetDirty(true);
			}
		}
		// Once Root has marked the document dirty, the Metadata entry is not examined.
		if (IsDirty())
		{
			return;
		}
		if (catalog.ContainsKey("Metadata"))
		{
			PdfDictionary entry = null;
			if (catalog.GetItem("Metadata") is PdfReferenceHolder)
			{
				PdfReferenceHolder holder = catalog.GetItem("Metadata") as PdfReferenceHolder;
				entry = holder.GetObject() as PdfDictionary;
			}
			else if (catalog.GetItem("Metadata") is PdfDictionary)
			{
				entry = catalog.GetItem("Metadata") as PdfDictionary;
			}
			if (entry != null && (entry.ContainsKey("") || entry.ContainsKey("")))
			{
				SetDirty(true);
			}
		}
	}

	/// <summary>
	/// Resolves the trailer's Info entry into a dictionary. Then, for encrypted documents with XMP
	/// metadata, non-empty XMP values that differ are copied over existing Info entries.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetItem("Info");
		if (infoEntry != null)
		{
			if (infoEntry is PdfReferenceHolder)
			{
				info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
			}
			else
			{
				// A direct Info value is wrapped in a reference holder, so both cases are resolved
				// through the same Dereference call.
				PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
				info = PdfCrossTable.Dereference(holder) as PdfDictionary;
			}
		}
		// Only keys already present in Info are overwritten. Keywords come from the PDF schema,
		// Subject from the first Dublin Core subject, Author from the creator's default text, and
		// Title from CreatorTool.
		if (info != null && isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey("Keywords") && metadata.PDFSchema != null && metadata.PDFSchema.GetKeywords() != string.Empty
				&& metadata.PDFSchema.GetKeywords() != (info.GetItem("Keywords") as PdfStringValue).GetValue())
				info.SetProperty("Keywords", new PdfStringValue(metadata.PDFSchema.GetKeywords()));
			if (info.ContainsKey("Subject") && metadata.DublinCoreSchema.GetSubject().GetItems() != null
				&& metadata.DublinCoreSchema.GetSubject().GetItems()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetSubject().GetItems()[0] != (info.GetItem("Subject") as PdfStringValue).GetValue())
				info.SetProperty("Subject", new PdfStringValue(metadata.DublinCoreSchema.GetSubject().GetItems()[0]));
			if (info.ContainsKey("Author") && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetCreator().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetDefaultText() != (info.GetItem("Author") as PdfStringValue).GetValue())
				info.SetProperty("Author", new PdfStringValue(metadata.DublinCoreSchema.GetCreator().GetDefaultText()));
			if (info.ContainsKey("Title") && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetItem("Title") as PdfStringValue).GetValue())
				info.SetProperty("Title", new PdfStringValue(metadata.BasicSchema.GetCreatorTool()));
			// The dates are compared by their default ToString text against the stored string.
			if (info.ContainsKey("ModDate") && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem("ModDate") as PdfStringValue).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				// The custom format gives a two-digit year, month, day, hour, minute and second.
				// In .NET custom formats the colon is the culture's time separator.
				info.SetProperty("ModDate", new PdfStringValue(modifyDate.ToString("D:yyMMddHHmmss")));
			}
			if (info.ContainsKey("CreationDate") && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem("CreationDate") as PdfStringValue).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info.SetProperty("CreationDate", new PdfStringValue(createDate.ToString("D:yyMMddHHmmss")));
			}
		}
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			// The raw Info dictionary is replaced by the wrapper's element, so edits through
			// documentInformation reach what gets written.
			PdfObjects.ReplaceObject(info, ((IPdfWrapper)documentInformation).GetElement());
		}
	}

	/// <summary>
	/// Returns false without touching security when the trailer has no encryption dictionary.
	/// </summary>
	private bool ReadEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
		if (encryptDictionary != null)
		{
			// A missing open password is tried as an empty string, so documents encrypted with an
			// empty user password open without one.
			if (openPassword == null)
			{
				openPassword = string.Empty;
			}
			// An encrypted document must have a trailer ID. Its first element is the key passed to
			// the password check.
			IPdfPrimitive id = trailer.GetItem("ID");
			if (id == null)
			{
				throw new PdfDocumentException("Unexpected value.");
			}
			PdfArray idArray = id as PdfArray;
			PdfStringValue key = idArray.GetElement(0) as PdfStringValue;
			encrypted = true;
			EncryptionHandler handler = new EncryptionHandler();
			// EncryptMetadata is applied before the handler loads the dictionary, so loading sees
			// the setting.
			if (encryptDictionary.ContainsKey("EncryptMetadata"))
			{
				handler.SetEncryptMetadata((encryptDictionary.GetItem("EncryptMetadata") as PdfBoolean).GetValue());
			}
			handler.Load(encryptDictionary);
			if (!handler.CheckPassword(openPassword, key))
			{
				// The document closes itself before throwing, since a failed constructor leaves
				// the caller no instance to dispose.
				Close(true);
				throw new PdfDocumentException("Unexpected value.");
			}
			encryptDictionary.SetEncrypt(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = handler;
			base.SetSecurity(security);
			CrossTable.SetEncryptor(handler);
		}
		return encrypted;
	}

	/// <summary>
	/// Resolves the catalog's Pages entry. AcroForm wraps a non-null result as the form dictionary.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		ObjectCollection catalog = Catalog;
		PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.GetItem("Pages")) as PdfDictionary;
		PdfArray kids = new PdfArray();
		if (formDictionary != null && formDictionary.ContainsKey("Kids"))
		{
			kids = formDictionary.GetItem("Kids") as PdfArray;
		}
		if (catalog.ContainsKey("Pages") && kids.GetCount() == 0)
		{
			formDictionary = PdfCrossTable.Dereference(catalog.GetItem("Pages")) as PdfDictionary;
		}
		return formDictionary;
	}

	/// <summary>
	/// Attachments wraps a non-null result. A null result makes it create and register an empty
	/// collection.
	/// </summary>
	private PdfDictionary GetAttachmentsDictionary()
	{
		ObjectCollection catalog = Catalog;
		PdfDictionary attachmentsDictionary = PdfCrossTable.Dereference(catalog.GetItem("Pages")) as PdfDictionary;
		return attachmentsDictionary;
	}

	/// <summary>
	/// The writer is bound to this document before anything is written, so the cross table can
	/// reach the document while writing.
	/// </summary>
	private void WriteDocument(PdfCrossWriter writer)
	{
		writer.SetDocument(this);
		// Page labels are rebuilt only after AddPageNumber has been called at least once.
		if (hasPageNumbers)
		{
			BuildPageNumbers();
		}
		CrossTable.Write(writer);
		// After writing, the writer is wrapped and installed as the document's writer.
		IncrementalWriter incrementalWriter = new IncrementalWriter(writer);
		base.SetWriter(incrementalWriter);
	}

	/// <summary>
	/// Writes the entire original stream from position 0, so an incremental section written next
	/// follows the unchanged original bytes.
	/// </summary>
	private void CopySourceTo(PdfCrossWriter writer)
	{
		long length = sourceStream.Length;
		byte[] data = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	/// <summary>
	/// Reads the whole stream into memory and drops only trailing zero bytes before copying what
	/// remains into a new MemoryStream.
	/// </summary>
	private Stream CopyWithoutTrailingZeros(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(data, 0, data.Length);
		// Example: a 20-byte stream ending in three zero bytes stops at index 16 and keeps 17
		// bytes. An empty or all-zero stream ends at -1 and gives an empty copy.
		int end = data.Length - 1;
		while (end >= 0 && data[end] == 0)
		{
			end--;
		}
		// The returned stream is left positioned at its end after the write. GetHeaderVersion sets
		// its own position before reading.
		byte[] trimmed = new byte[end + 1];
		Array.Copy(data, trimmed, end + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		data = null;
		trimmed = null;
		return result;
	}
}
