/// <summary>
/// Reads one section element from the stream reader into a new SectionProperties and attaches it to
/// the current HeaderFooterRef. BuildSection is the entry point: ReadSectionProperties takes the
/// element's attributes, filling the section and the format's border, margin and spacing records,
/// and ApplyPageBorders turns those records into the section's four page borders. ReadBackground
/// then walks the child elements, sending column lists to LayoutColumns and image shapes to the
/// document background. Line-numbering values come from the context's current attributes. Every
/// method reads through the single reader held by the context, and the attribute pass runs before
/// the child pass.
/// </summary>
internal class SectionFormatter2
{
    /// PageBorder 编码空间值
    private static readonly double BorderSpaceLimit;

    /// <summary>
    /// All members are static, so the private constructor only blocks instances.
    /// </summary>
    private SectionFormatter2()
    {
    }

    /// <summary>
    /// 设置文档节
    /// </summary>
    /// <param name="context">文档读取上下文</param>
    /// <param name="format">当前格式</param>
    internal static void BuildSection(DocumentContext8 context, HeaderFooterRef format)
    {
        // The section must exist before ReadSectionProperties runs, because that call writes
        // attribute values straight into it.
        SectionProperties section = new SectionProperties(context.Document());
        ReadSectionProperties(context, format, section);
        // ApplyPageBorders reads the border, spacing and margin records that ReadSectionProperties
        // just filled on format, so the two calls cannot swap.
        ApplyPageBorders(section, format);
        if (section.DivisionCount() != 0)
        {
            // Splits the content width minus both indents evenly over the divisions, less 0.25,
            // and stores it under key 2170. Example: width 500, indents 50 and 50, two divisions
            // gives 400 / 2 - 0.25 = 199.75.
            section.SetProperty(2170, (section.ContentWidth() - section.LeftIndent() - section.RightIndent()) / section.DivisionCount() - 0.25f);
            section.RightMargin(0);
        }

        // Child elements are read only after every attribute has been handled.
        ReadBackground(context, section);
        if (context.CurrentAttributes() != null)
        {
            if (Utilities.IsNonEmptyString(context.CurrentAttributes().StartValue()))
            {
                // int.Parse throws a FormatException if the start value is not an integer.
                section.SetLineNumberStart(int.Parse(context.CurrentAttributes().StartValue()));
            }

            // Only "3" selects RestartPage; any other value, including null, gives Continuous.
            if (context.CurrentAttributes().RestartValue() == "3")
            {
                section.SetLineNumberingRestart(WelriTec.LineNumberingRestartMode.RestartPage);
            }
            else
            {
                section.SetLineNumberingRestart(WelriTec.LineNumberingRestartMode.Continuous);
            }

            if (context.CurrentAttributes().DistanceValue() != null)
            {
                section.LeftIndent((float)UnitConverter3.TwipsToPoints(UnitConverter3.ParseInteger(context.CurrentAttributes().DistanceValue())));
            }
        }

        // An empty section is not attached, so the format keeps whatever section it had before.
        if (section.Count > 0)
        {
            format.SetSection(section);
        }
    }

    /// <summary>
    /// 读取分栏设置
    /// </summary>
    /// <param name="context">文档读取上下文</param>
    /// <param name="section">节对象</param>
    internal static void LayoutColumns(DocumentContext8 context, SectionProperties section)
    {
        StreamDocumentReader reader = context.Reader();
        // Resets the line color, flag and column list first, so nothing carries over from an
        // earlier read of the same section.
        section.SetColumnLineColor(0);
        section.SetColumns(new WelriTec.Collections.ColumnCollection(context.Document()));
        section.SetHasColumnLineColor(false);
        // First pass over the cols element's own attributes; names other than colsr and linecolor
        // are ignored.
        while (reader.Read())
        {
            string name = reader.Name();
            if (name == "colsr")
            {
                section.SetColumnLayout(reader.IntValue());
            }
            else if (name == "linecolor")
            {
                section.SetColumnLineColor(UnitConverter3.ParseInteger(reader.Value()));
                section.SetHasColumnLineColor(true);
            }
        }

        // widths collects the colno value of each column in reading order, so widths[i] belongs to
        // Columns()[i].
        System.Collections.ArrayList widths = new System.Collections.ArrayList();
        float cWidth = 0f;
        float differ = 0;
        while (reader.ReadInside("cols"))
        {
            string name = reader.Name();
            if (name == "colw")
            {
                WelriTec.Column col = ReadColumn(context, section, widths, ref differ);
                section.Columns().Add(col);
                // The width is truncated to an integer before it is added, so fractional widths do
                // not count toward the total.
                cWidth += (int)col.Width;
            }
            else if (name == "linebetcol")
            {
                section.SetLineBetween(true);
                ReadColumnLine(context);
            }
            else
            {
                reader.SkipElement();
            }
        }

        if (section.Columns().Count > 0)
        {
            // differ holds the colsx value of the last column read, and subtracting it removes the
            // space after the final column.
            section.Columns()[section.Columns().Count - 1].Space -= differ;
        }

        // percent is the share of the printable width (page width minus left and right margins)
        // that the declared widths fill. It is not greater than zero when the total is zero or the
        // division yields NaN, and in that case 1 leaves widths unscaled.
        double percent = cWidth / (section.PageWidth() - section.MarginSettings().Left - section.MarginSettings().Right);
        if (!(percent > 0))
        {
            percent = 1;
        }

        int curCol = 0;
        while (curCol < section.Columns().Count)
        {
            WelriTec.Column col = section.Columns()[curCol];

            // Dividing by percent stretches the widths to fill the printable width. Example:
            // declared widths 200 and 100 on a 600 printable width give percent 0.5, so they
            // become 400 and 200.
            float width = (float)(col.Width / percent);
            float differ2 = 0;
            if (curCol < section.Columns().Count - 1)
            {
                // The last column has no next width, so its differ2 stays 0.
                differ2 = col.Space - (float)widths[curCol + 1];
            }

            // Takes the column's own colno value and the gap between its space and the next colno
            // value off the scaled width.
            col.Width = width - (float)widths[curCol] - differ2;

            curCol++;
        }

        // With no colw children, ColumnCount() equal columns are built instead, each sharing what
        // remains of the page width after margins, the spacing between columns and the gutter.
        if (section.Columns().Count == 0)
        {
            for (int index = 0; index < section.ColumnCount(); index++)
            {
                WelriTec.Column column = new WelriTec.Column(context.Document());
                column.Space = section.ColumnSpacing() / 20f;
                column.Width = (section.PageWidth() - section.LeftMargin() - section.RightMargin() - (section.ColumnCount() - 1) * section.ColumnSpacing() - section.MarginSettings().Gutter * 20f)
                        / section.ColumnCount() / 20f;
                section.Columns().Add(column);
            }
        }
    }

    /// <summary>
    /// 读取单个分栏(设置列宽)
    /// </summary>
    /// <param name="context">文档读取上下文</param>
    /// <param name="section">节对象</param>
    /// <param name="widths">各列附加宽度</param>
    /// <param name="spaceAfter">列后空间</param>
    /// <returns>列对象</returns>
    private static WelriTec.Column ReadColumn(DocumentContext8 context, SectionProperties section, System.Collections.ArrayList widths, ref float spaceAfter)
    {
        StreamDocumentReader reader = context.Reader();
        WelriTec.Column column = new WelriTec.Column(section.Document);
        float width = 0;
        // Loops over the colw element's attributes; unknown names are skipped.
        while (reader.Read())
        {
            string name = reader.Name();
            if (name == "colno")
            {
                width = (float)UnitConverter3.ParseMeasure(reader.Value());
                if (section.Columns().Count > 0)
                {
                    // A colno value also widens the space after the column before this one, which
                    // is why LayoutColumns later subtracts it again.
                    section.Columns()[section.Columns().Count - 1].Space += width;
                }
            }
            else if (name == "colsx")
            {
                // spaceAfter is a ref parameter, so after the loop in LayoutColumns it holds the
                // value from the last column that had colsx.
                spaceAfter = (float)UnitConverter3.ParseMeasure(reader.Value());
                column.Space += (float)UnitConverter3.ParseMeasure(reader.Value());
            }
            else if (name == "colw")
            {
                // Any "colw" prefix inside the value is stripped before it is parsed as a float.
                column.Width = NumberParser.ParseFloat(reader.Value().Replace("colw", ""));
            }
        }

        // A column with no colno still adds 0, keeping widths aligned with the column list.
        widths.Add(width);
        return column;
    }

    /// <summary>
    /// 跳过列间线属性
    /// </summary>
    /// <param name="context">文档读取上下文</param>
    private static void ReadColumnLine(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.Reader();

        // Reads until Read returns false and throws away every value, leaving the reader past this
        // line element.
        while (reader.Read())
        {
        }
    }

    /// <summary>
    /// 读取分栏及背景图片
    /// </summary>
    /// <param name="context">文档读取上下文</param>
    /// <param name="section">节对象</param>
    private static void ReadBackground(DocumentContext8 context, SectionProperties section)
    {
        StreamDocumentReader reader = context.Reader();
        // Only cols and shape children are handled; SkipElement passes over any other child with
        // its contents.
        while (reader.ReadInside("background"))
        {
            string name = reader.Name();
            if (name == "cols")
            {
                LayoutColumns(context, section);
            }
            else if (name == "shape")
            {
                WelriTec.Fields.ShapeObject shape = new WelriTec.Fields.ShapeObject(context.Document(), WelriTec.Documents.ShapeType.Image);
                OleShapeLoader.LoadShape(context, shape, "shptxt");
                // A shape with no image data is dropped, and the background display flag is left
                // alone.
                if (shape.ImageData.HasImage)
                {
                    context.Document().SetBackgroundShape(shape);
                    context.Document().ViewSetup.DisplayBackgroundShape = true;
                }
            }
            else
            {
                reader.SkipElement();
            }
        }
    }

    /// <summary>
    /// 设置节
    /// </summary>
    /// <param name="context">文档读取上下文</param>
    /// <param name="format">当前格式</param>
    /// <param name="section">节对象</param>
    private static void ReadSectionProperties(DocumentContext8 context, HeaderFooterRef format, SectionProperties section)
    {
        StreamDocumentReader reader = context.Reader();

        // The keyword table is built once on first use and kept in LookupTables for later calls.
        if (LookupTables.SectionKeywords == null)
        {
            System.Collections.Generic.Dictionary<string, int> linesResult = new System.Collections.Generic.Dictionary<string, int>(9);
            linesResult.Add("lnsno", 0);
            linesResult.Add("lnstep", 1);
            linesResult.Add("lnrestart", 2);
            linesResult.Add("lnlpard", 3);
            linesResult.Add("lnrestartpg", 4);
            linesResult.Add("lnnocol", 5);
            linesResult.Add("lnc1", 6);
            linesResult.Add("cols", 7);
            linesResult.Add("lnseparator", 8);
            LookupTables.SectionKeywords = linesResult;
        }

        while (reader.Read())
        {
            // Each attribute is first offered to the border, margin and spacing records in that
            // order; the first that accepts it consumes it, and the keyword table never sees it.
            if (DocumentContext8.TryReadBorderValue(reader, format.Borders()))
            {
                continue;
            }

            if (DocumentContext8.TryReadBorderValue(reader, format.Margins()))
            {
                continue;
            }

            if (DocumentContext8.TryReadBorderValue(reader, format.Spacing()))
            {
                continue;
            }

            string name = reader.Name();
            if (name == null)
            {
                continue;
            }

            int result;
            // Names missing from the table are ignored without error.
            if (LookupTables.SectionKeywords.TryGetValue(name, out result))
            {
                switch (result)
                {
                    case 0:
                    {
                        // A value of "0" leaves the page number style unchanged.
                        if (reader.Value() != "0")
                        {
                            section.SetPageNumberStyle(DocEnumConverter2.ParsePageNumberStyle(reader.Value()));
                        }
                    }
                        break;
                    case 1:
                    {
                        section.SetProperty(2260, (float)UnitConverter3.ParseMeasure(reader.Value()));
                    }
                        break;
                    case 2:
                    {
                        section.SetProperty(2270, (float)UnitConverter3.ParseMeasure(reader.Value()));
                    }
                        break;
                    case 3:
                    {
                        section.SetProperty(2210, DocEnumConverter2.ParsePageOrientation(reader.Value()));
                    }
                        break;
                    case 4:
                    {
                        SetTextOrientation(section, reader.Value());
                    }
                        break;
                    case 5:
                    {
                        format.SetShadow(UnitConverter3.ParseBoolean(reader.Value()));
                    }
                        break;
                    case 6:
                    {
                        context.Document().Background.Color = UnitConverter3.ParseColor(reader.Value());
                    }
                        break;
                    case 7:
                    {
                        string value = reader.Value();
                        // Values other than "lines" and "linesAndChars" leave key 2430 unset.
                        if (value == "lines")
                        {
                            section.SetProperty(2430, WelriTec.Documents.GridPitchType.LinesOnly);
                        }
                        else if (value == "linesAndChars")
                        {
                            section.SetProperty(2430, WelriTec.Documents.GridPitchType.CharsAndLine);
                        }
                    }
                        break;
                    case 8:
                    {
                        // int.Parse throws a FormatException when the value is not an integer.
                        section.SetProperty(2640, int.Parse(reader.Value()));
                    }
                        break;
                }
            }
        }

        ElementAttributes attributes = context.CurrentAttributes();
        // This block runs only when the count-by value is exactly "1"; a missing attributes object
        // skips it.
        if (attributes != null && attributes.CountByValue() == "1")
        {
            // 1 is the default for key 2120, and a non-empty start value below replaces it.
            section.SetAttr(2120, 1);

            if (Utilities.IsNonEmptyString(attributes.StartValue()))
            {
                section.SetAttr(2120, NumberParser.ParseFloat(attributes.StartValue()));
            }

            if (Utilities.IsNonEmptyString(attributes.DistanceValue()))
            {
                section.SetAttr(2400, UnitConverter3.ParseInteger(attributes.DistanceValue()));
            }

            if (attributes.RestartValue() == "3")
            {
                section.SetAttr(2110, WelriTec.LineNumberingRestartMode.RestartPage);
            }
        }
    }

    /// <summary>
    /// 根据属性值设置文字方向及是否对齐网格。
    /// </summary>
    /// <param name="section">节对象</param>
    /// <param name="value">属性值</param>
    internal static void SetTextOrientation(SectionProperties section, string value)
    {
        // The two checks are independent. Example: "lineppage" gives Downward with 2450 false,
        // "lnongrid" gives Horizontal with 2450 true, and any other value gives Horizontal with
        // false.
        if (value == "lineppage" || value == "lineppagev")
        {
            section.SetProperty(2440, WelriTec.Fields.Shape.TextOrientation.Downward);
        }
        else
        {
            section.SetProperty(2440, WelriTec.Fields.Shape.TextOrientation.Horizontal);
        }

        if (value == "lnongrid" || value == "lnongridv")
        {
            section.SetProperty(2450, true);
            return;
        }

        section.SetProperty(2450, false);
    }

    /// <summary>
    /// 将读取到的页面边框属性赋值给节
    /// </summary>
    /// <param name="section">节对象</param>
    /// <param name="format">当前格式</param>
    private static void ApplyPageBorders(SectionProperties section, HeaderFooterRef format)
    {
        CellBorderInfo rtf_4 = format.Borders();
        BorderSpacing rtf_5 = format.Spacing();
        PageMargins rtf_6 = format.Margins();

        // The offset starts at PageEdge when any side passes IsBorderSet, otherwise at Text;
        // ApplyPageBorder may still switch it to PageEdge.
        if (HasPageBorder(rtf_5, rtf_6) == false)
        {
            section.SetPageBorderOffset(WelriTec.PageBorderOffsetFrom.Text);
        }
        else
        {
            section.SetPageBorderOffset(WelriTec.PageBorderOffsetFrom.PageEdge);
        }

        // 页面边框上
        ApplyPageBorder(section, format, 2, 2300, rtf_4.Top(), rtf_5.Top, rtf_6.TopBottom().TopSpace(), rtf_6.TopBottom().TopFromEdge());

        // 页面边框下
        ApplyPageBorder(section, format, 3, 2310, rtf_4.Bottom(), rtf_5.Bottom, rtf_6.TopBottom().BottomSpace(), rtf_6.TopBottom().BottomFromEdge());

        // 页面边框左
        ApplyPageBorder(section, format, 1, 2280, rtf_4.Left(), rtf_5.Left, rtf_6.LeftRight().LeftSpace(), rtf_6.LeftRight().LeftFromEdge());

        // 页面边框右
        ApplyPageBorder(section, format, 4, 2290, rtf_4.Right(), rtf_5.Right, rtf_6.LeftRight().RightSpace(), rtf_6.LeftRight().RightFromEdge());
    }

    /// <summary>
    /// 设置单个页面边框
    /// </summary>
    /// <param name="section">节对象</param>
    /// <param name="format">当前格式</param>
    /// <param name="borderIndex">边框标记</param>
    /// <param name="spaceAttribute">边框间距标记</param>
    /// <param name="borderInfo">读取到的边框属性</param>
    /// <param name="borderSpace">边框间距</param>
    /// <param name="marginSpace">边距</param>
    /// <param name="fromEdge">是否相对页面边缘</param>
    private static void ApplyPageBorder(SectionProperties section, HeaderFooterRef format, int borderIndex, int spaceAttribute, BorderInfo borderInfo, double borderSpace, double marginSpace, bool fromEdge)
    {
        // borderIndex picks the side in the section's border collection: 1 left, 2 top, 3 bottom,
        // 4 right, following the calls in ApplyPageBorders.
        WelriTec.Formatting.Border border1 = section.Borders()[borderIndex] as WelriTec.Formatting.Border;
        // With no border info the side keeps its existing style, color and width.
        if (borderInfo != null)
        {
            border1.BorderType = borderInfo.Style();
            border1.Color = borderInfo.Color();
            border1.LineWidth = (float)borderInfo.Width();
        }

        if (fromEdge == true)
        {
            // The stored total is margin plus border space plus line width. Example: margin 24,
            // border space 4, line width 1.5 gives 29.5 under spaceAttribute.
            float totalSpace = (float)(marginSpace + borderSpace);
            float lineWidth;
            if (borderInfo != null)
            {
                lineWidth = border1.LineWidth;
            }
            else
            {
                lineWidth = 0.0f;
            }

            section.SetProperty(spaceAttribute, totalSpace + lineWidth);
        }

        // Runs when the border space is above the limit or the offset is already PageEdge. Example
        // with limit 31: border 40, margin 20, fromEdge true uses 20 and sets PageEdge; border 40
        // with fromEdge false becomes 31.
        if (borderSpace > BorderSpaceLimit || section.PageBorderOffset() == WelriTec.PageBorderOffsetFrom.PageEdge)
        {
            if (marginSpace <= BorderSpaceLimit && fromEdge)
            {
                borderSpace = marginSpace;
                marginSpace = borderSpace;
                section.SetPageBorderOffset(WelriTec.PageBorderOffsetFrom.PageEdge);
            }
            else
            {
                borderSpace = BorderSpaceLimit;
            }
        }

        // Border space is converted through AngleMath.ConvertSpace only after the limit check, and
        // the format's shadow flag applies to every side.
        border1.Space = AngleMath.ConvertSpace(borderSpace);
        border1.Shadow = format.Shadow();
    }

    /// <summary>
    /// 判断当前页面边框是否存在
    /// </summary>
    /// <param name="spacing">页面边框</param>
    /// <param name="margins">控制属性</param>
    /// <returns>true 存在 false 不存在</returns>
    private static bool HasPageBorder(BorderSpacing spacing, PageMargins margins)
    {
        // Checks top, bottom, left and right in that order and returns true at the first side that
        // passes.
        if (IsBorderSet(spacing.Top, margins.TopBottom().TopSpace(), margins.TopBottom().TopFromEdge()))
        {
            return true;
        }
        else if (IsBorderSet(spacing.Bottom, margins.TopBottom().BottomSpace(), margins.TopBottom().BottomFromEdge()))
        {
            return true;
        }
        else if (IsBorderSet(spacing.Left, margins.LeftRight().LeftSpace(), margins.LeftRight().LeftFromEdge()))
        {
            return true;
        }
        else
        {
            return IsBorderSet(spacing.Right, margins.LeftRight().RightSpace(), margins.LeftRight().RightFromEdge());
        }
    }

    /// <summary>
    /// 判断当前页面边框是否存在
    /// </summary>
    /// <param name="borderSpace">边框间距</param>
    /// <param name="marginSpace">边距</param>
    /// <param name="fromEdge">是否相对页面边缘</param>
    /// <returns>true 当前页面边框存在 false 当前页面边框不存在</returns>
    private static bool IsBorderSet(double borderSpace, double marginSpace, bool fromEdge)
    {
        // True only when all three hold: border space above the limit, margin space at or below
        // it, and fromEdge set. Example with limit 31: (40, 20, true) gives true, while (40, 20,
        // false) and (20, 20, true) give false.
        if (borderSpace > BorderSpaceLimit && marginSpace <= BorderSpaceLimit)
        {
            return fromEdge;
        }

        return false;
    }

    /// <summary>
    /// Runs once before first use of the class, so every method sees the final limit.
    /// </summary>
    static SectionFormatter2()
    {
        BorderSpaceLimit = 31;
    }
}
