/*
 * Loads a PDF from a path, byte array or stream and exposes it as an editable document whose
 * forms, bookmarks, attachments and conformance level are built lazily. Every constructor first
 * copies the input through TrimStream into a private MemoryStream, and Load then parses the
 * cross-reference data, rebuilding it by scanning objects when the table is not valid. Load also
 * sets up decryption, the catalog wrapper, document information and the version. The in-memory
 * copy is the single source for later reads: signed byte ranges, the version header and the
 * original bytes copied on save. Save either appends changes after those bytes or rewrites
 * everything through a fresh reader. Static FileStructure flags are set while loading and read
 * again while saving.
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

internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Shared by all instances and filled on the first GetVersion call; it maps a header token to
	/// an index from 0 to 7 that the switch in GetVersion turns into a PdfVersion.
	/// </summary>
	private static Dictionary<string, int> versionMap;

	/// <summary>
	/// The trimmed in-memory copy assigned in Load, not the caller's stream; signature hashing,
	/// version detection and CopyOriginalData all read from it.
	/// </summary>
	private Stream stream;

	/// <summary>
	/// Only the Stream-and-password constructor assigns this, and it must do so before Load because
	/// InitializeSecurity reads it there and turns null into an empty string.
	/// </summary>
	private string password;

	private bool isEncrypted;

	private PdfFormWidget form;

	/// <summary>
	/// Makes the Form getter run CollectFormFields at most once, so a document without form fields
	/// is not rescanned on every access while form stays null.
	/// </summary>
	private bool formFieldsCollected;

	private PdfBookmarkCollection bookmarks;

	/// <summary>
	/// When true, Dispose closes and disposes stream; Dispose(false) from the finalizer honours it
	/// as well.
	/// </summary>
	private bool ownsStream;

	private bool disposed;

	private PdfDocumentInformation documentInformation;

	/// <summary>
	/// Created in every constructor; SaveToFile saves into it before writing to stream.
	/// </summary>
	private MemoryStream saveBuffer;

	private PdfColorSpace colorSpace;

	private PdfAttachmentCollection attachments;

	private string fileIdentifier;

	private PdfPageNumber pageNumber;

	private PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// WriteDocument emits page labels only when this is set, and the PageNumber setter sets it
	/// together with creating pageNumbers, so WritePageNumbers never sees a null collection.
	/// </summary>
	private bool hasPageNumbers;

	/// <summary>
	/// Set by CheckUsageRights while the catalog is created during Load.
	/// </summary>
	private bool isUpdated;

	/// <summary>
	/// Set only by the path constructors; SaveToFile copies the saved stream back to this file when
	/// it is non-empty.
	/// </summary>
	private string filePath;

	/// <summary>
	/// None doubles as "not yet determined", so the getter recomputes on every read until a level
	/// is found or assigned.
	/// </summary>
	private PdfConformanceLevel conformanceLevel;

	/// <summary>
	/// Not set anywhere in this class; the Form getter reads it to decide whether to create an
	/// empty form when the catalog has no form dictionary.
	/// </summary>
	private bool isXrefRebuilt;

	/// <summary>
	/// Created on the first GetSecurityHandler call and reused afterwards.
	/// </summary>
	private DocumentSecurityState securityState;

	internal bool GetIsUpdated()
	{
		return this.isUpdated;
	}

	internal void SetIsUpdated(bool value)
	{
		this.isUpdated = value;
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return this.pageNumber;
		}
		// Each assignment appends to pageNumbers rather than replacing a value, and the getter
		// returns the separate pageNumber field; WritePageNumbers pairs the nth appended entry
		// with the nth kid of the root page tree.
		set
		{
			if (this.pageNumbers == null)
			{
				this.pageNumbers = new PdfPageNumberCollection();
			}
			this.hasPageNumbers = true;
			this.pageNumbers.Add(value);
		}
	}

	internal string GetFileIdentifier()
	{
		return this.fileIdentifier;
	}

	internal void SetFileIdentifier(string value)
	{
		this.fileIdentifier = value;
	}

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// Built once: an existing names dictionary is wrapped and registered on the catalog,
			// otherwise CreateAttachments makes an empty collection and places it in the catalog
			// names.
			if (this.attachments == null)
			{
				PdfDictionary namesDictionary = this.GetNamesDictionary();
				if (namesDictionary != null)
				{
					this.attachments = new PdfAttachmentCollection(namesDictionary, base.CrossTable);
					base.Catalog.SetAttachments(this.attachments);
				}
				else
				{
					this.CreateAttachments();
				}
			}
			return this.attachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only RGB, CMYK and GrayScale are kept, and any other stored value reads back as RGB;
			// the setter applies the same rule, so assigning any other enum value stores RGB.
			if (this.colorSpace == PdfColorSpace.RGB || this.colorSpace == PdfColorSpace.CMYK || this.colorSpace == PdfColorSpace.GrayScale)
			{
				return this.colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				this.colorSpace = value;
				return;
			}
			this.colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool IsXrefRebuilt()
	{
		return this.isXrefRebuilt;
	}

	public void SetXrefRebuilt(bool value)
	{
		this.isXrefRebuilt = value;
	}

	public override PdfForm Form
	{
		get
		{
			// There are three paths. An existing form dictionary is wrapped and page annotations
			// are loaded. A rebuilt cross-reference table gets a new empty form registered in the
			// catalog. Otherwise one scan of page annotations is made. form can stay null when
			// that scan finds no field.
			if (this.form == null)
			{
				PdfDictionary acroForm = this.GetAcroFormDictionary();
				if (acroForm != null)
				{
					this.form = new PdfFormWidget(acroForm, base.CrossTable);
					base.Catalog.SetForm(this.form);
					// Annotations are loaded for every page that is a PdfPageWidget so widget
					// annotations are available to the new form; the page list is reached through
					// the form's cross table document rather than this.
					if (!PdfPageBase.SkipFieldLoading)
					{
						for (int i = 0; i < (this.form.CrossTable.GetDocument() as LoadedPdfDocument).Pages.Count; i++)
						{
							if ((this.form.CrossTable.GetDocument() as LoadedPdfDocument).Pages[i] is PdfPageWidget)
							{
								((this.form.CrossTable.GetDocument() as LoadedPdfDocument).Pages[i] as PdfPageWidget).LoadAnnotations();
							}
						}
					}
				}
				else if (this.IsXrefRebuilt())
				{
					this.form = new PdfFormWidget(base.CrossTable);
					base.Catalog.SetProperty(PdfNamedAction.Decode("", 2), new PdfReference((IPdfWrapper)this.form));
					base.Catalog.SetForm(this.form);
				}
				if (this.form == null && !this.formFieldsCollected)
				{
					this.formFieldsCollected = true;
					this.CollectFormFields();
				}
			}
			return this.form;
		}
	}

	private void CollectFormFields()
	{
		// The scratch PdfFormWidget serves only as a factory that turns terminal annotation
		// dictionaries into fields; the real form is created lazily on the first field that
		// CreateField returns.
		PdfFormWidget pdfFormWidget = new PdfFormWidget(base.CrossTable);
		PdfField addedField = null;
		// With field loading switched off, nothing is scanned and form stays null.
		if (PdfPageBase.SkipFieldLoading)
		{
			return;
		}
		for (int i = 0; i < this.Pages.Count; i++)
		{
			if (this.Pages[i] is PdfPageWidget)
			{
				PdfPageWidget pdfPageWidget = this.Pages[i] as PdfPageWidget;
				foreach (PdfDictionary current in pdfPageWidget.TerminalAnnotation)
				{
					addedField = pdfFormWidget.FieldsWidget.CreateField(current);
					if (addedField != null)
					{
						if (this.form == null)
						{
							this.form = new PdfFormWidget(base.CrossTable);
							base.Catalog.SetForm(this.form);
						}
						// Both the raw annotation dictionary and the parsed field are recorded,
						// keeping TerminalFields and FieldsWidget in step.
						this.form.TerminalFields.Add(current);
						this.form.FieldsWidget.AddField(addedField);
					}
				}
			}
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (this.bookmarks == null)
			{
				// The catalog entry may be a reference, so it is dereferenced before building the
				// collection; without the entry CreateBookmarks creates an empty collection and
				// also registers it in the catalog.
				if (base.Catalog.ContainsKey(PdfNamedAction.Decode("త\u00df\u0ce3ଢ଼\u0b52\u0d1fഅങഐ൮๒結෮㭎ឆ狫槸拓㴒ᰚ\u0b00\u0d30Ẹ堼㫖絸\u0b90\u0d1c่", 12)))
				{
					PdfDictionary outlines = PdfReader.Dereference(base.Catalog.GetItem(PdfNamedAction.Decode("త\u00df\u0ce3ଢ଼\u0b52\u0d1fഅങഐ൮๒結෮㭎ឆ狫槸拓㴒ᰚ\u0b00\u0d30Ẹ堼㫖絸\u0b90\u0d1c่", 12))) as PdfDictionary;
					this.bookmarks = new PdfBookmarkCollection(outlines, base.CrossTable);
					this.bookmarks.Initialize();
				}
				else
				{
					this.bookmarks = this.CreateBookmarks();
				}
			}
			return this.bookmarks;
		}
	}

	internal DocumentSecurityState GetSecurityHandler()
	{
		if (this.securityState == null)
		{
			this.securityState = new DocumentSecurityState(this);
		}
		return this.securityState;
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// Detection runs in two stages. The output-intents array is scanned first. The XMP
			// check then runs when there is no array or when the first stage gave Pdf_A1B. That
			// stage can set Pdf_A1B when there is no array, and it resets a Pdf_A1B result to None
			// when XMP gives no match. A Pdf_X1A2001 result skips the XMP check.
			if (this.conformanceLevel == PdfConformanceLevel.None)
			{
				PdfArray outputIntents = base.Catalog.GetItem(PdfNamedAction.Decode("඲ĩਊ࿼໾ऩ\u0a3aଲஓഎਆ\u0b63ਹುଡۭᮯ஽࿓猢ఊ\u0df2\u0c70\u0dea㻦\u19ee঑⬊ᲀᄶఙ\u0cc9ྚឞബࡵઅ๓㰑凑ଐୂஆ\u0b8dఆĭஜ෭䁓", 12)) as PdfArray;
				if (outputIntents != null)
				{
					for (int i = 0; i < outputIntents.GetCount(); i++)
					{
						PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
						// Entries that are not dictionaries are skipped instead of ending the
						// scan.
						if (intent == null)
						{
							continue;
						}
						PdfName subtype = intent.GetItem(PdfNamedAction.Decode("", 12)) as PdfName;
						if (subtype.GetValue() == PdfNamedAction.Decode("", 12))
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							break;
						}
						// The second subtype only counts when the document information dictionary
						// also holds a matching string entry, so the first qualifying intent in
						// array order wins.
						if (subtype.GetValue() == PdfNamedAction.Decode("", 12) && this.DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.Decode("", 12)))
						{
							PdfString version = this.DocumentInformation.Dictionary.GetItem(PdfNamedAction.Decode("", 12)) as PdfString;
							if (version.GetValue() == PdfNamedAction.Decode("", 12))
							{
								this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
								break;
							}
						}
					}
				}
				// A level found by the intents alone still needs XMP agreement, as described
				// above.
				if (outputIntents == null || this.conformanceLevel == PdfConformanceLevel.Pdf_A1B)
				{
					string text = PdfNamedAction.Decode("඲ĩਊ࿼໾ऩ\u0a3aଲஓഎਆ\u0b63ਹುଡۭᮯ஽࿓猢ఊ\u0df2\u0c70\u0dea㻦\u19ee঑⬊ᲀᄶఙ\u0cc9ྚឞബࡵઅ๓㰑凑ଐୂஆ\u0b8dఆĭஜ෭䁓ࠟ।Ⴧᾑᆬ\u162b؞", 12);
					string text2 = PdfNamedAction.Decode("඲ĩਊ࿼໾ऩ\u0a3aଲஓഎਆ\u0b63ਹುଡۭᮯ஽࿓猢ఊ\u0df2\u0c70\u0dea㻦\u19ee঑⬊ᲀᄶఙ\u0cc9ྚឞബࡵઅ๓㰑凑ଐୂஆ\u0b8dఆĭஜ෭䁓ࠟ।Ⴧᾑᆬ\u162b؞", 12);
					XmlElement xmpMetadata = this.DocumentInformation.XmpMetadata.Xmpmeta;
					bool flag = false;
					// Only two levels of the XMP tree are checked: children of the xmpmeta element
					// and their children. A match is either a pair of attributes or a pair of
					// child elements whose text equals the expected values.
					foreach (XmlNode xmlNode in xmpMetadata.ChildNodes)
					{
						foreach (XmlNode childNode in xmlNode.ChildNodes)
						{
							XmlAttribute xmlAttribute = childNode.Attributes[text];
							XmlAttribute xmlAttribute2 = childNode.Attributes[text2];
							if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == PdfNamedAction.Decode("ਲஓഎਆ\u0b63ਹುଡۭᮯ஽࿓猢ఊ\u0df2\u0c70\u0dea㻦\u19ee঑⬊ᲀᄶఙ\u0cc9ྚឞബࡵઅ๓㰑凑ଐୂஆ\u0b8dఆĭஜ෭䁓ࠟ।Ⴧᾑᆬ\u162b؞", 12) && xmlAttribute2.Value == PdfNamedAction.Decode("඲\u0c0c࿗\u0ca0ଔۖ඄鵶௮ༀ\u0b8bఊഔൎനൌ\u0c00قঊ微冼ᰢಢಊశ๺挒㰆戦漸㮪攬\u060d", 12))
							{
								this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								flag = true;
								break;
							}
							if (childNode.InnerXml.Contains(PdfNamedAction.Decode("Ȧ牳्ӼӸӃ\u0aba಼྄朐ݦጴހꍸ఼ۘຘ䙒䭜⹞ヶࡀ౨晴⽎ऒॣ䕴昶婸ऐ࣢", 12)) && childNode[text] != null && childNode[text].InnerText == PdfNamedAction.Decode("ਲஓഎਆ\u0b63ਹುଡۭᮯ஽࿓猢ఊ\u0df2\u0c70\u0dea㻦\u19ee঑⬊ᲀᄶఙ\u0cc9ྚឞബࡵઅ๓㰑凑ଐୂஆ\u0b8dఆĭஜ෭䁓ࠟ।Ⴧᾑᆬ\u162b؞", 12) && childNode[text2] != null && childNode[text2].InnerText == PdfNamedAction.Decode("඲\u0c0c࿗ အଓஙപൾඣᩜᐆఆᦄౖܸసຫွⵊഠଶߙᴎྴട㸆ॗ吒晎浆ċب㈚㳦䐘⿚怀䝒䩘⩊", 12))
							{
								this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								flag = true;
								break;
							}
						}
						// The inner break leaves only the child loop; flag carries the match out
						// so the outer loop stops too.
						if (flag)
						{
							break;
						}
					}
					if (!flag)
					{
						this.conformanceLevel = PdfConformanceLevel.None;
					}
				}
			}
			return this.conformanceLevel;
		}
		set
		{
			this.conformanceLevel = value;
		}
	}

	/// <summary>
	/// OpenFile's stream is read into memory by the private constructor and disposed there because
	/// closeSource is true, so the file handle is released before this body runs.
	/// </summary>
	public LoadedPdfDocument(string filename) : this(OpenFile(filename), true)
	{
		this.ownsStream = true;
		this.filePath = filename;
	}

	/// <summary>
	/// Password overloads route through the Stream-and-password constructor and also store the
	/// password as the file identifier.
	/// </summary>
	public LoadedPdfDocument(string filename, string password) : this(OpenFile(filename), password)
	{
		this.ownsStream = true;
		this.SetFileIdentifier(password);
		this.filePath = filename;
	}

	public LoadedPdfDocument(byte[] data) : this(CreateStream(data), true)
	{
		this.ownsStream = true;
	}

	public LoadedPdfDocument(byte[] data, string password) : this(CreateStream(data), password)
	{
		this.SetFileIdentifier(password);
		this.ownsStream = true;
	}

	/// <summary>
	/// TrimStream copies the source before it is optionally disposed, so Load only ever works on
	/// the copy; a null source throws ArgumentNullException.
	/// </summary>
	private LoadedPdfDocument(Stream source, bool closeSource)
	{
		this.saveBuffer = new MemoryStream();
		if (source != null)
		{
			Stream trimmed = this.TrimStream(source);
			if (closeSource)
			{
				source.Dispose();
			}
			this.Load(trimmed);
			return;
		}
		throw new ArgumentNullException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥如Ṳᖼऐୌ௨ൊጺୡ伂੯ҕ㌍ᱱৄᄦறࡌΈ", 17));
	}

	/// <summary>
	/// The caller's stream is only read, never disposed here; ownsStream refers to the trimmed
	/// copy.
	/// </summary>
	public LoadedPdfDocument(Stream source)
	{
		this.saveBuffer = new MemoryStream();
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥如Ṳᖼऐୌ௨ൊጺୡ伂੯ҕ㌍ᱱৄᄦறࡌΈ", 17));
		}
		Stream trimmed = this.TrimStream(source);
		this.Load(trimmed);
		this.ownsStream = true;
	}

	/// <summary>
	/// Both arguments are checked before any reading, and the password is stored before Load so
	/// InitializeSecurity can use it.
	/// </summary>
	public LoadedPdfDocument(Stream source, string password)
	{
		this.saveBuffer = new MemoryStream();
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥如Ṳᖼऐୌ௨ൊጺୡ伂੯ҕ㌍ᱱৄᄦறࡌΈ", 0x12));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥如Ṳᖼऐୌ௨ൊጺୡ伂੯ҕ㌍ᱱৄᄦறࡌΈ", 0x12));
		}
		this.password = password;
		Stream trimmed = this.TrimStream(source);
		this.Load(trimmed);
	}

	/// <summary>
	/// Finalization passes false, which skips page renderers but still closes an owned stream.
	/// </summary>
	~LoadedPdfDocument()
	{
		this.Dispose(false);
	}

	/// <summary>
	/// Read-only files are opened with OpenRead. Other files are first opened with FileShare.Read,
	/// and OpenRead is the fallback when that throws IOException. A missing file raises
	/// ArgumentException and a null path ArgumentNullException.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path != null)
		{
			if (File.Exists(path))
			{
				FileInfo fileInfo = new FileInfo(path);
				bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
				if (flag)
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
			throw new ArgumentException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥\u0c4c࡙\u0fdfỸᐴक़衂ຶỨᑦ೬฼ݾ݇ᒨᵺ昦ݰ႒咠ᄴ", 0xC), PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥\u0c4c࡙\u0fdfỸᐴक़衂ຶỨᑦ೬฼ݾ݇ᒨᵺ昦ݰ႒咠ᄴ", 0xC));
		}
		throw new ArgumentNullException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥\u0c4c࡙\u0fdfỸᐴक़衂ຶỨᑦ೬฼ݾ݇ᒨᵺ昦ݰ႒咠ᄴ", 0xC));
	}

	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥\u0c4c࡙\u0fdfỸᐴक़衂ຶỨᑦ೬฼ݾ݇ᒨᵺ昦ݰ႒咠ᄴ", 5));
		}
		// Wrapping the array is enough because TrimStream copies its contents into a new buffer
		// afterwards.
		return new MemoryStream(data);
	}

	public void SaveToFile()
	{
		// The document is saved into saveBuffer first, then into stream below.
		this.Save(this.saveBuffer);
		if (this.stream.CanWrite)
		{
			using (PdfWriter writer = new PdfWriter(this.stream))
			{
				// With incremental update on, the changes are written after the existing bytes;
				// otherwise the whole document is rewritten from offset 0 by Save.
				if (FileStructure.IncrementalUpdate)
				{
					writer.SetPosition(writer.GetLength());
					this.WriteDocument(writer);
				}
				else
				{
					writer.SetPosition(0L);
					this.Save(this.stream);
				}
				if (!string.IsNullOrEmpty(this.filePath))
				{
					// The file is opened with FileMode.Open, so it must still exist; the full
					// content of stream is copied to it from offset 0 in a single buffer.
					using (FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write))
					{
						int num = (int)this.stream.Length;
						this.stream.Position = 0L;
						byte[] array = new byte[num];
						this.stream.Read(array, 0, num);
						fileStream.Write(array, 0, num);
						fileStream.Flush();
					}
				}
			}
			return;
		}
		// Reached only when stream does not allow writing.
		throw new PdfException(PdfNamedAction.Decode("඲ě൅ਹ಻൭֋᷿ᏻಞᇌ⠊ᕶㄤԁ⫖Όӊٺﻸপᰶस\u08dd॥\u0c4c࡙\u0fdfỸᐴक़衂ຶỨᑦ೬฼ݾ๬楒ᢔ\u000fࣘᖚ桜∞ Ḵ㶦㷨ǻ䗬\u001bࠞ৸㡺㸼놾碀", 0));
	}

	public void InitializeForm()
	{
		// Does nothing when a form already exists; otherwise a new empty form is created and a
		// reference to it is stored in the catalog before it is registered.
		if (this.form == null)
		{
			this.form = new PdfFormWidget(base.CrossTable);
			base.Catalog.SetProperty(PdfNamedAction.Decode("", 18), new PdfReference((IPdfWrapper)this.form));
			base.Catalog.SetForm(this.form);
		}
	}

	/// <summary>
	/// VerifySignature and VerifyNamedSignature differ only in the named flag passed on to
	/// SignatureHandler.Create.
	/// </summary>
	internal override bool VerifySignature(string name)
	{
		return this.VerifySignatureField(name, false);
	}

	internal bool VerifyNamedSignature(string name)
	{
		return this.VerifySignatureField(name, true);
	}

	internal bool VerifySignatureField(string name, bool named)
	{
		// An empty or null name throws, and so does a form whose field list is null or empty. An
		// unknown name throws ApplicationException with the name formatted in.
		if (name == null || name == "")
		{
			throw new ArgumentException(PdfNamedAction.Decode("ഀ\u0b99ዜබ洞ஶŁ堨ழ爢\u0b4b\u0ce2\u0c91ࡢຶঘଭ\u0cbc\u0dc2ᵄ。㄄旊", 0x10));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.Decode("ഀ\u0b99ዜබ洞ஶŁ堨ழ爢\u0b4b\u0ce2\u0c91ࡢຶঘଭ\u0cbc\u0dc2ᵄ。㄄旊", 0x10));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(pdfFormWidget, name);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10), name));
		}
		PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try
		{
			// The signature dictionary may be stored directly or through an indirect reference, so
			// both shapes are handled.
			PdfDictionary signature;
			if (dictionary.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) is PdfReference)
			{
				signature = (dictionary.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) as PdfReference).GetObject() as PdfDictionary;
			}
			else
			{
				signature = dictionary.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) as PdfDictionary;
			}
			if (signature == null)
			{
				result = false;
			}
			else
			{
				PdfArray byteRange = signature.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) as PdfArray;
				// A second entry is tried when the first does not hold an array, and the result
				// feeds GetSignedBytes.
				if (byteRange == null)
				{
					byteRange = signature.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) as PdfArray;
				}
				byte[] signedBytes = this.GetSignedBytes(byteRange);
				// FindNextSignatureField returns the field after the match, or the match itself
				// when it is last. Example: with fields [A, B], verifying A picks B, and when B's
				// string entry differs from A's name, the bytes from B's byte range are verified
				// against A's signature. Verifying B picks B itself.
				PdfSignatureFieldWidget nextField = this.FindNextSignatureField(pdfFormWidget, name);
				PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
				if (nextDictionary != null && nextDictionary.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) != null && (nextDictionary.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) as PdfString).GetValue() != name)
				{
					PdfArray nextByteRange = nextDictionary.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) as PdfArray;
					if (nextByteRange == null)
					{
						nextByteRange = nextDictionary.GetItem(PdfNamedAction.Decode("汷表洙浽止愿毿ᙁ†䩥ਭઃ\u0a44ࡒ", 0x10)) as PdfArray;
					}
					if (nextByteRange != null)
					{
						result = SignatureHandler.Create(signature, named).Verify(this.GetSignedBytes(nextByteRange));
					}
					else
					{
						result = SignatureHandler.Create(signature, named).Verify(signedBytes);
					}
				}
				else
				{
					result = SignatureHandler.Create(signature, named).Verify(signedBytes);
				}
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.Decode("汷表洙浽止\u0e73ಌళԓ完ִࣖⰘ\u13db掜诞⓸無늘눜都䩔۶ṠԢmŨ吪罬塮㡰㑲䙴䅶㽸歺\u07bc", 0x10), name));
		}
		return result;
	}

	/// <summary>
	/// Non-signature fields are skipped. A field matches on its Signature.SignatureName or on a
	/// string entry in its dictionary, and the first match in field order is returned, or null when
	/// none matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget pdfFormWidget, string name)
	{
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget result = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
			{
				continue;
			}
			PdfDictionary dictionary = result.Dictionary;
			if (result.Signature != null && result.Signature.SignatureName == name)
			{
				return result;
			}
			if (dictionary != null && dictionary.GetItem(PdfNamedAction.Decode("岯嵡刳收措旷昹曻朽槿栁横権涃涅涇⸈", 8)) != null && (dictionary.GetItem(PdfNamedAction.Decode("岯嵡刳收措旷昹曻朽槿栁横権涃涅涇⸈", 8)) as PdfString).GetValue() == name)
			{
				return result;
			}
		}
		return null;
	}

	internal bool HasSignatures()
	{
		// A form with a null or empty field list throws rather than returning false.
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xE));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xE));
			}
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xE)))
			{
				continue;
			}
			// Each element of the array is iterated as a dictionary; one whose dereferenced string
			// entry equals the expected value means the document has signatures.
			PdfArray references = PdfReader.Dereference(dictionary.GetItem(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xE))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xE)) && (PdfReader.Dereference(reference.GetItem(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xE))) as PdfString).GetValue() == PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xE))
				{
					return true;
				}
			}
		}
		// When no field qualifies, the answer depends on whether a certain key exists in a
		// dictionary taken from the catalog.
		PdfDictionary permissions = PdfReader.Dereference(base.Catalog.GetItem(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xE))) as PdfDictionary;
		if (permissions == null)
		{
			return false;
		}
		return permissions.ContainsKey(PdfNamedAction.Decode("", 0xE));
	}

	internal void RemoveSignatureFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null)
		{
			if (pdfFormWidget.FieldsWidget == null)
			{
				throw new ApplicationException(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xC));
			}
			if (pdfFormWidget.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xC));
			}
		}
		// The same traversal as HasSignatures, except that each qualifying signature field is
		// removed from the form's field list.
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xC)))
			{
				continue;
			}
			PdfArray references = PdfReader.Dereference(dictionary.GetItem(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描㸖\u09da", 0xC))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xC)) && (PdfReader.Dereference(reference.GetItem(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xC))) as PdfString).GetValue() == PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xC))
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		// The catalog key checked by HasSignatures is also removed, so HasSignatures no longer
		// reports true through it.
		PdfDictionary permissions = PdfReader.Dereference(base.Catalog.GetItem(PdfNamedAction.Decode("༨໬༢ଌᤎ湐癒敔描", 0xC))) as PdfDictionary;
		if (permissions != null && permissions.ContainsKey(PdfNamedAction.Decode("", 0xC)))
		{
			permissions.Remove(PdfNamedAction.Decode("", 0xC));
		}
	}

	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget pdfFormWidget, string name)
	{
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			result = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
			{
				continue;
			}
			PdfDictionary dictionary = result.Dictionary;
			// Matching uses the same two tests as FindSignatureField, in the opposite order, so
			// the first matching field in list order is found.
			bool matches = dictionary != null && dictionary.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺", 2)) != null && (dictionary.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺", 2)) as PdfString).GetValue() == name;
			if (!matches)
			{
				matches = result.Signature != null && result.Signature.SignatureName == name;
			}
			if (matches)
			{
				if (i != pdfFormWidget.FieldsWidget.Count - 1)
				{
					// The following item is cast, so the result is null when that item is not a
					// signature field.
					return pdfFormWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return result;
			}
		}
		// When nothing matches, the last item cast to a signature field is returned, which may be
		// null.
		return result;
	}

	internal byte[] GetSignatureBytes(string name)
	{
		// An empty or null name throws, and so does a form with no fields.
		if (name == null || name == "")
		{
			throw new ArgumentException(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			bool matches = dictionary != null && dictionary.GetItem(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2)) != null && (dictionary.GetItem(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2)) as PdfString).GetValue() == name;
			if (!matches)
			{
				matches = pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == name;
			}
			// Fields that match neither on the dictionary string nor on Signature.SignatureName
			// are skipped.
			if (!matches)
			{
				continue;
			}
			try
			{
				PdfDictionary signature = !(dictionary.GetItem(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2)) is PdfReference) ? (dictionary.GetItem(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2)) as PdfDictionary) : ((dictionary.GetItem(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2)) as PdfReference).GetObject() as PdfDictionary);
				IPdfPrimitive contents = signature.GetItem(PdfNamedAction.Decode("échᖸᑞ؀०ੲᢲᩜⓞ漠ㇶ০捼灸撊Ԍ", 2));
				// When the contents entry is a PdfBinaryObject, the result is null and no handler
				// is created.
				if (contents is PdfBinaryObject)
				{
					return null;
				}
				return SignatureHandler.Create(signature).GetSignatureData();
			}
			catch
			{
				// A failure on one matching field is swallowed and the search moves on to later
				// fields; null means no field produced data.
				continue;
			}
		}
		return null;
	}

	internal byte[] GetSignatureHash(string name)
	{
		if (name == null || name == "")
		{
			throw new ArgumentException(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			// Unlike GetSignatureBytes, only the dictionary string entry is compared here, not
			// Signature.SignatureName, and a failure throws instead of moving on.
			if (dictionary == null || dictionary.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11)) == null)
			{
				continue;
			}
			if ((dictionary.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11)) as PdfString).GetValue() != name)
			{
				continue;
			}
			try
			{
				PdfDictionary signature = !(dictionary.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11)) is PdfReference) ? (dictionary.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11)) as PdfDictionary) : ((dictionary.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11)) as PdfReference).GetObject() as PdfDictionary);
				return (signature.GetItem(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11)) as PdfString).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.Decode("\u0c48\u0ab38Ĕ৺ᴜ\u08e9஽प\u04c6㙴\u1bf9᷊灲ࡄ\u09c2", 11), name));
			}
		}
		return null;
	}

	private byte[] GetSignedBytes(PdfArray byteRange)
	{
		// byteRange holds (start, count) pairs. All pairs are validated before any reading: each
		// start and count must be non-negative, each piece must end within the stream, and so must
		// the running total. An odd trailing element is ignored because of the division by two.
		long streamLength = this.stream.Length;
		long length = 0L;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
			int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
			if (start < 0 || count < 0 || (long)start + (long)count > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			length += count;
			if (length > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] array = new byte[length];
		int offset = 0;
		// The pieces are concatenated in array order. Example: [0, 100, 300, 50] on a 400-byte
		// stream copies bytes 0 to 99 and then bytes 300 to 349 into a 150-byte result.
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			this.ReadBytes(array, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue());
			offset += (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
		}
		return array;
	}

	/// <summary>
	/// offset is the absolute stream position to read from and index is where the bytes land in
	/// buffer. The previous stream position is restored so other readers of stream are not
	/// disturbed.
	/// </summary>
	private int ReadBytes(byte[] buffer, int offset, int index, int count)
	{
		long position = this.stream.Position;
		this.stream.Seek((long)offset, SeekOrigin.Begin);
		int result = this.stream.Read(buffer, index, count);
		this.stream.Seek(position, SeekOrigin.Begin);
		return result;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Any earlier collection is replaced, and the names dictionary is ensured before embedded
		// files are set on it.
		this.attachments = new PdfAttachmentCollection();
		base.Catalog.EnsureNames();
		base.Catalog.GetNames().SetEmbeddedFiles(this.attachments);
		return this.attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		// The new empty collection replaces any earlier one and is referenced from the catalog, so
		// it is saved with the document.
		this.bookmarks = new PdfBookmarkCollection();
		base.Catalog.SetProperty(PdfNamedAction.Decode("ψȯ험ͥيմվ\u086e\u1720㦦䩲嵶旸\u07bcॾ\u0c40ǂ", 8), new PdfReference((IPdfWrapper)this.bookmarks));
		return this.bookmarks;
	}

	public override void Save(Stream output)
	{
		using (PdfWriter writer = new PdfWriter(output))
		{
			// Appending is chosen only when all four conditions hold. The security state must
			// match the encryption found at load, and an encrypted document's encryptor must be
			// unchanged. Incremental update must be on, and the header version must still equal
			// FileStructure.Version. Example: a file whose header maps to index 2 turns
			// incremental update off while loading, so it is always rewritten in full.
			this.OnSaving();
			bool appendOnly = Security.Enabled == this.isEncrypted
				&& (!this.isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& this.GetVersion(false) == FileStructure.Version;
			if (appendOnly)
			{
				// The original bytes go first so the appended objects and cross-reference data
				// follow them.
				this.CopyOriginalData(writer);
				this.WriteDocument(writer);
			}
			else
			{
				// A full rewrite runs with a fresh reader over the same stream and encrypt
				// dictionary, and the original reader is restored in finally, so the document
				// stays usable after Save even when writing throws.
				PdfReader crossTable = base.CrossTable;
				base.SetCrossTable(new PdfReader(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
				base.CrossTable.SetDocument(this);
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
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there is something to add, then each field is attached to
		// the given page.
		if (fields.Count > 0 && this.Form == null)
		{
			this.InitializeForm();
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField value = fields[i];
			this.Form.Fields.AddField(value, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> list)
	{
		PdfPageBase result = this.Pages.ClonePage(document, page, list);
		return result;
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Load usually fills this already through UpdateDocumentInformation; otherwise the
			// trailer entry is dereferenced, and the base implementation is the fallback when it
			// is not a dictionary.
			if (this.documentInformation == null)
			{
				PdfDictionary trailer = base.CrossTable.GetTrailer();
				PdfDictionary info = PdfReader.Dereference(trailer.GetItem(PdfNamedAction.Decode("⡹Ⲍⳟⵁⷃⷅ㏇⋉⋋╍┏═┑┓╕╗╙╛ŝ的㓡", 5))) as PdfDictionary;
				if (info != null)
				{
					this.documentInformation = new PdfDocumentInformation(info, base.Catalog);
				}
				else
				{
					this.documentInformation = base.DocumentInformation;
				}
			}
			return this.documentInformation;
		}
	}

	internal override PdfForm GetForm()
	{
		// Unlike Form, this never returns null: an empty form is created and registered when none
		// exists.
		PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			this.InitializeForm();
		}
		return this.Form;
	}

	public override void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	private void Dispose(bool disposing)
	{
		// disposed is set before any cleanup, so a second call, or the finalizer after an explicit
		// Dispose, does nothing.
		if (this.disposed)
		{
			return;
		}
		this.disposed = true;
		// Page renderers are managed objects and are released only on the disposing path.
		if (disposing && this.Pages.Count > 0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = this.Pages[i];
				PdfPageRenderer renderer = pdfPageBase.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (this.ownsStream && this.stream != null)
		{
			this.stream.Close();
			this.stream.Dispose();
		}
		this.stream = null;
		this.form = null;
		// References are cleared so later access does not reach a closed stream or stale pages.
		MPages = null;
		this.bookmarks = null;
	}

	public override void Close(bool force)
	{
		// Sections are cleared before base.Close, and the document is disposed afterwards, so it
		// cannot be used after Close.
		m_sections = null;
		base.Close(force);
		this.Dispose();
	}

	public override object Clone()
	{
		// MemberwiseClone is shallow: the clone shares stream, form, catalog and cross table with
		// this instance, so disposing either one closes the stream for both when ownsStream is
		// set.
		return base.MemberwiseClone();
	}

	internal void WritePageNumbers()
	{
		// The labels dictionary is created in the catalog when absent, and a new number array
		// always replaces any existing one.
		PdfDictionary labels = base.Catalog.GetItem(PdfNamedAction.Decode("оКИООЖМҐЋҎӐЧՇՊԌա୙ద", 4)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			base.Catalog.SetItem(PdfNamedAction.Decode("оКИООЖМҐЋҎӐЧՇՊԌա୙ద", 4), labels);
		}
		PdfArray nums = new PdfArray();
		labels.SetItem(PdfNamedAction.Decode("оКИООЖМҐЋҎӐЧՇՊԌա୙ద", 4), nums);
		IPdfPrimitive pagesEntry = base.Catalog.GetItem(PdfNamedAction.Decode("оКИООЖМҐЋҎӐЧՇՊԌա୙ద", 4));
		PdfDictionary pages = base.CrossTable.GetObject(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.GetItem(PdfNamedAction.Decode("оКИООЖМҐЋҎӐЧՇՊԌա୙ద", 4)) as PdfArray;
		int num = 0;
		// Each kid of the root page dictionary adds a start index and a label. The start index is
		// the running count of pages under the earlier kids. Example: kids with 3 and 2 child
		// pages give [0, label0, 3, label1]. A null pageNumbers entry becomes a default
		// PdfPageNumber.
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber pdfPageNumber = this.pageNumbers[i];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			nums.Add(new PdfNumber(num));
			PdfReference kidReference = kids.GetItem(i) as PdfReference;
			PdfDictionary kid = base.CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray kidKids = kid.GetItem(PdfNamedAction.Decode("оКИООЖМҐЋҎӐЧՇՊԌա୙ద", 4)) as PdfArray;
			num += kidKids.GetCount();
			nums.Add(((IPdfWrapper)pdfPageNumber).GetElement());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return this.isEncrypted;
		}
	}

	private void Load(Stream source)
	{
		// The parser needs random access; the trimmed MemoryStream passed by the constructors
		// always qualifies.
		if (!source.CanRead || !source.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.Decode("", 12), PdfNamedAction.Decode("", 12));
		}
		this.stream = source;
		PdfObjectCollection objects = new PdfObjectCollection();
		base.SetObjects(objects);
		m_sections = new PdfSectionCollection(this);
		PdfReader reader = new PdfReader(source, (PdfDocumentBase)this);
		// When the cross-reference table is not valid, objects are parsed from the raw stream and
		// the table is rebuilt from their offsets before any lookups.
		if (!reader.GetXrefTable().IsValid)
		{
			PdfObjectParser parser = new PdfObjectParser(source, reader.GetXrefTable());
			Dictionary<long, XRefEntry> entries = parser.ParseObjects();
			reader.GetXrefTable().Rebuild(entries, reader);
		}
		// Order matters. The cross table must be set before InitializeSecurity reads the trailer,
		// so the encryptor is attached before the catalog is wrapped. UpdateDocumentInformation
		// reads XMP from the catalog, and ReadVersion consults a catalog entry.
		base.SetCrossTable(reader);
		this.isEncrypted = this.InitializeSecurity();
		base.SetCatalog(this.CreateCatalog());
		this.UpdateDocumentInformation();
		this.ReadVersion();
		this.ReadMarkInfo();
	}

	private void ReadMarkInfo()
	{
		// FileStructure.TaggedPdf is changed only when the catalog sub-dictionary and its boolean
		// are present; otherwise the previous static value remains.
		PdfDictionary markInfo = base.CrossTable.GetCatalogDictionary().GetItem(PdfNamedAction.Decode("☻❭⡿⣱⣳⥵⧷⧹ⷻⷽ⺿⻁⻃⻅⻇⻉⻋⻍⻏⻑⻓️㉙㛋㡭㭯㱱", 14)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.Decode("☻❭⡿⣱⣳⥵⧷⧹ⷻⷽ⺿⻁⻃⻅⻇⻉⻋⻍⻏⻑⻓️㉙㛋㡭㭯㱱", 14)))
		{
			PdfBoolean marked = markInfo.GetItem(PdfNamedAction.Decode("☻❭⡿⣱⣳⥵⧷⧹ⷻⷽ⺿⻁⻃⻅⻇⻉⻋⻍⻏⻑⻓️㉙㛋㡭㭯㱱", 14)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadVersion()
	{
		// LoadFile is true only while the version is read.
		FileStructure.LoadFile = true;
		FileStructure.Version = this.GetVersion(true);
		FileStructure.LoadFile = false;
	}

	private PdfVersion GetVersion(bool loading)
	{
		// Version1_5 is the default returned whenever the header prefix is missing, no second
		// token follows, or the token is not in versionMap.
		PdfVersion version = PdfVersion.Version1_5;
		PdfTokenReader reader = new PdfTokenReader(this.stream);
		reader.SetPosition(0L);
		string header = reader.ReadToken();
		string catalogVersion = string.Empty;
		if (base.Catalog != null && base.Catalog.ContainsKey(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14)))
		{
			IPdfPrimitive value = base.Catalog.GetItem(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14));
			if (value is PdfReference)
			{
				value = (value as PdfReference).GetObject();
			}
			// The catalog value is a name, possibly reached through a reference, and is prefixed
			// before being compared with the header token.
			catalogVersion = string.Concat(PdfNamedAction.Decode("", 14), (value as PdfName).GetValue());
		}
		if (!header.StartsWith(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14)))
		{
			return version;
		}
		header = reader.ReadToken();
		if (header == null)
		{
			return version;
		}
		// The catalog version wins when the header token sorts before it under string.Compare, so
		// a later catalog declaration overrides an older header.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (versionMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 0);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 1);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 2);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 3);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 4);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 5);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 6);
			dictionary.Add(PdfNamedAction.Decode("⺨晪㿬࡮ெ曲痶憸刾㘀ᜂൄ\u0ddeԄԪԢغܢ", 14), 7);
			versionMap = dictionary;
		}
		int index;
		if (!versionMap.TryGetValue(header, out index))
		{
			return version;
		}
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
			// Only while loading does this version switch incremental update off, which later
			// forces Save to rewrite the whole file.
			if (loading)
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

	private PdfPagesTree CreateCatalog()
	{
		// The raw catalog dictionary is swapped for the PdfPagesTree wrapper in the object
		// registry, so lookups of the catalog object return the wrapper.
		PdfPagesTree catalog = new PdfPagesTree(this, base.CrossTable.GetCatalogDictionary());
		PdfObjects.ReplaceObject(base.CrossTable.GetCatalogDictionary(), catalog);
		PdfDictionary dictionary = catalog;
		if (dictionary != null)
		{
			this.CheckUsageRights(dictionary);
		}
		return catalog;
	}

	private void CheckUsageRights(PdfDictionary catalog)
	{
		// isUpdated is set when a first catalog entry, direct or referenced, contains either of
		// two keys. Only when that did not happen is a second catalog entry checked the same way.
		if (catalog.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)))
		{
			if (catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) is PdfReference)
			{
				PdfDictionary permissions = (catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) as PdfReference).GetObject() as PdfDictionary;
				if (permissions != null && (permissions.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) || permissions.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1))))
				{
					this.SetIsUpdated(true);
				}
			}
			else if (catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) is PdfDictionary)
			{
				PdfDictionary permissions = catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) as PdfDictionary;
				if (permissions.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) || permissions.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)))
				{
					this.SetIsUpdated(true);
				}
			}
		}
		if (this.GetIsUpdated() || !catalog.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)))
		{
			return;
		}
		if (catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) is PdfReference)
		{
			PdfDictionary acroForm = (catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) as PdfReference).GetObject() as PdfDictionary;
			if (acroForm != null && (acroForm.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) || acroForm.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1))))
			{
				this.SetIsUpdated(true);
			}
		}
		else if (catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) is PdfDictionary)
		{
			PdfDictionary acroForm = catalog.GetItem(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) as PdfDictionary;
			if (acroForm.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)) || acroForm.ContainsKey(PdfNamedAction.Decode("ष₊\u2030⃊⇌∎≐∖⌘⎚┨⑺< ⡲⤴⨶⬸㈺⌼㔾㕾㡄㴆愈", 1)))
			{
				this.SetIsUpdated(true);
			}
		}
	}

	private void UpdateDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = base.CrossTable.GetTrailer().GetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑⏓⏕⏗⏙⭛ⷝ⿟⿡⿣⿥", 6));
		if (infoEntry != null)
		{
			// A referenced entry is simply dereferenced, while a direct one is wrapped in a
			// PdfReference and the resulting dictionary is added to the cross table's object list.
			if (infoEntry is PdfReference)
			{
				info = PdfReader.Dereference(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoEntry);
				info = PdfReader.Dereference(reference) as PdfDictionary;
				base.CrossTable.GetObjects().Add(info);
			}
		}
		// Only for encrypted documents with XMP metadata: each information entry that exists is
		// overwritten with the matching XMP value when that value is non-empty and differs from
		// the stored string.
		if (info != null && this.isEncrypted && base.Catalog.GetXmpMetadata() != null)
		{
			XmpMetadata xmpMetadata = base.Catalog.GetXmpMetadata();
			if (info.ContainsKey(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) && xmpMetadata.PDFSchema != null && xmpMetadata.PDFSchema.GetProducer() != string.Empty && xmpMetadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) as PdfString).GetValue())
			{
				info.SetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6), new PdfString(xmpMetadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) && xmpMetadata.DublinCoreSchema.GetTitle().GetValues() != null && xmpMetadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty && xmpMetadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) as PdfString).GetValue())
			{
				info.SetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6), new PdfString(xmpMetadata.DublinCoreSchema.GetTitle().GetValues()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏", 6)) && xmpMetadata.DublinCoreSchema != null && xmpMetadata.DublinCoreSchema.GetDescription().GetText() != string.Empty && xmpMetadata.DublinCoreSchema.GetDescription().GetText() != (info.GetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏", 6)) as PdfString).GetValue())
			{
				info.SetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏", 6), new PdfString(xmpMetadata.DublinCoreSchema.GetDescription().GetText()));
			}
			if (info.ContainsKey(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.GetCreatorTool() != string.Empty && xmpMetadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) as PdfString).GetValue())
			{
				info.SetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6), new PdfString(xmpMetadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.GetCreateDate().ToString() != string.Empty && xmpMetadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) as PdfString).GetValue())
			{
				DateTime date = xmpMetadata.BasicSchema.GetCreateDate();
				info.SetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6), new PdfString(date.ToString(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6))));
			}
			if (info.ContainsKey(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) && xmpMetadata.BasicSchema != null && xmpMetadata.BasicSchema.GetModifyDate().ToString() != string.Empty && xmpMetadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6)) as PdfString).GetValue())
			{
				DateTime date2 = xmpMetadata.BasicSchema.GetModifyDate();
				info.SetItem(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6), new PdfString(date2.ToString(PdfNamedAction.Decode("ᶹᶻᶽᶿ᷉⇋⇍⇏⏑", 6))));
			}
		}
		// The dictionary is wrapped and the wrapper's element replaces the raw dictionary in the
		// object registry, so later lookups reach the wrapper.
		if (info != null)
		{
			this.documentInformation = new PdfDocumentInformation(info, base.Catalog);
			PdfObjects.ReplaceObject(info, ((IPdfWrapper)this.documentInformation).GetElement());
		}
	}

	private bool InitializeSecurity()
	{
		bool result = false;
		PdfDictionary trailer = base.CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = base.CrossTable.GetEncryptDictionary();
		// Without an encrypt dictionary the document is treated as unencrypted and no security is
		// set up.
		if (encryptDictionary == null)
		{
			return result;
		}
		if (this.password == null)
		{
			this.password = string.Empty;
		}
		// The trailer identifier is required for encrypted files; its first element is passed to
		// the password check.
		IPdfPrimitive id = trailer.GetItem(PdfNamedAction.Decode("磿瀡瀣瀥⼧⺩⺫⺭㖯㚱㚳㚵㚷㞹皻白盿省瞃瞅瞇ⷉ", 2));
		if (id == null)
		{
			throw new PdfDocumentException(PdfNamedAction.Decode("磿瀡瀣瀥⼧⺩⺫⺭㖯㚱㚳㚵㚷㞹皻白盿省瞃瞅瞇ⷉ", 2));
		}
		PdfArray idArray = id as PdfArray;
		PdfString fileId = idArray.GetItem(0) as PdfString;
		result = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		// The optional boolean is applied before ReadFrom parses the rest of the encrypt
		// dictionary.
		if (encryptDictionary.ContainsKey(PdfNamedAction.Decode("磿瀡瀣瀥⼧⺩⺫⺭㖯㚱㚳㚵㚷㞹皻白盿省瞃瞅瞇ⷉ", 2)))
		{
			encryptor.SetEncryptMetadata((encryptDictionary.GetItem(PdfNamedAction.Decode("磿瀡瀣瀥⼧⺩⺫⺭㖯㚱㚳㚵㚷㞹皻白盿省瞃瞅瞇ⷉ", 2)) as PdfBoolean).GetValue());
		}
		encryptor.ReadFrom(encryptDictionary);
		// A wrong password, including the empty string used when none was given, throws
		// PdfDocumentException and aborts loading.
		if (!encryptor.CheckPassword(this.password, fileId))
		{
			throw new PdfDocumentException(PdfNamedAction.Decode("磿瀡瀣瀥⼧⺩⺫⺭㖯㚱㚳㚵㚷㞹皻白盿省瞃瞅瞇ⷉ", 2));
		}
		// The encrypt dictionary itself is marked as not encrypted, and the encryptor is
		// registered on both the security object and the cross table.
		encryptDictionary.SetEncrypt(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		base.CrossTable.SetEncryptor(encryptor);
		return result;
	}

	private PdfDictionary GetAcroFormDictionary()
	{
		PdfPagesTree catalog = base.Catalog;
		PdfDictionary acroForm = PdfReader.Dereference(catalog.GetItem(PdfNamedAction.Decode("€‚„ ˆ‰‹‍‏‑’—™›ŝŧ", 9))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		// When the first dictionary yields no non-empty array and the catalog contains the second
		// entry, the dictionary is taken from that catalog entry instead.
		if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.Decode("€‚„ ˆ‰‹‍‏‑’—™›ŝŧ", 9)))
		{
			fields = acroForm.GetItem(PdfNamedAction.Decode("€‚„ ˆ‰‹‍‏‑’—™›ŝŧ", 9)) as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.Decode("€‚„ ˆ‰‹‍‏‑’—™›ŝŧ", 9)) && fields.GetCount() == 0)
		{
			acroForm = PdfReader.Dereference(catalog.GetItem(PdfNamedAction.Decode("€‚„ ˆ‰‹‍‏‑’—™›ŝŧ", 9))) as PdfDictionary;
		}
		return acroForm;
	}

	private PdfDictionary GetNamesDictionary()
	{
		PdfPagesTree catalog = base.Catalog;
		// Returns null when the catalog entry is missing or is not a dictionary.
		PdfDictionary names = PdfReader.Dereference(catalog.GetItem(PdfNamedAction.Decode("䅗䅙䅛天䋥䋧䋩䋫䋭䋯䋱䋳䋵䋷䋹䋻姽杝梟条杣", 19))) as PdfDictionary;
		return names;
	}

	private void WriteDocument(PdfWriter writer)
	{
		writer.SetDocument(this);
		// Page labels are written into the catalog before the cross table is saved, so they are
		// included in the output.
		if (this.hasPageNumbers)
		{
			this.WritePageNumbers();
		}
		base.CrossTable.Save(writer);
		// A new cross-reference writer is stored on the base after each save.
		PdfCrossReferenceWriter value = new PdfCrossReferenceWriter(writer);
		base.SetXrefWriter(value);
	}

	private void CopyOriginalData(PdfWriter writer)
	{
		// The whole stream is copied through one buffer; afterwards its position is left at the
		// end.
		long length = this.stream.Length;
		byte[] array = new byte[length];
		this.stream.Position = 0L;
		this.stream.Read(array, 0, (int)length);
		writer.Write(array);
	}

	private Stream TrimStream(Stream source)
	{
		byte[] array = new byte[source.Length];
		source.Position = 0L;
		source.Read(array, 0, array.Length);
		// Trailing zero bytes are dropped. Example: 10 bytes ending in 3 zeros become a 7-byte
		// stream. The copy's position is left at its end after Write.
		int num = array.Length - 1;
		while (array[num] == 0)
		{
			num--;
		}
		byte[] array2 = new byte[num + 1];
		Array.Copy(array, array2, num + 1);
		array = null;
		MemoryStream result = new MemoryStream();
		result.Write(array2, 0, array2.Length);
		array2 = null;
		return result;
	}
}
