/*
 * Wraps a record's session, code, options and raw data, adding nothing to BiffRecord.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using MellaRio.File;

internal class RecordKindFive : BiffRecord
{
    public RecordKindFive(DataSourceSession session, ushort code, ushort options, byte[] data) : base(session, code, options, data)
    {
    }
}
