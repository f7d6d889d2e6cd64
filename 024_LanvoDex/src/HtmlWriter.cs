/*
 * Writes HTML markup to a file or stream through an XmlWriter and keeps CSS-related data in
 * separate style files placed in an output folder. Start and end calls must be balanced:
 * StartElement pushes a frame onto elementStack and EndElement or EndFullElement pops it and
 * restores currentElement from the popped frame. When a Head element is closed, a stylesheet link
 * is written inside it first. List-style calls follow the order BeginList, AddListItem any number
 * of times, then EndList, which turns the accumulated style into a class attribute on the open
 * element and may roll over to a new style file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class HtmlWriter : IDisposable
{
    // Fields
    private const string Tab = "\t";

    private XmlWriter writer;
    private HtmlTagInfo currentElement;

    private readonly Stack elementStack;

    protected static readonly Encoding encoding;

    private sprᾮ listStyle;

    private string outputFolder;
    private OutputFile styleFile;

    private Stream stream;
    internal string fileNameFormat;

    private readonly int styleFileCapacity;

    internal string GetOutputFolder()
    {
        return outputFolder;
    }

    protected HtmlTagInfo GetCurrentElement()
    {
        return currentElement;
    }

    protected void SetCurrentElement(HtmlTagInfo element)
    {
        currentElement = element;
    }

    public XmlWriter GetWriter()
    {
        return writer;
    }

    /// <summary>
    /// Single whitespace characters are kept, but a run of two or more is replaced by one raw tab
    /// per character, after the pending text is flushed. For "a  b" the output is "a", two tabs,
    /// then "b". Empty input writes nothing.
    /// </summary>
    public void WriteText(string text)
    {
        if (text.Length != 0)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (char.IsWhiteSpace(ch))
                {
                    int length = CountWhiteSpace(text, i);
                    if (length == 1)
                    {
                        builder.Append(ch);
                    }
                    else
                    {
                        // Pending text must be written before the raw tabs so that the output
                        // keeps the original order.
                        this.writer.WriteString(builder.ToString());
                        builder.Remove(0, builder.Length);
                        // Skips the rest of the run; the loop's own increment moves past its last
                        // character.
                        i += length - 1;
                        while (length != 0)
                        {
                            // WriteRaw is used so that the tabs are written as they are rather
                            // than passed through text escaping.
                            this.writer.WriteRaw("\t");
                            length--;
                        }
                    }
                }
                else
                {
                    builder.Append(ch);
                }
            }
            if (builder.Length > 0)
            {
                this.writer.WriteString(builder.ToString());
            }
        }
    }

    // Methods
    public HtmlWriter(string path) : this(path, FileHelper.ᜁ(path))
    {
    }

    /// <summary>
    /// FileMode.Create truncates any existing file, and FileShare.Read lets other readers open it
    /// while it is being written.
    /// </summary>
    public HtmlWriter(string path, string folder) : this(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read), folder)
    {
    }

    public HtmlWriter(Stream output, string folder)
    {
        this.elementStack = new Stack();
        // Counts the backslashes in folder and puts that count in front of a literal {0}
        // placeholder for later formatting. For example, "out\\doc" gives "1_{0}.jpeg".
        this.fileNameFormat = string.Format("{0}_{{0}}.jpeg", folder.Split('\\').Length - 1);
        this.styleFileCapacity = 0x1000;

        // No XML declaration, UTF-8 without a byte order mark, and Auto conformance, so fragments
        // as well as whole documents can be written.
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;
        settings.Encoding = new UTF8Encoding(false);
        settings.ConformanceLevel = ConformanceLevel.Auto;

        this.stream = output;
        this.writer = XmlWriter.Create(this.stream, settings);
        this.outputFolder = folder;
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        // This must run last because it builds the style file path from outputFolder and
        // fileNameFormat.
        this.CreateStyleFile();
    }

    /// <summary>
    /// All WriteFormatted overloads go through WriteString, so markup characters in the result are
    /// escaped.
    /// </summary>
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

    public void WriteLine()
    {
        this.writer.WriteString(Environment.NewLine);
    }

    public void WriteFormattedLine(string format, object arg0)
    {
        this.writer.WriteString(string.Format(format, arg0));
        this.WriteLine();
    }

    public void WriteFormattedLine(string format, object arg0, object arg1)
    {
        this.writer.WriteString(string.Format(format, arg0, arg1));
        this.WriteLine();
    }

    public void WriteFormattedLine(string format, object arg0, object arg1, object arg2)
    {
        this.writer.WriteString(string.Format(format, arg0, arg1, arg2));
        this.WriteLine();
    }

    public void WriteFormattedLine(string format, params object[] args)
    {
        this.writer.WriteString(string.Format(format, args));
        this.WriteLine();
    }

    public void WriteTextLine(string text)
    {
        this.writer.WriteString(text);
        this.WriteLine();
    }

    public void StartElement(HtmlElementTag tag)
    {
        this.StartElement(tag, null);
    }

    /// <summary>
    /// OnStartElement runs before the start tag is written. A null ns selects the overload without
    /// a namespace.
    /// </summary>
    public void StartElement(HtmlElementTag tag, string ns)
    {
        HtmlTagInfo info = new HtmlTagInfo(tag);
        this.OnStartElement(tag);
        if (ns == null)
        {
            this.writer.WriteStartElement(this.GetElementName(info));
        }
        else
        {
            this.writer.WriteStartElement(this.GetElementName(info), ns);
        }
        this.SetCurrentElement(info);
        this.PushElement(this.GetCurrentElement());
    }

    /// <summary>
    /// WriteEndElement may close an empty element with a short self-closing tag; EndFullElement
    /// always writes a separate end tag.
    /// </summary>
    public void EndElement()
    {
        this.PopElement();
        this.writer.WriteEndElement();
    }

    public void EndFullElement()
    {
        this.PopElement();
        this.writer.WriteFullEndElement();
    }

    /// <summary>
    /// Runs before the end tag is written, so the stylesheet link ends up as the last child of the
    /// head.
    /// </summary>
    private void PopElement()
    {
        if (this.GetCurrentElement().Tag() == HtmlElementTag.Head)
        {
            this.WriteStyleLink();
        }
        ElementFrame frame = this.PopFrame();
        this.SetCurrentElement(frame.ᜀ());
    }

    private void WriteStyleLink()
    {
        string fileName = FileHelper.ᜀ(this.outputFolder);
        // The index comes from the current OutputFile.ᜀ() value, which CreateStyleFile sets to the
        // index of the file it just created. For example, "1_{0}.jpeg" with 2 gives "1_2.jpeg".
        string href = fileName + ".css" + string.Format(this.fileNameFormat, OutputFile.ᜀ());
        new HtmlBuilder(this).OpenTag(HtmlElementTag.Link).SetAttribute(HtmlElement.Rel, "stylesheet").SetAttribute(HtmlElement.Type, "text/css").SetAttribute(HtmlElement.Href, href).EndElement();
    }


    /// <summary>
    /// XmlWriter only accepts this while a start tag is still open, that is, before any content has
    /// been written to the element.
    /// </summary>
    public void WriteAttribute(HtmlElement attribute, string value)
    {
        this.writer.WriteAttributeString(this.GetAttributeName(new AttributeName(attribute)), value);
    }

    public void BeginList()
    {
        this.listStyle = new sprᾮ();
    }

    /// <summary>
    /// Throws unless BeginList has been called since the last EndList.
    /// </summary>
    public void AddListItem(HtmlListStyle style, string value)
    {
        if (this.listStyle == null)
        {
            throw new InvalidOperationException("No list style has been started.");
        }
        this.listStyle.ᜁ(style, value);
    }

    /// <summary>
    /// The table taken from the old style file is copied into the new one, and the old file is
    /// disposed before the new one opens. The file is named with the counter plus one, the capacity
    /// is the counter times 4096, and then the counter is incremented. Starting from 0, the first
    /// call creates index 1 with capacity 1 (the zero capacity is raised to 1), and the next call
    /// creates index 2 with capacity 4096.
    /// </summary>
    private void CreateStyleFile()
    {
        Hashtable cssTable = null;

        if (styleFile != null)
        {
            cssTable = styleFile.ᜄ();
            ((IDisposable)styleFile).Dispose();
            styleFile = null;
        }

        styleFile = new OutputFile(Path.Combine(outputFolder, string.Format(fileNameFormat, OutputFile.ᜀ() + 1)));

        if (cssTable != null)
        {
            styleFile.ᜀ(cssTable);
        }

        int capacity = OutputFile.ᜀ() * styleFileCapacity;
        if (capacity == 0)
        {
            capacity = 1;
        }
        styleFile.ᜁ(capacity);
        OutputFile.ᜀ(OutputFile.ᜀ() + 1);
    }

    public void EndList()
    {
        if (this.listStyle == null)
        {
            throw new InvalidOperationException("No list style has been started.");
        }
        string attributeValue;
        // If styleFile.ᜀ accepts the current list style, the value from ᜁ is reused and no new
        // file is considered.
        if (this.styleFile.ᜀ(this.listStyle))
        {
            attributeValue = this.styleFile.ᜁ(this.listStyle);
        }
        else
        {
            // Rolls over to a new style file whenever styleFile.ᜂ() is an exact multiple of
            // OutputFile.ᜀ() times 4096, for example at 8192 when that value is 2.
            if (this.styleFile.ᜂ() % (OutputFile.ᜀ() * this.styleFileCapacity) == 0)
            {
                this.CreateStyleFile();
            }
            attributeValue = this.styleFile.ᜂ(this.listStyle);
        }
        this.WriteAttribute(HtmlElement.Class, attributeValue);
        // Clearing the list style means that a second EndList without a new BeginList throws.
        this.listStyle = null;
    }

    /// <summary>
    /// Uses the same rollover check as EndList before it records the named entry.
    /// </summary>
    public void WriteListEntry(string name, sprᾮ style)
    {
        if (this.styleFile.ᜂ() % (OutputFile.ᜀ() * this.styleFileCapacity) == 0)
        {
            this.CreateStyleFile();
        }
        this.styleFile.ᜀ(name, style);
    }

    /// <summary>
    /// These virtual hooks let a subclass change the element and attribute names that are written.
    /// </summary>
    protected virtual string GetElementName(HtmlTagInfo info)
    {
        return info.Name();
    }

    protected virtual string GetAttributeName(AttributeName attribute)
    {
        return attribute.ᜁ();
    }

    protected virtual void OnStartElement(HtmlElementTag tag)
    {
    }

    /// <summary>
    /// The new frame takes its parent from the current top frame; for the outermost element the
    /// parent is null.
    /// </summary>
    private void PushElement(HtmlTagInfo element)
    {
        ElementFrame frame;
        HtmlTagInfo parent = null;
        if (this.elementStack.Count > 0)
        {
            frame = (ElementFrame)this.elementStack.Peek();
            parent = frame.ᜁ();
        }
        ElementFrame item = new ElementFrame(element, parent);
        this.elementStack.Push(item);
    }

    private ElementFrame PopFrame()
    {
        return (ElementFrame)this.elementStack.Pop();
    }

    public void Flush()
    {
        this.writer.Flush();
    }

    /// <summary>
    /// Close leaves the fields set, so a later Dispose still releases the style file and the
    /// underlying stream.
    /// </summary>
    public void Close()
    {
        this.styleFile.ᜁ();
        this.writer.Close();
    }

    /// <summary>
    /// The writer is disposed before the stream so its buffered output reaches the stream first.
    /// Each field is then set to null, so repeated calls do nothing. The stream is disposed
    /// separately because XmlWriter.Create does not close the output stream by default.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (!disposing)
        {
            return;
        }
        if (this.writer != null)
        {
            ((IDisposable)this.writer).Dispose();
            this.writer = null;
        }
        if (this.styleFile != null)
        {
            ((IDisposable)this.styleFile).Dispose();
            this.styleFile = null;
        }
        if (this.stream != null)
        {
            this.stream.Dispose();
            this.stream = null;
        }
    }

    void IDisposable.Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Counts the consecutive whitespace characters starting at start. WriteText calls it only on a
    /// whitespace character, so the result there is at least 1.
    /// </summary>
    private static int CountWhiteSpace(string text, int start)
    {
        int num = 0;
        for (int i = start; i < text.Length; i++)
        {
            if (!char.IsWhiteSpace(text[i]))
            {
                break;
            }
            num++;
        }
        return num;
    }

    static HtmlWriter()
    {
        // Encoding.UTF8 emits a byte order mark, unlike the UTF8Encoding(false) that the
        // constructor passes to the XmlWriter.
        encoding = Encoding.UTF8;
    }
}
