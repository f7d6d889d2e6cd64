/*
 * Writes one border's style, color and width into a StringBuilder as consecutive elements, each
 * named by the `border` argument. The first overload takes each property from the parent border
 * when it is set and otherwise from the child border; the second uses only the parent. Both stop
 * before writing anything for cleared borders and for style-less borders of cells in frame tables.
 * Past those exits a color element is always appended, but the style and width elements depend on
 * their values, and double-line widths are rescaled first.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.CustomParser;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Resolves style, color and width one at a time, so the result can mix properties: parent
    /// color with child width, for example.
    /// </summary>
    private void ApplyParentBorders(Border parentBorder, Border childBorder, StringBuilder builder, string border)
    {
        BorderStyle type;
        Color color;
        float borderWidth;

        // Walks the owner chain Border, Borders, CellFormat, TableCell; when the cell's table is a
        // frame, a None parent border produces no output.
        if (parentBorder.OwnerBase is Borders && parentBorder.OwnerBase.OwnerBase is CellFormat && parentBorder.OwnerBase.OwnerBase.OwnerBase is TableCell)
        {
            TableCell cell = parentBorder.OwnerBase.OwnerBase.OwnerBase as TableCell;
            if (cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.IsFrame && parentBorder.BorderType == BorderStyle.None)
                return;
        }

        // A cleared parent writes nothing, not even the color element, and the child is not
        // consulted.
        if (parentBorder.BorderType == BorderStyle.Cleared)
            return;

        // Example: parent None, child Single gives Single. A child that is None or Cleared leaves
        // no style element because of the check below.
        if (parentBorder.BorderType != BorderStyle.None && parentBorder.BorderType != BorderStyle.Cleared)
            type = parentBorder.BorderType;
        else
            type = childBorder.BorderType;

        if (type != BorderStyle.None && type != BorderStyle.Cleared)
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + BorderStyleName(type) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);

        // Color.Empty marks an unset color; without any color, only the opening tag is appended.
        if (parentBorder.Color != Color.Empty)
            color = parentBorder.Color;
        else
            color = childBorder.Color;

        if (color != System.Drawing.Color.Empty)
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + ColorToHex(color) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);
        else
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight);

        // Only a positive parent width wins, so a zero or negative parent width falls back to the
        // child's.
        if (parentBorder.LineWidth > 0.0f)
            borderWidth = parentBorder.LineWidth;
        else
            borderWidth = childBorder.LineWidth;

        if (borderWidth > 0.0f)
        {
            // Double borders get a wider value: 0.5 or less becomes 1.5, and larger widths are
            // tripled, so 0.75 becomes 2.25.
            if (type == BorderStyle.Double && borderWidth <= 0.5f)
                borderWidth = 1.5f;
            else if (type == BorderStyle.Double && borderWidth > 0.5f)
                borderWidth *= 3f;
            // XmlConvert formats the float without culture-specific separators.
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + XmlConvert.ToString(borderWidth) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);
            return;
        }
        // Zero width writes only the opening tag, and writes nothing when the parent has
        // HasNoneStyle set.
        if (borderWidth == 0.0f && !parentBorder.HasNoneStyle)
        {
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight);
            return;
        }
        // A negative child width is written unchanged, without double-line scaling.
        if (borderWidth < 0.0f && !parentBorder.HasNoneStyle)
        {
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + XmlConvert.ToString(borderWidth) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);
        }
    }

    /// <summary>
    /// Parent-only variant: unset properties default to None, Color.Empty and 0 instead of a
    /// child's values.
    /// </summary>
    private void ApplyParentBorders(Border parentBorder, StringBuilder builder, string border)
    {
        BorderStyle type;
        Color color;
        float borderWidth;

        if (parentBorder.OwnerBase is Borders && parentBorder.OwnerBase.OwnerBase is CellFormat && parentBorder.OwnerBase.OwnerBase.OwnerBase is TableCell)
        {
            TableCell cell = parentBorder.OwnerBase.OwnerBase.OwnerBase as TableCell;
            if (cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.IsFrame && parentBorder.BorderType == BorderStyle.None)
                return;
        }

        if (parentBorder.BorderType == BorderStyle.Cleared)
            return;

        if (parentBorder.BorderType != BorderStyle.None && parentBorder.BorderType != BorderStyle.Cleared)
            type = parentBorder.BorderType;
        else
            type = BorderStyle.None;

        if (type != BorderStyle.None && type != BorderStyle.Cleared)
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + BorderStyleName(type) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);

        if (parentBorder.Color != Color.Empty)
            color = parentBorder.Color;
        else
            color = Color.Empty;

        if (color != System.Drawing.Color.Empty)
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + ColorToHex(color) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);
        else
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight);

        if (parentBorder.LineWidth > 0.0f)
            borderWidth = parentBorder.LineWidth;
        else
            borderWidth = 0f;

        // Width here is zero or the positive parent width, so the output is either the scaled
        // width or, unless HasNoneStyle, the bare opening tag.
        if (borderWidth > 0.0f)
        {
            if (type == BorderStyle.Double && borderWidth <= 0.5f)
                borderWidth = 1.5f;
            else if (type == BorderStyle.Double && borderWidth > 0.5f)
                borderWidth *= 3f;
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + XmlConvert.ToString(borderWidth) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);
            return;
        }
        if (borderWidth == 0.0f && !parentBorder.HasNoneStyle)
        {
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight);
            return;
        }
        if (borderWidth < 0.0f && !parentBorder.HasNoneStyle)
        {
            builder.Append(XmlParseHelper.TagLeft + border + XmlParseHelper.TagRight + XmlConvert.ToString(borderWidth) + XmlParseHelper.TagLeft + "/" + border + XmlParseHelper.TagRight);
        }
    }
}
