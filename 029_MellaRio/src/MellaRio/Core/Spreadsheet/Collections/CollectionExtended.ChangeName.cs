// Written from its callers (XlsChartsCollection.chart_NameChanged): a collection that keeps its items by name
// moves a renamed item from its old name (XlsEventArgs.oldValue) to its new one (newValue).
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public abstract partial class CollectionExtended<T>
    {
        internal static void ChangeName(Dictionary<string, T> hash, XlsEventArgs args)
        {
            string oldName = (string)args.oldValue;
            string newName = (string)args.newValue;
            T item = hash[oldName];
            hash.Remove(oldName);
            hash.Add(newName, item);
        }
    }
}
