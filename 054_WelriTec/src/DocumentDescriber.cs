/*
 * Turns a Document into text written to a StreamWriter by filling several lazily created
 * TextBuffer fields in stages and then writing them out in a fixed order. WriteDocument runs the
 * stages: WriteHeader puts default character and paragraph formatting into the defaults buffer,
 * and WriteSections collects each section's output into the style buffer. WriteTrailer then writes
 * the buffers to Output one after another, with the style buffer last. The buffers, dictionaries,
 * counters and flags are instance state shared by every stage, so one instance describes one
 * document per WriteDocument call. Dispose releases the buffers.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    private const char StartOfTextChar = '\x0002';
    private const string FontName = "Times New Roman";
    private const int DefaultPointSize = 8;
    private Document document;
    /// <summary>
    /// Output buffers; each is created on first use by its Get method below, and the section and
    /// table buffers are also disposed and cleared after every section.
    /// </summary>
    private DocumentDescriber.TextBuffer HeaderBuffer;
    private DocumentDescriber.TextBuffer BodyBuffer;
    private DocumentDescriber.TextBuffer FooterBuffer;
    private DocumentDescriber.TextBuffer SectionBuffer;
    private DocumentDescriber.TextBuffer TableBuffer;
    private DocumentDescriber.TextBuffer StyleBuffer;
    private DocumentDescriber.TextBuffer DefaultsBuffer;
    private DocumentDescriber.TextBuffer TrailerBuffer;
    private DocumentDescriber.TextBuffer ParagraphBuffer;
    private StreamWriter Output;
    /// <summary>
    /// CounterA, CounterB and CounterC start at 1 rather than 0.
    /// </summary>
    private int CounterA = 1;
    private int CounterB = 1;
    private int RowIndex;
    private int nestingLevel;
    private int CounterC = 1;
    private Dictionary<string, string> Styles;
    private Dictionary<string, string> Bookmarks;
    private Dictionary<string, string> Properties;
    private Dictionary<string, Dictionary<int, int>> NestedCounts;
    private Dictionary<string, int> CountsByName;
    /// <summary>
    /// Both flags are reset to false at the start of every section in WriteSections.
    /// </summary>
    private bool IsFirstSection;
    private bool HasPendingBreak;
    private bool IsInTable;
    private Dictionary<int, string> NamesById;
    private Dictionary<int, int> IndexMap;
    private Stack<object> Scopes;
    /// <summary>
    /// Unlike the other collections, this one is created when the instance is built rather than
    /// through a lazy getter.
    /// </summary>
    private Dictionary<string, NameValueEntry> Elements = new Dictionary<string, NameValueEntry>();
    private Dictionary<Color, int> ColorIndex;
    private Stack<Field> fieldStack;

    /// <summary>
    /// Declares the GDI+ function that converts an enhanced metafile handle into Windows metafile
    /// bytes, using the given mapping mode and flags.
    /// </summary>
    [DllImport("gdiplus.dll", SetLastError = false, ExactSpelling = false)]
    private static extern uint GdipEmfToWmfBits(nint emfHandle, uint bufferSize, byte[] buffer, int mappingMode, ExporterBase.EmfToWmfBitsFlags flags);

    // Getters

    private Stack<Field> GetFieldStack() =>
        this.fieldStack = this.fieldStack ?? new Stack<Field>();

    /// <summary>
    /// Every getter in this block follows the same pattern: it returns the field and creates an
    /// empty instance first if the field is still null. A caller therefore never sees null, and a
    /// buffer cleared after a section comes back empty on its next use.
    /// </summary>
    private DocumentDescriber.TextBuffer GetHeaderBuffer() =>
        this.HeaderBuffer = this.HeaderBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetBodyBuffer() =>
        this.BodyBuffer = this.BodyBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetFooterBuffer() =>
        this.FooterBuffer = this.FooterBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetSectionBuffer() =>
        this.SectionBuffer = this.SectionBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetTableBuffer() =>
        this.TableBuffer = this.TableBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetStyleBuffer() =>
        this.StyleBuffer = this.StyleBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetDefaultsBuffer() =>
        this.DefaultsBuffer = this.DefaultsBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetTrailerBuffer() =>
        this.TrailerBuffer = this.TrailerBuffer ?? new DocumentDescriber.TextBuffer();

    private DocumentDescriber.TextBuffer GetParagraphBuffer() =>
        this.ParagraphBuffer = this.ParagraphBuffer ?? new DocumentDescriber.TextBuffer();

    private Dictionary<string, int> GetCountsByName() =>
        this.CountsByName = this.CountsByName ?? new Dictionary<string, int>();

    private Dictionary<int, string> GetNamesById() =>
        this.NamesById = this.NamesById ?? new Dictionary<int, string>();

    private Dictionary<string, string> GetStyles() =>
        this.Styles = this.Styles ?? new Dictionary<string, string>();

    private Dictionary<string, string> GetBookmarks() =>
        this.Bookmarks = this.Bookmarks ?? new Dictionary<string, string>();

    private Dictionary<string, string> GetProperties() =>
        this.Properties = this.Properties ?? new Dictionary<string, string>();

    private Dictionary<string, Dictionary<int, int>> GetNestedCounts() =>
        this.NestedCounts = this.NestedCounts ?? new Dictionary<string, Dictionary<int, int>>();

    private Dictionary<int, int> GetIndexMap() =>
        this.IndexMap = this.IndexMap ?? new Dictionary<int, int>();

    private Stack<object> GetScopes() =>
        this.Scopes = this.Scopes ?? new Stack<object>();

    private Dictionary<Color, int> GetColorIndex() =>
        this.ColorIndex = this.ColorIndex ?? new Dictionary<Color, int>();

    /// <summary>
    /// One-character strings built from chars; Backslash and controlPrefix hold the same character.
    /// Output opened by Save uses ASCII encoding, so any non-ASCII character written to it
    /// unchanged comes out as '?'.
    /// </summary>
    private readonly string NonBreakingSpace = '\u00A0'.ToString();
    private readonly string EnSpace = '\u2002'.ToString();
    private readonly string Backslash = '\\'.ToString();
    private readonly string UnitSeparator = '\u001F'.ToString();
    private readonly string SymbolBulletA = '\uf071'.ToString();
    private readonly string SymbolBulletB = '\uf06D'.ToString();
    private readonly string Ellipsis = '…'.ToString();
    private readonly string RightSingleQuote = '’'.ToString();
    private readonly string LeftSingleQuote = '‘'.ToString();
    private readonly string EnDash = '–'.ToString();
    private readonly string EmDash = '—'.ToString();
    private readonly string Dagger = '†'.ToString();
    private readonly string DoubleDagger = '‡'.ToString();
    private readonly string OpenBrace = '{'.ToString();
    private readonly string CloseBrace = '}'.ToString();
    private readonly string SectionSign = '§'.ToString();
    private readonly string UmlautUpperU = 'Ü'.ToString();
    private readonly string UmlautLowerU = 'ü'.ToString();
    private readonly string UmlautUpperO = 'Ö'.ToString();
    private readonly string UmlautLowerO = 'ö'.ToString();
    private readonly string UmlautUpperA = 'Ä'.ToString();
    private readonly string UmlautLowerA = 'ä'.ToString();
    private readonly string SharpS = 'ß'.ToString();
    private readonly string controlPrefix = '\\'.ToString();
    private readonly string Bullet = '•'.ToString();
    private readonly string LeftDoubleQuote = '“'.ToString();
    private readonly string RightDoubleQuote = '”'.ToString();

    /// <summary>
    /// Disposes each buffer that exists and sets its field to null, so a second call skips them.
    /// Buffers that were never requested stay null and are not created here.
    /// </summary>
    public void Dispose()
    {
        if (this.Output is not null)
        {
            // Only the reference is dropped; the writer is not closed here, which leaves closing
            // to whoever opened it, such as the using block in Save.
            this.Output = null;
        }

        if (this.HeaderBuffer is not null)
        {
            this.HeaderBuffer.Dispose();
            this.HeaderBuffer = null;
        }

        if (this.BodyBuffer is not null)
        {
            this.BodyBuffer.Dispose();
            this.BodyBuffer = null;
        }

        if (this.FooterBuffer is not null)
        {
            this.FooterBuffer.Dispose();
            this.FooterBuffer = null;
        }

        if (this.SectionBuffer is not null)
        {
            this.SectionBuffer.Dispose();
            this.SectionBuffer = null;
        }

        if (this.TableBuffer is not null)
        {
            this.TableBuffer.Dispose();
            this.TableBuffer = null;
        }

        if (this.StyleBuffer is not null)
        {
            this.StyleBuffer.Dispose();
            this.StyleBuffer = null;
        }

        if (this.DefaultsBuffer is not null)
        {
            this.DefaultsBuffer.Dispose();
            this.DefaultsBuffer = null;
        }

        if (this.TrailerBuffer is not null)
        {
            this.TrailerBuffer.Dispose();
            this.TrailerBuffer = null;
        }

        if (this.ParagraphBuffer is not null)
        {
            this.ParagraphBuffer.Dispose();
            this.ParagraphBuffer = null;
        }
    }

    /// <summary>
    /// Creates or overwrites the file at path with ASCII encoding, writes the whole document, and
    /// closes the writer; the using declaration disposes it again even if WriteDocument throws.
    /// </summary>
    internal void Save(string path, WelriTec.Interface.IDocument sourceDocument)
    {
        using StreamWriter writer = new StreamWriter(path, append: false, Encoding.ASCII);
        this.WriteDocument(writer, sourceDocument);
        writer.Close();
    }

    /// <summary>
    /// The stages must run in this order, because later stages read the shared buffers and
    /// dictionaries that earlier ones fill. The file is produced only by WriteTrailer, after all
    /// sections have been collected.
    /// </summary>
    internal void WriteDocument(StreamWriter writer, WelriTec.Interface.IDocument sourceDocument)
    {
        // The source must be a Document. Any other IDocument leaves this field null, and
        // WriteHeader then throws at its first access to document.
        this.document = sourceDocument as Document;
        this.Output = writer;
        this.WriteHeader();
        this.CollectStyleIds();
        this.ExportListStyles();
        this.WriteAllStyles();
        this.WriteSections();
        this.WriteListOverrides();
        this.WriteLineBreaks();
        // Writes the same newline, prefix, newline, prefix, newline sequence that WriteHeader uses
        // between its parts; WriteLine then adds one more newline.
        this.Output.WriteLine(Environment.NewLine + this.controlPrefix + Environment.NewLine + this.controlPrefix + Environment.NewLine);
        this.WriteTrailer();
        this.Output.Write(Environment.NewLine + Environment.NewLine);
        this.Output.Flush();
    }

    /// <summary>
    /// The buffers are written in a fixed order: body, footer, defaults, header, trailer,
    /// paragraph, then style. Because each one goes through its getter, a buffer that was never
    /// filled is created here and written empty. Reordering these calls changes the order of
    /// sections in the output.
    /// </summary>
    private void WriteTrailer()
    {
        this.Output.Write(this.GetBodyBuffer().ToString());
        this.Output.Write(this.GetFooterBuffer().ToString());
        this.Output.Write(this.GetDefaultsBuffer().ToString());
        this.Output.Write(this.GetHeaderBuffer().ToString());
        this.Output.Write(this.GetTrailerBuffer().ToString());
        this.Output.Write(this.GetParagraphBuffer().ToString());

        // The style buffer holds the background and all section content gathered by WriteSections,
        // so the document body always comes after every other buffer.
        this.GetStyleBuffer().WriteTo(this.Output);
    }

    /// <summary>
    /// Builds the defaults block in a temporary buffer, which is disposed at the end of the method.
    /// The block is the default character formatting followed by the default paragraph formatting,
    /// each preceded by the separator sequence.
    /// </summary>
    private void WriteHeader()
    {
        using DocumentDescriber.TextBuffer buffer = new TextBuffer();

        buffer.AppendText(Environment.NewLine + this.controlPrefix + Environment.NewLine + this.controlPrefix + Environment.NewLine);
        buffer.AppendText(this.BuildCharacterStyle(this.document.DefCharFormat));
        buffer.AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
        buffer.AppendText(Environment.NewLine);
        buffer.AppendText(Environment.NewLine + this.controlPrefix + Environment.NewLine + this.controlPrefix + Environment.NewLine);
        // Passes null as the second argument, so the paragraph formatting is built from the
        // document defaults alone.
        buffer.AppendText(this.WriteParagraph(this.document.DefParaFormat, null));
        buffer.AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
        buffer.AppendText(Environment.NewLine);

        // The finished block goes into the defaults buffer, which WriteTrailer writes third, after
        // the body and footer buffers.
        this.GetDefaultsBuffer().AppendText(buffer.ToString());
    }

    /// <summary>
    /// Runs once per section in index order: section properties, then headers, footers and body,
    /// then WriteTrailer2. After that the section's table and section buffers are moved into the
    /// style buffer.
    /// </summary>
    private void WriteSections()
    {
        this.WriteBackground();

        int i = 0,
            count = this.document.Sections.Count;

        for (; i < count; i++)
        {
            Section section;
            // Clears both flags so that state left by the previous section does not carry over.
            this.HasPendingBreak = this.IsFirstSection = false;
            section = this.document.Sections[i];
            this.WriteSectionProperties(section);
            this.WriteSection(section);
            this.WriteTrailer2();
            // The table text is copied before the section text, so within the style buffer each
            // section's table output comes before its body output.
            this.GetStyleBuffer().AppendText(this.GetTableBuffer().ToString());

            // The getter on the line above has just set the field, so this check passes every
            // time. The buffer is then disposed, and the next section starts with an empty one.
            if (this.TableBuffer is not null)
            {
                this.TableBuffer.Dispose();
                this.TableBuffer = null;
            }

            // Appends the section buffer itself rather than its string, then clears it in the same
            // way as the table buffer.
            this.GetStyleBuffer().AppendBuffer(this.GetSectionBuffer());

            if (this.SectionBuffer is not null)
            {
                this.SectionBuffer.Dispose();
                this.SectionBuffer = null;
            }
        }
    }

    /// <summary>
    /// Runs once, before any section, so when a background exists its text is the first thing in
    /// the style buffer.
    /// </summary>
    private void WriteBackground()
    {
        // A document with no background adds nothing to any buffer.
        if (this.document.Background.Type == BackgroundType.NoBackground)
        {
            return;
        }

        using (DocumentDescriber.TextBuffer buffer = new DocumentDescriber.TextBuffer())
        {
            buffer.AppendText(this.controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", 4));
            buffer.AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 4) + this.controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", 4));
            buffer.AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 4) + this.controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", 4));
            buffer.AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 4) + this.controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", 4) + this.controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", 4));
            buffer.AppendText(this.ExportBackground(this.document.Background));
            buffer.AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 4));
            buffer.AppendText(Environment.NewLine);
            // Only the finished text is copied; the temporary buffer is disposed when the using
            // block ends.
            this.GetStyleBuffer().AppendText(buffer.ToString());
        }
    }

    /// <summary>
    /// Headers and footers are written before the body. Every section ends with a newline in the
    /// section buffer.
    /// </summary>
    private void WriteSection(Section section)
    {
        // A section counts as last when it has no next sibling, so the end marker below is left
        // off only for the final section.
        bool isLast = section.NextSibling == null;
        this.WriteHeadersFooters(section.HeadersFooters);
        this.WriteBody(section.Body.Items);

        // Every section except the last gets the extra marker text before its newline.
        if (!isLast)
        {
            this.GetSectionBuffer().AppendText(this.controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", 4));
        }

        this.GetSectionBuffer().AppendText(Environment.NewLine);
    }
}
