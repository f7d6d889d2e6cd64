// Written from its caller: the .xlsx shared-strings reader (WorksheetXmlReader.ReadDefinedNames,
// ReadSharedStringIndexes) hands the table the strings' file index -> table index map (the entries that landed on an
// index other than their own, duplicates read into one entry) under the name SST: the map IndexMap keeps.
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    internal partial class SSTDictionary
    {
        internal Dictionary<int, int> SST
        {
            get { return indexMap; }
            set
            {
                indexMap.Clear();
                if (value == null)
                {
                    return;
                }
                foreach (KeyValuePair<int, int> pair in value)
                {
                    indexMap[pair.Key] = pair.Value;
                }
            }
        }
    }
}
