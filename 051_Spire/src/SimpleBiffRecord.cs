/*
 * Concrete record that adds nothing to the base; it passes the owner, type, size and payload
 * straight through.
 */
using Spire.DataExport.Common;

internal
class
SimpleBiffRecord
    : BiffRecord
{
    #region Constructors (1)

    public
    SimpleBiffRecord(
        DataSourceSession
        owner,
        ushort
        recordType,
        ushort
        size,
        byte[]
        data
        )
    : base(owner, recordType, size, data)
    {

    }

    #endregion Constructors
}
