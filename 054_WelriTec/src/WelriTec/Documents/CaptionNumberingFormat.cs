// Written from its callers (DocxPackageWriter.WriteNamedRange GetNumberingSwitch, DocxPackageWriter.21 GetCaptionName): the numbering
// of a SEQ field. Nothing fixes the values; fresh distinct ones.
namespace WelriTec.Documents
{
	public enum CaptionNumberingFormat
	{
		Number = 0,
		Roman = 1,
		Alphabetic = 2
	}
}
