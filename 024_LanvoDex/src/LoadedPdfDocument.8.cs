/*
 * Loads a PDF from a path, byte array or seekable stream, keeps the source stream in jnf, and
 * builds cross-reference, encryption, catalog, information, version and mark-info state through
 * Load in a fixed order. Getters for forms, attachments, bookmarks and document information build
 * their objects from the catalog or trailer on first use and cache them in fields. Save and
 * SaveToFile either append new content after the original bytes or rewrite the whole document
 * through a temporary object helper. The signature methods find signature fields by a name entry
 * and read signed byte ranges back from jnf. Dispose and the finalizer share ReleaseResources,
 * whose flag lets the release run once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Attachments;
using LanvoDex.Annotations;
using LanvoDex.Xmp;
using LanvoDex.Fields;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// CheckCatalogStructure sets this flag through SetStructureDamaged while the document loads.
	/// </summary>
	internal bool IsStructureDamaged()
	{
		return this.jnt;
	}

	internal void SetStructureDamaged(bool A_0)
	{
		this.jnt = A_0;
	}

	public override PdfPageNumber __n8e460346e8391531988bbcb9()
	{
		return this.jnq;
	}

	/// <summary>
	/// The collection is created on the first add. Setting jns makes the next WriteDocument call
	/// WritePageLabels, which reads jnr by page-tree kid index.
	/// </summary>
	public override void ᜀ(PdfPageNumber A_0)
	{
		if (this.jnr == null)
		{
			this.jnr = new PdfPageNumberCollection();
		}
		this.jns = true;
		this.jnr.Add(A_0);
	}

	internal string GetPassword()
	{
		return this.jnp;
	}

	internal void SetPassword(string A_0)
	{
		this.jnp = A_0;
	}

	/// <summary>
	/// Returns the cached collection. Otherwise it builds one from the catalog's names dictionary
	/// and passes it to the catalog. When that dictionary is absent, jno stays null and null is
	/// returned, so a later call repeats the lookup.
	/// </summary>
	public override PdfAttachmentCollection ᜏ()
	{
		if (this.jno != null)
		{
			return this.jno;
		}
		PdfDictionary A_ = this.GetNamesDictionary();
		if (A_ != null)
		{
			this.jno = new PdfAttachmentCollection(A_, base.CrossTable);
			this.Catalog.ᜀ(this.jno);
		}
		return this.jno;
	}

	/// <summary>
	/// Only RGB, GrayScale and CMYK are reported as stored; any other stored value reads back as
	/// RGB.
	/// </summary>
	public override PdfColorSpace ᜈ()
	{
		if (this.jnn == PdfColorSpace.RGB || this.jnn == PdfColorSpace.GrayScale || this.jnn == PdfColorSpace.CMYK)
		{
			return this.jnn;
		}
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Normalizes in the same way as the getter, so assigning any other color space stores RGB.
	/// </summary>
	public override void ᜀ(PdfColorSpace A_0)
	{
		if (A_0 == PdfColorSpace.RGB || A_0 == PdfColorSpace.GrayScale || A_0 == PdfColorSpace.CMYK)
		{
			this.jnn = A_0;
			return;
		}
		this.jnn = PdfColorSpace.RGB;
	}

	/// <summary>
	/// Returns the cached form, or null when the catalog has no form dictionary, and in that case
	/// nothing is cached. A new form is registered with the catalog. Unless PdfPageBase.peu is set,
	/// pgk is then called on every PdfPageWidget of the document reached through the form's cross
	/// table.
	/// </summary>
	public override PdfForm ᜑ()
	{
		if (this.jnh != null)
		{
			return this.jnh;
		}
		PdfDictionary A_ = this.GetAcroFormDictionary();
		if (A_ == null)
		{
			return this.jnh;
		}
		this.jnh = new PdfFormWidget(A_, base.CrossTable);
		this.Catalog.ᜀ(this.jnh);
		if (PdfPageBase.peu)
		{
			return this.jnh;
		}
		// The page count is fetched again through the form's CrossTable on each iteration of the
		// loop.
		for (int i = 0; i < (this.jnh.CrossTable.ᜍ() as LoadedPdfDocument).Pages.Count; i++)
		{
			if ((this.jnh.CrossTable.ᜍ() as LoadedPdfDocument).Pages[i] is PdfPageWidget)
			{
				((this.jnh.CrossTable.ᜍ() as LoadedPdfDocument).Pages[i] as PdfPageWidget).pgk();
			}
		}
		return this.jnh;
	}

	/// <summary>
	/// When the catalog holds the bookmark entry, the resolved dictionary is wrapped and ᜈ is
	/// called on it. Otherwise CreateBookmarks runs, so reading bookmarks from a document without
	/// them adds a new empty entry to the catalog.
	/// </summary>
	public override PdfBookmarkCollection __n72e339a6c48df2d7f70e5ceb()
	{
		if (this.jni != null)
		{
			return this.jni;
		}
		if (this.Catalog.ᜆ(Pdf3DRendermode.b("", 19)))
		{
			PdfDictionary A_ = PdfObjectHelper.ᜂ(this.Catalog.ᜈ(Pdf3DRendermode.b("", 19))) as PdfDictionary;
			this.jni = new PdfBookmarkCollection(A_, base.CrossTable);
			this.jni.ᜈ();
		}
		else
		{
			this.jni = this.CreateBookmarks();
		}
		return this.jni;
	}

	public override void ᜀ(PdfConformanceLevel A_0)
	{
		this.jnv = A_0;
	}

	/// <summary>
	/// A cached level other than None is returned at once. Because a None result is cached too,
	/// every call that finds nothing repeats the output-intent scan and the XMP scan.
	/// </summary>
	public override PdfConformanceLevel ᜌ()
	{
		if (this.jnv != PdfConformanceLevel.None)
		{
			return this.jnv;
		}
		PdfArrayValue outputIntents = this.Catalog.ᜈ(Pdf3DRendermode.b("", 3)) as PdfArrayValue;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.ᜈ(); i++)
			{
				// Intent entries that are not dictionaries are skipped. The first matching intent
				// ends the loop.
				PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
				if (intent == null)
				{
					continue;
				}
				PdfFieldDictionary subtype = intent.ᜈ(Pdf3DRendermode.b("", 3)) as PdfFieldDictionary;
				if (subtype.ᜅ() == Pdf3DRendermode.b("", 3))
				{
					this.jnv = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.ᜅ() == Pdf3DRendermode.b("", 3) && this.DocumentInformation.Dictionary.ᜆ(Pdf3DRendermode.b("", 3)))
				{
					PdfStringValue version = this.DocumentInformation.Dictionary.ᜈ(Pdf3DRendermode.b("", 3)) as PdfStringValue;
					if (version.ᜆ() == Pdf3DRendermode.b("", 3))
					{
						this.jnv = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// The XMP scan runs when there are no output intents, or when the intents already gave
		// Pdf_A1B. In the second case the level drops back to None unless the XMP also matches, so
		// an intent-based A1B needs XMP confirmation. An X1A result from the intents skips the
		// scan.
		if (outputIntents == null || this.jnv == PdfConformanceLevel.Pdf_A1B)
		{
			string a = Pdf3DRendermode.b("", 3);
			string text = Pdf3DRendermode.b("", 3);
			XmlElement xmpMetadata_XmpmetaNode = this.DocumentInformation.XmpMetadata.Xmpmeta;
			bool flag = false;
			// Checks the grandchildren of the xmpmeta element, matching either two attributes or
			// two child elements with the expected values. The first match stops both loops.
			foreach (XmlNode xmlNode in xmpMetadata_XmpmetaNode.ChildNodes)
			{
				foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
				{
					XmlAttribute xmlAttribute = xmlNode2.Attributes[a];
					XmlAttribute xmlAttribute2 = xmlNode2.Attributes[text];
					if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == Pdf3DRendermode.b("", 3) && xmlAttribute2.Value == Pdf3DRendermode.b("", 3))
					{
						this.jnv = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (xmlNode2.InnerXml.Contains(Pdf3DRendermode.b("", 3)) && xmlNode2[a].InnerText == Pdf3DRendermode.b("", 3) && xmlNode2[text].InnerText == Pdf3DRendermode.b("", 3))
					{
						this.jnv = PdfConformanceLevel.Pdf_A1B;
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
				this.jnv = PdfConformanceLevel.None;
			}
		}
		return this.jnv;
	}

	/// <summary>
	/// Opens the file and delegates to the Stream constructor. Setting jnj lets ReleaseResources
	/// close the stream, and the path in jnu is where SaveToFile copies the saved bytes.
	/// </summary>
	public LoadedPdfDocument(string A_0) : this(LoadedPdfDocument.OpenFileStream(A_0))
	{
		this.jnj = true;
		this.jnu = A_0;
	}

	/// <summary>
	/// The password goes to the Stream and password constructor, which stores it in jne before
	/// Load, so CheckEncryption authenticates with it.
	/// </summary>
	public LoadedPdfDocument(string A_0, string A_1) : this(LoadedPdfDocument.OpenFileStream(A_0), A_1)
	{
		this.jnj = true;
		this.SetPassword(A_1);
		this.jnu = A_0;
	}

	/// <summary>
	/// Wraps the array in a MemoryStream and sets jnj so that disposal closes it.
	/// </summary>
	public LoadedPdfDocument(byte[] A_0) : this(LoadedPdfDocument.CreateMemoryStream(A_0))
	{
		this.jnj = true;
	}

	public LoadedPdfDocument(byte[] A_0, string A_1) : this(LoadedPdfDocument.CreateMemoryStream(A_0), A_1)
	{
		this.SetPassword(A_1);
		this.jnj = true;
	}

	/// <summary>
	/// jnm is the scratch stream that SaveToFile saves into first. The input is copied by
	/// TrimTrailingZeros into a new MemoryStream, and the caller's stream is disposed. This
	/// constructor does not set jnj itself.
	/// </summary>
	public LoadedPdfDocument(Stream A_0)
	{
		this.jnm = new MemoryStream();
		if (A_0 == null)
		{
			throw new ArgumentNullException(Pdf3DRendermode.b("", 10));
		}
		Stream A_ = this.TrimTrailingZeros(A_0);
		this.Load(A_);
	}

	/// <summary>
	/// Unlike the single-argument constructor, this one loads the given stream directly, so the
	/// caller's stream becomes jnf. A null stream or a null password throws before anything is
	/// read.
	/// </summary>
	public LoadedPdfDocument(Stream A_0, string A_1)
	{
		this.jnm = new MemoryStream();
		if (A_0 == null || A_1 == null)
		{
			throw new ArgumentNullException(Pdf3DRendermode.b("", 15));
		}
		this.jne = A_1;
		this.Load(A_0);
	}

	/// <summary>
	/// Passes false, so the page renders are not disposed from the finalizer thread. The stream is
	/// still closed when jnj is set.
	/// </summary>
	~LoadedPdfDocument()
	{
		this.ReleaseResources(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException.
	/// Read/write access is tried first with FileShare.Read. The code falls back to a read-only
	/// stream when the file is marked read-only or when the write open raises IOException, for
	/// example because another process holds the file.
	/// </summary>
	private static Stream OpenFileStream(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(Pdf3DRendermode.b("", 7));
		}
		if (!File.Exists(A_0))
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 7), Pdf3DRendermode.b("", 7));
		}
		FileInfo fileInfo = new FileInfo(A_0);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		Stream result;
		try
		{
			result = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			result = fileInfo.OpenRead();
		}
		return result;
	}

	private static Stream CreateMemoryStream(byte[] A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(Pdf3DRendermode.b("", 0));
		}
		return new MemoryStream(A_0);
	}

	/// <summary>
	/// Saves into jnm first, then requires jnf to be writable. With incremental update, the writer
	/// is positioned from writer.ᜅ() and only the new objects are written. Otherwise a full Save
	/// goes into jnf from offset 0. When a path was given, the whole of jnf is then copied to the
	/// file at jnu.
	/// </summary>
	public void SaveToFile()
	{
		this.Save(this.jnm);
		if (!this.jnf.CanWrite)
		{
			throw new PdfException(Pdf3DRendermode.b("", 0));
		}
		using (PdfWriter writer = new PdfWriter(this.jnf))
		{
			if (this.FileStructure.IncrementalUpdate)
			{
				writer.ᜁ(writer.ᜅ());
				this.WriteDocument(writer);
			}
			else
			{
				writer.ᜁ(0L);
				this.Save(this.jnf);
			}
			if (string.IsNullOrEmpty(this.jnu))
			{
				return;
			}
			using (FileStream fileStream = new FileStream(this.jnu, FileMode.Open, FileAccess.Write))
			{
				int num = (int)this.jnf.Length;
				// The writes left jnf positioned at its end, so it is rewound before its whole
				// content is read into one buffer and written from the start of the file.
				this.jnf.Position = 0L;
				byte[] array = new byte[num];
				this.jnf.Read(array, 0, num);
				fileStream.Write(array, 0, num);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists. Otherwise it creates an empty form, stores a
	/// reference to it in the catalog under the form key and registers it with the catalog.
	/// </summary>
	public void CreateForm()
	{
		if (this.jnh == null)
		{
			this.jnh = new PdfFormWidget(base.CrossTable);
			this.Catalog.ᜁ(Pdf3DRendermode.b("", 2), new PdfReference((IPdfWrapper)this.jnh));
			this.Catalog.ᜀ(this.jnh);
		}
	}

	/// <summary>
	/// Rejects a null or empty name, and throws ApplicationException when the form has no fields or
	/// no signature field carries the name. The signature value is resolved whether it is stored
	/// inline or through a reference. Its byte-range array is then read from jnf and checked by
	/// PdfSignatureInfo.
	/// </summary>
	internal override bool VerifySignature(string A_0)
	{
		if (A_0 == null || A_0 == "")
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 9));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)base.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(Pdf3DRendermode.b("", 9));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(pdfFormWidget, A_0);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(Pdf3DRendermode.b("", 9), A_0));
		}
		PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
		try
		{
			PdfDictionary signature;
			if (dictionary.ᜈ(Pdf3DRendermode.b("", 9)) is PdfReference)
			{
				signature = (dictionary.ᜈ(Pdf3DRendermode.b("", 9)) as PdfReference).ᜅ() as PdfDictionary;
			}
			else
			{
				signature = dictionary.ᜈ(Pdf3DRendermode.b("", 9)) as PdfDictionary;
			}
			PdfArrayValue byteRange = signature.ᜈ(Pdf3DRendermode.b("", 9)) as PdfArrayValue;
			if (byteRange == null)
			{
				byteRange = signature.ᜈ(Pdf3DRendermode.b("", 9)) as PdfArrayValue;
			}
			byte[] array = this.ReadByteRange(byteRange);
			// When a following field exists and its name differs, that field dictionary's
			// byte-range array replaces the one just read. Verification then runs over those bytes
			// with this field's signature object.
			PdfSignatureFieldWidget pdfSignatureFieldWidget2 = this.FindSignatureFieldAfter(pdfFormWidget, A_0);
			PdfDictionary nextDictionary = pdfSignatureFieldWidget2.Dictionary;
			if (nextDictionary != null && nextDictionary.ᜈ(Pdf3DRendermode.b("", 9)) != null && (nextDictionary.ᜈ(Pdf3DRendermode.b("", 9)) as PdfStringValue).ᜆ() != A_0)
			{
				byteRange = nextDictionary.ᜈ(Pdf3DRendermode.b("", 9)) as PdfArrayValue;
				if (byteRange == null)
				{
					byteRange = nextDictionary.ᜈ(Pdf3DRendermode.b("", 9)) as PdfArrayValue;
				}
				byte[] array2 = this.ReadByteRange(byteRange);
				return PdfSignatureInfo.ᜀ(signature).ᜀ(array2);
			}
			return PdfSignatureInfo.ᜀ(signature).ᜀ(array);
		}
		catch
		{
			throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 9), A_0));
		}
	}

	/// <summary>
	/// A linear scan that skips fields which are not signature fields. It returns the first field
	/// whose name string equals A_1 by ordinal, case-sensitive comparison, or null when none
	/// matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
	{
		for (int i = 0; i < A_0.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary != null && dictionary.ᜈ(Pdf3DRendermode.b("", 17)) != null && (dictionary.ᜈ(Pdf3DRendermode.b("", 17)) as PdfStringValue).ᜆ() == A_1)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Example with fields [Sig A, Text, Sig B]. "A" matches at index 0 and returns entry 1 cast to
	/// a signature field, which is null. "B" is last, so B itself is returned. An unknown "C"
	/// returns the cast of the final entry, which is Sig B.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureFieldAfter(PdfFormWidget A_0, string A_1)
	{
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < A_0.FieldsWidget.Count; i++)
		{
			result = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
			{
				continue;
			}
			PdfDictionary dictionary = result.Dictionary;
			if (dictionary != null && dictionary.ᜈ(Pdf3DRendermode.b("", 12)) != null && (dictionary.ᜈ(Pdf3DRendermode.b("", 12)) as PdfStringValue).ᜆ() == A_1)
			{
				if (i != A_0.FieldsWidget.Count - 1)
				{
					return A_0.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Scans signature fields for the first whose name entry equals A_0 and returns the bytes
	/// PdfSignatureInfo produces from its resolved signature dictionary. Returns null when no field
	/// matches.
	/// </summary>
	internal byte[] GetSignatureData(string A_0)
	{
		if (A_0 == null || A_0 == "")
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 15));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)base.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(Pdf3DRendermode.b("", 15));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary.ᜈ(Pdf3DRendermode.b("", 15)) == null)
			{
				continue;
			}
			if ((dictionary.ᜈ(Pdf3DRendermode.b("", 15)) as PdfStringValue).ᜆ() == A_0)
			{
				try
				{
					PdfDictionary signature;
					if (dictionary.ᜈ(Pdf3DRendermode.b("", 15)) is PdfReference)
					{
						signature = (dictionary.ᜈ(Pdf3DRendermode.b("", 15)) as PdfReference).ᜅ() as PdfDictionary;
					}
					else
					{
						signature = dictionary.ᜈ(Pdf3DRendermode.b("", 15)) as PdfDictionary;
					}
					return PdfSignatureInfo.ᜀ(signature).ᜄ();
				}
				catch
				{
					throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 15), A_0));
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same lookup as GetSignatureData, but returns the raw bytes of a string entry in the
	/// signature dictionary instead of going through PdfSignatureInfo.
	/// </summary>
	internal byte[] GetSignatureContents(string A_0)
	{
		if (A_0 == null || A_0 == "")
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 4));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)base.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(Pdf3DRendermode.b("", 4));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary.ᜈ(Pdf3DRendermode.b("", 4)) == null)
			{
				continue;
			}
			if ((dictionary.ᜈ(Pdf3DRendermode.b("", 4)) as PdfStringValue).ᜆ() == A_0)
			{
				try
				{
					PdfDictionary signature;
					if (dictionary.ᜈ(Pdf3DRendermode.b("", 4)) is PdfReference)
					{
						signature = (dictionary.ᜈ(Pdf3DRendermode.b("", 4)) as PdfReference).ᜅ() as PdfDictionary;
					}
					else
					{
						signature = dictionary.ᜈ(Pdf3DRendermode.b("", 4)) as PdfDictionary;
					}
					return (signature.ᜈ(Pdf3DRendermode.b("", 4)) as PdfStringValue).ᜎ();
				}
				catch
				{
					throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 4), A_0));
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Treats the array as (offset, length) pairs; integer division drops an odd trailing element.
	/// The first pass validates each pair and sums the lengths, and the second pass reads the
	/// bytes. Example on a 300-byte stream: [0,100,200,50] gives 150 bytes, with offsets 0–99 going
	/// to array[0..99] and 200–249 going to array[100..149]. The pair [280,50] is rejected because
	/// 280 &gt; 300−50.
	/// </summary>
	private byte[] ReadByteRange(PdfArrayValue A_0)
	{
		long streamLength = this.jnf.Length;
		long total = 0L;
		for (int j = 0; j < A_0.ᜈ() / 2; j++)
		{
			int start = (A_0.ᜂ(2 * j) as PdfNumberValue).ᜀ();
			int count = (A_0.ᜂ(2 * j + 1) as PdfNumberValue).ᜀ();
			if (start < 0 || count < 0 || (long)start > streamLength - (long)count)
			{
				throw new ArgumentOutOfRangeException("A_0");
			}
			total += (long)count;
			// Each pair can be in range on its own while the sum is not. For example,
			// [0,300,0,300] totals 600 > 300 and is rejected, which keeps the buffer no larger
			// than the stream.
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("A_0");
			}
		}
		byte[] array = new byte[total];
		int num = 0;
		for (int k = 0; k < A_0.ᜈ() / 2; k++)
		{
			this.ReadAt(array, (A_0.ᜂ(2 * k) as PdfNumberValue).ᜀ(), num, (A_0.ᜂ(2 * k + 1) as PdfNumberValue).ᜀ());
			num += (A_0.ᜂ(2 * k + 1) as PdfNumberValue).ᜀ();
		}
		return array;
	}

	/// <summary>
	/// Saves and restores jnf's position around the read, so a caller's position in the stream is
	/// unchanged. Returns the count from one Read call.
	/// </summary>
	private int ReadAt(byte[] A_0, int A_1, int A_2, int A_3)
	{
		long position = this.jnf.Position;
		this.jnf.Seek((long)A_1, SeekOrigin.Begin);
		int result = this.jnf.Read(A_0, A_2, A_3);
		this.jnf.Seek(position, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any cached collection with a new empty one and registers it with the catalog. The
	/// previous collection is no longer cached.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		this.jno = new PdfAttachmentCollection();
		this.Catalog.ᜇ();
		this.Catalog.ᜁ().ᜀ(this.jno);
		return this.jno;
	}

	/// <summary>
	/// Stores a reference to a new empty collection in the catalog and caches it in jni. The
	/// bookmark getter calls this when the catalog lacks the entry.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		this.jni = new PdfBookmarkCollection();
		this.Catalog.ᜁ(Pdf3DRendermode.b("", 8), new PdfReference((IPdfWrapper)this.jni));
		return this.jni;
	}

	/// <summary>
	/// The incremental path is taken only when all of these hold: the encryption state equals the
	/// jng flag read at load, the encryptor check passes when encrypted, incremental update is on,
	/// and the header version is unchanged. Otherwise a fresh PdfObjectHelper built from the
	/// current one is swapped in for a full write. The finally block restores the loaded helper
	/// even if writing throws.
	/// </summary>
	public override void Save(Stream A_0)
	{
		using (PdfWriter writer = new PdfWriter(A_0))
		{
			this.ᜣ();
			if (this.Security.Enabled == this.jng && (!this.jng || !this.Security.Encryptor.dan()) && this.FileStructure.IncrementalUpdate && this.GetVersion(false) == this.FileStructure.Version)
			{
				this.WriteOriginalContent(writer);
				this.WriteDocument(writer);
			}
			else
			{
				PdfObjectHelper crossTable = this.CrossTable;
				base.ᜀ(new PdfObjectHelper(crossTable.ᜉ(), crossTable.ᜇ()));
				this.CrossTable.ᜂ(this);
				try
				{
					this.WriteDocument(writer);
				}
				finally
				{
					base.ᜀ(crossTable);
				}
			}
		}
	}

	/// <summary>
	/// A form is created only when at least one field is added, so an empty list leaves the catalog
	/// unchanged. Each field is added for page A_1.
	/// </summary>
	internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
	{
		if (A_2.Count > 0 && this.Form == null)
		{
			this.CreateForm();
		}
		for (int i = 0; i < A_2.Count; i++)
		{
			PdfField field = A_2[i];
			this.Form.Fields.ᜀ(field, A_1);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArrayValue> A_2)
	{
		PdfPageBase pdfPageBase = this.Pages.ᜀ(A_0, A_1, A_2);
		return pdfPageBase;
	}

	/// <summary>
	/// Returns jnl when ReadDocumentInformation or an earlier call has set it. Otherwise it
	/// resolves the trailer's information entry and falls back to the base implementation when the
	/// entry is missing or is not a dictionary.
	/// </summary>
	public override PdfDocumentInformation __nb90eea43b1018d208bd0d121()
	{
		if (this.jnl == null)
		{
			PdfDictionary trailer = this.CrossTable.ᜋ();
			PdfDictionary info = PdfObjectHelper.ᜂ(trailer.ᜈ(Pdf3DRendermode.b("", 13))) as PdfDictionary;
			if (info == null)
			{
				this.jnl = base.DocumentInformation;
			}
			else
			{
				this.jnl = new PdfDocumentInformation(info, this.Catalog);
			}
		}
		return this.jnl;
	}

	/// <summary>
	/// Calls CreateForm when base.Form is not a PdfFormWidget. CreateForm does nothing if jnh is
	/// already set.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfFormWidget = base.Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			this.CreateForm();
		}
		return base.Form;
	}

	/// <summary>
	/// Finalization is suppressed after release, so the finalizer does not run ReleaseResources
	/// again.
	/// </summary>
	public override void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Routes the interface call through the override, so an override further down the hierarchy
	/// runs.
	/// </summary>
	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// jnk makes the release run once, which matters because Close calls Dispose and callers may
	/// also dispose. Page renders are disposed only for A_0 true. The stream is closed only when
	/// jnj is set, and the cached references are cleared in either case.
	/// </summary>
	private void ReleaseResources(bool A_0)
	{
		if (this.jnk)
		{
			return;
		}
		this.jnk = true;
		if (A_0 && this.Pages.Count > 0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = this.Pages[i];
				PdfPageRender pageRender = pdfPageBase.RenderPage;
				if (pageRender != null)
				{
					pageRender.Dispose();
				}
			}
		}
		if (this.jnj && this.jnf != null)
		{
			this.jnf.Close();
			this.jnf.Dispose();
		}
		this.jnf = null;
		this.jnh = null;
		this.MPages = null;
		this.jni = null;
	}

	/// <summary>
	/// CheckEncryption also calls this during Load when the password fails.
	/// </summary>
	public override void Close(bool A_0)
	{
		this.m_sections = null;
		base.Close(A_0);
		this.Dispose();
	}

	/// <summary>
	/// A shallow copy that shares jnf, the catalog, the cross table and the cached objects with the
	/// original.
	/// </summary>
	public override object Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Ensures the catalog has a labels dictionary and puts a new nums array in it. For each kid of
	/// the root pages node it appends that kid's first page index and its label, using a default
	/// label when jnr has none. Example: kids holding 3 and 2 pages give [0, label0, 3, label1].
	/// </summary>
	internal void WritePageLabels()
	{
		PdfDictionary labels = this.Catalog.ᜈ(Pdf3DRendermode.b("", 16)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			this.Catalog.ᜀ(Pdf3DRendermode.b("", 16), labels);
		}
		PdfArrayValue nums = new PdfArrayValue();
		labels.ᜀ(Pdf3DRendermode.b("", 16), nums);
		IPdfPrimitive pagesEntry = this.Catalog.ᜈ(Pdf3DRendermode.b("", 16));
		PdfDictionary pages = this.CrossTable.ᜄ(pagesEntry) as PdfDictionary;
		PdfArrayValue kids = pages.ᜈ(Pdf3DRendermode.b("", 16)) as PdfArrayValue;
		int count = 0;
		for (int i = 0; i < kids.ᜈ(); i++)
		{
			PdfPageNumber pdfPageNumber = this.jnr[i];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			nums.ᜃ(new PdfNumberValue(count));
			PdfReference kid = kids.ᜂ(i) as PdfReference;
			PdfDictionary kidDictionary = this.CrossTable.ᜄ(kid) as PdfDictionary;
			PdfArrayValue kidPages = kidDictionary.ᜈ(Pdf3DRendermode.b("", 16)) as PdfArrayValue;
			count += kidPages.ᜈ();
			nums.ᜃ(((IPdfWrapper)pdfPageNumber).ᜀ());
		}
	}

	/// <summary>
	/// Returns the encryption flag that CheckEncryption set during Load.
	/// </summary>
	internal override bool __n9ba8e90e2376b82eff7294a5()
	{
		return this.jng;
	}

	/// <summary>
	/// The stream must be readable and seekable. jnf is set first because later steps read from it.
	/// CheckEncryption runs before ReadCatalog, so the encryptor is handed to the cross table
	/// before any catalog object is read. ReadVersion comes after the information read and may turn
	/// off incremental update.
	/// </summary>
	private void Load(Stream A_0)
	{
		if (!A_0.CanRead)
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 18), Pdf3DRendermode.b("", 18));
		}
		if (!A_0.CanSeek)
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 18), Pdf3DRendermode.b("", 18));
		}
		this.jnf = A_0;
		PdfCrossRefTable crossRefTable = new PdfCrossRefTable();
		base.ᜀ(crossRefTable);
		this.m_sections = new PdfSectionCollection(this);
		PdfObjectHelper crossTable = new PdfObjectHelper(A_0);
		crossTable.ᜂ(this);
		base.ᜀ(crossTable);
		this.jng = this.CheckEncryption();
		base.ᜀ(this.ReadCatalog());
		this.ReadDocumentInformation();
		this.ReadVersion();
		this.ReadMarkInfo();
	}

	/// <summary>
	/// Reads a dictionary from CrossTable.ᜊ(), the same object ReadCatalog wraps. TaggedPdf is set
	/// only when that dictionary is present and holds the boolean entry.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionary markInfo = this.CrossTable.ᜊ().ᜈ(Pdf3DRendermode.b("", 9)) as PdfDictionary;
		if (markInfo != null && markInfo.ᜆ(Pdf3DRendermode.b("", 9)))
		{
			PdfBoolValue marked = markInfo.ᜈ(Pdf3DRendermode.b("", 9)) as PdfBoolValue;
			this.FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	private void ReadVersion()
	{
		this.FileStructure.Version = this.GetVersion(true);
	}

	/// <summary>
	/// Reads tokens from the start of jnf and defaults to 1.5 when the header prefix or the version
	/// token is missing or unrecognized. Only the ReadVersion call passes true, which lets the
	/// Version1_2 branch turn off incremental update. Save passes false so a version check has no
	/// side effects.
	/// </summary>
	private PdfVersion GetVersion(bool A_0)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfTokenReader reader = new PdfTokenReader(this.jnf);
		reader.ᜀ(0L);
		string text = reader.ᜂ();
		if (!text.StartsWith(Pdf3DRendermode.b("", 12)))
		{
			return result;
		}
		text = reader.ᜂ();
		if (text == null)
		{
			return result;
		}
		if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_0;
		}
		else if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_1;
		}
		else if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_2;
			if (A_0)
			{
				this.FileStructure.IncrementalUpdate = false;
			}
		}
		else if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_3;
		}
		else if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_4;
		}
		else if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_5;
		}
		else if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_6;
		}
		else if (text == Pdf3DRendermode.b("", 12))
		{
			result = PdfVersion.Version1_7;
		}
		return result;
	}

	/// <summary>
	/// Wraps CrossTable.ᜊ() in a catalog entry and registers the pair with PdfObjects before
	/// checking the catalog structure.
	/// </summary>
	private PdfCatalogEntry ReadCatalog()
	{
		PdfCatalogEntry catalog = new PdfCatalogEntry(this, this.CrossTable.ᜊ());
		PdfObjects.ᜀ(this.CrossTable.ᜊ(), catalog);
		if (catalog != null)
		{
			this.CheckCatalogStructure(catalog);
		}
		return catalog;
	}

	/// <summary>
	/// Each inspected catalog entry may be a reference or an inline dictionary. When the resolved
	/// dictionary contains a checked key, the document is marked damaged. The second inspection is
	/// skipped once the flag is set, and a missing or non-dictionary entry leaves the flag
	/// unchanged.
	/// </summary>
	private void CheckCatalogStructure(PdfDictionary A_0)
	{
		if (A_0.ᜆ(Pdf3DRendermode.b("", 8)))
		{
			if (A_0.ᜈ(Pdf3DRendermode.b("", 8)) is PdfReference)
			{
				PdfReference reference = A_0.ᜈ(Pdf3DRendermode.b("", 8)) as PdfReference;
				PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;
				if (dictionary != null && dictionary.ᜆ(Pdf3DRendermode.b("", 8)))
				{
					this.SetStructureDamaged(true);
				}
				else if (dictionary != null && dictionary.ᜆ(Pdf3DRendermode.b("", 8)))
				{
					this.SetStructureDamaged(true);
				}
			}
			else if (A_0.ᜈ(Pdf3DRendermode.b("", 8)) is PdfDictionary)
			{
				PdfDictionary dictionary2 = A_0.ᜈ(Pdf3DRendermode.b("", 8)) as PdfDictionary;
				if (dictionary2.ᜆ(Pdf3DRendermode.b("", 8)))
				{
					this.SetStructureDamaged(true);
				}
				else if (dictionary2.ᜆ(Pdf3DRendermode.b("", 8)))
				{
					this.SetStructureDamaged(true);
				}
			}
		}
		if (this.IsStructureDamaged())
		{
			return;
		}
		if (!A_0.ᜆ(Pdf3DRendermode.b("", 8)))
		{
			return;
		}
		if (A_0.ᜈ(Pdf3DRendermode.b("", 8)) is PdfReference)
		{
			PdfReference reference2 = A_0.ᜈ(Pdf3DRendermode.b("", 8)) as PdfReference;
			PdfDictionary dictionary3 = reference2.ᜅ() as PdfDictionary;
			if (dictionary3 != null && dictionary3.ᜆ(Pdf3DRendermode.b("", 8)))
			{
				this.SetStructureDamaged(true);
			}
			else if (dictionary3 != null && dictionary3.ᜆ(Pdf3DRendermode.b("", 8)))
			{
				this.SetStructureDamaged(true);
			}
		}
		else if (A_0.ᜈ(Pdf3DRendermode.b("", 8)) is PdfDictionary)
		{
			PdfDictionary dictionary4 = A_0.ᜈ(Pdf3DRendermode.b("", 8)) as PdfDictionary;
			if (dictionary4.ᜆ(Pdf3DRendermode.b("", 8)))
			{
				this.SetStructureDamaged(true);
			}
			else if (dictionary4.ᜆ(Pdf3DRendermode.b("", 8)))
			{
				this.SetStructureDamaged(true);
			}
		}
	}

	/// <summary>
	/// The trailer's information entry is resolved directly when it is a reference; otherwise it is
	/// wrapped in a new reference first. When the information dictionary exists, it is wrapped in
	/// PdfDocumentInformation, cached in jnl and linked through PdfObjects.
	/// </summary>
	private void ReadDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = this.CrossTable.ᜋ().ᜈ(Pdf3DRendermode.b("", 2));
		if (infoEntry != null)
		{
			if (infoEntry is PdfReference)
			{
				info = PdfObjectHelper.ᜂ(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoEntry);
				info = PdfObjectHelper.ᜂ(reference) as PdfDictionary;
			}
		}
		// Only for encrypted documents with XMP metadata in the catalog: each information entry
		// that already exists is overwritten with the matching XMP value when that value is
		// non-empty and differs.
		if (info != null && this.jng && this.Catalog.ᜉ() != null)
		{
			XmpMetadata xmpSchemas = this.Catalog.ᜉ();
			if (info.ᜆ(Pdf3DRendermode.b("", 2)) && xmpSchemas.PDFSchema != null && xmpSchemas.PDFSchema.ᜅ() != string.Empty && xmpSchemas.PDFSchema.ᜅ() != (info.ᜈ(Pdf3DRendermode.b("", 2)) as PdfStringValue).ᜆ())
			{
				info.ᜀ(Pdf3DRendermode.b("", 2), new PdfStringValue(xmpSchemas.PDFSchema.ᜅ()));
			}
			if (info.ᜆ(Pdf3DRendermode.b("", 2)) && xmpSchemas.DublinCoreSchema.ᜍ().ᜄ() != null && xmpSchemas.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && xmpSchemas.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(Pdf3DRendermode.b("", 2)) as PdfStringValue).ᜆ())
			{
				info.ᜀ(Pdf3DRendermode.b("", 2), new PdfStringValue(xmpSchemas.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (info.ᜆ(Pdf3DRendermode.b("", 2)) && xmpSchemas.DublinCoreSchema != null && xmpSchemas.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && xmpSchemas.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(Pdf3DRendermode.b("", 2)) as PdfStringValue).ᜆ())
			{
				info.ᜀ(Pdf3DRendermode.b("", 2), new PdfStringValue(xmpSchemas.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (info.ᜆ(Pdf3DRendermode.b("", 2)) && xmpSchemas.BasicSchema != null && xmpSchemas.BasicSchema.ᜌ() != string.Empty && xmpSchemas.BasicSchema.ᜌ() != (info.ᜈ(Pdf3DRendermode.b("", 2)) as PdfStringValue).ᜆ())
			{
				info.ᜀ(Pdf3DRendermode.b("", 2), new PdfStringValue(xmpSchemas.BasicSchema.ᜌ()));
			}
			if (info.ᜆ(Pdf3DRendermode.b("", 2)) && xmpSchemas.BasicSchema != null && xmpSchemas.BasicSchema.ᜅ().ToString() != string.Empty && xmpSchemas.BasicSchema.ᜅ().ToString() != (info.ᜈ(Pdf3DRendermode.b("", 2)) as PdfStringValue).ᜆ())
			{
				// XMP date values are formatted with a format string before being stored as PDF
				// strings.
				DateTime dateTime = xmpSchemas.BasicSchema.ᜅ();
				info.ᜀ(Pdf3DRendermode.b("", 2), new PdfStringValue(dateTime.ToString(Pdf3DRendermode.b("", 2))));
			}
			if (info.ᜆ(Pdf3DRendermode.b("", 2)) && xmpSchemas.BasicSchema != null && xmpSchemas.BasicSchema.ᜋ().ToString() != string.Empty && xmpSchemas.BasicSchema.ᜋ().ToString() != (info.ᜈ(Pdf3DRendermode.b("", 2)) as PdfStringValue).ᜆ())
			{
				DateTime dateTime2 = xmpSchemas.BasicSchema.ᜋ();
				info.ᜀ(Pdf3DRendermode.b("", 2), new PdfStringValue(dateTime2.ToString(Pdf3DRendermode.b("", 2))));
			}
		}
		if (info != null)
		{
			this.jnl = new PdfDocumentInformation(info, this.Catalog);
			PdfObjects.ᜀ(info, ((IPdfWrapper)this.jnl).ᜀ());
		}
	}

	/// <summary>
	/// Returns false without changes when there is no encryption dictionary. A null password
	/// becomes an empty string. The trailer must hold the ID array, and its first element is passed
	/// with the password to the encryptor. On success the encryptor is installed in a new
	/// PdfSecurity and in the cross table.
	/// </summary>
	private bool CheckEncryption()
	{
		bool result = false;
		PdfDictionary trailer = this.CrossTable.ᜋ();
		PdfDictionary encryptDictionary = this.CrossTable.ᜇ();
		if (encryptDictionary == null)
		{
			return result;
		}
		if (this.jne == null)
		{
			this.jne = string.Empty;
		}
		IPdfPrimitive obj = trailer.ᜈ(Pdf3DRendermode.b("", 12));
		if (obj == null)
		{
			throw new PdfDocumentException(Pdf3DRendermode.b("", 12));
		}
		PdfArrayValue ids = obj as PdfArrayValue;
		PdfStringValue firstId = ids.ᜂ(0) as PdfStringValue;
		result = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptDictionary.ᜆ(Pdf3DRendermode.b("", 12)))
		{
			encryptor.ᜁ((encryptDictionary.ᜈ(Pdf3DRendermode.b("", 12)) as PdfBoolValue).ᜃ());
		}
		encryptor.ᜁ(encryptDictionary);
		if (!encryptor.ᜀ(this.jne, firstId))
		{
			// The constructor fails here and leaves the caller nothing to dispose, so the document
			// closes itself first, which releases the stream when jnj is set.
			this.Close(true);
			throw new PdfDocumentException(Pdf3DRendermode.b("", 12));
		}
		encryptDictionary.ᜃ(false);
		PdfSecurity pdfSecurity = new PdfSecurity();
		pdfSecurity.Encryptor = encryptor;
		base.ᜀ(pdfSecurity);
		this.CrossTable.ᜀ(encryptor);
		return result;
	}

	/// <summary>
	/// fields defaults to an empty array, so the count test also works when the form lacks the
	/// entry. When the count is zero and the catalog holds the checked key, form is replaced by the
	/// dictionary resolved from that key. Returns null when nothing resolves to a dictionary.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		PdfCatalogEntry catalog = this.Catalog;
		PdfDictionary form = PdfObjectHelper.ᜂ(catalog.ᜈ(Pdf3DRendermode.b("", 6))) as PdfDictionary;
		PdfArrayValue fields = new PdfArrayValue();
		if (form != null && form.ᜆ(Pdf3DRendermode.b("", 6)))
		{
			fields = form.ᜈ(Pdf3DRendermode.b("", 6)) as PdfArrayValue;
		}
		if (catalog.ᜆ(Pdf3DRendermode.b("", 6)) && fields.ᜈ() == 0)
		{
			form = PdfObjectHelper.ᜂ(catalog.ᜈ(Pdf3DRendermode.b("", 6))) as PdfDictionary;
		}
		return form;
	}

	/// <summary>
	/// Returns null when the catalog entry is absent or does not resolve to a dictionary.
	/// </summary>
	private PdfDictionary GetNamesDictionary()
	{
		PdfCatalogEntry catalog = this.Catalog;
		PdfDictionary result = PdfObjectHelper.ᜂ(catalog.ᜈ(Pdf3DRendermode.b("", 15))) as PdfDictionary;
		return result;
	}

	/// <summary>
	/// The writer is bound to this document before anything is written. Page labels are rebuilt
	/// only after a page number has been added. The cross table writes the objects, and the
	/// resulting PdfXrefStream is stored on the base.
	/// </summary>
	private void WriteDocument(PdfWriter A_0)
	{
		A_0.ᜀ(this);
		if (this.jns)
		{
			this.WritePageLabels();
		}
		this.CrossTable.ᜅ(A_0);
		PdfXrefStream xrefStream = new PdfXrefStream(A_0);
		base.ᜀ(xrefStream);
	}

	/// <summary>
	/// Copies the whole source stream to the writer, so incremental objects follow the unchanged
	/// original bytes. jnf is left at its end.
	/// </summary>
	private void WriteOriginalContent(PdfWriter A_0)
	{
		long length = this.jnf.Length;
		byte[] buffer = new byte[length];
		this.jnf.Position = 0L;
		this.jnf.Read(buffer, 0, (int)length);
		A_0.ᜀ(buffer);
	}

	/// <summary>
	/// Reads the whole stream into memory, drops trailing zero bytes and disposes the input.
	/// Example: 10 bytes ending in three zeros become a 7-byte stream. The result is left
	/// positioned at its end; later reads such as ReadAt and WriteOriginalContent set their own
	/// position.
	/// </summary>
	private Stream TrimTrailingZeros(Stream A_0)
	{
		byte[] data = new byte[A_0.Length];
		A_0.Position = 0L;
		A_0.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while (data[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		A_0.Dispose();
		return result;
	}
}
