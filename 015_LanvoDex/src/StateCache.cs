/*
 * Holds ParseState2 overrides for a DataPoint, one per index, and falls back to the owner's
 * options for any index without an entry. AddEntry keys each state by its own Index(), so a later
 * state with the same index replaces the earlier one. Synchronize fills unset values in every
 * stored state from the owner's options.
 */
using System;
using System.Collections;

internal partial class StateCache
{
	private readonly DataPoint owner;

	private readonly Hashtable entries = new Hashtable();

	internal ParseState2 this[int index]
	{
		get
		{
			// A missing key reads as null from a Hashtable, so an index with no entry returns
			// owner.GetOptions() instead.
			if (entries[index] != null)
			{
				return (ParseState2)entries[index];
			}
			return owner.GetOptions();
		}
	}

	/// <summary>
	/// Until a state with index 0 is added, this returns the owner's options.
	/// </summary>
	internal ParseState2 Primary => this[0];

	internal bool HasEntries => entries.Count > 0;

	internal StateCache(DataPoint owner)
	{
		this.owner = owner;
	}

	internal void AddEntry(ParseState2 state)
	{
		entries[state.Index()] = state;
	}

	internal void Synchronize()
	{
		IDictionaryEnumerator enumerator = entries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				ParseState2 state = (ParseState2)dictionaryEntry.Value;
				if (!state.HasStyle() && owner.GetOptions().HasStyle())
				{
					state.Style(owner.GetOptions().GetOrCreateStyle());
				}
				if (state.HasStyle() && owner.GetOptions().HasStyle())
				{
					// A Symbol of 0 counts as unset and is taken from the owner, for example 0
					// becomes 5 when the owner's Symbol is 5.
					if (state.GetOrCreateStyle().Symbol == 0)
					{
						state.GetOrCreateStyle().Symbol = owner.GetOptions().GetOrCreateStyle().Symbol;
					}
					// Size is copied only when the state is auto-sized and the owner is not.
					if (state.GetOrCreateStyle().IsSizeAuto && !owner.GetOptions().GetOrCreateStyle().IsSizeAuto)
					{
						state.GetOrCreateStyle().Size = owner.GetOptions().GetOrCreateStyle().Size;
					}
				}
				// Settings and context are copied only when both are null on the state, so a state
				// that has either one keeps its own.
				if (state.GetOrCreateElementConfig().Context() == null && state.GetOrCreateElementConfig().Settings() == null)
				{
					if (owner.GetOptions().GetOrCreateElementConfig().Settings() != null)
					{
						state.GetOrCreateElementConfig().Settings(owner.GetOptions().GetOrCreateElementConfig().Settings());
					}
					if (owner.GetOptions().GetOrCreateElementConfig().Context() != null)
					{
						state.GetOrCreateElementConfig().Context(owner.GetOptions().GetOrCreateElementConfig().Context());
					}
				}
				// A negative offset counts as unset, so -1 becomes 3 when the owner's offset is 3,
				// and stays -1 when the owner's is also negative.
				if (state.Offset() < 0 && owner.GetOptions().Offset() >= 0)
				{
					state.Offset(owner.GetOptions().Offset());
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}
}
