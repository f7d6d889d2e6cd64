using System;
using System.IO;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec
{
	/// <summary>
	/// A Word document: the root of the document tree. Its children are its sections.
	/// </summary>
	public partial class Document : DocumentContainer, IDocument, IDisposable
	{
		private WelriTec.Collections.SectionCollection m_sections;

		private readonly ListStyleCollection m_listStyles = new ListStyleCollection();

		private readonly ListOverrideCollection m_listOverrides = new ListOverrideCollection();

		private WelriTec.Collections.StyleCollection m_styles;

		private WatermarkBase m_watermark;

		private Background m_background;

		private readonly BuiltinDocumentProperties m_builtinDocumentProperties = new BuiltinDocumentProperties();

		private readonly CustomDocumentProperties m_customDocumentProperties = new CustomDocumentProperties();

		private WelriTec.Reporting.MailMerge m_mailMerge;

		private readonly SettingsModel m_settings = new SettingsModel();

		private WelriTec.Formatting.CharacterFormat m_defCharFormat;

		private WelriTec.Formatting.ParagraphFormat m_defParaFormat;

		private readonly WelriTec.Formatting.ViewSetup m_viewSetup = new WelriTec.Formatting.ViewSetup();

		private readonly System.Collections.ArrayList m_vbaData = new System.Collections.ArrayList();

		private readonly System.Collections.Generic.List<string> m_docEvents = new System.Collections.Generic.List<string>();

		private bool m_isMacroEnabled;

		private FileFormat m_saveFormat = FileFormat.Docx;

		private readonly HtmlExportOptions m_htmlExportOptions = new HtmlExportOptions();

		private readonly WelriTec.Collections.VariableCollection m_variables = new WelriTec.Collections.VariableCollection();

		private readonly System.Collections.Generic.Dictionary<string, string> m_colorScheme = new System.Collections.Generic.Dictionary<string, string>();

		private System.Collections.Generic.Dictionary<string, string> m_fontSubstitutionTable = new System.Collections.Generic.Dictionary<string, string>();

		private readonly System.Collections.Generic.Dictionary<string, string> m_styleNameIds = new System.Collections.Generic.Dictionary<string, string>();

		private string m_encryptionPassword;

		private Bookmarks m_bookmarks;

		private FootEndnoteOptions m_footnoteOptions;

		private FootEndnoteOptions m_endnoteOptions;

		public Document()
			: base(null)
		{
			// The docx writer (DocxPackageWriter.WriteProtection WriteSettings2) writes the web-settings part of every document.
			WebSettings = new WebSettings(this);
		}

		/// <summary>
		/// Opens a document from a file; the format is taken from the file's start, or from its extension.
		/// </summary>
		public Document(string fileName)
			: this(fileName, FileFormat.Auto)
		{
		}

		public Document(string fileName, FileFormat fileFormat)
			: this()
		{
			LoadFromFile(fileName, fileFormat);
		}

		public Document(Stream stream)
			: this(stream, FileFormat.Auto)
		{
		}

		public Document(Stream stream, FileFormat fileFormat)
			: this()
		{
			LoadFromStream(stream, fileFormat);
		}

		/// <summary>
		/// Closes the document: its sections and styles are dropped.
		/// </summary>
		public void Close()
		{
			Sections.Clear();
			m_styles = null;
			m_watermark = null;
			m_background = null;
		}

		public void Dispose()
		{
			Close();
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Document; }
		}

		/// <summary>
		/// The sections, in order.
		/// </summary>
		public WelriTec.Collections.SectionCollection Sections
		{
			get { return (WelriTec.Collections.SectionCollection)ChildObjects; }
		}

		/// <summary>
		/// The mail merge of the document.
		/// </summary>
		public WelriTec.Reporting.MailMerge MailMerge
		{
			get
			{
				if (m_mailMerge == null)
				{
					m_mailMerge = new WelriTec.Reporting.MailMerge(this);
				}
				return m_mailMerge;
			}
		}

		/// <summary>
		/// The document-wide settings (hyphenation, grid, proofing, mail merge settings, ...).
		/// </summary>
		internal SettingsModel Settings
		{
			get { return m_settings; }
		}

		/// <summary>
		/// How the document is shown when opened (view type, zoom).
		/// </summary>
		public WelriTec.Formatting.ViewSetup ViewSetup
		{
			get { return m_viewSetup; }
		}

		/// <summary>
		/// The document's default character format, under every style's.
		/// </summary>
		internal WelriTec.Formatting.CharacterFormat DefCharFormat
		{
			get
			{
				if (m_defCharFormat == null)
				{
					m_defCharFormat = new WelriTec.Formatting.CharacterFormat(this);
				}
				return m_defCharFormat;
			}
			set { m_defCharFormat = value; }
		}

		/// <summary>
		/// The document's default paragraph format, under every style's.
		/// </summary>
		internal WelriTec.Formatting.ParagraphFormat DefParaFormat
		{
			get
			{
				if (m_defParaFormat == null)
				{
					m_defParaFormat = new WelriTec.Formatting.ParagraphFormat(this);
				}
				return m_defParaFormat;
			}
			set { m_defParaFormat = value; }
		}

		/// <summary>
		/// The list styles of the document.
		/// </summary>
		public ListStyleCollection ListStyles
		{
			get { return m_listStyles; }
		}

		/// <summary>
		/// The list overrides of the document (what a paragraph's ListFormat.LFOStyleName names).
		/// </summary>
		public ListOverrideCollection ListOverrides
		{
			get { return m_listOverrides; }
		}

		/// <summary>
		/// The styles of the document.
		/// </summary>
		public WelriTec.Collections.StyleCollection Styles
		{
			get
			{
				if (m_styles == null)
				{
					m_styles = new WelriTec.Collections.StyleCollection(this);
				}
				return m_styles;
			}
		}

		/// <summary>
		/// Adds a style to the document's styles; a style of the same name is replaced.
		/// </summary>
		internal void AddStyle(WelriTec.Documents.Style style)
		{
			Styles.Add(style);
		}

		/// <summary>
		/// The style of that name (names compare without case), or null.
		/// </summary>
		internal WelriTec.Documents.Style FindStyle(string name)
		{
			return Styles.FindByName(name);
		}

		/// <summary>
		/// Adds a new paragraph or character style of that name to the document's styles and returns it, set up
		/// as the readers' CreateStyle helper (DocumentOptions.2) does.
		/// </summary>
		public IStyle CreateStyle(StyleType type, string name)
		{
			WelriTec.Documents.Style style;
			if (type == StyleType.ParagraphStyle)
			{
				style = new ParagraphStyle(this, false);
			}
			else
			{
				style = new CharacterStyle2(this);
			}
			StyleNameApplier.ApplyStyleProperties(DocEnumConverter.ResolveStyleAlias(name), Styles, false, style);
			style.Name = name;
			Styles.Add(style);
			return style;
		}

		/// <summary>
		/// Adds a new paragraph style of that name to the document's styles and returns it.
		/// </summary>
		public ParagraphStyle AddParagraphStyle(string name)
		{
			return (ParagraphStyle)CreateStyle(StyleType.ParagraphStyle, name);
		}

		/// <summary>
		/// Adds a list style of nine levels of the usual bullets or numbers under <paramref name="name" /> and returns it.
		/// </summary>
		public WelriTec.Documents.ListStyle AddListStyle(ListType listType, string name)
		{
			WelriTec.Documents.ListStyle listStyle = new WelriTec.Documents.ListStyle(this, listType);
			listStyle.Name = name;
			ListStyles.Add(listStyle);
			return listStyle;
		}

		/// <summary>
		/// The watermark of the document; one of type NoWatermark when it has none.
		/// </summary>
		public WatermarkBase Watermark
		{
			get { return m_watermark ?? (m_watermark = new WatermarkBase(this, WatermarkType.NoWatermark)); }
			set
			{
				m_watermark = value;
				if (value != null)
				{
					value.SetOwner(this);
				}
			}
		}

		/// <summary>
		/// The page background.
		/// </summary>
		public Background Background
		{
			get
			{
				if (m_background == null)
				{
					m_background = new Background();
				}
				return m_background;
			}
			set { m_background = value; }
		}

		public BuiltinDocumentProperties BuiltinDocumentProperties
		{
			get { return m_builtinDocumentProperties; }
		}

		public CustomDocumentProperties CustomDocumentProperties
		{
			get { return m_customDocumentProperties; }
		}

		/// <summary>
		/// The password an encrypted package is opened with; set it before loading.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// The table of contents the readers made for the document's TOC field; null when it has none.
		/// </summary>
		public WelriTec.Fields.TableOfContent TOC { get; set; }

		/// <summary>
		/// Sets the password the document is to be encrypted with when it is saved.
		/// </summary>
		public void Encrypt(string password)
		{
			m_encryptionPassword = password;
		}

		/// <summary>
		/// The password the package is encrypted with on saving (the encrypting save's name for it).
		/// </summary>
		internal string ara
		{
			get { return m_encryptionPassword; }
		}

		/// <summary>
		/// The licence the document works under, as the licence checker rates what the licence provider gives
		/// (no licence: evaluation).
		/// </summary>
		internal Spire.License.LicenseType LicenseType
		{
			get { return LicenseChecker.GetLicenseType(new Spire.License.LicenseProvider().GetLicense(typeof(Document), this, false)); }
		}

		/// <summary>
		/// The bookmarks of the document by name.
		/// </summary>
		internal Bookmarks Bookmarks
		{
			get
			{
				if (m_bookmarks == null)
				{
					m_bookmarks = new Bookmarks(this);
				}
				return m_bookmarks;
			}
		}

		/// <summary>
		/// A new, empty compound file the encrypting save writes the encryption info and the encrypted package into.
		/// </summary>
		internal IPackage bao()
		{
			return new Spire.CompoundFile.Doc.CompoundFile2();
		}

		/// <summary>
		/// True when the document is to be encrypted when it is saved (<see cref="Encrypt" /> was called).
		/// </summary>
		internal bool IsEncrypted
		{
			get { return m_encryptionPassword != null; }
			set { m_encryptionPassword = value ? Password : null; }
		}

		/// <summary>
		/// True when <paramref name="stream" /> holds an encrypted package: an Office package is a zip archive, an
		/// encrypted one a compound file (the encryption info and the encrypted package streams). The position of
		/// the stream is kept.
		/// </summary>
		internal bool IsEncryptedStream(Stream stream)
		{
			byte[] signature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
			long position = stream.Position;
			byte[] head = new byte[signature.Length];
			int read = stream.Read(head, 0, head.Length);
			stream.Position = position;
			if (read < head.Length)
			{
				return false;
			}
			for (int i = 0; i < head.Length; i++)
			{
				if (head[i] != signature[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The numbering and placing of the footnotes of the document.
		/// </summary>
		public FootEndnoteOptions FootnoteOptions
		{
			get
			{
				if (m_footnoteOptions == null)
				{
					m_footnoteOptions = new FootEndnoteOptions(this, true);
				}
				return m_footnoteOptions;
			}
		}

		/// <summary>
		/// The numbering and placing of the endnotes of the document.
		/// </summary>
		public FootEndnoteOptions EndnoteOptions
		{
			get
			{
				if (m_endnoteOptions == null)
				{
					m_endnoteOptions = new FootEndnoteOptions(this, false);
				}
				return m_endnoteOptions;
			}
		}

		/// <summary>
		/// The VBA project part of a macro-enabled package (vbaProject.bin) as the docx readers load it; null when the
		/// document has none.
		/// </summary>
		internal Stream VbaProject { get; set; }

		/// <summary>
		/// The entries of the package's VBA data part (the readers' entry objects, written back as they are).
		/// </summary>
		internal System.Collections.ArrayList VbaData
		{
			get { return m_vbaData; }
		}

		/// <summary>
		/// The names of the document events the VBA project handles.
		/// </summary>
		internal System.Collections.Generic.List<string> DocEvents
		{
			get { return m_docEvents; }
		}

		/// <summary>
		/// The digital signature of the VBA project, as read.
		/// </summary>
		internal byte[] VbaSignature { get; set; }

		/// <summary>
		/// True when the document holds a VBA project.
		/// </summary>
		public bool IsContainMacro
		{
			get { return VbaProject != null; }
		}

		private readonly DocxNamespaceRegistry m_docxNameSpace = new DocxNamespaceRegistry();

		/// <summary>
		/// The namespaces of the document's Office Open XML parts, as read and as written.
		/// </summary>
		internal DocxNamespaceRegistry DocxNameSpace
		{
			get { return m_docxNameSpace; }
		}

		/// <summary>
		/// True while the document is being saved in a macro-enabled format (docm, dotm): only then are the macro
		/// parts written.
		/// </summary>
		internal bool IsMacroEnabled
		{
			get { return m_isMacroEnabled; }
		}

		/// <summary>
		/// True while the document is being saved as a template (dotx, dotm): the package writers then write the
		/// template's content type and its glossary.
		/// </summary>
		internal bool IsSaveTemplate
		{
			get
			{
				switch (m_saveFormat)
				{
					case FileFormat.Dotx:
					case FileFormat.Dotx2010:
					case FileFormat.Dotx2013:
					case FileFormat.Dotm:
					case FileFormat.Dotm2010:
					case FileFormat.Dotm2013:
						return true;
					default:
						return false;
				}
			}
		}

		// Settings the readers take from the file and the writers write back: whether TrueType fonts are embedded and
		// whether the protection (ProtectionType) is enforced are the settings model's; whether the common system fonts
		// are embedded too (the package's embedSystemFonts; false unless a file sets it).
		internal bool EmbedFontsInFile
		{
			get { return m_settings.EmbedTrueTypeFonts; }
			set { m_settings.EmbedTrueTypeFonts = value; }
		}

		internal bool EmbedSystemFonts { get; set; }

		internal bool EnforceDocProt
		{
			get { return m_settings.EnforceDocumentProtection; }
			set { m_settings.EnforceDocumentProtection = value; }
		}

		/// <summary>
		/// The document properties record (DOP) of the binary format: the callers' name of the settings model.
		/// </summary>
		internal SettingsModel DOP
		{
			get { return m_settings; }
		}

		// The document's standard font names per script (ascii, far east, non-far-east, bidi): the .doc reader sets them, the package writers write them.
		internal string StandardAsciiFont { get; set; }

		internal string StandardFarEastFont { get; set; }

		internal string StandardNonFarEastFont { get; set; }

		internal string StandardBidiFont { get; set; }

		private DefaultFontNameTable m_defaultFontNameTable;

		internal DefaultFontNameTable DefaultFontNameTable
		{
			get
			{
				if (m_defaultFontNameTable == null)
				{
					m_defaultFontNameTable = new DefaultFontNameTable(this);
				}
				return m_defaultFontNameTable;
			}
		}

		/// <summary>
		/// The Word version the package being saved is written for (the compatibility mode the writers compare with
		/// the settings' one): 15 for the 2013 kinds, 14 for the 2010 kinds, else 12. At 15 the writers declare the
		/// Word 2012 namespaces.
		/// </summary>
		internal int GetWordVersion()
		{
			switch (m_saveFormat)
			{
				case FileFormat.Docx2013:
				case FileFormat.Dotx2013:
				case FileFormat.Docm2013:
				case FileFormat.Dotm2013:
					return 15;
				case FileFormat.Docx2010:
				case FileFormat.Dotx2010:
				case FileFormat.Docm2010:
				case FileFormat.Dotm2010:
					return 14;
				default:
					return 12;
			}
		}

		// The other names the package writers call it by.
		internal int baq() { return GetWordVersion(); }
		internal int boe() { return GetWordVersion(); }
		internal int ᝑ() { return GetWordVersion(); }
		internal int bob() { return GetWordVersion(); }

		/// <summary>
		/// The web settings part of the document (frames, divisions, target screen size); made with the document, the
		/// readers fill it.
		/// </summary>
		internal WebSettings WebSettings { get; set; }

		/// <summary>
		/// The styles part's w:latentStyles element as read (Word 2010 and later), written back as it came; null when
		/// the loaded document had none.
		/// </summary>
		internal System.IO.MemoryStream LatentStyles2010 { get; set; }

		/// <summary>
		/// The document's Office drawing (Escher) data as the .doc reader builds it (054 DocumentDrawing: drawing group,
		/// shape containers by id); null until a loaded .doc had drawings or a writer made one.
		/// </summary>
		internal DocumentDrawing Escher { get; set; }

		private System.Collections.Generic.List<System.IO.Stream> m_footnoteNodes2010;

		private System.Collections.Generic.List<System.IO.Stream> m_endnoteNodes2010;

		/// <summary>
		/// The typed notes of the footnotes part (separator, continuation separator, ...) as read, each the w:footnote
		/// element's XML; the package writers write them back with their ids. Empty until a reader adds some.
		/// </summary>
		internal System.Collections.Generic.List<System.IO.Stream> FootnoteNodes2010
		{
			get
			{
				if (m_footnoteNodes2010 == null)
				{
					m_footnoteNodes2010 = new System.Collections.Generic.List<System.IO.Stream>();
				}
				return m_footnoteNodes2010;
			}
		}

		/// <summary>
		/// The typed notes of the endnotes part, as FootnoteNodes2010 holds the footnotes part's.
		/// </summary>
		internal System.Collections.Generic.List<System.IO.Stream> EndnoteNodes2010
		{
			get
			{
				if (m_endnoteNodes2010 == null)
				{
					m_endnoteNodes2010 = new System.Collections.Generic.List<System.IO.Stream>();
				}
				return m_endnoteNodes2010;
			}
		}

		/// <summary>
		/// The languages of the theme fonts (the docx settings' themeFontLang): null until the settings give one.
		/// </summary>
		internal global::LocaleIds ThemeFontLanguage { get; set; }

		/// <summary>
		/// Revisions are tracked (the settings' trackRevisions).
		/// </summary>
		internal bool TrackChanges { get; set; }

		/// <summary>
		/// Settings elements of Word 2010 and their compatibility settings the readers keep as they found them (each
		/// element copied to a stream) so that the package writers can write them back.
		/// </summary>
		internal System.Collections.Generic.List<Stream> DocxProps2010
		{
			get { return m_docxProps2010 ?? (m_docxProps2010 = new System.Collections.Generic.List<Stream>()); }
		}

		internal System.Collections.Generic.List<Stream> DocxPropsCompat2010
		{
			get { return m_docxPropsCompat2010 ?? (m_docxPropsCompat2010 = new System.Collections.Generic.List<Stream>()); }
		}

		private System.Collections.Generic.List<Stream> m_docxProps2010;
		private System.Collections.Generic.List<Stream> m_docxPropsCompat2010;

		/// <summary>
		/// The kind of editing the document's protection allows; NoProtection unless a reader or the caller sets one.
		/// </summary>
		public ProtectionType ProtectionType { get; set; } = ProtectionType.NoProtection;

		/// <summary>
		/// The style names by style id, as the docx reader meets the styles (the parts name styles by id).
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, string> StyleNameIds
		{
			get { return m_styleNameIds; }
		}

		/// <summary>
		/// The theme's colour scheme as the readers meet it: colour name to RGB value.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, string> ColorScheme
		{
			get { return m_colorScheme; }
		}

		/// <summary>
		/// The theme read from the document (colour scheme, major and minor fonts, format scheme part); null when the
		/// document has none. The readers make it on the first theme part.
		/// </summary>
		internal ThemeResolver Themes { get; set; }

		/// <summary>
		/// The font table's alternative names: font name to the font that stands in for it.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, string> FontSubstitutionTable
		{
			get { return m_fontSubstitutionTable; }
			set { m_fontSubstitutionTable = value; }
		}

		/// <summary>
		/// The fonts the document uses (the font table the readers fill and the writers write), made on first use.
		/// </summary>
		internal ConversionContext FontInfoList
		{
			get
			{
				if (m_fontInfoList == null)
				{
					m_fontInfoList = new ConversionContext(this);
				}
				return m_fontInfoList;
			}
		}

		private ConversionContext m_fontInfoList;

		/// <summary>
		/// The images the document holds, each content once (pictures, backgrounds and fills refer to them by
		/// index), made on first use.
		/// </summary>
		internal ImageCollection Images
		{
			get
			{
				if (m_images == null)
				{
					m_images = new ImageCollection(this);
				}
				return m_images;
			}
		}

		private ImageCollection m_images;

		/// <summary>
		/// The document variables.
		/// </summary>
		public WelriTec.Collections.VariableCollection Variables
		{
			get { return m_variables; }
		}

		/// <summary>
		/// The options of saving the document as HTML.
		/// </summary>
		public HtmlExportOptions HtmlExportOptions
		{
			get { return m_htmlExportOptions; }
		}

		/// <summary>
		/// The package of the loaded Office Open XML document (its parts and folders), set by the docx reader (an
		/// OpcPackage); copies of the document take a clone of it.
		/// </summary>
		internal OpcPackage DocxPackage { get; set; }

		/// <summary>
		/// The package folders the docx reader keeps for saving again as they were: the glossary document, the
		/// custom UI parts and the custom XML parts (null when the package has none).
		/// </summary>
		internal PartContainer GlossaryContainer { get; set; }

		internal PartContainer CustomUIPartContainer { get; set; }

		internal PartContainer CustomXMLContainer { get; set; }

		/// <summary>
		/// The kind of the loaded document as the reader found it (docx, dotx, docm, dotm, flat XML, ...).
		/// </summary>
		internal FileFormat DetectedFormatType { get; set; }

		/// <summary>
		/// Removes the VBA project with its data, event names and signature.
		/// </summary>
		public void ClearMacros()
		{
			VbaProject = null;
			VbaSignature = null;
			m_vbaData.Clear();
			m_docEvents.Clear();
		}

		public Section LastSection
		{
			get { return Sections.Count > 0 ? Sections[Sections.Count - 1] : null; }
		}

		/// <summary>
		/// The last paragraph of the last section's body, or null.
		/// </summary>
		internal Paragraph LastParagraph
		{
			get
			{
				Section section = LastSection;
				return section != null ? section.Body.LastParagraph : null;
			}
		}

		/// <summary>
		/// The path of the file the document was loaded from (relative picture and include paths are taken from
		/// its folder); null when it was not loaded from a file.
		/// </summary>
		internal string FileName { get; private set; }

		/// <summary>
		/// The footnotes of the document in the order the readers meet them.
		/// </summary>
		internal System.Collections.Generic.List<WelriTec.Fields.Footnote> Footnotes
		{
			get { return m_footnotes; }
		}

		/// <summary>
		/// The endnotes of the document in the order the readers meet them.
		/// </summary>
		internal System.Collections.Generic.List<WelriTec.Fields.Footnote> Endnotes
		{
			get { return m_endnotes; }
		}

		private readonly System.Collections.Generic.List<WelriTec.Fields.Footnote> m_footnotes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();

		private readonly System.Collections.Generic.List<WelriTec.Fields.Footnote> m_endnotes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();

		/// <summary>
		/// The paginator laying the document out at present (it sets itself while it works; fields and bookmarks
		/// ask it for page numbers); null outside a layout.
		/// </summary>
		internal DocumentPaginator DocLayoter { get; set; }

		/// <summary>
		/// The paragraphs the layout met holding frames or shapes with text boxes, each once.
		/// </summary>
		internal System.Collections.Generic.List<Paragraph> DocObject
		{
			get { return m_docObject; }
		}

		private readonly System.Collections.Generic.List<Paragraph> m_docObject = new System.Collections.Generic.List<Paragraph>();

		/// <summary>
		/// The proofing data of a .doc (spelling and grammar states and their tables, src/IndexTable.cs); null when
		/// the document has none.
		/// </summary>
		internal IndexTable GrammarSpellingData { get; set; }

		/// <summary>
		/// Set by the package reader while it clones paragraphs whose formats are to be compared.
		/// </summary>
		internal static bool IsCloneParagraphCheckFormat { get; set; }

		/// <summary>
		/// True while fields are being updated; the package reader turns it off while it reads field results.
		/// </summary>
		internal bool IsUpdatingFields { get; set; }

		/// <summary>
		/// Only the used characters of embedded fonts are saved (settings saveSubsetFonts).
		/// </summary>
		internal bool SaveSubsetFonts { get; set; }

		/// <summary>
		/// The document is to be opened read-only (the .doc file information's write reservation).
		/// </summary>
		internal bool WriteProtected { get; set; }

		protected override DocumentObjectCollection CreateChildObjects()
		{
			m_sections = new WelriTec.Collections.SectionCollection(this);
			return m_sections;
		}

		/// <summary>
		/// Appends a new empty section and returns it.
		/// </summary>
		public Section AddSection()
		{
			Section section = new Section(this);
			Sections.Add(section);
			return section;
		}
			/// <summary>
		/// Loads the document from a file; the format is taken from the file's start, or from its extension.
		/// </summary>
		public void LoadFromFile(string fileName)
		{
			LoadFromFile(fileName, FileFormat.Auto);
		}

		public void LoadFromFile(string fileName, FileFormat fileFormat)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				FileName = fileName;
				LoadFromStream(stream, fileFormat == FileFormat.Auto ? FormatOf(stream, fileName) : fileFormat);
			}
		}

		/// <summary>
		/// Loads the document; the validation type is that of the HTML reader, which loads no other format and
		/// which this document does not have (LoadFromStream(Stream, FileFormat) refuses HTML).
		/// </summary>
		public void LoadFromStream(Stream stream, FileFormat fileFormat, XHTMLValidationType validationType)
		{
			LoadFromStream(stream, fileFormat);
		}

		/// <summary>
		/// Loads the document through the reader of the format: .doc through the compound file reader,
		/// the Office Open XML kinds through the package reader, RTF through the RTF reader, text line by line.
		/// </summary>
		public void LoadFromStream(Stream stream, FileFormat fileFormat)
		{
			if (fileFormat == FileFormat.Auto)
			{
				fileFormat = FormatOf(stream, null);
			}
			// The docx reader sets the kind it finds in the package itself.
			DetectedFormatType = fileFormat;
			switch (fileFormat)
			{
				case FileFormat.Doc:
				case FileFormat.Dot:
					// The text import reads the file's tables itself (ReadDocument) before the text.
					CompoundDocumentFile docReader = new CompoundDocumentFile(stream);
					new SubdocumentWriters().ConvertDocument(docReader, this);
					break;
				case FileFormat.Docx:
				case FileFormat.Docx2010:
				case FileFormat.Docx2013:
				case FileFormat.Dotx:
				case FileFormat.Dotx2010:
				case FileFormat.Dotx2013:
				case FileFormat.Docm:
				case FileFormat.Docm2010:
				case FileFormat.Docm2013:
				case FileFormat.Dotm:
				case FileFormat.Dotm2010:
				case FileFormat.Dotm2013:
					new DocxReader().LoadFromStream(stream, this);
					break;
				case FileFormat.Rtf:
					// Not disposed: disposing the reader would close the caller's stream.
					new RtfDocumentReader(this, stream, null).ParseTokens();
					break;
				case FileFormat.Txt:
					using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
					{
						Section section = LastSection ?? AddSection();
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							section.AddParagraph().AppendText(line);
						}
					}
					break;
				default:
					throw new NotSupportedException("Loading " + fileFormat + " is not supported.");
			}
		}

		public void SaveToFile(string fileName)
		{
			SaveToFile(fileName, FormatOf(null, fileName));
		}

		/// <summary>
		/// Saves the document; HTML goes through the HTML writer, which writes its images beside the file.
		/// </summary>
		public void SaveToFile(string fileName, FileFormat fileFormat)
		{
			if (fileFormat == FileFormat.Html)
			{
				new CharacterFormatSerializer().SaveToFile(this, fileName);
				return;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				SaveToStream(stream, fileFormat);
				File.WriteAllBytes(fileName, stream.ToArray());
			}
		}

		/// <summary>
		/// Saves the document through the writer of the format. PDF, XPS and images are not written yet: LanvoDex
		/// builds and is referenced, but the exporters (PageImageExporter.2, PdfExporter) write through PDF objects it
		/// does not make public, and the converters over its public API (DocToZalviTraer, DocumentToZalviTraer) need
		/// members it does not make public and a layouter rendering that is out (see WelriTec.csproj).
		/// </summary>
		public void SaveToStream(Stream stream, FileFormat fileFormat)
		{
			switch (fileFormat)
			{
				case FileFormat.Docx:
				case FileFormat.Docx2010:
				case FileFormat.Docx2013:
				case FileFormat.Dotx:
				case FileFormat.Dotx2010:
				case FileFormat.Dotx2013:
				case FileFormat.Docm:
				case FileFormat.Docm2010:
				case FileFormat.Docm2013:
				case FileFormat.Dotm:
				case FileFormat.Dotm2010:
				case FileFormat.Dotm2013:
					m_saveFormat = fileFormat;
					m_isMacroEnabled = fileFormat == FileFormat.Docm || fileFormat == FileFormat.Docm2010 || fileFormat == FileFormat.Docm2013
						|| fileFormat == FileFormat.Dotm || fileFormat == FileFormat.Dotm2010 || fileFormat == FileFormat.Dotm2013;
					new DocxPackageWriter().SaveDocxToStream(stream, this);
					break;
				case FileFormat.WordML:
				case FileFormat.WordXml:
					new WordMlWriter().SaveDocument(this, stream);
					break;
				case FileFormat.Rtf:
					{
						System.IO.StreamWriter writer = new System.IO.StreamWriter(stream, Encoding.ASCII);
						new global::RtfExporter().WriteDocument(writer, this);
						writer.Flush();
						break;
					}
				case FileFormat.Txt:
					{
						byte[] bytes = Encoding.UTF8.GetBytes(GetText());
						stream.Write(bytes, 0, bytes.Length);
						break;
					}
				default:
					throw new NotSupportedException("Saving as " + fileFormat + " is not supported.");
			}
		}

		/// <summary>
		/// Every occurrence of <paramref name="given" /> in the paragraphs of the document (bodies and table cells,
		/// sections in order); an empty array when there is none. A whole-word match has no letter or digit
		/// beside it.
		/// </summary>
		public TextSelection[] FindAllString(string given, bool caseSensitive, bool wholeWord)
		{
			System.Collections.Generic.List<TextSelection> found = new System.Collections.Generic.List<TextSelection>();
			if (!string.IsNullOrEmpty(given))
			{
				foreach (Section section in Sections)
				{
					FindIn(section.Body, given, caseSensitive, wholeWord, found);
				}
			}
			return found.ToArray();
		}

		private static void FindIn(DocumentContainer container, string given, bool caseSensitive, bool wholeWord, System.Collections.Generic.List<TextSelection> found)
		{
			StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			foreach (DocumentObject child in container.ChildObjects)
			{
				Paragraph paragraph = child as Paragraph;
				if (paragraph == null)
				{
					if (child is DocumentContainer)
					{
						FindIn((DocumentContainer)child, given, caseSensitive, wholeWord, found);
					}
					continue;
				}
				string text = paragraph.Text;
				int index = text.IndexOf(given, 0, comparison);
				while (index >= 0)
				{
					int end = index + given.Length;
					bool isWord = !wholeWord
						|| ((index == 0 || !char.IsLetterOrDigit(text[index - 1])) && (end == text.Length || !char.IsLetterOrDigit(text[end])));
					if (isWord)
					{
						found.Add(new TextSelection(paragraph, index, end));
					}
					index = text.IndexOf(given, isWord ? end : index + 1, comparison);
				}
			}
		}

		/// <summary>
		/// Saves the text of the document (GetText) in the given encoding.
		/// </summary>
		public void SaveToTxt(string fileName, Encoding encoding)
		{
			File.WriteAllText(fileName, GetText(), encoding);
		}

		/// <summary>
		/// The text of the document: a line per paragraph, tables cell by cell, sections in order.
		/// </summary>
		public string GetText()
		{
			StringBuilder text = new StringBuilder();
			foreach (Section section in Sections)
			{
				AppendText(section.Body, text);
			}
			return text.ToString();
		}

		private static void AppendText(DocumentContainer container, StringBuilder text)
		{
			foreach (DocumentObject child in container.ChildObjects)
			{
				Paragraph paragraph = child as Paragraph;
				if (paragraph != null)
				{
					text.Append(paragraph.Text).Append("\r\n");
				}
				else if (child is DocumentContainer)
				{
					AppendText((DocumentContainer)child, text);
				}
			}
		}

		/// <summary>
		/// The format from the stream's first bytes (compound file, zip package, RTF), else from the extension.
		/// </summary>
		private static FileFormat FormatOf(Stream stream, string fileName)
		{
			if (stream != null && stream.CanSeek && stream.Length - stream.Position >= 5)
			{
				long position = stream.Position;
				byte[] head = new byte[5];
				int read = stream.Read(head, 0, head.Length);
				stream.Position = position;
				if (read == 5)
				{
					if (head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0)
					{
						return FileFormat.Doc;
					}
					if (head[0] == (byte)'P' && head[1] == (byte)'K')
					{
						return FileFormat.Docx;
					}
					if (Encoding.ASCII.GetString(head) == "{\\rtf")
					{
						return FileFormat.Rtf;
					}
				}
			}
			switch (fileName != null ? Path.GetExtension(fileName).ToLowerInvariant() : string.Empty)
			{
				case ".doc":
					return FileFormat.Doc;
				case ".dot":
					return FileFormat.Dot;
				case ".docx":
					return FileFormat.Docx;
				case ".dotx":
					return FileFormat.Dotx;
				case ".docm":
					return FileFormat.Docm;
				case ".dotm":
					return FileFormat.Dotm;
				case ".rtf":
					return FileFormat.Rtf;
				case ".txt":
					return FileFormat.Txt;
				case ".htm":
				case ".html":
					return FileFormat.Html;
				case ".xml":
					return FileFormat.WordXml;
				case ".pdf":
					return FileFormat.PDF;
				case ".xps":
					return FileFormat.XPS;
				default:
					throw new NotSupportedException("Unknown file format: " + fileName);
			}
		}
	}
}
