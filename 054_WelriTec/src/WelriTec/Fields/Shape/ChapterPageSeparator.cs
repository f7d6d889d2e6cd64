// Written from its callers (the WordML enum converter EnumTextConverter and the WordML section writer
// SectionConverter): the separator between the chapter number and the page number, kept in the section format under key 2020;
// values are cnsPgn of [MS-DOC] sprmSCnsPgn (0 hyphen, 1 period, 2 colon, 3 em dash, 4 en dash).
namespace WelriTec.Fields.Shape
{
	public enum ChapterPageSeparator
	{
		Hyphen = 0,
		Period = 1,
		Colon = 2,
		EmDash = 3,
		EnDash = 4
	}
}
