using System;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes, in order: a w:id value from tagNames, a call to aezq naming w:ins with the w:author
    /// and w:date attribute names, and then the caller's text.
    /// </summary>
    private void WriteEntry(string text, bool insert)
    {
        if (insert)
        {
            writer.aezt("w:id", this.tagNames["w:id"]);
        }
        else
        {
            writer.aezt("w:id", this.tagNames["w:id"]);
        }
        writer.aezq("w:ins", "w:author", "w:author", "w:date");
        writer.aezt(text);
        writer.aezq();
    }

    /// <summary>
    /// Writes the table of contents as two runs. Both take their run properties from the same
    /// toc.TOCField.CharacterFormat, so the field's formatting is the same on each run.
    /// </summary>
    private void WriteTableOfContents(WelriTec.Fields.TableOfContent toc)
    {
        writer.aezr("w:r", "w:rsidR", this.tagNames["w:rsidR"]);
        WriteRunProperties(toc.TOCField.CharacterFormat);
        writer.aezr("w:instrText", "xml:space", this.tagNames["xml:space"]);
        // The first run carries the fldChar with the w:dirty attribute name.
        writer.aezq("w:fldChar", "w:fldCharType", this.tagNames["w:fldCharType"], "w:dirty");
        // A locked TOC field adds a second fldChar call naming w16se:fldLock. An unlocked one gets
        // only the dirty marker.
        if (toc.TOCField.IsLocked)
        {
            writer.aezq("w:fldChar", "w:fldCharType", this.tagNames["w:fldCharType"], "w16se:fldLock");
        }
        writer.aezq();
        writer.aezq();
        // The second run holds the instruction text, made of the keyword from GetFieldCode
        // followed by the formatting string.
        writer.aezr("w:r", "w:rsidR", this.tagNames["w:rsidR"]);
        WriteRunProperties(toc.TOCField.CharacterFormat);
        writer.aezr("w:instrText", "xml:space", this.tagNames["xml:space"]);
        // GetFieldCode(FieldTOC) gives "TOC", the same keyword that also prefixes FormattingString
        // two lines below.
        writer.aezt(this.GetFieldCode(WelriTec.FieldType.FieldTOC));
        // toc.aca() runs before FormattingString is read. Keep that order if the two lines are
        // moved.
        toc.aca();
        writer.aezt("TOC" + toc.FormattingString);
        writer.aezq();
        writer.aezq();
    }

    /// <summary>
    /// Maps a FieldType to the field keyword written into a field instruction. For example,
    /// FieldFormTextInput gives "FORMTEXT", FieldRevisionNum gives "REVNUM" and FieldFormula gives
    /// "=". Some keywords differ from the enum name, so look up the case rather than building the
    /// keyword from the name.
    /// </summary>
    private string GetFieldCode(WelriTec.FieldType fieldType) {
        switch (fieldType) {
            case WelriTec.FieldType.FieldRef:
                return ("");
            case WelriTec.FieldType.FieldIndexEntry:
                return ("");
            case WelriTec.FieldType.FieldPageRef:
                return ("");
            case WelriTec.FieldType.FieldAsk:
                return ("");
            case WelriTec.FieldType.FieldPage:
                return ("PAGE");
            case WelriTec.FieldType.FieldDocVariable:
                return ("DOCVARIABLE");
            // These types have no keyword here. They return string.Empty, the same as the default
            // case.
            case WelriTec.FieldType.FieldFootnoteRef:
            case WelriTec.FieldType.FieldTOCEntry:
            case WelriTec.FieldType.FieldRefDoc:
            case WelriTec.FieldType.FieldExpression:
            case WelriTec.FieldType.FieldInclude:
            case WelriTec.FieldType.FieldData:
            case WelriTec.FieldType.FieldNext:
            case WelriTec.FieldType.FieldNextIf:
            case WelriTec.FieldType.FieldSkipIf:
            case WelriTec.FieldType.FieldMergeRec:
            case WelriTec.FieldType.FieldDDE:
            case WelriTec.FieldType.FieldDDEAuto:
            case WelriTec.FieldType.FieldGlossary:
            case WelriTec.FieldType.FieldImport:
            case WelriTec.FieldType.FieldEmbed:
            case WelriTec.FieldType.FieldTOAEntry:
            case WelriTec.FieldType.FieldMergeSeq:
            case WelriTec.FieldType.FieldDatabase:
            case WelriTec.FieldType.FieldCompare:
            case WelriTec.FieldType.FieldSubscriber:
            case WelriTec.FieldType.FieldOCX:
            case WelriTec.FieldType.FieldHTMLActiveX:
                return (string.Empty);
            // FieldSet and FieldPrivate share one keyword, so both are written as "SET".
            case WelriTec.FieldType.FieldSet:
            case WelriTec.FieldType.FieldPrivate:
                return ("SET");
            case WelriTec.FieldType.FieldNumWords:
                return ("NUMWORDS");
            case WelriTec.FieldType.FieldIf:
                return ("IF");
            case WelriTec.FieldType.FieldTOA:
                return ("TOA");
            case WelriTec.FieldType.FieldBidiOutline:
                return ("BIDIOUTLINE");
            case WelriTec.FieldType.FieldInfo:
                return ("INFO");
            case WelriTec.FieldType.FieldTitle:
                return ("TITLE");
            case WelriTec.FieldType.FieldTime:
                return ("TIME");
            case WelriTec.FieldType.FieldDate:
                return ("DATE");
            case WelriTec.FieldType.FieldComments:
                return ("COMMENTS");
            case WelriTec.FieldType.FieldFillIn:
                return ("FILLIN");
            case WelriTec.FieldType.FieldTOC:
                return ("TOC");
            case WelriTec.FieldType.FieldStyleRef:
                return ("STYLEREF");
            case WelriTec.FieldType.FieldIncludePicture:
                return ("INCLUDEPICTURE");
            case WelriTec.FieldType.FieldIncludeText:
                return ("INCLUDETEXT");
            case WelriTec.FieldType.FieldSectionPages:
                return ("SECTIONPAGES");
            case WelriTec.FieldType.FieldPrintDate:
                return ("PRINTDATE");
            case WelriTec.FieldType.FieldFormDropDown:
                return ("FORMDROPDOWN");
            case WelriTec.FieldType.FieldEditTime:
                return ("EDITTIME");
            case WelriTec.FieldType.FieldTemplate:
                return ("TEMPLATE");
            case WelriTec.FieldType.FieldFormCheckBox:
                return ("FORMCHECKBOX");
            case WelriTec.FieldType.FieldFileName:
                return ("FILENAME");
            case WelriTec.FieldType.FieldFileSize:
                return ("FILESIZE");
            case WelriTec.FieldType.FieldMergeField:
                return ("MERGEFIELD");
            case WelriTec.FieldType.FieldAuthor:
                return ("AUTHOR");
            case WelriTec.FieldType.FieldListNum:
                return ("LISTNUM");
            case WelriTec.FieldType.FieldGoToButton:
                return ("GOTOBUTTON");
            case WelriTec.FieldType.FieldSequence:
                return ("SEQUENCE");
            case WelriTec.FieldType.FieldIndex:
                return ("INDEX");
            case WelriTec.FieldType.FieldAutoTextList:
                return ("AUTOTEXTLIST");
            case WelriTec.FieldType.FieldAdvance:
                return ("ADVANCE");
            case WelriTec.FieldType.FieldUserName:
                return ("USERNAME");
            case WelriTec.FieldType.FieldFormTextInput:
                return ("FORMTEXT");
            case WelriTec.FieldType.FieldBarCode:
                return ("BARCODE");
            case WelriTec.FieldType.FieldSection:
                return ("SECTION");
            case WelriTec.FieldType.FieldRevisionNum:
                return ("REVNUM");
            case WelriTec.FieldType.FieldFormula:
                return ("=");
            case WelriTec.FieldType.FieldSaveDate:
                return ("SAVEDATE");
            case WelriTec.FieldType.FieldSubject:
                return ("SUBJECT");
            case WelriTec.FieldType.FieldKeyWord:
                return ("KEYWORD");
            case WelriTec.FieldType.FieldAutoNumOutline:
                return ("AUTONUMOUT");
            case WelriTec.FieldType.FieldAutoNumLegal:
                return ("AUTONUMLGL");
            case WelriTec.FieldType.FieldAutoNum:
                return ("AUTONUM");
            case WelriTec.FieldType.FieldDocProperty:
                return ("DOCPROPERTY");
            case WelriTec.FieldType.FieldHyperlink:
                return ("HYPERLINK");
            case WelriTec.FieldType.FieldPrint:
                return ("PRINT");
            case WelriTec.FieldType.FieldLastSavedBy:
                return ("LASTSAVEDBY");
            case WelriTec.FieldType.FieldCreateDate:
                return ("CREATEDATE");
            case WelriTec.FieldType.FieldUserAddress:
                return ("USERADDRESS");
            case WelriTec.FieldType.FieldAddin:
                return ("ADDIN");
            case WelriTec.FieldType.FieldNumPages:
                return ("NUMPAGES");
            case WelriTec.FieldType.FieldSymbol:
                return ("SYMBOL");
            case WelriTec.FieldType.FieldUserInitials:
                return ("USERINITIALS");
            case WelriTec.FieldType.FieldNumChars:
                return ("NUMCHARS");
            case WelriTec.FieldType.FieldMacroButton:
                return ("MACROBUTTON");
            case WelriTec.FieldType.FieldLink:
                return ("LINK");
            case WelriTec.FieldType.FieldNoteRef:
                return ("NOTEREF");
            case WelriTec.FieldType.FieldQuote:
                return ("QUOTE");
            case WelriTec.FieldType.FieldAddressBlock:
                return ("ADDRESSBLOCK");
            case WelriTec.FieldType.FieldAutoText:
                return ("AUTOTEXT");
            // Any FieldType without a case of its own returns string.Empty instead of throwing. A
            // caller therefore gets an empty keyword for an unmapped type and must handle that
            // itself.
            default:
                return (string.Empty);
        }
    }

    /// <summary>
    /// Writes one w:sectPr for a section. The calls below set the order of its child elements, and
    /// WordprocessingML defines a fixed sequence for sectPr children. Reordering them may give a
    /// document that does not validate. The method calls itself once to write the prior properties
    /// inside a w:sectPrChange.
    /// </summary>
    private void WriteSection(WelriTec.Section section)
    {
        WelriTec.Documents.PageAlignment alignment = default(WelriTec.Documents.PageAlignment);
        SectionProperties props = default(SectionProperties);
        this.writer.aezr("w:sectPr", "", this.tagNames[""]);
        // Outside a revision block, the section's current properties are written.
        props = section.SectPr;
        if (this.inRevisionBlock)
        {
            // Inside a revision block, the properties come from the recorded format revision.
            // abwg() must return a SectionProperties: with `as`, any other type yields null, and
            // the props calls below would then throw.
            props = section.SectPr.FormatRevision.abwg() as SectionProperties;
        }
        else
        {
            // Headers and footers are written only for the current properties. The nested copy
            // inside w:sectPrChange therefore does not repeat them.
            this.WriteHeadersFooters(section.HeadersFooters);
        }
        // These helpers run in a fixed order after the headers and footers, and each adds its part
        // of the sectPr. WriteSectionBreak gets the value of props.agvz(), so in a revision block
        // it reflects the prior properties.
        this.WriteSection(section, true);
        this.WriteSectionBreak(props.agvz());
        this.WriteSection(props);
        this.WriteColumns(section);
        this.WriteFormProtection(section);
        // A w:pgSz element is emitted only when props.agxp() is true.
        if (props.agxp())
        {
            this.writer.aezt("w:pgSz", this.tagNames["w:pgSz"]);
            this.writer.aezq();
        }
        // When props.agxj() returns Top, nothing is written for vertical alignment. Only Middle,
        // Justified and Bottom reach the switch below.
        if (props.agxj() != WelriTec.Documents.PageAlignment.Top)
        {
            this.writer.aezt("w:sectType", this.tagNames["w:sectType"]);
            alignment = props.agxj();
            switch (alignment)
            {
                case WelriTec.Documents.PageAlignment.Top:
                    this.writer.aezp("w:vAlign", this.tagNames["w:vAlign"], "w:val");
                    break;
                case WelriTec.Documents.PageAlignment.Middle:
                    this.writer.aezp("w:vAlign", this.tagNames["w:vAlign"], "w:val");
                    break;
                case WelriTec.Documents.PageAlignment.Justified:
                    this.writer.aezp("w:vAlign", this.tagNames["w:vAlign"], "w:val");
                    break;
                case WelriTec.Documents.PageAlignment.Bottom:
                    this.writer.aezp("w:vAlign", this.tagNames["w:vAlign"], "w:val");
                    break;
            }
            this.writer.aezq();
        }
        // This element is written only when props.agwa() is true.
        if (props.agwa())
        {
            this.writer.aezt("", this.tagNames[""]);
            this.writer.aezq();
        }
        this.WriteTextDirection(section);
        // Line numbering is written only when props.agxg() is true.
        if (props.agxg())
        {
            this.writer.aezt("w:lnNumType", this.tagNames["w:lnNumType"]);
            this.writer.aezq();
        }
        this.WriteGridSettings(section);
        // The !inRevisionBlock check stops the recursion after one level. Trace: the outer call
        // sets the flag, the nested WriteSection(section) sees it as true, reads the revision's
        // properties and skips this block, then returns.
        if (props.IsChangedFormat && !this.inRevisionBlock)
        {
            this.inRevisionBlock = true;
            // The revision record opens w:sectPrChange. The nested call then writes the prior
            // sectPr inside it.
            this.WriteRevisionRecord("w:sectPrChange", props.FormatRevision);
            this.WriteSection(section);
            this.writer.aezq();
            // Resetting the flag lets the next section written start outside a revision block.
            // Without it, every later section would read revision properties and skip its headers
            // and footers.
            this.inRevisionBlock = false;
        }
        // This closing aezq pairs with the aezr that opened w:sectPr at the top of the method, so
        // it runs on every path through it.
        this.writer.aezq();
    }
}
