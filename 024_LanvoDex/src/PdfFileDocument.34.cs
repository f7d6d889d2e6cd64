/*
 * Opens an existing PDF from a file path, a byte array or a stream and exposes its form,
 * bookmarks, attachments, document information and conformance level. Every constructor first
 * copies the input into a new in-memory stream with trailing zero bytes dropped (TrimStream). Load
 * then builds the cross table, security, catalog, document information, version and tagged flag,
 * in that order. Most collections are built lazily on first access from catalog entries and cached
 * in fields. Save appends changes after the original bytes or rewrites the whole file, and the
 * signature helpers read byte ranges back from the same in-memory copy.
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
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// A document backed by a loaded PDF; m_stream is the trimmed in-memory copy made by TrimStream,
/// never the caller's stream itself.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Read by LoadSecurity; when the file has an encryption dictionary, a null value is replaced
	/// by an empty string before the check.
	/// </summary>
	private string m_password;
	/// <summary>
	/// Set by Load. ReadVersion, WriteOriginal, SaveFile and the signature byte-range reads all use
	/// this stream and move its position.
	/// </summary>
	private Stream m_stream;
	/// <summary>
	/// Result of LoadSecurity; Save and SaveFile compare it with Security.Enabled to choose between
	/// an incremental and a full save.
	/// </summary>
	private bool m_isEncrypted;
	private PdfFormWidget m_form;
	/// <summary>
	/// Ensures ImportTerminalFields runs at most once, even when it finds nothing and m_form stays
	/// null.
	/// </summary>
	private bool m_formCreated;
	private PdfBookmarkCollection m_bookmarks;
	/// <summary>
	/// When true, ReleaseResources closes m_stream. Set by the path, byte-array and one-argument
	/// stream constructors.
	/// </summary>
	private bool m_closeStream;
	private bool m_disposed;
	private PdfDocumentInformation m_documentInfo;
	/// <summary>
	/// Target of the full save in SaveFile's fallback branch.
	/// </summary>
	private MemoryStream m_saveStream = new MemoryStream();
	private PdfColorSpace m_colorSpace;
	private PdfAttachmentCollection m_attachments;
	private string m_description;
	private PdfPageNumber m_pageNumber;
	private PdfPageNumberCollection m_pageNumbers;
	/// <summary>
	/// Set by the PageNumber setter; makes WriteDocument rebuild the page-number array through
	/// BuildPageIndex.
	/// </summary>
	private bool m_pageNumbersChanged;
	/// <summary>
	/// Set by CheckCatalogEntries during Load; nothing in this class sets it back to false.
	/// </summary>
	private bool m_isDirty;
	/// <summary>
	/// Set only by the path constructors; SaveFile writes back to disk only when this is not empty.
	/// </summary>
	private string m_filePath;
	/// <summary>
	/// Cache for ConformanceLevel; the value None means detection has not found anything and is
	/// repeated on the next get.
	/// </summary>
	private PdfConformanceLevel m_conformance;
	private bool m_incrementalSaved;
	/// <summary>
	/// When true, InteractiveForm creates an empty form if the catalog has no form dictionary.
	/// </summary>
	private bool m_isCached;
	private PageLayerCollection m_layers;

	internal bool IsDirty
	{
		get
		{
			return m_isDirty;
		}
		set
		{
			m_isDirty = value;
		}
	}

	/// <summary>
	/// The setter appends each assigned value to m_pageNumbers and never assigns m_pageNumber, so
	/// the getter keeps returning m_pageNumber while BuildPageIndex reads the collection by page
	/// index.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return m_pageNumber;
		}
		set
		{
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new PdfPageNumberCollection();
			}
			m_pageNumbersChanged = true;
			m_pageNumbers.Add(value);
		}
	}

	internal string Description
	{
		get
		{
			return m_description;
		}
		set
		{
			m_description = value;
		}
	}

	/// <summary>
	/// Built once: an existing catalog dictionary is wrapped and registered with the catalog;
	/// otherwise CreateAttachments makes and registers an empty collection.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (m_attachments == null)
			{
				PdfDictionary tmpDictionary = GetAttachmentsDictionary();
				if (tmpDictionary != null)
				{
					m_attachments = new PdfAttachmentCollection(tmpDictionary, this.CrossTable);
					Catalog.ᜀ(m_attachments);
				}
				else
				{
					CreateAttachments();
				}
			}

			return m_attachments;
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
			if (m_colorSpace == PdfColorSpace.RGB)
			{
				return m_colorSpace;
			}
			else if (m_colorSpace == PdfColorSpace.CMYK)
			{
				return m_colorSpace;
			}
			else if (m_colorSpace == PdfColorSpace.GrayScale)
			{
				return m_colorSpace;
			}

			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				m_colorSpace = value;
				return;
			}

			m_colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool IsCached
	{
		get
		{
			return m_isCached;
		}
		set
		{
			m_isCached = value;
		}
	}

	/// <summary>
	/// Lookup order: an existing form dictionary is wrapped and registered; otherwise, when
	/// IsCached is set, a new form is created and referenced from the catalog; if m_form is still
	/// null, terminal annotations are imported once. A null result is looked up again on the next
	/// get, but without the import step.
	/// </summary>
	public override PdfForm InteractiveForm
	{
		get
		{
			if (m_form == null)
			{
				PdfDictionary tmpDictionary = GetAcroFormDictionary();
				if (tmpDictionary != null)
				{
					m_form = new PdfFormWidget(tmpDictionary, this.CrossTable);
					Catalog.ᜀ(m_form);
					// Unless PdfPageBase.dwu is set, dye is called on every page that is a
					// PdfPageWidget, reaching the pages through the form's cross table rather than
					// through this document's Pages.
					if (PdfPageBase.dwu == false)
					{
						for (int i = 0; i < (m_form.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
						{
							if ((m_form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] is PdfPageWidget)
							{
								((m_form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget).dye();
							}
						}
					}
				}
				else if (IsCached)
				{
					m_form = new PdfFormWidget(this.CrossTable);

					Catalog.ᜁ(PdfNamedAction.b("", 11), new PdfReference(m_form));

					Catalog.ᜀ(m_form);
				}

				if (m_form == null && m_formCreated == false)
				{
					m_formCreated = true;

					ImportTerminalFields();
				}
			}
			return m_form;
		}
	}

	/// <summary>
	/// A scratch form is used only to turn each terminal annotation of every PdfPageWidget page
	/// into a field. The real form m_form is created and registered with the catalog when the first
	/// field is found, so a document without such annotations keeps m_form null. Nothing is
	/// imported when PdfPageBase.dwu is set.
	/// </summary>
	private void ImportTerminalFields()
	{
		PdfFormWidget form = new PdfFormWidget(CrossTable);
		PdfField terminalField = null;
		if (PdfPageBase.dwu == false)
		{
			for (int j = 0; j < Pages.Count; j++)
			{
				if (Pages[j] is PdfPageWidget)
				{
					PdfPageWidget pageWidget = Pages[j] as PdfPageWidget;
					foreach (PdfDictionary annotation in pageWidget.TerminalAnnotation)
					{
						terminalField = form.FieldsWidget.ᜀ(annotation);
						if (terminalField != null)
						{
							if (m_form == null)
							{
								m_form = new PdfFormWidget(CrossTable);
								Catalog.ᜀ(m_form);
							}
							// The annotation and the field built from it are added together, so
							// TerminalFields and FieldsWidget grow in step for imported fields.
							m_form.TerminalFields.Add(annotation);
							m_form.FieldsWidget.ᜀ(terminalField);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Built once: when the catalog has the entry, the resolved dictionary is wrapped and ᜈ is
	/// called on the collection; otherwise CreateBookmarks makes an empty collection and stores a
	/// reference to it in the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (m_bookmarks == null)
			{
				if (Catalog.ᜆ(PdfNamedAction.b("", 18)))
				{
					PdfDictionary tmpDictionary = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 18))) as PdfDictionary;
					m_bookmarks = new PdfBookmarkCollection(tmpDictionary, CrossTable);
					m_bookmarks.ᜈ();
				}
				else
				{
					m_bookmarks = CreateBookmarks();
				}
			}

			return m_bookmarks;
		}
	}

	/// <summary>
	/// Creates one PageLayerCollection bound to this document on first access and returns the same
	/// instance afterwards.
	/// </summary>
	internal PageLayerCollection SecurityHandler
	{
		get
		{
			if (m_layers == null)
			{
				m_layers = new PageLayerCollection(this);
			}

			return m_layers;
		}
	}

	/// <summary>
	/// Detection runs only while the cached value is None, so any other value set through the
	/// setter is returned unchanged. Output intents are checked first, then the XMP metadata; a
	/// value of None after detection means the next get detects again.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (m_conformance == PdfConformanceLevel.None)
			{
				PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 10)) as PdfArray;
				if (outputIntents != null)
				{
					// Entries that are not dictionaries are skipped; the first matching entry
					// decides the level and ends the loop.
					for (int i = 0; i < outputIntents.ᜉ(); i++)
					{
						PdfDictionary outputIntent = outputIntents.ᜂ(i) as PdfDictionary;
						if (outputIntent == null)
						{
							continue;
						}
						PdfName subtype = outputIntent.ᜈ(PdfNamedAction.b("", 10)) as PdfName;
						if (subtype.ᜅ() == PdfNamedAction.b("", 10))
						{
							m_conformance = PdfConformanceLevel.Pdf_A1B;
							break;
						}
						// This branch also needs an entry in the document information dictionary
						// whose text matches before the level is set.
						if (subtype.ᜅ() == PdfNamedAction.b("", 10) &&
							DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 10)))
						{
							PdfNameObject version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfNameObject;
							if (version.ᜆ() == PdfNamedAction.b("", 10))
							{
								m_conformance = PdfConformanceLevel.Pdf_X1A2001;
								break;
							}
						}
					}
				}

				// The XMP check also runs after output intents gave Pdf_A1B. If no XMP node
				// matches, the level is reset to None, so the output-intent result alone does not
				// survive.
				if (outputIntents == null || m_conformance == PdfConformanceLevel.Pdf_A1B)
				{
					string pdfNameSpace = PdfNamedAction.b("", 10);
					string rdfNameSpace = PdfNamedAction.b("", 10);
					XmlElement tmpElement = DocumentInformation.XmpMetadata.Xmpmeta;

					bool bResult = false;
					// Only grandchildren of the Xmpmeta element are examined; the first match on
					// attributes, or on child elements whose inner text matches, sets the level
					// and leaves both loops through bResult.
					foreach (XmlNode node in tmpElement.ChildNodes)
					{
						foreach (XmlNode childNode in node.ChildNodes)
						{
							XmlAttribute pdfAttribute = childNode.Attributes[pdfNameSpace];
							XmlAttribute rdfAttribute = childNode.Attributes[rdfNameSpace];
							if (pdfAttribute != null && rdfAttribute != null &&
								pdfAttribute.Value == PdfNamedAction.b("", 10) &&
								rdfAttribute.Value == PdfNamedAction.b("", 10))
							{
								m_conformance = PdfConformanceLevel.Pdf_A1B;
								bResult = true;
								break;
							}
							else if (childNode.InnerXml.Contains(PdfNamedAction.b("", 10)))
							{
								if (childNode[pdfNameSpace] != null && childNode[pdfNameSpace].InnerText == PdfNamedAction.b("", 10) &&
									childNode[rdfNameSpace] != null && childNode[rdfNameSpace].InnerText == PdfNamedAction.b("", 10))
								{
									m_conformance = PdfConformanceLevel.Pdf_A1B;
									bResult = true;
									break;
								}
								else if (childNode[pdfNameSpace] != null && childNode[pdfNameSpace].InnerText == PdfNamedAction.b("", 10) &&
									childNode[rdfNameSpace] != null && childNode[rdfNameSpace].InnerText == PdfNamedAction.b("", 10))
								{
									m_conformance = PdfConformanceLevel.Pdf_A1A;
									bResult = true;
									break;
								}
							}
						}
						if (bResult)
						{
							break;
						}
					}
					if (bResult == false)
					{
						m_conformance = PdfConformanceLevel.None;
					}
				}
			}

			return m_conformance;
		}
		set
		{
			m_conformance = value;
		}
	}

	/// <summary>
	/// The file stream from OpenFile is passed with closeInput set, so it is disposed once
	/// TrimStream has copied it; m_closeStream then makes Dispose close the in-memory copy.
	/// </summary>
	public PdfFileDocument(string filename) : this(OpenFile(filename), true)
	{
		m_closeStream = true;
		m_filePath = filename;
	}

	/// <summary>
	/// Chains to the public stream and password constructor, and keeps the password in Description
	/// as well as in m_password.
	/// </summary>
	public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
	{
		m_closeStream = true;
		Description = password;
		m_filePath = filename;
	}

	/// <summary>
	/// CreateStream wraps the array in a MemoryStream, which is disposed after it has been copied
	/// by TrimStream.
	/// </summary>
	public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
	{
		m_closeStream = true;
	}

	public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
	{
		Description = password;
		m_closeStream = true;
	}

	/// <summary>
	/// TrimStream copies the input before it is disposed, so disposing it here does not affect the
	/// loaded document. A null stream raises ArgumentNullException.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool closeInput)
	{
		if (stream != null)
		{
			Stream pdfStream = TrimStream(stream);
			if (closeInput)
			{
				stream.Dispose();
			}

			Load(pdfStream);
		}
		else
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
	}

	internal PdfFileDocument(Stream stream, string password, bool closeInput)
	{
		if (stream != null)
		{
			Stream pdfStream = TrimStream(stream);
			if (closeInput)
			{
				stream.Dispose();
			}
			// The password is stored before Load because LoadSecurity reads it while loading.
			m_password = password;
			Load(pdfStream);
		}
		else
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
	}

	/// <summary>
	/// The caller's stream is copied and never disposed; m_closeStream applies only to the trimmed
	/// copy.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		Stream pdfStream = TrimStream(stream);
		Load(pdfStream);
		m_closeStream = true;
	}

	/// <summary>
	/// Both arguments must be non-null; m_closeStream stays false, so Dispose leaves the in-memory
	/// copy open.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		m_password = password;
		Stream pdfStream = TrimStream(stream);
		Load(pdfStream);
	}

	/// <summary>
	/// Runs ReleaseResources without disposing page renderers; the stream is still closed if
	/// m_closeStream is set.
	/// </summary>
	~PdfFileDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// A null name raises ArgumentNullException and a missing file raises ArgumentException. A
	/// writable file is opened for reading with read sharing, falling back to OpenRead if that
	/// raises IOException; a read-only file goes straight to OpenRead.
	/// </summary>
	private static Stream OpenFile(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}

		if (!File.Exists(filename))
		{
			throw new ArgumentException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
		}

		FileInfo tmpInfo = new FileInfo(filename);
		bool bReadOnly = ((tmpInfo.Attributes & FileAttributes.ReadOnly) != 0);
		if (!bReadOnly)
		{
			try
			{
				return tmpInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				return tmpInfo.OpenRead();
			}
		}
		else
		{
			return tmpInfo.OpenRead();
		}
	}

	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}

		MemoryStream inputStream = new MemoryStream(data);

		return inputStream;
	}

	/// <summary>
	/// Throws PdfException when m_stream cannot be written. The incremental branch saves into
	/// m_stream itself; otherwise a full save goes into m_saveStream.
	/// </summary>
	public void SaveFile()
	{
		m_stream.Position = 0;

		if (!m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 9));
		}

		using (PdfWriter streamWriter = new PdfWriter(m_stream))
		{
			// The incremental branch needs an unchanged encryption state (Security.Enabled equal
			// to the loaded state), tcg false on the encryptor when encrypted, and
			// IncrementalUpdate switched on.
			if ((Security.Enabled == m_isEncrypted) && (!m_isEncrypted || !Security.Encryptor.tcg())
				&& FileStructure.IncrementalUpdate && m_stream.CanWrite)
			{
				streamWriter.ᜁ(0L);
				Save(m_stream);
			}
			else
			{
				Save((Stream)m_saveStream);
				// Only documents opened from a path write back to disk; byte-array and stream
				// documents keep the result in memory.
				if (string.IsNullOrEmpty(m_filePath) == false)
				{
					using (FileStream tmpStream = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
					{
						int nLength = (int)m_stream.Length;
						m_stream.Position = 0;
						byte[] buffer = new byte[nLength];
						m_stream.Read(buffer, 0, nLength);
						tmpStream.Write(buffer, 0, nLength);
						tmpStream.Flush();
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists; otherwise the new form is referenced from the
	/// catalog and registered with it.
	/// </summary>
	public void CreateForm()
	{
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 13), new PdfReference(m_form));

			Catalog.ᜀ(m_form);
		}
	}

	/// <summary>
	/// Returns false when the field has no value dictionary. Throws ArgumentException for a null or
	/// empty name and ApplicationException when the form has no fields or no field matches. Any
	/// exception after the field is found is turned into ArgumentException.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 16));
		}

		PdfFormWidget tmpForm = (PdfFormWidget)Form;
		if (tmpForm != null)
		{
			if (tmpForm.FieldsWidget == null || tmpForm.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 16));
			}
		}

		PdfSignatureFieldWidget tmpField = FindSignatureField(tmpForm, signatureName);
		if (tmpField == null)
		{
			throw new ApplicationException(string.Format("Signature does not exist. SignatureName: {0}", signatureName));
		}

		PdfDictionary tmpDictionary = tmpField.Dictionary;
		try
		{
			PdfDictionary tmpValue;
			if (tmpDictionary.ᜈ(PdfNamedAction.b("", 16)) is PdfReference)
			{
				tmpValue = (tmpDictionary.ᜈ(PdfNamedAction.b("", 16)) as PdfReference).ᜅ() as PdfDictionary;
			}
			else
			{
				tmpValue = tmpDictionary.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionary;
			}

			if (tmpValue == null)
			{
				return false;
			}

			PdfArray byteRange = tmpValue.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
			// The bytes named by the value dictionary's byte-range array are collected from
			// m_stream and checked by sprⷨ against that dictionary.
			byte[] bytes = GetSignedBytes(byteRange);
			bool bResult = sprⷨ.ᜀ(tmpValue).ᜀ(bytes);

			if (bResult)
			{
				// A passing check must also cover the file to its end: with ByteRange [0 840 960
				// 240], the last pair gives 960 + 240 = 1200, so a 1200-byte stream passes and a
				// 1300-byte stream with appended data fails.
				int tmpLen = 0;
				if (byteRange.ᜉ() >= 2)
				{
					int tmpStart = (byteRange.ᜂ(byteRange.ᜉ() - 2) as PdfNumber).ᜀ();
					int tmpEnd = (byteRange.ᜂ(byteRange.ᜉ() - 1) as PdfNumber).ᜀ();
					tmpLen = tmpStart + tmpEnd;
				}

				if (m_stream.Length != tmpLen)
				{
					bResult = false;
				}
			}
			return bResult;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 16), signatureName));
		}
	}

	/// <summary>
	/// Only negates VerifySignature, so its exceptions for bad names or missing fields propagate
	/// unchanged.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Walks FieldsWidget in order, skips non-signature fields and returns the first whose
	/// Signature.SignatureName or dictionary entry text equals the name; returns null when none
	/// matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget tmpField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (tmpField == null)
			{
				continue;
			}
			PdfDictionary tmpDic = tmpField.Dictionary;
			if (tmpField.Signature != null && tmpField.Signature.SignatureName == signatureName)
			{
				return tmpField;
			}
			if (tmpDic != null && tmpDic.ᜈ(PdfNamedAction.b("", 3)) != null)
			{
				if ((tmpDic.ᜈ(PdfNamedAction.b("", 3)) as PdfNameObject).ᜆ() == signatureName)
				{
					return tmpField;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns true when any kid of a signature field has an entry with the matching value, or when
	/// the catalog's dictionary holds the checked key. Throws ApplicationException when the form
	/// has no fields.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;

		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 2));
			}
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signField != null)
			{
				PdfDictionary fieldDic = signField.Dictionary;
				if (fieldDic.ᜆ(PdfNamedAction.b("", 2)))
				{
					PdfArray kidsArray = PdfCrossTable.ᜂ(fieldDic.ᜈ(PdfNamedAction.b("", 2))) as PdfArray;
					foreach (PdfDictionary kid in kidsArray)
					{
						if (kid.ᜆ(PdfNamedAction.b("", 2)))
						{
							if ((PdfCrossTable.ᜂ(kid.ᜈ(PdfNamedAction.b("", 2))) as PdfNameObject).ᜆ() == PdfNamedAction.b("", 2))
							{
								return true;
							}
						}
					}
				}
			}
		}

		PdfDictionary acroFormDic = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 2))) as PdfDictionary;
		if (acroFormDic != null && acroFormDic.ᜆ(PdfNamedAction.b("", 2)))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Removes each signature field that has a kid with the matching entry value, then deletes one
	/// key from the dictionary referenced by the catalog. Throws ApplicationException when the form
	/// has no fields.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 13));
			}
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signField == null)
			{
				continue;
			}

			PdfDictionary fieldDic = signField.Dictionary;
			if (fieldDic.ᜆ(PdfNamedAction.b("", 13)))
			{
				PdfArray kidsArray = PdfCrossTable.ᜂ(fieldDic.ᜈ(PdfNamedAction.b("", 13))) as PdfArray;
				foreach (PdfDictionary kidDic in kidsArray)
				{
					if (kidDic.ᜆ(PdfNamedAction.b("", 13)))
					{
						if ((PdfCrossTable.ᜂ(kidDic.ᜈ(PdfNamedAction.b("", 13))) as PdfNameObject).ᜆ() == PdfNamedAction.b("", 13))
						{
							form.FieldsWidget.Remove(signField);
						}
					}
				}
			}
		}

		PdfDictionary acroFormDic = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 13))) as PdfDictionary;
		if (acroFormDic.ᜆ(PdfNamedAction.b("", 13)))
		{
			acroFormDic.ᜇ(PdfNamedAction.b("", 13));
		}
	}

	/// <summary>
	/// Matches by the dictionary entry text first and then by Signature.SignatureName. A matched
	/// field whose value is a stream object gives null; errors while reading a matched field are
	/// swallowed and the search continues, and null is returned when nothing yields contents.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 16));
		}

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 16));
			}
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget tmpField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (tmpField == null)
			{
				continue;
			}

			PdfDictionary tmpDict = tmpField.Dictionary;
			bool bFound = tmpDict != null && tmpDict.ᜈ(PdfNamedAction.b("", 16)) != null &&
				(tmpDict.ᜈ(PdfNamedAction.b("", 16)) as PdfNameObject).ᜆ() == signatureName;
			if (!bFound)
			{
				bFound = tmpField.Signature != null && tmpField.Signature.SignatureName == signatureName;
			}
			if (!bFound)
			{
				continue;
			}

			try
			{
				PdfDictionary fieldValue;
				if (tmpDict.ᜈ(PdfNamedAction.b("", 16)) is PdfReference)
				{
					fieldValue = (tmpDict.ᜈ(PdfNamedAction.b("", 16)) as PdfReference).ᜅ() as PdfDictionary;
				}
				else
				{
					fieldValue = tmpDict.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionary;
				}

				IPdfObject tmpRef = fieldValue.ᜈ(PdfNamedAction.b("", 16));

				if (tmpRef is PdfStreamObject)
				{
					return null;
				}

				return sprⷨ.ᜀ(fieldValue).ᜄ();
			}
			catch
			{
				continue;
			}
		}

		return null;
	}

	/// <summary>
	/// Matches only by the dictionary entry text, unlike GetSignatureContents. Errors while reading
	/// the matched value become ArgumentException, and null is returned when no field matches.
	/// </summary>
	internal byte[] GetSignedData(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 5));
		}

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 5));
			}
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget tmpField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (tmpField == null)
			{
				continue;
			}

			PdfDictionary tmpDict = tmpField.Dictionary;
			if (tmpDict == null || tmpDict.ᜈ(PdfNamedAction.b("", 5)) == null)
			{
				continue;
			}

			if ((tmpDict.ᜈ(PdfNamedAction.b("", 5)) as PdfNameObject).ᜆ() == signatureName)
			{
				try
				{
					PdfDictionary fieldValue;
					if (tmpDict.ᜈ(PdfNamedAction.b("", 5)) is PdfReference)
					{
						fieldValue = (tmpDict.ᜈ(PdfNamedAction.b("", 5)) as PdfReference).ᜅ() as PdfDictionary;
					}
					else
					{
						fieldValue = tmpDict.ᜈ(PdfNamedAction.b("", 5)) as PdfDictionary;
					}

					return (fieldValue.ᜈ(PdfNamedAction.b("", 5)) as PdfNameObject).ᜎ();
				}
				catch
				{
					throw new ArgumentException(string.Format("Signature does not exist. SignatureName: {0}", signatureName));
				}
			}
		}

		return null;
	}

	/// <summary>
	/// The array is read as (start, length) pairs and a trailing odd element is ignored. The first
	/// pass checks every pair lies inside m_stream and that the running total, kept as long to
	/// avoid int overflow, does not exceed the stream length; only then is the buffer allocated and
	/// filled.
	/// </summary>
	private byte[] GetSignedBytes(PdfArray byteRange)
	{
		byte[] bResult;
		int nStart = 0;
		long nTotal = 0;
		long nStreamLength = m_stream.Length;

		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			int nRangeStart = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
			int nRangeLength = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
			if (nRangeStart < 0 || nRangeLength < 0 || (long)nRangeStart + nRangeLength > nStreamLength)
			{
				throw new PdfException("Signature byte range lies outside the document.");
			}
			nTotal += nRangeLength;
			if (nTotal > nStreamLength)
			{
				throw new PdfException("Signature byte range exceeds the document length.");
			}
		}

		// With [0 840 960 240] and a 1200-byte stream, both pairs pass the check and the total is
		// 840 + 240 = 1080 bytes; the first pair is read to offset 0 and the second to offset 840.
		bResult = new byte[(int)nTotal];
		nStart = 0;

		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			ReadAt(bResult, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), nStart, (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
			nStart = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
		}
		return bResult;
	}

	/// <summary>
	/// Seeks to the absolute position, reads, then restores the previous position so other readers
	/// of m_stream keep their place; the return value may be less than count.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long nCurPosition = m_stream.Position;

		m_stream.Seek(position, SeekOrigin.Begin);

		int result = m_stream.Read(buffer, offset, count);

		m_stream.Seek(nCurPosition, SeekOrigin.Begin);

		return result;
	}

	/// <summary>
	/// Replaces any existing collection and registers the new one with the catalog.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();

		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(m_attachments);

		return m_attachments;
	}

	/// <summary>
	/// Replaces any existing collection and stores a reference to the new one in the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 14), new PdfReference(m_bookmarks));

		return m_bookmarks;
	}

	/// <summary>
	/// ᜥ is always called first. Incremental mode also needs the version read from the stream to
	/// equal FileStructure.Version; ReadVersion(false) leaves IncrementalUpdate untouched.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			ᜥ();

			if ((Security.Enabled == m_isEncrypted) && (!m_isEncrypted || !Security.Encryptor.tcg())
				&& FileStructure.IncrementalUpdate && (ReadVersion(false) == FileStructure.Version))
			{
				// The original bytes are copied first so the changes written by WriteDocument
				// follow them in the output.
				WriteOriginal(writer);
				m_incrementalSaved = true;
				WriteDocument(writer);
			}
			else
			{
				// A full save swaps in a new cross table made from the current one and restores
				// the original in finally, so the loaded table is back in place even when writing
				// fails.
				PdfCrossTable crossTable = CrossTable;
				base.ᜀ(new PdfCrossTable(crossTable.ᜉ(), crossTable.ᜇ()));
				CrossTable.ᜂ(this);

				try
				{
					WriteDocument(writer);
				}
				finally
				{
					base.ᜀ(crossTable);
				}
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add; each field is added together
	/// with its page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0)
		{
			if (Form == null)
			{
				CreateForm();
			}
		}

		for (int i = 0; i < fields.Count; i++)
		{
			PdfField tmpField = fields[i];
			Form.Fields.ᜀ(tmpField, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
	{
		PdfPageBase newPageBase = Pages.ᜀ(document, page, annotations);
		return newPageBase;
	}

	/// <summary>
	/// Usually already set by SyncDocumentInformation during Load; otherwise built from the trailer
	/// entry, or taken from the base class default when that entry is not a dictionary.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (m_documentInfo == null)
			{
				PdfDictionary catalogInfoElement = CrossTable.ᜋ();
				PdfDictionary tmpObject = PdfCrossTable.ᜂ(catalogInfoElement.ᜈ(PdfNamedAction.b("", 17))) as PdfDictionary;
				if (tmpObject == null)
				{
					m_documentInfo = base.DocumentInformation;
				}
				else
				{
					m_documentInfo = new PdfDocumentInformation(tmpObject, Catalog);
				}
			}

			return m_documentInfo;
		}
	}

	/// <summary>
	/// Creates the form when Form is not a PdfFormWidget, then returns Form.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			CreateForm();
		}

		return Form;
	}

	/// <summary>
	/// The finalizer is suppressed after release because the stream and page renderers have already
	/// been handled.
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
	/// m_disposed makes repeated calls a no-op. Page renderers are disposed only on an explicit
	/// Dispose; the stream is closed only when this document owns the copy, and the cached
	/// references are cleared in either case.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (m_disposed)
		{
			return;
		}

		m_disposed = true;

		if (disposing)
		{
			if (Pages.Count > 0)
			{
				for (int i = 0; i < Pages.Count; i++)
				{
					PdfPageBase pPageBase = Pages[i];
					apx renderPage = pPageBase.RenderPage;
					if (renderPage != null)
					{
						renderPage.Dispose();
					}
				}
			}
		}

		if (m_closeStream && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}

		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	/// <summary>
	/// Clears the sections, closes the base document, then disposes this one, so the document
	/// cannot be used afterwards.
	/// </summary>
	public override void Close(bool dispose)
	{
		m_sections = null;
		base.Close(dispose);

		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is a shallow copy, so the clone shares m_stream, the cross table, the
	/// catalog and every cached collection with this instance.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	/// <summary>
	/// Ensures the catalog has the dictionary, replaces its array, and fills it with pairs: the
	/// start position of each child of the pages root followed by that child's page-number object.
	/// Children whose arrays hold 3 and 2 entries give positions 0 and 3; a null slot in
	/// m_pageNumbers becomes a default PdfPageNumber.
	/// </summary>
	internal void BuildPageIndex()
	{
		PdfDictionary tmpLabels = Catalog.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionary;
		if (tmpLabels == null)
		{
			tmpLabels = new PdfDictionary();
			Catalog.ᜀ(PdfNamedAction.b("", 9), tmpLabels);
		}

		PdfArray tmpArray = new PdfArray();
		tmpLabels.ᜀ(PdfNamedAction.b("", 9), tmpArray);

		IPdfObject tmpPages = Catalog.ᜈ(PdfNamedAction.b("", 9));
		PdfDictionary tmpPagesDic = CrossTable.ᜄ(tmpPages) as PdfDictionary;
		PdfArray tmpKids = tmpPagesDic.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
		int nPos = 0;

		for (int i = 0; i < tmpKids.ᜉ(); i++)
		{
			PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			tmpArray.ᜃ(new PdfNumber(nPos));
			PdfReference tmpRef = tmpKids.ᜂ(i) as PdfReference;
			PdfDictionary tmpDic = CrossTable.ᜄ((IPdfObject)tmpRef) as PdfDictionary;
			PdfArray pagesPosArray = tmpDic.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;

			nPos += pagesPosArray.ᜉ();
			tmpArray.ᜃ(((IPageLayerSource)pageNumber).ᜀ());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return m_isEncrypted;
		}
	}

	/// <summary>
	/// Throws ArgumentException unless the stream is readable and seekable. When the cross table's
	/// ᜍ flag is false, its entries are read through PdfXRefStreamReader before the table is
	/// installed.
	/// </summary>
	private void Load(Stream stream)
	{
		if (stream.CanRead && stream.CanSeek)
		{
			m_stream = stream;
			PdfFileInfo fileInfo = new PdfFileInfo();
			base.ᜀ(fileInfo);
			m_sections = new PdfSectionCollection(this);
			PdfCrossTable crossTable = new PdfCrossTable(stream, this);

			if (!crossTable.ᜌ().ᜍ)
			{
				PdfXRefStreamReader xrefReader = new PdfXRefStreamReader(stream, crossTable.ᜌ());
				Dictionary<long, XRefEntry> entries = xrefReader.ᜀ();
				crossTable.ᜌ().ᜀ(entries, crossTable);
			}

			base.ᜀ(crossTable);
			// LoadSecurity runs before LoadCatalog, so the encryptor is handed to the cross table
			// before the catalog is built.
			m_isEncrypted = LoadSecurity();
			base.ᜀ(LoadCatalog());
			SyncDocumentInformation();
			LoadVersion();
			LoadTaggedPdf();
		}
		else
		{
			throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
		}
	}

	/// <summary>
	/// When the dictionary holds the flag, FileStructure.TaggedPdf takes its boolean value;
	/// otherwise TaggedPdf is left unchanged.
	/// </summary>
	private void LoadTaggedPdf()
	{
		PdfDictionary markInfo = this.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 10)) as PdfDictionary;
		if (markInfo != null)
		{
			if (markInfo.ᜆ(PdfNamedAction.b("", 10)))
			{
				PdfBoolean condition = markInfo.ᜈ(PdfNamedAction.b("", 10)) as PdfBoolean;
				FileStructure.TaggedPdf = condition.ᜃ();
			}
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is assigned, and ReadVersion(true) may switch off
	/// IncrementalUpdate.
	/// </summary>
	private void LoadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to Version1_5 when the header token lacks the expected prefix, when the next token
	/// is missing, or when the token is not in the lookup table. When the catalog has the extension
	/// entry and the header token compares lower under String.Compare, the catalog-derived string
	/// is used instead.
	/// </summary>
	private PdfVersion ReadVersion(bool loading)
	{
		PdfVersion pdfVersion = PdfVersion.Version1_5;
		PdfReader pdfReader = new PdfReader(m_stream);
		pdfReader.ᜁ(0L);
		string temp = pdfReader.ᜂ();
		string rhs = string.Empty;

		if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 9)))
		{
			IPdfObject tmpExtension = Catalog.ᜈ(PdfNamedAction.b("", 9));

			if (tmpExtension is PdfReference)
			{
				tmpExtension = ((PdfReference)tmpExtension).ᜅ();
			}
			rhs = PdfNamedAction.b("", 9) + (tmpExtension as PdfName).ᜅ();
		}

		if (!temp.StartsWith(PdfNamedAction.b("", 9)))
		{
			return pdfVersion;
		}

		temp = pdfReader.ᜂ();
		if (temp == null)
		{
			return pdfVersion;
		}

		if (rhs != string.Empty)
		{
			int r = String.Compare(temp, rhs);
			if (r < 0)
			{
				temp = rhs;
			}
		}

		// The lookup table is built on the first call and then shared through VersionLookup.ucw by
		// every later call.
		if (VersionLookup.ucw == null)
		{
			Dictionary<string, int> stringTable = new Dictionary<string, int>(8);
			stringTable.Add(PdfNamedAction.b("", 9), 0);
			stringTable.Add(PdfNamedAction.b("", 9), 1);
			stringTable.Add(PdfNamedAction.b("", 9), 2);
			stringTable.Add(PdfNamedAction.b("", 9), 3);
			stringTable.Add(PdfNamedAction.b("", 9), 4);
			stringTable.Add(PdfNamedAction.b("", 9), 5);
			stringTable.Add(PdfNamedAction.b("", 9), 6);
			stringTable.Add(PdfNamedAction.b("", 9), 7);
			VersionLookup.ucw = stringTable;
		}

		int nIndex;
		if (VersionLookup.ucw.TryGetValue(temp, out nIndex))
		{
			switch (nIndex)
			{
				case 0:
				{
					pdfVersion = PdfVersion.Version1_0;
					break;
				}
				case 1:
				{
					pdfVersion = PdfVersion.Version1_1;
					break;
				}
				case 2:
				{
					pdfVersion = PdfVersion.Version1_2;
					// Only the index-2 version changes file state, and only while loading: it
					// switches off incremental updates, which sends later saves down the
					// full-rewrite path.
					if (loading == true)
					{
						FileStructure.IncrementalUpdate = false;
					}
					break;
				}
				case 3:
				{
					pdfVersion = PdfVersion.Version1_3;
					break;
				}
				case 4:
				{
					pdfVersion = PdfVersion.Version1_4;
					break;
				}
				case 5:
				{
					pdfVersion = PdfVersion.Version1_5;
					break;
				}
				case 6:
				{
					pdfVersion = PdfVersion.Version1_6;
					break;
				}
				case 7:
				{
					pdfVersion = PdfVersion.Version1_7;
					break;
				}
			}
		}

		return pdfVersion;
	}

	/// <summary>
	/// Wraps the catalog dictionary, registers it through PdfObjects, and runs CheckCatalogEntries
	/// on it.
	/// </summary>
	private PdfCatalog LoadCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, this.CrossTable.ᜊ());
		PdfObjects.ᜀ(this.CrossTable.ᜊ(), catalog);
		PdfDictionary catalogDic = catalog;
		if (catalogDic != null)
		{
			CheckCatalogEntries(catalogDic);
		}
		return catalog;
	}

	/// <summary>
	/// Sets IsDirty when either catalog entry, given directly or through a reference, holds one of
	/// the checked keys; the second check is skipped once the first has set the flag.
	/// </summary>
	private void CheckCatalogEntries(PdfDictionary catalog)
	{
		if (catalog.ᜆ(PdfNamedAction.b("", 18)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", 18)) is PdfReference)
			{
				PdfReference tmpRef = catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfReference;
				PdfDictionary tmpDic = tmpRef.ᜅ() as PdfDictionary;
				if (tmpDic != null && tmpDic.ᜆ(PdfNamedAction.b("", 18)))
				{
					IsDirty = true;
				}
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 18)) is PdfDictionary)
			{
				PdfDictionary tmpDic = catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
				if (tmpDic.ᜆ(PdfNamedAction.b("", 18)) || tmpDic.ᜆ(PdfNamedAction.b("", 18)))
				{
					IsDirty = true;
				}
			}
		}

		if (!IsDirty && catalog.ᜆ(PdfNamedAction.b("", 18)))
		{
			PdfDictionary tmpDic = null;
			if (catalog.ᜈ(PdfNamedAction.b("", 18)) is PdfReference)
			{
				PdfReference tmpRef = catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfReference;
				tmpDic = tmpRef.ᜅ() as PdfDictionary;
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 18)) is PdfDictionary)
			{
				tmpDic = catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
			}

			if (tmpDic != null && (tmpDic.ᜆ(PdfNamedAction.b("", 18)) || tmpDic.ᜆ(PdfNamedAction.b("", 18))))
			{
				IsDirty = true;
			}
		}
	}

	/// <summary>
	/// Resolves the trailer's information entry; a direct object is wrapped in a reference and
	/// registered with the cross table. m_documentInfo is replaced only when a dictionary is found.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary infoDic = null;
		IPdfObject infoObject = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 10));
		if (infoObject != null)
		{
			if (infoObject is PdfReference)
			{
				infoDic = PdfCrossTable.ᜂ(infoObject) as PdfDictionary;
			}
			else
			{
				PdfReference infoRef = new PdfReference(infoObject);
				infoDic = PdfCrossTable.ᜂ(infoRef) as PdfDictionary;
				CrossTable.pur().ᜃ(infoDic);
			}
		}

		// For encrypted files with XMP metadata, each information entry that already exists is
		// overwritten with the non-empty XMP value when the two differ; creation and modification
		// dates are formatted as text before being stored.
		if (infoDic != null && m_isEncrypted && Catalog.ᜊ() != null)
		{
			XmpMetadata metadata = Catalog.ᜊ();

			if (infoDic.ᜆ(PdfNamedAction.b("", 10)) && metadata.PDFSchema != null &&
				metadata.PDFSchema.ᜅ() != string.Empty &&
				metadata.PDFSchema.ᜅ() != (infoDic.ᜈ(PdfNamedAction.b("", 10)) as PdfNameObject).ᜆ())
			{
				infoDic.ᜀ(PdfNamedAction.b("", 10), new PdfNameObject(metadata.PDFSchema.ᜅ()));
			}

			if (infoDic.ᜆ(PdfNamedAction.b("", 10)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null &&
				metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty &&
				metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (infoDic.ᜈ(PdfNamedAction.b("", 10)) as PdfNameObject).ᜆ())
			{
				infoDic.ᜀ(PdfNamedAction.b("", 10), new PdfNameObject(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}

			if (infoDic.ᜆ(PdfNamedAction.b("", 10)) && metadata.DublinCoreSchema != null &&
				metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty &&
				metadata.DublinCoreSchema.ᜂ().ᜀ() != (infoDic.ᜈ(PdfNamedAction.b("", 10)) as PdfNameObject).ᜆ())
			{
				infoDic.ᜀ(PdfNamedAction.b("", 10), new PdfNameObject(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}

			if (infoDic.ᜆ(PdfNamedAction.b("", 10)) && metadata.BasicSchema != null &&
				metadata.BasicSchema.ᜌ() != string.Empty &&
				metadata.BasicSchema.ᜌ() != (infoDic.ᜈ(PdfNamedAction.b("", 10)) as PdfNameObject).ᜆ())
			{
				infoDic.ᜀ(PdfNamedAction.b("", 10), new PdfNameObject(metadata.BasicSchema.ᜌ()));
			}

			if (infoDic.ᜆ(PdfNamedAction.b("", 10)) && metadata.BasicSchema != null &&
				metadata.BasicSchema.ᜅ().ToString() != string.Empty &&
				metadata.BasicSchema.ᜅ().ToString() != (infoDic.ᜈ(PdfNamedAction.b("", 10)) as PdfNameObject).ᜆ())
			{
				DateTime createDate = metadata.BasicSchema.ᜅ();
				infoDic.ᜀ(PdfNamedAction.b("", 10), new PdfNameObject(createDate.ToString(PdfNamedAction.b("", 10))));
			}

			if (infoDic.ᜆ(PdfNamedAction.b("", 10)) && metadata.BasicSchema != null &&
				metadata.BasicSchema.ᜋ().ToString() != string.Empty &&
				metadata.BasicSchema.ᜋ().ToString() != (infoDic.ᜈ(PdfNamedAction.b("", 10)) as PdfNameObject).ᜆ())
			{
				DateTime modifyDate = metadata.BasicSchema.ᜋ();
				infoDic.ᜀ(PdfNamedAction.b("", 10), new PdfNameObject(modifyDate.ToString(PdfNamedAction.b("", 10))));
			}
		}

		if (infoDic != null)
		{
			m_documentInfo = new PdfDocumentInformation(infoDic, Catalog);
			PdfObjects.ᜀ(infoDic, ((IPageLayerSource)m_documentInfo).ᜀ());
		}
	}

	/// <summary>
	/// Returns false and leaves security untouched when there is no encryption dictionary.
	/// Otherwise the trailer ID is required, and its first element is checked with the password. A
	/// missing ID or a rejected password raises PdfDocumentException; on success a PdfSecurity
	/// holding the encryptor is installed and the encryptor is given to the cross table.
	/// </summary>
	private bool LoadSecurity()
	{
		bool bEncrypted = false;
		PdfDictionary trailer = CrossTable.ᜋ();
		PdfDictionary encryptDic = CrossTable.ᜇ();

		if (encryptDic != null)
		{
			if (m_password == null)
			{
				m_password = string.Empty;
			}

			IPdfObject tmpId = trailer.ᜈ(PdfNamedAction.b("", 0));
			if (tmpId == null)
			{
				throw new PdfDocumentException(PdfNamedAction.b("", 0));
			}

			PdfArray idArray = tmpId as PdfArray;
			PdfNameObject firstId = idArray.ᜂ(0) as PdfNameObject;
			bEncrypted = true;
			PdfEncryptor encryptor = new PdfEncryptor();

			// The optional boolean flag is applied to the encryptor before it reads the rest of
			// the dictionary.
			if (encryptDic.ᜆ(PdfNamedAction.b("", 0)))
			{
				encryptor.ᜁ((encryptDic.ᜈ(PdfNamedAction.b("", 0)) as PdfBoolean).ᜃ());
			}
			encryptor.ᜁ(encryptDic);

			if (!encryptor.ᜀ(m_password, firstId))
			{
				throw new PdfDocumentException(PdfNamedAction.b("", 0));
			}

			encryptDic.ᜃ(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			base.ᜀ(security);
			CrossTable.ᜀ(encryptor);
		}

		return bEncrypted;
	}

	/// <summary>
	/// When the fields array is missing or empty and the catalog has the entry, the dictionary is
	/// resolved again from the catalog, and that result is returned.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary acroFormDic = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 13))) as PdfDictionary;
		PdfArray fieldsArray = new PdfArray();

		if (acroFormDic != null && acroFormDic.ᜆ(PdfNamedAction.b("", 13)))
		{
			fieldsArray = acroFormDic.ᜈ(PdfNamedAction.b("", 13)) as PdfArray;
		}

		if (catalog.ᜆ(PdfNamedAction.b("", 13)) && fieldsArray.ᜉ() == 0)
		{
			acroFormDic = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 13))) as PdfDictionary;
		}

		return acroFormDic;
	}

	/// <summary>
	/// The as cast yields null when the resolved object is not a dictionary, which sends
	/// Attachments to CreateAttachments.
	/// </summary>
	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary tmpObject = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 11))) as PdfDictionary;
		return tmpObject;
	}

	/// <summary>
	/// The page-number array is rebuilt before the cross table is written so the rebuilt array is
	/// part of the output; the trailer is created last.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ(this);
		if (m_pageNumbersChanged)
		{
			BuildPageIndex();
		}
		CrossTable.ᜅ(writer);
		PdfTrailer trailer = new PdfTrailer(writer);
		base.ᜀ(trailer);
	}

	/// <summary>
	/// Reads all of m_stream into one buffer and writes it through the writer, leaving m_stream
	/// positioned at its end.
	/// </summary>
	private void WriteOriginal(PdfWriter writer)
	{
		long nLength = m_stream.Length;
		byte[] buffer = new byte[nLength];
		m_stream.Position = 0;
		m_stream.Read(buffer, 0, (int)nLength);
		writer.ᜀ(buffer);
	}

	/// <summary>
	/// Reads the whole input from position 0, drops trailing zero bytes and returns a new
	/// MemoryStream positioned at its end. A 1000-byte input whose last 24 bytes are zero gives a
	/// 976-byte stream.
	/// </summary>
	private Stream TrimStream(Stream stream)
	{
		byte[] buffer = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(buffer, 0, buffer.Length);

		int nLast = buffer.Length - 1;
		while (buffer[nLast] == 0)
		{
			nLast--;
		}

		byte[] trimmed = new byte[nLast + 1];
		Array.Copy(buffer, trimmed, nLast + 1);
		buffer = null;

		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
}
