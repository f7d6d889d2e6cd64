/*
 * Writes parts of a paragraph's formatting (spacing, tabs, shading, borders and list settings)
 * through the shared `writer`, using `namespaceMap` to look up each element's namespace. Most
 * methods first check whether there is anything to write and return early, so no empty element is
 * opened. Otherwise they open one element, write its attributes or child elements, and close it
 * before returning. `WriteListFormat` can also change the document's paragraph styles and list
 * styles instead of writing output, and the one-argument `WriteFrame` passes `false` to its
 * two-argument overload.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Spacing values are passed to `ToRoundedString` after scaling: before/after spacing and line
    /// spacing are multiplied by 20 and character-based spacing by 100; for example,
    /// `BeforeSpacing` 6 becomes 120 and `SpacingBeforeChar` 1.5 becomes 150.
    /// </summary>
    private void WriteSpacing(ParagraphFormat paragraphFormat)
    {
        float factor;
        LineSpacingRule ruler = new LineSpacingRule();

        const string entrykey = @"style";
        // Returns before opening the element unless at least one of the seven keys read below is
        // present, so a paragraph with none of them produces no element at all.
        if (!paragraphFormat.HasKey(1200) && !paragraphFormat.HasKey(1210) && !paragraphFormat.HasKey(1220)
            && !paragraphFormat.HasKey(1230) && !paragraphFormat.HasKey(1225) && !paragraphFormat.HasKey(1205)
            && !paragraphFormat.HasKey(1650))
        {
            return;
        }

        // All attributes below go into this one element, in the order of the checks, so when
        // several keys are present their attributes appear in that sequence.
        writer.WriteStartElement("div", namespaceMap[entrykey]);

        if (paragraphFormat.HasKey(1200))
        {
            writer.WriteAttributeString("margin-top:", namespaceMap[entrykey], ToRoundedString(paragraphFormat.BeforeSpacing * 20f));
        }
        if (paragraphFormat.HasKey(1210))
        {
            if (paragraphFormat.BeforeAutoSpacing)
            {
                writer.WriteAttributeString("margin-top:", namespaceMap[entrykey], "");
            }
            else
            {
                writer.WriteAttributeString("margin-top:", namespaceMap[entrykey], "");
            }
        }

        if (paragraphFormat.HasKey(1220))
        {
            writer.WriteAttributeString("margin-bottom:", namespaceMap[entrykey], ToRoundedString(paragraphFormat.AfterSpacing * 20f));
        }
        if (paragraphFormat.HasKey(1230))
        {
            if (paragraphFormat.AfterAutoSpacing)
            {
                writer.WriteAttributeString("margin-bottom:", namespaceMap[entrykey], "");
            }
            else
            {
                writer.WriteAttributeString("margin-bottom:", namespaceMap[entrykey], "");
            }
        }

        if (paragraphFormat.HasKey(1225))
        {
            factor = paragraphFormat.SpacingAfterChar * 100f;
            writer.WriteAttributeString("margin-bottom:", namespaceMap[entrykey], ToRoundedString(factor));
        }
        if (paragraphFormat.HasKey(1205))
        {
            factor = paragraphFormat.SpacingBeforeChar * 100f;
            writer.WriteAttributeString("margin-top:", namespaceMap[entrykey], ToRoundedString(factor));
        }

        if (paragraphFormat.HasKey(1650))
        {
            // `Math.Abs` makes a negative `LineSpacing` give the same value as a positive one: -12
            // and 12 both give 240.
            factor = (float)Math.Abs(paragraphFormat.LineSpacing) * 20f;
            writer.WriteAttributeString("line-height:", namespaceMap[entrykey], ToRoundedString(factor));

            // `ruler` is only read from the format inside this branch; when key 1650 is absent,
            // its default value is never used.
            ruler = paragraphFormat.LineSpacingRule;
            // Only `AtLeast` and `Exactly` have their own cases; every other rule goes to the
            // default case.
            switch (ruler)
            {
                case LineSpacingRule.AtLeast:
                    {
                        writer.WriteAttributeString("line-height:", namespaceMap[entrykey], "");
                        break;
                    }

                case LineSpacingRule.Exactly:
                    {
                        writer.WriteAttributeString("line-height:", namespaceMap[entrykey], "");
                        break;
                    }

                default:
                    {
                        writer.WriteAttributeString("", namespaceMap[entrykey], "");
                        break;
                    }
            }
        }

        writer.WriteEndElement();
    }

    private void WriteTabs(ParagraphFormat paragraphFormat)
    {
        // A tab collection with no entries writes nothing, not even the enclosing element.
        if (paragraphFormat.Tabs.Count <= 0)
        {
            return;
        }

        writer.WriteStartElement("div", namespaceMap[""]);

        // Each tab is written by `WriteTab` as a child of the single element opened above.
        foreach (Tab tab in paragraphFormat.Tabs)
            WriteTab(tab);

        writer.WriteEndElement();
    }

    private void WriteTab(Tab tab)
    {
        int Position = 0;
        writer.WriteStartElement("tab", namespaceMap[""]);
        // The regular position is used when it is nonzero, or when both it and `DeletePosition`
        // are zero. For example, `Position` 1.5 gives `(int)Math.Round(30)` = 30, and `Position` 0
        // with `DeletePosition` 0 writes 0.
        if (tab.Position != 0f || tab.DeletePosition == 0f)
        {
            Position = (int)Math.Round(tab.Position * 20f);
            writer.WriteAttributeString("", namespaceMap[""], Position.ToString());
            writer.WriteAttributeString("style", "font-family:'Courier New'; letter-spacing:", namespaceMap["letter-spacing"], GetTabJustificationName(tab.Justification));
        }
        else
        {
            // This branch runs only when `Position` is 0 and `DeletePosition` is nonzero. Its
            // value is rounded without the factor of 20, so a `DeletePosition` of 36 writes 36.
            Position = (int)Math.Round(tab.DeletePosition);
            writer.WriteAttributeString("", namespaceMap[""], Position.ToString());
            writer.WriteAttributeString("style", "font-family:'Courier New'; letter-spacing:", namespaceMap["letter-spacing"], "-10");
        }
        // The leader attribute is added only when the tab has a leader other than `NoLeader`.
        if (tab.TabLeader != TabLeader.NoLeader)
        {
            writer.WriteAttributeString("", namespaceMap[""], GetTabLeaderName(tab.TabLeader));
        }
        writer.WriteEndElement();
    }

    private void WriteShading(ParagraphFormat paragraphFormat)
    {
        string text;
        // Without shading, nothing is written.
        if (!paragraphFormat.HasShading())
        {
            return;
        }

        writer.WriteStartElement("", namespaceMap["style"]);
        // A non-empty `BackColor` takes precedence. Key 21 is checked only when `BackColor` is
        // `Color.Empty`, and key 32 plays the same role for `ForeColor`.
        if (paragraphFormat.BackColor != Color.Empty)
        {
            writer.WriteAttributeString("background-color:", namespaceMap["style"], ColorToHex(paragraphFormat.BackColor));
        }
        else if (paragraphFormat.HasKey(21))
        {
            writer.WriteAttributeString("", namespaceMap["style"], "");
        }
        if (paragraphFormat.ForeColor != Color.Empty)
        {
            writer.WriteAttributeString("color:", namespaceMap["style"], ColorToHex(paragraphFormat.ForeColor));
        }
        else if (paragraphFormat.HasKey(32))
        {
            writer.WriteAttributeString("", namespaceMap["style"], "");
        }
        // The texture attribute is written on every call that gets past the shading check,
        // whatever the texture style is.
        text = GetTextureName(paragraphFormat.TextureStyle);
        writer.WriteAttributeString("style", "background-image:", namespaceMap["style"], text);
        writer.WriteEndElement();
    }

    private void WriteParagraphBorders(ParagraphFormat paragraphFormat, int index)
    {
        const string entrykey = @"style";
        WelriTec.Documents.Borders borders = paragraphFormat.Borders;
        // A border collection whose `IsDefault` is true writes nothing.
        if (borders.IsDefault)
        {
            return;
        }

        writer.WriteStartElement("", namespaceMap[entrykey]);

        // A side is written when it is not default. It is also written when one of its two format
        // values is set and the side is changed or has a type other than `None`. The same `index`
        // is passed to every `WriteBorder` call.
        if (!borders.Top.IsDefault
            || ((paragraphFormat.HasValue(1350) || paragraphFormat.HasValue(63))
                && (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Top, "border-top:", index);
        }

        if (!borders.Left.IsDefault
            || ((paragraphFormat.HasValue(1360) || paragraphFormat.HasValue(61))
                && (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Left, "border-left:", index);
        }

        if (!borders.Bottom.IsDefault
            || ((paragraphFormat.HasValue(1370) || paragraphFormat.HasValue(64))
                && (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None)))
        {
            WriteBorder(borders.Bottom, "border-bottom:", index);
        }

        // The right side has a wider test than the others. Any type other than `None` is enough on
        // its own, and value 62 needs only `IsChanged`.
        if (!borders.Right.IsDefault
            || (paragraphFormat.HasValue(1380) && (borders.Right.IsChanged || borders.Right.BorderType != BorderStyle.None))
            || (paragraphFormat.HasValue(62) && borders.Right.IsChanged)
            || borders.Right.BorderType != BorderStyle.None)
        {
            WriteBorder(borders.Right, "border-right:", index);
        }

        // Horizontal and vertical borders are written only when they are not default, with no
        // format-value checks.
        if (!borders.Horizontal.IsDefault)
        {
            WriteBorder(borders.Horizontal, "border-Horizontal:", index);
        }

        if (!borders.Vertical.IsDefault)
        {
            WriteBorder(borders.Vertical, "border-Vertical:", index);
        }

        writer.WriteEndElement();
    }

    private void WriteParagraphList(Paragraph paragraph)
    {
        // A null paragraph writes nothing. A paragraph whose list format matches neither branch
        // below also writes nothing.
        if (paragraph != null)
        {
            // A list that has a type and key 1 is written in full. An empty list instead writes
            // `WriteOptionalValues(0, 0)`.
            if (paragraph.ListFormat.ListType != ListType.NoList && paragraph.ListFormat.HasKey(1))
            {
                WriteListFormat(paragraph.ListFormat);
            }
            else if (paragraph.ListFormat.IsEmptyList)
            {
                WriteOptionalValues(0, 0);
            }
        }
    }

    private void WriteListFormat(WelriTec.Formatting.ListFormat listFormat)
    {
        int index = default(int);
        Document doc = default(Document);
        string name = null;
        ParagraphStyle paraStyle = default(ParagraphStyle);
        ListStyle listStyle = default(ListStyle);
        // `name` is set only for a built-in style with an owner paragraph. This is why the
        // `OwnerParagraph` dereference in the check below is reached only when that paragraph
        // exists: `name == null` short-circuits first.
        if (listFormat.CurrentListStyle.IsBuiltInStyle && listFormat.OwnerParagraph != null)
        {
            name = listFormat.OwnerParagraph.StyleName;
        }

        // The identifier is computed before either path, so both the written values and the
        // style's `ListIndex` use the same number.
        index = GetListIdentifier(listFormat);

        if (name == null || listFormat.OwnerParagraph.Format.HasListReference)
        {
            WriteOptionalValues(index, listFormat.ListLevelNumber);
            return;
        }

        doc = listFormat.OwnerParagraph.Document;
        paraStyle = doc.Styles.FindByName(name, StyleType.ParagraphStyle) as ParagraphStyle;
        // A style that already has a list index other than -1 is left unchanged, and nothing is
        // written on this path.
        if (paraStyle.ListIndex != -1)
        {
            return;
        }

        listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
        // From here on nothing is written. The style receives the list index and is inserted into
        // the document's styles, and the list level records the style name.
        paraStyle.ListIndex = index;
        doc.Styles.Insert(paraStyle);

        if (listStyle.Levels.Count > 1)
        {
            // The level is assigned to the style only when the list style has more than one level.
            paraStyle.ListLevel = listFormat.ListLevelNumber;
        }

        // `Replace` removes every occurrence of "ListStyle_", not only a leading one; for example,
        // "ListStyle_Bullet" becomes "Bullet".
        name = name.Replace("ListStyle_", string.Empty);
        listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = name;
    }

    private void WriteFrame(WelriTec.Formatting.ParagraphFormat paragraphFormat)
    {
        // Delegates to the two-argument overload with `false`.
        WriteFrame(paragraphFormat, false);
    }
}
