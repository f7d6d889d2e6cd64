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
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Reads the flag that InspectCatalog sets while the catalog is built; InspectCatalog also
	/// reads it to skip its second check once the flag is set.
	/// </summary>
	internal bool IsLoaded() => isLoaded;

	internal void SetLoaded(bool value)
	{
		isLoaded = value;
	}

	/// <summary>
	/// Each assigned value is appended to pageNumbers instead of replacing a single value, and
	/// hasChanges is raised so the next WriteDocument call runs BuildPageTree, which reads
	/// pageNumbers by index, one entry for each kid of the page tree root.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			// The collection is created on the first assignment, so it is null until PageNumber
			// has been set at least once.
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}
			hasChanges = true;
			pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Holds the password recorded by the password constructors; authentication in ReadEncryption
	/// uses encryptionPassword instead.
	/// </summary>
	internal string UserPassword() => userPassword;

	internal void SetUserPassword(string value)
	{
		userPassword = value;
	}

	/// <summary>
	/// Built once and cached. When the catalog has an embedded-files dictionary it is wrapped and
	/// registered with the catalog; otherwise CreateAttachments adds a names tree to the catalog,
	/// so just reading this property on a document without attachments changes the catalog that is
	/// saved later.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
				if (embeddedFiles == null)
				{
					CreateAttachments();
				}
				else
				{
					attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
					Catalog.SetAttachments(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Both accessors collapse every value except GrayScale and CMYK to RGB, so setting any other
	/// enum value stores RGB, and a field holding any other value reads back as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
			{
				return PdfColorSpace.RGB;
			}
			return colorSpace;
		}
		set
		{
			if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
			{
				colorSpace = PdfColorSpace.RGB;
			}
			else
			{
				colorSpace = value;
			}
		}
	}

	/// <summary>
	/// Form reads this flag to decide whether a document without a form dictionary should get a
	/// new, empty form instead of returning null.
	/// </summary>
	public bool IsDirty() => dirty;

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	/// <summary>
	/// Cached once it is non-null. If the catalog holds a form dictionary, it is wrapped and
	/// registered, and unless PdfPageBase.SkipWidgetInitialization is set, every page that is a
	/// PdfPageWidget has its widgets initialised so they attach to the loaded fields. With no form
	/// dictionary and the dirty flag clear, null is returned and the lookup is retried on the next
	/// access.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (form == null)
			{
				PdfDictionary formDictionary = GetAcroFormDictionary();
				if (formDictionary != null)
				{
					form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.SetForm(form);
					if (!PdfPageBase.SkipWidgetInitialization)
					{
						for (int i = 0; i < (form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
						{
							if ((form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
							{
								((form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget).InitializeWidgets();
							}
						}
					}
				}
				else if (IsDirty())
				{
					// Creates an empty form and stores a reference to it in the catalog so that it
					// is written on save; these are the same steps CreateForm takes.
					form = new PdfFormWidget(CrossTable);
					Catalog.SetProperty(PdfNamedAction.b("", 15), new PdfReference(form));
					Catalog.SetForm(form);
				}
			}
			return form;
		}
	}

	/// <summary>
	/// When the catalog has an outline entry, it is dereferenced, wrapped and read by Load once.
	/// Otherwise CreateBookmarks adds a new collection and a catalog entry, and the non-null cache
	/// returns that collection from then on.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (Catalog.ContainsKey(PdfNamedAction.b("", 14)))
			{
				if (bookmarks == null)
				{
					PdfDictionary outlines = PdfReader.Dereference(Catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionary;
					bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					bookmarks.Load();
				}
			}
			else if (bookmarks == null)
			{
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	/// <summary>
	/// A non-zero cached value is returned as is; zero means the level has not been worked out yet.
	/// Otherwise the output intents are checked first. The XMP metadata is then scanned only when
	/// there are no output intents or an intent gave Pdf_A1B. If that scan finds no match, the
	/// result becomes None, so an intent that gives Pdf_A1B without matching XMP ends as None,
	/// while a Pdf_X1A2001 result from an intent is kept.
	/// </summary>
	public override PdfConformanceLevel Conformance
	{
		get
		{
			if (conformance != 0)
			{
				return conformance;
			}
			PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 12)) as PdfArray;
			if (outputIntents != null)
			{
				// Entries that are not dictionaries are skipped, and the first matching intent
				// ends the loop through break.
				for (int i = 0; i < outputIntents.Count(); i++)
				{
					PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfNameObject subtype = intent.GetValue(PdfNamedAction.b("", 12)) as PdfNameObject;
					if (subtype.Value() == PdfNamedAction.b("", 12))
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					// This branch also needs the document information dictionary to hold an entry
					// whose string value matches before Pdf_X1A2001 is chosen.
					if (subtype.Value() == PdfNamedAction.b("", 12) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 12)))
					{
						PdfStringValue version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 12)) as PdfStringValue;
						if (version.Value() == PdfNamedAction.b("", 12))
						{
							conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			if (outputIntents == null || conformance == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.b("", 12);
				string conformanceName = PdfNamedAction.b("", 12);
				XmlElement xmlElement = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				// Scans two levels: the children of the xmpmeta root and their children. A node
				// matches either through two attributes or through two child elements with
				// matching inner text, and found ends the outer loop as well.
				foreach (XmlNode childNode in xmlElement.ChildNodes)
				{
					foreach (XmlNode xmlNode in childNode.ChildNodes)
					{
						XmlAttribute partAttribute = xmlNode.Attributes[partName];
						XmlAttribute conformanceAttribute = xmlNode.Attributes[conformanceName];
						if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", 12) && conformanceAttribute.Value == PdfNamedAction.b("", 12))
						{
							conformance = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (xmlNode.InnerXml.Contains(PdfNamedAction.b("", 12)) && xmlNode[partName].InnerText == PdfNamedAction.b("", 12) && xmlNode[conformanceName].InnerText == PdfNamedAction.b("", 12))
						{
							conformance = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
					}
					if (found)
					{
						break;
					}
				}
				if (!found)
				{
					conformance = PdfConformanceLevel.None;
				}
			}
			return conformance;
		}
		// Any value is stored, including zero, which makes the next read work the level out again.
		set
		{
			conformance = value;
		}
	}

	/// <summary>
	/// The file is opened by OpenFile and, with disposeSource true, closed once its bytes are
	/// copied into memory. ownsStream lets DisposeCore close the memory copy held in fileStream,
	/// and filePath lets WriteToFile write the result back to disk.
	/// </summary>
	public PdfFileDocument(string path)
		: this(OpenFile(path), disposeSource: true)
	{
		ownsStream = true;
		filePath = path;
	}

	/// <summary>
	/// Goes through the stream-and-password constructor, which loads the open FileStream itself
	/// without copying it, so the file stays open until DisposeCore closes it because ownsStream is
	/// set.
	/// </summary>
	public PdfFileDocument(string path, string password)
		: this(OpenFile(path), password)
	{
		ownsStream = true;
		SetUserPassword(password);
		filePath = path;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream, copied without trailing zeros, and the wrapper is
	/// then disposed by the private constructor.
	/// </summary>
	public PdfFileDocument(byte[] data)
		: this(CreateStream(data), disposeSource: true)
	{
		ownsStream = true;
	}

	public PdfFileDocument(byte[] data, string password)
		: this(CreateStream(data), password)
	{
		SetUserPassword(password);
		ownsStream = true;
	}

	/// <summary>
	/// The source may be disposed right after trimming because Load receives the separate copy
	/// returned by TrimTrailingZeros, not the source itself.
	/// </summary>
	private PdfFileDocument(Stream stream, bool disposeSource)
	{
		memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is copied but neither disposed nor owned. Because ownsStream stays
	/// false, DisposeCore does not close the memory copy and only clears the field.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
	}

	/// <summary>
	/// The stream is used directly, without trimming, so it must stay open and seekable while the
	/// document is in use, because ReadRanges, CopyOriginal and ReadHeaderVersion all read from
	/// fileStream. The password is stored before Load because ReadEncryption reads
	/// encryptionPassword.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		encryptionPassword = password;
		Load(stream);
	}

	/// <summary>
	/// Passing false skips the disposal of page renderers but still closes an owned stream.
	/// </summary>
	~PdfFileDocument()
	{
		DisposeCore(disposing: false);
	}

	/// <summary>
	/// A null path raises ArgumentNullException and a missing file raises ArgumentException. A file
	/// with the read-only attribute is opened for reading only. Other files are opened read-write
	/// while sharing reads, and an IOException on that attempt falls back to a read-only stream.
	/// WriteToFile later rejects a stream that cannot write.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
		}
		FileInfo fileInfo = new FileInfo(path);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		FileStream fileStream;
		try
		{
			fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			fileStream = fileInfo.OpenRead();
		}
		return fileStream;
	}

	/// <summary>
	/// A null array raises ArgumentNullException before any stream is built.
	/// </summary>
	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		MemoryStream result = new MemoryStream(data);
		return result;
	}

	/// <summary>
	/// Saves a full copy into memoryBuffer first and then requires fileStream to be writable. With
	/// incremental update on, the output of WriteDocument is appended at the end of the stream;
	/// otherwise the whole document is saved over it from position 0. When a file path is known,
	/// the entire content of fileStream is then copied to that file, and this copy is what reaches
	/// the disk when fileStream is the in-memory copy made by the path constructor.
	/// </summary>
	public void WriteToFile()
	{
		Save(memoryBuffer);
		if (!fileStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 14));
		}
		PdfStreamWriter writer = new PdfStreamWriter(fileStream);
		try
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(writer.GetLength());
				WriteDocument(writer);
			}
			else
			{
				writer.SetPosition(0L);
				Save(fileStream);
			}
			if (!string.IsNullOrEmpty(filePath))
			{
				FileStream output = new FileStream(filePath, FileMode.Open, FileAccess.Write);
				try
				{
					// The cast to int means the copy handles lengths up to int.MaxValue; the whole
					// stream is read into one buffer and written out in a single call.
					int length = (int)fileStream.Length;
					fileStream.Position = 0L;
					byte[] array = new byte[length];
					fileStream.Read(array, 0, length);
					output.Write(array, 0, length);
					output.Flush();
				}
				finally
				{
					((IDisposable)output)?.Dispose();
				}
			}
		}
		finally
		{
			((IDisposable)writer)?.Dispose();
		}
	}

	/// <summary>
	/// Does nothing when a form already exists, whether loaded or created earlier; otherwise it
	/// creates an empty form and links it from the catalog.
	/// </summary>
	public void CreateForm()
	{
		if (form != null)
		{
			return;
		}
		form = new PdfFormWidget(CrossTable);
		Catalog.SetProperty(PdfNamedAction.b("", 18), new PdfReference(form));
		Catalog.SetForm(form);
	}

	/// <summary>
	/// A null or empty name raises ArgumentException, and a form with no fields raises
	/// ApplicationException. The signature dictionary of the named field is found and its byte
	/// range read. If the field that follows it in FieldsWidget carries a different name, the bytes
	/// covered by that field's byte range are verified instead. Any failure inside the try block
	/// comes out as an ArgumentException that names the signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 12));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 12));
			}
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 12), signatureName));
		}
		PdfDictionary fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try
		{
			PdfDictionary signature;
			// The signature value may be stored as an indirect reference or inline as a
			// dictionary, so both forms are accepted.
			if (fieldDictionary.GetValue(PdfNamedAction.b("", 12)) is PdfReference)
			{
				signature = (fieldDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfReference).Resolve() as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfDictionary;
			}
			if (signature == null)
			{
				result = false;
			}
			else
			{
				PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 12)) as PdfArray;
				// A second lookup is tried when the first one does not yield an array.
				if (byteRange == null)
				{
					byteRange = signature.GetValue(PdfNamedAction.b("", 12)) as PdfArray;
				}
				byte[] signedBytes = ReadRanges(byteRange);
				PdfSignatureFieldWidget nextField = FindFollowingSignatureField(pdfFormWidget, signatureName);
				PdfDictionary nextDictionary = (nextField != null) ? nextField.Dictionary : null;
				// Example: with fields [sigA, sigB] and the name sigA, FindFollowingSignatureField
				// returns sigB, whose name differs, so the bytes of sigB's range are passed to
				// Verify; for sigB, the last field, it returns sigB itself and its own bytes are
				// used.
				if (nextDictionary != null && nextDictionary.GetValue(PdfNamedAction.b("", 12)) != null && (nextDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfStringValue).Value() != signatureName)
				{
					byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfArray;
					if (byteRange == null)
					{
						byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfArray;
					}
					byte[] nextBytes = ReadRanges(byteRange);
					result = PdfSecurityHandler.Create(signature).Verify(nextBytes);
				}
				else
				{
					result = PdfSecurityHandler.Create(signature).Verify(signedBytes);
				}
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 12), signatureName));
		}
		return result;
	}

	/// <summary>
	/// Walks FieldsWidget, skipping fields that are not signature fields, and returns the first one
	/// whose Signature.SignatureName or whose string entry in its field dictionary equals the name.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
			if (dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 7)) != null && (dictionary.GetValue(PdfNamedAction.b("", 7)) as PdfStringValue).Value() == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return pdfSignatureFieldWidget;
	}

	/// <summary>
	/// Returns true as soon as a signature field holds an array of dictionaries in which one
	/// entry's string value matches, or, failing that, when the catalog dictionary held in
	/// permissions contains its key. A form with no fields raises ApplicationException instead of
	/// returning false.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 14));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 14));
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 14)))
			{
				continue;
			}
			PdfArray references = PdfReader.Dereference(dictionary.GetValue(PdfNamedAction.b("", 14))) as PdfArray;
			// The foreach casts every element to PdfDictionary, so an element of another type
			// raises InvalidCastException.
			foreach (PdfDictionary entry in references)
			{
				if (!entry.ContainsKey(PdfNamedAction.b("", 14)))
				{
					continue;
				}
				if ((PdfReader.Dereference(entry.GetValue(PdfNamedAction.b("", 14))) as PdfStringValue).Value() == PdfNamedAction.b("", 14))
				{
					return true;
				}
			}
		}
		PdfDictionary permissions = PdfReader.Dereference(Catalog.GetValue(PdfNamedAction.b("", 14))) as PdfDictionary;
		if (permissions == null)
		{
			return false;
		}
		if (!permissions.ContainsKey(PdfNamedAction.b("", 14)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs the same scan as HasSignatures but removes each matching signature field from
	/// FieldsWidget, then deletes the key from the catalog dictionary held in permissions.
	/// </summary>
	internal void RemoveSignatureWidget()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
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
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 7)))
			{
				continue;
			}
			PdfArray references = PdfReader.Dereference(dictionary.GetValue(PdfNamedAction.b("", 7))) as PdfArray;
			foreach (PdfDictionary entry in references)
			{
				if (!entry.ContainsKey(PdfNamedAction.b("", 7)))
				{
					continue;
				}
				if ((PdfReader.Dereference(entry.GetValue(PdfNamedAction.b("", 7))) as PdfStringValue).Value() == PdfNamedAction.b("", 7))
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		PdfDictionary permissions = PdfReader.Dereference(Catalog.GetValue(PdfNamedAction.b("", 7))) as PdfDictionary;
		if (permissions.ContainsKey(PdfNamedAction.b("", 7)))
		{
			permissions.Remove(PdfNamedAction.b("", 7));
		}
	}

	/// <summary>
	/// Finds the named field the same way as GetSignatureContents and returns the entry right after
	/// it in FieldsWidget, cast to a signature field, so the result is null when that entry is not
	/// a signature field. When the named field is last, the field itself is returned. Example: for
	/// [sigA, text, sigB], sigA gives null and sigB gives sigB.
	/// </summary>
	private PdfSignatureFieldWidget FindFollowingSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			bool matches = dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 11)) != null && (dictionary.GetValue(PdfNamedAction.b("", 11)) as PdfStringValue).Value() == signatureName;
			if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != signatureName))
			{
				continue;
			}
			if (i != formWidget.FieldsWidget.Count - 1)
			{
				return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return pdfSignatureFieldWidget;
		}
		return pdfSignatureFieldWidget;
	}

	/// <summary>
	/// The field is matched by its dictionary entry or by Signature.SignatureName. The first match
	/// has its signature dictionary resolved, direct or indirect, and its contents read through
	/// PdfSecurityHandler. Any failure becomes an ArgumentException, and null is returned when no
	/// field matches.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 19));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 19));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 19));
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			bool matches = dictionary != null && dictionary.GetValue(PdfNamedAction.b("", 19)) != null && (dictionary.GetValue(PdfNamedAction.b("", 19)) as PdfStringValue).Value() == signatureName;
			if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != signatureName))
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (!(dictionary.GetValue(PdfNamedAction.b("", 19)) is PdfReference))
				{
					signature = dictionary.GetValue(PdfNamedAction.b("", 19)) as PdfDictionary;
				}
				else
				{
					signature = (dictionary.GetValue(PdfNamedAction.b("", 19)) as PdfReference).Resolve() as PdfDictionary;
				}
				return PdfSecurityHandler.Create(signature).GetContents();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 19), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike GetSignatureContents, a field matches only through the string entry in its
	/// dictionary, never through Signature.SignatureName. The raw bytes of a string value in the
	/// signature dictionary are returned.
	/// </summary>
	internal byte[] GetSignatureRange(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 4));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.b("", 4));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 4));
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 4)) == null)
			{
				continue;
			}
			if ((dictionary.GetValue(PdfNamedAction.b("", 4)) as PdfStringValue).Value() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (!(dictionary.GetValue(PdfNamedAction.b("", 4)) is PdfReference))
				{
					signature = dictionary.GetValue(PdfNamedAction.b("", 4)) as PdfDictionary;
				}
				else
				{
					signature = (dictionary.GetValue(PdfNamedAction.b("", 4)) as PdfReference).Resolve() as PdfDictionary;
				}
				return (signature.GetValue(PdfNamedAction.b("", 4)) as PdfStringValue).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 4), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The array holds pairs of start and count. Every pair is checked before anything is
	/// allocated: neither may be negative, each range must end within the stream, and the total
	/// must fit in an int. A trailing odd element is ignored because of the division by two.
	/// Example: [0, 100, 200, 50] on a 250-byte stream gives a 150-byte buffer holding bytes 0 to
	/// 99 and then bytes 200 to 249.
	/// </summary>
	private byte[] ReadRanges(PdfArray byteRange)
	{
		long fileLength = fileStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.Count() / 2; i++)
		{
			long start = (byteRange.GetElement(2 * i) as PdfInteger).Value();
			long count = (byteRange.GetElement(2 * i + 1) as PdfInteger).Value();
			if (start < 0 || count < 0 || start + count > fileLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += count;
		}
		if (total > int.MaxValue)
		{
			throw new ArgumentOutOfRangeException("byteRange");
		}
		byte[] array = new byte[total];
		int offset = 0;
		for (int j = 0; j < byteRange.Count() / 2; j++)
		{
			ReadBytes(array, (byteRange.GetElement(2 * j) as PdfInteger).Value(), offset, (byteRange.GetElement(2 * j + 1) as PdfInteger).Value());
			offset += (byteRange.GetElement(2 * j + 1) as PdfInteger).Value();
		}
		return array;
	}

	/// <summary>
	/// The position is saved and restored so that other readers of fileStream keep their place; the
	/// return value is the count that Read reports.
	/// </summary>
	private int ReadBytes(byte[] buffer, int position, int offset, int count)
	{
		long previous = fileStream.Position;
		fileStream.Seek(position, SeekOrigin.Begin);
		int result = fileStream.Read(buffer, offset, count);
		fileStream.Seek(previous, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one, makes sure the catalog has a names
	/// dictionary, and points its embedded files at the new collection.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(attachments);
		return attachments;
	}

	/// <summary>
	/// The catalog reference added here makes later reads of Bookmarks take the outline branch,
	/// although they still return the cached collection.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty(PdfNamedAction.b("", 16), new PdfReference(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// Calls BeginSave first. A full rewrite is done when encryption was switched on or off, the
	/// encryptor changed, incremental update is off, or the header version differs from
	/// FileStructure.Version; otherwise the original bytes are copied and the changes appended.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfReader crossTable = null;
		PdfStreamWriter writer = new PdfStreamWriter(stream);
		try
		{
			BeginSave();
			if (Security.Enabled != encrypted || (encrypted && Security.Encryptor.IsChanged()) || !FileStructure.IncrementalUpdate || ReadHeaderVersion(false) != FileStructure.Version)
			{
				crossTable = CrossTable;
				// A fresh reader over the same source stream and encryption dictionary is used
				// while writing; the finally block puts the loaded reader back even when writing
				// throws.
				base.SetCrossTable(new PdfReader(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
				CrossTable.SetDocument(this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					base.SetCrossTable(crossTable);
				}
			}
			else
			{
				CopyOriginal(writer);
				WriteDocument(writer);
			}
		}
		finally
		{
			((IDisposable)writer)?.Dispose();
		}
	}

	/// <summary>
	/// An empty list changes nothing. Otherwise a form is created when Form returns null, and every
	/// field is then added on the given page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0)
		{
			if (Form == null)
			{
				CreateForm();
			}
			for (int i = 0; i < fields.Count; i++)
			{
				PdfField field = fields[i];
				Form.Fields.Add(field, page);
			}
		}
	}

	/// <summary>
	/// Delegates to Pages.ImportPage and returns the page it creates.
	/// </summary>
	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> list)
	{
		PdfPageBase result = Pages.ImportPage(document, page, list);
		return result;
	}

	/// <summary>
	/// Cached. Built from the trailer's info dictionary when there is one and from the base class
	/// otherwise; SyncDocumentInformation has usually filled the cache during Load already.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (documentInfo == null)
			{
				PdfDictionary info = PdfReader.Dereference(CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 1))) as PdfDictionary;
				documentInfo = ((info != null) ? new PdfDocumentInformation(info, Catalog) : base.DocumentInformation);
			}
			return documentInfo;
		}
	}

	/// <summary>
	/// Unlike Form, this creates an empty form when none exists, so the result is not null once
	/// CreateForm has run.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			CreateForm();
		}
		return Form;
	}

	/// <summary>
	/// The finalizer is suppressed because DisposeCore has already done its work.
	/// </summary>
	public override void Dispose()
	{
		DisposeCore(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The explicit interface member forwards to the public Dispose through the base type, so the
	/// override runs either way.
	/// </summary>
	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// The disposed flag makes repeated calls do nothing, for example Close followed by Dispose, or
	/// the finalizer after Dispose. Page renderers are disposed only when disposing is true. The
	/// stream is closed only when this document owns it, and all fields are cleared in either case.
	/// </summary>
	private void DisposeCore(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
			if (disposing && Pages.Count > 0)
			{
				for (int i = 0; i < Pages.Count; i++)
				{
					PdfPageBase pdfPageBase = Pages[i];
					PdfPageRenderer renderer = pdfPageBase.RenderPage;
					renderer?.Dispose();
				}
			}
			if (ownsStream && fileStream != null)
			{
				fileStream.Close();
				fileStream.Dispose();
			}
			fileStream = null;
			form = null;
			MPages = null;
			bookmarks = null;
		}
	}

	/// <summary>
	/// Ends with Dispose, so the document cannot be used after Close; ReadEncryption relies on this
	/// to release a document whose password fails.
	/// </summary>
	public override void Close(bool dispose)
	{
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone gives a shallow copy that shares fileStream, the catalog and the cross table
	/// with the original, so disposing one copy closes an owned stream for both.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Makes sure the catalog has its dictionary and gives it a new number array. For each kid of
	/// the page tree root it adds the starting page index and then the element of that kid's label,
	/// defaulting to a new PdfPageNumber when the entry is null. Example: kids holding 3 and 2
	/// pages give [0, label0, 3, label1].
	/// </summary>
	internal void BuildPageTree()
	{
		PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 2)) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.SetValue(PdfNamedAction.b("", 2), pageLabels);
		}
		PdfArray nums = new PdfArray();
		pageLabels.SetValue(PdfNamedAction.b("", 2), nums);
		IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.b("", 2));
		PdfDictionary pageTree = CrossTable.GetObject(pagesEntry) as PdfDictionary;
		PdfArray kids = pageTree.GetValue(PdfNamedAction.b("", 2)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.Count(); i++)
		{
			PdfPageNumber label = pageNumbers[i];
			if (label == null)
			{
				label = new PdfPageNumber();
			}
			nums.Add(new PdfInteger(pageIndex));
			PdfReference kidReference = kids.GetElement(i) as PdfReference;
			PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 2)) as PdfArray;
			pageIndex += kidPages.Count();
			nums.Add(((IPdfWrapper)label).Element());
		}
	}

	/// <summary>
	/// Set by ReadEncryption during Load.
	/// </summary>
	internal override bool IsEncrypted => encrypted;

	/// <summary>
	/// Accepts only streams that are readable and seekable. The reader is bound to this document
	/// and set as CrossTable before ReadEncryption reads the trailer through it. The encryptor is
	/// set on CrossTable before the catalog is built. SyncDocumentInformation needs the catalog for
	/// its metadata, and InitializeVersion reads the header from fileStream.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		}
		fileStream = stream;
		PdfObjectList objects = new PdfObjectList();
		base.SetObjects(objects);
		m_sections = new PdfSectionCollection(this);
		PdfReader reader = new PdfReader(stream);
		reader.SetDocument(this);
		base.SetCrossTable(reader);
		encrypted = ReadEncryption();
		base.SetCatalog(CreateCatalog());
		SyncDocumentInformation();
		InitializeVersion();
		ReadTaggedFlag();
		if (Catalog.ContainsKey(PdfNamedAction.b("", 18)))
		{
			IPdfPrimitive needsRendering = Catalog.GetValue(PdfNamedAction.b("", 18));
			if (needsRendering is PdfBooleanValue && (needsRendering as PdfBooleanValue).Value())
			{
				ApplyNeedsRendering();
			}
		}
	}

	private void ApplyNeedsRendering()
	{
	}

	/// <summary>
	/// Copies a boolean from a catalog dictionary into FileStructure.TaggedPdf; nothing changes
	/// when the dictionary or its key is absent.
	/// </summary>
	private void ReadTaggedFlag()
	{
		PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.b("", 5)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 5)))
		{
			PdfBooleanValue marked = markInfo.GetValue(PdfNamedAction.b("", 5)) as PdfBooleanValue;
			FileStructure.TaggedPdf = marked.Value();
		}
	}

	/// <summary>
	/// Passes true so that a header giving index 2 also turns incremental update off.
	/// </summary>
	private void InitializeVersion()
	{
		FileStructure.Version = ReadHeaderVersion(true);
	}

	/// <summary>
	/// Reads the first two tokens from offset 0. The result stays Version1_5 when the first token
	/// lacks the expected prefix, the second token is null, or it is not in the map. The shared
	/// VersionMap is built once with eight tokens mapped to indices 0 to 7, which the switch turns
	/// into Version1_0 through Version1_7.
	/// </summary>
	private PdfVersion ReadHeaderVersion(bool updateStructure)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfLexer lexer = new PdfLexer(fileStream);
		lexer.Seek(0L);
		string value = lexer.NextToken();
		if (value.StartsWith(PdfNamedAction.b("", 19)))
		{
			value = lexer.NextToken();
			int index;
			if (value != null)
			{
				if (PdfVersionTable.VersionMap == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
					dictionary.Add(PdfNamedAction.b("", 19), 0);
					dictionary.Add(PdfNamedAction.b("", 19), 1);
					dictionary.Add(PdfNamedAction.b("", 19), 2);
					dictionary.Add(PdfNamedAction.b("", 19), 3);
					dictionary.Add(PdfNamedAction.b("", 19), 4);
					dictionary.Add(PdfNamedAction.b("", 19), 5);
					dictionary.Add(PdfNamedAction.b("", 19), 6);
					dictionary.Add(PdfNamedAction.b("", 19), 7);
					PdfVersionTable.VersionMap = dictionary;
				}
				if (PdfVersionTable.VersionMap.TryGetValue(value, out index))
				{
					switch (index)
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
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The raw catalog dictionary is replaced in the object list by its wrapper, so later writes go
	/// through the PdfCatalog object; InspectCatalog then sets the loaded flag.
	/// </summary>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
		PdfObjects.ReplaceObject(CrossTable.GetCatalogDictionary(), catalog);
		InspectCatalog(catalog);
		return catalog;
	}

	/// <summary>
	/// Looks at a catalog entry, resolved when it is a reference or used as is when it is a
	/// dictionary, and sets the loaded flag when it contains the key checked. A second entry is
	/// examined the same way only when the flag is still unset.
	/// </summary>
	private void InspectCatalog(PdfDictionary catalog)
	{
		if (catalog.ContainsKey(PdfNamedAction.b("", 14)))
		{
			if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfReference)
			{
				PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfReference;
				PdfDictionary dictionary = reference.Resolve() as PdfDictionary;
				if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 14)))
				{
					SetLoaded(true);
				}
				else if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 14)))
				{
					SetLoaded(true);
				}
			}
			else if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
				if (dictionary.ContainsKey(PdfNamedAction.b("", 14)))
				{
					SetLoaded(true);
				}
				else if (dictionary.ContainsKey(PdfNamedAction.b("", 14)))
				{
					SetLoaded(true);
				}
			}
		}
		if (IsLoaded())
		{
			return;
		}
		if (!catalog.ContainsKey(PdfNamedAction.b("", 14)))
		{
			return;
		}
		if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfReference)
		{
			PdfReference reference = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfReference;
			PdfDictionary dictionary = reference.Resolve() as PdfDictionary;
			if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 14)))
			{
				SetLoaded(true);
			}
			else if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 14)))
			{
				SetLoaded(true);
			}
		}
		else if (catalog.GetValue(PdfNamedAction.b("", 14)) is PdfDictionary)
		{
			PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
			if (dictionary.ContainsKey(PdfNamedAction.b("", 14)))
			{
				SetLoaded(true);
			}
			else if (dictionary.ContainsKey(PdfNamedAction.b("", 14)))
			{
				SetLoaded(true);
			}
		}
	}

	/// <summary>
	/// A reference in the trailer is dereferenced, and a direct value is wrapped in a PdfReference
	/// first. For encrypted documents with XMP metadata, each info entry that already exists is
	/// overwritten with the XMP value when that value is non-empty and differs; missing entries are
	/// not added. The info dictionary is then wrapped, and the wrapper's element replaces it in the
	/// object list.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 8));
		if (infoEntry != null)
		{
			if (infoEntry is PdfReference)
			{
				info = PdfReader.Dereference(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoEntry);
				info = PdfReader.Dereference(reference) as PdfDictionary;
			}
		}
		if (info != null && encrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.b("", 8)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty && metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.b("", 8)) as PdfStringValue).Value())
			{
				info.SetValue(PdfNamedAction.b("", 8), new PdfStringValue(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 8)) && metadata.DublinCoreSchema.GetTitle().GetValues() != null && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty && metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetValue(PdfNamedAction.b("", 8)) as PdfStringValue).Value())
			{
				info.SetValue(PdfNamedAction.b("", 8), new PdfStringValue(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 8)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetDescription().GetDefaultText() != string.Empty && metadata.DublinCoreSchema.GetDescription().GetDefaultText() != (info.GetValue(PdfNamedAction.b("", 8)) as PdfStringValue).Value())
			{
				info.SetValue(PdfNamedAction.b("", 8), new PdfStringValue(metadata.DublinCoreSchema.GetDescription().GetDefaultText()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 8)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.b("", 8)) as PdfStringValue).Value())
			{
				info.SetValue(PdfNamedAction.b("", 8), new PdfStringValue(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 8)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.b("", 8)) as PdfStringValue).Value())
			{
				info.SetValue(PdfNamedAction.b("", 8), new PdfStringValue(metadata.BasicSchema.GetCreateDate().ToString(PdfNamedAction.b("", 8))));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 8)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.b("", 8)) as PdfStringValue).Value())
			{
				info.SetValue(PdfNamedAction.b("", 8), new PdfStringValue(metadata.BasicSchema.GetModifyDate().ToString(PdfNamedAction.b("", 8))));
			}
		}
		if (info != null)
		{
			documentInfo = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReplaceObject(info, ((IPdfWrapper)documentInfo).Element());
		}
	}

	/// <summary>
	/// Returns false and changes nothing when there is no encryption dictionary. A null password
	/// becomes an empty string, so constructors without a password still try to authenticate. The
	/// trailer entry checked here is required, and its first element is passed to Authenticate. On
	/// failure the document is closed before the exception is thrown; on success the encryptor is
	/// stored in the new security object and in CrossTable.
	/// </summary>
	private bool ReadEncryption()
	{
		bool result = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
		if (encryptDictionary == null)
		{
			return result;
		}
		if (encryptionPassword == null)
		{
			encryptionPassword = string.Empty;
		}
		IPdfPrimitive idEntry = trailer.GetValue(PdfNamedAction.b("", 8));
		if (idEntry == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 8));
		}
		PdfArray ids = idEntry as PdfArray;
		PdfStringValue documentId = ids.GetElement(0) as PdfStringValue;
		result = true;
		PdfEncryptionState state = new PdfEncryptionState();
		if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 8)))
		{
			state.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 8)) as PdfBooleanValue).Value());
		}
		state.ReadDictionary(encryptDictionary);
		if (!state.Authenticate(encryptionPassword, documentId))
		{
			Close(true);
			throw new PdfDocumentException(PdfNamedAction.b("", 8));
		}
		encryptDictionary.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = state;
		base.SetSecurity(security);
		CrossTable.SetEncryptor(state);
		return result;
	}

	/// <summary>
	/// Returns the dereferenced catalog entry as a dictionary, or null when it is missing or of
	/// another type, which makes Form fall back to its dirty-flag branch.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary formDictionary = PdfReader.Dereference(catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 11)))
		{
			fields = formDictionary.GetValue(PdfNamedAction.b("", 11)) as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.b("", 11)) && fields.Count() == 0)
		{
			formDictionary = PdfReader.Dereference(catalog.GetValue(PdfNamedAction.b("", 11))) as PdfDictionary;
		}
		return formDictionary;
	}

	/// <summary>
	/// Null here makes Attachments call CreateAttachments instead of wrapping existing files.
	/// </summary>
	private PdfDictionary GetEmbeddedFilesDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary result = PdfReader.Dereference(catalog.GetValue(PdfNamedAction.b("", 17))) as PdfDictionary;
		return result;
	}

	/// <summary>
	/// Page labels are rebuilt only after PageNumber has been set. CrossTable.Save writes the
	/// objects, and the trailer is then built from the same writer and stored.
	/// </summary>
	private void WriteDocument(PdfStreamWriter writer)
	{
		writer.SetDocument(this);
		if (hasChanges)
		{
			BuildPageTree();
		}
		CrossTable.Save(writer);
		PdfTrailer trailer = new PdfTrailer(writer);
		base.SetTrailer(trailer);
	}

	/// <summary>
	/// Copies the whole stream into the writer as the base for an incremental update, reading it in
	/// one call with the length cast to int.
	/// </summary>
	private void CopyOriginal(PdfStreamWriter writer)
	{
		long length = fileStream.Length;
		byte[] array = new byte[length];
		fileStream.Position = 0L;
		fileStream.Read(array, 0, (int)length);
		writer.Write(array);
	}

	/// <summary>
	/// Reads the whole stream from position 0, walks back from the last byte past zero bytes, and
	/// copies the rest into a new MemoryStream. Example: a 10-byte stream ending in two zeros gives
	/// 8 bytes. The position is left at the end after Write, and ReadHeaderVersion seeks to 0 on
	/// its own.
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
		byte[] buffer = new byte[num + 1];
		Array.Copy(array, buffer, num + 1);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(buffer, 0, buffer.Length);
		return memoryStream;
	}
}
