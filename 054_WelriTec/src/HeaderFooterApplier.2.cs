/// <summary>
/// Reads one header or footer element from the tokenizer and writes its children into the matching
/// header/footer slot of the container's section. ApplyHeaderFooter resolves the slot through
/// ResolveHeaderFooterType and copies section properties from a reader state onto the section. It
/// then walks the element's children and hands each one, by its index in a shared keyword table, to
/// the paragraph, list, content or TOC writer. It skips children it does not recognise, so the
/// tokenizer keeps moving.
/// </summary>
internal class HeaderFooterApplier {
    /// <summary>
    /// Private constructor, so the class is used only through its static methods.
    /// </summary>
    private HeaderFooterApplier() {
    }

    internal static void ApplyHeaderFooter(
        DocumentWriter writer,
        SectionContainer container,
        string elementName
    ) {
        int key = 9;
        // If the factory returns null or something that is not a ReaderState, the as-cast gives
        // null and the method returns before reading any child.
        ReaderState state = writer.Factory().Create(container.PrimaryText(), null, writer.IsSkipping(), true) as ReaderState;
        // If type matches none of the six cases, headerFooter stays null and is passed to the
        // writers as null.
        WelriTec.Documents.HeaderFooterType type = ResolveHeaderFooterType(container, elementName);
        WelriTec.HeaderFooter headerFooter = null;

        switch (type) {
          case WelriTec.Documents.HeaderFooterType.HeaderEven:
            headerFooter = container.Section().HeadersFooters.EvenHeader;
            break;
          case WelriTec.Documents.HeaderFooterType.HeaderOdd:
            headerFooter = container.Section().HeadersFooters.OddHeader;
            break;
          case WelriTec.Documents.HeaderFooterType.FooterEven:
            headerFooter = container.Section().HeadersFooters.EvenFooter;
            break;
          case WelriTec.Documents.HeaderFooterType.FooterOdd:
            headerFooter = container.Section().HeadersFooters.OddFooter;
            break;
          case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
            headerFooter = container.Section().HeadersFooters.FirstPageHeader;
            break;
          case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
            headerFooter = container.Section().HeadersFooters.FirstPageFooter;
            break;
        }

        SectionProperties sectionProperties = null;
        if (state == null) {
            return;
        }

        OutputTarget target;
        // A name that starts with the decoded string takes section properties from the primary
        // target; any other name takes them from the secondary target.
        if (elementName.StartsWith(WelriTec.BookmarkStart.DecodeString("", key))) {
            target = state.GetPrimary();
        } else {
            target = state.GetSecondary();
        }

        if (target != null) {
            sectionProperties = target.GetSectionProperties();
        }

        // A name that ends with the decoded string turns on the document-wide even header/footer
        // setting.
        if (elementName.EndsWith(WelriTec.BookmarkStart.DecodeString("", key))) {
            writer.TargetDocument().Settings.HasEvenHeaderFooter = true;
        }

        // Properties are copied to SectPr only when a target existed and supplied them.
        if (sectionProperties != null) {
            sectionProperties.ApplyTo(container.Section().SectPr);
        }

        // ReadInside steps through the children of elementName and stops at its end. Every branch
        // below handles or skips the current child.
        while (writer.CurrentTokenizer().ReadInside(elementName)) {
            string name = writer.CurrentTokenizer().CurrentName();
            if (name == null) {
                writer.CurrentTokenizer().SkipElement();
                continue;
            }

            // The table is static and built on first use, mapping eleven decoded names to indexes
            // 0 to 10. Later calls reuse it.
            if (LookupTables.HeaderFooterKeywords == null) {
                System.Collections.Generic.Dictionary<string, int> keywords = new System.Collections.Generic.Dictionary<string, int>(11);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 0);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 1);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 2);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 3);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 4);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 5);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 6);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 7);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 8);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 9);
                keywords.Add(WelriTec.BookmarkStart.DecodeString("", key), 10);
                LookupTables.HeaderFooterKeywords = keywords;
            }

            int keywordIndex;
            // A child whose name is not in the table is skipped whole.
            if (!LookupTables.HeaderFooterKeywords.TryGetValue(name, out keywordIndex)) {
                writer.CurrentTokenizer().SkipElement();
                continue;
            }

            // Indexes 0 and 1 go to the paragraph writer, 2 to the list style, 3 to generic
            // content, and 4 to 10 to the TOC builder.
            switch (keywordIndex) {
              case 0:
              case 1:
                ParagraphFormatter.WriteParagraph(writer, writer.CurrentTokenizer().CurrentName(), headerFooter);
                break;
              case 2:
                ListNumberingHelper.EnsureListStyle(writer, headerFooter, null);
                break;
              case 3:
                DocumentBuilder2.WriteContent(writer, headerFooter);
                break;
              case 4:
              case 5:
              case 6:
              case 7:
              case 8:
              case 9:
              case 10:
                // For example, index 5 whose InsertToc call returns false is skipped rather than
                // left under the tokenizer.
                if (!TocFieldBuilder.InsertToc(writer, headerFooter, container)) {
                    writer.CurrentTokenizer().SkipElement();
                }
                break;
              default:
                writer.CurrentTokenizer().SkipElement();
                break;
            }
        }
    }

    /// <summary>
    /// Names that start with the decoded prefix give header slots, and all others give footer
    /// slots. A matching suffix picks the even slot. Otherwise a true secondary text picks the
    /// first-page slot, else the odd one.
    /// </summary>
    private static WelriTec.Documents.HeaderFooterType ResolveHeaderFooterType(
        SectionContainer container,
        string elementName
    ) {
        int key = 0;
        if (elementName.StartsWith(WelriTec.BookmarkStart.DecodeString("", key))) {
            if (elementName.EndsWith(WelriTec.BookmarkStart.DecodeString("", key))) {
                return WelriTec.Documents.HeaderFooterType.HeaderEven;
            }

            // The suffix is tested first, so an even name never becomes first-page even when the
            // secondary text is true.
            if (StringHelper.IsTrue(container.SecondaryText())) {
                return WelriTec.Documents.HeaderFooterType.HeaderFirstPage;
            }

            return WelriTec.Documents.HeaderFooterType.HeaderOdd;
        }

        if (elementName.EndsWith(WelriTec.BookmarkStart.DecodeString("", key))) {
            return WelriTec.Documents.HeaderFooterType.FooterEven;
        }

        if (StringHelper.IsTrue(container.SecondaryText())) {
            return WelriTec.Documents.HeaderFooterType.FooterFirstPage;
        }

        return WelriTec.Documents.HeaderFooterType.FooterOdd;
    }
}
