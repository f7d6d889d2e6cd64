/*
 * Serialises a Document into a backslash-delimited text stream. Several lazily created TextBuffer
 * sections are filled first and then written out in a fixed order. Export clears the string-entry
 * list and runs the Write* steps that fill the buffers. It then writes a header line and the
 * default font straight to the writer, copies the buffers out through WriteAllSections, and writes
 * a closing piece. The buffers, counters, maps and stacks are instance fields shared across these
 * steps. Dispose releases the buffers and drops the writer reference without closing the stream.
 */
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
	private const long MarkerValue = 780205830L;

	private const char StartOfText = '\u0002';

	private const string DefaultFontName = "Times New Roman";

	private const int SmallSize = 8;

	private const float DefaultSize = 12f;

	private Document document;

	private StreamWriter writer;

	private TextBuffer headerBuffer;

	private TextBuffer bodyContext;

	private TextBuffer colorContext;

	private TextBuffer endnoteBuffer;

	private TextBuffer bodyBuffer;

	private TextBuffer tableBuffer;

	private TextBuffer listBuffer;

	private TextBuffer paragraphBuffer;

	private TextBuffer imageBuffer;

	private TextBuffer noteBuffer;

	private TextBuffer shapeBuffer;

	private List<string> stringEntries;

	private int firstCounter = 1;

	private int elementCounter = 1;

	private int indentTwips;

	private int bodyDepth;

	private int colorCounter = 1;

	private Dictionary<string, string> escapeMap;

	private Dictionary<string, string> reverseEscapeMap;

	private Dictionary<string, string> translationMap;

	private Dictionary<string, Dictionary<int, int>> nestedCounters;

	private Dictionary<string, int> tagCounts;

	private bool footnotesStarted;

	private bool endnotesStarted;

	private bool hasPendingStyle;

	private Dictionary<int, string> nameById;

	private Dictionary<int, int> commentIdMap;

	private int fourthCounter = 1;

	private Dictionary<string, int> fontCounts = new Dictionary<string, int>();

	private Dictionary<string, LocaleEntry> styleCache = new Dictionary<string, LocaleEntry>();

	/// <summary>
	/// Read by WriteSectionLayouts, which emits one entry per node, numbered from 1 in list order.
	/// Unlike most collections here it is created at construction, and Dispose clears and nulls it.
	/// </summary>
	private List<BorderNode> divStyles = new List<BorderNode>();

	private Stack<object> objectStack;

	private Dictionary<Color, int> colorIndex;

	private Stack<Field> fieldStack;

	private readonly string NonBreakingSpace = '\u00A0'.ToString();

	private readonly string EnSpace = '\u2002'.ToString();

	private readonly string Backslash = '\\'.ToString();

	private readonly string UnitSeparator = '\u001F'.ToString();

	private readonly string PrivateSymbolF071 = '\uF071'.ToString();

	private readonly string PrivateBulletF06D = '\uF06D'.ToString();

	private readonly string Ellipsis = '\u2026'.ToString();

	private readonly string RightSingleQuote = '\u2019'.ToString();

	private readonly string LeftSingleQuote = '\u2018'.ToString();

	private readonly string EnDash = '\u2013'.ToString();

	private readonly string EmDash = '\u2014'.ToString();

	private readonly string Dagger = '\u2020'.ToString();

	private readonly string DoubleDagger = '\u2021'.ToString();

	private readonly string LeftBrace = '{'.ToString();

	private readonly string RightBrace = '}'.ToString();

	private readonly string SectionSign = '\u00A7'.ToString();

	private readonly string UmlautUpperU = '\u00DC'.ToString();

	private readonly string UmlautLowerU = '\u00FC'.ToString();

	private readonly string UmlautUpperO = '\u00D6'.ToString();

	private readonly string UmlautLowerO = '\u00F6'.ToString();

	private readonly string UmlautUpperA = '\u00C4'.ToString();

	private readonly string UmlautLowerA = '\u00E4'.ToString();

	private readonly string SharpS = '\u00DF'.ToString();

	/// <summary>
	/// Holds the same backslash as Backslash; it is the piece placed between the resolved strings
	/// that make up each sequence the Write methods emit.
	/// </summary>
	private readonly string separator = '\\'.ToString();

	private readonly string Bullet = '\u2022'.ToString();

	private readonly string LeftDoubleQuote = '\u201C'.ToString();

	private readonly string RightDoubleQuote = '\u201D'.ToString();

	public DocumentTextExporter()
	{
	}

	/// <summary>
	/// Lazy accessor pattern used by every accessor below: the field is created on first request
	/// and the same instance is returned afterwards, so anything never requested stays null.
	/// </summary>
	private Stack<Field> FieldStack()
	{
		if (fieldStack == null)
		{
			fieldStack = new Stack<Field>();
		}
		return fieldStack;
	}

	private TextBuffer HeaderBuffer()
	{
		if (headerBuffer == null)
		{
			headerBuffer = new TextBuffer();
		}
		return headerBuffer;
	}

	private TextBuffer ShapeBuffer()
	{
		if (shapeBuffer == null)
		{
			shapeBuffer = new TextBuffer();
		}
		return shapeBuffer;
	}

	private TextBuffer NoteBuffer()
	{
		if (noteBuffer == null)
		{
			noteBuffer = new TextBuffer();
		}
		return noteBuffer;
	}

	/// <summary>
	/// Returns the bodyContext field, which Dispose handles under that name and WriteAllSections
	/// copies out first.
	/// </summary>
	private TextBuffer FooterBuffer()
	{
		if (bodyContext == null)
		{
			bodyContext = new TextBuffer();
		}
		return bodyContext;
	}

	/// <summary>
	/// Returns the colorContext field, which WriteAllSections copies out second.
	/// </summary>
	private TextBuffer FootnoteBuffer()
	{
		if (colorContext == null)
		{
			colorContext = new TextBuffer();
		}
		return colorContext;
	}

	private TextBuffer EndnoteBuffer()
	{
		if (endnoteBuffer == null)
		{
			endnoteBuffer = new TextBuffer();
		}
		return endnoteBuffer;
	}

	/// <summary>
	/// Returns the bodyBuffer field.
	/// </summary>
	private TextBuffer CommentBuffer()
	{
		if (bodyBuffer == null)
		{
			bodyBuffer = new TextBuffer();
		}
		return bodyBuffer;
	}

	private TextBuffer TableBuffer()
	{
		if (tableBuffer == null)
		{
			tableBuffer = new TextBuffer();
		}
		return tableBuffer;
	}

	private TextBuffer ListBuffer()
	{
		if (listBuffer == null)
		{
			listBuffer = new TextBuffer();
		}
		return listBuffer;
	}

	private TextBuffer ParagraphBuffer()
	{
		if (paragraphBuffer == null)
		{
			paragraphBuffer = new TextBuffer();
		}
		return paragraphBuffer;
	}

	private TextBuffer ImageBuffer()
	{
		if (imageBuffer == null)
		{
			imageBuffer = new TextBuffer();
		}
		return imageBuffer;
	}

	private Dictionary<string, int> TagCounts()
	{
		if (tagCounts == null)
		{
			tagCounts = new Dictionary<string, int>();
		}
		return tagCounts;
	}

	private Dictionary<int, string> NameById()
	{
		if (nameById == null)
		{
			nameById = new Dictionary<int, string>();
		}
		return nameById;
	}

	private Dictionary<string, string> EscapeMap()
	{
		if (escapeMap == null)
		{
			escapeMap = new Dictionary<string, string>();
		}
		return escapeMap;
	}

	private Dictionary<string, string> ReverseEscapeMap()
	{
		if (reverseEscapeMap == null)
		{
			reverseEscapeMap = new Dictionary<string, string>();
		}
		return reverseEscapeMap;
	}

	private Dictionary<string, string> TranslationMap()
	{
		if (translationMap == null)
		{
			translationMap = new Dictionary<string, string>();
		}
		return translationMap;
	}

	private Dictionary<string, Dictionary<int, int>> NestedCounters()
	{
		if (nestedCounters == null)
		{
			nestedCounters = new Dictionary<string, Dictionary<int, int>>();
		}
		return nestedCounters;
	}

	private Dictionary<int, int> CounterMap()
	{
		if (commentIdMap == null)
		{
			commentIdMap = new Dictionary<int, int>();
		}
		return commentIdMap;
	}

	private Stack<object> ObjectStack()
	{
		if (objectStack == null)
		{
			objectStack = new Stack<object>();
		}
		return objectStack;
	}

	private Dictionary<Color, int> ColorIndex()
	{
		if (colorIndex == null)
		{
			colorIndex = new Dictionary<Color, int>();
		}
		return colorIndex;
	}

	public void Dispose()
	{
		// Only the reference is dropped, because the stream belongs to the caller; the path
		// overload closes its own stream through its using block.
		writer = null;
		// Null checks are required because each buffer is created only when its accessor is first
		// called.
		if (headerBuffer != null)
		{
			headerBuffer.Dispose();
		}
		headerBuffer = null;
		if (bodyContext != null)
		{
			bodyContext.Dispose();
		}
		bodyContext = null;
		if (colorContext != null)
		{
			colorContext.Dispose();
		}
		colorContext = null;
		if (tableBuffer != null)
		{
			tableBuffer.Dispose();
		}
		tableBuffer = null;
		if (listBuffer != null)
		{
			listBuffer.Dispose();
		}
		listBuffer = null;
		if (paragraphBuffer != null)
		{
			paragraphBuffer.Dispose();
		}
		paragraphBuffer = null;
		if (imageBuffer != null)
		{
			imageBuffer.Dispose();
		}
		imageBuffer = null;
		if (noteBuffer != null)
		{
			noteBuffer.Dispose();
		}
		noteBuffer = null;
		if (shapeBuffer != null)
		{
			shapeBuffer.Dispose();
		}
		shapeBuffer = null;
		if (divStyles != null)
		{
			divStyles.Clear();
			divStyles = null;
		}
	}

	internal void Export(string path, IDocument source)
	{
		// ASCII encoding means any character above 127 that reaches the writer unescaped is
		// replaced by '?' under the encoder's default fallback.
		using (StreamWriter streamWriter = new StreamWriter(path, false, Encoding.ASCII))
		{
			streamWriter.AutoFlush = true;
			Export(streamWriter, source);
			streamWriter.Close();
		}
	}

	internal void Export(StreamWriter output, IDocument source)
	{
		int key = 14;
		// The source must be a Document, because the as-cast yields null otherwise and
		// WriteDefaultFont reads document.DefCharFormat.
		document = source as Document;
		writer = output;
		// Starting from a null list means WriteStringEntries writes nothing unless one of the
		// steps before it refills stringEntries during this call.
		if (stringEntries != null)
		{
			stringEntries.Clear();
			stringEntries = null;
		}
		// These steps fill buffers rather than the writer, so their call order decides buffer
		// contents but not where each section lands in the output; that placement is fixed by
		// WriteAllSections.
		WriteDefaults();
		MapStyleIds();
		WriteListStyles();
		WriteAllStyles();
		WriteSections();
		WriteOverrides();
		WriteStyleBlocks();
		WriteSectionLayouts();
		WriteStringEntries();
		// This line is written directly, so it precedes the default font and all buffered sections
		// in the output.
		StreamWriter streamWriter = writer;
		string[] parts = new string[5];
		parts[0] = BookmarkStart.ResolveString("", key);
		parts[1] = separator;
		parts[2] = BookmarkStart.ResolveString("", key);
		parts[3] = separator;
		parts[4] = BookmarkStart.ResolveString("", key);
		streamWriter.WriteLine(string.Concat(parts));
		// The default font is also written directly, after the header line and before any buffer
		// content.
		WriteDefaultFont();
		WriteAllSections();
		// The closing piece is written after all buffered sections, and Flush pushes it out even
		// when the caller's writer does not flush automatically.
		writer.Write(BookmarkStart.ResolveString("", key));
		writer.Flush();
	}

	private void WriteStringEntries()
	{
		int key = 14;
		// A null or empty list leaves ShapeBuffer untouched, so no opener or closer is emitted
		// either.
		if (stringEntries == null || stringEntries.Count == 0)
		{
			return;
		}
		TextBuffer buffer = new TextBuffer();
		string[] parts = new string[5];
		parts[0] = BookmarkStart.ResolveString("", key);
		parts[1] = separator;
		parts[2] = BookmarkStart.ResolveString("", key);
		parts[3] = separator;
		parts[4] = BookmarkStart.ResolveString("", key);
		buffer.Append(string.Concat(parts));
		// Each entry is passed through EscapeText and wrapped in its own opening and closing
		// pieces, so entries stay separate in the output.
		foreach (string entry in stringEntries)
		{
			buffer.Append(BookmarkStart.ResolveString("", key) + EscapeText(entry) + BookmarkStart.ResolveString("", key));
		}
		buffer.Append(BookmarkStart.ResolveString("", key));
		buffer.Append(Environment.NewLine);
		// The block goes into ShapeBuffer, so it is emitted after the list and header buffers
		// rather than at its point of creation.
		ShapeBuffer().Append(buffer);
	}

	private void WriteSectionLayouts()
	{
		int key = 12;
		// One-based running number: with three nodes the entries get 1, 2 and 3.
		int index = 1;
		TextBuffer buffer = new TextBuffer();
		string[] parts = new string[5];
		parts[0] = BookmarkStart.ResolveString("", key);
		parts[1] = separator;
		parts[2] = BookmarkStart.ResolveString("", key);
		parts[3] = separator;
		parts[4] = BookmarkStart.ResolveString("", key);
		buffer.Append(string.Concat(parts));
		// The opener and closer around this loop are written even when divStyles is empty.
		foreach (BorderNode node in divStyles)
		{
			object[] header = new object[6];
			header[0] = BookmarkStart.ResolveString("", key);
			header[1] = separator;
			header[2] = BookmarkStart.ResolveString("", key);
			header[3] = separator;
			header[4] = BookmarkStart.ResolveString("", key);
			header[5] = index++;
			buffer.Append(string.Concat(header));
			// HasFlag selects one of two resolved strings for this position.
			buffer.Append(separator + BookmarkStart.ResolveString("", key) + (node.HasFlag() ? BookmarkStart.ResolveString("", key) : BookmarkStart.ResolveString("", key)));
			// Margins are scaled by 20, so a left margin of 36 becomes 720; fractional products
			// keep their fractional digits, formatted by float.ToString.
			buffer.Append(string.Concat(separator, BookmarkStart.ResolveString("", key), node.GetMargins().Left * 20f));
			buffer.Append(string.Concat(separator, BookmarkStart.ResolveString("", key), node.GetMargins().Right * 20f));
			buffer.Append(string.Concat(separator, BookmarkStart.ResolveString("", key), node.GetMargins().Top * 20f));
			buffer.Append(string.Concat(separator, BookmarkStart.ResolveString("", key), node.GetMargins().Bottom * 20f));
			buffer.Append(BookmarkStart.ResolveString("", key));
		}
		buffer.Append(BookmarkStart.ResolveString("", key));
		buffer.Append(Environment.NewLine);
		// The finished block goes into NoteBuffer, which WriteAllSections emits second to last.
		NoteBuffer().Append(buffer);
	}

	private void WriteDefaultFont()
	{
		int key = 8;
		using (OutputBuffer output = new OutputBuffer())
		{
			string fontName = BookmarkStart.ResolveString("", key);
			// The resolved default name is used unless DefCharFormat exists and reports a value
			// under key 2, in which case its FontName wins.
			if (document.DefCharFormat != null && document.DefCharFormat.HasValue(2))
			{
				fontName = document.DefCharFormat.FontName;
			}
			output.Append(separator + BookmarkStart.ResolveString("", key));
			// GetOrAddStyleClass returns the style text for the font. The Replace strips the
			// separator-plus-prefix sequence that this method already appended just before it, so
			// that sequence is not duplicated.
			output.Append(GetOrAddStyleClass(false, fontName).Replace(separator + BookmarkStart.ResolveString("", key), string.Empty));
			writer.Write(output.ToString());
		}
	}

	private void WriteAllSections()
	{
		// Fixed output order; each accessor creates an empty buffer if none exists, so every call
		// here has a non-null target.
		FooterBuffer().Append(writer);
		FootnoteBuffer().Append(writer);
		ListBuffer().Append(writer);
		HeaderBuffer().Append(writer);
		ShapeBuffer().Append(writer);
		ParagraphBuffer().Append(writer);
		ImageBuffer().Append(writer);
		NoteBuffer().Append(writer);
		TableBuffer().Append(writer);
	}

	/// <summary>
	/// GDI+ flat-API entry that converts an EMF handle into WMF bytes written to the supplied
	/// buffer, using the given mapping mode and conversion flags.
	/// </summary>
	[DllImport("gdiplus.dll", EntryPoint = "GdipEmfToWmfBits")]
	private static extern uint GdipEmfToWmfBits(IntPtr emfHandle, uint bufferSize, byte[] buffer, int mappingMode, LayoutConstants.OptionFlags flags);
}
