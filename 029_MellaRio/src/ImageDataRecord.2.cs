/*
 * Record type with no fields of its own; both ClearCompute overrides are empty, so calling them
 * does nothing here.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// For internal use only!
/// </summary>
[RecordType(TBIFFRecord.ImageData)]
internal class ImageDataRecord : BiffRecordBase
{
    public override void ClearCompute()
    {

    }

    public override void ClearCompute(ExcelVersion iVersion)
    {

    }

    public ImageDataRecord()
    {
    }
}
