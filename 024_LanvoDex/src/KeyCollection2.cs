/*
 * Holds candidate values for four header fields and either tests a record header against them or
 * builds one header from them. A field passes when its list is empty or any listed value equals
 * the header's field, and all four fields must pass for a match. MatchesStream reads a header
 * ahead and steps the stream back, so the caller's position is unchanged. BuildKey needs at most
 * one value per field, which the Set methods guarantee by replacing earlier values.
 */
using System;
using System.Collections;
using System.IO;

using LanvoDex.Actions;

internal class KeyCollection2
{
    private ArrayList shortValues = new ArrayList();
    internal void AddShort(short value)
    {
        shortValues.Add(value);
    }

    private ArrayList longValues = new ArrayList();
    internal void AddLong(long value)
    {
        longValues.Add(value);
    }

    private ArrayList intValues = new ArrayList();
    internal void AddInt(int value)
    {
        intValues.Add(value);
    }

    private ArrayList altShortValues = new ArrayList();
    internal void AddAltShort(short value)
    {
        altShortValues.Add(value);
    }

    /// <summary>
    /// Clearing first leaves exactly one candidate, unlike AddShort, which appends to the existing
    /// ones.
    /// </summary>
    internal void SetShort(short value)
    {
        shortValues.Clear();
        shortValues.Add(value);
    }

    internal void SetLong(long value)
    {
        longValues.Clear();
        longValues.Add(value);
    }

    internal void SetInt(int value)
    {
        intValues.Clear();
        intValues.Add(value);
    }

    internal void SetAltShort(short value)
    {
        altShortValues.Clear();
        altShortValues.Add(value);
    }

    internal static bool MatchesStream(KeyCollection2 keys, BinaryReader reader)
    {
        // At end of stream there is no header to read, so the result is false without touching the
        // stream.
        if (reader.BaseStream.Position == reader.BaseStream.Length)
            return false;

        ByteBuffer6 header = new ByteBuffer6();
        header.ReadFrom(reader);
        // Moves back 8 bytes so the record can still be read from its start after the check.
        reader.BaseStream.Position -= 8;
        return keys.Matches(header);
    }

    internal bool Matches(ByteBuffer6 header)
    {
        bool matched;

        // Example: with shortValues {1, 2}, a header tag of 2 passes and a tag of 3 returns false
        // at once; an empty list passes any tag.
        matched = shortValues.Count == 0;
        foreach (short value in shortValues)
            matched = matched || (value == header.GetTag());
        if (!matched)
            return false;

        matched = longValues.Count == 0;
        foreach (long value in longValues)
            matched = matched || (value == header.GetOffset());
        if (!matched)
            return false;

        matched = intValues.Count == 0;
        foreach (int value in intValues)
            matched = matched || (value == header.GetLength());
        if (!matched)
            return false;

        matched = altShortValues.Count == 0;
        foreach (short value in altShortValues)
            matched = matched || (value == header.GetKind());
        return matched;
    }

    internal ByteBuffer6 BuildKey()
    {
        ByteBuffer6 header = null;
        // A built header holds one value per field, so any field with two or more candidates is
        // rejected before anything is built.
        if (shortValues.Count > 1 || longValues.Count > 1 || intValues.Count > 1 || altShortValues.Count > 1)
            throw new System.ArgumentException(PdfNamedAction.b("", 11));
        header = new ByteBuffer6();
        // Fields with no candidate are left as a freshly built header holds them.
        if (shortValues.Count != 0)
            header.SetTag((short)shortValues[0]);
        if (longValues.Count != 0)
            header.SetOffset((long)longValues[0]);
        if (intValues.Count != 0)
            header.SetLength((int)intValues[0]);
        if (altShortValues.Count != 0)
            header.SetKind((short)altShortValues[0]);
        return header;
    }

    /// <summary>
    /// Sets all four fields to the single value -1, so BuildKey yields a header of all -1 and
    /// Matches accepts only headers whose four fields are all -1.
    /// </summary>
    internal static KeyCollection2 CreateDefault()
    {
        KeyCollection2 keys = new KeyCollection2();
        keys.SetShort(-1);
        keys.SetLong(-1L);
        keys.SetInt(-1);
        keys.SetAltShort((short) - 1);
        return keys;
    }
}
