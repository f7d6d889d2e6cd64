using System;

/// <summary>
/// Represents an offset record with its own record type.
/// </summary>
internal class ExtendedRecord : OffsetRecord
{
    #region Overriden methods
    /// <summary>
    /// Checks validity of the record header
    /// </summary>
    protected override void Validate()
    {
        // Wrong size of meta shape record header
        if (Header().Version() != 0 ||
            Header().Length() != 0x0008 ||
            Header().Type() != 0xF017 ||
            Header().Instance() != 0)
        {
            throw new Exception(WMFMessages.InvalidMetaStructure);
        }
    }

    #endregion
}
