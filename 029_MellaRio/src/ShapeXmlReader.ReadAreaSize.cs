internal partial class ShapeXmlReader {
    /// <summary>
    /// Reads the text-area element at the reader's position into settings and leaves the reader
    /// just past its end tag. Children are handled in document order. A run-properties child yields
    /// a TextSettings. A run-list child receives the most recently read TextSettings, or null if
    /// none came before it, and adds text and run entries. So a run list that comes before any run
    /// properties is read with no font settings.
    /// </summary>
    private static void ReadAreaSize(System.Xml.XmlReader reader, IChartTextAreaExtended settings, WorksheetXmlReader convert, System.Nullable<float> fontSize) {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

        if (settings == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

        // Steps past the start tag so the loop below sees the first child node.
        reader.Read();

        MellaRio.Core.Spreadsheet.XmlReaders.TextSettings textSettings = null;

        // Copies any existing run entries from an XlsChartTextArea so that new runs are added
        // after them. For any other implementation, or when ChartAlRuns is null, the list stays
        // null and ReadTextRunList records no runs.
        System.Collections.Generic.List<ChartAlrunsRecord.LabelRun> xlsCharFormats = null;
        if (settings is MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea) {
            if ((settings as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns != null) {
                xlsCharFormats = new System.Collections.Generic.List<ChartAlrunsRecord.LabelRun>((System.Collections.Generic.IEnumerable<ChartAlrunsRecord.LabelRun>)(settings as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.Entries);
            }
        }

        // Each branch must consume its whole child, so the loop reaches this element's end tag.
        // Non-element nodes such as whitespace are skipped.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                textSettings = ReadRunProperties(reader, convert, fontSize);
            } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                // The returned list replaces the local one, so a later run-list child keeps adding
                // to the same entries.
                xlsCharFormats = ReadTextRunList(reader, settings, convert, textSettings, xlsCharFormats);
            } else {
                reader.Skip();
            }
        }

        // Consumes this element's end tag.
        reader.Read();
    }
    /// <summary>
    /// Returns the TextSettings from the last matching child of the current element. It returns
    /// null when the element is empty or has no such child. In every case the reader ends past the
    /// element.
    /// </summary>
    private static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadRunProperties(System.Xml.XmlReader reader, WorksheetXmlReader convert, System.Nullable<float> fontSize) {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

        MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = null;

        if (!reader.IsEmptyElement) {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) {
                    settings = ReadFontProperties(reader, convert, fontSize);
                    // No Skip here, because ReadFontProperties has already moved the reader past
                    // the child.
                    continue;
                }
                reader.Skip();
            }
        }

        // Moves past either the empty element or the end tag reached by the loop.
        reader.Read();
        return settings;
    }

    /// <summary>
    /// Passes no inherited size, so FontSize stays null unless the element's own size attribute
    /// sets it.
    /// </summary>
    internal static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadDefaultRunProperties(System.Xml.XmlReader reader, WorksheetXmlReader convert) {
        return ReadFontProperties(reader, convert, null);
    }


    /// <summary>
    /// Builds a TextSettings that starts from the inherited fontSize, then lets each attribute that
    /// is present override a property. Child elements fill in the font name, font colour and
    /// underline colour. On return the reader is past the element.
    /// </summary>
    internal static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadFontProperties(System.Xml.XmlReader reader, WorksheetXmlReader convert, System.Nullable<float> fontSize) {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

        MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = new MellaRio.Core.Spreadsheet.XmlReaders.TextSettings();
        settings.FontSize = fontSize;

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
            settings.Bold = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
            settings.Italic = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
            // The attribute value is divided by 100, so "1100" becomes 11.
            settings.FontSize = System.Xml.XmlConvert.ToSingle(reader.Value) / 100.0f;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
            // Striked is true for any value other than one specific string. The raw value is kept
            // as StrikeType only in that case.
            settings.Striked = reader.Value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            if (settings.Striked.Value) {
                settings.StrikeType = reader.Value;
            }
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
            settings.Language = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
            // An empty underline value leaves Underline and UnderlineType unset.
            if (reader.Value != null && reader.Value != "") {
                settings.Underline = true;
                settings.UnderlineType = reader.Value;
            }
        }

        // Returns from the last attribute visited to the element itself, so that IsEmptyElement
        // and Read act on the element and not on an attribute.
        reader.MoveToElement();
        // An empty element has no children, so a single Read moves past it.
        if (reader.IsEmptyElement) {
            reader.Read();
            return settings;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                // HasLatin is set even when the child has no typeface attribute.
                settings.HasLatin = true;
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
                    settings.ActualFontName = reader.Value;
                    // ActualFontName keeps the raw attribute value, while FontName holds the
                    // result of ResolveFontName.
                    settings.FontName = ResolveFontName(reader.Value.ToString());
                }
                // Goes back to the element before Skip, so the whole child is skipped and not just
                // the attribute.
                reader.MoveToElement();
                reader.Skip();
            } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                ReadFontColor(reader, settings, convert);
            } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
                // The colour starts as Empty and is filled in by ReadColorValue. UnderlineColor is
                // assigned only when the active worksheet has a workbook.
                MellaRio.OColor color = (MellaRio.OColor)System.Drawing.Color.Empty;
                ReadColorValue(reader, convert, color);
                if (convert.GetActiveWorksheet().Workbook != null) {
                    settings.UnderlineColor = color.ToDrawingColor(convert.GetActiveWorksheet().Workbook);
                }
            } else {
                reader.Skip();
            }
        }
        reader.Read();
        return settings;
    }
    /// <summary>
    /// Returns the value unchanged unless it equals one of three specific strings. Otherwise the
    /// value is split on '-', so "A-B" gives "A" and "B". If the first part matches, the second
    /// part chooses one of three keys looked up in workbook.MajorFonts. The result is the FontName
    /// of the font found.
    /// </summary>
    internal static string ResolveFontName(string value) {
        MellaRio.Core.Spreadsheet.XlsFont font = null;
        if (value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)
            && value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)
            && value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
            return value;
        }

        string[] fonts = value.Split('-');
        if (fonts[0] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
            string script = fonts[1];
            if (script == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
                workbook.MajorFonts.TryGetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), out font);
            } else if (script == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
                workbook.MajorFonts.TryGetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), out font);
            } else if (script == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
                workbook.MajorFonts.TryGetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), out font);
            }
        }
        return font.FontName;
    }
    /// <summary>
    /// Reads the colour children of the current element into settings.FontColor. One child name
    /// goes through ReadColor and another through ReadColorOrDefault. When several are present, the
    /// last one wins.
    /// </summary>
    private static void ReadFontColor(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings, WorksheetXmlReader convert) {
        if (!reader.IsEmptyElement) {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                    settings.FontColor = ReadColor(reader, convert);
                } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
                    settings.FontColor = ReadColorOrDefault(reader, convert);
                } else {
                    reader.Skip();
                }
            }
        }

        // Consumes the end tag, or the element itself when it is empty.
        reader.Read();
    }
    /// <summary>
    /// Applies textSettings to the text area, then reads each run in document order. Run properties
    /// change the area's current font. Each text child adds its content to settings.Text and, when
    /// a run list exists, records where that text starts together with the current font index. It
    /// returns the list it was given, which may be null, so the caller can keep adding to it.
    /// </summary>
    private static System.Collections.Generic.List<ChartAlrunsRecord.LabelRun> ReadTextRunList(System.Xml.XmlReader reader, IChartTextAreaExtended settings, WorksheetXmlReader convert, MellaRio.Core.Spreadsheet.XmlReaders.TextSettings textSettings, System.Collections.Generic.List<ChartAlrunsRecord.LabelRun> xlsCharFormats) {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        if (settings == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        reader.Read();

        // Without an active worksheet the font settings are applied without a workbook. Otherwise
        // the worksheet's workbook is passed along.
        if (convert.GetActiveWorksheet() == null) {
            ApplyFontSettings(settings, textSettings);
        } else {
            MellaRio.Core.IWorkbook workbook = convert.GetActiveWorksheet().Workbook;
            ApplyFontSettingsToWorkbook(settings, textSettings, workbook);
        }

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                ReadRunProperties(reader, settings, convert, textSettings);
            } else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) {
                // The start index is the length of the text before this run is added. For example,
                // if Text is "Ab" and the run's content is "cd", the index is 2 and Text becomes
                // "Abcd". With no text yet, the index is 0.
                ushort startIndex = 0;
                if (settings.Text != null) {
                    // The length is cast to ushort, so a length above 65535 wraps around.
                    startIndex = (ushort)settings.Text.Length;
                }
                // ReadElementContentAsString moves the reader past the text element, so no Skip is
                // needed.
                settings.Text += reader.ReadElementContentAsString();
                if (xlsCharFormats != null) {
                    // The run uses settings.Font.Index as it stands now, so it takes the font set
                    // by any run properties read earlier in this list.
                    xlsCharFormats.Add(new ChartAlrunsRecord.LabelRun(startIndex, (ushort)settings.Font.Index));
                    if (settings is MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea) {
                        // The entries are written back after every run, so ChartAlRuns always
                        // reflects all the runs read so far.
                        if ((settings as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns != null) {
                            (settings as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.Entries = xlsCharFormats.ToArray();
                        }
                    }
                }
            } else {
                reader.Skip();
            }
        }

        // Consumes the run list's end tag.
        reader.Read();
        return xlsCharFormats;
    }
}
