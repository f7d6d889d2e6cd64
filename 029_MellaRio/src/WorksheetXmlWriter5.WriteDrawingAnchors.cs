internal partial class WorksheetXmlWriter5 {
    /// <summary>
    /// Rewrites the worksheet's stored drawing XML so that each anchor pointing at one of the
    /// worksheet's inner shapes carries that shape's current name, resize behaviour and cell
    /// position, then copies the result into the writer. The stream is loaded whole into an
    /// XmlDocument, edited in place, saved to memory and replayed through WriteNode. If the
    /// worksheet has no external stream, nothing is written at all, not even the wrapping elements.
    /// </summary>
    private void WriteDrawingAnchors(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsWorksheet A_1) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        if (A_1 == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        System.IO.Stream externalStream = A_1.DataHolder.GetExternalStream();
        if (externalStream == null) {
            return;
        }
        // The same flag controls both the wrapping elements written here and their closing at the
        // end, so opening and closing always stay paired.
        bool flag = CheckChartNecessary(A_1.Shapes);
        if (flag) {
            WriteAttributeElements(A_0);
        }
        // Rewinding is required because the stream may already have been read elsewhere; loading
        // from a later position would give an incomplete or invalid document.
        externalStream.Position = 0L;
        System.Xml.XmlReader reader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(externalStream);
        System.Xml.XmlReader xmlReader = null;
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        bool shapeFound = false;
        string text = "";
        // These keep the matched shape's data from the ID search until the edits. They are only
        // read after a match in the same iteration has set them, so values left from an earlier
        // anchor are never applied.
        MellaRio.ResizeBehaveType resizeBehaveType = MellaRio.ResizeBehaveType.MoveNotResize;
        MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape = null;
        doc.Load(reader);
        // Every element with this tag name anywhere in the document is visited, in document order.
        System.Xml.XmlNodeList elementsByTagName = doc.GetElementsByTagName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        foreach (System.Xml.XmlNode xmlNode in elementsByTagName) {
            shapeFound = false;
            text = "";
            if (xmlNode.Attributes.Count <= 0) {
                continue;
            }
            // The identifying attribute's value is compared with each inner shape's ID as text.
            // The inner loop does not stop at a match, so if several shapes share an ID, the last
            // one wins.
            for (int i = 0; i < xmlNode.Attributes.Count; i++) {
                if (xmlNode.Attributes[i].Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                    for (int k = 0; k < A_1.InnerShapes.Count; k++) {
                        if (xmlNode.Attributes[i].Value == A_1.InnerShapes[k].ID.ToString()) {
                            text = A_1.InnerShapes[k].Name;
                            resizeBehaveType = A_1.InnerShapes[k].ResizeBehave;
                            // The cast yields null when the matched shape is not an XlsShape. The
                            // name and resize behaviour are still applied, but the position values
                            // are left unchanged.
                            xlsShape = (A_1.InnerShapes[k] as MellaRio.Core.Spreadsheet.Shapes.XlsShape);
                            shapeFound = true;
                        }
                    }
                }
            }
            if (!shapeFound) {
                continue;
            }
            // This finds the attribute that receives the shape name. If it is missing, the whole
            // anchor is skipped, including the resize and position edits.
            int j = 0;
            while (j < xmlNode.Attributes.Count && xmlNode.Attributes[j].Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                j++;
            }
            if (j >= xmlNode.Attributes.Count) {
                continue;
            }
            xmlNode.Attributes[j].Value = text;
            // Only the first child with the expected name is edited, and within it only the first
            // matching grandchild, because each loop ends with an unconditional break.
            foreach (System.Xml.XmlNode xmlNode2 in xmlNode.ChildNodes) {
                if (xmlNode2.Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                    continue;
                }
                foreach (System.Xml.XmlNode xmlNode3 in xmlNode2.ChildNodes) {
                    if (xmlNode3.Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                        continue;
                    }
                    // When the element has no attributes, one is added only for MoveNotResize; any
                    // other behaviour leaves the element bare.
                    if (xmlNode3.Attributes.Count == 0) {
                        if (resizeBehaveType == MellaRio.ResizeBehaveType.MoveNotResize) {
                            System.Xml.XmlAttribute xmlAttribute = doc.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                            xmlAttribute.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            xmlNode3.Attributes.Append(xmlAttribute);
                        }
                    } else {
                        bool attributeFound = false;
                        // If the attribute exists, it is overwritten for FreeFloating or
                        // MoveNotResize, and any other behaviour keeps the stored value. The
                        // search stops at the first match.
                        foreach (System.Xml.XmlAttribute xmlAttribute2 in xmlNode3.Attributes) {
                            if (xmlAttribute2.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                attributeFound = true;
                                if (resizeBehaveType == MellaRio.ResizeBehaveType.FreeFloating) {
                                    xmlAttribute2.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                                } else if (resizeBehaveType == MellaRio.ResizeBehaveType.MoveNotResize) {
                                    xmlAttribute2.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                                }
                                break;
                            }
                        }
                        // This mirrors the empty-attribute case: a missing attribute is added only
                        // for MoveNotResize.
                        if (!attributeFound && resizeBehaveType == MellaRio.ResizeBehaveType.MoveNotResize) {
                            System.Xml.XmlAttribute xmlAttribute3 = doc.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                            xmlAttribute3.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            xmlNode3.Attributes.Append(xmlAttribute3);
                        }
                    }
                    // Positions are rewritten in two child blocks. One uses the shape's left
                    // column and top row, the other its right column and bottom row.
                    if (xlsShape != null) {
                        foreach (System.Xml.XmlNode xmlNode4 in xmlNode3.ChildNodes) {
                            if (xmlNode4.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                foreach (System.Xml.XmlNode xmlNode5 in xmlNode4.ChildNodes) {
                                    double num = 0.0;
                                    double num2 = 0.0;
                                    int num3 = xlsShape.LeftColumn;
                                    int num4 = xlsShape.TopRow;
                                    int leftColumnOffset = xlsShape.LeftColumnOffset;
                                    int topRowOffset = xlsShape.TopRowOffset;
                                    // The column offset is stored in 1024ths of the column's pixel
                                    // width. For example, a width of 64 px with an offset of 512
                                    // gives 64*512/1024 = 32 px, which is then converted by
                                    // UnitConverter.ConvertLength to EMU and rounded.
                                    int num5 = (A_1 == null) ? 1 : A_1.GetColumnWidthPixels(num3);
                                    num = num5;
                                    num = num * leftColumnOffset / 1024.0;
                                    num = System.Math.Round(UnitConverter.ConvertLength(num, MellaRio.MeasureUnits.EMU));
                                    // The pixel width was looked up with the shape's own column
                                    // index, and only afterwards is the index lowered by one for
                                    // output. A LeftColumn of 3 is therefore written as 2.
                                    num3--;
                                    int num6 = (A_1 == null) ? 1 : A_1.GetRowHeightPixels(num4);
                                    num2 = num6;
                                    // Row offsets use 256ths of the row height. A height of 20 px
                                    // with an offset of 128 gives 20*128/256 = 10 px before
                                    // conversion.
                                    num2 = num2 * topRowOffset / 256.0;
                                    num2 = System.Math.Round(UnitConverter.ConvertLength(num2, MellaRio.MeasureUnits.EMU));
                                    num4--;
                                    // Each grandchild is matched against four names and receives
                                    // the column index, column offset, row index or row offset.
                                    // The values are recomputed for every grandchild, but they
                                    // depend only on the shape.
                                    if (xmlNode5.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        xmlNode5.InnerText = num3.ToString();
                                    }
                                    if (xmlNode5.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        // The value is already rounded, so this cast only drops an
                                        // empty fraction.
                                        int columnOffset = (int)num;
                                        xmlNode5.InnerText = columnOffset.ToString();
                                    }
                                    if (xmlNode5.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        xmlNode5.InnerText = num4.ToString();
                                    }
                                    if (xmlNode5.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        int rowOffset = (int)num2;
                                        xmlNode5.InnerText = rowOffset.ToString();
                                    }
                                }
                            }
                            // This is the same calculation as the first block, using the right
                            // column, bottom row and their offsets with the same 1024 and 256
                            // scales.
                            if (xmlNode4.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                foreach (System.Xml.XmlNode xmlNode6 in xmlNode4.ChildNodes) {
                                    double num7 = 0.0;
                                    double num8 = 0.0;
                                    int num9 = xlsShape.RightColumn;
                                    int num10 = xlsShape.BottomRow;
                                    int rightColumnOffset = xlsShape.RightColumnOffset;
                                    int bottomRowOffset = xlsShape.BottomRowOffset;
                                    int num11 = (A_1 == null) ? 1 : A_1.GetColumnWidthPixels(num9);
                                    num7 = num11;
                                    num7 = num7 * rightColumnOffset / 1024.0;
                                    num7 = System.Math.Round(UnitConverter.ConvertLength(num7, MellaRio.MeasureUnits.EMU));
                                    // As with the left column, the width lookup uses the original
                                    // index and the written index is one lower.
                                    num9--;
                                    int num12 = (A_1 == null) ? 1 : A_1.GetRowHeightPixels(num10);
                                    num8 = num12;
                                    num8 = num8 * bottomRowOffset / 256.0;
                                    num8 = System.Math.Round(UnitConverter.ConvertLength(num8, MellaRio.MeasureUnits.EMU));
                                    num10--;
                                    if (xmlNode6.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        xmlNode6.InnerText = num9.ToString();
                                    }
                                    if (xmlNode6.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        int columnOffset = (int)num7;
                                        xmlNode6.InnerText = columnOffset.ToString();
                                    }
                                    if (xmlNode6.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        xmlNode6.InnerText = num10.ToString();
                                    }
                                    if (xmlNode6.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                                        int rowOffset = (int)num8;
                                        xmlNode6.InnerText = rowOffset.ToString();
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                break;
            }
        }
        // The edited document is serialized to memory and read back, so WriteNode can stream it
        // into the output writer.
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        doc.Save(memoryStream);
        memoryStream.Position = 0L;
        xmlReader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(memoryStream);
        if (xmlReader != null) {
            // Passing false tells WriteNode not to copy default attributes from the reader.
            A_0.WriteNode(xmlReader, false);
        } else {
            A_0.WriteNode(reader, false);
        }
        // Flushing here pushes the copied drawing XML out before any closing elements follow.
        A_0.Flush();
        // This closes the wrapping elements only when they were opened at the start, using the
        // same flag.
        if (flag) {
            WriteClosingElements(A_0);
        }
    }
}
