/*
 * Serializes a workbook's pages into XML through a caller-supplied XmlTextWriter, one element per
 * page. WriteDocument stores the writer in a field and walks the pages. For each page,
 * WriteCell(SheetCacheBuilder) adds attributes and calls WriteFormula for the header run lists and
 * Write for the footer run lists. Each run list goes through WriteFormulaInfo, which sends each
 * run to WriteCell(RichTextRun). The private writers rely on _writer, so they work only during a
 * WriteDocument call.
 */
using System;
using System.Collections;
using System.Xml;

partial class PageWriter
{
    /// <summary>
    /// Set only by WriteDocument and used by every private writer; it is null until WriteDocument
    /// runs.
    /// </summary>
    XmlTextWriter _writer;
    SheetExporter _book;

    public PageWriter(SheetExporter workbook)
    {
        _book = workbook;
    }

    /// <summary>
    /// Wraps all pages in one root element and closes it after the last page, so zero pages give an
    /// empty root element.
    /// </summary>
    internal void WriteDocument(XmlTextWriter xmlWriter)
    {
        _writer = xmlWriter;
        xmlWriter.WriteStartElement("calcChain");

        for (int i = 0; i < _book.Pages.Count; i++)
        {
            // The static type SheetCacheBuilder makes the next call bind to the page overload of
            // WriteCell rather than the RichTextRun one.
            SheetCacheBuilder section=_book.Pages[i] as SheetCacheBuilder;
            WriteCell(section);
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteCell(SheetCacheBuilder sec)
    {
        _writer.WriteStartElement("c");
        _writer.WriteAttributeString("r", "r", null, "r" + sec.SheetName);
        _writer.WriteAttributeString("r", "r", null, "r" + sec.SheetName);
        _writer.WriteAttributeString("r", "r", null, "r" + (sec.Sheet.GetIndex() + 1));
        WriteFormula(sec);
        Write(sec);
        _writer.WriteEndElement();
    }

    /// <summary>
    /// Always writes exactly two sibling elements. When HeaderRuns is non-null it must hold at
    /// least three entries, because indexes 0 to 2 are read. AlternateHeaderRuns must do the same
    /// when HasAlternateHeaders is true.
    /// </summary>
    private void WriteFormula(SheetCacheBuilder sec)
    {
        if (sec.HeaderRuns != null)
        {
            _writer.WriteStartElement("f");

            WriteFormulaInfo("t", sec.HeaderRuns[0]);
            WriteFormulaInfo("t", sec.HeaderRuns[1]);
            WriteFormulaInfo("t", sec.HeaderRuns[2]);

            _writer.WriteEndElement();
            _writer.WriteStartElement("f");
            // Without alternate headers, the second element carries only a single attribute
            // instead of run lists.
            if (!sec.HasAlternateHeaders)
            {
                _writer.WriteAttributeString("t", "t", null, "t");
            }
            else
            {
                WriteFormulaInfo("t", sec.AlternateHeaderRuns[0]);
                WriteFormulaInfo("t", sec.AlternateHeaderRuns[1]);
                WriteFormulaInfo("t", sec.AlternateHeaderRuns[2]);
            }
            _writer.WriteEndElement();
        }
        else
        {
            _writer.WriteStartElement("f");
            _writer.WriteAttributeString("t", "t", null, "t");
            _writer.WriteEndElement();
            _writer.WriteStartElement("f");
            _writer.WriteAttributeString("t", "t", null, "t");
            _writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Mirrors WriteFormula for the footer run lists. The choice of AlternateFooterRuns is still
    /// driven by HasAlternateHeaders.
    /// </summary>
    private void Write(SheetCacheBuilder sec)
    {
        if (sec.FooterRuns != null)
        {
            _writer.WriteStartElement("t");

            WriteFormulaInfo("t", sec.FooterRuns[0]);
            WriteFormulaInfo("t", sec.FooterRuns[1]);
            WriteFormulaInfo("t", sec.FooterRuns[2]);

            _writer.WriteEndElement();
            _writer.WriteStartElement("t");
            if (!sec.HasAlternateHeaders)
            {
                _writer.WriteAttributeString("t", "t", null, "t");
            }
            else
            {
                WriteFormulaInfo("t", sec.AlternateFooterRuns[0]);
                WriteFormulaInfo("t", sec.AlternateFooterRuns[1]);
                WriteFormulaInfo("t", sec.AlternateFooterRuns[2]);
            }
            _writer.WriteEndElement();
        }
        else
        {
            _writer.WriteStartElement("t");
            _writer.WriteAttributeString("t", "t", null, "t");
            _writer.WriteEndElement();
            _writer.WriteStartElement("t");
            _writer.WriteAttributeString("t", "t", null, "t");
            _writer.WriteEndElement();
        }
    }

    private void WriteCell(RichTextRun record)
    {
        string[] value;
        int i;
        _writer.WriteStartElement("t");
        _writer.WriteAttributeString("t", "t", null, record.Style == null ? "t" : "t" + record.Style.Index());
        switch (record.Kind)
        {
            case OutlineLevel.Text:
                value = record.Text.Split('\n');
                if (value.Length == 1)
                {
                    _writer.WriteString(record.Text);
                }
                else
                {
                    _writer.WriteString(value[0]);
                    _writer.WriteEndElement();
                    _writer.WriteEndElement();
                    for (i = 1; i < value.Length; i++)
                    {
                        _writer.WriteStartElement("t");
                        _writer.WriteStartElement("t");
                        _writer.WriteAttributeString("t", "t", null, record.Style == null ? "t" : "t" + record.Style.Index());
                        _writer.WriteString(value[i]);
                        if (i < value.Length - 1)
                        {
                            _writer.WriteEndElement();
                            _writer.WriteEndElement();
                        }
                    }
                }
                break;
            case OutlineLevel.PageNumber:
                _writer.WriteStartElement("t");
                _writer.WriteString("t");
                _writer.WriteEndElement();
                break;
            case OutlineLevel.PageCount:
                _writer.WriteStartElement("t");
                _writer.WriteString("t");
                _writer.WriteEndElement();
                break;
            case OutlineLevel.Date:
                // The value is read from the clock at write time, so the output differs between
                // runs.
                DateTime dt = DateTime.Now;
                _writer.WriteStartElement("t");
                _writer.WriteAttributeString("t", "t", null, dt.ToString("t"));
                _writer.WriteString(dt.ToString("t"));
                _writer.WriteEndElement();
                break;
            case OutlineLevel.Time:
                DateTime time = DateTime.Now;
                _writer.WriteStartElement("t");
                _writer.WriteString(time.ToString("t"));
                _writer.WriteEndElement();
                break;
            case OutlineLevel.SheetName:
                _writer.WriteStartElement("t");
                _writer.WriteString("t");
                _writer.WriteEndElement();
                break;
            case OutlineLevel.FileName:
                _writer.WriteStartElement("t");
                _writer.WriteAttributeString("t", "t", null, "t");
                _writer.WriteString("t");
                _writer.WriteEndElement();
                break;
            case OutlineLevel.FilePath:
                _writer.WriteStartElement("t");
                _writer.WriteAttributeString("t", "t", null, "t");
                _writer.WriteString("t");
                _writer.WriteEndElement();
                break;
        }
        _writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing at all for a null or empty list, not even the wrapper elements. Otherwise it
    /// nests two elements around the runs.
    /// </summary>
    private void WriteFormulaInfo(string name, ArrayList array)
    {
        int i;
        RichTextRun node2;
        RichTextRun node1;
        if (array == null || array.Count == 0)
        {
            return;
        }
        _writer.WriteStartElement(name);
        _writer.WriteStartElement("t");
        for (i = 0; i < array.Count; i++)
        {
            node2 = (RichTextRun)array[i];
            // A FileName run directly after a FilePath run is skipped, so the pair produces only
            // the FilePath output. For example, [FilePath, FileName, Text] writes the FilePath run
            // and the Text run.
            if (i != 0 && node2.Kind == OutlineLevel.FileName)
            {
                node1 = (RichTextRun)array[i - 1];
                if (node1.Kind == OutlineLevel.FilePath)
                {
                    continue;
                }
            }
            WriteCell(node2);
        }
        _writer.WriteEndElement();
        _writer.WriteEndElement();
    }
}
