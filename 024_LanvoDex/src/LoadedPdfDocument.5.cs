/*
 * Opens a PDF from a path, byte array or stream and exposes its forms, bookmarks, attachments,
 * signatures, conformance level and version, then writes it back out. Each constructor trims
 * trailing zero bytes into an in-memory copy and hands it to Load. Load builds the cross-reference
 * resolver, runs security setup, wraps the catalog and reads the file version, in that order. Most
 * getters build their wrapper on first call and cache it in a field. Save appends an incremental
 * update after the original bytes when encryption, incremental mode and version are unchanged;
 * otherwise it writes the whole document through a temporary resolver.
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
	/// Built on first use by GetFileVersion and shared by every instance: eight keys, each mapped
	/// to an index 0 to 7 that the switch there turns into Version1_0 through Version1_7.
	/// </summary>
	private static Dictionary<string, int> s_versionIndices;

	internal bool GetHasPendingChanges()
	{
		return this.m_hasPendingChanges;
	}

	internal void SetHasPendingChanges(bool A_0)
	{
		this.m_hasPendingChanges = A_0;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return this.m_pageNumber;
	}

	/// <summary>
	/// Appends the label to m_pageNumbers instead of replacing a single value, and sets
	/// m_pageNumbersChanged so that WriteDocument calls RegisterPageReferences on the next save.
	/// </summary>
	public override void SetPageNumber(PdfPageNumber A_0)
	{
		if (this.m_pageNumbers == null)
		{
			this.m_pageNumbers = new PdfPageNumberCollection();
		}
		this.m_pageNumbersChanged = true;
		this.m_pageNumbers.Add(A_0);
	}

	internal string GetFileTitle()
	{
		return this.m_fileTitle;
	}

	internal void SetFileTitle(string A_0)
	{
		this.m_fileTitle = A_0;
	}

	/// <summary>
	/// Built once and cached. If the catalog has no usable names dictionary,
	/// CreateAttachmentCollection makes an empty collection and attaches it to new catalog names;
	/// otherwise the existing entries are wrapped and registered with the catalog.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (this.m_attachments == null)
		{
			IWritableDictionary namesDictionary = this.GetNamesDictionary();
			if (namesDictionary == null)
			{
				this.CreateAttachmentCollection();
			}
			else
			{
				this.m_attachments = new PdfAttachmentCollection(namesDictionary, this.CrossTable);
				this.Catalog.Register(this.m_attachments);
			}
		}
		return this.m_attachments;
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept. Any other stored value reads back as RGB, and the
	/// setter below stores RGB for anything else, so both sides agree.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (this.m_colorSpace == PdfColorSpace.RGB || this.m_colorSpace == PdfColorSpace.CMYK || this.m_colorSpace == PdfColorSpace.GrayScale)
		{
			return this.m_colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	public override void SetColorSpace(PdfColorSpace A_0)
	{
		if (A_0 == PdfColorSpace.RGB || A_0 == PdfColorSpace.CMYK || A_0 == PdfColorSpace.GrayScale)
		{
			this.m_colorSpace = A_0;
			return;
		}
		this.m_colorSpace = PdfColorSpace.RGB;
	}

	public bool GetIsRecovered()
	{
		return this.m_isRecovered;
	}

	public void SetIsRecovered(bool A_0)
	{
		this.m_isRecovered = A_0;
	}

	/// <summary>
	/// Resolution order: cached form, then the dictionary found by GetPagesDictionary, then a new
	/// catalog-linked form if the file was recovered, then a single page-annotation scan through
	/// LoadFormFields. m_formFieldsLoaded stops that scan from running twice. NeedAppearances is
	/// copied only when a form dictionary was found: a boolean entry sets it and anything else sets
	/// false.
	/// </summary>
	public override PdfForm GetOrCreateFormWidget()
	{
		if (this.m_form != null)
		{
			return this.m_form;
		}
		IWritableDictionary formDictionary = this.GetPagesDictionary();
		if (formDictionary != null)
		{
			this.m_form = new PdfFormWidget(formDictionary, this.CrossTable);
			this.Catalog.Register(this.m_form);
		}
		else if (this.GetIsRecovered())
		{
			this.m_form = new PdfFormWidget(this.CrossTable);
			this.Catalog.SetProperty(PdfNamedAction.b("", 11), new PdfReferenceValue(this.m_form));
			this.Catalog.Register(this.m_form);
		}
		if (this.m_form == null && !this.m_formFieldsLoaded)
		{
			this.m_formFieldsLoaded = true;
			this.LoadFormFields();
		}
		if (formDictionary != null && this.m_form != null)
		{
			if (formDictionary.ContainsKey(PdfNamedAction.b("", 11)) && formDictionary.GetValue(PdfNamedAction.b("", 11)) is PdfBoolean)
			{
				this.m_form.SetNeedAppearances((formDictionary.GetValue(PdfNamedAction.b("", 11)) as PdfBoolean).GetValue());
			}
			else
			{
				this.m_form.SetNeedAppearances(false);
			}
		}
		return this.m_form;
	}

	/// <summary>
	/// The local widget serves only as a factory for CreateField; real fields go to m_form, which
	/// is created and registered only when the first annotation produces a field. With
	/// SkipFormLoading set, or when no annotation yields a field, m_form stays null.
	/// </summary>
	private void LoadFormFields()
	{
		PdfFormWidget pdfFormWidget = new PdfFormWidget(this.CrossTable);
		PdfField pdfField = null;
		if (PdfPageBase.SkipFormLoading)
		{
			return;
		}
		for (int i = 0; i < this.Pages.Count; i++)
		{
			if (this.Pages[i] is PdfPageWidget)
			{
				PdfPageWidget pdfPageWidget = this.Pages[i] as PdfPageWidget;
				foreach (IWritableDictionary annotation in pdfPageWidget.TerminalAnnotation)
				{
					pdfField = pdfFormWidget.FieldsWidget.CreateField(annotation);
					if (pdfField != null)
					{
						if (this.m_form == null)
						{
							this.m_form = new PdfFormWidget(this.CrossTable);
							this.Catalog.Register(this.m_form);
						}
						this.m_form.TerminalFields.Add(annotation);
						this.m_form.FieldsWidget.AddField(pdfField);
					}
				}
			}
		}
	}

	/// <summary>
	/// An outline entry in the catalog is dereferenced and initialised once. Without one,
	/// CreateBookmarkCollection returns an empty collection that it also links into the catalog, so
	/// later bookmarks are saved.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (this.Catalog.ContainsKey(PdfNamedAction.b("", 13)) && this.m_bookmarks == null)
		{
			IWritableDictionary outlines = PdfReferenceResolver.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", 13))) as IWritableDictionary;
			this.m_bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
			this.m_bookmarks.Initialize();
		}
		if (this.m_bookmarks == null)
		{
			this.m_bookmarks = this.CreateBookmarkCollection();
		}
		return this.m_bookmarks;
	}

	/// <summary>
	/// Created lazily with this document as its owner and reused on every later call.
	/// </summary>
	internal PdfSecurityHandler GetEncryptionHandler()
	{
		if (this.m_securityHandler == null)
		{
			this.m_securityHandler = new PdfSecurityHandler(this);
		}
		return this.m_securityHandler;
	}

	public override void SetConformanceLevel(PdfConformanceLevel A_0)
	{
		this.m_conformance = A_0;
	}

	/// <summary>
	/// An explicit level set earlier wins. Otherwise the output-intent array is checked first,
	/// unwrapping the array and each item if they are references. A finding other than Pdf_A1B from
	/// that stage is returned at once. Pdf_A1B, or no array at all, falls through to the XMP scan.
	/// That scan looks at grandchildren of the xmpmeta element, matching either attribute pairs or
	/// child-element text, and stops at the first hit. The result is cached in m_conformance unless
	/// it comes out as None.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (this.m_conformance != PdfConformanceLevel.None)
		{
			return this.m_conformance;
		}
		IWritableValue outputIntents = this.Catalog.GetValue(PdfNamedAction.b("", 2));
		if (outputIntents is PdfReferenceValue)
		{
			outputIntents = (outputIntents as PdfReferenceValue).GetTarget();
		}
		PdfArrayValue intents = outputIntents as PdfArrayValue;
		if (intents != null)
		{
			for (int i = 0; i < intents.GetCount(); i++)
			{
				IWritableDictionary intent = intents.GetItem(i) as IWritableDictionary;
				if (intent == null && intents.GetItem(i) is PdfReferenceValue)
				{
					intent = (intents.GetItem(i) as PdfReferenceValue).GetTarget() as IWritableDictionary;
				}
				if (intent == null)
				{
					continue;
				}
				NameValue subtype = intent.GetValue(PdfNamedAction.b("", 2)) as NameValue;
				if (subtype.GetValue() == PdfNamedAction.b("", 2))
				{
					this.m_conformance = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.GetValue() == PdfNamedAction.b("", 2) && this.DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 2)))
				{
					PdfString trapped = this.DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 2)) as PdfString;
					if (trapped.GetValue() == PdfNamedAction.b("", 2))
					{
						this.m_conformance = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// An intents array that produced a level other than Pdf_A1B, None included, ends the
		// lookup here, so the XMP metadata is read only when the array was absent or matched
		// Pdf_A1B.
		if (intents != null && this.m_conformance != PdfConformanceLevel.Pdf_A1B)
		{
			return this.m_conformance;
		}
		string text = PdfNamedAction.b("", 2);
		string text2 = PdfNamedAction.b("", 2);
		XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
		bool flag = false;
		foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
		{
			foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
			{
				XmlAttribute partAttribute = xmlNode2.Attributes[text];
				XmlAttribute conformanceAttribute = xmlNode2.Attributes[text2];
				if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", 2) && conformanceAttribute.Value == PdfNamedAction.b("", 2))
				{
					this.m_conformance = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
				if (!xmlNode2.InnerXml.Contains(PdfNamedAction.b("", 2)))
				{
					continue;
				}
				if (xmlNode2[text] != null && xmlNode2[text].InnerText == PdfNamedAction.b("", 2) && xmlNode2[text2] != null && xmlNode2[text2].InnerText == PdfNamedAction.b("", 2))
				{
					this.m_conformance = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
				if (xmlNode2[text] != null && xmlNode2[text].InnerText == PdfNamedAction.b("", 2) && xmlNode2[text2] != null && xmlNode2[text2].InnerText == PdfNamedAction.b("", 2))
				{
					this.m_conformance = PdfConformanceLevel.Pdf_A1A;
					flag = true;
					break;
				}
				if (xmlNode2[text] != null && xmlNode2[text].InnerText == PdfNamedAction.b("", 2) && xmlNode2[text2] != null && xmlNode2[text2].InnerText == PdfNamedAction.b("", 2))
				{
					this.m_conformance = PdfConformanceLevel.Pdf_A2A;
					flag = true;
					break;
				}
			}
			if (flag)
			{
				break;
			}
		}
		// Nothing matched in the metadata, so None is stored; a Pdf_A1B found in the intents stage
		// is overwritten here too.
		if (!flag)
		{
			this.m_conformance = PdfConformanceLevel.None;
		}
		return this.m_conformance;
	}

	/// <summary>
	/// The file is opened by OpenFile, copied and trimmed in memory, and the file stream is
	/// disposed before loading. m_fileName is kept so that SaveToFile can write back to the same
	/// path.
	/// </summary>
	public LoadedPdfDocument(string A_0) : this(LoadedPdfDocument.OpenFile(A_0), true)
	{
		this.m_closeStream = true;
		this.m_fileName = A_0;
	}

	/// <summary>
	/// Delegates to the stream-and-password constructor, which stores the password before Load so
	/// that security setup can use it.
	/// </summary>
	public LoadedPdfDocument(string A_0, string A_1) : this(LoadedPdfDocument.OpenFile(A_0), A_1)
	{
		this.m_closeStream = true;
		this.SetFileTitle(A_1);
		this.m_fileName = A_0;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream, copied by TrimStream and disposed; the document then
	/// owns the trimmed copy.
	/// </summary>
	public LoadedPdfDocument(byte[] A_0) : this(LoadedPdfDocument.CreateStream(A_0), true)
	{
		this.m_closeStream = true;
	}

	public LoadedPdfDocument(byte[] A_0, string A_1) : this(LoadedPdfDocument.CreateStream(A_0), A_1)
	{
		this.SetFileTitle(A_1);
		this.m_closeStream = true;
	}

	/// <summary>
	/// The second argument controls whether the caller's stream is disposed once TrimStream has
	/// copied it; loading always works on the copy.
	/// </summary>
	internal LoadedPdfDocument(Stream A_0, bool A_1)
	{
		this.m_outputStream = new MemoryStream();
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Stream stream = this.TrimStream(A_0);
		if (A_1)
		{
			A_0.Dispose();
		}
		this.Load(stream);
	}

	internal LoadedPdfDocument(Stream A_0, string A_1, bool A_2)
	{
		this.m_outputStream = new MemoryStream();
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Stream stream = this.TrimStream(A_0);
		if (A_2)
		{
			A_0.Dispose();
		}
		this.m_password = A_1;
		this.Load(stream);
	}

	/// <summary>
	/// The caller's stream is read but left open, because only the trimmed copy becomes m_stream;
	/// m_closeStream lets Dispose close that copy.
	/// </summary>
	public LoadedPdfDocument(Stream A_0)
	{
		this.m_outputStream = new MemoryStream();
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		Stream stream = this.TrimStream(A_0);
		this.Load(stream);
		this.m_closeStream = true;
	}

	/// <summary>
	/// A null password is rejected here, unlike the other overloads. The password must be stored
	/// before Load because Load hands it to Security.Initialize by reference.
	/// </summary>
	public LoadedPdfDocument(Stream A_0, string A_1)
	{
		this.m_outputStream = new MemoryStream();
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		this.m_password = A_1;
		Stream stream = this.TrimStream(A_0);
		this.Load(stream);
	}

	/// <summary>
	/// The finalizer passes false, so DisposeCore skips page renderers, which are managed objects.
	/// </summary>
	~LoadedPdfDocument()
	{
		this.DisposeCore(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException.
	/// Read-only files use OpenRead directly. Other files open with FileShare.Read, falling back to
	/// OpenRead if that raises IOException.
	/// </summary>
	private static Stream OpenFile(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		if (!File.Exists(A_0))
		{
			throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
		}
		FileInfo fileInfo = new FileInfo(A_0);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != (FileAttributes)0;
		if (flag)
		{
			return fileInfo.OpenRead();
		}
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

	private static Stream CreateStream(byte[] A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		MemoryStream memoryStream = new MemoryStream(A_0);
		return memoryStream;
	}

	/// <summary>
	/// Requires m_stream to be writable. Under the same conditions Save uses for an incremental
	/// update, the document is saved into m_stream itself. Otherwise it is saved into
	/// m_outputStream and, when a file name is known, the bytes of m_stream are then copied over
	/// the file opened with FileMode.Open.
	/// </summary>
	public void SaveToFile()
	{
		this.m_stream.Position = 0L;
		if (!this.m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 15));
		}
		using (PdfFileWriter writer = new PdfFileWriter(this.m_stream))
		{
			if (this.Security.Enabled == this.m_isEncrypted
				&& (!this.m_isEncrypted || !this.Security.Encryptor.IsChanged())
				&& this.FileStructure.IncrementalUpdate
				&& this.m_stream.CanWrite)
			{
				writer.SetPosition(0L);
				this.Save(this.m_stream);
				return;
			}
			this.Save(this.m_outputStream);
			if (string.IsNullOrEmpty(this.m_fileName))
			{
				return;
			}
			using (FileStream fileStream = new FileStream(this.m_fileName, FileMode.Open, FileAccess.Write))
			{
				int num = (int)this.m_stream.Length;
				this.m_stream.Position = 0L;
				byte[] array = new byte[num];
				this.m_stream.Read(array, 0, num);
				fileStream.Write(array, 0, num);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing if a form exists. Otherwise it creates an empty form, links it into the catalog
	/// by reference and registers it, so fields added later are written out.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (this.m_form == null)
		{
			this.m_form = new PdfFormWidget(this.CrossTable);
			this.Catalog.SetProperty(PdfNamedAction.b("", 11), new PdfReferenceValue(this.m_form));
			this.Catalog.Register(this.m_form);
		}
	}

	/// <summary>
	/// An empty name, or a form with no fields, throws. The signature dictionary is read directly
	/// or through a reference, and a missing one gives false. The bytes named by the byte range are
	/// verified, and the check also requires the last range to end exactly at the stream length.
	/// Example: ranges [0,100,200,50] pass only for a 250-byte stream. Any failure inside the try,
	/// including bad ranges, becomes an ArgumentException.
	/// </summary>
	internal override bool VerifySignature(string A_0)
	{
		if (A_0 == null || A_0 == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 5));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 5));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(pdfFormWidget, A_0);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 5), A_0));
		}
		IWritableDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try
		{
			IWritableDictionary signature;
			if (dictionary.GetValue(PdfNamedAction.b("", 5)) is PdfReferenceValue)
			{
				signature = (dictionary.GetValue(PdfNamedAction.b("", 5)) as PdfReferenceValue).GetTarget() as IWritableDictionary;
			}
			else
			{
				signature = dictionary.GetValue(PdfNamedAction.b("", 5)) as IWritableDictionary;
			}
			if (signature == null)
			{
				result = false;
			}
			else
			{
				PdfArrayValue byteRange = signature.GetValue(PdfNamedAction.b("", 5)) as PdfArrayValue;
				byte[] array = this.ReadByteRange(byteRange);
				bool flag = PdfSignatureContent.FromDictionary(signature).Verify(array);
				if (flag)
				{
					int coveredLength = 0;
					if (byteRange.GetCount() >= 2)
					{
						int num = (byteRange.GetItem(byteRange.GetCount() - 2) as IntegerValue).GetValue();
						int num2 = (byteRange.GetItem(byteRange.GetCount() - 1) as IntegerValue).GetValue();
						coveredLength = num + num2;
					}
					if (this.m_stream.Length != coveredLength)
					{
						flag = false;
					}
				}
				result = flag;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), A_0));
		}
		return result;
	}

	internal bool IsSignatureInvalid(string A_0)
	{
		return !this.VerifySignature(A_0);
	}

	/// <summary>
	/// Matches either the parsed signature's name or a string entry in the field dictionary. If
	/// nothing matches, the return value is whatever the last field's cast produced: a non-matching
	/// signature field, or null when the last field is another type.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < A_0.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			IWritableDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == A_1)
			{
				return pdfSignatureFieldWidget;
			}
			if (pdfDictionary != null && pdfDictionary.GetValue(PdfNamedAction.b("", 6)) != null
				&& (pdfDictionary.GetValue(PdfNamedAction.b("", 6)) as PdfString).GetValue() == A_1)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return pdfSignatureFieldWidget;
	}

	/// <summary>
	/// Returns true when any signature field holds an array of dictionaries in which one
	/// dictionary's string entry equals the expected value. Failing that, it returns true when the
	/// catalog dictionary read at the end contains the checked key.
	/// </summary>
	internal bool HasSignedFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 13));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			IWritableDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!pdfDictionary.ContainsKey(PdfNamedAction.b("", 13)))
			{
				continue;
			}
			PdfArrayValue references = PdfReferenceResolver.Dereference(pdfDictionary.GetValue(PdfNamedAction.b("", 13))) as PdfArrayValue;
			foreach (IWritableDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.b("", 13))
					&& (PdfReferenceResolver.Dereference(reference.GetValue(PdfNamedAction.b("", 13))) as PdfString).GetValue() == PdfNamedAction.b("", 13))
				{
					return true;
				}
			}
		}
		IWritableDictionary permissions = PdfReferenceResolver.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", 13))) as IWritableDictionary;
		if (permissions == null || !permissions.ContainsKey(PdfNamedAction.b("", 13)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same scan as HasSignedFields but removes each matching field, then deletes the key
	/// from the catalog dictionary when it is present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 12));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			IWritableDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!pdfDictionary.ContainsKey(PdfNamedAction.b("", 12)))
			{
				continue;
			}
			PdfArrayValue references = PdfReferenceResolver.Dereference(pdfDictionary.GetValue(PdfNamedAction.b("", 12))) as PdfArrayValue;
			bool removed = false;
			foreach (IWritableDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.b("", 12))
					&& (PdfReferenceResolver.Dereference(reference.GetValue(PdfNamedAction.b("", 12))) as PdfString).GetValue() == PdfNamedAction.b("", 12))
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
					removed = true;
				}
			}
			// Stepping back keeps the next field from being skipped after a removal. Example: in
			// [A, S, B], removing S at i = 1 shifts B to index 1, and i-- makes the next pass read
			// it.
			if (removed)
			{
				i--;
			}
		}
		IWritableDictionary permissions = PdfReferenceResolver.Dereference(this.Catalog.GetValue(PdfNamedAction.b("", 12))) as IWritableDictionary;
		if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 12)))
		{
			permissions.Remove(PdfNamedAction.b("", 12));
		}
	}

	/// <summary>
	/// After a match by dictionary string or signature name, returns the field right after it, cast
	/// to a signature field, so it is null when that field is another type. A match in the last
	/// position returns itself. With no match, the last cast is returned, as in FindSignatureField.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget A_0, string A_1)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < A_0.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			IWritableDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			bool matches = pdfDictionary != null && pdfDictionary.GetValue(PdfNamedAction.b("", 6)) != null
				&& (pdfDictionary.GetValue(PdfNamedAction.b("", 6)) as PdfString).GetValue() == A_1;
			if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != A_1))
			{
				continue;
			}
			if (i != A_0.FieldsWidget.Count - 1)
			{
				return A_0.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return pdfSignatureFieldWidget;
		}
		return pdfSignatureFieldWidget;
	}

	/// <summary>
	/// Returns null when no dictionary is found, when the filter entry is a PdfEncodedFilter, or
	/// when reading the contents throws; it never throws for a bad signature.
	/// </summary>
	internal byte[] GetSignatureBytes(string A_0)
	{
		IWritableDictionary signature = this.FindSignatureDictionary(A_0);
		if (signature == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			IWritableValue filter = signature.GetValue(PdfNamedAction.b("", 18));
			if (filter is PdfEncodedFilter)
			{
				result = null;
			}
			else
			{
				result = PdfSignatureContent.FromDictionary(signature).GetContents();
			}
		}
		catch
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Unlike GetSignatureBytes, a failure here becomes an ArgumentException carrying the requested
	/// name rather than a null result.
	/// </summary>
	internal byte[] GetSignatureValue(string A_0)
	{
		IWritableDictionary obj = this.FindSignatureDictionary(A_0);
		if (obj == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			result = (obj.GetValue(PdfNamedAction.b("", 1)) as PdfString).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 1), A_0));
		}
		return result;
	}

	/// <summary>
	/// Throws on an empty name or a form without fields. Each signature field's string entry is
	/// compared with the name, and on a match the dictionary it holds is returned, following a
	/// reference if one is stored. Null is returned when no field matches.
	/// </summary>
	internal IWritableDictionary FindSignatureDictionary(string A_0)
	{
		if (A_0 == null || A_0 == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 0));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 0));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			IWritableDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 0)) == null)
			{
				continue;
			}
			if ((dictionary.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetValue() == A_0)
			{
				if (dictionary.GetValue(PdfNamedAction.b("", 0)) is PdfReferenceValue)
				{
					return (dictionary.GetValue(PdfNamedAction.b("", 0)) as PdfReferenceValue).GetTarget() as IWritableDictionary;
				}
				return dictionary.GetValue(PdfNamedAction.b("", 0)) as IWritableDictionary;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the array as (offset, length) pairs; an odd trailing item is ignored. Each pair must
	/// lie inside the stream, and so must the running total. Example: a 300-byte stream with
	/// [0,100,200,50] gives 150 bytes, bytes 0–99 first and then bytes 200–249 at index 100.
	/// </summary>
	private byte[] ReadByteRange(PdfArrayValue A_0)
	{
		long streamLength = this.m_stream.Length;
		long total = 0L;
		for (int i = 0; i < A_0.GetCount() / 2; i++)
		{
			int offset = (A_0.GetItem(2 * i) as IntegerValue).GetValue();
			int length = (A_0.GetItem(2 * i + 1) as IntegerValue).GetValue();
			if (offset < 0 || length < 0 || (long)offset + (long)length > streamLength)
			{
				throw new ArgumentException();
			}
			total += length;
			if (total > streamLength)
			{
				throw new ArgumentException();
			}
		}
		byte[] array = new byte[total];
		int num = 0;
		for (int j = 0; j < A_0.GetCount() / 2; j++)
		{
			this.ReadBytes(array, (A_0.GetItem(2 * j) as IntegerValue).GetValue(), num, (A_0.GetItem(2 * j + 1) as IntegerValue).GetValue());
			num += (A_0.GetItem(2 * j + 1) as IntegerValue).GetValue();
		}
		return array;
	}

	/// <summary>
	/// Saves and restores the stream position around the read, so callers that are partway through
	/// m_stream are not disturbed.
	/// </summary>
	private int ReadBytes(byte[] A_0, int A_1, int A_2, int A_3)
	{
		long position = this.m_stream.Position;
		this.m_stream.Seek((long)A_1, SeekOrigin.Begin);
		int result = this.m_stream.Read(A_0, A_2, A_3);
		this.m_stream.Seek(position, SeekOrigin.Begin);
		return result;
	}

	public PdfAttachmentCollection CreateAttachmentCollection()
	{
		this.m_attachments = new PdfAttachmentCollection();
		this.Catalog.CreateNames();
		this.Catalog.GetNames().SetEmbeddedFiles(this.m_attachments);
		return this.m_attachments;
	}

	/// <summary>
	/// The new collection is linked into the catalog by reference, so bookmarks added to it are
	/// saved.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarkCollection()
	{
		this.m_bookmarks = new PdfBookmarkCollection();
		this.Catalog.SetProperty(PdfNamedAction.b("", 11), new PdfReferenceValue(this.m_bookmarks));
		return this.m_bookmarks;
	}

	/// <summary>
	/// The incremental path writes the original bytes unchanged and then appends only the changes.
	/// A change in encryption, an incremental-update flag that is off, or a header version that no
	/// longer matches FileStructure.Version forces a full rewrite through a fresh resolver over the
	/// same stream. Trailer entries whose lower-cased key matches are copied into that resolver.
	/// The finally block restores the original resolver so that the loaded document stays usable
	/// after saving.
	/// </summary>
	public override void Save(Stream A_0)
	{
		using (PdfFileWriter writer = new PdfFileWriter(A_0))
		{
			this.PrepareForSave();
			if (this.Security.Enabled == this.m_isEncrypted
				&& (!this.m_isEncrypted || !this.Security.Encryptor.IsChanged())
				&& this.FileStructure.IncrementalUpdate
				&& this.GetFileVersion(false) == this.FileStructure.Version)
			{
				this.WriteOriginalBytes(writer);
				this.m_isIncrementalSaved = true;
				this.WriteDocument(writer);
				return;
			}
			PdfReferenceResolver crossTable = this.CrossTable;
			base.SetCrossTable(new PdfReferenceResolver(crossTable.GetStream(), crossTable.GetDocument()));
			this.CrossTable.SetDocument(this);
			if (crossTable.GetTrailer() != null)
			{
				foreach (KeyValuePair<NameValue, IWritableValue> keyValuePair in crossTable.GetTrailer().GetItems())
				{
					if (keyValuePair.Key != null && keyValuePair.Key.GetValue().ToLower() == PdfNamedAction.b("", 11))
					{
						this.CrossTable.GetTrailer().GetItems().Add(keyValuePair.Key, keyValuePair.Value);
					}
				}
			}
			try
			{
				this.WriteDocument(writer);
			}
			finally
			{
				base.SetCrossTable(crossTable);
			}
		}
	}

	/// <summary>
	/// The form is created only when there is at least one field to add; each field is added
	/// together with the target page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
	{
		if (A_2.Count > 0 && this.Form == null)
		{
			this.EnsureFormWidget();
		}
		int count = A_2.Count;
		for (int i = 0; i < count; i++)
		{
			PdfField pdfField = A_2[i];
			this.Form.Fields.Add(pdfField, A_1);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArrayValue> A_2)
	{
		PdfPageBase result = this.Pages.ClonePage(A_0, A_1, A_2);
		return result;
	}

	public override PdfDocumentInformation GetDocumentInformation()
	{
		return base.DocumentInformation;
	}

	/// <summary>
	/// Creates a catalog-linked form when none exists, so callers always get a form back.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			this.EnsureFormWidget();
		}
		return this.Form;
	}

	public override void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// The m_disposed flag makes repeated calls harmless. Page renderers are disposed only on the
	/// explicit path. m_stream is closed only when m_closeStream is set, while the output stream is
	/// always closed. References are cleared so that later use fails fast.
	/// </summary>
	private void DisposeCore(bool A_0)
	{
		if (this.m_disposed)
		{
			return;
		}
		this.m_disposed = true;
		if (A_0 && this.Pages.Count > 0)
		{
			for (int num = 0; num < this.Pages.Count; num++)
			{
				PdfPageBase pdfPageBase = this.Pages[num];
				PageRenderer renderer = pdfPageBase.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (this.m_closeStream && this.m_stream != null)
		{
			this.m_stream.Close();
			this.m_stream.Dispose();
		}
		if (this.m_outputStream != null)
		{
			this.m_outputStream.Close();
			this.m_outputStream = null;
		}
		this.m_stream = null;
		this.m_form = null;
		this.MPages = null;
		this.m_bookmarks = null;
	}

	public override void Close(bool A_0)
	{
		this.m_sections = null;
		base.Close(A_0);
		this.Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares streams, catalog, resolver and cached
	/// collections with this instance.
	/// </summary>
	public override object Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the catalog's page-label numbers array from scratch, creating the container
	/// dictionary if it is missing. For each kid of the pages dictionary it adds the kid's starting
	/// page index and then its label; a null entry in m_pageNumbers gets a default label. Example:
	/// kids holding 3 and 2 pages give [0, label0, 3, label1].
	/// </summary>
	internal void RegisterPageReferences()
	{
		IWritableDictionary pageLabels = this.Catalog.GetValue(PdfNamedAction.b("", 13)) as IWritableDictionary;
		if (pageLabels == null)
		{
			pageLabels = new IWritableDictionary();
			this.Catalog.SetValue(PdfNamedAction.b("", 13), pageLabels);
		}
		PdfArrayValue numbers = new PdfArrayValue();
		pageLabels.SetValue(PdfNamedAction.b("", 13), numbers);
		IWritableValue pagesReference = this.Catalog.GetValue(PdfNamedAction.b("", 13));
		IWritableDictionary pages = this.CrossTable.GetObject(pagesReference) as IWritableDictionary;
		PdfArrayValue kids = pages.GetValue(PdfNamedAction.b("", 13)) as PdfArrayValue;
		int pageIndex = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber pageNumber = this.m_pageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			numbers.Add(new IntegerValue(pageIndex));
			PdfReferenceValue kidReference = kids.GetItem(i) as PdfReferenceValue;
			IWritableDictionary kid = this.CrossTable.GetObject(kidReference) as IWritableDictionary;
			PdfArrayValue kidPages = kid.GetValue(PdfNamedAction.b("", 13)) as PdfArrayValue;
			pageIndex += kidPages.GetCount();
			numbers.Add(((IPdfWrapper)pageNumber).GetElement());
		}
	}

	internal override bool GetIsEncrypted()
	{
		return this.m_isEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. When the object table is invalid, object locations
	/// are rebuilt by scanning the stream with PdfCrossReferenceReader. The resolver must be set
	/// before CreateCatalog, which reads the catalog dictionary through it, and the catalog before
	/// ReadFileVersion, which inspects it.
	/// </summary>
	private void Load(Stream A_0)
	{
		if (!A_0.CanRead || !A_0.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
		}
		this.m_stream = A_0;
		PdfTrailer trailer = new PdfTrailer();
		base.SetTrailer(trailer);
		this.m_sections = new PdfSectionCollection(this);
		PdfReferenceResolver parser = new PdfReferenceResolver(A_0, this);
		if (!parser.GetObjectTable().IsValid)
		{
			PdfCrossReferenceReader reader = new PdfCrossReferenceReader(A_0, parser.GetObjectTable());
			Dictionary<long, ObjectLocation> locations = reader.ReadLocations();
			parser.GetObjectTable().SetLocations(locations, parser);
		}
		base.SetCrossTable(parser);
		this.m_isEncrypted = this.Security.Initialize(ref this.m_password);
		base.SetCatalog(this.CreateCatalog());
		this.ReadFileVersion();
		this.ReadTaggedState();
		if (this.Catalog.ContainsKey(PdfNamedAction.b("", 10)))
		{
			IWritableValue value = this.Catalog.GetValue(PdfNamedAction.b("", 10));
			if (value is PdfBoolean && (value as PdfBoolean).GetValue())
			{
				this.HandleCatalogFlag();
			}
		}
	}

	private void HandleCatalogFlag()
	{
	}

	/// <summary>
	/// Copies a boolean from a catalog sub-dictionary into FileStructure.TaggedPdf; a missing
	/// dictionary or key leaves the current value.
	/// </summary>
	private void ReadTaggedState()
	{
		IWritableDictionary dictionary = this.CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.b("", 17)) as IWritableDictionary;
		if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 17)))
		{
			PdfBoolean marked = dictionary.GetValue(PdfNamedAction.b("", 17)) as PdfBoolean;
			this.FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	/// <summary>
	/// LoadFile is set only while the version is assigned. Passing true lets GetFileVersion turn
	/// off incremental updates for index 2.
	/// </summary>
	private void ReadFileVersion()
	{
		this.FileStructure.LoadFile = true;
		this.FileStructure.Version = this.GetFileVersion(true);
		this.FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to Version1_5 when the first line lacks the expected prefix, when no following line
	/// exists, or when the line is not a known key. The line that follows the first is the
	/// candidate. A catalog version that compares greater with string.Compare, which is
	/// culture-sensitive, replaces it.
	/// </summary>
	private PdfVersion GetFileVersion(bool A_0)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfLineReader reader = new PdfLineReader(this.m_stream);
		reader.SetPosition(0L);
		string text = reader.ReadLine();
		string catalogVersion = string.Empty;
		if (this.Catalog != null && this.Catalog.ContainsKey(PdfNamedAction.b("", 1)))
		{
			IWritableValue value = this.Catalog.GetValue(PdfNamedAction.b("", 1));
			if (value is PdfReferenceValue)
			{
				value = (value as PdfReferenceValue).GetTarget();
			}
			catalogVersion = string.Concat(PdfNamedAction.b("", 1), (value as NameValue).GetValue());
		}
		if (!text.StartsWith(PdfNamedAction.b("", 1)))
		{
			return result;
		}
		text = reader.ReadLine();
		if (text == null)
		{
			return result;
		}
		if (catalogVersion != string.Empty && string.Compare(text, catalogVersion) < 0)
		{
			text = catalogVersion;
		}
		if (LoadedPdfDocument.s_versionIndices == null)
		{
			LoadedPdfDocument.s_versionIndices = new Dictionary<string, int>(8)
			{
				{ PdfNamedAction.b("", 1), 0 },
				{ PdfNamedAction.b("", 1), 1 },
				{ PdfNamedAction.b("", 1), 2 },
				{ PdfNamedAction.b("", 1), 3 },
				{ PdfNamedAction.b("", 1), 4 },
				{ PdfNamedAction.b("", 1), 5 },
				{ PdfNamedAction.b("", 1), 6 },
				{ PdfNamedAction.b("", 1), 7 }
			};
		}
		int num;
		if (!LoadedPdfDocument.s_versionIndices.TryGetValue(text, out num))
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
			if (A_0)
			{
				this.FileStructure.IncrementalUpdate = false;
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
	/// The catalog wrapper replaces the raw dictionary in PdfObjects, so later lookups find the
	/// wrapper, and it is checked for pending changes before being returned.
	/// </summary>
	private PdfStructureTree CreateCatalog()
	{
		PdfStructureTree catalog = new PdfStructureTree(this, this.CrossTable.GetCatalogDictionary());
		this.PdfObjects.ReplaceObject(this.CrossTable.GetCatalogDictionary(), catalog);
		this.CheckPendingChanges(catalog);
		return catalog;
	}

	/// <summary>
	/// First stage: a catalog entry, inline or reached through a reference, whose dictionary has
	/// certain keys sets the pending-changes flag. The second stage runs only if the flag is still
	/// clear, and checks another entry in the same way.
	/// </summary>
	private void CheckPendingChanges(IWritableDictionary A_0)
	{
		if (A_0.ContainsKey(PdfNamedAction.b("", 18)))
		{
			if (A_0.GetValue(PdfNamedAction.b("", 18)) is PdfReferenceValue)
			{
				IWritableDictionary target = (A_0.GetValue(PdfNamedAction.b("", 18)) as PdfReferenceValue).GetTarget() as IWritableDictionary;
				if (target != null && target.ContainsKey(PdfNamedAction.b("", 18)))
				{
					this.SetHasPendingChanges(true);
				}
			}
			else if (A_0.GetValue(PdfNamedAction.b("", 18)) is IWritableDictionary)
			{
				IWritableDictionary dictionary = A_0.GetValue(PdfNamedAction.b("", 18)) as IWritableDictionary;
				if (dictionary.ContainsKey(PdfNamedAction.b("", 18)))
				{
					this.SetHasPendingChanges(true);
				}
				else if (dictionary.ContainsKey(PdfNamedAction.b("", 18)))
				{
					this.SetHasPendingChanges(true);
				}
			}
		}
		if (this.GetHasPendingChanges() || !A_0.ContainsKey(PdfNamedAction.b("", 18)))
		{
			return;
		}
		if (A_0.GetValue(PdfNamedAction.b("", 18)) is PdfReferenceValue)
		{
			IWritableDictionary target = (A_0.GetValue(PdfNamedAction.b("", 18)) as PdfReferenceValue).GetTarget() as IWritableDictionary;
			if (target != null && (target.ContainsKey(PdfNamedAction.b("", 18)) || target.ContainsKey(PdfNamedAction.b("", 18))))
			{
				this.SetHasPendingChanges(true);
			}
		}
		else if (A_0.GetValue(PdfNamedAction.b("", 18)) is IWritableDictionary)
		{
			IWritableDictionary dictionary = A_0.GetValue(PdfNamedAction.b("", 18)) as IWritableDictionary;
			if (dictionary.ContainsKey(PdfNamedAction.b("", 18)) || dictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				this.SetHasPendingChanges(true);
			}
		}
	}

	/// <summary>
	/// Dereferences a catalog entry. If its array entry is missing or empty while the catalog holds
	/// the key, the entry is dereferenced again, which yields the same dictionary when the keys are
	/// the same. The result may be null.
	/// </summary>
	internal IWritableDictionary GetPagesDictionary()
	{
		PdfStructureTree obj = this.Catalog;
		IWritableDictionary dictionary = PdfReferenceResolver.Dereference(obj.GetValue(PdfNamedAction.b("", 3))) as IWritableDictionary;
		PdfArrayValue fields = new PdfArrayValue();
		if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 3)))
		{
			fields = dictionary.GetValue(PdfNamedAction.b("", 3)) as PdfArrayValue;
		}
		if (obj.ContainsKey(PdfNamedAction.b("", 3)) && fields.GetCount() == 0)
		{
			dictionary = PdfReferenceResolver.Dereference(obj.GetValue(PdfNamedAction.b("", 3))) as IWritableDictionary;
		}
		return dictionary;
	}

	private IWritableDictionary GetNamesDictionary()
	{
		PdfStructureTree obj = this.Catalog;
		IWritableDictionary dictionary = PdfReferenceResolver.Dereference(obj.GetValue(PdfNamedAction.b("", 2))) as IWritableDictionary;
		return dictionary;
	}

	/// <summary>
	/// Page labels are rebuilt only when SetPageNumber was called. The writer state is recorded
	/// after the cross table has been written.
	/// </summary>
	private void WriteDocument(PdfFileWriter A_0)
	{
		A_0.SetDocument(this);
		if (this.m_pageNumbersChanged)
		{
			this.RegisterPageReferences();
		}
		this.CrossTable.Write(A_0);
		PdfWriterState state = new PdfWriterState(A_0);
		base.SetWriterState(state);
	}

	/// <summary>
	/// Copies the whole loaded stream into the writer so that an incremental update is appended
	/// after the unchanged original bytes.
	/// </summary>
	private void WriteOriginalBytes(PdfFileWriter A_0)
	{
		long length = this.m_stream.Length;
		byte[] array = new byte[length];
		this.m_stream.Position = 0L;
		this.m_stream.Read(array, 0, (int)length);
		A_0.Write(array);
	}

	/// <summary>
	/// Drops trailing zero bytes. Example: a 10-byte input ending in two zeros becomes an 8-byte
	/// MemoryStream. The returned stream's position is left at its end.
	/// </summary>
	private Stream TrimStream(Stream A_0)
	{
		byte[] array = new byte[A_0.Length];
		A_0.Position = 0L;
		A_0.Read(array, 0, array.Length);
		int i = array.Length - 1;
		while (array[i] == 0)
		{
			i--;
		}
		byte[] array2 = new byte[i + 1];
		Array.Copy(array, array2, i + 1);
		array = null;
		MemoryStream result = new MemoryStream();
		result.Write(array2, 0, array2.Length);
		return result;
	}
}
