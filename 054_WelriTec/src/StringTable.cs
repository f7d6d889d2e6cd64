/*
 * Keeps an ordered list of strings addressed by index. One constructor fills the list from a
 * reader, and the other starts it with a single entry. Write passes the list to a writer.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using WelriTec;

internal class StringTable
{
    private const string UnknownName = "Unknown";

    private readonly StringCollection strings;

    internal StringTable(sprᷪ owner, BinaryReader reader)
    {
        strings = new StringCollection();
        sprῨ.ᜀ(reader, owner.ᝃ.fsm, strings);
    }

    internal StringTable()
    {
        int key = 17;
        strings = new StringCollection();
        strings.Add(BookmarkStart.b("", key));
    }

    internal int Write(BinaryWriter writer)
    {
        return sprῨ.ᜀ(writer, strings);
    }

    internal string GetString(int index)
    {
        int key = 15;
        // An index outside the list returns a fixed fallback string instead of throwing.
        if (index >= 0 && index < strings.Count)
        {
            return strings[index];
        }
        return BookmarkStart.b("", key);
    }

    internal int GetOrAddIndex(string value)
    {
        // An existing equal entry is reused, so repeated values share one index; new values go at
        // the end.
        int index = strings.IndexOf(value);
        if (index < 0)
        {
            index = Add(value);
        }
        return index;
    }

    internal int Add(string value)
    {
        strings.Add(value);
        return strings.Count - 1;
    }
}
