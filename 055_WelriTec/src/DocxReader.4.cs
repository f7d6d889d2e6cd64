internal partial class DocxReader : System.IDisposable
{
    /// <summary>
    /// Copies the owning table's parsed format into the row and returns at once when the table has
    /// none. Both the general container values and the Scaling and LayoutType properties are
    /// copied. When the table also names a style, each of the six border sides gets one more check:
    /// a side the style border reports as HasValue(2) with type None is marked HasNoneStyle on the
    /// row. That explicit None is kept, not treated as an unset border.
    /// </summary>
    private void ApplyRowFormat(WelriTec.TableRow row, WelriTec.Table table)
    {
        WelriTec.Documents.Borders styleBorders;
        WelriTec.Documents.Borders rowBorders;
        if (!table.DocxTableFormat.HasFormat) {
            return;
        }
        row.RowFormat.ImportContainer(table.DocxTableFormat.Format);
        row.RowFormat.Scaling = table.DocxTableFormat.Format.Scaling;
        row.RowFormat.LayoutType = table.DocxTableFormat.Format.LayoutType;
        // Without a style name the copied borders stay as they are and no side is flagged.
        if (string.IsNullOrEmpty(table.DocxTableFormat.StyleName)) {
            return;
        }
        styleBorders = table.DocxTableFormat.Format.Borders;
        rowBorders = row.RowFormat.Borders;
        if (styleBorders.Bottom.HasValue(2) && styleBorders.Bottom.BorderType == WelriTec.Documents.BorderStyle.None) {
            rowBorders.Bottom.HasNoneStyle = true;
        }
        if (styleBorders.Left.HasValue(2) && styleBorders.Left.BorderType == WelriTec.Documents.BorderStyle.None) {
            rowBorders.Left.HasNoneStyle = true;
        }
        if (styleBorders.Right.HasValue(2) && styleBorders.Right.BorderType == WelriTec.Documents.BorderStyle.None) {
            rowBorders.Right.HasNoneStyle = true;
        }
        if (styleBorders.Top.HasValue(2) && styleBorders.Top.BorderType == WelriTec.Documents.BorderStyle.None) {
            rowBorders.Top.HasNoneStyle = true;
        }
        if (styleBorders.Horizontal.HasValue(2) && styleBorders.Horizontal.BorderType == WelriTec.Documents.BorderStyle.None) {
            rowBorders.Horizontal.HasNoneStyle = true;
        }
        if (styleBorders.Vertical.HasValue(2) && styleBorders.Vertical.BorderType == WelriTec.Documents.BorderStyle.None) {
            rowBorders.Vertical.HasNoneStyle = true;
        }
    }

    private void CheckTableFormat(WelriTec.Formatting.XmlTableFormat format)
    {
        string.IsNullOrEmpty(format.StyleName);
    }

    /// <summary>
    /// Reads the children of the element the reader is on, for a Table or a TableRow owner. It runs
    /// until the reader reaches a node with the same local name as the start element, or end of
    /// file. An empty element returns before anything is read. Each child element is sent to a
    /// specific parser by its local name; non-element nodes are just read past.
    /// </summary>
    private void ReadElement(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        string elementName;
        WelriTec.Formatting.RowFormat rowFormat;
        bool handled;
        WelriTec.Table table;
        PreferredWidth width;
        string widthType;
        float spacing;
        if (reader.IsEmptyElement) {
            return;
        }
        elementName = reader.LocalName;
        // Both table-level and row-level settings are written into this one RowFormat obtained for
        // the owner.
        rowFormat = this.GetRowFormat(owner);
        handled = false;
        reader.Read();
        this.SkipToElement(reader);
        // Row owners resolve to their OwnerTable, so table-level children found under a row still
        // update the table.
        table = owner as WelriTec.Table;
        if (owner is WelriTec.TableRow) {
            table = (owner as WelriTec.TableRow).OwnerTable;
        }
        while (reader.LocalName != elementName && !reader.EOF) {
            // Only the final fallback sets handled, so every named branch is followed by
            // SkipElement2 after its own parser runs.
            handled = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
            } else {
                string id = reader.LocalName;
                if (id == WelriTec.Collections.ColumnCollection.b("", 14)) {
                    if (reader.AttributeCount > 0) {
                        rowFormat.Bidi = this.ReadFlagElement(reader);
                    } else {
                        rowFormat.Bidi = true;
                    }
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 10)) {
                    this.ParseTableStyle(reader, table);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 22)) {
                    // Only a widthType matching one of the three names changes the width; any
                    // other value leaves it untouched.
                    width = rowFormat.czu(4230) as PreferredWidth;
                    widthType = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 0), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 0)]);
                    if (widthType == WelriTec.Collections.ColumnCollection.b("", 2)) {
                        width.ᜀ(WelriTec.FtsWidth.Auto);
                        // Auto width always carries a zero value.
                        width.ᜀ(0f);
                    } else if (widthType == WelriTec.Collections.ColumnCollection.b("", 1)) {
                        float percent = float.Parse(reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 7), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 7)]));
                        width.ᜀ(WelriTec.FtsWidth.Percentage);
                        // The attribute is divided by 50, so a value of 5000 is stored as 100.
                        width.ᜀ(percent / 50f);
                    } else if (widthType == WelriTec.Collections.ColumnCollection.b("", 3)) {
                        // The length passes through decimal before Convert.ToInt32, which rounds
                        // to the nearest whole number with ties going to even.
                        int twips = System.Convert.ToInt32(System.Convert.ToDecimal(this.ParseLengthToTwips(reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 7), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 7)]))));
                        width.ᜀ((float)twips);
                        width.ᜀ(WelriTec.FtsWidth.Point);
                    }
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 4)) {
                    this.ReadBorders(reader, owner);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 31)) {
                    // HasCellSpacing is set even when no usable value follows.
                    rowFormat.HasCellSpacing = true;
                    spacing = this.ReadFloatAttribute(reader, WelriTec.Collections.ColumnCollection.b("", 32), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 32)]);
                    // A float.MaxValue result from ReadFloatAttribute leaves the earlier
                    // CellSpacingEx in place.
                    if (spacing != float.MaxValue) {
                        rowFormat.CellSpacingEx = spacing;
                    }
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 30)) {
                    rowFormat.HorizontalAlignment = this.ReadRowAlignment(reader);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 20)) {
                    this.ReadObjectPaddings(reader, owner);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 6)) {
                    string indent = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 7), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 7)]);
                    // Parsed with the invariant culture and divided by 20, so an attribute of 360
                    // gives a RowIndent of 18.
                    rowFormat.RowIndent = float.Parse(indent, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 26)) {
                    this.ParseRowLayout(reader, rowFormat);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 8) || id == WelriTec.Collections.ColumnCollection.b("", 15)) {
                    // The nested children are read recursively with the table as owner while
                    // isHidden is true. Any unrecognised element in them therefore goes to
                    // TrackTblFormat instead of DocxTableFormat. The flag is cleared only after
                    // the recursive call returns.
                    this.isHidden = true;
                    reader.Read();
                    this.SkipToElement(reader);
                    this.ReadElement(reader, table);
                    this.isHidden = false;
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 11)) {
                    table.SetDeleteRev(true);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 13)) {
                    table.SetInsertRev(true);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 16)) {
                    this.ReadTablePositioning(reader, table);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 5)) {
                    this.ReadTableOverlap(reader, table);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 21)) {
                    this.ParseRowShading(reader, rowFormat);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 9)) {
                    this.ReadTableOptions(reader, table);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 12)) {
                    this.ReadTableTitle(reader, table);
                } else if (id == WelriTec.Collections.ColumnCollection.b("", 28)) {
                    this.ReadTableDescription(reader, table);
                } else if (reader.LocalName != string.Empty && !(owner is WelriTec.TableRow)) {
                    if (this.isHidden) {
                        table.TrackTblFormat.NodeArray2010.Add(this.CopyNodeToStream(reader));
                    } else {
                        table.DocxTableFormat.NodeArray2010.Add(this.CopyNodeToStream(reader));
                    }
                    handled = true;
                }
                if (!handled) {
                    this.SkipElement2(reader);
                }
            }
            this.SkipToElement(reader);
        }
    }

    /// <summary>
    /// Steps past the current node and moves on with SkipToElement. If it lands on an end tag with
    /// the same local name, it reads that too, so the next loop pass starts after the element.
    /// </summary>
    private void SkipElement2(System.Xml.XmlReader reader)
    {
        string name = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        string next = reader.LocalName;
        if (reader.NodeType == System.Xml.XmlNodeType.EndElement && name == next) {
            reader.Read();
        }
    }

    /// <summary>
    /// Title is only assigned when the attribute exists, so an earlier title survives a missing
    /// attribute.
    /// </summary>
    private void ReadTableTitle(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        string title = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 36), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 36)]);
        if (title != null) {
            table.Title = title;
        }
    }

    /// <summary>
    /// Like the title, a missing attribute keeps any description already set on the table.
    /// </summary>
    private void ReadTableDescription(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        string description;
        description = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 37), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 37)]);
        if (description != null) {
            table.TableDescription = description;
        }
    }

    /// <summary>
    /// The option text from ReadConditionalFlag is parsed as hexadecimal and XORed with 1536, which
    /// flips bits 9 and 10. For example "04A0" is 1184 and becomes 1696, while a single-bit result
    /// of "1" becomes 1537. Nothing changes when no value is found.
    /// </summary>
    private void ReadTableOptions(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        string value;
        int flags;
        WelriTec.Documents.Converters.TableStyleOptions options;
        value = this.ReadConditionalFlag(reader, WelriTec.Collections.ColumnCollection.b("", 38));
        if (value != null) {
            flags = int.Parse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            options = (WelriTec.Documents.Converters.TableStyleOptions)(flags ^ 1536);
            table.DocxTableFormat.Format.TableOption = options;
        }
    }

    /// <summary>
    /// True only for the four names compared here; matching is exact and case-sensitive.
    /// </summary>
    private bool IsKnownAttribute(string name)
    {
        return (name == WelriTec.Collections.ColumnCollection.b("", 39) || (name == WelriTec.Collections.ColumnCollection.b("", 40) || (name == WelriTec.Collections.ColumnCollection.b("", 41) || name == WelriTec.Collections.ColumnCollection.b("", 42))));
    }

    /// <summary>
    /// Returns the named attribute directly when present. Otherwise it falls back to a hexadecimal
    /// attribute and takes one binary digit from it. It returns null when neither attribute exists,
    /// or when the name matches none of the six positions.
    /// </summary>
    private string ReadConditionalFlag(System.Xml.XmlReader reader, string name)
    {
        string value;
        string hex;
        string bits;
        value = reader.GetAttribute(name, this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 43)]);
        if (value != null) {
            return value;
        }
        hex = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 43), this.attributeDefaults[WelriTec.Collections.ColumnCollection.b("", 43)]);
        if (hex == null) {
            return value;
        }
        // The number is written in binary and left-padded to 11 digits, with index 0 as the most
        // significant bit. For example hex "4A0" is 1184, giving "10010100000", so positions 0, 3
        // and 5 read "1". Values wider than 11 bits are not trimmed, which shifts every position.
        bits = System.Convert.ToString(System.Convert.ToInt32(hex, 16), 2).PadLeft(11, '0');
        if (name == WelriTec.Collections.ColumnCollection.b("", 44)) {
            // Each branch returns a single character, "0" or "1", which ReadTableOptions later
            // parses as hexadecimal.
            value = bits.Substring(0, 1);
        } else if (name == WelriTec.Collections.ColumnCollection.b("", 45)) {
            value = bits.Substring(1, 1);
        } else if (name == WelriTec.Collections.ColumnCollection.b("", 46)) {
            value = bits.Substring(2, 1);
        } else if (name == WelriTec.Collections.ColumnCollection.b("", 47)) {
            value = bits.Substring(3, 1);
        } else if (name == WelriTec.Collections.ColumnCollection.b("", 48)) {
            value = bits.Substring(4, 1);
        } else if (name == WelriTec.Collections.ColumnCollection.b("", 49)) {
            value = bits.Substring(5, 1);
        }
        return value;
    }
}
