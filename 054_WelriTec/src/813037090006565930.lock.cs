/*
 * Exports a Document as RTF to a StreamWriter. Export runs a fixed sequence of writer steps that
 * fill separate ContentBuffer parts (header, body, footer, shapes, fonts, tables and others), then
 * writes closing text straight to the stream. Every part, dictionary and stack is created lazily
 * by its accessor on first use, so an export that never touches a part allocates nothing for it.
 * Numbering counters and lookup tables live on the instance and carry across one export. The fixed
 * text pieces come from BookmarkStart.b, keyed by each method's local num. Dispose releases the
 * buffers once the caller is done.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
	private const long ReservedValue = 780205830L;

	private const char ControlMarker = '\u0002';

	private const string DefaultFontName = "Times New Roman";

	private const int SmallFontSize = 8;

	private const float DefaultFontSize = 12f;

	/// <summary>
	/// Set by Export through an "as" cast, so it is null when the IDocument is not a Document;
	/// WriteDefaultFont dereferences it without a check.
	/// </summary>
	private Document document;

	/// <summary>
	/// Stream passed in by the caller, who owns it; Dispose only drops the reference and never
	/// closes it.
	/// </summary>
	private StreamWriter writer;

	/// <summary>
	/// Each buffer field starts null and must be read through its accessor below; StyleBuffer backs
	/// secondaryOutput and IndexMap backs commentIds.
	/// </summary>
	private RtfExporter2.ContentBuffer headerBuffer;

	private RtfExporter2.ContentBuffer bodyBuffer;

	private RtfExporter2.ContentBuffer secondaryOutput;

	private RtfExporter2.ContentBuffer colorBuffer;

	private RtfExporter2.ContentBuffer listBuffer;

	private RtfExporter2.ContentBuffer pictureBuffer;

	private RtfExporter2.ContentBuffer fontBuffer;

	private RtfExporter2.ContentBuffer sectionBuffer;

	private RtfExporter2.ContentBuffer tableBuffer;

	private RtfExporter2.ContentBuffer shapeBuffer;

	private RtfExporter2.ContentBuffer footerBuffer;

	/// <summary>
	/// Export clears and nulls this before its steps run, so WriteLines writes nothing unless a
	/// later step in the sequence fills it again.
	/// </summary>
	private List<string> outputLines;

	/// <summary>
	/// Single-character strings built once per instance; separator, a backslash, is the prefix that
	/// the shown methods put in front of each control word.
	/// </summary>
	private readonly string nonBreakingSpace = '\u00A0'.ToString();

	private readonly string enSpace = '\u2002'.ToString();

	private readonly string backslash = '\\'.ToString();

	private readonly string unitSeparator = '\u001F'.ToString();

	private readonly string symbolChar1 = '\uF071'.ToString();

	private readonly string symbolChar2 = '\uF06D'.ToString();

	private readonly string ellipsis = '…'.ToString();

	private readonly string rightSingleQuote = '’'.ToString();

	private readonly string leftSingleQuote = '‘'.ToString();

	private readonly string enDash = '–'.ToString();

	private readonly string emDash = '—'.ToString();

	private readonly string dagger = '†'.ToString();

	private readonly string doubleDagger = '‡'.ToString();

	private readonly string openBrace = '{'.ToString();

	private readonly string closeBrace = '}'.ToString();

	private readonly string sectionSign = '§'.ToString();

	private readonly string upperUUmlaut = 'Ü'.ToString();

	private readonly string lowerUUmlaut = 'ü'.ToString();

	private readonly string upperOUmlaut = 'Ö'.ToString();

	private readonly string lowerOUmlaut = 'ö'.ToString();

	private readonly string upperAUmlaut = 'Ä'.ToString();

	private readonly string lowerAUmlaut = 'ä'.ToString();

	private readonly string sharpS = 'ß'.ToString();

	private readonly string separator = '\\'.ToString();

	private readonly string placeholder = '•'.ToString();

	private readonly string leftDoubleQuote = '“'.ToString();

	private readonly string rightDoubleQuote = '”'.ToString();

	private int imageIndex;

	private int nestingDepth;

	private int idCounter = 1;

	private int nextListId = 1;

	private int colorCounter = 1;

	private int idCounter2 = 1;

	private Dictionary<string, string> styleNames;

	private Dictionary<string, string> fontAliases;

	private Dictionary<string, string> escapeMap;

	private Dictionary<string, Dictionary<int, int>> nestedCounts;

	private Dictionary<string, int> nameCounts;

	private bool hasContent;

	private bool embedImages;

	private bool hasSections;

	/// <summary>
	/// These three are created eagerly, unlike the lazily built fields; Dispose nulls
	/// floatingShapes, so Export must not run after Dispose or WriteFloatingShapes will fail on it.
	/// </summary>
	private Dictionary<string, int> nameToIndex = new Dictionary<string, int>();

	private Dictionary<string, ImageEntry> imageEntries = new Dictionary<string, ImageEntry>();

	private List<FloatingShape2> floatingShapes = new List<FloatingShape2>();

	private Dictionary<int, string> bookmarkNames;

	private Dictionary<int, int> commentIds;

	private Stack<object> contextStack;

	private Dictionary<Color, int> colorIndex;

	private Stack<Field> fieldStack;

	/// <summary>
	/// GDI+ conversion of an EMF handle to WMF bytes; called with a null buffer it returns the size
	/// needed, and a second call with a buffer of that size fills it.
	/// </summary>
	[DllImport("gdiplus.dll", EntryPoint = "GdipEmfToWmfBits")]
	private static extern uint GdipEmfToWmfBits(IntPtr emfHandle, uint bufferSize, byte[] buffer, int mappingMode, RtfWriterBase.EmfToWmfOptions flags);

	/// <summary>
	/// Lazy accessor: creates the stack on first call and returns the same instance afterwards, the
	/// pattern every accessor below follows.
	/// </summary>
	private Stack<Field> FieldStack()
	{
		if (fieldStack == null)
		{
			fieldStack = new Stack<Field>();
		}
		return fieldStack;
	}

	private RtfExporter2.ContentBuffer HeaderBuffer()
	{
		if (headerBuffer == null)
		{
			headerBuffer = new RtfExporter2.ContentBuffer();
		}
		return headerBuffer;
	}

	private RtfExporter2.ContentBuffer FooterBuffer()
	{
		if (footerBuffer == null)
		{
			footerBuffer = new RtfExporter2.ContentBuffer();
		}
		return footerBuffer;
	}

	private RtfExporter2.ContentBuffer ShapeBuffer()
	{
		if (shapeBuffer == null)
		{
			shapeBuffer = new RtfExporter2.ContentBuffer();
		}
		return shapeBuffer;
	}

	private RtfExporter2.ContentBuffer BodyBuffer()
	{
		if (bodyBuffer == null)
		{
			bodyBuffer = new RtfExporter2.ContentBuffer();
		}
		return bodyBuffer;
	}

	private RtfExporter2.ContentBuffer StyleBuffer()
	{
		if (secondaryOutput == null)
		{
			secondaryOutput = new RtfExporter2.ContentBuffer();
		}
		return secondaryOutput;
	}

	private RtfExporter2.ContentBuffer ColorBuffer()
	{
		if (colorBuffer == null)
		{
			colorBuffer = new RtfExporter2.ContentBuffer();
		}
		return colorBuffer;
	}

	private RtfExporter2.ContentBuffer ListBuffer()
	{
		if (listBuffer == null)
		{
			listBuffer = new RtfExporter2.ContentBuffer();
		}
		return listBuffer;
	}

	private RtfExporter2.ContentBuffer PictureBuffer()
	{
		if (pictureBuffer == null)
		{
			pictureBuffer = new RtfExporter2.ContentBuffer();
		}
		return pictureBuffer;
	}

	private RtfExporter2.ContentBuffer FontBuffer()
	{
		if (fontBuffer == null)
		{
			fontBuffer = new RtfExporter2.ContentBuffer();
		}
		return fontBuffer;
	}

	private RtfExporter2.ContentBuffer SectionBuffer()
	{
		if (sectionBuffer == null)
		{
			sectionBuffer = new RtfExporter2.ContentBuffer();
		}
		return sectionBuffer;
	}

	private RtfExporter2.ContentBuffer TableBuffer()
	{
		if (tableBuffer == null)
		{
			tableBuffer = new RtfExporter2.ContentBuffer();
		}
		return tableBuffer;
	}

	private Dictionary<string, int> NameCounts()
	{
		if (nameCounts == null)
		{
			nameCounts = new Dictionary<string, int>();
		}
		return nameCounts;
	}

	private Dictionary<int, string> BookmarkNames()
	{
		if (bookmarkNames == null)
		{
			bookmarkNames = new Dictionary<int, string>();
		}
		return bookmarkNames;
	}

	private Dictionary<string, string> StyleNames()
	{
		if (styleNames == null)
		{
			styleNames = new Dictionary<string, string>();
		}
		return styleNames;
	}

	private Dictionary<string, string> FontAliases()
	{
		if (fontAliases == null)
		{
			fontAliases = new Dictionary<string, string>();
		}
		return fontAliases;
	}

	private Dictionary<string, string> EscapeMap()
	{
		if (escapeMap == null)
		{
			escapeMap = new Dictionary<string, string>();
		}
		return escapeMap;
	}

	private Dictionary<string, Dictionary<int, int>> NestedCounts()
	{
		if (nestedCounts == null)
		{
			nestedCounts = new Dictionary<string, Dictionary<int, int>>();
		}
		return nestedCounts;
	}

	private Dictionary<int, int> IndexMap()
	{
		if (commentIds == null)
		{
			commentIds = new Dictionary<int, int>();
		}
		return commentIds;
	}

	private Stack<object> ContextStack()
	{
		if (contextStack == null)
		{
			contextStack = new Stack<object>();
		}
		return contextStack;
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
	/// Disposes and nulls each listed buffer, so a second Dispose skips them; the writer stays open
	/// for its owner.
	/// </summary>
	public void Dispose()
	{
		if (writer != null)
		{
			writer = null;
		}
		if (headerBuffer != null)
		{
			headerBuffer.Dispose();
			headerBuffer = null;
		}
		if (footerBuffer != null)
		{
			footerBuffer.Dispose();
			footerBuffer = null;
		}
		if (bodyBuffer != null)
		{
			bodyBuffer.Dispose();
			bodyBuffer = null;
		}
		if (secondaryOutput != null)
		{
			secondaryOutput.Dispose();
			secondaryOutput = null;
		}
		if (fontBuffer != null)
		{
			fontBuffer.Dispose();
			fontBuffer = null;
		}
		if (sectionBuffer != null)
		{
			sectionBuffer.Dispose();
			sectionBuffer = null;
		}
		if (tableBuffer != null)
		{
			tableBuffer.Dispose();
			tableBuffer = null;
		}
		if (pictureBuffer != null)
		{
			pictureBuffer.Dispose();
			pictureBuffer = null;
		}
		if (floatingShapes != null)
		{
			floatingShapes.Clear();
			floatingShapes = null;
		}
		if (shapeBuffer != null)
		{
			shapeBuffer.Dispose();
			shapeBuffer = null;
		}
	}

	/// <summary>
	/// Overwrites any existing file and writes ASCII, so any non-ASCII character that reaches the
	/// stream unescaped is written as '?'.
	/// </summary>
	internal void Export(string filePath, IDocument doc)
	{
		using (StreamWriter streamWriter = new StreamWriter(filePath, false, Encoding.ASCII))
		{
			// Pushes each write to disk at once; the explicit Close inside the using block runs
			// before the using disposal.
			streamWriter.AutoFlush = true;
			this.Export(streamWriter, doc);
			streamWriter.Close();
		}
	}

	internal void Export(StreamWriter streamWriter, IDocument doc)
	{
		// Key passed to BookmarkStart.b for every fixed piece this method writes.
		int num = 4;
		document = doc as Document;
		this.writer = streamWriter;
		// Drops lines left from an earlier export so a reused instance starts empty.
		if (this.outputLines != null)
		{
			this.outputLines.Clear();
			this.outputLines = null;
		}
		// The steps run in this order, each adding to its own buffer; WriteFloatingShapes fills
		// the shape buffer and WriteLines the footer buffer.
		WriteDefaults();
		BuildStyleIdMap();
		WriteListStyles();
		WriteAllStyles();
		WriteSections();
		WriteListOverrides();
		WriteLineSeparators();
		WriteFloatingShapes();
		WriteLines();
		// Three fixed pieces joined by the separator, written as one line straight to the stream.
		string[] array = new string[5];
		array[0] = BookmarkStart.b("", num);
		array[1] = this.separator;
		array[2] = BookmarkStart.b("", num);
		array[3] = this.separator;
		array[4] = BookmarkStart.b("", num);
		this.writer.WriteLine(string.Concat(array));
		// The default font and the metadata follow, then a final piece and an explicit Flush,
		// because a caller's writer may not have AutoFlush set.
		this.WriteDefaultFont();
		this.WriteMetadata();
		this.writer.Write(BookmarkStart.b("", num));
		this.writer.Flush();
	}

	/// <summary>
	/// Builds a local buffer and appends it to the footer buffer in one AddRange, so the footer
	/// stays untouched when there are no lines.
	/// </summary>
	private void WriteLines()
	{
		int num = 7;
		if (this.outputLines == null || this.outputLines.Count == 0)
		{
			return;
		}
		RtfExporter2.ContentBuffer cf = new RtfExporter2.ContentBuffer();
		cf.AddText(string.Concat(new string[]
		{
			BookmarkStart.b("", num),
			this.separator,
			BookmarkStart.b("", num),
			this.separator,
			BookmarkStart.b("", num)
		}));
		foreach (string current in this.outputLines)
		{
			// Each line goes through EscapeTextOrNull and is wrapped between two fixed pieces;
			// three lines give three wrapped entries after the opening group.
			cf.AddText(BookmarkStart.b("", num) + this.EscapeTextOrNull(current) + BookmarkStart.b("", num));
		}
		cf.AddText(BookmarkStart.b("", num));
		cf.AddText(Environment.NewLine);
		this.FooterBuffer().AddRange(cf);
	}

	/// <summary>
	/// Writes the opening group and the closing piece even when the list is empty, so the shape
	/// buffer always gets this frame.
	/// </summary>
	private void WriteFloatingShapes()
	{
		int num = 8;
		// Shape numbers start at 1 and rise by one per shape in list order.
		int shapeNumber = 1;
		RtfExporter2.ContentBuffer cf = new RtfExporter2.ContentBuffer();
		cf.AddText(string.Concat(new string[]
		{
			BookmarkStart.b("", num),
			this.separator,
			BookmarkStart.b("", num),
			this.separator,
			BookmarkStart.b("", num)
		}));
		foreach (FloatingShape2 shape in this.floatingShapes)
		{
			// shapeNumber++ is a post-increment, so the first shape writes 1 and the counter is 2
			// afterwards.
			cf.AddText(string.Concat(new object[]
			{
				BookmarkStart.b("", num),
				this.separator,
				BookmarkStart.b("", num),
				this.separator,
				BookmarkStart.b("", num),
				shapeNumber++
			}));
			// The anchored state picks one of two fixed pieces for the control word written after
			// the separator.
			cf.AddText(this.separator + BookmarkStart.b("", num) + (shape.IsAnchored() ? BookmarkStart.b("", num) : BookmarkStart.b("", num)));
			// Distances are multiplied by 20, the number of twips in a point; a Left distance of
			// 7.5 writes 150, while 0.33 writes a fraction because the float is concatenated as it
			// stands.
			cf.AddText(this.separator + BookmarkStart.b("", num) + (shape.GetDistances().Left * 20f));
			cf.AddText(this.separator + BookmarkStart.b("", num) + (shape.GetDistances().Right * 20f));
			cf.AddText(this.separator + BookmarkStart.b("", num) + (shape.GetDistances().Top * 20f));
			cf.AddText(this.separator + BookmarkStart.b("", num) + (shape.GetDistances().Bottom * 20f));
			// Closes this shape's group before the next shape begins.
			cf.AddText(BookmarkStart.b("", num));
		}
		cf.AddText(BookmarkStart.b("", num));
		cf.AddText(Environment.NewLine);
		this.ShapeBuffer().AddRange(cf);
	}

	/// <summary>
	/// Writes the default font entry straight to the stream rather than into a buffer.
	/// </summary>
	private void WriteDefaultFont()
	{
		int num = 7;
		using (RtfExporter2.RtfBuilder cg = new RtfExporter2.RtfBuilder())
		{
			// A fixed fallback name is used unless the document's default character format has
			// value 2 set, in which case its FontName replaces it.
			string text = BookmarkStart.b("", num);
			if (document.DefCharFormat != null && document.DefCharFormat.HasValue(2))
			{
				text = this.document.DefCharFormat.FontName;
			}
			cg.AppendText(this.separator + BookmarkStart.b("", num));
			// RegisterStyle returns text that starts with the separator and a fixed piece;
			// removing that prefix avoids writing the control word twice after the one appended
			// above.
			cg.AppendText(this.RegisterStyle(false, text).Replace(this.separator + BookmarkStart.b("", num), string.Empty));
			this.writer.Write(cg.ToString());
		}
	}
}
