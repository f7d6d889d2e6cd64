/*
 * Packs a document's relationship data into a zip archive as two XML parts. Each export method
 * creates a MemoryStream, points the shared xmlWriter field at it, opens a root element and emits
 * one WriteCustomProperty entry per related item. It then closes the root, flushes and adds the
 * stream to the archive. Because xmlWriter is a single field reassigned by each export, only one
 * export can be in progress at a time. The cachedParts field outlives a single call, so image data
 * already written is not added to the archive again.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using System.Collections;

internal partial class Customs : IDisposable
{
    /// <summary>
    /// Target for every finished stream; FindItem returning -1 is read as "path not yet present".
    /// </summary>
    private ZipArchive archive;
    private WelriTec.Document document;
    private XmlWriter xmlWriter;
    private bool hasComments;
    private bool hasCustomProperties;
    /// <summary>
    /// Maps the decoded text of an image's bytes to the archive path chosen for it; created lazily
    /// on first use.
    /// </summary>
    private Dictionary<string, string> cachedParts;

    /// <summary>
    /// Entries come out in a fixed sequence: two unconditional entries, then optional ones guarded
    /// by presence checks. Single entries get a fresh id from NextFormattedId, while the
    /// dictionary-driven groups use their own keys as ids.
    /// </summary>
    private void ExportCustomXml()
    {
        string[] jg = new string[] { "&strc' r29'c$ rop''e!0<", "!!&" };
        var ms = new MemoryStream();
        xmlWriter = CreateWriter(ms);
        xmlWriter.WriteStartElement(jg[1], jg[1]);
        WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        if (HasNumbering())
        {
            WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        }
        if (hasComments)
        {
            WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        }
        if (HasFootnotes())
        {
            WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        }
        if (HasEndnotes())
        {
            WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        }
        WriteHeadersFooters(ms);
        if (HasFontTable())
        {
            WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        }
        if (HasTheme())
        {
            WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        }
        WriteDictionaryEntries(ms, GetImageRelations());
        WriteDictionaryEntries(ms, GetOleRelations());
        // Both the flag and a non-empty link dictionary are required, so a set flag with no links
        // writes nothing.
        if (hasCustomProperties && GetCustomPropertyLinks().Count > 0)
        {
            WriteEntriesToStream(ms, GetCustomPropertyLinks());
        }
        WriteEntries(GetHyperlinkRelations());
        WriteDictionaryEntries(ms, GetEmbeddedRelations());
        if (document.CustomXMLContainer!=null)
        {
            // The keys are copied into an array sized from the item count, and each item is then
            // fetched again by key inside the loop.
            string[] keys = new string[document.CustomXMLContainer.GetItems().Count];
            document.CustomXMLContainer.GetItems().Keys.CopyTo(keys, 0);
            for (int i1 = 0; i1 < keys.Length; i1++)
            {
                string xmlData = document.CustomXMLContainer.GetItems()[keys[i1]].GetPath();
                // Items whose path already contains the marker string are skipped; the rest get
                // the marker prepended.
                if (!xmlData.Contains(jg[1]))
                {
                    WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1] + xmlData);
                }
            }
        }
        // A macro entry is written only when the document both contains macros and has them
        // enabled.
        if (document.IsContainMacro && document.IsMacroEnabled)
        {
            WriteCustomProperty(ms, NextFormattedId(), jg[1], jg[1]);
        }
        xmlWriter.WriteEndElement();
        // Flushing before AddFile makes sure buffered writer output has reached the memory stream.
        xmlWriter.Flush();
        archive.AddFile(jg[1], ms, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Follows the same create, write, close, flush and add sequence as the custom export, with
    /// only the core relations inside the root.
    /// </summary>
    private void ExportCoreProperties()
    {
        string[] jg = new string[] { "!u$$'$ !", "&case\" !0<", "!!#!" };

        var ms = new MemoryStream();
        xmlWriter = CreateWriter(ms);
        xmlWriter.WriteStartElement(jg[2], jg[2]);
        WriteDictionaryEntries(ms, GetCoreRelations());
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.AddFile(jg[2], ms, false, FileAttributes.Archive);
    }

    /// <summary>
    /// A null dictionary returns without writing; otherwise each pair becomes one entry, with the
    /// key as id and the value as target.
    /// </summary>
    private void WriteEntriesToStream(MemoryStream A_0, Dictionary<string, string> A_1)
    {
        string[] jg = new string[] { "&acase''!0=", "!" };
        if (A_1 == null)
        {
            return;
        }
        string v1 = string.Empty;
        foreach (string key in A_1.Keys)
        {
            v1 = A_1[key];
            WriteCustomProperty(A_0, key, jg[1], v1);
        }
    }
    /// <summary>
    /// Each part's bytes are decoded to text and used as a cache key. A cache hit reuses the
    /// earlier path. A miss builds a path from the part name with the marker removed, caches it and
    /// adds the bytes to the archive. For example, two parts with identical bytes produce one
    /// archive file and two entries pointing to it.
    /// </summary>
    private void WriteDictionaryEntries(MemoryStream A_0, Dictionary<string, ImageEntry> A_1)
    {
        string[] jg = new string[] { "1$! iv='!", "!' r0='!", "<", "!" };
        if (A_1 == null)
        {
            return;
        }
        if (cachedParts == null)
        {
            cachedParts = new Dictionary<string, string>();
        }
        string hash = string.Empty;
        string hashContentType = string.Empty;
        string fileName = string.Empty;
        foreach (string partName in A_1.Keys)
        {
            ImageEntry item = A_1[partName];
            if (item != null)
            {
                hashContentType = TextDecoder.Decode(item.GetData());
                if (cachedParts.ContainsKey(hashContentType))
                {
                    hash = cachedParts[hashContentType];
                }
                else
                {
                    string hash1 = jg[2];
                    fileName = partName.Replace(jg[2], "");
                    string hash2 = item.IsMetafile() ? jg[2] : jg[2];
                    hash = hash1 + fileName + hash2;
                    cachedParts.Add(hashContentType, hash);
                    // Even on a cache miss, a file the archive already holds under the adjusted
                    // path is not added a second time.
                    if (archive.FindItem(hash.Replace(jg[2], jg[3])) == -1)
                    {
                        archive.AddFile(hash, new MemoryStream(item.GetData()), false, FileAttributes.Archive);
                    }
                }
            }
            else
            {
                // A null entry still produces an entry, with only the marker as its path.
                hash = jg[2];
            }
            WriteCustomProperty(A_0, partName, jg[1], hash.Replace(jg[2], ""));
        }
    }

    /// <summary>
    /// Six header and footer types are visited in a fixed order, the footer before the header for
    /// each of even, first-page and odd.
    /// </summary>
    private void WriteHeadersFooters(MemoryStream A_0)
    {
        WriteHeaderFooterGroup(HeaderFooterType.FooterEven, A_0);
        WriteHeaderFooterGroup(HeaderFooterType.HeaderEven, A_0);
        WriteHeaderFooterGroup(HeaderFooterType.FooterFirstPage, A_0);
        WriteHeaderFooterGroup(HeaderFooterType.HeaderFirstPage, A_0);
        WriteHeaderFooterGroup(HeaderFooterType.FooterOdd, A_0);
        WriteHeaderFooterGroup(HeaderFooterType.HeaderOdd, A_0);
    }
    private void WriteHeaderFooterGroup(HeaderFooterType A_0, MemoryStream A_1)
    {
        string[] jg = new string[] { "?*!<", "(( iv='!", "!' r0='!", "*<Example>(<!", "x!" };
        string fileName = string.Empty;
        // A type with no recorded relations writes nothing; otherwise each file key becomes one
        // entry.
        if (GetHeaderFooterRelations().ContainsKey(A_0))
        {
            var dic = GetHeaderFooterRelations()[A_0];
            string fileNameTemp = string.Empty;
            foreach (string fileKey in dic.Keys)
            {
                switch (A_0)
                {
                    case HeaderFooterType.HeaderEven:
                    case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
                    case HeaderFooterType.HeaderOdd:
                        fileName = jg[2] + fileKey.Replace(jg[2], "") + jg[2];
                        fileNameTemp = jg[2];
                        break;
                    default:
                        fileName = jg[2] + fileKey.Replace(jg[2], "") + jg[2];
                        fileNameTemp = jg[2];
                        break;
                }
                WriteCustomProperty(A_1, fileKey, fileNameTemp, fileName);
            }
        }
    }
    private void WriteDictionaryEntries(MemoryStream A_0, Dictionary<string, string> A_1)
    {
        string[] jg = new string[] { "<?x5M=versi?n=1.+' encod?ng='utf-8'?><", "@" };
        // A null or empty dictionary writes nothing.
        if (A_1 != null && A_1.Count > 0)
        foreach (string key in A_1.Keys)
        {
            string value = A_1[key];
            WriteCustomProperty(A_0, key, jg[1], value);
        }
    }

    /// <summary>
    /// The entry's Key becomes the third argument and its Value the fourth. Either cast throws
    /// InvalidCastException if the stored object is not a string.
    /// </summary>
    private void WriteDictionaryEntries(MemoryStream A_0, Dictionary<string, DictionaryEntry> A_1)
    {
        if (A_1.Count == 0)
        {
            return;
        }
        string file= string.Empty;
        string isLinked = string.Empty;
        foreach (string key in A_1.Keys)
        {
            DictionaryEntry entry = A_1[key];
            isLinked = (string)entry.Key;
            file = (string)entry.Value;
            WriteCustomProperty(A_0, key, isLinked, file);
        }
    }
}
