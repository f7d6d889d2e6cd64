/*
 * Writes paragraph-level shading, borders and list settings through the shared xmlWriter field.
 * Each writer returns early without emitting anything when the format has nothing to express, such
 * as no shading, default borders or no list. Border output goes through WriteBorder, and list
 * output goes through ResolveListOverride and WriteLevelElement. WriteListFormat may write nothing
 * on the paragraph and instead bind the list to the paragraph's built-in style, which changes the
 * document's styles.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
    private void WriteParagraphShading(ParagraphFormat format)
    {
        if (!format.HasShading())
            return;

        xmlWriter.WriteStartElement("", "");
        // The back colour takes priority; without it, the format having key 21 writes the literal
        // "none", and with neither the attribute is left out.
        if (format.BackColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString("", "", ColorToHexString(format.BackColor));
        }
        else if (format.HasKey(21))
        {
            xmlWriter.WriteAttributeString("", "", "none");
        }

        // The fore colour follows the same fallback pattern, with key 32 giving an empty value.
        if (format.ForeColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString("", "", ColorToHexString(format.ForeColor));
        }
        else if (format.HasKey(32))
        {
            xmlWriter.WriteAttributeString("", "", "");
        }

        string texture = GetTextureName(format.TextureStyle);
        // The texture attribute is written even when the shading consists only of colours.
        xmlWriter.WriteAttributeString("", "", "", texture);
        xmlWriter.WriteEndElement();
    }

    private void WriteParagraphBorders(ParagraphFormat format, int options)
    {
        Borders borders = format.Borders;
        if (borders.IsDefault)
            return;

        xmlWriter.WriteStartElement("", "");

        // Top, left and bottom are each written only when one of their two keys is present and the
        // side is either changed or has a visible style.
        if ((format.HasValue(59) || format.HasValue(63))
            && (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Top, "", options);
        }

        if ((format.HasValue(57) || format.HasValue(61))
            && (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Left, "", options);
        }

        if ((format.HasValue(60) || format.HasValue(64))
            && (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Bottom, "", options);
        }

        // The right side differs: a visible style alone is enough, while IsChanged counts only
        // with key 58 or 62. A Single right border with neither key is written, but a top border
        // in the same state is skipped.
        if (borders.Right.BorderType != BorderStyle.None
            || ((format.HasValue(58) || format.HasValue(62)) && borders.Right.IsChanged))
        {
            WriteBorder(borders.Right, "", options);
        }

        // Inner horizontal and vertical borders each depend on a single key.
        if (format.HasValue(66)
            && (borders.Horizontal.IsChanged || borders.Horizontal.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Horizontal, "", options);
        }

        if (format.HasValue(67)
            && (borders.Vertical.IsChanged || borders.Vertical.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Vertical, "", options);
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteParagraphList(Paragraph paragraph)
    {
        if (paragraph == null)
            return;

        if (paragraph.ListFormat.ListType != ListType.NoList)
        {
            WriteListFormat(paragraph.ListFormat);
        }
        else if (paragraph.ListFormat.IsEmptyList)
        {
            WriteLevelElement(0, 0);
        }
    }

    private void WriteListFormat(ListFormat listFormat)
    {
        string styleName = null;
        // A style name is taken only for a built-in list style with an owner paragraph.
        if (listFormat.CurrentListStyle.IsBuiltInStyle && listFormat.OwnerParagraph != null)
        {
            styleName = listFormat.OwnerParagraph.StyleName;
        }

        int listId = ResolveListOverride(listFormat);
        // A null owner paragraph leaves styleName null, so the short-circuit avoids dereferencing
        // it.
        if (styleName == null || listFormat.OwnerParagraph.Format.HasListReference)
        {
            WriteLevelElement(listId, listFormat.ListLevelNumber);
            return;
        }

        Document document = listFormat.OwnerParagraph.Document;
        ParagraphStyle paragraphStyle = document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as ParagraphStyle;
        // Once a style already holds a list index, later paragraphs with that style write nothing
        // and leave the binding unchanged.
        if (paragraphStyle.ListIndex != -1)
            return;

        ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
        // The list id goes on the style instead of the paragraph; the level is recorded only when
        // the list has more than one level.
        paragraphStyle.ListIndex = listId;
        if (listStyle.Levels.Count > 1)
        {
            paragraphStyle.ListLevel = listFormat.ListLevelNumber;
        }

        styleName = styleName.Replace("", "");
        // This links the list level back to the paragraph style by name.
        listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = styleName;
    }

    private void WriteParagraphFormat(ParagraphFormat format)
    {
        WriteParagraphFormat(format, false);
    }
}
