/*
 * Holds four lists of candidate values (short, long, int and a second short list) that act as a
 * filter on EntryRecord fields and as a template for building one record. Add methods append a
 * candidate, while Set methods replace the list with a single value. MatchesEntry accepts an entry
 * only when every non-empty list contains the matching field value, and an empty list accepts
 * anything. TryReadEntry reads one record from a stream and tests it. BuildEntry needs at most one
 * value per list.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Collections;
using LanvoDex.Widget;
using LanvoDex.AcroForms;
using LanvoDex.AcroForms.Fields;
using LanvoDex.Annotations;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex.Lists;
using LanvoDex.Security;
using LanvoDex.Tables;

internal class NumericBuffer
{
#region Fields

    /// <summary>
    /// Each list holds boxed values of one exact type, which the unboxing casts in MatchesEntry and
    /// BuildEntry rely on.
    /// </summary>
    private ArrayList shorts = new ArrayList();

    private ArrayList longs = new ArrayList();

    private ArrayList ints = new ArrayList();

    private ArrayList secondaryShorts = new ArrayList();
#endregion

#region Methods

    internal void AddShort(short value)
    {
        shorts.Add(value);
    }

    internal void AddLong(long value)
    {
        longs.Add(value);
    }

    internal void AddInt(int value)
    {
        ints.Add(value);
    }

    internal void AddSecondaryShort(short value)
    {
        secondaryShorts.Add(value);
    }

    internal void SetShort(short value)
    {
        shorts.Clear();
        shorts.Add(value);
    }

    internal void SetLong(long value)
    {
        longs.Clear();
        longs.Add(value);
    }

    internal void SetInt(int value)
    {
        ints.Clear();
        ints.Add(value);
    }

    internal void SetSecondaryShort(short value)
    {
        secondaryShorts.Clear();
        secondaryShorts.Add(value);
    }

    internal static bool TryReadEntry(NumericBuffer buffer, BinaryReader reader)
    {
        // At end of stream no record is read and the result is false.
        if (reader.BaseStream.Position == reader.BaseStream.Length)
        {
            return false;
        }
        EntryRecord entry = new EntryRecord();
        entry.__n5feceb66ffc86f38d952786c(reader);
        // Moves the stream back 8 bytes after the read, the same step PersistentNode takes when it
        // peeks at a record.
        reader.BaseStream.Position -= 8L;
        return buffer.MatchesEntry(entry);
    }

    internal bool MatchesEntry(EntryRecord entry)
    {
        // An empty list starts the flag as true, so that field matches any entry; otherwise one
        // equal value is enough. Example: shorts {3, 5} and xrf() of 5 gives true.
        bool flag = (shorts.Count == 0);
        foreach (short shortValue in shorts)
        {
            flag |= shortValue == entry.xrf();
        }
        if (!flag)
        {
            return false;
        }
        flag = (longs.Count == 0);
        foreach (long longValue in longs)
        {
            flag |= longValue == entry.xrh();
        }
        if (!flag)
        {
            return false;
        }
        flag = (ints.Count == 0);
        foreach (int intValue in ints)
        {
            flag |= intValue == entry.xrg();
        }
        if (!flag)
        {
            return false;
        }
        flag = (secondaryShorts.Count == 0);
        foreach (short secondaryValue in secondaryShorts)
        {
            flag |= secondaryValue == entry.xri();
        }
        return flag;
    }

    internal EntryRecord BuildEntry()
    {
        // A record holds one value per field, so more than one candidate in any list is rejected.
        if (shorts.Count > 1 || longs.Count > 1 || ints.Count > 1 || secondaryShorts.Count > 1)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("⮿≁搃瀅砇≉洋渍≓浕潗稙潹敶敹≽〾渀⹂≭插〹եᙫ\u1bed", 15));
        }
        EntryRecord entry = new EntryRecord();
        if (shorts.Count > 0)
        {
            // The overload of xrg is chosen by the cast type; each field is set only when its list
            // has a value, and the rest keep the record's defaults.
            entry.xrg((short)shorts[0]);
        }
        if (longs.Count > 0)
        {
            entry.xrg((long)longs[0]);
        }
        if (ints.Count > 0)
        {
            entry.xrg((int)ints[0]);
        }
        if (secondaryShorts.Count > 0)
        {
            entry.xrh((short)secondaryShorts[0]);
        }
        return entry;
    }

    internal static NumericBuffer CreateDefault()
    {
        // Every list ends up holding exactly -1, so a match needs all four entry fields equal to
        // -1.
        NumericBuffer buffer = new NumericBuffer();
        buffer.SetShort((short)-1);
        buffer.SetLong((long)-1);
        buffer.SetInt(-1);
        buffer.SetSecondaryShort((short)-1);
        return buffer;
    }
#endregion
}
