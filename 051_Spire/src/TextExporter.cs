/*
 * Writes formatted text lines through the base writer and builds navigation lines for output split
 * into pages. Most methods format their arguments into a single line and write it. WriteTableRows
 * writes nothing itself; it fills the caller's collection, after first emptying it, with entries
 * for an optional index, first, previous, one per page, next and last. Page file names come from
 * ReaderState.cga, called with the bare file name and a page number.
 */
using System.IO;
using Spire.DataExport.Common;
using Spire.DataExport.Collections;

internal class TextExporter : TextExportWriter
{
    #region Construct
    public TextExporter(ExportBase options, Stream stream, TextWriter writer)
        : base(options, stream, writer)
    {
    }
    #endregion

    #region Public Methods
    public void WriteCaption()
    {
        WriteLine("");
    }
    public void WriteSubtitle()
    {
        WriteLine("");
    }
    public void WriteNote()
    {
        WriteLine("");
    }
    public void WriteTable()
    {
        WriteLine("");
    }
    public void WriteFooter()
    {
        WriteLine("");
    }
    public void WriteDivider()
    {
        WriteLine("");
    }
    public void WriteBlankLine2()
    {
        WriteLine("");
    }
    public void WriteRule()
    {
        WriteLine("");
    }
    public void WriteSummary()
    {
        WriteLine("");
    }
    public void WriteEmptyRow()
    {
        WriteLine("");
    }
    public void WriteDetails()
    {
        WriteLine("");
    }
    public void WriteRuleText(string text)
    {
        WriteLine(string.Format("", text));
    }
    public override string FormatAlignment(ColumAlign align)
    {
        // Any alignment outside the three handled values maps to an empty string.
        switch (align)
        {
            case ColumAlign.Left:
                return "left";
            case ColumAlign.Center:
                return "center";
            case ColumAlign.Right:
                return "right";
        }
        return string.Empty;
    }
    public void WriteTableRows(string indexText, string firstText, string previousText, string nextText, string lastText,
        string fileName, int pageCount, int currentPage, bool atBottom, bool withIndex, StringListCollection lines)
    {
        int previousPage = 0;
        int nextPage = 0;
        // Navigation wraps around: on page 1, "previous" points to the last page, and on the last
        // page, "next" points to page 1. For example, with 5 pages and page 1 current, previous is
        // 5 and next is 2; with a single page, both are 1.
        if (currentPage == 1)
        {
            previousPage = pageCount;
        }
        else
        {
            previousPage = currentPage - 1;
        }
        if (currentPage == pageCount)
        {
            nextPage = 1;
        }
        else
        {
            nextPage = currentPage + 1;
        }
        // Only the file name part of the path is passed on, so every link is built without a
        // directory.
        string firstFile = ReaderState.cga(Path.GetFileName(fileName), 1, 2);
        string previousFile = ReaderState.cga(Path.GetFileName(fileName), previousPage, 2);
        string nextFile = ReaderState.cga(Path.GetFileName(fileName), nextPage, 2);
        string lastFile = ReaderState.cga(Path.GetFileName(fileName), pageCount, 2);
        // The list is cleared so that each call produces only this page's entries, even when a
        // collection is reused.
        lines.Clear();
        // atBottom decides whether the extra entry goes at the start or at the end of the block.
        if (!atBottom)
        {
            lines.Add("");
        }
        lines.Add("");
        lines.Add("");
        if (withIndex)
        {
            lines.Add(string.Format("", Path.GetFileName(fileName), indexText));
        }
        lines.Add(string.Format("", firstFile, firstText));
        lines.Add(string.Format("", previousFile, previousText));
        string pageFile = string.Empty;
        string pageText = string.Empty;
        for (int page = 1; page <= pageCount; page++)
        {
            // Pages 10 and above use their plain number, while pages below 10 go through a
            // separate format.
            if (page >= 10)
            {
                pageText = page.ToString();
            }
            else
            {
                pageText = string.Format("", page);
            }
            // The current page gets an entry without a file name, and every other page gets an
            // entry pointing at its own file. With a pageCount of 0 the loop adds no page entries.
            if (page == currentPage)
            {
                lines.Add(string.Format("", pageText));
            }
            else
            {
                pageFile = ReaderState.cga(Path.GetFileName(fileName), page, 2);
                lines.Add(string.Format("", pageFile, pageText));
            }
        }
        lines.Add(string.Format("", nextFile, nextText));
        lines.Add(string.Format("", lastFile, lastText));
        lines.Add("");
        lines.Add("");
        if (atBottom)
        {
            lines.Add("");
        }
    }
    public void WriteWarning(string text)
    {
        WriteLine(string.Format("", text));
    }
    public void WriteError(string text)
    {
        WriteLine(string.Format("", text));
    }
    public void WriteInfo(string text)
    {
        WriteLine(string.Format("", text));
    }
    public void WriteStatus(string text)
    {
        WriteLine(string.Format("", text));
    }
    public void WriteFileStatus(int first, int second, int third, string fileName)
    {
        // When the file is missing, the line is formatted without the file name, and only the
        // three numbers are passed.
        if (!File.Exists(fileName))
        {
            WriteLine(string.Format("", first, second, third));
            return;
        }
        WriteLine(string.Format("", new object[] { first, second, third, fileName }));
    }
    public void WriteNotice(string text)
    {
        WriteLine(string.Format("", text));
    }
    #endregion
}
