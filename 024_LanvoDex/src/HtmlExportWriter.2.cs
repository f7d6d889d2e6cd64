/*
 * Writes HTML markup through an XmlWriter on a stream, with a stack of open elements: each
 * StartElement pushes an entry, and each EndElement or EndFullElement pops one, sets the current
 * element from the popped entry, and first writes a shortcut-icon link when the element being
 * closed is the head. Text from WriteText has each run of two or more whitespace characters
 * replaced by the same number of non-breaking space entities. List style values are gathered
 * between BeginListStyles and EndListStyles and passed to an ExportContext, which returns the
 * class name written as the class attribute. The context is swapped for a new one when its counter
 * lands on a multiple of 4096 times a static counter. Dispose releases the XmlWriter, the context
 * and the stream.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Security;
using System.Collections.Generic;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class HtmlExportWriter : IDisposable
{
    private const string indentChar = "\t";

    private XmlWriter xmlWriter;

    private TagElement currentElement;

    private readonly Stack elementStack;

    protected static readonly Encoding encoding;

    private ListStyleCollector listStyles;

    private string outputDirectory;

    private ExportContext context;

    private Stream stream;

    internal string pageFileFormat = "img{0}";

    private readonly int pageSize = 4096;

    /// <summary>
    /// The directory comes from PathUtil.adfb applied to the same file name.
    /// </summary>
    public HtmlExportWriter(string fileName) : this(fileName, PathUtil.adfb(fileName))
    { }

    /// <summary>
    /// FileMode.Create truncates any existing file, and FileShare.Read lets other readers open it
    /// while it is being written.
    /// </summary>
    public HtmlExportWriter(string fileName, string directory)
            : this(new FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read), directory) { }
    public HtmlExportWriter(Stream output, string directory)
    {
        this.elementStack = new Stack();
        XmlWriterSettings settings = new XmlWriterSettings();
        // A parameterless UTF8Encoding writes no byte order mark, and Auto conformance lets the
        // writer emit a fragment as well as a whole document.
        settings.OmitXmlDeclaration = true; settings.Encoding = new UTF8Encoding(); settings.ConformanceLevel = ConformanceLevel.Auto;
        this.stream = output;
        this.xmlWriter = XmlWriter.Create(this.stream, settings);
        this.outputDirectory = directory;
        // CreateDirectory also creates any missing parent directories.
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        // A context is created here so that EndListStyles, WritePageStyle and CloseWriter always
        // have one to use.
        this.StartNewContext();
    }

    internal string GetOutputDirectory() { return this.outputDirectory; }

    protected TagElement GetCurrentElement()
    {
        return this.currentElement;
    }
    protected void SetCurrentElement(TagElement element)
    {
        this.currentElement = element;
    }

    public XmlWriter GetWriter()
    {
        return this.xmlWriter;
    }
    /// <summary>
    /// Example: "a  b" writes "a", then two &amp;nbsp; entities, then "b", while "a b" is written
    /// unchanged because a single whitespace character is kept.
    /// </summary>
    public void WriteText(string text)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (char.IsWhiteSpace(ch))
            {
                int count = CountWhitespace(text, i);
                if (count == 1)
                {
                    builder.Append(ch);
                    continue;
                }
                // Buffered text is flushed through WriteString, which escapes it, before the raw
                // entities, so the output keeps the original order.
                this.xmlWriter.WriteString(builder.ToString());
                builder.Remove(0, builder.Length);
                // Skips the rest of the run; with the loop's own increment, i ends up on the first
                // character after the whitespace.
                i += count - 1;
                while (count != 0)
                {
                    this.xmlWriter.WriteRaw("&nbsp;");
                    count--;
                }
                continue;
            }
            builder.Append(ch);
        }
        if (builder.Length > 0)
        {
            this.xmlWriter.WriteString(builder.ToString());
        }
    }
    /// <summary>
    /// The formatted result goes through WriteString, so markup characters in it are escaped rather
    /// than written as tags.
    /// </summary>
    public void WriteFormat(string format, object arg0)
    {
        this.xmlWriter.WriteString(string.Format(format, arg0));
    }
    public void WriteFormat(string format, object arg0, object arg1)
    {
        this.xmlWriter.WriteString(string.Format(format, arg0, arg1));
    }

    public void WriteFormat(string format, object arg0, object arg1, object arg2)
    {
        this.xmlWriter.WriteString(string.Format(format, arg0, arg1, arg2));
    }

    public void WriteFormat(string format, params object[] args)
    {
        this.xmlWriter.WriteString(string.Format(format, args));
    }

    /// <summary>
    /// Writes Environment.NewLine as escaped text, not as a br element.
    /// </summary>
    public void WriteLine()
    {
        this.xmlWriter.WriteString(Environment.NewLine);
    }

    public void WriteFormatLine(string format, object arg0)
    {
        this.xmlWriter.WriteString(string.Format(format, arg0));
        this.WriteLine();
    }

    public void WriteFormatLine(string format, object arg0, object arg1)
    {
        this.xmlWriter.WriteString(string.Format(format, arg0, arg1));
        this.WriteLine();
    }

    public void WriteFormatLine(string format, object arg0, object arg1, object arg2)
    {
        this.xmlWriter.WriteString(string.Format(format, arg0, arg1, arg2));
        this.WriteLine();
    }

    public void WriteFormatLine(string format, params object[] args)
    {
        this.xmlWriter.WriteString(string.Format(format, args));
        this.WriteLine();
    }

    public void WriteTextLine(string text)
    {
        this.xmlWriter.WriteString(text);
        this.WriteLine();
    }
    public void StartElement(HtmlElementTag tag)
    {
        this.StartElement(tag, null);
    }

    /// <summary>
    /// The element is pushed after WriteStartElement, so OnStartElement runs before any markup for
    /// the tag is written.
    /// </summary>
    public void StartElement(HtmlElementTag tag, string ns)
    {
        TagElement element = new TagElement(tag);
        this.OnStartElement(tag);
        if (ns != null)
        {
            this.xmlWriter.WriteStartElement(this.GetTagName(element), ns);
        }
        else
        {
            this.xmlWriter.WriteStartElement(this.GetTagName(element));
        }
        this.SetCurrentElement(element);
        this.PushElement(this.GetCurrentElement());
    }
    public void EndElement()
    {
        this.CloseElement();
        this.xmlWriter.WriteEndElement();
    }

    public void EndFullElement()
    {
        this.CloseElement();
        this.xmlWriter.WriteFullEndElement();
    }

    /// <summary>
    /// The check reads the current element before it is replaced, so the link is written inside the
    /// head just before its end tag.
    /// </summary>
    private void CloseElement()
    {
        OpenElement open = this.PopElement();
        if (this.GetCurrentElement().lvq() == HtmlElementTag.Head)
        {
            this.WriteHeadLink();
        }
        this.SetCurrentElement(open.usp());
    }

    private void WriteHeadLink()
    {
        string directory = PathUtil.adez(this.outputDirectory);
        // Example: with the default "img{0}" and a counter of 3, href is the directory followed by
        // "favicon.icoimg3".
        string href = directory + "favicon.ico" + string.Format(this.pageFileFormat, ExportContext.abca());
        new HtmlWriter(this).ovc(HtmlElementTag.Link).ovc(HtmlElement.Rel, "shortcut icon").ovc(HtmlElement.Type, "image/x-icon").ovc(HtmlElement.Href, href).ovd();
    }

    public void WriteAttribute(HtmlElement attribute, string value)
    {
        this.xmlWriter.WriteAttributeString(this.GetAttributeName(new AttributeName(attribute)), value);
    }

    public void BeginListStyles()
    {
        this.listStyles = new ListStyleCollector();
    }

    /// <summary>
    /// AddListStyle only works between BeginListStyles and EndListStyles; otherwise it throws
    /// InvalidOperationException.
    /// </summary>
    public void AddListStyle(HtmlListStyle style, string value)
    {
        if (this.listStyles == null)
        {
            throw new InvalidOperationException("不能填充为空的图片列表，首先需要调用BeginListStyles()方法开始填充图片列表。");
        }
        this.listStyles.jmg(style, value);
    }

    /// <summary>
    /// Styles from the old context are taken before it is disposed, so they carry over into the new
    /// one.
    /// </summary>
    private void StartNewContext()
    {
        Hashtable styles = null;
        if (this.context != null)
        {
            styles = this.context.abcb();
            this.context.Dispose();
            this.context = null;
        }
        // The file name uses the counter plus one, for example "img1" when the counter is 0.
        this.context = new ExportContext(Path.Combine(this.outputDirectory, string.Format(this.pageFileFormat, ExportContext.abca() + 1)));
        if (styles != null)
        {
            this.context.abca(styles);
        }
        // Example: a counter of 0 gives 1, because 0 times 4096 is zero, and a counter of 2 gives
        // 8192.
        this.context.abbz((ExportContext.abca() * this.pageSize != 0) ? ExportContext.abca() * this.pageSize : 1);
        // The counter is read and set through static calls, so it is shared by every writer
        // instance rather than held per writer.
        ExportContext.abca(ExportContext.abca() + 1);
    }

    public void EndListStyles()
    {
        if (this.listStyles == null)
        {
            throw new InvalidOperationException("列表样式为空，首先需要调用BeginListStyles()方法开始填充列表样式。");
        }
        string className;
        // If the context accepts the collected styles, their class name comes from abbz; otherwise
        // a new context may be started before abby adds them.
        if (this.context.abca(this.listStyles))
        {
            className = this.context.abbz(this.listStyles);
        }
        else
        {
            // After construction the static counter is at least 1, so the divisor here is a
            // nonzero multiple of 4096.
            if (this.context.abby() % (ExportContext.abca() * pageSize) == 0)
            {
                this.StartNewContext();
            }
            className = this.context.abby(this.listStyles);
        }
        this.WriteAttribute(HtmlElement.Class, className);
        // Clearing the collector makes a later AddListStyle without a new BeginListStyles throw.
        this.listStyles = null;
    }

    public void WritePageStyle(string name, ListStyleCollector styles)
    {
        if (this.context.abby() % (ExportContext.abca() * pageSize) == 0)
        {
            this.StartNewContext();
        }
        this.context.abca(name, styles);
    }

    /// <summary>
    /// Subclasses can override this to change the element names written.
    /// </summary>
    protected virtual string GetTagName(TagElement element)
    {
        return element.lvr();
    }

    protected virtual string GetAttributeName(AttributeName attribute)
    {
        return attribute.sll();
    }

    protected virtual void OnStartElement(HtmlElementTag tag)
    {
    }

    /// <summary>
    /// The first element pushed gets a null parent; later ones get the value that the top entry
    /// returns from uso.
    /// </summary>
    private void PushElement(TagElement element)
    {
        OpenElement top = null;
        TagElement parent = null;
        if (this.elementStack.Count != 0)
        {
            top = (OpenElement)this.elementStack.Peek();
            parent = top.uso();
        }
        OpenElement open = new OpenElement(element, parent);
        this.elementStack.Push(open);
    }

    private OpenElement PopElement()
    {
        return (OpenElement)this.elementStack.Pop();
    }

    public void Flush()
    {
        this.xmlWriter.Flush();
    }

    public void CloseWriter()
    {
        // The context call runs before the XmlWriter closes. Because CloseOutput is left at its
        // default of false, the stream stays open until Dispose.
        this.context.abbz();
        this.xmlWriter.Close();

    }

    /// <summary>
    /// Each resource is set to null after disposal, so calling this again does nothing. With
    /// disposing false it does nothing at all.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (disposing)
        {
            if (this.xmlWriter != null)
            {
                ((IDisposable)this.xmlWriter).Dispose();
                this.xmlWriter = null;
            }
            if (this.context != null)
            {
                this.context.Dispose(); this.context = null;
            }
            if (this.stream != null)
            {
                this.stream.Dispose();
                this.stream = null;
            }
        }
    }

    void IDisposable.Dispose()
    {
        this.ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Counts consecutive whitespace characters from start up to the end of the string. WriteText
    /// calls it only on a whitespace character, so the result there is at least 1.
    /// </summary>
    private static int CountWhitespace(string text, int start)
    {
        int count = 0;
        int index = start;
        while (index < text.Length && char.IsWhiteSpace(text[index]))
        {
            count++;
            index++;
        }
        return count;
    }

    static HtmlExportWriter()
    {
        encoding = Encoding.UTF8;
    }
}
