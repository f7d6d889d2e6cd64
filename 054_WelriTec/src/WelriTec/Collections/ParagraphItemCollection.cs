using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec.Collections
{
	/// <summary>
	/// The items of a paragraph.
	/// </summary>
	public partial class ParagraphItemCollection : DocumentObjectCollection
	{
		internal ParagraphItemCollection(Paragraph owner)
			: base(owner.Document, owner)
		{
		}

		/// <summary>
		/// A holder of paragraph items that belongs to no paragraph (the RTF reader parks a paragraph's items in one
		/// while it starts the paragraph anew).
		/// </summary>
		internal ParagraphItemCollection(Document doc)
			: base(doc)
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

		/// <summary>
		/// Moves every item, in order, to the end of <paramref name="target" />.
		/// </summary>
		internal void MoveItemsTo(ParagraphItemCollection target)
		{
			while (Count > 0)
			{
				DocumentObject item = base[0];
				RemoveAt(0);
				target.Add(item);
			}
		}
	}
}
