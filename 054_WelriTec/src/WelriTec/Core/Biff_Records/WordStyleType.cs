// The style kind of a .doc style (stk of [MS-DOC] StdfBase: 1 paragraph, 2 character, 3 table, 4 numbering), named as the callers name it.
namespace WelriTec.Core.Biff_Records
{
	internal enum WordStyleType
	{
		ParagraphStyle = 1,
		CharacterStyle = 2,
		TableStyle = 3,
		ListStyle = 4
	}
}
