// Written from its callers (ParagraphProperties2, SprmWriter.2, spr2157): paragraph/row justification, MS-DOC sprmPJc80/sprmPJc operand values.
namespace WelriTec.Core.Biff_Records
{
	internal enum ParagraphJustify
	{
		Left = 0,
		Center = 1,
		Right = 2,
		LeftAndRight = 3,
		Distribute = 4
	}
}
