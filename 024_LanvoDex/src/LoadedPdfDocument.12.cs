/*
 * Loads a PDF from a path, byte array or stream into a trimmed in-memory copy held in ohn, then
 * parses its cross-reference data, encryption, catalog, document information, version and tagging
 * in a fixed order inside Load. Views such as the form, bookmarks, attachments and conformance
 * level are built on first access and cached in fields, and the cache is cleared by
 * ReleaseDocument. Signature helpers locate signature fields in the form and compare the byte
 * ranges they declare against ohn. Save either appends new output after a byte copy of ohn or
 * writes through a temporary cross table that is swapped back afterwards.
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

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Reports oic, which CheckModifications sets during loading; nothing shown here clears it
	/// again except SetModified.
	/// </summary>
	internal bool IsModified()
	{
		return oic;
	}

	internal void SetModified(bool value)
	{
		oic = value;
	}

	/// <summary>
	/// The getter reads ohz, while each assignment is appended to oia (created on first use) and
	/// sets oib, which makes WriteDocument call BuildPageTree on the next save.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return ohz;
		}
		set
		{
			if (oia == null)
			{
				oia = new PdfPageNumberCollection();
			}
			oib = true;
			oia.Add(value);
		}
	}

	/// <summary>
	/// Returns ohy, which the path and byte-array password constructors fill after loading;
	/// LoadSecurity checks ohm instead, which the stream constructors assign before Load.
	/// </summary>
	internal string GetPassword()
	{
		return ohy;
	}

	internal void SetPassword(string value)
	{
		ohy = value;
	}

	/// <summary>
	/// Built once and cached in ohx: without an attachments dictionary CreateAttachments makes and
	/// registers an empty collection, otherwise the existing dictionary is wrapped and handed to
	/// Catalog.aksm.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (ohx == null)
			{
				PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary == null)
				{
					CreateAttachments();
				}
				else
				{
					ohx = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
					if (ohx != null)
					{
						Catalog.aksm(ohx);
					}
				}
			}
			return ohx;
		}
	}

	/// <summary>
	/// Only the default value, CMYK and GrayScale are kept as they are; every other value reads
	/// back and stores as RGB, so assigning any fourth value and reading it returns RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (ohw == default(PdfColorSpace) || ohw == PdfColorSpace.CMYK || ohw == PdfColorSpace.GrayScale)
			{
				return ohw;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == default(PdfColorSpace) || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				ohw = value;
			}
			else
			{
				ohw = PdfColorSpace.RGB;
			}
		}
	}

	/// <summary>
	/// oig is consulted by Form, which creates an empty form for a linearized document whose
	/// catalog yields no form dictionary.
	/// </summary>
	public bool IsLinearized()
	{
		return oig;
	}

	public void SetLinearized(bool value)
	{
		oig = value;
	}

	/// <summary>
	/// On first read the form dictionary comes from GetPageTree; when it exists it is wrapped,
	/// registered, and every PdfPageWidget page then gets crr called, unless PdfPageBase.coa is
	/// set.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (ohp == null)
			{
				PdfDictionary formDictionary = GetPageTree();
				if (formDictionary != null)
				{
					ohp = new PdfFormWidget(formDictionary, CrossTable);
					if (ohp != null)
					{
						Catalog.aksm(ohp);
						if (!PdfPageBase.coa)
						{
							// Pages are taken from the document reached through the form's own
							// cross table, cast to LoadedPdfDocument, and are walked in index
							// order.
							for (int i = 0; i < (ohp.CrossTable.aees() as LoadedPdfDocument).Pages.Count; i++)
							{
								if ((ohp.CrossTable.aees() as LoadedPdfDocument).Pages[i] is PdfPageWidget)
								{
									((ohp.CrossTable.aees() as LoadedPdfDocument).Pages[i] as PdfPageWidget).crr();
								}
							}
						}
					}
				}
				else if (IsLinearized())
				{
					// With no form dictionary in a linearized file, an empty form is created and a
					// reference to it is written into the catalog so the next save includes it.
					ohp = new PdfFormWidget(CrossTable);
					Catalog.jeo(PdfNamedAction.b("", 9), new PdfReference(ohp));
					Catalog.aksm(ohp);
				}
				// ohq limits the annotation scan to a single run, so repeated reads on a document
				// with no fields do not rescan every page and simply return null.
				if (ohp == null && !ohq)
				{
					ohq = true;
					CreateFormFromAnnotations();
				}
			}
			return ohp;
		}
	}

	/// <summary>
	/// Each terminal annotation of every PdfPageWidget page is offered to a scratch form's
	/// FieldsWidget.atnk; the real form in ohp is created and registered only at the first
	/// annotation that yields a field, so ohp stays null when none does. Nothing is scanned while
	/// PdfPageBase.coa is set.
	/// </summary>
	private void CreateFormFromAnnotations()
	{
		PdfFormWidget pdfFormWidget = new PdfFormWidget(CrossTable);
		PdfField pdfField = null;
		if (PdfPageBase.coa)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
			foreach (PdfDictionary item in pageWidget.TerminalAnnotation)
			{
				pdfField = pdfFormWidget.FieldsWidget.atnk(item);
				if (pdfField == null)
				{
					continue;
				}
				if (ohp == null)
				{
					ohp = new PdfFormWidget(CrossTable);
					Catalog.aksm(ohp);
				}
				// The annotation dictionary and the field built from it are both added, keeping
				// TerminalFields and FieldsWidget in step.
				ohp.TerminalFields.Add(item);
				ohp.FieldsWidget.atnk(pdfField);
			}
		}
	}

	/// <summary>
	/// When the catalog holds the outline entry, it is resolved to a dictionary and wrapped, and
	/// aqvy is called on the new collection; otherwise CreateBookmarks makes an empty one and links
	/// it into the catalog. Either way the result is cached in ohr.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (Catalog.jer(PdfNamedAction.b("", 3)) && ohr == null)
			{
				PdfDictionary outlines = PdfCrossTable.aeet(Catalog.jeg(PdfNamedAction.b("", 3))) as PdfDictionary;
				ohr = new PdfBookmarkCollection(outlines, CrossTable);
				ohr.aqvy();
			}
			else if (ohr == null)
			{
				ohr = CreateBookmarks();
			}
			return ohr;
		}
	}

	/// <summary>
	/// Created at most once per document and reused for every later call.
	/// </summary>
	internal PdfDocumentHandler DocumentHandler()
	{
		if (oih == null)
		{
			oih = new PdfDocumentHandler(this);
		}
		return oih;
	}

	/// <summary>
	/// A non-default cached value in oie returns immediately; otherwise detection runs in two
	/// stages, first over the catalog array read below, then over the XMP metadata, and the outcome
	/// is stored in oie.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (oie != default(PdfConformanceLevel))
			{
				return oie;
			}
			PdfArray outputIntents = Catalog.jeg(PdfNamedAction.b("", 16)) as PdfArray;
			if (outputIntents != null)
			{
				// Each dictionary element is inspected in order; non-dictionary elements are
				// skipped, and the first matching subtype ends the loop.
				for (int i = 0; i < outputIntents.akrw(); i++)
				{
					PdfDictionary intent = outputIntents.akrv(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfName subtype = intent.jeg(PdfNamedAction.b("", 16)) as PdfName;
					if (subtype.aawz() == PdfNamedAction.b("", 16))
					{
						oie = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					// This branch additionally requires an entry in the document information
					// dictionary, and only when its string matches is the level set to
					// Pdf_X1A2001.
					if (subtype.aawz() == PdfNamedAction.b("", 16) && DocumentInformation.Dictionary.jer(PdfNamedAction.b("", 16)))
					{
						ComplexScriptDetector version = DocumentInformation.Dictionary.jeg(PdfNamedAction.b("", 16)) as ComplexScriptDetector;
						if (version.ljg() == PdfNamedAction.b("", 16))
						{
							oie = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// The XMP stage runs when there was no array or when the array stage chose Pdf_A1B, so
			// an array match alone is turned into None if the XMP walk finds nothing.
			if (outputIntents == null | oie == PdfConformanceLevel.Pdf_A1B)
			{
				string name = PdfNamedAction.b("", 16);
				string text = PdfNamedAction.b("", 16);
				XmlElement xmlElement = DocumentInformation.XmpMetadata.Xmpmeta;
				bool flag = false;
				// Walks two levels of children under Xmpmeta, checking attributes first and then
				// child elements named by name and text; the first hit stops both loops through
				// flag.
				foreach (XmlNode childNode in xmlElement.ChildNodes)
				{
					foreach (XmlNode childNode2 in childNode.ChildNodes)
					{
						XmlAttribute xmlAttribute = childNode2.Attributes[name];
						XmlAttribute xmlAttribute2 = childNode2.Attributes[text];
						if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == PdfNamedAction.b("", 16) && xmlAttribute2.Value == PdfNamedAction.b("", 16))
						{
							oie = PdfConformanceLevel.Pdf_A1B;
							flag = true;
							break;
						}
						if (!childNode2.InnerXml.Contains(PdfNamedAction.b("", 16)))
						{
							continue;
						}
						if (childNode2[name] != null && childNode2[name].InnerText == PdfNamedAction.b("", 16) && childNode2[text] != null && childNode2[text].InnerText == PdfNamedAction.b("", 16))
						{
							oie = PdfConformanceLevel.Pdf_A1B;
							flag = true;
							break;
						}
						if (childNode2[name] != null && childNode2[name].InnerText == PdfNamedAction.b("", 16) && childNode2[text] != null && childNode2[text].InnerText == PdfNamedAction.b("", 16))
						{
							oie = PdfConformanceLevel.Pdf_A1A;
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
					oie = PdfConformanceLevel.None;
				}
			}
			return oie;
		}
		// Stores the value without checks; any non-default value then skips detection entirely in
		// the getter.
		set
		{
			oie = value;
		}
	}

	/// <summary>
	/// closeStream is true, so the internal constructor disposes the file stream once TrimStream
	/// has copied it; ohs lets ReleaseDocument close the copy, and oid gives SaveToFile a path to
	/// write back to.
	/// </summary>
	public LoadedPdfDocument(string fileName)
		: this(OpenFileStream(fileName), true)
	{
		ohs = true;
		oid = fileName;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, which assigns ohm before Load; the
	/// password is also kept through SetPassword after loading finishes.
	/// </summary>
	public LoadedPdfDocument(string fileName, string password)
		: this(OpenFileStream(fileName), password)
	{
		ohs = true;
		SetPassword(password);
		oid = fileName;
	}

	/// <summary>
	/// No path is recorded in oid, so SaveToFile on such a document returns after saving into ohv
	/// without writing a file.
	/// </summary>
	public LoadedPdfDocument(byte[] bytes)
		: this(OpenByteStream(bytes), true)
	{
		ohs = true;
	}

	public LoadedPdfDocument(byte[] bytes, string password)
		: this(OpenByteStream(bytes), password)
	{
		SetPassword(password);
		ohs = true;
	}

	/// <summary>
	/// ohv is the scratch target SaveToFile saves into on its non-incremental path. The caller's
	/// stream is disposed only after TrimStream has copied it, so Load works purely on the copy.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, bool closeStream)
	{
		ohv = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		Stream trimmedStream = TrimStream(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		Load(trimmedStream);
	}

	/// <summary>
	/// Same sequence as the previous constructor, except ohm is set before Load so LoadSecurity
	/// checks this password; a null password here becomes empty in LoadSecurity.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, string password, bool closeStream)
	{
		ohv = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		Stream trimmedStream = TrimStream(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		ohm = password;
		Load(trimmedStream);
	}

	/// <summary>
	/// The caller's stream stays open; ohs is set only after Load succeeds, so if Load throws, the
	/// copy is not marked for closing.
	/// </summary>
	public LoadedPdfDocument(Stream stream)
	{
		ohv = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		Stream trimmedStream = TrimStream(stream);
		Load(trimmedStream);
		ohs = true;
	}

	/// <summary>
	/// Unlike the internal overload, a null password is rejected here before any reading.
	/// </summary>
	public LoadedPdfDocument(Stream stream, string password)
	{
		ohv = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		ohm = password;
		Stream trimmedStream = TrimStream(stream);
		Load(trimmedStream);
	}

	/// <summary>
	/// Passes false so page renderers are left alone during finalization; only ohn and the cached
	/// references are released.
	/// </summary>
	~LoadedPdfDocument()
	{
		ReleaseDocument(false);
	}

	/// <summary>
	/// Null paths raise ArgumentNullException and missing files ArgumentException. A writable file
	/// is opened for reading with FileShare.Read and retried once through OpenRead on IOException;
	/// read-only files go straight to OpenRead.
	/// </summary>
	private static Stream OpenFileStream(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
		}
		FileInfo fileInfo = new FileInfo(fileName);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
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

	/// <summary>
	/// Null arrays are rejected; TrimStream later copies the stream's content into a new
	/// MemoryStream, so the caller's array is not kept.
	/// </summary>
	private static Stream OpenByteStream(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		MemoryStream result = new MemoryStream(bytes);
		return result;
	}

	/// <summary>
	/// Rewinds ohn and requires it to be writable. When the encryption state matches what was
	/// loaded, incremental update is on and ohn is writable, the document is saved straight into
	/// ohn; otherwise it is saved into ohv and, only when a path is known, ohn's full content from
	/// position zero is written to oid.
	/// </summary>
	public void SaveToFile()
	{
		ohn.Position = 0L;
		if (!ohn.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 1));
		}
		PdfWriter writer = new PdfWriter(ohn);
		try
		{
			if (Security.Enabled == oho && (!oho || !Security.Encryptor.amfz()) && FileStructure.IncrementalUpdate && ohn.CanWrite)
			{
				writer.__n5feceb66ffc86f38d952786c(0L);
				Save(ohn);
				return;
			}
			Save(ohv);
			if (string.IsNullOrEmpty(oid))
			{
				return;
			}
			FileStream fileStream = new FileStream(oid, FileMode.Open, FileAccess.Write);
			using (fileStream)
			{
				// The length is cast to int, so the whole stream is read into one buffer and
				// written in a single call.
				int num = (int)ohn.Length;
				ohn.Position = 0L;
				byte[] array = new byte[num];
				ohn.Read(array, 0, num);
				fileStream.Write(array, 0, num);
				fileStream.Flush();
			}
		}
		finally
		{
			((IDisposable)writer)?.Dispose();
		}
	}

	/// <summary>
	/// Does nothing when a form is already cached; otherwise creates an empty form, links it into
	/// the catalog by reference and registers it, so later calls reuse the same form.
	/// </summary>
	public void InitializeForm()
	{
		if (ohp == null)
		{
			ohp = new PdfFormWidget(CrossTable);
			Catalog.jeo(PdfNamedAction.b("", 4), new PdfReference(ohp));
			Catalog.aksm(ohp);
		}
	}

	/// <summary>
	/// Throws on a null or empty name and when an existing form has no fields. The signature
	/// dictionary is read directly or through a reference; if it is missing, false is returned. Any
	/// exception after that point is rethrown as an ArgumentException carrying the name, so
	/// malformed ranges surface as exceptions rather than false.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 12));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 12), signatureName));
		}
		PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
		try
		{
			PdfDictionary signature;
			if (dictionary.jeg(PdfNamedAction.b("", 12)) is PdfReference)
			{
				signature = (dictionary.jeg(PdfNamedAction.b("", 12)) as PdfReference).ahuj() as PdfDictionary;
			}
			else
			{
				signature = dictionary.jeg(PdfNamedAction.b("", 12)) as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature.jeg(PdfNamedAction.b("", 12)) as PdfArray;
			byte[] signedBytes = GetSignedBytes(byteRange);
			// The verifier comes from PdfSecurityHandler.odx for this signature dictionary and
			// checks exactly the bytes GetSignedBytes assembled.
			bool flag = PdfSecurityHandler.odx(signature).__n5feceb66ffc86f38d952786c(signedBytes);
			if (flag)
			{
				// A valid signature still fails unless its last range ends at the end of ohn; for
				// a range of 0 840 960 240 the covered end is 1200, so a 1500-byte stream with
				// data appended after signing yields false.
				int coveredLength = 0;
				if (byteRange.akrw() >= 2)
				{
					int offset = (byteRange.akrv(byteRange.akrw() - 2) as PdfNumber).aawn();
					int length = (byteRange.akrv(byteRange.akrw() - 1) as PdfNumber).aawn();
					coveredLength = offset + length;
				}
				if (ohn.Length != coveredLength)
				{
					flag = false;
				}
			}
			return flag;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 12), signatureName));
		}
	}

	/// <summary>
	/// Exceptions from VerifySignature propagate unchanged; only a clean false becomes true.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Returns the first signature field in field order whose Signature.SignatureName equals the
	/// name or whose dictionary string entry does; non-signature fields are skipped, and null means
	/// no match.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
			if (dictionary != null && dictionary.jeg(PdfNamedAction.b("", 4)) != null && (dictionary.jeg(PdfNamedAction.b("", 4)) as ComplexScriptDetector).ljg() == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return null;
	}

	/// <summary>
	/// Applies the same empty-form check as VerifySignature. Returns true as soon as any signature
	/// field's resolved array holds a dictionary whose resolved string entry matches a fixed value;
	/// failing that, true only when the catalog's resolved dictionary contains a given key.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 10));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.jer(PdfNamedAction.b("", 10)))
			{
				continue;
			}
			PdfArray references = PdfCrossTable.aeet(dictionary.jeg(PdfNamedAction.b("", 10))) as PdfArray;
			foreach (PdfDictionary item in references)
			{
				if (item.jer(PdfNamedAction.b("", 10)) && (PdfCrossTable.aeet(item.jeg(PdfNamedAction.b("", 10))) as ComplexScriptDetector).ljg() == PdfNamedAction.b("", 10))
				{
					return true;
				}
			}
		}
		PdfDictionary permissions = PdfCrossTable.aeet(Catalog.jeg(PdfNamedAction.b("", 10))) as PdfDictionary;
		if (permissions == null || !permissions.jer(PdfNamedAction.b("", 10)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same test as HasSignatures to pick signature fields and removes each match from
	/// FieldsWidget, then calls jes on the catalog's resolved dictionary when it has the given key.
	/// </summary>
	internal void RemoveSignatureField()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 4));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.jer(PdfNamedAction.b("", 4)))
			{
				continue;
			}
			PdfArray references = PdfCrossTable.aeet(dictionary.jeg(PdfNamedAction.b("", 4))) as PdfArray;
			foreach (PdfDictionary item in references)
			{
				if (item.jer(PdfNamedAction.b("", 4)) && (PdfCrossTable.aeet(item.jeg(PdfNamedAction.b("", 4))) as ComplexScriptDetector).ljg() == PdfNamedAction.b("", 4))
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		PdfDictionary permissions = PdfCrossTable.aeet(Catalog.jeg(PdfNamedAction.b("", 4))) as PdfDictionary;
		if (permissions != null && permissions.jer(PdfNamedAction.b("", 4)))
		{
			permissions.jes(PdfNamedAction.b("", 4));
		}
	}

	/// <summary>
	/// Returns null when FindSignatureDictionary finds nothing; otherwise the stored string entry
	/// is turned into bytes by ljl, and any failure becomes an ArgumentException naming the
	/// signature.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		try
		{
			return (signature.jeg(PdfNamedAction.b("", 7)) as ComplexScriptDetector).ljl();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 7), signatureName));
		}
	}

	/// <summary>
	/// Same argument and empty-form checks as VerifySignature. The first signature field whose
	/// string entry equals the name wins, and its entry is returned resolved when it is a
	/// reference, or taken directly as a dictionary otherwise.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 8));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 8));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null || dictionary.jeg(PdfNamedAction.b("", 8)) == null)
			{
				continue;
			}
			if ((dictionary.jeg(PdfNamedAction.b("", 8)) as ComplexScriptDetector).ljg() != signatureName)
			{
				continue;
			}
			if (dictionary.jeg(PdfNamedAction.b("", 8)) is PdfReference)
			{
				return (dictionary.jeg(PdfNamedAction.b("", 8)) as PdfReference).ahuj() as PdfDictionary;
			}
			return dictionary.jeg(PdfNamedAction.b("", 8)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// The first pass checks every start and length pair against ohn and sums the lengths in a
	/// long, so an overflowing total is rejected before allocation. The second pass copies each
	/// range back to back: 0 840 960 240 gives a 1080-byte array with bytes 960 to 1199 placed at
	/// offset 840. Integer division ignores an odd trailing element.
	/// </summary>
	private byte[] GetSignedBytes(PdfArray byteRange)
	{
		byte[] array = null;
		int pairs = byteRange.akrw() / 2;
		long total = 0L;
		for (int i = 0; i < pairs; i++)
		{
			int start = ((PdfNumber)byteRange.akrv(2 * i)).aawn();
			int count = ((PdfNumber)byteRange.akrv(2 * i + 1)).aawn();
			if (start < 0 || count < 0 || (long)start + count > ohn.Length)
			{
				throw new ArgumentException();
			}
			total += count;
		}
		if (total > int.MaxValue)
		{
			throw new ArgumentException();
		}
		array = new byte[total];
		int num = 0;
		for (int j = 0; j < pairs; j++)
		{
			int count2 = ((PdfNumber)byteRange.akrv(2 * j + 1)).aawn();
			ReadFromStream(array, ((PdfNumber)byteRange.akrv(2 * j)).aawn(), num, count2);
			num += count2;
		}
		return array;
	}

	/// <summary>
	/// Saves and restores ohn's position so callers reading ohn sequentially are not disturbed; the
	/// returned count comes straight from Stream.Read and can be below count.
	/// </summary>
	private int ReadFromStream(byte[] buffer, int position, int offset, int count)
	{
		long position2 = ohn.Position;
		ohn.Seek(position, SeekOrigin.Begin);
		int result = ohn.Read(buffer, offset, count);
		ohn.Seek(position2, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Always replaces ohx with a new empty collection, calls Catalog.aksw, then passes the
	/// collection to rer on Catalog.aksp().
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		ohx = new PdfAttachmentCollection();
		Catalog.aksw();
		Catalog.aksp().rer(ohx);
		return ohx;
	}

	/// <summary>
	/// Replaces any cached collection and overwrites the catalog entry with a reference to the new
	/// empty one.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		ohr = new PdfBookmarkCollection();
		Catalog.jeo(PdfNamedAction.b("", 10), new PdfReference(ohr));
		return ohr;
	}

	/// <summary>
	/// ckx runs first. The incremental branch requires an unchanged encryption state, incremental
	/// update on, and the version read from ohn equal to FileStructure.Version; it copies ohn and
	/// sets oif before writing. GetVersion is called with false so this check cannot switch
	/// incremental update off.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			ckx();
			if (Security.Enabled == oho && (!oho || !Security.Encryptor.amfz()) && FileStructure.IncrementalUpdate && GetVersion(false) == FileStructure.Version)
			{
				CopyOriginal(writer);
				oif = true;
				WriteDocument(writer);
			}
			else
			{
				// A full rewrite builds a new cross table from the current table's aeer and aeey,
				// installs it and passes this document to it; the finally block reinstalls the
				// previous table even if writing throws.
				PdfCrossTable crossTable = CrossTable;
				ckl(new PdfCrossTable(crossTable.aeer(), crossTable.aeey()));
				CrossTable.aeet(this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					ckl(crossTable);
				}
			}
		}
		finally
		{
			((IDisposable)writer)?.Dispose();
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field and none exists; each field is then
	/// added with the page in list order, and an empty list changes nothing.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			InitializeForm();
		}
		int num = 0;
		int count = fields.Count;
		while (num < count)
		{
			PdfField field = fields[num];
			Form.Fields.eud(field, page);
			num++;
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
	{
		return Pages.atol(document, page, arrays);
	}

	/// <summary>
	/// Normally SyncDocumentInformation fills ohu during Load; otherwise the trailer entry is
	/// resolved here on first read, falling back to the base implementation when it is not a
	/// dictionary.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (ohu == null)
			{
				PdfDictionary trailer = CrossTable.aeev();
				PdfDictionary info = PdfCrossTable.aeet(trailer.jeg(PdfNamedAction.b("", 19))) as PdfDictionary;
				if (info == null)
				{
					ohu = base.DocumentInformation;
				}
				else
				{
					ohu = new PdfDocumentInformation(info, Catalog);
				}
			}
			return ohu;
		}
	}

	/// <summary>
	/// Reading Form can itself create a form from annotations, so InitializeForm runs only when
	/// that still yields no PdfFormWidget.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			InitializeForm();
		}
		return Form;
	}

	/// <summary>
	/// Suppressing finalization after an explicit release keeps ReleaseDocument from running a
	/// second time through the finalizer.
	/// </summary>
	public override void Dispose2()
	{
		ReleaseDocument(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// oht makes the release happen once. Page renderers are disposed only on the explicit path,
	/// ohn is closed only when ohs marked it as owned, and the form, pages and bookmark caches are
	/// dropped.
	/// </summary>
	private void ReleaseDocument(bool disposing)
	{
		if (oht)
		{
			return;
		}
		oht = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = Pages[i];
				PdfPageRenderer renderer = pdfPageBase.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (ohs && ohn != null)
		{
			ohn.Close();
			ohn.Dispose();
		}
		ohn = null;
		ohp = null;
		MPages = null;
		ohr = null;
	}

	/// <summary>
	/// Clears m_sections before the base close and then disposes the document.
	/// </summary>
	public override void Close(bool disposing)
	{
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares ohn, the cross table and every cached view
	/// with this instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Ensures the catalog has the labels dictionary and gives it a fresh numbers array. For each
	/// top-level kid of the page tree it appends that kid's starting page index and the serialized
	/// entry from oia, using a new PdfPageNumber when the slot is null; kids holding 3 and 2 pages
	/// give starts 0 and 3. oia must be indexable for every kid.
	/// </summary>
	internal void BuildPageTree()
	{
		PdfDictionary labels = Catalog.jeg(PdfNamedAction.b("", 16)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.jef(PdfNamedAction.b("", 16), labels);
		}
		PdfArray numbers = new PdfArray();
		labels.jef(PdfNamedAction.b("", 16), numbers);
		IPdfPrimitive pagesEntry = Catalog.jeg(PdfNamedAction.b("", 16));
		PdfDictionary pages = CrossTable.aefa(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.jeg(PdfNamedAction.b("", 16)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.akrw(); i++)
		{
			PdfPageNumber pageNumber = oia[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			numbers.__n4e07408562bedb8b60ce05c1(new PdfNumber(pageIndex));
			PdfReference kidReference = kids.akrv(i) as PdfReference;
			PdfDictionary kid = CrossTable.aefa(kidReference) as PdfDictionary;
			PdfArray kidKids = kid.jeg(PdfNamedAction.b("", 16)) as PdfArray;
			pageIndex += kidKids.akrw();
			numbers.__n4e07408562bedb8b60ce05c1(((IPdfWrapper)pageNumber).__n5feceb66ffc86f38d952786c());
		}
	}

	/// <summary>
	/// Holds what LoadSecurity returned: true only when an encryption dictionary was found and its
	/// password check passed.
	/// </summary>
	internal override bool IsEncrypted
	{
		get
		{
			return oho;
		}
	}

	/// <summary>
	/// The stream must be readable and seekable, which the MemoryStream from TrimStream is. ohn is
	/// set first because later steps read from it; the cross table is installed before LoadSecurity
	/// reads the trailer through it, the encryptor is in place before CreateCatalog runs, and
	/// SyncDocumentInformation needs both oho and the catalog.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
		}
		ohn = stream;
		PdfFileSource fileSource = new PdfFileSource();
		ckl(fileSource);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);
		// When the cross table's aeeq().gkw is false, the objects found by PdfXrefReader are
		// handed to glf before the table is installed.
		if (!crossTable.aeeq().gkw)
		{
			PdfXrefReader xrefReader = new PdfXrefReader(stream, crossTable.aeeq());
			Dictionary<long, spr3268.ar> objects = xrefReader.gme();
			crossTable.aeeq().glf(objects, crossTable);
		}
		ckl(crossTable);
		oho = LoadSecurity();
		ckl(CreateCatalog());
		SyncDocumentInformation();
		DetectVersion();
		ReadMarkInfo();
	}

	/// <summary>
	/// FileStructure.TaggedPdf changes only when the catalog dictionary exists and contains the
	/// flag; otherwise its previous value stays.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionary markInfo = CrossTable.aeen().jeg(PdfNamedAction.b("", 16)) as PdfDictionary;
		if (markInfo != null && markInfo.jer(PdfNamedAction.b("", 16)))
		{
			PdfBoolean marked = markInfo.jeg(PdfNamedAction.b("", 16)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.yrb();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is assigned, and passing true lets GetVersion switch
	/// incremental update off.
	/// </summary>
	private void DetectVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = GetVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// The first value read from position zero must start with a fixed prefix, or Version1_5 is
	/// returned; the same happens when the next value is null. A catalog version entry, resolved if
	/// referenced, replaces the header value when it compares higher under string.Compare.
	/// </summary>
	private PdfVersion GetVersion(bool resetIncrementalUpdate)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfStreamReader reader = new PdfStreamReader(ohn);
		reader.abzl(0L);
		string header = reader.abzn();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.jer(PdfNamedAction.b("", 7)))
		{
			IPdfPrimitive versionEntry = Catalog.jeg(PdfNamedAction.b("", 7));
			if (versionEntry is PdfReference)
			{
				versionEntry = (versionEntry as PdfReference).ahuj();
			}
			catalogVersion = PdfNamedAction.b("", 7) + (versionEntry as PdfName).aawz();
		}
		if (!header.StartsWith(PdfNamedAction.b("", 7)))
		{
			return version;
		}
		header = reader.abzn();
		if (header == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		// The eight-entry lookup table is built once and shared through KeywordTable.aoxg; values
		// not in it keep the Version1_5 default.
		if (KeywordTable.aoxg == null)
		{
			Dictionary<string, int> versions = new Dictionary<string, int>(8);
			versions.Add(PdfNamedAction.b("", 7), 0);
			versions.Add(PdfNamedAction.b("", 7), 1);
			versions.Add(PdfNamedAction.b("", 7), 2);
			versions.Add(PdfNamedAction.b("", 7), 3);
			versions.Add(PdfNamedAction.b("", 7), 4);
			versions.Add(PdfNamedAction.b("", 7), 5);
			versions.Add(PdfNamedAction.b("", 7), 6);
			versions.Add(PdfNamedAction.b("", 7), 7);
			KeywordTable.aoxg = versions;
		}
		int index;
		if (KeywordTable.aoxg.TryGetValue(header, out index))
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
				// Index 2 is the only case that can disable incremental update, and only when
				// called from DetectVersion.
				if (resetIncrementalUpdate)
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
		}
		return version;
	}

	/// <summary>
	/// Wraps the cross table's aeen dictionary in a PdfObjectWriter, records the pairing through
	/// PdfObjects.jfh, then runs CheckModifications on it.
	/// </summary>
	private PdfObjectWriter CreateCatalog()
	{
		PdfObjectWriter catalog = new PdfObjectWriter(this, CrossTable.aeen());
		PdfObjects.jfh(CrossTable.aeen(), catalog);
		PdfDictionary dictionary = catalog;
		if (dictionary != null)
		{
			CheckModifications(dictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Sets the modified flag when a catalog entry, direct or referenced, contains certain keys;
	/// the second block runs only if the first has not already set it, and the flag is never
	/// cleared here.
	/// </summary>
	private void CheckModifications(PdfDictionary catalog)
	{
		if (catalog.jer(PdfNamedAction.b("", 1)))
		{
			if (catalog.jeg(PdfNamedAction.b("", 1)) is PdfReference)
			{
				PdfReference reference = catalog.jeg(PdfNamedAction.b("", 1)) as PdfReference;
				PdfDictionary dictionary = reference.ahuj() as PdfDictionary;
				if (dictionary != null && dictionary.jer(PdfNamedAction.b("", 1)))
				{
					SetModified(true);
				}
			}
			else if (catalog.jeg(PdfNamedAction.b("", 1)) is PdfDictionary)
			{
				PdfDictionary dictionary2 = catalog.jeg(PdfNamedAction.b("", 1)) as PdfDictionary;
				if (dictionary2.jer(PdfNamedAction.b("", 1)))
				{
					SetModified(true);
				}
				else if (dictionary2.jer(PdfNamedAction.b("", 1)))
				{
					SetModified(true);
				}
			}
		}
		if (IsModified() || !catalog.jer(PdfNamedAction.b("", 1)))
		{
			return;
		}
		if (catalog.jeg(PdfNamedAction.b("", 1)) is PdfReference)
		{
			PdfReference reference2 = catalog.jeg(PdfNamedAction.b("", 1)) as PdfReference;
			PdfDictionary dictionary3 = reference2.ahuj() as PdfDictionary;
			if (dictionary3 != null && dictionary3.jer(PdfNamedAction.b("", 1)))
			{
				SetModified(true);
			}
			else if (dictionary3 != null && dictionary3.jer(PdfNamedAction.b("", 1)))
			{
				SetModified(true);
			}
		}
		else if (catalog.jeg(PdfNamedAction.b("", 1)) is PdfDictionary)
		{
			PdfDictionary dictionary4 = catalog.jeg(PdfNamedAction.b("", 1)) as PdfDictionary;
			if (dictionary4.jer(PdfNamedAction.b("", 1)))
			{
				SetModified(true);
			}
			else if (dictionary4.jer(PdfNamedAction.b("", 1)))
			{
				SetModified(true);
			}
		}
	}

	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = CrossTable.aeev().jeg(PdfNamedAction.b("", 10));
		if (infoEntry != null)
		{
			// A direct dictionary is wrapped in a new reference and passed to aeeu().jfi, while a
			// reference is resolved as it stands.
			if (infoEntry is PdfReference)
			{
				info = PdfCrossTable.aeet(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoEntry);
				info = PdfCrossTable.aeet(reference) as PdfDictionary;
				if (info != null)
				{
					CrossTable.aeeu().jfi(info);
				}
			}
		}
		// XMP values overwrite document information entries only for encrypted documents that have
		// catalog metadata, and only when the XMP value is non-empty and differs from the stored
		// string.
		if (info != null && oho && Catalog.aksv() != null)
		{
			XmpMetadata xmpMetadata = Catalog.aksv();
			if (info.jer(PdfNamedAction.b("", 10)) && xmpMetadata.PDFSchema != null && xmpMetadata.PDFSchema.ahtw() != string.Empty && xmpMetadata.PDFSchema.ahtw() != (info.jeg(PdfNamedAction.b("", 10)) as ComplexScriptDetector).ljg())
			{
				info.jef(PdfNamedAction.b("", 10), new ComplexScriptDetector(xmpMetadata.PDFSchema.ahtw()));
			}
			if (info.jer(PdfNamedAction.b("", 10)) && xmpMetadata.DublinCoreSchema.odn().afxc() != null && xmpMetadata.DublinCoreSchema.odn().afxc()[0] != string.Empty && xmpMetadata.DublinCoreSchema.odn().afxc()[0] != (info.jeg(PdfNamedAction.b("", 10)) as ComplexScriptDetector).ljg())
			{
				info.jef(PdfNamedAction.b("", 10), new ComplexScriptDetector(xmpMetadata.DublinCoreSchema.odn().afxc()[0]));
			}
			if (info.jer(PdfNamedAction.b("", 10)) && xmpMetadata.DublinCoreSchema != null && xmpMetadata.DublinCoreSchema.odv().akpq() != string.Empty && xmpMetadata.DublinCoreSchema.odv().akpq() != (info.jeg(PdfNamedAction.b("", 10)) as ComplexScriptDetector).ljg())
			{
				info.jef(PdfNamedAction.b("", 10), new ComplexScriptDetector(xmpMetadata.DublinCoreSchema.odv().akpq()));
			}
			if (info.jer(PdfNamedAction.b("", 10)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.akpj() != string.Empty && xmpMetadata.BasicSchema.akpj() != (info.jeg(PdfNamedAction.b("", 10)) as ComplexScriptDetector).ljg())
			{
				info.jef(PdfNamedAction.b("", 10), new ComplexScriptDetector(xmpMetadata.BasicSchema.akpj()));
			}
			if (info.jer(PdfNamedAction.b("", 10)) && xmpMetadata.BasicSchema != null)
			{
				DateTime createDate = xmpMetadata.BasicSchema.akpk();
				if (createDate.ToString() != string.Empty && xmpMetadata.BasicSchema.akpk().ToString() != (info.jeg(PdfNamedAction.b("", 10)) as ComplexScriptDetector).ljg())
				{
					info.jef(PdfNamedAction.b("", 10), new ComplexScriptDetector(xmpMetadata.BasicSchema.akpk().ToString(PdfNamedAction.b("", 10))));
				}
			}
			if (info.jer(PdfNamedAction.b("", 10)) && xmpMetadata.BasicSchema != null)
			{
				DateTime modifyDate = xmpMetadata.BasicSchema.akpm();
				if (modifyDate.ToString() != string.Empty && xmpMetadata.BasicSchema.akpm().ToString() != (info.jeg(PdfNamedAction.b("", 10)) as ComplexScriptDetector).ljg())
				{
					info.jef(PdfNamedAction.b("", 10), new ComplexScriptDetector(xmpMetadata.BasicSchema.akpm().ToString(PdfNamedAction.b("", 10))));
				}
			}
		}
		// When no information dictionary resolved, ohu is left unset for the DocumentInformation
		// getter to fill later.
		if (info != null)
		{
			ohu = new PdfDocumentInformation(info, Catalog);
			PdfObjects.jfh(info, ((IPdfWrapper)ohu).__n5feceb66ffc86f38d952786c());
		}
	}

	/// <summary>
	/// Returns false without an encryption dictionary. Otherwise a null password becomes empty, the
	/// trailer identifier array is required, and the first element is checked with ohm through
	/// amfh; a missing identifier or a failed check throws PdfDocumentException. On success the
	/// encryptor is installed both as document security and on the cross table.
	/// </summary>
	private bool LoadSecurity()
	{
		bool result = false;
		PdfDictionary trailer = CrossTable.aeev();
		PdfDictionary encryptionDictionary = CrossTable.aeey();
		if (encryptionDictionary == null)
		{
			return result;
		}
		if (ohm == null)
		{
			ohm = string.Empty;
		}
		IPdfPrimitive documentId = trailer.jeg(PdfNamedAction.b("", 6));
		if (documentId == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 6));
		}
		PdfArray idArray = documentId as PdfArray;
		ComplexScriptDetector firstId = idArray.akrv(0) as ComplexScriptDetector;
		result = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptionDictionary.jer(PdfNamedAction.b("", 6)))
		{
			encryptor.amgb((encryptionDictionary.jeg(PdfNamedAction.b("", 6)) as PdfBoolean).yrb());
		}
		encryptor.amgb(encryptionDictionary);
		if (!encryptor.amfh(ohm, firstId))
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 6));
		}
		encryptionDictionary.jem(false);
		PdfSecurity pdfSecurity = new PdfSecurity();
		pdfSecurity.Encryptor = encryptor;
		ckl(pdfSecurity);
		CrossTable.aeem(encryptor);
		return result;
	}

	/// <summary>
	/// Resolves a catalog entry to the dictionary that Form wraps; fields defaults to an empty
	/// array so the count test still works when the dictionary is missing.
	/// </summary>
	internal PdfDictionary GetPageTree()
	{
		PdfObjectWriter catalog = Catalog;
		PdfDictionary dictionary = PdfCrossTable.aeet(catalog.jeg(PdfNamedAction.b("", 7))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (dictionary != null && dictionary.jer(PdfNamedAction.b("", 7)))
		{
			fields = dictionary.jeg(PdfNamedAction.b("", 7)) as PdfArray;
		}
		if (catalog.jer(PdfNamedAction.b("", 7)) && fields.akrw() == 0)
		{
			dictionary = PdfCrossTable.aeet(catalog.jeg(PdfNamedAction.b("", 7))) as PdfDictionary;
		}
		return dictionary;
	}

	/// <summary>
	/// Returns null when the catalog entry is missing or does not resolve to a dictionary, which
	/// sends Attachments down the CreateAttachments path.
	/// </summary>
	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfObjectWriter catalog = Catalog;
		return PdfCrossTable.aeet(catalog.jeg(PdfNamedAction.b("", 5))) as PdfDictionary;
	}

	/// <summary>
	/// Page labels are rebuilt only when a PageNumber was assigned; the cross table is written
	/// before a PdfCrossReferenceWriter is created and installed.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.abzd(this);
		if (oib)
		{
			BuildPageTree();
		}
		CrossTable.aeew(writer);
		PdfCrossReferenceWriter crossReferenceWriter = new PdfCrossReferenceWriter(writer);
		ckl(crossReferenceWriter);
	}

	/// <summary>
	/// Copies all of ohn into the writer first, so incremental output begins with the original
	/// bytes; the length is cast to int for the single read.
	/// </summary>
	private void CopyOriginal(PdfWriter writer)
	{
		long num = ohn.Length;
		byte[] array = new byte[num];
		ohn.Position = 0L;
		ohn.Read(array, 0, (int)num);
		writer.abzd(array);
	}

	/// <summary>
	/// Reads the whole stream from position zero, drops trailing zero bytes and copies the rest
	/// into a new MemoryStream, whose position is left at the end of the written data; a 1000-byte
	/// source ending in 24 zero bytes yields 976 bytes.
	/// </summary>
	private Stream TrimStream(Stream stream)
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
