/*
 * Turns a Document into ASCII text by first filling lazily created TextBuilder buffers and then
 * writing them to the output in a fixed order. Export runs the pass in a set order: document
 * defaults, list styles, style registration, sections, level overrides, buffer flushing, a leading
 * fragment, the buffers, and a trailing fragment. During each section, header, footer and body
 * output gathers in the header buffer. That buffer is then copied into the footer buffer and
 * reset, so the footer buffer holds the background followed by every section in document order.
 * Buffers, lookup tables and flags are instance fields shared by all the methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class RtfWriter : DocumentWriterBase
{
	private const char Delimiter = '\u0002';

	private const string DefaultFontName = "Times New Roman";

	private const int DefaultFontSize = 8;

	private Document document;

	private StreamWriter writer;

	private TextBuilder documentBuilder;

	private TextBuilder defaultsBuilder;

	private TextBuilder secondaryBuffer;

	private TextBuilder headerBuilder;

	private TextBuilder evenHeaderBuilder;

	private TextBuilder footerBuilder;

	private TextBuilder bodyBuilder;

	private TextBuilder paragraphBuilder;

	private TextBuilder watermarkBuilder;

	private int sectionIndex;

	private int paragraphIndex;

	private int nestingDepth;

	private Dictionary<string, string> replacements;

	private Dictionary<string, string> aliases;

	private Dictionary<string, Dictionary<int, int>> nestedCounts;

	private Dictionary<string, int> styleIndex;

	private bool footnotesStarted;

	private bool endnotesStarted;

	private bool hasHeaders;

	private Dictionary<int, string> imageIds;

	private Dictionary<int, int> idMap;

	private Stack<object> fieldStack;

	private Dictionary<Color, int> colorIndex;

	/// <summary>
	/// Each accessor below creates its field on first use. Setting a builder field back to null
	/// makes the next call start an empty buffer, which WriteSections relies on to reset
	/// per-section output.
	/// </summary>
	private TextBuilder DocumentBuilder()
	{
		if (documentBuilder == null)
		{
			documentBuilder = new TextBuilder();
		}
		return documentBuilder;
	}

	private TextBuilder DefaultsBuilder()
	{
		if (defaultsBuilder == null)
		{
			defaultsBuilder = new TextBuilder();
		}
		return defaultsBuilder;
	}

	private TextBuilder SectionBuilder()
	{
		if (secondaryBuffer == null)
		{
			secondaryBuffer = new TextBuilder();
		}
		return secondaryBuffer;
	}

	private TextBuilder HeaderBuilder()
	{
		if (headerBuilder == null)
		{
			headerBuilder = new TextBuilder();
		}
		return headerBuilder;
	}

	private TextBuilder EvenHeaderBuilder()
	{
		if (evenHeaderBuilder == null)
		{
			evenHeaderBuilder = new TextBuilder();
		}
		return evenHeaderBuilder;
	}

	private TextBuilder FooterBuilder()
	{
		if (footerBuilder == null)
		{
			footerBuilder = new TextBuilder();
		}
		return footerBuilder;
	}

	private TextBuilder BodyBuilder()
	{
		if (bodyBuilder == null)
		{
			bodyBuilder = new TextBuilder();
		}
		return bodyBuilder;
	}

	private TextBuilder ParagraphBuilder()
	{
		if (paragraphBuilder == null)
		{
			paragraphBuilder = new TextBuilder();
		}
		return paragraphBuilder;
	}

	private TextBuilder WatermarkBuilder()
	{
		if (watermarkBuilder == null)
		{
			watermarkBuilder = new TextBuilder();
		}
		return watermarkBuilder;
	}

	private Dictionary<string, int> StyleIndex()
	{
		if (styleIndex == null)
		{
			styleIndex = new Dictionary<string, int>();
		}
		return styleIndex;
	}

	private Dictionary<int, string> ImageIds()
	{
		if (imageIds == null)
		{
			imageIds = new Dictionary<int, string>();
		}
		return imageIds;
	}

	private Dictionary<string, string> Replacements()
	{
		if (replacements == null)
		{
			replacements = new Dictionary<string, string>();
		}
		return replacements;
	}

	private Dictionary<string, string> Aliases()
	{
		if (aliases == null)
		{
			aliases = new Dictionary<string, string>();
		}
		return aliases;
	}

	private Dictionary<string, Dictionary<int, int>> NestedCounts()
	{
		if (nestedCounts == null)
		{
			nestedCounts = new Dictionary<string, Dictionary<int, int>>();
		}
		return nestedCounts;
	}

	private Dictionary<int, int> IdMap()
	{
		if (idMap == null)
		{
			idMap = new Dictionary<int, int>();
		}
		return idMap;
	}

	/// <summary>
	/// Declares the GDI+ entry point that converts an EMF handle into WMF bytes. When the buffer is
	/// null, GDI+ returns the size the buffer needs, so callers usually call it twice.
	/// </summary>
	[DllImport("gdiplus.dll", EntryPoint = "GdipEmfToWmfBits")]
	private static extern uint GdipEmfToWmfBits(IntPtr emfHandle, uint bufferSize, byte[] buffer, int mappingMode, DocumentWriterBase.EmfToWmfBitsFlags flags);

	private Stack<object> Scopes()
	{
		if (fieldStack == null)
		{
			fieldStack = new Stack<object>();
		}
		return fieldStack;
	}

	private Dictionary<Color, int> ColorIndex()
	{
		if (colorIndex == null)
		{
			colorIndex = new Dictionary<Color, int>();
		}
		return colorIndex;
	}

	/// <summary>
	/// The file is opened with append set to false, so an existing file is overwritten, and ASCII
	/// encoding is used. The stream is closed only after the stream-based overload returns.
	/// </summary>
	internal void Export(string fileName, IDocument doc)
	{
		StreamWriter streamWriter = new StreamWriter(fileName, append: false, Encoding.ASCII);
		Export(streamWriter, doc);
		streamWriter.Close();
	}

	/// <summary>
	/// The call order matters. Each step appends to shared builders that WriteBuilders emits only
	/// after all content has been generated, so the buffers must be complete before they are
	/// written.
	/// </summary>
	internal void Export(StreamWriter output, IDocument doc)
	{
		int bookmarkId = 9;
		document = doc as Document;
		writer = output;
		WriteDocumentDefaults();
		WriteListStyles();
		RegisterStyles();
		WriteSections();
		WriteLevelOverrides();
		FlushBuffers();
		writer.WriteLine(string.Concat(BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId)));
		WriteBuilders();
		writer.Write(BookmarkStart.b("", bookmarkId));
		writer.Flush();
	}

	/// <summary>
	/// The concatenation order fixes the final layout. The footer buffer is written last and
	/// carries the background and all section content.
	/// </summary>
	private void WriteBuilders()
	{
		writer.Write(DefaultsBuilder().ToString());
		writer.Write(SectionBuilder().ToString());
		writer.Write(BodyBuilder().ToString());
		writer.Write(DocumentBuilder().ToString());
		writer.Write(ParagraphBuilder().ToString());
		writer.Write(WatermarkBuilder().ToString());
		writer.Write(FooterBuilder().ToString());
	}

	/// <summary>
	/// The default character style line comes before the default paragraph style line. Both are
	/// built in a local builder and then appended to the body buffer, not to the defaults buffer,
	/// so they are written after the defaults and section buffers.
	/// </summary>
	private void WriteDocumentDefaults()
	{
		int bookmarkId = 0;
		TextBuilder builder = new TextBuilder();
		builder.Append(string.Concat(BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId)));
		builder.Append(BuildCharacterStyle(document.DefCharFormat));
		builder.Append(BookmarkStart.b("", bookmarkId));
		builder.Append(Environment.NewLine);
		builder.Append(string.Concat(BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId)));
		builder.Append(BuildParagraphStyle(document.DefParaFormat, null));
		builder.Append(BookmarkStart.b("", bookmarkId));
		builder.Append(Environment.NewLine);
		BodyBuilder().Append(builder.ToString());
	}

	/// <summary>
	/// The background is written once, before any section.
	/// </summary>
	private void WriteSections()
	{
		WriteBackground();
		for (int i = 0; i < document.Sections.Count; i++)
		{
			// Footnote and endnote state restarts for every section.
			footnotesStarted = (endnotesStarted = false);
			Section section = document.Sections[i];
			WriteSection(section);
			WriteSection2(section);
			WriteBookmarkEnd();
			// The even-header buffer is appended before the header buffer. Nulling both afterwards
			// keeps section N's content from being copied again after section N+1.
			FooterBuilder().Append(EvenHeaderBuilder().ToString());
			FooterBuilder().Append(HeaderBuilder().ToString());
			evenHeaderBuilder = null;
			headerBuilder = null;
		}
	}

	/// <summary>
	/// Nothing is written when the background type is None. Otherwise the formatted background goes
	/// into the footer buffer ahead of all section content.
	/// </summary>
	private void WriteBackground()
	{
		int bookmarkId = 6;
		if (document.Background.Type != BackgroundType.None)
		{
			TextBuilder builder = new TextBuilder();
			builder.Append(Separator + BookmarkStart.b("", bookmarkId));
			builder.Append(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId));
			builder.Append(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId));
			builder.Append(string.Concat(BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId), Separator, BookmarkStart.b("", bookmarkId)));
			builder.Append(FormatBackground(document.Background));
			builder.Append(BookmarkStart.b("", bookmarkId));
			builder.Append(Environment.NewLine);
			FooterBuilder().Append(builder.ToString());
		}
	}

	/// <summary>
	/// Headers and footers are generated before the body, so both appear in that order in the
	/// header buffer.
	/// </summary>
	private void WriteSection2(Section section)
	{
		// Only sections that have a following sibling get the extra fragment, so the last section
		// ends with a bare newline.
		bool isLast = section.NextSibling == null;
		WriteHeadersFooters(section.HeadersFooters);
		WriteBody(section.Body.Items);
		int bookmarkId = 16;
		if (!isLast)
		{
			HeaderBuilder().Append(Separator + BookmarkStart.b("", bookmarkId));
		}
		HeaderBuilder().Append(Environment.NewLine);
	}

	private void WriteBody(BodyRegionCollection items)
	{
		// Paragraphs are written directly. Structured tags that have a full non-null content chain
		// are unwrapped recursively, so nested tags flatten into the same output. Every other item
		// is passed to WriteTable through an "as Table" cast.
		foreach (DocumentObject item in (IEnumerable)items)
		{
			if (item is Paragraph)
			{
				WriteParagraph(item as Paragraph);
			}
			else if (item is StructureDocumentTag && (item as StructureDocumentTag).SDTContent != null && (item as StructureDocumentTag).SDTContent.TextBody != null && (item as StructureDocumentTag).SDTContent.TextBody.Items != null)
			{
				WriteBody((item as StructureDocumentTag).SDTContent.TextBody.Items);
			}
			else
			{
				WriteTable(item as Table);
			}
		}
		int bookmarkId = 2;
		// A non-null but empty collection still emits a marker. For example, a header with zero
		// items that is written only for its watermark still gets this closing fragment.
		if (items != null && items.Count <= 0)
		{
			HeaderBuilder().Append(Separator + BookmarkStart.b("", bookmarkId));
		}
	}

	private void WriteHeadersFooters(HeadersFooters headersFooters)
	{
		// The method returns early only when both the header/footer set and the watermark are
		// null.
		if (headersFooters == null && document.Watermark == null)
		{
			return;
		}
		string text = string.Empty;
		WatermarkBase watermark = document.Watermark;
		if (watermark != null)
		{
			// The watermark text is computed once and reused for the even, odd and first-page
			// headers. Footers never receive it. NoWatermark falls through to the default branch
			// and yields an empty string.
			text = (watermark.Type switch
			{
				WatermarkType.TextWatermark => WriteWatermark(watermark as TextWatermark), 
				WatermarkType.PictureWatermark => BuildPictureWatermark(watermark as PictureWatermark), 
				_ => string.Empty, 
			});
		}
		// A header part is written when it has items, or when a real watermark exists and that
		// part asks for it. For example, an odd header with no items but WriteWatermark set and a
		// TextWatermark is written with only the watermark text and the empty-body marker.
		bool hasWatermark = watermark != null && watermark.Type != WatermarkType.NoWatermark;
		int bookmarkId = 11;
		// Parts are emitted in this order: even header, odd header, even footer, odd footer,
		// first-page header, first-page footer.
		if (headersFooters.EvenHeader.Items.Count > 0 || (hasWatermark && headersFooters.EvenHeader.WriteWatermark))
		{
			WriteHeaderFooterPart(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId), headersFooters.EvenHeader.Items, text);
		}
		if (headersFooters.OddHeader.Items.Count > 0 || (hasWatermark && headersFooters.OddHeader.WriteWatermark))
		{
			WriteHeaderFooterPart(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId), headersFooters.OddHeader.Items, text);
		}
		if (headersFooters.EvenFooter.Items.Count > 0)
		{
			WriteHeaderFooterPart(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId), headersFooters.EvenFooter.Items, string.Empty);
		}
		if (headersFooters.OddFooter.Items.Count > 0)
		{
			WriteHeaderFooterPart(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId), headersFooters.OddFooter.Items, string.Empty);
		}
		if (headersFooters.FirstPageHeader.Items.Count > 0 || (hasWatermark && headersFooters.FirstPageHeader.WriteWatermark))
		{
			WriteHeaderFooterPart(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId), headersFooters.FirstPageHeader.Items, text);
		}
		if (headersFooters.FirstPageFooter.Items.Count > 0)
		{
			WriteHeaderFooterPart(BookmarkStart.b("", bookmarkId) + Separator + BookmarkStart.b("", bookmarkId), headersFooters.FirstPageFooter.Items, string.Empty);
		}
	}

	/// <summary>
	/// Appends the prefix, the watermark text, the body output and a closing fragment to the header
	/// buffer in that order.
	/// </summary>
	private void WriteHeaderFooterPart(string prefix, BodyRegionCollection items, string watermarkText)
	{
		int bookmarkId = 0;
		HeaderBuilder().Append(prefix);
		HeaderBuilder().Append(watermarkText);
		WriteBody(items);
		HeaderBuilder().Append(BookmarkStart.b("", bookmarkId));
	}
}
