/*
 * Loads an existing PDF from a path, byte array or stream, and exposes its form, attachments,
 * bookmarks, document information, conformance level and signatures. Every constructor copies the
 * input into a new MemoryStream through TrimTrailingZeros and passes it to Load. Load then sets
 * sourceStream, the cross table, the catalog, the document information and the version, in that
 * order, and the other members read from these. Signature members find fields through Form, read
 * the signed byte ranges from sourceStream and check them with SignatureVerifier. Save either
 * appends an incremental update after the original bytes or rewrites the whole document through a
 * temporary cross table, and ReleaseResources closes the streams once.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Xmp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class SignedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true only by DetectFormContent, and nothing here clears it. It is separate from
	/// isEncrypted, which Load takes from Security.dew.
	/// </summary>
	internal bool IsEncryptedFlag
	{
		get
		{
			return this.encryptedFlag;
		}
		set
		{
			this.encryptedFlag = value;
		}
	}

	/// <summary>
	/// The setter does not change what the getter returns. Each assignment appends to pageNumbers
	/// and sets hasPageNumbers, and that flag makes WriteDocument rebuild the label array through
	/// BuildPageTreeObjects.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return this.pageNumber;
		}
		set
		{
			bool flag = this.pageNumbers == null;
			if (flag)
			{
				this.pageNumbers = new PdfPageNumberCollection();
			}
			this.hasPageNumbers = true;
			this.pageNumbers.Add(value);
		}
	}

	internal string FileName
	{
		get
		{
			return this.fileName;
		}
		set
		{
			this.fileName = value;
		}
	}

	/// <summary>
	/// Built once and then cached. When GetNamesDictionary resolves a dictionary, the collection
	/// wraps it and is passed to Catalog.altu. Otherwise CreateAttachments makes an empty
	/// collection and registers it in the catalog.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			bool flag = this.attachments == null;
			if (flag)
			{
				PdfDictionary namesDictionary = this.GetNamesDictionary();
				bool flag2 = namesDictionary != null;
				if (flag2)
				{
					this.attachments = new PdfAttachmentCollection(namesDictionary, this.CrossTable);
					bool flag3 = this.attachments != null;
					if (flag3)
					{
						this.Catalog.altu(this.attachments);
					}
				}
				else
				{
					this.CreateAttachments();
				}
			}
			return this.attachments;
		}
	}

	/// <summary>
	/// Only RGB, GrayScale and CMYK are kept, and any other value is stored as RGB. The getter
	/// applies the same rule, so a field set by other means still reads back as one of these three.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			return (this.colorSpace == PdfColorSpace.RGB || this.colorSpace == PdfColorSpace.GrayScale || this.colorSpace == PdfColorSpace.CMYK) ? this.colorSpace : PdfColorSpace.RGB;
		}
		set
		{
			this.colorSpace = ((value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK) ? value : PdfColorSpace.RGB);
		}
	}

	public bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}

	/// <summary>
	/// The form is resolved once. If GetPageTreeRoot yields a dictionary, the form wraps it. If not
	/// and IsLocked is set, a new form is created and stored in the catalog by reference. If
	/// neither applies, form stays null and the annotation scan below runs.
	/// </summary>
	public override PdfForm AcroForm
	{
		get
		{
			bool flag = this.form == null;
			if (flag)
			{
				PdfDictionary pageTreeRoot = this.GetPageTreeRoot();
				bool flag2 = pageTreeRoot != null;
				if (flag2)
				{
					this.form = new PdfFormWidget(pageTreeRoot, this.CrossTable);
					bool flag3 = this.form != null;
					if (flag3)
					{
						this.Catalog.altu(this.form);
					}
				}
				else
				{
					bool isLocked = this.IsLocked;
					if (isLocked)
					{
						this.form = new PdfFormWidget(this.CrossTable);
						this.Catalog.jkm(PdfNamedAction.b("", 10), new PdfReference(this.form));
						this.Catalog.altu(this.form);
					}
				}
				// formLoaded stops LoadSignatureFields from scanning again on later reads, because
				// form can still be null after a scan that found nothing.
				bool flag4 = this.form == null && !this.formLoaded;
				if (flag4)
				{
					this.formLoaded = true;
					this.LoadSignatureFields();
				}
			}
			return this.form;
		}
	}

	/// <summary>
	/// Walks the TerminalAnnotation dictionaries of every page that is a PdfPageWidget, and asks
	/// FieldsWidget.aunb on a scratch widget to turn each one into a field. The first non-null
	/// result creates the form and registers it with Catalog.altu. After that, each matched
	/// annotation goes into TerminalFields and its field into the form's FieldsWidget.
	/// </summary>
	private void LoadSignatureFields()
	{
		// This widget is only used to build fields and is never added to the catalog.
		PdfFormWidget pdfFormWidget = new PdfFormWidget(this.CrossTable);
		PdfField field = null;
		// When PdfPageBase.coe is set, no pages are scanned and form stays as it was.
		bool flag = PdfPageBase.coe;
		if (flag)
		{
			return;
		}
		for (int i = 0; i < this.Pages.Count; i++)
		{
			bool flag2 = this.Pages[i] is PdfPageWidget;
			if (flag2)
			{
				PdfPageWidget pdfPageWidget = this.Pages[i] as PdfPageWidget;
				foreach (PdfDictionary item in pdfPageWidget.TerminalAnnotation)
				{
					field = pdfFormWidget.FieldsWidget.aunb(item);
					bool flag3 = field == null;
					if (!flag3)
					{
						bool flag4 = this.form == null;
						if (flag4)
						{
							this.form = new PdfFormWidget(this.CrossTable);
							this.Catalog.altu(this.form);
						}
						this.form.TerminalFields.Add(item);
						this.form.FieldsWidget.aunb(field);
					}
				}
			}
		}
	}

	/// <summary>
	/// Cached after the first read. If the catalog passes the jkp check, the resolved entry backs
	/// the collection and arxk runs on it. Otherwise CreateBookmarks creates a new collection and
	/// stores it in the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			bool flag = this.bookmarks == null;
			if (flag)
			{
				bool flag2 = this.Catalog.jkp(PdfNamedAction.b("", 3));
				if (flag2)
				{
					this.bookmarks = new PdfBookmarkCollection(PdfCrossTable.aezu(this.Catalog.jke(PdfNamedAction.b("", 3))) as PdfDictionary, this.CrossTable);
					this.bookmarks.arxk();
				}
				else
				{
					this.bookmarks = this.CreateBookmarks();
				}
			}
			return this.bookmarks;
		}
	}

	/// <summary>
	/// Created on the first read with this document, and the same handler is returned after that.
	/// </summary>
	internal SignatureHandler SignatureHandler
	{
		get
		{
			bool flag = this.signatureHandler == null;
			if (flag)
			{
				this.signatureHandler = new SignatureHandler(this);
			}
			return this.signatureHandler;
		}
	}

	/// <summary>
	/// A level other than None, whether assigned or found earlier, is returned at once. Otherwise
	/// the catalog array is scanned first, and its entries can give Pdf_A1B or Pdf_X1A2001. The XMP
	/// packet is then scanned when there is no array or the array gave Pdf_A1B. So a Pdf_X1A2001
	/// found in the array is kept without an XMP check.
	/// </summary>
	public override PdfConformanceLevel DetectConformanceLevel
	{
		set
		{
			this.conformanceLevel = value;
		}
		get
		{
			bool flag = this.conformanceLevel != PdfConformanceLevel.None;
			if (flag)
			{
				return this.conformanceLevel;
			}
			PdfArray pdfArray = this.Catalog.jke(PdfNamedAction.b("", 15)) as PdfArray;
			bool flag2 = pdfArray != null;
			if (flag2)
			{
				for (int i = 0; i < pdfArray.altf(); i++)
				{
					// Array items that are not dictionaries are skipped.
					PdfDictionary entry = pdfArray.alte(i) as PdfDictionary;
					bool flag3 = entry == null;
					if (flag3)
					{
						continue;
					}
					PdfName entryType = entry.jke(PdfNamedAction.b("", 15)) as PdfName;
					bool flag4 = entryType.aboq() == PdfNamedAction.b("", 15);
					if (flag4)
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					// This match also needs the document information dictionary to have the entry,
					// and its string value decides the level.
					bool flag5 = entryType.aboq() == PdfNamedAction.b("", 15) && this.DocumentInformation.Dictionary.jkp(PdfNamedAction.b("", 15));
					if (flag5)
					{
						PdfString pdfString = this.DocumentInformation.Dictionary.jke(PdfNamedAction.b("", 15)) as PdfString;
						bool flag6 = pdfString.lpn() == PdfNamedAction.b("", 15);
						if (flag6)
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// The non-short-circuit | evaluates both sides; the result is true when the array is
			// missing or has just given Pdf_A1B.
			bool flag7 = pdfArray == null | this.conformanceLevel == PdfConformanceLevel.Pdf_A1B;
			if (flag7)
			{
				string str1 = PdfNamedAction.b("", 15);
				string str2 = PdfNamedAction.b("", 15);
				XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				// Only two levels are searched: each child of the xmpmeta root and that child's
				// own children. A node matches either through its two attributes or, when its
				// InnerXml contains the marker text, through child elements with matching inner
				// text.
				foreach (XmlNode node in xmpmeta.ChildNodes)
				{
					foreach (XmlNode xmlNode in node.ChildNodes)
					{
						XmlAttribute xmlAttribute = xmlNode.Attributes[str1];
						XmlAttribute xmlAttribute2 = xmlNode.Attributes[str2];
						bool flag8 = xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == PdfNamedAction.b("", 15) && xmlAttribute2.Value == PdfNamedAction.b("", 15);
						if (flag8)
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							// This break only leaves the inner loop; the found flag ends the outer
							// one.
							break;
						}
						bool flag9 = xmlNode.InnerXml.Contains(PdfNamedAction.b("", 15));
						if (flag9)
						{
							bool flag10 = xmlNode[str1] != null && xmlNode[str1].InnerText == PdfNamedAction.b("", 15) && xmlNode[str2] != null && xmlNode[str2].InnerText == PdfNamedAction.b("", 15);
							if (flag10)
							{
								this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								found = true;
								break;
							}
							bool flag11 = xmlNode[str1] != null && xmlNode[str1].InnerText == PdfNamedAction.b("", 15) && xmlNode[str2] != null && xmlNode[str2].InnerText == PdfNamedAction.b("", 15);
							if (flag11)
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
				// When the XMP scan finds nothing, the level becomes None even if the array loop
				// had set Pdf_A1B.
				bool flag12 = !found;
				if (flag12)
				{
					this.conformanceLevel = PdfConformanceLevel.None;
				}
			}
			return this.conformanceLevel;
		}
	}

	/// <summary>
	/// OpenFile opens the file, and the chained constructor runs with IsCreate true, so the file
	/// stream is disposed once it has been copied into memory. filePath is kept so that SaveToFile
	/// can write back to the same path.
	/// </summary>
	public SignedPdfDocument(string fileName)
		: this(SignedPdfDocument.OpenFile(fileName), true)
	{
		this.ownsStream = true;
		this.filePath = fileName;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, which copies the opened stream and
	/// reads from the copy. filePath is kept for SaveToFile.
	/// </summary>
	public SignedPdfDocument(string fileName, string password)
		: this(SignedPdfDocument.OpenFile(fileName), password)
	{
		this.ownsStream = true;
		this.FileName = password;
		this.filePath = fileName;
	}

	/// <summary>
	/// CreateStream wraps the array, and the chained constructor disposes that wrapper after
	/// copying it.
	/// </summary>
	public SignedPdfDocument(byte[] data) : this(SignedPdfDocument.CreateStream(data), true)
	{
		this.ownsStream = true;
	}

	public SignedPdfDocument(byte[] data, string pwd) : this(SignedPdfDocument.CreateStream(data), pwd)
	{
		this.FileName = pwd;
		this.ownsStream = true;
	}

	/// <summary>
	/// TrimTrailingZeros copies the input into a new MemoryStream, so with IsCreate set the
	/// caller's stream can be disposed before Load runs. A null stream throws before anything is
	/// read.
	/// </summary>
	internal SignedPdfDocument(Stream stream, bool IsCreate)
	{
		this.outputStream = new MemoryStream();
		bool flag = stream == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		Stream stream2 = this.TrimTrailingZeros(stream);
		bool flag2 = IsCreate;
		if (flag2)
		{
			stream.Dispose();
		}
		this.Load(stream2);
	}

	/// <summary>
	/// The password is stored before Load because Load passes it to Security.dew by reference.
	/// </summary>
	internal SignedPdfDocument(Stream stream, string pwd, bool IsCreate)
	{
		this.outputStream = new MemoryStream();
		bool flag = stream == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		Stream stream2 = this.TrimTrailingZeros(stream);
		bool flag2 = IsCreate;
		if (flag2)
		{
			stream.Dispose();
		}
		this.password = pwd;
		this.Load(stream2);
	}

	/// <summary>
	/// The caller's stream is never disposed here. ownsStream covers the MemoryStream copy, which
	/// ReleaseResources closes.
	/// </summary>
	public SignedPdfDocument(Stream stream)
	{
		this.outputStream = new MemoryStream();
		bool flag = stream == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Stream stream2 = this.TrimTrailingZeros(stream);
		this.Load(stream2);
		this.ownsStream = true;
	}

	/// <summary>
	/// Both arguments must be non-null. The password is assigned before Load, which reads it
	/// through Security.dew.
	/// </summary>
	public SignedPdfDocument(Stream stream, string pwd)
	{
		this.outputStream = new MemoryStream();
		bool flag = stream == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		bool flag2 = pwd == null;
		if (flag2)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		this.password = pwd;
		Stream stream2 = this.TrimTrailingZeros(stream);
		this.Load(stream2);
	}

	/// <summary>
	/// Runs with disposing false, so page renderers are left alone, but the owned streams are still
	/// closed.
	/// </summary>
	protected override void ReleaseUnmanaged()
	{
		this.ReleaseResources(false);
	}

	/// <summary>
	/// A null name throws ArgumentNullException, and a path that does not exist throws
	/// ArgumentException. A read-only file is opened with OpenRead. Any other file is opened for
	/// reading with FileShare.Read, and OpenRead is tried if that open throws an IOException.
	/// </summary>
	private static Stream OpenFile(string fileName)
	{
		bool flag = fileName == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		bool flag2 = !File.Exists(fileName);
		if (flag2)
		{
			throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
		}
		FileInfo fileInfo = new FileInfo(fileName);
		bool flag3 = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (flag3)
		{
			return fileInfo.OpenRead();
		}
		Stream result;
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

	/// <summary>
	/// A null array throws; otherwise the MemoryStream is backed by the caller's array.
	/// </summary>
	private static Stream CreateStream(byte[] data)
	{
		bool flag = data == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// Saves into sourceStream and throws PdfException when that stream cannot be written. The
	/// incremental path needs Security.Enabled to equal isEncrypted, Security.Encryptor.anhs() to
	/// be false for an encrypted document, and FileStructure.IncrementalUpdate to be set. Otherwise
	/// the full rewrite goes to outputStream.
	/// </summary>
	public void SaveToFile()
	{
		PdfWriter writer = null;
		this.sourceStream.Position = 0L;
		bool flag = !this.sourceStream.CanWrite;
		if (flag)
		{
			throw new PdfException(PdfNamedAction.b("", 5));
		}
		// This writer is disposed in the finally block on both paths. Save creates its own writer
		// for the stream it is given.
		writer = new PdfWriter(this.sourceStream);
		try
		{
			bool flag2 = Security.Enabled == this.isEncrypted && (!this.isEncrypted || !Security.Encryptor.anhs());
			bool flag3 = flag2 && FileStructure.IncrementalUpdate && this.sourceStream.CanWrite;
			if (flag3)
			{
				writer.acso(0L);
				this.Save(this.sourceStream);
			}
			else
			{
				this.Save(this.outputStream);
				bool flag4 = !string.IsNullOrEmpty(this.filePath);
				if (flag4)
				{
					using (FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
					{
						int num = (int)this.sourceStream.Length;
						this.sourceStream.Position = 0L;
						byte[] array2 = new byte[num];
						this.sourceStream.Read(array2, 0, num);
						fileStream.Write(array2, 0, num);
						fileStream.Flush();
					}
				}
			}
		}
		finally
		{
			bool flag5 = writer != null;
			if (flag5)
			{
				writer.Dispose();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists. Otherwise it creates an empty form, stores it in
	/// the catalog by reference and registers it with altu. AddFields and GetForm call it before
	/// they add to the form.
	/// </summary>
	public void EnsureFormWidget()
	{
		bool flag = this.form == null;
		if (flag)
		{
			this.form = new PdfFormWidget(this.CrossTable);
			this.Catalog.jkm(PdfNamedAction.b("", 13), new PdfReference(this.form));
			this.Catalog.altu(this.form);
		}
	}

	/// <summary>
	/// A null or empty name throws ArgumentException. A form with no fields, or no field matching
	/// the name, throws ApplicationException. These checks sit outside the try, so they reach the
	/// caller as they are. A missing signature dictionary returns false, and any exception inside
	/// the try becomes an ArgumentException that names the field.
	/// </summary>
	internal override bool VerifySignature(string name)
	{
		bool flag = name == null || name == "";
		if (flag)
		{
			throw new ArgumentException(PdfNamedAction.b("", 13));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		bool flag2 = pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0);
		if (flag2)
		{
			throw new ApplicationException(PdfNamedAction.b("", 13));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(pdfFormWidget, name);
		bool flag3 = pdfSignatureFieldWidget == null;
		if (flag3)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 13), name));
		}
		PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try
		{
			PdfDictionary signature;
			bool flag4 = dictionary.jke(PdfNamedAction.b("", 13)) is PdfReference;
			if (flag4)
			{
				// The signature value may be an indirect object, so a reference is resolved
				// through aipi before it is used as a dictionary.
				signature = (dictionary.jke(PdfNamedAction.b("", 13)) as PdfReference).aipi() as PdfDictionary;
			}
			else
			{
				signature = dictionary.jke(PdfNamedAction.b("", 13)) as PdfDictionary;
			}
			bool flag5 = signature == null;
			if (flag5)
			{
				result = false;
			}
			else
			{
				PdfArray byteRange = signature.jke(PdfNamedAction.b("", 13)) as PdfArray;
				byte[] array = this.ReadByteRange(byteRange);
				// Passing the verifier is not enough: the last ByteRange pair must also end at the
				// end of the stream. For [0 100 300 200] the end is 300 + 200 = 500. A 600-byte
				// stream therefore gives false, because 100 bytes follow the signed data.
				bool valid = SignatureVerifier.okc(signature).__nef2d127de37b942baad06145(array);
				if (valid)
				{
					int length = 0;
					bool flag6 = byteRange.altf() >= 2;
					if (flag6)
					{
						int offset = (byteRange.alte(byteRange.altf() - 2) as PdfNumber).aboe();
						int count = (byteRange.alte(byteRange.altf() - 1) as PdfNumber).aboe();
						length = offset + count;
					}
					bool flag7 = this.sourceStream.Length != length;
					if (flag7)
					{
						valid = false;
					}
				}
				result = valid;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 13), name));
		}
		return result;
	}

	/// <summary>
	/// The plain negation of VerifySignature, so its exceptions reach the caller unchanged.
	/// </summary>
	internal bool IsSignatureInvalid(string name)
	{
		return !this.VerifySignature(name);
	}

	/// <summary>
	/// Returns the first field that is a PdfSignatureFieldWidget and whose Signature.SignatureName,
	/// or whose dictionary string entry, equals name. Fields of any other type are skipped.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string name)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		int i = 0;
		while (i < formWidget.FieldsWidget.Count)
		{
			pdfSignatureFieldWidget = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
			bool flag = pdfSignatureFieldWidget == null;
			if (!flag)
			{
				PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
				bool flag2 = pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == name;
				if (flag2)
				{
					break;
				}
				bool flag3 = pdfDictionary != null && pdfDictionary.jke(PdfNamedAction.b("", 14)) != null;
				if (flag3)
				{
					bool flag4 = (pdfDictionary.jke(PdfNamedAction.b("", 14)) as PdfString).lpn() == name;
					if (flag4)
					{
						break;
					}
				}
			}
			i++;
		}
		return pdfSignatureFieldWidget;
	}

	/// <summary>
	/// Throws ApplicationException when the form has no fields. Returns true at the first signature
	/// field whose resolved array holds a dictionary with the matching string entry. Otherwise the
	/// answer depends on whether the resolved catalog dictionary passes the jkp check.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		bool flag = pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0);
		if (flag)
		{
			throw new ApplicationException(PdfNamedAction.b("", 0));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = (pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
			bool flag2 = pdfSignatureFieldWidget == null;
			if (!flag2)
			{
				PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				bool flag3 = dictionary.jkp(PdfNamedAction.b("", 0));
				if (flag3)
				{
					PdfArray references = PdfCrossTable.aezu(dictionary.jke(PdfNamedAction.b("", 0))) as PdfArray;
					foreach (PdfDictionary item in references)
					{
						bool flag4 = item.jkp(PdfNamedAction.b("", 0)) && (PdfCrossTable.aezu(item.jke(PdfNamedAction.b("", 0))) as PdfString).lpn() == PdfNamedAction.b("", 0);
						if (flag4)
						{
							return true;
						}
					}
				}
			}
		}
		PdfDictionary catalogEntry = PdfCrossTable.aezu(this.Catalog.jke(PdfNamedAction.b("", 0))) as PdfDictionary;
		bool flag5 = catalogEntry != null && catalogEntry.jkp(PdfNamedAction.b("", 0));
		return flag5;
	}

	/// <summary>
	/// Uses the same scan as HasSignatureFields, but removes each signature field that matches from
	/// FieldsWidget instead of returning. Afterwards it removes the checked key from the resolved
	/// catalog dictionary through jkq, if that key is present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		bool flag = pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0);
		if (flag)
		{
			throw new ApplicationException(PdfNamedAction.b("", 9));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = (pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
			bool flag2 = pdfSignatureFieldWidget == null;
			if (!flag2)
			{
				PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				bool flag3 = dictionary.jkp(PdfNamedAction.b("", 9));
				if (flag3)
				{
					PdfArray references = PdfCrossTable.aezu(dictionary.jke(PdfNamedAction.b("", 9))) as PdfArray;
					foreach (PdfDictionary item in references)
					{
						bool flag4 = item.jkp(PdfNamedAction.b("", 9)) && (PdfCrossTable.aezu(item.jke(PdfNamedAction.b("", 9))) as PdfString).lpn() == PdfNamedAction.b("", 9);
						if (flag4)
						{
							pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
						}
					}
				}
			}
		}
		PdfDictionary catalogEntry = PdfCrossTable.aezu(this.Catalog.jke(PdfNamedAction.b("", 9))) as PdfDictionary;
		bool flag5 = catalogEntry != null && catalogEntry.jkp(PdfNamedAction.b("", 9));
		if (flag5)
		{
			catalogEntry.jkq(PdfNamedAction.b("", 9));
		}
	}

	/// <summary>
	/// Finds the first signature field whose dictionary string or SignatureName equals name, and
	/// returns the field after it. For fields [A, B, C], name B gives C, and name C gives C itself
	/// because it is the last. If the following field is not a PdfSignatureFieldWidget, the cast
	/// gives null.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string name)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		int i = 0;
		while (i < formWidget.FieldsWidget.Count)
		{
			pdfSignatureFieldWidget = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
			bool flag = pdfSignatureFieldWidget == null;
			if (!flag)
			{
				PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				bool flag2 = dictionary != null && dictionary.jke(PdfNamedAction.b("", 0)) != null && (dictionary.jke(PdfNamedAction.b("", 0)) as PdfString).lpn() == name;
				bool flag3 = flag2 || (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == name);
				if (flag3)
				{
					bool flag4 = formWidget.FieldsWidget.Count - 1 == i;
					if (flag4)
					{
						return pdfSignatureFieldWidget;
					}
					return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
			}
			i++;
		}
		return pdfSignatureFieldWidget;
	}

	/// <summary>
	/// Returns null when there is no signature dictionary, when the entry it checks is PdfNull, or
	/// when anything throws. Otherwise it returns the bytes produced by SignatureVerifier.okc for
	/// that dictionary.
	/// </summary>
	internal byte[] GetSignatureBytes(string name)
	{
		byte[] result = null;
		PdfDictionary signature = this.FindSignatureDictionary(name);
		bool flag = signature == null;
		if (flag)
		{
			return null;
		}
		try
		{
			PdfObject value = signature.jke(PdfNamedAction.b("", 6));
			bool flag2 = value is PdfNull;
			if (flag2)
			{
				result = null;
			}
			else
			{
				result = SignatureVerifier.okc(signature).__n19581e27de7ced00ff1ce50b();
			}
		}
		catch
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Returns null when no signature dictionary matches. If the entry is missing or is not a
	/// string, the failure is rethrown as an ArgumentException that names the field.
	/// </summary>
	internal byte[] GetSignatureContents(string name)
	{
		PdfDictionary signature = this.FindSignatureDictionary(name);
		bool flag = signature == null;
		byte[] result;
		if (flag)
		{
			result = null;
		}
		else
		{
			try
			{
				result = ((signature.jke(PdfNamedAction.b("", 10)) as PdfString).lps());
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 10), name));
			}
		}
		return result;
	}

	/// <summary>
	/// Has the same preconditions and exceptions as VerifySignature. It matches only on the field
	/// dictionary's string entry, not on Signature.SignatureName. A reference value is resolved
	/// through aipi, and null is returned when no field matches.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string name)
	{
		bool flag = name == null || name == "";
		if (flag)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		bool flag2 = pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0);
		if (flag2)
		{
			throw new ApplicationException(PdfNamedAction.b("", 18));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			bool flag3 = pdfSignatureFieldWidget == null;
			if (!flag3)
			{
				PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
				bool flag4 = dictionary == null || dictionary.jke(PdfNamedAction.b("", 18)) == null;
				if (!flag4)
				{
					bool flag5 = (dictionary.jke(PdfNamedAction.b("", 18)) as PdfString).lpn() == name;
					if (flag5)
					{
						bool flag6 = dictionary.jke(PdfNamedAction.b("", 18)) is PdfReference;
						if (flag6)
						{
							return (dictionary.jke(PdfNamedAction.b("", 18)) as PdfReference).aipi() as PdfDictionary;
						}
						return dictionary.jke(PdfNamedAction.b("", 18)) as PdfDictionary;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Makes two passes over the array. The first pass checks each (offset, count) pair and sums
	/// the counts in long, so large values cannot overflow int. A negative value, a pair that ends
	/// past the stream, or a total longer than the stream throws ArgumentOutOfRangeException. For
	/// [0 100 300 200] the buffer is 300 bytes. A trailing odd element is ignored because both
	/// loops run to Count / 2.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		byte[] array = null;
		int num = 0;
		long streamLength = this.sourceStream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.altf() / 2; i++)
		{
			int position = (byteRange.alte(2 * i) as PdfNumber).aboe();
			int count = (byteRange.alte(2 * i + 1) as PdfNumber).aboe();
			if (position < 0 || count < 0 || (long)position + (long)count > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += (long)count;
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		num = (int)total;
		array = new byte[num];
		num = 0;
		for (int i = 0; i < byteRange.altf() / 2; i++)
		{
			this.ReadAt(array, (byteRange.alte(2 * i) as PdfNumber).aboe(), num, (byteRange.alte(2 * i + 1) as PdfNumber).aboe());
			num = (byteRange.alte(2 * i + 1) as PdfNumber).aboe();
		}
		return array;
	}

	/// <summary>
	/// Saves the current position and puts it back after reading, so callers that use sourceStream
	/// keep their place. The return value is what Stream.Read gave, which can be less than count.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long current = this.sourceStream.Position;
		this.sourceStream.Seek((long)position, SeekOrigin.Begin);
		int num = this.sourceStream.Read(buffer, offset, count);
		this.sourceStream.Seek(current, SeekOrigin.Begin);
		return num;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one and hands it to the catalog through alue
	/// and altx().rqq. Attachments calls it when the catalog has no names dictionary.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		this.attachments = new PdfAttachmentCollection();
		this.Catalog.alue();
		this.Catalog.altx().rqq(this.attachments);
		return this.attachments;
	}

	/// <summary>
	/// Replaces any cached collection and stores the new one in the catalog by reference, so it is
	/// written on save.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		this.bookmarks = new PdfBookmarkCollection();
		this.Catalog.jkm(PdfNamedAction.b("", 14), new PdfReference(this.bookmarks));
		return this.bookmarks;
	}

	/// <summary>
	/// After cla, an incremental save needs the same security condition as SaveToFile,
	/// FileStructure.IncrementalUpdate, and a version read now that equals FileStructure.Version
	/// from load. Otherwise a fresh cross table is swapped in for the write. The trailer entries
	/// whose lowercase key matches are copied into it, and the original table is restored in
	/// finally so the document stays usable even if the write throws.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			this.cla();
			bool flag = Security.Enabled == this.isEncrypted && (!this.isEncrypted || !Security.Encryptor.anhs());
			bool flag2 = flag && FileStructure.IncrementalUpdate && this.ReadVersion(false) == FileStructure.Version;
			if (flag2)
			{
				// The original bytes go out first, and WriteDocument appends after them. So
				// everything from the first save, including signed ranges, stays unchanged at the
				// start of the output.
				this.CopyOriginalTo(writer);
				this.isSaved = true;
				this.WriteDocument(writer);
			}
			else
			{
				PdfCrossTable crossTable = this.CrossTable;
				this.ckm(new PdfCrossTable(crossTable.aezs(), crossTable.aezz()));
				this.CrossTable.aezu(this);
				bool flag3 = crossTable.aezw() != null;
				if (flag3)
				{
					foreach (KeyValuePair<PdfName, PdfObject> entry in crossTable.aezw().jko())
					{
						bool flag4 = entry.Key != null && entry.Key.aboq().ToLower() == PdfNamedAction.b("", 10);
						if (flag4)
						{
							this.CrossTable.aezw().jko().Add(entry.Key, entry.Value);
						}
					}
				}
				try
				{
					this.WriteDocument(writer);
				}
				finally
				{
					this.ckm(crossTable);
				}
			}
		}
		finally
		{
			bool flag5 = writer != null;
			if (flag5)
			{
				writer.Dispose();
			}
		}
	}

	/// <summary>
	/// An empty list adds nothing and creates no form. Otherwise a form is made if needed, and each
	/// field is added through Form.Fields.eyf with the target page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		bool flag = fields.Count > 0 && this.Form == null;
		if (flag)
		{
			this.EnsureFormWidget();
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField field = fields[i];
			this.Form.Fields.eyf(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
	{
		return this.Pages.Add(document, page, annotations);
	}

	/// <summary>
	/// Cached after the first read. It comes from the trailer's resolved info dictionary when there
	/// is one, and from the base class otherwise.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			bool flag = this.documentInformation == null;
			if (flag)
			{
				PdfDictionary trailer = this.CrossTable.aezw();
				PdfDictionary info = PdfCrossTable.aezu(trailer.jke(PdfNamedAction.b("", 8))) as PdfDictionary;
				bool flag2 = info == null;
				if (flag2)
				{
					this.documentInformation = base.DocumentInformation;
				}
				else
				{
					this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
				}
			}
			return this.documentInformation;
		}
	}

	/// <summary>
	/// Ensures that a form exists before returning Form, so callers can add fields.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
		bool flag = pdfFormWidget == null;
		if (flag)
		{
			this.EnsureFormWidget();
		}
		return this.Form;
	}

	/// <summary>
	/// Passes disposing true so page renderers are freed too, then removes this object from
	/// finalization.
	/// </summary>
	public override void Dispose3()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// isDisposed is set before any work, so a second call returns at once. Page renderers are
	/// disposed only when disposing is true. sourceStream is closed only when ownsStream is set.
	/// The stream, form, page and bookmark references are then cleared.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		bool flag = this.isDisposed;
		if (flag)
		{
			return;
		}
		this.isDisposed = true;
		bool flag2 = disposing && this.Pages.Count > 0;
		if (flag2)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = this.Pages[i];
				PageRenderer renderPage = pdfPageBase.RenderPage;
				bool flag3 = renderPage != null;
				if (flag3)
				{
					renderPage.Dispose();
				}
				pdfPageBase = null;
			}
		}
		bool flag4 = this.ownsStream && this.sourceStream != null;
		if (flag4)
		{
			this.sourceStream.Close();
			this.sourceStream.Dispose();
		}
		bool flag5 = this.outputStream != null;
		if (flag5)
		{
			this.outputStream.Close();
			this.outputStream = null;
		}
		this.sourceStream = null;
		this.form = null;
		this.MPages = null;
		this.bookmarks = null;
	}

	/// <summary>
	/// Clears the section list, lets the base class close, then disposes.
	/// </summary>
	public override void Close(bool surpressFinalize)
	{
		this.m_sections = null;
		base.Close(surpressFinalize);
		this.Dispose();
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy, so the clone shares sourceStream, the cross table and
	/// the form. Disposing either object closes the stream that both use.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	/// <summary>
	/// Ensures the catalog dictionary entry exists and puts a fresh array in it. For each kid of
	/// the resolved pages dictionary, it appends the kid's starting page index and then its
	/// page-number object. Kids with 3 and 2 pages give [0, label0, 3, label1]. A missing label
	/// uses a default PdfPageNumber.
	/// </summary>
	internal void BuildPageTreeObjects()
	{
		PdfDictionary names = this.Catalog.jke(PdfNamedAction.b("", 4)) as PdfDictionary;
		bool flag = names == null;
		if (flag)
		{
			names = new PdfDictionary();
			this.Catalog.jkd(PdfNamedAction.b("", 4), names);
		}
		PdfArray nums = new PdfArray();
		names.jkd(PdfNamedAction.b("", 4), nums);
		PdfObject pagesEntry = this.Catalog.jke(PdfNamedAction.b("", 4));
		PdfDictionary pages = this.CrossTable.afab(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.jke(PdfNamedAction.b("", 4)) as PdfArray;
		int index = 0;
		for (int currentPage = 0; currentPage < kids.altf(); currentPage++)
		{
			PdfPageNumber pageNumberWidget = this.pageNumbers[currentPage];
			bool flag2 = pageNumberWidget == null;
			if (flag2)
			{
				pageNumberWidget = new PdfPageNumber();
			}
			nums.Add(new PdfNumber(index));
			PdfReference kid = kids.alte(currentPage) as PdfReference;
			PdfDictionary kidDictionary = this.CrossTable.afab(kid) as PdfDictionary;
			PdfArray kidPages = kidDictionary.jke(PdfNamedAction.b("", 4)) as PdfArray;
			index += kidPages.altf();
			nums.Add(((PdfObjectWrapper)pageNumberWidget).__n6b86b273ff34fce19d6b804e());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return this.isEncrypted;
		}
	}

	/// <summary>
	/// The stream must be readable and seekable. The cross table is parsed from it, and when
	/// aezr().gqg is false, object offsets are rebuilt through ObjectStreamWriter. Only then is the
	/// table installed, because Security.dew, the catalog, the document information and the version
	/// all read through it. The version comes after the catalog because ReadVersion checks a
	/// catalog entry.
	/// </summary>
	private void Load(Stream stream)
	{
		bool canRead = stream.CanRead && stream.CanSeek;
		if (!canRead)
		{
			throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
		}
		this.sourceStream = stream;
		XrefSection xrefSection = new XrefSection();
		this.ckm(xrefSection);
		this.m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);
		bool flag = !crossTable.aezr().gqg;
		if (flag)
		{
			ObjectStreamWriter objectStreamWriter = new ObjectStreamWriter(stream, crossTable.aezr());
			Dictionary<long, ObjectOffsets.ar> offsets = objectStreamWriter.gro();
			crossTable.aezr().gqp(offsets, crossTable);
		}
		this.ckm(crossTable);
		// The password is passed by reference, so Security.dew may replace it before any later
		// use.
		this.isEncrypted = Security.dew(ref this.password);
		this.ckm(this.LoadCatalog());
		this.SyncDocumentInformation();
		this.LoadVersion();
		this.LoadTaggedFlag();
		bool flag2 = this.Catalog.jkp(PdfNamedAction.b("", 10));
		if (flag2)
		{
			PdfObject marked = this.Catalog.jke(PdfNamedAction.b("", 10));
			bool flag3 = marked is PdfBoolean && (marked as PdfBoolean).zim();
			if (flag3)
			{
				this.ProcessMarkedContent();
			}
		}
	}

	private void ProcessMarkedContent()
	{
	}

	/// <summary>
	/// If the resolved dictionary has the entry, its boolean is copied into
	/// FileStructure.TaggedPdf. Otherwise TaggedPdf is left as it was.
	/// </summary>
	private void LoadTaggedFlag()
	{
		PdfDictionary dictionary = this.CrossTable.aezo().jke(PdfNamedAction.b("", 18)) as PdfDictionary;
		bool flag = dictionary != null;
		if (flag)
		{
			bool flag2 = dictionary.jkp(PdfNamedAction.b("", 18));
			if (flag2)
			{
				PdfBoolean tagged = dictionary.jke(PdfNamedAction.b("", 18)) as PdfBoolean;
				FileStructure.TaggedPdf = tagged.zim();
			}
		}
	}

	/// <summary>
	/// LoadFile is true only while ReadVersion(true) runs. That pass is also the only one that can
	/// turn off FileStructure.IncrementalUpdate.
	/// </summary>
	private void LoadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = this.ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Reads the first token from offset 0; if it lacks the expected prefix, or no second token
	/// follows, Version1_5 is returned. A catalog version that compares greater than the header
	/// text replaces it. The version table is built once and cached in VersionTable.apya, and text
	/// that is not in the table keeps the Version1_5 default.
	/// </summary>
	private PdfVersion ReadVersion(bool loading)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfReader reader = new PdfReader(this.sourceStream);
		reader.acsv(0L);
		string text = reader.acsx();
		string value = string.Empty;
		bool flag = this.Catalog != null && this.Catalog.jkp(PdfNamedAction.b("", 6));
		if (flag)
		{
			PdfObject version = this.Catalog.jke(PdfNamedAction.b("", 6));
			bool flag2 = version is PdfReference;
			if (flag2)
			{
				version = (version as PdfReference).aipi();
			}
			value = string.Concat(PdfNamedAction.b("", 6), (version as PdfName).aboq());
		}
		bool flag3 = !text.StartsWith(PdfNamedAction.b("", 6));
		if (flag3)
		{
			return result;
		}
		text = reader.acsx();
		bool flag4 = text == null;
		if (flag4)
		{
			return result;
		}
		bool flag5 = value != string.Empty && string.Compare(text, value) < 0;
		if (flag5)
		{
			text = value;
		}
		bool flag6 = VersionTable.apya == null;
		if (flag6)
		{
			Dictionary<string, int> dictionary2 = new Dictionary<string, int>(8);
			dictionary2.Add(PdfNamedAction.b("", 6), 0);
			dictionary2.Add(PdfNamedAction.b("", 6), 1);
			dictionary2.Add(PdfNamedAction.b("", 6), 2);
			dictionary2.Add(PdfNamedAction.b("", 6), 3);
			dictionary2.Add(PdfNamedAction.b("", 6), 4);
			dictionary2.Add(PdfNamedAction.b("", 6), 5);
			dictionary2.Add(PdfNamedAction.b("", 6), 6);
			dictionary2.Add(PdfNamedAction.b("", 6), 7);
			VersionTable.apya = dictionary2;
		}
		int num2;
		bool flag7 = VersionTable.apya.TryGetValue(text, out num2);
		if (flag7)
		{
			switch (num2)
			{
				case 0:
					result = PdfVersion.Version1_0;
					break;
				case 1:
					result = PdfVersion.Version1_1;
					break;
				case 2:
					result = PdfVersion.Version1_2;
					// Only during load does Version1_2 turn off incremental update, so later saves
					// of such a document use the full rewrite.
					if (loading)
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
		return result;
	}

	/// <summary>
	/// Wraps CrossTable.aezo() in a SecurityHandler and records the pair in PdfObjects through jlf.
	/// It then lets DetectFormContent set IsEncryptedFlag from the catalog entries.
	/// </summary>
	private SecurityHandler LoadCatalog()
	{
		SecurityHandler catalog = new SecurityHandler(this, this.CrossTable.aezo());
		this.PdfObjects.jlf(this.CrossTable.aezo(), catalog);
		PdfDictionary cosDictionary = catalog;
		bool flag = cosDictionary != null;
		if (flag)
		{
			this.DetectFormContent(cosDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Checks two catalog entries in turn, each of which may be a reference or a direct dictionary.
	/// IsEncryptedFlag is set when the resolved dictionary has one of the keys checked. The second
	/// entry is skipped once the flag is set or when that entry is absent.
	/// </summary>
	private void DetectFormContent(PdfDictionary dictionary)
	{
		bool flag = dictionary.jkp(PdfNamedAction.b("", 10));
		if (flag)
		{
			bool flag2 = dictionary.jke(PdfNamedAction.b("", 10)) is PdfReference;
			if (flag2)
			{
				PdfReference reference = dictionary.jke(PdfNamedAction.b("", 10)) as PdfReference;
				PdfDictionary resolved = reference.aipi() as PdfDictionary;
				bool flag3 = resolved != null && resolved.jkp(PdfNamedAction.b("", 10));
				if (flag3)
				{
					this.IsEncryptedFlag = true;
				}
			}
			else
			{
				bool flag4 = dictionary.jke(PdfNamedAction.b("", 10)) is PdfDictionary;
				if (flag4)
				{
					PdfDictionary direct = dictionary.jke(PdfNamedAction.b("", 10)) as PdfDictionary;
					bool flag5 = direct.jkp(PdfNamedAction.b("", 10)) || direct.jkp(PdfNamedAction.b("", 10));
					if (flag5)
					{
						this.IsEncryptedFlag = true;
					}
				}
			}
		}
		bool flag6 = this.IsEncryptedFlag || !dictionary.jkp(PdfNamedAction.b("", 10));
		if (flag6)
		{
			return;
		}
		bool flag7 = dictionary.jke(PdfNamedAction.b("", 10)) is PdfReference;
		if (flag7)
		{
			PdfReference reference2 = dictionary.jke(PdfNamedAction.b("", 10)) as PdfReference;
			PdfDictionary resolved2 = reference2.aipi() as PdfDictionary;
			bool flag8 = resolved2 != null && (resolved2.jkp(PdfNamedAction.b("", 10)) || resolved2.jkp(PdfNamedAction.b("", 10)));
			if (flag8)
			{
				this.IsEncryptedFlag = true;
			}
		}
		else
		{
			bool flag9 = dictionary.jke(PdfNamedAction.b("", 10)) is PdfDictionary;
			if (flag9)
			{
				PdfDictionary direct2 = dictionary.jke(PdfNamedAction.b("", 10)) as PdfDictionary;
				bool flag10 = direct2.jkp(PdfNamedAction.b("", 10)) || direct2.jkp(PdfNamedAction.b("", 10));
				if (flag10)
				{
					this.IsEncryptedFlag = true;
				}
			}
		}
	}

	/// <summary>
	/// Resolves the trailer's info entry. A value that is not a reference is wrapped in one, and
	/// the resolved dictionary is registered in aezv through jlg. For encrypted documents with XMP
	/// metadata, each info string that exists and differs from a non-empty XMP value is
	/// overwritten. Dates are compared through ToString and written in a fixed format.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary cosDictionary = null;
		PdfObject info = this.CrossTable.aezw().jke(PdfNamedAction.b("", 0));
		bool flag = info != null;
		if (flag)
		{
			bool flag2 = info is PdfReference;
			if (flag2)
			{
				cosDictionary = PdfCrossTable.aezu(info) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(info);
				cosDictionary = PdfCrossTable.aezu(reference) as PdfDictionary;
				bool flag3 = cosDictionary != null;
				if (flag3)
				{
					this.CrossTable.aezv().jlg(cosDictionary);
				}
			}
		}
		bool flag4 = cosDictionary != null && this.isEncrypted && this.Catalog.alud() != null;
		if (flag4)
		{
			XmpMetadata xmp = this.Catalog.alud();
			bool flag5 = cosDictionary.jkp(PdfNamedAction.b("", 0)) && xmp.PDFSchema != null && xmp.PDFSchema.aiov() != string.Empty;
			if (flag5)
			{
				bool flag6 = xmp.PDFSchema.aiov() != (cosDictionary.jke(PdfNamedAction.b("", 0)) as PdfString).lpn();
				if (flag6)
				{
					cosDictionary.jkd(PdfNamedAction.b("", 0), new PdfString(xmp.PDFSchema.aiov()));
				}
			}
			bool flag7 = cosDictionary.jkp(PdfNamedAction.b("", 0)) && xmp.DublinCoreSchema.ojs().agoz() != null && xmp.DublinCoreSchema.ojs().agoz()[0] != string.Empty;
			if (flag7)
			{
				bool flag8 = xmp.DublinCoreSchema.ojs().agoz()[0] != (cosDictionary.jke(PdfNamedAction.b("", 0)) as PdfString).lpn();
				if (flag8)
				{
					cosDictionary.jkd(PdfNamedAction.b("", 0), new PdfString(xmp.DublinCoreSchema.ojs().agoz()[0]));
				}
			}
			bool flag9 = cosDictionary.jkp(PdfNamedAction.b("", 0)) && xmp.DublinCoreSchema != null && xmp.DublinCoreSchema.oka().alqz() != string.Empty;
			if (flag9)
			{
				bool flag10 = xmp.DublinCoreSchema.oka().alqz() != (cosDictionary.jke(PdfNamedAction.b("", 0)) as PdfString).lpn();
				if (flag10)
				{
					cosDictionary.jkd(PdfNamedAction.b("", 0), new PdfString(xmp.DublinCoreSchema.oka().alqz()));
				}
			}
			bool flag11 = cosDictionary.jkp(PdfNamedAction.b("", 0)) && xmp.BasicSchema != null && xmp.BasicSchema.alqs() != string.Empty;
			if (flag11)
			{
				bool flag12 = xmp.BasicSchema.alqs() != (cosDictionary.jke(PdfNamedAction.b("", 0)) as PdfString).lpn();
				if (flag12)
				{
					cosDictionary.jkd(PdfNamedAction.b("", 0), new PdfString(xmp.BasicSchema.alqs()));
				}
			}
			bool flag13 = cosDictionary.jkp(PdfNamedAction.b("", 0)) && xmp.BasicSchema != null && xmp.BasicSchema.alqt().ToString() != string.Empty;
			if (flag13)
			{
				DateTime dateTime = xmp.BasicSchema.alqt();
				bool flag14 = dateTime.ToString() != (cosDictionary.jke(PdfNamedAction.b("", 0)) as PdfString).lpn();
				if (flag14)
				{
					DateTime created = xmp.BasicSchema.alqt();
					cosDictionary.jkd(PdfNamedAction.b("", 0), new PdfString(created.ToString(PdfNamedAction.b("", 0))));
				}
			}
			bool flag15 = cosDictionary.jkp(PdfNamedAction.b("", 0)) && xmp.BasicSchema != null && xmp.BasicSchema.alqv().ToString() != string.Empty;
			if (flag15)
			{
				DateTime dateTime2 = xmp.BasicSchema.alqv();
				bool flag16 = dateTime2.ToString() != (cosDictionary.jke(PdfNamedAction.b("", 0)) as PdfString).lpn();
				if (flag16)
				{
					DateTime modified = xmp.BasicSchema.alqv();
					cosDictionary.jkd(PdfNamedAction.b("", 0), new PdfString(modified.ToString(PdfNamedAction.b("", 0))));
				}
			}
		}
		// With no info dictionary, documentInformation stays unset here, and the
		// DocumentInformation getter later falls back to the base class.
		bool flag17 = cosDictionary != null;
		if (flag17)
		{
			this.documentInformation = new PdfDocumentInformation(cosDictionary, this.Catalog);
			this.PdfObjects.jlf(cosDictionary, ((PdfObjectWrapper)this.documentInformation).__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// Resolves a catalog entry and reads its array, using an empty array when the key is missing.
	/// When the catalog has the checked key and the array count is 0, root is resolved again from a
	/// catalog entry. AcroForm uses the result to decide whether an existing form is wrapped.
	/// </summary>
	internal PdfDictionary GetPageTreeRoot()
	{
		SecurityHandler catalog = this.Catalog;
		PdfDictionary root = PdfCrossTable.aezu(catalog.jke(PdfNamedAction.b("", 17))) as PdfDictionary;
		PdfArray kids = new PdfArray();
		bool flag = root != null && root.jkp(PdfNamedAction.b("", 17));
		if (flag)
		{
			kids = root.jke(PdfNamedAction.b("", 17)) as PdfArray;
		}
		bool flag2 = catalog.jkp(PdfNamedAction.b("", 17)) && kids.altf() == 0;
		if (flag2)
		{
			root = PdfCrossTable.aezu(catalog.jke(PdfNamedAction.b("", 17))) as PdfDictionary;
		}
		return root;
	}

	/// <summary>
	/// The as-cast yields null when the resolved entry is missing or not a dictionary, which sends
	/// Attachments to CreateAttachments.
	/// </summary>
	private PdfDictionary GetNamesDictionary()
	{
		SecurityHandler catalog = this.Catalog;
		PdfDictionary namesDictionary = PdfCrossTable.aezu(catalog.jke(PdfNamedAction.b("", 9))) as PdfDictionary;
		return namesDictionary;
	}

	/// <summary>
	/// The writer's own step runs first. The page labels are rebuilt only when PageNumber was set,
	/// and always before the cross table writes, so the new array is part of the output. An
	/// IncrementalWriter over this writer is then installed through ckm.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(this);
		bool flag = this.hasPageNumbers;
		if (flag)
		{
			this.BuildPageTreeObjects();
		}
		this.CrossTable.aezx(writer);
		IncrementalWriter incrementalWriter = new IncrementalWriter(writer);
		this.ckm(incrementalWriter);
	}

	/// <summary>
	/// Copies the whole source stream, read from position 0, to the writer as one block. Save
	/// relies on this prefix for incremental updates.
	/// </summary>
	private void CopyOriginalTo(PdfWriter writer)
	{
		long length = this.sourceStream.Length;
		byte[] array = new byte[length];
		this.sourceStream.Position = 0L;
		this.sourceStream.Read(array, 0, (int)length);
		writer.acsn(array);
	}

	/// <summary>
	/// Reads the whole stream from position 0 and drops every trailing zero byte. A 10-byte input
	/// ending in two zeros becomes an 8-byte MemoryStream. The caller's stream is left positioned
	/// after the data, and the returned copy is writable and seekable, as Load requires.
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
		byte[] array2 = new byte[num + 1];
		Array.Copy(array, array2, num + 1);
		array = null;
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(array2, 0, array2.Length);
		array2 = null;
		return memoryStream;
	}
}
