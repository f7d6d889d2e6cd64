/*
 * Declares an image data record on RecordTable3 whose load and infill overrides do nothing.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Image data record.
/// </summary>
[RecordType( TBIFFRecord.ImageData )]
internal class ImageDataRecord : RecordTable3
{
	#region Constructors

	public ImageDataRecord() { }

	#endregion

	#region Overrides

	public override void AfterDataLoaded( )
	{
	}
	public override void InfillInternalData( ExcelVersion iVersion )
	{
	}
	#endregion
}
