/*
 * Holds one integer tag set among four fixed values, read and written through BinaryHelper.iqj and
 * iqh in the order 0, tag, 64, 0, 10.
 */
using System;
using System.IO;
#pragma warning disable CS1591
partial class TaggedRecord : RecordBase
{

    internal int Tag
    {
        get { return (this.tagValue); }
        set { this.tagValue = value; }
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // Any fixed value that differs aborts the read with an Exception; a failure after the tag
        // leaves tagValue already set.
        if (BinaryHelper.iqj(reader) != 0)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        this.tagValue = BinaryHelper.iqj(reader);
        if (BinaryHelper.iqj(reader) != 64)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        if (BinaryHelper.iqj(reader) != 0)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        if (BinaryHelper.iqj(reader) != 10)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // Writes the same constants ReadFields checks, so its output passes that check for any
        // tag.
        BinaryHelper.iqh(writer, 0);
        BinaryHelper.iqh(writer, this.tagValue);
        BinaryHelper.iqh(writer, 64);
        BinaryHelper.iqh(writer, 0);
        BinaryHelper.iqh(writer, 10);
    }

}
#pragma warning restore CS1591
