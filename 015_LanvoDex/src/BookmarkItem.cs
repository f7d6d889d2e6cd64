/*
 * Represents one node of a titled tree whose children form a doubly linked list, built up through
 * AppendChild. WriteTo writes the node's own object, which refers to its parent, its siblings and
 * its first and last child by key. It then writes each child in order, so the whole tree is
 * written depth first.
 */
using LanvoDex.Actions;

internal class BookmarkItem : NamedResource
{
	internal string Title;

	internal int Index;

	internal AnnotationPoint Destination;

	internal BookmarkItem Parent;

	internal BookmarkItem Previous;

	internal BookmarkItem Next;

	internal BookmarkItem FirstChild;

	internal BookmarkItem LastChild;

	internal bool IsOpen;

	internal BookmarkItem(RenderContext context, string title, int index, AnnotationPoint destination, bool isOpen)
		: base(context)
	{
		Title = title;
		Index = index;
		Destination = destination;
		IsOpen = isOpen;
	}

	public override void WriteTo(XrefWriter writer)
	{
		writer.RecordObject(this);
		writer.WriteStartObject();
		writer.WriteUnicodeString(PdfNamedAction.b("", 13), Title);
		// Parent is dereferenced without a check, so only nodes that were attached through
		// AppendChild can be written.
		writer.WriteNamedValue(PdfNamedAction.b("", 13), Parent.Key());
		if (Previous != null)
		{
			writer.WriteNamedValue(PdfNamedAction.b("", 13), Previous.Key());
		}
		if (Next != null)
		{
			writer.WriteNamedValue(PdfNamedAction.b("", 13), Next.Key());
		}
		if (FirstChild != null)
		{
			writer.WriteNamedValue(PdfNamedAction.b("", 13), FirstChild.Key());
		}
		if (LastChild != null)
		{
			writer.WriteNamedValue(PdfNamedAction.b("", 13), LastChild.Key());
		}
		if (FirstChild != null)
		{
			// This is written only for nodes with children. CountChildren counts direct children
			// only and negates the total when the node is closed, so three children of a closed
			// node give -3.
			int count = CountChildren();
			writer.WriteNamedInt(PdfNamedAction.b("", 13), count);
		}
		writer.WriteRaw(PdfNamedAction.b("", 13));
		Destination.WriteMarker(writer);
		writer.WriteEndObject();
		writer.WriteEnd();
		for (BookmarkItem child = FirstChild; child != null; child = child.Next)
		{
			child.WriteTo(writer);
		}
	}

	/// <summary>
	/// New nodes are only ever added after the current last child, so sibling order is insertion
	/// order.
	/// </summary>
	internal void AppendChild(BookmarkItem child)
	{
		if (FirstChild == null)
		{
			FirstChild = child;
		}
		else
		{
			LastChild.Next = child;
			child.Previous = LastChild;
		}
		LastChild = child;
		child.Parent = this;
	}

	private int CountChildren()
	{
		int count = 0;
		for (BookmarkItem child = FirstChild; child != null; child = child.Next)
		{
			count++;
		}
		if (IsOpen)
		{
			return count;
		}
		return -count;
	}
}
