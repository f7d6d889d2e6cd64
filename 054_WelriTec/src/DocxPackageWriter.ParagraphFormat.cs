/*
 * Converts a paragraph's spacing, tab stops, shading, borders and list numbering into calls on the
 * shared writer, using namespaceMap. Each Write method first checks whether there is anything to
 * emit and returns early if not. Otherwise it calls writer.aexu once, emits each present value
 * with aexr or the four-argument aexs, and finishes with a parameterless aexs, so those calls must
 * stay paired. Every element name comes from BookmarkStart.b with the method's local key and is
 * looked up in namespaceMap. The list methods may also change document styles while writing: they
 * give a built-in paragraph style a list index and record that style's name on a list level.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter
{
    private void WriteSpacing(ParagraphFormat format)
    {
        int key = 11;

        // The whole group is skipped unless at least one of these seven keys is present, so no
        // empty bracketing pair is written.
        if (!format.HasKey(1200) && !format.HasKey(1210) && !format.HasKey(1220) && !format.HasKey(1230)
            && !format.HasKey(1225) && !format.HasKey(1205) && !format.HasKey(1650))
        {
            return;
        }

        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);

        // Spacing before
        if (format.HasKey(1200))
        {
            // Spacing is scaled by 20 before rounding, for example a BeforeSpacing of 6 gives 120.
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)],
                RoundToIntegerText(format.BeforeSpacing * 20f));
        }

        if (format.HasKey(1210))
        {
            // The auto flag picks one of two third arguments, and the call is made only when key
            // 1210 exists, whatever the flag's value.
            if (format.BeforeAutoSpacing)
            {
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
            else
            {
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
        }

        // Spacing after
        if (format.HasKey(1220))
        {
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)],
                RoundToIntegerText(format.AfterSpacing * 20f));
        }

        if (format.HasKey(1230))
        {
            if (format.AfterAutoSpacing)
            {
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
            else
            {
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            }
        }

        if (format.HasKey(1225))
        {
            // Character-based spacing is scaled by 100 instead of 20, so a SpacingAfterChar of 0.5
            // gives 50.
            float permilleSpacingAfter = format.SpacingAfterChar * 100f;
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(permilleSpacingAfter));
        }

        if (format.HasKey(1205))
        {
            float permilleSpacingBefore = format.SpacingBeforeChar * 100f;
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(permilleSpacingBefore));
        }

        // Line Spacing
        if (format.HasKey(1650))
        {
            // Math.Abs drops the sign, so LineSpacing -12 and 12 both give 240; the rule is
            // carried by the separate write below.
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)],
                RoundToIntegerText(Math.Abs(format.LineSpacing) * 20f));

            LineSpacingRule ruleType = format.LineSpacingRule;
            // Any rule other than AtLeast or Exactly falls to the default branch, so exactly one
            // rule value is written whenever key 1650 exists.
            switch (ruleType)
            {
                case LineSpacingRule.AtLeast:
                    writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
                case LineSpacingRule.Exactly:
                    writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
                default:
                    writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
            }
        }

        writer.aexs();
    }

    private void WriteTabs(ParagraphFormat format)
    {
        int key = 7;

        // An empty tab collection writes nothing at all, not even the enclosing pair.
        if (format.Tabs.Count <= 0)
        {
            return;
        }

        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);

        // Each tab gets its own bracketing pair from WriteTab, nested inside this method's pair.
        foreach (Tab tab in format.Tabs)
        {
            WriteTab(tab);
        }

        writer.aexs();
    }

    private void WriteTab(Tab tab)
    {
        int key = 6;
        int position;

        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);

        // The second branch runs only when Position is zero and DeletePosition is non-zero.
        // Position 0 with DeletePosition 0 therefore still takes the first branch and writes 0.
        if (tab.Position != 0f || tab.DeletePosition == 0f)
        {
            // Math.Round uses banker's rounding here, so 36.26 × 20 = 725.2 becomes 725, and a
            // value of exactly 730.5 would become 730.
            position = (int)Math.Round((double)(tab.Position * 20f));
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], position.ToString());
            writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)],
                GetTabJustificationName(tab.Justification));
        }
        else
        {
            // DeletePosition is rounded without the ×20 scaling used for Position, so 720 is
            // written as 720.
            position = (int)Math.Round((double)tab.DeletePosition);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], position.ToString());
            writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)],
                BookmarkStart.b("", key));
        }

        // The leader is written only when it differs from NoLeader.
        if (tab.TabLeader != TabLeader.NoLeader)
        {
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], GetTabLeaderName(tab.TabLeader));
        }

        writer.aexs();
    }

    private void WriteShading(ParagraphFormat format)
    {
        int key = 5;

        // When format.ajef() is false, the method returns before any output.
        if (!format.ajef())
        {
            return;
        }

        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);

        // Background Color
        if (format.BackColor != Color.Empty)
        {
            // An explicit colour takes priority. The fixed value is written only when the colour
            // is empty but key 21 is present.
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToHex(format.BackColor));
        }
        else if (format.HasKey(21))
        {
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }

        if (format.ForeColor != Color.Empty)
        {
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToHex(format.ForeColor));
        }
        else if (format.HasKey(32))
        {
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }

        // TextureStyle
        string textureStyleValue = GetTextureValue(format.TextureStyle);
        // The texture value is written unconditionally once shading is output, even when neither
        // colour branch ran.
        writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], textureStyleValue);

        writer.aexs();
    }

    private void WriteBorders(ParagraphFormat format, int level)
    {
        int key = 5;
        Borders borders = format.Borders;

        // A fully default Borders object produces no output.
        if (borders.IsDefault)
        {
            return;
        }

        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);

        // A side is written if it is non-default, or if one of its two format keys has a value and
        // the side is either changed or of a type other than None.
        if (!borders.Top.IsDefault
            || ((format.HasValue(1350) || format.HasValue(63))
                && (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Top, BookmarkStart.b("", key), level);
        }

        if (!borders.Left.IsDefault
            || ((format.HasValue(1360) || format.HasValue(61))
                && (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Left, BookmarkStart.b("", key), level);
        }

        if (!borders.Bottom.IsDefault
            || ((format.HasValue(1370) || format.HasValue(64))
                && (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Bottom, BookmarkStart.b("", key), level);
        }

        if (!borders.Right.IsDefault
            || ((format.HasValue(1380) || format.HasValue(62)) && borders.Right.IsChanged)
            || borders.Right.BorderType != BorderStyle.None)
        {
            WriteBorder(borders.Right, BookmarkStart.b("", key), level);
        }

        // Horizontal and Vertical borders depend only on IsDefault and ignore the format keys.
        if (!borders.Horizontal.IsDefault)
        {
            WriteBorder(borders.Horizontal, BookmarkStart.b("", key), level);
        }

        if (!borders.Vertical.IsDefault)
        {
            WriteBorder(borders.Vertical, BookmarkStart.b("", key), level);
        }

        writer.aexs();
    }

    private void WriteList(ListFormat list, bool isRevision)
    {
        // A real list type with key 1 takes the style path. Otherwise only an empty list writes
        // the zero pair, and any other list writes nothing.
        if (list.ListType != ListType.NoList && list.HasKey(1))
        {
            WriteListStyle(list, isRevision);
            return;
        }

        if (list.IsEmptyList)
        {
            WriteOptionalValues(0, 0);
        }
    }

    private void WriteListStyle(ListFormat list, bool isRevision)
    {
        int key = 6;
        string parastyleName = null;
        Style defaultParaStyle = null;

        // A paragraph style name is resolved only for a built-in list style with an owner
        // paragraph. In every other case parastyleName stays null and the identifiers are written
        // directly.
        if (list.CurrentListStyle.IsBuiltInStyle && list.OwnerParagraph != null)
        {
            ParagraphFormat curParaFormat = list.OwnerParagraph.Format;
            defaultParaStyle = list.OwnerParagraph.ParaStyle;

            if (isRevision)
            {
                // For revisions, the style comes from the revised format's base owner. A missing
                // base, or an owner that is not a ParagraphStyle, leaves the name null.
                curParaFormat = curParaFormat.FormatRevision.abui() as ParagraphFormat;
                defaultParaStyle = curParaFormat.BaseFormat != null
                    ? curParaFormat.BaseFormat.OwnerBase as ParagraphStyle
                    : null;
            }

            parastyleName = defaultParaStyle != null ? defaultParaStyle.Name : null;
        }

        int listId = GetListIdentifier(list);

        // A non-null name implies OwnerParagraph is non-null (see above), so the second check
        // never runs on a null owner.
        if (parastyleName == null || list.OwnerParagraph.Format.HasListReference)
        {
            WriteOptionalValues(listId, list.ListLevelNumber);
            return;
        }

        Document doc = list.OwnerParagraph.Document;
        ParagraphStyle autoGenStyle = defaultParaStyle as ParagraphStyle;

        // From here on nothing is written for this paragraph, and a style that already has a list
        // index is left unchanged.
        if (autoGenStyle.ListIndex != -1)
        {
            return;
        }

        ListStyle listStyle = list.OwnerParagraph.Document.ListStyles.FindByName(list.CustomStyleName);
        // The list identifier is stored on the style before the style is passed to doc.Styles.cjl.
        autoGenStyle.ListIndex = listId;
        doc.Styles.cjl(autoGenStyle);

        // ListLevel is set only for list styles with more than one level, so single-level styles
        // keep their existing ListLevel.
        if (listStyle.Levels.Count > 1)
        {
            autoGenStyle.ListLevel = list.ListLevelNumber;
        }

        // The decoded fragment is removed from the name before it is stored on the level indexed
        // by ListLevelNumber.
        parastyleName = parastyleName.Replace(BookmarkStart.b("", key), "");
        listStyle.Levels[list.ListLevelNumber].ParaStyleName = parastyleName;
    }

    private void WriteParagraph(ParagraphFormat format)
    {
        // Paragraph output is delegated entirely to WriteFrame, with false as its second argument.
        WriteFrame(format, false);
    }
}
