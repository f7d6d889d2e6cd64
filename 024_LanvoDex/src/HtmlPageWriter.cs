/*
 * Writes an HTML page through an XmlWriter over a stream, while style property sets go into
 * separate style files in an output directory. StartElement and EndElement keep a stack of frames,
 * each pairing an element with a parent, so closing an element restores the previous current
 * element. Closing a Head element writes a link to the newest style file into that head.
 * BeginStyle, AddStyleProperty and FlushStyle must run in that order on an open start tag;
 * FlushStyle turns the collected properties into a class attribute. The style-file counter on
 * HtmlPageFile is static, so every writer instance shares it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class HtmlPageWriter : IDisposable
{
    private const string Indent = "\t";
    private XmlWriter writer;
    private OpenElement currentElement;
    private readonly Stack elementStack;
    protected static readonly Encoding Utf8Encoding;
    private StyleCollector styleCollector;
    private string outputDirectory;
    private HtmlPageFile pageFile;
    private Stream stream;
    internal string fileNameFormat;
    private readonly int styleBlockSize;

    /// <summary>
    /// The output directory is derived from the file name by PathHelper.adlb.
    /// </summary>
    public HtmlPageWriter(string fileName) : this(fileName, PathHelper.adlb(fileName))
    {
    }

    /// <summary>
    /// FileMode.Create overwrites an existing file; FileShare.Read lets others read it while it is
    /// written. The writer owns the stream and disposes it.
    /// </summary>
    public HtmlPageWriter(string fileName, string outputDirectory) : this(new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read), outputDirectory)
    {
    }

    public HtmlPageWriter(Stream stream, string outputDirectory)
    {
        int key = 7;
        elementStack = new Stack();
        fileNameFormat = PdfNamedAction.b("\u0002", key);
        styleBlockSize = 4096;
        // No XML declaration, UTF-8 without a byte order mark, and ConformanceLevel.Auto, so the
        // output may be a fragment as well as a whole document.
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;
        settings.Encoding = new UTF8Encoding(false);
        settings.ConformanceLevel = ConformanceLevel.Auto;
        this.stream = stream;
        writer = XmlWriter.Create(this.stream, settings);
        this.outputDirectory = outputDirectory;
        if (!Directory.Exists(outputDirectory))
        {
            Directory.CreateDirectory(outputDirectory);
        }

        // This must come after outputDirectory is set, because the first style file's path is
        // built from it.
        CreateStyleFile();
    }

    internal string OutputDirectory()
    {
        return outputDirectory;
    }

    protected OpenElement CurrentElement()
    {
        return currentElement;
    }

    protected void SetCurrentElement(OpenElement element)
    {
        currentElement = element;
    }

    public XmlWriter Writer()
    {
        return writer;
    }

    /// <summary>
    /// Single whitespace characters are kept as normal escaped text. For a run of two or more,
    /// pending text is written first to keep the order, then one raw fragment is written per
    /// whitespace character. For example, "a  b" writes "a", two raw fragments, then "b".
    /// </summary>
    public void WriteText(string value)
    {
        int key = 14;
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < value.Length; i++)
        {
            char ch = value[i];
            if (char.IsWhiteSpace(ch))
            {
                int count = CountWhitespace(value, i);
                if (count == 1)
                {
                    text.Append(ch);
                }
                else
                {
                    writer.WriteString(text.ToString());
                    text.Remove(0, text.Length);
                    // Skips to the last character of the run; the loop's i++ then moves past it.
                    i = i + count - 1;
                    while (count != 0)
                    {
                        // WriteRaw bypasses XmlWriter escaping, so the fragment goes out exactly
                        // as produced.
                        writer.WriteRaw(PdfNamedAction.b("\u0014", key));
                        count--;
                    }
                }
            }
            else
            {
                text.Append(ch);
            }
        }

        if (text.Length != 0)
        {
            writer.WriteString(text.ToString());
        }
    }

    public void WriteFormatted(string format, object arg0)
    {
        writer.WriteString(string.Format(format, arg0));
    }

    public void WriteFormatted(string format, object arg0, object arg1)
    {
        writer.WriteString(string.Format(format, arg0, arg1));
    }

    public void WriteFormatted(string format, object arg0, object arg1, object arg2)
    {
        writer.WriteString(string.Format(format, arg0, arg1, arg2));
    }

    public void WriteFormatted(string format, params object[] args)
    {
        writer.WriteString(string.Format(format, args));
    }

    public void WriteNewLine()
    {
        writer.WriteString(Environment.NewLine);
    }

    public void WriteFormattedLine(string format, object arg0)
    {
        writer.WriteString(string.Format(format, arg0));
        WriteNewLine();
    }

    public void WriteFormattedLine(string format, object arg0, object arg1)
    {
        writer.WriteString(string.Format(format, arg0, arg1));
        WriteNewLine();
    }

    public void WriteFormattedLine(string format, object arg0, object arg1, object arg2)
    {
        writer.WriteString(string.Format(format, arg0, arg1, arg2));
        WriteNewLine();
    }

    public void WriteFormattedLine(string format, params object[] args)
    {
        writer.WriteString(string.Format(format, args));
        WriteNewLine();
    }

    public void WriteLine(string value)
    {
        writer.WriteString(value);
        WriteNewLine();
    }

    public void StartElement(HtmlElementTag tag)
    {
        StartElement(tag, null);
    }

    /// <summary>
    /// When ns is null, the element is written without a namespace. OnElementStarted runs before
    /// the start tag is emitted.
    /// </summary>
    public void StartElement(HtmlElementTag tag, string ns)
    {
        OpenElement element = new OpenElement(tag);
        OnElementStarted(tag);
        if (ns != null)
        {
            writer.WriteStartElement(GetElementName(element), ns);
        }
        else
        {
            writer.WriteStartElement(GetElementName(element));
        }

        SetCurrentElement(element);
        PushElement(CurrentElement());
    }

    /// <summary>
    /// XmlWriter may close an element with no content as a self-closing tag; EndFullElement always
    /// writes a separate end tag.
    /// </summary>
    public void EndElement()
    {
        CloseElement();
        writer.WriteEndElement();
    }

    public void EndFullElement()
    {
        CloseElement();
        writer.WriteFullEndElement();
    }

    /// <summary>
    /// This runs before the end tag is written, so the stylesheet link lands inside the head
    /// element. The Head test reads CurrentElement, so that element must still be the one being
    /// closed.
    /// </summary>
    private void CloseElement()
    {
        ElementFrame frame = PopFrame();
        if (CurrentElement().lzw() == HtmlElementTag.Head)
        {
            WriteStyleSheetLink();
        }

        SetCurrentElement(frame.uwo());
    }

    private void WriteStyleSheetLink()
    {
        int key = 7;
        string directoryName = PathHelper.adkz(outputDirectory);
        // The file number is the shared counter's current value, which names the most recently
        // created style file.
        string href = directoryName + PdfNamedAction.b("\u0002", key) + string.Format(fileNameFormat, HtmlPageFile.abia());
        new ElementBuilder(this).ozg(HtmlElementTag.Link).ozg(HtmlElement.Rel, PdfNamedAction.b("\u0020", key)).ozg(HtmlElement.Type, PdfNamedAction.b("\u0028", key)).ozg(HtmlElement.Href, href).ozh();
    }

    public void WriteAttribute(HtmlElement attribute, string value)
    {
        writer.WriteAttributeString(GetAttributeName(new AttributeName(attribute)), value);
    }

    public void BeginStyle()
    {
        styleCollector = new StyleCollector();
    }

    /// <summary>
    /// Throws InvalidOperationException unless BeginStyle has been called since the last
    /// FlushStyle.
    /// </summary>
    public void AddStyleProperty(HtmlListStyle property, string value)
    {
        int key = 1;
        if (styleCollector == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("\u0032", key));
        }

        styleCollector.jqh(property, value);
    }

    /// <summary>
    /// The previous file's table from abib is carried into the new file, and the old file is
    /// disposed first. The new file is numbered counter+1, and then the counter is raised. A zero
    /// product is replaced by 1: the first file gets 1, the second 4096 with the default block
    /// size.
    /// </summary>
    private void CreateStyleFile()
    {
        Hashtable styles = null;
        if (pageFile != null)
        {
            styles = pageFile.abib();
            ((IDisposable) pageFile).Dispose();
            pageFile = null;
        }

        pageFile = new HtmlPageFile(Path.Combine(outputDirectory, string.Format(fileNameFormat, HtmlPageFile.abia() + 1)));
        if (styles != null)
        {
            pageFile.abia(styles);
        }

        HtmlPageFile file = pageFile;
        file.abhz((HtmlPageFile.abia() * styleBlockSize == 0 ? 1 : HtmlPageFile.abia() * styleBlockSize));
        HtmlPageFile.abia(HtmlPageFile.abia() + 1);
    }

    public void FlushStyle()
    {
        int key = 0;
        if (styleCollector == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("\u003c", key));
        }

        string className;
        // If abia accepts the collector, abhz gives the class name. Otherwise abhy adds it, after
        // a new file is started if needed.
        if (pageFile.abia(styleCollector))
        {
            className = pageFile.abhz(styleCollector);
        }
        else
        {
            // A new file starts when abhy() is an exact multiple of counter × styleBlockSize. With
            // counter 1 that is 4096, 8192 and so on; with counter 2 it is 8192 and its multiples.
            if (pageFile.abhy() % (HtmlPageFile.abia() * styleBlockSize) == 0)
            {
                CreateStyleFile();
            }

            className = pageFile.abhy(styleCollector);
        }

        // XmlWriter accepts attributes only while the start tag is still open, so FlushStyle must
        // come before any content of the element.
        WriteAttribute(HtmlElement.Class, className);
        // Clearing the collector forces a new BeginStyle before the next style.
        styleCollector = null;
    }

    public void WriteStyleEntry(string name, StyleCollector style)
    {
        // Uses the same rollover test as FlushStyle, so named entries also fill the current file
        // and then start a new one.
        if (pageFile.abhy() % (HtmlPageFile.abia() * styleBlockSize) == 0)
        {
            CreateStyleFile();
        }

        pageFile.abia(name, style);
    }

    /// <summary>
    /// Overridable hooks let subclasses change element and attribute names, or react before a start
    /// tag is written.
    /// </summary>
    protected virtual string GetElementName(OpenElement element)
    {
        return element.lzx();
    }

    protected virtual string GetAttributeName(AttributeName attribute)
    {
        return attribute.spl();
    }

    protected virtual void OnElementStarted(HtmlElementTag tag)
    {
    }

    private void PushElement(OpenElement element)
    {
        // For the root element the stack is empty, so its frame's parent is null.
        OpenElement parent = null;
        if (elementStack.Count != 0)
        {
            ElementFrame top = (ElementFrame) elementStack.Peek();
            parent = top.uwn();
        }

        ElementFrame frame = new ElementFrame(element, parent);
        elementStack.Push(frame);
    }

    private ElementFrame PopFrame()
    {
        return (ElementFrame) elementStack.Pop();
    }

    public void Flush()
    {
        writer.Flush();
    }

    /// <summary>
    /// This should be called before disposal so the style file's abhz step runs and the writer is
    /// closed.
    /// </summary>
    public void Finish()
    {
        pageFile.abhz();
        writer.Close();
    }

    /// <summary>
    /// The writer is disposed before the stream so its buffered output reaches the stream first.
    /// XmlWriter.Create leaves the stream open by default, which is why the stream is disposed
    /// separately. Each field is set to null, so a repeated call does nothing.
    /// </summary>
    protected virtual void DisposeResources(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        if (writer != null)
        {
            ((IDisposable) writer).Dispose();
            writer = null;
        }

        if (pageFile != null)
        {
            ((IDisposable) pageFile).Dispose();
            pageFile = null;
        }

        if (stream != null)
        {
            stream.Dispose();
            stream = null;
        }
    }

    /// <summary>
    /// This is an explicit interface implementation, so callers need a using block or an
    /// IDisposable cast.
    /// </summary>
    void IDisposable.Dispose()
    {
        DisposeResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Returns the length of the whitespace run starting at start, or 0 when start is past the end
    /// or at a non-whitespace character.
    /// </summary>
    private static int CountWhitespace(string text, int start)
    {
        int count = 0;
        for (int i = start; i < text.Length && char.IsWhiteSpace(text[i]); i++)
        {
            count++;
        }

        return count;
    }

    static HtmlPageWriter()
    {
        // This shared encoding, with a byte order mark, is separate from the BOM-less encoding
        // given to the XmlWriter.
        Utf8Encoding = Encoding.UTF8;
    }
}
