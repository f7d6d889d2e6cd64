/*
 * Turns a field type into a text value and handles a single Section by passing its parts to other
 * members of this partial class in a fixed order. The section method also makes a sequence of
 * calls on the shared field nzz, looking up values in the shared string-indexed field odc. Some of
 * those nzz calls happen only when the section's page setup differs from the defaults: vertical
 * alignment other than Top, a different first-page header and footer, or Bidi. Calls on nzz must
 * stay in the order shown, because each conditional block sits between the method's first and last
 * nzz calls.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class sprᬶ : IDisposable
{
    // Methods

    private string ᜀ(FieldType A_0)
    {
        // Every non-empty result in this switch comes from ColumnCollection.b with this same key
        // of 11, so changing it affects every case at once.
        int key = 11;
        switch (A_0)
        {
            // Each case label from FieldRef through FieldAddressBlock returns its own call to
            // ColumnCollection.b("", 11). Merging labels or changing one case's arguments changes
            // only that field type's result.
            case FieldType.FieldRef:
                return ColumnCollection.b("", key);

            case FieldType.FieldIndexEntry:
                return ColumnCollection.b("", key);

            case FieldType.FieldSet:
                return ColumnCollection.b("", key);

            case FieldType.FieldIf:
                return ColumnCollection.b("", key);

            case FieldType.FieldIndex:
                return ColumnCollection.b("", key);

            case FieldType.FieldStyleRef:
                return ColumnCollection.b("", key);

            case FieldType.FieldSequence:
                return ColumnCollection.b("", key);

            case FieldType.FieldTOC:
                return ColumnCollection.b("", key);

            case FieldType.FieldInfo:
                return ColumnCollection.b("", key);

            case FieldType.FieldTitle:
                return ColumnCollection.b("", key);

            case FieldType.FieldSubject:
                return ColumnCollection.b("", key);

            case FieldType.FieldAuthor:
                return ColumnCollection.b("", key);

            case FieldType.FieldKeyWord:
                return ColumnCollection.b("", key);

            case FieldType.FieldComments:
                return ColumnCollection.b("", key);

            case FieldType.FieldLastSavedBy:
                return ColumnCollection.b("", key);

            case FieldType.FieldCreateDate:
                return ColumnCollection.b("", key);

            case FieldType.FieldSaveDate:
                return ColumnCollection.b("", key);

            case FieldType.FieldPrintDate:
                return ColumnCollection.b("", key);

            case FieldType.FieldRevisionNum:
                return ColumnCollection.b("", key);

            case FieldType.FieldEditTime:
                return ColumnCollection.b("", key);

            case FieldType.FieldNumPages:
                return ColumnCollection.b("", key);

            case FieldType.FieldNumWords:
                return ColumnCollection.b("", key);

            case FieldType.FieldNumChars:
                return ColumnCollection.b("", key);

            case FieldType.FieldFileName:
                return ColumnCollection.b("", key);

            case FieldType.FieldTemplate:
                return ColumnCollection.b("", key);

            case FieldType.FieldDate:
                return ColumnCollection.b("", key);

            case FieldType.FieldTime:
                return ColumnCollection.b("", key);

            case FieldType.FieldPage:
                return ColumnCollection.b("", key);

            case FieldType.FieldQuote:
                return ColumnCollection.b("", key);

            case FieldType.FieldPageRef:
                return ColumnCollection.b("", key);

            case FieldType.FieldAsk:
                return ColumnCollection.b("", key);

            case FieldType.FieldFillIn:
                return ColumnCollection.b("", key);

            case FieldType.FieldPrint:
                return ColumnCollection.b("", key);

            case FieldType.FieldFormula:
                return ColumnCollection.b("", key);

            case FieldType.FieldGoToButton:
                return ColumnCollection.b("", key);

            case FieldType.FieldMacroButton:
                return ColumnCollection.b("", key);

            case FieldType.FieldAutoNumOutline:
                return ColumnCollection.b("", key);

            case FieldType.FieldAutoNumLegal:
                return ColumnCollection.b("", key);

            case FieldType.FieldAutoNum:
                return ColumnCollection.b("", key);

            case FieldType.FieldLink:
                return ColumnCollection.b("", key);

            case FieldType.FieldSymbol:
                return ColumnCollection.b("", key);

            case FieldType.FieldMergeField:
                return ColumnCollection.b("", key);

            case FieldType.FieldUserName:
                return ColumnCollection.b("", key);

            case FieldType.FieldUserInitials:
                return ColumnCollection.b("", key);

            case FieldType.FieldUserAddress:
                return ColumnCollection.b("", key);

            case FieldType.FieldBarCode:
                return ColumnCollection.b("", key);

            case FieldType.FieldDocVariable:
                return ColumnCollection.b("", key);

            case FieldType.FieldSection:
                return ColumnCollection.b("", key);

            case FieldType.FieldSectionPages:
                return ColumnCollection.b("", key);

            case FieldType.FieldIncludePicture:
                return ColumnCollection.b("", key);

            case FieldType.FieldIncludeText:
                return ColumnCollection.b("", key);

            case FieldType.FieldFileSize:
                return ColumnCollection.b("", key);

            case FieldType.FieldFormTextInput:
                return ColumnCollection.b("", key);

            case FieldType.FieldFormCheckBox:
                return ColumnCollection.b("", key);

            case FieldType.FieldNoteRef:
                return ColumnCollection.b("", key);

            case FieldType.FieldTOA:
                return ColumnCollection.b("", key);

            case FieldType.FieldPrivate:
                return ColumnCollection.b("", key);

            case FieldType.FieldAutoText:
                return ColumnCollection.b("", key);

            case FieldType.FieldAddin:
                return ColumnCollection.b("", key);

            case FieldType.FieldFormDropDown:
                return ColumnCollection.b("", key);

            case FieldType.FieldAdvance:
                return ColumnCollection.b("", key);

            case FieldType.FieldDocProperty:
                return ColumnCollection.b("", key);

            case FieldType.FieldHyperlink:
                return ColumnCollection.b("", key);

            case FieldType.FieldAutoTextList:
                return ColumnCollection.b("", key);

            case FieldType.FieldListNum:
                return ColumnCollection.b("", key);

            case FieldType.FieldBidiOutline:
                return ColumnCollection.b("", key);

            case FieldType.FieldAddressBlock:
                return ColumnCollection.b("", key);

            // These labels share the default branch, so listing them does not change the result;
            // they and any unlisted FieldType value, including out-of-range casts, all yield
            // string.Empty.
            case FieldType.FieldFootnoteRef:
            case FieldType.FieldTOCEntry:
            case FieldType.FieldRefDoc:
            case FieldType.FieldExpression:
            case FieldType.FieldInclude:
            case FieldType.FieldData:
            case FieldType.FieldNext:
            case FieldType.FieldNextIf:
            case FieldType.FieldSkipIf:
            case FieldType.FieldMergeRec:
            case FieldType.FieldDDE:
            case FieldType.FieldDDEAuto:
            case FieldType.FieldGlossary:
            case FieldType.FieldImport:
            case FieldType.FieldEmbed:
            case FieldType.FieldTOAEntry:
            case FieldType.FieldMergeSeq:
            case FieldType.FieldDatabase:
            case FieldType.FieldCompare:
            case FieldType.FieldSubscriber:
            case FieldType.FieldOCX:
            case FieldType.FieldHTMLActiveX:
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Handles one section in this sequence: a call on nzz, the section's parts handed to helper
    /// overloads, then up to three optional flag blocks and a last helper, and finally a
    /// parameterless nzz.ᜁ().
    /// </summary>
    private void ᜆ(Section A_0)
    {
        // Every ColumnCollection.b call in this method uses key 2, including those that index into
        // odc.
        int key = 2;
        // This is the first call on nzz for the section, and the method ends with nzz.ᜁ().
        // Everything the helpers and flag blocks do falls between those two calls.
        this.nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)]);
        // The helpers run in a fixed order: headers and footers, the whole section with a true
        // flag, the break code, page setup, then the section twice more. Moving one changes the
        // order of its effects relative to the others on the shared state.
        this.ᜀ(A_0.HeadersFooters);
        this.ᜁ(A_0, true);
        this.ᜁ(A_0.BreakCode);
        this.ᜄ(A_0.PageSetup);
        this.ᜂ(A_0);
        this.ᜄ(A_0);

        // Top is the case that produces no calls at all. For example, Bottom leads to an nzz.ᜃ
        // call, then the Bottom branch's three-argument nzz.ᜁ, then nzz.ᜁ(). Any value other than
        // Top that is not Middle, Justified or Bottom still gets the ᜃ and ᜁ() pair, with nothing
        // between them.
        if (A_0.PageSetup.VerticalAlignment != PageAlignment.Top)
        {
            this.nzz.ᜃ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)]);
            PageAlignment alignment = A_0.PageSetup.VerticalAlignment;
            switch (alignment)
            {
                // Each alignment case passes the same argument pattern to nzz.ᜁ: an odc lookup
                // between two strings from ColumnCollection.b.
                case PageAlignment.Middle:
                    this.nzz.ᜁ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                    break;

                case PageAlignment.Justified:
                    this.nzz.ᜁ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                    break;

                case PageAlignment.Bottom:
                    this.nzz.ᜁ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                    break;
            }
            // Runs after whichever alignment branch was taken, even when none matched, so each ᜃ
            // call above is always followed by this call.
            this.nzz.ᜁ();
        }

        // When the flag is true, the ᜃ and ᜁ() pair is made with nothing between them. Only the
        // presence of the pair reflects the flag; a false value produces no calls.
        if (A_0.PageSetup.DifferentFirstPageHeaderFooter)
        {
            this.nzz.ᜃ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)]);
            this.nzz.ᜁ();
        }

        // Placed between the first-page block and the Bidi block, so its effects come after the
        // first-page pair and before the Bidi pair.
        this.ᜃ(A_0);

        // Same pattern as the first-page block: an nzz.ᜃ call directly followed by nzz.ᜁ(), made
        // only when Bidi is true.
        if (A_0.PageSetup.Bidi)
        {
            this.nzz.ᜃ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)]);
            this.nzz.ᜁ();
        }

        // This is the last helper for the section. It runs after every optional block, so its
        // effects follow them all.
        this.ᜅ(A_0);
        // Balances the opening nzz call at the top of the method. Removing it, or returning early
        // before it, would leave that first call without its closing counterpart in the sequence
        // on nzz.
        this.nzz.ᜁ();
    }
}
