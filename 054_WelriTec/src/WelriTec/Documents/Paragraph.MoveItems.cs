// Written from their caller (RtfDocumentReader.SplitRangeIntoParagraphs, the field-result split of the RTF reader)
// as the reader's twin renderings of that split call them (054 RtfReader.11, ListFormatter.10,
// DocumentConverter.10).

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// Empties the paragraph of its items (the split takes a copy of the owner paragraph, format and all, and puts the
		/// rest of the text in it alone).
		/// </summary>
		internal void ClearItems()
		{
			Items.Clear();
		}

		/// <summary>
		/// Moves the items of <paramref name="items" /> from <paramref name="index" /> on, in order, to the end of this
		/// paragraph: what followed the split text range goes after the paragraph break with the rest of the text.
		/// <paramref name="field" /> is the field whose result was split (its end mark is among the items moved); the items
		/// keep their field links when they change paragraph in this model, so nothing is done with it here.
		/// </summary>
		internal void MoveItemsFrom(WelriTec.Collections.ParagraphItemCollection items, int index, WelriTec.Fields.Field field)
		{
			while (items.Count > index)
			{
				DocumentObject item = items[index];
				items.RemoveAt(index);
				Items.Add(item);
			}
		}
	}
}
