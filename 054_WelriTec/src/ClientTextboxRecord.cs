/*
 * Escher client textbox record whose whole body is one 32-bit text id. The two ᜀ overrides read
 * and write exactly those four bytes, and TextId exposes the value.
 */
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class ClientTextboxRecord : sprᯋ
{
    internal ClientTextboxRecord() : base(EscherRecordType.ClientTextbox, 0)
    {
    }

    protected override void ᜀ(BinaryReader reader)
    {
        this.textId = reader.ReadInt32();
    }

    protected override void ᜀ(BinaryWriter writer)
    {
        writer.Write(this.textId);
    }

    internal int TextId
    {
        get
        {
            return this.textId;
        }
        set
        {
            this.textId = value;
        }
    }

    private int textId;
}
