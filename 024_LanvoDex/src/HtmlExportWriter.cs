/*
 * Writes HTML through an XmlWriter and sends style rules to a series of side files managed by
 * ExportHelper. Elements open and close in matched pairs: StartElement pushes an ElementFrame and
 * EndElement or FullEndElement pops it. Closing the head element first writes a link to the
 * current style file. List styles follow CreateListStyle, AddListStyle, EndListStyle, which ends
 * in a class attribute. A static counter read through ExportHelper.abct() numbers the style files,
 * and StartDynamicWriter swaps in a new helper when abcr() reaches a multiple of counter times
 * 4096.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class HtmlExportWriter:IDisposable
{
	private const string Tab = "\t";
	private XmlWriter m_writer;
	private HtmlTagInfo m_currentTag;
	private readonly Stack m_tagStack = new Stack();
	protected static readonly Encoding encoding = Encoding.UTF8;
	private ListStyleWriter m_listStyle = null;
	private string m_path = null;
	private ExportHelper m_dynamicWrtier = null;
	private Stream m_stream = null;
	internal string fileNamePattern = "";
	/// <summary>
	/// Multiplied by the static file counter to give each new helper's start index and the modulus
	/// that forces a new style file.
	/// </summary>
	private readonly int m_maxPageFileLimit = 4096;


	public HtmlExportWriter(string filePath)
		:this(filePath, PathUtil.adfu(filePath))
	{
	}

	/// <summary>
	/// FileMode.Create overwrites an existing file, and FileShare.Read lets other readers open it
	/// during the write.
	/// </summary>
	public HtmlExportWriter(string filePath, string latestPdfFilePath)
		: this(new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read), latestPdfFilePath)
	{
	}

	public HtmlExportWriter(Stream stream, string latestPdfFilePath)
	{
		// Omits the XML declaration, uses UTF-8 without a byte order mark, and sets Auto
		// conformance so fragments can be written as well as whole documents.
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Encoding = new UTF8Encoding(false);
		settings.ConformanceLevel = ConformanceLevel.Auto;

		m_stream = stream;
		m_writer = XmlWriter.Create(m_stream, settings);
		m_path = latestPdfFilePath;

		// StartDynamicWriter creates the first style file inside this directory, so the directory
		// has to exist first.
		if (!Directory.Exists(latestPdfFilePath))
		{
			Directory.CreateDirectory(latestPdfFilePath);
		}

		StartDynamicWriter();
	}

	internal string GetOutputDirectory()
	{
		return m_path;
	}


	protected HtmlTagInfo GetCurrentElement()
	{
		return m_currentTag;
	}

	protected void SetCurrentElement(HtmlTagInfo value)
	{
		m_currentTag = value;
	}


	public XmlWriter GetWriter()
	{
		return m_writer;
	}

	/// <summary>
	/// Writes text, replacing runs of white space with non-breaking spaces
	/// </summary>
	/// <param name="text">text value to be written out</param>
	public void WriteText(string text)
	{
		char c;
		int numberOfNbsp;
		StringBuilder str = new StringBuilder();

		for (int i = 0; i < text.Length; i++)
		{
			c = text[i];
			if (char.IsWhiteSpace(c))
			{
				numberOfNbsp = ComputePositionWhitespace(text, i);
				// A single white space character is kept; a run of two or more becomes that many
				// raw &nbsp; entities. For "a  b" the run at index 1 has length 2, so "a" is
				// flushed, i moves to 2, two &nbsp; are written and the loop resumes at "b".
				if (numberOfNbsp != 1)
				{
					m_writer.WriteString(str.ToString());
					str.Remove(0, str.Length);
					i = i + numberOfNbsp - 1;
					for (; numberOfNbsp != 0; numberOfNbsp--)
					{
						m_writer.WriteRaw("&nbsp;");
					}

					continue;
				}
			}
			str.Append(c);
		}
		if (str.Length != 0)
		{
			m_writer.WriteString(str.ToString());
		}
	}

	//count the white space characters starting at the offset
	private static int ComputePositionWhitespace(string text, int offset)
	{
		int number = 0;

		for (int i = offset; i < text.Length; i++)
		{
			if (Char.IsWhiteSpace(text[i]))
			{
				number++;
			}
			else
			{
				break;
			}
		}
		return number;
	}

	public void WriteFormatted(string format, object arg)
	{
		m_writer.WriteString(string.Format(format, arg));
	}


	public void WriteFormatted(string format, object arg0, object arg1)
	{
		m_writer.WriteString(string.Format(format, arg0, arg1));
	}


	public void WriteFormatted(string format, object arg0, object arg1, object arg2)
	{
		m_writer.WriteString(string.Format(format, arg0, arg1, arg2));
	}


	public void WriteFormatted(string format, params object[] args)
	{
		m_writer.WriteString(string.Format(format, args));
	}

	public void WriteLine()
	{
		m_writer.WriteString(Environment.NewLine);
	}

	public void WriteFormattedLine(string format, object arg)
	{
		m_writer.WriteString(string.Format(format, arg));
		WriteLine();
	}

	public void WriteFormattedLine(string format, object arg0, object arg1)
	{
		m_writer.WriteString(string.Format(format, arg0, arg1));
		WriteLine();
	}

	public void WriteFormattedLine(string format, object arg0, object arg1, object arg2)
	{
		m_writer.WriteString(string.Format(format, arg0, arg1, arg2));
		WriteLine();
	}

	public void WriteFormattedLine(string format, params object[] args)
	{
		m_writer.WriteString(string.Format(format, args));
		WriteLine();
	}

	public void WriteTextLine(string text)
	{
		m_writer.WriteString(text);
		WriteLine();
	}

	public void StartElement(HtmlElementTag tag)
	{
		this.StartElement(tag, null);
	}

	public void StartElement(HtmlElementTag tag, string attributeValue)
	{
		HtmlTagInfo newTag = new HtmlTagInfo(tag);
		OnStartElement(tag);
		if (attributeValue == null)
		{
			m_writer.WriteStartElement(GetElementName(newTag));
		}
		else
		{
			// The second argument goes in as the namespace URI of XmlWriter.WriteStartElement, not
			// as an attribute.
			m_writer.WriteStartElement(GetElementName(newTag), attributeValue);
		}

		// The new tag becomes the current element. It is pushed in a frame built from itself and
		// the ute() value of the previous top frame, or null at the root.
		SetCurrentElement(newTag);
		PushTag(GetCurrentElement());
	}

	public void EndElement()
	{
		// Stack bookkeeping runs before the end tag, so a stylesheet link still lands inside head.
		// Each call needs a matching StartElement, because popping an empty Stack throws
		// InvalidOperationException.
		CheckEndDynamicWriter();
		m_writer.WriteEndElement();
	}

	public void FullEndElement()
	{
		CheckEndDynamicWriter();
		m_writer.WriteFullEndElement();
	}

	private void CheckEndDynamicWriter()
	{
		ElementFrame tempTag = this.PopTag();
		if (GetCurrentElement().Tag() == HtmlElementTag.Head)
		{
			//at the end of the head element, write the link to the css file
			WriteStyleSheetLink();
		}

		SetCurrentElement(tempTag.utf());
	}



	private void WriteStyleSheetLink()
	{
		string latestPdfFilePath = PathUtil.adfs(m_path);

		// Uses the counter's current value, which is the number StartDynamicWriter gave the newest
		// style file once it incremented.
		string css = latestPdfFilePath + "" + string.Format(fileNamePattern, ExportHelper.abct());

		//write link element to css file
		new HtmlBuilder(this).OpenTag(HtmlElementTag.Link)
			.SetAttribute(HtmlElement.Rel, "")
			.SetAttribute(HtmlElement.Type, "")
			.SetAttribute(HtmlElement.Href, css)
			.EndElement();
	}

	public void WriteAttribute(HtmlElement name, string value)
	{
		m_writer.WriteAttributeString(GetAttributeName(new HtmlAttributeInfo(name)), value);
	}

	public void CreateListStyle()
	{
		m_listStyle = new ListStyleWriter();
	}

	public void AddListStyle(HtmlListStyle style, string value)
	{
		if (m_listStyle == null)
		{
			// CreateListStyle must be called first.
			throw new InvalidOperationException("");
		}

		m_listStyle[style] = value;
	}

	private void StartDynamicWriter()
	{
		Hashtable fontTable = null;

		// The old helper's font table moves into its replacement, so it is kept across a file
		// switch.
		if (m_dynamicWrtier != null)
		{
			fontTable = m_dynamicWrtier.abcu();

			(m_dynamicWrtier as IDisposable).Dispose();
			m_dynamicWrtier = null;
		}

		m_dynamicWrtier = new ExportHelper(Path.Combine(m_path, string.Format(fileNamePattern, ExportHelper.abct() + 1)));

		if (fontTable != null)
		{
			m_dynamicWrtier.abct(fontTable);
		}

		int startIndex;
		// Example: the first call sees counter 0, so startIndex is 1 and the file uses pattern
		// index 1. The next call sees counter 1, which gives startIndex 4096 and index 2.
		if (ExportHelper.abct() * m_maxPageFileLimit != 0)
		{
			startIndex = ExportHelper.abct() * m_maxPageFileLimit;
		}
		else
		{
			startIndex = 1;
		}
		m_dynamicWrtier.abcs(startIndex);

		ExportHelper.abct(ExportHelper.abct() + 1);
	}

	public void EndListStyle()
	{
		string strStyle;

		if (m_listStyle == null)
		{
			throw new InvalidOperationException("");
		}

		// When abct returns true, the style is resolved through abcs. Otherwise it goes into the
		// current file, unless abcr() sits on a multiple of counter times 4096 (such as 4096 with
		// counter 1). In that case a new file is started first.
		if (m_dynamicWrtier.abct(m_listStyle))
		{
			strStyle = m_dynamicWrtier.abcs(m_listStyle);
		}
		else if (m_dynamicWrtier.abcr() % (ExportHelper.abct() * m_maxPageFileLimit) != 0)
		{
			strStyle = m_dynamicWrtier.abcr(m_listStyle);
		}
		else
		{
			StartDynamicWriter();
			strStyle = m_dynamicWrtier.abcr(m_listStyle);
		}

		WriteAttribute(HtmlElement.Class, strStyle);
		m_listStyle = null;
	}

	public void WriteStyled(string styleName, ListStyleWriter styles)
	{
		// Uses the same rollover rule as EndListStyle, checked before the style is added.
		if (m_dynamicWrtier.abcr() % (ExportHelper.abct() * m_maxPageFileLimit) == 0)
		{
			StartDynamicWriter();
		}

		m_dynamicWrtier.abct(styleName, styles);
	}

	protected virtual string GetElementName(HtmlTagInfo tag)
	{
		return tag.Name();
	}

	protected virtual string GetAttributeName(HtmlAttributeInfo attribute)
	{
		return attribute.smb();
	}

	protected virtual void OnStartElement(HtmlElementTag tag)
	{
	}


	private void PushTag(HtmlTagInfo newTag)
	{
		HtmlTagInfo parentTag;

		if (m_tagStack.Count == 0)
			parentTag = null;
		else
		{
			ElementFrame currentTag = (ElementFrame)m_tagStack.Peek();
			parentTag = currentTag.ute();
		}

		ElementFrame pushTag = new ElementFrame(newTag, parentTag);
		m_tagStack.Push(pushTag);

	}

	private ElementFrame PopTag()
	{
		return (ElementFrame)m_tagStack.Pop();
	}



	public void Flush()
	{
		m_writer.Flush();
	}


	public void Close()
	{
		// The style helper is finished before the HTML writer is closed.
		m_dynamicWrtier.abcs();

		m_writer.Close();
	}

	protected virtual void Dispose5(bool disposing)
	{
		if (disposing)
		{
			// Each resource is released once and its field set to null, so a second Dispose does
			// nothing.
			if (m_writer != null)
			{
				(m_writer as IDisposable).Dispose();
				m_writer = null;
			}

			if (m_dynamicWrtier != null)
			{
				(m_dynamicWrtier as IDisposable).Dispose();
				m_dynamicWrtier = null;
			}

			if (m_stream != null)
			{
				m_stream.Dispose();
				m_stream = null;
			}
		}
	}

	void IDisposable.Dispose()
	{
		Dispose5(true);
		GC.SuppressFinalize(this);
	}
}
