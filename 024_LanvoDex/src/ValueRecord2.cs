/*
 * Wraps one integer between fixed values: ReadBody expects 0, then Value, then 64, 0 and 10
 * through BinaryHelper.hnw, throwing on any mismatch, and WriteBody passes the same five values in
 * that order through hnu.
 */
using System.IO;

internal class ValueRecord2 :
      RecordBase
{
    internal int Value { get; set; }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        int messageId = 4;
        if (BinaryHelper.hnw(reader) != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        // Value is assigned before the last three checks, so a failure there still leaves the new
        // Value in place.
        Value = BinaryHelper.hnw(reader);
        if (BinaryHelper.hnw(reader) != 64)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        if (BinaryHelper.hnw(reader) != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        if (BinaryHelper.hnw(reader) != 10)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hnu(writer, 0);
        BinaryHelper.hnu(writer, Value);
        BinaryHelper.hnu(writer, 64);
        BinaryHelper.hnu(writer, 0);
        BinaryHelper.hnu(writer, 10);
    }

    public ValueRecord2()
    {
    }
}
