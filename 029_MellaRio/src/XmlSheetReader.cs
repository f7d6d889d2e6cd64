/*
 * Reads an XML document from an archive entry and builds a hidden Worksheet2 from it: outline
 * text, a Legend() position, a PlotArea() box, four border sides, a list of SheetCell objects and
 * their per-point formatting. ReadCell is the entry point. It takes a source path from the
 * reader's attributes, creates the sheet, opens the entry, then calls ReadStyles before
 * ReadSheetNodes, so the styles table is filled before any element resolves a style id. Lengths go
 * through ParseLength and FormulaReferenceHelper and are then scaled into a 4000-unit space
 * against the page size. Several string-to-enum lookups cache their dictionaries in static
 * FunctionTable fields the first time they run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlSheetReader
{
    /// <summary>
    /// Set once in the constructor. It supplies the Book, whose GetMeasure result feeds every unit
    /// conversion and each new SheetCell. It also supplies the Archive that OpenEntry searches.
    /// </summary>
    private ReadContext context;
    /// <summary>
    /// Maps style id strings to the CellStyle objects built by ReadStyle. ReadStyles clears and
    /// refills it at the start of each ReadCell pass, so ids from one document do not carry into
    /// the next. A missing id read through the indexer yields null rather than throwing.
    /// </summary>
    private Hashtable styles;

    /// <summary>
    /// Nothing is read here. The styles table stays empty until ReadCell reaches a document and
    /// calls ReadStyles.
    /// </summary>
    internal XmlSheetReader(ReadContext context)
    {
        this.context = context;
        styles = new Hashtable();
    }

    /// <summary>
    /// Handles the element at the reader's current position. Only an element that has attributes
    /// produces a sheet; mode, sheetIndex and customIndexes are passed straight on to
    /// CreateWorksheet. Either way the reader is moved past the whole element at the end, so the
    /// caller's loop resumes at the next sibling.
    /// </summary>
    internal void ReadCell(SheetContext sheetContext, int mode, int sheetIndex, Hashtable customIndexes, XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            // This temporary CellStyle only carries the source path taken from the attributes. It
            // is handed to CreateWorksheet, and its GetSource value later builds the archive entry
            // name.
            CellStyle style = new CellStyle();
            while (reader.MoveToNextAttribute())
            {
                // Attribute names are lowercased before the comparison, so the name match ignores
                // case. The values are passed on unchanged. If several attributes match, each one
                // overwrites the source, so the last one wins.
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.GetString("", 13))
                {
                    style.SetSource(FormulaReferenceHelper.StripLeadingPrefix(reader.Value));
                }
            }
            // Returns the reader from its attribute list to the element node. The Skip call at the
            // end needs this so that it skips the element and its subtree, not just the current
            // attribute.
            reader.MoveToElement();
            Worksheet2 sheet = CreateWorksheet(sheetContext, customIndexes, style, mode, sheetIndex);
            // The sheet starts hidden. ReadSheetElements calls SetVisible(true) only in the branch
            // that sets the Legend() position, so a document without that element leaves the sheet
            // hidden.
            sheet.SetVisible(false);
            // The entry name is the stored source with a fixed suffix appended. OpenEntry returns
            // null when the archive has no entry of that name, and that null is what reaches
            // LoadDocumentFromStream.
            Stream stream = OpenEntry(style.GetSource() + RecordTableEnumerator.GetString("", 13));
            XmlDocument doc = XmlHelper2.LoadDocumentFromStream(stream);
            XmlNodeList styleNodes = doc.GetElementsByTagName(RecordTableEnumerator.GetString("", 13));
            // This order matters. ReadStyles fills the styles table that every reader called by
            // ReadSheetNodes uses to resolve style ids, so swapping these two calls would leave
            // every lookup empty.
            ReadStyles(styleNodes);
            XmlNodeList sheetNodes = doc.GetElementsByTagName(RecordTableEnumerator.GetString("", 13));
            ReadSheetNodes(sheetNodes, sheet);
        }
        // Runs whether or not a sheet was built. It advances the reader past the element's end
        // tag.
        reader.Skip();
    }

    /// <summary>
    /// Converts a size string to whole pixels according to a two-character unit suffix. Each suffix
    /// is found with IndexOf on a lowercased copy, so the check ignores case, but the number is
    /// always taken by dropping the last two characters. double.Parse uses the current culture and
    /// throws FormatException on text it cannot read.
    /// </summary>
    public static int ParseSizeToPixels(string d)
    {
        if (d.ToLower().IndexOf(RecordTableEnumerator.GetString("", 13)) > -1)
        {
            // Scales by 96/72. For example, 12 with this suffix gives 12 * 96 / 72 = 16.0; adding
            // 0.005 before the truncating cast keeps a result such as 15.9999 from becoming 15.
            return (int)(double.Parse(d.Substring(0, d.Length - 2)) * 96d / 72d + 0.005);
        }
        if (d.ToLower().IndexOf(RecordTableEnumerator.GetString("", 13)) > -1)
        {
            // Multiplies by 96 and truncates. For example, 2.5 with this suffix gives 240, and
            // 0.01 gives 0.96, which truncates to 0.
            return (int)(double.Parse(d.Substring(0, d.Length - 2)) * 96d);
        }
        if (d.ToLower().IndexOf(RecordTableEnumerator.GetString("", 13)) > -1)
        {
            // The number is kept as it is and only truncated toward zero, so 7.9 with this suffix
            // becomes 7.
            return (int)double.Parse(d.Substring(0, d.Length - 2));
        }
        // Without a known suffix the whole string must be numeric. For example, "7.9" gives 7, and
        // "-7.9" gives -7.
        return (int)double.Parse(d);
    }

    /// <summary>
    /// First level of the sheet walk. Each element from GetElementsByTagName is searched for direct
    /// children with the expected local name, and their children go on to ReadSheetContent. Text
    /// nodes are skipped. Any other child must be an element, because a comment or whitespace node
    /// would make the cast throw InvalidCastException.
    /// </summary>
    private void ReadSheetNodes(XmlNodeList nodes, Worksheet2 sheet)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            XmlElement element = (XmlElement)nodes[i];
            XmlNodeList list = element.ChildNodes;
            for (int j = 0; j < list.Count; j++)
            {
                object node = list[j];
                if (node is XmlText)
                {
                    continue;
                }
                XmlElement childNode = (XmlElement)node;
                if (childNode.LocalName == RecordTableEnumerator.GetString("", 9))
                {
                    ReadSheetContent(childNode.ChildNodes, sheet);
                }
            }
        }
    }

    /// <summary>
    /// Reads each matching child's kind, page size and background, then descends into its children.
    /// One particular kind value makes the method return at once, so later siblings in this list
    /// are not processed at all.
    /// </summary>
    private void ReadSheetContent(XmlNodeList nodes, Worksheet2 sheet)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            if (element.LocalName != RecordTableEnumerator.GetString("", 16))
            {
                continue;
            }
            string kind = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 16));
            if (kind == RecordTableEnumerator.GetString("", 16))
            {
                // This is return, not continue: the whole remaining list is abandoned, not just
                // this element.
                return;
            }
            // ParseLayoutKind maps null or unknown text to Kind14. The layout set here is the
            // starting point that ReadSheetElements and ReadRows refine later.
            sheet.SetLayout(ParseLayoutKind(kind));
            // The width and height are truncated to int before being stored as double, so 10.7
            // becomes 10.0. These two values are the divisors in ScaleX and ScaleY, so they must
            // be set before ReadSheetElements runs. A size below 1 truncates to 0, and the scaling
            // would then divide by zero. ParseLength needs the attribute to be present.
            sheet.PageSetup().SetWidth((double)(int)ParseLength(CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 16))));
            sheet.PageSetup().SetHeight((double)(int)ParseLength(CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 16))));
            string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 16));
            // The looked-up style is used directly, so the id must exist in the styles table. An
            // empty back color falls back to white instead of leaving the filter color unset.
            if (!IsNullOrEmpty(styleId))
            {
                CellStyle style = (CellStyle)styles[styleId];
                Color backColor = style.GetBackColor();
                if (backColor.IsEmpty)
                {
                    sheet.Filter().GetAnimator().SetColor(Color.White);
                }
                else
                {
                    sheet.Filter().GetAnimator().SetColor(style.GetBackColor());
                }
            }
            // Runs for every matching element that did not take the early return, whether or not a
            // background style was given.
            ReadSheetElements(element.ChildNodes, sheet);
        }
    }

    /// <summary>
    /// Handles three kinds of element: the Outline() title, the Legend() position and the
    /// PlotArea() box. Each position follows the same path. ParseLength reads the number,
    /// CentimetersToInches converts it, and ScaleX or ScaleY maps it against the page size before
    /// truncation to int. For example, a converted 1.0 on a page width of 8000 gives 4000 / 8000 =
    /// 0.5, which becomes 0.
    /// </summary>
    private void ReadSheetElements(XmlNodeList nodes, Worksheet2 sheet)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string localName = element.LocalName;
            if (localName == RecordTableEnumerator.GetString("", 11))
            {
                string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                if (!IsNullOrEmpty(styleId))
                {
                    CellStyle style = (CellStyle)styles[styleId];
                    if (style != null)
                    {
                        // The outline takes the whole font from the style. Rotation is applied
                        // only when the style has a non-empty angle, and it goes through
                        // NormalizeAngle, which folds angles beyond the vertical back into range.
                        sheet.Outline().BuildContent().SetFont(style.Font());
                        if (!IsNullOrEmpty(style.GetAngle()))
                        {
                            sheet.Outline().SetRotation(NormalizeAngle(style.GetAngle()));
                        }
                    }
                    string left = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                    // The X offset goes through the same scaling as the legend and plot area. When
                    // the attribute is absent or empty, the offset keeps whatever it held before.
                    if (!IsNullOrEmpty(left))
                    {
                        ((LayerState)sheet.Outline()).SetOffsetX((int)ScaleX(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(left))));
                    }
                    string top = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                    if (!IsNullOrEmpty(top))
                    {
                        sheet.Outline().SetOffsetY((int)ScaleY(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(top))));
                    }
                }
                // The title text is read even when the element has no style id, so text can appear
                // without font or offset settings.
                ReadOutlineText(element.ChildNodes, sheet);
            }
            else if (localName == RecordTableEnumerator.GetString("", 11))
            {
                // ParseBorderStyle maps a null or unknown position to Kind3. Here it is called
                // only for a non-empty value, so an absent attribute leaves the position
                // unchanged.
                string position = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                if (!IsNullOrEmpty(position))
                {
                    sheet.Legend().SetPositionKind(ParseBorderStyle(position));
                }
                string left = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                if (!IsNullOrEmpty(left))
                {
                    sheet.Legend().SetOffsetX((int)ScaleX(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(left))));
                }
                string top = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                if (!IsNullOrEmpty(top))
                {
                    sheet.Legend().SetOffsetY((int)ScaleY(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(top))));
                }
                // This is the only place the sheet hidden in ReadCell becomes visible again.
                sheet.SetVisible(true);
            }
            else if (localName == RecordTableEnumerator.GetString("", 11))
            {
                // Reads the plot box and the series that follow it. The reference is normalized at
                // once, while the range text is passed raw to ReadRows, which uses it only to
                // choose how ExpandReferences shifts the start address.
                string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                string reference = NormalizeReference(CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11)));
                string range = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                string left = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                if (!IsNullOrEmpty(left))
                {
                    // Left and top are optional for the offsets, but the size calculations below
                    // parse them again unconditionally.
                    sheet.PlotArea().SetOffsetX((int)ScaleX(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(left))));
                }
                string top = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                if (!IsNullOrEmpty(top))
                {
                    sheet.PlotArea().SetOffsetY((int)ScaleY(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(top))));
                }
                string right = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                // The size is the difference of the two edges, converted and scaled. For example,
                // left 1 and right 5 give 4, which is converted and then scaled against the page
                // width. All four edge attributes must be present here, because ParseLength
                // dereferences its argument.
                sheet.PlotArea().SetHorizontalSize((int)ScaleX(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(right) - ParseLength(left))));
                string bottom = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                sheet.PlotArea().SetWidth((int)ScaleY(sheet, FormulaReferenceHelper.CentimetersToInches(ParseLength(bottom) - ParseLength(top))));
                string target = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 11));
                // The target is stored exactly as read; only the reference above goes through
                // NormalizeReference.
                sheet.PlotArea().SetReference(target);
                if (IsNullOrEmpty(styleId))
                {
                    // Without a style id, the continue also skips the layout promotion and
                    // ReadRows, so no cells are read from this element.
                    continue;
                }
                CellStyle style = (CellStyle)styles[styleId];
                // When the series style has a layout, the sheet's kind is promoted: Kind0 to
                // Kind3, Kind14 to Kind9 or Kind18, Kind37 to Kind43, and Kind44 to Kind45. These
                // match what ResolveLayoutKind picks for its first four cases when hasLayout is
                // true and no percent or 3D flag is set. Any other kind stays as it is.
                if (style.HasLayout())
                {
                    TokenKind3 layout = sheet.Layout();
                    if (layout == TokenKind3.Kind0)
                    {
                        sheet.SetLayout(TokenKind3.Kind3);
                    }
                    else if (layout == TokenKind3.Kind14)
                    {
                        if (style.IsStacked())
                        {
                            sheet.SetLayout(TokenKind3.Kind9);
                        }
                        else
                        {
                            sheet.SetLayout(TokenKind3.Kind18);
                        }
                    }
                    else if (layout == TokenKind3.Kind37)
                    {
                        sheet.SetLayout(TokenKind3.Kind43);
                    }
                    else if (layout == TokenKind3.Kind44)
                    {
                        sheet.SetLayout(TokenKind3.Kind45);
                    }
                }
                // The sheet index is taken from the series style before the rows are read, so
                // cells created in ReadRows see the updated sheet state.
                sheet.SetSheetIndex(style.GetSheetIndex());
                ReadRows(element.ChildNodes, sheet, style, reference, range);
            }
        }
    }

    /// <summary>
    /// Maps a value into a 4000-unit span across the page width: value * 4000 / width. For example,
    /// a value of 5 on a width of 20 gives 1000. The width comes from ReadSheetContent.
    /// </summary>
    private double ScaleX(Worksheet2 sheet, double value)
    {
        return value * 4000d / sheet.PageSetup().GetWidth();
    }

    /// <summary>
    /// The vertical counterpart of ScaleX, dividing by the page height. For example, 3 on a height
    /// of 12 gives 1000.
    /// </summary>
    private double ScaleY(Worksheet2 sheet, double value)
    {
        return value * 4000d / sheet.PageSetup().GetHeight();
    }

    /// <summary>
    /// Each matching child overwrites the outline text, so when several are present only the last
    /// one's InnerText remains.
    /// </summary>
    private void ReadOutlineText(XmlNodeList nodes, Worksheet2 sheet)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            if (element.LocalName == RecordTableEnumerator.GetString("", 18))
            {
                sheet.Outline().Text = element.InnerText;
            }
        }
    }

    /// <summary>
    /// Walks the children of a plot-area element and dispatches each one through the cached
    /// RowElementIndexes table. Case 2 formats a border side, case 3 creates a SheetCell, and case
    /// 4 colors the plot background. State carried across iterations: index numbers the cells,
    /// firstRange keeps the first non-null range reported by a border side, and references is
    /// expanded at most once. After the loop, the first range becomes the cells' range unless it is
    /// external.
    /// </summary>
    private void ReadRows(XmlNodeList nodes, Worksheet2 sheet, CellStyle seriesStyle, string reference, string range)
    {
        // Starts at -1 because it is incremented inside the SheetCell constructor call, so the
        // first cell gets 0 and the second gets 1. The same value later indexes references.
        int index = -1;
        bool hasLayout = seriesStyle.HasLayout();
        string firstRange = null;
        string[] references = null;
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            // The name-to-case table is built the first time any element is seen and kept in a
            // static field. Later calls, and later readers, reuse it without rebuilding.
            if (FunctionTable.RowElementIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(6);
                indexes.Add(RecordTableEnumerator.GetString("", 14), 0);
                indexes.Add(RecordTableEnumerator.GetString("", 14), 1);
                indexes.Add(RecordTableEnumerator.GetString("", 14), 2);
                indexes.Add(RecordTableEnumerator.GetString("", 14), 3);
                indexes.Add(RecordTableEnumerator.GetString("", 14), 4);
                indexes.Add(RecordTableEnumerator.GetString("", 14), 5);
                FunctionTable.RowElementIndexes = indexes;
            }
            int elementIndex;
            // Unknown names are skipped. Names mapped to 0, 1 or 5 are found in the table but
            // match no case, so they are ignored as well.
            if (!FunctionTable.RowElementIndexes.TryGetValue(element.LocalName, out elementIndex))
            {
                continue;
            }
            switch (elementIndex)
            {
                // Formats one of four border objects, chosen by comparing the side attribute. Each
                // one takes its line color, pattern, font size, weight and optional rotation from
                // the style. The border's children are then read whatever happened to the
                // formatting.
                case 2:
                    {
                        string side = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                        string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                        if (!IsNullOrEmpty(styleId))
                        {
                            CellStyle style = (CellStyle)styles[styleId];
                            // A missing style or a missing side leaves the border formatting
                            // untouched, but ReadBorderSides below still runs with that side.
                            if (style != null && side != null)
                            {
                                if (side == RecordTableEnumerator.GetString("", 14))
                                {
                                    sheet.TopBorder().GetLine().SetColor(style.GetForeColor());
                                    sheet.TopBorder().GetLine().SetPattern(style.GetPattern());
                                    sheet.TopBorder().GetFormat().GetFont().SetSize(style.Font().GetSize());
                                    sheet.TopBorder().SetWeight(style.GetBorderWeight());
                                    // Only a null angle is skipped here; an empty string still
                                    // goes on to NormalizeAngleValue. This differs from the title
                                    // code, which uses NormalizeAngle and also skips empty angles.
                                    if (style.GetAngle() != null)
                                    {
                                        sheet.TopBorder().GetFormat().SetRotation(NormalizeAngleValue(style.GetAngle()));
                                    }
                                }
                                else if (side == RecordTableEnumerator.GetString("", 14))
                                {
                                    sheet.BottomBorder().GetLine().SetColor(style.GetForeColor());
                                    sheet.BottomBorder().GetLine().SetPattern(style.GetPattern());
                                    sheet.BottomBorder().GetFormat().GetFont().SetSize(style.Font().GetSize());
                                    sheet.BottomBorder().SetWeight(style.GetBorderWeight());
                                    if (style.GetAngle() != null)
                                    {
                                        sheet.BottomBorder().GetFormat().SetRotation(NormalizeAngleValue(style.GetAngle()));
                                    }
                                }
                                else if (side == RecordTableEnumerator.GetString("", 14))
                                {
                                    sheet.RightBorder().GetLine().SetColor(style.GetForeColor());
                                    sheet.RightBorder().GetLine().SetPattern(style.GetPattern());
                                    sheet.RightBorder().GetFormat().GetFont().SetSize(style.Font().GetSize());
                                    sheet.RightBorder().SetWeight(style.GetBorderWeight());
                                    if (style.GetAngle() != null)
                                    {
                                        sheet.RightBorder().GetFormat().SetRotation(NormalizeAngleValue(style.GetAngle()));
                                    }
                                }
                                else if (side == RecordTableEnumerator.GetString("", 14))
                                {
                                    sheet.LeftBorder().GetLine().SetColor(style.GetForeColor());
                                    sheet.LeftBorder().GetLine().SetPattern(style.GetPattern());
                                    sheet.LeftBorder().GetFormat().GetFont().SetSize(style.Font().GetSize());
                                    sheet.LeftBorder().SetWeight(style.GetBorderWeight());
                                    if (style.GetAngle() != null)
                                    {
                                        sheet.LeftBorder().GetFormat().SetRotation(NormalizeAngleValue(style.GetAngle()));
                                    }
                                }
                            }
                        }
                        string sideRange;
                        ReadBorderSides(element.ChildNodes, sheet, side, out sideRange);
                        // Keeps the first non-null range. If the first side reports none, a later
                        // side can still fill it.
                        if (firstRange == null)
                        {
                            firstRange = sideRange;
                        }
                        break;
                    }
                case 3:
                    {
                        // Builds one SheetCell per matching element. It resolves the cell's shape
                        // type, attaches a shared ChartFormat, sets the formula or an expanded
                        // reference, applies the style's colors and flags, then formats its points
                        // through ReadCellPoints.
                        string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                        CellStyle style = (CellStyle)styles[styleId];
                        string formula = NormalizeReference(CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14)));
                        string shapeName = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                        string visible = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                        SheetCell cell = new SheetCell(context.Book.GetMeasure(), sheet.Cells(), index = index + 1);
                        // The shape type defaults to the sheet's layout. It stays that way when
                        // the layout is Kind36; otherwise ResolveLayoutKind picks it from the
                        // shape name.
                        TokenKind3 shapeType = sheet.Layout();
                        string sheetName = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                        if (!IsNullOrEmpty(sheetName))
                        {
                            // A fixed prefix plus the normalized sheet name is handed to
                            // ParseValue. This happens only when the attribute is non-empty.
                            cell.ParseValue(string.Concat(RecordTableEnumerator.GetString("", 14), FormulaReferenceHelper.NormalizeSheetName(sheetName)));
                        }
                        if (sheet.Layout() != TokenKind3.Kind36)
                        {
                            shapeType = ResolveLayoutKind(sheet, shapeName, seriesStyle, style, hasLayout);
                        }
                        bool isVisible = visible == RecordTableEnumerator.GetString("", 14);
                        // Reuses an existing format with the same shape type and visibility, so
                        // cells sharing both share one ChartFormat. The loop does not break, so if
                        // several formats match, the last one is assigned. A new format is created
                        // and registered only when none matched.
                        for (int j = 0; j < sheet.Styles().Count; j++)
                        {
                            if (sheet.Styles()[j].GetShapeType() == shapeType && isVisible == sheet.Styles()[j].GetVisible())
                            {
                                cell.AssignCellValue(sheet.Styles()[j]);
                            }
                        }
                        if (cell.CellValue() == null)
                        {
                            ChartFormat format = new ChartFormat(sheet.Styles(), shapeType, isVisible);
                            sheet.Styles().Add(format);
                            cell.AssignCellValue(format);
                        }
                        cell.ParseFormula(shapeType);
                        // Converts the series rotation to a weight by measuring from 90 and
                        // wrapping negatives. For example, 30 becomes 60, and 120 becomes -30 and
                        // then 330. Text that int.Parse cannot read throws, and the empty catch
                        // swallows it, leaving the weight unchanged.
                        if (seriesStyle.GetRotation() != null && !RecordTableEnumerator.GetString("", 14).Equals(seriesStyle.GetRotation()))
                        {
                            try
                            {
                                int rotation = int.Parse(seriesStyle.GetRotation());
                                rotation = 90 - rotation;
                                if (rotation < 0)
                                {
                                    rotation += 360;
                                }
                                cell.SetWeight((short)rotation);
                            }
                            catch
                            {
                            }
                        }
                        // An explicit formula takes priority. Without one, the sheet-level
                        // reference is expanded once per call into one reference per cell, and
                        // this cell takes the entry at its own index, so the index must stay below
                        // the array's length.
                        cell.SetFormula(formula);
                        if (formula == null && reference != null)
                        {
                            if (references == null)
                            {
                                references = ExpandReferences(reference, range);
                            }
                            cell.SetFormula(references[index]);
                        }
                        sheet.Cells().Add(cell);
                        // Each style property is copied only when the style exists and the value
                        // differs from its unset marker: an empty color, AlignmentKind6.Kind6
                        // (which ParseAlignmentKind6 returns for unknown text), an indent of 0, or
                        // CellFieldKind.Kind8.
                        if (style != null && !style.GetBackColor().IsEmpty)
                        {
                            cell.ChartElement().SetColor(style.GetBackColor());
                        }
                        if (style != null && !style.GetForeColor().IsEmpty)
                        {
                            cell.FontBase().SetColor(style.GetForeColor());
                        }
                        if (style != null && style.GetPattern() != AlignmentKind6.Kind6)
                        {
                            cell.FontBase().SetPattern(style.GetPattern());
                        }
                        if (style != null && style.GetIndent() != 0)
                        {
                            cell.FontBase().SetIndentValue((double)style.GetIndent());
                        }
                        if (style != null)
                        {
                            if (style.GetFieldKind() != CellFieldKind.Kind8)
                            {
                                cell.Comments().SetFieldKind(style.GetFieldKind());
                            }
                            // Unlike the field kind, the field value is copied for every styled
                            // cell, even when it holds nothing.
                            cell.Comments().SetFieldValue(style.GetFieldValue());
                            if (style.HasWrap())
                            {
                                cell.Comments().SetWrap(true);
                            }
                            if (style.HasDiagonal())
                            {
                                cell.Comments().SetEdge(BorderEdge2.Kind5, true);
                            }
                            // The underline text picks which edges to set. The first match sets
                            // both Kind1 and Kind2; the other two matches set one edge each. Any
                            // other value sets no edge.
                            if (style.GetUnderline() == RecordTableEnumerator.GetString("", 14))
                            {
                                cell.Comments().SetEdge(BorderEdge2.Kind1, true);
                                cell.Comments().SetEdge(BorderEdge2.Kind2, true);
                            }
                            else if (style.GetUnderline() == RecordTableEnumerator.GetString("", 14))
                            {
                                cell.Comments().SetEdge(BorderEdge2.Kind1, true);
                            }
                            else if (style.GetUnderline() == RecordTableEnumerator.GetString("", 14))
                            {
                                cell.Comments().SetEdge(BorderEdge2.Kind2, true);
                            }
                        }
                        // Runs after the cell has been added to the sheet, so the point formatting
                        // applies to a cell that is already registered.
                        ReadCellPoints(element.ChildNodes, sheet, cell, style);
                        break;
                    }
                case 4:
                    {
                        // Colors the fill and border of either Shapes() or PlotArea(), depending
                        // on IsFilled. The fill falls back to white when the style's back color is
                        // empty or its fill kind equals the excluded value. The border color is
                        // written only when one is set.
                        string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                        if (IsNullOrEmpty(styleId))
                        {
                            break;
                        }
                        CellStyle style = (CellStyle)styles[styleId];
                        Color backColor = style.GetBackColor();
                        if (!backColor.IsEmpty && style.GetFillKind() != RecordTableEnumerator.GetString("", 14))
                        {
                            if (sheet.IsFilled())
                            {
                                sheet.Shapes().SetColor(style.GetBackColor());
                            }
                            else
                            {
                                sheet.PlotArea().GetAnimator().SetColor(style.GetBackColor());
                            }
                        }
                        else if (sheet.IsFilled())
                        {
                            sheet.Shapes().SetColor(Color.White);
                        }
                        else
                        {
                            sheet.PlotArea().GetAnimator().SetColor(Color.White);
                        }
                        Color foreColor = style.GetForeColor();
                        if (!foreColor.IsEmpty)
                        {
                            if (sheet.IsFilled())
                            {
                                sheet.Shapes().GetBorder().SetColor(style.GetForeColor());
                            }
                            else
                            {
                                sheet.PlotArea().GetBindingTracker().SetColor(style.GetForeColor());
                            }
                        }
                        break;
                    }
            }
        }
        // After all children are read, the first border range becomes the cells' range, but only
        // when it is non-empty and not an external reference. It is normalized the same way as the
        // series references.
        if (!IsNullOrEmpty(firstRange) && !IsExternalReference(firstRange))
        {
            sheet.Cells().SetRange(NormalizeReference(firstRange));
        }
        // Runs at the end of every call, whichever elements were seen.
        sheet.SetPrintSetup(false);
    }

    /// <summary>
    /// Reads a border side's children: title text, a grid-line color chosen by side, and a range.
    /// range starts null, and each range element overwrites it, so the caller gets the last one
    /// within this side.
    /// </summary>
    private void ReadBorderSides(XmlNodeList nodes, Worksheet2 sheet, string side, out string range)
    {
        range = null;
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string localName = element.LocalName;
            if (localName == RecordTableEnumerator.GetString("", 2))
            {
                string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 2));
                // The style id is passed on unresolved; ReadBorderText looks it up only when it
                // finds a matching text child.
                ReadBorderText(element.ChildNodes, sheet, side, styleId);
            }
            else if (localName == RecordTableEnumerator.GetString("", 2))
            {
                string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 2));
                // Without a style id, the grid lines keep their current color.
                if (IsNullOrEmpty(styleId))
                {
                    continue;
                }
                CellStyle style = (CellStyle)styles[styleId];
                if (side == RecordTableEnumerator.GetString("", 2))
                {
                    sheet.TopBorder().GetGridLines().SetColor(style.GetForeColor());
                }
                else if (side == RecordTableEnumerator.GetString("", 2))
                {
                    sheet.BottomBorder().GetGridLines().SetColor(style.GetForeColor());
                }
                else if (side == RecordTableEnumerator.GetString("", 2))
                {
                    sheet.RightBorder().GetGridLines().SetColor(style.GetForeColor());
                }
                else if (side == RecordTableEnumerator.GetString("", 2))
                {
                    sheet.LeftBorder().GetGridLines().SetColor(style.GetForeColor());
                }
            }
            else if (localName == RecordTableEnumerator.GetString("", 2))
            {
                range = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 2));
            }
        }
    }

    /// <summary>
    /// Sets the title text of the border matching side from each matching child's InnerText. The
    /// four side checks are separate if statements, not else-if, so each one is tested for every
    /// child. When several children match, the last one's text remains.
    /// </summary>
    private void ReadBorderText(XmlNodeList nodes, Worksheet2 sheet, string side, string styleId)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            if (element.LocalName != RecordTableEnumerator.GetString("", 7))
            {
                continue;
            }
            // The lookup may return null for an unknown id. Each branch checks for that before
            // reading the angle, so a missing style still lets the text be set.
            CellStyle style = (CellStyle)styles[styleId];
            if (side == RecordTableEnumerator.GetString("", 7))
            {
                sheet.TopBorder().GetTitle().Text = element.InnerText;
                if (style != null && !IsNullOrEmpty(style.GetAngle()))
                {
                    sheet.TopBorder().GetTitle().SetRotation(NormalizeAngle(style.GetAngle()));
                }
            }
            if (side == RecordTableEnumerator.GetString("", 7))
            {
                sheet.BottomBorder().GetTitle().Text = element.InnerText;
                if (style != null && !IsNullOrEmpty(style.GetAngle()))
                {
                    sheet.BottomBorder().GetTitle().SetRotation(NormalizeAngle(style.GetAngle()));
                }
            }
            if (side == RecordTableEnumerator.GetString("", 7))
            {
                sheet.RightBorder().GetTitle().Text = element.InnerText;
                if (style != null && !IsNullOrEmpty(style.GetAngle()))
                {
                    sheet.RightBorder().GetTitle().SetRotation(NormalizeAngle(style.GetAngle()));
                }
            }
            if (side == RecordTableEnumerator.GetString("", 7))
            {
                sheet.LeftBorder().GetTitle().Text = element.InnerText;
                if (style != null && !IsNullOrEmpty(style.GetAngle()))
                {
                    sheet.LeftBorder().GetTitle().SetRotation(NormalizeAngle(style.GetAngle()));
                }
            }
        }
    }

    /// <summary>
    /// Applies point-level formatting to one cell. pointIndex tracks the current position in
    /// cell.Validation(). Children with the first excluded name are skipped without moving it,
    /// while any other non-matching child moves it by one. A matching child is handled in four ways
    /// depending on whether it has a repeat count, a style id, both or neither. For layouts Kind60,
    /// Kind37, Kind38 and Kind39, the series style goes to the cell-wide CellFormat; for other
    /// layouts, colors go to the individual point's fill.
    /// </summary>
    private void ReadCellPoints(XmlNodeList nodes, Worksheet2 sheet, SheetCell cell, CellStyle style)
    {
        int pointIndex = 0;
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string localName = element.LocalName;
            if (localName == RecordTableEnumerator.GetString("", 0))
            {
                // These elements take no position in the point list.
                continue;
            }
            if (localName != RecordTableEnumerator.GetString("", 0))
            {
                // Any other element still occupies a point slot, so the next matching element
                // formats the following point.
                pointIndex++;
                continue;
            }
            string repeat = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 0));
            string styleId = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 0));
            // Checked before the branches below. When it matches, the effects of the point at the
            // current index are hidden.
            if (style.GetShadowText() == RecordTableEnumerator.GetString("", 0))
            {
                cell.Validation()[pointIndex].GetEffects().SetVisible(false);
            }
            if (IsNullOrEmpty(repeat) && IsNullOrEmpty(styleId))
            {
                // With no repeat and no style id, only the series style is used. The four layouts
                // write to the cell-wide format rather than to a single point; the point counter
                // then moves by one.
                if (sheet.Layout() == TokenKind3.Kind60 || sheet.Layout() == TokenKind3.Kind37 || sheet.Layout() == TokenKind3.Kind38 || sheet.Layout() == TokenKind3.Kind39)
                {
                    if (!style.GetForeColor().IsEmpty)
                    {
                        cell.CellFormat().SetForeColor(style.GetForeColor());
                    }
                    if (!style.GetBackColor().IsEmpty)
                    {
                        cell.CellFormat().SetBackColor(style.GetBackColor());
                    }
                    if (style.GetMarkerKind() != AlignmentKind5.Kind5)
                    {
                        cell.CellFormat().SetMarkerKind(style.GetMarkerKind());
                    }
                    if (style.GetLineWidth() != 0d)
                    {
                        // The width is converted with the book's measure and truncated to int; a
                        // width of 0 leaves the line width unset.
                        cell.CellFormat().SetLineWidth((int)FormulaReferenceHelper.CentimetersToPixels(context.Book.GetMeasure(), style.GetLineWidth()));
                    }
                    if (style.GetTransparency() != 0d)
                    {
                        // ReadStyle stores transparency as a fraction, and the value is inverted
                        // here. For example, 0.25 from ReadStyle is written as 0.75.
                        cell.CellFormat().GetFillFormat().SetTransparency(1d - style.GetTransparency());
                    }
                }
                else if (!style.GetBackColor().IsEmpty)
                {
                    cell.Validation()[pointIndex].GetFill().SetColor(style.GetBackColor());
                }
                pointIndex++;
            }
            else if (IsNullOrEmpty(repeat))
            {
                // A point style with no repeat. For the four layouts the series style still drives
                // the cell-wide format. Otherwise the point's own back color wins over the series
                // color, but only when the series style has a back color at all; if the series
                // color is empty, the point color is not applied either.
                CellStyle pointStyle = (CellStyle)styles[styleId];
                if (sheet.Layout() == TokenKind3.Kind60 || sheet.Layout() == TokenKind3.Kind37 || sheet.Layout() == TokenKind3.Kind38 || sheet.Layout() == TokenKind3.Kind39)
                {
                    if (!style.GetForeColor().IsEmpty)
                    {
                        cell.CellFormat().SetForeColor(style.GetForeColor());
                    }
                    if (!style.GetBackColor().IsEmpty)
                    {
                        cell.CellFormat().SetBackColor(style.GetBackColor());
                    }
                    if (style.GetMarkerKind() != AlignmentKind5.Kind5)
                    {
                        cell.CellFormat().SetMarkerKind(style.GetMarkerKind());
                    }
                    if (style.GetLineWidth() != 0d)
                    {
                        cell.CellFormat().SetLineWidth((int)FormulaReferenceHelper.CentimetersToPixels(context.Book.GetMeasure(), style.GetLineWidth()));
                    }
                    if (style.GetTransparency() != 0d)
                    {
                        cell.CellFormat().GetFillFormat().SetTransparency(1d - style.GetTransparency());
                    }
                }
                else if (!style.GetBackColor().IsEmpty)
                {
                    if (!pointStyle.GetBackColor().IsEmpty)
                    {
                        cell.Validation()[pointIndex].GetFill().SetColor(pointStyle.GetBackColor());
                    }
                    else
                    {
                        cell.Validation()[pointIndex].GetFill().SetColor(style.GetBackColor());
                    }
                }
                if (!IsNullOrEmpty(pointStyle.GetPointIndex()))
                {
                    // Sets the point's index from the point style before the counter moves on, so
                    // it applies to this element's own point.
                    cell.Validation()[pointIndex].SetIndex(int.Parse(pointStyle.GetPointIndex()));
                }
                pointIndex++;
            }
            else if (IsNullOrEmpty(styleId))
            {
                // A repeat with no style id applies the series style to a run of points. For
                // example, a repeat of "3" moves the counter by 3. For the four layouts the
                // cell-wide format is simply rewritten on each pass.
                if (sheet.Layout() == TokenKind3.Kind60 || sheet.Layout() == TokenKind3.Kind37 || sheet.Layout() == TokenKind3.Kind38 || sheet.Layout() == TokenKind3.Kind39)
                {
                    for (int j = 0; j < int.Parse(repeat); j++)
                    {
                        if (!style.GetForeColor().IsEmpty)
                        {
                            cell.CellFormat().SetForeColor(style.GetForeColor());
                        }
                        if (!style.GetBackColor().IsEmpty)
                        {
                            cell.CellFormat().SetBackColor(style.GetBackColor());
                        }
                        if (style.GetMarkerKind() != AlignmentKind5.Kind5)
                        {
                            cell.CellFormat().SetMarkerKind(style.GetMarkerKind());
                        }
                        if (style.GetLineWidth() != 0d)
                        {
                            cell.CellFormat().SetLineWidth((int)FormulaReferenceHelper.CentimetersToPixels(context.Book.GetMeasure(), style.GetLineWidth()));
                        }
                        if (style.GetTransparency() != 0d)
                        {
                            cell.CellFormat().GetFillFormat().SetTransparency(1d - style.GetTransparency());
                        }
                        pointIndex++;
                    }
                }
                else
                {
                    for (int j = 0; j < int.Parse(repeat); j++)
                    {
                        // Only this branch checks the series style for null before reading its
                        // back color.
                        if (style != null && !style.GetBackColor().IsEmpty)
                        {
                            cell.Validation()[pointIndex].GetFill().SetColor(style.GetBackColor());
                        }
                        pointIndex++;
                    }
                }
            }
            else
            {
                // Both a repeat and a style id are present. The point style's back color is
                // written to each point in the run, but only while the series style has a
                // non-empty back color.
                CellStyle pointStyle = (CellStyle)styles[styleId];
                if (sheet.Layout() == TokenKind3.Kind60 || sheet.Layout() == TokenKind3.Kind37 || sheet.Layout() == TokenKind3.Kind38 || sheet.Layout() == TokenKind3.Kind39)
                {
                    for (int j = 0; j < int.Parse(repeat); j++)
                    {
                        if (!style.GetForeColor().IsEmpty)
                        {
                            cell.CellFormat().SetForeColor(style.GetForeColor());
                        }
                        if (!style.GetBackColor().IsEmpty)
                        {
                            cell.CellFormat().SetBackColor(style.GetBackColor());
                        }
                        if (style.GetMarkerKind() != AlignmentKind5.Kind5)
                        {
                            cell.CellFormat().SetMarkerKind(style.GetMarkerKind());
                        }
                        if (style.GetLineWidth() != 0d)
                        {
                            cell.CellFormat().SetLineWidth((int)FormulaReferenceHelper.CentimetersToPixels(context.Book.GetMeasure(), style.GetLineWidth()));
                        }
                        if (style.GetTransparency() != 0d)
                        {
                            cell.CellFormat().GetFillFormat().SetTransparency(1d - style.GetTransparency());
                        }
                        pointIndex++;
                    }
                }
                else
                {
                    for (int j = 0; j < int.Parse(repeat); j++)
                    {
                        if (!style.GetBackColor().IsEmpty)
                        {
                            cell.Validation()[pointIndex].GetFill().SetColor(pointStyle.GetBackColor());
                        }
                        pointIndex++;
                    }
                }
                // Runs after the loop, so pointIndex already points one past the run. For example,
                // a run starting at point 2 with a repeat of 3 sets the index on point 5.
                if (!IsNullOrEmpty(pointStyle.GetPointIndex()))
                {
                    cell.Validation()[pointIndex].SetIndex(int.Parse(pointStyle.GetPointIndex()));
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the styles table from scratch. Every matching child of each element is parsed with
    /// ReadStyle and stored under its id attribute. Hashtable.Add throws ArgumentException for an
    /// id already present and ArgumentNullException for a null id, so ids must be unique and
    /// present.
    /// </summary>
    private void ReadStyles(XmlNodeList nodes)
    {
        styles.Clear();
        for (int i = 0; i < nodes.Count; i++)
        {
            XmlElement element = (XmlElement)nodes[i];
            XmlNodeList list = element.ChildNodes;
            for (int j = 0; j < list.Count; j++)
            {
                object node = list[j];
                if (node is XmlText)
                {
                    continue;
                }
                XmlElement childNode = (XmlElement)node;
                if (childNode.LocalName != RecordTableEnumerator.GetString("", 9))
                {
                    continue;
                }
                string id = CellTokenMapper.GetAttribute(childNode, RecordTableEnumerator.GetString("", 9));
                CellStyle style = ReadStyle(childNode.ChildNodes);
                styles.Add(id, style);
            }
        }
    }

    /// <summary>
    /// Builds one CellStyle from three kinds of child element: color, border and fill attributes;
    /// font attributes; and flags, formats and labels. An attribute that is absent or empty leaves
    /// the style's default in place. Children that match none of these names are ignored.
    /// </summary>
    private CellStyle ReadStyle(XmlNodeList nodes)
    {
        CellStyle style = new CellStyle();
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string localName = element.LocalName;
            if (localName == RecordTableEnumerator.GetString("", 14))
            {
                string foreColor = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(foreColor))
                {
                    style.SetForeColorText(foreColor);
                }
                string borderColor = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(borderColor))
                {
                    style.SetBorderColor(ParseColor(borderColor));
                }
                string borderWidth = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(borderWidth))
                {
                    style.SetBorderWidthText(borderWidth);
                }
                string pattern = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(pattern))
                {
                    style.SetPattern(ParseAlignmentKind6(pattern));
                }
                string backColor = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(backColor))
                {
                    style.SetBackColor(ParseColor(backColor));
                }
                string lineWidth = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(lineWidth))
                {
                    // The last two characters are dropped as a unit suffix before parsing. The
                    // number is then converted with the book's measure and truncated to int.
                    double width = double.Parse(lineWidth.Substring(0, lineWidth.Length - 2));
                    style.SetBorderWidth((int)FormulaReferenceHelper.CentimetersToPoints(context.Book.GetMeasure(), width));
                }
                string opacity = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                // The value must end with the expected suffix. One character is dropped and the
                // number is divided by 100, so "40" followed by the suffix gives 0.4.
                if (!IsNullOrEmpty(opacity) && opacity.EndsWith(RecordTableEnumerator.GetString("", 14)))
                {
                    style.SetTransparency(CellTokenMapper.ParseDouble(opacity.Substring(0, opacity.Length - 1)) / 100d);
                }
            }
            else if (localName == RecordTableEnumerator.GetString("", 14))
            {
                // Any element of this kind gives the style the book's measure, whether or not a
                // font size follows.
                style.SetMeasure(context.Book.GetMeasure());
                string size = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(size))
                {
                    // The size goes through ParseLength, which drops a two-character unit suffix,
                    // and is then truncated, so 10.5 becomes 10.
                    style.Font().SetSize((int)ParseLength(size));
                }
                string color = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(color))
                {
                    style.Font().SetColor(ParseColor(color));
                }
                string name = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(name))
                {
                    style.Font().SetName(name);
                }
                string bold = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(bold))
                {
                    // The bold flag is compared after lowercasing, so any letter case matches. The
                    // percent and inverted checks below compare the raw text and are
                    // case-sensitive.
                    style.Font().SetBold(bold.ToLower() == RecordTableEnumerator.GetString("", 14));
                }
            }
            else if (localName == RecordTableEnumerator.GetString("", 14))
            {
                string shadow = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(shadow))
                {
                    // bool.Parse accepts only true or false, in any case and with surrounding
                    // whitespace; any other text throws FormatException and aborts the whole
                    // ReadStyles pass. The same holds for the other bool.Parse calls below.
                    style.SetShadow(bool.Parse(shadow));
                }
                string smooth = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(smooth))
                {
                    style.SetSmooth(bool.Parse(smooth));
                }
                string stacked = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(stacked))
                {
                    style.SetStacked(bool.Parse(stacked));
                }
                string varyColors = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(varyColors))
                {
                    style.SetVaryColors(bool.Parse(varyColors));
                }
                string numberFormat = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(numberFormat))
                {
                    style.SetNumberFormat(numberFormat);
                }
                string markerKind = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(markerKind))
                {
                    style.SetMarkerKind(ParseAlignmentKind5(markerKind));
                }
                string markerSize = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                // A marker size without the expected suffix is ignored. With it, the two-character
                // suffix is dropped before parsing.
                if (!IsNullOrEmpty(markerSize) && markerSize.EndsWith(RecordTableEnumerator.GetString("", 14)))
                {
                    markerSize = markerSize.Substring(0, markerSize.Length - 2);
                    style.SetMarkerSize(CellTokenMapper.ParseDouble(markerSize));
                }
                string markerText = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(markerText))
                {
                    style.SetMarkerText(markerText);
                }
                string labelText = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(labelText))
                {
                    style.SetLabelText(labelText);
                }
                string visible = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(visible))
                {
                    style.SetVisible(bool.Parse(visible));
                }
                string exploded = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(exploded))
                {
                    style.SetExploded(bool.Parse(exploded));
                }
                string alignment = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(alignment))
                {
                    style.SetHorizontalAlignment(ParseHorizontalAlignment(alignment));
                }
                string operatorText = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(operatorText))
                {
                    style.SetOperator(FormulaReferenceHelper.ParseOperatorSymbol(operatorText));
                }
                string compareText = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(compareText))
                {
                    style.SetCompareKind(FormulaReferenceHelper.ParseCompareKind(compareText));
                }
                string text = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(text))
                {
                    style.SetText(text);
                }
                string percent = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(percent))
                {
                    style.SetPercent(percent == RecordTableEnumerator.GetString("", 14));
                }
                string inverted = CellTokenMapper.GetAttribute(element, RecordTableEnumerator.GetString("", 14));
                if (!IsNullOrEmpty(inverted))
                {
                    style.SetInverted(inverted == RecordTableEnumerator.GetString("", 14));
                }
                // A separator is read only when the element has exactly one child node, that node
                // has the expected local name, and its inner text is non-empty.
                if (element.ChildNodes.Count != 1)
                {
                    continue;
                }
                XmlNodeList childNodes = element.ChildNodes;
                XmlNode xmlNode = childNodes[0];
                if (xmlNode == null)
                {
                    continue;
                }
                if (xmlNode.LocalName != RecordTableEnumerator.GetString("", 14))
                {
                    continue;
                }
                string separator = xmlNode.InnerText;
                if (IsNullOrEmpty(separator))
                {
                    continue;
                }
                style.SetSeparator(CellTokenMapper.ParseSeparatorKind(separator));
            }
        }
        return style;
    }

    /// <summary>
    /// Turns color text into a Color. Null gives Color.Empty. The first prefix goes to
    /// ColorTranslator.FromHtml, and the second is read as three comma-separated components.
    /// Anything else goes to Color.FromName, which returns a non-empty Color with an ARGB value of
    /// zero for a name it does not know, so IsEmpty checks elsewhere treat that color as set.
    /// </summary>
    public static Color ParseColor(string value)
    {
        if (value == null)
        {
            return Color.Empty;
        }
        else if (value.StartsWith(RecordTableEnumerator.GetString("", 9)))
        {
            return ColorTranslator.FromHtml(value);
        }
        else if (value.StartsWith(RecordTableEnumerator.GetString("", 9)))
        {
            // Skips a four-character prefix and drops the final character. For example, if the
            // text between them is "10, 20, 30", the split and trim give 10, 20 and 30. Fewer than
            // three parts throws IndexOutOfRangeException, and Color.FromArgb throws
            // ArgumentException for a component outside 0 to 255.
            string v = value.Substring(4);
            string v1 = v.Substring(0, v.Length - 1);
            string v2 = v1.Trim();
            string[] array = v2.Split(new char[] { ',' });
            int r = CellTokenMapper.ParseInt32(array[0].Trim());
            int g = CellTokenMapper.ParseInt32(array[1].Trim());
            int b = CellTokenMapper.ParseInt32(array[2].Trim());
            return Color.FromArgb(r, g, b);
        }
        else
        {
            return Color.FromName(value);
        }
    }

    /// <summary>
    /// Null or unknown text maps to Kind0. ResolveKindFromAlignment treats Kind0 as its first
    /// family, so unrecognized input still selects a layout.
    /// </summary>
    private HorizontalAlignment3 ParseHorizontalAlignment(string value)
    {
        if (value == null)
        {
            return HorizontalAlignment3.Kind0;
        }
        if (value == RecordTableEnumerator.GetString("", 10))
        {
            return HorizontalAlignment3.Kind3;
        }
        if (value == RecordTableEnumerator.GetString("", 10))
        {
            return HorizontalAlignment3.Kind1;
        }
        if (value == RecordTableEnumerator.GetString("", 10))
        {
            return HorizontalAlignment3.Kind4;
        }
        return HorizontalAlignment3.Kind0;
    }

    /// <summary>
    /// Reads an archive entry line by line. ReadLine strips line terminators and nothing is put
    /// back, so the returned text is all the lines run together with no separators.
    /// </summary>
    private string ReadEntryText(string name)
    {
        Stream stream = OpenEntry(name);
        StreamReader reader = new StreamReader(stream);
        StringBuilder builder = new StringBuilder();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            builder.Append(line);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Maps eight layout names to layout kinds through a dictionary built on first use and cached
    /// in a static field. Null or unmatched text returns Kind14, the same default ResolveLayoutKind
    /// uses for unknown shape names.
    /// </summary>
    private TokenKind3 ParseLayoutKind(string value)
    {
        if (value != null)
        {
            if (FunctionTable.LayoutKindIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(8);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 0);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 1);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 2);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 3);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 4);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 5);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 6);
                indexes.Add(RecordTableEnumerator.GetString("", 5), 7);
                FunctionTable.LayoutKindIndexes = indexes;
            }
            int index;
            if (FunctionTable.LayoutKindIndexes.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return TokenKind3.Kind0;
                    case 1:
                        return TokenKind3.Kind37;
                    case 2:
                        return TokenKind3.Kind14;
                    case 3:
                        return TokenKind3.Kind44;
                    case 4:
                        return TokenKind3.Kind35;
                    case 5:
                        return TokenKind3.Kind60;
                    case 6:
                        return TokenKind3.Kind57;
                    case 7:
                        return TokenKind3.Kind65;
                }
            }
        }
        return TokenKind3.Kind14;
    }

    /// <summary>
    /// Picks a cell's shape type from its lowercased shape name. An empty name keeps the sheet's
    /// layout, and an unknown name gives Kind14. Within each case, the flags refine the choice. For
    /// example, in case 0 the percent check runs before the 3D check, so a style with both flags
    /// ends at the 3D kind.
    /// </summary>
    private TokenKind3 ResolveLayoutKind(Worksheet2 sheet, string shapeName, CellStyle seriesStyle, CellStyle style, bool hasLayout)
    {
        if (shapeName == null || shapeName == "")
        {
            return sheet.Layout();
        }
        TokenKind3 kind = sheet.Layout();
        string name = shapeName.ToLower();
        if (FunctionTable.LayoutNameIndexes == null)
        {
            Dictionary<string, int> indexes = new Dictionary<string, int>(9);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 0);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 1);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 2);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 3);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 4);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 5);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 6);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 7);
            indexes.Add(RecordTableEnumerator.GetString("", 4), 8);
            FunctionTable.LayoutNameIndexes = indexes;
        }
        int index;
        if (!FunctionTable.LayoutNameIndexes.TryGetValue(name, out index))
        {
            return TokenKind3.Kind14;
        }
        switch (index)
        {
            case 0:
                if (hasLayout)
                {
                    kind = TokenKind3.Kind3;
                    // Both checks are plain if statements, so with both flags set, Kind4 is
                    // assigned and then replaced by Kind5.
                    if (seriesStyle.IsPercent())
                    {
                        kind = TokenKind3.Kind4;
                    }
                    if (seriesStyle.IsThreeD())
                    {
                        kind = TokenKind3.Kind5;
                    }
                }
                else
                {
                    kind = TokenKind3.Kind0;
                    if (seriesStyle.IsPercent())
                    {
                        kind = TokenKind3.Kind1;
                    }
                    if (seriesStyle.IsThreeD())
                    {
                        kind = TokenKind3.Kind2;
                    }
                }
                break;
            case 1:
                // This is an else-if chain, unlike case 0, so percent takes precedence over 3D
                // here, and hasLayout matters only when neither flag is set.
                if (seriesStyle.IsPercent())
                {
                    kind = TokenKind3.Kind38;
                }
                else if (seriesStyle.IsThreeD())
                {
                    kind = TokenKind3.Kind39;
                }
                else if (hasLayout)
                {
                    kind = TokenKind3.Kind43;
                }
                else
                {
                    kind = TokenKind3.Kind37;
                }
                break;
            case 2:
                if (hasLayout)
                {
                    // With a layout present, the choice is left to the horizontal alignment, with
                    // the sheet's current layout as the fallback for alignments that function does
                    // not handle.
                    kind = ResolveKindFromAlignment(seriesStyle, style, sheet.Layout());
                }
                else if (seriesStyle.IsStacked())
                {
                    kind = TokenKind3.Kind6;
                    if (seriesStyle.IsPercent())
                    {
                        kind = TokenKind3.Kind7;
                    }
                    if (seriesStyle.IsThreeD())
                    {
                        kind = TokenKind3.Kind8;
                    }
                }
                else
                {
                    kind = TokenKind3.Kind14;
                    if (seriesStyle.IsPercent())
                    {
                        kind = TokenKind3.Kind15;
                    }
                    if (seriesStyle.IsThreeD())
                    {
                        kind = TokenKind3.Kind16;
                    }
                }
                break;
            case 3:
                // The result depends on the sheet's current layout. When the layout is already
                // Kind35, it is kept, or switched to Kind36 when the element's style carries a
                // point index.
                if (sheet.Layout() == TokenKind3.Kind35)
                {
                    kind = TokenKind3.Kind35;
                    if (!IsNullOrEmpty(style.GetPointIndex()))
                    {
                        kind = TokenKind3.Kind36;
                    }
                }
                else if (hasLayout)
                {
                    kind = TokenKind3.Kind45;
                    if (!IsNullOrEmpty(style.GetPointIndex()))
                    {
                        kind = TokenKind3.Kind48;
                    }
                }
                else
                {
                    kind = TokenKind3.Kind44;
                    if (!IsNullOrEmpty(style.GetPointIndex()))
                    {
                        kind = TokenKind3.Kind47;
                    }
                }
                break;
            case 4:
                kind = TokenKind3.Kind35;
                if (!IsNullOrEmpty(style.GetPointIndex()))
                {
                    kind = TokenKind3.Kind36;
                }
                break;
            case 5:
                kind = TokenKind3.Kind60;
                break;
            case 6:
                kind = TokenKind3.Kind57;
                break;
            case 7:
                kind = TokenKind3.Kind65;
                break;
            case 8:
                if (hasLayout)
                {
                    kind = TokenKind3.Kind13;
                }
                else
                {
                    kind = TokenKind3.Kind12;
                }
                break;
            default:
                kind = TokenKind3.Kind14;
                break;
        }
        return kind;
    }

    /// <summary>
    /// Chooses a kind from the element style's horizontal alignment: four families, each split into
    /// stacked and unstacked variants. In the unstacked variants, smooth, percent and 3D are
    /// checked in that order and later checks overwrite earlier ones, so smooth with percent gives
    /// the percent kind. An alignment not listed returns current unchanged.
    /// </summary>
    private TokenKind3 ResolveKindFromAlignment(CellStyle seriesStyle, CellStyle style, TokenKind3 current)
    {
        TokenKind3 kind = current;
        switch (style.GetHorizontalAlignment())
        {
            case HorizontalAlignment3.Kind0:
                if (style.IsStacked())
                {
                    kind = TokenKind3.Kind9;
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind10;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind11;
                    }
                }
                else
                {
                    kind = TokenKind3.Kind18;
                    if (style.IsSmooth())
                    {
                        kind = TokenKind3.Kind17;
                    }
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind19;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind20;
                    }
                }
                break;
            case HorizontalAlignment3.Kind1:
                if (style.IsStacked())
                {
                    kind = TokenKind3.Kind53;
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind54;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind55;
                    }
                }
                else
                {
                    kind = TokenKind3.Kind50;
                    if (style.IsSmooth())
                    {
                        kind = TokenKind3.Kind56;
                    }
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind51;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind52;
                    }
                }
                break;
            case HorizontalAlignment3.Kind3:
                if (style.IsStacked())
                {
                    kind = TokenKind3.Kind31;
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind32;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind33;
                    }
                }
                else
                {
                    kind = TokenKind3.Kind28;
                    if (style.IsSmooth())
                    {
                        kind = TokenKind3.Kind34;
                    }
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind29;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind30;
                    }
                }
                break;
            case HorizontalAlignment3.Kind4:
                if (style.IsStacked())
                {
                    kind = TokenKind3.Kind24;
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind25;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind26;
                    }
                }
                else
                {
                    kind = TokenKind3.Kind21;
                    if (style.IsSmooth())
                    {
                        kind = TokenKind3.Kind27;
                    }
                    if (style.IsPercent())
                    {
                        kind = TokenKind3.Kind22;
                    }
                    if (style.IsThreeD())
                    {
                        kind = TokenKind3.Kind23;
                    }
                }
                break;
        }
        return kind;
    }

    /// <summary>
    /// Gives the same result as string.IsNullOrEmpty.
    /// </summary>
    private bool IsNullOrEmpty(string value)
    {
        return value == null || value == "";
    }

    /// <summary>
    /// Null or empty input is returned as it is. Input containing the marker is split into parts,
    /// and each part is rewritten by NormalizeRangePart. The parts are rejoined with a separator,
    /// and one string is then removed from the whole result. Input without the marker is rewritten
    /// directly and has the text after its first '!' appended, so it must contain at least one '!'
    /// or Split(...)[1] throws IndexOutOfRangeException.
    /// </summary>
    private string NormalizeReference(string reference)
    {
        if (reference == null || reference == "")
        {
            return reference;
        }
        string[] parts;
        if (reference.IndexOf(RecordTableEnumerator.GetString("", 1)) >= 0)
        {
            if (reference.IndexOf(RecordTableEnumerator.GetString("", 1)) > -1)
            {
                // Regex.Split treats the marker text as a regular expression pattern, not a
                // literal string.
                parts = Regex.Split(reference, RecordTableEnumerator.GetString("", 1));
            }
            else if (reference.IndexOf(RecordTableEnumerator.GetString("", 1)) != reference.LastIndexOf(RecordTableEnumerator.GetString("", 1)))
            {
                // Splits on single spaces, so two spaces in a row produce an empty part, which
                // NormalizeRangePart cannot split on ':'.
                parts = reference.Split(new char[] { ' ' });
            }
            else
            {
                parts = new string[] { reference };
            }
        }
        else
        {
            reference = reference.Replace(RecordTableEnumerator.GetString("", 1), RecordTableEnumerator.GetString("", 1));
            return reference + RecordTableEnumerator.GetString("", 1) + reference.Split(new char[] { '!' })[1];
        }
        StringBuilder builder = new StringBuilder();
        string separator = "";
        for (int i = 0; i < parts.Length; i++)
        {
            builder.Append(separator);
            builder.Append(NormalizeRangePart(parts[i]));
            separator = RecordTableEnumerator.GetString("", 1);
        }
        return builder.Replace(RecordTableEnumerator.GetString("", 1), "").ToString();
    }

    /// <summary>
    /// Rewrites one start:end range. The part must contain ':', otherwise parts[1] throws
    /// IndexOutOfRangeException. The end is trimmed differently depending on whether the marker
    /// sits at the same position in both halves. The start then has two replacements applied, and
    /// the cleaned end is appended after the separator.
    /// </summary>
    private string NormalizeRangePart(string range)
    {
        string[] parts = range.Split(new char[] { ':' });
        string start = parts[0];
        string end = parts[1];
        int index = start.IndexOf(RecordTableEnumerator.GetString("", 1));
        if (index != end.IndexOf(RecordTableEnumerator.GetString("", 1)))
        {
            end = end.Substring(1);
        }
        else
        {
            end = end.Substring(end.LastIndexOf(RecordTableEnumerator.GetString("", 1)) + 1);
        }
        StringBuilder builder = new StringBuilder(start.Replace(RecordTableEnumerator.GetString("", 1), RecordTableEnumerator.GetString("", 1)).Replace(RecordTableEnumerator.GetString("", 1), ""));
        builder.Append(RecordTableEnumerator.GetString("", 1));
        builder.Append(end.Replace(RecordTableEnumerator.GetString("", 1), ""));
        return builder.ToString();
    }

    /// <summary>
    /// Returns the text after the last occurrence of the marker. When there is none, LastIndexOf
    /// gives -1, and adding 1 starts the substring at 0, so the whole string comes back.
    /// </summary>
    private string GetLastSegment(string value)
    {
        if (value == null)
        {
            return null;
        }
        return value.Substring(value.LastIndexOf(RecordTableEnumerator.GetString("", 5)) + 1);
    }

    /// <summary>
    /// Splits a reference into a prefix, a first address and a last address, each parsed into two
    /// numbers by ParseCellAddress. The direction text may shift the start of the first address.
    /// The method then returns one reference per first-number value from start to end, each
    /// spanning the two second numbers. For example, first numbers 3 and 5 give 5 - 3 + 1 = 3
    /// entries.
    /// </summary>
    private string[] ExpandReferences(string reference, string direction)
    {
        string[] references = null;
        if (IsNullOrEmpty(reference))
        {
            return references;
        }
        int start = reference.IndexOf(RecordTableEnumerator.GetString("", 6));
        int end = reference.IndexOf(RecordTableEnumerator.GetString("", 6));
        string prefix = reference.Substring(0, start + 1);
        string first = reference.Substring(start + 1, end - start - 1);
        string last = reference.Substring(end + 1);
        int firstIndex = -1;
        int firstOffset = -1;
        int lastIndex = -1;
        int lastOffset = -1;
        DateConverter.ParseCellAddress(first, out firstIndex, out firstOffset);
        DateConverter.ParseCellAddress(last, out lastIndex, out lastOffset);
        // The three matches shift both numbers, only the second, or only the first. An unmatched
        // direction leaves the start as parsed, so the first address itself is included in the
        // output.
        if (direction == RecordTableEnumerator.GetString("", 6))
        {
            firstIndex++;
            firstOffset++;
        }
        else if (direction == RecordTableEnumerator.GetString("", 6))
        {
            firstOffset++;
        }
        else if (direction == RecordTableEnumerator.GetString("", 6))
        {
            firstIndex++;
        }
        // When the last number is one below the (possibly shifted) first, the array is empty;
        // anything lower gives a negative size, and the array creation throws OverflowException.
        references = new string[lastIndex - firstIndex + 1];
        for (int i = 0; i < lastIndex - firstIndex + 1; i++)
        {
            references[i] = prefix + DateConverter.FormatCellAddress(firstIndex + i, firstOffset) + RecordTableEnumerator.GetString("", 6) + DateConverter.FormatCellAddress(firstIndex + i, lastOffset);
        }
        return references;
    }

    /// <summary>
    /// Maps eleven marker names to AlignmentKind5 values; two pairs of names share a result.
    /// Unknown or null text gives Kind0. This parser never returns Kind5, the value ReadCellPoints
    /// treats as no marker, so any parsed value, even Kind0, is applied there.
    /// </summary>
    private AlignmentKind5 ParseAlignmentKind5(string value)
    {
        if (value != null)
        {
            if (FunctionTable.MarkerKindIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(11);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 0);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 1);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 2);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 3);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 4);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 5);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 6);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 7);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 8);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 9);
                indexes.Add(RecordTableEnumerator.GetString("", 7), 10);
                FunctionTable.MarkerKindIndexes = indexes;
            }
            int index;
            if (FunctionTable.MarkerKindIndexes.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return AlignmentKind5.Kind7;
                    case 1:
                        return AlignmentKind5.Kind1;
                    case 2:
                        return AlignmentKind5.Kind3;
                    case 3:
                        return AlignmentKind5.Kind9;
                    case 4:
                        return AlignmentKind5.Kind4;
                    case 5:
                        return AlignmentKind5.Kind2;
                    case 6:
                    case 7:
                        return AlignmentKind5.Kind6;
                    case 8:
                        return AlignmentKind5.Kind8;
                    case 9:
                    case 10:
                        return AlignmentKind5.Kind10;
                }
            }
        }
        return AlignmentKind5.Kind0;
    }

    /// <summary>
    /// Returns null when the archive has no entry of that name; otherwise it returns the stream
    /// that the archive opens for the entry.
    /// </summary>
    private Stream OpenEntry(string name)
    {
        PackageArchive archive = context.Archive;
        ZipEntry entry = archive.FindEntry(name);
        if (entry == null)
        {
            return null;
        }
        return archive.OpenStream(entry);
    }

    /// <summary>
    /// Folds an angle toward the range -90 to 90. Values up to 90 are returned as they are,
    /// negatives included; values from 90 to 270 become 180 - angle; values from 270 up become 360
    /// - angle. For example, 135 gives 45, 200 gives -20, 300 gives 60 and 270 gives 90. int.Parse
    /// throws on text that is not numeric.
    /// </summary>
    private int NormalizeAngle(string value)
    {
        int angle = int.Parse(value);
        if (angle <= 90 || angle >= 270)
        {
            if (angle < 270)
            {
                return angle;
            }
            return 360 - angle;
        }
        return 180 - angle;
    }

    /// <summary>
    /// Same folding as NormalizeAngle except at exactly 270, which falls into the middle band here:
    /// 180 - 270 gives -90 instead of 90. It parses with CellTokenMapper.ParseInt32 rather than
    /// int.Parse.
    /// </summary>
    private int NormalizeAngleValue(string value)
    {
        int angle = CellTokenMapper.ParseInt32(value);
        if (angle <= 90 || angle > 270)
        {
            if (angle <= 270)
            {
                return angle;
            }
            return 360 - angle;
        }
        return 180 - angle;
    }

    /// <summary>
    /// Five pattern names map to specific kinds. Null or unknown text gives Kind6, which ReadRows
    /// treats as no pattern, so an unrecognized name never overrides a cell's pattern.
    /// </summary>
    private AlignmentKind6 ParseAlignmentKind6(string value)
    {
        if (value == null)
        {
            return AlignmentKind6.Kind6;
        }
        if (value == RecordTableEnumerator.GetString("", 19))
        {
            return AlignmentKind6.Kind1;
        }
        if (value == RecordTableEnumerator.GetString("", 19))
        {
            return AlignmentKind6.Kind0;
        }
        if (value == RecordTableEnumerator.GetString("", 19))
        {
            return AlignmentKind6.Kind3;
        }
        if (value == RecordTableEnumerator.GetString("", 19))
        {
            return AlignmentKind6.Kind2;
        }
        if (value == RecordTableEnumerator.GetString("", 19))
        {
            return AlignmentKind6.Kind4;
        }
        return AlignmentKind6.Kind6;
    }

    /// <summary>
    /// Drops a two-character suffix when the text ends with either recognized unit; unlike
    /// ParseSizeToPixels, it applies no unit conversion. For example, 3.5 followed by either suffix
    /// gives 3.5. A null value throws NullReferenceException, and text that is not numeric throws
    /// FormatException.
    /// </summary>
    private double ParseLength(string value)
    {
        if (value.EndsWith(RecordTableEnumerator.GetString("", 18)) || value.EndsWith(RecordTableEnumerator.GetString("", 18)))
        {
            return double.Parse(value.Substring(0, value.Length - 2));
        }
        return double.Parse(value);
    }

    /// <summary>
    /// Four position names map to border style kinds. Null or unknown text gives Kind3.
    /// </summary>
    private BorderStyleKind ParseBorderStyle(string value)
    {
        if (value == null)
        {
            return BorderStyleKind.Kind3;
        }
        if (value == RecordTableEnumerator.GetString("", 13))
        {
            return BorderStyleKind.Kind2;
        }
        if (value == RecordTableEnumerator.GetString("", 13))
        {
            return BorderStyleKind.Kind0;
        }
        if (value == RecordTableEnumerator.GetString("", 13))
        {
            return BorderStyleKind.Kind4;
        }
        if (value == RecordTableEnumerator.GetString("", 13))
        {
            return BorderStyleKind.Kind1;
        }
        return BorderStyleKind.Kind3;
    }
}
