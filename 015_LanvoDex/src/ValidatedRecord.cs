/*
 * Describes a content record whose template accepts either of the levels 1760 or 1761. Level 1761
 * marks the record and uses padding 33, while any other level uses padding 17. The version code
 * written is 1761 only when both mno() and mnq() are non-null. Reading throws if the stream does
 * not match the template.
 */
using System;
using System.IO;

internal class ValidatedRecord : ContentRecord
{
    public static ValueFilter CreateDefaultEntry()
    {
        ValueFilter a = new ValueFilter();
        // AddPrimaryShort is called twice, so the template accepts both values rather than
        // replacing one with the other.
        a.ResetSecondaryShort(0); a.AddPrimaryShort((short)1760); a.AddPrimaryShort((short)1761); a.ResetInt(61470);
        return a;
    }
    public override ValueFilter CreateTemplate()
    {
        return CreateDefaultEntry();
    }
    protected override bool IsMarkerSet()
    {
        return mns().Level == 1761;
    }
    protected override int GetPadding()
    {
        int a;
        if (mns().Level == 1760) { a = 17; }
        else { a = 33; }
        return a;
    }
    protected override short GetVersionCode()
    {
        short code;
        if (mno() != null && mnq() != null) { code = 1761; }
        else { code = 1760; }
        return code;
    }
    protected override void ValidateRead(System.IO.BinaryReader reader)
    {
        int key = 19;
        if (!ValueFilter.ReadAndMatch(CreateDefaultEntry(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }
    public ValidatedRecord()
    {
    }
}
