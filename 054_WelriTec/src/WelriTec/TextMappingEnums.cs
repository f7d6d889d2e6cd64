// Enums EnumTextMappings parses and formats (held by no folder): combined-character brackets, hyphenation rule and
// character category. Members are the ones the code names; CombineBrackets and HyphenRule are mapped only to and from
// their text names, so their numbers follow the order the code lists them in.
namespace WelriTec
{
	/// <summary>Brackets around combined characters (two lines in one).</summary>
	internal enum CombineBrackets
	{
		None = 0,
		Round = 1,
		Square = 2,
		Angle = 3,
		Curly = 4
	}

	/// <summary>How a word changes where it is hyphenated.</summary>
	internal enum HyphenRule
	{
		None = 0,
		Normal = 1,
		AddBefore = 2,
		ChangeBefore = 3,
		DeleteBefore = 4,
		ChangeAfter = 5,
		DeleteAndChange = 6
	}

	/// <summary>
	/// Script category of a run, which picks the run's font (ascii/hAnsi, East Asian, complex script). The numbers are
	/// those of the code's unnamed renderings of this enum (OpacityKind, Alignment3: 0, 1, 2, 255; East Asian runs are
	/// value 1 there) and of the .doc font hint (sprmCIdctHint: default, eastAsia, cs; 0xFF none).
	/// </summary>
	public enum CharacterCategory
	{
		Ascii = 0,
		FarEast = 1,
		ComplexScript = 2,
		Other = 255
	}
}
