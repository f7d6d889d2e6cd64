/*
 * Reads and writes a chunk made of a fixed header followed by up to six optional sections. On
 * read, each section is created only when ChunkHeader.vmc matches its expected header against the
 * reader. On write, only non-null sections are written. Writing emits the header first, then the
 * sections, then seeks back to rewrite the header with the measured length, so the stream must be
 * seekable. GroupTable reads and writes two groups in fixed order and searches the second group's
 * node list for a structure whose contents match an id.
 */
using System;
using System.IO;

internal partial class ChunkSerializer : RecordBase {
    /// <summary>
    /// Builds the expected header from fixed values; ReadFields checks the stream against it and
    /// WriteFields derives the written header from it.
    /// </summary>
    public static ChunkHeader CreateHeader() {
        ChunkHeader header = new ChunkHeader();
        header.vmf(15);
        header.vmd((short)0);
        header.vmd(61442);
        return header;
    }
    protected override void ReadFields(System.IO.BinaryReader reader) {
        // Reading stops with an exception when the stream does not begin with the expected header.
        if (!ChunkHeader.vmc(CreateHeader(), reader))
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 17));
        kug.__n5feceb66ffc86f38d952786c(reader);
        // Sections are tried in this fixed order; an absent section leaves its field null.
        if (ChunkHeader.vmc(Section2.vmm(), reader)) {
            kuh = new Section2();
            kuh.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(Metadata.vmg(), reader)) {
            kui = new Metadata();
            kui.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(NodeList.afzk(), reader)) {
            kuj = new NodeList();
            kuj.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(DocumentStructure.CreateDefault(), reader)) {
            kuk = new DocumentStructure();
            kuk.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(Container.afzj(reader), reader)) {
            kul = new Container();
            kul.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(Trailer.anpp(), reader)) {
            kum = new Trailer();
            kum.anpp(reader);
        }
    }
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        kug = CreateHeader().vmd();
        // Remembers where the header starts so it can be overwritten once the body length is
        // known.
        long start = writer.BaseStream.Position;
        kug.__n06de973bb45531d52cdbd483(writer);
        if (kuh != null)
            kuh.__n06de973bb45531d52cdbd483(writer);
        if (kui != null)
            kui.__n06de973bb45531d52cdbd483(writer);
        if (kuj != null)
            kuj.__n06de973bb45531d52cdbd483(writer);
        if (kuk != null)
            kuk.__n06de973bb45531d52cdbd483(writer);
        if (kul != null)
            kul.__n06de973bb45531d52cdbd483(writer);
        if (kum != null)
            kum.anpp(writer);
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // Stores the span minus 8; for example, 108 bytes between start and end gives 100.
        kug.xsa(end - start - 8L);
        kug.__n06de973bb45531d52cdbd483(writer);
        // Returns to the end so later writes follow the whole chunk.
        writer.BaseStream.Position = end;
    }
    public ChunkSerializer() {
        kug = new RecordHeader2();
    }
}
internal partial class GroupTable : RecordBase {
    internal FirstGroup Primary {
        get { return kuo; }
    }
    internal SecondGroup Secondary {
        get { return kup; }
    }
    protected override void ReadBody(System.IO.BinaryReader reader) {
        kuo.__n5feceb66ffc86f38d952786c(reader);
        kup.__n5feceb66ffc86f38d952786c(reader);
    }
    protected override void WriteBody(System.IO.BinaryWriter writer) {
        kuo.__n06de973bb45531d52cdbd483(writer);
        kup.__n06de973bb45531d52cdbd483(writer);
    }
    public object FindNode(int id) {
        NodeList nodes = kup.apfj().kuj;
        // Returns null when the second group has no node list.
        if (nodes == null)
            return null;
        // Scanning begins at index 1, so the first entry is never examined.
        for (int i = 1; i < nodes.nhy().Count; i++) {
            Container container = nodes.nhy()[i] as Container;
            if (container == null)
                continue;
            object child = container.vlw();
            if (child == null)
                continue;
            DocumentStructure structure = child as DocumentStructure;
            if (structure != null) {
                if (structure.GetContents().ahsx() == id)
                    return structure;
                continue;
            }
            // For a nested list, only its first element is compared, and a match returns the list
            // rather than the structure.
            NodeList list = child as NodeList;
            if (list == null)
                continue;
            structure = list.nhy()[0] as DocumentStructure;
            if (structure != null && structure.GetContents().ahsx() == id)
                return list;
        }
        return null;
    }
    public GroupTable() {
        kuo = new FirstGroup();
        kup = new SecondGroup();
    }
}
