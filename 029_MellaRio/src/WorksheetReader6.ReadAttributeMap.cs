/*
 * Streams worksheet XML parts with an XmlTextReader and records what they describe in two shared
 * contexts. Each reader method starts on an element and consumes it up to and including its end
 * tag, so the caller's loop resumes on the next sibling. An alias table and a required namespaced
 * attribute fill Context2, which ReadItem then uses to resolve paths for the PackageInfo2 entries
 * it adds to Context2.Links. ReadSharedStrings recurses through nested elements, adding
 * ReferenceEntry objects to Context.Pictures.References and Option objects to
 * Context.Pictures.Options. ApplyDefaultSettings sets a fixed pattern of flags on the record
 * returned by Context.Format().
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
    /// <summary>
    /// Context2.Aliases is replaced only for a non-empty element; an empty one returns first and
    /// leaves the previous table in place. Within one element, a repeated key overwrites the
    /// earlier value in the Hashtable.
    /// </summary>
    private void ReadAttributeMap(XmlTextReader reader)
    {
        int num = 7;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        Context2.Aliases = new Hashtable();
        // Read steps onto the first child, and the loop stops at the parent's end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // MoveToContent has already passed whitespace, comments and processing instructions,
            // so this branch skips text-like nodes.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                string attribute = reader.GetAttribute(RecordTableEnumerator.b("", num));
                // The value is looked up in the ElementName namespace, while the key on the line
                // above is not namespaced.
                string attribute2 = reader.GetAttribute(RecordTableEnumerator.b("", num), ElementName);
                Context2.Aliases[attribute] = attribute2;
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // Consuming the end tag leaves the reader on the parent's next sibling, where the caller's
        // loop expects it.
        reader.ReadEndElement();
    }

    private void ReadRequiredAttributeValue(XmlTextReader reader)
    {
        int num = 10;
        Context2.Directory = reader.GetAttribute(RecordTableEnumerator.b("", num), ElementName);
        // The element is skipped before the null check, so the reader has already moved past it
        // when the exception is thrown. Context2.Directory is left null in that case.
        reader.Skip();
        if (Context2.Directory == null)
        {
            throw new CriteriaException(StatusCode.MissingAttribute, RecordTableEnumerator.b("", num));
        }
    }

    /// <summary>
    /// Recognised children go either to ReadItem or to ReadSection. ReadSection receives a name
    /// that ReadNamedElement later matches against its grandchildren.
    /// </summary>
    private void ReadSheetEntries(XmlTextReader reader)
    {
        int num = 16;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                ReadItem(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                ReadSection(reader, RecordTableEnumerator.b("", num));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadSection(XmlTextReader reader, string localName)
    {
        int num = 0;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                // The name is passed down unchanged, so the caller decides which grandchildren
                // ReadNamedElement handles.
                ReadNamedElement(reader, localName);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadNamedElement(XmlTextReader reader, string localName)
    {
        int num = 12;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // A child is handled only when its name equals the name passed in. It becomes an item
            // only when that name also equals the constant checked next.
            if (reader.LocalName == localName)
            {
                if (localName == RecordTableEnumerator.b("", num))
                {
                    ReadItem(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadItem(XmlTextReader reader)
    {
        int num = 10;
        // An element without attributes is skipped, and no entry is added.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        PackageInfo2 info = new PackageInfo2();
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                info.Company = reader.Value;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num) && reader.NamespaceURI == ElementName)
            {
                string text = reader.Value;
                FilePathInfo pathInfo = Context2.FindItem(text);
                if (pathInfo != null)
                {
                    info.Version = pathInfo.Path;
                    info.Copyright = pathInfo.Share;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                info.Product = reader.Value;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                info.Trademark = reader.Value;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                info.Manufacturer = reader.Value;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                info.WebUrl = reader.Value;
            }
        }
        // Attribute iteration leaves the reader on an attribute. Returning to the element lets
        // Skip consume the whole element, including its children.
        reader.MoveToElement();
        // The entry is added even if none of its attributes matched.
        Context2.Links.Add(info);
        reader.Skip();
    }

    private void ReadSharedStrings(XmlTextReader reader)
    {
        int num = 17;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // The namespace is compared to namespaceUri by reference, then by value to a constant.
            // Elements in any other namespace are skipped along with their subtrees.
            if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri) && reader.NamespaceURI != RecordTableEnumerator.b("", num))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                if (!reader.HasAttributes)
                {
                    reader.Skip();
                    continue;
                }
                ReferenceEntry entry = new ReferenceEntry();
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", num))
                    {
                        entry.Key = reader.Value;
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", num) && reader.NamespaceURI == ElementName)
                    {
                        entry.Suffix = reader.Value;
                        // Target is derived from the suffix through Context2.GetTargetPath each
                        // time that attribute appears.
                        entry.Target = Context2.GetTargetPath(entry.Suffix);
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", num))
                    {
                        entry.Source = reader.Value;
                    }
                }
                reader.MoveToElement();
                Context.Pictures.References.Add(entry);
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num))
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    continue;
                }
                reader.Read();
                string text = null;
                // Snapshotting the count before the children are read lets the code tell how many
                // references nested calls added.
                int firstIndex = Context.Pictures.References.Count;
                int lastIndex = firstIndex;
                while (XmlElementSerializer.ValidateXmlReader(reader))
                {
                    string name = reader.LocalName;
                    if (name == null)
                    {
                        reader.Skip();
                    }
                    else if (name == RecordTableEnumerator.b("", num))
                    {
                        // Text is captured whenever its child appears. The checks below run after
                        // the loop, so the order of children does not matter.
                        text = XmlElementSerializer.RemoveNoiseChars(reader.ReadInnerXml());
                    }
                    else if (name == RecordTableEnumerator.b("", num))
                    {
                        // The recursive call appends to the same References list. After it
                        // returns, lastIndex records the new count.
                        ReadSharedStrings(reader);
                        lastIndex = Context.Pictures.References.Count;
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                // Exactly one nested reference gets the captured text as its Alias. For example,
                // if the count goes from 3 to 4, the entry at index 3 is updated. With zero or
                // several new references, no alias is set.
                if (lastIndex - firstIndex == 1)
                {
                    ReferenceEntry single = (ReferenceEntry)Context.Pictures.References[firstIndex];
                    single.Alias = text;
                }
                if (text != null)
                {
                    Option option = new Option();
                    option.Value = text;
                    int index = text.IndexOf(RecordTableEnumerator.b("", num));
                    // An Option is stored only when the marker is found; otherwise the Option
                    // built above is discarded.
                    if (index != -1)
                    {
                        StringBuilder stringBuilder = new StringBuilder(4);
                        // Copying starts 9 characters after the match and stops at the next double
                        // quote or at the end of the text. For a match at index 5, copying begins
                        // at index 14. If no quote follows, the rest of the text becomes the key.
                        for (index += 9; index < text.Length && text[index] != '"'; index++)
                        {
                            stringBuilder.Append(text[index]);
                        }
                        option.Key = stringBuilder.ToString();
                        Context.Pictures.Options.Add(option);
                        // The option is enabled only when no nested reference was added. It is
                        // already in the list, so setting the flag after Add still affects the
                        // stored object.
                        option.IsEnabled = (lastIndex == firstIndex);
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ApplyDefaultSettings()
    {
        EntryRecord record = Context.Format();
        // Visible, enabled, pinned, favorite and marked are set on, and every other flag here is
        // set off.
        record.SetIsCompressed(false);
        record.SetIsEncrypted(false);
        record.SetIsVisibleFlag(true);
        record.SetIsEnabled(true);
        record.SetIsPinned(true);
        record.SetIsSigned(false);
        record.SetIsSealed(false);
        record.SetIsLocked(false);
        record.SetIsHidden(false);
        record.SetIsArchived(false);
        record.SetIsTemporary(false);
        record.SetIsSystem(false);
        record.SetIsFavorite(true);
        record.SetIsMarked(true);
        record.SetIsDeleted(false);
        record.SetHasExtra(false);
    }
}
