// Written from its callers: the page renderer FontResolver.CalculateParagraphBounds (paragraph border bounds; twin ParagraphLayouter.5:190
// names it IsInTextBox, twin FontResolver.2.3:146) trims a body paragraph's border at the next column only when the paragraph
// does not stand in a text box. A text box's content stands in the TextBox's body or in its text-box table (TextBoxTable,
// IsTextBox), as the twin 055 DocumentLayoutHelper.IsInTextBox(Table) tests a table through its enclosing cells.
namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// Whether the paragraph stands, at any depth, in a text box.
		/// </summary>
		internal bool IsInTextBox()
		{
			for (WelriTec.DocumentObject owner = Owner; owner != null && !(owner is WelriTec.Section); owner = owner.Owner)
			{
				if (owner is WelriTec.Fields.TextBox || (owner is WelriTec.Table && (owner as WelriTec.Table).IsTextBox))
				{
					return true;
				}
			}
			return false;
		}
	}
}
