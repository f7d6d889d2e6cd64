internal partial class DocumentXmlWriter : System.IDisposable
{
    /// <summary>
    /// Shared output target for the methods shown here. Each one writes at the writer's current
    /// position and assumes the field is already set, so its calls only produce correct nesting
    /// when made between the right start and end calls on this writer.
    /// </summary>
    private System.Xml.XmlWriter xmlWriter;

    /// <summary>
    /// Maps a field type to a string by choosing one case per listed FieldType. Any FieldType
    /// without a case reaches the default and gets string.Empty, so a caller can treat an empty
    /// result as a type with no code.
    /// </summary>
    private string GetFieldCode(WelriTec.FieldType fieldType)
    {
        // The same key is passed unchanged to every call in the switch. It is a local set once and
        // never changed between cases.
        int key = 1;
        switch (fieldType)
        {
            case WelriTec.FieldType.FieldRef:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldIndexEntry:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldSet:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldIf:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldIndex:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldStyleRef:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldSequence:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldTOC:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldInfo:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldTitle:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldSubject:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAuthor:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldKeyWord:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldComments:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldLastSavedBy:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldCreateDate:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldSaveDate:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldPrintDate:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldRevisionNum:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldEditTime:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldNumPages:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldNumWords:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldNumChars:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldFileName:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldTemplate:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldDate:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldTime:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldPage:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldQuote:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldPageRef:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAsk:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldFillIn:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldPrint:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldFormula:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldGoToButton:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldMacroButton:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAutoNumOutline:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAutoNumLegal:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAutoNum:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldLink:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldSymbol:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldMergeField:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldUserName:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldUserInitials:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldUserAddress:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldBarCode:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldDocVariable:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldSection:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldSectionPages:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldIncludePicture:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldIncludeText:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldFileSize:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldFormTextInput:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldFormCheckBox:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldNoteRef:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldTOA:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldPrivate:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAutoText:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAddin:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldFormDropDown:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAdvance:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldDocProperty:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldHyperlink:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAutoTextList:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldListNum:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldBidiOutline:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.FieldType.FieldAddressBlock:
                return WelriTec.BookmarkStart.b("", key);
            // Reached by any FieldType value not named above, including values cast from integers
            // that have no enum member. Those values return string.Empty instead of throwing.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Writes one section's property element: one enclosing element, children emitted in a fixed
    /// sequence, then the closing tag. Because each helper writes where the writer currently
    /// stands, the call order here is the child order in the output. Moving a call moves that
    /// child's XML.
    /// </summary>
    private void WriteSectionProperties(WelriTec.Section section)
    {
        int key = 1;
        // Opens the enclosing element with the three-argument overload, which takes prefix, local
        // name and namespace. The WriteEndElement at the end of the method closes this element.
        // Every nested start below is paired with its own end first, so that final end always
        // matches this start.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        WriteHeadersFooters(section.HeadersFooters);
        // The section itself is passed along with a fixed true flag. The helper reads what it
        // needs from the section rather than receiving one property, unlike its neighbours.
        WriteSectionFootnotes(section, true);
        WriteSectionBreak(section.BreakCode);
        WritePageBorders(section.PageSetup);
        WriteColumns(section);
        WriteFormProtection(section);
        // Top alignment writes nothing at all, so the element is only emitted for a non-Top value.
        // Any other value produces exactly one element here.
        if (section.PageSetup.VerticalAlignment != WelriTec.Documents.PageAlignment.Top)
        {
            // Uses the two-argument overload, which takes local name and namespace, with no
            // prefix. This differs from the outer element opened above.
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            // Each matched case adds one attribute through the three-argument overload, which
            // takes local name, namespace and value. A PageAlignment value other than Middle,
            // Justified or Bottom matches no case. In that case the element is still written and
            // closed, but carries no attribute.
            switch (section.PageSetup.VerticalAlignment)
            {
                case WelriTec.Documents.PageAlignment.Middle:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                    break;
                case WelriTec.Documents.PageAlignment.Justified:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                    break;
                case WelriTec.Documents.PageAlignment.Bottom:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                    break;
            }
            // Closes the alignment element inside the if block. Whichever case ran, or none, the
            // start and end stay balanced.
            xmlWriter.WriteEndElement();
        }
        // A flag written as an empty element. Its presence alone carries the value. When the
        // property is false nothing is written, rather than an element marked false.
        if (section.PageSetup.DifferentFirstPageHeaderFooter)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }
        // Written after the first-page flag and before the bidirectional flag. This keeps the
        // fixed child order that the method relies on.
        WriteTextDirection(section);
        // Same presence-only pattern as the first-page flag. True writes an empty element, and
        // false writes nothing.
        if (section.PageSetup.Bidi)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }
        // The document grid is the last child written before the enclosing element is closed.
        WriteDocGrid(section);
        // Closes the element opened at the start of the method. Any helper above that left an
        // element open would shift this end onto the wrong element.
        xmlWriter.WriteEndElement();
    }
}
