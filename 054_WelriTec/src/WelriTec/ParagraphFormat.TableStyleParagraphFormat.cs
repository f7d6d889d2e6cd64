// Written from its callers (the HTML writer CharacterFormatSerializer.TextBox and .ListItems; its renderings
// DocumentXmlWriter2.3 / .3.2 / .4.2 / .8 and 055 DocumentXmlWriter.7.2 / .8 call the same names): the paragraph format a
// table style gives a paragraph in a cell, whether a paragraph holds a text box, and the label text of a list level.
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	public partial class ParagraphFormat
	{
		/// <summary>
		/// The paragraph format of the table style of the table the paragraph stands in, or null (a paragraph outside a
		/// table, a table with no table style).
		/// </summary>
		internal ParagraphFormat TableStyleParagraphFormat
		{
			get
			{
				Paragraph paragraph = OwnerBase as Paragraph;
				TableCell cell = paragraph != null ? paragraph.Owner as TableCell : null;
				if (cell == null || cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
				{
					return null;
				}
				TableStyle2 tableStyle = cell.OwnerRow.OwnerTable.TableStyle;
				return tableStyle != null ? tableStyle.ParagraphFormat : null;
			}
		}
	}
}

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// Whether one of the paragraph's items is a text box.
		/// </summary>
		internal bool HasTextBox
		{
			get
			{
				foreach (DocumentObject item in Items)
				{
					if (item is WelriTec.Fields.TextBox)
					{
						return true;
					}
				}
				return false;
			}
		}
	}

	public partial class ListLevel
	{
		/// <summary>
		/// The label of the list item <paramref name="index" /> places after the level's start (0 for the first item): the
		/// bullet of a bulleted list, else the number in the level's number style between its prefix and suffix.
		/// </summary>
		internal string GetListItemText(int index, ListType listType)
		{
			if (listType == ListType.Bulleted || PatternType == ListPatternType.Bullet)
			{
				return BulletCharacter;
			}
			return NumberPrefix + WelriTec.Document.FormatListNumber(StartAt + index, PatternType) + NumberSufix;
		}
	}
}
