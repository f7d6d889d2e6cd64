/*
 * Gives a value-type handle onto one record of a Book's hvt array. Every getter and setter reads
 * or writes that shared record, so all copies of a handle see the same changes. Index 0 stands for
 * no node, and Empty holds it. Each record keeps its parent index in hwx, its last child in hwy
 * and its next sibling in hwz. A parent's children form a ring through hwz, so the last child's
 * hwz leads back to the first. Properties live either in the record's name table or in an
 * id-sorted TagEntry array that a key table guards.
 */
using System;
using System.Runtime.CompilerServices;
using RenvoNex.Implementation.IO.Common;

internal struct MimeNode
{
	internal Book Tree;

	private int index;

	internal static readonly MimeNode Empty;

	internal MimeNode(Book tree, int index)
	{
		Tree = tree;
		this.index = index;
	}

	[SpecialName]
	internal int Index()
	{
		return index;
	}

	[SpecialName]
	internal bool IsNull()
	{
		return index == 0;
	}

	[SpecialName]
	internal bool IsNotHidden()
	{
		// Each bit of hwv is tested on its own: 8 is the bit MarkHidden sets, and 1, 2 and 4 back
		// the three checks below.
		return (Tree.hvt[index].hwv & (Book.NodeFlags)8) == 0;
	}

	[SpecialName]
	internal bool IsMultipart()
	{
		return (Tree.hvt[index].hwv & (Book.NodeFlags)1) != 0;
	}

	[SpecialName]
	internal bool IsEncoded()
	{
		return (Tree.hvt[index].hwv & (Book.NodeFlags)2) != 0;
	}

	[SpecialName]
	internal bool IsAttachment()
	{
		return (Tree.hvt[index].hwv & (Book.NodeFlags)4) != 0;
	}

	[SpecialName]
	internal MetaContainerType ContentType()
	{
		return Tree.hvt[index].hwu;
	}

	[SpecialName]
	internal void ContentType(MetaContainerType value)
	{
		Tree.hvt[index].hwu = value;
	}

	[SpecialName]
	internal MetaContainerType MetaType()
	{
		return Tree.hvt[index].hwu;
	}

	[SpecialName]
	internal bool IsText()
	{
		return Tree.hvt[index].hwu == MetaContainerType.Text;
	}

	[SpecialName]
	internal MimeNode Parent()
	{
		if (Tree.hvt[index].hwx != 0)
		{
			return new MimeNode(Tree, Tree.hvt[index].hwx);
		}
		return Empty;
	}

	[SpecialName]
	internal bool IsOnlyChild()
	{
		// A node whose next-sibling link points back at itself is the only member of its ring.
		return Tree.hvt[index].hwz == index;
	}

	[SpecialName]
	internal MimeNode FirstChild()
	{
		Book.NodeRecord[] array = Tree.hvt;
		if (array[index].hwy != 0)
		{
			// The ring closes from the last child to the first, so the first child is the last
			// child's hwz; with ring 4→6→9→4 and hwy 9, this returns 4.
			return new MimeNode(Tree, array[array[index].hwy].hwz);
		}
		return Empty;
	}

	[SpecialName]
	internal MimeNode LastChild()
	{
		Book.NodeRecord[] array = Tree.hvt;
		if (array[index].hwy != 0)
		{
			return new MimeNode(Tree, array[index].hwy);
		}
		return Empty;
	}

	[SpecialName]
	internal MimeNode NextSibling()
	{
		Book.NodeRecord[] array = Tree.hvt;
		if (array[index].hwx == 0)
		{
			return Empty;
		}
		// Stops at the parent's last child, because its hwz would wrap around to the first child.
		if (index == array[array[index].hwx].hwy)
		{
			return Empty;
		}
		return new MimeNode(Tree, array[index].hwz);
	}

	[SpecialName]
	internal MimeNode Next()
	{
		// Walks the ring from the parent's first child to find the sibling just before this node,
		// and gives Empty when this node is first; with children 4, 6, 9 it returns 6 for node 9.
		MimeNode node = Parent().FirstChild();
		if (IsSameNode(this, node))
		{
			return Empty;
		}
		while (IsDifferentNode(node.NextSibling(), this))
		{
			node = node.NextSibling();
		}
		return node;
	}

	[SpecialName]
	internal uint Length()
	{
		return Tree.hvt[index].hxa;
	}

	[SpecialName]
	internal void Length(uint value)
	{
		Tree.hvt[index].hxa = value;
	}

	[SpecialName]
	internal uint Offset()
	{
		return Tree.hvt[index].hxb;
	}

	[SpecialName]
	internal void Offset(uint value)
	{
		Tree.hvt[index].hxb = value;
	}

	[SpecialName]
	internal MetaType Data()
	{
		return Tree.hvt[index].hxc;
	}

	[SpecialName]
	internal void Data(MetaType value)
	{
		Tree.hvt[index].hxc = value;
	}

	[SpecialName]
	internal NameTable Names()
	{
		return Tree.hvt[index].hxd;
	}

	[SpecialName]
	internal void Names(NameTable value)
	{
		Tree.hvt[index].hxd = value;
	}

	[SpecialName]
	internal KeyTable Keys()
	{
		return Tree.hvt[index].hxe;
	}

	[SpecialName]
	internal void Keys(KeyTable value)
	{
		Tree.hvt[index].hxe = value;
	}

	[SpecialName]
	internal TagEntry[] Entries()
	{
		return Tree.hvt[index].hxf;
	}

	[SpecialName]
	internal void Entries(TagEntry[] value)
	{
		Tree.hvt[index].hxf = value;
	}

	[SpecialName]
	internal CellEnumerator GetSiblings()
	{
		return new CellEnumerator(this);
	}

	[SpecialName]
	internal TagEntryEnumerator GetChildren()
	{
		return new TagEntryEnumerator(this);
	}

	internal PropertyValue Find(ushort id)
	{
		// Ids that NameTable.qki accepts are kept in the record's name table, not in the TagEntry
		// array.
		if (NameTable.qki(id))
		{
			return Tree.hvt[index].hxd.qkl(id);
		}
		// The key table is checked before any scan, and Add records there every id it stores in
		// the array.
		if (!Tree.hvt[index].hxe.lty(id))
		{
			return PropertyValue.kkf;
		}
		TagEntry[] entries = Tree.hvt[index].hxf;
		for (int i = 0; i < entries.Length; i++)
		{
			TagEntry entry = entries[i];
			if (entry.Id == id)
			{
				return entry.Value;
			}
			// Entries stay sorted by ascending Id, so the scan can stop at the first larger id.
			if (entry.Id > id)
			{
				break;
			}
		}
		return PropertyValue.kkf;
	}

	internal void Add(ushort id, PropertyValue value)
	{
		if (NameTable.qki(id))
		{
			Tree.hvt[index].hxd.qki(id, value);
			return;
		}
		TagEntry[] entries = Tree.hvt[index].hxf;
		int position = 0;
		if (entries == null)
		{
			Tree.hvt[index].hxf = new TagEntry[1];
			Tree.hvt[index].hxf[0].Assign(id, value);
			Tree.hvt[index].hxe.lua(id);
			return;
		}
		for (; position < entries.Length; position++)
		{
			TagEntry entry = entries[position];
			if (entry.Id == id)
			{
				// An existing id is overwritten in place, and its key-table entry is already
				// there.
				entries[position].Assign(id, value);
				return;
			}
			if (entry.Id > id)
			{
				break;
			}
		}
		// Inserting builds a new array one longer and copies around the gap. With ids 3, 7, 9 and
		// id 5, position is 1, so 3 stays first and 7 and 9 shift up, giving 3, 5, 7, 9.
		TagEntry[] array = new TagEntry[entries.Length + 1];
		if (position != 0)
		{
			System.Array.Copy(entries, 0, array, 0, position);
		}
		if (position != entries.Length)
		{
			System.Array.Copy(entries, position, array, position + 1, entries.Length - position);
		}
		array[position].Assign(id, value);
		Tree.hvt[index].hxf = array;
		Tree.hvt[index].hxe.lua(id);
	}

	internal static void Attach(Book book, int parent, int child)
	{
		// LinkSibling places the child just after the current last child, and setting hwy then
		// makes it the new last child, so Attach appends.
		LinkSibling(book, parent, child);
		book.hvt[parent].hwy = child;
	}

	internal static void LinkSibling(Book book, int parent, int child)
	{
		Book.NodeRecord[] array = book.hvt;
		// The child is spliced between the last and the first child, and hwy is left as it was, so
		// the child becomes the parent's first child.
		if (array[parent].hwy != 0)
		{
			int last = array[parent].hwy;
			array[child].hwz = array[last].hwz;
			array[last].hwz = child;
			array[child].hwx = parent;
		}
		else
		{
			// A lone child forms a one-element ring by pointing at itself; only Attach sets the
			// parent's hwy.
			array[child].hwz = child;
			array[child].hwx = parent;
		}
	}

	internal void AddChild(MimeNode child)
	{
		Attach(Tree, index, child.Index());
	}

	internal void AttachAfter(MimeNode child)
	{
		LinkSibling(Tree, index, child.Index());
	}

	internal void MoveTo(MimeNode node)
	{
		// Splices the given node into the ring right after this node, under the same parent; if
		// this node was last, the given node becomes last.
		Book.NodeRecord[] array = Tree.hvt;
		int other = node.index;
		int parent = array[index].hwx;
		array[other].hwx = parent;
		array[other].hwz = array[index].hwz;
		array[index].hwz = other;
		if (index == array[parent].hwy)
		{
			array[parent].hwy = other;
		}
	}

	internal void Detach()
	{
		Book.NodeRecord[] array = Tree.hvt;
		int parent = array[index].hwx;
		int next = array[index].hwz;
		// A self-linked node is its parent's only child, so clearing hwy leaves the parent with no
		// children.
		if (index == next)
		{
			array[parent].hwy = 0;
		}
		else
		{
			// Otherwise the predecessor is found by walking the ring from the last child and is
			// then linked past this node; if this node was last, its predecessor becomes last.
			int previous = array[parent].hwy;
			while (array[previous].hwz != index)
			{
				previous = array[previous].hwz;
			}
			array[previous].hwz = array[index].hwz;
			if (array[parent].hwy == index)
			{
				array[parent].hwy = previous;
			}
		}
		// Only the parent link is cleared, and the node's own hwz still holds its old next
		// sibling.
		array[index].hwx = 0;
	}

	internal void MarkHidden()
	{
		Tree.hvt[index].hwv |= (Book.NodeFlags)8;
	}

	[SpecialName]
	public static bool IsSameNode(MimeNode first, MimeNode second)
	{
		if (!object.ReferenceEquals(first.Tree, second.Tree))
		{
			return false;
		}
		return first.index == second.index;
	}

	[SpecialName]
	public static bool IsDifferentNode(MimeNode first, MimeNode second)
	{
		if (!object.ReferenceEquals(first.Tree, second.Tree))
		{
			return true;
		}
		return first.index != second.index;
	}

	public override bool Equals(object obj)
	{
		if (!(obj is MimeNode))
		{
			return false;
		}
		MimeNode other = (MimeNode)obj;
		if (!object.ReferenceEquals(Tree, other.Tree))
		{
			return false;
		}
		return index == other.index;
	}

	public override int GetHashCode()
	{
		// Handles that are equal share an index, so hashing the index alone agrees with Equals.
		return index;
	}

	static MimeNode()
	{
		Empty = default(MimeNode);
	}
}
