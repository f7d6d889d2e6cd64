/*
 * Keeps a PDF dictionary that holds an attachment collection under /Attachments and a name tree
 * under /Names, and hands that dictionary out through IBrushProvider.GetBrush. Lookups walk down
 * from the /Names root through /Kids nodes, using their /Limits, to a leaf. At the leaf they
 * binary-search its flat key/value /Names array. MergeFrom flattens another tree into a list of
 * array items with an explicit-stack walk, then appends them to one leaf of this tree. Both walks
 * compare nodes by reference so that cyclic /Kids links cannot loop forever.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Widget;

internal class PdfAttachmentTree : IBrushProvider
{
	/// <summary>
	/// Null until SetAttachments is called; the getter then returns whatever instance was last set.
	/// </summary>
	private PdfAttachmentCollection attachments;

	/// <summary>
	/// Starts empty unless a dictionary is passed in, and every change made here lands in it.
	/// </summary>
	private PdfDictionary dictionary = new PdfDictionary();

	public PdfAttachmentTree()
	{
	}

	public PdfAttachmentTree(PdfDictionary dictionary)
	{
		if (dictionary == null)
		{
			throw new ArgumentNullException("dictionary");
		}
		this.dictionary = dictionary;
	}

	public PdfAttachmentCollection GetAttachments()
	{
		return this.attachments;
	}

	public void SetAttachments(PdfAttachmentCollection value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		// Setting the same instance again is a no-op, so /Attachments is only rewritten when the
		// reference changes.
		if (this.attachments != value)
		{
			this.attachments = value;
			this.dictionary.SetValue("/Attachments", new IndirectReference(this.attachments));
		}
	}

	internal PdfDictionary GetNameTreeRoot()
	{
		PdfObject root = this.dictionary.kiu("/Names");
		return (ObjectResolver.aibd(root) as PdfDictionary);
	}

	/// <summary>
	/// Returns null when no kid's /Limits covers the name, when a node has neither /Kids nor
	/// /Names, or when a node repeats.
	/// </summary>
	internal PdfObject LookupNameEntry(PdfDictionary root, PdfString name)
	{
		bool found = false;
		PdfDictionary node = root;
		PdfObject result = null;
		List<PdfDictionary> visited = new List<PdfDictionary>();
		while (!found && (node != null))
		{
			// Reference-based check, so a /Kids entry that leads back to a visited node ends the
			// search instead of looping.
			if (ContainsNode(visited, node))
			{
				break;
			}
			visited.Add(node);
			if (node.ContainsKey2("/Kids"))
			{
				node = this.FindChild(node, name);
			}
			else if (node.ContainsKey2("/Names"))
			{
				result = this.FindInNames(node, name);
				found = true;
			}
			else
			{
				break;
			}
		}
		return result;
	}

	private static bool ContainsNode(IEnumerable<PdfDictionary> nodes, PdfDictionary node)
	{
		foreach (PdfDictionary item in nodes)
		{
			if (object.ReferenceEquals(item, node))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// /Names alternates key and value, so 6 items give pairCount 3 with keys at 0, 2, 4, and
	/// integer division ignores an odd trailing item; the search assumes keys are ordered as
	/// PdfString.mqs ranks them.
	/// </summary>
	private PdfObject FindInNames(PdfDictionary node, PdfString name)
	{
		PdfArray names = ObjectResolver.aibd(node.kiu("/Names")) as PdfArray;
		int pairCount = names.apoi() / 2;
		int low = 0;
		int high = pairCount - 1;
		int middle = 0;
		bool found = false;
		while (!found)
		{
			if (low > high)
			{
				break;
			}
			// With low 0 and high 2, middle is 1, so the key at index 2 is compared and its value
			// sits at index 3.
			middle = (low + high) / 2;
			PdfString key = ObjectResolver.aibd(names.apoh(middle * 2)) as PdfString;
			int comparison = PdfString.mqs(name, key);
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
		PdfObject result = null;
		if (found)
		{
			result = ObjectResolver.aibd(names.apoh((middle * 2) + 1));
		}
		return result;
	}

	private PdfDictionary FindChild(PdfDictionary node, PdfString name)
	{
		PdfArray kids = ObjectResolver.aibd(node.kiu("/Kids")) as PdfArray;
		PdfDictionary child = null;
		// Returns the first kid whose /Limits match, in array order.
		foreach (PdfObject kid in kids)
		{
			child = ObjectResolver.aibd(kid) as PdfDictionary;
			if (this.IsInLimits(child, name))
			{
				break;
			}
			child = null;
		}
		return child;
	}

	/// <summary>
	/// A node without a /Limits array of at least two items never matches, so such kids are skipped
	/// by FindChild.
	/// </summary>
	private bool IsInLimits(PdfDictionary node, PdfString name)
	{
		PdfObject limitsObject = node.kiu("/Limits");
		PdfArray limits = limitsObject as PdfArray;
		bool flag = false;
		if ((limits != null) && (limits.apoi() >= 2))
		{
			PdfObject item = limits.apoh(0);
			PdfString lower = item as PdfString;
			item = limits.apoh(1);
			PdfString upper = item as PdfString;
			int num = PdfString.mqs(lower, name);
			int num2 = PdfString.mqs(upper, name);
			if ((num == 0) || (num2 == 0) || ((num < 0) && (num2 > 0)))
			{
				flag = true;
			}
		}
		return flag;
	}

	PdfObject IBrushProvider.GetBrush()
	{
		return this.dictionary;
	}

	internal void MergeFrom(PdfAttachmentTree tree)
	{
		List<PdfObject> entries = tree.CollectEntries();
		this.AddEntries(entries);
	}

	private void AddEntries(List<PdfObject> entries)
	{
		// Null or empty input changes nothing and creates no /Names root.
		if ((entries != null) && (entries.Count > 0))
		{
			PdfObject rootObject = this.dictionary.kiu("/Names");
			PdfDictionary root = ObjectResolver.aibd(rootObject) as PdfDictionary;
			if (root == null)
			{
				// A fresh root is itself a leaf with an empty /Names array, so the branch below
				// appends to it directly.
				root = new PdfDictionary();
				root.SetValue2("/Names", new PdfArray());
				this.dictionary.SetValue2("/Names", new IndirectReference(root));
			}
			string lastKey = string.Empty;
			PdfDictionary leaf = null;
			if (root.ContainsKey2("/Names"))
			{
				// Appending to the root leaf passes setLimits false, so no /Limits is written on
				// the root.
				leaf = root;
				lastKey = this.GetLastKey(leaf);
			}
			else if (root.ContainsKey2("/Kids"))
			{
				PdfArray kids = ObjectResolver.aibd(root.kiu("/Kids")) as PdfArray;
				// The last existing kid's last key becomes the prefix, and a new empty leaf
				// becomes the new last kid that receives every entry.
				leaf = ObjectResolver.aibd(kids.apoh(kids.apoi() - 1)) as PdfDictionary;
				lastKey = this.GetLastKey(leaf);
				leaf = new PdfDictionary();
				leaf.SetValue2("/Names", new PdfArray());
				kids.Add(new IndirectReference(leaf));
			}
			this.AppendEntries(lastKey, leaf, entries, leaf != root);
		}
	}

	/// <summary>
	/// Prefers the upper bound in /Limits; otherwise takes the key of the last pair, at index
	/// length-2 (index 4 of 6), and returns an empty string when neither exists.
	/// </summary>
	private string GetLastKey(PdfDictionary node)
	{
		string lastKey = string.Empty;
		PdfArray limits = ObjectResolver.aibd(node.kiu("/Limits")) as PdfArray;
		PdfString key = null;
		if (limits != null)
		{
			key = ObjectResolver.aibd(limits.apoh(1)) as PdfString;
		}
		if (key != null)
		{
			lastKey = key.mqm();
		}
		else if (node.ContainsKey2("/Names"))
		{
			PdfArray names = ObjectResolver.aibd(node.kiu("/Names")) as PdfArray;
			if (names.apoi() > 1)
			{
				key = ObjectResolver.aibd(names.apoh(names.apoi() - 2)) as PdfString;
				lastKey = key.mqm();
			}
		}
		return lastKey;
	}

	private void AppendEntries(string prefix, PdfDictionary leaf, List<PdfObject> entries, bool setLimits)
	{
		PdfArray names = ObjectResolver.aibd(leaf.kiu("/Names")) as PdfArray;
		int count = entries.Count;
		int first = 0;
		for (int i = 0; i < entries.Count; i++)
		{
			names.Add(entries[i]);
		}
		if (setLimits)
		{
			// Limits come from the item count, not the pair count: prefix "k" with 4 items gives
			// ["k0", "k4"].
			PdfString upper = new PdfString(prefix + count.ToString());
			PdfString lower = new PdfString(prefix + first.ToString());
			PdfArray limits = new PdfArray();
			leaf.SetValue2("/Limits", limits);
			limits.Add(lower);
			limits.Add(upper);
		}
	}

	/// <summary>
	/// Returns null when this tree has no /Names root; otherwise leaf items in depth-first,
	/// kid-array order.
	/// </summary>
	private List<PdfObject> CollectEntries()
	{
		List<PdfObject> entries = null;
		PdfObject rootObject = this.dictionary.kiu("/Names");
		PdfDictionary root = ObjectResolver.aibd(rootObject) as PdfDictionary;
		if ((root != null) && this.dictionary.ContainsKey2("/Names"))
		{
			entries = new List<PdfObject>();
			Stack<NameTreeCursor> stack = new Stack<NameTreeCursor>();
			PdfDictionary node = root;
			// This cursor has no kids array, so its single step uses the root itself.
			NameTreeCursor cursor = new NameTreeCursor(0, 1);
			while (true)
			{
				if (cursor.index >= cursor.count)
				{
					if (stack.Count <= 0)
					{
						break;
					}
					// After a child node is exhausted, the parent resumes at its next kid.
					cursor = stack.Pop();
					cursor.index++;
					continue;
				}
				if (cursor.kids != null)
				{
					node = ObjectResolver.aibd(cursor.kids.apoh(cursor.index)) as PdfDictionary;
				}
				if (node.ContainsKey2("/Kids"))
				{
					// Skipping the current node or any ancestor on the stack prevents endless
					// descent through cyclic /Kids.
					if (object.ReferenceEquals(cursor.node, node) || this.IsOnPath(stack, node))
					{
						cursor.index++;
						continue;
					}
					// The parent cursor is pushed with its index unchanged and advanced only when
					// popped.
					stack.Push(cursor);
					cursor = new NameTreeCursor(node);
				}
				else
				{
					if (node.ContainsKey2("/Names"))
					{
						this.CollectNames(node, entries);
					}
					cursor.index++;
				}
			}
		}
		return entries;
	}

	private bool IsOnPath(Stack<NameTreeCursor> stack, PdfDictionary node)
	{
		foreach (NameTreeCursor item in stack)
		{
			if (object.ReferenceEquals(item.node, node))
			{
				return true;
			}
		}
		return false;
	}

	private void CollectNames(PdfDictionary node, List<PdfObject> entries)
	{
		string key = "/Names";
		PdfArray names = ObjectResolver.aibd(node.kiu(key)) as PdfArray;
		int num = 0;
		int num2 = names.apoi();
		while (num < num2)
		{
			entries.Add(names.apoh(num));
			num++;
		}
	}

	/// <summary>
	/// Position within one node's /Kids array; node and kids stay null for the starting cursor.
	/// </summary>
	private class NameTreeCursor
	{
		public PdfDictionary node;
		public int index;
		public int count;
		public PdfArray kids;

		public NameTreeCursor(PdfDictionary node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			this.node = node;
			PdfObject kidsObject = node.kiu("/Kids");
			this.kids = ObjectResolver.aibd(kidsObject) as PdfArray;
			// Built only for nodes that contain /Kids.
			this.count = this.kids.apoi();
		}

		public NameTreeCursor(int index, int count)
		{
			this.index = index;
			this.count = count;
		}
	}
}
