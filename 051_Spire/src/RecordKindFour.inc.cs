/*
 * Adds no behavior of its own; construction passes session, code, options and data to BiffRecord.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using System.Runtime.CompilerServices;

internal class RecordKindFour : BiffRecord
{
    public RecordKindFour(DataSourceSession session, ushort code, ushort options, byte[] data) : base(session, code, options, data)
    {
    }
}
