/*
 * Looks up and merges name-to-object entries held in a PDF name tree rooted at the wrapped
 * dictionary. Lookup walks down from a root node: it picks the kid whose limits cover the name,
 * then binary-searches the flat key/value array of the leaf it reaches. Merging flattens another
 * tree's leaves depth-first through an explicit stack of NodeCursor frames. It then appends those
 * pairs either to this tree's root leaf or to a fresh leaf added after the last existing kid.
 * Every child object is passed through PdfFileWriter.ResolveObject before it is used, so indirect
 * references are followed.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class AttachmentNameTree : IDestination
{
	/// <summary>
	/// Set only through SetAttachments, which also writes a reference to it into the dictionary.
	/// </summary>
	private LanvoDex.Attachments.PdfAttachmentCollection attachments;

	/// <summary>
	/// Every read and write of tree entries goes through this dictionary; the parameterless
	/// constructor starts it empty.
	/// </summary>
	private PdfDictionary dictionary = new PdfDictionary();

	public AttachmentNameTree()
	{
	}

	/// <summary>
	/// Throws on null so that later member calls on the dictionary always have an object.
	/// </summary>
	public AttachmentNameTree(PdfDictionary dictionary)
	{
		int key = 16;
		if (dictionary == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		this.dictionary = dictionary;
	}

	public LanvoDex.Attachments.PdfAttachmentCollection GetAttachments()
	{
		return this.attachments;
	}

	/// <summary>
	/// Null is rejected, and setting the same collection again returns early, so the dictionary
	/// entry is rewritten only when the value changes.
	/// </summary>
	public void SetAttachments(LanvoDex.Attachments.PdfAttachmentCollection value)
	{
		int key = 10;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		if (this.attachments == value)
		{
			return;
		}
		this.attachments = value;
		this.dictionary.jer(PdfNamedAction.b(string.Empty, key), new PdfReference(this.attachments));
	}

	/// <summary>
	/// The as-cast returns null when the entry is absent or resolves to something other than a
	/// dictionary.
	/// </summary>
	internal PdfDictionary GetNamesDictionary()
	{
		return PdfFileWriter.ResolveObject(this.dictionary.jej(PdfNamedAction.b(string.Empty, 11))) as PdfDictionary;
	}

	/// <summary>
	/// Returns the value paired with name, or null when the walk ends at a node with neither entry
	/// or no kid covers the name.
	/// </summary>
	internal PdfObject LookupEntry(PdfDictionary root, PdfString name)
	{
		bool found = false;
		PdfDictionary node = root;
		PdfObject result = null;
		int key = 6;
		while (!found && node != null)
		{
			if (node.jeu(PdfNamedAction.b(string.Empty, key)))
			{
				// FindKid returns null when no kid's limits hold the name, which ends the loop
				// with result still null.
				node = this.FindKid(node, name);
			}
			else if (node.jeu(PdfNamedAction.b(string.Empty, key)))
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

	/// <summary>
	/// Expects the array to alternate key, value and the keys to be sorted by PdfString.ljo; for
	/// example, 6 elements give 3 pairs, so middle 1 reads the key at index 2 and the value at
	/// index 3.
	/// </summary>
	private PdfObject FindInNames(PdfDictionary node, PdfString name)
	{
		PdfArray names = PdfFileWriter.ResolveObject(node.jej(PdfNamedAction.b(string.Empty, 7))) as PdfArray;
		int count = names.akrx() / 2;
		int low = 0;
		int high = count - 1;
		int middle = 0;
		bool found = false;
		while (low <= high)
		{
			middle = (low + high) / 2;
			PdfString current = PdfFileWriter.ResolveObject(names.akrw(middle * 2)) as PdfString;
			int compare = PdfString.ljo(name, current);
			// A positive comparison moves the search to the upper half, and a negative one to the
			// lower half.
			if (compare > 0)
			{
				low = middle + 1;
			}
			if (compare < 0)
			{
				high = middle - 1;
			}
			if (compare == 0)
			{
				found = true;
				break;
			}
		}
		PdfObject result;
		if (!found)
		{
			result = null;
		}
		else
		{
			// The value sits right after its key, so a match at pair middle is read from index
			// middle*2+1.
			result = PdfFileWriter.ResolveObject(names.akrw(middle * 2 + 1));
		}
		return result;
	}

	/// <summary>
	/// Takes the first kid in array order whose limits cover the name, and returns null if none
	/// does.
	/// </summary>
	private PdfDictionary FindKid(PdfDictionary node, PdfString name)
	{
		PdfArray kids = PdfFileWriter.ResolveObject(node.jej(PdfNamedAction.b(string.Empty, 11))) as PdfArray;
		PdfDictionary result = null;
		foreach (PdfObject current in kids)
		{
			result = (PdfFileWriter.ResolveObject(current) as PdfDictionary);
			if (this.IsInLimits(result, name))
			{
				break;
			}
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Returns false when the limits entry is missing, is not an array, or has fewer than two
	/// items.
	/// </summary>
	private bool IsInLimits(PdfDictionary node, PdfString name)
	{
		bool result = false;
		PdfObject value = node.jej(PdfNamedAction.b(string.Empty, 15));
		PdfArray limits = value as PdfArray;
		if (limits != null && limits.akrx() >= 2)
		{
			value = limits.akrw(0);
			PdfString lower = value as PdfString;
			value = limits.akrw(1);
			PdfString upper = value as PdfString;
			int compareLower = PdfString.ljo(lower, name);
			int compareUpper = PdfString.ljo(upper, name);
			// A name equal to either bound counts as inside, as does one ordered strictly between
			// the lower and upper bound.
			if (compareLower == 0 || compareUpper == 0)
			{
				result = true;
			}
			else if (compareLower < 0 && compareUpper > 0)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Hands the whole underlying dictionary to IDestination callers.
	/// </summary>
	PdfObject IDestination.__n6b86b273ff34fce19d6b804e()
	{
		return this.dictionary;
	}

	internal void AppendFrom(AttachmentNameTree other)
	{
		List<PdfObject> entries = other.CollectEntries();
		this.AppendEntries(entries);
	}

	/// <summary>
	/// Null or empty input leaves the tree untouched, and CollectEntries returns null when the
	/// other tree has no root.
	/// </summary>
	private void AppendEntries(List<PdfObject> entries)
	{
		if (entries == null || entries.Count <= 0)
		{
			return;
		}
		int key = 18;
		PdfObject value = this.dictionary.jej(PdfNamedAction.b(string.Empty, key));
		PdfDictionary root = PdfFileWriter.ResolveObject(value) as PdfDictionary;
		// With no root yet, a new root with an empty array is created and linked in by reference
		// before any appending.
		if (root == null)
		{
			root = new PdfDictionary();
			root.jei(PdfNamedAction.b(string.Empty, key), new PdfArray());
			this.dictionary.jei(PdfNamedAction.b(string.Empty, key), new PdfReference(root));
		}
		string lastKey = string.Empty;
		PdfDictionary target = null;
		// When the root itself holds the array, entries go straight into it and its limits are
		// left as they are.
		if (root.jeu(PdfNamedAction.b(string.Empty, key)))
		{
			target = root;
			lastKey = this.GetLastKey(target);
		}
		else if (root.jeu(PdfNamedAction.b(string.Empty, key)))
		{
			PdfArray kids = PdfFileWriter.ResolveObject(root.jej(PdfNamedAction.b(string.Empty, key))) as PdfArray;
			// The last kid only supplies lastKey, and the new leaf built here is the one that
			// receives the entries.
			target = (PdfFileWriter.ResolveObject(kids.akrw(kids.akrx() - 1)) as PdfDictionary);
			lastKey = this.GetLastKey(target);
			target = new PdfDictionary();
			target.jei(PdfNamedAction.b(string.Empty, key), new PdfArray());
			kids.Add(new PdfReference(target));
		}
		// Limits are written only for the newly added leaf, never for the root.
		this.AddEntries(lastKey, target, entries, target != root);
	}

	/// <summary>
	/// Returns the empty string when neither limits nor a names array with at least two items gives
	/// a key.
	/// </summary>
	private string GetLastKey(PdfDictionary node)
	{
		int key = 18;
		PdfArray limits = PdfFileWriter.ResolveObject(node.jej(PdfNamedAction.b(string.Empty, key))) as PdfArray;
		PdfString last = null;
		if (limits != null)
		{
			last = (PdfFileWriter.ResolveObject(limits.akrw(1)) as PdfString);
		}
		string result = string.Empty;
		if (last != null)
		{
			result = last.ljk();
		}
		else if (node.jeu(PdfNamedAction.b(string.Empty, key)))
		{
			PdfArray names = PdfFileWriter.ResolveObject(node.jej(PdfNamedAction.b(string.Empty, key))) as PdfArray;
			if (names.akrx() > 1)
			{
				last = (PdfFileWriter.ResolveObject(names.akrw(names.akrx() - 2)) as PdfString);
				result = last.ljk();
			}
		}
		return result;
	}

	/// <summary>
	/// Entries are appended in the order given, with no sorting or duplicate check.
	/// </summary>
	private void AddEntries(string prefix, PdfDictionary node, List<PdfObject> entries, bool updateLimits)
	{
		PdfArray names = PdfFileWriter.ResolveObject(node.jej(PdfNamedAction.b(string.Empty, 2))) as PdfArray;
		int count = entries.Count;
		int i = 0;
		int first = 0;
		while (i < count)
		{
			names.Add(entries[i]);
			i++;
		}
		if (updateLimits)
		{
			// The bounds are built from prefix followed by 0 and by entries.Count, not from the
			// entries' own keys; 3 pairs give a count of 6.
			PdfString upper = new PdfString(prefix + count.ToString(PdfNamedAction.b(string.Empty, 2)));
			PdfString lower = new PdfString(prefix + first.ToString(PdfNamedAction.b(string.Empty, 2)));
			PdfArray limits = new PdfArray();
			node.jei(PdfNamedAction.b(string.Empty, 2), limits);
			limits.Add(lower);
			limits.Add(upper);
		}
	}

	/// <summary>
	/// Gathers key/value elements from every leaf, visiting kids left to right and depth first,
	/// without recursion.
	/// </summary>
	private List<PdfObject> CollectEntries()
	{
		int key = 7;
		PdfObject value = this.dictionary.jej(PdfNamedAction.b(string.Empty, key));
		PdfDictionary root = PdfFileWriter.ResolveObject(value) as PdfDictionary;
		List<PdfObject> result = null;
		if (root != null && this.dictionary.jeu(PdfNamedAction.b(string.Empty, key)))
		{
			result = new List<PdfObject>();
			Stack<AttachmentNameTree.NodeCursor> stack = new Stack<AttachmentNameTree.NodeCursor>();
			PdfDictionary node = root;
			// This start frame has no Kids, so its single step visits the root node itself.
			AttachmentNameTree.NodeCursor cursor = new AttachmentNameTree.NodeCursor(0, 1);
			while (true)
			{
				if (cursor.Index < cursor.Limit)
				{
					if (cursor.Kids != null)
					{
						node = (PdfFileWriter.ResolveObject(cursor.Kids.akrw(cursor.Index)) as PdfDictionary);
					}
					if (node.jeu(PdfNamedAction.b(string.Empty, key)))
					{
						// The parent frame is pushed without advancing, because its Index is
						// incremented when it is popped back.
						stack.Push(cursor);
						cursor = new AttachmentNameTree.NodeCursor(node);
						continue;
					}
					if (node.jeu(PdfNamedAction.b(string.Empty, key)))
					{
						this.CopyNames(node, result);
					}
					cursor.Index++;
				}
				else
				{
					if (stack.Count <= 0)
					{
						break;
					}
					// Resumes the parent after a subtree finishes, and the loop ends once the root
					// frame runs out.
					cursor = stack.Pop();
					cursor.Index++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Each element is copied exactly as stored, so indirect references stay unresolved in the
	/// output list.
	/// </summary>
	private void CopyNames(PdfDictionary node, List<PdfObject> entries)
	{
		PdfObject value = node.jej(PdfNamedAction.b(string.Empty, 12));
		PdfArray names = PdfFileWriter.ResolveObject(value) as PdfArray;
		int i = 0;
		int count = names.akrx();
		while (i < count)
		{
			entries.Add(names.akrw(i));
			i++;
		}
	}

	/// <summary>
	/// One traversal frame: the node, its resolved kids array, and the position and count used to
	/// step through it.
	/// </summary>
	private class NodeCursor
	{
		public PdfDictionary Node;

		public int Index;

		public int Limit;

		public PdfArray Kids;

		public NodeCursor(PdfDictionary node)
		{
			int key = 0;
			if (node == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
			}
			this.Node = node;
			PdfObject value = node.jej(PdfNamedAction.b(string.Empty, key));
			this.Kids = (PdfFileWriter.ResolveObject(value) as PdfArray);
			this.Limit = this.Kids.akrx();
		}

		/// <summary>
		/// Used only for the root frame; Kids stays null, so the node already held by the loop is
		/// reused.
		/// </summary>
		public NodeCursor(int index, int limit)
		{
			this.Index = index;
			this.Limit = limit;
		}
	}
}
