/*
 * Reads and writes a binary record kept in an embedded storage's stream. The record holds two
 * integers, four bytes, a 16-byte GUID, a source-name string, a clipboard payload and a further
 * string, optionally followed by a marker and Unicode fields. The storage constructor parses this
 * layout field by field and stops early when the stream is missing, too short or lacks the marker.
 * The identifier constructor builds an instance with an empty name and payload, ready for Write.
 * Write emits fixed header values, the GUID, the name and the payload, then the marker and three
 * zero integers.
 */
using System;
using System.IO;

internal class CompObjStream : IBinaryPersistable
{
    internal CompObjStream(string identifier)
    {
        this.identifier = StreamCopier.ParseGuid(identifier);
        this.sourceName = string.Empty;
        this.content = new ClipboardPayload(string.Empty);
    }

    internal CompObjStream(EmbeddedStorage storage)
    {
        MemoryStream stream = storage.GetStream("");
        if (stream == null)
        {
            // With no stream the fields keep their defaults, so SourceName and Content return null
            // and Identifier is Guid.Empty.
            return;
        }
        BinaryReader reader = new BinaryReader(stream);
        this.reserved1 = reader.ReadInt32();
        this.version = reader.ReadInt32();
        this.reserved2 = reader.ReadBytes(4);
        this.identifier = new Guid(reader.ReadBytes(16));
        this.sourceName = StreamCopier.ReadString(reader);
        this.content = new ClipboardPayload(reader, false);
        this.reservedString = StreamCopier.ReadString(reader);
        // The Unicode section is optional; if fewer than four bytes remain, the record ends after
        // the reserved string.
        if (!CommonHelper.CanReadBytes(reader, 4))
        {
            return;
        }
        if (reader.ReadInt32() != UnicodeMarker)
        {
            return;
        }
        this.unicodeUserType = ReaderHelper.ReadString(reader);
        this.unicodeContent = new ClipboardPayload(reader, true);
        this.payloadLabel = ReaderHelper.ReadString(reader);
    }

    void IBinaryPersistable.Write(BinaryWriter writer)
    {
        writer.Write(0xFFFE0001u);
        writer.Write(0xA03);
        writer.Write(uint.MaxValue);
        writer.Write(this.identifier.ToByteArray());
        StreamCopier.WriteString(writer, this.sourceName);
        // An instance built from a missing stream has null content, so an empty payload is written
        // to keep the layout complete.
        ClipboardPayload payload = this.content ?? new ClipboardPayload(string.Empty);
        payload.Write(writer, false);
        // The reserved string is always written empty, whatever was read.
        StreamCopier.WriteString(writer, string.Empty);
        // The Unicode fields read by the constructor are not written back; three zero integers
        // follow the marker instead.
        writer.Write(UnicodeMarker);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
    }

    string IBinaryPersistable.Name
    {
        get
        {
            return "";
        }
    }

    internal string SourceName
    {
        get
        {
            return this.sourceName;
        }
    }

    internal ClipboardPayload Content
    {
        get
        {
            return this.content;
        }
    }

    internal Guid Identifier
    {
        get
        {
            return this.identifier;
        }
    }

    internal string PayloadLabel
    {
        get
        {
            return this.payloadLabel;
        }
    }

    private const int UnicodeMarker = 1907505652;
    private int reserved1;
    private int version;
    private byte[] reserved2;
    private string reservedString;
    private string unicodeUserType;
    private ClipboardPayload unicodeContent;
    private string payloadLabel;
    private Guid identifier;
    private readonly string sourceName;
    private readonly ClipboardPayload content;
}
