/*
 * ArrayList of paragraphs, read back through a getter that casts each item to Paragraph.
 */
using System.Collections;
using WelriTec.Documents;

internal class ParagraphList : ArrayList
{
	public Paragraph GetParagraph(int index)
	{
		return (Paragraph)base[index];
	}
}
