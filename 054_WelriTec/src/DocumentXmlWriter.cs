/*
 * Writes a Document out as XML-structured markup through an XmlTextWriter, either to a named file
 * (ExportToFile) or to a caller's stream (WriteDocument, or InitializeHeadings for the EPub path).
 * Each entry point first resets per-export state: the document, output and image folders, the
 * exported-style map and the default paragraph style. Each then calls WriteHtmlPart, which must
 * run WriteHeader before WriteBackground because the header opens the root element that the last
 * WriteEndElement closes. Style text from BuildStyles is written inline, to a separate file, or
 * into an in-memory buffer, depending on the export options and the UseExternalStyle flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter
{
	private const string Separator = "-";

	private const char StartMarker = '«';

	private const char EndMarker = '»';

	/// <summary>
	/// The ASCII record separator control character, U+001E; U+001F below is the unit separator.
	/// </summary>
	private const char RecordSeparator = '\u001E';

	private const char UnitSeparator = '\u001F';

	private int elementCounter;

	private string fileBaseName;

	private string outputFolder;

	private string basePath;

	private int imageCounter;

	private bool inStyleElement;

	private bool directoryCreated;

	private bool fieldResultOpen;

	private bool formFieldWritten;

	private Dictionary<int, Footnote> footnotes;

	private Dictionary<int, Footnote> endnotes;

	private int footnoteCounter;

	private Dictionary<string, Dictionary<int, int>> bookmarkIndexes;

	private string headingPrefix;

	private string cssLinkName;

	private string imageNamePrefix;

	private bool hasStyleSheet;

	private bool inFieldResult;

	private Paragraph currentParagraph;

	private Dictionary<string, string> exportedStyles;

	private Document document;

	private string bulletText;

	private bool bulletSymbolUsed;

	private bool isWritingBody;

	private bool isBackgroundSet;

	private ParagraphStyle DefaultParagraphStyle;

	private bool elementOpen;

	private bool useCounterNames;

	private bool includeHeadings;

	private bool splitChapters;

	private int chapterIndex;

	private string[] headingTitles;

	private MemoryStream memoryBuffer;

	private Dictionary<string, Stream> imageStreams;

	private Dictionary<string, string> resourceMap;

	private static object syncRoot;

	private static Dictionary<ImageFormat, string> formatExtensions;

	private bool includeNestedText;

	private Regex identifierPattern;

	private bool commentRangeOpen;

	private bool bookmarkElementOpen;

	private bool inStructuredSection;

	private bool isBodyOnly;

	public bool IsBodyOnly
	{
		get
		{
			return isBodyOnly;
		}
		set
		{
			isBodyOnly = value;
		}
	}

	public bool HasStyleSheet
	{
		get
		{
			return hasStyleSheet;
		}
		set
		{
			hasStyleSheet = Convert.ToBoolean(value);
		}
	}

	/// <summary>
	/// Created on first access, so callers never see null even if no bookmark was recorded.
	/// </summary>
	private Dictionary<string, Dictionary<int, int>> BookmarkIndexes
	{
		get
		{
			if (bookmarkIndexes == null)
			{
				bookmarkIndexes = new Dictionary<string, Dictionary<int, int>>();
			}
			return bookmarkIndexes;
		}
	}

	private Dictionary<int, Footnote> Footnotes
	{
		get
		{
			if (footnotes == null)
			{
				footnotes = new Dictionary<int, Footnote>();
			}
			return footnotes;
		}
	}

	private Dictionary<int, Footnote> Endnotes
	{
		get
		{
			if (endnotes == null)
			{
				endnotes = new Dictionary<int, Footnote>();
			}
			return endnotes;
		}
	}

	internal bool UseExternalStyle
	{
		get
		{
			return useCounterNames;
		}
		set
		{
			useCounterNames = value;
		}
	}

	internal bool IncludeHeadings
	{
		get
		{
			return includeHeadings;
		}
		set
		{
			includeHeadings = value;
		}
	}

	internal bool SplitChapters
	{
		get
		{
			return splitChapters;
		}
		set
		{
			splitChapters = value;
		}
	}

	internal Stream MemoryBuffer
	{
		get
		{
			return memoryBuffer;
		}
	}

	internal Dictionary<string, Stream> ImageStreams
	{
		get
		{
			return imageStreams;
		}
	}

	internal Dictionary<string, string> ResourceMap
	{
		get
		{
			return resourceMap;
		}
	}

	/// <summary>
	/// Built once and cached: four fixed pieces alternate with the document's
	/// HTMLIdentifierPunctuations joined into one string. An empty list leaves punctuation null,
	/// which string.Concat treats as empty.
	/// </summary>
	private Regex IdentifierPattern
	{
		get
		{
			int num = 13;
			if (identifierPattern == null)
			{
				List<char> punctuations = document.HTMLIdentifierPunctuations;
				string punctuation = null;
				foreach (char c in punctuations)
				{
					punctuation += c;
				}
				string[] parts = new string[7];
				parts[0] = WelriTec.BookmarkStart.b(string.Empty, num);
				parts[1] = punctuation;
				parts[2] = WelriTec.BookmarkStart.b(string.Empty, num);
				parts[3] = punctuation;
				parts[4] = WelriTec.BookmarkStart.b(string.Empty, num);
				parts[5] = punctuation;
				parts[6] = WelriTec.BookmarkStart.b(string.Empty, num);
				identifierPattern = new Regex(string.Concat(parts));
			}
			return identifierPattern;
		}
	}

	public void ExportToFile(Document doc, string fileName)
	{
		int num = 15;
		document = doc;
		fileBaseName = Path.GetFileNameWithoutExtension(fileName);
		// The suffix is appended so that image and style-sheet names can later be concatenated
		// straight onto the folder.
		outputFolder = Path.GetDirectoryName(fileName) + WelriTec.BookmarkStart.b(string.Empty, num);
		// When fileName has no directory part, the folder holds only the appended value, so the
		// current directory is used instead.
		if (outputFolder == WelriTec.BookmarkStart.b(string.Empty, num))
		{
			outputFolder = Environment.CurrentDirectory + WelriTec.BookmarkStart.b(string.Empty, num);
		}
		// Images default to the output folder, but a non-empty ImagesPath overrides it below; the
		// option itself is modified to end with the same suffix.
		basePath = outputFolder;
		exportedStyles = new Dictionary<string, string>();
		string styleSheetName = fileBaseName + WelriTec.BookmarkStart.b(string.Empty, num);
		// A caller-supplied style-sheet name replaces the default, which is derived from the
		// output file's base name.
		if (!string.IsNullOrEmpty(doc.HtmlExportOptions.CssStyleSheetFileName))
		{
			hasStyleSheet = true;
			styleSheetName = doc.HtmlExportOptions.CssStyleSheetFileName;
		}
		else
		{
			hasStyleSheet = false;
		}
		if (!string.IsNullOrEmpty(doc.HtmlExportOptions.ImagesPath))
		{
			if (!doc.HtmlExportOptions.ImagesPath.EndsWith(WelriTec.BookmarkStart.b(string.Empty, num)))
			{
				doc.HtmlExportOptions.ImagesPath += WelriTec.BookmarkStart.b(string.Empty, num);
			}
			basePath = doc.HtmlExportOptions.ImagesPath;
		}
		// An external sheet is written next to the output file before any markup, using the folder
		// computed above rather than ImagesPath.
		if (doc.HtmlExportOptions.CssStyleSheetType == CssStyleSheetType.External)
		{
			using (StreamWriter streamWriter = File.CreateText(outputFolder + styleSheetName))
			{
				streamWriter.Write(BuildStyles(doc));
			}
		}
		// The second lookup is used only when the first finds no style or finds one that is not a
		// ParagraphStyle.
		DefaultParagraphStyle = doc.Styles.FindByName(WelriTec.BookmarkStart.b(string.Empty, num)) as ParagraphStyle;
		if (DefaultParagraphStyle == null)
		{
			DefaultParagraphStyle = doc.Styles.FindByName(WelriTec.BookmarkStart.b(string.Empty, num)) as ParagraphStyle;
		}
		using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
		{
			xmlWriter = writer;
			WriteHtmlPart(doc, styleSheetName);
		}
	}

	/// <summary>
	/// Sets up EPub chapter state and then delegates to WriteDocument. ImageStreams and ResourceMap
	/// are created only here, so after WriteDocument alone they stay null. With EPubHeadingLevels =
	/// 3, headingTitles gets three entries whose numeric suffixes are 1, 2 and 3.
	/// </summary>
	internal void InitializeHeadings(Document doc, Stream stream, bool isEPub)
	{
		int num = 3;
		document = doc;
		chapterIndex = 1;
		imageStreams = new Dictionary<string, Stream>();
		int levels = document.HtmlExportOptions.EPubHeadingLevels;
		headingTitles = new string[levels];
		for (int i = 0; i < levels; i++)
		{
			headingTitles[i] = WelriTec.BookmarkStart.b(string.Empty, num) + (i + 1);
		}
		resourceMap = new Dictionary<string, string>();
		WriteDocument(doc, stream);
	}

	/// <summary>
	/// ImagesPath must be non-null here, because EndsWith is called on it with no check. The writer
	/// wraps the caller's stream and is only flushed, not disposed, so the stream stays open for
	/// the caller.
	/// </summary>
	public void WriteDocument(Document doc, Stream stream)
	{
		int num = 8;
		document = doc;
		if (!doc.HtmlExportOptions.ImagesPath.EndsWith(WelriTec.BookmarkStart.b(string.Empty, num)))
		{
			doc.HtmlExportOptions.ImagesPath += WelriTec.BookmarkStart.b(string.Empty, num);
		}
		outputFolder = doc.HtmlExportOptions.ImagesPath;
		basePath = outputFolder;
		exportedStyles = new Dictionary<string, string>();
		DefaultParagraphStyle = doc.Styles.FindByName(WelriTec.BookmarkStart.b(string.Empty, num)) as ParagraphStyle;
		if (DefaultParagraphStyle == null)
		{
			DefaultParagraphStyle = doc.Styles.FindByName(WelriTec.BookmarkStart.b(string.Empty, num)) as ParagraphStyle;
		}
		xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
		// With UseExternalStyle set, the configured sheet name is passed on, and WriteHeader also
		// buffers the styles into MemoryBuffer. Otherwise the empty name forces inline styles.
		if (useCounterNames)
		{
			WriteHtmlPart(doc, doc.HtmlExportOptions.CssStyleSheetFileName);
		}
		else
		{
			WriteHtmlPart(doc, string.Empty);
		}
		xmlWriter.Flush();
	}

	private void WriteHtmlPart(Document doc, string styleSheetName)
	{
		WriteHeader(doc, styleSheetName);
		WriteBackground(doc);
		// Closes the root element opened in WriteHeader; WriteBackground has already closed its
		// own element by then.
		xmlWriter.WriteEndElement();
	}

	private void WriteHeader(Document doc, string styleSheetName)
	{
		int num = 19;
		xmlWriter.WriteDocType(WelriTec.BookmarkStart.b(string.Empty, num), WelriTec.BookmarkStart.b(string.Empty, num), WelriTec.BookmarkStart.b(string.Empty, num), null);
		// Opens the root element with a namespace; it stays open until WriteHtmlPart closes it.
		xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, num), WelriTec.BookmarkStart.b(string.Empty, num));
		xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, num));
		xmlWriter.WriteRaw(WelriTec.BookmarkStart.b(string.Empty, num));
		// The title is HTML-encoded before being put into raw output, because WriteRaw does no
		// escaping.
		xmlWriter.WriteRaw(string.Format(WelriTec.BookmarkStart.b(string.Empty, num), WebUtility.HtmlEncode(doc.BuiltinDocumentProperties.Title)));
		// Styles go inline whenever the type is Internal or no sheet name exists, even if External
		// was requested.
		if (doc.HtmlExportOptions.CssStyleSheetType == CssStyleSheetType.Internal || string.IsNullOrEmpty(styleSheetName))
		{
			xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, num));
			xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, num), WelriTec.BookmarkStart.b(string.Empty, num));
			xmlWriter.WriteRaw(BuildStyles(doc));
			xmlWriter.WriteEndElement();
		}
		else
		{
			if (useCounterNames)
			{
				// The StreamWriter is flushed but not disposed, so memoryBuffer stays open for
				// readers of MemoryBuffer; its position is left at the end of the data.
				memoryBuffer = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryBuffer);
				streamWriter.Write(BuildStyles(doc));
				streamWriter.Flush();
			}
			xmlWriter.WriteRaw(string.Format(WelriTec.BookmarkStart.b(string.Empty, num), styleSheetName));
		}
		// Closes the element opened by the second WriteStartElement, after the title and style
		// content.
		xmlWriter.WriteEndElement();
	}

	private void WriteBackground(Document doc)
	{
		int num = 13;
		xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, num));
		inSection = true;
		StringBuilder stringBuilder = new StringBuilder();
		if (doc.Background.Type == BackgroundType.Picture)
		{
			ImageFormat imageFormat = GetImageFormat(doc.Background.Picture);
			string extension = WelriTec.BookmarkStart.b(string.Empty, num) + imageFormat.ToString().ToLower();
			// Embedded images go into the style text as Base64 data. Otherwise the picture is
			// saved at its own width and height under a generated name, with backslashes turned
			// into forward slashes for use in a URL.
			if (doc.HtmlExportOptions.ImageEmbedded)
			{
				string imageData = Convert.ToBase64String(doc.Background.ImageBytes);
				stringBuilder.Append(string.Format(WelriTec.BookmarkStart.b(string.Empty, num), GetImageExtension(doc.Background.Picture), imageData));
			}
			else
			{
				string path = NextImageName() + extension;
				EnsureOutputDirectory();
				SaveImage(doc.Background.Picture, path, doc.Background.Picture.Width, doc.Background.Picture.Height, false, imageFormat);
				stringBuilder.Append(string.Format(WelriTec.BookmarkStart.b(string.Empty, num), path.Replace('\\', '/')));
			}
		}
		if (!doc.Background.Color.IsEmpty)
		{
			Color color = doc.Background.Color;
			// Opaque white is skipped: ARGB 255,255,255,255 writes nothing, while 255,255,255,254
			// is written as a hex color.
			if (color.A != byte.MaxValue || color.R != byte.MaxValue || color.G != byte.MaxValue || color.B != byte.MaxValue)
			{
				stringBuilder.Append(WelriTec.BookmarkStart.b(string.Empty, num) + ColorToHex(color) + WelriTec.BookmarkStart.b(string.Empty, num));
			}
		}
		string gridSettings = BuildGridSettings(doc);
		stringBuilder.Append(gridSettings);
		// The style attribute is written only when a picture, a color or grid settings produced
		// text.
		if (stringBuilder.Length != 0)
		{
			xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, num), stringBuilder.ToString());
		}
		// Footnotes are flushed after every section and footnoteCounter advances once per section.
		// Endnotes are written only once, after all sections.
		foreach (Section section in doc.Sections)
		{
			WriteSection(section);
			WriteNotes(FootnoteType.Footnote);
			footnoteCounter++;
		}
		inSection = true;
		WriteNotes(FootnoteType.Endnote);
		xmlWriter.WriteEndElement();
	}
}
