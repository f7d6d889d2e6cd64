using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Xml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

/// <summary>
/// Writes HTML through an XmlWriter and saves CSS class styles to a series of page files in an
/// output directory. Open elements are tracked on a stack, so the stylesheet link can be written
/// when the head element closes.
/// </summary>
internal class NameFormatter : IDisposable
{
	private const string Tab = "\t";

	private XmlWriter writer;

	private ObjectName currentElement;

	/// <summary>
	/// Holds one ElementFrame for each open element. PopElement takes the top frame and uses it to
	/// restore the current element.
	/// </summary>
	private readonly Stack elementStack = new Stack();


	protected static readonly Encoding Utf8Encoding = Encoding.UTF8;

	private HtmlListStyleMap classStyle;

	private string outputDirectory;

	private PageFile pageFile;

	private Stream stream;


	/// <summary>
	/// Format string for page file names. OpenNextPageFile and WriteStyleSheetLink fill it with a
	/// page number through string.Format.
	/// </summary>
	internal string PageFileNameFormat = HtmlElement.uwk.jmg(0);

	/// <summary>
	/// Multiplied by the static PageFile.abul() counter. The result is each new file's capacity and
	/// the count at which WriteClassAttribute and SaveClassStyles move to the next file.
	/// </summary>
	private readonly int stylesPerFile = 4096;


	/// <summary>
	/// The style directory name comes from the output path through
	/// FormatHelper.ReplaceLastUnderscore.
	/// </summary>
	public NameFormatter(string A_0)
		: this(A_0, FormatHelper.ReplaceLastUnderscore(A_0))
	{
	}

	/// <summary>
	/// FileMode.Create truncates an existing file, and FileShare.Read lets other readers open it
	/// while this writer holds it.
	/// </summary>
	public NameFormatter(string A_0, string A_1)
		: this(new FileStream(A_0, FileMode.Create, FileAccess.Write, FileShare.Read), A_1)
	{
	}

	public NameFormatter(Stream A_0, string A_1)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.OmitXmlDeclaration = true;
		// UTF8Encoding(false) writes no byte-order mark, and ConformanceLevel.Auto allows
		// fragments as well as whole documents.
		xmlWriterSettings.Encoding = new UTF8Encoding(false);
		xmlWriterSettings.ConformanceLevel = ConformanceLevel.Auto;
		stream = A_0;
		writer = XmlWriter.Create(stream, xmlWriterSettings);
		outputDirectory = A_1;
		// The directory must exist before OpenNextPageFile creates the first page file inside it.
		if (!Directory.Exists(A_1))
		{
			Directory.CreateDirectory(A_1);
		}
		OpenNextPageFile();
	}

	internal string OutputDirectory()
	{
		return outputDirectory;
	}

	protected ObjectName CurrentElement()
	{
		return currentElement;
	}

	protected void SetCurrentElement(ObjectName A_0)
	{
		currentElement = A_0;
	}

	public XmlWriter Writer()
	{
		return writer;
	}

	/// <summary>
	/// Each run of two or more whitespace characters becomes the same number of raw tabs, while a
	/// single whitespace character is kept. For example, "a  b" writes "a", then two tabs, then
	/// "b". Any whitespace in such a run becomes a tab, newlines included.
	/// </summary>
	public void WriteText(string A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;

		while (i < A_0.Length)
		{
			char c = A_0[i];

			if (char.IsWhiteSpace(c))
			{
				int count = CountWhiteSpace(A_0, i);
				if (count != 1)
				{
					writer.WriteString(stringBuilder.ToString());
					stringBuilder.Remove(0, stringBuilder.Length);
					// Moves i to the last character of the run, and the i++ below steps past it.
					i += count - 1;
					while (count != 0)
					{
						// WriteRaw skips escaping, and the text gathered so far is written first
						// so the order of the output is kept.
						writer.WriteRaw("\t");
						count--;
					}
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
			else
			{
				stringBuilder.Append(c);
			}
			i++;
		}

		if (stringBuilder.Length != 0)
		{
			writer.WriteString(stringBuilder.ToString());
		}
	}

	public void Write(string A_0, object A_1)
	{
		writer.WriteString(string.Format(A_0, A_1));
	}

	public void Write(string A_0, object A_1, object A_2)
	{
		writer.WriteString(string.Format(A_0, A_1, A_2));
	}

	public void Write(string A_0, object A_1, object A_2, object A_3)
	{
		writer.WriteString(string.Format(A_0, A_1, A_2, A_3));
	}

	public void Write(string A_0, params object[] A_1)
	{
		writer.WriteString(string.Format(A_0, A_1));
	}

	public void WriteNewLine()
	{
		writer.WriteString(Environment.NewLine);
	}

	public void WriteLine(string A_0, object A_1)
	{
		writer.WriteString(string.Format(A_0, A_1));
		WriteNewLine();
	}

	public void WriteLine(string A_0, object A_1, object A_2)
	{
		writer.WriteString(string.Format(A_0, A_1, A_2));
		WriteNewLine();
	}

	public void WriteLine(string A_0, object A_1, object A_2, object A_3)
	{
		writer.WriteString(string.Format(A_0, A_1, A_2, A_3));
		WriteNewLine();
	}

	public void WriteLine(string A_0, params object[] A_1)
	{
		writer.WriteString(string.Format(A_0, A_1));
		WriteNewLine();
	}

	public void WriteLine(string A_0)
	{
		writer.WriteString(A_0);
		WriteNewLine();
	}

	public void StartElement(HtmlElementTag A_0)
	{
		StartElement(A_0, null);
	}

	public void StartElement(HtmlElementTag A_0, string A_1)
	{
		ObjectName objectName = new ObjectName(A_0);


		// The subclass hook runs before the start tag is written. A non-null A_1 is passed to the
		// writer as the namespace.
		OnStartElement(A_0);
		if (A_1 != null)
		{
			writer.WriteStartElement(GetTagName(objectName), A_1);
		}
		else
		{
			writer.WriteStartElement(GetTagName(objectName));
		}
		SetCurrentElement(objectName);
		PushElement(CurrentElement());
	}

	public void EndElement()
	{
		PopElement();
		writer.WriteEndElement();
	}

	public void FullEndElement()
	{
		PopElement();
		writer.WriteFullEndElement();
	}

	private void PopElement()
	{
		ElementFrame elementFrame = PopFrame();
		// EndElement calls this before writing the end tag, so a link written here ends up inside
		// head.
		if (CurrentElement().mnk() == HtmlElementTag.Head)
		{
			WriteStyleSheetLink();
		}
		SetCurrentElement(elementFrame.vky());
	}

	private void WriteStyleSheetLink()
	{
        string arg = FormatHelper.GetFileName(outputDirectory);
        // OpenNextPageFile names its file with the counter plus one and then raises the counter to
        // that number. The href therefore points to the page file opened last: a counter of 0
        // gives file 1 and then a counter of 1.
        string href = arg + "/" + string.Format(PageFileNameFormat, PageFile.abul());
		new HtmlTagBuilder(this).pmz(HtmlElementTag.Link).pmz(HtmlElement.Rel, "stylesheet").pmz(HtmlElement.Type, "text/css").pmz(HtmlElement.Href, href).pna();
	}

	public void WriteAttribute(HtmlElement A_0, string A_1)
	{
		writer.WriteAttributeString(GetAttributeName(new TextName(A_0)), A_1);
	}

	public void BeginClassStyles()
	{
		classStyle = new HtmlListStyleMap();
	}

	public void AddClassStyle(HtmlListStyle A_0, string A_1)
	{
		if (classStyle == null)
		{
            throw new InvalidOperationException("The beginning or erasing of CSS style is misused. Ensure that method BeginStyleCollection called before.");
		}
		classStyle.SetStyle(A_0, A_1);
	}

	private void OpenNextPageFile()
	{
		Hashtable hashtable = null;
		// The old file's hashtable is handed to the new one before the old file is disposed.
		if (pageFile != null)
		{
			hashtable = pageFile.abum();
			((IDisposable)pageFile).Dispose();
			pageFile = null;
		}
		pageFile = new PageFile(Path.Combine(outputDirectory, string.Format(PageFileNameFormat, PageFile.abul() + 1)));
		if (hashtable != null)
		{
			pageFile.abul(hashtable);
		}
		// The capacity is computed before the counter rises. The first file gets 0 × 4096, raised
		// to 1, and the second gets 1 × 4096 = 4096.
		int capacity = PageFile.abul() * stylesPerFile;
		if (capacity == 0)
		{
			capacity = 1;
		}
		pageFile.abuk(capacity);
		PageFile.abul(PageFile.abul() + 1);
	}

	public void WriteClassAttribute()
	{
		string text;
		if (classStyle == null)
		{
			throw new InvalidOperationException("The beginning of CSS style is misused. Ensure that method BeginStyleCollection called before.");
		}
		// A style the page file already holds gets its existing name back. Otherwise the style is
		// added to the current file, unless abuj() is a multiple of counter × stylesPerFile, zero
		// included, in which case the next file is opened first.
		if (pageFile.abum(classStyle))
		{
			text = pageFile.abuk(classStyle);
		}
		else if (pageFile.abuj() % (PageFile.abul() * stylesPerFile) != 0)
		{
			text = pageFile.abul(classStyle);
		}
		else
		{
			OpenNextPageFile();
			text = pageFile.abul(classStyle);
		}
		WriteAttribute(HtmlElement.Class, text);
		// Each class attribute therefore needs a fresh BeginClassStyles call.
		classStyle = null;
	}

	public void SaveClassStyles(string A_0, HtmlListStyleMap A_1)
	{
		// This uses the same rollover rule as WriteClassAttribute.
		if (pageFile.abuj() % (PageFile.abul() * stylesPerFile) == 0)
		{
			OpenNextPageFile();
		}
		pageFile.abul(A_0, A_1);
	}

	/// <summary>
	/// Subclasses may override the tag name, the attribute name and the start-element hook.
	/// </summary>
	protected virtual string GetTagName(ObjectName A_0)
	{
		return A_0.mnl();
	}

	protected virtual string GetAttributeName(TextName A_0)
	{
		return A_0.tdw();
	}

	protected virtual void OnStartElement(HtmlElementTag A_0)
	{
	}

	private void PushElement(ObjectName A_0)
	{
		ObjectName parent = null;
		if (elementStack.Count != 0)
		{
			ElementFrame elementFrame = (ElementFrame)elementStack.Peek();
			parent = elementFrame.vkx();
		}
		ElementFrame obj = new ElementFrame(A_0, parent);
		elementStack.Push(obj);
	}

	private ElementFrame PopFrame()
	{
		return (ElementFrame)elementStack.Pop();
	}

	public void Flush()
	{
		writer.Flush();
	}

	public void Close()
	{
		// The page file is finalized before the XmlWriter is closed.
		pageFile.abuo();
		writer.Close();
	}

	protected virtual void Dispose3(bool A_0)
	{
		// Resources are released only on an explicit dispose.
		if (!A_0)
		{
			return;
		}
		// XmlWriter.Create does not close its stream by default, so the writer is disposed first
		// to flush it, and the stream is disposed afterwards on its own.
		if (writer != null)
		{
			((IDisposable)writer).Dispose();
			writer = null;
		}
		if (pageFile != null)
		{
			((IDisposable)pageFile).Dispose();
			pageFile = null;
		}
		if (stream != null)
		{
			stream.Dispose();
			stream = null;
		}
	}

	void IDisposable.Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Counts consecutive whitespace characters starting at A_1. It returns 0 when A_1 is at a
	/// non-whitespace character or at the end of the string.
	/// </summary>
	private static int CountWhiteSpace(string A_0, int A_1)
	{
		int num = 0;
		int num2 = A_1;
		while (num2 < A_0.Length && char.IsWhiteSpace(A_0[num2]))
		{
			num++;
			num2++;
		}
		return num;
	}
}
