/*
 * Loads an existing PDF from a path, byte array or stream and exposes lazily built, cached views
 * of its form, attachments, bookmarks, document information and conformance level, then writes the
 * document back out. Each constructor copies the input into a new in-memory stream with trailing
 * zero bytes cut off and hands it to Load. Load builds the cross-reference table, repairing it
 * when needed, then sets up security, the catalog, document information, version and tagged flag
 * in that order. Save either appends to a copy of the original bytes or writes a full document
 * through a temporary cross-reference table. The signature methods find signature fields in the
 * form and read the byte ranges those fields name from the retained source stream ibf.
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
using LanvoDex.Xmp;

internal partial class sprᫍ : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Returns the ibu flag, which CheckCatalogEntries raises through ᜄ(true) while the catalog is
	/// created during Load.
	/// </summary>
	internal bool ᜉ()
	{
		return ibu;
	}

	internal void ᜄ(bool value)
	{
		ibu = value;
	}

	/// <summary>
	/// Returns ibr, which the paired setter below never assigns.
	/// </summary>
	public override PdfPageNumber __n844e20388dd97f9e974f1348()
	{
		return ibr;
	}

	/// <summary>
	/// Appends the value to the ibs collection, creating it on first use, and raises ibt so that
	/// WriteDocument rebuilds the page labels through icf on the next save.
	/// </summary>
	public override void ᜀ(PdfPageNumber value)
	{
		if (ibs == null)
		{
			ibs = new PdfPageNumberCollection();
		}
		ibt = true;
		ibs.Add(value);
	}

	internal string ᜏ()
	{
		return ibq;
	}

	internal void ᜂ(string value)
	{
		ibq = value;
	}

	/// <summary>
	/// Builds the collection once and caches it in ibp. If the catalog has no attachment
	/// dictionary, ice creates an empty collection and registers it with the catalog. Otherwise the
	/// existing dictionary is wrapped and handed to the catalog.
	/// </summary>
	public override PdfAttachmentCollection __n01485efd6a05ab365aec7ee8()
	{
		if (ibp == null)
		{
			sprᥴ attachmentDictionary = GetAttachmentDictionary();
			if (attachmentDictionary == null)
			{
				ice();
			}
			else
			{
				ibp = new PdfAttachmentCollection(attachmentDictionary, CrossTable);
				Catalog.ᜀ(ibp);
			}
		}
		return ibp;
	}

	/// <summary>
	/// Only GrayScale and CMYK are reported as stored; any other value of ibo reads as RGB.
	/// </summary>
	public override PdfColorSpace __nf49f21b85715087a7275ff65()
	{
		if (ibo == PdfColorSpace.GrayScale)
		{
			return PdfColorSpace.GrayScale;
		}
		if (ibo == PdfColorSpace.CMYK)
		{
			return PdfColorSpace.CMYK;
		}
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Normalises the value in the same way, so anything other than GrayScale or CMYK is stored as
	/// RGB.
	/// </summary>
	public override void ᜀ(PdfColorSpace value)
	{
		if (value == PdfColorSpace.GrayScale)
		{
			ibo = PdfColorSpace.GrayScale;
		}
		else if (value == PdfColorSpace.CMYK)
		{
			ibo = PdfColorSpace.CMYK;
		}
		else
		{
			ibo = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// When true, the form getter does not create an empty form for a document whose catalog has
	/// none.
	/// </summary>
	public bool ica()
	{
		return iby;
	}

	public void ᜃ(bool value)
	{
		iby = value;
	}

	/// <summary>
	/// Has three outcomes: wrap the existing form dictionary, create and register a new empty form,
	/// or, when creation is suppressed by ica, try to build a form from page annotations. The
	/// result is cached in ibh.
	/// </summary>
	public override PdfForm __n9ba8e90e2376b82eff7294a5()
	{
		if (ibh == null)
		{
			sprᥴ formDictionary = GetFormDictionary();
			if (formDictionary == null)
			{
				if (!ica())
				{
					ibh = new PdfFormWidget(CrossTable);
					// The new form is stored in the catalog as an indirect reference, then handed
					// to the catalog's own setter.
					Catalog.ᜁ(PdfNamedAction.b("", 17), new sprᦈ((spr᠒)ibh));
					Catalog.ᜀ(ibh);
				}
			}
			else
			{
				ibh = new PdfFormWidget(formDictionary, CrossTable);
				Catalog.ᜀ(ibh);
				// Unless PdfPageBase.cwo is set, each loaded page that is a PdfPageWidget gets cxz
				// called once the existing form has been wrapped.
				if (!PdfPageBase.cwo)
				{
					for (int i = 0; i < (ibh.CrossTable.ᜍ() as sprᫍ).Pages.Count; i++)
					{
						PdfPageWidget pageWidget = (ibh.CrossTable.ᜍ() as sprᫍ).Pages[i] as PdfPageWidget;
						if (pageWidget != null)
						{
							pageWidget.cxz();
						}
					}
				}
			}
			// ibi makes the annotation scan run at most once per document, even though ibh may
			// stay null and the getter may be called again.
			if (ibh == null && !ibi)
			{
				ibi = true;
				LoadFieldsFromAnnotations();
			}
		}
		return ibh;
	}

	/// <summary>
	/// The first form is only a scratch parser for turning annotations into fields. The real form
	/// ibh is created and registered only when the first annotation yields a field, so a document
	/// with no field annotations keeps a null form.
	/// </summary>
	private void LoadFieldsFromAnnotations()
	{
		PdfFormWidget formWidget = new PdfFormWidget(CrossTable);
		if (PdfPageBase.cwo)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
			if (pageWidget == null)
			{
				continue;
			}
			foreach (sprᥴ annotation in pageWidget.TerminalAnnotation)
			{
				// Annotations that the parser does not turn into a field return null and are
				// skipped.
				PdfField field = formWidget.FieldsWidget.ᜀ(annotation);
				if (field == null)
				{
					continue;
				}
				if (ibh == null)
				{
					ibh = new PdfFormWidget(CrossTable);
					Catalog.ᜀ(ibh);
				}
				ibh.TerminalFields.Add(annotation);
				ibh.FieldsWidget.ᜀ(field);
			}
		}
	}

	/// <summary>
	/// When the catalog has the outlines entry, the bookmarks are built from the resolved
	/// dictionary and ᜈ is called on them. Otherwise ᜐ creates and registers an empty collection.
	/// Either result is cached in ibj.
	/// </summary>
	public override PdfBookmarkCollection ᜟ()
	{
		if (ibj == null)
		{
			if (Catalog.ᜆ(PdfNamedAction.b("", 8)))
			{
				sprᥴ outlines = sprₕ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 8))) as sprᥴ;
				ibj = new PdfBookmarkCollection(outlines, CrossTable);
				ibj.ᜈ();
			}
			else
			{
				ibj = ᜐ();
			}
		}
		return ibj;
	}

	/// <summary>
	/// Creates the ayz helper for this document on the first call and returns that same instance
	/// afterwards.
	/// </summary>
	internal ayz icb()
	{
		if (ibz == null)
		{
			ibz = new ayz(this);
		}
		return ibz;
	}

	/// <summary>
	/// Any value other than None set here short-circuits the detection in the getter below.
	/// </summary>
	public override void ᜀ(PdfConformanceLevel value)
	{
		ibw = value;
	}

	/// <summary>
	/// Detection starts from the output intents array. If intents exist and the result is not
	/// Pdf_A1B, that result is returned as is. Otherwise the XMP metadata decides: when no matching
	/// part and conformance pair is found there, the level becomes None. Because None is not
	/// treated as cached, each later call detects again. For example, an intent marking Pdf_A1B
	/// with XMP lacking both values still ends as None.
	/// </summary>
	public override PdfConformanceLevel ᜍ()
	{
		if (ibw != PdfConformanceLevel.None)
		{
			return ibw;
		}
		ayx outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 11)) as ayx;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.ᜉ(); i++)
			{
				// Array entries that are not dictionaries are skipped.
				sprᥴ intent = outputIntents.ᜂ(i) as sprᥴ;
				if (intent == null)
				{
					continue;
				}
				ahw subtype = intent.ᜈ(PdfNamedAction.b("", 11)) as ahw;
				if (subtype.ᜅ() == PdfNamedAction.b("", 11))
				{
					ibw = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				// The Pdf_X1A2001 result also requires the document information dictionary to
				// carry a version string equal to a fixed value.
				if (subtype.ᜅ() == PdfNamedAction.b("", 11) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 11)))
				{
					spr᪱ version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 11)) as spr᪱;
					if (version.ᜆ() == PdfNamedAction.b("", 11))
					{
						ibw = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		if (outputIntents != null && ibw != PdfConformanceLevel.Pdf_A1B)
		{
			return ibw;
		}
		string partKey = PdfNamedAction.b("", 11);
		string conformanceKey = PdfNamedAction.b("", 11);
		XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// The scan looks only two levels below the xmpmeta element. For each grandchild it first
		// checks the part and conformance attributes, then child elements with those names.
		foreach (XmlNode node in xmpMeta.ChildNodes)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				XmlAttribute partAttribute = child.Attributes[partKey];
				XmlAttribute conformanceAttribute = child.Attributes[conformanceKey];
				if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b("", 11) && conformanceAttribute.Value == PdfNamedAction.b("", 11))
				{
					ibw = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				// Grandchildren whose inner XML lacks a fixed marker are skipped before the
				// element check.
				if (!child.InnerXml.Contains(PdfNamedAction.b("", 11)))
				{
					continue;
				}
				if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", 11) && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.b("", 11))
				{
					ibw = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (child[partKey] != null && child[partKey].InnerText == PdfNamedAction.b("", 11) && child[conformanceKey] != null && child[conformanceKey].InnerText == PdfNamedAction.b("", 11))
				{
					ibw = PdfConformanceLevel.Pdf_A1A;
					found = true;
					break;
				}
			}
			// Stops the outer loop as soon as an inner match has set ibw.
			if (found)
			{
				break;
			}
		}
		if (!found)
		{
			ibw = PdfConformanceLevel.None;
		}
		return ibw;
	}

	/// <summary>
	/// The chained overload disposes the opened file stream once its trimmed copy exists, so the
	/// file is not held open. ibk lets ReleaseResources close the in-memory copy, and ibv keeps the
	/// path for icc.
	/// </summary>
	public sprᫍ(string path)
		: this(OpenFile(path), true)
	{
		ibk = true;
		ibv = path;
	}

	/// <summary>
	/// The password is passed to the chained constructor for decryption and is also kept through ᜂ
	/// in ibq. The path goes to ibv.
	/// </summary>
	public sprᫍ(string path, string password)
		: this(OpenFile(path), password)
	{
		ibk = true;
		ᜂ(password);
		ibv = path;
	}

	/// <summary>
	/// OpenBytes wraps the array, and the chained constructor copies it into a trimmed stream
	/// before loading.
	/// </summary>
	public sprᫍ(byte[] data)
		: this(OpenBytes(data), true)
	{
		ibk = true;
	}

	public sprᫍ(byte[] data, string password)
		: this(OpenBytes(data), password)
	{
		ᜂ(password);
		ibk = true;
	}

	/// <summary>
	/// ibn is a separate scratch stream that icc uses as a save target. It is created before the
	/// null check, and TrimTrailingZeros runs before the source is disposed, so loading only
	/// touches the trimmed copy.
	/// </summary>
	internal sprᫍ(Stream stream, bool disposeSource)
	{
		ibn = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		Load(trimmed);
	}

	/// <summary>
	/// The password is stored in ibe before Load, because LoadSecurity reads ibe to authenticate.
	/// </summary>
	internal sprᫍ(Stream stream, string password, bool disposeSource)
	{
		ibn = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		ibe = password;
		Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is only copied, never disposed. ibk is set after Load so that disposal
	/// closes the internal copy.
	/// </summary>
	public sprᫍ(Stream stream)
	{
		ibn = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
		ibk = true;
	}

	/// <summary>
	/// A null password is rejected here, whereas LoadSecurity would otherwise treat a missing
	/// password as empty. This overload does not set ibk itself.
	/// </summary>
	public sprᫍ(Stream stream, string password)
	{
		ibn = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		ibe = password;
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
	}

	/// <summary>
	/// Passes false so that page render objects are not disposed on this path, leaving only the
	/// stream release and reference clearing.
	/// </summary>
	protected override void __n956e6de7a9f35b6174829277()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// Read-only files go straight to OpenRead. Other files are opened for reading with read
	/// sharing, falling back to OpenRead if that throws an IOException. A path that does not exist
	/// raises ArgumentException.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		if (File.Exists(path))
		{
			FileInfo fileInfo = new FileInfo(path);
			if ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0)
			{
				return fileInfo.OpenRead();
			}
			try
			{
				return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				return fileInfo.OpenRead();
			}
		}
		throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
	}

	private static Stream OpenBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		// The array is wrapped rather than copied here, but the constructor copies it again when
		// trimming.
		return new MemoryStream(data);
	}

	/// <summary>
	/// Saves back over the loaded data. Under the same conditions that make Save incremental, the
	/// writer is rewound and the document is written into ibf itself. Otherwise a full save goes to
	/// ibn, and the contents of ibf are written to the original path when one was given.
	/// </summary>
	public void icc()
	{
		ibf.Position = 0L;
		if (!ibf.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 0));
		}
		using (sprᾱ writer = new sprᾱ(ibf))
		{
			bool saveInPlace = Security.Enabled == ibg
				&& (!ibg || !Security.Encryptor.rzf())
				&& FileStructure.IncrementalUpdate
				&& ibf.CanWrite;
			if (saveInPlace)
			{
				writer.ᜁ(0L);
				Save(ibf);
				return;
			}
			Save(ibn);
			if (string.IsNullOrEmpty(ibv))
			{
				return;
			}
			using (FileStream fileStream = new FileStream(ibv, FileMode.Open, FileAccess.Write))
			{
				int length = (int)ibf.Length;
				ibf.Position = 0L;
				byte[] buffer = new byte[length];
				ibf.Read(buffer, 0, length);
				fileStream.Write(buffer, 0, length);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing when ibh is already set. It checks the field directly, so it never triggers the
	/// lazy form loading in the getter.
	/// </summary>
	public void icd()
	{
		if (ibh == null)
		{
			ibh = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 5), new sprᦈ((spr᠒)ibh));
			Catalog.ᜀ(ibh);
		}
	}

	/// <summary>
	/// Both public entry points share one routine and differ only in the flag forwarded to nu.ᜀ.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		return ᜀ(signatureName, false);
	}

	internal bool ᜁ(string signatureName)
	{
		return ᜀ(signatureName, true);
	}

	/// <summary>
	/// Empty names, forms without fields and unknown names throw before any bytes are read. A field
	/// without a signature dictionary yields false. Failures inside the try, whether parsing or
	/// checking, are rethrown as ArgumentException naming the signature, so callers see one
	/// exception type.
	/// </summary>
	internal bool ᜀ(string signatureName, bool flag)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 16));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 16));
		}
		PdfSignatureFieldWidget signatureField = FindSignatureField(form, signatureName);
		if (signatureField == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 16), signatureName));
		}
		sprᥴ fieldDictionary = signatureField.Dictionary;
		try
		{
			sprᥴ signatureDictionary;
			// The signature entry may be an indirect reference or a direct dictionary, so both
			// forms are resolved.
			if (fieldDictionary.ᜈ(PdfNamedAction.b("", 16)) is sprᦈ)
			{
				signatureDictionary = (fieldDictionary.ᜈ(PdfNamedAction.b("", 16)) as sprᦈ).ᜅ() as sprᥴ;
			}
			else
			{
				signatureDictionary = fieldDictionary.ᜈ(PdfNamedAction.b("", 16)) as sprᥴ;
			}
			if (signatureDictionary == null)
			{
				return false;
			}
			// If the first key has no array, a second key is tried for the byte range.
			ayx byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 16)) as ayx;
			if (byteRange == null)
			{
				byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("", 16)) as ayx;
			}
			byte[] signedBytes = ReadByteRange(byteRange);
			PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
			sprᥴ nextDictionary = nextField != null ? nextField.Dictionary : null;
			// When the field after this one carries a different name and its own byte range, the
			// check runs on that field's bytes instead of this field's bytes.
			if (nextDictionary != null
				&& nextDictionary.ᜈ(PdfNamedAction.b("", 16)) != null
				&& (nextDictionary.ᜈ(PdfNamedAction.b("", 16)) as spr᪱).ᜆ() != signatureName)
			{
				ayx nextByteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 16)) as ayx;
				if (nextByteRange == null)
				{
					nextByteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 16)) as ayx;
				}
				if (nextByteRange != null)
				{
					byte[] nextBytes = ReadByteRange(nextByteRange);
					return nu.ᜀ(signatureDictionary, flag).ᜀ(nextBytes);
				}
			}
			return nu.ᜀ(signatureDictionary, flag).ᜀ(signedBytes);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 16), signatureName));
		}
	}

	/// <summary>
	/// Returns the first signature field, in form order, whose signature object has the name or
	/// whose dictionary holds the name as a string entry. Non-signature fields are skipped, and
	/// null is returned when nothing matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			sprᥴ dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (dictionary != null && dictionary.ᜈ(PdfNamedAction.b("", 1)) != null && (dictionary.ᜈ(PdfNamedAction.b("", 1)) as spr᪱).ᜆ() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Throws when the form has no fields. Returns true as soon as any signature field's reference
	/// array holds a dictionary whose resolved entry equals a fixed name. Otherwise returns true
	/// only if the catalog's permissions dictionary contains a particular key.
	/// </summary>
	internal bool ᜎ()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 6));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			sprᥴ dictionary = field.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 6)))
			{
				continue;
			}
			// Only fields whose dictionary has the reference entry are examined; each element of
			// that array is treated as a dictionary.
			ayx references = sprₕ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 6))) as ayx;
			foreach (sprᥴ reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 6)) && (sprₕ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 6))) as spr᪱).ᜆ() == PdfNamedAction.b("", 6))
				{
					return true;
				}
			}
		}
		sprᥴ permissions = sprₕ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 6))) as sprᥴ;
		if (permissions == null)
		{
			return false;
		}
		if (!permissions.ᜆ(PdfNamedAction.b("", 6)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same scan as ᜎ, but removes every matching signature field from the form and then
	/// deletes the key from the catalog's permissions dictionary when present.
	/// </summary>
	internal void ᜑ()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 11));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			sprᥴ dictionary = field.Dictionary;
			if (!dictionary.ᜆ(PdfNamedAction.b("", 11)))
			{
				continue;
			}
			ayx references = sprₕ.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 11))) as ayx;
			foreach (sprᥴ reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 11)) && (sprₕ.ᜂ(reference.ᜈ(PdfNamedAction.b("", 11))) as spr᪱).ᜆ() == PdfNamedAction.b("", 11))
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}
		sprᥴ permissions = sprₕ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 11))) as sprᥴ;
		if (permissions.ᜆ(PdfNamedAction.b("", 11)))
		{
			permissions.ᜇ(PdfNamedAction.b("", 11));
		}
	}

	/// <summary>
	/// Returns the field after the named one, or the named field itself when it is last. For
	/// example, with fields S1, S2 and S3, asking for S2 gives S3 and asking for S3 gives S3. If
	/// the following entry is not a signature field the result is null. With no match, the last
	/// loop value is returned.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			sprᥴ dictionary = field.Dictionary;
			bool matches = dictionary != null
				&& dictionary.ᜈ(PdfNamedAction.b("", 5)) != null
				&& (dictionary.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ() == signatureName;
			if (!matches)
			{
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			}
			if (matches)
			{
				if (i == form.FieldsWidget.Count - 1)
				{
					return field;
				}
				return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
		}
		return field;
	}

	/// <summary>
	/// Returns the bytes from nu.ᜀ for the first field matching by dictionary name or signature
	/// name. It returns null when the contents entry is of type sprắ or when no field matches. An
	/// exception for one field is swallowed and the search moves on to the next field.
	/// </summary>
	internal byte[] ᜅ(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 2));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 2));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			sprᥴ dictionary = field.Dictionary;
			bool matches = dictionary != null
				&& dictionary.ᜈ(PdfNamedAction.b("", 2)) != null
				&& (dictionary.ᜈ(PdfNamedAction.b("", 2)) as spr᪱).ᜆ() == signatureName;
			if (!matches)
			{
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			try
			{
				sprᥴ signatureDictionary;
				if (dictionary.ᜈ(PdfNamedAction.b("", 2)) is sprᦈ)
				{
					signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 2)) as sprᦈ).ᜅ() as sprᥴ;
				}
				else
				{
					signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 2)) as sprᥴ;
				}
				ft contents = signatureDictionary.ᜈ(PdfNamedAction.b("", 2));
				if (contents is sprắ)
				{
					return null;
				}
				return nu.ᜀ(signatureDictionary).ᜄ();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike ᜅ, this matches only by the name string in the field dictionary and turns any failure
	/// into ArgumentException. The result is the raw bytes of a string entry in the signature
	/// dictionary.
	/// </summary>
	internal byte[] ᜄ(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 5));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 5));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			sprᥴ dictionary = field.Dictionary;
			if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("", 5)) == null)
			{
				continue;
			}
			if ((dictionary.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ() != signatureName)
			{
				continue;
			}
			try
			{
				sprᥴ signatureDictionary;
				if (dictionary.ᜈ(PdfNamedAction.b("", 5)) is sprᦈ)
				{
					signatureDictionary = (dictionary.ᜈ(PdfNamedAction.b("", 5)) as sprᦈ).ᜅ() as sprᥴ;
				}
				else
				{
					signatureDictionary = dictionary.ᜈ(PdfNamedAction.b("", 5)) as sprᥴ;
				}
				return (signatureDictionary.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜎ();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the array as start and length pairs, and any odd trailing element is ignored by the
	/// integer division. Every pair is validated against the length of ibf before the buffer is
	/// allocated.
	/// </summary>
	private byte[] ReadByteRange(ayx byteRange)
	{
		long sourceLength = ibf.Length;
		long total = 0L;
		// Example: for the pairs 0,100 and 200,50 on a 300-byte source, both pairs fit, the total
		// is 150, and a 150-byte buffer is filled.
		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			int start = (byteRange.ᜂ(2 * i) as sprᝂ).ᜀ();
			int length = (byteRange.ᜂ(2 * i + 1) as sprᝂ).ᜀ();
			if (start < 0 || length < 0 || start > sourceLength - length)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += length;
			if (total > sourceLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] buffer = new byte[total];
		int offset = 0;
		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			ReadSource(buffer, (byteRange.ᜂ(2 * i) as sprᝂ).ᜀ(), offset, (byteRange.ᜂ(2 * i + 1) as sprᝂ).ᜀ());
			offset = (byteRange.ᜂ(2 * i + 1) as sprᝂ).ᜀ();
		}
		return buffer;
	}

	/// <summary>
	/// Restores the previous position so that other readers of ibf are unaffected. Returns the byte
	/// count Stream.Read reports, which may be less than requested.
	/// </summary>
	private int ReadSource(byte[] buffer, int position, int offset, int count)
	{
		long oldPosition = ibf.Position;
		ibf.Seek(position, SeekOrigin.Begin);
		int result = ibf.Read(buffer, offset, count);
		ibf.Seek(oldPosition, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces ibp with an empty collection, calls ᜇ on the catalog, then registers the collection
	/// with the object ᜁ returns.
	/// </summary>
	public PdfAttachmentCollection ice()
	{
		ibp = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(ibp);
		return ibp;
	}

	/// <summary>
	/// Replaces ibj with an empty collection stored in the catalog as an indirect reference.
	/// </summary>
	public PdfBookmarkCollection ᜐ()
	{
		ibj = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 1), new sprᦈ((spr᠒)ibj));
		return ibj;
	}

	/// <summary>
	/// Appends to a copy of the original bytes only when the security state equals what was loaded,
	/// the encryptor check passes when encrypted, incremental update is on, and the file's version
	/// still equals FileStructure.Version. ibx is raised for that path before writing.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (sprᾱ writer = new sprᾱ(stream))
		{
			ᜩ();
			bool incremental = Security.Enabled == ibg
				&& (!ibg || !Security.Encryptor.rzf())
				&& FileStructure.IncrementalUpdate
				&& ReadVersion(false) == FileStructure.Version;
			if (incremental)
			{
				CopySource(writer);
				ibx = true;
				WriteDocument(writer);
				return;
			}
			// A full save swaps in a fresh cross-reference table built from parts of the current
			// one. The finally block restores the loaded table even if writing throws.
			sprₕ crossTable = CrossTable;
			base.ᜀ(new sprₕ(crossTable.ᜉ(), crossTable.ᜇ()));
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

	/// <summary>
	/// A form is created only when there is at least one field to add. Each field is then added to
	/// the form together with the given page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			icd();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.ᜀ(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ayx> references)
	{
		return Pages.ᜀ(document, page, references);
	}

	/// <summary>
	/// Uses the trailer's information dictionary when present and falls back to the base
	/// implementation otherwise. The result is cached in ibm.
	/// </summary>
	public override PdfDocumentInformation __n7e6de8310002e8a3b1672ab1()
	{
		if (ibm == null)
		{
			sprᥴ trailer = CrossTable.ᜋ();
			sprᥴ info = sprₕ.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 16))) as sprᥴ;
			if (info == null)
			{
				ibm = base.DocumentInformation;
			}
			else
			{
				ibm = new PdfDocumentInformation(info, Catalog);
			}
		}
		return ibm;
	}

	/// <summary>
	/// When the form getter does not yield a PdfFormWidget, icd creates and registers an empty one.
	/// </summary>
	internal override PdfForm GetForm()
	{
		if (!(Form is PdfFormWidget))
		{
			icd();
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
		Dispose();
	}

	/// <summary>
	/// ibl makes repeated calls no-ops. Render pages are disposed only on the Dispose path. The
	/// source stream is closed only when ibk was set, and the cached form, pages and bookmarks are
	/// dropped either way.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (ibl)
		{
			return;
		}
		ibl = true;
		if (disposing)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				acd renderPage = Pages[i].RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		if (ibk && ibf != null)
		{
			ibf.Close();
			ibf.Dispose();
		}
		ibf = null;
		ibh = null;
		MPages = null;
		ibj = null;
	}

	/// <summary>
	/// Clears the sections before the base close, then disposes this document.
	/// </summary>
	public override void Close(bool value)
	{
		m_sections = null;
		base.Close(value);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares ibf, the catalog, the cross-reference table
	/// and every cached collection.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Replaces the page label number array with one pair per kid of the root pages node: the start
	/// index, then the label from ibs or a default PdfPageNumber. The index advances by the kid's
	/// own kids count. Example: kids holding 3 and 2 pages give 0, label, 3, label.
	/// </summary>
	internal void icf()
	{
		sprᥴ pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 7)) as sprᥴ;
		if (pageLabels == null)
		{
			pageLabels = new sprᥴ();
			Catalog.ᜀ(PdfNamedAction.b("", 7), pageLabels);
		}
		ayx numbers = new ayx();
		pageLabels.ᜀ(PdfNamedAction.b("", 7), numbers);
		ft pagesReference = Catalog.ᜈ(PdfNamedAction.b("", 7));
		sprᥴ pages = CrossTable.ᜄ(pagesReference) as sprᥴ;
		ayx kids = pages.ᜈ(PdfNamedAction.b("", 7)) as ayx;
		int pageIndex = 0;
		for (int i = 0; i < kids.ᜉ(); i++)
		{
			PdfPageNumber pageNumber = ibs[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			numbers.ᜃ(new sprᝂ(pageIndex));
			sprᦈ kidReference = kids.ᜂ(i) as sprᦈ;
			sprᥴ kid = CrossTable.ᜄ(kidReference) as sprᥴ;
			ayx kidPages = kid.ᜈ(PdfNamedAction.b("", 7)) as ayx;
			pageIndex += kidPages.ᜉ();
			numbers.ᜃ(((spr᠒)pageNumber).ᜀ());
		}
	}

	internal override bool __n6235e2d6b703075f237d6e78()
	{
		return ibg;
	}

	/// <summary>
	/// The stream must be readable and seekable, and it is kept as ibf for later saves and
	/// signature reads. LoadSecurity runs before CreateCatalog, so the cross-reference table
	/// already has the encryptor when the catalog is built. LoadDocumentInformation reads both ibg
	/// and Catalog, so it must come after both.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead)
		{
			throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
		}
		ibf = stream;
		sprᮇ objects = new sprᮇ();
		base.ᜀ(objects);
		m_sections = new PdfSectionCollection(this);
		sprₕ crossTable = new sprₕ(stream, this);
		// When the table reports itself unusable, offsets are recovered with sprỔ and fed back
		// into it before it is installed.
		if (!crossTable.ᜌ().ᜍ)
		{
			sprỔ repairer = new sprỔ(stream, crossTable.ᜌ());
			Dictionary<long, ar.av> offsets = repairer.ᜀ();
			crossTable.ᜌ().ᜀ(offsets, crossTable);
		}
		base.ᜀ(crossTable);
		ibg = LoadSecurity();
		base.ᜀ(CreateCatalog());
		LoadDocumentInformation();
		LoadVersion();
		LoadTaggedPdf();
	}

	/// <summary>
	/// The tagged flag is set only when the root's dictionary carries the entry; otherwise
	/// FileStructure keeps its current value.
	/// </summary>
	private void LoadTaggedPdf()
	{
		sprᥴ markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 11)) as sprᥴ;
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 11)))
		{
			sprᳰ marked = markInfo.ᜈ(PdfNamedAction.b("", 11)) as sprᳰ;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	private void LoadVersion()
	{
		// LoadFile is true only while Version is assigned here.
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to Version1_5, and that default is returned when the header token lacks the
	/// expected prefix, when no next token exists, or when the token matches none of the recognised
	/// values. A catalog version that sorts after the header token replaces it.
	/// </summary>
	private PdfVersion ReadVersion(bool loading)
	{
		PdfVersion version = PdfVersion.Version1_5;
		sprᰢ reader = new sprᰢ(ibf);
		// Reads from the start of ibf regardless of the current position, and the reader is
		// created fresh on every call.
		reader.ᜁ(0L);
		string token = reader.ᜂ();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b("", 13)))
		{
			ft entry = Catalog.ᜈ(PdfNamedAction.b("", 13));
			if (entry is sprᦈ)
			{
				entry = (entry as sprᦈ).ᜅ();
			}
			catalogVersion = PdfNamedAction.b("", 13) + (entry as ahw).ᜅ();
		}
		if (!token.StartsWith(PdfNamedAction.b("", 13)))
		{
			return version;
		}
		token = reader.ᜂ();
		if (token == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(token, catalogVersion) < 0)
		{
			token = catalogVersion;
		}
		if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_0;
		}
		else if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_1;
		}
		else if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_2;
			// Only during loading does this version turn off incremental update; the check in Save
			// passes false so it leaves the setting alone.
			if (loading)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_3;
		}
		else if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_4;
		}
		else if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_5;
		}
		else if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_6;
		}
		else if (token == PdfNamedAction.b("", 13))
		{
			version = PdfVersion.Version1_7;
		}
		return version;
	}

	/// <summary>
	/// Wraps the root dictionary in a catalog, registers it with PdfObjects and runs the entry
	/// checks that may set ibu.
	/// </summary>
	private ayy CreateCatalog()
	{
		ayy catalog = new ayy(this, CrossTable.ᜊ());
		PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
		sprᥴ catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			CheckCatalogEntries(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Checks two catalog entries, each of which may be an indirect reference or a direct
	/// dictionary, and sets ibu when given keys are present. The second check is skipped once the
	/// first has set the flag.
	/// </summary>
	private void CheckCatalogEntries(sprᥴ catalog)
	{
		if (catalog.ᜆ(PdfNamedAction.b("", 0)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", 0)) is sprᦈ)
			{
				sprᥴ first = (catalog.ᜈ(PdfNamedAction.b("", 0)) as sprᦈ).ᜅ() as sprᥴ;
				if (first != null && first.ᜆ(PdfNamedAction.b("", 0)))
				{
					ᜄ(true);
				}
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 0)) is sprᥴ)
			{
				sprᥴ first = catalog.ᜈ(PdfNamedAction.b("", 0)) as sprᥴ;
				if (first.ᜆ(PdfNamedAction.b("", 0)) || first.ᜆ(PdfNamedAction.b("", 0)))
				{
					ᜄ(true);
				}
			}
		}
		if (ᜉ() || !catalog.ᜆ(PdfNamedAction.b("", 0)))
		{
			return;
		}
		if (catalog.ᜈ(PdfNamedAction.b("", 0)) is sprᦈ)
		{
			sprᥴ second = (catalog.ᜈ(PdfNamedAction.b("", 0)) as sprᦈ).ᜅ() as sprᥴ;
			if (second != null && (second.ᜆ(PdfNamedAction.b("", 0)) || second.ᜆ(PdfNamedAction.b("", 0))))
			{
				ᜄ(true);
			}
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", 0)) is sprᥴ)
		{
			sprᥴ second = catalog.ᜈ(PdfNamedAction.b("", 0)) as sprᥴ;
			if (second.ᜆ(PdfNamedAction.b("", 0)) || second.ᜆ(PdfNamedAction.b("", 0)))
			{
				ᜄ(true);
			}
		}
	}

	/// <summary>
	/// A direct information entry is wrapped in a reference and resolved, and the result is passed
	/// to CrossTable.ori().ᜃ. For encrypted documents with XMP metadata, each existing information
	/// entry is overwritten by its XMP counterpart when that value is non-empty and differs. The
	/// dictionary is then wrapped into ibm and registered.
	/// </summary>
	private void LoadDocumentInformation()
	{
		sprᥴ info = null;
		ft infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 5));
		if (infoEntry != null)
		{
			if (infoEntry is sprᦈ)
			{
				info = sprₕ.ᜂ(infoEntry) as sprᥴ;
			}
			else
			{
				sprᦈ reference = new sprᦈ(infoEntry);
				info = sprₕ.ᜂ(reference) as sprᥴ;
				CrossTable.ori().ᜃ(info);
			}
		}
		if (info != null && ibg && Catalog.ᜊ() != null)
		{
			XmpMetadata metadata = Catalog.ᜊ();
			if (info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.ᜅ() != string.Empty
				&& metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new spr᪱(metadata.PDFSchema.ᜅ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.DublinCoreSchema.ᜍ().ᜄ() != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new spr᪱(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new spr᪱(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜌ() != string.Empty
				&& metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new spr᪱(metadata.BasicSchema.ᜌ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜅ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ())
			{
				DateTime creationDate = metadata.BasicSchema.ᜅ();
				// XMP dates are re-serialised with a fixed format string before being stored as
				// string entries.
				info.ᜀ(PdfNamedAction.b("", 5), new spr᪱(creationDate.ToString(PdfNamedAction.b("", 5))));
			}
			if (info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜋ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 5)) as spr᪱).ᜆ())
			{
				DateTime modificationDate = metadata.BasicSchema.ᜋ();
				info.ᜀ(PdfNamedAction.b("", 5), new spr᪱(modificationDate.ToString(PdfNamedAction.b("", 5))));
			}
		}
		if (info != null)
		{
			ibm = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ᜀ(info, ((spr᠒)ibm).ᜀ());
		}
	}

	/// <summary>
	/// Returns false and leaves security untouched when there is no encrypt dictionary. A missing
	/// password is treated as empty. The trailer ID is required, and its first element is used for
	/// authentication. An authentication failure throws PdfDocumentException. On success the
	/// encryptor is installed in a new PdfSecurity and on the cross-reference table.
	/// </summary>
	private bool LoadSecurity()
	{
		bool encrypted = false;
		sprᥴ trailer = CrossTable.ᜋ();
		sprᥴ encryptDictionary = CrossTable.ᜇ();
		if (encryptDictionary == null)
		{
			return encrypted;
		}
		if (ibe == null)
		{
			ibe = string.Empty;
		}
		ft idEntry = trailer.ᜈ(PdfNamedAction.b("", 12));
		if (idEntry == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 12));
		}
		ayx ids = idEntry as ayx;
		spr᪱ firstId = ids.ᜂ(0) as spr᪱;
		encrypted = true;
		bbi encryptor = new bbi();
		if (encryptDictionary.ᜆ(PdfNamedAction.b("", 12)))
		{
			// The optional boolean entry is passed to the encryptor before the dictionary itself.
			encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 12)) as sprᳰ).ᜃ());
		}
		encryptor.ᜁ(encryptDictionary);
		if (!encryptor.ᜀ(ibe, firstId))
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 12));
		}
		encryptDictionary.ᜃ(false);
		LanvoDex.Security.PdfSecurity pdfSecurity = new LanvoDex.Security.PdfSecurity();
		pdfSecurity.Encryptor = encryptor;
		base.ᜀ(pdfSecurity);
		CrossTable.ᜀ(encryptor);
		return encrypted;
	}

	/// <summary>
	/// Resolves the catalog's form entry; the result is null when the entry is missing or does not
	/// resolve to a dictionary.
	/// </summary>
	private sprᥴ GetFormDictionary()
	{
		ayy catalog = Catalog;
		sprᥴ form = sprₕ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 15))) as sprᥴ;
		ayx fields = new ayx();
		if (form != null && form.ᜆ(PdfNamedAction.b("", 15)))
		{
			fields = form.ᜈ(PdfNamedAction.b("", 15)) as ayx;
		}
		if (catalog.ᜆ(PdfNamedAction.b("", 15)) && fields.ᜉ() == 0)
		{
			form = sprₕ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 15))) as sprᥴ;
		}
		return form;
	}

	private sprᥴ GetAttachmentDictionary()
	{
		ayy catalog = Catalog;
		return sprₕ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 2))) as sprᥴ;
	}

	/// <summary>
	/// Page labels are rebuilt only after a page number has been added. The body goes through the
	/// cross-reference table, and the trailer is written last through a new sprῺ.
	/// </summary>
	private void WriteDocument(sprᾱ writer)
	{
		writer.ᜀ(this);
		if (ibt)
		{
			icf();
		}
		CrossTable.ᜅ(writer);
		sprῺ trailerWriter = new sprῺ(writer);
		base.ᜀ(trailerWriter);
	}

	/// <summary>
	/// Buffers all of ibf in memory and writes it through the writer, leaving ibf positioned at its
	/// end.
	/// </summary>
	private void CopySource(sprᾱ writer)
	{
		long length = ibf.Length;
		byte[] buffer = new byte[length];
		ibf.Position = 0L;
		ibf.Read(buffer, 0, (int)length);
		writer.ᜀ(buffer);
	}

	/// <summary>
	/// Reads the whole stream from position zero, so it needs Length and seeking. Trailing zero
	/// bytes are cut off, and the rest goes into a new MemoryStream left positioned at its end.
	/// Example: 10 bytes whose last three are zero give a 7-byte stream.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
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
		data = null;
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return memoryStream;
	}
}
