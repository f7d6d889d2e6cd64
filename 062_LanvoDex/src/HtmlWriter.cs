/*
 * Writes HTML through an XmlWriter over a stream, with no XML declaration, UTF-8 without a byte
 * order mark, and fragments allowed. Each StartElement pushes a TagScope holding the new key and
 * its parent's key, and each EndElement or FullEndElement pops it to restore CurrentTag; closing
 * the head element first emits a stylesheet link. List styles gathered between BeginListBuffer and
 * EndListBuffer are stored once in an ObjectRefWriter over default.css in the output directory and
 * written as a class attribute. Disposal releases the XML writer, the style writer and the stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class HtmlWriter : IDisposable
{
    /// <summary>
    /// Stack of TagScope records, one per open element, with the innermost on top.
    /// </summary>
    private readonly Stack tagStack = new Stack();

    private const string IndentString = "\t";
    private XmlWriter writer;
    private ElementKey currentTag;
    protected static readonly Encoding DefaultEncoding = Encoding.UTF8;
    /// <summary>
    /// Non-null only between BeginListBuffer and EndListBuffer.
    /// </summary>
    private HtmlListStyleSettings listStyle;
    private string outputDirectory;
    private ObjectRefWriter styleWriter;
    private Stream stream;
    internal const string DefaultCssName = "default.css";

    public HtmlWriter(string fileName)
        : this(fileName, Culture.GetOutputFolder(fileName))
    {
    }

    /// <summary>
    /// FileMode.Create truncates an existing file, and FileShare.Read lets other readers open it
    /// while it is being written.
    /// </summary>
    public HtmlWriter(string fileName, string directory)
        : this(new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read), directory)
    {
    }

    public HtmlWriter(Stream output, string directory)
    {
        XmlWriterSettings v = new XmlWriterSettings();
        v.OmitXmlDeclaration = true;
        v.Encoding = new UTF8Encoding(false);
        v.ConformanceLevel = ConformanceLevel.Auto; // Needed for fragments output

        stream = output;
        this.writer = XmlWriter.Create(this.stream, v);
        this.outputDirectory = directory;

        // The directory is created before the style writer opens its file inside it.
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        this.styleWriter = new ObjectRefWriter(Path.Combine(directory, "default.css"));
    }

    protected ElementKey CurrentTag
    {
        get
        {
            return this.currentTag;
        }
        set
        {
            this.currentTag = value;
        }
    }

    public XmlWriter Output
    {
        get
        {
            return this.writer;
        }
    }

    /// <summary>
    /// Ordinary text is escaped, and a single whitespace character is kept as is, but a run of two
    /// or more is replaced, one for one, by the raw string from PdfNamedAction.DecryptString. For
    /// "a   b" the run at index 1 has length 3, so "a" is flushed, index moves to 3, three raw
    /// strings are written, and the loop resumes at "b".
    /// </summary>
    public void WriteText(string text)
    {
        StringBuilder v = new StringBuilder();
        int index = 0;
        while (index < text.Length)
        {
            char ch = text[index];
            if (char.IsWhiteSpace(ch))
            {
                int num2 = CountWhiteSpace(text, index);
                if (num2 != 1)
                {
                    // Pending text goes out first so the order is kept, because WriteRaw skips the
                    // escaping that WriteString applies.
                    this.writer.WriteString(v.ToString());
                    v.Remove(0, v.Length);
                    index += num2 - 1;
                    while (num2 != 0)
                    {
                        this.writer.WriteRaw(PdfNamedAction.DecryptString("", 8));
                        num2--;
                    }
                }
                else
                {
                    v.Append(ch);
                }
            }
            else
            {
                v.Append(ch);
            }
            index++;
        }
        if (v.Length != 0)
        {
            this.writer.WriteString(v.ToString());
        }
    }

    public void WriteFormatted(string format, object arg0)
    {
        this.writer.WriteString(string.Format(format, arg0));
    }

    public void WriteFormatted(string format, object arg0, object arg1)
    {
        this.writer.WriteString(string.Format(format, arg0, arg1));
    }

    public void WriteFormatted(string format, object arg0, object arg1, object arg2)
    {
        this.writer.WriteString(string.Format(format, arg0, arg1, arg2));
    }

    public void WriteFormatted(string format, params object[] args)
    {
        this.writer.WriteString(string.Format(format, args));
    }


    public void WriteLineBreak()
    {
        // The newline is written as escaped text, not as a br element.
        this.writer.WriteString(Environment.NewLine);
    }

    public void WriteFormattedLine(string format, object arg0)
    {
        this.writer.WriteString(string.Format(format, arg0));
        this.WriteLineBreak();
    }
    
    public void WriteFormattedLine(string format, object arg0, object arg1)
    {
        this.writer.WriteString(string.Format(format, arg0, arg1));
        this.WriteLineBreak();
    }
    
    public void WriteFormattedLine(string format, object arg0, object arg1, object arg2)
    {
        this.writer.WriteString(string.Format(format, arg0, arg1, arg2));
        this.WriteLineBreak();
    }
    
    public void WriteFormattedLine(string format, params object[] args)
    {
        this.writer.WriteString(string.Format(format, args));
        this.WriteLineBreak();
    }

    public void WriteTextLine(string text)
    {
        this.writer.WriteString(text);
        this.WriteLineBreak();
    }
    public void StartElement(HtmlElementTag tag)
    {
        this.StartElement(tag, null);
    }

    /// <summary>
    /// OnElementStarting runs before the start tag is written, so an override can still emit
    /// content ahead of it.
    /// </summary>
    public void StartElement(HtmlElementTag tag, string ns)
    {
        ElementKey v = new ElementKey(tag);
        OnElementStarting(tag);
        if (ns != null)
        {
            this.writer.WriteStartElement(this.GetTagName(v), ns);
        }
        else
        {
            this.writer.WriteStartElement(this.GetTagName(v));
        }

        CurrentTag = v;
        PushTag(CurrentTag);
    }

    /// <summary>
    /// Popping first throws InvalidOperationException when no element is open, before anything is
    /// written; WriteEndElement may close an element with no content as a self-closing tag, which
    /// FullEndElement avoids.
    /// </summary>
    public void EndElement()
    {
        this.RestoreParentTag();
        this.writer.WriteEndElement();
    }

    public void FullEndElement()
    {
        this.RestoreParentTag();
        this.writer.WriteFullEndElement();
    }

    private void RestoreParentTag()
    {
        // At this check CurrentTag still holds the element being closed, so the link is written
        // inside head, before its end tag.
        TagScope local = this.PopTag();
        if (this.CurrentTag.GetTag() == HtmlElementTag.Head)
        {
            this.WriteStylesheetLink();
        }
        this.CurrentTag = local.GetParentKey();
    }

    private void WriteStylesheetLink()
    {
        // The href is the last backslash-separated part of the output directory plus .css, so
        // out\report gives report.css.
        string local = this.outputDirectory.Substring(this.outputDirectory.LastIndexOf('\\') + 1) + ".css";

        new HtmlBuilder(this).OpenTag(HtmlElementTag.Link)
        .SetAttribute(HtmlElement.Rel, "stylesheet")
        .SetAttribute(HtmlElement.Type, ".css")
        .SetAttribute(HtmlElement.Href, local)
        .EndElement();
    }

    public void WriteAttribute(HtmlElement attribute, string value)
    {
        this.writer.WriteAttributeString(this.GetAttributeName(new AttributeKey(attribute)), value);
    }

    public void BeginListBuffer()
    {
        this.listStyle = new HtmlListStyleSettings();
    }

    public void AddListStyle(HtmlListStyle style, string value)
    {
        if (this.listStyle == null)
        {
            throw new InvalidOperationException("Begin styling before setting a list style.");
        }

        this.listStyle.SetValue(style, value);
    }

    /// <summary>
    /// Call after BeginListBuffer while a start tag is still open, since the class goes out as an
    /// attribute; a style the style writer already holds is reused under its existing key,
    /// otherwise it is added under a new key.
    /// </summary>
    public void EndListBuffer()
    {
        string local;
        if (this.listStyle == null)
        {
            throw new InvalidOperationException("Begin styling before ending it.");
        }

        if (this.styleWriter.Contains(this.listStyle))
        {
            local = this.styleWriter.FindKey(this.listStyle);
        }
        else
        {
            local = this.styleWriter.AddObject(this.listStyle);
        }
        this.WriteAttribute(HtmlElement.Class, local);

        this.listStyle = null;
    }

    public void RegisterListStyles(string key, HtmlListStyleSettings settings)
    {
        this.styleWriter.AddObjectWithKey(key, settings);
    }

    protected virtual string GetTagName(ElementKey key)
    {
        return key.GetName();
    }

    protected virtual string GetAttributeName(AttributeKey key)
    {
        return key.GetName();
    }

    protected virtual void OnElementStarting(HtmlElementTag tag)
    {
        // does nothing in parent
    }

    /// <summary>
    /// The parent key is the key of the scope on top, or null for the outermost element.
    /// </summary>
    private void PushTag(ElementKey key)
    {
        ElementKey local;
        if (this.tagStack.Count == 0)
        {
            local = null;
        }
        else
        {
            local = ((TagScope)this.tagStack.Peek()).GetKey();
        }
        TagScope scope = new TagScope(key, local);
        this.tagStack.Push(scope);
    }

    private TagScope PopTag()
    {
        return (TagScope)this.tagStack.Pop();
    }

    public void Flush()
    {
        this.writer.Flush();
    }

    /// <summary>
    /// The style writer is closed before the XML writer; the underlying stream stays open because
    /// CloseOutput is not set, so disposal is still needed to release it.
    /// </summary>
    public void Close()
    {
        this.styleWriter.Close();
        this.writer.Close();
    }

    /// <summary>
    /// Each resource is set to null after disposal, so a second call does nothing.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            if (this.writer != null)
            {
                ((IDisposable)this.writer).Dispose();
                this.writer = null;
            }
            if (this.styleWriter != null)
            {
                ((IDisposable)this.styleWriter).Dispose();
                this.styleWriter = null;
            }
            if (this.stream != null)
            {
                this.stream.Dispose();
                this.stream = null;
            }
        }
    }

    /// <summary>
    /// The method is implemented explicitly, so callers reach it through IDisposable or a using
    /// statement.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.DisposeCore(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Counts consecutive whitespace characters from start; WriteText calls it only at a whitespace
    /// character, so the result is at least 1.
    /// </summary>
    private static int CountWhiteSpace(string text, int start)
    {
        int num = 0;
        int i = start;
        while (i < text.Length && char.IsWhiteSpace(text[i]))
        {
            num++;
            i++;
        }

        return num;
    }
}
