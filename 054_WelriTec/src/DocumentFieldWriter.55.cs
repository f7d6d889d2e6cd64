/*
 * Writes a paragraph's formatting (spacing, tabs, shading, borders) and its list information
 * through the shared writer as namespaced elements and attributes, with each namespace looked up
 * in namespaceMap. Each writer method opens one element, adds attributes only for the properties
 * whose keys or values are set, and then closes it. Most of them return before opening anything
 * when nothing applies. WriteTabs calls WriteTab for each tab, WriteBorders calls WriteBorder for
 * each side, and WriteListFormat picks between WriteListStyle and WriteListLevelOverride. On one
 * path WriteListStyle changes the document's styles and writes no output.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentFieldWriter : IDisposable
{
    void WriteSpacing(ParagraphFormat format)
    {
        // The start and end of the element and every attribute below use this one key.
        int key = 3;
        // If none of these seven keys is present, no element is written at all. This keeps an
        // empty spacing element out of the output.
        if (!format.HasKey(1200) && !format.HasKey(1210) && !format.HasKey(1220) && !format.HasKey(1230)
            && !format.HasKey(1225) && !format.HasKey(1205) && !format.HasKey(1650))
        {
            return;
        }
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Each attribute is written only when its own key is present, so a format that sets only
        // after-spacing gives an element with just that attribute.
        if (format.HasKey(1200))
        {
            // The point value is scaled by 20 before FormatRoundedNumber, so a BeforeSpacing of 12
            // is passed as 240.
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], FormatRoundedNumber(format.BeforeSpacing * 20f));
        }
        if (format.HasKey(1210))
        {
            if (format.BeforeAutoSpacing)
            {
                writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
            else
            {
                writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
        }
        if (format.HasKey(1220))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], FormatRoundedNumber(format.AfterSpacing * 20f));
        }
        if (format.HasKey(1230))
        {
            if (format.AfterAutoSpacing)
            {
                writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
            else
            {
                writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
        }
        if (format.HasKey(1225))
        {
            // Character-unit spacing is scaled by 100 rather than 20, so a SpacingAfterChar of 0.5
            // becomes 50.
            float after = format.SpacingAfterChar * 100f;
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], FormatRoundedNumber(after));
        }
        if (format.HasKey(1205))
        {
            float before = format.SpacingBeforeChar * 100f;
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], FormatRoundedNumber(before));
        }
        if (format.HasKey(1650))
        {
            // The sign of LineSpacing is dropped before scaling, so -12 and 12 both give 240. The
            // kind of spacing is then written as a separate attribute from LineSpacingRule.
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], FormatRoundedNumber(Math.Abs(format.LineSpacing) * 20f));
            LineSpacingRule rule = format.LineSpacingRule;
            switch (rule)
            {
                case LineSpacingRule.AtLeast:
                    writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
                case LineSpacingRule.Exactly:
                    writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
                // Any rule other than AtLeast or Exactly falls to this branch.
                default:
                    writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
            }
        }
        writer.EndElement();
    }

    void WriteTabs(ParagraphFormat format)
    {
        int key = 14;
        // A format with no tabs writes nothing. Otherwise one wrapper element holds one child per
        // tab, in collection order.
        if (format.Tabs.Count <= 0)
        {
            return;
        }
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        foreach (Tab tab in format.Tabs)
        {
            WriteTab(tab);
        }
        writer.EndElement();
    }

    void WriteTab(Tab tab)
    {
        int key = 15;
        int position = 0;
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The deletion branch is taken only when Position is exactly 0 and DeletePosition is
        // nonzero. In every other case the scaled position and the justification are written.
        if (tab.Position != 0f || tab.DeletePosition == 0f)
        {
            // Math.Round on a double uses banker's rounding, so 36.4 becomes 728 and a product of
            // exactly 728.5 becomes 728.
            position = (int)Math.Round((double)(tab.Position * 20f));
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], position.ToString());
            writer.WriteFullAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], GetTabJustificationName(tab.Justification));
        }
        else
        {
            // DeletePosition is rounded without the ×20 scaling used for Position, so 720.6
            // becomes 721.
            position = (int)Math.Round((double)tab.DeletePosition);
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], position.ToString());
            writer.WriteFullAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }
        // The leader attribute is left out when the tab has no leader.
        if (tab.TabLeader != TabLeader.NoLeader)
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], GetTabLeaderName(tab.TabLeader));
        }
        writer.EndElement();
    }

    void WriteShading(ParagraphFormat format)
    {
        string texture;
        int key = 5;
        // The whole shading element depends on format.ajfl(). If it returns false, nothing is
        // written.
        if (!format.ajfl())
        {
            return;
        }
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // An explicit back colour takes precedence. The fixed value below is used only when the
        // colour is Color.Empty and key 21 is present. With neither, the attribute is left out.
        if (format.BackColor != Color.Empty)
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToHex(format.BackColor));
        }
        else if (format.HasKey(21))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }
        if (format.ForeColor != Color.Empty)
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToHex(format.ForeColor));
        }
        else if (format.HasKey(32))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }
        // The texture attribute is written every time the element is opened, including when both
        // colour attributes are left out.
        texture = GetTextureName(format.TextureStyle);
        writer.WriteFullAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], texture);
        writer.EndElement();
    }

    void WriteBorders(ParagraphFormat format, int width)
    {
        int key = 15;
        Borders borders = format.Borders;
        // Default borders produce no element. The same width is passed unchanged to every
        // WriteBorder call.
        if (borders.IsDefault)
        {
            return;
        }
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // A side that is still default is also written when either of its two keys has a value and
        // the side was changed or has a style other than None.
        if (!borders.Top.IsDefault
            || ((format.HasValue(1350) || format.HasValue(63))
                && (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Top, BookmarkStart.b("", key), width);
        }
        if (!borders.Left.IsDefault
            || ((format.HasValue(1360) || format.HasValue(61))
                && (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Left, BookmarkStart.b("", key), width);
        }
        if (!borders.Bottom.IsDefault
            || ((format.HasValue(1370) || format.HasValue(64))
                && (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Bottom, BookmarkStart.b("", key), width);
        }
        // The Right test differs from the other three. It is also true whenever Right's BorderType
        // is not None, whatever the keys. Key 62 alone counts only if the side was changed.
        if (!borders.Right.IsDefault
            || (format.HasValue(1380) && (borders.Right.IsChanged || borders.Right.BorderType != BorderStyle.None))
            || (format.HasValue(62) && borders.Right.IsChanged)
            || borders.Right.BorderType != BorderStyle.None)
        {
            WriteBorder(borders.Right, BookmarkStart.b("", key), width);
        }
        // The inner horizontal and vertical borders are written only when non-default. These two
        // come after the four sides.
        if (!borders.Horizontal.IsDefault)
        {
            WriteBorder(borders.Horizontal, BookmarkStart.b("", key), width);
        }
        if (!borders.Vertical.IsDefault)
        {
            WriteBorder(borders.Vertical, BookmarkStart.b("", key), width);
        }
        writer.EndElement();
    }

    void WriteListFormat(ListFormat listFormat, bool useRevision)
    {
        // A real list type with key 1 goes to the style path. Otherwise only an empty list writes
        // anything: a level override of 0 and 0. Any other case writes nothing.
        if (listFormat.ListType != ListType.NoList && listFormat.HasKey(1))
        {
            WriteListStyle(listFormat, useRevision);
            return;
        }
        if (listFormat.IsEmptyList)
        {
            WriteListLevelOverride(0, 0);
        }
    }

    void WriteListStyle(ListFormat listFormat, bool useRevision)
    {
        int key = 12;
        string styleName = null;
        Style style = null;
        // A style name is taken only for a built-in list style with an owner paragraph. This
        // guarantees OwnerParagraph is non-null wherever styleName is used later.
        if (listFormat.CurrentListStyle.IsBuiltInStyle && listFormat.OwnerParagraph != null)
        {
            ParagraphFormat format = listFormat.OwnerParagraph.Format;
            style = listFormat.OwnerParagraph.ParaStyle;
            // With useRevision, the style comes from the revision format's BaseFormat owner
            // instead of the paragraph's own style. A missing BaseFormat leaves no style name.
            if (useRevision)
            {
                format = format.FormatRevision.abvj() as ParagraphFormat;
                if (format.BaseFormat != null)
                {
                    style = format.BaseFormat.OwnerBase as ParagraphStyle;
                }
                else
                {
                    style = null;
                }
            }
            styleName = style != null ? style.Name : null;
        }
        int listId = GetListId(listFormat);
        // Without a style name, or when the paragraph format has a list reference, the list is
        // written directly as a level override of the list id and level number.
        if (styleName == null || listFormat.OwnerParagraph.Format.HasListReference)
        {
            WriteListLevelOverride(listId, listFormat.ListLevelNumber);
            return;
        }
        Document document = listFormat.OwnerParagraph.Document;
        ParagraphStyle paragraphStyle = style as ParagraphStyle;
        // The rest of this method writes nothing. It links the paragraph style to the list in the
        // document model, and it does this only once: a style whose ListIndex is already set is
        // left unchanged.
        if (paragraphStyle.ListIndex != -1)
        {
            return;
        }
        ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
        paragraphStyle.ListIndex = listId;
        document.Styles.cjv(paragraphStyle);
        // The style's ListLevel is set only for a list style with more than one level. A
        // single-level list leaves it unchanged.
        if (listStyle.Levels.Count > 1)
        {
            paragraphStyle.ListLevel = listFormat.ListLevelNumber;
        }
        styleName = styleName.Replace(BookmarkStart.b("", key), "");
        // The level for this paragraph's level number records the adjusted style name, linking
        // that level back to the paragraph style.
        listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = styleName;
    }

    void WriteParagraph(ParagraphFormat format)
    {
        // Delegates to WriteParagraphFrame with false as its second argument.
        WriteParagraphFrame(format, false);
    }
}
