// Written from its caller: PackageLoader.ReadWorksheetXml hands the sheet reader the package's
// shared-string reader (RowReader) before ReadElements; WorksheetReader6.ReadSheetElement reads inline-string cells through it
// (extensionReader.ReadSharedStrings) and skips them while it is unset.
internal partial class WorksheetReader6
{
	internal void SetExtensionReader(RowReader reader)
	{
		extensionReader = reader;
	}
}
