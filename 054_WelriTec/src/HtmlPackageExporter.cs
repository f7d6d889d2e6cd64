/*
 * Exports a WelriTec.Document as an EPub-style archive held in an OpcPackage2. A public save call
 * stores the document, BuildPackage writes every part into m_archive in a fixed order, and the
 * archive is then written to a file or stream and disposed. WriteContent renders the document and
 * sets the working file name, title, heading map and resource map that WriteIndex, WriteNavigation
 * and WriteIndexXML read afterwards. WriteIndex in turn sets m_author for WriteNavigation. Heading
 * keys have the form "level;suffix", and the navigation writer turns their flat order into nested
 * entries.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Fields;

internal class HtmlPackageExporter
{
    /// <summary>
    /// The output archive. It is created only in the constructor and disposed by WriteToFile or
    /// WriteToStream, so an instance serves a single save.
    /// </summary>
    private OpcPackage2 m_archive;
    /// <summary>
    /// Document being exported, set by SaveToFile or SaveToStream. WriteContent also changes its
    /// HtmlExportOptions.
    /// </summary>
    private WelriTec.Document m_document;
    /// <summary>
    /// Maps an archive path to a stream for every extra file: embedded fonts from EmbedFonts, then
    /// the stylesheet, images and cover image from WriteContent. Each is passed to the archive in
    /// WriteContent and listed again by WriteIndex and WriteMetas.
    /// </summary>
    private Dictionary<string, Stream> m_resources;
    /// <summary>
    /// Heading map taken from the content writer's ResourceMap, keyed "level;suffix" with the
    /// heading text as value. It stays null when that map is null or empty, and WriteNavigation and
    /// WriteIndexXML check for this before looping.
    /// </summary>
    private Dictionary<string, string> m_headings;
    /// <summary>
    /// Author text, set in WriteIndex and read by WriteNavigation, so WriteIndex must run first.
    /// </summary>
    private string m_author;
    /// <summary>
    /// A fresh GUID per instance, written into both the package document and the navigation
    /// document so the two match.
    /// </summary>
    private string m_identifier;
    /// <summary>
    /// Base name of the content entry. It is set by SetFileName or taken from the title, cleaned by
    /// PrepareFileName and then given a suffix in WriteContent; all later parts use the suffixed
    /// value.
    /// </summary>
    private string m_workingFile;
    /// <summary>
    /// Document title or a fallback, set in PrepareFileName.
    /// </summary>
    private string m_title;
    /// <summary>
    /// Running number given to navigation entries: the document entry takes 1 and each heading
    /// entry takes the next value.
    /// </summary>
    private int m_seq = 1;
    /// <summary>
    /// Nesting depth reached while WriteNavigation walks the headings; starts at 0.
    /// </summary>
    private int m_slideIndex;
    /// <summary>
    /// Optional cover image. When it is set, WriteContent adds its bytes and a cover page, and
    /// WriteIndex adds the matching entries.
    /// </summary>
    private WelriTec.Fields.DocPicture m_backgroundImage;

    /// <summary>
    /// Returns the cover image set through SetPicture, or null.
    /// </summary>
    internal WelriTec.Fields.DocPicture Picture()
    {
        return m_backgroundImage;
    }

    /// <summary>
    /// Call this before saving, since WriteContent and WriteIndex read the image during
    /// BuildPackage.
    /// </summary>
    internal void SetPicture(WelriTec.Fields.DocPicture picture)
    {
        m_backgroundImage = picture;
    }

    /// <summary>
    /// Returns the working file name; after a save it holds the cleaned, suffixed name.
    /// </summary>
    internal string FileName()
    {
        return m_workingFile;
    }

    /// <summary>
    /// Sets the base name for the content entry; if it is left null or empty, the document title is
    /// used instead. Set it before saving.
    /// </summary>
    internal void SetFileName(string fileName)
    {
        m_workingFile = fileName;
    }

    /// <summary>
    /// Creates the identifier, archive and resource map; m_headings stays null until WriteContent
    /// fills it.
    /// </summary>
    public HtmlPackageExporter()
    {
        m_identifier = Guid.NewGuid().ToString();
        m_slideIndex = 0;
        m_archive = new OpcPackage2();
        m_resources = new Dictionary<string, Stream>();
    }

    /// <summary>
    /// Builds all parts in memory, then writes the archive to the named file and disposes it.
    /// </summary>
    public void SaveToFile(string fileName, WelriTec.Document document)
    {
        m_document = document;
        BuildPackage();
        WriteToFile(fileName);
    }

    /// <summary>
    /// Same flow as SaveToFile, but the archive goes to the given stream.
    /// </summary>
    public void SaveToStream(System.IO.Stream stream, WelriTec.Document document)
    {
        m_document = document;
        BuildPackage();
        WriteToStream(stream);
    }

    /// <summary>
    /// Initial EPub structure
    /// </summary>
    private void BuildPackage()
    {
        // The order matters. The mimetype entry is added first and uncompressed, WriteContent sets
        // the name, title, headings and resources the later parts read, and WriteIndex sets
        // m_author before WriteNavigation uses it. WriteNavigation also calls WriteIndexXML, so
        // the container entry is the last one added.
        WriteMimeType();
        WriteContent();
        WriteIndex();
        WriteNavigation();
        WriteContainer();
    }

    /// <summary>
    /// Calls tji with the path, then tjj, then disposes the archive, so no later save can use this
    /// instance.
    /// </summary>
    private void WriteToFile(string fileName)
    {
        m_archive.tji(fileName);
        m_archive.tjj();
        m_archive.Dispose();
    }

    /// <summary>
    /// Stream counterpart of WriteToFile; the archive is disposed afterwards here as well.
    /// </summary>
    private void WriteToStream(System.IO.Stream stream)
    {
        m_archive.tjc(stream, false);
        m_archive.tjj();
        m_archive.Dispose();
    }

    /// <summary>
    /// Builds an ArchiveEntry with no stream and Stored compression and hands it to the archive
    /// before any other part, then calls tjc with a name and bytes encoded with Encoding.Default.
    /// EPub readers expect this first entry to be stored without compression.
    /// </summary>
    private void WriteMimeType()
    {
        int i = 15;
        ArchiveEntry entry = new ArchiveEntry(m_archive, WelriTec.BookmarkStart.b("", i), (Stream)null, true, System.IO.FileAttributes.Normal);
        entry.urp(Spire.Compression.Zip.CompressionMethod.Stored);
        m_archive.tjc(entry);
        m_archive.tjc(WelriTec.BookmarkStart.b("", i), System.Text.Encoding.Default.GetBytes(WelriTec.BookmarkStart.b("", i)));
    }

    //create META-INF/container.xml
    private void WriteContainer()
    {
        // Writes a short XML document into memory: a root with a namespace and one attribute, and
        // one child holding a single element with two attributes. The writer is flushed but not
        // closed, and the stream is then passed to tjb.
        MemoryStream ms = new MemoryStream();
        XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
        int i = 17;
        writer.WriteStartDocument();
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                                                              WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                                              WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                                                              WelriTec.BookmarkStart.b("", i));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.Flush();
        m_archive.tjb(WelriTec.BookmarkStart.b("", i), ms, true, System.IO.FileAttributes.Archive);
    }

    private void WriteNavigation()
    {
        // Writes the navigation document: a doc type and root, a head element carrying the
        // identifier, the title, the author, then a map. The map's first entry points at the whole
        // content file, and further entries follow the headings. WriteIndexXML runs at the end
        // because it shares the heading map.
        int i = 15;
        MemoryStream ms = new MemoryStream();
        XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8);

        writer.WriteStartDocument();
        writer.WriteDocType(WelriTec.BookmarkStart.b("", i),
            WelriTec.BookmarkStart.b("", i),
            WelriTec.BookmarkStart.b("", i), null);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                                     WelriTec.BookmarkStart.b("", i));

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                        string.Format(WelriTec.BookmarkStart.b("", i),                            WelriTec.BookmarkStart.b("", i),                            WelriTec.BookmarkStart.b("", i)));
        // Same GUID as in the package document.
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                         this.m_identifier);
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteValue(this.m_title);
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteValue(m_author);
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));

        // The id is the working file name without extension; for example, Report.html gives
        // Report.
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), Path.GetFileNameWithoutExtension
            (m_workingFile));
        // The document entry takes number 1, since m_seq starts at 1.
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), (m_seq++).ToString());
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteValue(this.m_title);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                                             m_workingFile);
        writer.WriteEndElement();
        // The document entry is closed before the loop, so level-1 headings become its siblings
        // inside the same map element.
        writer.WriteEndElement();

        if (m_headings != null)
        {
            if (m_headings.Count > 0)
            {
                // After the loop, level holds the last heading's level, which is also the number
                // of entries still open.
                int level = 0;
                foreach (string key in m_headings.Keys)
                {
                    // int.Parse throws FormatException if the part before ';' is not an integer.
                    string[] v = key.Split(new char[] { ';' });
                    level = int.Parse(v[0]);
                    // Going up closes the open entries down to the parent of this level and then
                    // opens the new one. Example: with levels 1 and 2 open and a new level 1, the
                    // loop checks 1<=2 and 1<=1, closing two entries, then stops at 1<=0 with
                    // m_slideIndex at -1 until it is set to 1 below.
                    if (level < m_slideIndex)
                    {
                        while (level <= m_slideIndex--)
                        {
                            writer.WriteEndElement();
                        }
                        WriteMetaTags(key, m_headings[key], writer);
                    }
                    else
                    {
                        // A sibling at the same level closes the previous entry first; for
                        // example, with levels 1 and 2 open, a new level 2 closes the old one.
                        if (level == m_slideIndex)
                        {
                            writer.WriteEndElement();
                        }
                        // Going down more than one level opens placeholder entries for the skipped
                        // levels. Example: from level 1 to level 3, ++m_slideIndex gives 2, so one
                        // placeholder at level 2 is written and left open; 3 then stops the loop
                        // and the real entry sits at depth 3.
                        while (level > ++m_slideIndex)
                        {
                            // The placeholder key reuses the level number and the current key's
                            // suffix. Its empty title makes WriteMetaTags write a placeholder
                            // label and give its sequence number back.
                            WriteMetaTags(string.Concat(m_slideIndex, WelriTec.BookmarkStart.b("", i), v[1]), "", writer);
                        }
                        WriteMetaTags(key, m_headings[key], writer);
                    }
                    // Set to the exact level because the upward loop ends one below it.
                    m_slideIndex = level;
                }

                // Closes the entries still open, one per level of the last heading. With no
                // headings, level is 0 and nothing is closed.
                while (level-- != 0)
                {
                    writer.WriteEndElement();
                }
            }
        }
        // Closes the map element and then the root.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.Flush();

        // The navigation stream goes to the archive before WriteIndexXML builds its own.
        m_archive.tjb(WelriTec.BookmarkStart.b("", i), ms, true, System.IO.FileAttributes.Archive);
        WriteIndexXML();
    }

    private void WriteIndexXML()
    {
        // Writes an index page: a head made of raw strings and a body with one link per heading.
        // Each link's target is the working file name joined to the key's suffix, and its text is
        // the heading title. The entries are written flat, in dictionary order, with no nesting.
        int i = 12;
        MemoryStream ms = new MemoryStream();
        XmlTextWriter  writer = new XmlTextWriter (ms, System.Text.Encoding.UTF8);

        writer.WriteStartDocument();
        writer.WriteDocType(WelriTec.BookmarkStart.b("", i),
            WelriTec.BookmarkStart.b("", i),
            WelriTec.BookmarkStart.b("", i),
            null);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        // WriteRaw output is not escaped, so these strings go into the head as they are.
        writer.WriteRaw(WelriTec.BookmarkStart.b("", i));
        writer.WriteRaw(string.Format(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i)));
        writer.WriteRaw(WelriTec.BookmarkStart.b("", i));

        writer.WriteEndElement();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteRaw(WelriTec.BookmarkStart.b("", i));
        // With no headings, the body holds only the raw text written above.
        if (m_headings != null)
        {
            if (m_headings.Count > 0)
            {
                foreach (string key in m_headings.Keys)
                {
                    string[] v = key.Split(new char[] { ';' });

                    int j = Int32.Parse(v[0]);

                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
                    writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                           m_workingFile + WelriTec.BookmarkStart.b("", i) + v[1]);
                    // WriteValue escapes the heading text, unlike the raw head content.
                    writer.WriteValue(m_headings[key]);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.Flush();

        m_archive.tjb(WelriTec.BookmarkStart.b("", i), ms, true, System.IO.FileAttributes.Archive);
    }

    private void WriteMetaTags(string key, string title, System.Xml.XmlWriter writer)
    {
        // Opens one navigation entry and leaves it open, so WriteNavigation can nest deeper
        // entries inside it and close it later. The entry gets an id from the key's level and
        // suffix, the next m_seq number, a label with the title, and a link to the working file
        // plus suffix.
        int i = 16;
        string[] v = key.Split(new char[] { ';' });
        string name = string.Empty;
        // An empty title marks a placeholder from WriteNavigation, so its id is formatted from the
        // level and a fixed string rather than the suffix.
        if (!string.IsNullOrEmpty(title))
        {
            name = string.Format(WelriTec.BookmarkStart.b("", i), v[0], v[1]);
        }
        else
        {
            name = string.Format(WelriTec.BookmarkStart.b("", i), v[0], WelriTec.BookmarkStart.b("", i));
        }

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                   name);
        // m_seq is taken here and, for a placeholder, handed back below, so the next real entry
        // gets the same number. Example: with m_seq at 3, the placeholder gets 3, m_seq drops back
        // to 3, and the following heading also gets 3.
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), (m_seq++).ToString());
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));

        if (string.IsNullOrEmpty(title))
        {
            title = WelriTec.BookmarkStart.b("", i);
            m_seq--;
        }

        writer.WriteValue(title);
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        // The link reuses the suffix even for placeholders, so a placeholder points at the heading
        // written after it.
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                    m_workingFile + WelriTec.BookmarkStart.b("", i) + v[1]);
        writer.WriteEndElement();
    }

    private string GetMediaType(string extension)
    {
        // Maps a file extension, as returned by Path.GetExtension with its leading dot, to a media
        // type. The comparison is exact and case-sensitive, and an unmatched extension returns
        // string.Empty. WriteMetas calls it for every resource.
        int i = 18;
        string name = string.Empty;
        if (extension == WelriTec.BookmarkStart.b("", i)) name = WelriTec.BookmarkStart.b("", i);
        else if (extension == WelriTec.BookmarkStart.b("", i) || extension == WelriTec.BookmarkStart.b("", i)) name = WelriTec.BookmarkStart.b("", i);
        else if (extension == WelriTec.BookmarkStart.b("", i)) name = WelriTec.BookmarkStart.b("", i);
        else if (extension == WelriTec.BookmarkStart.b("", i)) name = WelriTec.BookmarkStart.b("", i);
        return name;
    }

    private string GetRelativePath(string path)
    {
        // Drops a fixed prefix when the path starts with it and returns other paths unchanged.
        // WriteIndex and WriteMetas use it to turn archive keys into the id and href values they
        // write.
        int i = 6;
        if (path.StartsWith(WelriTec.BookmarkStart.b("", i)))
        {
            return path.Substring(WelriTec.BookmarkStart.b("", i).Length);
        }

        return path;
    }

    //create package.opf
    private void WriteIndex()
    {
        // Writes the package document. It holds a metadata block (title, author, identifier and
        // one more element), then a list of items: fixed entries, the optional cover, the content
        // file and every resource from WriteMetas. An ordered list of references to those items
        // follows, and with a cover image one more reference block. The same m_identifier GUID
        // goes into the navigation document.
        int i = 1;
        MemoryStream ms = new MemoryStream();
        XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8);

        writer.WriteStartDocument();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                         WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                         WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                         WelriTec.BookmarkStart.b("", i), null, WelriTec.BookmarkStart.b("", i));

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));

        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i), null,                         WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i), null,                         WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(string.Format(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i),                             WelriTec.BookmarkStart.b("", i)));
        writer.WriteValue(this.m_title);
        writer.WriteEndElement();

        writer.WriteStartElement(string.Format(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i),                    WelriTec.BookmarkStart.b("", i)));
        // An empty Author property falls back to a fixed string; the result is kept in m_author
        // for WriteNavigation.
        this.m_author = string.IsNullOrEmpty(this.m_document.BuiltinDocumentProperties.Author)
            ? WelriTec.BookmarkStart.b("", i)
            : this.m_document.BuiltinDocumentProperties.Author;
        writer.WriteValue(this.m_author);
        writer.WriteEndElement();

        writer.WriteStartElement(string.Format(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i),                    WelriTec.BookmarkStart.b("", i)));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        // The GUID from the constructor, unchanged.
        writer.WriteValue(this.m_identifier);
        writer.WriteEndElement();

        writer.WriteStartElement(string.Format(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i),                    WelriTec.BookmarkStart.b("", i)));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i), null,                         string.Format(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i)));
        writer.WriteValue(WelriTec.BookmarkStart.b("", i));
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), this.GetRelativePath(WelriTec.BookmarkStart.b("", i)));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteEndElement();

        // Cover image item. Its id is the path with '/' replaced by '_', the same rule WriteMetas
        // uses.
        if (this.m_backgroundImage != null)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), this.GetRelativePath(WelriTec.BookmarkStart.b("", i)).Replace('/', '_'));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                 this.GetRelativePath(WelriTec.BookmarkStart.b("", i)));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                 WelriTec.BookmarkStart.b("", i));
            writer.WriteEndElement();
        }

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        // The content item's id is the working file name without extension, with spaces turned
        // into '_'; for example, My Book.html gives My_Book. The ordered list below refers to the
        // content with the same expression.
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), Path.GetFileNameWithoutExtension(this.m_workingFile).Replace(' ', '_'));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), this.m_workingFile);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteEndElement();

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
        writer.WriteEndElement();

        // Appends one item per resource, then closes the item list.
        WriteMetas(writer);
        writer.WriteEndElement();

        // Ordered list: the cover first when present, then the content file, then resources
        // matching one extension, each named by its file name without extension.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(Path.GetFileNameWithoutExtension(WelriTec.BookmarkStart.b("", i)), WelriTec.BookmarkStart.b("", i));

        if (this.m_backgroundImage != null)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), this.GetRelativePath(WelriTec.BookmarkStart.b("", i)).Replace('/', '_'));
            writer.WriteEndElement();
        }

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), Path.GetFileNameWithoutExtension(this.m_workingFile).Replace(' ', '_'));
        writer.WriteEndElement();

        // Only resources with one particular extension are referenced here; all others appear only
        // in the item list.
        foreach (string key in this.m_resources.Keys)
        {
            if (Path.GetExtension(key) == WelriTec.BookmarkStart.b("", i))
            {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
                writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                 Path.GetFileNameWithoutExtension(key));
                writer.WriteEndElement();
            }
        }

        writer.WriteEndElement();

        // Extra reference block, written only when there is a cover image.
        if (this.m_backgroundImage != null)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), this.GetRelativePath(WelriTec.BookmarkStart.b("", i)));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.Flush();

        m_archive.tjb(WelriTec.BookmarkStart.b("", i), ms, true, System.IO.FileAttributes.Archive);
    }

    #region epub special

    private void WriteMetas(XmlTextWriter writer)
    {
        // Writes one item element per resource. The id is the relative path with '/' turned into
        // '_', the href is the same path with '\' turned into '/', and the media type comes from
        // GetMediaType. Example: the relative path img/a.png gives id img_a.png and href
        // img/a.png.
        int i = 8;
        if (m_resources != null)
        {
            if (m_resources.Count > 0)
            {
                foreach (string key in this.m_resources.Keys)
                {
                    string name = this.GetRelativePath(key);
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
                    writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                name.Replace('/', '_'));
                    writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i), name.Replace('\\', '/'));
                    // An extension that GetMediaType does not know yields an empty media type.
                    writer.WriteAttributeString(WelriTec.BookmarkStart.b("", i),                                             this.GetMediaType(Path.GetExtension(key)));
                    writer.WriteEndElement();
                }
            }
        }
    }

    private void WriteContent()
    {
        // Renders the document into a memory stream with DocumentXmlWriter, then passes the
        // content entry and every resource to the archive. It also keeps the writer's heading map
        // for the later parts.
        int i = 14;
        DocumentXmlWriter v = new DocumentXmlWriter();

        // All four options are set before InitializeHeadings, the call that writes the content.
        v.IsBodyOnly(true);
        v.UseExternalStyle(true);
        v.IncludeHeadings(true);
        v.SplitChapters(true);

        // These settings are written onto the caller's document and stay on it after the export.
        this.m_document.HtmlExportOptions.CssStyleSheetType = WelriTec.CssStyleSheetType.External;
        this.m_document.HtmlExportOptions.CssStyleSheetFileName = WelriTec.BookmarkStart.b("", i);
        this.m_document.HtmlExportOptions.IsTextInputFormFieldAsText = true;


        // Fonts are embedded only when EPubExportFont is set. EmbedFonts fills m_resources and
        // FontFiles before the content is rendered.
        if (this.m_document.HtmlExportOptions.EPubExportFont)
        {
            try
            {
                this.EmbedFonts();
            }
            catch (System.Security.SecurityException)
            {
                // A SecurityException from font embedding is reported as NotSupportedException and
                // stops the export.
                throw new NotSupportedException(WelriTec.BookmarkStart.b("", i));
            }
        }

        // PrepareFileName must run before the suffix is appended and before any part uses
        // m_workingFile.
        this.PrepareFileName();
        this.m_workingFile += WelriTec.BookmarkStart.b("", i);
        MemoryStream content = new MemoryStream();
        // The stylesheet buffer, image streams and resource map are read from v only after this
        // call.
        v.InitializeHeadings(this.m_document, content, true);
        content.Flush();
        // The cover page is passed to the archive before the content entry.
        this.WriteCoverPage();
        this.m_archive.tjb(WelriTec.BookmarkStart.b("", i) + this.m_workingFile, content, true, System.IO.FileAttributes.Archive);

        // The stylesheet is keyed under the file name assigned to CssStyleSheetFileName above.
        if (null != v.MemoryBuffer())
        {
            this.m_resources.Add(WelriTec.BookmarkStart.b("", i) + this.m_document.HtmlExportOptions.CssStyleSheetFileName, v.MemoryBuffer());
        }

        // Each image key gets a prefix. Dictionary.Add throws ArgumentException for a key already
        // in m_resources.
        if (null != v.ImageStreams() && v.ImageStreams().Count > 0)
        {
            foreach (string key in v.ImageStreams().Keys)
            {
                this.m_resources.Add(WelriTec.BookmarkStart.b("", i) + key, v.ImageStreams()[key]);
            }
        }

        // The cover bytes are copied into a new stream stored under a fixed name.
        if (this.m_backgroundImage != null)
        {
            MemoryStream img = new MemoryStream();
            img.Write(this.m_backgroundImage.ImageBytes, 0, this.m_backgroundImage.ImageBytes.Length);
            this.m_resources.Add(WelriTec.BookmarkStart.b("", i), img);
        }

        // Every resource, including the fonts added by EmbedFonts, is passed to the archive here;
        // WriteIndex later lists the same keys.
        foreach (string key in this.m_resources.Keys)
        {
            this.m_archive.tjb(key, this.m_resources[key], true, System.IO.FileAttributes.Archive);
        }

        // m_headings is left null when the map is missing or empty, so the navigation and index
        // parts write no heading entries.
        if (null != v.ResourceMap() && v.ResourceMap().Count > 0)
        {
            this.m_headings = v.ResourceMap();
        }
    }

    private void WriteCoverPage()
    {
        // Does nothing without a cover image. Otherwise it writes a small page with a raw head and
        // a body holding one element with raw content, and passes it to the archive.
        int i = 11;
        if (this.m_backgroundImage != null)
        {
            MemoryStream ms = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
            writer.WriteStartDocument();
            writer.WriteDocType(WelriTec.BookmarkStart.b("", i),
                WelriTec.BookmarkStart.b("", i),
                WelriTec.BookmarkStart.b("", i), null);

            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i));
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
            writer.WriteRaw(WelriTec.BookmarkStart.b("", i));
            writer.WriteRaw(string.Format(WelriTec.BookmarkStart.b("", i), WelriTec.BookmarkStart.b("", i)));
            writer.WriteRaw(WelriTec.BookmarkStart.b("", i));
            writer.WriteEndElement();

            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", i));
            writer.WriteRaw(WelriTec.BookmarkStart.b("", i));
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Flush();

            m_archive.tjb(WelriTec.BookmarkStart.b("", i), ms, true, System.IO.FileAttributes.Archive);
        }
    }

    //external font, embed font
    private void EmbedFonts()
    {
        // For each used font not skipped by name, reads the whole font file through GDI. It stores
        // the bytes in m_resources under a key made from the lowercased name and style, and
        // collects one descriptive string per font; the sorted strings become
        // HtmlExportOptions.FontFiles.
        int i = 2;
        bool bold, italic;
        string strBold, strItalic;
        string strKey;
        List<Font> arrFont = this.m_document.UsedFontNames;
        // Sorted by key, so FontFiles comes out in key order whatever the order of UsedFontNames.
        SortedDictionary<string, string> endl =                  new SortedDictionary<string, string>();

        foreach (Font font in arrFont)
        {
            if (font.Name == WelriTec.BookmarkStart.b("", i))
                continue;

            bold = font.Bold;
            italic = font.Italic;

            strBold = bold ? WelriTec.BookmarkStart.b("", i) : "";
            strItalic = italic ? WelriTec.BookmarkStart.b("", i) : "";
            // Because the name is lowercased, fonts whose names differ only in case share one key,
            // and only the first is embedded.
            strKey = font.Name.ToLower().Replace(WelriTec.BookmarkStart.b("", i), string.Empty) +                        strBold + strItalic + WelriTec.BookmarkStart.b("", i);

            // Skips a key already in m_resources, so each key is added once.
            if (this.m_resources.ContainsKey(strKey)) continue;

            // A device context is created per font so the font can be selected into it for
            // GetFontData.
            IntPtr hDC = GdiFontNative.CreateDC(WelriTec.BookmarkStart.b("", i), null, null, IntPtr.Zero);
            IntPtr hFnt = font.ToHfont();
            IntPtr hOldFont = GdiFontNative.SelectObject(hDC, hFnt);

            // The first call, with a null buffer, returns the size; the second fills fontData.
            // Table 0 asks GDI for data from the start of the font file rather than one table.
            uint size = GdiFontNative.GetFontData(hDC, 0u, 0u, null, 0u);
            byte[] fontData = new byte[size];
            size = GdiFontNative.GetFontData(hDC, 0u, 0u, fontData, size);

            // Restores the previous font before deleting the font handle and the device context.
            GdiFontNative.SelectObject(hDC, hOldFont);
            GdiFontNative.DeleteObject(hFnt);
            GdiFontNative.DeleteDC(hDC);

            // A read-only stream over the font bytes.
            MemoryStream ms = new MemoryStream(fontData, 0, fontData.Length, false);
            this.m_resources.Add(strKey, ms);

            string strStyle = (italic ? WelriTec.BookmarkStart.b("", i) : "") + (bold ? WelriTec.BookmarkStart.b("", i) : "");

            // The string combines the font name, the style text and the key. It is stored under
            // the key, which the check above keeps unique.
            endl.Add(strKey,                   WelriTec.BookmarkStart.b("", i) + font.Name + WelriTec.BookmarkStart.b("", i) +                   strStyle + WelriTec.BookmarkStart.b("", i) + strKey + WelriTec.BookmarkStart.b("", i));
        }

        // FontFiles is replaced only if at least one font was embedded; otherwise it keeps its
        // previous value.
        if (endl.Count > 0)
        {
            this.m_document.HtmlExportOptions.FontFiles = new string[endl.Count];
            endl.Values.CopyTo(this.m_document.HtmlExportOptions.FontFiles, 0);
        }
    }

    private void PrepareFileName()
    {
        // Sets m_title and cleans m_workingFile into a file name, using a fixed name when nothing
        // usable is left.
        int i = 10;
        char m_char;

        string strOut = string.Empty;
        this.m_title = string.IsNullOrEmpty(this.m_document.BuiltinDocumentProperties.Title)
            ? WelriTec.BookmarkStart.b("", i)
            : this.m_document.BuiltinDocumentProperties.Title;
        // A name from SetFileName takes precedence; only a null or empty one falls back to the
        // title.
        m_workingFile = string.IsNullOrEmpty(m_workingFile) ? this.m_title : m_workingFile;
        // One particular value is returned as is, without cleaning.
        if (m_workingFile == WelriTec.BookmarkStart.b("", i))
            return;

        //remove special characters
        System.Text.Encoding v =                  System.Text.Encoding.ASCII;
        // The ASCII round trip replaces each non-ASCII character with '?'; for example, Café
        // becomes Caf?.
        byte[] m_bytes = v.GetBytes(m_workingFile);
        m_workingFile = v.GetString(m_bytes);

        // Trims '?' and spaces at both ends, so Caf? becomes Caf. A '?' inside the name is removed
        // by the loop below.
        strOut = m_workingFile.Trim(new char[] { '?',' ' });
        strOut = strOut.Replace(WelriTec.BookmarkStart.b("", i), string.Empty);

        // If nothing is left, a fixed name is used. For example, a title made only of non-ASCII
        // characters becomes all '?' and then an empty string.
        if (string.Empty == strOut)
        { m_workingFile = WelriTec.BookmarkStart.b("", i); }
        else
        {
            m_workingFile = strOut;
            strOut = string.Empty;

            char[] chars = m_workingFile.ToCharArray();
            for (int index = 0; index < chars.Length; index++)
            {
                m_char = chars[index];
                // Keeps only letters, digits, whitespace, '_', '-' and '&'. Since the text is
                // ASCII by now, only ASCII letters and digits survive; for example, a:b/c becomes
                // abc.
                if (char.IsLetterOrDigit(m_char)
                    || char.IsWhiteSpace(m_char)
                    || m_char == '_'
                    || m_char == '-'
                    || m_char == '&')
                { strOut = strOut + m_char; }
            }

            m_workingFile = strOut;
        }
    }

    #endregion
}
