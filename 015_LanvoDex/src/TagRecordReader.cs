/*
 * A record whose expected layout is the ValueFilter built by BuildRecord. Its tag decides the
 * padding and whether it is final, and reading checks the stream against a fresh template.
 */
using System;
using System.IO;

internal class TagRecordReader : ContentRecord {
    /// <summary>
    /// Each call builds a new filter, so callers never share one instance.
    /// </summary>
    public static ValueFilter BuildRecord() {
        var a = new ValueFilter();
        a.ResetSecondaryShort(0);
        a.AddPrimaryShort((short) 1960);
        a.AddPrimaryShort((short) 1961);
        a.ResetInt(61471);
        return a;
    }

    public override ValueFilter CreateTemplate() {
        return BuildRecord();
    }

    protected override bool IsFinalTag() {
        return mns().voa() == 1961;
    }

    protected override int GetPadding() {
        return mns().voa() == 1960 ? 17 : 33;
    }

    protected override short GetVersionCode() {
        // Returns 1960 only when both mno() and mnq() are non-null.
        return (mno() != null && mnq() != null) ? (short) 1960 : (short) 1961;
    }

    protected override void ReadFrom(BinaryReader A_0) {
        // A false result from ReadAndMatch stops reading with an exception.
        if (!ValueFilter.ReadAndMatch(BuildRecord(), A_0)) {
           throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
    }
}
