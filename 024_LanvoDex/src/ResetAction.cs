/*
 * Variant of the ExportAction record that uses instance codes 1346 and 1347 and record type 61468
 * in place of the base values. Instance 1347 marks a record that carries a second UID.
 */
using System;
using System.IO;

#pragma warning disable

internal class ResetAction : ExportAction
{
    public static new RecordHeader3 CreateHeaderTemplate()
    {
        RecordHeader3 template = new RecordHeader3();

        template.SetVersion(0);
        template.AddInstance(1346);
        template.AddInstance(1347);
        template.SetRecordType(61468);

        return template;
    }

    protected override bool HasSecondaryUid()
    {
        return this.GetHeader().GetInstance() == 1347;
    }

    protected override short GetInstance()
    {
        if (this.GetPrimaryUid() == null)
            return 1346;
        if (this.GetSecondaryUid() != null)
            return 1347;
        return 1346;
    }

    protected override int GetHeaderSize()
    {
        // The header size is 50 for instance 1346 and 66 otherwise, the extra 16 bytes matching
        // the second UID.
        if (this.GetHeader().GetInstance() != 1346)
            return 66;
        return 50;
    }

    protected override void CheckHeader(BinaryReader reader)
    {
        int num2 = 3;

        if (!RecordHeader3.Matches(ResetAction.CreateHeaderTemplate(), reader))
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", num2));
    }
}
