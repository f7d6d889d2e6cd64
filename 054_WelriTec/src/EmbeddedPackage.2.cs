/*
 * Reads and writes a binary package record made of an identifier, a key string and a FieldValue
 * body, plus an optional extended block marked by the Signature value. One constructor builds the
 * record from a source string with an empty key and body, and the other parses the stream that an
 * IPackageItem returns. Output goes through the explicit IBinaryRecord2 implementation, which
 * writes fixed header values instead of the ones parsed.
 */
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using System;
using System.IO;
using System.Runtime.CompilerServices;
#pragma warning disable 1591
internal class EmbeddedPackage : IBinaryRecord2
{
    private const int Signature = 1907505652;
    private int headerMagic;
    private int version;
    private byte[] reserved;
    private string extraText;
    private string extendedName;
    private FieldValue extendedBody;
    private string trailingText;
    private System.Guid identifier;
    private readonly string key;
    private readonly FieldValue body;
    internal EmbeddedPackage(string source)
    {
        this.identifier = ImageWriter2.pit(source);
        this.key = "";
        this.body = new FieldValue("");
    }

    internal EmbeddedPackage(IPackageItem item)
    {
        // When aewr returns null, nothing is read and key and body stay null, so the write path
        // substitutes an empty body.
        System.IO.MemoryStream stream = item.aewr(WelriTec.BookmarkStart.b("VR@ JSQIK[E[k ", 9));
        if (stream != null)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
            this.headerMagic = binaryReader.ReadInt32();
            this.version = binaryReader.ReadInt32();
            this.reserved = binaryReader.ReadBytes(4);
            this.identifier = new System.Guid(binaryReader.ReadBytes(16));
            this.key = ImageWriter2.pit(binaryReader);
            this.body = new FieldValue(binaryReader, false);
            this.extraText = ImageWriter2.pit(binaryReader);
            // The extended block is read only when StringHelper.nnn passes for four bytes and the
            // next Int32 equals Signature; otherwise extendedName, extendedBody and trailingText
            // stay null.
            if (StringHelper.nnn(binaryReader, 4) && binaryReader.ReadInt32() == Signature)
            {
                this.extendedName = StringCodec2.ReadUnicodeString(binaryReader);
                this.extendedBody = new FieldValue(binaryReader, true);
                this.trailingText = StringCodec2.ReadUnicodeString(binaryReader);
            }
        }
    }

    void IBinaryRecord2.__n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
        // The three header values here are constants, so headerMagic, version and reserved read
        // from a stream are never written back.
        writer.Write(4294836225u);
        writer.Write(2563);
        writer.Write(4294967295u);
        writer.Write(this.identifier.ToByteArray());
        ImageWriter2.pit(writer, this.key);
        if (this.body != null)
        {
            this.body.Serialize(writer, false);
        }
        else
        {
            new FieldValue("").Serialize(writer, false);
        }
        // An empty string is written where extraText was read, and then the Signature value is
        // followed by three zero Int32 values for the extended part.
        ImageWriter2.pit(writer, "");
        writer.Write(1907505652);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    string IBinaryRecord2.__n5feceb66ffc86f38d952786c()
    {
        return WelriTec.BookmarkStart.b("UEBZ]B", 11);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Key()
    {
        return this.key;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FieldValue Body()
    {
        return this.body;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Guid Identifier()
    {
        return this.identifier;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string TrailingText()
    {
        // Null unless the stream constructor found the extended block.
        return this.trailingText;
    }
}
