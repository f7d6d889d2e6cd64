// Written from its caller (Comment.Items): a list of paragraph items that belong to other
// paragraphs, the commented range of a comment, which the docx and .doc readers fill and the writers read.
namespace WelriTec.Collections
{
	public partial class ParagraphItemCollection
	{
		internal ParagraphItemCollection(Document doc, bool keepsItemOwners)
			: base(doc)
		{
			KeepsItemOwners = keepsItemOwners;
		}
	}
}
