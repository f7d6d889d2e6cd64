/*
 * Loads a PDF from a file path, byte array or stream into an in-memory copy, then reads its
 * cross-reference data, security state and catalog. Forms, bookmarks, attachments and conformance
 * level are built on demand from that catalog and cached in fields. Every constructor routes its
 * input through TrimTrailingZeros and Load, which keep the copy in jtt. Signature checks, version
 * detection and saving all read back from jtt, so it must stay open until ReleaseDocument runs.
 * Save either writes the original bytes followed by the document, or rewrites everything through a
 * temporary cross table and restores the original one afterwards.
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
using LanvoDex.Widget;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Returns jui, which CheckCatalogEntries sets to true while the catalog is being created
	/// during Load.
	/// </summary>
	internal bool IsDirty()
	{
		return jui;
	}

	internal void SetDirty(bool value)
	{
		jui = value;
	}

	/// <summary>
	/// The getter returns juf, while the setter appends to jug, so each assignment adds an entry
	/// rather than replacing one. The setter also sets juh, which makes WriteDocument call
	/// BuildPageTree on save.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return juf;
		}
		set
		{
			// jug is created on the first assignment, so BuildPageTree, which only runs when juh
			// is set, always finds it non-null.
			if (jug == null)
			{
				jug = new PdfPageNumberCollection();
			}
			juh = true;
			jug.Add(value);
		}
	}

	internal string Password()
	{
		return jue;
	}

	internal void SetPassword(string value)
	{
		jue = value;
	}

	/// <summary>
	/// Cached in jud. When GetAttachmentRoot finds nothing, CreateAttachments builds an empty
	/// collection and registers it; otherwise the existing dictionary is wrapped together with the
	/// cross table and handed to Catalog.ᜀ.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (jud == null)
			{
				ImageObjectStream root = GetAttachmentRoot();
				if (root == null)
				{
					CreateAttachments();
				}
				else
				{
					jud = new PdfAttachmentCollection(root, CrossTable);
					Catalog.ᜀ(jud);
				}
			}
			return jud;
		}
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept. The setter stores any other value as RGB, and the
	/// getter also reports RGB if juc holds anything else.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (juc == PdfColorSpace.RGB || juc == PdfColorSpace.CMYK || juc == PdfColorSpace.GrayScale)
			{
				return juc;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				juc = value;
				return;
			}
			juc = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Returns jum. Form reads it to decide whether a new form widget may be created and linked
	/// into a catalog that has none.
	/// </summary>
	public bool IsModified()
	{
		return jum;
	}

	public void SetModified(bool value)
	{
		jum = value;
	}

	/// <summary>
	/// Cached in jtv. With no dictionary from GetPageTree, a new widget is linked into the catalog
	/// only when IsModified is true. Otherwise jtv stays null and MergePageFields runs once,
	/// guarded by jtw, to collect fields from page annotations. The boolean entry is applied only
	/// when an existing dictionary was wrapped, and defaults to false when it is missing or not a
	/// PdfBoolean.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			int keyIndex = 17;
			if (jtv != null)
			{
				return jtv;
			}
			ImageObjectStream formDictionary = GetPageTree();
			if (formDictionary == null)
			{
				if (IsModified())
				{
					jtv = new PdfFormWidget(CrossTable);
					Catalog.ᜁ(PdfNamedAction.b("", keyIndex), (PdfObject)new PdfReference((k)jtv));
					Catalog.ᜀ(jtv);
				}
			}
			else
			{
				jtv = new PdfFormWidget(formDictionary, CrossTable);
				Catalog.ᜀ(jtv);
			}
			// jtw stops the page scan from repeating on every read when an earlier scan found no
			// fields.
			if (jtv == null && !jtw)
			{
				jtw = true;
				MergePageFields();
			}
			if (formDictionary == null || jtv == null)
			{
				return jtv;
			}
			if (formDictionary.ᜆ(PdfNamedAction.b("", keyIndex)) && formDictionary.ᜈ(PdfNamedAction.b("", keyIndex)) is PdfBoolean)
			{
				jtv.ᜄ((formDictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfBoolean).ᜃ());
			}
			else
			{
				jtv.ᜄ(false);
			}
			return jtv;
		}
	}

	/// <summary>
	/// Pages that are not PdfPageWidget are skipped. Each terminal annotation is passed to
	/// FieldsWidget.ᜀ of a scratch widget, and annotations that yield null are ignored. For a
	/// non-null field, jtv is created and registered on first need, then both the annotation and
	/// the field are added to it. If no annotation yields a field, jtv remains null.
	/// </summary>
	private void MergePageFields()
	{
		PdfFormWidget pdfFormWidget = new PdfFormWidget(CrossTable);
		PdfField pdfField = null;
		if (PdfPageBase.egj)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget pdfPageWidget = Pages[i] as PdfPageWidget;
			foreach (ImageObjectStream item in pdfPageWidget.TerminalAnnotation)
			{
				pdfField = pdfFormWidget.FieldsWidget.ᜀ(item);
				if (pdfField == null)
				{
					continue;
				}
				if (jtv == null)
				{
					jtv = new PdfFormWidget(CrossTable);
					Catalog.ᜀ(jtv);
				}
				jtv.TerminalFields.Add(item);
				jtv.FieldsWidget.ᜀ(pdfField);
			}
		}
	}

	/// <summary>
	/// Cached in jtx. When the catalog holds the entry, its dictionary is resolved through bji.ᜂ,
	/// wrapped, and ᜈ is called on it; otherwise CreateBookmarks builds an empty collection that is
	/// already linked into the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			int keyIndex = 2;
			if (jtx == null)
			{
				if (Catalog.ᜆ(PdfNamedAction.b("", keyIndex)))
				{
					ImageObjectStream treeNode = bji.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", keyIndex))) as ImageObjectStream;
					jtx = new PdfBookmarkCollection(treeNode, CrossTable);
					jtx.ᜈ();
				}
				else
				{
					jtx = CreateBookmarks();
				}
			}
			return jtx;
		}
	}

	/// <summary>
	/// Creates one cbu for this document on first call and returns that same instance afterwards.
	/// </summary>
	internal cbu GetStructureTree()
	{
		if (jun == null)
		{
			jun = new cbu(this);
		}
		return jun;
	}

	/// <summary>
	/// A non-None juk, whether set through the setter or found by an earlier read, is returned
	/// without scanning. Because None also marks "not yet computed", a document with no detected
	/// level is rescanned on every read.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			int keyIndex = 19;
			if (juk != PdfConformanceLevel.None)
			{
				return juk;
			}
			// The catalog entry may be a reference, so it is resolved before the array cast; a
			// missing entry leaves pdfArray null and goes straight to the XMP search.
			PdfObject entry = Catalog.ᜈ(PdfNamedAction.b("", keyIndex));
			if (entry is PdfReference)
			{
				entry = (entry as PdfReference).ᜅ();
			}
			PdfArray pdfArray = entry as PdfArray;
			if (pdfArray != null)
			{
				for (int i = 0; i < pdfArray.ᜊ(); i++)
				{
					// Array elements can be direct dictionaries or references to them, so both
					// forms are tried; elements that are neither are skipped.
					ImageObjectStream treeNode = pdfArray.ᜂ(i) as ImageObjectStream;
					if (treeNode == null && pdfArray.ᜂ(i) is PdfReference)
					{
						treeNode = (pdfArray.ᜂ(i) as PdfReference).ᜅ() as ImageObjectStream;
					}
					if (treeNode == null)
					{
						continue;
					}
					PdfName pdfName = treeNode.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfName;
					if (pdfName.ᜅ() == PdfNamedAction.b("", keyIndex))
					{
						juk = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (pdfName.ᜅ() == PdfNamedAction.b("", keyIndex) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
					{
						PdfString pdfString = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfString;
						if (pdfString.ᜆ() == PdfNamedAction.b("", keyIndex))
						{
							juk = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// When an array was present, its result is final unless it is Pdf_A1B. This includes
			// returning None without looking at XMP; only Pdf_A1B falls through to the metadata
			// check.
			if (pdfArray != null && juk != PdfConformanceLevel.Pdf_A1B)
			{
				return juk;
			}
			string prefix = PdfNamedAction.b("", keyIndex);
			string schema = PdfNamedAction.b("", keyIndex);
			// Walks the grandchildren of the XMP root. A node matches either through a pair of
			// attributes, or, when its inner XML contains the marker text, through a pair of child
			// elements. flag stops both loops at the first match.
			XmlElement xmlElement = DocumentInformation.XmpMetadata.Xmpmeta;
			bool flag = false;
			foreach (XmlNode xmlNode in xmlElement.ChildNodes)
			{
				foreach (XmlNode childNode in xmlNode.ChildNodes)
				{
					XmlAttribute xmlAttribute = childNode.Attributes[prefix];
					XmlAttribute xmlAttribute2 = childNode.Attributes[schema];
					if (xmlAttribute != null && xmlAttribute2 != null
						&& xmlAttribute.Value == PdfNamedAction.b("", keyIndex)
						&& xmlAttribute2.Value == PdfNamedAction.b("", keyIndex))
					{
						juk = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (!childNode.InnerXml.Contains(PdfNamedAction.b("", keyIndex)))
					{
						continue;
					}
					if (childNode[prefix] != null && childNode[prefix].InnerText == PdfNamedAction.b("", keyIndex)
						&& childNode[schema] != null && childNode[schema].InnerText == PdfNamedAction.b("", keyIndex))
					{
						juk = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (childNode[prefix] != null && childNode[prefix].InnerText == PdfNamedAction.b("", keyIndex)
						&& childNode[schema] != null && childNode[schema].InnerText == PdfNamedAction.b("", keyIndex))
					{
						juk = PdfConformanceLevel.Pdf_A1A;
						flag = true;
						break;
					}
					if (childNode[prefix] != null && childNode[prefix].InnerText == PdfNamedAction.b("", keyIndex)
						&& childNode[schema] != null && childNode[schema].InnerText == PdfNamedAction.b("", keyIndex))
					{
						juk = PdfConformanceLevel.Pdf_A2A;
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
				juk = PdfConformanceLevel.None;
			}
			return juk;
		}
		// Stores the value as given; assigning None makes the next read scan the document again.
		set
		{
			juk = value;
		}
	}

	/// <summary>
	/// The file stream is passed on with closeStream true, so its handle is released once the bytes
	/// are copied. jty marks the copy as owned so ReleaseDocument closes it, and juj keeps the path
	/// for SaveToFile.
	/// </summary>
	public LoadedPdfDocument(string filePath)
		: this(OpenFile(filePath), true)
	{
		jty = true;
		juj = filePath;
	}

	/// <summary>
	/// The delegated constructor stores the password in jts for Load; SetPassword keeps it in jue
	/// for Password.
	/// </summary>
	public LoadedPdfDocument(string filePath, string password)
		: this(OpenFile(filePath), password, true)
	{
		jty = true;
		SetPassword(password);
		juj = filePath;
	}

	/// <summary>
	/// The byte array is wrapped in a MemoryStream, passed on with closeStream true, and disposed
	/// after trimming.
	/// </summary>
	public LoadedPdfDocument(byte[] data)
		: this(OpenBytes(data), true)
	{
		jty = true;
	}

	/// <summary>
	/// Delegates to the public stream-and-password constructor, so a null password throws
	/// ArgumentNullException before anything is loaded.
	/// </summary>
	public LoadedPdfDocument(byte[] data, string password)
		: this(OpenBytes(data), password)
	{
		SetPassword(password);
		jty = true;
	}

	/// <summary>
	/// jub is the scratch stream that SaveToFile writes into when it cannot update jtt in place.
	/// The trimmed copy is taken before the source is disposed, so disposing it does not affect the
	/// loaded data.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, bool closeStream)
	{
		jub = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		Load(trimmed);
	}

	/// <summary>
	/// jts must hold the password before Load, because Load passes it by reference to Security.ᜀ.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, string password, bool closeStream)
	{
		jub = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		jts = password;
		Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is copied and never disposed here. jty is set only after Load returns,
	/// so a failed load leaves it false.
	/// </summary>
	public LoadedPdfDocument(Stream stream)
	{
		jub = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
		jty = true;
	}

	/// <summary>
	/// The password is stored before trimming and loading. jty is left false here, so
	/// ReleaseDocument does not close jtt for documents opened this way.
	/// </summary>
	public LoadedPdfDocument(Stream stream, string password)
	{
		jub = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		jts = password;
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
	}

	/// <summary>
	/// Runs with disposing false, which skips the page render objects and only releases the streams
	/// and cached fields.
	/// </summary>
	~LoadedPdfDocument()
	{
		ReleaseDocument(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException.
	/// Read-only files go straight to OpenRead. Other files are opened for reading with
	/// FileShare.Read, and an IOException falls back to OpenRead.
	/// </summary>
	private static Stream OpenFile(string filePath)
	{
		int keyIndex = 17;
		if (filePath == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", keyIndex));
		}
		if (!File.Exists(filePath))
		{
			throw new ArgumentException(PdfNamedAction.b("", keyIndex), PdfNamedAction.b("", keyIndex));
		}
		FileInfo fileInfo = new FileInfo(filePath);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (flag)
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
	/// The MemoryStream wraps the caller's array; TrimTrailingZeros then copies the bytes into a
	/// separate stream.
	/// </summary>
	private static Stream OpenBytes(byte[] data)
	{
		int keyIndex = 11;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", keyIndex));
		}
		Stream result = new MemoryStream(data);
		return result;
	}

	/// <summary>
	/// jtt must be writable or a PdfException is thrown.
	/// </summary>
	public void SaveToFile()
	{
		int keyIndex = 11;
		jtt.Position = 0L;
		if (!jtt.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", keyIndex));
		}
		using (PdfWriter writer = new PdfWriter(jtt))
		{
			// An in-place update needs four things: the current encryption state must equal the
			// loaded one in jtu, an encrypted document's encryptor must return false from vfr,
			// IncrementalUpdate must be on, and jtt must be writable.
			bool incremental = Security.Enabled == jtu
				&& (!jtu || !Security.Encryptor.vfr())
				&& FileStructure.IncrementalUpdate
				&& jtt.CanWrite;
			if (incremental)
			{
				writer.ᜁ(0L);
				Save(jtt);
				return;
			}
			// Without an in-place update the document is saved into jub. When juj holds a path,
			// the bytes of jtt from position 0 are then written to that file.
			Save((Stream)jub);
			if (string.IsNullOrEmpty(juj))
			{
				return;
			}
			using (FileStream fileStream = new FileStream(juj, FileMode.Open, FileAccess.Write))
			{
				int length = (int)jtt.Length;
				jtt.Position = 0L;
				byte[] array = new byte[length];
				jtt.Read(array, 0, length);
				fileStream.Write(array, 0, length);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing when jtv already exists. Otherwise it creates a widget, stores a reference to
	/// it in the catalog, and registers it through Catalog.ᜀ.
	/// </summary>
	public void EnsureFormWidget()
	{
		int keyIndex = 15;
		if (jtv == null)
		{
			jtv = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", keyIndex), (PdfObject)new PdfReference((k)jtv));
			Catalog.ᜀ(jtv);
		}
	}

	/// <summary>
	/// Throws for a null or empty name, for a form without fields, and for an unknown name. The
	/// field's signature dictionary is resolved, the bytes covered by its range array are gathered,
	/// and the ᜀ result of the object from tp.ᜀ(dictionary) gives the initial outcome. Any
	/// exception raised inside becomes an ArgumentException naming the signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		int keyIndex = 6;
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", keyIndex));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", keyIndex));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", keyIndex), signatureName));
		}
		ImageObjectStream fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		bool isVerified;
		try
		{
			ImageObjectStream dictionary;
			if (fieldDictionary.ᜈ(PdfNamedAction.b("", keyIndex)) is PdfReference)
			{
				dictionary = (fieldDictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfReference).ᜅ() as ImageObjectStream;
			}
			else
			{
				dictionary = fieldDictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as ImageObjectStream;
			}
			// A field without a resolvable signature dictionary reports false rather than
			// throwing.
			if (dictionary == null)
			{
				isVerified = false;
			}
			else
			{
				PdfArray byteRange = dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfArray;
				byte[] signatureContents = ReadSignedBytes(byteRange);
				bool flag = tp.ᜀ(dictionary).ᜀ(signatureContents);
				if (flag)
				{
					// A positive result stands only if the last range ends exactly at the document
					// length. For example, ranges [0 100 200 50] end at 250, so a 260-byte jtt
					// with extra appended bytes fails.
					int coveredLength = 0;
					if (byteRange.ᜊ() >= 2)
					{
						int start = (byteRange.ᜂ(byteRange.ᜊ() - 2) as PdfNumber).ᜀ();
						int length = (byteRange.ᜂ(byteRange.ᜊ() - 1) as PdfNumber).ᜀ();
						coveredLength = start + length;
					}
					if (jtt.Length != coveredLength)
					{
						flag = false;
					}
				}
				isVerified = flag;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", keyIndex), signatureName));
		}
		return isVerified;
	}

	/// <summary>
	/// Negates VerifySignature, so its exceptions reach the caller unchanged.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Returns the first signature field whose Signature.SignatureName equals the name, or whose
	/// string entry equals it. Non-signature fields are skipped, and null means no match.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		int keyIndex = 11;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			ImageObjectStream dictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
			if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) == null)
			{
				continue;
			}
			if ((dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfString).ᜆ() == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return null;
	}

	/// <summary>
	/// Throws when the form has no fields. Returns true at the first dictionary in a signature
	/// field's array whose string entry matches the marker. Otherwise the answer depends on whether
	/// a catalog dictionary holds a key, and is false when that dictionary is absent.
	/// </summary>
	internal bool HasSignedFields()
	{
		int keyIndex = 6;
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", keyIndex));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			ImageObjectStream dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
			{
				continue;
			}
			PdfArray pdfArray = bji.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", keyIndex))) as PdfArray;
			foreach (ImageObjectStream treeNode in pdfArray)
			{
				if (!treeNode.ᜆ(PdfNamedAction.b("", keyIndex)))
				{
					continue;
				}
				if ((bji.ᜂ(treeNode.ᜈ(PdfNamedAction.b("", keyIndex))) as PdfString).ᜆ() == PdfNamedAction.b("", keyIndex))
				{
					return true;
				}
			}
		}
		ImageObjectStream catalogEntry = bji.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", keyIndex))) as ImageObjectStream;
		if (catalogEntry == null)
		{
			return false;
		}
		return catalogEntry.ᜆ(PdfNamedAction.b("", keyIndex));
	}

	/// <summary>
	/// Uses the same match as HasSignedFields, removing each matching signature field from
	/// FieldsWidget. It then deletes the key from the catalog dictionary when that key is present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		int keyIndex = 13;
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", keyIndex));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			ImageObjectStream dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
			{
				continue;
			}
			PdfArray pdfArray = bji.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", keyIndex))) as PdfArray;
			foreach (ImageObjectStream treeNode in pdfArray)
			{
				if (!treeNode.ᜆ(PdfNamedAction.b("", keyIndex)))
				{
					continue;
				}
				if ((bji.ᜂ(treeNode.ᜈ(PdfNamedAction.b("", keyIndex))) as PdfString).ᜆ() != PdfNamedAction.b("", keyIndex))
				{
					continue;
				}
				pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
			}
		}
		ImageObjectStream catalogEntry = bji.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", keyIndex))) as ImageObjectStream;
		if (catalogEntry.ᜆ(PdfNamedAction.b("", keyIndex)))
		{
			catalogEntry.ᜇ(PdfNamedAction.b("", keyIndex));
		}
	}

	/// <summary>
	/// Returns null when no signature dictionary matches, when the entry is a cbq, or when reading
	/// throws; otherwise returns the ᜄ bytes of tp.ᜀ(dictionary).
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		int keyIndex = 12;
		byte[] array;
		ImageObjectStream dictionary = FindSignatureDictionary(signatureName);
		if (dictionary == null)
		{
			return null;
		}
		try
		{
			PdfObject entry = dictionary.ᜈ(PdfNamedAction.b("", keyIndex));
			if (entry is cbq)
			{
				array = null;
			}
			else
			{
				array = tp.ᜀ(dictionary).ᜄ();
			}
		}
		catch
		{
			return null;
		}
		return array;
	}

	/// <summary>
	/// Returns null for an unknown name, but a matching dictionary whose entry cannot be read as a
	/// PdfString throws ArgumentException.
	/// </summary>
	internal byte[] GetSignatureData(string signatureName)
	{
		int keyIndex = 4;
		byte[] array;
		ImageObjectStream dictionary = FindSignatureDictionary(signatureName);
		if (dictionary == null)
		{
			return null;
		}
		try
		{
			array = (dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfString).ᜎ();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", keyIndex), signatureName));
		}
		return array;
	}

	/// <summary>
	/// Unlike FindSignatureField, the match here uses only the field dictionary's string entry, not
	/// Signature.SignatureName. The result is the dictionary the field points to, whether it is
	/// stored directly or by reference.
	/// </summary>
	internal ImageObjectStream FindSignatureDictionary(string signatureName)
	{
		int keyIndex = 1;
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", keyIndex));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", keyIndex));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			ImageObjectStream dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) == null)
			{
				continue;
			}
			if ((dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfString).ᜆ() != signatureName)
			{
				continue;
			}
			if (dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) is PdfReference)
			{
				return (dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfReference).ᜅ() as ImageObjectStream;
			}
			return dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as ImageObjectStream;
		}
		return null;
	}

	/// <summary>
	/// The array is read as start/length pairs, and a trailing odd element is ignored. The first
	/// pass throws ArgumentOutOfRangeException for negative values, for a pair reaching past jtt,
	/// or for a total longer than jtt. For example, [0 100 200 50] on a 300-byte stream passes and
	/// sizes the buffer at 150 bytes.
	/// </summary>
	private byte[] ReadSignedBytes(PdfArray byteRange)
	{
		long streamLength = jtt.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.ᜊ() / 2; i++)
		{
			int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
			int count = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
			if (start < 0 || count < 0 || (long)start + count > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += count;
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		int length = (int)total;
		byte[] array = new byte[length];
		length = 0;
		// With two pairs, the first range fills offsets 0 to 99 and the second is read from
		// position 200 into offset 100.
		for (int j = 0; j < byteRange.ᜊ() / 2; j++)
		{
			ReadAt(array, (byteRange.ᜂ(2 * j) as PdfNumber).ᜀ(), length, (byteRange.ᜂ(2 * j + 1) as PdfNumber).ᜀ());
			length = (byteRange.ᜂ(2 * j + 1) as PdfNumber).ᜀ();
		}
		return array;
	}

	/// <summary>
	/// Saves and restores jtt's position so reads made elsewhere are not disturbed. Returns the
	/// byte count from Stream.Read, which can be less than count.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long previousPosition = jtt.Position;
		jtt.Seek(position, SeekOrigin.Begin);
		int result = jtt.Read(buffer, offset, count);
		jtt.Seek(previousPosition, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces jud with an empty collection, calling Catalog.ᜇ before handing the collection to
	/// Catalog.ᜁ().ᜀ.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		jud = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(jud);
		return jud;
	}

	/// <summary>
	/// Replaces jtx with an empty collection and stores a reference to it in the catalog under the
	/// key.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		int keyIndex = 12;
		jtx = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", keyIndex), (PdfObject)new PdfReference((k)jtx));
		return jtx;
	}

	/// <summary>
	/// ᜪ runs before either path. The incremental path uses the same conditions as SaveToFile,
	/// except that the version detected from jtt must equal FileStructure.Version. It copies the
	/// original bytes to the writer and sets jul before writing the document after them.
	/// </summary>
	public override void Save(Stream stream)
	{
		int keyIndex = 10;
		using (PdfWriter writer = new PdfWriter(stream))
		{
			ᜪ();
			bool incremental = Security.Enabled == jtu
				&& (!jtu || !Security.Encryptor.vfr())
				&& FileStructure.IncrementalUpdate
				&& DetectVersion(false) == FileStructure.Version;
			if (incremental)
			{
				CopyOriginal(writer);
				jul = true;
				WriteDocument(writer);
				return;
			}
			// Full rewrite: a new bji built from the current table's ᜉ and ᜇ temporarily replaces
			// it, and entries of the old ᜋ dictionary whose lower-cased key matches are copied
			// into the new one.
			bji crossTable = CrossTable;
			base.ᜀ(new bji(crossTable.ᜉ(), crossTable.ᜇ()));
			CrossTable.ᜂ((PdfDocumentBase)this);
			if (crossTable.ᜋ() != null)
			{
				foreach (KeyValuePair<PdfName, PdfObject> pair in crossTable.ᜋ().hnn())
				{
					if (pair.Key == null)
					{
						continue;
					}
					if (pair.Key.ᜅ().ToLower() == PdfNamedAction.b("", keyIndex))
					{
						CrossTable.ᜋ().hnn().Add(pair.Key, pair.Value);
					}
				}
			}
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

	/// <summary>
	/// A form is created only when there is at least one field. With an empty list, the
	/// short-circuit skips even reading Form. Each field is added together with its target page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			EnsureFormWidget();
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.ᜀ(field, page);
		}
	}

	/// <summary>
	/// Delegates entirely to Pages.ᜀ with the same three arguments.
	/// </summary>
	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
	{
		return Pages.ᜀ(document, page, references);
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			return base.DocumentInformation;
		}
	}

	/// <summary>
	/// Guarantees a non-null result by calling EnsureFormWidget whenever Form is not a
	/// PdfFormWidget.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}

	/// <summary>
	/// Releases page render objects as well as streams, then suppresses the finalizer since nothing
	/// is left for it to do.
	/// </summary>
	public override void Dispose()
	{
		ReleaseDocument(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The cast still dispatches to the override above, so both Dispose routes share one release
	/// path.
	/// </summary>
	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// jtz makes the release run only once, whether it comes from Dispose, Close or the finalizer.
	/// Page render objects are disposed only when disposing is true. jtt is closed only when jty
	/// marks it as owned, while jub is always closed. Afterwards the cached fields are null, so
	/// members that read jtt can no longer work.
	/// </summary>
	private void ReleaseDocument(bool disposing)
	{
		if (jtz)
		{
			return;
		}
		jtz = true;
		if (disposing)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = Pages[i];
				aqf renderPage = pdfPageBase.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		if (jty && jtt != null)
		{
			jtt.Close();
			jtt.Dispose();
		}
		if (jub != null)
		{
			jub.Close();
			jub = null;
		}
		jtt = null;
		jtv = null;
		MPages = null;
		jtx = null;
	}

	/// <summary>
	/// Clears the sections and calls the base Close before Dispose; if already released,
	/// ReleaseDocument returns at once.
	/// </summary>
	public override void Close(bool release)
	{
		m_sections = null;
		base.Close(release);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone copies field values only, so the clone shares jtt, jub and every cached
	/// collection with this document.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Makes sure the catalog has a labels dictionary and puts a fresh array in it. For each kid of
	/// the pages root, the array gets the running start number followed by the ᜀ object of jug's
	/// entry for that kid, or a default PdfPageNumber when the entry is null.
	/// </summary>
	internal void BuildPageTree()
	{
		int keyIndex = 10;
		ImageObjectStream labels = Catalog.ᜈ(PdfNamedAction.b("", keyIndex)) as ImageObjectStream;
		if (labels == null)
		{
			labels = new ImageObjectStream();
			Catalog.ᜀ(PdfNamedAction.b("", keyIndex), (PdfObject)labels);
		}
		PdfArray pdfArray = new PdfArray();
		labels.ᜀ(PdfNamedAction.b("", keyIndex), (PdfObject)pdfArray);
		PdfObject pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", keyIndex));
		ImageObjectStream pages = CrossTable.ᜄ(pagesEntry) as ImageObjectStream;
		PdfArray kids = pages.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfArray;
		int startNumber = 0;
		for (int i = 0; i < kids.ᜊ(); i++)
		{
			PdfPageNumber pdfPageNumber = jug[i];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			pdfArray.ᜃ((PdfObject)new PdfNumber(startNumber));
			PdfReference kidReference = kids.ᜂ(i) as PdfReference;
			ImageObjectStream kid = CrossTable.ᜄ((PdfObject)kidReference) as ImageObjectStream;
			PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfArray;
			// The start advances by the size of the kid's array; kids holding 3 and 2 entries give
			// starts 0 and 3.
			startNumber += kidPages.ᜊ();
			pdfArray.ᜃ(((k)pdfPageNumber).ᜀ());
		}
	}

	/// <summary>
	/// Reflects jtu, the result of Security.ᜀ during Load.
	/// </summary>
	internal override bool IsEncrypted
	{
		get
		{
			return jtu;
		}
	}

	/// <summary>
	/// Throws unless the stream can both read and seek. The cross table must be installed before
	/// Security.ᜀ is queried with jts. The catalog, file version and tagged flag all read through
	/// CrossTable and Catalog, so they must come after it.
	/// </summary>
	private void Load(Stream stream)
	{
		int keyIndex = 7;
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", keyIndex), PdfNamedAction.b("", keyIndex));
		}
		jtt = stream;
		sprᩎ securityHandler = new sprᩎ();
		base.ᜀ(securityHandler);
		m_sections = new PdfSectionCollection(this);
		bji crossTable = new bji(stream, (PdfDocumentBase)this);
		// When ᜍ is false, a bc built over the stream supplies a dictionary keyed by long, which
		// is passed back to crossTable.ᜌ().ᜀ before the table is installed.
		if (!crossTable.ᜌ().ᜍ)
		{
			bc xRefTable = new bc(stream, crossTable.ᜌ());
			Dictionary<long, av.ba> dictionary = xRefTable.ᜀ();
			crossTable.ᜌ().ᜀ(dictionary, crossTable);
		}
		base.ᜀ(crossTable);
		jtu = Security.ᜀ(ref jts);
		base.ᜀ(CreateCatalog());
		LoadFileVersion();
		ReadTaggedFlag();
	}

	/// <summary>
	/// FileStructure.TaggedPdf is changed only when the dictionary exists and holds the key;
	/// otherwise it keeps its current value.
	/// </summary>
	private void ReadTaggedFlag()
	{
		int keyIndex = 16;
		ImageObjectStream dictionary = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", keyIndex)) as ImageObjectStream;
		if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
		{
			PdfBoolean flag = dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfBoolean;
			FileStructure.TaggedPdf = flag.ᜃ();
		}
	}

	/// <summary>
	/// LoadFile is true only while DetectVersion runs, and detecting with loading true can switch
	/// IncrementalUpdate off.
	/// </summary>
	private void LoadFileVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = DetectVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// The default is Version1_5. If the first string read from jtt position 0 does not start with
	/// the expected prefix, or the second is null, the default is returned. A catalog version
	/// entry, prefixed, replaces the second string when the latter compares lower under
	/// string.Compare.
	/// </summary>
	private PdfVersion DetectVersion(bool loading)
	{
		int keyIndex = 10;
		PdfVersion result = PdfVersion.Version1_5;
		PdfReader reader = new PdfReader(jtt);
		reader.ᜁ(0L);
		string text = reader.ᜂ();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", keyIndex)))
		{
			PdfObject entry = Catalog.ᜈ(PdfNamedAction.b("", keyIndex));
			if (entry is PdfReference)
			{
				entry = (entry as PdfReference).ᜅ();
			}
			catalogVersion = PdfNamedAction.b("", keyIndex) + (entry as PdfName).ᜅ();
		}
		if (!text.StartsWith(PdfNamedAction.b("", keyIndex)))
		{
			return result;
		}
		text = reader.ᜂ();
		if (text == null)
		{
			return result;
		}
		if (catalogVersion != string.Empty && string.Compare(text, catalogVersion) < 0)
		{
			text = catalogVersion;
		}
		// The eight keys map to indexes 0 to 7, which the switch turns into Version1_0 through
		// Version1_7. The table is built once and then shared through the static
		// AlignmentKeywordCache.wiy; unknown text keeps the default.
		if (AlignmentKeywordCache.wiy == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 0);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 1);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 2);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 3);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 4);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 5);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 6);
			dictionary.Add(PdfNamedAction.b("", keyIndex), 7);
			AlignmentKeywordCache.wiy = dictionary;
		}
		int num;
		if (!AlignmentKeywordCache.wiy.TryGetValue(text, out num))
		{
			return result;
		}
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
			// A version of 1.2 switches off incremental updates, but only during loading, so later
			// calls from Save leave the setting alone.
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
		return result;
	}

	/// <summary>
	/// Wraps the cross table's ᜊ dictionary in a cbt and registers the pair with PdfObjects.ᜀ.
	/// CheckCatalogEntries runs before returning, so jui is already set when Load finishes.
	/// </summary>
	private cbt CreateCatalog()
	{
		cbt catalog = new cbt(this, CrossTable.ᜊ());
		PdfObjects.ᜀ((PdfObject)CrossTable.ᜊ(), (PdfObject)catalog);
		CheckCatalogEntries(catalog);
		return catalog;
	}

	/// <summary>
	/// Two checks each accept the entry either as a reference or as a direct dictionary, and set
	/// jui when the inner keys are present. The second check is skipped once the first has marked
	/// the document. Nothing here clears the flag.
	/// </summary>
	private void CheckCatalogEntries(ImageObjectStream catalog)
	{
		int keyIndex = 0;
		if (catalog.ᜆ(PdfNamedAction.b("", keyIndex)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", keyIndex)) is PdfReference)
			{
				PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfReference;
				ImageObjectStream dictionary = reference.ᜅ() as ImageObjectStream;
				if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
				{
					SetDirty(true);
				}
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", keyIndex)) is ImageObjectStream)
			{
				ImageObjectStream dictionary = catalog.ᜈ(PdfNamedAction.b("", keyIndex)) as ImageObjectStream;
				if (dictionary.ᜆ(PdfNamedAction.b("", keyIndex)) || dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
				{
					SetDirty(true);
				}
			}
		}
		if (IsDirty())
		{
			return;
		}
		if (!catalog.ᜆ(PdfNamedAction.b("", keyIndex)))
		{
			return;
		}
		if (catalog.ᜈ(PdfNamedAction.b("", keyIndex)) is PdfReference)
		{
			PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfReference;
			ImageObjectStream dictionary = reference.ᜅ() as ImageObjectStream;
			if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", keyIndex)) || dictionary.ᜆ(PdfNamedAction.b("", keyIndex))))
			{
				SetDirty(true);
			}
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", keyIndex)) is ImageObjectStream)
		{
			ImageObjectStream dictionary = catalog.ᜈ(PdfNamedAction.b("", keyIndex)) as ImageObjectStream;
			if (dictionary.ᜆ(PdfNamedAction.b("", keyIndex)) || dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
			{
				SetDirty(true);
			}
		}
	}

	/// <summary>
	/// Form uses this result as its form dictionary. fields starts as an empty array, so a missing
	/// dictionary or key gives a count of 0; then, if the catalog holds the other key, that entry's
	/// dictionary is returned instead.
	/// </summary>
	internal ImageObjectStream GetPageTree()
	{
		int keyIndex = 0;
		cbt catalog = Catalog;
		ImageObjectStream dictionary = bji.ᜂ(catalog.ᜈ(PdfNamedAction.b("", keyIndex))) as ImageObjectStream;
		PdfArray fields = new PdfArray();
		if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", keyIndex)))
		{
			fields = dictionary.ᜈ(PdfNamedAction.b("", keyIndex)) as PdfArray;
		}
		if (catalog.ᜆ(PdfNamedAction.b("", keyIndex)) && fields.ᜊ() == 0)
		{
			dictionary = bji.ᜂ(catalog.ᜈ(PdfNamedAction.b("", keyIndex))) as ImageObjectStream;
		}
		return dictionary;
	}

	/// <summary>
	/// Returns the catalog entry passed through bji.ᜂ, or null when the result is not a dictionary.
	/// </summary>
	private ImageObjectStream GetAttachmentRoot()
	{
		int keyIndex = 9;
		cbt catalog = Catalog;
		return bji.ᜂ(catalog.ᜈ(PdfNamedAction.b("", keyIndex))) as ImageObjectStream;
	}

	/// <summary>
	/// writer.ᜀ receives the document first. The page-number array is rebuilt only if PageNumber
	/// was assigned. The cross table is then written, and finally a sprᬤ made from the writer is
	/// handed to base.ᜀ.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ((PdfDocumentBase)this);
		if (juh)
		{
			BuildPageTree();
		}
		CrossTable.ᜅ(writer);
		sprᬤ trailer = new sprᬤ(writer);
		base.ᜀ(trailer);
	}

	/// <summary>
	/// Reads the whole of jtt with a single Read call into an array of its length and leaves jtt
	/// positioned at its end.
	/// </summary>
	private void CopyOriginal(PdfWriter writer)
	{
		long length = jtt.Length;
		byte[] array = new byte[length];
		jtt.Position = 0L;
		jtt.Read(array, 0, (int)length);
		writer.ᜀ(array);
	}

	/// <summary>
	/// Reads the whole stream from its start and drops trailing zero bytes. For example, a 10-byte
	/// stream whose last 3 bytes are zero yields a 7-byte copy. The returned MemoryStream is left
	/// positioned at its end.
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
