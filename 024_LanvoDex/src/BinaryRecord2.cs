/*
 * Reads a record body as its RecordPayload followed by two bytes that are discarded, and writes
 * the payload followed by BinaryHelper.iqn with zero; the constructor creates the payload, so a
 * read has an object to fill.
 */
using System.IO;

internal partial class BinaryRecord2 : RecordBase
{

    internal RecordPayload Payload()
    {
        return this.payload;
    }

    internal void Payload(RecordPayload A_0)
    {

        {
            this.payload = A_0;
        }
    }

    protected override void ReadBody(System.IO.BinaryReader A_0)
    {

        {
            this.Payload().__n5feceb66ffc86f38d952786c(A_0);
            A_0.ReadBytes(2);
            return;
        }
    }

    protected override void WriteBody(System.IO.BinaryWriter A_0)
    {

        {
            this.Payload().__n06de973bb45531d52cdbd483(A_0);
            BinaryHelper.iqn(A_0, 0);
            return;
        }
    }

    public BinaryRecord2()
    {
        this.payload = new RecordPayload();
    }
}
