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
/// Represents the PDF document.
/// </summary>
/// <remarks>
/// Represents the PDF document.
/// Derived class of <see cref="T:LanvoDex.PdfDocumentBase"/>.
/// </remarks>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	#region Fields
	private static Dictionary<string, int> s_versionMapping;
	private MemoryStream m_linearizationStreamBuffer;
	private Stream documentStream;
	private string m_password;
	private string m_openPassword;
	private string objectName;
	private bool lockStreamFile;
	private bool alreadyFinished;
	private bool encrypt;
	private bool m_isInitialized;
	private bool m_pageNumbersChanged;
	private PdfFormWidget m_form;
	private PdfBookmarkCollection m_bookmarks;
	private PdfAttachmentCollection m_attachments;
	private PdfDocumentInformation m_information;
	private PdfColorSpace m_colorSpace;
	private PdfConformanceLevel m_conformanceLevel;
	private PdfPageNumber m_pageNumber;
	private PdfPageNumberCollection m_pageNumbers;
	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfFileDocument"/> class.
	/// </summary>
	/// <param name="filePath">The path to PDF file to load.</param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="filePath"/> is <c>null</c>.
	/// </exception>
	/// <remarks>Creates an instance of PdfFileDocument class.</remarks>
	public PdfFileDocument(string filePath) : this(GetFileStream(filePath))
	{
		lockStreamFile = true;
		objectName = filePath;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfFileDocument"/> class.
	/// </summary>
	/// <param name="filePath">The path to PDF file to load.</param>
	/// <param name="password">User or/and owner password(s) used for decryption.</param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="filePath"/> is <c>null</c>.
	/// </exception>
	/// <remarks>Creates an instance of PdfFileDocument class.</remarks>
	public PdfFileDocument(string filePath, string password)
		: this(GetFileStream(filePath), password)
	{
		lockStreamFile = true;
		this.Password = password;
		objectName = filePath;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfFileDocument"/> class.
	/// </summary>
	/// <param name="stream">Array of bytes of a PDF document to be loaded.</param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="stream"/> is <c>null</c>.
	/// </exception>
	/// <remarks>Creates an instance of the PdfFileDocument class.</remarks>
	public PdfFileDocument(byte[] stream)
		: this(GetMemoryStream(stream))
	{
		lockStreamFile = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfFileDocument"/> class.
	/// </summary>
	/// <param name="stream">Array of bytes of a PDF document to be loaded.</param>
	/// <param name="password">User or/and owner password(s) used for decryption.</param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="stream"/> is <c>null</c>.
	/// </exception>
	/// <remarks>Creates an instance of the PdfFileDocument class.</remarks>
	public PdfFileDocument(byte[] stream, string password)
		: this(GetMemoryStream(stream), password)
	{
		this.Password = password;
		lockStreamFile = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfFileDocument"/> class.
	/// </summary>
	/// <param name="stream">Instance of a <see cref="T:System.IO.Stream">stream</see>.</param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="stream"/> is <c>null</c>.
	/// </exception>
	/// <remarks>Creates an instance of the PdfFileDocument class.</remarks>
	public PdfFileDocument(Stream stream)
	{
		this.m_linearizationStreamBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream copy = this.EnsureStream(stream);
		LoadFromStream(copy);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfFileDocument"/> class.
	/// </summary>
	/// <param name="stream">Instance of a <see cref="T:System.IO.Stream">stream</see>.</param>
	/// <param name="password"> User or/and owner password(s) used for decryption.</param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="stream"/> is <c>null</c>.
	/// </exception>
	/// <remarks>Creates an instance of the PdfFileDocument class.</remarks>
	public PdfFileDocument(Stream stream, string password)
	{
		this.m_linearizationStreamBuffer = new MemoryStream();
		if (stream == null || password == null)
		{
			throw new ArgumentNullException("stream");
		}
		this.m_password = password;
		this.LoadFromStream(stream);
	}

	/// <summary>
	/// Releases the resources when the document was not disposed.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}
	#endregion

	#region Properties
	/// <summary>
	/// Gets or sets a value indicating whether the catalog marks the document as initialized.
	/// </summary>
	internal bool IsInitialized
	{
		get
		{
			return m_isInitialized;
		}
		set
		{
			m_isInitialized = value;
		}
	}

	/// <summary>
	/// Gets the page number, or adds a page number to the page labels.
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

	/// <summary>
	/// Gets or sets the password the document was opened with.
	/// </summary>
	internal string Password
	{
		get
		{
			return m_openPassword;
		}
		set
		{
			m_openPassword = value;
		}
	}

	/// <summary>
	/// Gets the attachments of the document.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (m_attachments == null)
			{
				PdfDictionary dictionary = this.GetRootDictionary();
				if (dictionary != null)
				{
					m_attachments = new PdfAttachmentCollection(dictionary, CrossTable);
					Catalog.ᜀ(m_attachments);
				}
			}
			return m_attachments;
		}
	}

	/// <summary>
	/// Gets or sets the color space of the document.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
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
			}
			else
			{
				m_colorSpace = PdfColorSpace.RGB;
			}
		}
	}

	/// <summary>
	/// Gets the form of the document.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (m_form == null)
			{
				PdfDictionary dictionary = this.GetCatalog();
				if (dictionary != null)
				{
					m_form = new PdfFormWidget(dictionary, CrossTable);
					Catalog.ᜀ(m_form);
					if (!PdfPageBase.jf)
					{
						PdfFileDocument document = m_form.CrossTable.ᜌ() as PdfFileDocument;
						for (int index = 0; index < document.Pages.Count; index++)
						{
							PdfPageWidget page = document.Pages[index] as PdfPageWidget;
							if (page != null)
							{
								page.ᜎ();
							}
						}
					}
				}
			}
			return m_form;
		}
	}

	/// <summary>
	/// Gets the bookmarks of the document.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (m_bookmarks == null)
			{
				if (Catalog.ᜆ(PdfNamedAction.b("", 19)))
				{
					PdfDictionary outlines = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 19))) as PdfDictionary;
					m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					m_bookmarks.ᜇ();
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
	/// Gets the conformance level of the document.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (m_conformanceLevel != PdfConformanceLevel.None)
			{
				return m_conformanceLevel;
			}
			PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 1)) as PdfArray;
			if (outputIntents != null)
			{
				for (int index = 0; index < outputIntents.ᜈ(); index++)
				{
					PdfDictionary intent = outputIntents.ᜂ(index) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfNameValue subtype = intent.ᜈ(PdfNamedAction.b("", 1)) as PdfNameValue;
					if (subtype.ᜅ() == PdfNamedAction.b("", 1))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.ᜅ() == PdfNamedAction.b("", 1) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 1)))
					{
						PdfTextString version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 1)) as PdfTextString;
						if (version.ᜋ() == PdfNamedAction.b("", 1))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return m_conformanceLevel;
			}

			// Check the XMP metadata for the PDF/A identification.
			string partName = PdfNamedAction.b("", 1);
			string conformanceName = PdfNamedAction.b("", 1);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			foreach (XmlNode node in xmpmeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute part = child.Attributes[partName];
					XmlAttribute conformance = child.Attributes[conformanceName];
					if (part != null && conformance != null
						&& part.Value == PdfNamedAction.b("", 1)
						&& conformance.Value == PdfNamedAction.b("", 1))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child.InnerXml.Contains(PdfNamedAction.b("", 1))
						&& child[partName].InnerText == PdfNamedAction.b("", 1)
						&& child[conformanceName].InnerText == PdfNamedAction.b("", 1))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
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
				m_conformanceLevel = PdfConformanceLevel.None;
			}
			return m_conformanceLevel;
		}
	}

	/// <summary>
	/// Gets document's information.
	/// </summary>
	/// <returns>A <see cref="PdfDocumentInformation"/> object associated with given PDF document.</returns>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (m_information == null)
			{
				PdfDictionary trailer = CrossTable.ᜊ();
				PdfDictionary information = PdfCrossTable.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;
				if (information == null)
				{
					m_information = base.DocumentInformation;
				}
				else
				{
					m_information = new PdfDocumentInformation(information, Catalog);
				}
			}
			return m_information;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="T:PdfFileDocument"/> is encrypted.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if encrypted; otherwise, <c>false</c>.
	/// </value>
	internal override bool IsEncrypted
	{
		get
		{
			return this.encrypt;
		}
	}
	#endregion

	#region File Open
	/// <summary>
	/// Gets the file stream.
	/// A read-only file is opened for reading; otherwise the file is opened for reading and writing,
	/// falling back to reading when that fails.
	/// </summary>
	/// <param name="path">The path.</param>
	/// <returns>Instance of Stream class.</returns>
	private static Stream GetFileStream(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException("Value cannot be an empty string.", "path");
		}
		FileInfo info = new FileInfo(path);
		bool readOnly_FileStream = ((info.Attributes & FileAttributes.ReadOnly) != 0);
		if (readOnly_FileStream)
		{
			return info.OpenRead();
		}

		try
		{
			return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			return info.OpenRead();
		}
	}

	/// <summary>
	/// Gets the memory stream.
	/// </summary>
	/// <param name="buf">The buf.</param>
	/// <returns>Instance of Stream class.</returns>
	private static Stream GetMemoryStream(byte[] buf)
	{
		if (buf == null)
		{
			throw new ArgumentNullException("stream");
		}
		return new MemoryStream(buf);
	}

	/// <summary>
	/// Copies the stream into memory without its trailing zero bytes and disposes the source stream.
	/// </summary>
	/// <param name="stream">The source stream.</param>
	/// <returns>The copied stream.</returns>
	private Stream EnsureStream(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		int end = data.Length - 1;
		while (data[end] == 0)
		{
			end--;
		}
		byte[] trimmed = new byte[end + 1];
		Array.Copy(data, trimmed, end + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		stream.Dispose();
		return result;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Saves the document back to its source stream and, when it was opened from a file, to that file.
	/// </summary>
	public void SaveToFile()
	{
		Save(this.m_linearizationStreamBuffer);
		if (!this.documentStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 16));
		}
		using (PdfStreamWriter writer = new PdfStreamWriter(this.documentStream))
		{
			if (this.FileStructure.IncrementalUpdate)
			{
				writer.ᜁ(writer.ᜅ());
				this.WriteDocument(writer);
			}
			else
			{
				writer.ᜁ(0L);
				Save(this.documentStream);
			}
			if (string.IsNullOrEmpty(this.objectName))
			{
				return;
			}
			using (FileStream fs = new FileStream(this.objectName, FileMode.Open, FileAccess.Write))
			{
				int i = (int)this.documentStream.Length;
				this.documentStream.Position = 0;
				byte[] buffer = new byte[i];
				this.documentStream.Read(buffer, 0, i);
				fs.Write(buffer, 0, i);
				fs.Flush();
			}
		}
	}

	/// <summary>
	/// Create PdfForm object.
	/// </summary>
	public void CreateForm()
	{
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ("AcroForm", new PdfReference(m_form));
			Catalog.ᜀ(m_form);
		}
	}

	/// <summary>
	/// Create a PdfAttachmentCollection object.
	/// </summary>
	/// <returns>Instance of PdfAttachmentCollection class.</returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Create PdfBookmarkCollection class.
	/// </summary>
	/// <returns>Instance of PdfBookmarkCollection class.</returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ("Outlines", new PdfReference(m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// Saves the actually opened PDF document to the specified stream.
	/// </summary>
	/// <param name="stream">Stream object used to save PDF document.</param>
	public override void Save(Stream stream)
	{
		using (PdfStreamWriter writer = new PdfStreamWriter(stream))
		{
			ᜢ();

			// Incremental update
			if (Security.Enabled == encrypt
				&& !(encrypt && Security.Encryptor.bug())
				&& this.FileStructure.IncrementalUpdate)
			{
				this.WriteOriginalContent(writer);
				this.WriteDocument(writer);
			}
			else
			{
				// Reset xref and trailer for a complete rewrite
				PdfCrossTable table = CrossTable;
				base.ᜀ(new PdfCrossTable(table.ᜈ(), table.ᜇ()));
				CrossTable.ᜂ(this);
				try
				{
					this.WriteDocument(writer);
				}
				finally
				{
					base.ᜀ(table);
				}
			}
		}
	}
	#endregion

	#region Internal Methods
	/// <summary>
	/// Adds the used fields to the form of the document.
	/// </summary>
	/// <param name="clonedDocument">The cloned document.</param>
	/// <param name="srcPage">The source page.</param>
	/// <param name="usedFieldsList">List of fields.</param>
	internal override void AddFields(PdfDocumentBase clonedDocument, PdfPageBase srcPage, List<PdfField> usedFieldsList)
	{
		if (usedFieldsList.Count > 0 && Form == null)
		{
			this.CreateForm();
		}
		int count = usedFieldsList.Count;
		for (int index = 0; index < count; index++)
		{
			PdfField field = usedFieldsList[index];
			Form.Fields.ᜀ(field, srcPage);
		}
	}

	/// <summary>
	/// Clones the page.
	/// </summary>
	/// <param name="clonedDocument">The cloned document.</param>
	/// <param name="srcPage">The source page.</param>
	/// <param name="pdfFields">List of fields.</param>
	/// <returns>Instance of PdfPageBase class.</returns>
	internal override PdfPageBase ClonePage(PdfDocumentBase clonedDocument, PdfPageBase srcPage, List<PdfArray> pdfFields)
	{
		PdfPageBase page = Pages.ᜀ(clonedDocument, srcPage, pdfFields);
		return page;
	}

	/// <summary>
	/// Gets form associated with given PDF document.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form != null)
		{
			return Form;
		}

		CreateForm();

		return Form;
	}

	/// <summary>
	/// Writes the page numbers of the document into the catalog.
	/// </summary>
	internal void RebuildPages()
	{
		PdfDictionary parent = Catalog.ᜈ(PdfNamedAction.b("", 6)) as PdfDictionary;
		if (parent == null)
		{
			parent = new PdfDictionary();
			Catalog.ᜀ(PdfNamedAction.b("", 6), parent);
		}
		PdfArray array = new PdfArray();
		parent.ᜀ(PdfNamedAction.b("", 6), array);
		IPdfPrimitive pagesReference = Catalog.ᜈ("Pages");
		PdfDictionary pagesDictionary = CrossTable.ᜄ(pagesReference) as PdfDictionary;
		PdfArray pagesRefArray = pagesDictionary.ᜈ("Kids") as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < pagesRefArray.ᜈ(); i++)
		{
			PdfPageNumber pageInfo = m_pageNumbers[i];
			if (pageInfo == null)
			{
				pageInfo = new PdfPageNumber();
			}
			array.ᜃ(new PdfInteger(pageIndex));
			IPdfPrimitive kidReference = pagesRefArray.ᜂ(i) as PdfReference;
			PdfDictionary kid = CrossTable.ᜄ(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 6)) as PdfArray;
			pageIndex += kidPages.ᜈ();
			array.ᜃ(((IPdfWrapper)pageInfo).ᜀ());
		}
	}
	#endregion

	#region Destructor
	/// <summary>
	/// Clean up any resources being used
	/// </summary>
	public override void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// Free,release unmanaged resources and reset unmanaged resources.
	/// </summary>
	/// <param name="disposing"></param>
	private void Dispose(bool disposing)
	{
		if (this.alreadyFinished)
		{
			return;
		}
		this.alreadyFinished = true;
		if (this.lockStreamFile)
		{
			this.documentStream.Close();
		}
		this.documentStream = null;
		this.m_form = null;
		this.MPages = null;
		this.m_bookmarks = null;
	}

	/// <summary>
	/// Closes the document.
	/// </summary>
	/// <param name="closeStreams">If true, close all PDF streams</param>
	public override void Close(Boolean closeStreams)
	{
		this.m_sections = null;
		base.Close(closeStreams);
		Dispose();
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>A new object that is a copy of this instance.</returns>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}
	#endregion

	#region Loading
	/// <summary>
	/// Loads the document from the stream.
	/// </summary>
	/// <param name="fileStream">The stream holding the PDF document.</param>
	private void LoadFromStream(Stream fileStream)
	{
		if (!fileStream.CanRead || !fileStream.CanSeek)
		{
			throw new ArgumentException("stream", PdfNamedAction.b("", 2));
		}
		this.documentStream = fileStream;

		PdfTrailer trailer = new PdfTrailer();
		base.ᜀ(trailer);
		this.m_sections = new PdfSectionCollection(this);

		// Create CrossTable to load PDF document.
		PdfCrossTable crossTable = new PdfCrossTable(fileStream);
		crossTable.ᜂ(this);
		base.ᜀ(crossTable);

		// Get whether the loaded PDF is encrypt or not
		this.encrypt = TryDecrypt();

		base.ᜀ(this.CreateCatalog());
		this.UpdateDocumentInformation();
		this.CheckPDFVersion();
		this.CheckSourceFileIsTagger();
	}

	/// <summary>
	/// Reads the tagging flag of the document.
	/// </summary>
	private void CheckSourceFileIsTagger()
	{
		PdfDictionary markInfo = CrossTable.ᜉ().ᜈ("MarkInfo") as PdfDictionary;
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 17)))
		{
			PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 17)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	/// <summary>
	/// Method to check the PDF version.
	/// </summary>
	private void CheckPDFVersion()
	{
		PdfStreamReader reader = new PdfStreamReader(documentStream);
		reader.ᜀ(0L);
		string tempValue = reader.ᜂ();
		if (!tempValue.StartsWith(PdfNamedAction.b("", 4)))
		{
			return;
		}
		tempValue = reader.ᜂ();
		if (tempValue == null)
		{
			return;
		}
		if (s_versionMapping == null)
		{
			Dictionary<string, int> dictValue = new Dictionary<string, int>(7);
			dictValue.Add(PdfNamedAction.b("", 4), 0);
			dictValue.Add(PdfNamedAction.b("", 4), 1);
			dictValue.Add(PdfNamedAction.b("", 4), 2);
			dictValue.Add(PdfNamedAction.b("", 4), 3);
			dictValue.Add(PdfNamedAction.b("", 4), 4);
			dictValue.Add(PdfNamedAction.b("", 4), 5);
			dictValue.Add(PdfNamedAction.b("", 4), 6);
			s_versionMapping = dictValue;
		}
		int version;
		if (!s_versionMapping.TryGetValue(tempValue, out version))
		{
			return;
		}
		switch (version)
		{
			case 0:
				this.FileStructure.Version = PdfVersion.Version1_4;
				break;
			case 1:
				this.FileStructure.Version = PdfVersion.Version1_0;
				break;
			case 2:
				this.FileStructure.Version = PdfVersion.Version1_1;
				break;
			case 3:
				this.FileStructure.Version = PdfVersion.Version1_2;
				this.FileStructure.IncrementalUpdate = false;
				break;
			case 4:
				this.FileStructure.Version = PdfVersion.Version1_3;
				break;
			case 5:
				this.FileStructure.Version = PdfVersion.Version1_5;
				break;
			case 6:
				this.FileStructure.Version = PdfVersion.Version1_6;
				break;
		}
	}

	/// <summary>
	/// Creates the catalog of the document.
	/// </summary>
	/// <returns>The catalog.</returns>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜉ());
		PdfObjects.ᜀ(CrossTable.ᜉ(), catalog);
		PdfDictionary dictionary = catalog;
		if (dictionary != null)
		{
			this.CheckCatalog(dictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Marks the document as initialized when the catalog entry holds the expected keys.
	/// </summary>
	/// <param name="template">The catalog dictionary.</param>
	private void CheckCatalog(PdfDictionary template)
	{
		if (!template.ᜆ("Xref"))
		{
			return;
		}
		if (template.ᜈ("Xref") is PdfReference)
		{
			PdfReference xrefs = template.ᜈ("Xref") as PdfReference;
			PdfDictionary sectionDictionary = xrefs.ᜅ() as PdfDictionary;
			if (sectionDictionary != null
				&& (sectionDictionary.ᜆ(PdfNamedAction.b("", 4)) || sectionDictionary.ᜆ(PdfNamedAction.b("", 4))))
			{
				this.IsInitialized = true;
			}
		}
		else if (template.ᜈ(PdfNamedAction.b("", 4)) is PdfDictionary)
		{
			PdfDictionary sectionDictionary = template.ᜈ(PdfNamedAction.b("", 4)) as PdfDictionary;
			if (sectionDictionary.ᜆ(PdfNamedAction.b("", 4)) || sectionDictionary.ᜆ(PdfNamedAction.b("", 4)))
			{
				this.IsInitialized = true;
			}
		}
	}

	/// <summary>
	/// Determines whether the document can be opened with the specified password.
	/// </summary>
	/// <returns>
	///   <c>true</c> if the document is encrypted and was decrypted; otherwise, <c>false</c>.
	/// </returns>
	private bool TryDecrypt()
	{
		bool result = false;
		PdfDictionary trailer = CrossTable.ᜊ();
		PdfDictionary encryptDictionary = CrossTable.ᜇ();
		bool decrypt = true;
		if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", 9)))
		{
			decrypt = (encryptDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfBoolean).ᜃ();
		}
		if (encryptDictionary == null || !decrypt)
		{
			return result;
		}
		if (m_password == null)
		{
			m_password = string.Empty;
		}
		IPdfPrimitive entry = trailer.ᜈ("ID");
		if (entry == null)
		{
			throw new PdfDocumentException("File is encrypted, but can not be decrypted.");
		}
		PdfArray array = entry as PdfArray;
		PdfTextString id = array.ᜂ(0) as PdfTextString;
		result = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		encryptor.ᜁ(encryptDictionary);
		if (!encryptor.ᜀ(m_password, id))
		{
			Close(true);
			throw new PdfDocumentException("File is encrypted, but can not be decrypted.");
		}
		encryptDictionary.ᜃ(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.ᜀ(security);
		CrossTable.ᜀ(encryptor);
		return result;
	}

	/// <summary>
	/// Gets a doc document's catalog.
	/// </summary>
	/// <returns></returns>
	private PdfDictionary GetCatalog()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary docCatalog = PdfCrossTable.ᜂ(catalog.ᜈ("Root")) as PdfDictionary;
		return docCatalog;
	}

	/// <summary>
	/// Gets a PDF document's root dictionary.
	/// </summary>
	/// <returns></returns>
	private PdfDictionary GetRootDictionary()
	{
		PdfCatalog trailer = Catalog;
		PdfDictionary root = PdfCrossTable.ᜂ(trailer.ᜈ("Root")) as PdfDictionary;
		return root;
	}

	/// <summary>
	/// Loads the document's information, refreshing it from the XMP metadata of encrypted documents.
	/// </summary>
	private void UpdateDocumentInformation()
	{
		PdfDictionary informationDictionary = null;
		IPdfPrimitive info = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 12));
		if (info != null)
		{
			IPdfPrimitive reference = new PdfReference(info);
			informationDictionary = PdfCrossTable.ᜂ(reference) as PdfDictionary;
		}
		if (informationDictionary != null && this.encrypt && Catalog.ᜉ() != null)
		{
			XmpMetadata metadata = Catalog.ᜉ();
			if (informationDictionary.ᜆ("Producer")
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.ᜅ() != string.Empty
				&& metadata.PDFSchema.ᜅ() != (informationDictionary.ᜈ("Producer") as PdfTextString).ᜋ())
			{
				informationDictionary.ᜀ("Producer", new PdfTextString(metadata.PDFSchema.ᜅ()));
			}
			if (informationDictionary.ᜆ("Title")
				&& metadata.DublinCoreSchema.ᜍ().ᜄ() != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (informationDictionary.ᜈ("Title") as PdfTextString).ᜋ())
			{
				informationDictionary.ᜀ("Title", new PdfTextString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (informationDictionary.ᜆ("Author")
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != (informationDictionary.ᜈ("Author") as PdfTextString).ᜋ())
			{
				informationDictionary.ᜀ("Author", new PdfTextString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (informationDictionary.ᜆ("Title")
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜌ() != string.Empty
				&& metadata.BasicSchema.ᜌ() != (informationDictionary.ᜈ("Title") as PdfTextString).ᜋ())
			{
				informationDictionary.ᜀ("Title", new PdfTextString(metadata.BasicSchema.ᜌ()));
			}
			if (informationDictionary.ᜆ("CreationDate")
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜅ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜅ().ToString() != (informationDictionary.ᜈ("CreationDate") as PdfTextString).ᜋ())
			{
				informationDictionary.ᜀ("CreationDate", new PdfTextString(metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 12))));
			}
			if (informationDictionary.ᜆ("ModDate")
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜋ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜋ().ToString() != (informationDictionary.ᜈ("ModDate") as PdfTextString).ᜋ())
			{
				informationDictionary.ᜀ("ModDate", new PdfTextString(metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 12))));
			}
		}
		if (informationDictionary != null)
		{
			this.m_information = new PdfDocumentInformation(informationDictionary, Catalog);
			PdfObjects.ᜀ(informationDictionary, ((IPdfWrapper)this.m_information).ᜀ());
		}
	}
	#endregion

	#region Saving
	/// <summary>
	/// Saves the document.
	/// </summary>
	/// <param name="writer">Simple writer object.</param>
	private void WriteDocument(PdfStreamWriter writer)
	{
		// Save the document.
		writer.ᜀ(this);
		if (this.m_pageNumbersChanged)
		{
			RebuildPages();
		}
		CrossTable.ᜅ(writer);
		PdfXrefSection section = new PdfXrefSection(writer);
		base.ᜀ(section);
	}

	/// <summary>
	/// Writes the original contents of the document before an incremental update.
	/// </summary>
	/// <param name="writer">Simple writer object.</param>
	private void WriteOriginalContent(PdfStreamWriter writer)
	{
		long length = this.documentStream.Length;
		byte[] buffer = new byte[length];
		this.documentStream.Position = 0;
		this.documentStream.Read(buffer, 0, (int)length);
		writer.ᜀ(buffer);
	}
	#endregion
}
