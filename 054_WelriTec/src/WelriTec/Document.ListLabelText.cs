// Written from its callers (the HTML writer CharacterFormatSerializer.ListItems, lines 96 and 143): the label
// text of a list paragraph. The other HTML writer rendering (DocumentXmlWriter.8 / .4.2) calls the same three-argument
// method bjp / bjm for its bullet text; the work is Document.GetListText.
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// The label of the list paragraph at <paramref name="listLevel" />, in the language of the paragraph mark.
		/// </summary>
		internal string awo(Paragraph paragraph, ListFormat listFormat, ListLevel listLevel)
		{
			return GetListText(paragraph, listFormat, listLevel, (LocaleIDs)paragraph.BreakCharacterFormat.LocaleIdASCII);
		}
	}
}
