/*
 * Cuts names to at most 10 characters. Each cut name is recorded in a list kept sorted without
 * regard to case. When the same cut name comes again, a numbered suffix is put in the place of
 * part of the name. Each cut name has its own counter.
 */
using System.Collections;
using System.Text;
using Spire.DataExport.Common;

internal class UniqueNameShortener
{
    private ArrayList entries = new ArrayList();

    public UniqueNameShortener()
    {
    }

    private string FormatCounter(int counter)
    {
        return string.Format(FormatsExport.b("", 10), counter);
    }

    public string ShortenName(string name)
    {
        // Names of 10 characters or fewer come back unchanged and are not recorded.
        if (name.Length <= 10)
        {
            return name;
        }

        name = name.Remove(10, name.Length - 10);
        NameEntry entry = new NameEntry(name);
        // The binary search only works because new entries are inserted at their sorted position
        // below.
        int index = entries.BinarySearch(entry, new NameComparer());
        if (index >= 0)
        {
            entry = (NameEntry)entries[index];
            entry.Counter++;
            string suffix = FormatCounter(entry.Counter);
            StringBuilder builder = new StringBuilder(name);
            // For a suffix of k characters, this drops the k characters just before the last one
            // and then appends the suffix. Example: a 10-character name and a 2-character suffix
            // remove positions 7 and 8, so the result is still 10 characters long.
            builder.Remove(builder.Length - suffix.Length - 1, suffix.Length);
            builder.Append(suffix);
            return builder.ToString();
        }

        // The first time a cut name is seen it comes back with no suffix; its counter starts at 0,
        // so the next duplicate gets 1.
        entries.Insert(~index, entry);
        return name;
    }

    private class NameEntry
    {
        public int Counter;

        public string Name = string.Empty;

        public NameEntry(string name)
        {
            Name = name;
        }
    }

    private class NameComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            return string.Compare((x as NameEntry).Name, (y as NameEntry).Name, true);
        }
    }
}
