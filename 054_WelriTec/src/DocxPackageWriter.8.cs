/*
 * Writes a document's sections as XML. WriteSections opens one container element, and each
 * section's body regions are sent by type to the paragraph, block content-control or table
 * writers. Sections other than the last are padded with a paragraph when they are empty or end in
 * a table, and WriteSection is called only for the last section, after its content. Permission
 * ranges are written as start and end markers linked through idCounters, which maps each
 * permission id to the ordinal assigned at its start. WriteBlockSdt sets fieldActive while it
 * writes a bookmark ahead of a typed control, and clears it afterward.
 */
using System;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;
internal partial class DocxPackageWriter : IDisposable
{
  private void WriteSections()
  {
    // An empty section collection throws before any element is opened, so no container is started.
    if (this.document.Sections.Count == 0)
      throw new Exception(BookmarkStart.b("", 18));
    this.writer.WriteStartElement(BookmarkStart.b("", 18), this.tagNames[BookmarkStart.b("", 18)]);
    foreach (Section section in this.document.Sections)
      this.WriteSection2(section);
    this.writer.WriteEndElement();
  }

  private void WriteSection2(Section section)
  {
    // A section is last when it has no next sibling; this flag is passed down to every paragraph
    // the section writes.
    bool isLast = section.NextSibling == null;
    // The paragraph is added to the document model itself, so writing changes the document being
    // saved.
    if (section.Body.ChildObjects.Count == 0 && !isLast)
      section.AddParagraph();
    // The same padding applies when the body ends in a table. With sections A, ending in a table,
    // and B, A gains a trailing paragraph and B is left as it is.
    if (section.Body.ChildObjects.LastItem is Table && !isLast)
      section.AddParagraph();
    // Regions are written before WriteSection, so the last section's properties follow its
    // content.
    this.WriteRegions(section.Body.Items, isLast);
    if (isLast)
      this.WriteSection(section);
  }

  internal void WriteRegions(BodyRegionCollection regions, bool isLast)
  {
    for (int index = 0; index < regions.Count; ++index)
      this.WriteRegion(regions[index], isLast);
  }

  private void WriteRegion(BodyRegion region, bool isLast)
  {
    // A null region throws; region types other than the three handled cases fall through the
    // switch and are skipped without output.
    if (region == null)
      throw new ArgumentException(BookmarkStart.b("", 15));
    switch (region.DocumentObjectType)
    {
      case DocumentObjectType.Paragraph:
        // The casts use `as`, so each case relies on DocumentObjectType matching the region's
        // actual class.
        this.WriteParagraph(region as Paragraph, isLast);
        break;
      case DocumentObjectType.StructureDocumentTag:
        this.WriteBlockSdt(region as StructureDocumentTag);
        break;
      case DocumentObjectType.Table:
        this.WriteTable(region as Table);
        break;
    }
  }

  private void WriteInlineSdt(StructureDocumentTagInline sdt)
  {
    // Mirrors WriteBlockSdt, but the content is paragraph items wrapped in a single element by
    // WriteParagraphItems2 rather than a body.
    this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
    this.WriteSdtProperties(sdt.SDTProperties);
    // The optional break character format is written as run properties inside its own nested
    // element.
    if (sdt.BreakCharacterFormat != null)
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.WriteRunProperties(sdt.BreakCharacterFormat);
      this.writer.WriteEndElement();
    }
    this.WriteParagraphItems2(sdt.SDTContent.Items);
    this.writer.WriteEndElement();
  }

  internal void WritePermissionStart(PermissionStart permission)
  {
    string id = permission.Id;
    // Each start gets a fresh ordinal from NextOrdinal, stored under the permission id. A repeated
    // id overwrites the earlier entry, so a later end resolves to the newest ordinal.
    int ordinal = this.NextOrdinal();
    this.idCounters[id] = ordinal;
    this.writer.WriteStartElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)]);
    this.writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)], ordinal.ToString());
    // Negative column values mean unset and are omitted; zero is written as "0".
    if (permission.ColumnFirst >= 0)
      this.writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)], permission.ColumnFirst.ToString());
    if (permission.ColumnLast >= 0)
      this.writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)], permission.ColumnLast.ToString());
    // The editor group is written only when it differs from the enum's default value.
    if (permission.EditorGroup != default(EditingGroup))
      this.writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)], this.EditingGroupName(permission.EditorGroup));
    if (permission.DisplacedByCustomXml != CustomXmlDisplacement.None)
      this.writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)], this.TriStateText(permission.DisplacedByCustomXml));
    if (!string.IsNullOrEmpty(permission.Editor))
      this.writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)], permission.Editor);
    this.writer.WriteEndElement();
  }

  internal void WritePermissionEnd(PermissionEnd permissionEnd)
  {
    // The ordinal comes from the entry that WritePermissionStart stored for the same id, so a
    // start must be written before its end for the attributes to appear.
    if (this.idCounters.ContainsKey(permissionEnd.Id))
    {
      int ordinal = this.idCounters[permissionEnd.Id];
      this.writer.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9), this.tagNames[BookmarkStart.b("", 9)]);
      this.writer.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), this.tagNames[BookmarkStart.b("", 9)], ordinal.ToString());
      if (permissionEnd.DisplacedByCustomXml != CustomXmlDisplacement.None)
        this.writer.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), this.tagNames[BookmarkStart.b("", 9)], this.TriStateText(permissionEnd.DisplacedByCustomXml));
    }
    this.writer.WriteEndElement();
  }

  private string EditingGroupName(EditingGroup group)
  {
    // Each of the six named groups maps to its own text; any other value yields an empty string.
    switch (group)
    {
      case EditingGroup.Current:
        return BookmarkStart.b("", 0);
      case EditingGroup.Owners:
        return BookmarkStart.b("", 0);
      case EditingGroup.Editors:
        return BookmarkStart.b("", 0);
      case EditingGroup.Contributors:
        return BookmarkStart.b("", 0);
      case EditingGroup.Administrators:
        return BookmarkStart.b("", 0);
      case EditingGroup.Everyone:
        return BookmarkStart.b("", 0);
      default:
        return "";
    }
  }

  private string TriStateText(CustomXmlDisplacement displacement)
  {
    // Only Next and Previous produce text. Callers invoke this only when the value is not None.
    switch (displacement)
    {
      case CustomXmlDisplacement.Next:
        return BookmarkStart.b("", 12);
      case CustomXmlDisplacement.Previous:
        return BookmarkStart.b("", 12);
      default:
        return "";
    }
  }

  private void WriteParagraphItems2(ParagraphItemCollection items)
  {
    this.writer.WriteStartElement(BookmarkStart.b("", 8), this.tagNames[BookmarkStart.b("", 8)]);
    this.WriteParagraphItems(items);
    this.writer.WriteEndElement();
  }

  private void WriteBlockSdt(StructureDocumentTag sdt)
  {
    // A bookmark is handled only for a typed control that is not RichText. For example, RichText
    // gives false and a default type gives false, so neither touches bookmarks.
    bool wrapsBookmark = sdt.SDTProperties.SDTTypeEx != default(SdtType) && sdt.SDTProperties.SDTTypeEx != SdtType.RichText;
    if (wrapsBookmark)
    {
      // A leading BookmarkStart is written before the control element opens, with fieldActive set
      // while it is written.
      BookmarkStart bookmarkStart = sdt.GetFirstItem() as BookmarkStart;
      if (bookmarkStart != null)
      {
        this.fieldActive = true;
        this.WriteBookmarkStart(bookmarkStart);
      }
    }
    this.writer.WriteStartElement(BookmarkStart.b("", 16), this.tagNames[BookmarkStart.b("", 16)]);
    this.WriteSdtProperties(sdt.SDTProperties);
    if (sdt.BreakCharacterFormat != null)
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 16), this.tagNames[BookmarkStart.b("", 16)]);
      this.WriteRunProperties(sdt.BreakCharacterFormat);
      this.writer.WriteEndElement();
    }
    // The content is cast directly to Body, so content of any other class makes this cast throw.
    this.WriteBody((Body) sdt.SDTContent);
    this.writer.WriteEndElement();
    if (wrapsBookmark)
    {
      // The matching trailing BookmarkEnd is passed to TrackBookmark after the control closes,
      // rather than written inside it.
      BookmarkEnd bm = sdt.GetLastItem() as BookmarkEnd;
      if (bm != null)
        this.TrackBookmark(bm);
    }
    // fieldActive is cleared on every call, including calls where this method never set it.
    this.fieldActive = false;
  }

  private void WriteSdtProperties(SDTProperties properties)
  {
    this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
    this.WriteRunProperties(properties.CharacterFormat);
    // An Id of zero is treated as absent, and no id element is written.
    if (properties.Id != 0m)
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)], properties.Id.ToString());
      this.writer.WriteEndElement();
    }
    // Alias and Tag use the same test: the value is written only when it is neither null nor
    // empty.
    if (properties.Alias != null && properties.Alias != string.Empty)
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)], properties.Alias);
      this.writer.WriteEndElement();
    }
    if (!string.IsNullOrEmpty(properties.Tag))
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)], properties.Tag);
      this.writer.WriteEndElement();
    }
    // The placeholder and bibliography flags are written as empty elements whose presence alone
    // carries the setting.
    if (properties.IsShowingPlaceHolder)
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.writer.WriteEndElement();
    }
    if (properties.Bibliograph)
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.writer.WriteEndElement();
    }
    // The doc-part text is nested two elements deep, with the attribute on the inner element.
    if (!string.IsNullOrEmpty(properties.DocPart))
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.writer.WriteStartElement(BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)]);
      this.writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), this.tagNames[BookmarkStart.b("", 19)], properties.DocPart);
      this.writer.WriteEndElement();
      this.writer.WriteEndElement();
    }
    // Lock settings and control data are written only when they differ from their enum defaults;
    // WriteDataBinding is always called and decides for itself whether to write anything.
    if (properties.LockSettings != default(LockSettingsType))
      this.WriteLockSettings(properties.LockSettings);
    this.WriteDataBinding(properties);
    if (properties.SDTTypeEx != default(SdtType))
      this.WriteControl(properties);
    this.writer.WriteEndElement();
  }

  private void WriteDocPart(SdtDocPart docPart)
  {
    // Type and category are each written only when non-empty. The unique flag, which is written
    // last as an empty element, returns early when it is false.
    if (!string.IsNullOrEmpty(docPart.BuildingBlockType))
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 3), this.tagNames[BookmarkStart.b("", 3)]);
      this.writer.WriteAttributeString(BookmarkStart.b("", 3), this.tagNames[BookmarkStart.b("", 3)], docPart.BuildingBlockType);
      this.writer.WriteEndElement();
    }
    if (!string.IsNullOrEmpty(docPart.BuildingBlockCategory))
    {
      this.writer.WriteStartElement(BookmarkStart.b("", 3), this.tagNames[BookmarkStart.b("", 3)]);
      this.writer.WriteAttributeString(BookmarkStart.b("", 3), this.tagNames[BookmarkStart.b("", 3)], docPart.BuildingBlockCategory);
      this.writer.WriteEndElement();
    }
    if (!docPart.IsUnique)
      return;
    this.writer.WriteStartElement(BookmarkStart.b("", 3), this.tagNames[BookmarkStart.b("", 3)]);
    this.writer.WriteEndElement();
  }
}
