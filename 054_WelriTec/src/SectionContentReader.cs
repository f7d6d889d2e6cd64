/*
 * Reads section content from the importer's tokenizer and places it in the document tree, adding
 * sections when needed. CopyContentWithOptions loops over child elements up to an end element; for
 * each one it records an attribute, finds the source Run with GetSourceSection, picks a container
 * with ResolveTargetContainer and hands the element to ProcessElement. Elements that no handler
 * takes are skipped. ProcessElement routes elements through a name-to-index table that is built
 * once and stored in ElementIndexTable, and one case recurses back into CopyContent. The static
 * forceNewPage flag carries a signal from ProcessElement to the page-break decision in
 * ResolveTargetContainer.
 */
using System;
using System.Collections.Generic;

class SectionContentReader
{
    /// <summary>
    /// Static, so every import in the process shares it; ProcessElement case 14 sets it and
    /// ResolveTargetContainer reads it, and no code here sets it back to false.
    /// </summary>
    static bool forceNewPage;
    private SectionContentReader(){}

    /// <summary>
    /// Same as CopyContentWithOptions with no bookmark range, so table blocks read through this
    /// path get null options.
    /// </summary>
    internal static void CopyContent(DocumentImporter importer, string endElement, WelriTec.DocumentObject target)
    {
        CopyContentWithOptions(importer, endElement, target, null);
    }

    /// <summary>
    /// target is reassigned on every pass, so the container chosen for one element becomes the
    /// starting target for the next.
    /// </summary>
    internal static void CopyContentWithOptions(DocumentImporter importer, string endElement, WelriTec.DocumentObject target, BookmarkRange options)
    {
        AttributeReader reader = importer.Tokenizer();
        while (reader.ReadUntilEnd(endElement))
        {
            // The attribute is recorded on the importer before this element's source Run is looked
            // up and its container resolved.
            importer.CurrentSectionSetter(reader.GetAttribute(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14)));
            Run run = GetSourceSection(importer);
            target = ResolveTargetContainer(importer, run, target);
            // Skip is called only when ProcessElement returns false, so the reader moves past an
            // element that no handler took.
            if (!ProcessElement(importer, target, options, run))
            {
                reader.Skip();
            }
        }
    }

    internal static bool ProcessContent(DocumentImporter importer, WelriTec.DocumentObject target, Run run)
    {
        return ProcessElement(importer, target, null, run);
    }

    /// <summary>
    /// Returns true only when some handler took the element. DispatchElement gets the first chance;
    /// a null local name or a name missing from the table gives false.
    /// </summary>
    private static bool ProcessElement(DocumentImporter importer, WelriTec.DocumentObject target, BookmarkRange options, Run run)
    {
        AttributeReader reader = importer.Tokenizer();
        if (DocumentImporter.DispatchElement(importer, target, (WelriTec.Formatting.CharacterFormat)null, (WelriTec.Documents.Style)null))
        {
            return true;
        }
        string name = reader.LocalName();
        if (name == null)
        {
            return false;
        }
        // The table is built on the first call that reaches here and is kept in a static field, so
        // later calls reuse it. Its 15 entries map to indices 0 to 14, one for each switch case
        // below.
        if (ElementIndexTable.SectionElementIndex == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(15);
            map.Add(WelriTec.BookmarkStart.b("", 11), 0);
            map.Add(WelriTec.BookmarkStart.b("", 11), 1);
            map.Add(WelriTec.BookmarkStart.b("", 11), 2);
            map.Add(WelriTec.BookmarkStart.b("", 11), 3);
            map.Add(WelriTec.BookmarkStart.b("", 11), 4);
            map.Add(WelriTec.BookmarkStart.b("", 11), 5);
            map.Add(WelriTec.BookmarkStart.b("", 11), 6);
            map.Add(WelriTec.BookmarkStart.b("", 11), 7);
            map.Add(WelriTec.BookmarkStart.b("", 11), 8);
            map.Add(WelriTec.BookmarkStart.b("", 11), 9);
            map.Add(WelriTec.BookmarkStart.b("", 11), 10);
            map.Add(WelriTec.BookmarkStart.b("", 11), 11);
            map.Add(WelriTec.BookmarkStart.b("", 11), 12);
            map.Add(WelriTec.BookmarkStart.b("", 11), 13);
            map.Add(WelriTec.BookmarkStart.b("", 11), 14);
            ElementIndexTable.SectionElementIndex = map;
        }
        int index;
        if (!ElementIndexTable.SectionElementIndex.TryGetValue(name, out index))
        {
            return false;
        }
        switch (index)
        {
            case 0:
            case 1:
                ParagraphWriter4.WriteParagraph(importer, reader.LocalName(), target);
                return true;
            case 2:
                BlockReader.ReadBlock(importer, target, null);
                return true;
            case 3:
                TableWriter.WriteTableBlock(importer, target, options);
                return true;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                // Indices 4 to 10 return CopyHandler's own result, so these elements can still
                // come back unhandled and be skipped.
                return CopyHandler.Handle(importer, target, run);
            case 11:
                // Recurses with the same target and reads until the end element of this nested
                // element.
                CopyContent(importer, WelriTec.BookmarkStart.b("", 11), target);
                return true;
            case 12:
                RunSectionReader.Read(importer, run);
                return true;
            case 13:
                StyleApplier.Apply(importer, target, (WelriTec.Formatting.CharacterFormat)null, (WelriTec.Documents.Style)null);
                return true;
            case 14:
                // Only sets the flag that ResolveTargetContainer uses when it chooses a page
                // break; nothing else is read here.
                forceNewPage = true;
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the container for the next content. If the element is not section content, or the
    /// target is not a Body, paragraphs with no owner are appended to the target; a null target
    /// comes back as null and the paragraph list is left alone. Table cells, text boxes and
    /// headers/footers are returned unchanged.
    /// </summary>
    internal static WelriTec.DocumentObject ResolveTargetContainer(DocumentImporter importer, Run run, WelriTec.DocumentObject target)
    {
        if (!IsSectionContentElement(importer) || (target != null && !(target is WelriTec.Body)))
        {
            if (target == null)
            {
                return target;
            }
            foreach (WelriTec.Documents.Paragraph paragraph in importer.ParagraphList())
            {
                if (paragraph.Owner == null)
                {
                    target.AddChild(paragraph);
                }
            }
            return target;
        }
        if (target is WelriTec.TableCell || target is WelriTec.Fields.TextBox || target is WelriTec.HeaderFooter)
        {
            return target;
        }
        WelriTec.Section section = importer.Document().LastSection;
        bool newSectionRequired = IsNewSectionRequired(importer, run);
        // A new section is needed when the importer is inline, is inside a table,
        // IsNewSectionRequired says so, or the document has no sections yet.
        bool createSection = importer.IsInlineProperty() || importer.IsInsideTableProperty() || newSectionRequired
            || importer.Document().Sections.Count == 0;
        if (createSection || (target == null && importer.StateStack().Count == 0))
        {
            // With a saved state on the stack, the top section is cloned, the run's section
            // properties are copied over it, and then the column layout from a clone of the
            // state's properties is applied on top.
            if (importer.StateStack().Count != 0)
            {
                WelriTec.Section state = (WelriTec.Section)importer.StateStack().Peek();
                section = state.Clone();
                ((WelriTec.Formatting.FormatBase)run.TargetSection().SectPr).CopyTo((WelriTec.Formatting.FormatBase)section.SectPr);
                CopyColumns((SectionFormat)state.SectPr.Clone(), section.SectPr);
                importer.Document().Sections.Add(section);
            }
            else if (createSection)
            {
                section = run.TargetSection();
                importer.Document().Sections.Add(section);
            }
            // At least one section exists here, because an empty document makes createSection true
            // and a section is added above.
            WelriTec.Section firstSection = (WelriTec.Section)importer.Document().GetChildElements(WelriTec.Documents.DocumentObjectType.Section, true)[0];
            // A new-page break needs all three: a required new section, the forceNewPage flag, and
            // either no active state, a completed one, or a first section whose body already has
            // content.
            if (newSectionRequired
                && (importer.ActiveStateProperty() == null || importer.ActiveStateProperty().IsCompleted() || firstSection.Body.ChildObjects.Count != 0)
                && forceNewPage)
            {
                section.SectPr.SetBreakCode(WelriTec.Documents.SectionBreakType.NewPage);
            }
            // When the resolved item is not header/footer settings, its value becomes the pending
            // text, with a fixed fallback when it is null. IsEmpty is set true only if the current
            // text differs from that fallback and the item is a FieldInfo2 that has text.
            TitledItem item = importer.ElementFactoryProperty().Resolve(importer.CurrentTextProperty(), null, importer.IsHiddenProperty(), true);
            if (!(item is HeaderFooterSettings))
            {
                TextField field = (TextField)item;
                importer.PendingTextSetter(field != null ? field.Value() : WelriTec.BookmarkStart.b("", 7));
                importer.IsEmptySetter(importer.CurrentTextProperty() != WelriTec.BookmarkStart.b("", 7)
                    && field != null && field is FieldInfo2 && Utilities2.HasText(field.Value()));
            }
        }
        // Runs on every path that reaches here, not only when a section was added.
        InheritPageSetup(importer.Document());
        importer.IsInlineSetter(false);
        importer.IsInsideTableSetter(false);
        // Paragraphs already in this body are skipped and the others are moved in. The list is
        // then cleared so no paragraph is moved twice.
        foreach (WelriTec.Documents.Paragraph paragraph in importer.ParagraphList())
        {
            if (paragraph.ParentObject == section.Body)
            {
                continue;
            }
            section.Body.AddChild(paragraph);
        }
        importer.ParagraphList().Clear();
        // section is still LastSection unless a new one was cloned or added above.
        return section.Body;
    }

    /// <summary>
    /// When the source has zero columns, the target's column settings are left unchanged.
    /// </summary>
    private static void CopyColumns(SectionFormat source, SectionFormat target)
    {
        if (source.ColumnCount() == 0)
        {
            return;
        }
        target.SetColumnCount(source.ColumnCount());
        target.SetColumns(source.Columns());
        target.SetColumnSpacing(source.ColumnSpacing());
        target.SetEqualColumnWidth(source.EqualColumnWidth());
        target.SetLineBetween(source.LineBetween());
    }

    /// <summary>
    /// Only when the last section has a NoBreak break and there is a previous section are the page
    /// size and all four margins copied from that previous sibling. For example, a top margin of 36
    /// under a previous 72 becomes 72. Other page setup fields are kept.
    /// </summary>
    private static void InheritPageSetup(WelriTec.Document document)
    {
        WelriTec.PageSetup pageSetup = document.LastSection.PageSetup;
        if (document.LastSection.BreakCode == WelriTec.Documents.SectionBreakType.NoBreak
            && document.Sections.Count > 1)
        {
            WelriTec.PageSetup previous = ((WelriTec.Section)document.LastSection.PreviousSibling).PageSetup;
            pageSetup.PageSize = previous.PageSize;
            pageSetup.Margins.Top = previous.Margins.Top;
            pageSetup.Margins.Bottom = previous.Margins.Bottom;
            pageSetup.Margins.Left = previous.Margins.Left;
            pageSetup.Margins.Right = previous.Margins.Right;
        }
    }

    /// <summary>
    /// Checks run in order: no text gives false; a changed title, an IsEmpty flag or a missing
    /// previous run each give true; so do section properties that differ from the previous run's.
    /// Otherwise the result is true only for a linked FieldInfo2.
    /// </summary>
    private static bool IsNewSectionRequired(DocumentImporter importer, Run run)
    {
        Run previous = null;
        TitledItem item = importer.ElementFactoryProperty().Resolve(importer.CurrentTextProperty(), null, importer.IsHiddenProperty(), true);
        if (!(item is HeaderFooterSettings))
        {
            previous = FindSection(importer, importer.SectionListProperty(), importer.PendingTextProperty());
        }
        bool hasText = item != null && !(item is HeaderFooterSettings) && Utilities2.HasText(((TextField)item).Value());
        bool titleChanged = run.Title() != importer.PendingTextProperty() && importer.PendingTextProperty() != null;
        if (!hasText)
        {
            return false;
        }
        if (titleChanged)
        {
            return true;
        }
        if (importer.IsEmptyProperty() || previous == null)
        {
            return true;
        }
        // Equals compares the two section property objects, so a change in any property counted by
        // it starts a new section.
        if (!run.TargetSection().SectPr.Equals(previous.TargetSection().SectPr))
        {
            return true;
        }
        return item is FieldInfo2 && ((FieldInfo2)item).IsLinked();
    }

    /// <summary>
    /// True when the helper matches the reader, when a specific namespace and name pair matches, or
    /// when the local name is any of the listed names.
    /// </summary>
    private static bool IsSectionContentElement(DocumentImporter importer)
    {
        AttributeReader reader = importer.Tokenizer();
        string localName = reader.LocalName();
        string namespaceUri = reader.NamespaceUri();
        if (DocumentFormatHelper.MatchesBookmarkStart(reader))
        {
            return true;
        }
        if (namespaceUri == WelriTec.BookmarkStart.b("", 0) && localName == WelriTec.BookmarkStart.b("", 0))
        {
            return true;
        }
        return localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0)
            || localName == WelriTec.BookmarkStart.b("", 0);
    }

    /// <summary>
    /// When the run's name resolves to header/footer settings, the primary height is added to the
    /// top margin and the secondary height to the bottom margin. For example, a top margin of 72
    /// with a primary height of 36 becomes 108. Any other result leaves the margins unchanged.
    /// </summary>
    private static void AdjustMarginsForHeaderFooter(DocumentImporter doc, Run bod, WelriTec.Section sect)
    {
        HeaderFooterSettings att = doc.ElementFactoryProperty().Resolve(bod.Name(), null, doc.IsHiddenProperty(), true) as HeaderFooterSettings;
        if (att == null)
        {
            return;
        }
        if (att.Primary() != null)
        {
            sect.SectPr.Margins().Top = sect.SectPr.Margins().Top + att.Primary().Height();
        }
        if (att.Secondary() != null)
        {
            sect.SectPr.Margins().Bottom = sect.SectPr.Margins().Bottom + att.Secondary().Height();
        }
    }

    /// <summary>
    /// Header/footer settings go straight to the run stored under a fixed key. Otherwise the lookup
    /// uses the field's value, or the pending text when there is no field.
    /// </summary>
    internal static Run GetSourceSection(DocumentImporter importer)
    {
        TitledItem item = importer.ElementFactoryProperty().Resolve(importer.CurrentTextProperty(), null, importer.IsHiddenProperty(), true);
        if (item is HeaderFooterSettings)
        {
            return importer.SectionListProperty().Find(WelriTec.BookmarkStart.b("", 2));
        }
        TextField field = (TextField)item;
        string name = field != null ? field.Value() : importer.PendingTextProperty();
        return FindSection(importer, importer.SectionListProperty(), name);
    }

    /// <summary>
    /// Falls back to the run under a fixed key; returns null if neither key is found.
    /// </summary>
    internal static Run FindSection(DocumentImporter doc, RunSectionCollection bodies, string body)
    {
        Run b = bodies.Find(body);
        if (b != null)
        {
            return b;
        }
        return bodies.Find(WelriTec.BookmarkStart.b("", 2));
    }
}
