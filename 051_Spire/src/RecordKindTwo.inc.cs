/*
 * Forwards its session, code, options and raw data to BiffRecord and defines nothing else.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using System.Runtime.CompilerServices;

internal class RecordKindTwo : BiffRecord
{
    public RecordKindTwo(DataSourceSession session, ushort code, ushort options, byte[] data) : base(session, code, options, data)
    {
    }
}
