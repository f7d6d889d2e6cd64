/*
 * Writes paragraph formatting (tab stops, shading, borders and list membership) as XML through the
 * shared xmlWriter field. Each writer opens one element, adds attributes chosen by which format
 * values are set, and closes the element before returning, so calls can follow one another in any
 * order without leaving elements open. Many element and attribute names come from ClipboardData.b,
 * with a fixed key per method. List handling either writes a list level element or, for built-in
 * paragraph styles, records the list on the style instead of writing anything.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable
{
    #region Private Methods

    /// <summary>
    /// Writes one tab element. It holds either a live tab position or a deleted one, plus a leader
    /// attribute when the tab has a leader.
    /// </summary>
    private void WriteTab(Tab tab)
    {
        string posString;
        const int stringKey = 18;

        xmlWriter.WriteStartElement("tabs", ClipboardData.b("", stringKey));
        // A live position is written when it is nonzero or when no delete position exists. A
        // deleted tab whose position is 0 falls to the delPos branch.
        if (tab.Position != 0 || tab.DeletePosition == 0)
        {
            // Position is scaled by 20 and rounded, so 36 becomes 720 and 12.34 becomes 247.
            posString = ((int)Math.Round(tab.Position * 20f)).ToString();
            xmlWriter.WriteAttributeString("pos", ClipboardData.b("", stringKey), posString);
            xmlWriter.WriteAttributeString(ClipboardData.b("", stringKey),
                                            "JustifyType",
                                            ClipboardData.b("", stringKey),
                                            GetTabJustificationName(tab.Justification));
        }
        else
        {
            // The delete position is only rounded, not scaled by 20, so 36.6 is written as 37.
            posString = ((int)Math.Round(tab.DeletePosition)).ToString();
            xmlWriter.WriteAttributeString("delPos", ClipboardData.b("", stringKey), posString);
            xmlWriter.WriteAttributeString(ClipboardData.b("", stringKey),
                                            "delPosType",
                                            ClipboardData.b("", stringKey),
                                            ClipboardData.b("", stringKey));
        }
        // The leader attribute is left out when the leader is NoLeader.
        if (tab.TabLeader != TabLeader.NoLeader)
        {
            xmlWriter.WriteAttributeString("leader",
                                            ClipboardData.b("", stringKey),
                                            TabLeaderText(tab.TabLeader));
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes a shading element only when the format reports shading; otherwise nothing is emitted.
    /// </summary>
    private void WriteShading(ParagraphFormat paragraphFormat)
    {
        const int stringKey = 9;

        if (!paragraphFormat.HasShading())
        {
            return;
        }
        xmlWriter.WriteStartElement(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
        // When BackColor is set, it is written as a hex fill color. When it is empty but key 21 is
        // present, a fixed attribute is written in its place.
        if (paragraphFormat.BackColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString("fill-color",
                                 ClipboardData.b("", stringKey),
                                 ColorToHex(paragraphFormat.BackColor));
        }
        else if (paragraphFormat.HasKey(21))
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", stringKey),
                                 ClipboardData.b("", stringKey),
                                 ClipboardData.b("", stringKey));
        }
        // Same rule as the fill: ForeColor is written when set, otherwise key 32 selects a fixed
        // attribute.
        if (paragraphFormat.ForeColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString("textColor",
                                 ClipboardData.b("", stringKey),
                                 ColorToHex(paragraphFormat.ForeColor));
        }
        else if (paragraphFormat.HasKey(32))
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", stringKey),
                                 ClipboardData.b("", stringKey),
                                 ClipboardData.b("", stringKey));
        }
        // The texture attribute is written whenever the shading element is written, even when
        // neither color attribute was added.
        string texture = GetTextureStyleName(paragraphFormat.TextureStyle);
        xmlWriter.WriteAttributeString(ClipboardData.b("", stringKey),
                                "fill-texture",
                                ClipboardData.b("", stringKey),
                                texture);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the pBdr element with one child per side that has a stored value and is either
    /// changed or not None. Nothing is written when the borders are default.
    /// </summary>
    private void WriteBorders(ParagraphFormat paragraphFormat, int paragraphNumber)
    {
        Borders borders = paragraphFormat.Borders;
        const int stringKey = 16;

        if (borders.IsDefault)
        {
            return;
        }
        xmlWriter.WriteStartElement("pBdr", ClipboardData.b("", stringKey));
        // Each side is checked against its own pair of format keys; the top border uses 59 or 63.
        if ((paragraphFormat.HasValue(59) || paragraphFormat.HasValue(63)) &&
                (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Top, ClipboardData.b("", stringKey), paragraphNumber);
        }
        if ((paragraphFormat.HasValue(57) || paragraphFormat.HasValue(61)) &&
                (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Left, ClipboardData.b("", stringKey), paragraphNumber);
        }
        if ((paragraphFormat.HasValue(60) || paragraphFormat.HasValue(64)) &&
                (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Bottom, ClipboardData.b("", stringKey), paragraphNumber);
        }
        // The grouping differs from the other sides: the right border is written whenever its type
        // is not None, whatever its keys say.
        if (((paragraphFormat.HasValue(58) || paragraphFormat.HasValue(62)) && borders.Right.IsChanged) ||
                borders.Right.BorderType != BorderStyle.None)
        {
            WriteBorder(borders.Right, ClipboardData.b("", stringKey), paragraphNumber);
        }
        if (paragraphFormat.HasValue(66) &&
                (borders.Horizontal.IsChanged || borders.Horizontal.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Horizontal, ClipboardData.b("", stringKey), paragraphNumber);
        }
        if (paragraphFormat.HasValue(67) &&
                (borders.Vertical.IsChanged || borders.Vertical.BorderType != BorderStyle.None))
        {
            WriteBorder(borders.Vertical, ClipboardData.b("", stringKey), paragraphNumber);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Null paragraphs are ignored. A paragraph in a list goes to WriteListFormat. A paragraph
    /// marked as an empty list gets a level element with list 0 and level 0.
    /// </summary>
    private void WriteParagraph(Paragraph paragraph)
    {
        if (paragraph == null)
        {
            return;
        }
        if (paragraph.ListFormat.ListType != ListType.NoList)
        {
            WriteListFormat(paragraph.ListFormat);
            return;
        }
        if (paragraph.ListFormat.IsEmptyList)
        {
            WriteListLevelElement(0, 0);
        }
    }

    /// <summary>
    /// Resolves the list override id and decides between two paths. It either writes a list level
    /// element, or attaches the list to the paragraph's built-in style and writes nothing.
    /// </summary>
    private void WriteListFormat(ListFormat list)
    {
        string styleId = null;

        if (list.CurrentListStyle.IsBuiltInStyle && list.OwnerParagraph != null)
        {
            styleId = list.OwnerParagraph.StyleName;
        }
        int paragraphStyleListIndex = GetListOverrideId(list);
        if (styleId != null && !list.OwnerParagraph.Format.HasListReference)
        {
            Document document = list.OwnerParagraph.Document;
            ParagraphStyle style = document.Styles.FindByName(
                                                styleId,
                                                StyleType.ParagraphStyle)
                                                    as ParagraphStyle;
            // A style that already has a list index is left unchanged, and nothing is written for
            // this paragraph.
            if (style.ListIndex != -1)
            {
                return;
            }
            ListStyle currentListStyle = list.OwnerParagraph.Document.
                                  ListStyles.FindByName(
                                                list.CustomStyleName);
            style.ListIndex = paragraphStyleListIndex;
            // A level is stored on the style only for multi-level lists; single-level lists keep
            // the style's existing level.
            if (currentListStyle.Levels.Count > 1)
            {
                style.ListLevel = list.ListLevelNumber;
            }
            const string paraStylePrefixToRemove = "tx";

            // Replace removes every "tx", not only a leading one, so "txHeadingtx" becomes
            // "Heading".
            styleId = styleId.Replace(paraStylePrefixToRemove, "");
            currentListStyle.Levels[list.ListLevelNumber].
                      ParaStyleName = styleId;
            return;
        }
        WriteListLevelElement(paragraphStyleListIndex, list.ListLevelNumber);
    }

    /// <summary>
    /// This one-argument overload writes no pBdr element; it only writes frame properties, with
    /// false as the second argument.
    /// </summary>
    private void WriteBorders(ParagraphFormat paragraphFormat)
    {
        WriteFrameProperties(paragraphFormat, false);
    }

    #endregion
}
