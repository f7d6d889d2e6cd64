using System;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteStructureTag(StructureDocumentTag tag)
    {
        bool writesBookmarks = tag.SDTProperties.SDTType != default(SdtType)
            && tag.SDTProperties.SDTType != SdtType.RichText;
        if (writesBookmarks)
        {
            BookmarkStart bookmarkStart = tag.SDTContent.FirstParagraphItem() as BookmarkStart;
            if (bookmarkStart != null)
            {
                this.inBookmark = true;
                WriteBookmarkStart(bookmarkStart);
            }
        }
        writer.aexu(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
        this.WriteSdtProperties(tag.SDTProperties);
        if (tag.BreakCharacterFormat != null)
        {
            writer.aexu(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            this.WriteCharacterProperties(tag.BreakCharacterFormat);
            writer.aexs();
        }
        WriteBody(tag.SDTContent);
        writer.aexs();
        if (writesBookmarks)
        {
            BookmarkEnd bookmarkEnd = tag.SDTContent.LastParagraphItem() as BookmarkEnd;
            if (bookmarkEnd != null)
            {
                WriteBookmarkEnd(bookmarkEnd);
            }
        }
        this.inBookmark = false;
    }

#if WELRITEC_DPW102_SDTPROPERTIES_COPY // WriteSdtProperties .. WriteControlContent again: built in DocxPackageWriter.WriteSdtProperties (WriteSdtProperties, ContainsBoundSdt, WriteLockSettings, WriteSdtControl)
    private void WriteSdtProperties(SDTProperties properties)
    {
        writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
        this.WriteCharacterProperties(properties.CharacterFormat);
        if (properties.Id != 0m)
        {
            writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            writer.aexs(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], properties.Id.ToString());
            writer.aexs();
        }
        if (properties.Alias != null && properties.Alias != string.Empty)
        {
            writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            writer.aexs(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], properties.Alias);
            writer.aexs();
        }
        if (!string.IsNullOrEmpty(properties.Tag))
        {
            writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            writer.aexs(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], properties.Tag);
            writer.aexs();
        }
        if (properties.IsShowingPlaceHolder)
        {
            writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            writer.aexs();
        }
        if (properties.Bibliograph)
        {
            writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            writer.aexs();
        }
        if (!string.IsNullOrEmpty(properties.DocPart))
        {
            writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            writer.aexs(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], properties.DocPart);
            writer.aexs();
            writer.aexs();
        }
        if (properties.LockSettings != default(ContentKind2))
        {
            WriteContentKind(properties.LockSettings);
        }
        WriteSdtDetails(properties);
        if (properties.SDTTypeEx != default(SdtType))
        {
            WriteControlContent(properties);
        }
        writer.aexs();
    }

    private void WriteDocPart(SdtDocPart docPart)
    {
        if (!string.IsNullOrEmpty(docPart.BuildingBlockType))
        {
            writer.aexu(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
            writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], docPart.BuildingBlockType);
            writer.aexs();
        }
        if (!string.IsNullOrEmpty(docPart.BuildingBlockCategory))
        {
            writer.aexu(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
            writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], docPart.BuildingBlockCategory);
            writer.aexs();
        }
        if (docPart.IsUnique)
        {
            writer.aexu(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
            writer.aexs();
        }
    }

    private void WriteSdtDetails(SDTProperties properties)
    {
        int version = document.bnp();
        if (properties.DataBinding != null && properties.SDTTypeEx != SdtType.RichText)
        {
            XmlPartQuery binding = properties.DataBinding;
            bool isUntyped = properties.SDTTypeEx == default(SdtType);
            if (isUntyped && version < 15 && this.ContainsBoundControl(properties.Owner))
            {
                return;
            }
            string namespaceUri;
            if (isUntyped && version >= 15)
            {
                namespaceUri = namespaceMap[BookmarkStart.b("", 2)];
            }
            else
            {
                namespaceUri = namespaceMap[BookmarkStart.b("", 2)];
            }
            writer.aexu(BookmarkStart.b("", 2), namespaceUri);
            if (!string.IsNullOrEmpty(binding.NamespaceDeclarations))
            {
                writer.aexs(BookmarkStart.b("", 2), BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], binding.NamespaceDeclarations);
            }
            if (!string.IsNullOrEmpty(binding.XPath))
            {
                writer.aexs(BookmarkStart.b("", 2), BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], binding.XPath);
            }
            if (!string.IsNullOrEmpty(binding.PartId))
            {
                writer.aexs(BookmarkStart.b("", 2), BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], binding.PartId);
            }
            writer.aexs();
        }
        if (version >= 15)
        {
            if (properties.RepeatingSection)
            {
                writer.aexu(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
                writer.aexs();
            }
            if (properties.RepeatingSectionItem)
            {
                writer.aexu(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
                writer.aexs();
            }
        }
    }

    private bool ContainsBoundControl(DocumentObject owner)
    {
        bool found = false;
        if (owner != null)
        {
            foreach (DocumentObject child in owner.ChildObjects)
            {
                if (child is IStructureDocument && (child as IStructureDocument).SDTProperties.DataBinding != null)
                {
                    return true;
                }
                if (child.ChildObjects.Count > 0)
                {
                    found = ContainsBoundControl(child);
                    if (found)
                    {
                        return true;
                    }
                }
            }
        }
        return found;
    }

    private void WriteContentKind(ContentKind2 kind)
    {
        writer.aexu(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);
        switch (kind)
        {
            case ContentKind2.SdtLocked:
                writer.aexs(BookmarkStart.b("", 8), BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], BookmarkStart.b("", 8));
                break;
            case ContentKind2.ContentLocked:
                writer.aexs(BookmarkStart.b("", 8), BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], BookmarkStart.b("", 8));
                break;
            case ContentKind2.SdtContentLocked:
                writer.aexs(BookmarkStart.b("", 8), BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], BookmarkStart.b("", 8));
                break;
        }
        writer.aexs();
    }

    private void WriteControlContent(SDTProperties properties)
    {
        switch (properties.SDTTypeEx)
        {
            case SdtType.RichText:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                if (properties.ControlProperties is SdtText && (properties.ControlProperties as SdtText).IsMultiline)
                {
                    writer.aexs(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], BookmarkStart.b("", 14));
                }
                writer.aexs();
                return;
            case SdtType.Bibliography:
                return;
            case SdtType.Citation:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.aexs();
                return;
            case SdtType.ComboBox:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                WriteComboBox(properties.ControlProperties as SdtComboBox);
                writer.aexs();
                return;
            case SdtType.DropDownList:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                WriteDropDownList(properties.ControlProperties as SdtDropDownList);
                writer.aexs();
                return;
            case SdtType.Picture:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.aexs();
                return;
            case SdtType.Text:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                if (properties.ControlProperties is SdtText && (properties.ControlProperties as SdtText).IsMultiline)
                {
                    writer.aexs(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], BookmarkStart.b("", 14));
                }
                writer.aexs();
                return;
            case SdtType.Equation:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.aexs();
                return;
            case SdtType.DatePicker:
                WriteDate(properties.ControlProperties as SdtDate);
                return;
            case SdtType.BuildingBlockGallery:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                WriteDocPart(properties.ControlProperties as SdtDocPart);
                writer.aexs();
                return;
            case SdtType.DocPartObj:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                WriteDocPart(properties.ControlProperties as SdtDocPart);
                writer.aexs();
                return;
            case SdtType.Group:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.aexs();
                break;
            case SdtType.CheckBox:
                writer.aexu(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                WriteCheckBox(properties.ControlProperties as SdtCheckBox);
                writer.aexs();
                break;
        }
    }
#endif
}
