/*
 * Builds an XML index stream and stores it in a compound file: WritePackage and
 * WriteMinimalPackage each point the xmlWriter field at a new MemoryStream, open one root element,
 * fill it through WriteCustomProperty calls, then close, flush and save the stream into
 * compoundFile. WritePackage adds properties in a fixed order, some only when a flag or condition
 * holds, then header/footer, binary and hyperlink entries, custom XML parts and a macro entry.
 * WriteEntries saves each distinct binary payload once and reuses its part name through the
 * ObjectValues map, which persists across calls. Both writers overwrite xmlWriter, so one must
 * finish before the other begins.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
    #region 自定义部件文件夹写入
    /// <summary>
    /// 写部件
    /// </summary>
    private void WritePackage()
    {
        // Every literal in this method is passed to ClipboardData.b together with this key, so a
        // changed key changes every name and type built here.
        int key = 15;
        MemoryStream stream = new MemoryStream();
        // The field is replaced, so from here on xmlWriter writes into this method's stream and no
        // longer into any earlier one.
        xmlWriter = CreateXmlWriter(stream);

        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("Qi4I", key), Spire.CompoundFile.Doc.ClipboardData.b("HPYH", key));

        // Each property built from NextIdString gets a fresh id, so the order of these calls
        // decides which id each property receives.
        WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("LzkNMwEzDAYbLQQPGRcEPwcJFjIH", key), Spire.CompoundFile.Doc.ClipboardData.b("LzkNMwEzDAYbLQQ", key));

        WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("GyEBPg4SCCcFIREY", key), Spire.CompoundFile.Doc.ClipboardData.b("GyEBPg4SCCcFIQ", key));

        if (mwf())
        {
            WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (IsSaving)
        {
            WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (mwd())
        {
            WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("LzgbLC4SBgM8NAYsIAg=", key), Spire.CompoundFile.Doc.ClipboardData.b("LzgbLC4SBgM8NAYsIAg+", key));
        }

        if (mwb())
        {
            WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("LzkNMwEzDAYbLQQPDzUbIAgFMzcIIBkDPzImLw==", key), Spire.CompoundFile.Doc.ClipboardData.b("LzkNMwEzDAYbLQQPDzUbIAgFMzcIIBkDPzImL545", key));
        }

        // Header and footer properties follow the fixed properties above and come before the
        // binary entries below.
        WriteAllHeadersFooters(stream);

        if (mvz())
        {
            WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        if (mwh())
        {
            WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        // These WriteEntries calls share ObjectValues, so a payload already stored by an earlier
        // call is only referenced again, not stored twice.
        WriteEntries(stream, mvj());
        WriteEntries(stream, mwl());

        // Hyperlink entries are written only when the flag is set and mvm() has at least one
        // entry; WriteEntries2 also returns at once on null.
        if (hasHyperlink && mvm().Count > 0)
        {
            WriteEntries2(stream, mvm());
        }

        // The storage step runs between the entry groups, so the mvw() entries are written after
        // it.
        AddStreamsToStorage(mvs());
        WriteEntries(stream, mvw());

        if (msg.CustomXMLContainer != null)
        {
            // The keys are copied into an array first, and the loop then looks up each part by key
            // through ikg().
            string[] keys = new string[msg.CustomXMLContainer.ikg().Count];
            msg.CustomXMLContainer.ikg().Keys.CopyTo(keys, 0);

            for (int index = 0; index < keys.Length; index++)
            {
                string partName = msg.CustomXMLContainer.ikg()[keys[index]].lyg();
                // Parts whose name contains this literal get no property; every other part gets
                // one whose value is a literal prefix followed by its part name.
                if (!partName.Contains(Spire.CompoundFile.Doc.ClipboardData.b("Lg8KPQo8FCI4KA8PGg==", key)))
                {
                    WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("LzYtJBcZPTYwKxokFB8rLSYhLCY=", key), Spire.CompoundFile.Doc.ClipboardData.b("LzYtJBcZPTYwKxokFB8rLSYhLCZ=", key) + partName);
                }
            }
        }

        // The macro property is written only when the document both contains macros and has them
        // enabled.
        if (msg.IsContainMacro && msg.IsMacroEnabled)
        {
            WriteCustomProperty(stream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("Lj8fLjgHBiMfLy8uIC8oLD4SEyY=", key),
                Spire.CompoundFile.Doc.ClipboardData.b("Lj8fLjgHBiMfLy8uIC8oLD4SEyY9", key));
        }

        // The root element is closed and the writer flushed before the stream is handed on, so
        // buffered XML reaches the stream first.
        xmlWriter.WriteEndElement();

        xmlWriter.Flush();

        // The stream is stored under the same name expression that was used for the root element's
        // first argument.
        compoundFile.llx(Spire.CompoundFile.Doc.ClipboardData.b("Qi4I", key), stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Follows the same steps as WritePackage with its own key and root names, but writes only the
    /// mvy() entries.
    /// </summary>
    private void WriteMinimalPackage()
    {
        int key = 5;
        MemoryStream stream = new MemoryStream();

        xmlWriter = CreateXmlWriter(stream);

        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("Gzgf", key), Spire.CompoundFile.Doc.ClipboardData.b("IisK", key));

        WriteEntries(stream, mvy());

        xmlWriter.WriteEndElement();

        xmlWriter.Flush();

        compoundFile.llx(Spire.CompoundFile.Doc.ClipboardData.b("Gzgf", key), stream, false, FileAttributes.Archive);
    }
    #endregion

    #region CustomXml部件
    /// <summary>
    /// Uses each dictionary key as the property id and its value as the property value, with one
    /// fixed type literal for all; null input writes nothing.
    /// </summary>
    private void WriteEntries2(MemoryStream stream, Dictionary<string, string> entries)
    {
        int key = 13;

        if (entries == null)
        {
            return;
        }

        string value = string.Empty;

        foreach (string name in entries.Keys)
        {
            value = entries[name];

            WriteCustomProperty(stream, name, Spire.CompoundFile.Doc.ClipboardData.b("PychPykM", key), value);
        }
    }

    /// <summary>
    /// Writes one property per entry, naming a stored part; the payload hash maps to a part name,
    /// so entries with equal bytes share one part.
    /// </summary>
    private void WriteEntries(MemoryStream stream, Dictionary<string, ImageData2> entries)
    {
        int key = 1;

        if (entries == null)
        {
            return;
        }

        // Created on first use and never cleared here, so deduplication spans all WriteEntries
        // calls made by this writer.
        if (ObjectValues == null)
        {
            ObjectValues = new Dictionary<string, string>();
        }

        string partName = string.Empty;

        foreach (string name in entries.Keys)
        {
            ImageData2 data = entries[name];

            // A null payload writes a property with a fixed part name and skips hashing, so
            // nothing is stored or added to ObjectValues.
            if (data == null)
            {
                partName = Spire.CompoundFile.Doc.ClipboardData.b("GyctIDs3Ow==", key);
                WriteCustomProperty(stream, name, Spire.CompoundFile.Doc.ClipboardData.b("Jjo4MT4SAhkzCxEk", key), partName.Replace(Spire.CompoundFile.Doc.ClipboardData.b("MD0=", key), ""));
                continue;
            }

            string hash = HashHelper.ngu(data.uru());
            // Example: if entries "a" and "b" hold equal bytes, "a" builds prefix + stripped name
            // + extension and records it under the hash; "b" finds that hash and reuses a's part
            // name.
            if (ObjectValues.ContainsKey(hash))
            {
                partName = ObjectValues[hash];
            }
            else
            {
                string prefix = Spire.CompoundFile.Doc.ClipboardData.b("MC8J", key);
                string baseName = name.Replace(Spire.CompoundFile.Doc.ClipboardData.b("MDI5", key), "");
                // The extension depends on data.urx(), so two payloads that differ only in that
                // flag can still produce different part names.
                string extension = data.urx()
                    ? Spire.CompoundFile.Doc.ClipboardData.b("", key)
                    : Spire.CompoundFile.Doc.ClipboardData.b("IikjIC8lIBE=", key);
                partName = prefix + baseName + extension;
                ObjectValues.Add(hash, partName);

                // The payload is saved as a new stream only when compoundFile.lmd returns -1 for
                // the name; otherwise just the property is written.
                if (compoundFile.lmd(partName.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key))) == -1)
                {
                    compoundFile.llx(partName, new MemoryStream(data.uru()), false, FileAttributes.Archive);
                }
            }

            WriteCustomProperty(stream, name, Spire.CompoundFile.Doc.ClipboardData.b("Jjo4MT4SAhkzCxEk", key), partName.Replace(Spire.CompoundFile.Doc.ClipboardData.b("MD0=", key), ""));
        }
    }
    #endregion

    #region HeaderFooter部件
    /// <summary>
    /// Writes footer before header for even, then first-page, then odd pages, and the properties
    /// appear in the stream in that order.
    /// </summary>
    private void WriteAllHeadersFooters(MemoryStream stream)
    {
        WriteHeaderFooter(HeaderFooterType.FooterEven, stream);
        WriteHeaderFooter(HeaderFooterType.HeaderEven, stream);
        WriteHeaderFooter(HeaderFooterType.FooterFirstPage, stream);
        WriteHeaderFooter(HeaderFooterType.HeaderFirstPage, stream);
        WriteHeaderFooter(HeaderFooterType.FooterOdd, stream);
        WriteHeaderFooter(HeaderFooterType.HeaderOdd, stream);
    }

    private void WriteHeaderFooter(HeaderFooterType type, MemoryStream stream)
    {
        int key = 4;
        string contentType = string.Empty;
        string partName = string.Empty;

        // A type with no entry in mve() writes nothing.
        if (!mve().ContainsKey(type))
        {
            return;
        }

        Dictionary<string, HeaderFooter> headerFooters = mve()[type];
        foreach (string name in headerFooters.Keys)
        {
            if (type == HeaderFooterType.HeaderEven
                || type == HeaderFooterType.HeaderFirstPage
                || type == HeaderFooterType.HeaderOdd)
            {
                // The part name wraps the entry name, with a literal removed, between a fixed
                // prefix and suffix; the entry name itself serves as the property id.
                partName = Spire.CompoundFile.Doc.ClipboardData.b("QQNOUEVTXA==", key) + name.Replace(Spire.CompoundFile.Doc.ClipboardData.b("XQ==", key), "") + Spire.CompoundFile.Doc.ClipboardData.b("QQNOUA==", key);
                contentType = Spire.CompoundFile.Doc.ClipboardData.b("MC8CAQk=", key);
            }
            else
            {
                partName = Spire.CompoundFile.Doc.ClipboardData.b("QQNOUEVTXA==", key) + name.Replace(Spire.CompoundFile.Doc.ClipboardData.b("XQ==", key), "") + Spire.CompoundFile.Doc.ClipboardData.b("QQNOUA==", key);
                contentType = Spire.CompoundFile.Doc.ClipboardData.b("MC8CAQk=", key);
            }

            WriteCustomProperty(stream, name, contentType, partName);
        }
    }
    #endregion
}
