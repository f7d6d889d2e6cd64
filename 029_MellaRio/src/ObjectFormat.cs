/*
 * Packs a style entry into a compact form and rebuilds a StyleEntry2 from it. The constructor that
 * takes an entry handles three entry kinds: a criteria list, a condition list and an item state.
 * It stores each one as Flags, two AnchorType slots and two payloads, Text and Value. CreateRecord
 * works the other way, choosing the record shape from the flag bits and from which slots are
 * filled. Bit 0x10 marks the item-state form, bits 0x20 and 0x40 hold its two booleans, and bits 7
 * to 15 hold its priority, while bits 1, 4 and 8 describe the two condition slots.
 */
using System;
using MellaRio.Core;

internal class ObjectFormat
{
	internal int ObjectId;

	internal ushort Flags;

	internal object Value;

	internal object Text;

	/// <summary>
	/// Both slots start at AnchorType 6, and CreateRecord tests SecondaryType against this starting
	/// value to choose the single-value path.
	/// </summary>
	internal AnchorType PrimaryType = (AnchorType)6;

	internal AnchorType SecondaryType = (AnchorType)6;

	internal ObjectFormat(int objectId)
	{
		ObjectId = objectId;
	}

	internal void ReadFlags(out bool readOnly, out bool enabled, out int priority)
	{
		readOnly = (Flags & 0x20) != 0;
		enabled = (Flags & 0x40) != 0;
		// Priority occupies the top nine bits: a stored 0x0180 gives (0x0180 & 0xFF80) >> 7 = 3.
		priority = (Flags & 0xFF80) >> 7;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVisible()
	{
		return (Flags & 1) == 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLocked()
	{
		return (Flags & 4) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsDefaultSize()
	{
		return (Flags & 8) != 0;
	}

	internal StyleEntry2 CreateRecord(StyleEntryCollection owner)
	{
		StyleEntry2 result = new StyleEntry2(owner, ObjectId);
		// The item-state form is tested first because in that form Text carries the state's tag,
		// not a condition value.
		if (IsFlagged())
		{
			bool readOnly;
			bool enabled;
			int priority;
			ReadFlags(out readOnly, out enabled, out priority);
			ItemState state = new ItemState(readOnly, enabled, priority);
			result.SetKind((ChartType2)5);
			result.SetValue(state);
			state.Tag = Text;
			return result;
		}
		// With no first value only the type matters: type 2 commits the record, type 4 resets it,
		// and any other type returns it unchanged. A dirty condition list read by the constructor
		// arrives here as type 2 with no Text.
		if (Text == null)
		{
			switch (PrimaryType)
			{
			case (AnchorType)2:
				result.Commit();
				break;
			case (AnchorType)4:
				result.ResetToDefault();
				break;
			}
			return result;
		}
		if (SecondaryType == (AnchorType)6)
		{
			if (IsLocked())
			{
				result.SetNote(Text.ToString());
			}
			else
			{
				result.SetOptions(PrimaryType, Text, false, (AnchorType)6, null);
			}
			return result;
		}
		// The constructor sets bits 4 and 8 when the first and second condition values are
		// strings, and both values are then written as notes, Text first and Value second.
		if (IsLocked() && IsDefaultSize())
		{
			result.SetNote(Text.ToString());
			if (Value != null)
			{
				result.SetNote(Value.ToString());
			}
			return result;
		}
		// IsVisible is true when bit 1 is clear. The constructor sets that bit for criteria that
		// do not match any, and for condition lists with more than one value.
		result.SetOptions(PrimaryType, Text, IsVisible(), SecondaryType, Value);
		return result;
	}

	internal ObjectFormat(StyleEntry2 entry)
	{
		ObjectId = entry.Key();
		switch (entry.Kind())
		{
		case (ChartType2)1:
		{
			CriteriaCollection criteria = (CriteriaCollection)entry.Value();
			if (!criteria.MatchAny())
			{
				Flags |= 1;
			}
			if (criteria.Count > 0)
			{
				Binding first = criteria.GetCriteria(0);
				PrimaryType = first.Mode;
				Text = first.Value;
			}
			if (criteria.Count > 1)
			{
				Binding second = criteria.GetCriteria(1);
				SecondaryType = second.Mode;
				Value = second.Value;
			}
			break;
		}
		case (ChartType2)3:
		{
			ConditionCollection conditions = (ConditionCollection)entry.Value();
			if (conditions.IsDirty)
			{
				PrimaryType = (AnchorType)2;
				return;
			}
			if (conditions.Count > 0)
			{
				object first = conditions[0];
				if (first is DateSpec)
				{
					DateSpec date = (DateSpec)first;
					PrimaryType = (AnchorType)5;
					// Date conditions are stored as serial values from FormatDetector, using a
					// value reached through the entry's owner chain.
					Text = FormatDetector.ToSerialDate(date.ToDateTime(), entry.Owner().Owner().Sheet.jvf().rgl().adat().xip());
				}
				else
				{
					PrimaryType = (AnchorType)2;
					Text = first;
					if (first is string)
					{
						Flags |= 4;
					}
				}
			}
			if (conditions.Count > 1)
			{
				Flags |= 1;
				object second = conditions[1];
				if (second is DateSpec)
				{
					DateSpec date = (DateSpec)second;
					SecondaryType = (AnchorType)5;
					Value = FormatDetector.ToSerialDate(date.ToDateTime(), entry.Owner().Owner().Sheet.jvf().rgl().adat().xip());
				}
				else
				{
					SecondaryType = (AnchorType)2;
					Value = second;
					if (second is string)
					{
						Flags |= 8;
					}
				}
			}
			break;
		}
		case (ChartType2)5:
		{
			ItemState state = (ItemState)entry.Value();
			Flags = 16;
			if (state.IsReadOnly)
			{
				Flags |= 32;
				PrimaryType = (AnchorType)5;
			}
			else
			{
				PrimaryType = 0;
			}
			if (state.IsEnabled)
			{
				Flags |= 64;
			}
			// The priority is shifted into bit 7 and above, and the ushort cast drops anything
			// past bit 15, so a priority of 512 becomes 512 << 7 = 65536 and is stored as 0.
			Flags |= (ushort)(state.Priority << 7);
			Text = state.Tag;
			break;
		}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFlagged()
	{
		return (Flags & 0x10) != 0;
	}
}
