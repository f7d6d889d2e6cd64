// ParagraphItemCollection.RemoveInternal / RemoveAtInternal: written from their callers (the docx
// reader's field end DocxReader.ProcessFields, which swaps an unknown field for the field its code names): take an item out of the
// list without the field clean-up a removal of a field would do; in this model Remove does none, so they are its removals.
namespace WelriTec.Collections
{
	public partial class ParagraphItemCollection
	{
		internal void RemoveInternal(DocumentObject item)
		{
			Remove(item);
		}

		internal void RemoveAtInternal(int index)
		{
			RemoveAt(index);
		}
	}
}
