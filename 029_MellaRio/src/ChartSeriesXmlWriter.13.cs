internal partial class ChartSeriesXmlWriter
{
    /// <summary>
    /// Validates its three inputs, then writes one complete XML document for a chart sheet. The
    /// root element opened at 20 holds an empty element, a two-level element pair carrying the zoom
    /// settings, the sheet and page-setup sections, and a relation element that carries relationId.
    /// A null writer or chart throws ArgumentNullException. A null or empty relationId throws
    /// ArgumentOutOfRangeException, not ArgumentNullException.
    /// </summary>
    internal void WriteChartSheet(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, string relationId)
    {
        int key = 15;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x\\h\x31l/s_x(", key));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("x\\h\x31l/s_x(", key));
        }
        if (relationId == null || relationId.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("?Z95{$l\t", key));
        }
        // The document start has to come before the root element. Calling this on a writer that
        // already has content makes XmlWriter throw.
        writer.WriteStartDocument();
        // The root element opened here stays open until 42. Every later write in this method lands
        // inside it.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("e0l!k!@", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_,v!c!@", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("]2o:m\x61@", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_,v!c!@", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("R2x.x0@", key));
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("@9j$f", key), string.Empty);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("N:n:y9n", key));
        // This inner element, together with the one opened at 23, is closed by 28 and 29. The
        // zoom-related writes at 25 to 27 target it.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("N:n:y9n", key));
        PageSetupWriter.agni(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("[!v%y", key), chart.Zoom, 100);
        // This attribute goes on the element opened at 24. The call at 25 must therefore not have
        // written child content, because XmlWriter rejects attributes after content.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("c&\x64*h", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_,v!c!@", key));
        PageSetupWriter.__n5feceb66ffc86f38d952786c(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("D/7.k:~-w4", key), chart.ZoomToFit, false);
        writer.WriteEndElement();
        writer.WriteEndElement();
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = chart.ParentWorkbook;
        // The PageSetupWriter instance comes from the workbook's DataHolder. The same instance is
        // used again at 40, so both instance calls share its state.
        PageSetupWriter pageSetupWriter = workbook.DataHolder.aiud();
        pageSetupWriter.agni(writer, (MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart);
        // One ErrorMessages context is shared by the three static page-setup calls at 34 to 36.
        // The call at 41 gets its own DefaultWriteContext and a null RelationsCollection instead.
        IXmlWriteContext context = new ErrorMessages();
        PageSetupWriter.agnq(writer, (MellaRio.Core.Interfaces.IPageSetupBase)chart.PageSetup, context);
        PageSetupWriter.agni(writer, (MellaRio.Core.Interfaces.IPageSetupBase)chart.PageSetup, context);
        PageSetupWriter.__n5feceb66ffc86f38d952786c(writer, (MellaRio.Core.Interfaces.IPageSetupBase)chart.PageSetupBase, context);
        // This element carries relationId as a namespaced attribute. It uses the same namespace
        // string as the root element, so it is written between the page-setup calls and the final
        // sheet calls.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("l3m/}", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("^6~-~*v=", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_,v!c!@", key), relationId);
        writer.WriteEndElement();
        pageSetupWriter.__n5feceb66ffc86f38d952786c(writer, (MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart);
        PageSetupWriter.__n5feceb66ffc86f38d952786c(writer, (MellaRio.Core.Spreadsheet.XlsWorksheetBase)chart, (IXmlWriteContext)new DefaultWriteContext(), (MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection)null);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a standalone XML document for a chart frame. The document wraps a size derived from
    /// the chart, a name group holding chart.Name, the output of a ShapeXmlWriter3 call, and a
    /// relation group holding relationId. Only writer and chart are checked for null here, and
    /// either one throws ArgumentNullException.
    /// </summary>
    public void WriteChartFrame(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, string relationId)
    {
        int key = 6;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x13v\0\x4\xf\x81\x13n\0\x7f\x1fY\x12j\0%\vZ(1eP$T6n\x36\x36JO6\x3f7Zo1{\x12@\0\x3bO\x36~OzJjR\x1d)\x1f\x1a-rP 6t YMI[O", key));
        }
        // Passing true makes XmlWriter declare the document as standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x7\0 #\vT8", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("$\0 h\x1fY7\x7fY K*R>4yN\"-pNz\tz\aZ(X", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|\r\v1#[2#wN>iQj\v~I3?$K@&#H&8\\N", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!+U=i vM/6w N6", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|\r\v1#[2#wN>iQj\v~I3?$K@&#H&8\\N", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("@\r\0\":\x1dM*h", key));
        // The element opened here stays open until 91. The size write at 66, the group opened at
        // 67 and the empty element at 90 all sit inside it.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(">\x62\f`DK6q\bb#", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!+U=@\x1f-+U", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(">\x62\fe^\x31/H(t", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!+U=@\x1f-+U", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("%\tX?5", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!+U=@\x1f-+U", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(";=O> \x31V%w K7", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!+U=@\x1f-+U", key));
        writer.WriteEndElement();
        // A Width or Height of zero or below is replaced by a fixed fallback. Positive values are
        // truncated toward zero, so Width 0 gives 8666049, while Width 500.7 gives 500.
        int width = chart.Width <= 0d ? 8666049 : (int)chart.Width;
        int height = chart.Height <= 0d ? 6293304 : (int)chart.Height;
        PageSetupWriter.__n5feceb66ffc86f38d952786c(writer, new System.Drawing.Size(width, height));
        // The element opened here closes only at 89. It contains the name group that ends at 79,
        // whatever the call at 80 writes, and the relation group that runs from 81 to 88.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // chart.Name is written unchanged as an attribute value, and XmlWriter escapes any special
        // characters in it.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), chart.Name);
        writer.WriteEndElement();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        ShapeXmlWriter3.__n5feceb66ffc86f38d952786c(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0, 0, 0, 0);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // relationId is written as a namespaced attribute on the element opened at 84.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), relationId);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        // The empty element is written after the group opened at 67 has closed, so it becomes the
        // last child of the element opened at 59.
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the chart's data-table element, made of four boolean flags and, when the table's text
    /// area uses the default paragraph type, the text area itself. A null writer or chart throws
    /// ArgumentNullException. A chart without a data table returns before anything is written, so
    /// the caller's output is left unchanged.
    /// </summary>
    private void WriteDataTable(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        int key = 13;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("?Z95{$l\t", key));
        }
        if (chart == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("?Z95{$l\t", key));
        }
        // Returning here keeps the method from writing an empty data-table element when the chart
        // has no table.
        if (!chart.HasDataTable)
        {
            return;
        }
        MellaRio.Core.IChartDataTable dataTable = chart.DataTable;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+#k!w4c.Z-", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+#k!w4c.Z-", key));
        // The flags are written in a fixed order: horizontal border, vertical border, borders,
        // then series keys. All four go through ChartXmlHelper.awqz with their property values.
        ChartXmlHelper.awqz(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("3,N&`!_4D>T", key), dataTable.HasHorzBorder);
        ChartXmlHelper.awqz(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("$.\b0N\x34U!G", key), dataTable.HasVertBorder);
        ChartXmlHelper.awqz(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("/7\x62,J*H;", key), dataTable.HasBorders);
        ChartXmlHelper.awqz(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("9%P/_;_,T-_?", key), dataTable.ShowSeriesKeys);
        // TextArea is cast directly to ChartTextArea, so any other implementation throws
        // InvalidCastException here. The flag is true for every paragraph type except Default.
        bool skipTextArea = !(((MellaRio.Charts.ChartTextArea)dataTable.TextArea).ParagraphType == MellaRio.ChartParagraphType.Default);
        if (!skipTextArea)
        {
            // The workbook is reached through the data table's Parent rather than through the
            // chart parameter. If the table is not a ChartDataTableXls, or its Parent is not an
            // XlsChart, the as-casts yield null and reading ParentWorkbook throws
            // NullReferenceException.
            MellaRio.Core.Spreadsheet.XlsWorkbook workbook = (((object)dataTable as MellaRio.Core.Spreadsheet.Charts.ChartDataTableXls).Parent as MellaRio.Core.Spreadsheet.Charts.XlsChart).ParentWorkbook;
            this.WriteTextArea(writer, (MellaRio.Core.IChartTextArea)dataTable.TextArea, (MellaRio.Core.IWorkbook)workbook, 10d);
        }
        // The element is closed whether or not the text area was written.
        writer.WriteEndElement();
    }
}
