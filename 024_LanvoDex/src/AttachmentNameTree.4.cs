/*
 * Wraps a PDF dictionary holding a name tree of attachments and supports two operations. A lookup
 * walks down through intermediate nodes by their limits to a leaf, then binary-searches that
 * leaf's array of alternating keys and values. CopyEntriesFrom flattens another tree's leaf items
 * with CollectEntries, using an explicit stack of LeafCursor frames instead of recursion.
 * AppendEntries then adds those items either to this tree's root leaf or to a new last kid.
 * SetAttachments stores a collection and writes a reference to it into the same dictionary the
 * explicit interface method hands out.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class AttachmentNameTree : IMetadataSource
{
	/// <summary>
	/// Set only through SetAttachments, so GetAttachments returns null until that has been called.
	/// </summary>
	private LanvoDex.Attachments.PdfAttachmentCollection attachments;

	/// <summary>
	/// The parameterless constructor keeps this empty dictionary; the other constructor replaces it
	/// with the caller's.
	/// </summary>
	private PdfDictionary dictionary = new PdfDictionary();

	public AttachmentNameTree()
	{
	}

	/// <summary>
	/// Keeps the caller's dictionary by reference, so later changes made through this object land
	/// in source itself.
	/// </summary>
	public AttachmentNameTree(PdfDictionary source)
	{
		int num = 15;
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		dictionary = source;
	}

	public LanvoDex.Attachments.PdfAttachmentCollection GetAttachments()
	{
		return attachments;
	}

	public void SetAttachments(LanvoDex.Attachments.PdfAttachmentCollection value)
	{
		int num = 11;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		// Passing the instance already held does nothing, so the dictionary entry is not
		// rewritten.
		if (attachments != value)
		{
			attachments = value;
			dictionary.fvj(PdfNamedAction.b("", num), new PdfReferenceHolder(attachments));
		}
	}

	internal PdfDictionary GetEmbeddedFiles()
	{
		IPdfPrimitive primitive = dictionary.fvb(PdfNamedAction.b("", 19));
		// Resolves the entry through PdfObjectConverter.vnw and yields null when the result is not
		// a dictionary.
		return PdfObjectConverter.vnw(primitive) as PdfDictionary;
	}

	/// <summary>
	/// The loop stops in three cases: FindKid returns null because no kid's limits cover name, a
	/// node has been searched as a leaf, or neither check holds. The result stays null unless
	/// SearchNames found the key.
	/// </summary>
	internal IPdfPrimitive LookupNameEntry(PdfDictionary root, PdfFontEncoding name)
	{
		int num = 17;
		bool found = false;
		PdfDictionary node = root;
		IPdfPrimitive result = null;
		while (!found && node != null)
		{
			if (node.fvm(PdfNamedAction.b("", num)))
			{
				node = FindKid(node, name);
			}
			else if (node.fvm(PdfNamedAction.b("", num)))
			{
				result = SearchNames(node, name);
				found = true;
			}
			else
			{
				break;
			}
		}
		return result;
	}

	private IPdfPrimitive SearchNames(PdfDictionary node, PdfFontEncoding name)
	{
		int num = 18;
		PdfArray names = PdfObjectConverter.vnw(node.fvb(PdfNamedAction.b("", num))) as PdfArray;
		// Keys sit at even indices with each value right after its key, so the search runs over
		// pair positions. For example, 6 items give pairs 0 to 2, and pair 1's key is at index 2.
		int pairCount = names.abca() / 2;
		int low = 0;
		int high = pairCount - 1;
		int middle = 0;
		bool found = false;
		while (!found)
		{
			// The midpoint is taken before the bounds test; an unmatched exit leaves a stale
			// middle, but it is unused because found stays false.
			middle = (low + high) / 2;
			if (low > high)
			{
				break;
			}
			PdfFontEncoding key = PdfObjectConverter.vnw(names.abbz(middle * 2)) as PdfFontEncoding;
			int comparison = PdfFontEncoding.hrt(name, key);
			// A positive comparison means name sorts after key, so the lower half is dropped.
			if (comparison > 0)
			{
				low = middle + 1;
			}
			else if (comparison < 0)
			{
				high = middle - 1;
			}
			else
			{
				found = true;
			}
		}
		if (!found)
		{
			return null;
		}
		// The value belonging to pair middle is the item right after its key.
		return PdfObjectConverter.vnw(names.abbz(middle * 2 + 1));
	}

	/// <summary>
	/// Scans the kids in order and returns the first one whose limits include name, or null when
	/// none do.
	/// </summary>
	private PdfDictionary FindKid(PdfDictionary node, PdfFontEncoding name)
	{
		PdfArray kids = PdfObjectConverter.vnw(node.fvb(PdfNamedAction.b("", 11))) as PdfArray;
		PdfDictionary result = null;
		foreach (IPdfPrimitive kid in kids)
		{
			result = PdfObjectConverter.vnw(kid) as PdfDictionary;
			if (IsKeyInLimits(result, name))
			{
				return result;
			}
			result = null;
		}
		return result;
	}

	/// <summary>
	/// This is an inclusive range test that is true when name equals either bound or lies strictly
	/// between them. A missing limits array, or one with fewer than two items, counts as out of
	/// range. For example, limits (b, d) accept b, c and d but not e.
	/// </summary>
	private bool IsKeyInLimits(PdfDictionary node, PdfFontEncoding name)
	{
		int num = 5;
		IPdfPrimitive primitive = node.fvb(PdfNamedAction.b("", num));
		PdfArray limits = primitive as PdfArray;
		if (limits == null || limits.abca() < 2)
		{
			return false;
		}
		// Bounds are cast directly without going through vnw, so a bound that is not a
		// PdfFontEncoding becomes null here.
		PdfFontEncoding lower = limits.abbz(0) as PdfFontEncoding;
		PdfFontEncoding upper = limits.abbz(1) as PdfFontEncoding;
		int lowerComparison = PdfFontEncoding.hrt(lower, name);
		int upperComparison = PdfFontEncoding.hrt(upper, name);
		if (lowerComparison == 0 || upperComparison == 0)
		{
			return true;
		}
		return lowerComparison < 0 && upperComparison > 0;
	}

	IPdfPrimitive IMetadataSource.__n6b86b273ff34fce19d6b804e()
	{
		return dictionary;
	}

	/// <summary>
	/// The source is only read, and its items are appended after any existing ones rather than
	/// merged in sorted order.
	/// </summary>
	internal void CopyEntriesFrom(AttachmentNameTree source)
	{
		List<IPdfPrimitive> list = source.CollectEntries();
		AppendEntries(list);
	}

	private void AppendEntries(List<IPdfPrimitive> entries)
	{
		int num = 2;
		// Nothing is created when the source had no root or no entries.
		if (entries == null || entries.Count <= 0)
		{
			return;
		}
		IPdfPrimitive primitive = dictionary.fvb(PdfNamedAction.b("", num));
		PdfDictionary root = PdfObjectConverter.vnw(primitive) as PdfDictionary;
		// Creates and links a root on first use so the checks below have a node to inspect.
		if (root == null)
		{
			root = new PdfDictionary();
			root.fva(PdfNamedAction.b("", num), new PdfArray());
			dictionary.fva(PdfNamedAction.b("", num), new PdfReferenceHolder(root));
		}
		string lastName = string.Empty;
		PdfDictionary target = null;
		if (root.fvm(PdfNamedAction.b("", num)))
		{
			target = root;
			// Entries go straight into the root leaf; no limits are written because target equals
			// root.
			lastName = GetLastName(target);
		}
		else if (root.fvm(PdfNamedAction.b("", num)))
		{
			// The last existing kid supplies lastName, then a fresh empty node is appended as the
			// new last kid to receive the entries.
			PdfArray kids = PdfObjectConverter.vnw(root.fvb(PdfNamedAction.b("", num))) as PdfArray;
			target = PdfObjectConverter.vnw(kids.abbz(kids.abca() - 1)) as PdfDictionary;
			lastName = GetLastName(target);
			target = new PdfDictionary();
			target.fva(PdfNamedAction.b("", num), new PdfArray());
			kids.Add(new PdfReferenceHolder(target));
		}
		// Limits are written only when entries go into a new kid rather than into the root.
		AppendNames(lastName, target, entries, target != root);
	}

	/// <summary>
	/// Prefers the upper bound from the node's limits. Otherwise it falls back to the last key in
	/// the names array, the second-to-last item. It returns an empty string when neither exists or
	/// that array has fewer than two items.
	/// </summary>
	private string GetLastName(PdfDictionary node)
	{
		int num = 5;
		PdfArray limits = PdfObjectConverter.vnw(node.fvb(PdfNamedAction.b("", num))) as PdfArray;
		PdfFontEncoding last = null;
		if (limits != null)
		{
			last = PdfObjectConverter.vnw(limits.abbz(1)) as PdfFontEncoding;
		}
		string result = string.Empty;
		if (last != null)
		{
			return last.hrp();
		}
		if (node.fvm(PdfNamedAction.b("", num)))
		{
			PdfArray names = PdfObjectConverter.vnw(node.fvb(PdfNamedAction.b("", num))) as PdfArray;
			if (names.abca() > 1)
			{
				last = PdfObjectConverter.vnw(names.abbz(names.abca() - 2)) as PdfFontEncoding;
				result = last.hrp();
			}
		}
		return result;
	}

	/// <summary>
	/// Appends the entries in their given order. The new limits are not taken from the appended
	/// keys; each is lastName followed by a number formatted by ToString. With 4 entries, the upper
	/// bound uses count 4 and the lower bound uses first, 0.
	/// </summary>
	private void AppendNames(string lastName, PdfDictionary node, List<IPdfPrimitive> entries, bool updateLimits)
	{
		int num = 8;
		PdfArray names = PdfObjectConverter.vnw(node.fvb(PdfNamedAction.b("", num))) as PdfArray;
		int count = entries.Count;
		int first = 0;
		for (int i = 0; i < count; i++)
		{
			names.Add(entries[i]);
		}
		if (updateLimits)
		{
			PdfFontEncoding upper = new PdfFontEncoding(lastName + count.ToString(PdfNamedAction.b("", num)));
			PdfFontEncoding lower = new PdfFontEncoding(lastName + first.ToString(PdfNamedAction.b("", num)));
			PdfArray limits = new PdfArray();
			node.fva(PdfNamedAction.b("", num), limits);
			limits.Add(lower);
			limits.Add(upper);
		}
	}

	/// <summary>
	/// Returns null rather than an empty list when there is no root or the checked entry is absent;
	/// AppendEntries treats null as nothing to copy.
	/// </summary>
	private List<IPdfPrimitive> CollectEntries()
	{
		int num = 10;
		IPdfPrimitive primitive = dictionary.fvb(PdfNamedAction.b("", num));
		PdfDictionary root = PdfObjectConverter.vnw(primitive) as PdfDictionary;
		List<IPdfPrimitive> entries = null;
		if (root == null || !dictionary.fvm(PdfNamedAction.b("", num)))
		{
			return entries;
		}
		entries = new List<IPdfPrimitive>();
		Stack<LeafCursor> stack = new Stack<LeafCursor>();
		PdfDictionary node = root;
		// The starting frame has no Children and a Count of 1, so the first pass inspects the root
		// itself.
		LeafCursor cursor = new LeafCursor(0, 1);
		// The walk repeats while saved frames remain on the stack, so a root that is a leaf is
		// handled in a single pass.
		do
		{
			for (; cursor.Index < cursor.Count; cursor.Index++)
			{
				if (cursor.Children != null)
				{
					node = PdfObjectConverter.vnw(cursor.Children.abbz(cursor.Index)) as PdfDictionary;
				}
				if (node.fvm(PdfNamedAction.b("", num)))
				{
					// Saves the current frame with Index still on this node; the increment after
					// the pop moves past it once its kids are done.
					stack.Push(cursor);
					cursor = new LeafCursor(node);
					break;
				}
				if (node.fvm(PdfNamedAction.b("", num)))
				{
					CollectLeafEntries(node, entries);
				}
			}
			// When a frame is exhausted, the walk resumes the parent frame at its next child.
			if (cursor.Index >= cursor.Count && stack.Count > 0)
			{
				cursor = stack.Pop();
				cursor.Index++;
			}
		}
		while (stack.Count > 0);
		return entries;
	}

	/// <summary>
	/// Copies every item of the leaf's array, keys and values alike, so the flat list keeps
	/// alternating pairs in array order.
	/// </summary>
	private void CollectLeafEntries(PdfDictionary node, List<IPdfPrimitive> entries)
	{
		int num = 5;
		IPdfPrimitive primitive = node.fvb(PdfNamedAction.b("", num));
		PdfArray names = PdfObjectConverter.vnw(primitive) as PdfArray;
		int count = names.abca();
		for (int i = 0; i < count; i++)
		{
			entries.Add(names.abbz(i));
		}
	}

	/// <summary>
	/// An iteration frame for CollectEntries in which Children is the kids array and Index the next
	/// position to visit. The (index, count) form has no Children and stands for the root alone.
	/// </summary>
	private class LeafCursor
	{
		public PdfDictionary Node;

		public int Index;

		public int Count;

		public PdfArray Children;

		public LeafCursor(PdfDictionary node)
		{
			int num = 1;
			if (node == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", num));
			}
			Node = node;
			IPdfPrimitive primitive = node.fvb(PdfNamedAction.b("", num));
			Children = PdfObjectConverter.vnw(primitive) as PdfArray;
			// Count comes from the resolved kids array, so the node must carry an entry that
			// resolves to an array.
			Count = Children.abca();
		}

		public LeafCursor(int index, int count)
		{
			Index = index;
			Count = count;
		}
	}
}
