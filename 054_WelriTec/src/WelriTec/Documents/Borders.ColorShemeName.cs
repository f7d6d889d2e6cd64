// Written from its callers (the docx picture reader DocxXmlReader.2 ReadPicture, a:ln's scheme colour;
// its out renderings TextBoxParser.29, WordXmlImporter.26, DocxXmlParser set it the same way): the theme colour name of the
// outer borders, kept on each side as Border.ColorShemeName, as Color is.
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	public partial class Borders
	{
		/// <summary>
		/// The theme colour the outer borders' colour comes from; setting it sets it on the four outer borders.
		/// </summary>
		internal string ColorShemeName
		{
			get { return Left.ColorShemeName; }
			set
			{
				foreach (Border border in Outer)
				{
					border.ColorShemeName = value;
				}
			}
		}
	}
}
