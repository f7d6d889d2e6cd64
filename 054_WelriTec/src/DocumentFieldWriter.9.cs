/*
 * Writes a document's body as XML through a shared writer. The body element wraps each section's
 * regions, which are sent by type to the paragraph, table or structured-tag writers, and section
 * properties follow only the last section's content. A structured document tag writes a properties
 * block, optional run formatting and then its content, and typed tags other than rich text are
 * bracketed by bookmarks while inSdtCell is set. Permission ranges take two calls: the start
 * allocates a numeric id and stores it in counterIndexes under the range's string id, and the end
 * looks that id up, so each end must be written after its start.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Writes the body of the document with all its sections.
    /// </summary>
    private void WriteDocumentBody()
    {
        // The check runs before the body element is started, so a document with no sections fails
        // without writing a partial body.
        if (this.document.Sections.Count == 0) //Throw exception if there is no section.
            throw new Exception(InternalKeyword.Constructor);
        this.writer.StartElementInNamespace(InternalKeyword.Body, this.namespaceMap[InternalKeyword.Body]);
        // Sections are visited in collection order, and WriteSection2 uses NextSibling to tell
        // whether each one is the last.
        foreach (Section section in this.document.Sections)
        {
            WriteSection2(section as Section);
        }

        // Closes the body element opened above once every section has been written.
        this.writer.EndElement();
    }
    //Methods
    /// <summary>
    /// Writes the body regions of the section; the last section also gets its section properties.
    /// </summary>
    /// <param name="section">The section.</param>
    private void WriteSection2(Section section)
    {
        // isSZ is true only for the last section, the one with no NextSibling. It controls both
        // the paragraph padding below and whether section properties are written after the
        // content.
        bool isSZ = false;
        if (section.NextSibling == null)
        {
            isSZ = true;
        }
        // Only sections that are not last are padded, so an empty earlier section still writes one
        // paragraph. These calls change the document model itself, not just the output.
        if (section.Body.ChildObjects.Count == 0 && !isSZ)
        {
            section.AddParagraph();
        }
        // In the same way, a non-last section that ends in a table gets a trailing paragraph, so
        // its written content ends with a paragraph rather than the table.
        if (section.Body.ChildObjects.LastItem is Table && !isSZ)
        {
            section.AddParagraph();
        }

        this.WriteBodyRegions(section.Body.Items, isSZ);
        // The last section's properties are written after all its regions and before
        // WriteDocumentBody closes the body element.
        if (isSZ)
        {
            this.WriteSection(section);
        }
    }
    /// <summary>
    /// Writes each <see cref="T:WelriTec.BodyRegion"/> of the collection.
    /// </summary>
    /// <param name="collection">The body regions.</param>
    internal void WriteBodyRegions(BodyRegionCollection collection, bool isSZ)
    {
        // Every region in the collection receives the same isSZ flag.
        for (int i = 0; i < collection.Count; i++)
        {
            WriteBodyRegion(collection[i], isSZ);
        }
    }
    private void WriteBodyRegion(BodyRegion region, bool isSZ)
    {
        // A null entry stops the whole write with an exception rather than being skipped.
        if (region == null)
            throw new ArgumentException(InternalKeyword.Xslname);
        // Region types other than paragraph, table and structured tag fall through the switch and
        // write nothing. Only paragraphs receive isSZ.
        switch (region.DocumentObjectType)
        {
            case DocumentObjectType.Paragraph:
                WriteParagraph(region as Paragraph, isSZ);
                break;
            case DocumentObjectType.Table:
                WriteTable(region as WelriTec.Table);
                break;
            case DocumentObjectType.StructureDocumentTag:
                WriteStructureTag(region as StructureDocumentTag);
                break;
        }
    }
    private void WriteInlineStructureTag(StructureDocumentTagInline sdt)
    {
        this.writer.StartElementInNamespace(InternalKeyword.Sdt, this.namespaceMap[InternalKeyword.W]);
        // Properties come first, then any break formatting as an rPr element, then the content.
        WriteTagProperties(sdt.SDTProperties);
        if (sdt.BreakCharacterFormat != null)
        {
            this.writer.StartElementInNamespace(InternalKeyword.RPr, this.namespaceMap[InternalKeyword.W]);
            WriteCharacterProperties(sdt.BreakCharacterFormat);
            this.writer.EndElement();
        }
        WriteParagraphItems2(sdt.SDTContent.Items);
        this.writer.EndElement();
    }
    /// <summary>
    /// Writes the specified <see cref="T:WelriTec.PermissionStart" />.
    /// </summary>
    /// <param name="permissionStart">The <see cref="T:WelriTec.PermissionStart" />.</param>
    internal void WritePermissionStart(PermissionStart permissionStart)
    {
        string id = permissionStart.Id;
        // The numeric id comes from NextEndnoteId, so permission ids share that counter. If a
        // start with id "p1" draws 5, counterIndexes["p1"] becomes 5 and both permStart and its
        // matching permEnd write id 5. A repeated string id overwrites the mapping, and any later
        // end uses the newer number.
        int num = this.NextEndnoteId();
        if (this.counterIndexes.ContainsKey(id))
        {
            this.counterIndexes[id] = num;
        }
        else
        {
            this.counterIndexes.Add(id, num);
        }
        this.writer.StartFullElement(InternalKeyword.W, InternalKeyword.PermStart, namespaceMap[InternalKeyword.W]);
        this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Id, namespaceMap[InternalKeyword.W], num.ToString());
        // A negative column value means unset and writes no attribute, while 0 is written.
        if (permissionStart.ColumnFirst >= 0)
        {
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Colfirst, namespaceMap[InternalKeyword.W], permissionStart.ColumnFirst.ToString());
        }
        if (permissionStart.ColumnLast >= 0)
        {
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Collast, namespaceMap[InternalKeyword.W], permissionStart.ColumnLast.ToString());
        }
        // EditingGroup.None and Phase2.None leave out their attributes, so the name helpers are
        // never asked for them here.
        if (permissionStart.EditorGroup != EditingGroup.None)
        {
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Edit, namespaceMap[InternalKeyword.W], EditingGroupName(permissionStart.EditorGroup));
        }
        if (permissionStart.DisplacedByCustomXml != Phase2.None)
        {
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.DisplacedbyCustomXml, namespaceMap[InternalKeyword.W], DisplacementName(permissionStart.DisplacedByCustomXml));
        }
        if (!string.IsNullOrEmpty(permissionStart.Editor))
        {
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Ed, namespaceMap[InternalKeyword.W], permissionStart.Editor);
        }
        this.writer.EndElement();
    }
    /// <summary>
    /// Writes the specified <see cref="T:WelriTec.PermissionEnd" />.
    /// </summary>
    /// <param name="permissionEnd">The <see cref="T:WelriTec.PermissionEnd" />.</param>
    internal void WritePermissionEnd(PermissionEnd permissionEnd)
    {
        int permissionStart;
        // An end whose id has no recorded start writes nothing at all.
        if (this.counterIndexes.ContainsKey(permissionEnd.Id))
        {
            permissionStart = this.counterIndexes[permissionEnd.Id];
            this.writer.StartFullElement(InternalKeyword.W, InternalKeyword.PermEnd, namespaceMap[InternalKeyword.W]);
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Id, namespaceMap[InternalKeyword.W], permissionStart.ToString());
            if (permissionEnd.DisplacedByCustomXml != Phase2.None)
            {
                this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.DisplacedbyCustomXml, namespaceMap[InternalKeyword.W], DisplacementName(permissionEnd.DisplacedByCustomXml));
            }
            this.writer.EndElement();
        }
    }
    /// <summary>
    /// Gets editing group one of enum:Everyone, Administrators, Contributors, Editors, Owners, Current.
    /// </summary>
    /// <param name="editingGroup"> The <see cref="EditingGroup"/>.</param>
    private string EditingGroupName(EditingGroup editingGroup)
    {
        // Returns the lowercase attribute value, and any value not listed, None included, yields
        // an empty string.
        switch (editingGroup)
        {
            case EditingGroup.Administrators:
                return "administrators";
            case EditingGroup.Contributors:
                return "contributors";
            case EditingGroup.Current:
                return "current";
            case EditingGroup.Editors:
                return "editors";
            case EditingGroup.Everyone:
                return "everyone";
            case EditingGroup.Owners:
                return "owners";
        }
        return "";
    }
    /// <summary>
    /// Gets the displaced by custom XML value. 
    /// </summary>
    /// <param name="enumDisplacedByCustomXml">A value representing that the range start is displaced by a custom XML markup,or range start is not displaced by a custom XML markup</param>
    private string DisplacementName(Phase2 enumDisplacedByCustomXml)
    {
        // Only Next and Prev have names, and callers skip None before calling.
        switch (enumDisplacedByCustomXml)
        {
            case Phase2.Next:
                return "next";
            case Phase2.Prev:
                return "prev";
        }
        return "";
    }

    private void WriteParagraphItems2(ParagraphItemCollection items)
    {
        this.writer.StartElementInNamespace(InternalKeyword.SdtContent, this.namespaceMap[InternalKeyword.W]);
        WriteParagraphItems(items);
        this.writer.EndElement();
    }

    private void WriteStructureTag(StructureDocumentTag sdt)
    {
        BookmarkStart bookmarkStart = null;
        BookmarkEnd bookmarkEnd = null;
        // Only typed controls other than RichText are bracketed by a bookmark. inSdtCell is set
        // before WriteBookmarkStart runs, so that call sees it as true, and it is set only when a
        // start bookmark exists.
        if (sdt.SDTProperties.SDTTypeEx != SdtType.None && sdt.SDTProperties.SDTTypeEx != SdtType.RichText)
        {
            bookmarkStart = sdt.GetDocSdtBookMarkStart() as BookmarkStart;
            if (bookmarkStart != null)
            {
                this.inSdtCell = true;
                WriteBookmarkStart(bookmarkStart);
            }
        }
        this.writer.StartElementInNamespace(InternalKeyword.Sdt, this.namespaceMap[InternalKeyword.W]);
        WriteTagProperties(sdt.SDTProperties);
        if (sdt.BreakCharacterFormat != null)
        {
            this.writer.StartElementInNamespace(InternalKeyword.RPr, this.namespaceMap[InternalKeyword.W]);
            WriteCharacterProperties(sdt.BreakCharacterFormat);
            this.writer.EndElement();
        }
        // The tag's block-level content is written as body content inside the sdt element.
        WriteBodyContent((Body)sdt.SDTContent);
        this.writer.EndElement();
        // The end bookmark is written after the sdt element closes, mirroring the start bookmark
        // written before it opened.
        if (sdt.SDTProperties.SDTTypeEx != SdtType.None && sdt.SDTProperties.SDTTypeEx != SdtType.RichText)
        {
            bookmarkEnd = sdt.GetDocSdtBookMarkEnd() as BookmarkEnd;
            if (bookmarkEnd != null)
            {
                WriteBookmarkEnd(bookmarkEnd);
            }
        }
        // The flag is reset every time, even when no bookmark was written, so it does not carry
        // over to later regions.
        this.inSdtCell = false;
    }
    /// <summary>
    /// Writes the SDT properity.
    /// </summary>
    /// <param name="property">The SDT properties.</param>
    private void WriteTagProperties(SDTProperties property)
    {
        // Child elements are written in a fixed order: run properties, id, alias, tag, placeholder
        // flag, bibliography, doc part, lock, type element, then type properties.
        this.writer.StartElementInNamespace(InternalKeyword.SdtPr, this.namespaceMap[InternalKeyword.W]);
        WriteCharacterProperties(property.CharacterFormat);
        // An Id of 0 counts as absent and is not written.
        if (property.Id != 0)
        {
            this.writer.StartElementInNamespace(InternalKeyword.Id, this.namespaceMap[InternalKeyword.W]);
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Val, this.namespaceMap[InternalKeyword.W], property.Id.ToString());
            this.writer.EndElement();
        }
        if (property.Alias != null && property.Alias != string.Empty)
        {
            this.writer.StartElementInNamespace(InternalKeyword.Alias, this.namespaceMap[InternalKeyword.W]);
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Val, this.namespaceMap[InternalKeyword.W], property.Alias);
            this.writer.EndElement();
        }
        if (!string.IsNullOrEmpty(property.Tag))
        {
            this.writer.StartElementInNamespace(InternalKeyword.Tag, this.namespaceMap[InternalKeyword.W]);
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Val, this.namespaceMap[InternalKeyword.W], property.Tag);
            this.writer.EndElement();
        }
        // The placeholder and bibliography flags are written as empty elements, and their presence
        // alone carries the value.
        if (property.IsShowingPlaceHolder)
        {
            this.writer.StartElementInNamespace(InternalKeyword.ShowingPlcHdr, this.namespaceMap[InternalKeyword.W]);
            this.writer.EndElement();
        }
        if (property.Bibliograph)
        {
            this.writer.StartElementInNamespace(InternalKeyword.Bibliography, this.namespaceMap[InternalKeyword.W]);
            this.writer.EndElement();
        }
        // The DocPart string becomes the val of a docPartGallery element nested inside docPartObj.
        if (!string.IsNullOrEmpty(property.DocPart))
        {
            this.writer.StartElementInNamespace(InternalKeyword.DocPartObj, this.namespaceMap[InternalKeyword.W]);
            this.writer.StartElementInNamespace(InternalKeyword.DocPartGallery, this.namespaceMap[InternalKeyword.W]);
            this.writer.WriteFullAttribute(InternalKeyword.W, InternalKeyword.Val, this.namespaceMap[InternalKeyword.W], property.DocPart);
            this.writer.EndElement();
            this.writer.EndElement();
        }
        if (property.LockSettings != LockType.Unlocked)
        {
            this.WriteLockType(property.LockSettings);
        }
        // WriteSDTTypeEx runs for every tag, including SdtType.None, but type-specific properties
        // are written only when a type is set.
        WriteSDTTypeEx(property);
        if (property.SDTTypeEx != SdtType.None)
        {
            WriteSDTTypeProperties(property);
        }
        this.writer.EndElement();
    }
    /// <summary>
    /// Writes the building block gallery.
    /// </summary>
    /// <param name="docPart">The SdtDocPart.</param>
    private void WriteDocPart(SdtDocPart docPart)
    {
        // The BuildingBlockType value goes into the element keyed by DocPartCategory, and
        // BuildingBlockCategory goes into the one keyed by DocPartID. Each element is written only
        // when its string is non-empty, and these attributes use WriteEncodedAttribute with no
        // prefix argument.
        if (!string.IsNullOrEmpty(docPart.BuildingBlockType))
        {
            this.writer.StartElementInNamespace(InternalKeyword.DocPartCategory, this.namespaceMap[InternalKeyword.W]);
            this.writer.WriteEncodedAttribute(InternalKeyword.Val, this.namespaceMap[InternalKeyword.W], docPart.BuildingBlockType);
            this.writer.EndElement();
        }
        if (!string.IsNullOrEmpty(docPart.BuildingBlockCategory))
        {
            this.writer.StartElementInNamespace(InternalKeyword.DocPartID, this.namespaceMap[InternalKeyword.W]);
            this.writer.WriteEncodedAttribute(InternalKeyword.Val, this.namespaceMap[InternalKeyword.W], docPart.BuildingBlockCategory);
            this.writer.EndElement();
        }
        // Uniqueness is written as an empty element only when IsUnique is true.
        if (docPart.IsUnique)
        {
            this.writer.StartElementInNamespace(InternalKeyword.DocPartUnique, this.namespaceMap[InternalKeyword.W]);
            this.writer.EndElement();
        }
    }
}
