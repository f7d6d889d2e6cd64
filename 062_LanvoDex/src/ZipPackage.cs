/*
 * Reads a zip package into the base class's list of EmbeddedFile2 entries and writes it back out.
 * Opening runs four steps in order. First each zip entry is extracted into an entry whose name is
 * turned into a part name. Next the content-types part is parsed into a map keyed by part name or
 * by extension. Then each entry's content type is stored through Title, and finally ExpandEntries
 * runs. Load goes the other way: it rewinds each entry's content and passes it to a
 * ZipPackageWriter under a name with the leading slashes removed.
 */
using System.IO;
using System.Collections;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;

internal class ZipPackage : DataExporterBase
{
    public ZipPackage()
    {
    }

    public ZipPackage(string fileName) 
    {
        // Open copies all content into each entry's own stream before the using block closes the
        // file, so the entries stay readable afterwards.
        using (System.IO.Stream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read)) 
        {
            this.Open(stream);
        }
    }

    public ZipPackage(System.IO.Stream stream)
    {
        this.Open(stream);
    }

    public override void Load(System.IO.Stream stream)
    {
        ZipPackageWriter writer;
        writer = new ZipPackageWriter(stream);

        foreach (EmbeddedFile2 entry in this.Entries())
        {
            // Rewinds the content so the writer reads it from the start. A stream left at its end
            // by an earlier read would otherwise add nothing.
            entry.Content().Position = 0L;
            writer.AddEntry(ZipPackage.ToEntryName(entry.FilePath()), entry.Content());
        }

        writer.Save();
    }

    private void Open(System.IO.Stream stream)
    {
        // The order matters. ReadContentTypes finds its part through GetEntry, so the entries must
        // already be read, and ApplyContentTypes needs the finished map.
        this.ReadEntries(stream);
        System.Collections.Hashtable contentTypes = this.ReadContentTypes();
        this.ApplyContentTypes(contentTypes);
        this.ExpandEntries();
    }

    private void ReadEntries(System.IO.Stream stream)
    {
        EmbeddedFile2 entry = default;
        ZipEntryEnumerator enumerator;
        enumerator = new ZipEntryEnumerator(stream);

        while (enumerator.MoveNext())
        {
            // The entry is added to the list before extraction. If extraction throws
            // WriteException, the entry stays in the list with whatever was written, and its
            // position is not reset.
            entry = new EmbeddedFile2(ZipPackage.ToPartName(enumerator.CurrentName()), "");
            this.Entries().Add(entry);
            try
            {
                enumerator.ExtractTo(entry.Content());
                entry.Content().Position = 0L;
            }
            catch (WriteException) 
            {
            }
        }
    }

    private System.Collections.Hashtable ReadContentTypes()
    {
        string name = default;
        System.Collections.Hashtable contentTypes;
        EmbeddedFile2 contentTypesEntry;
        XmlPartReader reader;
        contentTypes = new System.Collections.Hashtable();
        contentTypesEntry = this.GetEntry(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85fd8",0));
        reader = new XmlPartReader(contentTypesEntry.Content());

        // Each matching element is sorted by name. One name is handled by ReadDefault, another by
        // ReadOverride, and any other name or a null name is skipped.
        while (reader.ReadToFollowing(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f92",0)))
        {
            if ((name = reader.GetName()) == null)
            {
                reader.Skip();
                continue;
            }

            if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f93",0))
            {
                ZipPackage.ReadDefault(reader, contentTypes);
                continue;
            }

            if (name != LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f76",0))
            {
                reader.Skip();
                continue;
            }

            ZipPackage.ReadOverride(reader, contentTypes);
        }

        return contentTypes;
    }

    /// <summary>
    /// Scans every attribute, and if an attribute repeats, its last value wins. The pair is stored
    /// only when both key and value are non-empty. Both readers write into the same Hashtable, so a
    /// later element with an equal key replaces an earlier one.
    /// </summary>
    private static void ReadOverride(XmlPartReader reader, System.Collections.Hashtable contentTypes)
    {
        string name = default;
        string value, key;
        value = null;
        key = null;

        while (reader.MoveToNextAttribute())
        {
            if ((name = reader.GetName()) == null)
            {
                continue;
            }

            if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f94",16))
            {
                key = reader.GetValue();
                continue;
            }

            if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f6a",16))
            {
                value = reader.GetValue();
            }
        }

        if (!CommonUtils.IsNotNullOrEmpty(value))
        {
            return;
        }

        if (!CommonUtils.IsNotNullOrEmpty(key))
        {
            return;
        }

        contentTypes[key]=value;
    }

    /// <summary>
    /// Works like ReadOverride but takes its key from a different attribute, which
    /// ApplyContentTypes later matches against an entry's extension.
    /// </summary>
    private static void ReadDefault(XmlPartReader reader, System.Collections.Hashtable contentTypes)
    {
        string name = default;
        string value, key;
        value = null;
        key = null;

        while (reader.MoveToNextAttribute())
        {
            if ((name = reader.GetName()) == null)
            {
                continue;
            }

            if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f0f",0))
            {
                key = reader.GetValue();
                continue;
            }

            if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f6a",0))
            {
                value = reader.GetValue();
            }
        }

        if (!CommonUtils.IsNotNullOrEmpty(value))
        {
            return;
        }

        if (!CommonUtils.IsNotNullOrEmpty(key))
        {
            return;
        }

        contentTypes[key]=value;
    }

    private void ApplyContentTypes(System.Collections.Hashtable contentTypes)
    {
        string contentType = default;

        foreach (EmbeddedFile2 entry in this.Entries())
        {
            // Looks up the full path first and falls back to the extension. For example, a part
            // with no path key but an extension key gets that extension's type. When neither key
            // exists, the Hashtable indexer gives null, and null is passed to Title.
            contentType = (string)contentTypes[entry.FilePath()];
            if (!CommonUtils.IsNotNullOrEmpty(contentType))
            {
                contentType = (string)contentTypes[entry.Extension()];
            }

            entry.Title(contentType);
        }
    }

    private static string ToEntryName(string partName)
    {
        // TrimStart removes every leading slash, so "//a/b" becomes "a/b".
        return partName.TrimStart(new char[] { '/' });
    }

    private static string ToPartName(string entryName)
    {
        // Prefixes a fixed string and replaces each occurrence of that same string inside the
        // entry name with a second fixed string.
        return LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f79",3) + entryName.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f79",3),LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f80",3));
    }
}
