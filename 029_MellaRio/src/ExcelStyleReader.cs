/*
 * Reads a spreadsheet XML section through a forward-only XmlTextReader. Each "row" element's "r"
 * attribute picks how that row is handled: "A1" rows are walked down to nested "c" elements that
 * become SheetContext2 entries in the worksheet's Conditions(); "B1" and "C1" rows hand "col" and
 * "sheetPr" subtrees to the WorksheetReader6; "A2" to "A4" rows are kept as raw outer XML in the
 * picture value cache. Every reading method steps inside its element, skips unrecognised or
 * non-element nodes, and then consumes the end tag, so each one returns with the reader just past
 * the element it was given.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ExcelStyleReader {
    private RecordIndex records;
    private Worksheet2 worksheet;
    private ItemIndex items;

    /// <summary>
    /// The worksheet is taken from the item index's Schema, so formats and cached values are
    /// written into that schema's worksheet; records is used only to create colours.
    /// </summary>
    internal ExcelStyleReader(RecordIndex recordIndex, ItemIndex itemIndex) {
        records = recordIndex;
        items = itemIndex;
        worksheet = itemIndex.Schema;
    }

    internal void ReadSection(XmlTextReader reader, WorksheetReader6 sheetReader) {
        // Without this guard, Read() on a self-closing element would move onto the parent's
        // content and the loop would consume the parent's end tag.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            // MoveToContent passes over whitespace and comments but stops on text, which must be
            // skipped or the loop would never advance.
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "row" && !reader.IsEmptyElement) {
                ReadGroup(reader, sheetReader);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal bool TryReadProperty(XmlTextReader reader, WorksheetReader6 sheetReader) {
        // The "r" value is compared after upper-casing, so "a1" and "A1" take the same branch.
        string name = reader.GetAttribute("r");
        reader.GetAttribute("t");
        // Rows with no "r" attribute and empty rows are consumed here and report false, so
        // ReadGroup does nothing more with them.
        if (name == null || reader.IsEmptyElement) {
            reader.Skip();
            return false;
        }
        name = name.ToUpper();
        // Only this branch returns true, and it leaves the reader on the row's start tag without
        // consuming it, so ReadGroup can step into its children; every other branch consumes the
        // whole row.
        if (name.Equals("A1")) {
            return true;
        }
        ValueMap values = worksheet.Pictures.ValueCache;
        if (name.Equals("B1")) {
            ReadColumns(reader, sheetReader);
        } else if (name.Equals("C1")) {
            ReadSheetItems(reader, sheetReader);
        } else if (name.Equals("A2")) {
            // ReadOuterXml stores the row's complete markup, including its own tags, and moves the
            // reader past it.
            values.SetValue(ContentKind.Drawing, reader.ReadOuterXml());
        } else if (name.Equals("A3")) {
            values.SetValue(ContentKind.LegacyDrawing, reader.ReadOuterXml());
        } else if (name.Equals("A4")) {
            values.SetValue(ContentKind.Picture, reader.ReadOuterXml());
        } else {
            reader.Skip();
        }
        return false;
    }

    private void ReadSheetItems(XmlTextReader reader, WorksheetReader6 sheetReader) {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "sheetPr") {
                sheetReader.ReadSheetChildren(reader, true);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadColumns(XmlTextReader reader, WorksheetReader6 sheetReader) {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "cols") {
                ReadColumnItems(reader, sheetReader, true);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// The flag is passed through unchanged to ReadSheet for each "col" child; ReadColumns always
    /// passes true.
    /// </summary>
    private void ReadColumnItems(XmlTextReader reader, WorksheetReader6 sheetReader, bool flag) {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "col") {
                sheetReader.ReadSheet(reader, flag);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// A row is read only when TryReadProperty returns true (an "A1" row); for any other row that
    /// call has already consumed the element.
    /// </summary>
    internal void ReadGroup(XmlTextReader reader, WorksheetReader6 sheetReader) {
        if (!TryReadProperty(reader, sheetReader)) {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "c" && !reader.IsEmptyElement) {
                // Formats sit two levels down: each "c" child of the row is handed here, and its
                // own "c" children are what ReadCellFormat turns into formats.
                ReadSheetData(reader);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal void ReadSheetData(XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "c" && !reader.IsEmptyElement) {
                ReadCellFormat(reader);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal void ReadCellFormat(XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // The format is built with the Conditions() collection and added to it before any content
        // is read, so even an element with no known children still leaves an entry.
        SheetContext2 format = new SheetContext2(worksheet.Conditions());
        worksheet.Conditions().Add(format);
        // Attributes must be read before Read() moves into the children, because after that the
        // start tag's attributes are no longer available.
        ReadFormatAttributes(reader, format);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "shadowColor") {
                format.SetShadowColor(ReadColor(reader));
            } else if (reader.LocalName == "borderColor") {
                format.SetBorderColor(ReadColor(reader));
            } else if (reader.LocalName == "lineColor") {
                format.SetLineColor(ReadColor(reader));
            } else if (reader.LocalName == "textColor") {
                format.SetTextColor(ReadColor(reader));
            } else if (reader.LocalName == "patternColor") {
                format.SetPatternColor(ReadColor(reader));
            } else if (reader.LocalName == "gradientColor") {
                format.SetGradientColor(ReadColor(reader));
            } else if (reader.LocalName == "backgroundColor") {
                format.SetBackgroundColor(ReadColor(reader));
            } else if (reader.LocalName == "fontColor") {
                format.SetFontColor(ReadColor(reader));
            } else if (reader.LocalName == "range") {
                // ReadElementString takes the element's text and moves past its end tag, so the
                // loop needs no Skip here.
                format.ApplyRange(reader.ReadElementString());
            } else if (reader.LocalName == "values") {
                ReadFormatElements(reader, format);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// The colour is built from this element's attributes alone; child content is skipped. A
    /// CellsColor from the record context receives a ColorValue2 that starts as new
    /// ColorValue2(false).
    /// </summary>
    internal CellsColor ReadColor(XmlTextReader reader) {
        CellsColor result = records.Context.adbf();
        ColorValue2 color = new ColorValue2(false);
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.LocalName == "indexed") {
                    int indexed = EnumTextConverter2.ParseInt(reader.Value);
                    // "indexed" and "rgb" both go through SetColor with different FormulaErrorKind
                    // values; for "rgb" the parsed hex colour is stored as its 32-bit ARGB
                    // integer.
                    color.SetColor(FormulaErrorKind.Indexed, indexed);
                } else if (reader.LocalName == "theme") {
                    // The "theme" attribute is parsed as a double and passed to Tint.
                    color.Tint(EnumTextConverter2.ParseDouble(reader.Value));
                } else if (reader.LocalName == "rgb") {
                    Color rgb = EnumTextConverter2.ParseHexColor(reader.Value);
                    color.SetColor(FormulaErrorKind.Rgb, rgb.ToArgb());
                }
            }
            // Returning to the element node lets Skip consume the whole element rather than act
            // from an attribute position.
            reader.MoveToElement();
        }
        reader.Skip();
        result.bagm = color;
        return result;
    }

    internal void ReadFormatAttributes(XmlTextReader reader, SheetContext2 format) {
        // The mode is reset first so that a format without an "s" attribute still ends up with
        // ConverterMode.None.
        format.SetMode(ConverterMode.None);
        if (!reader.HasAttributes) {
            return;
        }
        while (reader.MoveToNextAttribute()) {
            // Attribute names are matched case-sensitively, so "showPhonetic" and "ShowPhonetic"
            // set different flags, as do "shared" and "Shared".
            if (reader.LocalName == "r") {
                format.SetScale(EnumTextConverter2.ParseDouble(reader.Value));
            } else if (reader.LocalName == "xfId") {
                format.SetOffset(EnumTextConverter2.ParseDouble(reader.Value));
            } else if (reader.LocalName == "s") {
                format.mode = EnumTextConverter2.ParseKind3(reader.Value);
            } else if (reader.LocalName == "cm") {
                format.SetMargin(EnumTextConverter2.ParseDouble(reader.Value));
            } else if (reader.LocalName == "t") {
                format.SetOptions(EnumTextConverter2.ParseHorizontalAlign(reader.Value));
            } else if (reader.LocalName == "ph") {
                // Only the exact text "0" gives false; "1", "true", "false" or an empty value all
                // give true. The same rule applies to every flag below.
                format.SetHasGradient((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "showPhonetic") {
                format.SetIsLocked((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "ShowPhonetic") {
                format.SetHasBackground((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "shared") {
                format.SetHasBorder((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "f") {
                format.SetHasPattern((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "CellFormula") {
                format.SetHasFontColor((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "cellXfs") {
                format.SetHasLine((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "Shared") {
                format.SetIsHidden((reader.Value == "0") ? false : true);
            } else if (reader.LocalName == "RowRef") {
                format.SetDefaultLayout(EnumTextConverter2.ResolveLookup(reader.Value));
            } else if (reader.LocalName == "ColumnRef") {
                format.SetLayout(EnumTextConverter2.ResolveLookup(reader.Value));
            } else if (reader.LocalName == "Style") {
                format.SetHasShadow((reader.Value == "0") ? false : true);
            }
        }
        // Moving back to the element is needed before ReadCellFormat calls Read(), so that the
        // reader steps into the children rather than advancing from an attribute.
        reader.MoveToElement();
    }

    internal void ReadFormatElements(XmlTextReader reader, SheetContext2 format) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Each "v" child adds one DrawingShape to this format's record collection; other children
        // are skipped.
        RangeCollection3 ranges = format.GetRecords();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "v") {
                ReadRowRanges(reader, ranges);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal void ReadRowRanges(XmlTextReader reader, RangeCollection3 ranges) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // The shape is added before its children are read, so an element without "t" or "is" still
        // leaves a shape with default values.
        DrawingShape shape = new DrawingShape(ranges);
        ranges.Add(shape);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == "t") {
                shape.Name = reader.ReadElementString();
            } else if (reader.LocalName == "is") {
                int row = 0;
                int column = 0;
                // The element text is parsed as a cell address into row and column, which become
                // the shape's top and left positions. If several "is" children appear, each one
                // sets the position again.
                FormatDetector.ParseCellAddress(reader.ReadElementString(), out row, out column);
                shape.SetTop(row);
                shape.SetLeft(column);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
