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
/// Represents a representation used for manipulation pdf documents.
/// </summary>
internal partial class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
	#region Properties

	/// <summary>
	/// Gets whether the document was marked as modified.
	/// </summary>
	internal bool IsLoaded
	{
		get
		{
			return isLoaded;
		}
	}

	/// <summary>
	/// Marks the document as modified.
	/// </summary>
	internal void SetModified(bool value)
	{
		isLoaded = value;
	}

	/// <summary>
	/// Gets or sets the page number; setting it queues the value for writing.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}
			pageNumbersModified = true;
			pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Gets or sets the open password.
	/// </summary>
	internal string Password
	{
		get
		{
			return password;
		}
		set
		{
			password = value;
		}
	}

	/// <summary>
	/// Gets the attachments of the document.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary names = GetNamesDictionary();
				if (names != null)
				{
					attachments = new PdfAttachmentCollection(names, CrossTable);
					Catalog.SetAttachments(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Gets or sets the color space; unsupported values fall back to RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
			{
				return colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				colorSpace = value;
				return;
			}
			colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Gets the interactive form of the document.
	/// </summary>
	public override PdfForm AcroForm
	{
		get
		{
			if (acroForm == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					acroForm = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.SetForm(acroForm);
					if (!PdfPageBase.SkipWidgetLoading)
					{
						PdfLoadedDocument document = acroForm.CrossTable.GetDocument() as PdfLoadedDocument;
						for (int i = 0; i < document.Pages.Count; i++)
						{
							if (document.Pages[i] is PdfPageWidget)
							{
								(document.Pages[i] as PdfPageWidget).LoadWidgets();
							}
						}
					}
				}
			}
			return acroForm;
		}
	}

	/// <summary>
	/// Gets the bookmarks of the document.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (Catalog.ContainsKey(PdfNamedAction.ResolveString("", 12)) && bookmarks == null)
			{
				PdfDictionary outlines = PdfCrossReferenceTable.Dereference(Catalog.GetValue(PdfNamedAction.ResolveString("", 12))) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.Initialize();
			}
			if (bookmarks == null)
			{
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	/// <summary>
	/// Gets or sets the conformance level, detected from the output intents and the XMP metadata.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (conformanceLevel != PdfConformanceLevel.None)
			{
				return conformanceLevel;
			}
			PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.ResolveString("", 11)) as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfName subtype = intent.GetValue(PdfNamedAction.ResolveString("", 11)) as PdfName;
					if (subtype.GetValue() == PdfNamedAction.ResolveString("", 11))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == PdfNamedAction.ResolveString("", 11)
						&& DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.ResolveString("", 11)))
					{
						PdfString version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.ResolveString("", 11)) as PdfString;
						if (version.GetValue() == PdfNamedAction.ResolveString("", 11))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.ResolveString("", 11);
				string conformanceName = PdfNamedAction.ResolveString("", 11);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				foreach (XmlNode description in xmpmeta.ChildNodes)
				{
					foreach (XmlNode node in description.ChildNodes)
					{
						XmlAttribute part = node.Attributes[partName];
						XmlAttribute conformance = node.Attributes[conformanceName];
						if (part != null && conformance != null
							&& part.Value == PdfNamedAction.ResolveString("", 11)
							&& conformance.Value == PdfNamedAction.ResolveString("", 11))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (node.InnerXml.Contains(PdfNamedAction.ResolveString("", 11))
							&& node[partName].InnerText == PdfNamedAction.ResolveString("", 11)
							&& node[conformanceName].InnerText == PdfNamedAction.ResolveString("", 11))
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
				if (!found)
				{
					conformanceLevel = PdfConformanceLevel.None;
				}
			}
			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Loads a PDF document from the specified file path.
	/// </summary>
	/// <param name="fileName">The path to the file.</param>
	public PdfLoadedDocument(string fileName) : this(OpenFile(fileName))
	{
		hasSource = true;
		filePath = fileName;
	}
	/// <summary>
	/// Loads a PDF document from the specified file path with a password.
	/// </summary>
	/// <param name="fileName">The path to the file.</param>
	/// <param name="password">The PDF open password.</param>
	public PdfLoadedDocument(string fileName, string password) : this(OpenFile(fileName), password)
	{
		hasSource = true;
		Password = password;
		filePath = fileName;
	}
	/// <summary>
	/// Loads a PDF document from a specified byte array.
	/// </summary>
	/// <param name="bytes">The array of bytes that represents the PDF data.</param>
	public PdfLoadedDocument(byte[] bytes) : this(CreateStream(bytes))
	{
		hasSource = true;
	}
	/// <summary>
	/// Loads a PDF document from a specified byte array with a password.
	/// </summary>
	/// <param name="bytes">The array of bytes that represents the PDF data.</param>
	/// <param name="password">The PDF open password.</param>
	public PdfLoadedDocument(byte[] bytes, string password) : this(CreateStream(bytes), password)
	{
		Password = password;
		hasSource = true;
	}
	/// <summary>
	/// Loads a PDF document from a specified stream.
	/// </summary>
	/// <param name="stream">The stream that contains the PDF data.</param>
	public PdfLoadedDocument(Stream stream)
	{
		memoryBuffer = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException("stream");
		Stream trimmed = TrimStream(stream);
		Open(trimmed);
	}
	/// <summary>
	/// Loads a PDF document from a specified stream with a password.
	/// </summary>
	/// <param name="stream">The stream that contains the PDF file.</param>
	/// <param name="password">The PDF open password.</param>
	public PdfLoadedDocument(Stream stream, string password)
	{
		memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		else
		{
			if (password == null)
			{
				throw new ArgumentNullException("password");
			}
			else
			{
				userPassword = password;
			}
		}
		Open(stream);
	}

	/// <summary>
	/// Releases the document when it is finalized.
	/// </summary>
	~PdfLoadedDocument()
	{
		ReleaseResources(false);
	}

	private static Stream OpenFile(string fileName)
	{
		if (fileName == null)
			throw new ArgumentNullException("fileName");

		if (!File.Exists(fileName))
			throw new ArgumentException(PdfNamedAction.ResolveString("", 4), "fileName");

		FileInfo tempInfo = new FileInfo(fileName);
		bool isReadOnly = (tempInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
		{
			return tempInfo.OpenRead();
		}
		Stream result;
		try
		{
			result = tempInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			result = tempInfo.OpenRead();
		}
		return result;
	}

	private static Stream CreateStream(byte[] bytes)
	{
		if (bytes == null)
			throw new ArgumentNullException("bytes");

		return new MemoryStream(bytes);
	}

	#endregion

	#region Save

	/// <summary>
	/// Saves the document back to its source stream and, if known, to its file.
	/// </summary>
	public void SaveToFile()
	{
		Save(memoryBuffer);
		if (!sourceStream.CanWrite)
		{
			throw new PdfException("Neither an incremental update nor an output to a new file is specified.");
		}
		PdfObjectWriter writer = new PdfObjectWriter(sourceStream);
		try
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(writer.GetLength());
				WriteIncrement(writer);
			}
			else
			{
				writer.SetPosition(0L);
				Save(sourceStream);
			}
			if (!string.IsNullOrEmpty(filePath))
			{
				FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write);
				try
				{
					int len = (int)sourceStream.Length;
					sourceStream.Position = 0;
					byte[] bytes = new byte[len];
					sourceStream.Read(bytes, 0, len);
					fs.Write(bytes, 0, len);
					fs.Flush();
				}
				finally
				{
					if (fs != null)
						fs.Dispose();
				}
			}
		}
		finally
		{
			if (writer != null)
				((IDisposable)writer).Dispose();
		}
	}

	/// <summary>
	/// Creates the form of the document if none exists yet.
	/// </summary>
	public void CreateFormWidget()
	{
		if (acroForm == null)
		{
			acroForm = new PdfFormWidget(CrossTable);
			Catalog.SetValue("AcroForm", new PdfReference(acroForm));
			Catalog.SetForm(acroForm);
		}
	}

	#endregion

	#region Verify signature

	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("The document does not contain any signature.");
		}
		PdfFormWidget fieldCollection = (PdfFormWidget)Form;
		if (fieldCollection != null && (fieldCollection.FieldsWidget == null || fieldCollection.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.ResolveString("", 17));
		}
		PdfSignatureFieldWidget signatureField = FindSignatureField(fieldCollection, signatureName);
		if (signatureField == null)
		{
			throw new ApplicationException(string.Format("Incorrect signature name: {0}.", signatureName));
		}
		PdfDictionary fieldDict = signatureField.Dictionary;
		bool result;
		try
		{
			PdfDictionary signatureDict;
			if (fieldDict.GetValue("V") is PdfReference)
			{
				signatureDict = (fieldDict.GetValue("V") as PdfReference).GetObject() as PdfDictionary;
			}
			else
			{
				signatureDict = fieldDict.GetValue("V") as PdfDictionary;
			}
			PdfArray byteRangeArray = signatureDict.GetValue("ByteRange") as PdfArray;
			if (byteRangeArray == null)
			{
				byteRangeArray = signatureDict.GetValue(PdfNamedAction.ResolveString("", 17)) as PdfArray;
			}
			byte[] data = ReadByteRange(byteRangeArray);
			PdfSignatureFieldWidget nextField = FindNextSignatureField(fieldCollection, signatureName);
			PdfDictionary nextDict = nextField.Dictionary;
			if (nextDict != null
				&& nextDict.GetValue(PdfNamedAction.ResolveString("", 17)) != null
				&& (nextDict.GetValue(PdfNamedAction.ResolveString("", 17)) as PdfString).GetValue() != signatureName)
			{
				byteRangeArray = nextDict.GetValue(PdfNamedAction.ResolveString("", 17)) as PdfArray;
				if (byteRangeArray == null)
				{
					byteRangeArray = nextDict.GetValue(PdfNamedAction.ResolveString("", 17)) as PdfArray;
				}
				byte[] nextData = ReadByteRange(byteRangeArray);
				result = PdfCipher.Create(signatureDict).Verify(nextData);
			}
			else
			{
				result = PdfCipher.Create(signatureDict).Verify(data);
			}
		}
		catch
		{
			throw new ArgumentException(string.Format("Incorrect signature name: {0}.", signatureName));
		}
		return result;
	}

	/// <summary>
	/// Gets the SignatureField of a signature.
	/// </summary>
	/// <param name="acroForm">The inputted AcroForm.</param>
	/// <param name="name">The specified name.</param>
	/// <returns>A SignatureField.</returns>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget acroForm, string name)
	{
		for (int i = 0; i < acroForm.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = acroForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDict = field.Dictionary;
			if (fieldDict == null || fieldDict.GetValue("T") == null)
			{
				continue;
			}
			if ((fieldDict.GetValue("T") as PdfString).GetValue() == name)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the next SignatureField of a signature.
	/// </summary>
	/// <param name="acroForm">The inputted Acroform.</param>
	/// <param name="name">The name.</param>
	/// <returns>A Signaturefield</returns>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget acroForm, string name)
	{
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < acroForm.FieldsWidget.Count; i++)
		{
			result = acroForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
			{
				continue;
			}
			PdfDictionary fieldDict = result.Dictionary;
			if (fieldDict == null || fieldDict.GetValue("T") == null)
			{
				continue;
			}
			if ((fieldDict.GetValue("T") as PdfString).GetValue() == name)
			{
				if (i != acroForm.FieldsWidget.Count - 1)
				{
					return acroForm.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Gets the contents of a signature.
	/// </summary>
	/// <param name="signatureName">The specified name of the SignatureField.</param>
	/// <returns>Result</returns>
	internal byte[] ReadSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("The document does not contain any signatures.");
		}
		PdfFormWidget fieldCollection = (PdfFormWidget)Form;
		if (fieldCollection != null && (fieldCollection.FieldsWidget == null || fieldCollection.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("The document does not contain any signature.");
		}
		for (int i = 0; i < fieldCollection.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = fieldCollection.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary signatureDict = signatureField.Dictionary;
			if (signatureDict == null || signatureDict.GetValue(PdfNamedAction.ResolveString("", 15)) == null)
			{
				continue;
			}
			if ((signatureDict.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfString).GetValue() != signatureName)
			{
				continue;
			}
			byte[] result;
			try
			{
				PdfDictionary signatureDict1 = (signatureDict.GetValue("V") is PdfReference) ?
							(signatureDict.GetValue("V") as PdfReference).GetObject() as PdfDictionary :
							signatureDict.GetValue("V") as PdfDictionary;

				result = PdfCipher.Create(signatureDict1).GetContents();
			}
			catch
			{
				throw new ArgumentException(string.Format("Incorrect signature name: {0}.", signatureName));
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Gets the current signed signature bytes with the specfied name.
	/// </summary>
	/// <param name="signatureName">The specfied name.</param>
	/// <returns>Result</returns>
	internal byte[] ReadSignatureDigest(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("The document does not contain any signatures.");
		}
		PdfFormWidget fieldCollection = (PdfFormWidget)Form;
		if (fieldCollection != null && (fieldCollection.FieldsWidget == null || fieldCollection.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("The document does not contain any signature.");
		}
		for (int i = 0; i < fieldCollection.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = fieldCollection.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary signatureDict = signatureField.Dictionary;
			if (signatureDict == null || signatureDict.GetValue(PdfNamedAction.ResolveString("", 5)) == null)
			{
				continue;
			}
			if ((signatureDict.GetValue(PdfNamedAction.ResolveString("", 5)) as PdfString).GetValue() != signatureName)
			{
				continue;
			}
			byte[] result;
			try
			{
				PdfDictionary signatureDict1 = (signatureDict.GetValue("V") is PdfReference) ?
							(signatureDict.GetValue("V") as PdfReference).GetObject() as PdfDictionary :
							signatureDict.GetValue("V") as PdfDictionary;

				result = (signatureDict1.GetValue("Data") as PdfString).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format("Incorrect signature name: {0}.", signatureName));
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Reads the bytes covered by the specified byte range.
	/// </summary>
	/// <param name="byteRange">The byte range array.</param>
	/// <returns>A byte[].</returns>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long sourceLength = sourceStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			long start = (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue();
			long length = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
			if (start < 0 || length < 0 || start + length > sourceLength)
			{
				throw new PdfException("Invalid byte range.");
			}
			total += length;
			if (total > sourceLength)
			{
				throw new PdfException("Invalid byte range.");
			}
		}
		int offset = (int)total;
		byte[] result = new byte[offset];
		offset = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			ReadFromSource(result, (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue(), offset, (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue());
			offset = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
		}
		return result;
	}

	/// <summary>
	/// Reads data from the document stream.
	/// </summary>
	/// <param name="buffer">The output buffer (array of bytes).</param>
	/// <param name="sourceOffset">The offset within the source stream.</param>
	/// <param name="destinationOffset">Destination stream offset.</param>
	/// <param name="count">Number of bytes to read.</param>
	/// <returns>Number of bytes actually read.</returns>
	private int ReadFromSource(byte[] buffer, int sourceOffset, int destinationOffset, int count)
	{
		long pos = sourceStream.Position;
		sourceStream.Seek(sourceOffset, SeekOrigin.Begin);
		int actual = sourceStream.Read(buffer, destinationOffset, count);
		sourceStream.Seek(pos, SeekOrigin.Begin);
		return actual;
	}

	#endregion

	#region Common methods

	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNamesIfNone();
		Catalog.GetNames().SetEmbeddedFiles(attachments);
		return attachments;
	}
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetValue("Outlines", new PdfReference(bookmarks));
		return bookmarks;
	}

	#endregion

	/// <summary>
	/// Save the PDF document as a stream
	/// </summary>
	/// <param name="stream">PDF output stream</param>
	public override void Save(Stream stream)
	{
		PdfCrossReferenceTable crossTable = null;
		PdfObjectWriter writer = new PdfObjectWriter(stream);
		try
		{
			PrepareSave();
			if (Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& GetVersion(false) == FileStructure.Version)
			{
				AppendSource(writer);
				WriteIncrement(writer);
			}
			else
			{
				crossTable = CrossTable;
				base.SetCrossTable(new PdfCrossReferenceTable(crossTable.GetSourceStream(), crossTable.GetEncryptionDictionary()));
				CrossTable.SetDocument(this);
				try
				{
					WriteIncrement(writer);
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

	#region Add fields in incremental update mode

	/// <summary>
	/// Adds the list of PdfField.
	/// </summary>
	/// <param name="document">The source document.</param>
	/// <param name="page">The page the fields belong to.</param>
	/// <param name="fields">The list of PdfField.</param>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		for (int i = 0, len = fields.Count; i < len; i++)
		{
			PdfField f = fields[i];
			Form.Fields.Add(f, page);
		}
	}

	#endregion

	#region Pages operation

	/// <summary>
	/// Clone specified page from source document to the current document
	/// </summary>
	/// <param name="dest">PDF destination document</param>
	/// <param name="page">Page object of the source document</param>
	/// <param name="pages">List of reference to source document pages</param>
	/// <returns>Page object of this document</returns>
	internal override PdfPageBase ClonePage(PdfDocumentBase dest, PdfPageBase page, List<PdfArray> pages)
	{
		PdfPageBase result = Pages.ClonePage(dest, page, pages);
		return result;
	}

	#endregion

	#region Get/Set methods

	/// <summary>
	/// Gets the document information.
	/// </summary>
	/// <value>The document information.</value>
	public override PdfDocumentInformation DocumentProperties
	{
		get
		{
			if (documentInfo == null)
			{
				PdfDictionary trailerInformation = CrossTable.GetTrailer();
				PdfDictionary information = PdfCrossReferenceTable.Dereference(trailerInformation.GetValue("Info")) as PdfDictionary;
				if (information == null)
				{
					documentInfo = base.DocumentInformation;
				}
				else
				{
					documentInfo = new PdfDocumentInformation(information, Catalog);
				}
			}
			return documentInfo;
		}
	}
	/// <summary>
	/// Gets the form.
	/// </summary>
	/// <returns></returns>
	internal override PdfForm GetForm()
	{
		PdfFormWidget widget = Form as PdfFormWidget;
		if (widget == null)
		{
			CreateFormWidget();
		}
		return Form;
	}
	#endregion

	#region IDispose members
	/// <summary>
	/// If it was called, it closes the document, releasing locked file.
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
	/// Disposes the document.
	/// </summary>
	/// <param name="disposing">Determines whether this instance is manual.</param>
	private void ReleaseResources(bool disposing)
	{
		if (isDisposed)
		{
			return;
		}
		isDisposed = true;

		// Release managed resources if any
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PdfPageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}

		// Release the source stream if the document owns it.
		if (hasSource && sourceStream != null)
		{
			sourceStream.Close();
			sourceStream.Dispose();
		}

		// Release references for garbage collecting.
		sourceStream = null;
		acroForm = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Close the document
	/// </summary>
	/// <param name="closeStream">if set to <c>true</c> Close underlying file</param>
	public override void Close(bool closeStream)
	{
		m_sections = null;
		base.Close(closeStream);

		//dispose the resources
		Dispose();
	}
	#endregion

	#region Clone methods

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>
	/// A new object that is a copy of this instance.
	/// </returns>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	#endregion

	#region Save methods

	/// <summary>
	/// Writes the queued page numbers into the catalog.
	/// </summary>
	internal void WriteObjects()
	{
		PdfDictionary extended = Catalog.GetValue("Extensions") as PdfDictionary;
		if (extended == null)
		{
			extended = new PdfDictionary();
			Catalog.SetProperty("Extensions", extended);
		}
		PdfArray parents = new PdfArray();
		extended.SetProperty("NumberTree", parents);
		IPdfPrimitive holder = Catalog.GetValue("Extensions");
		PdfDictionary container = CrossTable.GetObject(holder) as PdfDictionary;
		PdfArray pageRefList = container.GetValue("NumberTree") as PdfArray;
		int len = 0;
		for (int k = 0; k < pageRefList.GetCount(); k++)
		{
			PdfPageNumber n = pageNumbers[k];
			if (n == null)
			{
				n = new PdfPageNumber();
			}
			parents.Add(new PdfNumber(len));
			PdfReference holder1 = pageRefList.GetElement(k) as PdfReference;
			PdfDictionary dict = CrossTable.GetObject(holder1) as PdfDictionary;
			PdfArray counts = dict.GetValue("Count") as PdfArray;
			len += counts.GetCount();
			parents.Add(((IPdfWrapper)n).GetElement());
		}
	}

	#endregion

	#region IncrementalUpdate

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}

	/// <summary>
	/// Opens document on the specified stream. Used for all kinds of constructors.
	/// </summary>
	/// <param name="stream"><see cref="System.IO.Stream">Stream</see> that represents the pdf document.</param>
	private void Open(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException("File input stream is not valid!", "stream");

		sourceStream = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.SetTrailer(trailer);

		m_sections = new PdfSectionCollection(this);

		//read the cross reference table
		PdfCrossReferenceTable crossTable = new PdfCrossReferenceTable(stream);
		crossTable.SetDocument(this);
		base.SetCrossTable(crossTable);

		isEncrypted = CheckEncryption();

		//load the catalog
		base.SetCatalog(CreateCatalog());

		ReadDocumentInformation();

		ReadVersion();

		//check the tagged pdf
		ReadTaggedState();
	}

	/// <summary>
	/// Checks the tagged pdf
	/// </summary>
	private void ReadTaggedState()
	{
		PdfDictionary linearizedDic = CrossTable.GetDocumentCatalog().GetValue("Linearized") as PdfDictionary;
		if (linearizedDic != null && linearizedDic.ContainsKey("L"))
		{
			PdfBoolean linearized = linearizedDic.GetValue("L") as PdfBoolean;
			FileStructure.TaggedPdf = linearized.GetValue();
		}
	}

	/// <summary>
	/// Reads the file structure version from the header.
	/// </summary>
	private void ReadVersion()
	{
		FileStructure.Version = GetVersion(true);
	}

	private PdfVersion GetVersion(bool resetIncrementalUpdate)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfStreamReader headerReader = new PdfStreamReader(sourceStream);
		headerReader.SetPosition(0);
		string text = headerReader.ReadLine();
		if (text.StartsWith("%PDF-"))
		{
			text = headerReader.ReadLine();
			if (text != null)
			{
				if (PdfVersionLookup.VersionHeaders == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
					dictionary.Add("%PDF-1.0", 0);
					dictionary.Add("%PDF-1.1", 1);
					dictionary.Add("%PDF-1.2", 2);
					dictionary.Add("%PDF-1.3", 3);
					dictionary.Add("%PDF-1.4", 4);
					dictionary.Add("%PDF-1.5", 5);
					dictionary.Add("%PDF-1.6", 6);
					dictionary.Add("%PDF-1.7", 7);
					PdfVersionLookup.VersionHeaders = dictionary;
				}
				int num;
				if (PdfVersionLookup.VersionHeaders.TryGetValue(text, out num))
				{
					switch (num)
					{
						case 0:
							result = PdfVersion.Version1_0;
							break;
						case 1:
							result = PdfVersion.Version1_1;
							break;
						case 2:
							result = PdfVersion.Version1_2;
							if (resetIncrementalUpdate)
								FileStructure.IncrementalUpdate = false;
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

	#endregion

	#region PageObject methods

	/// <summary>
	/// Creates the catalog from the cross table.
	/// </summary>
	/// <returns>Return <see cref="PdfCatalog">PdfCatalog</see> object.</returns>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
		PdfObjects.ReregisterReference(CrossTable.GetDocumentCatalog(), catalog);
		CheckModifications(catalog);
		return catalog;
	}

	/// <summary>
	/// Marks the document as modified when the catalog holds entries that require it.
	/// </summary>
	private void CheckModifications(PdfDictionary catalog)
	{
		if (catalog.ContainsKey(PdfNamedAction.ResolveString("", 19)))
		{
			if (catalog.GetValue(PdfNamedAction.ResolveString("", 19)) is PdfReference)
			{
				PdfReference reference = catalog.GetValue(PdfNamedAction.ResolveString("", 19)) as PdfReference;
				PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
				if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
				else if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
			}
			else if (catalog.GetValue(PdfNamedAction.ResolveString("", 19)) is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.ResolveString("", 19)) as PdfDictionary;
				if (dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
				else if (dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
			}
		}
		if (IsLoaded)
		{
			return;
		}
		if (catalog.ContainsKey(PdfNamedAction.ResolveString("", 19)))
		{
			if (catalog.GetValue(PdfNamedAction.ResolveString("", 19)) is PdfReference)
			{
				PdfReference reference = catalog.GetValue(PdfNamedAction.ResolveString("", 19)) as PdfReference;
				PdfDictionary dictionary = reference.GetObject() as PdfDictionary;
				if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
				else if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
			}
			else if (catalog.GetValue(PdfNamedAction.ResolveString("", 19)) is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.GetValue(PdfNamedAction.ResolveString("", 19)) as PdfDictionary;
				if (dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
				else if (dictionary.ContainsKey(PdfNamedAction.ResolveString("", 19)))
				{
					SetModified(true);
				}
			}
		}
	}

	#endregion

	#region Document information

	/// <summary>
	/// Fills the document information member.
	/// </summary>
	private void ReadDocumentInformation()
	{
		PdfDictionary information = null;
		IPdfPrimitive refHolder = CrossTable.GetTrailer().GetValue("Info");
		if (refHolder != null)
		{
			if (refHolder is PdfReference)
			{
				information = PdfCrossReferenceTable.Dereference(refHolder) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(refHolder);
				information = PdfCrossReferenceTable.Dereference(reference) as PdfDictionary;
			}
		}
		if (information != null && isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (information.ContainsKey(PdfNamedAction.ResolveString("", 15))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (information.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfString).GetValue())
			{
				information.SetProperty(PdfNamedAction.ResolveString("", 15), new PdfString(metadata.PDFSchema.GetProducer()));
			}
			if (information.ContainsKey(PdfNamedAction.ResolveString("", 15))
				&& metadata.DublinCoreSchema.GetCreator().GetValues() != null
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != (information.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfString).GetValue())
			{
				information.SetProperty(PdfNamedAction.ResolveString("", 15), new PdfString(metadata.DublinCoreSchema.GetCreator().GetValues()[0]));
			}
			if (information.ContainsKey(PdfNamedAction.ResolveString("", 15))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfString).GetValue())
			{
				information.SetProperty(PdfNamedAction.ResolveString("", 15), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}
			if (information.ContainsKey(PdfNamedAction.ResolveString("", 15))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (information.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfString).GetValue())
			{
				information.SetProperty(PdfNamedAction.ResolveString("", 15), new PdfString(metadata.BasicSchema.GetCreatorTool()));
			}
			if (information.ContainsKey(PdfNamedAction.ResolveString("", 15))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (information.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfString).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				information.SetProperty(PdfNamedAction.ResolveString("", 15), new PdfString(createDate.ToString(PdfNamedAction.ResolveString("", 15))));
			}
			if (information.ContainsKey(PdfNamedAction.ResolveString("", 15))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (information.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfString).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				information.SetProperty(PdfNamedAction.ResolveString("", 15), new PdfString(modifyDate.ToString(PdfNamedAction.ResolveString("", 15))));
			}
		}
		if (information != null)
		{
			documentInfo = new PdfDocumentInformation(information, Catalog);
			PdfObjects.ReregisterReference(information, ((IPdfWrapper)documentInfo).GetElement());
		}
	}
	#endregion

	#region Security

	/// <summary>
	/// Sets up decryption when the document is encrypted and checks the password.
	/// </summary>
	/// <returns>Whether the document is encrypted.</returns>
	private bool CheckEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
		if (encryptDictionary != null)
		{
			if (userPassword == null)
			{
				userPassword = string.Empty;
			}
			IPdfPrimitive id = trailer.GetValue(PdfNamedAction.ResolveString("", 1));
			if (id == null)
			{
				throw new PdfDocumentException(PdfNamedAction.ResolveString("", 1));
			}
			PdfArray idArray = id as PdfArray;
			PdfString firstId = idArray.GetElement(0) as PdfString;
			encrypted = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			if (encryptDictionary.ContainsKey(PdfNamedAction.ResolveString("", 1)))
			{
				encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.ResolveString("", 1)) as PdfBoolean).GetValue());
			}
			encryptor.ReadDictionary(encryptDictionary);
			if (!encryptor.CheckPassword(userPassword, firstId))
			{
				Close(true);
				throw new PdfDocumentException(PdfNamedAction.ResolveString("", 1));
			}
			encryptDictionary.SetChanged(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			base.SetSecurity(security);
			CrossTable.SetEncryptor(encryptor);
		}
		return encrypted;
	}

	#endregion

	#region Catalog entries

	/// <summary>
	/// Gets the dictionary of the interactive form.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary form = PdfCrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.ResolveString("", 15))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (form != null && form.ContainsKey(PdfNamedAction.ResolveString("", 15)))
		{
			fields = form.GetValue(PdfNamedAction.ResolveString("", 15)) as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.ResolveString("", 15)) && fields.GetCount() == 0)
		{
			form = PdfCrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.ResolveString("", 15))) as PdfDictionary;
		}
		return form;
	}

	/// <summary>
	/// Gets the names dictionary of the catalog.
	/// </summary>
	private PdfDictionary GetNamesDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary names = PdfCrossReferenceTable.Dereference(catalog.GetValue(PdfNamedAction.ResolveString("", 1))) as PdfDictionary;
		return names;
	}

	#endregion

	#region Writing

	/// <summary>
	/// Writes the changed objects, the cross table and the trailer.
	/// </summary>
	private void WriteIncrement(PdfObjectWriter writer)
	{
		writer.SetDocument(this);
		if (pageNumbersModified)
		{
			WriteObjects();
		}
		CrossTable.Save(writer);
		PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
		base.SetXrefWriter(xrefWriter);
	}

	/// <summary>
	/// Copies the original document into the writer.
	/// </summary>
	private void AppendSource(PdfObjectWriter writer)
	{
		long length = sourceStream.Length;
		byte[] buffer = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// Copies the stream into memory without its trailing zero bytes.
	/// </summary>
	private Stream TrimStream(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while (data[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		stream.Dispose();
		return result;
	}

	#endregion
}
