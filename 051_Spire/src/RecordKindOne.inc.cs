/*
 * A BiffRecord subtype whose constructor only forwards its four arguments to the base.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;

internal class RecordKindOne : BiffRecord
{
    public RecordKindOne(DataSourceSession session, ushort code, ushort options, byte[] data) : base(session, code, options, data)
    {
    }
}
