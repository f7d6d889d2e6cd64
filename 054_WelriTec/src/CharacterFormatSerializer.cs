using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using Spire.License;

internal partial class CharacterFormatSerializer
{
	private const string HyphenText = "-";
	private const char GuillemetOpen = '«';
	private const char GuillemetClose = '»';
	private const char RecordSeparator = '\x001E';
	private const char UnitSeparator = '\x001F';
	private XmlTextWriter xmlWriter;
	private string fileBaseName;
	private string outputDirectory;
	private string basePath;
	private int fileIndex;
	private bool hasPendingFlag;
	private bool folderCreated;
	private bool hasIfField;
	private Dictionary<int, Footnote> footnotes;
	private Dictionary<int, Footnote> endnotes;
	private int footnoteCount;
	private Dictionary<string, Dictionary<int, int>> numberingCounters;
	private string currentTitle;
	private string currentHref;
	private string currentFileName;
	private bool hasExternalStyleSheet;
	private bool hasHyperlink;
	private Paragraph currentParagraph;
	private Dictionary<string, string> stringTable;
	private Document sourceDocument;
	private string currentStyleName;
	private bool isFontExported;
	private bool isBodyOpen;
	private bool forceListFormat;
	private ParagraphStyle activeParagraphStyle;
	private bool hasBookmark;
	private bool saveToMemory;
	private bool shouldWriteHeader;
	private bool exportingHeaderFooter;
	private int epubStage;
	private string[] headingAnchors;
	private MemoryStream memoryBuffer;
	private Dictionary<string, Stream> imageStreams;
	private Dictionary<string, string> htmlFragments;
	private static object lockObject;
	private static Dictionary<System.Drawing.Imaging.ImageFormat, string> imageExtensions;

	public bool HasExternalStyleSheet
	{
		get { return hasExternalStyleSheet; }
		set { hasExternalStyleSheet = Convert.ToBoolean(value); }
	}

	private Dictionary<string, Dictionary<int, int>> EnsureNumberingCounters()
	{
		if (numberingCounters == null) numberingCounters = new Dictionary<string, Dictionary<int, int>>();
		return numberingCounters;
	}
	private Dictionary<int, Footnote> EnsureFootnotes()
	{
		if (footnotes == null) footnotes = new Dictionary<int, Footnote>();
		return footnotes;
	}
	private Dictionary<int, Footnote> EnsureEndnotes()
	{
		if (endnotes == null) endnotes = new Dictionary<int, Footnote>();
		return endnotes;
	}

	internal bool UseStyleSheetLink
	{
		get { return saveToMemory; }
		set { saveToMemory = value; }
	}

	internal bool ShouldWriteHeader
	{
		get { return shouldWriteHeader; }
		set { shouldWriteHeader = value; }
	}

	internal bool IsEmbeddedStyles
	{
		get { return exportingHeaderFooter; }
		set { exportingHeaderFooter = value; }
	}

	internal Stream MemoryBuffer
	{
		get { return memoryBuffer; }
	}

	internal Dictionary<string, Stream> ImageStreams
	{
		get { return imageStreams; }
	}

	internal Dictionary<string, string> HtmlFragments
	{
		get { return htmlFragments; }
	}

	public void SaveToFile(Document document, string fileName)
	{
		if (document.LicenseType == default(LicenseType))
		{
			return;
		}
#if WELRITEC_UNSETTLED_DOCUMENTAZZ // Document.azz held nowhere; twins DocumentXmlWriter2.16:199/252/279 azu, 055 DocumentXmlWriter.5.2:153/207/229 ado, none readable; the readable rendering DocumentXmlWriter.cs (ExportToFile/WriteDocument) has neither it nor the licence check before it, so it may belong to that check's effect: it is not skipped, the save fails plainly
		document.azz();
#else
		throw new NotSupportedException("Saving as HTML is not supported yet.");
#endif
		sourceDocument = document;
		fileBaseName = Path.GetFileNameWithoutExtension(fileName);
		outputDirectory = Path.GetDirectoryName(fileName) + "\\";
		if (outputDirectory == Spire.CompoundFile.Doc.ClipboardData.b("", 16))
		{
			outputDirectory = System.Environment.CurrentDirectory + "\\";
		}
		basePath = outputDirectory;
		stringTable = new Dictionary<string, string>();
		string styleSheetName = fileBaseName + ".css";
		if (string.IsNullOrEmpty(document.HtmlExportOptions.CssStyleSheetFileName))
		{
			hasExternalStyleSheet = false;
		}
		else
		{
			hasExternalStyleSheet = true;
			styleSheetName = document.HtmlExportOptions.CssStyleSheetFileName;
		}
		if (!string.IsNullOrEmpty(document.HtmlExportOptions.ImagesPath))
		{
			if (!document.HtmlExportOptions.ImagesPath.EndsWith("\\"))
			{
				document.HtmlExportOptions.ImagesPath += "\\";
			}
			basePath = document.HtmlExportOptions.ImagesPath;
		}
		if (document.HtmlExportOptions.CssStyleSheetType == CssStyleSheetType.External)
		{
			using (System.IO.StreamWriter streamWriter = File.CreateText(outputDirectory + styleSheetName))
			{
				streamWriter.Write(BuildStyleSheet(document));
			}
		}
		activeParagraphStyle = document.Styles.FindByName("Footnote Reference") as ParagraphStyle;
		if (activeParagraphStyle == null)
		{
			activeParagraphStyle = document.Styles.FindByName("NoteReference") as ParagraphStyle;
		}
		using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
		{
			xmlWriter = writer;
			WriteDocument(document, styleSheetName);
		}
	}

	internal void SaveToEpub(Document document, Stream stream, bool reserved)
	{
		if (document.LicenseType == default(LicenseType))
		{
			return;
		}
#if WELRITEC_UNSETTLED_DOCUMENTAZZ // as in SaveToFile: Document.azz held nowhere
		document.azz();
#else
		throw new NotSupportedException("Saving as HTML is not supported yet.");
#endif
		sourceDocument = document;
		epubStage = 1;
		imageStreams = new Dictionary<string, Stream>();
		int headingLevels = sourceDocument.HtmlExportOptions.EPubHeadingLevels;
		headingAnchors = new string[headingLevels];
		for (int i = 0; i < headingLevels; i++)
		{
			headingAnchors[i] = "pagebreak" + (i + 1);
		}
		htmlFragments = new Dictionary<string, string>();
		SaveToStream(document, stream);
	}

	public void SaveToStream(Document document, Stream stream)
	{
		if (document.LicenseType == default(LicenseType))
		{
			return;
		}
#if WELRITEC_UNSETTLED_DOCUMENTAZZ // as in SaveToFile: Document.azz held nowhere
		document.azz();
#else
		throw new NotSupportedException("Saving as HTML is not supported yet.");
#endif
		sourceDocument = document;
		if (!document.HtmlExportOptions.ImagesPath.EndsWith("\\"))
		{
			document.HtmlExportOptions.ImagesPath += "\\";
		}
		outputDirectory = document.HtmlExportOptions.ImagesPath;
		basePath = outputDirectory;
		stringTable = new Dictionary<string, string>();
		xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
		if (saveToMemory)
		{
			WriteDocument(document, document.HtmlExportOptions.CssStyleSheetFileName);
		}
		else
		{
			WriteDocument(document, string.Empty);
		}
		xmlWriter.Flush();
	}

	private void WriteDocument(Document document, string styleSheetName)
	{
		WriteHead(document, styleSheetName);
		WriteBody(document);
		xmlWriter.WriteEndElement();
	}

	private void WriteHead(Document document, string styleSheetName)
	{
		xmlWriter.WriteDocType(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), null);
		xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
		xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
		xmlWriter.WriteRaw(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
		xmlWriter.WriteRaw(string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 12), WebUtility.HtmlEncode(document.BuiltinDocumentProperties.Title)));
		if (document.HtmlExportOptions.CssStyleSheetType == CssStyleSheetType.Internal || string.IsNullOrEmpty(styleSheetName))
		{
			xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
			xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
			xmlWriter.WriteRaw(BuildStyleSheet(document));
			xmlWriter.WriteEndElement();
		}
		else
		{
			if (saveToMemory)
			{
				memoryBuffer = new MemoryStream();
				System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(memoryBuffer);
				streamWriter.Write(BuildStyleSheet(document));
				streamWriter.Flush();
			}
			xmlWriter.WriteRaw(string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 12), styleSheetName));
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteBody(Document document)
	{
		xmlWriter.WriteStartElement("div");
		hasWrittenNotes = true;
		foreach (Section section in document.Sections)
		{
			WriteSection(section);
			WriteFootnotes(FootnoteType.Footnote);
			footnoteCount++;
		}
		hasWrittenNotes = true;
		WriteFootnotes(FootnoteType.Endnote);
		xmlWriter.WriteEndElement();
	}

	private string BuildStyleSheet(Document document)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (document.HtmlExportOptions.EPubExportFont && document.HtmlExportOptions.FontFiles != null)
		{
			string[] fontFiles = document.HtmlExportOptions.FontFiles;
			for (int i = 0; i < fontFiles.Length; i++)
			{
				AppendLine(stringBuilder, fontFiles[i]);
			}
		}
		AppendLine(stringBuilder, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
		if (document.DefParaFormat != null)
		{
			string sectionRule = "\r\n\tdiv#cpPgSec_" + string.Format("{0}pt-{1}", document.DefParaFormat.BeforeSpacing, document.DefParaFormat.AfterSpacing) + "pt  \r\n{\r\n}";
			AppendLine(stringBuilder, sectionRule);
		}
		AppendLine(stringBuilder, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
		foreach (Style style in document.Styles)
		{
			string text = string.Empty;
			stringBuilder.Append("\r\n\t");
			stringBuilder.Append(NormalizeStyleName(style.Name));
			stringBuilder.Append("\t{");
			switch (style.StyleType)
			{
			case StyleType.ParagraphStyle:
				ParagraphStyle paragraphStyle = style as ParagraphStyle;
				text = BuildParagraphMarkup(null, paragraphStyle.ParagraphFormat, false, null);
				text += BuildCharacterStyle(paragraphStyle.CharacterFormat);
				break;
			case StyleType.CharacterStyle:
				text = BuildCharacterStyle((style as CharacterStyle2).CharacterFormat);
				break;
			}
			stringBuilder.Append(text);
			if (!stringTable.ContainsKey(style.Name))
			{
				stringTable.Add(style.Name, text);
			}
			AppendLine(stringBuilder, "\r\n}");
		}
		return stringBuilder.ToString();
	}

	private void AppendLine(StringBuilder builder, string text)
	{
		builder.AppendLine(text);
	}
}
