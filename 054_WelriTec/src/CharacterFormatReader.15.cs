internal partial class CharacterFormatReader : System.IDisposable
{
    /// <summary>
    /// Builds a PermissionEnd from the current element and attaches it to a paragraph chosen from
    /// the owner. If no paragraph can be found, it is parked in permissionEnds under its id
    /// instead.
    /// </summary>
    private void ReadPermissionEnd(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        string id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 16), namespaceUris[WelriTec.BookmarkStart.b("", 16)]);
        WelriTec.PermissionEnd permissionEnd = new WelriTec.PermissionEnd(document, id);
        // The displacement is read from the same element before any paragraph is chosen, so a
        // parked end keeps it too.
        permissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        WelriTec.Documents.Paragraph paragraph = null;
        if (owner != null)
        {
            if (owner is WelriTec.Documents.Paragraph)
            {
                paragraph = (WelriTec.Documents.Paragraph)owner;
            }
            else
            {
                // For a structured document tag, the target is the last child of the last item in
                // the tag's owner's child objects. It is used only if that child is a paragraph;
                // any other owner type leaves paragraph null.
                if (owner is WelriTec.Documents.StructureDocumentTag)
                {
                    paragraph = owner.Owner.ChildObjects.LastItem.LastChild as WelriTec.Documents.Paragraph;
                }
            }
        }
        else
        {
            // With no owner at all, the end goes into the document's last paragraph.
            paragraph = document.LastParagraph;
        }

        if (paragraph == null)
        {
            permissionEnds.Add(id, permissionEnd);
            return;
        }

        paragraph.Items.Add(permissionEnd);
    }

    /// <summary>
    /// Does the same work as ReadPermissionEnd, but the caller supplies the target collection
    /// directly. A null collection sends the end to permissionEnds, keyed by id.
    /// </summary>
    private void ReadPermissionEndInto(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
    {
        string id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
        WelriTec.PermissionEnd permissionEnd = new WelriTec.PermissionEnd(document, id);
        permissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        if (items != null)
        {
            items.Add(permissionEnd);
        }
        else
        {
            permissionEnds.Add(id, permissionEnd);
        }
    }

    /// <summary>
    /// Maps the attribute text to an EditingGroup through a string-to-index table. A missing or
    /// empty attribute, or text not in the table, yields None.
    /// </summary>
    private WelriTec.Documents.EditingGroup ParseEditingGroup(System.Xml.XmlReader reader)
    {
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), namespaceUris[WelriTec.BookmarkStart.b("", 1)]);
        if (value == null  || value == string.Empty)
        {
            return WelriTec.Documents.EditingGroup.None;
        }

        // The table is built on the first call and stored in LookupTables, so every later call
        // reuses it.
        if (LookupTables.EditingGroupIndices == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
            dictionary.Add(WelriTec.BookmarkStart.b("", 1), 0);
            dictionary.Add(WelriTec.BookmarkStart.b("", 1), 1);
            dictionary.Add(WelriTec.BookmarkStart.b("", 1), 2);
            dictionary.Add(WelriTec.BookmarkStart.b("", 1), 3);
            dictionary.Add(WelriTec.BookmarkStart.b("", 1), 4);
            dictionary.Add(WelriTec.BookmarkStart.b("", 1), 5);
            LookupTables.EditingGroupIndices = dictionary;
        }

        int index;
        if (LookupTables.EditingGroupIndices.TryGetValue(value, out index))
        {
            // Indices 0 to 5 map in order to Administrators, Contributors, Current, Editors,
            // Everyone and Owners. For example, text whose table index is 3 returns Editors.
            switch (index)
            {
                case 0:
                    return WelriTec.Documents.EditingGroup.Administrators;
                case 1:
                    return WelriTec.Documents.EditingGroup.Contributors;
                case 2:
                    return WelriTec.Documents.EditingGroup.Current;
                case 3:
                    return WelriTec.Documents.EditingGroup.Editors;
                case 4:
                    return WelriTec.Documents.EditingGroup.Everyone;
                case 5:
                    return WelriTec.Documents.EditingGroup.Owners;
            }
        }

        return WelriTec.Documents.EditingGroup.None;
    }

    /// <summary>
    /// Turns the displacement attribute into a CustomXmlDisplacement. A missing or empty attribute
    /// gives None.
    /// </summary>
    private CustomXmlDisplacement ReadDisplacedByCustomXml(System.Xml.XmlReader reader)
    {
        string attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 12), namespaceUris[WelriTec.BookmarkStart.b("", 12)]);
        string value;
        if (attribute != null && attribute != string.Empty)
        {
            value = attribute;
        }
        else
        {
            return CustomXmlDisplacement.None;
        }

        // A match on the first compared string gives Next, a match on the second gives Prev, and
        // any other text falls through to None.
        if (value == WelriTec.BookmarkStart.b("", 12))
        {
            return CustomXmlDisplacement.Next;
        }
        else
        {
            if (value == WelriTec.BookmarkStart.b("", 12))
            {
                return CustomXmlDisplacement.Prev;
            }
        }

        return CustomXmlDisplacement.None;
    }

    /// <summary>
    /// Hands the element to ReadContent with both flags false and a null final argument, filling
    /// items.
    /// </summary>
    private void ReadPermissionEndItems(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
    {
        ReadContent(reader, items, false, false, null);
    }
}
