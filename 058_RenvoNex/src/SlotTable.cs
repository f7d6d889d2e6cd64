/*
 * Maps ushort keys to Operand values in a fixed 50-element array, and a CharSet tracks which keys
 * were added; a key of 50 or more throws IndexOutOfRangeException.
 */
using System;
using System.Web.Services;

internal class SlotTable {
  private CharSet keys;

  internal SlotTable(bool inverse, ValueEntry[] entries) {
    keys = new CharSet(inverse);
    if (entries != null) {
      for (int i = 0; i < entries.Length; ++i) {
        slots[entries[i].GetKey()] = entries[i].GetValue();
        // With inverse set, values are still stored but no key is added, so the CharSet alone
        // decides what Contains and HasSlot report.
        if (!inverse) {
          keys.Add(entries[i].GetKey());
        }
      }
    }
  }

  internal bool HasSlot(ushort key) {
    if (keys.Contains(key)) {return slots[key].nco();}
    return false;
  }

  internal bool Contains(ushort key) {return keys.Contains(key);}

  internal Operand GetSlot(ushort key) {return slots[key];}

  internal CharSet Presence() {return this.keys;}

  internal static SlotTable Empty = new SlotTable(false, null);
  private Operand[] slots = new Operand[50];
}
