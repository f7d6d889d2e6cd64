// Class held by no folder: the shared string table of a workbook (strings and rich strings of the text cells,
// each with a count of the cells using it), written from its callers (XlsWorkbook makes it; the ranges, the
// record readers and the copy code add, count and drop entries by index). Members: those with readable
// names; the obfuscated ones (__ne629.., fsc()) are not written.
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    internal partial class SSTDictionary
    {
        private readonly XlsWorkbook workbook;
        private readonly List<object> entries = new List<object>();
        private readonly List<int> refCounts = new List<int>();
        private readonly Dictionary<object, int> indexes = new Dictionary<object, int>();
        private readonly Dictionary<int, int> indexMap = new Dictionary<int, int>();

        // Look strings up through the hash table (true) or by a linear search.
        internal bool UseHashForSearching = true;

        internal SSTDictionary(XlsWorkbook workbook)
        {
            this.workbook = workbook;
        }

        internal XlsWorkbook Workbook
        {
            get { return workbook; }
        }

        internal int Count
        {
            get { return entries.Count; }
        }

        // Index of a string as read from a file -> its index here (filled while reading).
        internal Dictionary<int, int> IndexMap
        {
            get { return indexMap; }
        }

        // Index of the entry (added when new); with increase the count of its users goes up by one.
        internal int AddIncrease(object key, bool increase)
        {
            int index = Find(key);
            if (index < 0)
            {
                index = entries.Count;
                entries.Add(key);
                refCounts.Add(0);
                indexes[key] = index;
            }
            if (increase)
            {
                refCounts[index]++;
            }
            return index;
        }

        internal int AddIncrease(object key)
        {
            return AddIncrease(key, true);
        }

        // One more user of an entry already in the table.
        internal void AddIncrease(int index)
        {
            refCounts[index]++;
        }

        // One user less; the entry stays until RemoveUnnecessaryStrings.
        internal void RemoveDecrease(int index)
        {
            if (refCounts[index] > 0)
            {
                refCounts[index]--;
            }
        }

        internal object GetSSTContentByIndex(int index)
        {
            return entries[index];
        }

        // An entry as a rich string: the table keeps a string without formatting runs as a plain string (as
        // SstRecord reads it), so such an entry comes back as a rich string without runs.
        internal RichTextString2 this[int index]
        {
            get
            {
                object entry = entries[index];
                return entry as RichTextString2 ?? RichTextString2.FromString((string)entry);
            }
        }

        internal RichTextString2 GetRichString(int index)
        {
            return this[index];
        }

        // A copy for a copied workbook (XlsWorkbook's Clone): the same entries, rich strings copied, and counts.
        internal object Clone(XlsWorkbook parent)
        {
            SSTDictionary result = new SSTDictionary(parent);
            for (int i = 0; i < entries.Count; i++)
            {
                RichTextString2 rich = entries[i] as RichTextString2;
                object entry = rich != null ? rich.ShallowCopy() : entries[i];
                result.entries.Add(entry);
                result.refCounts.Add(refCounts[i]);
                if (!result.indexes.ContainsKey(entry))
                {
                    result.indexes[entry] = i;
                }
            }
            foreach (KeyValuePair<int, int> pair in indexMap)
            {
                result.indexMap[pair.Key] = pair.Value;
            }
            result.UseHashForSearching = UseHashForSearching;
            return result;
        }

        // Empties the table (a workbook cleared or disposed).
        internal void Clear()
        {
            entries.Clear();
            refCounts.Clear();
            indexes.Clear();
            indexMap.Clear();
        }

        // Drops the entries no cell uses; the indexes of the rest change, IndexMap maps old -> new.
        internal void RemoveUnnecessaryStrings()
        {
            indexMap.Clear();
            List<object> kept = new List<object>();
            List<int> keptCounts = new List<int>();
            indexes.Clear();
            for (int i = 0; i < entries.Count; i++)
            {
                if (refCounts[i] > 0)
                {
                    indexMap[i] = kept.Count;
                    indexes[entries[i]] = kept.Count;
                    kept.Add(entries[i]);
                    keptCounts.Add(refCounts[i]);
                }
            }
            entries.Clear();
            entries.AddRange(kept);
            refCounts.Clear();
            refCounts.AddRange(keptCounts);
        }

        private int Find(object key)
        {
            if (UseHashForSearching)
            {
                int index;
                return indexes.TryGetValue(key, out index) ? index : -1;
            }
            return entries.IndexOf(key);
        }
    }
}
