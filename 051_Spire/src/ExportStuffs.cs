/*
 * Two writers built on TextExportWriter emit text lines and XML tag fragments for an export.
 * MessageWriter takes format strings from FormatsExport.b by number, fills some with caller values
 * through string.Format, and sends them to WriteTextLine. AppendPageRows instead fills a
 * caller-supplied StringListCollection with page navigation rows. XmlTagWriter builds start, end
 * and self-closing tags in one reused StringBuilder and hands each to WriteText, and its Line
 * variants call WriteEmptyLine afterwards. A start tag opened with close false stays open until
 * CloseStartTag finishes it.
 */
using Spire.DataExport.Collections;
using Spire.DataExport.Common;
using System.IO;
using System.Text;

internal class MessageWriter : TextExportWriter
{
    public MessageWriter(ExportBase exporter, Stream stream, TextWriter writer)
        : base(exporter, stream, writer)
    {
    }

    /// <summary>
    /// Each parameterless Write method emits one line from the format that FormatsExport.b returns
    /// for its number, and several share a number; WriteSeparator and WriteSummary both use 2.
    /// </summary>
    public void WriteTitle()
    {
        WriteTextLine(FormatsExport.b("", 17));
    }

    public void WriteFooter()
    {
        WriteTextLine(FormatsExport.b("", 14));
    }

    public void WriteNotice()
    {
        WriteTextLine(FormatsExport.b("", 14));
    }

    public void WriteWarning()
    {
        WriteTextLine(FormatsExport.b("", 16));
    }

    public void WriteError()
    {
        WriteTextLine(FormatsExport.b("", 12));
    }

    public void WriteSeparator()
    {
        WriteTextLine(FormatsExport.b("", 2));
    }

    public void WriteSummary()
    {
        WriteTextLine(FormatsExport.b("", 2));
    }

    public void WriteCaption()
    {
        WriteTextLine(FormatsExport.b("", 11));
    }

    public void WriteNote()
    {
        WriteTextLine(FormatsExport.b("", 1));
    }

    public void WriteHint()
    {
        WriteTextLine(FormatsExport.b("", 11));
    }

    public void WriteLabel()
    {
        WriteTextLine(FormatsExport.b("", 8));
    }

    /// <summary>
    /// Uses the same format number as WriteTitle, with value substituted for its placeholders.
    /// </summary>
    public void WriteTitleFormatted(string value)
    {
        WriteTextLine(string.Format(FormatsExport.b("", 17), value));
    }

    /// <summary>
    /// Left, Center and Right all return the format for number 10, and any other alignment value
    /// gives an empty string.
    /// </summary>
    public override string FormatAlignedText(ColumAlign align)
    {
        switch (align)
        {
            case ColumAlign.Left:
                return FormatsExport.b("", 10);
            case ColumAlign.Center:
                return FormatsExport.b("", 10);
            case ColumAlign.Right:
                return FormatsExport.b("", 10);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Page numbers are 1-based and wrap around, so with pageCount 5, currentPage 1 gives previous
    /// 5 and next 2, and currentPage 5 gives previous 4 and next 1. With pageCount 1, previous and
    /// next are both 1.
    /// </summary>
    public void AppendPageRows(string caption, string firstText, string previousText, string nextText, string lastText, string filePath, int pageCount, int currentPage, bool placeAtEnd, bool showCaption, StringListCollection rows)
    {
        int previousPage = 0;
        int nextPage = 0;
        if (currentPage != 1)
        {
            previousPage = currentPage - 1;
        }
        else
        {
            previousPage = pageCount;
        }
        if (currentPage != pageCount)
        {
            nextPage = currentPage + 1;
        }
        else
        {
            nextPage = 1;
        }

        // Each link target comes from ExportReaderState.bfk, given the file name without its
        // directory, a page number and 2.
        string firstFile = ExportReaderState.bfk(Path.GetFileName(filePath), 1, 2);
        string previousFile = ExportReaderState.bfk(Path.GetFileName(filePath), previousPage, 2);
        string nextFile = ExportReaderState.bfk(Path.GetFileName(filePath), nextPage, 2);
        string lastFile = ExportReaderState.bfk(Path.GetFileName(filePath), pageCount, 2);
        // rows is cleared first, so anything the caller put in it is lost.
        rows.Clear();

        // Exactly one row is added either here or at the end, so the total is 9 plus pageCount,
        // plus 1 when showCaption is set; pageCount 3 with a caption gives 13 rows.
        if (!placeAtEnd)
        {
            rows.Add(FormatsExport.b("", 14));
        }
        rows.Add(FormatsExport.b("", 14));
        rows.Add(FormatsExport.b("", 14));
        if (showCaption)
        {
            rows.Add(string.Format(FormatsExport.b("", 14), Path.GetFileName(filePath), caption));
        }
        rows.Add(string.Format(FormatsExport.b("", 14), firstFile, firstText));
        rows.Add(string.Format(FormatsExport.b("", 14), previousFile, previousText));

        string pageFile = string.Empty;
        string pageText = string.Empty;
        // The current page gets a row formatted from pageText alone, with no file target, while
        // every other page also gets its own target from bfk. Pages below 10 pass through a format
        // string, and from 10 up they use plain ToString.
        for (int page = 1; page <= pageCount; page++)
        {
            if (page == currentPage)
            {
                if (page < 10)
                {
                    pageText = string.Format(FormatsExport.b("", 14), page);
                }
                else
                {
                    pageText = page.ToString();
                }
                rows.Add(string.Format(FormatsExport.b("", 14), pageText));
            }
            else
            {
                if (page < 10)
                {
                    pageText = string.Format(FormatsExport.b("", 14), page);
                }
                else
                {
                    pageText = page.ToString();
                }
                pageFile = ExportReaderState.bfk(Path.GetFileName(filePath), page, 2);
                rows.Add(string.Format(FormatsExport.b("", 14), pageFile, pageText));
            }
        }

        rows.Add(string.Format(FormatsExport.b("", 14), nextFile, nextText));
        rows.Add(string.Format(FormatsExport.b("", 14), lastFile, lastText));
        rows.Add(FormatsExport.b("", 14));
        rows.Add(FormatsExport.b("", 14));
        if (placeAtEnd)
        {
            rows.Add(FormatsExport.b("", 14));
        }
    }

    public void WriteHintFormatted(string value)
    {
        WriteTextLine(string.Format(FormatsExport.b("", 11), value));
    }

    public void WriteLabelFormatted(string value)
    {
        WriteTextLine(string.Format(FormatsExport.b("", 9), value));
    }

    public void WriteFooterFormatted(string value)
    {
        WriteTextLine(string.Format(FormatsExport.b("", 15), value));
    }

    public void WriteInfo(string value)
    {
        WriteTextLine(string.Format(FormatsExport.b("", 9), value));
    }

    /// <summary>
    /// Both branches use format number 6. A missing file supplies three arguments, and an existing
    /// one supplies the path as a fourth.
    /// </summary>
    public void WriteFileStatus(int first, int second, int third, string filePath)
    {
        if (!File.Exists(filePath))
        {
            WriteTextLine(string.Format(FormatsExport.b("", 6), first, second, third));
            return;
        }
        string format = FormatsExport.b("", 6);
        object[] args = new object[4];
        args[0] = first;
        args[1] = second;
        args[2] = third;
        args[3] = filePath;
        WriteTextLine(string.Format(format, args));
    }

    public void WriteNoticeFormatted(string value)
    {
        WriteTextLine(string.Format(FormatsExport.b("", 9), value));
    }
}

internal class XmlTagWriter : TextExportWriter
{
	/// <summary>
	/// Shared scratch buffer that each method resets to zero length before appending, so no text
	/// carries over between tags.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	public XmlTagWriter(ExportBase exporter, Stream stream, TextWriter writer)
		: base(exporter, stream, writer)
	{
	}

	/// <summary>
	/// With close false the tag is left open, so BeginElement("row", "id=\"1\"", false) writes
	/// &lt;row id="1" and more text can follow before CloseStartTag. Null or empty attributes skip
	/// the separating space.
	/// </summary>
	public void BeginElement(string name, string attributes, bool close)
	{
		builder.Length = 0;
		builder.Append('<');
		builder.Append(name);
		if (attributes != null && attributes.Length > 0)
		{
			builder.Append(' ');
			builder.Append(attributes);
		}
		if (close)
		{
			builder.Append('>');
		}
		WriteText(builder.ToString());
	}

	public void BeginAttributeElement(string name, string attributes)
	{
		BeginElement(name, attributes, true);
	}

	/// <summary>
	/// false ends the element with "/&gt;", while true writes "&gt;" and leaves the element open
	/// for content and a later WriteEndTag.
	/// </summary>
	public void CloseStartTag(bool hasContent)
	{
		builder.Length = 0;
		if (!hasContent)
		{
			builder.Append('/');
		}
		builder.Append('>');
		WriteText(builder.ToString());
	}

	public void WriteEndTag(string name)
	{
		builder.Length = 0;
		builder.Append('<');
		builder.Append('/');
		builder.Append(name);
		builder.Append('>');
		WriteText(builder.ToString());
	}

	/// <summary>
	/// The space is always added, even when attributes is empty, so ("br", "") produces "&lt;br
	/// /&gt;".
	/// </summary>
	public void WriteEmptyElement(string name, string attributes)
	{
		builder.Length = 0;
		builder.Append('<');
		builder.Append(name);
		builder.Append(' ');
		builder.Append(attributes);
		builder.Append('/');
		builder.Append('>');
		WriteText(builder.ToString());
	}

	/// <summary>
	/// Writes a fully closed start tag and then ends the line, so content or the matching end tag
	/// starts on the next line.
	/// </summary>
	public void WriteElementLine(string name, string attributes)
	{
		BeginAttributeElement(name, attributes);
		WriteEmptyLine();
	}

	public void WriteEndElementLine(string name)
	{
		WriteEndTag(name);
		WriteEmptyLine();
	}

	public void WriteEmptyElementLine(string name, string attributes)
	{
		WriteEmptyElement(name, attributes);
		WriteEmptyLine();
	}
}
