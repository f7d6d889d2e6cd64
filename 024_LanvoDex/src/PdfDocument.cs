/*
 * Loads an existing PDF from a path, a byte array or a stream, parses its cross-reference data and
 * catalog, and exposes attachments, form fields, bookmarks, signatures and conformance level built
 * on demand from that catalog. Every constructor passes its input through CopyStream and then
 * Load, so documentStream is always a MemoryStream copy that the caller's stream no longer
 * affects. Save either appends new objects after the original bytes or rewrites the document
 * through a temporary cross table, and SaveToFile picks between the two. The signature methods
 * read their byte ranges back out of documentStream, and Dispose releases page renderers and both
 * streams.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Widget;
using LanvoDex.Fields;
using LanvoDex.Exceptions;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;
using LanvoDex.Graphics;

/// <summary>
/// Represents a PDF document.
/// </summary>
internal class PdfDocument : PdfDocumentBase, IDisposable
{
	#region Fields
	/// <summary>
	/// Set to true by DetectLoadedFlag when the catalog holds one of the entries it checks; nothing
	/// in this class sets it back to false.
	/// </summary>
	private bool loadedFlag;
	private PdfPageNumber pageNumber;
	/// <summary>
	/// Created on the first SetPageNumber call; BuildPageTree reads entry i for the i-th kid of the
	/// page tree, so entries must be added in page-tree order.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;
	/// <summary>
	/// Once true, every WriteDocument call rebuilds the page-label array through BuildPageTree
	/// before objects are written.
	/// </summary>
	private bool pageNumbersExist;
	/// <summary>
	/// The password constructors store the password here through SetTitle.
	/// </summary>
	private string title;
	private PdfAttachmentCollection attachments;
	/// <summary>
	/// The setter only ever stores CMYK, GrayScale or RGB.
	/// </summary>
	private PdfColorSpace colorSpace;
	/// <summary>
	/// When true, LoadFormWidget creates an empty form in a document that has no form dictionary.
	/// </summary>
	private bool flattenFlag;
	private PdfFormWidget formWidget;
	/// <summary>
	/// Ensures LoadFormFields scans the page annotations at most once per document.
	/// </summary>
	private bool formFieldsLoaded;
	private PdfBookmarkCollection bookmarksCollection;
	private PdfDocumentHelper helper;
	private PdfConformanceLevel conformanceLevel;
	/// <summary>
	/// Dispose closes documentStream only when this is true; the path, byte-array and
	/// single-argument Stream constructors set it, while the Stream-and-password and internal
	/// constructors leave it false.
	/// </summary>
	private bool closeStream;
	/// <summary>
	/// Set only by the path constructors; SaveToFile writes back to this file when it is not null
	/// or empty.
	/// </summary>
	private string fileName;
	/// <summary>
	/// Target of the non-incremental branch of SaveToFile; Dispose closes it and sets it to null.
	/// </summary>
	private MemoryStream saveStream;
	/// <summary>
	/// Passed by ref to Security.dpm during Load, so the call can change it.
	/// </summary>
	private string password;
	/// <summary>
	/// The in-memory copy produced by CopyStream; the version header, signature byte ranges and the
	/// original bytes written by incremental saves are all read from it.
	/// </summary>
	private Stream documentStream;
	/// <summary>
	/// Result of Security.dpm. Save and SaveToFile compare it with Security.Enabled and take the
	/// incremental path only while the two agree.
	/// </summary>
	private bool isEncrypted;
	/// <summary>
	/// Makes Dispose(bool) do its work only once, even if it is called from both Dispose4 and the
	/// finalizer.
	/// </summary>
	private bool disposed;
	/// <summary>
	/// Set to true by Save when it takes the incremental path.
	/// </summary>
	private bool incrementalSave;
	#endregion

	#region Properties
	internal bool GetLoadedFlag()
	{
		return loadedFlag;
	}

	internal void SetLoadedFlag(bool value)
	{
		loadedFlag = value;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return pageNumber;
	}

	/// <summary>
	/// Appends the value to pageNumbers, creating the collection on the first call, and sets
	/// pageNumbersExist so later saves rebuild the page labels. Repeated calls add entries in call
	/// order, and BuildPageTree pairs them with the page-tree kids by index.
	/// </summary>
	public override void SetPageNumber(PdfPageNumber value)
	{
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		this.pageNumbersExist = true;
		this.pageNumbers.Add(value);
	}

	internal string GetTitle()
	{
		return title;
	}

	internal void SetTitle(string value)
	{
		title = value;
	}

	/// <summary>
	/// Built once and then cached. When GetEmbeddedFilesDictionary finds nothing, CreateAttachments
	/// makes an empty collection and hooks it into the catalog. Otherwise the existing dictionary
	/// is wrapped together with CrossTable and the wrapper is handed to Catalog.aowj.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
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
				this.attachments = new PdfAttachmentCollection(embeddedFiles, this.CrossTable);
				if (this.attachments != null)
				{
					Catalog.aowj(this.attachments);
				}
			}
		}
		return this.attachments;
	}

	/// <summary>
	/// Any stored value other than CMYK or GrayScale reads as RGB, so a colorSpace field left at
	/// its default value also reports RGB.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
		{
			return colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Normalizes the input: every value other than CMYK or GrayScale is stored as RGB.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
		{
			colorSpace = value;
			return;
		}
		colorSpace = PdfColorSpace.RGB;
	}

	public bool GetFlattenFlag()
	{
		return flattenFlag;
	}

	public void SetFlattenFlag(bool value)
	{
		flattenFlag = value;
	}

	/// <summary>
	/// Tries three sources in order. A form dictionary returned by GetPagesDictionary is wrapped
	/// with CrossTable. Without one, if the flatten flag is set, an empty widget is created and
	/// stored in the catalog by PdfReference. If there is still no widget, the page annotations are
	/// scanned once through LoadFormFields. The result is cached, and null is returned when no
	/// source yields a form.
	/// </summary>
	public override PdfForm LoadFormWidget()
	{
		if (this.formWidget == null)
		{
			PdfDictionary acroForm = GetPagesDictionary();
			if (acroForm != null)
			{
				this.formWidget = new PdfFormWidget(acroForm, CrossTable);
				if (this.formWidget != null)
				{
					Catalog.aowj(this.formWidget);
				}
			}
			else if (GetFlattenFlag())
			{
				this.formWidget = new PdfFormWidget(CrossTable);
				Catalog.jrl(LanvoDex.Actions.PdfNamedAction.b("", 8), new PdfReference((IPdfWrapper)this.formWidget));
				Catalog.aowj(this.formWidget);
			}
			// formFieldsLoaded stops the page scan from running again on later calls that still
			// find no widget.
			if (this.formWidget == null && !this.formFieldsLoaded)
			{
				this.formFieldsLoaded = true;
				this.LoadFormFields();
			}
			if (acroForm != null && this.formWidget != null)
			{
				// azi receives the PdfBoolean value stored under the key, or false when the entry
				// is missing or is not a PdfBoolean.
				if (acroForm.jro(LanvoDex.Actions.PdfNamedAction.b("", 8)) && acroForm.jrd(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfBoolean)
				{
					this.formWidget.azi((acroForm.jrd(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfBoolean).abek());
				}
				else
				{
					this.formWidget.azi(false);
				}
			}
		}
		return this.formWidget;
	}

	/// <summary>
	/// Returns at once when PdfPageBase.cyr is set. Otherwise every terminal annotation of every
	/// PdfPageWidget page goes through a scratch widget's FieldsWidget.axrk. The document's
	/// formWidget is created and registered only when the first annotation yields a field, so it
	/// stays null if none does. Pages that are not PdfPageWidget are skipped.
	/// </summary>
	private void LoadFormFields()
	{
		PdfFormWidget pdfFormWidget = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.cyr)
		{
			return;
		}
		for (int num = 0; num < Pages.Count; num++)
		{
			if (!(Pages[num] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget pdfPageWidget = Pages[num] as PdfPageWidget;
			foreach (PdfDictionary annotation in pdfPageWidget.TerminalAnnotation)
			{
				field = pdfFormWidget.FieldsWidget.axrk(annotation);
				if (field == null)
				{
					continue;
				}
				if (this.formWidget == null)
				{
					this.formWidget = new PdfFormWidget(CrossTable);
					Catalog.aowj(this.formWidget);
				}
				// The annotation and the converted field are both recorded on the document's
				// widget, not on the scratch widget used for the conversion.
				this.formWidget.TerminalFields.Add(annotation);
				this.formWidget.FieldsWidget.axrk(field);
			}
		}
	}

	#region PdfBookmarks

	/// <summary>
	/// Returns PdfBookmarkCollection.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (Catalog.jro(LanvoDex.Actions.PdfNamedAction.b("", 3)) && bookmarksCollection == null)
		{
			PdfDictionary outlines = PdfCrossTable.ahix(Catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfDictionary;
			this.bookmarksCollection = new PdfBookmarkCollection(outlines, this.CrossTable);
			this.bookmarksCollection.avew();
		}
		else if (bookmarksCollection == null)
		{
			this.bookmarksCollection = CreateBookmarks();
		}
		return this.bookmarksCollection;
	}

	#endregion

	/// <summary>
	/// Creates the helper on first use and returns the same instance afterwards.
	/// </summary>
	internal PdfDocumentHelper GetOrCreateHelper()
	{
		if (helper == null)
		{
			helper = new PdfDocumentHelper(this);
		}
		return helper;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		conformanceLevel = value;
	}

	/// <summary>
	/// A level that is already set returns at once. Because every result is stored in
	/// conformanceLevel, only a None result is computed again on the next call. The output-intents
	/// array is read first, with a PdfReference resolved through alhl, and is then followed by an
	/// XMP metadata scan.
	/// </summary>
	public override PdfConformanceLevel DetectConformanceLevel()
	{
		if (conformanceLevel != PdfConformanceLevel.None)
		{
			return conformanceLevel;
		}
		IEnabledCheck outputIntentsValue = Catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15));
		if (outputIntentsValue is PdfReference)
		{
			outputIntentsValue = (outputIntentsValue as PdfReference).alhl();
		}
		PdfArray outputIntents = outputIntentsValue as PdfArray;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.ItemCount(); i++)
			{
				// Entries may be direct dictionaries or references; any entry that resolves to
				// neither is skipped.
				PdfDictionary outputIntent = outputIntents.GetItemAt(i) as PdfDictionary;
				if (outputIntent == null && outputIntents.GetItemAt(i) is PdfReference)
				{
					outputIntent = (outputIntents.GetItemAt(i) as PdfReference).alhl() as PdfDictionary;
				}
				if (outputIntent == null)
				{
					continue;
				}
				PdfName subtype = outputIntent.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfName;
				if (subtype.adly() == LanvoDex.Actions.PdfNamedAction.b("", 15))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				// This branch also requires a matching string in the document information
				// dictionary before it reports Pdf_X1A2001.
				if (subtype.adly() == LanvoDex.Actions.PdfNamedAction.b("", 15) && DocumentInformation.Dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 15)))
				{
					PdfString version = DocumentInformation.Dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfString;
					if (version.lyt() == LanvoDex.Actions.PdfNamedAction.b("", 15))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// Any output-intents result other than Pdf_A1B, including None, is returned here. A
		// Pdf_A1B result, or a document with no output intents, falls through to the XMP scan. For
		// example, if output intents give Pdf_A1B but no XMP node matches, flag stays false and
		// the method returns None.
		if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
		{
			return conformanceLevel;
		}
		string partName = LanvoDex.Actions.PdfNamedAction.b("", 15);
		string conformanceName = LanvoDex.Actions.PdfNamedAction.b("", 15);
		XmlElement xmpMetadata = DocumentInformation.XmpMetadata.Xmpmeta;
		bool flag = false;
		// Walks the grandchildren of the Xmpmeta element. Attributes named partName and
		// conformanceName are checked first, then child elements with those names, which map to
		// Pdf_A1B, Pdf_A1A or Pdf_A2A. The first match sets flag, which ends both loops.
		foreach (XmlNode xmlNode in xmpMetadata.ChildNodes)
		{
			foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
			{
				XmlAttribute xmlAttribute = xmlNode2.Attributes[partName];
				XmlAttribute xmlAttribute2 = xmlNode2.Attributes[conformanceName];
				if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 15) && xmlAttribute2.Value == LanvoDex.Actions.PdfNamedAction.b("", 15))
				{
					this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
				// Child elements are compared only when the node's inner XML contains the marker
				// string.
				if (!xmlNode2.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
				{
					continue;
				}
				if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15) && xmlNode2[conformanceName] != null && xmlNode2[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15))
				{
					this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
				if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15) && xmlNode2[conformanceName] != null && xmlNode2[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15))
				{
					this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
					flag = true;
					break;
				}
				if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15) && xmlNode2[conformanceName] != null && xmlNode2[conformanceName].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 15))
				{
					this.conformanceLevel = PdfConformanceLevel.Pdf_A2A;
					flag = true;
					break;
				}
			}
			if (flag)
			{
				break;
			}
		}
		if (!flag)
		{
			conformanceLevel = PdfConformanceLevel.None;
		}
		return conformanceLevel;
	}
	#endregion

	#region Constructor
	/// <summary>
	/// Passing true disposes the file stream once CopyStream has taken its copy. fileName is kept
	/// so that SaveToFile can write back to the same path.
	/// </summary>
	public PdfDocument(string filename) : this(LoadFile(filename), true)
	{
		this.closeStream = true;
		this.fileName = filename;
	}

	/// <summary>
	/// Chains through the Stream-and-password constructor, which throws on a null password; the
	/// password is also stored through SetTitle.
	/// </summary>
	public PdfDocument(string filename, string password) : this(LoadFile(filename), password)
	{
		this.closeStream = true;
		this.SetTitle(password);
		this.fileName = filename;
	}

	/// <summary>
	/// The byte array is wrapped in a MemoryStream, copied, and the wrapper is disposed, so later
	/// changes to the array do not reach the document.
	/// </summary>
	public PdfDocument(byte[] bytes) : this(LoadBytes(bytes), true)
	{
		this.closeStream = true;
	}

	public PdfDocument(byte[] bytes, string password) : this(LoadBytes(bytes), password)
	{
		this.SetTitle(password);
		this.closeStream = true;
	}

	/// <summary>
	/// The stream is copied before the optional dispose, so Load only ever works on the copy and
	/// the caller's stream can be released straight away.
	/// </summary>
	internal PdfDocument(Stream stream, bool disposed)
	{
		this.saveStream = new MemoryStream();
		Stream documentCopy = null;
		if (stream == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		documentCopy = this.CopyStream(stream);
		if (disposed)
		{
			stream.Dispose();
		}
		Load(documentCopy);
	}

	/// <summary>
	/// The password is stored before Load because Load hands it to Security.dpm.
	/// </summary>
	internal PdfDocument(Stream stream, string password, bool disposed)
	{
		this.saveStream = new MemoryStream();
		Stream documentCopy = null;
		if (stream == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		documentCopy = this.CopyStream(stream);
		if (disposed)
		{
			stream.Dispose();
		}
		this.password = password;
		Load(documentCopy);
	}

	/// <summary>
	/// The caller's stream is read from position 0 and is not disposed; the caller still owns it.
	/// </summary>
	public PdfDocument(Stream stream)
	{
		this.saveStream = new MemoryStream();
		Stream stream2 = null;
		if (stream == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		stream2 = CopyStream(stream);
		Load(stream2);
		this.closeStream = true;
	}

	/// <summary>
	/// A null stream or a null password throws ArgumentNullException before anything is read.
	/// </summary>
	public PdfDocument(Stream stream, string password)
	{
		this.saveStream = new MemoryStream();
		if (stream == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		if (password == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		this.password = password;
		Stream stream2 = CopyStream(stream);
		Load(stream2);
	}
	#endregion

	#region Dispose
	/// <summary>
	/// The finalizer skips renderer disposal but still closes documentStream (when closeStream is
	/// true) and saveStream.
	/// </summary>
	~PdfDocument()
	{
		this.Dispose(false);
	}
	#endregion

	#region Load Doc

	/// <summary>
	/// Load is existing PDF document.
	/// </summary>
	/// <param name="fileName">name of file to open.</param>
	/// <returns>File Stream</returns>
	private static Stream LoadFile(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1));
		}

		FileInfo fileInfo = new FileInfo(fileName);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;

		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		else
		{
			try
			{
				return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				return fileInfo.OpenRead();
			}
		}
	}

	/// <summary>
	/// Load is existing PDF document.
	/// </summary>
	/// <param name="bytes">Binary data to load.</param>
	/// <returns>Memory Stream.</returns>
	private static Stream LoadBytes(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		MemoryStream newStream = new System.IO.MemoryStream(bytes);
		return newStream;
	}

	#endregion

	/// <summary>
	/// documentStream is an expandable MemoryStream from CopyStream, so the CanWrite check passes
	/// for loaded documents. The incremental branch rewinds and saves straight into documentStream.
	/// The other branch saves into saveStream and then, when a path is known, opens the file for
	/// writing and copies documentStream's bytes into it from offset 0.
	/// </summary>
	public void SaveToFile()
	{
		PdfWriter pdfWriter = null;
		this.documentStream.Position = 0L;
		if (!this.documentStream.CanWrite)
		{
			throw new PdfException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		pdfWriter = new PdfWriter(this.documentStream);
		try
		{
			// Same incremental test as in Save without the version comparison: the encryption
			// state is unchanged, an encrypted document requires aqmx to be false, and
			// IncrementalUpdate is on.
			if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.aqmx()) && FileStructure.IncrementalUpdate && this.documentStream.CanWrite)
			{
				pdfWriter.aeuf(0L);
				this.Save(this.documentStream);
			}
			else
			{
				this.Save(this.saveStream);
				if (!string.IsNullOrEmpty(this.fileName))
				{
					using (FileStream fileStream = new System.IO.FileStream(this.fileName, FileMode.Open, System.IO.FileAccess.Write))
					{
						int num = (int)(this.documentStream.Length);
						documentStream.Position = 0L;
						byte[] array2 = new byte[num];
						documentStream.Read(array2, 0, num);
						fileStream.Write(array2, 0, num);
						fileStream.Flush();
					}
				}
			}
		}
		finally
		{
			if (pdfWriter != null)
			{
				((System.IDisposable)pdfWriter).Dispose();
			}
		}
	}

	/// <summary>
	/// Creates an empty widget only when none is cached; it is stored in the catalog by
	/// PdfReference and passed to Catalog.aowj. AddFields and GetForm rely on it to make sure a
	/// form exists.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (this.formWidget == null)
		{
			this.formWidget = new PdfFormWidget(CrossTable);
			Catalog.jrl(LanvoDex.Actions.PdfNamedAction.b("", 14), new PdfReference((IPdfWrapper)this.formWidget));
			Catalog.aowj(this.formWidget);
		}
	}

	/// <summary>
	/// Throws ArgumentException for a null or empty name and ApplicationException when the form has
	/// no fields or no matching signature field. The signature dictionary is resolved directly or
	/// through a PdfReference, and a missing one gives false. The bytes covered by the byte range
	/// are checked by SignatureUtility. Any exception inside the try is rethrown as an
	/// ArgumentException that names the signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		PdfSignatureFieldWidget signatureField = FindSignatureField(form, signatureName);
		if (signatureField == null)
		{
			throw new ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), signatureName));
		}
		PdfDictionary fieldDictionary = signatureField.Dictionary;
		bool result;
		try
		{
			PdfDictionary signature;
			if (fieldDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4)) is PdfReference)
			{
				signature = (fieldDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfReference).alhl() as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfDictionary;
			}
			if (signature == null)
			{
				result = false;
			}
			else
			{
				PdfArray byteRange = signature.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfArray;
				byte[] signedBytes = this.GetSignedBytes(byteRange);
				bool isValid = SignatureUtility.oyi(signature).__nef2d127de37b942baad06145(signedBytes);
				if (isValid)
				{
					// A valid signature must also cover the document up to its last byte. For
					// example, the ranges [0, 100, 300, 200] end at 300 + 200 = 500, so a 520-byte
					// documentStream makes the result false.
					int coveredLength = 0;
					if (byteRange.ItemCount() >= 2)
					{
						int lastOffset = (byteRange.GetItemAt(byteRange.ItemCount() - 2) as PdfNumber).IntValue();
						int lastLength = (byteRange.GetItemAt(byteRange.ItemCount() - 1) as PdfNumber).IntValue();
						coveredLength = lastOffset + lastLength;
					}
					if (documentStream.Length != coveredLength)
					{
						isValid = false;
					}
				}
				result = isValid;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), signatureName));
		}
		return result;
	}

	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Linear search that returns the first signature field whose Signature.SignatureName matches
	/// or whose dictionary string (read with lyt) matches, or null if none does. When names repeat,
	/// the earliest field in FieldsWidget wins.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
			{
				return signatureField;
			}
			if (dictionary != null && dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 13)) != null && (dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfString).lyt() == signatureName)
			{
				return signatureField;
			}
		}
		return null;
	}

	/// <summary>
	/// Throws ApplicationException when the form has no fields. Returns true as soon as a kid of
	/// any signature field holds a string equal to the fixed value. Otherwise the result depends on
	/// whether the catalog's form dictionary resolves and contains the key.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 0)))
			{
				continue;
			}
			PdfArray kids = PdfCrossTable.ahix(dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.jro(LanvoDex.Actions.PdfNamedAction.b("", 0)) && (PdfCrossTable.ahix(kid.jrd(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfString).lyt() == LanvoDex.Actions.PdfNamedAction.b("", 0))
				{
					return true;
				}
			}
		}
		PdfDictionary acroForm = PdfCrossTable.ahix(Catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 0))) as PdfDictionary;
		if (acroForm == null || !acroForm.jro(LanvoDex.Actions.PdfNamedAction.b("", 0)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs the same scan as HasSignatures but removes each matching field from FieldsWidget.
	/// Afterwards, when the catalog's form dictionary has the key, jrp is called with it.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				continue;
			}
			PdfArray kids = PdfCrossTable.ahix(dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.jro(LanvoDex.Actions.PdfNamedAction.b("", 19)) && (PdfCrossTable.ahix(kid.jrd(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfString).lyt() == LanvoDex.Actions.PdfNamedAction.b("", 19))
				{
					form.FieldsWidget.Remove(signatureField);
				}
			}
		}
		PdfDictionary acroForm = PdfCrossTable.ahix(Catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionary;
		if (acroForm.jro(LanvoDex.Actions.PdfNamedAction.b("", 19)))
		{
			acroForm.jrp(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
	}

	/// <summary>
	/// Returns null when the signature is not found, when the entry is a PdfStreamObject, or when
	/// SignatureUtility throws. GetSignatureValue throws instead of returning null.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		byte[] contents;
		try
		{
			IEnabledCheck value = signature.jrd(LanvoDex.Actions.PdfNamedAction.b("", 8));
			if (value is PdfStreamObject)
			{
				contents = null;
			}
			else
			{
				contents = SignatureUtility.oyi(signature).__n19581e27de7ced00ff1ce50b();
			}
		}
		catch
		{
			return null;
		}
		return contents;
	}

	/// <summary>
	/// Returns the bytes given by lyy of the PdfString entry. A missing or non-string entry causes
	/// an exception that is rethrown as an ArgumentException naming the signature.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		byte[] value;
		try
		{
			value = (signature.jrd(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfString).lyy();
		}
		catch
		{
			throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 2), signatureName));
		}
		return value;
	}

	/// <summary>
	/// Uses the same validation and exceptions as VerifySignature, but matches only on the field
	/// dictionary's string. The first matching field's value is returned, resolved through alhl
	/// when it is a PdfReference.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (dictionary == null || dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15)) == null)
			{
				continue;
			}
			if (!((dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfString).lyt() == signatureName))
			{
				continue;
			}
			if (dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15)) is PdfReference)
			{
				return (dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfReference).alhl() as PdfDictionary;
			}
			return dictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// The first pass checks every (offset, length) pair against the stream length, using long
	/// arithmetic so the sum cannot overflow int, and checks the running total before the buffer is
	/// allocated. The second pass reads each range into the buffer back to back. For example, [0,
	/// 100, 300, 200] on a 600-byte stream gives a 300-byte buffer holding bytes 0–99 followed by
	/// bytes 300–499. An odd trailing item is ignored because the count is divided by 2.
	/// </summary>
	private byte[] GetSignedBytes(PdfArray byteRange)
	{
		long streamLength = documentStream.Length;
		long totalLength = 0;
		for (int i = 0; i < byteRange.ItemCount() / 2; i++)
		{
			int offset = (byteRange.GetItemAt(2 * i) as PdfNumber).IntValue();
			int length = (byteRange.GetItemAt(2 * i + 1) as PdfNumber).IntValue();
			if (offset < 0 || length < 0 || (long)offset + length > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			totalLength += length;
			if (totalLength > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] buffer = new byte[(int)totalLength];
		int position = 0;
		for (int j = 0; j < byteRange.ItemCount() / 2; j++)
		{
			int length = (byteRange.GetItemAt(2 * j + 1) as PdfNumber).IntValue();
			this.ReadBytes(buffer, (byteRange.GetItemAt(2 * j) as PdfNumber).IntValue(), position, length);
			position += length;
		}
		return buffer;
	}

	/// <summary>
	/// Saves and restores the stream position, so reading a range does not move the position other
	/// code relies on. It returns the count that Read reports.
	/// </summary>
	private int ReadBytes(byte[] buffer, int streamOffset, int bufferOffset, int count)
	{
		long position = documentStream.Position;
		documentStream.Seek((long)streamOffset, SeekOrigin.Begin);
		int read = documentStream.Read(buffer, bufferOffset, count);
		documentStream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one, calls Catalog.aowt, and then registers the
	/// collection through Catalog.aowm().sls.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		this.attachments = new PdfAttachmentCollection();
		Catalog.aowt();
		Catalog.aowm().sls(this.attachments);
		return this.attachments;
	}

	/// <summary>
	/// Replaces any cached collection and stores the new one in the catalog by PdfReference, so it
	/// is written out with the document.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		this.bookmarksCollection = new PdfBookmarkCollection();
		Catalog.jrl(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfReference((IPdfWrapper)this.bookmarksCollection));
		return this.bookmarksCollection;
	}

	/// <summary>
	/// Calls cvl first. The incremental path also requires the version from GetPdfVersion(false) to
	/// match FileStructure.Version; it writes the original bytes and then appends the new objects.
	/// Otherwise a fresh PdfCrossTable built from the current one's ahiv and ahjc values is
	/// installed for the write. The finally clauses restore the loaded cross table and dispose the
	/// writer even when writing throws or the incremental branch returns early.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfCrossTable originalCrossTable = null;
		PdfWriter pdfWriter = new PdfWriter(stream);
		try
		{
			cvl();
			if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.aqmx()) && FileStructure.IncrementalUpdate && this.GetPdfVersion(false) == FileStructure.Version)
			{
				this.WriteOriginal(pdfWriter);
				this.incrementalSave = true;
				this.WriteDocument(pdfWriter);
				return;
			}
			originalCrossTable = CrossTable;
			this.cuw(new PdfCrossTable(originalCrossTable.ahiv(), originalCrossTable.ahjc()));
			CrossTable.ahix(this);
			if (originalCrossTable.ahiz() != null)
			{
				// Only entries whose lower-cased key name equals the fixed string are carried over
				// into the new table's ahiz dictionary.
				foreach (KeyValuePair<PdfName, IEnabledCheck> entry in originalCrossTable.ahiz().jrn())
				{
					if ((entry.Key != null) && (entry.Key.adly().ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 13)))
					{
						CrossTable.ahiz().jrn().Add(entry.Key, entry.Value);
					}
				}
			}
			try
			{
				this.WriteDocument(pdfWriter);
			}
			finally
			{
				this.cuw(originalCrossTable);
			}
		}
		finally
		{
			if (pdfWriter != null)
			{
				((System.IDisposable)pdfWriter).Dispose();
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add, so an empty list leaves the
	/// document unchanged. Each field is then passed with the page A_1 to Form.Fields.bae in list
	/// order.
	/// </summary>
	internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
	{
		int num2;
		int num3;
		if (A_2.Count > 0 && this.Form == null)
		{
			this.EnsureFormWidget();
		}
		num2 = 0;
		num3 = A_2.Count;
		while (num2 < num3)
		{
			PdfField element = A_2[num2];
			this.Form.Fields.bae(element, A_1);
			num2++;
		}
	}

	/// <summary>
	/// Delegates to Pages.Add.
	/// </summary>
	internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArray> A_2)
	{
		return this.Pages.Add(A_0, A_1, A_2);
	}

	public override PdfDocumentInformation GetDocumentInformation()
	{
		return base.DocumentInformation;
	}

	/// <summary>
	/// Creates an empty form through EnsureFormWidget when Form is not a PdfFormWidget, then
	/// returns Form.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = this.Form as PdfFormWidget;
		if (form == null)
		{
			this.EnsureFormWidget();
		}
		return this.Form;
	}

	/// <summary>
	/// SuppressFinalize keeps the finalizer from running Dispose(false) after a full dispose.
	/// </summary>
	public override void Dispose4()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Dispose the document.
	/// </summary>
	/// <param name="disposing">True if dispose the document.</param>
	private void Dispose(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}
		this.disposed = true;
		if (disposing && Pages.Count > 0)
		{
			for (int index = 0; index < Pages.Count; index++)
			{
				PdfPageBase pdfPageBase = Pages[index];
				PageRenderer renderer = pdfPageBase.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (this.closeStream && this.documentStream != null)
		{
			this.documentStream.Close();
			this.documentStream.Dispose();
		}
		if (this.saveStream != null)
		{
			this.saveStream.Close();
			this.saveStream = null;
		}
		this.documentStream = null;
		this.formWidget = null;
		this.MPages = null;
		this.bookmarksCollection = null;
	}

	/// <summary>
	/// m_sections is cleared before base.Close runs, and Dispose is called last.
	/// </summary>
	public override void Close(bool A_0)
	{
		this.m_sections = null;
		base.Close(A_0);
		this.Dispose();
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy, so the clone shares streams, the catalog and the
	/// cached collections with this instance, and disposing either one closes streams the other
	/// still uses.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	/// <summary>
	/// Gets or creates the label dictionary in the catalog and gives it a new numbers array,
	/// replacing any earlier one. For each page-tree kid i, it adds the running page index and then
	/// pageNumbers[i] (a default PdfPageNumber when null). For kids holding 3 and 2 pages the array
	/// becomes [0, n0, 3, n1].
	/// </summary>
	internal void BuildPageTree()
	{
		PdfDictionary labels = Catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.jrc(LanvoDex.Actions.PdfNamedAction.b("", 16), labels);
		}
		PdfArray numbers = new PdfArray();
		labels.jrc(LanvoDex.Actions.PdfNamedAction.b("", 16), numbers);
		IEnabledCheck pagesValue = Catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16));
		PdfDictionary pages = CrossTable.ahje(pagesValue) as PdfDictionary;
		PdfArray kids = pages.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.ItemCount(); i++)
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.Add(new PdfNumber(pageIndex));
			PdfReference kidReference = kids.GetItemAt(i) as PdfReference;
			PdfDictionary kid = CrossTable.ahje(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.jrd(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfArray;
			pageIndex += kidPages.ItemCount();
			numbers.Add(((IPdfWrapper)number).__n6b86b273ff34fce19d6b804e());
		}
	}

	internal override bool IsEncrypted()
	{
		return isEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. documentStream is assigned first because
	/// GetPdfVersion reads it later. The cross table is installed before Security.dpm and
	/// CreateCatalog, which depend on it. The version and tagged flag are loaded last because they
	/// read the catalog.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		this.documentStream = stream;
		PdfTrailer trailer = new PdfTrailer();
		this.cuw(trailer);
		this.m_sections = new PdfSectionCollection(this);
		PdfCrossTable pdfCrossTable = new PdfCrossTable(stream, this);
		// When the gry flag is false, the object entries are rebuilt with PdfXrefReader and passed
		// to gsh before the table is used.
		if (!pdfCrossTable.ahiu().gry)
		{
			PdfXrefReader xrefReader = new PdfXrefReader(stream, pdfCrossTable.ahiu());
			Dictionary<long, PdfObjectIndex.PdfObjectEntry> objects = xrefReader.gtg();
			pdfCrossTable.ahiu().gsh(objects, pdfCrossTable);
		}
		this.cuw(pdfCrossTable);
		this.isEncrypted = Security.dpm(ref password);
		this.cuw(CreateCatalog());
		LoadFileVersion();
		LoadTaggedFlag();
	}

	/// <summary>
	/// TaggedPdf changes only when the dictionary exists and contains the key, and then it takes
	/// the PdfBoolean value.
	/// </summary>
	private void LoadTaggedFlag()
	{
		PdfDictionary markInfo = CrossTable.ahir().jrd(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary;
		if (markInfo != null && markInfo.jro(LanvoDex.Actions.PdfNamedAction.b("", 1)))
		{
			PdfBoolean marked = markInfo.jrd(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.abek();
		}
	}

	/// <summary>
	/// LoadFile is true only while GetPdfVersion(true) runs; that call can also switch
	/// IncrementalUpdate off.
	/// </summary>
	private void LoadFileVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = this.GetPdfVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Version1_5 is returned when the first token does not start with the marker, when the second
	/// token is null, or when the token is not in the table. A version string built from the
	/// catalog replaces the header token when string.Compare ranks the header lower, so the catalog
	/// can only raise the version. The lookup table is built once into the static ActionTables.atjx
	/// and shared by every document.
	/// </summary>
	private PdfVersion GetPdfVersion(bool checkIncremental)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfTokenReader reader = new PdfTokenReader(documentStream);
		reader.aeum(0L);
		string header = reader.aeuo();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.jro(LanvoDex.Actions.PdfNamedAction.b("", 4)))
		{
			IEnabledCheck value = Catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 4));
			if (value is PdfReference)
			{
				value = (value as PdfReference).alhl();
			}
			catalogVersion = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 4), (value as PdfName).adly());
		}
		if (!header.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 4)))
		{
			return version;
		}
		header = reader.aeuo();
		if (header == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (ActionTables.atjx == null)
		{
			Dictionary<string, int> versions = new Dictionary<string, int>(8);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 0);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 1);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 2);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 3);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 4);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 5);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 6);
			versions.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 7);
			ActionTables.atjx = versions;
		}
		int versionIndex;
		if (!ActionTables.atjx.TryGetValue(header, out versionIndex))
		{
			return version;
		}
		switch (versionIndex)
		{
		case 0:
			version = PdfVersion.Version1_0;
			break;
		case 1:
			version = PdfVersion.Version1_1;
			break;
		case 2:
			// For this version, a load-time call (checkIncremental true) turns off incremental
			// saving for the document.
			version = PdfVersion.Version1_2;
			if (checkIncremental)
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

	/// <summary>
	/// Wraps the cross table's ahir() dictionary as the catalog, registers it with PdfObjects.jsf,
	/// and then runs DetectLoadedFlag on it.
	/// </summary>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.ahir());
		PdfObjects.jsf(CrossTable.ahir(), catalog);
		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			this.DetectLoadedFlag(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Makes two passes over catalog entries, each of which may be a direct dictionary or a
	/// PdfReference resolved through alhl. Finding any checked key sets the flag to true. The
	/// second pass is skipped once the flag is set or when its entry is missing.
	/// </summary>
	private void DetectLoadedFlag(PdfDictionary catalog)
	{
		if (catalog.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
		{
			if (catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) is PdfReference)
			{
				PdfReference reference = catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfReference;
				PdfDictionary dictionary = reference.alhl() as PdfDictionary;
				if (dictionary != null && dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
				{
					SetLoadedFlag(true);
				}
			}
			else if (catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfDictionary;
				if (dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
				{
					SetLoadedFlag(true);
				}
				else if (dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
				{
					SetLoadedFlag(true);
				}
			}
		}
		if (GetLoadedFlag() || !catalog.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
		{
			return;
		}
		if (catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) is PdfReference)
		{
			PdfReference reference = catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfReference;
			PdfDictionary dictionary = reference.alhl() as PdfDictionary;
			if (dictionary != null && dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
			{
				SetLoadedFlag(true);
			}
			else if (dictionary != null && dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
			{
				SetLoadedFlag(true);
			}
		}
		else if (catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) is PdfDictionary)
		{
			PdfDictionary dictionary = catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 11)) as PdfDictionary;
			if (dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
			{
				SetLoadedFlag(true);
			}
			else if (dictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 11)))
			{
				SetLoadedFlag(true);
			}
		}
	}

	/// <summary>
	/// Resolves the catalog's form dictionary through PdfCrossTable.ahix. A missing fields entry
	/// counts as zero items because the default is an empty PdfArray. When the array is empty and
	/// the catalog has the key, the catalog entry is resolved again. Returns null when the entry
	/// does not resolve to a PdfDictionary.
	/// </summary>
	internal PdfDictionary GetPagesDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary acroForm = PdfCrossTable.ahix(catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (acroForm != null && acroForm.jro(LanvoDex.Actions.PdfNamedAction.b("", 19)))
		{
			fields = acroForm.jrd(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArray;
		}
		if (catalog.jro(LanvoDex.Actions.PdfNamedAction.b("", 19)) && fields.ItemCount() == 0)
		{
			acroForm = PdfCrossTable.ahix(catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 19))) as PdfDictionary;
		}
		return acroForm;
	}

	/// <summary>
	/// Returns null when the resolved catalog entry is not a PdfDictionary, which makes
	/// GetAttachments create a fresh collection.
	/// </summary>
	private PdfDictionary GetEmbeddedFilesDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary names = PdfCrossTable.ahix(catalog.jrd(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfDictionary;
		return names;
	}

	/// <summary>
	/// BuildPageTree runs before CrossTable.ahja, so the rebuilt page labels are part of the
	/// objects that are written. A new PdfCrossReferenceTable over the writer is installed
	/// afterwards.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (this.pageNumbersExist)
		{
			this.BuildPageTree();
		}
		CrossTable.ahja(writer);
		PdfCrossReferenceTable crossReferenceTable = new PdfCrossReferenceTable(writer);
		this.cuw(crossReferenceTable);
	}

	/// <summary>
	/// Copies all of documentStream into the writer, so an incremental save appends after the
	/// untouched original bytes; documentStream's position is left at its end.
	/// </summary>
	private void WriteOriginal(PdfWriter writer)
	{
		long length = documentStream.Length;
		byte[] buffer = new byte[length];
		documentStream.Position = 0L;
		documentStream.Read(buffer, 0, (int)length);
		writer.aeue(buffer);
	}

	/// <summary>
	/// Reads the whole source from position 0, drops trailing zero bytes, and returns a new
	/// MemoryStream holding the rest with its position at the end. For example, a 10-byte input
	/// ending in three zero bytes becomes a 7-byte copy. The returned stream is expandable, which
	/// keeps SaveToFile's CanWrite check passing.
	/// </summary>
	private Stream CopyStream(Stream A_0)
	{
		byte[] array = new byte[A_0.Length];
		A_0.Position = 0L;
		A_0.Read(array, 0, array.Length);
		int num2 = 0;
		for (num2 = array.Length - 1; array[num2] == 0; num2--)
		{
		}
		byte[] array2 = new byte[num2 + 1];
		System.Array.Copy(array, array2, num2 + 1);
		array = null;

		System.IO.MemoryStream memoryStream2 = new System.IO.MemoryStream();
		memoryStream2.Write(array2, 0, array2.Length);
		array2 = null;
		return memoryStream2;
	}
}
