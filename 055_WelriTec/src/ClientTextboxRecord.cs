/*
 * Represents an Escher client-textbox record whose body is a single integer textbox id.
 * ReadRecordData and WriteRecordData move that id through BinaryStreamHelper, and Clone returns a
 * memberwise copy.
 */
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class ClientTextboxRecord : EscherRecord
{
    internal int TextboxId
    {
        get
        {
            return this.textboxId;
        }
        set
        {
            this.textboxId = value;
        }
    }

    public ClientTextboxRecord(WelriTec.Document A_0) : base(A_0)
    {
        this.ᜠ().ᜀ(MSOFBT.msofbtClientTextbox);
    }

    protected override void ReadRecordData(Stream A_0)
    {
        this.textboxId = BinaryStreamHelper.ᜁ(A_0);
    }

    protected override void WriteRecordData(Stream A_0)
    {
        BinaryStreamHelper.ᜁ(A_0, this.textboxId);
    }

    internal override EscherRecord Clone()
    {
        // MemberwiseClone is shallow, so textboxId is already copied and bgo ends up sharing this
        // record's reference.
        ClientTextboxRecord clientTextboxRecord = (ClientTextboxRecord)base.MemberwiseClone();
        clientTextboxRecord.bgo = this.bgo;
        return clientTextboxRecord;
    }

    private int textboxId;
}
