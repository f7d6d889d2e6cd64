/*
 * Writes paragraph formatting (spacing, tabs, shading, borders and list numbering) as elements
 * through the shared writer, with each attribute qualified by an entry from namespaceMap. Most
 * methods first check whether the format holds any relevant value and emit nothing if it does not,
 * so empty elements are avoided. Numeric values are scaled and rounded before writing: spacing and
 * tab positions by 20, character-based spacing by 100. List output either writes numbering
 * dimensions or, for built-in paragraph styles, links the style to the list instead of writing
 * them.
 */
using System;
using WelriTec;
using WelriTec.Reporting;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;
using WelriTec.Collections;

internal partial class DocumentExporter : IDisposable
{
    private void WriteSpacing(ParagraphFormat format)
    {
        // The element is opened only when at least one of the seven spacing keys is present;
        // otherwise the method writes nothing.
        if (!format.HasKey(1200) && !format.HasKey(1210) && !format.HasKey(1220) && !format.HasKey(1230)
            && !format.HasKey(1225) && !format.HasKey(1205) && !format.HasKey(1650))
        {
            return;
        }

        writer.WriteStartElement("{", namespaceMap["{"]);
        if (format.HasKey(1200))
        {
            // Spacing is scaled by 20 and rounded, so a BeforeSpacing of 6 is written as 120.
            writer.WriteAttributeString("{", namespaceMap["{"], this.RoundToIntegerString(format.BeforeSpacing * 20f));
        }
        if (format.HasKey(1210))
        {
            // The auto-spacing flag is written only when its key is set, so an unset flag is
            // omitted rather than written as false.
            if (format.BeforeAutoSpacing)
            {
                writer.WriteAttributeString("{", namespaceMap["{"], "{");
            }
            else
            {
                writer.WriteAttributeString("{", namespaceMap["{"], "{");
            }
        }
        if (format.HasKey(1220))
        {
            writer.WriteAttributeString("{", namespaceMap["{"], this.RoundToIntegerString(format.AfterSpacing * 20f));
        }
        if (format.HasKey(1230))
        {
            if (format.AfterAutoSpacing)
            {
                writer.WriteAttributeString("{", namespaceMap["{"], "{");
            }
            else
            {
                writer.WriteAttributeString("{", namespaceMap["{"], "{");
            }
        }
        if (format.HasKey(1225))
        {
            // Character-unit spacing is scaled by 100, so a SpacingAfterChar of 1.5 is written as
            // 150.
            float afterLines = format.SpacingAfterChar * 100f;
            writer.WriteAttributeString("{", namespaceMap["{"], this.RoundToIntegerString(afterLines));
        }
        if (format.HasKey(1205))
        {
            float num = format.SpacingBeforeChar * 100f;
            writer.WriteAttributeString("{", namespaceMap["{"], this.RoundToIntegerString(num));
        }
        if (format.HasKey(1650))
        {
            // The magnitude is written and the sign dropped, so a LineSpacing of -12 or 12 both
            // give 240; the rule attribute below is chosen from LineSpacingRule, and any rule
            // other than AtLeast or Exactly uses the default branch.
            writer.WriteAttributeString("{", namespaceMap["{"], this.RoundToIntegerString((float)System.Math.Abs(format.LineSpacing) * 20f));
            switch (format.LineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                    writer.WriteAttributeString("{", namespaceMap["{"], "{");
                    break;
                case LineSpacingRule.Exactly:
                    writer.WriteAttributeString("{", namespaceMap["{"], "{");
                    break;
                default:
                    writer.WriteAttributeString("{", namespaceMap["{"], "{");
                    break;
            }
        }
        writer.WriteEndElement();
    }

    private void WriteTabs(ParagraphFormat format)
    {
        // An empty tab collection produces no container element at all.
        if (format.Tabs.Count > 0)
        {
            writer.WriteStartElement("{", namespaceMap["{"]);
            foreach (Tab tab in format.Tabs)
            {
                this.WriteTab(tab);
            }
            writer.WriteEndElement();
        }
    }

    private void WriteTab(Tab tab)
    {
        int val = 0;
        writer.WriteStartElement("{", namespaceMap["{"]);
        // A tab counts as a deletion only when Position is zero and DeletePosition is non-zero; a
        // tab with both at zero is written as a normal tab at position 0.
        if (tab.Position != 0f || tab.DeletePosition == 0f)
        {
            // Position is scaled by 20 and rounded, so 36.4 becomes 728.
            val = (int)System.Math.Round((double)(tab.Position * 20f));
            writer.WriteAttributeString("{", namespaceMap["{"], val.ToString());
            writer.WriteAttributeString("{", "{", namespaceMap["{"], this.GetTabJustificationName(tab.Justification));
        }
        else
        {
            // DeletePosition is rounded without the factor of 20, so 36 is written as 36.
            val = (int)System.Math.Round((double)tab.DeletePosition);
            writer.WriteAttributeString("{", namespaceMap["{"], val.ToString());
            writer.WriteAttributeString("{", "{", namespaceMap["{"], "{");
        }
        // The leader attribute is omitted for NoLeader.
        if (tab.TabLeader != TabLeader.NoLeader)
        {
            writer.WriteAttributeString("{", namespaceMap["{"], this.GetTabLeaderName(tab.TabLeader));
        }
        writer.WriteEndElement();
    }

    private void WriteShading(ParagraphFormat format)
    {
        // Without shading, no element is written.
        if (!format.HasShading())
        {
            return;
        }

        writer.WriteStartElement("{", namespaceMap["{"]);
        // An explicit BackColor takes precedence; the fixed value is written only when the color
        // is empty but key 21 is present, and if neither holds no fill attribute appears.
        if (format.BackColor != Color.Empty)
        {
            writer.WriteAttributeString("{", namespaceMap["{"], this.ColorToRgbString(format.BackColor));
        }
        else if (format.HasKey(21))
        {
            writer.WriteAttributeString("{", namespaceMap["{"], "{");
        }
        if (format.ForeColor != Color.Empty)
        {
            writer.WriteAttributeString("{", namespaceMap["{"], this.ColorToRgbString(format.ForeColor));
        }
        else if (format.HasKey(32))
        {
            writer.WriteAttributeString("{", namespaceMap["{"], "{");
        }
        // The texture attribute is written every time the shading element is opened, whatever the
        // colors are.
        string texture = this.TextureStyleName(format.TextureStyle);
        writer.WriteAttributeString("{", "{", namespaceMap["{"], texture);
        writer.WriteEndElement();
    }

    private void WriteBorders(ParagraphFormat format, int offset)
    {
        Borders borders = format.Borders;
        // Default borders produce no element; offset is passed unchanged to every WriteBorder
        // call.
        if (borders.IsDefault)
        {
            return;
        }

        writer.WriteStartElement("{", namespaceMap["{"]);
        // A side is written when it is non-default, or when one of its two format values is set
        // and the side is either changed or has a BorderType other than None.
        if (!borders.Top.IsDefault
            || ((format.HasValue(1350) || format.HasValue(63))
                && (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None)))
        {
            this.WriteBorder(borders.Top, "{", offset);
        }
        if (!borders.Left.IsDefault
            || ((format.HasValue(1360) || format.HasValue(61))
                && (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None)))
        {
            this.WriteBorder(borders.Left, "{", offset);
        }
        if (!borders.Bottom.IsDefault
            || ((format.HasValue(1370) || format.HasValue(64))
                && (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None)))
        {
            this.WriteBorder(borders.Bottom, "{", offset);
        }
        // The right side has its own test: the last clause alone makes any BorderType other than
        // None enough, and the second format value needs only IsChanged.
        if (!borders.Right.IsDefault
            || (format.HasValue(1380) && (borders.Right.IsChanged || borders.Right.BorderType != BorderStyle.None))
            || (format.HasValue(62) && borders.Right.IsChanged)
            || borders.Right.BorderType != BorderStyle.None)
        {
            this.WriteBorder(borders.Right, "{", offset);
        }
        // Horizontal and vertical borders are written only when non-default, with no format-value
        // checks.
        if (!borders.Horizontal.IsDefault)
        {
            this.WriteBorder(borders.Horizontal, "{", offset);
        }
        if (!borders.Vertical.IsDefault)
        {
            this.WriteBorder(borders.Vertical, "{", offset);
        }
        writer.WriteEndElement();
    }

    private void WriteListInfo(ListFormat listFormat, bool revision)
    {
        // Both conditions are needed to write list style output; a list type without key 1 falls
        // through to the empty-list check, and a format that is neither writes nothing.
        if (listFormat.ListType != ListType.NoList && listFormat.HasKey(1))
        {
            this.WriteListStyle(listFormat, revision);
            return;
        }
        if (listFormat.IsEmptyList)
        {
            // An empty list writes dimensions 0 and 0.
            this.WriteDimensions(0, 0);
        }
    }

    private void WriteListStyle(ListFormat listFormat, bool revision)
    {
        string baseStyleId = null;
        Style baseStyle = null;
        // A base style is looked up only for a built-in current list style on a format that has an
        // owner paragraph.
        if (listFormat.CurrentListStyle.IsBuiltInStyle && listFormat.OwnerParagraph != null)
        {
            ParagraphFormat baseFormat = listFormat.OwnerParagraph.Format;
            baseStyle = listFormat.OwnerParagraph.ParaStyle;
            if (revision)
            {
                // In revision mode the style comes from the revision's format; with no BaseFormat
                // there is no base style and dimensions are written.
                baseFormat = baseFormat.FormatRevision.GetFormat() as ParagraphFormat;
                if (baseFormat.BaseFormat != null)
                {
                    baseStyle = baseFormat.BaseFormat.OwnerBase as ParagraphStyle;
                }
                else
                {
                    baseStyle = null;
                }
            }
            if (baseStyle != null)
            {
                baseStyleId = baseStyle.Name;
            }
        }

        // The index is obtained before the branch, including on the paths that return without
        // using it.
        int newListIndex = this.GetListIndex(listFormat);
        if (baseStyleId != null && !listFormat.OwnerParagraph.Format.HasListReference)
        {
            Document document = listFormat.OwnerParagraph.Document;
            ParagraphStyle ps = baseStyle as ParagraphStyle;
            // A style already tied to a list (ListIndex other than -1) ends the method without
            // writing dimensions.
            if (ps.ListIndex != -1)
            {
                return;
            }
            ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
            ps.ListIndex = newListIndex;
            document.Styles.Add(ps);
            // The level is assigned to the style only for multi-level list styles.
            if (listStyle.Levels.Count > 1)
            {
                ps.ListLevel = listFormat.ListLevelNumber;
            }
            baseStyleId = baseStyleId.Replace("{", "");
            // The level at ListLevelNumber records the cleaned style name; returning here means no
            // dimensions are written for this paragraph.
            listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = baseStyleId;
            return;
        }
        this.WriteDimensions(newListIndex, listFormat.ListLevelNumber);
    }

    private void WriteParagraphFormat(ParagraphFormat format)
    {
        // Passes false as the second argument to the two-parameter overload.
        this.WriteParagraphFormat(format, false);
    }
}
