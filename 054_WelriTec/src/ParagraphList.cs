/*
 * An ArrayList whose GetParagraph casts the element at the given index to Paragraph, and throws if
 * that element is of another type.
 */
using System.Collections;
using System.Reflection;
using WelriTec.Documents;

[DefaultMember("Item")]
internal class ParagraphList : ArrayList
{
	[System.Runtime.CompilerServices.SpecialName]
	public Paragraph GetParagraph(int index)
	{
		return (Paragraph)base[index];
	}

	public ParagraphList()
	{
	}
}
