using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal class WorksheetXmlParser
{
    private WorkbookContext2 workbook;
    private Hashtable styles;

    internal WorksheetXmlParser(WorkbookContext2 workbook)
    {
        this.workbook = workbook;
        this.styles = new Hashtable();
    }

    internal void ReadElement(Worksheet2 sheet, int row, int column, Hashtable attributes, XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            DocumentItem item = new DocumentItem();
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == "fileid")
                {
                    item.Description = SpreadsheetHelpers.StripLeadingPrefix(reader.Value);
                }
            }
            reader.MoveToElement();
            SheetContext target = this.CreateSheetContext(sheet, attributes, item, row, column);
            target.pva(false);
            Stream stream = this.OpenEntry(item.Description + "/document.xml");
            XmlDocument document = XmlHelper2.LoadXmlStream(stream);
            XmlNodeList objects = document.GetElementsByTagName("object");
            this.ReadStyles(objects);
            XmlNodeList pages = document.GetElementsByTagName("page");
            this.ReadPages(pages, target);
        }
        reader.Skip();
    }

    public static int ParseDimensionToPixels(string text)
    {
        if (text.ToLower().IndexOf("mm") > -1)
        {
            return (int)(double.Parse(text.Substring(0, text.Length - 2)) * 96d / 72d + 0.005);
        }
        if (text.ToLower().IndexOf("cm") > -1)
        {
            return (int)(double.Parse(text.Substring(0, text.Length - 2)) * 96d);
        }
        if (text.ToLower().IndexOf("pt") > -1)
        {
            return (int)double.Parse(text.Substring(0, text.Length - 2));
        }
        return (int)double.Parse(text);
    }

    private SheetContext CreateSheetContext(Worksheet2 sheet, Hashtable attributes, DocumentItem item, int row, int column)
    {
        int anchorRow;
        int anchorColumn;
        string category = this.GetAfterLastDash((string)attributes["category"]);
        int left = ParseDimensionToPixels(attributes["startX"].ToString());
        int top = ParseDimensionToPixels(attributes["startY"].ToString());
        int width = ParseDimensionToPixels(attributes["cx"].ToString());
        int height = ParseDimensionToPixels(attributes["cy"].ToString());
        int index;
        if (category == null)
        {
            index = sheet.Children().AddShape(item.Parent, left, top, width, height);
        }
        else
        {
            FormatDetector.ParseCellAddress(category, out anchorRow, out anchorColumn);
            index = sheet.Children().AddShapeSized(item.Parent, row, column, anchorRow, anchorColumn);
        }
        SheetContext result = sheet.Children().ajws(index);
        result.StyledCell.SetCropped(row, top, column, left, height, width);
        return result;
    }

    private void ReadPages(XmlNodeList pages, SheetContext target)
    {
        for (int i = 0; i < pages.Count; i++)
        {
            XmlElement page = (XmlElement)pages[i];
            XmlNodeList children = page.ChildNodes;
            for (int j = 0; j < children.Count; j++)
            {
                object node = children[j];
                if (node is XmlText)
                {
                    continue;
                }
                XmlElement element = (XmlElement)node;
                if (element.LocalName == "background")
                {
                    this.ReadBackground(element.ChildNodes, target);
                }
            }
        }
    }

    private void ReadBackground(XmlNodeList nodes, SheetContext target)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            if (element.LocalName != "fillstyle")
            {
                continue;
            }
            string type = EnumTextConverter2.GetAttributeValue(element, "object");
            if (type == "")
            {
                return;
            }
            target.ptd(this.ParseFunctionId(type));
            target.StyledCell.SetWidthPixels((int)this.ParseLength(EnumTextConverter2.GetAttributeValue(element, "")));
            target.StyledCell.SetHeightPixels((int)this.ParseLength(EnumTextConverter2.GetAttributeValue(element, "")));
            string styleId = EnumTextConverter2.GetAttributeValue(element, "color");
            if (!this.IsNullOrEmpty(styleId))
            {
                DocumentItem style = (DocumentItem)this.styles[styleId];
                Color color = style.BorderColor;
                if (color.IsEmpty)
                {
                    target.pum().GetLayer().mxf(Color.White);
                }
                else
                {
                    target.pum().GetLayer().mxf(style.BorderColor);
                }
            }
            this.ReadObjects(element.ChildNodes, target);
        }
    }

    private void ReadObjects(XmlNodeList nodes, SheetContext target)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string name = element.LocalName;
            if (name == "background")
            {
                string styleId = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(styleId))
                {
                    DocumentItem style = (DocumentItem)this.styles[styleId];
                    if (style != null)
                    {
                        target.pui().BuildDisplay().viv(style.ActiveSession);
                    }
                    if (style != null && !this.IsNullOrEmpty(style.Notes))
                    {
                        target.pui().SetRotation(this.NormalizeAngle(style.Notes));
                    }
                    string left = EnumTextConverter2.GetAttributeValue(element, "startX");
                    if (!this.IsNullOrEmpty(left))
                    {
                        target.pui().SetLeft((int)this.ToHorizontalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(left))));
                    }
                    string top = EnumTextConverter2.GetAttributeValue(element, "startY");
                    if (!this.IsNullOrEmpty(top))
                    {
                        target.pui().SetTop((int)this.ToVerticalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(top))));
                    }
                }
                this.ReadName(element.ChildNodes, target);
            }
            else if (name == "object")
            {
                string alignment = EnumTextConverter2.GetAttributeValue(element, "cx");
                if (!this.IsNullOrEmpty(alignment))
                {
                    target.put().Mode = this.ParseAlignmentKind(alignment);
                }
                string left = EnumTextConverter2.GetAttributeValue(element, "cy");
                if (!this.IsNullOrEmpty(left))
                {
                    target.put().SetLeft((int)this.ToHorizontalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(left))));
                }
                string top = EnumTextConverter2.GetAttributeValue(element, "category");
                if (!this.IsNullOrEmpty(top))
                {
                    target.put().SetTop((int)this.ToVerticalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(top))));
                }
                target.pva(true);
            }
            else if (name == "object0")
            {
                string styleId = EnumTextConverter2.GetAttributeValue(element, "maxwidth");
                string reference = this.NormalizeReference(EnumTextConverter2.GetAttributeValue(element, "maxheight"));
                string mode = EnumTextConverter2.GetAttributeValue(element, "rotation");
                string left = EnumTextConverter2.GetAttributeValue(element, "clientdata");
                if (!this.IsNullOrEmpty(left))
                {
                    target.pul().SetLeft((int)this.ToHorizontalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(left))));
                }
                string top = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(top))
                {
                    target.pul().SetTop((int)this.ToVerticalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(top))));
                }
                string right = EnumTextConverter2.GetAttributeValue(element, "x:BackColor");
                target.pul().SetBottom((int)this.ToHorizontalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(right) - this.ParseLength(left))));
                string bottom = EnumTextConverter2.GetAttributeValue(element, "x:ForeColor");
                target.pul().SetRight((int)this.ToVerticalUnits(target, SpreadsheetHelpers.CentimetersToInches(this.ParseLength(bottom) - this.ParseLength(top))));
                string verticalAlign = EnumTextConverter2.GetAttributeValue(element, "x:TextVAlign");
                target.pul().Caption = verticalAlign;
                if (this.IsNullOrEmpty(styleId))
                {
                    continue;
                }
                DocumentItem style = (DocumentItem)this.styles[styleId];
                if (style.IsDirty)
                {
                    FunctionId kind = target.puf();
                    if ((int)kind > 14)
                    {
                        if (kind == (FunctionId)37)
                        {
                            target.ptd((FunctionId)43);
                        }
                        else if (kind == (FunctionId)44)
                        {
                            target.ptd((FunctionId)45);
                        }
                    }
                    else if (kind == 0)
                    {
                        target.ptd((FunctionId)3);
                    }
                    else if (kind == (FunctionId)14)
                    {
                        target.ptd(style.IsVisible ? (FunctionId)9 : (FunctionId)18);
                    }
                }
                target.pta(style.IsPinned);
                this.ReadControlData(element.ChildNodes, target, style, reference, mode);
            }
        }
    }

    private double ToHorizontalUnits(SheetContext target, double value)
    {
        return value * 4000d / target.StyledCell.GetWidthPixels();
    }

    private double ToVerticalUnits(SheetContext target, double value)
    {
        return value * 4000d / target.StyledCell.GetHeightPixels();
    }

    private void ReadName(XmlNodeList nodes, SheetContext target)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            if (element.LocalName == "name")
            {
                target.pui().SetText(element.InnerText);
            }
        }
    }

    private void ReadControlData(XmlNodeList nodes, SheetContext target, DocumentItem style, string reference, string mode)
    {
        int cellIndex = -1;
        bool isDirty = style.IsDirty;
        string linkedRange = null;
        string seriesRange = null;
        string[] ranges = null;
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string name = element.LocalName;
            if (name == null)
            {
                continue;
            }
            if (LookupTables.LookupTable195 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add("linestyle", 0);
                table.Add("fillcolor", 1);
                table.Add("fillstyle", 2);
                table.Add("lineparameters", 3);
                table.Add("annotation", 4);
                table.Add("data", 5);
                LookupTables.LookupTable195 = table;
            }
            int section;
            if (!LookupTables.LookupTable195.TryGetValue(name, out section))
            {
                continue;
            }
            switch (section)
            {
                case 2:
                {
                    string seriesMode = EnumTextConverter2.GetAttributeValue(element, "");
                    string seriesStyleId = EnumTextConverter2.GetAttributeValue(element, "");
                    if (!this.IsNullOrEmpty(seriesStyleId))
                    {
                        DocumentItem seriesStyle = (DocumentItem)this.styles[seriesStyleId];
                        if (seriesStyle != null && seriesMode != null)
                        {
                            if (seriesMode == "")
                            {
                                target.pun().Border().aoko(seriesStyle.FillColor);
                                target.pun().Border().aoko(seriesStyle.Layout);
                                target.pun().Glow().BuildRecords().vjc(seriesStyle.ActiveSession.vjp());
                                // the ODS axis line weight (twin XmlSheetReader: axis SetWeight) has no setter taking it on ChartElementFormat in any file
#if MELLARIO_UNSETTLED_ODS_AXISWEIGHT
                                target.pun().sbf(seriesStyle.Policy);
#endif
                                if (seriesStyle.Notes != null)
                                {
                                    target.pun().Glow().aicc(this.NormalizeAngleValue(seriesStyle.Notes));
                                }
                            }
                            else if (seriesMode == "cy")
                            {
                                target.puo().Border().aoko(seriesStyle.FillColor);
                                target.puo().Border().aoko(seriesStyle.Layout);
                                target.puo().Glow().BuildRecords().vjc(seriesStyle.ActiveSession.vjp());
                                // the ODS axis line weight (twin XmlSheetReader: axis SetWeight) has no setter taking it on ChartElementFormat in any file
#if MELLARIO_UNSETTLED_ODS_AXISWEIGHT
                                target.puo().sbf(seriesStyle.Policy);
#endif
                                if (seriesStyle.Notes != null)
                                {
                                    target.puo().Glow().aicc(this.NormalizeAngleValue(seriesStyle.Notes));
                                }
                            }
                            else if (seriesMode == "maxwidth")
                            {
                                target.puq().Border().aoko(seriesStyle.FillColor);
                                target.puq().Border().aoko(seriesStyle.Layout);
                                target.puq().Glow().BuildRecords().vjc(seriesStyle.ActiveSession.vjp());
                                // the ODS axis line weight (twin XmlSheetReader: axis SetWeight) has no setter taking it on ChartElementFormat in any file
#if MELLARIO_UNSETTLED_ODS_AXISWEIGHT
                                target.puq().sbf(seriesStyle.Policy);
#endif
                                if (seriesStyle.Notes != null)
                                {
                                    target.puq().Glow().aicc(this.NormalizeAngleValue(seriesStyle.Notes));
                                }
                            }
                            else if (seriesMode == "cx")
                            {
                                target.pup().Border().aoko(seriesStyle.FillColor);
                                target.pup().Border().aoko(seriesStyle.Layout);
                                target.pup().Glow().BuildRecords().vjc(seriesStyle.ActiveSession.vjp());
                                // the ODS axis line weight (twin XmlSheetReader: axis SetWeight) has no setter taking it on ChartElementFormat in any file
#if MELLARIO_UNSETTLED_ODS_AXISWEIGHT
                                target.pup().sbf(seriesStyle.Policy);
#endif
                                if (seriesStyle.Notes != null)
                                {
                                    target.pup().Glow().aicc(this.NormalizeAngleValue(seriesStyle.Notes));
                                }
                            }
                        }
                    }
                    this.ReadSeriesStyle(element.ChildNodes, target, seriesMode, out seriesRange);
                    if (linkedRange == null)
                    {
                        linkedRange = seriesRange;
                    }
                    break;
                }
                case 3:
                {
                    string cellStyleId = EnumTextConverter2.GetAttributeValue(element, "");
                    DocumentItem cellStyle = (DocumentItem)this.styles[cellStyleId];
                    string formula = this.NormalizeReference(EnumTextConverter2.GetAttributeValue(element, ""));
                    string typeName = EnumTextConverter2.GetAttributeValue(element, "");
                    string enabledText = EnumTextConverter2.GetAttributeValue(element, "");
                    CellEntry cell = new CellEntry(this.workbook.Owner.adbc(), target.puh(), ++cellIndex);
                    FunctionId kind = target.puf();
                    string input = EnumTextConverter2.GetAttributeValue(element, "");
                    if (!this.IsNullOrEmpty(input))
                    {
                        cell.ParseCellInput("" + SpreadsheetHelpers.NormalizeSheetName(input));
                    }
                    if (target.puf() != (FunctionId)36)
                    {
                        kind = this.ResolveFunction(target, typeName, style, cellStyle, isDirty);
                    }
                    bool enabled = enabledText == "";
                    for (int j = 0; j < target.pug().Count; j++)
                    {
                        if (target.pug().krn(j).Kind() == kind && target.pug().krn(j).Enabled() == enabled)
                        {
                            cell.SetCurrentRecord(target.pug().krn(j));
                        }
                    }
                    if (cell.CurrentRecord() == null)
                    {
                        ChartOptions options = new ChartOptions(target.pug(), kind, enabled);
                        target.pug().kro(options);
                        cell.SetCurrentRecord(options);
                    }
                    cell.AssignValue(kind);
                    if (style.Summary != null && !"".Equals(style.Summary))
                    {
                        try
                        {
                            int angle = int.Parse(style.Summary);
                            angle = 90 - angle;
                            if (angle < 0)
                            {
                                angle += 360;
                            }
                            cell.NumberFormatIndex = (short)angle;
                        }
                        catch
                        {
                        }
                    }
                    cell.FormulaText = formula;
                    if (formula == null && reference != null)
                    {
                        if (ranges == null)
                        {
                            ranges = this.SplitRange(reference, mode);
                        }
                        cell.FormulaText = ranges[cellIndex];
                    }
                    target.puh().Include(cell);
                    if (cellStyle != null)
                    {
                        Color borderColor = cellStyle.BorderColor;
                        if (!borderColor.IsEmpty)
                        {
                            cell.FormatData().mxf(cellStyle.BorderColor);
                        }
                        Color fillColor = cellStyle.FillColor;
                        if (!fillColor.IsEmpty)
                        {
                            cell.MaxBound.aoko(cellStyle.FillColor);
                        }
                        if (cellStyle.Layout != (ChartMarkerKind)6)
                        {
                            cell.MaxBound.aoko(cellStyle.Layout);
                        }
                        if (cellStyle.Index != 0)
                        {
                            cell.MaxBound.aole(cellStyle.Index);
                        }
                        if (cellStyle.DisplayMode != (RecordKind3)8)
                        {
                            cell.MergeRegion().SetKindInternal(cellStyle.DisplayMode);
                        }
                        // the ODS data-label appearance (twin XmlSheetReader: SetFieldValue) has no setter on CellFormat3 in any file
#if MELLARIO_UNSETTLED_ODS_LABELAPPEARANCE
                        cell.MergeRegion().abnj(cellStyle.Appearance);
#endif
                        if (cellStyle.IsReadOnly)
                        {
                            cell.MergeRegion().SetHoveredRaw(true);
                        }
                        if (cellStyle.IsArchived)
                        {
                            cell.MergeRegion().ApplyFlag((ShadowType)5, true);
                        }
                        if (cellStyle.Prefix == "")
                        {
                            cell.MergeRegion().ApplyFlag((ShadowType)1, true);
                            cell.MergeRegion().ApplyFlag((ShadowType)2, true);
                        }
                        else if (cellStyle.Prefix == "")
                        {
                            cell.MergeRegion().ApplyFlag((ShadowType)1, true);
                        }
                        else if (cellStyle.Prefix == "")
                        {
                            cell.MergeRegion().ApplyFlag((ShadowType)2, true);
                        }
                    }
                    this.ReadCellFormat(element.ChildNodes, target, cell, cellStyle);
                    break;
                }
                case 4:
                {
                    string fillId = EnumTextConverter2.GetAttributeValue(element, "");
                    if (this.IsNullOrEmpty(fillId))
                    {
                        break;
                    }
                    DocumentItem fill = (DocumentItem)this.styles[fillId];
                    Color border = fill.BorderColor;
                    if (!border.IsEmpty && fill.Code != "")
                    {
                        if (target.pvz())
                        {
                            target.pvk().mxf(fill.BorderColor);
                        }
                        else
                        {
                            target.pul().GetLayer().mxf(fill.BorderColor);
                        }
                    }
                    else if (target.pvz())
                    {
                        target.pvk().mxf(Color.White);
                    }
                    else
                    {
                        target.pul().GetLayer().mxf(Color.White);
                    }
                    Color fillColor = fill.FillColor;
                    if (!fillColor.IsEmpty)
                    {
                        if (target.pvz())
                        {
                            target.pvk().mxq().aoko(fill.FillColor);
                        }
                        else
                        {
                            target.pul().GetSurface().aoko(fill.FillColor);
                        }
                    }
                    break;
                }
            }
        }
        if (!this.IsNullOrEmpty(linkedRange) && !this.CanResolveReference(linkedRange))
        {
            target.puh().ApplyText(this.NormalizeReference(linkedRange));
        }
        target.ptu(false);
    }

    private void ReadSeriesStyle(XmlNodeList nodes, SheetContext target, string mode, out string range)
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
            string name = element.LocalName;
            if (name == null)
            {
                continue;
            }
            if (name == "data")
            {
                string styleId = EnumTextConverter2.GetAttributeValue(element, "");
                this.ReadSeriesName(element.ChildNodes, target, mode, styleId);
            }
            else if (name == "fillstyle")
            {
                string styleId = EnumTextConverter2.GetAttributeValue(element, "");
                if (this.IsNullOrEmpty(styleId))
                {
                    continue;
                }
                DocumentItem seriesStyle = (DocumentItem)this.styles[styleId];
                if (mode == null)
                {
                    continue;
                }
                if (mode == "")
                {
                    target.pun().LineOrCreate().aoko(seriesStyle.FillColor);
                }
                else if (mode == "cy")
                {
                    target.puo().LineOrCreate().aoko(seriesStyle.FillColor);
                }
                else if (mode == "maxwidth")
                {
                    target.puq().LineOrCreate().aoko(seriesStyle.FillColor);
                }
                else if (mode == "cx")
                {
                    target.pup().LineOrCreate().aoko(seriesStyle.FillColor);
                }
            }
            else if (name == "")
            {
                range = EnumTextConverter2.GetAttributeValue(element, "");
            }
        }
    }

    private void ReadSeriesName(XmlNodeList nodes, SheetContext target, string mode, string styleId)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            if (element.LocalName != "name")
            {
                continue;
            }
            DocumentItem seriesStyle = (DocumentItem)this.styles[styleId];
            if (mode == "")
            {
                target.pun().TextFormat().SetText(element.InnerText);
                if (seriesStyle != null && !this.IsNullOrEmpty(seriesStyle.Notes))
                {
                    target.pun().TextFormat().SetRotation(this.NormalizeAngle(seriesStyle.Notes));
                }
            }
            if (mode == "cy")
            {
                target.puo().TextFormat().SetText(element.InnerText);
                if (seriesStyle != null && !this.IsNullOrEmpty(seriesStyle.Notes))
                {
                    target.puo().TextFormat().SetRotation(this.NormalizeAngle(seriesStyle.Notes));
                }
            }
            if (mode == "maxwidth")
            {
                target.puq().TextFormat().SetText(element.InnerText);
                if (seriesStyle != null && !this.IsNullOrEmpty(seriesStyle.Notes))
                {
                    target.puq().TextFormat().SetRotation(this.NormalizeAngle(seriesStyle.Notes));
                }
            }
            if (mode == "cx")
            {
                target.pup().TextFormat().SetText(element.InnerText);
                if (seriesStyle != null && !this.IsNullOrEmpty(seriesStyle.Notes))
                {
                    target.pup().TextFormat().SetRotation(this.NormalizeAngle(seriesStyle.Notes));
                }
            }
        }
    }

    private void ReadCellFormat(XmlNodeList nodes, SheetContext target, CellEntry cell, DocumentItem style)
    {
        int runIndex = 0;
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string name = element.LocalName;
            if (name == "textline")
            {
                continue;
            }
            if (name != "object")
            {
                runIndex++;
                continue;
            }
            string styleId = EnumTextConverter2.GetAttributeValue(element, "");
            string countText = EnumTextConverter2.GetAttributeValue(element, "");
            if (style.Subtitle == "")
            {
                cell.TextRun()[runIndex].Bounds().SetVisible(false);
            }
            if (this.IsNullOrEmpty(countText) && this.IsNullOrEmpty(styleId))
            {
                if (this.IsFormatKind(target.puf()))
                {
                    this.ApplyCellFormat(cell, style);
                }
                else
                {
                    Color border = style.BorderColor;
                    if (!border.IsEmpty)
                    {
                        cell.TextRun()[runIndex].Anchor().mxf(style.BorderColor);
                    }
                }
                runIndex++;
            }
            else if (this.IsNullOrEmpty(countText))
            {
                DocumentItem runStyle = (DocumentItem)this.styles[styleId];
                if (this.IsFormatKind(target.puf()))
                {
                    this.ApplyCellFormat(cell, style);
                }
                else
                {
                    Color border = style.BorderColor;
                    if (!border.IsEmpty)
                    {
                        Color runBorder = runStyle.BorderColor;
                        if (!runBorder.IsEmpty)
                        {
                            cell.TextRun()[runIndex].Anchor().mxf(runStyle.BorderColor);
                        }
                        else
                        {
                            cell.TextRun()[runIndex].Anchor().mxf(style.BorderColor);
                        }
                    }
                }
                if (!this.IsNullOrEmpty(runStyle.Alias))
                {
                    cell.TextRun()[runIndex].SelectItem(int.Parse(runStyle.Alias));
                }
                runIndex++;
            }
            else if (this.IsNullOrEmpty(styleId))
            {
                if (this.IsFormatKind(target.puf()))
                {
                    for (int j = 0; j < int.Parse(countText); j++)
                    {
                        this.ApplyCellFormat(cell, style);
                        runIndex++;
                    }
                }
                else
                {
                    for (int j = 0; j < int.Parse(countText); j++)
                    {
                        if (style != null)
                        {
                            Color border = style.BorderColor;
                            if (!border.IsEmpty)
                            {
                                cell.TextRun()[runIndex].Anchor().mxf(style.BorderColor);
                            }
                        }
                        runIndex++;
                    }
                }
            }
            else
            {
                DocumentItem runStyle = (DocumentItem)this.styles[styleId];
                if (this.IsFormatKind(target.puf()))
                {
                    for (int j = 0; j < int.Parse(countText); j++)
                    {
                        this.ApplyCellFormat(cell, style);
                        runIndex++;
                    }
                }
                else
                {
                    for (int j = 0; j < int.Parse(countText); j++)
                    {
                        Color border = style.BorderColor;
                        if (!border.IsEmpty)
                        {
                            cell.TextRun()[runIndex].Anchor().mxf(runStyle.BorderColor);
                        }
                        runIndex++;
                    }
                }
                if (!this.IsNullOrEmpty(runStyle.Alias))
                {
                    cell.TextRun()[runIndex].SelectItem(int.Parse(runStyle.Alias));
                }
            }
        }
    }

    private bool IsFormatKind(FunctionId kind)
    {
        return kind == (FunctionId)60 || kind == (FunctionId)37 || kind == (FunctionId)38 || kind == (FunctionId)39;
    }

    private void ApplyCellFormat(CellEntry cell, DocumentItem style)
    {
        Color fillColor = style.FillColor;
        if (!fillColor.IsEmpty)
        {
            cell.FormatProperties().FillColor = style.FillColor;
        }
        Color borderColor = style.BorderColor;
        if (!borderColor.IsEmpty)
        {
            cell.FormatProperties().LineColor = style.BorderColor;
        }
        if (style.Kind != (FontWeight)5)
        {
            cell.FormatProperties().Kind = style.Kind;
        }
        if (style.Width != 0d)
        {
            cell.FormatProperties().FontSize = (int)SpreadsheetHelpers.RoundCentimetersToPixels(this.workbook.Owner.adbc(), style.Width);
        }
        if (style.Height != 0d)
        {
            cell.FormatProperties().GetFill().SetTransparency(1d - style.Height);
        }
    }

    private void ReadStyles(XmlNodeList groups)
    {
        this.styles.Clear();
        for (int i = 0; i < groups.Count; i++)
        {
            XmlElement group = (XmlElement)groups[i];
            XmlNodeList children = group.ChildNodes;
            for (int j = 0; j < children.Count; j++)
            {
                object node = children[j];
                if (node is XmlText)
                {
                    continue;
                }
                XmlElement element = (XmlElement)node;
                if (element.LocalName != "")
                {
                    continue;
                }
                string id = EnumTextConverter2.GetAttributeValue(element, "");
                DocumentItem style = this.ReadStyle(element.ChildNodes);
                this.styles.Add(id, style);
            }
        }
    }

    private DocumentItem ReadStyle(XmlNodeList nodes)
    {
        DocumentItem style = new DocumentItem();
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (node is XmlText)
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string name = element.LocalName;
            if (name == null)
            {
                continue;
            }
            if (name == "")
            {
                string code = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(code))
                {
                    style.Code = code;
                }
                string borderColor = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(borderColor))
                {
                    style.BorderColor = ParseColor(borderColor);
                }
                string subtitle = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(subtitle))
                {
                    style.Subtitle = subtitle;
                }
                string layout = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(layout))
                {
                    style.Layout = this.ParseMarkerKind(layout);
                }
                string fillColor = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(fillColor))
                {
                    style.FillColor = ParseColor(fillColor);
                }
                string size = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(size))
                {
                    double value = double.Parse(size.Substring(0, size.Length - 2));
                    style.Index = (int)SpreadsheetHelpers.ConvertCentimetersToPoints(this.workbook.Owner.adbc(), value);
                }
                string percent = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(percent) && percent.EndsWith(""))
                {
                    style.Height = EnumTextConverter2.ParseDouble(percent.Substring(0, percent.Length - 1)) / 100d;
                }
            }
            else if (name == "")
            {
                style.Source = this.workbook.Owner.adbc();
                string fontSize = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(fontSize))
                {
                    style.ActiveSession.vjc((int)this.ParseLength(fontSize));
                }
                string fontColor = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(fontColor))
                {
                    style.ActiveSession.viv(ParseColor(fontColor));
                }
                string fontName = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(fontName))
                {
                    style.ActiveSession.vja(fontName);
                }
                string fontFlag = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(fontFlag))
                {
                    style.ActiveSession.vjc(fontFlag.ToLower() == "");
                }
            }
            else if (name == "")
            {
                string visible = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(visible))
                {
                    style.IsVisible = bool.Parse(visible);
                }
                string enabled = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(enabled))
                {
                    style.IsEnabled = bool.Parse(enabled);
                }
                string locked = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(locked))
                {
                    style.IsLocked = bool.Parse(locked);
                }
                string hidden = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(hidden))
                {
                    style.IsHidden = bool.Parse(hidden);
                }
                string alias = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(alias))
                {
                    style.Alias = alias;
                }
                string kind = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(kind))
                {
                    style.Kind = this.ParseFontWeight(kind);
                }
                string width = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(width) && width.EndsWith(""))
                {
                    width = width.Substring(0, width.Length - 2);
                    style.Width = EnumTextConverter2.ParseDouble(width);
                }
                string notes = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(notes))
                {
                    style.Notes = notes;
                }
                string summary = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(summary))
                {
                    style.Summary = summary;
                }
                string dirty = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(dirty))
                {
                    style.IsDirty = bool.Parse(dirty);
                }
                string pinned = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(pinned))
                {
                    style.IsPinned = bool.Parse(pinned);
                }
                string format = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(format))
                {
                    style.Format = this.ParseTypeKind(format);
                }
                string displayMode = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(displayMode))
                {
                    style.DisplayMode = SpreadsheetHelpers.ParseSectionKind(displayMode);
                }
                string appearance = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(appearance))
                {
                    style.Appearance = SpreadsheetHelpers.ParseAlignment(appearance);
                }
                string prefix = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(prefix))
                {
                    style.Prefix = prefix;
                }
                string readOnly = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(readOnly))
                {
                    style.IsReadOnly = readOnly == "";
                }
                string archived = EnumTextConverter2.GetAttributeValue(element, "");
                if (!this.IsNullOrEmpty(archived))
                {
                    style.IsArchived = archived == "";
                }
                if (element.ChildNodes.Count == 1)
                {
                    XmlNodeList children = element.ChildNodes;
                    XmlNode child = children[0];
                    if (child != null && child.LocalName == "")
                    {
                        string text = child.InnerText;
                        if (!this.IsNullOrEmpty(text))
                        {
                            style.Policy = EnumTextConverter2.ParseFlag(text);
                        }
                    }
                }
            }
        }
        return style;
    }

    public static Color ParseColor(string text)
    {
        if (text == null)
        {
            return Color.Empty;
        }
        if (text.StartsWith(""))
        {
            return ColorTranslator.FromHtml(text);
        }
        if (!text.StartsWith(""))
        {
            return Color.FromName(text);
        }
        string inner = text.Substring(4);
        string values = inner.Substring(0, inner.Length - 1).Trim();
        string[] parts = values.Split(',');
        int red = EnumTextConverter2.ParseInt(parts[0].Trim());
        int green = EnumTextConverter2.ParseInt(parts[1].Trim());
        int blue = EnumTextConverter2.ParseInt(parts[2].Trim());
        return Color.FromArgb(red, green, blue);
    }

    private TypeKind ParseTypeKind(string text)
    {
        if (text == null)
        {
            return 0;
        }
        if (text == "")
        {
            return (TypeKind)3;
        }
        if (text == "")
        {
            return (TypeKind)1;
        }
        if (text == "")
        {
            return (TypeKind)4;
        }
        return 0;
    }

    private FunctionId ParseFunctionId(string text)
    {
        if (text == null)
        {
            return (FunctionId)14;
        }
        if (LookupTables.LookupTable196 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add("", 0);
            table.Add("", 1);
            table.Add("", 2);
            table.Add("", 3);
            table.Add("", 4);
            table.Add("", 5);
            table.Add("", 6);
            table.Add("", 7);
            LookupTables.LookupTable196 = table;
        }
        int index;
        if (!LookupTables.LookupTable196.TryGetValue(text, out index))
        {
            return (FunctionId)14;
        }
        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return (FunctionId)37;
            case 2:
                return (FunctionId)14;
            case 3:
                return (FunctionId)44;
            case 4:
                return (FunctionId)35;
            case 5:
                return (FunctionId)60;
            case 6:
                return (FunctionId)57;
            case 7:
                return (FunctionId)65;
        }
        return (FunctionId)14;
    }

    private FunctionId ResolveFunction(SheetContext target, string typeName, DocumentItem style, DocumentItem cellStyle, bool isDirty)
    {
        if (typeName == null || typeName == "")
        {
            return target.puf();
        }
        FunctionId result = target.puf();
        string key = typeName.ToLower();
        if (LookupTables.LookupTable197 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(9);
            table.Add("aggregate", 0);
            table.Add("textbox", 1);
            table.Add("label", 2);
            table.Add("checkbox", 3);
            table.Add("button", 4);
            table.Add("option button", 5);
            table.Add("radiobutton", 6);
            table.Add("listbox", 7);
            table.Add("combobox", 8);
            LookupTables.LookupTable197 = table;
        }
        int type;
        if (!LookupTables.LookupTable197.TryGetValue(key, out type))
        {
            return (FunctionId)14;
        }
        switch (type)
        {
            case 0:
                if (!isDirty)
                {
                    result = 0;
                    if (style.IsEnabled)
                    {
                        result = (FunctionId)1;
                    }
                    if (style.IsLocked)
                    {
                        result = (FunctionId)2;
                    }
                }
                else
                {
                    result = (FunctionId)3;
                    if (style.IsEnabled)
                    {
                        result = (FunctionId)4;
                    }
                    if (style.IsLocked)
                    {
                        result = (FunctionId)5;
                    }
                }
                break;
            case 1:
                if (style.IsEnabled)
                {
                    result = (FunctionId)38;
                }
                else if (style.IsLocked)
                {
                    result = (FunctionId)39;
                }
                else
                {
                    result = isDirty ? (FunctionId)43 : (FunctionId)37;
                }
                break;
            case 2:
                if (isDirty)
                {
                    result = this.ResolveFunctionByFormat(style, cellStyle, target.puf());
                }
                else if (style.IsVisible)
                {
                    result = (FunctionId)6;
                    if (style.IsEnabled)
                    {
                        result = (FunctionId)7;
                    }
                    if (style.IsLocked)
                    {
                        result = (FunctionId)8;
                    }
                }
                else
                {
                    result = (FunctionId)14;
                    if (style.IsEnabled)
                    {
                        result = (FunctionId)15;
                    }
                    if (style.IsLocked)
                    {
                        result = (FunctionId)16;
                    }
                }
                break;
            case 3:
                if (target.puf() == (FunctionId)35)
                {
                    result = (FunctionId)35;
                    if (!this.IsNullOrEmpty(cellStyle.Alias))
                    {
                        result = (FunctionId)36;
                    }
                }
                else if (!isDirty)
                {
                    result = (FunctionId)44;
                    if (!this.IsNullOrEmpty(cellStyle.Alias))
                    {
                        result = (FunctionId)47;
                    }
                }
                else
                {
                    result = (FunctionId)45;
                    if (!this.IsNullOrEmpty(cellStyle.Alias))
                    {
                        result = (FunctionId)48;
                    }
                }
                break;
            case 4:
                result = (FunctionId)35;
                if (!this.IsNullOrEmpty(cellStyle.Alias))
                {
                    result = (FunctionId)36;
                }
                break;
            case 5:
                result = (FunctionId)60;
                break;
            case 6:
                result = (FunctionId)57;
                break;
            case 7:
                result = (FunctionId)65;
                break;
            case 8:
                result = isDirty ? (FunctionId)13 : (FunctionId)12;
                break;
            default:
                result = (FunctionId)14;
                break;
        }
        return result;
    }

    private FunctionId ResolveFunctionByFormat(DocumentItem style, DocumentItem cellStyle, FunctionId current)
    {
        FunctionId result = current;
        switch (cellStyle.Format)
        {
            case 0:
                if (cellStyle.IsVisible)
                {
                    result = (FunctionId)9;
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)10;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)11;
                    }
                }
                else
                {
                    result = (FunctionId)18;
                    if (cellStyle.IsHidden)
                    {
                        result = (FunctionId)17;
                    }
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)19;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)20;
                    }
                }
                break;
            case (TypeKind)1:
                if (cellStyle.IsVisible)
                {
                    result = (FunctionId)53;
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)54;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)55;
                    }
                }
                else
                {
                    result = (FunctionId)50;
                    if (cellStyle.IsHidden)
                    {
                        result = (FunctionId)56;
                    }
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)51;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)52;
                    }
                }
                break;
            case (TypeKind)3:
                if (cellStyle.IsVisible)
                {
                    result = (FunctionId)31;
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)32;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)33;
                    }
                }
                else
                {
                    result = (FunctionId)28;
                    if (cellStyle.IsHidden)
                    {
                        result = (FunctionId)34;
                    }
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)29;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)30;
                    }
                }
                break;
            case (TypeKind)4:
                if (cellStyle.IsVisible)
                {
                    result = (FunctionId)24;
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)25;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)26;
                    }
                }
                else
                {
                    result = (FunctionId)21;
                    if (cellStyle.IsHidden)
                    {
                        result = (FunctionId)27;
                    }
                    if (cellStyle.IsEnabled)
                    {
                        result = (FunctionId)22;
                    }
                    if (cellStyle.IsLocked)
                    {
                        result = (FunctionId)23;
                    }
                }
                break;
        }
        return result;
    }

    private bool IsNullOrEmpty(string text)
    {
        if (text == null)
        {
            return true;
        }
        if (text == "")
        {
            return true;
        }
        return false;
    }

    private string NormalizeReference(string reference)
    {
        if (reference == null || reference == "")
        {
            return reference;
        }
        string[] parts;
        if (reference.IndexOf(":") >= 0)
        {
            if (reference.IndexOf("") > -1)
            {
                parts = Regex.Split(reference, ":");
            }
            else if (reference.IndexOf(" ") != reference.LastIndexOf(" "))
            {
                parts = reference.Split(' ');
            }
            else
            {
                parts = new string[] { reference };
            }
        }
        else
        {
            reference = reference.Replace(":", ":");
            return reference + ":" + reference.Split('!')[1];
        }
        StringBuilder builder = new StringBuilder();
        string separator = "";
        for (int i = 0; i < parts.Length; i++)
        {
            builder.Append(separator);
            builder.Append(this.QuoteSheetReference(parts[i]));
            separator = " ";
        }
        return builder.Replace(":", "").ToString();
    }

    private string QuoteSheetReference(string reference)
    {
        string[] parts = reference.Split(':');
        string sheet = parts[0];
        string cell = parts[1];
        int bang = sheet.IndexOf("!");
        if (bang != cell.IndexOf("!"))
        {
            cell = cell.Substring(1);
        }
        else
        {
            cell = cell.Substring(cell.LastIndexOf("!") + 1);
        }
        StringBuilder builder = new StringBuilder(sheet.Replace("'", "''").Replace("!", ""));
        builder.Append("'!");
        builder.Append(cell.Replace("!", ""));
        return builder.ToString();
    }

    private string GetAfterLastDash(string text)
    {
        if (text == null)
        {
            return null;
        }
        return text.Substring(text.LastIndexOf("-") + 1);
    }

    private bool CanResolveReference(string reference)
    {
        bool found = false;
        for (int i = 0; i < this.workbook.Owner.adbc().Count; i++)
        {
            if (this.workbook.Owner.adbc().rgm(i).SheetName().IndexOf("$") > -1)
            {
                found = true;
                break;
            }
        }
        if (reference.IndexOf("$") > -1)
        {
            return !found;
        }
        return false;
    }

    private string[] SplitRange(string range, string mode)
    {
        if (this.IsNullOrEmpty(range))
        {
            return null;
        }
        int bang = range.IndexOf("!");
        int colon = range.IndexOf(":");
        string prefix = range.Substring(0, bang + 1);
        string start = range.Substring(bang + 1, colon - bang - 1);
        string end = range.Substring(colon + 1);
        int firstRow;
        int firstColumn;
        int lastRow;
        int lastColumn;
        FormatDetector.ParseCellAddress(start, out firstRow, out firstColumn);
        FormatDetector.ParseCellAddress(end, out lastRow, out lastColumn);
        if (mode == "cy")
        {
            firstRow++;
            firstColumn++;
        }
        else if (mode == "cx")
        {
            firstColumn++;
        }
        else if (mode == "maxwidth")
        {
            firstRow++;
        }
        string[] result = new string[lastRow - firstRow + 1];
        for (int i = 0; i < lastRow - firstRow + 1; i++)
        {
            result[i] = prefix + FormatDetector.FormatCellAddress(firstRow + i, firstColumn) + ":" + FormatDetector.FormatCellAddress(firstRow + i, lastColumn);
        }
        return result;
    }

    private FontWeight ParseFontWeight(string text)
    {
        if (text == null)
        {
            return 0;
        }
        if (LookupTables.LookupTable198 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(11);
            table.Add("label", 0);
            table.Add("textbox", 1);
            table.Add("checkbox", 2);
            table.Add("optbutton", 3);
            table.Add("radio", 4);
            table.Add("combobox", 5);
            table.Add("listbox", 6);
            table.Add("dialog", 7);
            table.Add("tabstrip", 8);
            table.Add("spinbutton", 9);
            table.Add("header", 10);
            LookupTables.LookupTable198 = table;
        }
        int index;
        if (!LookupTables.LookupTable198.TryGetValue(text, out index))
        {
            return 0;
        }
        switch (index)
        {
            case 0:
                return (FontWeight)7;
            case 1:
                return (FontWeight)1;
            case 2:
                return (FontWeight)3;
            case 3:
                return (FontWeight)9;
            case 4:
                return (FontWeight)4;
            case 5:
                return (FontWeight)2;
            case 6:
            case 7:
                return (FontWeight)6;
            case 8:
                return (FontWeight)8;
            case 9:
            case 10:
                return (FontWeight)10;
        }
        return 0;
    }

    private Stream OpenEntry(string path)
    {
        RecordTable6 table = this.workbook.Options;
        ArchiveEntry entry = table.ffk(path);
        if (entry != null)
        {
            return table.fer(entry);
        }
        return null;
    }

    private int NormalizeAngle(string text)
    {
        int angle = int.Parse(text);
        if (angle > 90 && angle < 270)
        {
            return 180 - angle;
        }
        if (angle < 270)
        {
            return angle;
        }
        return 360 - angle;
    }

    private int NormalizeAngleValue(string text)
    {
        int angle = EnumTextConverter2.ParseInt(text);
        if (angle > 90 && angle <= 270)
        {
            return 180 - angle;
        }
        if (angle <= 270)
        {
            return angle;
        }
        return 360 - angle;
    }

    private ChartMarkerKind ParseMarkerKind(string text)
    {
        if (text == null)
        {
            return (ChartMarkerKind)6;
        }
        if (text == "0.08")
        {
            return (ChartMarkerKind)1;
        }
        if (text == "0.07")
        {
            return 0;
        }
        if (text == "0.16")
        {
            return (ChartMarkerKind)3;
        }
        if (text == "ThickCross_style")
        {
            return (ChartMarkerKind)2;
        }
        if (text == "-4142")
        {
            return (ChartMarkerKind)4;
        }
        return (ChartMarkerKind)6;
    }

    private double ParseLength(string text)
    {
        if (text.EndsWith("pt"))
        {
            return double.Parse(text.Substring(0, text.Length - 2));
        }
        return double.Parse(text);
    }

    private AlignmentKind ParseAlignmentKind(string text)
    {
        if (text == null)
        {
            return (AlignmentKind)3;
        }
        if (text == "obscured")
        {
            return (AlignmentKind)2;
        }
        if (text == "separate")
        {
            return 0;
        }
        if (text == "transparent")
        {
            return (AlignmentKind)4;
        }
        if (text == "opaque")
        {
            return (AlignmentKind)1;
        }
        return (AlignmentKind)3;
    }
}
