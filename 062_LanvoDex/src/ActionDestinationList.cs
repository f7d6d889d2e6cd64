/*
 * Keeps an ordered list of PDF action objects, each optionally paired with an indirect reference
 * that serves as its destination, and finds entries by action or by destination. Add stores an
 * action on its own and marks it referenced, AddWithDestination stores an action with a required
 * destination, and Update later attaches a destination to an action stored without one. Both Add
 * and AddWithDestination unwrap a PdfReferenceHolder to its target object before storing it.
 * Lookups scan from the last entry backward, so when an action or destination occurs more than
 * once the most recently added match is returned. The currentIndex field records the position
 * touched by the last Add, Update or IndexOfDestination call.
 */
using LanvoDex.Actions;
using LanvoDex.IO;
using System;
using System.Collections.Generic;

internal class ActionDestinationList
{
	/// <summary>
	/// No method here removes entries, so an index returned by a lookup keeps pointing at the same
	/// entry.
	/// </summary>
	private List<ActionDestinationList.ItemEntry> entries = new List<ActionDestinationList.ItemEntry>();

	private int currentIndex;

	internal ItemEntry this[int index]
	{
		get
		{
			if (index < 0 || index >= this.entries.Count)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 14));
			}
			return this.entries[index];
		}
	}

	internal int Count
	{
		get
		{
			return this.entries.Count;
		}
	}

	internal ActionDestinationList()
	{
	}

	internal void Add(PdfObject action)
	{
		if (action == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
		}
		// Only the stored entry is unwrapped: lookups such as Contains or IndexOf compare the
		// argument as given, so passing the holder instead of its target object will not match
		// this entry.
		if (action is PdfReferenceHolder)
		{
			action = ((PdfReferenceHolder)action).GetObject();
		}
		this.entries.Add(new ActionDestinationList.ItemEntry(action));
		// The new entry is always last; with three entries already present, currentIndex becomes
		// 3.
		this.currentIndex = this.entries.Count - 1;
		// The status is set on the unwrapped object, not on the holder that was passed in.
		action.SetStatus(PrimitiveStatus.Referenced);
	}

	internal void AddWithDestination(PdfObject action, IndirectReference destination)
	{
		if (action == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
		}
		if (action is PdfReferenceHolder)
		{
			action = ((PdfReferenceHolder)action).GetObject();
		}
		// The destination is checked after the action is unwrapped; a null action or a null
		// destination both raise ArgumentNullException.
		if (IndirectReference.AreEqual(destination, null))
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
		}
		ActionDestinationList.ItemEntry item = new ActionDestinationList.ItemEntry(action, destination);
		this.entries.Add(item);
	}

	internal bool Contains(PdfObject action)
	{
		return this.FindIndex(action) >= 0;
	}

	internal bool ContainsDestination(IndirectReference destination)
	{
		return this.FindIndex(destination) >= 0;
	}

	internal IndirectReference GetDestination(int index)
	{
		return this.entries[index].Destination;
	}

	/// <summary>
	/// Both a missing action and an action stored without a destination return null, so notFound is
	/// the only way to tell these cases apart.
	/// </summary>
	internal IndirectReference FindDestination(PdfObject action, out bool notFound)
	{
		int index = this.FindIndex(action);
		IndirectReference result;
		if (index >= 0)
		{
			notFound = false;
			ActionDestinationList.ItemEntry entry = this.entries[index];
			result = entry.Destination;
		}
		else
		{
			notFound = true;
			result = null;
		}
		return result;
	}

	internal PdfObject GetAction(int index)
	{
		return this.entries[index].Action;
	}

	internal int IndexOfDestination(IndirectReference destination)
	{
		// Resetting to -1 first means a miss leaves currentIndex at -1, and that value is
		// returned.
		this.currentIndex = -1;
		int index = this.entries.Count - 1;
		while (index >= 0)
		{
			ActionDestinationList.ItemEntry entry = this.entries[index];
			if (IndirectReference.AreEqual(entry.Destination, destination))
			{
				this.currentIndex = index;
				break;
			}
			index--;
		}
		return this.currentIndex;
	}

	/// <summary>
	/// Returns true only when the action is present and had no destination yet; found reports
	/// presence. For example, after Add(a), Update(a, d1) returns true, and a second Update(a, d2)
	/// returns false with found true while keeping d1.
	/// </summary>
	internal bool Update(PdfObject action, IndirectReference destination, out bool found)
	{
		bool result;
		if (action == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
		}
		if (IndirectReference.AreEqual(destination, null))
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
		}
		result = true;
		found = true;
		this.currentIndex = this.FindIndex(action);
		if (this.currentIndex < 0 || this.currentIndex >= this.entries.Count)
		{
			result = false;
			found = false;
		}
		else
		{
			ActionDestinationList.ItemEntry entry = this.entries[this.currentIndex];
			// An existing destination is left unchanged; checking here also avoids the
			// ArgumentException that SetDestination throws when a destination is already set.
			if (IndirectReference.AreDifferent(entry.Destination, null))
			{
				result = false;
			}
			else
			{
				entry.SetDestination(destination);
			}
		}
		return result;
	}

	internal int IndexOf(PdfObject action)
	{
		return this.FindIndex(action);
	}

	/// <summary>
	/// Replaces the action in place and keeps the entry's destination and flag; the new action is
	/// not unwrapped and its status is not changed.
	/// </summary>
	internal void SetAction(int index, PdfObject action)
	{
		if (action == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 15));
		}
		if (index >= this.Count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 15));
		}
		ActionDestinationList.ItemEntry entry = this.entries[index];
		entry.Action = action;
	}

	internal void ReplaceAction(PdfObject oldAction, PdfObject newAction)
	{
		if (oldAction == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
		}
		if (newAction == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
		}
		int index = this.IndexOf(oldAction);
		if (index >= 0)
		{
			this.SetAction(index, newAction);
			return;
		}
		// Reached only when oldAction is not in the list.
		throw new ArgumentException(PdfNamedAction.DecryptString("", 6), PdfNamedAction.DecryptString("", 6));
	}

	private int FindIndex(PdfObject action)
	{
		// Example: for entries [A, B, A], FindIndex(A) starts at index 2 and returns 2 straight
		// away, never reaching index 0.
		int result = -1;
		int index = this.Count - 1;
		while (index >= 0)
		{
			ActionDestinationList.ItemEntry entry = this.entries[index];
			if (entry.Action != action)
			{
				index--;
			}
			else
			{
				result = index;
				break;
			}
		}
		return result;
	}

	private int FindIndex(IndirectReference destination)
	{
		int result = -1;
		int index = this.Count - 1;
		while (index >= 0)
		{
			ActionDestinationList.ItemEntry entry = this.entries[index];
			if (!IndirectReference.AreEqual(entry.Destination, destination))
			{
				index--;
			}
			else
			{
				result = index;
				break;
			}
		}
		return result;
	}

	internal class ItemEntry
	{
		/// <summary>
		/// Set to true by the action-only constructor and by MarkFlagged; entries built with a
		/// destination start false.
		/// </summary>
		private bool flagged;

		private PdfObject action;

		private IndirectReference destination;

		internal bool IsFlagged
		{
			get
			{
				// The result is true if the entry's own flag is set, or if the action implements
				// IModifiable and its GetStatus returns true.
				bool flag = this.flagged;
				IModifiable modifiable = this.Action as IModifiable;
				if (modifiable != null)
				{
					flag |= modifiable.GetStatus();
				}
				return flag;
			}
		}

		internal IndirectReference Destination
		{
			get
			{
				return this.destination;
			}
		}

		internal PdfObject Action
		{
			get
			{
				return this.action;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
				}
				this.action = value;
			}
		}

		internal ItemEntry(PdfObject action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));
			}
			this.action = action;
			this.flagged = true;
		}

		internal ItemEntry(PdfObject action, IndirectReference destination)
		{
			if (action == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
			}
			if (IndirectReference.AreEqual(destination, null))
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
			}
			this.action = action;
			this.destination = destination;
		}

		public void MarkFlagged()
		{
			this.flagged = true;
		}

		internal void SetDestination(IndirectReference destination)
		{
			if (IndirectReference.AreEqual(destination, null))
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
			}
			// A destination can be assigned only once; any later call throws.
			if (IndirectReference.AreDifferent(this.destination, null))
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("", 0), PdfNamedAction.DecryptString("", 0));
			}
			this.destination = destination;
		}

		public override string ToString()
		{
			// The text is the destination, or empty if there is none, then a separator string,
			// then the action's runtime type name.
			string text = IndirectReference.AreDifferent(this.destination, null) ? this.destination.ToString() : string.Empty;
			return text + PdfNamedAction.DecryptString("", 9) + this.Action.GetType().Name;
		}

		public static bool IsEqualTo(ActionDestinationList.ItemEntry entry, object other)
		{
			// A null entry yields false, so IsNotEqualTo(null, x) is true for any x.
			bool result = false;
			if (entry != null)
			{
				result = entry.Equals(other);
			}
			return result;
		}

		public static bool IsNotEqualTo(ActionDestinationList.ItemEntry entry, object other)
		{
			return !ActionDestinationList.ItemEntry.IsEqualTo(entry, other);
		}

		/// <summary>
		/// Two entries are equal when they hold the same action, even if their destinations or
		/// flags differ; comparing with a PdfObject tests it against this entry's action, and any
		/// other type yields false.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool result = false;
			if (obj != null)
			{
				PdfObject pdfObject = obj as PdfObject;
				ItemEntry entry = obj as ActionDestinationList.ItemEntry;
				if (pdfObject != null)
				{
					result = (this.Action == pdfObject);
				}
				else if (entry != null)
				{
					result = (entry.Action == this.Action);
				}
			}
			return result;
		}
	}
}
