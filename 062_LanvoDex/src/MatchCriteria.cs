/*
 * Holds up to four lists of allowed values, one each for a header's Level, Offset, Extent and
 * Style. It tests a peeked RecordHeader against them, or builds a RecordHeader from single values.
 * An empty list places no limit on its field.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class MatchCriteria
{
    internal void AddShortCode(short value)
    {
        this.shortCodes.Add(value);
    }

    internal void AddLongId(long value)
    {
        this.longIds.Add(value);
    }

    internal void AddIntId(int value)
    {
        this.intIds.Add(value);
    }

    internal void AddShortFlag(short value)
    {
        this.shortFlags.Add(value);
    }

    internal void SetShortCode(short value)
    {
        this.shortCodes.Clear();
        this.shortCodes.Add(value);
    }

    internal void SetLongId(long value)
    {
        this.longIds.Clear();
        this.longIds.Add(value);
    }

    internal void SetIntId(int value)
    {
        this.intIds.Clear();
        this.intIds.Add(value);
    }

    internal void SetShortFlag(short value)
    {
        this.shortFlags.Clear();
        this.shortFlags.Add(value);
    }

    /// <summary>
    /// At end of stream this returns false without reading anything.
    /// </summary>
    internal static bool Matches(MatchCriteria criteria, BinaryReader reader)
    {
        if (reader.BaseStream.Position == reader.BaseStream.Length)
        {
            return false;
        }
        RecordHeader header = new RecordHeader();
        header.ReadFrom(reader);
        // Steps back 8 bytes so the header can be read again by the caller, which assumes a header
        // read takes exactly 8 bytes.
        reader.BaseStream.Position -= 8L;
        return criteria.MatchesEntry(header);
    }

    /// <summary>
    /// A field passes if its list is empty or holds its value, and every field must pass; with
    /// shortCodes {4} and longIds empty, an entry with Level 4 passes both checks.
    /// </summary>
    internal bool MatchesEntry(RecordHeader entry)
    {
        bool matched = this.shortCodes.Count == 0;
        foreach (short code in this.shortCodes)
        {
            matched |= code == entry.Level();
        }
        if (!matched)
        {
            return false;
        }
        matched = this.longIds.Count == 0;
        foreach (long id in this.longIds)
        {
            matched |= id == entry.Offset();
        }
        if (!matched)
        {
            return false;
        }
        matched = this.intIds.Count == 0;
        foreach (int id in this.intIds)
        {
            matched |= id == entry.Extent();
        }
        if (!matched)
        {
            return false;
        }
        matched = this.shortFlags.Count == 0;
        foreach (short flag in this.shortFlags)
        {
            matched |= flag == entry.Style();
        }
        return matched;
    }

    /// <summary>
    /// Builds a header only when each list has at most one value. A field whose list is empty keeps
    /// RecordHeader's default.
    /// </summary>
    internal RecordHeader BuildEntry()
    {
        if (this.shortCodes.Count > 1 || this.longIds.Count > 1 || this.intIds.Count > 1 || this.shortFlags.Count > 1)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 6));
        }
        RecordHeader entry = new RecordHeader();
        if (this.shortCodes.Count != 0)
        {
            // The lists hold boxed shorts, longs and ints added by the typed methods, so these
            // exact-type unboxing casts succeed.
            entry.Level((short)this.shortCodes[0]);
        }
        if (this.longIds.Count != 0)
        {
            entry.Offset((long)this.longIds[0]);
        }
        if (this.intIds.Count != 0)
        {
            entry.Extent((int)this.intIds[0]);
        }
        if (this.shortFlags.Count != 0)
        {
            entry.Style((short)this.shortFlags[0]);
        }
        return entry;
    }

    /// <summary>
    /// Sets every field to -1, so only headers with -1 in all four fields match.
    /// </summary>
    internal static MatchCriteria CreateUnset()
    {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortCode(-1);
        criteria.SetLongId(-1L);
        criteria.SetIntId(-1);
        criteria.SetShortFlag(-1);
        return criteria;
    }

    /// <summary>
    /// Each list is replaced by a Set method or extended by an Add method.
    /// </summary>
    private ArrayList shortCodes = new ArrayList();

    private ArrayList longIds = new ArrayList();

    private ArrayList intIds = new ArrayList();

    private ArrayList shortFlags = new ArrayList();
}
