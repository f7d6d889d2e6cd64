/*
 * Writes HTML text and elements through an XmlWriter configured with no XML declaration, UTF-8
 * without a byte order mark and fragment-level conformance. A stack of TagStackEntry records
 * tracks the open elements and their parents. Style groups built between BeginListStyles and
 * FlushListStyles become class names held by an ExportSession, each given its own file path in the
 * resource directory. When the style count reaches a block boundary, a new session replaces the
 * current one and inherits its styles. Closing a Head element emits a link to the current style
 * file.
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
	private const string IndentString = "\t";

	private XmlWriter xmlWriter;

	private HtmlTagInfo currentTag;

	private readonly Stack tagStack = new Stack();

	protected static readonly Encoding DefaultEncoding = Encoding.UTF8;

	/// <summary>
	/// Null except between BeginListStyles and FlushListStyles; AddListStyle and FlushListStyles
	/// throw while it is null.
	/// </summary>
	private HtmlElement pendingStyle;

	private string outputDirectory;

	private ExportSession session;

	private Stream stream;

	internal string PageNameFormat = PdfNamedAction.Decode(string.Empty, 6);

	/// <summary>
	/// Number of style slots per session; both the start index and the rollover test are multiples
	/// of it.
	/// </summary>
	private readonly int styleBlockSize = 4096;

	public HtmlWriter(string htmlFilePath)
		: this(htmlFilePath, CssFormatter.GetResourceDirectory(htmlFilePath))
	{
	}

	public HtmlWriter(string htmlFilePath, string resourceDirPath)
		: this(new FileStream(htmlFilePath, FileMode.Create, FileAccess.Write, FileShare.Read), resourceDirPath)
	{
	}

	public HtmlWriter(Stream htmlStream, string resourceDirPath)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.OmitXmlDeclaration = true;
		xmlWriterSettings.Encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false);
		xmlWriterSettings.ConformanceLevel = ConformanceLevel.Auto;
		stream = htmlStream;
		// CloseOutput keeps its default of false, so closing the XmlWriter leaves the stream open
		// until DisposeResources disposes it.
		xmlWriter = XmlWriter.Create(stream, xmlWriterSettings);
		outputDirectory = resourceDirPath;
		if (!Directory.Exists(resourceDirPath))
		{
			Directory.CreateDirectory(resourceDirPath);
		}
		StartNewSession();
	}

	internal string OutputDirectory
	{
		get
		{
			return outputDirectory;
		}
	}

	protected HtmlTagInfo CurrentTag
	{
		get
		{
			return currentTag;
		}
		set
		{
			currentTag = value;
		}
	}

	public XmlWriter Writer
	{
		get
		{
			return xmlWriter;
		}
	}

	/// <summary>
	/// A single whitespace character passes through WriteString. A run of two or more flushes the
	/// buffered text and writes one raw decoded string per whitespace character instead. For "a
	/// b", "a" is flushed at i=1, two raw strings are written, i moves to 2 and the loop's
	/// increment reaches 'b', which is written after the loop. value must not be null.
	/// </summary>
	public void WriteText(string value)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (!char.IsWhiteSpace(c))
			{
				stringBuilder.Append(c);
				continue;
			}
			int count = CountWhiteSpace(value, i);
			if (count == 1)
			{
				stringBuilder.Append(c);
				continue;
			}
			xmlWriter.WriteString(stringBuilder.ToString());
			stringBuilder.Remove(0, stringBuilder.Length);
			i += count - 1;
			while (count != 0)
			{
				xmlWriter.WriteRaw(PdfNamedAction.Decode(string.Empty, 9));
				count--;
			}
		}
		if (stringBuilder.Length != 0)
		{
			xmlWriter.WriteString(stringBuilder.ToString());
		}
	}

	public void WriteText(string format, object arg0)
	{
		xmlWriter.WriteString(string.Format(format, arg0));
	}

	public void WriteText(string format, object arg0, object arg1)
	{
		xmlWriter.WriteString(string.Format(format, arg0, arg1));
	}

	public void WriteText(string format, object arg0, object arg1, object arg2)
	{
		xmlWriter.WriteString(string.Format(format, arg0, arg1, arg2));
	}

	/// <summary>
	/// The formatting overloads escape the formatted text but do not collapse whitespace runs.
	/// </summary>
	public void WriteText(string format, params object[] arg)
	{
		xmlWriter.WriteString(string.Format(format, arg));
	}

	public void WriteLine()
	{
		xmlWriter.WriteString(Environment.NewLine);
	}

	public void WriteTextLine(string format, object arg0)
	{
		xmlWriter.WriteString(string.Format(format, arg0));
		WriteLine();
	}

	public void WriteTextLine(string format, object arg0, object arg1)
	{
		xmlWriter.WriteString(string.Format(format, arg0, arg1));
		WriteLine();
	}

	public void WriteTextLine(string format, object arg0, object arg1, object arg2)
	{
		xmlWriter.WriteString(string.Format(format, arg0, arg1, arg2));
		WriteLine();
	}

	public void WriteTextLine(string format, params object[] arg)
	{
		xmlWriter.WriteString(string.Format(format, arg));
		WriteLine();
	}

	public void WriteTextLine(string value)
	{
		xmlWriter.WriteString(value);
		WriteLine();
	}

	public void StartElement(HtmlElementTag tag)
	{
		StartElement(tag, null);
	}

	/// <summary>
	/// OnTagStarting runs before the start tag is written; a null namespaceUri selects the overload
	/// without a namespace.
	/// </summary>
	public void StartElement(HtmlElementTag tag, string namespaceUri)
	{
		HtmlTagInfo tagInfo = new HtmlTagInfo(tag);
		OnTagStarting(tag);
		if (namespaceUri != null)
		{
			xmlWriter.WriteStartElement(GetTagName(tagInfo), namespaceUri);
		}
		else
		{
			xmlWriter.WriteStartElement(GetTagName(tagInfo));
		}
		// PushTag records the previous top of the stack as the new entry's parent, which is null
		// for the outermost element.
		CurrentTag = tagInfo;
		PushTag(CurrentTag);
	}

	public void EndElement()
	{
		PopTag();
		xmlWriter.WriteEndElement();
	}

	public void FullEndElement()
	{
		PopTag();
		xmlWriter.WriteFullEndElement();
	}

	/// <summary>
	/// Runs before the end tag is written, so anything written for a closing Head comes before the
	/// head's end tag. CurrentTag still names the closing element until it is reset to the recorded
	/// parent. An empty stack makes Pop throw InvalidOperationException.
	/// </summary>
	private void PopTag()
	{
		TagStackEntry entry = PopEntry();
		if (CurrentTag.Tag == HtmlElementTag.Head)
		{
			WriteStyleSheetLink();
		}
		CurrentTag = entry.Parent;
	}

	private void WriteStyleSheetLink()
	{
		string directory = CssFormatter.GetRelativePath(outputDirectory);
		// StartNewSession names each file with FileIndex + 1 and then increments FileIndex, so
		// here FileIndex equals the number in the newest session's file name.
		string href = directory + PdfNamedAction.Decode(string.Empty, 2) + string.Format(PageNameFormat, ExportSession.FileIndex);
		new HtmlTagBuilder(this).Start(HtmlElementTag.Link).Attribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Rel, PdfNamedAction.Decode(string.Empty, 2)).Attribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Type, PdfNamedAction.Decode(string.Empty, 2)).Attribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Href, href).End();
	}

	public void WriteAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement attribute, string value)
	{
		xmlWriter.WriteAttributeString(GetAttributeName(new HtmlAttributeKey(attribute)), value);
	}

	/// <summary>
	/// Call order: BeginListStyles, any AddListStyle calls, then FlushListStyles while a start tag
	/// is still open, because it writes the class attribute.
	/// </summary>
	public void BeginListStyles()
	{
		pendingStyle = new HtmlElement();
	}

	public void AddListStyle(HtmlListStyle key, string value)
	{
		if (pendingStyle == null)
		{
			throw new InvalidOperationException(PdfNamedAction.Decode(string.Empty, 13));
		}
		pendingStyle.SetStyle(key, value);
	}

	/// <summary>
	/// ExportSession.FileIndex is static and shared by every writer. Starting from 0, the first
	/// call uses file number 1 and start index 1 (zero is replaced by 1), and FileIndex becomes 1.
	/// The next call uses file number 2 and start index 4096, and FileIndex becomes 2.
	/// </summary>
	private void StartNewSession()
	{
		Hashtable styles = null;
		if (session != null)
		{
			// Styles exported from the outgoing session are imported into the new one.
			styles = session.ExportStyles();
			((IDisposable)session).Dispose();
			session = null;
		}
		session = new ExportSession(Path.Combine(outputDirectory, string.Format(PageNameFormat, ExportSession.FileIndex + 1)));
		if (styles != null)
		{
			session.ImportStyles(styles);
		}
		int startIndex = ExportSession.FileIndex * styleBlockSize;
		session.SetStartIndex(startIndex != 0 ? startIndex : 1);
		ExportSession.FileIndex = ExportSession.FileIndex + 1;
	}

	public void FlushListStyles()
	{
		if (pendingStyle == null)
		{
			throw new InvalidOperationException(PdfNamedAction.Decode(string.Empty, 17));
		}
		string className;
		// An identical style reuses its existing name. Otherwise, with FileIndex 1 the divisor is
		// 4096: counts from 1 to 4095 add the style to the current session, while an exact
		// multiple, zero included, starts a new session first.
		if (session.ContainsStyle(pendingStyle))
		{
			className = session.GetStyleName(pendingStyle);
		}
		else if (session.GetStyleCount() % (ExportSession.FileIndex * styleBlockSize) != 0)
		{
			className = session.AddStyle(pendingStyle);
		}
		else
		{
			StartNewSession();
			className = session.AddStyle(pendingStyle);
		}
		WriteAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Class, className);
		pendingStyle = null;
	}

	public void AddListStyleEntry(string name, HtmlElement style)
	{
		// Uses the same boundary test as FlushListStyles, checked before adding and with no lookup
		// for an identical style.
		if (session.GetStyleCount() % (ExportSession.FileIndex * styleBlockSize) == 0)
		{
			StartNewSession();
		}
		session.AddStyle(name, style);
	}

	protected virtual string GetTagName(HtmlTagInfo tagInfo)
	{
		return tagInfo.Name;
	}

	protected virtual string GetAttributeName(HtmlAttributeKey attributeKey)
	{
		return attributeKey.Name;
	}

	protected virtual void OnTagStarting(HtmlElementTag tag)
	{
	}

	private void PushTag(HtmlTagInfo tagInfo)
	{
		HtmlTagInfo parent = null;
		if (tagStack.Count != 0)
		{
			TagStackEntry top = (TagStackEntry)tagStack.Peek();
			parent = top.Tag;
		}
		TagStackEntry entry = new TagStackEntry(tagInfo, parent);
		tagStack.Push(entry);
	}

	private TagStackEntry PopEntry()
	{
		return (TagStackEntry)tagStack.Pop();
	}

	public void Flush()
	{
		xmlWriter.Flush();
	}

	public void Finish()
	{
		session.Save();
		xmlWriter.Close();
	}

	protected virtual void DisposeResources(bool disposing)
	{
		if (!disposing)
		{
			return;
		}
		// Each field is nulled after disposal, so a repeated call skips it.
		if (xmlWriter != null)
		{
			((IDisposable)xmlWriter).Dispose();
			xmlWriter = null;
		}
		if (session != null)
		{
			((IDisposable)session).Dispose();
			session = null;
		}
		if (stream != null)
		{
			stream.Dispose();
			stream = null;
		}
	}

	void IDisposable.Dispose()
	{
		DisposeResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Returns the length of the whitespace run starting at start, which is at least 1 when called
	/// from WriteText on a whitespace character.
	/// </summary>
	private static int CountWhiteSpace(string value, int start)
	{
		int count = 0;
		for (int i = start; i < value.Length; i++)
		{
			if (!char.IsWhiteSpace(value[i]))
			{
				return count;
			}
			count++;
		}
		return count;
	}
}
