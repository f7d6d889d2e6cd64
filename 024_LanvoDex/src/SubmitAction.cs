/*
 * Variant of the ExportAction record that uses instance codes 534 and 535 and record type 61467 in
 * place of the base values. Instance 535 marks a record that carries a second UID.
 */
using System;
using System.IO;

#pragma warning disable

internal class SubmitAction : ExportAction
{
    protected override bool HasSecondaryUid()
    {
        return this.GetHeader().GetInstance() == 535;
    }

    public static new RecordHeader3 CreateHeaderTemplate()
    {
        RecordHeader3 template = new RecordHeader3();
        template.SetVersion(0);
        template.AddInstance(534);
        template.AddInstance(535);
        template.SetRecordType(61467);

        return template;
    }

    protected override short GetInstance()
    {
        // 535 is chosen only when both UIDs are set; a secondary UID with no primary one still
        // gives 534.
        if (this.GetPrimaryUid() == null)
            return 534;
        if (this.GetSecondaryUid() != null)
            return 535;
        return 534;
    }

    protected override int GetHeaderSize()
    {
        if (this.GetHeader().GetInstance() != 534)
            return 66;
        return 50;
    }

    protected override void CheckHeader(BinaryReader reader)
    {
        int num2 = 10;
        if (!RecordHeader3.Matches(SubmitAction.CreateHeaderTemplate(), reader))
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", num2));
    }
}
