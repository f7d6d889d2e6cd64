// Written from its caller (DocxPackageWriter.WriteCharacterProperties's w:em writer): the emphasis mark's w:val, the reverse of the docx reader's
// ParseEmphasisMark (DocxReader.ReadCharacterFormat): none, dot, comma, circle, underDot (ECMA-376 ST_Em).
internal partial class DocxPackageWriter
{
	private string ToAttributeValue(WelriTec.Documents.Emphasis value)
	{
		switch (value)
		{
			case WelriTec.Documents.Emphasis.Dot:
				return "dot";
			case WelriTec.Documents.Emphasis.CommaAbove:
				return "comma";
			case WelriTec.Documents.Emphasis.CircleAbove:
				return "circle";
			case WelriTec.Documents.Emphasis.DotBelow:
				return "underDot";
		}
		return "none";
	}
}
