/*
 * Defines a distinct record type over BiffRecord, with only a constructor that forwards session,
 * code, options and data.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

internal class RecordKindThree : BiffRecord
{
    public RecordKindThree(DataSourceSession session, ushort code, ushort options, byte[] data) : base(session, code, options, data)
    {
    }
}
