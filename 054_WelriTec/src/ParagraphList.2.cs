/*
 * An ArrayList whose Paragraph method casts the item at an index, throwing InvalidCastException
 * for non-Paragraph items.
 */
using System.Collections;
using WelriTec.Documents;

internal class ParagraphList : ArrayList
{
	public Paragraph Paragraph(int index)
	{
		return (Paragraph)base[index];
	}
}
