/*
 * Writes a Document out as XAML through a XamlWriter by walking its sections, body regions and
 * structured document tags, and writing their properties as nested elements. StartToSaveAsXaml
 * opens one Section element and passes each section to HandleSection, which may append paragraphs
 * to the body and then sends body items by type to the paragraph, table or SDT handlers. The SDT
 * handlers open an element named after the object type, write a properties element through
 * HandleSdtAttributes, then recurse into the content. Namespaces are looked up in nameSpaces by
 * element name, so a name without a key there throws KeyNotFoundException. The flags
 * hasXamlErrors, hasMetafiles and isInSdt carry state between handlers during the walk.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec
{
    internal partial class SaveToXamlImpl : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Source document being written; HandleSdtProperties also reads its Word version to choose
        /// namespaces.
        /// </summary>
        private Document doc;
        /// <summary>
        /// Receives all output; every WriteStartElement here is matched by a WriteEndElement in the
        /// same method, so the element tree stays balanced.
        /// </summary>
        private XamlWriter writer;
        /// <summary>
        /// Set by HandleDocPictures for any picture that is not a metafile.
        /// </summary>
        private bool hasXamlErrors;
        /// <summary>
        /// Set by HandleDocPictures when a metafile picture is seen.
        /// </summary>
        private bool hasMetafiles;
        /// <summary>
        /// Maps element names and XamlConstants keys to namespace URIs; most writes index it with
        /// the same string used as the element name.
        /// </summary>
        private Dictionary<string, string> nameSpaces;
        /// <summary>
        /// Set just before the start bookmark of a typed SDT block is written, and cleared at the
        /// end of HandleSdtBlockOrRow, so HandleBookmarkStart can tell it is inside an SDT.
        /// </summary>
        private bool isInSdt;
        #endregion

        #region Private Methods

        /// <summary>
        /// Writes nothing; it only records the picture kind in the two flags.
        /// </summary>
        private void HandleDocPictures(DocPicture pic)
        {
            if (pic.IsMetaFile)
            {
                hasMetafiles = true;
                return;
            }
            else
            {
                hasXamlErrors = true;
            }
        }

        private void StartToSaveAsXaml()
        {
            // Precondition: the document needs at least one section, otherwise a bare Exception is
            // thrown before anything is written.
            if (this.doc.Sections.Count == 0) throw new Exception();

            // A single Section element wraps the output of every document section.
            writer.WriteStartElement("Section", nameSpaces["Section"]);

            foreach (Section s in doc.Sections)
            {
                HandleSection(s);
            }

            writer.WriteEndElement();
        }

        private void HandleSection(Section section)
        {
            bool existHeaderFooter;
            // The flag is true only for the last section, the one with no next sibling; only that
            // section gets its headers and footers written and skips the padding below.
            if (section.NextSibling == null)
            {
                existHeaderFooter = true;
            }
            else
            {
                existHeaderFooter = false;
            }

            // For a non-last section, an empty body or a body ending in a table gets a paragraph
            // appended. This changes the source document itself. Example: a middle section holding
            // only a table ends up with a table followed by an empty paragraph.
            if (section.Body.ChildObjects.Count == 0 && !existHeaderFooter)
            {
                section.AddParagraph();
            }

            if (section.Body.ChildObjects.LastItem is Table && !existHeaderFooter)
            {
                section.AddParagraph();
            }

            HandleBodyRegionItems(section.Body.Items, existHeaderFooter);

            // Headers and footers are written after the body items, so they follow the body in the
            // output.
            if (existHeaderFooter)
            {
                HandleHeaderFooter(section);
            }
        }

        #endregion

        #region Internal Methods

        internal void HandleBodyRegionItems(BodyRegionCollection collection, bool existHeaderFooter)
        {
            // Indexed loop over the collection; null entries are skipped in HandleBodyRegion.
            for (int i = 0; i < collection.Count; i++)
            {
                HandleBodyRegion(collection[i], existHeaderFooter);
            }
        }

        private void HandleBodyRegion(BodyRegion Region, bool existHeaderFooter)
        {

            if (Region == null)
                return;

             DocumentObjectType type = Region.DocumentObjectType;

            // Only paragraphs, tables and SDT blocks are accepted; any other object type throws
            // ArgumentException and stops the save.
            switch (type)
            {
                case  DocumentObjectType.Paragraph:
                    HandleParagraph(Region as Paragraph, existHeaderFooter);
                    break;
                case DocumentObjectType.Table:
                    HandleTable(Region as Table);
                    break;
                case DocumentObjectType.StructureDocumentTag:
                    HandleSdtBlockOrRow(Region as StructureDocumentTag);
                    break;
                default:
                    throw new ArgumentException(XamlConstants.UnknownDocumentObject);
            }
        }

        private void HandleSdtRun(StructureDocumentTagInline sdt)
        {
            // The element name is the enum name of the object type, and the namespace is looked up
            // under that same string.
            writer.WriteStartElement(sdt.DocumentObjectType.ToString(), nameSpaces[sdt.DocumentObjectType.ToString()]);
            HandleSdtAttributes(sdt.SDTProperties);
            // The break character format is written inside a Run element for inline SDTs, while
            // block SDTs use a Paragraph element.
            if (sdt.BreakCharacterFormat != null)
            {
                writer.WriteStartElement(DocumentObjectType.Run.ToString(), nameSpaces[DocumentObjectType.Run.ToString()]);
                HandleCharacterFormatFromSdt(sdt.BreakCharacterFormat);
                writer.WriteEndElement();
            }

            // Inline content is wrapped in its own Paragraph element inside the SDT element.
            HandleParagraphInlines(sdt.SDTContent.Items);
            writer.WriteEndElement();

        }

        private void HandleParagraphInlines(ParagraphItemCollection collection)
        {
            writer.WriteStartElement(DocumentObjectType.Paragraph.ToString(), nameSpaces[DocumentObjectType.Paragraph.ToString()]);
            HandleParagraphItems(collection);
            writer.WriteEndElement();
        }

        private void HandleSdtBlockOrRow(StructureDocumentTag block)
        {
            // Only typed SDTs get bookmarks, meaning a type that is neither the default nor
            // RichText. The start bookmark is written before the SDT element and the end bookmark
            // after it, so the bookmark encloses the whole control.
            if (block.SDTProperties.SDTType != default(SdtType) && block.SDTProperties.SDTType != SdtType.RichText)
            {
                BookmarkStart b = block.GetStartBookmark() as BookmarkStart;
                if (b != null)
                {
                    isInSdt = true;
                    HandleBookmarkStart(b);
                }
            }

            writer.WriteStartElement(block.DocumentObjectType.ToString(), nameSpaces[block.DocumentObjectType.ToString()]);
            HandleSdtAttributes(block.SDTProperties);
            if (block.BreakCharacterFormat != null)
            {
                writer.WriteStartElement(DocumentObjectType.Paragraph.ToString(), nameSpaces[DocumentObjectType.Paragraph.ToString()]);
                HandleCharacterFormatFromSdt(block.BreakCharacterFormat);
                writer.WriteEndElement();
            }
            // The content is cast to Body, so block content of any other type throws
            // InvalidCastException.
            HandleBody((Body)block.SDTContent);
            writer.WriteEndElement();

            if (block.SDTProperties.SDTType != default(SdtType) && block.SDTProperties.SDTType != SdtType.RichText)
            {
                BookmarkEnd e = block.GetEndBookmark() as BookmarkEnd;
                if (e != null)
                {
                    HandleBookmarkEnd(e);
                }
            }

            // Cleared whether or not a bookmark was written.
            isInSdt = false;
        }

        private void HandleSdtAttributes(SDTProperties pros)
        {
            // Children are written in a fixed order: character format, id, alias, tag, placeholder
            // marker, bibliography marker, lock, binding and repeating markers, then type-specific
            // properties.
            writer.WriteStartElement(XamlConstants.SDTPro, nameSpaces[XamlConstants.SDTPro]);
            HandleCharacterFormatFromSdt(pros.CharacterFormat);

            // An Id of zero is treated as unset and writes no Id element.
            if (pros.Id != 0)
            {
                writer.WriteStartElement(XamlConstants.Id, nameSpaces[XamlConstants.SDTPro]);
                writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.Val, nameSpaces[XamlConstants.SDTPro], pros.Id.ToString());
                writer.WriteEndElement();
            }

            // A null or empty alias writes nothing.
            if (pros.Alias != null)
            {
                if (pros.Alias != string.Empty)
                {
                    writer.WriteStartElement(XamlConstants.Alias, nameSpaces[XamlConstants.SDTPro]);
                    writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.Val, nameSpaces[XamlConstants.SDTPro], pros.Alias);
                    writer.WriteEndElement();
                }
            }

            if (!string.IsNullOrEmpty(pros.Tag))
            {
                writer.WriteStartElement(XamlConstants.Tag, nameSpaces[XamlConstants.SDTPro]);

                writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.Val, nameSpaces[XamlConstants.SDTPro], pros.Tag);
                writer.WriteEndElement();
            }

            if (pros.IsShowingPlaceHolder)
            {
                writer.WriteStartElement(XamlConstants.ShowingPlcHdr, nameSpaces[XamlConstants.SDTPro]);
                writer.WriteEndElement();
            }

            if (pros.Bibliograph)
            {
                writer.WriteStartElement(XamlConstants.Bibliography, nameSpaces[XamlConstants.SDTPro]);
                writer.WriteEndElement();
            }

            // The default lock value means no lock, so no Lock element is written.
            if (pros.LockSettings != default(LockSettingsType))
            {
                HandleLockSettings(pros.LockSettings);
            }

            HandleSdtProperties(pros);

            if (pros.SDTType != default(SdtType))
            {
                HandleSdtTypeProperties(pros);
            }

            writer.WriteEndElement();
        }

        private void HandleSdtDocPart(SdtDocPart pros)
        {
            // Each of the three entries is written only when it is set; an empty string counts as
            // unset.
            if (!string.IsNullOrEmpty(pros.BuildingBlockType))
            {
                writer.WriteStartElement(XamlConstants.BuildingBlockType, nameSpaces[XamlConstants.DocPart]);
                writer.WriteAttributeString(XamlConstants.BuildingBlockType, nameSpaces[XamlConstants.DocPart], pros.BuildingBlockType);
                writer.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(pros.BuildingBlockCategory))
            {
                writer.WriteStartElement(XamlConstants.DocPart, nameSpaces[XamlConstants.DocPart]);
                writer.WriteAttributeString(XamlConstants.BuildingBlockCategory, nameSpaces[XamlConstants.DocPart], pros.BuildingBlockCategory);
                writer.WriteEndElement();
            }

            if (pros.IsUnique)
            {
                writer.WriteStartElement(XamlConstants.BuildingBlockUnique, nameSpaces[XamlConstants.DocPart]);
                writer.WriteEndElement();
            }
        }

        private void HandleSdtProperties(SDTProperties pros)
        {
            // The Word version decides where the binding goes and whether the repeating-section
            // markers are written at all.
            int wordVersion = doc.GetWordVersion();

            if (pros.DataBinding != null && pros.SDTType != SdtType.RichText)
            {
                var binding = pros.DataBinding;

                // For an untyped SDT when the version is below 15, the binding is dropped entirely
                // if IsParentSdtRichText finds a bound SDT under the owner.
                if (pros.SDTType == default(SdtType) && wordVersion < 15 && IsParentSdtRichText(pros.Owner))
                    return;

                string bindingNameSpace;
                // Example: version 15 with an untyped SDT writes the binding in the W15 namespace,
                // while version 14, or any typed SDT, uses the SDTPro namespace.
                if (pros.SDTType == default(SdtType) && wordVersion >= 15)
                {
                    bindingNameSpace = nameSpaces[XamlConstants.W15];
                }
                else
                {
                    bindingNameSpace = nameSpaces[XamlConstants.SDTPro];
                }

                writer.WriteStartElement(XamlConstants.DataBinding, bindingNameSpace);

                // Each attribute is written only when it is non-empty, and the attributes use the
                // SDTPro namespace even when the element itself is in W15.
                if (!string.IsNullOrEmpty(binding.GetPrefixMappings()))
                {
                    writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.PrefixMappings, nameSpaces[XamlConstants.SDTPro], binding.GetPrefixMappings());
                }

                if (!string.IsNullOrEmpty(binding.GetXPath()))
                {
                    writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.XPath, nameSpaces[XamlConstants.SDTPro], binding.GetXPath());
                }

                if (!string.IsNullOrEmpty(binding.GetStoreItemId()))
                {
                    writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.StoreItemId, nameSpaces[XamlConstants.SDTPro], binding.GetStoreItemId());
                }

                writer.WriteEndElement();
            }

            // The repeating-section markers exist only in the W15 namespace, so older versions
            // omit them.
            if (wordVersion >= 15)
            {
                if (pros.RepeatingSection)
                {
                    writer.WriteStartElement(XamlConstants.RepeatingSection, nameSpaces[XamlConstants.W15]);
                    writer.WriteEndElement();
                }
                if (pros.RepeatingSectionItem)
                {
                    writer.WriteStartElement(XamlConstants.RepeatingSectionItem, nameSpaces[XamlConstants.W15]);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Depth-first search of docObj's descendants. It returns true at the first
        /// IStructureDocument whose DataBinding is non-null and false for a null argument. It
        /// checks only the data binding, not the SDT type.
        /// </summary>
        private bool IsParentSdtRichText(DocumentObject docObj)
        {
            bool richText = false;

            if (docObj == null)
                return richText;

            foreach (DocumentObject childObj in docObj.ChildObjects)
            {
                if (childObj is IStructureDocument)
                {
                    if ((childObj as IStructureDocument).SDTProperties.DataBinding != null)
                    {
                        return true;
                    }
                }

                if (childObj.ChildObjects.Count > 0)
                {
                    richText = IsParentSdtRichText(childObj);
                    if (richText)
                        return true;
                }
            }

            return richText;
        }

        private void HandleLockSettings(LockSettingsType loskSetting)
        {
            // The Lock element is always written. A value that matches no case gets no val
            // attribute.
            writer.WriteStartElement(XamlConstants.Lock, nameSpaces[XamlConstants.SDTPro]);
            LockSettingsType loskSettingIn = loskSetting;

            switch (loskSettingIn)
            {
                case LockSettingsType.ContentLocked:
                    writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.Val, nameSpaces[XamlConstants.SDTPro], XamlConstants.SDTContentLocked);
                    break;
                case LockSettingsType.SDTContentLocked:
                    writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.Val, nameSpaces[XamlConstants.SDTPro], XamlConstants.ContentLocked);
                    break;
                case LockSettingsType.SDTLocked:
                    writer.WriteAttributeString(XamlConstants.WordPrefix, XamlConstants.Val, nameSpaces[XamlConstants.SDTPro], XamlConstants.Locked);
                    break;
                default:
                    break;
            }
            writer.WriteEndElement();
        }
        #endregion


    }
}
