partial class ChartSeriesXmlWriter {

        /// <summary>
        /// Writes the reference node of a range inside the given element.
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        /// <param name="range">Range, or range collection to write element for.</param>
        private void WriteRangeElement(System.Xml.XmlWriter writer,
                  MellaRio.Core.IXLSRange range,
                  object[] values,
                  string element,
                  MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
        {
            // When both the range and the values are null, the method returns before the writer is
            // checked, so nothing is written and no exception is raised even for a null writer.
            if ((range == null) && (values == null))
                return;

            if (writer != null)
            {
                // The workbook stays null when there is no range, the range has no worksheet, or
                // the worksheet's workbook is not an XlsWorkbook; any of these sends the call to
                // the workbook-less branch below.
                MellaRio.Core.Spreadsheet.XlsWorkbook workbook = null;
                bool stringReference;
                bool multiReference;

                if ((string.IsNullOrEmpty(element)) || (element.Length == 0))
                    throw new System.ArgumentOutOfRangeException("element");

                if ((range != null) && (range.Worksheet != null))
                    workbook = (range.Worksheet.Workbook as MellaRio.Core.Spreadsheet.XlsWorkbook);

                // The start element is opened before the workbook state is examined, so every
                // path, including one that writes nothing inside it, still produces a matching end
                // element at the close.
                writer.WriteStartElement(element, "");

                // Without a workbook, a range is written as a series reference and, lacking a
                // range, the values are written as an inline array.
                if (workbook == null)
                {
                    if ((range != null) && (element != ""))
                        this.WriteSeriesReference(writer, range, values, serie);
                    else if ((range != null) && (element == ""))
                        this.WriteRangeReference(writer, range, values);
                    else if (values != null)
                        this.WriteArray(writer, values, false);
                }
                else if ((workbook.IsCreated) || (workbook.IsConverted))
                {
                    // Workbooks built in code or converted from another format go through
                    // WriteRangeContent, which decides from the range's contents rather than from
                    // stored reference flags.
                    this.WriteRangeContent(writer, range, values, element, serie);
                }
                else if ((workbook.IsLoaded) || (workbook.Loading))
                {
                    // Loaded workbooks rely on the reference flags kept on the range object; a
                    // workbook that is neither created, converted, loaded nor loading leaves the
                    // element empty.
                    if (range is ExternalRange)
                    {
                        // The flag becomes true when the range is marked as either a numeric or a
                        // string reference; WriteSeriesReference then chooses between the two.
                        stringReference = (range as ExternalRange).IsNumReference
                          || (range as ExternalRange).IsStringReference;
                        multiReference = (range as ExternalRange).IsMultiReference;
                    }
                    else if (range is MellaRio.Core.Spreadsheet.XlsRange)
                    {
                        stringReference = (range as MellaRio.Core.Spreadsheet.XlsRange).IsNumReference
                          || (range as MellaRio.Core.Spreadsheet.XlsRange).IsStringReference;
                        multiReference = (range as MellaRio.Core.Spreadsheet.XlsRange).IsMultiReference;
                    }
                    else
                    {
                        stringReference = false;
                        multiReference = false;
                    }

                    // A numeric or string reference takes precedence over a multi-reference; only
                    // a range with neither flag falls back to WriteRangeContent.
                    if (stringReference)
                        this.WriteSeriesReference(writer, range, values, serie);
                    else if (multiReference)
                        this.WriteRangeReference(writer, range, values);
                    else
                        this.WriteRangeContent(writer, range, values, element, serie);
                }

                writer.WriteEndElement();
            }
            else
                throw new System.ArgumentNullException("stream");
        }//method : WriteRangeElement()


        /// <summary>
        /// Mirrors the workbook-less branch of WriteRangeElement: a range goes to a series
        /// reference, and only when there is no range are the values written as an inline array.
        /// </summary>
        private void WriteRangeContent(System.Xml.XmlWriter writer,
                   MellaRio.Core.IXLSRange range,
                   object[] values,
                   string element,
                   MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
        {
            if ((range != null) && (element != ""))
            {
                this.WriteSeriesReference(writer, range, values, serie);
                return;
            }

            if ((range != null) && (element == ""))
            {
                this.WriteStringReference(writer, range, serie);
                return;
            }

            if (values != null)
                this.WriteArray(writer, values, false);
        }//method : WriteRangeContent(


        /// <summary>
        /// Requires a non-null range, otherwise ArgumentNullException is thrown; string ranges are
        /// written as string references and all other ranges as number references.
        /// </summary>
        private void WriteSeriesReference(System.Xml.XmlWriter writer,
                   MellaRio.Core.IXLSRange range,
                   object[] values,
                   MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
        {
            if (range != null)
            {
                // HasString is the default for ranges without a worksheet; with a worksheet,
                // IsStringRange decides instead according to the workbook's state.
                bool stringReference = range.HasString;
                if (range.Worksheet != null)
                    stringReference = this.IsStringRange(range);

                if (stringReference)
                    this.WriteStringReference(writer, range, serie);
                else
                    this.WriteNumberReference(writer, range, values, serie);
            }
            else
                throw new System.ArgumentNullException("range");
        }//method : WriteSeriesReference(


        /// <summary>
        /// Expects range.Worksheet to be non-null, since it is dereferenced at once; created or
        /// converted workbooks are judged by cell contents, others by the stored string-reference
        /// flag.
        /// </summary>
        private bool IsStringRange(MellaRio.Core.IXLSRange range)
        {
            MellaRio.Core.Spreadsheet.XlsWorkbook workbook = (range.Worksheet.Workbook as MellaRio.Core.Spreadsheet.XlsWorkbook);
            if ((workbook.IsCreated) || (workbook.IsConverted))
            {
                return range.HasString;
            }
            else
            {
                if (range is ExternalRange)
                    return (range as ExternalRange).IsStringReference;
                else if (range is MellaRio.Core.Spreadsheet.XlsRange)
                    return (range as MellaRio.Core.Spreadsheet.XlsRange).IsStringReference;
                else
                    return false;
            }
        }
        //method : IsStringRange(MellaRio.Core.IXLSRange range)

        private void WriteNumberReference(System.Xml.XmlWriter writer,
                   MellaRio.Core.IXLSRange range,
                   object[] values,
                   MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
        {
            if (writer != null)
            {
                if (range != null)
                {
                    string data;
                    // Combined ranges supply their global address in the 2007 form, while plain
                    // ranges use their local address.
                    MellaRio.Core.ICombinedRange cRange = range as MellaRio.Core.ICombinedRange;
                    if (cRange != null)
                        data = cRange.RangeGlobalAddress2007;
                    else
                        data = range.RangeAddressLocal;

                    MellaRio.CellRange cellRange = range as MellaRio.CellRange;
                    // Each extra combined range is appended after a comma, so a base address
                    // followed by two combined ranges gives "base,first,second".
                    if ((cellRange != null) && (cellRange.CombinedRanges != null) && (cellRange.CombinedRanges.Count > 0))
                    {
                        foreach (MellaRio.CellRange item in cellRange.CombinedRanges)
                        {
                            data += "," + item.RangeGlobalAddress2007;
                        }
                    }

                    // For combined ranges other than external ones, the cached values are dropped,
                    // so an empty child is written in place of the array.
                    if ((cRange != null) && !(cRange is ExternalRange))
                    {
                        values = null;
                    }

                    // A stored numeric-reference formula replaces the address built above; it is
                    // itself replaced by the X formula when the category labels cover the same
                    // address as this range.
                    if (serie.NumRefFormula != null)
                    {
                        data = serie.NumRefFormula;
                        if (serie.CategoryLabels != null)
                        {
                            if ((serie.CategoryLabels.RangeAddress == range.RangeAddress) && (serie.XNumRefFormula != null))
                                data = serie.XNumRefFormula;
                        }
                        else if ((serie.Values != null) && (serie.Values.RangeAddress == range.RangeAddress)
                          && (serie.YNumRefFormula != null))
                        {
                            // The Y formula is considered only when the series has no category
                            // labels at all and its values cover the same address as this range.
                            data = serie.YNumRefFormula;
                        }
                    }

                    // Writes a wrapper holding the reference text followed by either the cached
                    // values array (written with its flag set to true) or an empty child element.
                    writer.WriteStartElement("", "");
                    writer.WriteElementString("", "", data);
                    if (values != null)
                        this.WriteArray(writer, values, true);
                    else
                        writer.WriteElementString("", "", string.Empty);
                    writer.WriteEndElement();
                }
                else
                    throw new System.ArgumentNullException("range");
            }
            else
                throw new System.ArgumentNullException("writer");
        }//method : WriteNumberReference(


        /// <summary>
        /// The base range is written with RangeGlobalAddress, while any combined ranges are
        /// appended using their 2007-form global address, separated by commas.
        /// </summary>
        private void WriteStringReference(System.Xml.XmlWriter writer,
                   MellaRio.Core.IXLSRange range,
                   MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
        {
            string data = range.RangeGlobalAddress;
            MellaRio.CellRange cellRange = range as MellaRio.CellRange;
            if ((cellRange != null) && (cellRange.CombinedRanges != null) && (cellRange.CombinedRanges.Count > 0))
            {
                foreach (MellaRio.CellRange item in cellRange.CombinedRanges)
                {
                    data += "," + item.RangeGlobalAddress2007;
                }
            }

            this.WriteStringFormula(writer, data, serie);
        }//method : WriteStringReference(


        private void WriteStringFormula(System.Xml.XmlWriter writer,
                   string formula,
                   MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
        {
            if (writer != null)
            {
                // A null formula raises ArgumentNullException, which is reported under the name
                // "element" rather than "formula".
                if (formula != null)
                {
                    // A leading '=' is stripped from the computed formula before it is written.
                    if (formula[0] == '=')
                        formula = MellaRio.Core.Spreadsheet.UtilityMethods.RemoveEqualSign(formula);

                    // A stored string-reference formula replaces the computed one after the '='
                    // has been stripped, so the stored text is written exactly as kept on the
                    // series.
                    if (serie.StrRefFormula != null)
                        formula = serie.StrRefFormula;

                    // Unlike number references, string references never write cached values; the
                    // second child is always empty.
                    writer.WriteStartElement("", "");
                    writer.WriteElementString("", "", formula);
                    writer.WriteElementString("", "", string.Empty);
                    writer.WriteEndElement();
                }
                else
                    throw new System.ArgumentNullException("element");
            }
            else
                throw new System.ArgumentNullException("writer");
        }//method : WriteStringFormula(
}
