// Written from its callers (the docx run-font reader DocxReader.ReadUnderline and writer DocxPackageWriter.WriteDocumentDefaults):
// the theme font names of a run (w:rFonts asciiTheme, hAnsiTheme, eastAsiaTheme, cstheme; ECMA-376 17.3.2.26), kept
// under the keys the writer tests with HasKey before writing each (530, 540, 550, 560).
namespace WelriTec.Formatting
{
	public partial class CharacterFormat
	{
		internal const int AsciiThemeKey = 530;
		internal const int HAnsiThemeKey = 540;
		internal const int EastAsiaThemeKey = 550;
		internal const int CsThemeKey = 560;

		internal string AsciiTheme
		{
			get { return (string)this[AsciiThemeKey]; }
			set { this[AsciiThemeKey] = value; }
		}

		internal string HAnsiTheme
		{
			get { return (string)this[HAnsiThemeKey]; }
			set { this[HAnsiThemeKey] = value; }
		}

		internal string EastAsiaTheme
		{
			get { return (string)this[EastAsiaThemeKey]; }
			set { this[EastAsiaThemeKey] = value; }
		}

		internal string CsTheme
		{
			get { return (string)this[CsThemeKey]; }
			set { this[CsThemeKey] = value; }
		}
	}
}
