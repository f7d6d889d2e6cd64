/*
 * Loads an existing PDF from a path, byte array or stream into an in-memory copy, parses its
 * cross-reference data, catalog, document information and version, and then offers lazily built
 * views of form, attachments, bookmarks and document information, plus signature checks over that
 * copy. Each constructor hands its input to TrimStream and then Load, so the stream field holds a
 * trimmed MemoryStream rather than the caller's stream. Signature byte ranges, version detection
 * and incremental saves all read from that copy. Save picks between appending after the original
 * bytes and a full rewrite through a temporary cross table, and ReleaseResources tears the state
 * down once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfDocumentReader : PdfDocumentBase, IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetModified()
	{
		return modified;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetModified(bool value)
	{
		modified = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override PdfPageNumber GetPageNumber()
	{
		return pageNumber;
	}

	/// <summary>
	/// Each call appends value to the lazily created pageNumbers list and sets pageNumbersSet,
	/// which makes WriteDocument run BuildPageTree on the next save; the pageNumber field returned
	/// by GetPageNumber is not changed here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override void SetPageNumber(PdfPageNumber value)
	{
		for (; ; )
		{
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}

			break;
		}

		pageNumbersSet = true;
		pageNumbers.Add(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetOwnerPassword()
	{
		return ownerPassword;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOwnerPassword(string value)
	{
		ownerPassword = value;
	}

	/// <summary>
	/// Builds the collection on first access: when the catalog resolves an embedded-files
	/// dictionary the collection wraps it and is handed to Catalog.alty, otherwise
	/// CreateAttachments makes an empty one. Later calls return the cached field.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Attachments.PdfAttachmentCollection GetAttachments()
	{
		if (attachments == null)
		{
			PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
			if (embeddedFiles != null)
			{
				attachments = new LanvoDex.Attachments.PdfAttachmentCollection(embeddedFiles, CrossTable);
				Catalog.alty(attachments);
			}
			else
			{
				CreateAttachments();
			}
		}

		return attachments;
	}

	/// <summary>
	/// Normalizes the stored value: RGB, GrayScale and CMYK come back unchanged and anything else
	/// reads as RGB. For example GrayScale leaves through the inner return, while CMYK breaks out
	/// of the loop and returns the field itself.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfColorSpace GetColorSpace()
	{
		for (; ; )
		{
			if (colorSpace == PdfColorSpace.RGB)
			{
				break;
			}

			if (colorSpace != PdfColorSpace.GrayScale)
			{
				if (colorSpace != PdfColorSpace.CMYK)
				{
					return PdfColorSpace.RGB;
				}

				break;
			}

			return PdfColorSpace.GrayScale;
		}

		return colorSpace;
	}

	/// <summary>
	/// Uses the same three-value rule as the getter, so an unsupported value is stored as RGB
	/// instead of being rejected.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
		{
			colorSpace = value;
			return;
		}

		colorSpace = PdfColorSpace.RGB;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLoaded()
	{
		return loaded;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLoaded(bool value)
	{
		loaded = value;
	}

	/// <summary>
	/// While the field is null the form is found in up to three steps: wrap the dictionary
	/// GetPageTree returns, or, once the document is loaded, create an empty widget and add a
	/// reference to it in the catalog; if neither gives a form, CollectPageFields scans page
	/// annotations. formLoaded keeps that scan to one run, even when it finds nothing and form
	/// stays null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Fields.PdfForm GetForm2()
	{
		if (form == null)
		{
			PdfDictionary formDictionary = GetPageTree();
			if (formDictionary != null)
			{
				form = new PdfFormWidget(formDictionary, CrossTable);
				Catalog.alty(form);
			}
			else if (IsLoaded())
			{
				form = new PdfFormWidget(CrossTable);
				Catalog.jkr(PdfNamedAction.b("¡­", 4), new PdfReference(form));
				Catalog.alty(form);
			}

			if (form == null && !formLoaded)
			{
				formLoaded = true;
				CollectPageFields();
			}
		}

		return form;
	}

	/// <summary>
	/// fieldFactory is a scratch widget used only to turn each terminal annotation into a field
	/// through FieldsWidget.auoo; annotations that give null are skipped. The real form is created
	/// and registered on the first successful conversion, so a document whose annotations yield no
	/// fields ends with form still null. The static PdfPageBase.cpa flag switches the whole scan
	/// off.
	/// </summary>
	private void CollectPageFields()
	{
		PdfFormWidget fieldFactory = new PdfFormWidget(CrossTable);
		LanvoDex.Fields.PdfField field = null;
		if (PdfPageBase.cpa)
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
			foreach (PdfDictionary annotation in pageWidget.TerminalAnnotation)
			{
				field = fieldFactory.FieldsWidget.auoo(annotation);
				if (field == null)
				{
					continue;
				}
				if (form == null)
				{
					form = new PdfFormWidget(CrossTable);
					Catalog.alty(form);
				}
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.auoo(field);
			}
		}
	}

	/// <summary>
	/// When the catalog holds the key and nothing is cached, the entry is resolved through the
	/// cross table, wrapped and primed with arxr; without the key CreateBookmarks adds a new empty
	/// collection. A cached collection is returned unchanged.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Bookmarks.PdfBookmarkCollection GetBookmarks()
	{
		if (Catalog.jku(PdfNamedAction.b("·ª®­±¯¬±", 11)) && bookmarks == null)
		{
			PdfDictionary outlines = CrossTableReference.aezs(Catalog.jkj(PdfNamedAction.b("·ª®­±¯¬±", 11))) as PdfDictionary;
			bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
			bookmarks.arxr();
		}
		else if (bookmarks == null)
		{
			bookmarks = CreateBookmarks();
		}
		return bookmarks;
	}

	/// <summary>
	/// Created on first use with this reader as its owner and reused afterwards.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal SectionHelper GetSectionHelper()
	{
		for (; ; )
		{
			if (sectionHelper == null)
			{
				sectionHelper = new SectionHelper(this);
			}

			break;
		}

		return sectionHelper;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		conformanceLevel = value;
	}

	/// <summary>
	/// The result is cached in conformanceLevel, so only a call made while the level is None does
	/// the work. Output intents come first: a dictionary whose name entry matches one constant
	/// gives Pdf_A1B, and one matching another constant plus a matching document-information string
	/// gives Pdf_X1A2001. If the array exists and the result is anything but Pdf_A1B, None
	/// included, it is returned at once; otherwise the XMP scan below runs.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfConformanceLevel DetectConformanceLevel()
	{
		if (conformanceLevel != PdfConformanceLevel.None)
		{
			return conformanceLevel;
		}

		PdfArray outputIntents = Catalog.jkj(PdfNamedAction.b("·ª®­±¯¬´ª­ª¹¿±¹­¬±", 11)) as PdfArray;
		if (outputIntents != null)
		{
			for (int index = 0; index < outputIntents.altj(); index++)
			{
				PdfDictionary intent = outputIntents.alti(index) as PdfDictionary;
				if (intent == null)
				{
					continue;
				}
				PdfName subtype = intent.jkj(PdfNamedAction.b("µÛ¼¸¬·ßÙ´¬¿¬", 11)) as PdfName;
				if (subtype.aboq() == PdfNamedAction.b("°", 11))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.aboq() == PdfNamedAction.b("·ª®­±¯¬´ªÂ", 11) && DocumentInformation.Dictionary.jku(PdfNamedAction.b("¦ÌÁÉÁ¶Í", 11)))
				{
					PdfString value = DocumentInformation.Dictionary.jkj(PdfNamedAction.b("¦ÌÁÉÁ¶Í", 11)) as PdfString;
					if (value.lpl() == PdfNamedAction.b("®­«", 11))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}

			if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return conformanceLevel;
			}
		}

		// The XMP scan looks two levels below the Xmpmeta element: a grandchild matches when both
		// named attributes, or both named child elements inside XML holding the marker text, carry
		// the expected values, giving Pdf_A1B or Pdf_A1A. flag stops both loops at the first
		// match.
		string firstName = PdfNamedAction.b("¤¨¦»³­åªÌ°­±«¹¨®¯²­¾»", 11);
		string secondName = PdfNamedAction.b("¤¨¤·¨ªÁ¶ªìÍ÷Ú÷Ú»", 11);
		XmlElement xmlElement = DocumentInformation.XmpMetadata.Xmpmeta;
		bool flag = false;
		foreach (XmlNode xmlNode in xmlElement.ChildNodes)
		{
			foreach (XmlNode child in xmlNode.ChildNodes)
			{
				XmlAttribute firstAttribute = child.Attributes[firstName];
				XmlAttribute secondAttribute = child.Attributes[secondName];
				if (firstAttribute != null && secondAttribute != null && firstAttribute.Value == PdfNamedAction.b("©Ï¡¬¶ß­¯·´¬¬»", 11) && secondAttribute.Value == PdfNamedAction.b("©Ï¡¬¶ß­¯·´¬¬»", 11))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
				if (!child.InnerXml.Contains(PdfNamedAction.b("®­°¹¥»«¬´±æîº", 11)))
				{
					continue;
				}
				if (child[firstName] != null && child[firstName].InnerText == PdfNamedAction.b("©Ï¡¬¶ß­¯·´¬¬»", 11) && child[secondName] != null && child[secondName].InnerText == PdfNamedAction.b("©Ï¡¬¶ß­¯·´¬¬»", 11))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					flag = true;
					break;
				}
				if (child[firstName] != null && child[firstName].InnerText == PdfNamedAction.b("©Ï¡¬¶ß­¯·´¬¬»", 11) && child[secondName] != null && child[secondName].InnerText == PdfNamedAction.b("¤¨¦»³­åªÌ°­±«¹¨", 11))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1A;
					flag = true;
					break;
				}
			}
			if (flag)
			{
				break;
			}
		}

		// With no XMP match the level is set to None, and that also replaces a Pdf_A1B found
		// earlier from the output intents.
		if (!flag)
		{
			conformanceLevel = PdfConformanceLevel.None;
		}
		return conformanceLevel;
	}

	/// <summary>
	/// OpenFile opens the file, the chained constructor copies it into memory and disposes the file
	/// stream because closeInput is true, and initialized lets ReleaseResources close the in-memory
	/// copy later.
	/// </summary>
	public PdfDocumentReader(string path)
		:
		this(OpenFile(path), true)
	{
		initialized = true;
		filePath = path;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, which rejects a null password; the
	/// owner password and path are recorded only after loading finishes.
	/// </summary>
	public PdfDocumentReader(string path, string password)
		:
		this(OpenFile(path), password)
	{
		initialized = true;
		SetOwnerPassword(password);
		filePath = path;
	}

	/// <summary>
	/// The array is wrapped by OpenBytes and copied again by TrimStream, so later writes to data do
	/// not reach the loaded document.
	/// </summary>
	public PdfDocumentReader(byte[] data)
		:
		this(OpenBytes(data), true)
	{
		initialized = true;
	}

	public PdfDocumentReader(byte[] data, string password)
		:
		this(OpenBytes(data), password)
	{
		SetOwnerPassword(password);
		initialized = true;
	}

	/// <summary>
	/// The caller's stream is copied by TrimStream before anything is parsed; with closeInput set
	/// it is disposed right after the copy, which works because Load only reads the copy.
	/// </summary>
	internal PdfDocumentReader(Stream input, bool closeInput)
	{
		buffer = new MemoryStream();
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		Stream trimmed = TrimStream(input);
		if (closeInput)
		{
			input.Dispose();
		}
		Load(trimmed);
	}

	/// <summary>
	/// Records userPassword before Load, because Load passes that field by reference to
	/// Security.deo.
	/// </summary>
	internal PdfDocumentReader(Stream input, string password, bool closeInput)
	{
		buffer = new MemoryStream();
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		Stream trimmed = TrimStream(input);
		if (closeInput)
		{
			input.Dispose();
		}
		userPassword = password;
		Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is copied and left open; initialized is set only after Load returns.
	/// </summary>
	public PdfDocumentReader(Stream input)
	{
		buffer = new MemoryStream();
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		Stream trimmed = TrimStream(input);
		Load(trimmed);
		initialized = true;
	}

	/// <summary>
	/// Rejects a null password as well as a null stream and stores the password before Load.
	/// initialized is not set here, so the copy is not closed by ReleaseResources unless a chaining
	/// constructor sets it.
	/// </summary>
	public PdfDocumentReader(Stream input, string password)
	{
		buffer = new MemoryStream();
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		userPassword = password;
		Stream trimmed = TrimStream(input);
		Load(trimmed);
	}

	/// <summary>
	/// Finalizer path: releases with disposing false, which skips the page render sessions.
	/// </summary>
	protected override void Finalize()
	{
		try
		{
			ReleaseResources(false);
		}
		finally
		{
			base.Finalize();
		}
	}

	/// <summary>
	/// A null path raises ArgumentNullException and a missing file ArgumentException before any
	/// open is tried. Read-only files go straight to OpenRead; others are opened for reading while
	/// sharing read access, and an IOException from that attempt falls back to OpenRead.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("ßª¿¯²²­º¾", 1));
		}

		if (!File.Exists(path))
		{
			throw new ArgumentException(PdfNamedAction.b("¼·½¸®­²¡¼·½¸¸´²¹°¨¬´", 1), PdfNamedAction.b("»¬¸²°¬¯­æ´°¯¨¬´¿µ°µ­¹¿¨«­ª-°®­", 1));
		}

		FileInfo fileInfo = new FileInfo(path);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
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

	private static Stream OpenBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("ÚªÀ­§¬Ì¿·", 13));
		}

		return new MemoryStream(data);
	}

	/// <summary>
	/// The incremental branch needs the security state to match what was loaded, no active
	/// encryptor flag and IncrementalUpdate on; it then saves into stream itself. Otherwise the
	/// document is saved into buffer, and when the reader came from a path, the bytes of stream are
	/// copied into the file, which FileMode.Open opens without truncating.
	/// </summary>
	public void SaveToFile()
	{
		stream.Position = 0L;
		if (!stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("°¨¼·º­´¯·µ¶Ò¬·«¬¶®¨·£±¬«¬¶®", 16));
		}
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			if (Security.Enabled == encrypted && (!encrypted || !Security.Encryptor.anhw()) && FileStructure.IncrementalUpdate && stream.CanWrite)
			{
				writer.acso(0L);
				Save(stream);
				return;
			}
			Save(buffer);
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}
			using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
			{
				// The copy goes through one array sized with an int cast of the stream length.
				int length = (int)stream.Length;
				stream.Position = 0L;
				byte[] array = new byte[length];
				stream.Read(array, 0, length);
				fileStream.Write(array, 0, length);
				fileStream.Flush();
			}
		}
		finally
		{
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	/// <summary>
	/// The loop acts as a single guarded step: only while form is null is a widget created,
	/// referenced from the catalog and registered through Catalog.alty.
	/// </summary>
	public void CreateFormWidget()
	{
		while (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.jkr(PdfNamedAction.b("¡­", 13), new PdfReference(form));
			Catalog.alty(form);
			break;
		}
	}

	/// <summary>
	/// A null or empty name, a form with no fields and a name that matches no signature field each
	/// raise exceptions. The bytes named by the signature's byte-range array are checked by the
	/// handler from PdfSignatureUtils.oka; a passing result also needs the last range to end
	/// exactly at the end of the loaded stream. Any failure while reading or checking is rethrown
	/// as an ArgumentException naming the signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 3));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("¬­«¨¾¨°ª¨¿²´¬¿¤ª´­ª·¢¾§°°·´¶¯±·´¬±", 3));
		}
		PdfSignatureFieldWidget signatureField = FindSignatureField(formWidget, signatureName);
		if (signatureField == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("¡È­´»¬ªÀ¸«¯®³´¯´¬¸À", 3), signatureName));
		}
		PdfDictionary dictionary = signatureField.Dictionary;
		bool result;
		try
		{
			PdfDictionary signatureDictionary;
			// The signature entry may be an indirect reference or an inline dictionary; either way
			// a missing dictionary gives false instead of an exception.
			if (dictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 3)) is PdfReference)
			{
				signatureDictionary = (dictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 3)) as PdfReference).aipi() as PdfDictionary;
			}
			else
			{
				signatureDictionary = dictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 3)) as PdfDictionary;
			}
			if (signatureDictionary == null)
			{
				result = false;
			}
			else
			{
				PdfArray byteRange = signatureDictionary.jkj(PdfNamedAction.b("µ¶²µÀ¸«¯®", 3)) as PdfArray;
				byte[] signedBytes = ReadSignedBytes(byteRange);
				bool valid = PdfSignatureUtils.oka(signatureDictionary).__nef2d127de37b942baad06145(signedBytes);
				if (valid)
				{
					// Example: a byte range of [0, 840, 960, 2040] gives start 960 and length
					// 2040, so coveredLength is 3000. A 3000-byte stream keeps the result, while
					// 3200 bytes turns it false. Because stream is the trimmed copy, trailing zero
					// bytes of the input are not counted.
					int coveredLength = 0;
					if (byteRange.altj() >= 2)
					{
						int start = (byteRange.alti(byteRange.altj() - 2) as PdfNumber).aboe();
						int length = (byteRange.alti(byteRange.altj() - 1) as PdfNumber).aboe();
						coveredLength = start + length;
					}
					if (stream.Length != coveredLength)
					{
						valid = false;
					}
				}
				result = valid;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("¹ª²¬º¶­°¶±·¨¦¿²¸¬Î²­ª¶­¬¹Î¹«²¬¸»²­«´»¬¿­º®½¿°¬±¯®è²°­µ¿", 3), signatureName));
		}
		return result;
	}

	/// <summary>
	/// Plain inversion of VerifySignature; its exceptions pass straight through.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Returns the first signature field whose signature object or whose own string entry carries
	/// the name; fields of other types are skipped.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
			{
				return signatureField;
			}
			if (dictionary != null && dictionary.jkj(PdfNamedAction.b("¬¦­ÌÌÁ", 16)) != null && (dictionary.jkj(PdfNamedAction.b("¬¦­ÌÌÁ", 16)) as PdfString).lpl() == signatureName)
			{
				return signatureField;
			}
		}
		return null;
	}

	/// <summary>
	/// A signature field that holds the array entry checked below counts when any item dictionary
	/// has a string entry equal to the constant. Without such a match the answer is whether a
	/// dictionary reached from the catalog contains the key.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("¡»±»®¥°¶±·®°¬¬±³´»°´¯", 16));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.jku(PdfNamedAction.b("¨­°¶¼·«¬¶®", 16)))
			{
				continue;
			}
			// The foreach casts each item to PdfDictionary, so the array is expected to hold
			// dictionaries only.
			PdfArray kids = CrossTableReference.aezs(dictionary.jkj(PdfNamedAction.b("¨­°¶¼·«¬¶®", 16))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.jku(PdfNamedAction.b("­°»¹·¨³®µ", 16)) && (CrossTableReference.aezs(kid.jkj(PdfNamedAction.b("­°»¹·¨³®µ", 16))) as PdfString).lpl() == PdfNamedAction.b("¨­°¶¼·«¬¶®", 16))
				{
					return true;
				}
			}
		}
		PdfDictionary catalogEntry = CrossTableReference.aezs(Catalog.jkj(PdfNamedAction.b("­¬©Ê¯¹¨ª°¬©«°¬¸—¨­°¶¼·«¬¶®", 16))) as PdfDictionary;
		if (catalogEntry == null)
		{
			return false;
		}
		return catalogEntry.jku(PdfNamedAction.b("¨­°¶¼·«¬¶®", 16));
	}

	/// <summary>
	/// Uses the same per-field test as HasSignatureFields to pick signature fields, removes each
	/// match from FieldsWidget inside the index loop, and finally deletes the key from the catalog
	/// dictionary through jkv when it is present.
	/// </summary>
	internal void RemoveUnsignedFields()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("¡»±»®¥°¶±·®°¬¬±³´»°´¯", 6));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.jku(PdfNamedAction.b("¨­°¶¼·«¬¶®", 6)))
			{
				continue;
			}
			PdfArray kids = CrossTableReference.aezs(dictionary.jkj(PdfNamedAction.b("¨­°¶¼·«¬¶®", 6))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.jku(PdfNamedAction.b("­°»¹·¨³®µ", 6)) && (CrossTableReference.aezs(kid.jkj(PdfNamedAction.b("­°»¹·¨³®µ", 6))) as PdfString).lpl() == PdfNamedAction.b("¨­°¶¼·«¬¶®", 6))
				{
					formWidget.FieldsWidget.Remove(signatureField);
				}
			}
		}
		PdfDictionary catalogEntry = CrossTableReference.aezs(Catalog.jkj(PdfNamedAction.b("­¬©Ê¯¹¨ª°¬©«°¬¸—¨­°¶¼·«¬¶®", 6))) as PdfDictionary;
		if (catalogEntry != null && catalogEntry.jku(PdfNamedAction.b("¨­°¶¼·«¬¶®", 6)))
		{
			catalogEntry.jkv(PdfNamedAction.b("¨­°¶¼·«¬¶®", 6));
		}
	}

	/// <summary>
	/// Returns null when no dictionary matches, when the entry is a PdfNullValue, or when
	/// extracting the contents throws; unlike GetSignatureValue it does not raise.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		PdfDictionary signatureDictionary = FindSignatureDictionary(signatureName);
		if (signatureDictionary != null)
		{
			byte[] result = null;
			try
			{
				if (!(signatureDictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 9)) is PdfNullValue))
				{
					result = PdfSignatureUtils.oka(signatureDictionary).__n19581e27de7ced00ff1ce50b();
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Returns the raw bytes of the string entry via lpq. A missing or non-string entry fails the
	/// cast inside the try and is rethrown as ArgumentException naming the signature; no matching
	/// dictionary gives null.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName)
	{
		PdfDictionary signatureDictionary = FindSignatureDictionary(signatureName);
		if (signatureDictionary != null)
		{
			try
			{
				return ((PdfString)signatureDictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 10))).lpq();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("¼¸¬³³Á¸¾±ª¬¿´¯¸Á¬®·µ¸ª", 10), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike FindSignatureField this matches only on the field dictionary's own string entry, then
	/// resolves the signature entry whether it is stored indirectly or inline. Null or empty names
	/// and a form without fields raise exceptions first.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("¡»²¿¬¯¿´¯³¨·«¯¸Õ­­¯«¤¨·«¯¸Õ­­¯«¼­¯", 7));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("ßÈ²¿¬¯¿´¯³¨·«¯¸", 7));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (dictionary == null || dictionary.jkj(PdfNamedAction.b("¬¦­ÌÌÁ", 7)) == null)
			{
				continue;
			}
			if ((dictionary.jkj(PdfNamedAction.b("¬¦­ÌÌÁ", 7)) as PdfString).lpl() != signatureName)
			{
				continue;
			}
			if (dictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 7)) is PdfReference)
			{
				return (dictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 7)) as PdfReference).aipi() as PdfDictionary;
			}
			return dictionary.jkj(PdfNamedAction.b("¨¿»´¯¯ÈÀ¶­²·­¬¨¿", 7)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// The array holds start and length pairs. Example: [0, 100, 200, 50] sums the lengths to a
	/// 150-byte result; the first pair reads 100 bytes from position 0 into offset 0, offset
	/// becomes 100, and the second reads 50 bytes from position 200 into offset 100.
	/// </summary>
	private byte[] ReadSignedBytes(PdfArray byteRange)
	{
		int total = 0;
		for (int i = 0; i < byteRange.altj() / 2; i++)
		{
			total += ((PdfNumber)byteRange.alti(2 * i + 1)).aboe();
		}
		byte[] result = new byte[total];
		int offset = 0;
		for (int i = 0; i < byteRange.altj() / 2; i++)
		{
			ReadAt(result, ((PdfNumber)byteRange.alti(2 * i)).aboe(), offset, ((PdfNumber)byteRange.alti(2 * i + 1)).aboe());
			offset = ((PdfNumber)byteRange.alti(2 * i + 1)).aboe();
		}
		return result;
	}

	/// <summary>
	/// Seeks to an absolute position, reads, then restores the previous position so other readers
	/// of stream keep their place; returns the count Read reported.
	/// </summary>
	private int ReadAt(byte[] target, int position, int offset, int count)
	{
		long current = stream.Position;
		stream.Seek(position, SeekOrigin.Begin);
		int result = stream.Read(target, offset, count);
		stream.Seek(current, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces the cached collection with an empty one, calls Catalog.alui, then registers the
	/// collection through Catalog.alub().rqn.
	/// </summary>
	public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
	{
		attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.alui();
		Catalog.alub().rqn(attachments);
		return attachments;
	}

	/// <summary>
	/// Replaces the cached collection with an empty one and stores a reference to it in the
	/// catalog.
	/// </summary>
	public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		Catalog.jkr(PdfNamedAction.b("·ª®­±¯¬±", 14), new PdfReference(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// When the security state matches the loaded encryption, no encryptor flag is active,
	/// incremental updates are on and the header version still equals FileStructure.Version, the
	/// original bytes are copied first and the document is written after them. Otherwise a new
	/// CrossTableReference built from the current one temporarily replaces it and the whole
	/// document is rewritten.
	/// </summary>
	public override void Save(Stream output)
	{
		PdfWriter writer = new PdfWriter(output);
		try
		{
			clx();
			if (Security.Enabled == encrypted && (!encrypted || !Security.Encryptor.anhw()) && FileStructure.IncrementalUpdate && DetectVersion(false) == FileStructure.Version)
			{
				WriteOriginalContent(writer);
				saved = true;
				WriteDocument(writer);
				return;
			}
			CrossTableReference crossTable = CrossTable;
			this.clj(new CrossTableReference(crossTable.aezq(), crossTable.aezx()));
			CrossTable.aezs(this);
			if (crossTable.aezu() != null)
			{
				// Only trailer entries whose lower-cased name equals the constant are carried into
				// the new trailer.
				foreach (KeyValuePair<PdfName, PdfDataObject> entry in crossTable.aezu().jkt())
				{
					if (entry.Key != null && entry.Key.aboq().ToLower() == PdfNamedAction.b("¨¿", 10))
					{
						CrossTable.aezu().jkt().Add(entry.Key, entry.Value);
					}
				}
			}
			// The finally puts the loaded cross table back even if writing throws, so the reader
			// can still resolve objects after a full save.
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				this.clj(crossTable);
			}
		}
		finally
		{
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	/// <summary>
	/// A form is created only when there is something to add; each field is then attached to the
	/// given page in list order.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			LanvoDex.Fields.PdfField field = fields[i];
			Form.Fields.eyu(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
	{
		return Pages.Add(document, page, annotations);
	}

	/// <summary>
	/// Built once from the trailer's entry; when that entry does not resolve to a dictionary the
	/// base class information is used instead.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override PdfDocumentInformation GetDocumentInformation()
	{
		if (documentInformation == null)
		{
			PdfDictionary trailer = CrossTable.aezu();
			PdfDictionary info = CrossTableReference.aezs(trailer.jkj(PdfNamedAction.b("µÛ¼¸¬·Æ¬¤¥·¤¨", 15))) as PdfDictionary;
			if (info == null)
			{
				documentInformation = base.DocumentInformation;
			}
			else
			{
				documentInformation = new PdfDocumentInformation(info, Catalog);
			}
		}
		return documentInformation;
	}

	/// <summary>
	/// When Form is not a PdfFormWidget, CreateFormWidget is called; that call only acts while the
	/// form field is null.
	/// </summary>
	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			CreateFormWidget();
		}
		return Form;
	}

	public override void Dispose2()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeated calls, from Dispose2 and the finalizer, do nothing after
	/// the first.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		disposed = true;
		// Page render sessions are managed objects, so they are disposed only on the Dispose path
		// and not from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PageRenderSession renderPage = page.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		// The in-memory copy is closed only when a constructor set initialized.
		if (initialized && stream != null)
		{
			stream.Close();
			stream.Dispose();
		}
		if (buffer != null)
		{
			buffer.Close();
			buffer = null;
		}
		stream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Clears the section collection before the base close and then disposes the reader.
	/// </summary>
	public override void Close(bool disposing)
	{
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	/// <summary>
	/// Shallow copy: the clone shares stream, buffer, cross table and cached views, so disposing
	/// either one affects both.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Writes a fresh number array under the catalog dictionary, replacing any earlier one. For
	/// each kid of the root page tree it adds the kid's first page index followed by the entry from
	/// pageNumbers at that kid's index, using a default when null. Example: kids holding 3 and 2
	/// pages give [0, first, 3, second].
	/// </summary>
	internal void BuildPageTree()
	{
		PdfDictionary labels = Catalog.jkj(PdfNamedAction.b("³¯²³¸²´­¶¶¯¸¿·¹¥¬", 4)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.jki(PdfNamedAction.b("³¯²³¸²´­¶¶¯¸¿·¹¥¬", 4), labels);
		}
		PdfArray numbers = new PdfArray();
		labels.jki(PdfNamedAction.b("«¸·¨¹¨««¹³¸´««¨", 4), numbers);
		PdfDataObject pagesEntry = Catalog.jkj(PdfNamedAction.b("³¯²³¸·®´ª·««¹³¸´««¨", 4));
		PdfDictionary pages = CrossTable.aezz(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.jkj(PdfNamedAction.b("¨¯¯µ²¨¨¢", 4)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.altj(); i++)
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.Add(new PdfNumber(pageIndex));
			PdfReference kidReference = kids.alti(i) as PdfReference;
			PdfDictionary kid = CrossTable.aezz(kidReference) as PdfDictionary;
			PdfArray kidKids = kid.jkj(PdfNamedAction.b("¨¯¯µ²¨¨¢", 4)) as PdfArray;
			pageIndex += kidKids.altj();
			numbers.Add(((PdfObjectBase)number).__n6b86b273ff34fce19d6b804e());
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEncrypted()
	{
		return encrypted;
	}

	/// <summary>
	/// Order matters: an empty cross-reference table is installed first, then the parsed cross
	/// table, then the security check, which must precede the catalog and document information
	/// because SyncDocumentInformation reads encrypted and Catalog. Streams that cannot both read
	/// and seek are rejected.
	/// </summary>
	private void Load(Stream input)
	{
		if (!input.CanRead || !input.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("±³¨®½±«¾¼®­¶·¬¬©", 19), PdfNamedAction.b("¤¥«¶­·¯®°¦¨´±", 19));
		}
		stream = input;
		CrossReferenceTable references = new CrossReferenceTable();
		this.clj(references);
		m_sections = new PdfSectionCollection(this);
		CrossTableReference crossTable = new CrossTableReference(input, this);
		// When the gql flag is false, the object-stream reader collects object offsets and hands
		// them back to the cross table before it is installed.
		if (!crossTable.aezp().gql)
		{
			ObjectStreamReader reader = new ObjectStreamReader(input, crossTable.aezp());
			Dictionary<long, ObjectOffsets.ar> offsets = reader.grt();
			crossTable.aezp().gqu(offsets, crossTable);
		}
		this.clj(crossTable);
		encrypted = Security.deo(ref userPassword);
		this.clj(CreateCatalog());
		SyncDocumentInformation();
		ReadVersion();
		ReadTaggedFlag();
		if (Catalog.jku(PdfNamedAction.b("¦©«¥­¯­°¦¨´±", 19)))
		{
			PdfDataObject entry = Catalog.jkj(PdfNamedAction.b("¦©«¥­¯­°¦¨´±", 19));
			if (entry is PdfBoolean && (entry as PdfBoolean).zim())
			{
				LoadExtensions();
			}
		}
	}

	private void LoadExtensions()
	{
	}

	/// <summary>
	/// Reads a dictionary from the root dictionary aezm returns and copies its boolean into
	/// FileStructure.TaggedPdf; the cast assumes the entry is a PdfBoolean.
	/// </summary>
	private void ReadTaggedFlag()
	{
		PdfDictionary markInfo = CrossTable.aezm().jkj(PdfNamedAction.b("ªÈ£­±", 0)) as PdfDictionary;
		if (markInfo != null && markInfo.jku(PdfNamedAction.b("ªÈ£­±", 0)))
		{
			PdfBoolean tagged = markInfo.jkj(PdfNamedAction.b("ªÈ£­±", 0)) as PdfBoolean;
			FileStructure.TaggedPdf = tagged.zim();
		}
	}

	/// <summary>
	/// LoadFile stays true only for the duration of DetectVersion.
	/// </summary>
	private void ReadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = DetectVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Reads the header from position 0 and falls back to Version1_5 when the first token does not
	/// match, the second token is missing or the lookup has no entry. A catalog version that
	/// compares greater than the header replaces it.
	/// </summary>
	private PdfVersion DetectVersion(bool loading)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfStreamReader reader = new PdfStreamReader(stream);
		reader.acsv(0L);
		string header = reader.acsx();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.jku(PdfNamedAction.b("ª²À¬±", 18)))
		{
			PdfDataObject versionObject = Catalog.jkj(PdfNamedAction.b("ª²À¬±", 18));
			if (versionObject is PdfReference)
			{
				versionObject = (versionObject as PdfReference).aipi();
			}
			catalogVersion = string.Concat(PdfNamedAction.b("¦©«¥­¯­°¦¨´±", 18), (versionObject as PdfName).aboq());
		}
		if (!header.StartsWith(PdfNamedAction.b("¦©«¥­¯­°¦¨´±", 18)))
		{
			return result;
		}
		header = reader.acsx();
		if (header == null)
		{
			return result;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		// The lookup table is static, built once and shared by every reader.
		if (VersionLookup.apye == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍÚÀ¹°¤µ", 18), 0);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍÚÀ¹°¤µ", 18), 1);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍ÷°¤µ", 18), 2);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍÚÀ¹°¤µ", 18), 3);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍÚÀ¹°¤µ", 18), 4);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍÚÀ¹°¤µ", 18), 5);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍÚÀ¹°¤µ", 18), 6);
			dictionary.Add(PdfNamedAction.b("¦©«¥­¯­°¦¨´±Ê¯·«¸İ³­ÙÍÚÀ¹°¤µ", 18), 7);
			VersionLookup.apye = dictionary;
		}
		int value;
		if (!VersionLookup.apye.TryGetValue(header, out value))
		{
			return result;
		}
		switch (value)
		{
		case 0:
			result = PdfVersion.Version1_0;
			break;
		case 1:
			result = PdfVersion.Version1_1;
			break;
		// Only during loading does this version switch off incremental updates; Save calls with
		// loading false so it leaves the setting alone.
		case 2:
			result = PdfVersion.Version1_2;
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
	/// Wraps the root dictionary from the cross table, registers the pair through PdfObjects.jlk
	/// and then checks the catalog for modification markers.
	/// </summary>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.aezm());
		PdfObjects.jlk(CrossTable.aezm(), catalog);
		if (catalog != null)
		{
			DetectModifications(catalog);
		}
		return catalog;
	}

	/// <summary>
	/// Sets the modified flag when either of two catalog entries, inline or indirect, contains one
	/// of the listed keys; the keys checked differ between the indirect and inline forms. The
	/// second entry is inspected only when the first did not already set the flag.
	/// </summary>
	private void DetectModifications(PdfDictionary catalog)
	{
		if (catalog.jku(PdfNamedAction.b("µ¯¬°¹­", 7)))
		{
			if (catalog.jkj(PdfNamedAction.b("µ¯¬°¹­", 7)) is PdfReference)
			{
				PdfDictionary entry = (catalog.jkj(PdfNamedAction.b("µ¯¬°¹­", 7)) as PdfReference).aipi() as PdfDictionary;
				if (entry != null && entry.jku(PdfNamedAction.b("¼¸©©±«®µ°", 7)))
				{
					SetModified(true);
				}
			}
			else if (catalog.jkj(PdfNamedAction.b("µ¯¬°¹­", 7)) is PdfDictionary)
			{
				PdfDictionary entry = catalog.jkj(PdfNamedAction.b("µ¯¬°¹­", 7)) as PdfDictionary;
				if (entry.jku(PdfNamedAction.b("·¨³³¬¬", 7)))
				{
					SetModified(true);
				}
				else if (entry.jku(PdfNamedAction.b("¸¿±µ»º½", 7)))
				{
					SetModified(true);
				}
			}
		}
		if (GetModified())
		{
			return;
		}
		if (!catalog.jku(PdfNamedAction.b("±ª¯«¯­", 7)))
		{
			return;
		}
		if (catalog.jkj(PdfNamedAction.b("±ª¯«¯­", 7)) is PdfReference)
		{
			PdfDictionary entry = (catalog.jkj(PdfNamedAction.b("±ª¯«¯­", 7)) as PdfReference).aipi() as PdfDictionary;
			if (entry != null && entry.jku(PdfNamedAction.b("¨°¨²ª³®¸®", 7)))
			{
				SetModified(true);
				return;
			}
			if (entry != null && entry.jku(PdfNamedAction.b("­¬­¹­©­«¸«", 7)))
			{
				SetModified(true);
			}
			return;
		}
		if (catalog.jkj(PdfNamedAction.b("±ª¯«¯­", 7)) is PdfDictionary)
		{
			PdfDictionary entry = catalog.jkj(PdfNamedAction.b("±ª¯«¯­", 7)) as PdfDictionary;
			if (entry.jku(PdfNamedAction.b("¤±©µ½¸µ­¨¶©«­®", 7)))
			{
				SetModified(true);
			}
			else if (entry.jku(PdfNamedAction.b("±¦¹´²«·´·", 7)))
			{
				SetModified(true);
			}
		}
	}

	/// <summary>
	/// Reads the trailer's entry: a reference is resolved directly, while an inline value is
	/// wrapped in a new reference, resolved, and passed to CrossTable.aezt().jll.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		PdfDataObject infoEntry = CrossTable.aezu().jkj(PdfNamedAction.b("«¬®®«¨¯®©«´´­", 18));
		if (infoEntry != null)
		{
			if (infoEntry is PdfReference)
			{
				info = CrossTableReference.aezs(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReference infoReference = new PdfReference(infoEntry);
				info = CrossTableReference.aezs(infoReference) as PdfDictionary;
				if (info != null)
				{
					CrossTable.aezt().jll(info);
				}
			}
		}
		// Only for encrypted documents with XMP metadata: each info string already present is
		// overwritten by the XMP value when that value is non-empty and differs; absent entries
		// stay absent.
		if (info != null && encrypted && Catalog.aluh() != null)
		{
			XmpMetadata xmpMetadata = Catalog.aluh();
			if (info.jku(PdfNamedAction.b("®­°¹¥»«¬´±«¿µ°¶²³¨±", 18)) && xmpMetadata.PDFSchema != null && xmpMetadata.PDFSchema.aiov() != string.Empty && xmpMetadata.PDFSchema.aiov() != (info.jkj(PdfNamedAction.b("®­°¹¥»«¬´±«¿µ°¶²³¨±", 18)) as PdfString).lpl())
			{
				info.jki(PdfNamedAction.b("®­°¹¥»«¬´±«¿µ°¶²³¨±", 18), new PdfString(xmpMetadata.PDFSchema.aiov()));
			}
			if (info.jku(PdfNamedAction.b("±ª¯«¯­ªÈ£­±", 18)) && xmpMetadata.DublinCoreSchema.ojq().agoz() != null && xmpMetadata.DublinCoreSchema.ojq().agoz()[0] != string.Empty && xmpMetadata.DublinCoreSchema.ojq().agoz()[0] != (info.jkj(PdfNamedAction.b("±ª¯«¯­ªÈ£­±", 18)) as PdfString).lpl())
			{
				info.jki(PdfNamedAction.b("±ª¯«¯­ªÈ£­±", 18), new PdfString(xmpMetadata.DublinCoreSchema.ojq().agoz()[0]));
			}
			if (info.jku(PdfNamedAction.b("ªÈ£­±", 18)) && xmpMetadata.DublinCoreSchema != null && xmpMetadata.DublinCoreSchema.ojy().alrd() != string.Empty && xmpMetadata.DublinCoreSchema.ojy().alrd() != (info.jkj(PdfNamedAction.b("ªÈ£­±", 18)) as PdfString).lpl())
			{
				info.jki(PdfNamedAction.b("ªÈ£­±", 18), new PdfString(xmpMetadata.DublinCoreSchema.ojy().alrd()));
			}
			if (info.jku(PdfNamedAction.b("¦ª¯­¯¬¥¹ª¬¶±", 18)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.alqw() != string.Empty && xmpMetadata.BasicSchema.alqw() != (info.jkj(PdfNamedAction.b("¦ª¯­¯¬¥¹ª¬¶±", 18)) as PdfString).lpl())
			{
				info.jki(PdfNamedAction.b("¦ª¯­¯¬¥¹ª¬¶±", 18), new PdfString(xmpMetadata.BasicSchema.alqw()));
			}
			// Dates are compared as DateTime.ToString text and rewritten with a fixed format when
			// they differ.
			if (info.jku(PdfNamedAction.b("®­°¹¥»«¬´±", 18)) && xmpMetadata.BasicSchema != null)
			{
				DateTime creationDate = xmpMetadata.BasicSchema.alqx();
				if (creationDate.ToString() != string.Empty)
				{
					DateTime currentCreationDate = xmpMetadata.BasicSchema.alqx();
					if (currentCreationDate.ToString() != (info.jkj(PdfNamedAction.b("®­°¹¥»«¬´±", 18)) as PdfString).lpl())
					{
						DateTime newCreationDate = xmpMetadata.BasicSchema.alqx();
						info.jki(PdfNamedAction.b("®­°¹¥»«¬´±", 18), new PdfString(newCreationDate.ToString(PdfNamedAction.b("ÆÁÁÁÆ¢§§±¤", 18))));
					}
				}
			}
			if (info.jku(PdfNamedAction.b("ªÈ£­±ÚƱ", 18)) && xmpMetadata.BasicSchema != null)
			{
				DateTime modifyDate = xmpMetadata.BasicSchema.alqz();
				if (modifyDate.ToString() != string.Empty)
				{
					DateTime currentModifyDate = xmpMetadata.BasicSchema.alqz();
					if (currentModifyDate.ToString() != (info.jkj(PdfNamedAction.b("ªÈ£­±ÚƱ", 18)) as PdfString).lpl())
					{
						DateTime newModifyDate = xmpMetadata.BasicSchema.alqz();
						info.jki(PdfNamedAction.b("ªÈ£­±ÚƱ", 18), new PdfString(newModifyDate.ToString(PdfNamedAction.b("ÆÁÁÁÆ¢§§±¤", 18))));
					}
				}
			}
		}
		// The information object is rebuilt from the final dictionary and registered with
		// PdfObjects.jlk, so GetDocumentInformation returns it without rereading the trailer.
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.jlk(info, ((PdfObjectBase)documentInformation).__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// Resolves a catalog entry to a dictionary, or null when absent or of another type; when the
	/// array inside it is empty the same entry is resolved again.
	/// </summary>
	internal PdfDictionary GetPageTree()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary dictionary = CrossTableReference.aezs(catalog.jkj(PdfNamedAction.b("²®­°¹¥»«¬´±¨¯¯µ²¨¨¢", 3))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (dictionary != null && dictionary.jku(PdfNamedAction.b("¨¯¯µ²¨¨¢", 3)))
		{
			fields = dictionary.jkj(PdfNamedAction.b("¨¯¯µ²¨¨¢", 3)) as PdfArray;
		}
		if (catalog.jku(PdfNamedAction.b("²®­°¹¥»«¬´±¨¯¯µ²¨¨¢", 3)) && fields.altj() == 0)
		{
			dictionary = CrossTableReference.aezs(catalog.jkj(PdfNamedAction.b("²®­°¹¥»«¬´±¨¯¯µ²¨¨¢", 3))) as PdfDictionary;
		}
		return dictionary;
	}

	/// <summary>
	/// Null when the catalog has no such entry or it resolves to something other than a dictionary.
	/// </summary>
	private PdfDictionary GetEmbeddedFilesDictionary()
	{
		PdfCatalog catalog = Catalog;
		return CrossTableReference.aezs(catalog.jkj(PdfNamedAction.b("¨¯¯µ²¨¨¢", 9))) as PdfDictionary;
	}

	/// <summary>
	/// Page labels are rebuilt before the cross table is written so they are included; the trailer
	/// is created last from the writer's state.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (pageNumbersSet)
		{
			BuildPageTree();
		}
		CrossTable.aezv(writer);
		PdfTrailer trailer = new PdfTrailer(writer);
		this.clj(trailer);
	}

	/// <summary>
	/// Copies the whole loaded copy into the writer, so an incremental save appends new objects
	/// after the original bytes.
	/// </summary>
	private void WriteOriginalContent(PdfWriter writer)
	{
		long length = stream.Length;
		byte[] array = new byte[length];
		stream.Position = 0L;
		stream.Read(array, 0, (int)length);
		writer.acsn(array);
	}

	/// <summary>
	/// Copies the input up to its last nonzero byte into a new MemoryStream. Example: a 10-byte
	/// input ending in three zero bytes yields a 7-byte stream. The returned stream is left
	/// positioned at its end after the write.
	/// </summary>
	private Stream TrimStream(Stream input)
	{
		byte[] array = new byte[input.Length];
		input.Position = 0L;
		input.Read(array, 0, array.Length);
		int last = array.Length - 1;
		while (array[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		System.Array.Copy(array, trimmed, last + 1);
		array = null;
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return memoryStream;
	}
}
