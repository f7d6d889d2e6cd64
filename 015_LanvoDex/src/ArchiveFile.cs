/*
 * Loads a zip archive into a list of named entries with content types, and writes such a list back
 * out as a zip. Loading copies every zip entry into its own stream first. It then parses one of
 * those entries as XML into a table of content types, matches that table to each entry, and runs
 * RebaseEntries last.
 */
using LanvoDex;
using LanvoDex.Actions;
using System;
using System.Collections;
using System.IO;

class ArchiveFile : ResourceContainerBase
{
    public ArchiveFile()
        : base()
    {
    }

    /// <summary>
    /// The file is closed when Load returns, which is why Load copies each entry's data into the
    /// entry's own stream.
    /// </summary>
    public ArchiveFile(string path)
    {
        using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            Load(stream);
        }
    }

    /// <summary>
    /// The caller keeps ownership of stream: it is read but not disposed here.
    /// </summary>
    public ArchiveFile(Stream stream)
    {
        Load(stream);
    }

    /// <summary>
    /// Each entry stream is rewound before the writer reads it, because loading or an earlier Write
    /// can leave it at its end.
    /// </summary>
    public override void Write(Stream stream)
    {
        ZipWriter writer = new ZipWriter(stream);

        foreach (ArchiveEntry formField in GetEntries())
        {
            formField.GetStream().Position = 0;

            writer.AddEntry(ToEntryName(formField.GetName()), formField.GetStream());
        }

        writer.Finish();
    }

    /// <summary>
    /// Order matters: ReadContentTypes looks up an entry by name, so ReadEntries must fill the list
    /// first, and ApplyContentTypes needs the finished table.
    /// </summary>
    private void Load(Stream stream)
    {
        ReadEntries(stream);

        Hashtable contentTypes = ReadContentTypes();

        ApplyContentTypes(contentTypes);

        RebaseEntries();
    }

    private void ReadEntries(Stream stream)
    {
        ZipReader reader = new ZipReader(stream);

        while (reader.MoveNextEntry())
        {
            ArchiveEntry entry = new ArchiveEntry(ToPartName(reader.CurrentName()), "");

            // The entry is added before its data is copied. If the copy throws AppException, the
            // entry stays in the list with whatever data reached its stream, and reading moves on
            // to the next entry.
            GetEntries().Add(entry);

            try
            {
                reader.CopyCurrentTo(entry.GetStream());

                entry.GetStream().Position = 0;
            }
            catch (AppException)
            {
            }
        }
    }

    private Hashtable ReadContentTypes()
    {
        Hashtable contentTypes = new Hashtable();

        XmlContentReader reader = new XmlContentReader(GetEntry(PdfNamedAction.b("", 3)).GetStream());

        // A handled element continues the loop at once; any other element is passed over with
        // SkipElement.
        while (reader.IsStartElement(PdfNamedAction.b("", 3)))
        {
            string name;

            if ((name = reader.LocalName()) != null)
            {
                if (name == PdfNamedAction.b("", 3))
                {
                    ReadDefault(reader, contentTypes);

                    continue;
                }
                else if (name == PdfNamedAction.b("", 3))
                {
                    ReadOverride(reader, contentTypes);

                    continue;
                }
            }

            reader.SkipElement();
        }

        return contentTypes;
    }

    private static void ReadDefault(XmlContentReader reader, Hashtable contentTypes)
    {
        string name;

        string value = null;

        string key = null;

        while (reader.MoveToFirstNamespaceDeclaration())
        {
            if ((name = reader.LocalName()) != null)
            {
                if (name == PdfNamedAction.b("", 11))
                {
                    key = reader.Value();
                }
                else if (name == PdfNamedAction.b("", 11))
                {
                    value = reader.Value();
                }
            }
        }

        // A pair is stored only when key and value are both non-empty, and a repeated key keeps
        // the last value, since the Hashtable indexer overwrites.
        if (DataUtilities.IsNonEmpty(value) && DataUtilities.IsNonEmpty(key))
        {
            contentTypes[key] = value;
        }
    }

    private static void ReadOverride(XmlContentReader reader, Hashtable contentTypes)
    {
        string name;

        string value = null;

        string key = null;

        while (reader.MoveToFirstNamespaceDeclaration())
        {
            if ((name = reader.LocalName()) != null)
            {
                if (name == PdfNamedAction.b("", 16))
                {
                    key = reader.Value();
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    value = reader.Value();
                }
            }
        }

        if (DataUtilities.IsNonEmpty(value) && DataUtilities.IsNonEmpty(key))
        {
            contentTypes[key] = value;
        }
    }

    /// <summary>
    /// A content type stored under the entry's full name wins over one stored under its extension.
    /// If neither key exists, the Hashtable lookup yields null and null is passed on.
    /// </summary>
    private void ApplyContentTypes(Hashtable contentTypes)
    {
        foreach (ArchiveEntry formField in GetEntries())
        {
            string stored = (string)contentTypes[formField.GetName()];

            if (DataUtilities.IsNonEmpty(stored))
            {
                formField.SetContentType(stored);
            }
            else
            {
                formField.SetContentType((string)contentTypes[formField.GetExtension()]);
            }
        }
    }

    /// <summary>
    /// Every leading slash is removed, so "/a/b.xml" and "//a/b.xml" both become "a/b.xml".
    /// </summary>
    private static string ToEntryName(string partName)
    {
        return partName.TrimStart(new char[] { '/' });
    }

    private static string ToPartName(string entryName)
    {
        return PdfNamedAction.b("", 16) + entryName.Replace(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
    }
}
