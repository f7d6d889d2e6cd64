/*
 * Reads and writes a signed container: a fixed signature and a DrawingRecordHeader, then up to six
 * optional sections in a fixed order. Each section is read only when the stream matches its
 * template and written only when it is present. Writing back-patches the header's offset once all
 * sections are out.
 */
using System;
using System.IO;
internal partial class SignedRecord : SerializableBase {
    public static ValueStore CreateSignature() {
        ValueStore signature = new ValueStore();
        signature.ReplaceExtraShort(15);
        signature.ReplaceShort((short)0);
        signature.ReplaceInt(61442);
        return signature;
    }
    protected override void SerializeBody(System.IO.BinaryReader reader) {
        int key = 2;
        // A mismatched signature throws before anything else is read.
        if (!ValueStore.ReadAndMatch(CreateSignature(), reader)) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        header.Read(reader);
        if (ValueStore.ReadAndMatch(ReferenceRecord.CreateDefault(), reader)) {
            reference = new ReferenceRecord();
            reference.Read(reader);
        }
        if (ValueStore.ReadAndMatch(StreamHeader.CreateTemplate(), reader)) {
            streamHeader = new StreamHeader();
            streamHeader.Read(reader);
        }
        if (ValueStore.ReadAndMatch(ResourceRecord2.CreateContainer(), reader)) {
            resources = new ResourceRecord2();
            resources.Read(reader);
        }
        if (ValueStore.ReadAndMatch(TaggedObjectList.CreateDefault(), reader)) {
            taggedObjects = new TaggedObjectList();
            taggedObjects.Read(reader);
        }
        // Unlike the other probes, this template is built by ObjectFactory.ReadContainer from the
        // reader itself.
        if (ValueStore.ReadAndMatch(ObjectFactory.ReadContainer(reader), reader)) {
            objects = new ObjectFactory();
            objects.Read(reader);
        }
        if (ValueStore.ReadAndMatch(ItemTable3.CreateDefault(), reader)) {
            itemTable = new ItemTable3();
            itemTable.ReadFrom(reader);
        }
    }
    protected override void SerializeBody(System.IO.BinaryWriter writer) {
        header = CreateSignature().BuildValueRecord();
        // The header is first written as a placeholder so its offset can be filled in once the
        // section sizes are known.
        long start = writer.BaseStream.Position;
        header.Write(writer);
        if (reference != null) {
            reference.Write(writer);
        }
        if (streamHeader != null) {
            streamHeader.Write(writer);
        }
        if (resources != null) {
            resources.Write(writer);
        }
        if (taggedObjects != null) {
            taggedObjects.Write(writer);
        }
        if (objects != null) {
            objects.Write(writer);
        }
        if (itemTable != null) {
            itemTable.WriteTo(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // Offset is the written span minus 8; for example, 108 bytes from start to end give 100.
        // Rewriting in place requires the header to keep its size and the stream to support
        // seeking.
        header.Offset = end - start - 8L;
        header.Write(writer);
        writer.BaseStream.Position = end;
    }
    public SignedRecord() {
        header = new DrawingRecordHeader();
    }
}
