using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    private string VerticalOriginName(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Page:
                return "page";
            case VerticalOrigin.Paragraph:
                return "paragraph";
            case VerticalOrigin.Line:
                return "line";
            case VerticalOrigin.TopMarginArea:
                return "topMargin";
            case VerticalOrigin.BottomMarginArea:
                return "bottomMargin";
            case VerticalOrigin.InnerMarginArea:
                return "insideMargin";
            case VerticalOrigin.OuterMarginArea:
                return "outsideMargin";
            default:
                return "";
        }
    }

    private string VerticalOriginAlias(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Page:
                return "page";
            case VerticalOrigin.Paragraph:
                return "paragraph";
            case VerticalOrigin.Line:
                return "line";
            case VerticalOrigin.TopMarginArea:
                return "margin";
            case VerticalOrigin.BottomMarginArea:
                return "margin";
            case VerticalOrigin.InnerMarginArea:
                return "margin";
            case VerticalOrigin.OuterMarginArea:
                return "margin";
            default:
                return "";
        }
    }

    private string GetHorizontalAlignmentValue(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Left:
                return "left";
            case ShapeHorizontalAlignment.Center:
                return "center";
            case ShapeHorizontalAlignment.Right:
                return "right";
            case ShapeHorizontalAlignment.Inside:
                return "inside";
            case ShapeHorizontalAlignment.Outside:
                return "outside";
            default:
                return "left";
        }
    }

    private string GetVerticalAlignmentValue(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                return "top";
            case ShapeVerticalAlignment.Center:
                return "center";
            case ShapeVerticalAlignment.Bottom:
                return "bottom";
            case ShapeVerticalAlignment.Inside:
                return "inside";
            case ShapeVerticalAlignment.Outside:
                return "outside";
            default:
                return "top";
        }
    }

    private string WrappingStyleName(TextWrappingStyle style)
    {
        switch (style)
        {
            case TextWrappingStyle.Inline:
                return "inline";
            case TextWrappingStyle.TopAndBottom:
                return "topAndBottom";
            case TextWrappingStyle.Square:
            case TextWrappingStyle.InFrontOfText:
                return "square";
            case TextWrappingStyle.Tight:
                return "tight";
            case TextWrappingStyle.Through:
                return "through";
            default:
                return "square";
        }
    }

    private void WriteStroke(TextBoxFormat format)
    {
        string dashStyle = GetDashStyleName(format.LineDashing);
        string lineStyle = GetLineStyleName(format.LineStyle);
        if (dashStyle != null || lineStyle != null)
        {
            writer.aexu("strokecolor", namespaceMap["strokecolor"]);
            if (dashStyle != null)
            {
                writer.aext("dashstyle", dashStyle);
            }
            if (lineStyle != null)
            {
                writer.aext("strokecolor", lineStyle);
            }
            writer.aexs();
        }
    }

    private string GetDashStyleName(LineDashing dashing)
    {
        switch (dashing)
        {
            case LineDashing.Solid:
                return null;
            case LineDashing.Dot:
                return "Dot";
            case LineDashing.DashGEL:
                return "ShortDashGEL";
            case LineDashing.LongDashGEL:
                return "LongDashGEL";
            case LineDashing.DashDotGEL:
                return "ShortDashDotGEL";
            case LineDashing.LongDashDotGEL:
                return "LongDashDotGEL";
            case LineDashing.LongDashDotDotGEL:
                return "LongDashDotDotGEL";
            default:
                return null;
        }
    }

    private string GetLineStyleName(TextBoxLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            case TextBoxLineStyle.Simple:
                return null;
            case TextBoxLineStyle.Double:
                return "#000001";
            case TextBoxLineStyle.ThickThin:
                return "#000002";
            case TextBoxLineStyle.ThinThick:
                return "#000003";
            case TextBoxLineStyle.Triple:
                return "#000004";
            default:
                return null;
        }
    }

    private string GetBorderLineStyleName(BorderStyle style)
    {
        switch (style)
        {
            case BorderStyle.Single:
            case BorderStyle.Thick:
                return "";
            case BorderStyle.Double:
                return "#000001";
            case BorderStyle.Triple:
                return "#000004";
            case BorderStyle.ThinThickMediumGap:
                return "#000005";
            case BorderStyle.ThickThinMediumGap:
                return "#000006";
            default:
                return "";
        }
    }

    private void WriteInset(TextBox textBox)
    {
        float left = textBox.Format.InternalMargin.Left;
        float top = textBox.Format.InternalMargin.Top;
        float right = textBox.Format.InternalMargin.Right;
        float bottom = textBox.Format.InternalMargin.Bottom;
        left = (float)Math.Round(left, 3);
        top = (float)Math.Round(top, 3);
        right = (float)Math.Round(right, 3);
        bottom = (float)Math.Round(bottom, 3);
        string value = string.Empty;
        value = value + XmlConvert.ToString(left) + "mm";
        value = value + XmlConvert.ToString(top) + "mm";
        value = value + XmlConvert.ToString(right) + "mm";
        value = value + XmlConvert.ToString(bottom) + "mm";
        writer.aext("inset", value);
    }

    private bool ShouldSkipItem(ParagraphBase item)
    {
        if (item is DocPicture || item is TextBox || item is ShapeObject || item is ShapeGroup)
        {
            if (fieldStack != null && fieldStack.Count > 0)
            {
                Field field = fieldStack.Peek();
                if (field != null && field.Type == FieldType.FieldEmbed)
                {
                    return true;
                }
                if (field != null && field.Type == FieldType.FieldShape)
                {
                    skipContent = false;
                    return false;
                }
            }
        }
        if (item is Field || item is FieldMark)
        {
            if (fieldStack == null || fieldStack.Count <= 0)
            {
                return false;
            }
            Field field2 = fieldStack.Peek();
            if (field2 == null || field2.Type != FieldType.FieldEmbed)
            {
                return false;
            }
            if (item is FieldMark && (item as FieldMark).Type == FieldMarkType.FieldEnd)
            {
                fieldStack.Pop();
                skipContent = true;
            }
            return true;
        }
        if (!skipContent)
        {
            return false;
        }
        if (fieldStack == null)
        {
            return false;
        }
        return fieldStack.Count != 0;
    }

#if WELRITEC_DOCXPACKAGEWRITER_27_2_SHAPECONTAINER
    private void WriteShapeContainer(ShapeContainer3 container)
    {
        if (document.DocxPackage == null)
        {
            return;
        }
        writer.aexu("id", namespaceMap["id"]);
        WriteCharacterProperties(container.ymd());
        Stream stream;
        if (container.ymb() != null && container.ymc() != null && container.ymb() != container.ymc())
        {
            writer.aexu("id", namespaceMap["id"]);
            writer.aexu("id", namespaceMap["id"]);
            writer.aext("moveWithText", "t");
            stream = GetContainerStream(container, false);
            WriteStreamContent(stream);
            writer.aexs();
            writer.aexu("id", namespaceMap["id"]);
            stream = GetContainerStream(container, true);
            WriteStreamContent(stream);
            writer.aexs();
            writer.aexs();
        }
        else
        {
            stream = GetContainerStream(container, false);
            WriteStreamContent(stream);
        }
        writer.aexs();
    }

    private Stream GetContainerStream(ShapeContainer3 container, bool alternate)
    {
        Stream result = null;
        if (container.yma().Count != 0 || container.ylz().Count != 0)
        {
            result = ProcessEntries(container, alternate);
        }
        else
        {
            List<string> entries = new List<string>();
            if (alternate)
            {
                result = RewriteXml(container.ymc(), ref entries);
            }
            else
            {
                result = RewriteXml(container.ymb(), ref entries);
            }
        }
        return result;
    }

    private void WriteStreamContent(Stream stream)
    {
        CopyXmlStream(stream, false);
    }
#endif
}
