/*
 * Builds ActionRecord instances preset with fixed values, reads from a stream through a fresh one,
 * and returns a value taken from another, while supplying DefaultActionBody as the body.
 */
using System.IO;
using System;
using LanvoDex.Actions;

internal class ActionReader : ActionReaderBase
{
    public static ActionRecord CreateDefaultRecord()
    {
        ActionRecord result = new ActionRecord();
        result.uaf(15);
        result.uad((short)0);
        result.uad(61443);
        return result;
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        ActionRecord record = CreateDefaultRecord();
        // A false result from uac ends the read with an exception; on success the filled record
        // stays local.
        if (!ActionRecord.uac(record, reader)) { throw new Exception(PdfNamedAction.b("fWM[ūĲ墿囻㽽", 4)); }
    }

    protected override ActionValue __na4ecdd704d258aa841bb3f9a()
    {
        // The value comes from a newly built default record, not from anything ReadFrom read.
        return CreateDefaultRecord().uad();
    }

    protected override RecordBase CreateBody()
    {
        return new DefaultActionBody();
    }
}
