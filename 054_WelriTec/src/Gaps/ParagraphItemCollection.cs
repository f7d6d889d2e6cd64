using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec.Collections
{
	/// <summary>
	/// The items of a paragraph.
	/// </summary>
	public class ParagraphItemCollection : DocumentObjectCollection
	{
		internal ParagraphItemCollection(Paragraph owner)
			: base(owner.Document, owner)
		{
		}

		public new ParagraphBase this[int index]
		{
			get { return (ParagraphBase)base[index]; }
		}

		internal Paragraph OwnerParagraph
		{
			get { return OwnerBase as Paragraph; }
		}
	}
}
