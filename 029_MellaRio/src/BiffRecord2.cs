/*
 * Unpacks one record from an int array: the first four values become row, kind, column and a
 * 16-bit flag word, and the rest is kept as a payload. The other methods read or change single
 * bits of that flag word, and IsActive combines several of those bits with a range check on the
 * kind.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class BiffRecord2
{
	internal ushort Flags;

	internal int Row;

	internal NumberFormatKind Kind;

	internal ArrayList Entries;

	internal int Column;

	internal int[] Payload;

	/// <summary>
	/// values must hold at least four items. For example, {3, 2, 5, 0x202, 7, 8} gives Row 3, Kind
	/// 2, Column 5, Flags 0x202 and Payload {7, 8}, and exactly four items give an empty Payload.
	/// </summary>
	internal BiffRecord2(int[] values)
	{
		Row = values[0];
		Kind = (NumberFormatKind)values[1];
		Column = values[2];
		Flags = (ushort)values[3];
		Payload = new int[values.Length - 4];
		Array.Copy(values, 4, Payload, 0, Payload.Length);
	}

	internal BiffRecord2(int[] values, ArrayList entries, bool attachEntries)
	{
		Row = values[0];
		Kind = (NumberFormatKind)values[1];
		Column = values[2];
		Flags = (ushort)values[3];
		Payload = new int[values.Length - 4];
		Array.Copy(values, 4, Payload, 0, Payload.Length);
		// The list is stored by reference, so later changes the caller makes to it show through
		// Entries.
		Entries = entries;
	}

	internal BiffRecord2(int[] values, ArrayList entries)
	{
		Row = values[0];
		Kind = (NumberFormatKind)values[1];
		Column = values[2];
		Flags = (ushort)values[3];
		Payload = new int[values.Length - 4];
		Array.Copy(values, 4, Payload, 0, Payload.Length);
	}

	internal int OutlineLevel()
	{
		// Returns bits 1 to 8 of Flags: for example, 0x206 masks to 0x006 and shifts right to 3.
		return (Flags & 0x1FE) >> 1;
	}

	internal string TypeName()
	{
		int key = 9;
		switch ((int)Kind)
		{
		case 1:
			return RecordTableEnumerator.b("牄猱猢猠祩畤祴猥", key);
		case 2:
			return RecordTableEnumerator.b("祃猪猠祩畤祴猥", key);
		case 3:
			return RecordTableEnumerator.b("祅猪猠祩畤祴猥", key);
		case 4:
			return RecordTableEnumerator.b("祄猱猢祩畤祴猥", key);
		case 5:
			return RecordTableEnumerator.b("祇猴猨祩畤祴猥", key);
		case 6:
			return RecordTableEnumerator.b("祇猴猨祩畤祴猥", key);
		case 7:
			return RecordTableEnumerator.b("牏猨猤祩畤祴猥", key);
		case 8:
			return RecordTableEnumerator.b("牉猨猤祩畤祴猥", key);
		case 9:
			return RecordTableEnumerator.b("牄猱猢猠祩畤祴猥", key);
		case 10:
			return RecordTableEnumerator.b("牄猱猢祩畤祴猥", key);
		case 11:
			return RecordTableEnumerator.b("猤猨猪祩畤祴猥", key);
		case 12:
			return RecordTableEnumerator.b("牄猢猣祩畤祴猥", key);
		default:
			return RecordTableEnumerator.b("牄猱猢猠祩畤祴猥", key);
		}
	}

	/// <summary>
	/// True only when bit 0x200 is set, Kind is from 1 to 13, and neither the collapsed bit 0x400
	/// nor the locked bit 0x800 is set. For example, Flags 0x200 with Kind 4 is active, but Flags
	/// 0x600 is not.
	/// </summary>
	internal bool IsActive()
	{
		if ((Flags & 0x200) == 0)
		{
			return false;
		}
		if ((int)Kind < 1)
		{
			return false;
		}
		if ((int)Kind > 13)
		{
			return false;
		}
		if (IsCollapsed())
		{
			return false;
		}
		if (IsLocked())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets or clears bit 0x200, which is the bit IsActive requires.
	/// </summary>
	internal void IsHidden(bool value)
	{
		if (value)
		{
			Flags |= 0x200;
			return;
		}
		Flags &= 0xFDFF;
	}

	internal bool IsLocked()
	{
		return (Flags & 0x800) != 0;
	}

	internal void SetLocked(bool value)
	{
		if (value)
		{
			Flags |= 2048;
			return;
		}
		Flags &= 0xF7FF;
	}

	internal bool IsPrinted()
	{
		return (Flags & 0x1000) != 0;
	}

	internal int GroupLevel()
	{
		return (Flags & 0x1FE) >> 1;
	}

	internal bool IsCollapsed()
	{
		return (Flags & 0x400) != 0;
	}
}
