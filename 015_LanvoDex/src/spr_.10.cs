/*
 * Loads a PDF from a path, byte array or stream and keeps it as the source stream fgr. That stream
 * is read again for the header version, for signature byte ranges and for incremental saves.
 * Loading runs in a fixed order: cross table, decryption, catalog, document information, file
 * version, then mark info. After loading, the form, attachments, bookmarks, document information
 * and conformance level are built on first access and cached in fields. Save either appends
 * changes after the original bytes or rewrites everything through a temporary cross table. The
 * signature members find a field by name and pass its signature dictionary, or the bytes its
 * ByteRange covers, to ht.
 */
using LanvoDex;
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

internal partial class sprᩣ : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Returns fhf. InspectCatalog sets it when the AcroForm has XFA or Fields entries, or when the
	/// catalog's Metadata dictionary has Filter or DecodeParms.
	/// </summary>
	[SpecialName]
	internal bool ᜈ()
	{
		return fhf;
	}

	[SpecialName]
	internal void ᜄ(bool value)
	{
		fhf = value;
	}

	[SpecialName]
	public override PdfPageNumber __nf49f21b85715087a7275ff65()
	{
		return fhc;
	}

	/// <summary>
	/// Creates the collection on first use and appends; duplicates are kept. Setting fhe makes
	/// SaveDocument call fhn, so fhd is never null when fhn runs.
	/// </summary>
	[SpecialName]
	public override void ᜀ(PdfPageNumber pageNumber)
	{
		if (fhd == null)
		{
			fhd = new PdfPageNumberCollection();
		}
		fhe = true;
		fhd.Add(pageNumber);
	}

	[SpecialName]
	internal string ᜏ()
	{
		return fhb;
	}

	[SpecialName]
	internal void ᜁ(string value)
	{
		fhb = value;
	}

	/// <summary>
	/// Cached after the first call. With no Names dictionary in the catalog, fhm builds and
	/// registers an empty collection; otherwise the existing dictionary is wrapped and registered.
	/// </summary>
	[SpecialName]
	public override PdfAttachmentCollection __n01485efd6a05ab365aec7ee8()
	{
		if (fha != null)
		{
			return fha;
		}
		sprᝐ namesDictionary = GetNamesDictionary();
		if (namesDictionary == null)
		{
			fhm();
		}
		else
		{
			fha = new PdfAttachmentCollection(namesDictionary, CrossTable);
			Catalog.ᜀ(fha);
		}
		return fha;
	}

	/// <summary>
	/// Only RGB, GrayScale and CMYK are reported; any other stored value reads as RGB.
	/// </summary>
	[SpecialName]
	public override PdfColorSpace ᜉ()
	{
		if (fgz != PdfColorSpace.RGB && fgz != PdfColorSpace.GrayScale && fgz != PdfColorSpace.CMYK)
		{
			return PdfColorSpace.RGB;
		}
		return fgz;
	}

	/// <summary>
	/// Any value other than the three supported spaces is stored as RGB, so the getter and the
	/// setter agree.
	/// </summary>
	[SpecialName]
	public override void ᜀ(PdfColorSpace colorSpace)
	{
		if (colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.RGB)
		{
			fgz = colorSpace;
		}
		else
		{
			fgz = PdfColorSpace.RGB;
		}
	}

	[SpecialName]
	public bool fhj()
	{
		return fhi;
	}

	[SpecialName]
	public void ᜃ(bool value)
	{
		fhi = value;
	}

	/// <summary>
	/// Cached after the first call. With no AcroForm and fhj() false, this returns null and nothing
	/// is created. With fhj() true, an empty form is made and stored under AcroForm.
	/// </summary>
	[SpecialName]
	public override PdfForm __n9ba8e90e2376b82eff7294a5()
	{
		if (fgt != null)
		{
			return fgt;
		}
		sprᝐ formDictionary = GetAcroFormDictionary();
		if (formDictionary == null)
		{
			if (fhj())
			{
				fgt = new PdfFormWidget(CrossTable);
				Catalog.ᜁ("AcroForm", new zv(fgt));
				Catalog.ᜀ(fgt);
			}
		}
		else
		{
			fgt = new PdfFormWidget(formDictionary, CrossTable);
			Catalog.ᜀ(fgt);
			// When PdfPageBase.pua is false, pvq is called on every PdfPageWidget page of the
			// document that owns the form's cross table.
			if (!PdfPageBase.pua)
			{
				for (int i = 0; i < (fgt.CrossTable.ᜍ() as sprᩣ).Pages.Count; i++)
				{
					if ((fgt.CrossTable.ᜍ() as sprᩣ).Pages[i] is PdfPageWidget)
					{
						((fgt.CrossTable.ᜍ() as sprᩣ).Pages[i] as PdfPageWidget).pvq();
					}
				}
			}
		}
		return fgt;
	}

	/// <summary>
	/// An existing Outlines entry is resolved and wrapped, then ᜈ() is called on the collection;
	/// otherwise ᜐ stores a new empty collection under Outlines.
	/// </summary>
	[SpecialName]
	public override PdfBookmarkCollection __n956e6de7a9f35b6174829277()
	{
		if (fgu == null)
		{
			if (Catalog.ᜆ("Outlines"))
			{
				fgu = new PdfBookmarkCollection(sprᾡ.ᜂ(Catalog.ᜈ("Outlines")) as sprᝐ, CrossTable);
				fgu.ᜈ();
			}
			else
			{
				fgu = ᜐ();
			}
		}
		return fgu;
	}

	[SpecialName]
	public override void ᜀ(PdfConformanceLevel conformanceLevel)
	{
		fhh = conformanceLevel;
	}

	/// <summary>
	/// A cached value other than None is returned at once, so a None result is recomputed on every
	/// call. Output intents are checked first: subtype GTS_PDFA1 gives Pdf_A1B, and GTS_PDFX gives
	/// Pdf_X1A2001 only when the Info dictionary's GTS_PDFXVersion is "PDF/X-1:2001".
	/// </summary>
	[SpecialName]
	public override PdfConformanceLevel ᜍ()
	{
		if (fhh != PdfConformanceLevel.None)
		{
			return fhh;
		}
		ade outputIntents = Catalog.ᜈ("OutputIntents") as ade;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.ᜈ(); i++)
			{
				sprᝐ outputIntent = outputIntents.ᜂ(i) as sprᝐ;
				if (outputIntent == null)
				{
					continue;
				}
				tt subtype = outputIntent.ᜈ("S") as tt;
				if (subtype.ᜅ() == "GTS_PDFA1")
				{
					fhh = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.ᜅ() == "GTS_PDFX" && DocumentInformation.Dictionary.ᜆ("GTS_PDFXVersion"))
				{
					sprᩃ version = DocumentInformation.Dictionary.ᜈ("GTS_PDFXVersion") as sprᩃ;
					if (version.ᜆ() == "PDF/X-1:2001")
					{
						fhh = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// When output intents exist, any result other than Pdf_A1B, None included, is returned
		// without reading XMP. Pdf_A1B still has to be confirmed by the XMP check below, or it
		// becomes None.
		if (outputIntents != null && fhh != PdfConformanceLevel.Pdf_A1B)
		{
			return fhh;
		}
		// The pdfaid and conformance markers are accepted either as attributes of a node or as
		// child elements of a node whose XML mentions PDF/A-1. Both must read "a" and "b".
		string text = "pdfaid";
		string text2 = "conformance";
		XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool flag = false;
		// Only the first two levels below the xmpmeta element are searched, and the first match
		// stops both loops.
		foreach (XmlNode childNode in xmpmeta.ChildNodes)
		{
			foreach (XmlNode xmlNode in childNode.ChildNodes)
			{
				XmlAttribute xmlAttribute = xmlNode.Attributes[text];
				XmlAttribute xmlAttribute2 = xmlNode.Attributes[text2];
				if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == "a" && xmlAttribute2.Value == "b")
				{
					fhh = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
				if (xmlNode.InnerXml.Contains("PDF/A-1") && xmlNode[text].InnerText == "a" && xmlNode[text2].InnerText == "b")
				{
					fhh = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
			}
			if (flag)
			{
				break;
			}
		}
		if (flag)
		{
			return fhh;
		}
		// No marker was found, so None is stored, which lets the next call scan again.
		fhh = PdfConformanceLevel.None;
		return fhh;
	}

	/// <summary>
	/// The opened file is copied into memory without trailing zero bytes and then disposed, so the
	/// file is not held open. fhg keeps the path so fhk can write the saved bytes back to it.
	/// </summary>
	public sprᩣ(string filePath)
		: this(OpenFile(filePath), true)
	{
		fgv = true;
		fhg = filePath;
	}

	/// <summary>
	/// Goes through the public stream-and-password constructor, which does not copy. The opened
	/// file stream itself becomes fgr, so fhk can only write if OpenFile got a writable stream.
	/// </summary>
	public sprᩣ(string filePath, string password)
		: this(OpenFile(filePath), password)
	{
		fgv = true;
		ᜁ(password);
		fhg = filePath;
	}

	/// <summary>
	/// The wrapping MemoryStream is disposed after its trimmed copy is made. fgv marks the copy as
	/// owned, so ReleaseResources closes it.
	/// </summary>
	public sprᩣ(byte[] data)
		: this(CreateStream(data), true)
	{
		fgv = true;
	}

	public sprᩣ(byte[] data, string password)
		: this(CreateStream(data), password)
	{
		ᜁ(password);
		fgv = true;
	}

	/// <summary>
	/// fgy is allocated before the null check, and the copy is taken before the source is disposed.
	/// LoadDocument then works only on the in-memory copy.
	/// </summary>
	private sprᩣ(Stream stream, bool disposeSource)
	{
		fgy = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream copy = CopyWithoutTrailingZeros(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		LoadDocument(copy);
	}

	/// <summary>
	/// The caller's stream is copied but never disposed here. fgv is set only after LoadDocument
	/// returns, and it makes ReleaseResources close the copy.
	/// </summary>
	public sprᩣ(Stream stream)
	{
		fgy = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream pdfSourceStream = CopyWithoutTrailingZeros(stream);
		LoadDocument(pdfSourceStream);
		fgv = true;
	}

	/// <summary>
	/// The password is stored in fgq before loading because ReadEncryption reads it. The stream is
	/// used as is, without a trimmed copy, and fgv stays false, so ReleaseResources does not close
	/// the caller's stream.
	/// </summary>
	public sprᩣ(Stream stream, string password)
	{
		fgy = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (password == null)
		{
			throw new ArgumentNullException("password");
		}
		fgq = password;
		LoadDocument(stream);
	}

	/// <summary>
	/// Releases with disposing false, which skips disposing render pages. The base method runs in
	/// finally even if the release throws.
	/// </summary>
	protected override void __n31947bfb9e0da96472aaac41()
	{
		try
		{
			ReleaseResources(false);
		}
		finally
		{
			base.__n31947bfb9e0da96472aaac41();
		}
	}

	/// <summary>
	/// A read-only file is opened for reading. Otherwise read/write access is tried with
	/// FileShare.Read, and reading alone is the fallback when that open throws an IOException.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException("The file does not exist.", "path");
		}
		FileInfo fileInfo = new FileInfo(path);
		bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
		{
			return fileInfo.OpenRead();
		}
		try
		{
			return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			return fileInfo.OpenRead();
		}
	}

	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// Saves into fgy first, then requires a writable fgr. For copied sources fgr is an expandable
	/// MemoryStream, so this check only fails for a file stream opened read-only.
	/// </summary>
	public void fhk()
	{
		Save(fgy);
		if (!fgr.CanWrite)
		{
			throw new PdfException("Saving a pdf document is error!");
		}
		spr᮶ writer = new spr᮶(fgr);
		try
		{
			// In incremental mode the writer gets the value of its own ᜅ() through ᜁ and only the
			// changes are written. Otherwise it starts at 0 and the whole document is saved into
			// fgr.
			if (FileStructure.IncrementalUpdate)
			{
				writer.ᜁ(writer.ᜅ());
				SaveDocument(writer);
			}
			else
			{
				writer.ᜁ(0L);
				Save(fgr);
			}
			// With a known path, all of fgr is read from position 0 and written to the file, which
			// is opened with FileMode.Open. The length is cast to int for a single Read.
			if (!string.IsNullOrEmpty(fhg))
			{
				FileStream fileStream = new FileStream(fhg, FileMode.Open, FileAccess.Write);
				try
				{
					int num = (int)fgr.Length;
					fgr.Position = 0L;
					byte[] array = new byte[num];
					fgr.Read(array, 0, num);
					fileStream.Write(array, 0, num);
					fileStream.Flush();
				}
				finally
				{
					((IDisposable)fileStream)?.Dispose();
				}
			}
		}
		finally
		{
			((IDisposable)writer)?.Dispose();
		}
	}

	/// <summary>
	/// Creates the form and registers it under AcroForm only if none is cached, so calling it twice
	/// has no further effect.
	/// </summary>
	public void fhl()
	{
		if (fgt == null)
		{
			fgt = new PdfFormWidget(CrossTable);
			Catalog.ᜁ("AcroForm", new zv(fgt));
			Catalog.ᜀ(fgt);
		}
	}

	/// <summary>
	/// Finds the named signature field and reads its signature dictionary from the
	/// TempOfPdfFormFieldWidget entry. When that entry is a zv, the dictionary is taken from its
	/// ᜅ() result. An empty name throws, and a form with no fields throws.
	/// </summary>
	internal override bool VerifySignature(string fieldName)
	{
		bool result = false;
		if (fieldName == null || fieldName == "")
		{
			throw new ArgumentException("Txt_fieldName");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField in the document!");
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField in the document!");
			}
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, fieldName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format("Get no signature field and signature paramaters from the file.", fieldName));
		}
		sprᝐ fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		try
		{
			sprᝐ signatureDictionary;
			if (fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") is zv)
			{
				signatureDictionary = (fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") as zv).ᜅ() as sprᝐ;
			}
			else
			{
				signatureDictionary = fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") as sprᝐ;
			}
			if (signatureDictionary == null)
			{
				return false;
			}
			// The covered bytes are read from fgr before the following field is looked at. Any
			// exception in this block, an invalid byte range included, is rethrown as
			// ArgumentException.
			ade byteRange = signatureDictionary.ᜈ("ByteRange") as ade;
			byte[] signedBytes = ReadByteRange(byteRange);
			PdfSignatureFieldWidget followingField = FindFollowingSignatureField(pdfFormWidget, fieldName);
			sprᝐ followingDictionary = (followingField != null) ? followingField.Dictionary : null;
			// If the next signature field has a V entry and a TU that differs from the requested
			// name, that field's ByteRange bytes are checked in place of this field's.
			if (followingDictionary != null && followingDictionary.ᜈ("V") != null && (followingDictionary.ᜈ("TU") as sprᩃ).ᜆ() != fieldName)
			{
				ade followingByteRange = followingDictionary.ᜈ("ByteRange") as ade;
				byte[] followingBytes = ReadByteRange(followingByteRange);
				result = ht.ᜀ(signatureDictionary).ᜀ(followingBytes);
			}
			else
			{
				result = ht.ᜀ(signatureDictionary).ᜀ(signedBytes);
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format("Field {0} isn't signature field", fieldName));
		}
		return result;
	}

	/// <summary>
	/// A field matches when its Signature name equals the requested name. Otherwise it matches when
	/// it has a Parent entry and its TU string equals the name.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
	{
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
			{
				continue;
			}
			sprᝐ dictionary = result.Dictionary;
			if (result.Signature != null && result.Signature.SignatureName == name)
			{
				return result;
			}
			if (dictionary != null && dictionary.ᜈ("Parent") != null && (dictionary.ᜈ("TU") as sprᩃ).ᜆ() == name)
			{
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true as soon as a signature field has a Kids array containing a dictionary whose
	/// Subtype is Widget. Failing that, it returns whether the AcroForm has a SigFlags entry, and
	/// false when there is no AcroForm.
	/// </summary>
	internal bool ᜎ()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField in the document!");
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField in the document!");
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			sprᝐ fieldDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!fieldDictionary.ᜆ("Kids"))
			{
				continue;
			}
			ade kids = sprᾡ.ᜂ(fieldDictionary.ᜈ("Kids")) as ade;
			foreach (sprᝐ kid in kids)
			{
				if (kid.ᜆ("Subtype") && (sprᾡ.ᜂ(kid.ᜈ("Subtype")) as sprᩃ).ᜆ() == "Widget")
				{
					return true;
				}
			}
		}
		sprᝐ acroForm = sprᾡ.ᜂ(Catalog.ᜈ("AcroForm")) as sprᝐ;
		if (acroForm == null)
		{
			return false;
		}
		return acroForm.ᜆ("SigFlags");
	}

	/// <summary>
	/// Uses the same Kids and Widget test as ᜎ, but removes each matching signature field from the
	/// form's field list. It then drops SigFlags from the AcroForm.
	/// </summary>
	internal void ᜑ()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField in the document!");
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField in the document!");
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			sprᝐ fieldDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!fieldDictionary.ᜆ("Kids"))
			{
				continue;
			}
			ade kids = sprᾡ.ᜂ(fieldDictionary.ᜈ("Kids")) as ade;
			foreach (sprᝐ kid in kids)
			{
				if (kid.ᜆ("Subtype") && (sprᾡ.ᜂ(kid.ᜈ("Subtype")) as sprᩃ).ᜆ() == "Widget")
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		sprᝐ acroForm = sprᾡ.ᜂ(Catalog.ᜈ("AcroForm")) as sprᝐ;
		if (acroForm.ᜆ("SigFlags"))
		{
			acroForm.ᜇ("SigFlags");
		}
	}

	/// <summary>
	/// Tries the TU-with-Parent match before the Signature name, the reverse of FindSignatureField.
	/// On a match it returns the next field cast to a signature field, or the match itself when it
	/// is last. For example, with fields [A signature, B text, C signature], asking for A returns
	/// null because B is not a signature field.
	/// </summary>
	private PdfSignatureFieldWidget FindFollowingSignatureField(PdfFormWidget form, string name)
	{
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
			{
				continue;
			}
			sprᝐ dictionary = result.Dictionary;
			bool matches = dictionary != null && dictionary.ᜈ("Parent") != null && (dictionary.ᜈ("TU") as sprᩃ).ᜆ() == name;
			if (!matches)
			{
				matches = result.Signature != null && result.Signature.SignatureName == name;
			}
			if (matches)
			{
				if (i != form.FieldsWidget.Count - 1)
				{
					return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Matches like FindFollowingSignatureField and returns ht's ᜄ() result for the first matching
	/// field. It returns null when no field matches, and any failure on a match becomes
	/// ArgumentException.
	/// </summary>
	internal byte[] ᜄ(string fieldName)
	{
		if (fieldName == null || fieldName == "")
		{
			throw new ArgumentException("Txt_fieldName");
		}
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField or corresponding singatrue field in the document!");
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			sprᝐ fieldDictionary = pdfSignatureFieldWidget.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary.ᜈ("Parent") != null && (fieldDictionary.ᜈ("TU") as sprᩃ).ᜆ() == fieldName;
			if (!matches)
			{
				matches = pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == fieldName;
			}
			if (!matches)
			{
				continue;
			}
			try
			{
				sprᝐ signatureDictionary;
				if (fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") is zv)
				{
					signatureDictionary = (fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") as zv).ᜅ() as sprᝐ;
				}
				else
				{
					signatureDictionary = fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") as sprᝐ;
				}
				return ht.ᜀ(signatureDictionary).ᜄ();
			}
			catch
			{
				throw new ArgumentException(string.Format("Field {0} isn't signature field", fieldName));
			}
		}
		return null;
	}

	/// <summary>
	/// Matches only by TU on fields with a Parent entry, with no Signature-name fallback. It
	/// returns the raw bytes of the signature dictionary's Contents string.
	/// </summary>
	internal byte[] ᜃ(string fieldName)
	{
		if (fieldName == null || fieldName == "")
		{
			throw new ArgumentException("Txt_fieldName");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("Exception of no existed PdfSignatureField or corresponding singatrue field in the document!");
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			sprᝐ fieldDictionary = pdfSignatureFieldWidget.Dictionary;
			if (fieldDictionary == null || fieldDictionary.ᜈ("Parent") == null || (fieldDictionary.ᜈ("TU") as sprᩃ).ᜆ() != fieldName)
			{
				continue;
			}
			try
			{
				sprᝐ signatureDictionary;
				if (fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") is zv)
				{
					signatureDictionary = (fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") as zv).ᜅ() as sprᝐ;
				}
				else
				{
					signatureDictionary = fieldDictionary.ᜈ("TempOfPdfFormFieldWidget") as sprᝐ;
				}
				return (signatureDictionary.ᜈ("Contents") as sprᩃ).ᜎ();
			}
			catch
			{
				throw new ArgumentException(string.Format("Field {0} isn't signature field", fieldName));
			}
		}
		return null;
	}

	/// <summary>
	/// ByteRange is read as offset/length pairs, and an odd last element is ignored. The first pass
	/// checks every pair against fgr's length, and the running total as well, before anything is
	/// allocated. For example, with a 400-byte source, [0, 100, 300, 50] gives 150 bytes: 0–99
	/// followed by 300–349.
	/// </summary>
	private byte[] ReadByteRange(ade byteRange)
	{
		long sourceLength = fgr.Length;
		long length = 0;
		for (int i = 0; i < byteRange.ᜈ() / 2; i++)
		{
			int offset = (byteRange.ᜂ(2 * i) as spr᜴).ᜀ();
			int count = (byteRange.ᜂ(2 * i + 1) as spr᜴).ᜀ();
			if (offset < 0 || count < 0 || (long)offset + count > sourceLength)
			{
				throw new PdfException("Invalid signature byte range.");
			}
			length += count;
			if (length > sourceLength)
			{
				throw new PdfException("Invalid signature byte range.");
			}
		}
		byte[] result = new byte[length];
		int position = 0;
		for (int i = 0; i < byteRange.ᜈ() / 2; i++)
		{
			int count = (byteRange.ᜂ(2 * i + 1) as spr᜴).ᜀ();
			ReadSourceBytes(result, (byteRange.ᜂ(2 * i) as spr᜴).ᜀ(), position, count);
			position += count;
		}
		return result;
	}

	/// <summary>
	/// Seeks to the offset and restores the previous position afterwards, so fgr's position is
	/// unchanged for other readers. The return value is the count actually read, which can be less
	/// than requested.
	/// </summary>
	private int ReadSourceBytes(byte[] buffer, int sourceOffset, int bufferOffset, int count)
	{
		long position = fgr.Position;
		fgr.Seek(sourceOffset, SeekOrigin.Begin);
		int result = fgr.Read(buffer, bufferOffset, count);
		fgr.Seek(position, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one and registers it through the catalog's ᜇ()
	/// and ᜁ() calls.
	/// </summary>
	public PdfAttachmentCollection fhm()
	{
		fha = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(fha);
		return fha;
	}

	/// <summary>
	/// Overwrites any existing Outlines entry with the new empty collection.
	/// </summary>
	public PdfBookmarkCollection ᜐ()
	{
		fgu = new PdfBookmarkCollection();
		Catalog.ᜁ("Outlines", new zv(fgu));
		return fgu;
	}

	/// <summary>
	/// ᜧ() runs before the rewrite decision. A rewrite happens when the current security state
	/// differs from the one loaded, or when a loaded encryptor reports nkv(), or incremental update
	/// is off, or the source header's version differs from FileStructure.Version. For example, a
	/// 1.4 file whose Version is set to 1.7 is rewritten.
	/// </summary>
	public override void Save(Stream stream)
	{
		spr᮶ writer = new spr᮶(stream);
		try
		{
			ᜧ();
			// ReadVersion is given false here so that reading a 1.2 header does not switch
			// incremental update off in the middle of a save.
			bool rewrite = Security.Enabled != fgs
				|| (fgs && Security.Encryptor.nkv())
				|| !FileStructure.IncrementalUpdate
				|| ReadVersion(false) != FileStructure.Version;
			if (!rewrite)
			{
				// Incremental path: the original bytes are copied unchanged and the changes are
				// appended after them.
				WriteOriginalData(writer);
				SaveDocument(writer);
			}
			else
			{
				// A new cross table is built from the old table's ᜉ() and ᜇ() values and attached
				// to this document for the write. The loaded table is restored in finally, so the
				// document keeps it even if saving throws.
				sprᾡ crossTable = CrossTable;
				base.ᜀ(new sprᾡ(crossTable.ᜉ(), crossTable.ᜇ()));
				CrossTable.ᜂ(this);
				try
				{
					SaveDocument(writer);
				}
				finally
				{
					base.ᜀ(crossTable);
				}
			}
		}
		finally
		{
			((IDisposable)writer)?.Dispose();
		}
	}

	/// <summary>
	/// The form is created only when there are fields to add, and each field is added against the
	/// given page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			fhl();
		}
		int i = 0;
		int count = fields.Count;
		for (; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.ᜀ(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ade> references)
	{
		return Pages.ᜀ(document, page, references);
	}

	/// <summary>
	/// Cached after the first call. When the trailer has no Info dictionary, the base class's
	/// information object is used and cached.
	/// </summary>
	[SpecialName]
	public override PdfDocumentInformation __n844e20388dd97f9e974f1348()
	{
		if (fgx != null)
		{
			return fgx;
		}
		sprᝐ trailer = CrossTable.ᜋ();
		sprᝐ infoDictionary = sprᾡ.ᜂ(trailer.ᜈ("Info")) as sprᝐ;
		if (infoDictionary == null)
		{
			fgx = base.DocumentInformation;
			return fgx;
		}
		fgx = new PdfDocumentInformation(infoDictionary, Catalog);
		return fgx;
	}

	/// <summary>
	/// Makes sure a form exists before returning it, so the result is the form fhl created when
	/// none existed before.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			fhl();
		}
		return Form;
	}

	public override void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// fgw makes a second release do nothing. Render pages are disposed only on the Dispose path.
	/// The source stream is closed only when fgv marks it as owned, but the stream, form, pages and
	/// bookmark references are always cleared.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (fgw)
		{
			return;
		}
		fgw = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				pz renderPage = page.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		if (fgv && fgr != null)
		{
			fgr.Close();
			fgr.Dispose();
		}
		fgr = null;
		fgt = null;
		MPages = null;
		fgu = null;
	}

	/// <summary>
	/// Sections are cleared and the base close runs before Dispose, which then releases the stream
	/// and cached objects.
	/// </summary>
	public override void Close(bool closeStream)
	{
		m_sections = null;
		base.Close(closeStream);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone copies field references, so the clone shares fgr, the cross table and the
	/// cached objects with this instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds a Nums array under the catalog's D entry as pairs of a start index and a
	/// page-number object, one pair per kid of the Pages dictionary. A null entry in fhd gets a
	/// default PdfPageNumber. For example, kids whose Nums arrays hold 3 and 2 items give [0,
	/// label0, 3, label1].
	/// </summary>
	internal void fhn()
	{
		sprᝐ pageLabels = Catalog.ᜈ("D") as sprᝐ;
		if (pageLabels == null)
		{
			pageLabels = new sprᝐ();
			Catalog.ᜀ("D", pageLabels);
		}
		ade nums = new ade();
		pageLabels.ᜀ("Nums", nums);
		dd pagesEntry = Catalog.ᜈ("Pages");
		sprᝐ pagesDictionary = CrossTable.ᜄ(pagesEntry) as sprᝐ;
		ade kids = pagesDictionary.ᜈ("Kids") as ade;
		int pageIndex = 0;
		for (int i = 0; i < kids.ᜈ(); i++)
		{
			PdfPageNumber pageNumber = fhd[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			nums.ᜃ(new spr᜴(pageIndex));
			zv kidReference = kids.ᜂ(i) as zv;
			sprᝐ kid = CrossTable.ᜄ(kidReference) as sprᝐ;
			ade kidPages = kid.ᜈ("Nums") as ade;
			pageIndex += kidPages.ᜈ();
			nums.ᜃ(((sprᶻ)pageNumber).ᜀ());
		}
	}

	[SpecialName]
	internal override bool __nb90eea43b1018d208bd0d121()
	{
		return fgs;
	}

	/// <summary>
	/// The order matters. fgr and the cross table must be in place before ReadEncryption, and the
	/// encryptor must be installed before the catalog is built. Document information needs the
	/// catalog's XMP, and the version is read from fgr's header.
	/// </summary>
	private void LoadDocument(Stream stream)
	{
		if (!stream.CanRead)
		{
			throw new ArgumentException("The stream must be readable and seekable.", "stream");
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException("The stream must be readable and seekable.", "stream");
		}
		fgr = stream;
		sprᵅ pdfStreamMarker = new sprᵅ();
		base.ᜀ(pdfStreamMarker);
		m_sections = new PdfSectionCollection(this);
		sprᾡ crossTable = new sprᾡ(stream);
		crossTable.ᜂ(this);
		base.ᜀ(crossTable);
		fgs = ReadEncryption();
		base.ᜀ(CreateCatalog());
		SyncDocumentInformation();
		ReadFileVersion();
		ReadMarkInfo();
		if (Catalog.ᜆ("D"))
		{
			dd flag = Catalog.ᜈ("D");
			if (flag is sprᱛ && (flag as sprᱛ).ᜃ())
			{
				ProcessRenderingFlag();
			}
		}
	}

	private void ProcessRenderingFlag()
	{
	}

	/// <summary>
	/// TaggedPdf is changed only when a MarkInfo dictionary with a Marked entry exists; otherwise
	/// it keeps its current value.
	/// </summary>
	private void ReadMarkInfo()
	{
		sprᝐ markInfo = CrossTable.ᜊ().ᜈ("MarkInfo") as sprᝐ;
		if (markInfo == null || !markInfo.ᜆ("Marked"))
		{
			return;
		}
		sprᱛ marked = markInfo.ᜈ("Marked") as sprᱛ;
		FileStructure.TaggedPdf = marked.ᜃ();
	}

	private void ReadFileVersion()
	{
		FileStructure.Version = ReadVersion(true);
	}

	/// <summary>
	/// Reads the token after the %PDF- header token. A missing header or an unlisted version
	/// defaults to 1.5, so "2.0" reads as 1.5.
	/// </summary>
	private PdfVersion ReadVersion(bool allowIncrementalChange)
	{
		PdfVersion result = PdfVersion.Version1_5;
		sprᮝ reader = new sprᮝ(fgr);
		reader.ᜀ(0L);
		string token = reader.ᜂ();
		if (!token.StartsWith("%PDF-"))
		{
			return result;
		}
		token = reader.ᜂ();
		if (token == null)
		{
			return result;
		}
		switch (token)
		{
		case "1.0":
			result = PdfVersion.Version1_0;
			break;
		case "1.1":
			result = PdfVersion.Version1_1;
			break;
		case "1.2":
			result = PdfVersion.Version1_2;
			// When allowed, a 1.2 header switches incremental update off, so the next Save takes
			// the rewrite path.
			if (allowIncrementalChange)
			{
				FileStructure.IncrementalUpdate = false;
			}
			break;
		case "1.3":
			result = PdfVersion.Version1_3;
			break;
		case "1.4":
			result = PdfVersion.Version1_4;
			break;
		case "1.5":
			result = PdfVersion.Version1_5;
			break;
		case "1.6":
			result = PdfVersion.Version1_6;
			break;
		case "1.7":
			result = PdfVersion.Version1_7;
			break;
		}
		return result;
	}

	/// <summary>
	/// Wraps the cross table's ᜊ() dictionary and records the pairing in PdfObjects before
	/// inspecting it.
	/// </summary>
	private sprₚ CreateCatalog()
	{
		sprₚ catalog = new sprₚ(this, CrossTable.ᜊ());
		PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
		InspectCatalog(catalog);
		return catalog;
	}

	/// <summary>
	/// Both the AcroForm and Metadata entries are read whether they appear directly or as a zv. The
	/// Metadata check is skipped when the AcroForm test has already set the flag.
	/// </summary>
	private void InspectCatalog(sprᝐ catalog)
	{
		if (catalog.ᜆ("AcroForm"))
		{
			sprᝐ acroForm;
			if (catalog.ᜈ("AcroForm") is zv)
			{
				acroForm = (catalog.ᜈ("AcroForm") as zv).ᜅ() as sprᝐ;
			}
			else
			{
				acroForm = catalog.ᜈ("AcroForm") as sprᝐ;
			}
			if (acroForm != null && (acroForm.ᜆ("XFA") || acroForm.ᜆ("Fields")))
			{
				ᜄ(true);
			}
		}
		if (ᜈ())
		{
			return;
		}
		if (!catalog.ᜆ("Metadata"))
		{
			return;
		}
		sprᝐ metadata;
		if (catalog.ᜈ("Metadata") is zv)
		{
			metadata = (catalog.ᜈ("Metadata") as zv).ᜅ() as sprᝐ;
		}
		else
		{
			metadata = catalog.ᜈ("Metadata") as sprᝐ;
		}
		if (metadata != null && (metadata.ᜆ("Filter") || metadata.ᜆ("DecodeParms")))
		{
			ᜄ(true);
		}
	}

	/// <summary>
	/// The Info entry is resolved whether it is a zv or not, and the method does nothing when no
	/// dictionary results. For encrypted documents with XMP, Info entries that already exist are
	/// overwritten with non-empty XMP values that differ from them; missing keys are not added.
	/// </summary>
	private void SyncDocumentInformation()
	{
		sprᝐ info = null;
		dd infoEntry = CrossTable.ᜋ().ᜈ("Info");
		if (infoEntry != null)
		{
			if (infoEntry is zv)
			{
				info = sprᾡ.ᜂ(infoEntry) as sprᝐ;
			}
			else
			{
				info = sprᾡ.ᜂ(new zv(infoEntry)) as sprᝐ;
			}
		}
		if (info == null)
		{
			return;
		}
		if (fgs && Catalog.ᜊ() != null)
		{
			XmpMetadata xmpMetadata = Catalog.ᜊ();
			if (info.ᜆ("Producer") && xmpMetadata.PDFSchema != null && xmpMetadata.PDFSchema.ᜅ() != string.Empty && xmpMetadata.PDFSchema.ᜅ() != (info.ᜈ("Producer") as sprᩃ).ᜆ())
			{
				info.ᜀ("Producer", new sprᩃ(xmpMetadata.PDFSchema.ᜅ()));
			}
			if (info.ᜆ("Author") && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ() != null && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ("Author") as sprᩃ).ᜆ())
			{
				info.ᜀ("Author", new sprᩃ(xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (info.ᜆ("Title") && xmpMetadata.DublinCoreSchema != null && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ("Title") as sprᩃ).ᜆ())
			{
				info.ᜀ("Title", new sprᩃ(xmpMetadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (info.ᜆ("Creator") && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.ᜌ() != string.Empty && xmpMetadata.BasicSchema.ᜌ() != (info.ᜈ("Creator") as sprᩃ).ᜆ())
			{
				info.ᜀ("Creator", new sprᩃ(xmpMetadata.BasicSchema.ᜌ()));
			}
			if (info.ᜆ("ModDate") && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.ᜅ().ToString() != string.Empty && xmpMetadata.BasicSchema.ᜅ().ToString() != (info.ᜈ("ModDate") as sprᩃ).ᜆ())
			{
				DateTime dateTime = xmpMetadata.BasicSchema.ᜅ();
				info.ᜀ("ModDate", new sprᩃ(dateTime.ToString("D20")));
			}
			if (info.ᜆ("CreationDate") && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.ᜋ().ToString() != string.Empty && xmpMetadata.BasicSchema.ᜋ().ToString() != (info.ᜈ("CreationDate") as sprᩃ).ᜆ())
			{
				DateTime dateTime = xmpMetadata.BasicSchema.ᜋ();
				info.ᜀ("CreationDate", new sprᩃ(dateTime.ToString("D20")));
			}
		}
		fgx = new PdfDocumentInformation(info, Catalog);
		PdfObjects.ᜀ(info, ((sprᶻ)fgx).ᜀ());
	}

	/// <summary>
	/// Returns false when there is no encrypt dictionary. A null password is tried as an empty
	/// string, which is how the stream constructors without a password open such files. The first
	/// element of the trailer ID array is used with the password.
	/// </summary>
	private bool ReadEncryption()
	{
		bool result = false;
		sprᝐ trailer = CrossTable.ᜋ();
		sprᝐ encryptDictionary = CrossTable.ᜇ();
		if (encryptDictionary == null)
		{
			return result;
		}
		if (fgq == null)
		{
			fgq = string.Empty;
		}
		dd idEntry = trailer.ᜈ("ID");
		if (idEntry == null)
		{
			throw new PdfDocumentException("Invalid password.");
		}
		ade ids = idEntry as ade;
		sprᩃ documentId = ids.ᜂ(0) as sprᩃ;
		result = true;
		aen encryption = new aen();
		if (encryptDictionary.ᜆ("EncryptMetadata"))
		{
			encryption.ᜁ((encryptDictionary.ᜈ("EncryptMetadata") as sprᱛ).ᜃ());
		}
		encryption.ᜁ(encryptDictionary);
		// A failed password check closes the document before throwing, so the partly loaded stream
		// is released. On success the encryptor is installed both in a new PdfSecurity and in the
		// cross table.
		if (!encryption.ᜀ(fgq, documentId))
		{
			Close(true);
			throw new PdfDocumentException("Failed to decrypt document using given password");
		}
		encryptDictionary.ᜃ(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryption;
		base.ᜀ(security);
		CrossTable.ᜀ(encryption);
		return result;
	}

	/// <summary>
	/// An AcroForm with a Fields entry is returned at once. Otherwise the AcroForm entry is
	/// resolved again when the catalog has one, and null is returned when it does not.
	/// </summary>
	private sprᝐ GetAcroFormDictionary()
	{
		sprₚ catalog = Catalog;
		sprᝐ formDictionary = sprᾡ.ᜂ(catalog.ᜈ("AcroForm")) as sprᝐ;
		ade fields = new ade();
		if (formDictionary != null && formDictionary.ᜆ("Fields"))
		{
			return formDictionary;
		}
		if (catalog.ᜆ("AcroForm") && fields.ᜈ() == 0)
		{
			formDictionary = sprᾡ.ᜂ(catalog.ᜈ("AcroForm")) as sprᝐ;
		}
		return formDictionary;
	}

	private sprᝐ GetNamesDictionary()
	{
		sprₚ catalog = Catalog;
		return sprᾡ.ᜂ(catalog.ᜈ("Names")) as sprᝐ;
	}

	/// <summary>
	/// The page label tree is rebuilt only after page numbers were added through the setter. The
	/// cross table is written before the trailer writer is handed to the base.
	/// </summary>
	private void SaveDocument(spr᮶ writer)
	{
		writer.ᜀ(this);
		if (fhe)
		{
			fhn();
		}
		CrossTable.ᜅ(writer);
		si trailerWriter = new si(writer);
		base.ᜀ(trailerWriter);
	}

	/// <summary>
	/// Copies all of fgr from position 0 into the writer, leaving fgr positioned at its end.
	/// </summary>
	private void WriteOriginalData(spr᮶ writer)
	{
		long length = fgr.Length;
		byte[] array = new byte[length];
		fgr.Position = 0L;
		fgr.Read(array, 0, (int)length);
		writer.ᜀ(array);
	}

	/// <summary>
	/// Reads the whole stream from position 0 and drops trailing zero bytes. For example, 10 bytes
	/// ending in three zeros give a 7-byte copy. The result is an expandable MemoryStream
	/// positioned at its end.
	/// </summary>
	private Stream CopyWithoutTrailingZeros(Stream stream)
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
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(array2, 0, array2.Length);
		array = null;
		array2 = null;
		return memoryStream;
	}
}
