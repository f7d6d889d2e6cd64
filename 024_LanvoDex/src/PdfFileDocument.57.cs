/*
 * Loads an existing PDF from a file path, byte array or stream and reads its cross-reference
 * table, security handler, catalog, document information, version and mark-info in a fixed order
 * in Load. Views such as the form, bookmarks, attachments, document information and conformance
 * level are built on first access and cached in fields. The signature methods walk the form's
 * field widgets to find a signature field by name, read the signed byte ranges from the source
 * stream and pass them to PdfSignatureVerifier. Saving either appends an incremental update after
 * the original bytes or rewrites the whole document through a fresh cross table, then restores the
 * original table. Dispose releases page renderers and, when the document owns it, the source
 * stream.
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
	/// Only DetectRecovery assigns this, and only to true, while the catalog is read in Load;
	/// nothing in this file sets it back to false.
	/// </summary>
	internal bool IsRecovered
	{
		get
		{
			return isRecovered;
		}
		set
		{
			isRecovered = value;
		}
	}

	/// <summary>
	/// The getter returns the pageNumber field, which the setter leaves untouched; each assignment
	/// instead appends one entry to pageNumbers, so the order of assignments gives the index that
	/// BuildPageTree later reads with pageNumbers[counter].
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get {

			return pageNumber;
		}
		set
		{
			// The collection is created on the first assignment only, so pageNumbers stays null
			// for a document whose page numbers were never set.
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}
			// This flag makes WriteDocument call BuildPageTree before the cross table is written,
			// and it also guarantees that pageNumbers is non-null when BuildPageTree runs.
			pageNumbersChanged = true;
			pageNumbers.Add(value);
		}
	}

	internal string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	/// <summary>
	/// When the catalog has no names dictionary the property returns null and nothing is cached, so
	/// the lookup is repeated on the next access.
	/// </summary>
	public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary names = GetNamesDictionary();
				if (names != null)
				{
					attachments = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
					Catalog.SetAttachments(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept: the setter stores RGB for any other value and the
	/// getter reports RGB for any other stored value, so callers only ever see one of those three.
	/// </summary>
	public override LanvoDex.Graphics.PdfColorSpace ColorSpace
	{
		get
		{
			if (colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB || colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK ||
                colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            else
            {
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
		}
		set
		{
			if (value == LanvoDex.Graphics.PdfColorSpace.RGB || value == LanvoDex.Graphics.PdfColorSpace.CMYK ||
                value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
            {
                colorSpace = value;
            }
            else
            {
                colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
		}
	}

	/// <summary>
	/// Returns null without caching when the catalog has no form dictionary, so each access
	/// searches again until one exists or CreateFormWidget is called.
	/// </summary>
	public override LanvoDex.Fields.PdfForm Form
	{
		get
		{
            if (form == null)
            {
                PdfDictionary formDictionary = GetAcroFormDictionary();
                if (formDictionary != null)
                {
                    form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(form);
                    // Unless field loading is disabled globally, every page that is a
                    // PdfPageWidget adds its fields to the new form; other page types are skipped.
                    if (!PdfPageBase.IsFieldLoadingDisabled)
                    {
                        // The document is taken from the form's cross table rather than from this
                        // instance, and the page loop runs over that document's pages.
                        PdfFileDocument document = form.CrossTable.GetDocument() as PdfFileDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                            if (page != null)
                            {
                                page.AddFieldsToForm();
                            }
                        }
                    }
                }
            }
            return form;
		}
	}

	/// <summary>
	/// Reading this property on a document without the catalog entry tested here goes through
	/// GetOrCreateBookmarks, which writes a new empty collection into the catalog, so merely
	/// reading Bookmarks can change what is saved.
	/// </summary>
	public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
	{
		get
		{
            if (bookmarks == null)
            {
                if (Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)))
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionary;
					bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
					// Initialize runs once, right after the collection is built over the
					// dereferenced dictionary; later reads return the cached collection.
					bookmarks.Initialize();
                }
                else
                {
					bookmarks = GetOrCreateBookmarks();
                }
            }
            return bookmarks;
		}
	}

	/// <summary>
	/// Once a level other than None has been stored it is returned without looking at the file
	/// again, including a value given through the setter.
	/// </summary>
	public override PdfConformanceLevel Conformance
	{
		get
		{
			if (conformance != PdfConformanceLevel.None)
			{
				return conformance;
			}
			// Each output intent is examined in order and the loop stops at the first match: the
			// first subtype test gives Pdf_A1B, the second needs a matching document-information
			// string as well and gives Pdf_X1A2001.
			PdfArray outputIntents = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.Count(); i++)
				{
					PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
					// Array entries that are not dictionaries are skipped rather than treated as a
					// mismatch.
					if (intent == null)
					{
						continue;
					}
					PdfNameValue subtype = intent.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfNameValue;
					if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 12))
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 12)
						&& DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
					{
						PdfStringValue value = DocumentInformation.Dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfStringValue;
						if (value.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 12))
						{
							conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// A Pdf_A1B result from the output intents, or a file without output intents, is
			// confirmed against the XMP metadata; if no XMP node matches, conformance is reset to
			// None, whereas a Pdf_X1A2001 result is kept without this check.
			if (outputIntents == null || conformance == PdfConformanceLevel.Pdf_A1B)
			{
				string attributeNamePart = LanvoDex.Actions.PdfNamedAction.b("", 12);
				string attributeNameConformance = LanvoDex.Actions.PdfNamedAction.b("", 12);
				XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool pdf1b = false;
				// Only the children of the xmpmeta element and their direct children are visited;
				// a node matches either through two attributes or through two child elements with
				// the expected inner text.
				foreach (XmlNode node in xmpMeta.ChildNodes)
				{
					foreach (XmlNode cnode in node.ChildNodes)
					{
						XmlAttribute attributePart = cnode.Attributes[attributeNamePart];
						XmlAttribute attributeConformance = cnode.Attributes[attributeNameConformance];
						if (attributePart != null && attributeConformance != null
							&& attributePart.Value == LanvoDex.Actions.PdfNamedAction.b("", 12)
							&& attributeConformance.Value == LanvoDex.Actions.PdfNamedAction.b("", 12))
						{
							conformance = PdfConformanceLevel.Pdf_A1B;
							pdf1b = true;
							break;
						}
						if (cnode.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))
							&& cnode[attributeNamePart].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 12)
							&& cnode[attributeNameConformance].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 12))
						{
							conformance = PdfConformanceLevel.Pdf_A1B;
							pdf1b = true;
							break;
						}
					}
					// The flag stops the outer loop as well, since the inner break only leaves the
					// loop over child nodes.
					if (pdf1b == true)
						break;
				}
				if (!pdf1b)
				{
					conformance = PdfConformanceLevel.None;
				}
			}
			return conformance;
		}
		set
		{
			conformance = value;
		}
	}

	/// <overloads>
	/// Initializes a new instance of the <see cref="PdfFileDocument"/> class. 
	/// </overloads>
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
	/// </summary>
	/// <param name="fileName">A value that represents the name of an existing file.</param>
	public PdfFileDocument(string fileName) : this(ReadFile(fileName), true)
	{
		// The private constructor has already disposed the file stream after copying its bytes, so
		// the owned stream is the in-memory copy held as sourceStream, which Dispose closes.
		ownsStream = true;
		// Keeping the path lets SaveToFile write the saved bytes back to this file.
		filePath = fileName;
	}

	/// <summary>
	/// Initialize a new instance of PdfFileDocument class.
	/// </summary>
	/// <param name="fileName">fileName</param>
	/// <param name="openpassword">open password</param>
	public PdfFileDocument(string fileName, string openpassword) : this(ReadFile(fileName), openpassword)
	{
		// This path goes through the password constructor, which loads ReadFile's stream without
		// copying it, so sourceStream is the opened file itself and ownsStream makes Dispose close
		// it.
		ownsStream = true;
		Title = openpassword;
		filePath = fileName;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
	/// </summary>
	/// <param name="content">A <see cref="Byte"/> array which contains the data for PDF file.</param>
	public PdfFileDocument(byte[] content):this(ReadFile(content), true)
	{
		// The byte array is wrapped by ReadFile, copied without trailing zeros, and the wrapper is
		// disposed by the private constructor.
		ownsStream = true;
	}

	/// <summary>
	/// Initialize a new instance of PdfFileDocument class.
	/// </summary>
	/// <param name="content"></param>
	/// <param name="openpassword">open password</param>
	public PdfFileDocument(byte[] content, string openpassword) : this(ReadFile(content), openpassword)
	{
		Title = openpassword;
		// Like the other password constructors, the stream from ReadFile becomes sourceStream
		// directly, with trailing zeros kept.
		ownsStream = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
	/// </summary>
	/// <param name="textreader">A <see cref="MemoryStream"/> object.</param>
	private PdfFileDocument(Stream textreader, bool interactive)
	{
		// Every constructor creates incrementalStream; SaveToFile saves into it before writing to
		// the source stream.
		incrementalStream = new MemoryStream();
		Stream stream;

		if (textreader == null)
		{
			throw new ArgumentNullException("textreader");
		}
		// The whole input is copied into a new memory stream that Load keeps as sourceStream, so
		// the caller's stream is no longer read after this point.
		stream = TrimTrailingZeros(textreader);
		if (interactive)
		{
			// Only the file and byte-array constructors pass true; their stream was opened here,
			// so it is disposed once copied, while a caller-supplied stream is left open.
			textreader.Dispose();
		}
		Load(stream);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
	/// </summary>
	/// <param name="textreader">A <see cref="MemoryStream"/> object.</param>
	public PdfFileDocument(Stream textreader)
	{
		// This constructor doesn't set ownsStream and doesn't dispose the caller's stream; the
		// document reads only from its own trimmed copy.
		incrementalStream = new MemoryStream();
		Stream stream;

		if (textreader == null)
		{
			throw new ArgumentNullException("textreader");
		}
		stream = TrimTrailingZeros(textreader);
		Load(stream);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfFileDocument"/> class.
	/// </summary>
	/// <param name="textreader">A <see cref="Stream"/> object.</param>
	/// <param name="openpassword">The password.</param>
	public PdfFileDocument(Stream textreader, string openpassword)
	{
		// No trimming happens here: the caller's stream becomes sourceStream itself, so it must
		// stay open, readable and seekable for as long as the document is used.
		incrementalStream = new MemoryStream();
		if (textreader == null)
		{
			throw new ArgumentNullException("textreader");
		}
		else if (openpassword == null)
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		// The password has to be stored before Load, because ReadSecurity checks it while the
		// cross table is being read.
		password = openpassword;
		Load(textreader);
	}

	/// <summary>
	/// The finalizer passes false, which skips the page renderers but still closes an owned source
	/// stream.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// Read-only files are opened for reading only; other files are tried with read/write access
	/// and FileShare.Read, and an IOException, such as the file being open elsewhere, falls back to
	/// read-only.
	/// </summary>
	private static Stream ReadFile(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		FileInfo file = new FileInfo(fileName);
		bool isReadOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
		{
			return file.OpenRead();
		}
		try
		{
			return file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			return file.OpenRead();
		}
	}

	/// <summary>
	/// A null array is rejected here, before any constructor body runs.
	/// </summary>
	private static Stream ReadFile(byte[] content)
	{
		if (content == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		return new MemoryStream(content);
	}

	/// <summary>
	/// 保存文档到文件，该文件不能正在使用。
	/// </summary>
	public void SaveToFile()
	{
		// The document is first saved in full into incrementalStream; the check for a writable
		// source stream comes afterwards, and a read-only file opened by a password constructor
		// fails it.
		Save((Stream)incrementalStream);
		if (sourceStream.CanWrite == false)
		{
			throw new PdfException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		using (PdfStreamWriter writer = new PdfStreamWriter(sourceStream))
		{
			// Without incremental update the whole document is rewritten from offset 0 of the
			// source stream; with it, only WriteDocument's output is appended after the existing
			// bytes.
			if (!FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(0L);
				Save(sourceStream);
			}
			else
			{
				writer.SetPosition(writer.GetLength());
				WriteDocument(writer);
			}
			// Documents opened from a byte array or stream have no file path, so the result stays
			// in sourceStream only.
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}
			// The whole source stream is then copied into the existing file; FileMode.Open
			// requires the file to exist, and the int cast limits the copy to streams under 2 GB.
			using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write))
			{
				int len = (int)sourceStream.Length;
				sourceStream.Position = 0;
				byte[] result = new byte[len];
				sourceStream.Read(result, 0, len);
				fs.Write(result, 0, len);
				fs.Flush();
			}
		}
	}

	/// <summary>
	/// Checks the form field directly, not the Form property, and only then creates an empty form
	/// widget, stores a reference to it in the catalog and registers it, so a second call keeps the
	/// first form.
	/// </summary>
	public void CreateFormWidget()
	{
		if (form == null)
		{
			form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
			Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b("", 8), new PdfReference((IPdfWrapper)form));
			Catalog.SetForm(form);
		}
	}

	/// <summary>
	/// Finds the named signature field, resolves its signature dictionary, reads the bytes covered
	/// by its byte range and verifies them; when the widget after this field carries an entry with
	/// a different name, that widget's byte range is verified against this signature instead.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		LanvoDex.Widget.PdfFormWidget f = Form as LanvoDex.Widget.PdfFormWidget;
		// A form with no field widgets raises ApplicationException before any search takes place.
		if (f != null && (f.FieldsWidget == null || f.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(f, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), signatureName));
		}
		PdfDictionary dictionary = field.Dictionary;
		// Every exception inside this block, including one from the verifier, is rethrown as an
		// ArgumentException formatted with the signature name.
		try
		{
			PdfDictionary signature;
			// The entry may be an indirect reference or a direct dictionary; anything else
			// resolves to null and the method returns false.
			if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) is PdfReference)
			{
				signature = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfReference).GetObject() as PdfDictionary;
			}
			else
			{
				signature = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
			// When the first lookup doesn't yield an array, a second lookup on the same dictionary
			// is tried.
			if (byteRange == null)
			{
				byteRange = signature.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
			}
			// ReadByteRanges reads from sourceStream, so verification covers the bytes as loaded,
			// not edits made since.
			byte[] signedData = ReadByteRanges(byteRange);
			LanvoDex.Widget.PdfSignatureFieldWidget nextField = FindNextSignatureField(f, signatureName);
			PdfDictionary nextDictionary = nextField == null ? null : nextField.Dictionary;
			if (nextDictionary != null
				&& nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) != null
				&& (nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfStringValue).GetValue() != signatureName)
			{
				byteRange = nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
				if (byteRange == null)
				{
					byteRange = nextDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
				}
				byte[] buff = ReadByteRanges(byteRange);
				return PdfSignatureVerifier.Create(signature).Verify(buff);
			}
			return PdfSignatureVerifier.Create(signature).Verify(signedData);
		}
		catch (Exception)
		{
			throw new ArgumentException(
				string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), signatureName));
		}
	}

	/// <summary>
	/// Returns the first signature widget whose Signature name equals the given name or whose
	/// dictionary string entry does; widgets of other types are skipped and null is returned when
	/// nothing matches.
	/// </summary>
	private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string name)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget cur = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (cur == null)
			{
				continue;
			}
			PdfDictionary d = cur.Dictionary;
			if (cur.Signature != null && cur.Signature.SignatureName == name)
			{
				return cur;
			}
			if (d != null && d.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 0)) != null
				&& (d.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfStringValue).GetValue() == name)
			{
				return cur;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as a signature field's array holds a dictionary whose entry resolves to
	/// the expected string; otherwise the result depends only on whether the dictionary read from
	/// the catalog exists and contains the key.
	/// </summary>
	internal bool HasSignatures()
	{
		LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		LanvoDex.Widget.PdfSignatureFieldWidget filed = null;
		// The form has to have at least one field widget, since an empty list raises
		// ApplicationException above.
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			filed = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (filed == null)
			{
				continue;
			}
			else
			{
				PdfDictionary dictionary = filed.Dictionary;
				if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)))
				{
					continue;
				}
				PdfArray array = PdfCrossTable.Dereference(dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfArray;
				foreach (PdfDictionary item in array)
				{
					if (item.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))
						&& (PdfCrossTable.Dereference(item.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfStringValue).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 10))
					{
						return true;
					}
				}
			}
		}
		PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionary;
		if (permissions == null || !permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes each signature widget whose array holds a dictionary with the expected string value,
	/// then deletes a key from the dictionary read from the catalog if that key is present.
	/// </summary>
	internal void RemoveEmptySignatureFields()
	{
		LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		LanvoDex.Widget.PdfSignatureFieldWidget filed;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			filed = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (filed == null)
			{
				continue;
			}
			PdfDictionary dictionary = filed.Dictionary;
			if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
			{
				continue;
			}
			PdfArray array = PdfCrossTable.Dereference(dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfArray;
			foreach (PdfDictionary item in array)
			{
				if (item.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))
					&& (PdfCrossTable.Dereference(item.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfStringValue).GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 5))
				{
					form.FieldsWidget.Remove(filed);
				}
			}
		}
		PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 5))) as PdfDictionary;
		if (permissions.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			permissions.Remove(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
	}

	/// <summary>
	/// Finds the first widget that matches the name by the same two tests as FindSignatureField and
	/// returns the widget after it cast to a signature field, or the match itself when it is the
	/// last widget.
	/// </summary>
	private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget form, string name)
	{
		LanvoDex.Widget.PdfSignatureFieldWidget cur = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			cur = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (cur == null)
			{
				continue;
			}
			PdfDictionary d = cur.Dictionary;
			bool matches = d != null && d.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) != null
				&& (d.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfStringValue).GetValue() == name;
			// A widget is skipped only when neither its dictionary entry nor its Signature name
			// equals the given name.
			if (!matches && (cur.Signature == null || cur.Signature.SignatureName != name))
			{
				continue;
			}
			// The widget that follows a match is only cast, so the result is null when that widget
			// isn't a signature field.
			if (i == form.FieldsWidget.Count - 1)
				return cur;

			return form.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
		}
		// Reached only when nothing matched; cur then holds the cast of the last widget, which is
		// null when that widget isn't a signature field.
		return cur;
	}

	/// <summary>
	/// Uses the same name match as FindNextSignatureField and returns the digest computed by
	/// PdfSignatureVerifier for the first matching field; null when no field matches, and any
	/// failure becomes an ArgumentException.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget filed = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (filed == null)
			{
				continue;
			}
			PdfDictionary dictionary = filed.Dictionary;
			bool matches = dictionary != null && dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) != null
				&& (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfStringValue).GetValue() == signatureName;
			if (!matches && (filed.Signature == null || filed.Signature.SignatureName != signatureName))
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) is PdfReference)
				{
					signature = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfReference).GetObject() as PdfDictionary;
				}
				else
				{
					signature = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) as PdfDictionary;
				}
				return PdfSignatureVerifier.Create(signature).GetDigest();
			}
			catch
			{
				throw new ArgumentException(
					string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// 获取数字签名。
	/// </summary>
	/// <param name="signatureName">数字签名名称。</param>
	/// <returns>byte数组</returns>
	internal byte[] GetSignatureHash(string signatureName)
	{
		// Unlike GetSignatureContents, only the dictionary's string entry is compared with the
		// name, never Signature.SignatureName, and the raw bytes of a string entry in the
		// signature dictionary are returned.
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget filed = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (filed == null)
			{
				continue;
			}
			PdfDictionary dictionary = filed.Dictionary;
			if (dictionary == null || dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) == null
				|| (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).GetValue() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary dictionaryContents;
				if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) is PdfReference)
				{
					dictionaryContents = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfReference).GetObject() as PdfDictionary;
				}
				else
				{
					dictionaryContents = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfDictionary;
				}
				return (dictionaryContents.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfStringValue).GetBytes();
			}
			catch
			{
				throw new ArgumentException(
					string.Format(LanvoDex.Actions.PdfNamedAction.b("", 16), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The array is read as pairs of start and count; a trailing odd element is ignored because of
	/// Count() / 2, and every pair is checked against the source length before anything is read.
	/// </summary>
	private byte[] ReadByteRanges(PdfArray byteRange)
	{
		long sourceLength = sourceStream.Length;
		long length = 0;
		for (int j = 0; j < byteRange.Count() / 2; j++)
		{
			long start = (byteRange.GetItem(2 * j) as PdfIntegerValue).GetIntValue();
			long count = (byteRange.GetItem(2 * j + 1) as PdfIntegerValue).GetIntValue();
			if (start < 0 || count < 0 || start + count > sourceLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			// Example: [0, 100, 200, 50] on a 300-byte source passes the checks, since 200 + 50 =
			// 250, and gives a total of 150 bytes.
			length += count;
		}
		// The total must also fit in an int because it sizes a single byte array.
		if (length > sourceLength || length > int.MaxValue)
		{
			throw new ArgumentOutOfRangeException("byteRange");
		}
		byte[] buff = new byte[(int)length];
		int beginB = 0;
		// In the example the first pair fills buff[0..100); beginB then becomes 100, so the second
		// pair fills buff[100..150).
		for (int i = 0; i < byteRange.Count() / 2; i++)
		{
			this.ReadSourceBytes(buff, (byteRange.GetItem(2 * i) as PdfIntegerValue).GetIntValue(),
				beginB, (byteRange.GetItem(2 * i + 1) as PdfIntegerValue).GetIntValue());
			beginB = (byteRange.GetItem(2 * i + 1) as PdfIntegerValue).GetIntValue();
		}
		return buff;
	}

	/// <summary>
	/// The stream position is saved and restored so that a caller reading the stream sequentially
	/// isn't disturbed; the return value can be lower than count if the stream yields fewer bytes.
	/// </summary>
	private int ReadSourceBytes(byte[] buffer, int begin, int offset, int count)
	{
		long oldCur = sourceStream.Position;
		sourceStream.Seek(begin, SeekOrigin.Begin);
		int r = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(oldCur, SeekOrigin.Begin);
		return r;
	}

	/// <summary>
	/// Always replaces the cached attachments with a new empty collection and registers it as the
	/// catalog's embedded files, even when attachments already exist.
	/// </summary>
	public LanvoDex.Attachments.PdfAttachmentCollection GetOrCreateAttachments()
	{
        attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
	}

	/// <summary>
	/// Always creates a new empty collection and stores a reference to it in the catalog, replacing
	/// any earlier entry under that key; the Bookmarks property calls this when the catalog lacks
	/// outlines.
	/// </summary>
	public LanvoDex.Bookmarks.PdfBookmarkCollection GetOrCreateBookmarks()
	{
		int outlines = 16;
        bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.b("", outlines), new PdfReference((IPdfWrapper)bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// 将文档保存到流
	/// </summary>
	/// <param name="stream">输出流</param>
	public override void Save(Stream stream)
	{
		PdfStreamWriter writer = new PdfStreamWriter(stream);
		try
		{
			// UpdateSecurity runs before the decision, so Security.Enabled reflects any changes
			// made to security settings since loading.
			UpdateSecurity();
			// An incremental save needs the encryption state to match the loaded state, a
			// non-certified encryptor when the file is encrypted, IncrementalUpdate turned on and
			// an unchanged version; false is passed so this check doesn't change
			// IncrementalUpdate.
			bool incremental = Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.IsCertified())
				&& FileStructure.IncrementalUpdate
				&& GetPdfVersion(false) == FileStructure.Version;
			if (incremental)
			{
				// The original bytes are copied first, so the update written by WriteDocument
				// starts after the original end of the file.
				WriteOriginalBytes(writer);
				WriteDocument(writer);
			}
			else
			{
				PdfCrossTable crossTable = CrossTable;
				// A full save writes through a new cross table over the same source stream and
				// encrypt dictionary; the finally block puts the original table back, so the
				// document stays usable even if writing throws.
				base.SetCrossTable(new PdfCrossTable(crossTable.GetSourceStream(), crossTable.GetEncryptDictionary()));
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
		}
		finally
		{
			if (writer != null)
				((IDisposable)writer).Dispose();
		}
	}

	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
	{
		// An empty list does nothing, so no form is created for it.
		if (fields.Count > 0)
		{
			// CreateFormWidget runs only when the form is still null after Form has searched the
			// catalog.
			if (Form == null)
			{
				CreateFormWidget();
			}
			for (int i = 0, count = fields.Count; i < count; i++)
			{
				PdfField field = fields[i];
				this.Form.Fields.Add(field, page);
			}
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase sDoc, PdfPageBase sPage, List<PdfArray> widgetList)
	{
		PdfPageBase clonePage = this.Pages.ClonePage(sDoc, sPage, widgetList);
		return clonePage;
	}

	/// <summary>
	/// 获取文档信息
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// The trailer's info dictionary is used when present; otherwise the base class
			// supplies the information object. Either result is cached.
			PdfDictionary dictInfo = null;
            if (documentInformation == null)
            {
                PdfDictionary t = CrossTable.GetTrailer();
                dictInfo = PdfCrossTable.Dereference(t.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 12))) as PdfDictionary;
                if (dictInfo != null)
                    documentInformation = new PdfDocumentInformation(dictInfo, Catalog);
                else
                {
					documentInformation = base.DocumentInformation;
                }
            }
            return documentInformation;
		}
	}

	/// <summary>
	/// 获取Form
	/// </summary>
	/// <returns></returns>
	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		// Returns a non-null form: when Form finds nothing, an empty form widget is created and
		// registered first.
		PdfFormWidget f = Form as PdfFormWidget;
		if (f == null)
		{
			CreateFormWidget();
		}
		return Form;
	}

	#region IDisposable Members

	/// <summary>
	/// The public Dispose suppresses finalization because the managed cleanup has now run.
	/// </summary>
	public override void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	void IDisposable.Dispose()
	{
		Dispose();
	}

	private void Dispose(bool disposing)
	{
		// The isDisposed guard makes repeated calls, including a finalizer run after Close, do
		// nothing.
		if (isDisposed)
		{
			return;
		}
		isDisposed = true;
		// Page renderers are touched only when disposing is true, because during finalization
		// those objects may already have been finalized.
		if (disposing)
		{
			if (Pages.Count > 0)
			{
				for (int i = 0; i < Pages.Count; i++)
				{
					PdfPageBase page = Pages[i];
					PdfPageRenderer canvas = page.RenderPage;
					if (canvas != null)
						canvas.Dispose();
				}
			}
		}
		// Only a stream the document opened or copied itself is closed; in both paths the
		// references are cleared so the document can't reach them afterwards.
		if (ownsStream)
		{
			if (sourceStream != null)
			{
				sourceStream.Close();
				sourceStream.Dispose();
			}
		}
		sourceStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	#endregion

	/// <summary>
	/// 关闭释放资源
	/// </summary>
	/// <param name="close"></param>
	public override void Close(bool close)
	{
		// ReadSecurity also calls this on a wrong password, so an owned stream is released before
		// the exception leaves the constructor.
		m_sections = null;
		base.Close(close);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow: the clone shares the source stream, cross table and catalog, so
	/// disposing either copy closes a stream the other one still uses when it is owned.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	/// <summary>
	/// 转换页码属性设置
	/// </summary>
	internal void BuildPageTree()
	{
		// Gets or creates a catalog dictionary and gives it a fresh array; then, for each kid of
		// the page tree, it appends the index of that kid's first page followed by that kid's
		// page-number element.
		PdfDictionary rootElement = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
		if (rootElement == null)
		{
			rootElement = new PdfDictionary();
			Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), rootElement);
		}
		PdfArray kidsArray = new PdfArray();
		rootElement.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), kidsArray);
		PdfPrimitive kidsObject = Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
		PdfDictionary kidsRootElement = CrossTable.GetObject(kidsObject) as PdfDictionary;
		PdfArray pageKids = kidsRootElement.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
		Int32 count = 0;
		Int32 counter = 0;
		// Example: kids holding 3 and 2 pages give [0, label0, 3, label1], since count grows by
		// each kid's array length after its start index is written.
		while (counter < pageKids.Count())
		{
			PdfPageNumber pgNum = pageNumbers[counter];
			if (pgNum == null)
			{
				// A null entry in pageNumbers is replaced by a default PdfPageNumber, so each kid
				// still gets a pair.
				pgNum = new PdfPageNumber();
			}
			kidsArray.Add(new PdfIntegerValue(count));
			PdfReference kids = pageKids.GetItem(counter) as PdfReference;
			PdfDictionary kidsRoot = CrossTable.GetObject(kids) as PdfDictionary;
			PdfArray array = kidsRoot.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
			count = count + array.Count();
			kidsArray.Add(((IPdfWrapper)pgNum).GetElement());
			counter++;
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}

	private void Load(Stream stream)
	{
		// The stream must be readable and seekable, since the cross table and later reads jump
		// around in it.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		sourceStream = stream;
		PdfObjectCollection objects = new PdfObjectCollection();
		base.SetObjects(objects);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream);
		crossTable.SetDocument(this);
		base.SetCrossTable(crossTable);
		// Security is read before the catalog so that the encryptor is set on the cross table
		// before any catalog object is read through it.
		isEncrypted = ReadSecurity();
		base.SetCatalog(ReadCatalog());
		// Document information needs the catalog, because it reads the XMP metadata and its
		// wrapper is built around the catalog.
		ReadDocumentInformation();
		ReadVersion();
		ReadMarkInfo();
	}

	private void ReadMarkInfo()
	{
		PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 18)))
		{
			PdfBooleanValue marked = markInfo.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfBooleanValue;
			// TaggedPdf is changed only when the mark-info dictionary contains the entry;
			// otherwise the existing setting stays.
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadVersion()
	{
		// Passing true lets a header that maps to case 2 turn off incremental update for this
		// document.
		FileStructure.Version = GetPdfVersion(true);
	}

	/// <summary>
	/// 获取PDF文件的版本
	/// </summary>
	/// <param name="minor"></param>
	/// <returns></returns>
	private PdfVersion GetPdfVersion(bool minor)
	{
		// Version 1.5 is returned when the first line doesn't start with the expected prefix, when
		// there is no second line, or when the second line isn't one of the eight table keys.
		PdfVersion vResult = PdfVersion.Version1_5;
		PdfStreamReader tReader = new PdfStreamReader(sourceStream);
		tReader.SetPosition(0);
		string text = tReader.ReadLine();
		if (!text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 15)))
		{
			return vResult;
		}
		// The line looked up in the table is the second line read, not the header line tested
		// above.
		text = tReader.ReadLine();
		if (text == null)
		{
			return vResult;
		}
		Dictionary<string, int> versions = new Dictionary<string, int>(8);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 0);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 1);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 2);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 3);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 4);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 5);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 6);
		versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 7);
		int value;
		if (versions.TryGetValue(text, out value))
		{
			switch (value)
			{
				case 0:
					vResult = PdfVersion.Version1_0;
					break;
				case 1:
					vResult = PdfVersion.Version1_1;
					break;
				case 2:
					vResult = PdfVersion.Version1_2;
					// Only the call made during loading disables incremental update; Save passes
					// false so that checking the version can't change the setting.
					if (minor)
					{
						FileStructure.IncrementalUpdate = false;
					}
					break;
				case 3:
					vResult = PdfVersion.Version1_3;
					break;
				case 4:
					vResult = PdfVersion.Version1_4;
					break;
				case 5:
					vResult = PdfVersion.Version1_5;
					break;
				case 6:
					vResult = PdfVersion.Version1_6;
					break;
				case 7:
					vResult = PdfVersion.Version1_7;
					break;
			}
		}
		return vResult;
	}

	private PdfTrailerDictionary ReadCatalog()
	{
		// The wrapper replaces the raw catalog dictionary in the object collection, so later
		// lookups of that object resolve to the wrapper.
		PdfTrailerDictionary catalog = new PdfTrailerDictionary(this, CrossTable.GetCatalogDictionary());
		PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
		PdfDictionary dictionary = catalog;
		if (dictionary != null)
		{
			DetectRecovery(dictionary);
		}
		return catalog;
	}

	private void DetectRecovery(PdfDictionary catalog)
	{
		// Each of the two catalog entries may be a reference or a direct dictionary; the document
		// is marked recovered when the resolved dictionary contains either of two keys, and the
		// second entry is skipped once the first has matched.
		if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
		{
			PdfDictionary first;
			if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfReference)
			{
				first = (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfReference).GetObject() as PdfDictionary;
			}
			else
			{
				first = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionary;
			}
			if (first != null && (first.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))
				|| first.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))))
			{
				IsRecovered = true;
			}
		}
		if (IsRecovered)
		{
			return;
		}
		if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)))
		{
			PdfDictionary second;
			if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfReference)
			{
				second = (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfReference).GetObject() as PdfDictionary;
			}
			else
			{
				second = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionary;
			}
			if (second != null && (second.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))
				|| second.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15))))
			{
				IsRecovered = true;
			}
		}
	}

	private void ReadDocumentInformation()
	{
		PdfDictionary info = null;
		PdfPrimitive infoValue = CrossTable.GetTrailer().GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
		if (infoValue != null)
		{
			// A direct value is wrapped in a PdfReference so that both forms go through the same
			// Dereference call.
			if (infoValue is PdfReference)
			{
				info = PdfCrossTable.Dereference(infoValue) as PdfDictionary;
			}
			else
			{
				info = PdfCrossTable.Dereference(new PdfReference(infoValue)) as PdfDictionary;
			}
		}
		// Only for encrypted documents with XMP metadata, each info entry that already exists is
		// overwritten when the matching XMP value is non-empty and differs; missing entries are
		// never added.
		if (info != null && isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)) && metadata.PDFSchema != null)
			{
				string producer = metadata.PDFSchema.GetProducer();
				if (producer != string.Empty
					&& producer != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfStringValue).GetValue())
				{
					info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfStringValue(producer));
				}
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)) && metadata.DublinCoreSchema.GetCreator().GetItems() != null)
			{
				string creator = metadata.DublinCoreSchema.GetCreator().GetItems()[0];
				if (creator != string.Empty
					&& creator != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfStringValue).GetValue())
				{
					info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfStringValue(creator));
				}
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)) && metadata.DublinCoreSchema != null)
			{
				string dcTitle = metadata.DublinCoreSchema.GetTitle().GetDefaultText();
				if (dcTitle != string.Empty
					&& dcTitle != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfStringValue).GetValue())
				{
					info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfStringValue(dcTitle));
				}
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)) && metadata.BasicSchema != null)
			{
				string creatorTool = metadata.BasicSchema.GetCreatorTool();
				if (creatorTool != string.Empty
					&& creatorTool != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfStringValue).GetValue())
				{
					info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 4), new PdfStringValue(creatorTool));
				}
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)) && metadata.BasicSchema != null)
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				// DateTime.ToString() is never empty, so only the comparison with the stored
				// string decides; the new value is written using the format passed to ToString.
				if (createDate.ToString() != string.Empty
					&& createDate.ToString() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfStringValue).GetValue())
				{
					info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 4),
						new PdfStringValue(createDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 4))));
				}
			}
			if (info.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)) && metadata.BasicSchema != null)
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				if (modifyDate.ToString() != string.Empty
					&& modifyDate.ToString() != (info.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfStringValue).GetValue())
				{
					info.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 4),
						new PdfStringValue(modifyDate.ToString(LanvoDex.Actions.PdfNamedAction.b("", 4))));
				}
			}
		}
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			// The wrapper's element replaces the raw info dictionary in the object collection, so
			// saving writes the updated entries.
			PdfObjects.Replace(info, ((IPdfWrapper)documentInformation).GetElement());
		}
	}

	private bool ReadSecurity()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
		// Documents without an encrypt dictionary skip everything here and are reported as not
		// encrypted.
		if (encryptDictionary != null)
		{
			// A null password is treated as empty, so a document whose password check accepts an
			// empty string opens without one.
			if (password == null)
			{
				password = string.Empty;
			}
			PdfPrimitive id = trailer.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
			if (id == null)
			{
				throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
			}
			// The first element of the trailer's ID array is passed to the password check; a
			// trailer without the ID entry raises PdfDocumentException.
			PdfStringValue firstId = (id as PdfArray).GetItem(0) as PdfStringValue;
			encrypted = true;
			PdfSecurityHandler handler = new PdfSecurityHandler();
			if (encryptDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)))
			{
				handler.SetEncryptMetadata((encryptDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfBooleanValue).GetValue());
			}
			handler.ReadFrom(encryptDictionary);
			if (!handler.CheckPassword(password, firstId))
			{
				// The document is closed before throwing, which releases an owned source stream.
				Close(true);
				throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
			}
			// On success the encrypt dictionary is marked with SetEncrypt(false), and the same
			// handler is installed both as the document's security encryptor and on the cross
			// table.
			encryptDictionary.SetEncrypt(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = handler;
			base.SetSecurity(security);
			CrossTable.SetEncryptor(handler);
		}
		return encrypted;
	}

	private PdfDictionary GetAcroFormDictionary()
	{
		PdfTrailerDictionary catalog = Catalog;
		PdfDictionary acroForm = PdfCrossTable.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 17))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		// fields starts as an empty array, so without a form dictionary the later test sees a
		// count of zero.
		if (acroForm != null && acroForm.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
		{
			fields = acroForm.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
		}
		// When no non-empty fields array was found and the catalog contains the entry tested here,
		// the form dictionary is read again from the catalog.
		if (catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)) && fields.Count() == 0)
		{
			acroForm = PdfCrossTable.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 17))) as PdfDictionary;
		}
		return acroForm;
	}

	private PdfDictionary GetNamesDictionary()
	{
		PdfTrailerDictionary catalog = Catalog;
		// Returns null when the resolved catalog value isn't a dictionary; the Attachments
		// property then returns null.
		PdfDictionary names = PdfCrossTable.Dereference(catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18))) as PdfDictionary;
		return names;
	}

	/// <summary>
	/// 保存文档
	/// </summary>
	/// <param name="writer"></param>
	private void WriteDocument(PdfStreamWriter writer)
	{
		// The writer is bound to this document first, and the page-label tree is rebuilt only when
		// page numbers were assigned.
		writer.SetDocument(this);
		if (pageNumbersChanged)
        {
            BuildPageTree();
        }
		CrossTable.Save(writer);
		// The save state is recorded after the cross table has been written.
		PdfSaveState state = new PdfSaveState(writer);
		base.SetSaveState(state);
	}

	private void WriteOriginalBytes(PdfStreamWriter writer)
	{
		// Copies the whole source stream from position 0 into the writer and leaves the source
		// stream's position at its end; the int cast limits the copy to streams under 2 GB.
		long len = sourceStream.Length;
		byte[] buff = new byte[len];
		sourceStream.Position = 0;
		sourceStream.Read(buff, 0, (int)len);
		writer.Write(buff);
	}

	private Stream TrimTrailingZeros(Stream stream)
	{
		// The whole stream is read from position 0 into memory, so the caller's position is
		// ignored and moved.
		byte[] bytes = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(bytes, 0, bytes.Length);
		// The scan walks backwards past zero bytes: a 1000-byte input ending in three zeros gives
		// blIndex 996 and a 997-byte copy.
		int blIndex = bytes.Length - 1;
		while (bytes[blIndex] == 0) blIndex--;
		byte[] buff = new byte[blIndex + 1];

		Array.Copy(bytes, buff, blIndex + 1);
		MemoryStream ms = new MemoryStream();
		ms.Write(buff, 0, buff.Length);

		// The returned stream is left positioned at its end after the write.
		return ms;
	}
}
