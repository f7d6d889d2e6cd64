/*
 * Writes one XML part for the archive's root store under a fixed path, then one for each entry
 * whose store is non-empty, named from that entry's path. WriteArchive sets the order, and
 * WriteRelationships builds each part from a store's items and appends it to archive.Entries.
 */
using pr = LanvoDex.Actions.PdfNamedAction;
using System;
using System.Collections;

internal class CoreDocumentWriter {
    private CoreDocumentWriter() {
    }
    public static void WriteArchive(DataExporterBase archive, bool useFormatting) {
        ArrayList withRelationships;
        WriteRelationships(archive, archive.Root, pr.DecryptString("絤", 12), useFormatting);
        // Entries are gathered first because WriteRelationships adds parts to archive.Entries, so
        // the collection is not changed while it is enumerated and the new parts are not visited.
        withRelationships = new ArrayList();
        foreach (EmbeddedFile2 entry in ((IEnumerable) archive.Entries)) {
            if (entry.Store.Count > 0) {
                withRelationships.Add(entry);
            }
        }
        foreach (EmbeddedFile2 entry in withRelationships) {
            WriteRelationships(archive, entry.Store, entry.FilePath, useFormatting);
        }
    }
    private static void WriteRelationships(DataExporterBase archive, sprᴞ relationships, string path, bool useFormatting) {
        int  num;
        string item;
        string str;
        string str2;
        EmbeddedFile2 part;
        XmlStreamWriter writer;
        // Splits at the last '/'. For a path with no separator, LastIndexOf gives -1, so item is
        // empty and str is the whole path.
        num = path.LastIndexOf('/');
        item = path.Substring(0, num + 1);
        str = path.Substring(num + 1);
        // A fixed prefix is added only when the directory part does not already start with it.
        str2 = string.Format(pr.DecryptString("䱖䍣倥䍒㵭䞊㵽䵫䍓㱧䥫唽䡮䍽剳付䩫唵䕎", 12), item.StartsWith(pr.DecryptString("夥", 12)) ? "" : pr.DecryptString("夥", 12), item, str);
        part = new EmbeddedFile2(str2, pr.DecryptString("䑋", 12));
        writer = new XmlStreamWriter(part.Content, useFormatting);
        writer.StartDocument(pr.DecryptString("䉚", 12));
        writer.WriteAttribute(pr.DecryptString("䑙", 12), pr.DecryptString("凙祤", 12));
        foreach (sprṨ relationship in ((IEnumerable) relationships)) {
            writer.StartElement(pr.DecryptString("䥍涞", 12));
            writer.WriteAttribute(pr.DecryptString("楫똤", 12), relationship.Name);
            writer.WriteAttribute(pr.DecryptString("楬똤", 12), relationship.Prefix);
            writer.WriteAttribute(pr.DecryptString("楯", 12), relationship.Suffix);
            if (relationship.IsEnabled) {
                writer.WriteAttribute(pr.DecryptString("", 12), pr.DecryptString("", 12));
            }
            writer.EndElement();
        }
        writer.EndDocument();
        // The part is added after EndDocument, so it is registered only once its XML is complete.
        archive.Entries.ᜀ(part);
    }
}
