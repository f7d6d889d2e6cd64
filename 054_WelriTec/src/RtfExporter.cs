/*
 * Produces an RTF stream from a Document by filling several lazily created RtfBuffer objects, then
 * copying them out in one fixed order after a few pieces written straight to the StreamWriter.
 * WriteDocument stores the document and writer in fields that the steps read, runs the building
 * steps in sequence, writes the default font and calls WriteTables to copy the buffers out. Direct
 * writes land in the stream before any buffered text, so every buffer must be filled before
 * WriteTables runs. SaveToFile wraps this in an ASCII file writer, and Dispose releases the
 * buffers afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;

/// <summary>
/// Writes the doc to rtf.
/// </summary>
internal partial class RtfExporter : LayoutConstants, IDisposable
{
    #region Constructor

    /// <summary>
    /// Does nothing; state comes from field initializers or is created on first use by the getters.
    /// </summary>
    public RtfExporter()
    {
    }

    #endregion Constructor

    #region Fields
    private const long SignatureValue = 780205830L;
    private const char FieldMarker = '\u0002';
    private const string DefaultFontName = "Times New Roman";
    private const int DefaultLevelCount = 8;
    private const float DefaultHeadingSize = 12f;

    private readonly string NonBreakingSpace = '\u00A0'.ToString();
    private readonly string EnSpace = '\u2002'.ToString();
    private readonly string BackslashChar = '\\'.ToString();
    private readonly string UnitSeparator = '\u001F'.ToString();
    private readonly string BulletSymbolA = '\uF071'.ToString();
    private readonly string BulletSymbolB = '\uF06D'.ToString();
    private readonly string Ellipsis = '\u2026'.ToString();
    private readonly string RightSingleQuote = '\u2019'.ToString();
    private readonly string LeftSingleQuote = '\u2018'.ToString();
    private readonly string EnDash = '\u2013'.ToString();
    private readonly string EmDash = '\u2014'.ToString();
    private readonly string Dagger = '\u2020'.ToString();
    private readonly string DoubleDagger = '\u2021'.ToString();
    private readonly string OpenBrace = '{'.ToString();
    private readonly string CloseBrace = '}'.ToString();
    private readonly string SectionSign = '\u00A7'.ToString();
    private readonly string UmlautUpperU = '\u00DC'.ToString();
    private readonly string UmlautLowerU = '\u00FC'.ToString();
    private readonly string UmlautUpperO = '\u00D6'.ToString();
    private readonly string UmlautLowerO = '\u00F6'.ToString();
    private readonly string UmlautUpperA = '\u00C4'.ToString();
    private readonly string UmlautLowerA = '\u00E4'.ToString();
    private readonly string SharpS = '\u00DF'.ToString();
    /// <summary>
    /// Backslash joined between generated pieces in the methods below; the other one-character
    /// strings are ready-made text pieces.
    /// </summary>
    private readonly string controlPrefix = '\\'.ToString();
    private readonly string Bullet = '\u2022'.ToString();
    private readonly string LeftDoubleQuote = '\u201C'.ToString();
    private readonly string RightDoubleQuote = '\u201D'.ToString();

    /// <summary>
    /// The document to writer.
    /// </summary>
    private Document document;

    /// <summary>
    /// Current loss less data writer.
    /// </summary>
    private System.IO.StreamWriter writer;

    /// <summary>
    /// Returned by GetFontTableBuffer and emitted fourth by WriteTables; like the other buffer
    /// fields it is created on first request by its getter.
    /// </summary>
    private RtfBuffer currentOutput;
    private RtfBuffer fontBuffer;
    private RtfBuffer colorBuffer;
    private RtfBuffer bodyBuffer;
    private RtfBuffer notesBuffer;
    private RtfBuffer paragraphBuffer;
    private RtfBuffer fontBuffer2;
    private RtfBuffer colorBuffer2;
    private RtfBuffer bookmarkBuffer;
    /// <summary>
    /// Receives the WriteSections output; emitted eighth by WriteTables.
    /// </summary>
    private RtfBuffer listBuffer;
    /// <summary>
    /// Returned by GetBodyBuffer, so the WriteBodyLines output collects here; emitted fifth by
    /// WriteTables.
    /// </summary>
    private RtfBuffer stylesheetBuffer;

    /// <summary>
    /// Reset to null at the start of each WriteDocument, so WriteBodyLines writes nothing unless a
    /// step run before it fills the list again.
    /// </summary>
    private List<string> bodyLines;

    private int entryCounter = 1;
    private int listLevel = 1;
    private int leftIndentTwips;
    private int nestingDepth;
    private int nextColorIndex = 1;

    private Dictionary<string, string> fontNames;
    private Dictionary<string, string> styleNames;
    private Dictionary<string, string> colorNames;
    private Dictionary<string, Dictionary<int, int>> tableIndexMap;
    private Dictionary<string, int> styleIds;

    private bool footnotesStarted;
    private bool hasFooter;
    private bool hasHeader;

    private Dictionary<int, string> listNames;
    private Dictionary<int, int> commentIndexes;
    private Stack<object> stateStack;
    private int nextObjectId = 1;

    private Dictionary<System.Drawing.Color, int> colorIndexes;

    private Dictionary<string, int> fontIndexes = new Dictionary<string, int>();
    private Dictionary<string, NameEntry> nameEntries = new Dictionary<string, NameEntry>();
    /// <summary>
    /// Created at declaration, unlike the lazily built collections, so WriteSections can loop over
    /// it even when no section was added; once Dispose sets it to null, WriteSections would throw.
    /// </summary>
    private List<WebSection> divStyles = new List<WebSection>();

    private Stack<Field> fieldStack;
    #endregion

    /// <summary>
    /// Binds the GDI+ flat-API function that converts an enhanced metafile handle into Windows
    /// metafile bytes; called with a null buffer it returns the size the buffer must have.
    /// </summary>
    [DllImport("gdiplus.dll", EntryPoint = "GdipEmfToWmfBits")]
    private static extern uint GdipEmfToWmfBits(IntPtr hEmf, uint bufferSize, byte[] buffer, int mappingMode, LayoutConstants.OptionFlags flags);

    #region Properties

    /// <summary>
    /// Each getter below creates its collection on first call, so callers never see null and
    /// untouched collections are never allocated.
    /// </summary>
    private Stack<Field> GetFieldStack()
    {
        if (fieldStack == null)
            fieldStack = new Stack<Field>();
        return fieldStack;
    }

    /// <summary>
    /// Returns currentOutput, not fontBuffer; getter names and field names do not line up, so check
    /// which field a getter returns before changing it.
    /// </summary>
    private RtfBuffer GetFontTableBuffer()
    {
        if (currentOutput == null)
            currentOutput = new RtfBuffer();
        return currentOutput;
    }

    /// <summary>
    /// Returns stylesheetBuffer.
    /// </summary>
    private RtfBuffer GetBodyBuffer()
    {
        if (stylesheetBuffer == null)
            stylesheetBuffer = new RtfBuffer();
        return stylesheetBuffer;
    }

    private RtfBuffer GetListBuffer()
    {
        if (listBuffer == null)
            listBuffer = new RtfBuffer();
        return listBuffer;
    }

    /// <summary>
    /// Returns fontBuffer, the buffer WriteTables emits first.
    /// </summary>
    private RtfBuffer GetHeaderBuffer()
    {
        if (fontBuffer == null)
            fontBuffer = new RtfBuffer();
        return fontBuffer;
    }

    private RtfBuffer GetFooterBuffer()
    {
        if (colorBuffer == null)
            colorBuffer = new RtfBuffer();
        return colorBuffer;
    }

    private RtfBuffer GetPageBuffer()
    {
        if (bodyBuffer == null)
            bodyBuffer = new RtfBuffer();
        return bodyBuffer;
    }

    private RtfBuffer GetSectionBuffer()
    {
        if (notesBuffer == null)
            notesBuffer = new RtfBuffer();
        return notesBuffer;
    }

    private RtfBuffer GetParagraphBuffer()
    {
        if (paragraphBuffer == null)
            paragraphBuffer = new RtfBuffer();
        return paragraphBuffer;
    }

    private RtfBuffer GetFontBuffer()
    {
        if (fontBuffer2 == null)
            fontBuffer2 = new RtfBuffer();
        return fontBuffer2;
    }

    private RtfBuffer GetColorBuffer()
    {
        if (colorBuffer2 == null)
            colorBuffer2 = new RtfBuffer();
        return colorBuffer2;
    }

    private RtfBuffer GetBookmarkBuffer()
    {
        if (bookmarkBuffer == null)
            bookmarkBuffer = new RtfBuffer();
        return bookmarkBuffer;
    }

    private Dictionary<string, int> GetStyleIds()
    {
        if (styleIds == null)
            styleIds = new Dictionary<string, int>();
        return styleIds;
    }

    private Dictionary<int, string> GetListNames()
    {
        if (listNames == null)
            listNames = new Dictionary<int, string>();
        return listNames;
    }

    private Dictionary<string, string> GetFontNames()
    {
        if (fontNames == null)
            fontNames = new Dictionary<string, string>();
        return fontNames;
    }

    private Dictionary<string, string> GetStyleNames()
    {
        if (styleNames == null)
            styleNames = new Dictionary<string, string>();
        return styleNames;
    }

    private Dictionary<string, string> GetColorNames()
    {
        if (colorNames == null)
            colorNames = new Dictionary<string, string>();
        return colorNames;
    }

    private Dictionary<string, Dictionary<int, int>> GetTableIndexMap()
    {
        if (tableIndexMap == null)
            tableIndexMap = new Dictionary<string, Dictionary<int, int>>();
        return tableIndexMap;
    }

    /// <summary>
    /// Returns the commentIndexes map.
    /// </summary>
    private Dictionary<int, int> GetNumberMap()
    {
        if (commentIndexes == null)
            commentIndexes = new Dictionary<int, int>();
        return commentIndexes;
    }

    private Stack<object> GetStateStack()
    {
        if (stateStack == null)
            stateStack = new Stack<object>();
        return stateStack;
    }

    private Dictionary<System.Drawing.Color, int> GetColorIndex()
    {
        if (colorIndexes == null)
            colorIndexes = new Dictionary<System.Drawing.Color, int>();
        return colorIndexes;
    }
    #endregion

    #region Methods

    /// <summary>
    /// write rtf's destructor.
    /// </summary>
    public void Dispose()
    {
        // If the Stream is still open, just close it
        if (writer != null)
            writer = null;

        // The writer is only dropped above, not closed, because the caller owns the stream and
        // SaveToFile's using block closes it; each buffer is disposed and its field nulled, so a
        // second Dispose skips it.
        if (currentOutput != null)
        {
            currentOutput.Dispose();
            currentOutput = null;
        }

        if (stylesheetBuffer != null)
        {
            stylesheetBuffer.Dispose();
            stylesheetBuffer = null;
        }

        if (fontBuffer != null)
        {
            fontBuffer.Dispose();
            fontBuffer = null;
        }

        if (colorBuffer != null)
        {
            colorBuffer.Dispose();
            colorBuffer = null;
        }

        if (fontBuffer2 != null)
        {
            fontBuffer2.Dispose();
            fontBuffer2 = null;
        }

        if (colorBuffer2 != null)
        {
            colorBuffer2.Dispose();
            colorBuffer2 = null;
        }

        if (bookmarkBuffer != null)
        {
            bookmarkBuffer.Dispose();
            bookmarkBuffer = null;
        }

        if (paragraphBuffer != null)
        {
            paragraphBuffer.Dispose();
            paragraphBuffer = null;
        }

        if (divStyles != null)
        {
            divStyles.Clear();
            divStyles = null;
        }

        if (listBuffer != null)
        {
            listBuffer.Dispose();
            listBuffer = null;
        }
    }

    /// <summary>
    /// Mains the method of export the document to rtf file.
    /// </summary>
    /// <param name="strPath">String path.</param>
    /// <param name="document">The document to convert.</param>
    internal void SaveToFile(string strPath, IDocument document)
    {
            // Overwrites any existing file (append is false) and encodes as ASCII, where any
            // character above 127 would be written as '?', so text must already be escaped when it
            // reaches the writer; AutoFlush sends each write on at once.
            using (System.IO.StreamWriter myWriter = new System.IO.StreamWriter(strPath, false, System.Text.Encoding.ASCII))
            {
                myWriter.AutoFlush = true;
                WriteDocument(myWriter, document);
                myWriter.Close();
            }
    }

    /// <summary>
    /// Writes the document as rtf.
    /// </summary>
    /// <param name="myWriter">System.IO.StreamWriter myWriter</param>
    /// <param name="document">IDocument document</param>
    internal void WriteDocument(System.IO.StreamWriter myWriter, IDocument document)
    {
        // Starts each run with no body lines left over from an earlier export on this instance.
        if (bodyLines != null)
        {
            bodyLines.Clear();
            bodyLines = null;
        }

        // The as cast yields null for an IDocument that is not a Document, and WriteDefaultFont
        // then throws on document.DefCharFormat, so only Document instances can be exported.
        this.document = document as Document;
        writer = myWriter;

        // Write the document's contents
        WriteDefaultFormats();
        // These steps fill the buffers in order, and what they collect reaches the stream only
        // later, through WriteTables.
        BuildStyleIdMap();
        ExportListStyles();
        WriteAllStyles();
        WriteSections2();
        WriteListOverrides();
        WriteLineBreaks();
        WriteSections();
        WriteBodyLines();

        // Written straight to the stream, so this line precedes the default-font text and all
        // buffered content; the three pieces are joined by backslashes.
        writer.WriteLine(BookmarkStart.b("", 11) +
            controlPrefix + BookmarkStart.b("", 11) +
            controlPrefix + BookmarkStart.b("", 11));

        WriteDefaultFont();
        // Emits every buffer after the direct writes above, so buffered content never interleaves
        // with them.
        WriteTables();

        // Closing piece, written after every buffer.
        writer.Write(BookmarkStart.b("", 11));

        writer.Flush();
    }

    /// <summary>
    /// Writes the collected body lines into the body buffer.
    /// </summary>
    private void WriteBodyLines()
    {
        // A null list and an empty list both produce no output, not even the surrounding header
        // and closing pieces.
        if (bodyLines == null)
            return;

        if (bodyLines.Count == 0)
            return;

        // Built in a separate buffer and added with one AppendAll, so the group stays contiguous
        // in the body buffer; for two lines it holds the three-piece header, two wrapped lines,
        // the closing piece and a newline.
        RtfBuffer buffer = new RtfBuffer();
        buffer.AppendText(BookmarkStart.b("", 15) +
            controlPrefix + BookmarkStart.b("", 15) +
            controlPrefix + BookmarkStart.b("", 15));

        foreach (string line in bodyLines)
        {
            // Each line passes through EscapeText before it is wrapped between two pieces.
            buffer.AppendText(BookmarkStart.b("", 15) + EscapeText(line) + BookmarkStart.b("", 15));
        }

        buffer.AppendText(BookmarkStart.b("", 15));
        buffer.AppendText(Environment.NewLine);
        GetBodyBuffer().AppendAll(buffer);
    }

    /// <summary>
    /// Writes the division styles into the list buffer.
    /// </summary>
    private void WriteSections()
    {
        // Numbering starts at 1 and rises by one per section, so the third WebSection is written
        // with 3.
        int index = 1;
        RtfBuffer buffer = new RtfBuffer();
        buffer.AppendText(BookmarkStart.b("", 17) +
            controlPrefix + BookmarkStart.b("", 17) +
            controlPrefix + BookmarkStart.b("", 17));

        foreach (WebSection box in divStyles)
        {
            buffer.AppendText(BookmarkStart.b("", 17) +
                controlPrefix + BookmarkStart.b("", 17) +
                controlPrefix + BookmarkStart.b("", 17) + index++);
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 17) +
                (box.HasBorder() ? BookmarkStart.b("", 17) : BookmarkStart.b("", 17)));
            // Each margin is multiplied by 20, the number of twips in a point, so a left margin of
            // 36 is written as 720; float concatenation prints 720 with no decimals.
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 17) + (box.Margins.Left * 20f));
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 17) + (box.Margins.Right * 20f));
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 17) + (box.Margins.Top * 20f));
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 17) + (box.Margins.Bottom * 20f));
            buffer.AppendText(BookmarkStart.b("", 17));
        }

        buffer.AppendText(BookmarkStart.b("", 17));
        buffer.AppendText(Environment.NewLine);
        // Goes to listBuffer, which WriteTables emits eighth, after the body buffer.
        GetListBuffer().AppendAll(buffer);
    }

    /// <summary>
    /// Writes the default font of the document.
    /// </summary>
    private void WriteDefaultFont()
    {
        using (BufferedTextWriter text = new BufferedTextWriter())
        {
            // Uses a fixed name unless the default character format exists and HasValue(2) is
            // true, in which case its FontName is used.
            string fontName = BookmarkStart.b("", 12);
            if (document.DefCharFormat != null && document.DefCharFormat.HasValue(2))
                fontName = document.DefCharFormat.FontName;

            text.Append(controlPrefix + BookmarkStart.b("", 12));
            // GetOrAddEntry supplies the font text, and every occurrence of the prefix just
            // appended is removed from it.
            text.Append(GetOrAddEntry(false, fontName).Replace(controlPrefix + BookmarkStart.b("", 12), string.Empty));
            // Written straight to the stream, so it comes before all the buffers that WriteTables
            // emits.
            writer.Write(text.ToString());
        }
    }

    /// <summary>
    /// Writes all buffers to the output stream.
    /// </summary>
    private void WriteTables()
    {
        // Fixed emission order is fontBuffer, colorBuffer, fontBuffer2, currentOutput,
        // stylesheetBuffer, colorBuffer2, bookmarkBuffer, listBuffer, paragraphBuffer; the getters
        // create any buffer no step used, so none is null here.
        GetHeaderBuffer().WriteTo(writer);
        GetFooterBuffer().WriteTo(writer);
        GetFontBuffer().WriteTo(writer);
        GetFontTableBuffer().WriteTo(writer);
        GetBodyBuffer().WriteTo(writer);
        GetColorBuffer().WriteTo(writer);
        GetBookmarkBuffer().WriteTo(writer);
        GetListBuffer().WriteTo(writer);
        GetParagraphBuffer().WriteTo(writer);
    }
    #endregion
}
