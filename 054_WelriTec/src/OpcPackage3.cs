/*
 * Wraps a stream as a zip-backed package. The constructor opens the archive, calls Begin(2) and
 * attaches a PartCollection bound to it, so parts added later are written straight into the
 * archive. Save writes the pending parts and then calls Finish, so it must be the last call.
 * ReadRelationships parses the "rels/.rels" part into a table that maps a target or type to an Id.
 */
using System.Collections;
using System.IO;

internal class OpcPackage3 : ArchiveFolder
{
    public OpcPackage3(Stream stream)
    {
        zipArchive = new ZipArchive(stream);
        zipArchive.Begin(2);
        this.SetParts(new PartCollection(zipArchive));
    }

    public void Save()
    {
        Parts().SaveParts();
        zipArchive.Finish();
    }

    /// <summary>
    /// Relationship elements map Target to Id and RelationshipPart elements map Type to Id, both in
    /// one table, so a repeated key keeps the last Id read.
    /// </summary>
    private Hashtable ReadRelationships()
    {
        string text;
        ResourceFile obj = GetPart("rels/.rels");
        PartReader reader = new PartReader(obj.Content());
        Hashtable hashtable = new Hashtable();
        while ((text = reader.ReadElement()) != null)
        {
            if (text == "Relationship")
            {
                ReadRelationship(reader, hashtable);
            }
            else if (text == "RelationshipPart")
            {
                ReadRelationshipPart(reader, hashtable);
            }
            else
            {
                // Unrecognised elements are skipped so that the reader stays aligned with the next
                // sibling.
                reader.Skip();
            }
        }
        return hashtable;
    }

    private static void ReadRelationshipPart(PartReader reader, Hashtable table)
    {
        string value = null;
        string key = null;
        while (reader.HasMoreChildren())
        {
            string name = reader.ReadElement();
            // A null name is passed over; the loop ends only when HasMoreChildren returns false.
            if (name == null)
            {
                continue;
            }
            if (name == "Type")
            {
                key = reader.ReadValue();
            }
            else if (name == "Id")
            {
                value = reader.ReadValue();
            }
        }
        // The pair is stored only when SupportUtils.HasText accepts both values; otherwise the
        // element is dropped silently.
        if (SupportUtils.HasText(value) && SupportUtils.HasText(key))
        {
            table[key] = value;
        }
    }

    private static void ReadRelationship(PartReader reader, Hashtable table)
    {
        string value = null;
        string key = null;
        while (reader.HasMoreChildren())
        {
            string name = reader.ReadElement();
            if (name == null)
            {
                continue;
            }
            if (name == "Target")
            {
                key = reader.ReadValue();
            }
            else if (name == "Id")
            {
                value = reader.ReadValue();
            }
        }
        if (SupportUtils.HasText(value) && SupportUtils.HasText(key))
        {
            table[key] = value;
        }
    }

    private static string TrimLeadingSlash(string path)
    {
        // TrimStart removes every leading slash, so "//a" becomes "a".
        return path.TrimStart('/');
    }

    private static string ToPartName(string path)
    {
        // Backslashes become forward slashes and one slash is prefixed: "word\\doc.xml" becomes
        // "/word/doc.xml".
        return "/" + path.Replace("\\", "/");
    }
}
