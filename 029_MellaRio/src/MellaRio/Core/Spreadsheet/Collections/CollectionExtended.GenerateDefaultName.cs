// Written from its callers (XlsChartsCollection, XlsShape.GenerateDefaultName, XlsWorkbook.PromptForPassword): a name for
// a new item, the prefix followed by the first number from 1 that no item of the collection already bears (names
// compared without case, as the workbook compares sheet and style names).
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public abstract partial class CollectionExtended<T>
    {
        internal static string GenerateDefaultName(IEnumerable items, string prefix)
        {
            HashSet<string> names = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            if (items != null)
            {
                foreach (object item in items)
                {
                    string name = GetItemName(item);
                    if (name != null)
                        names.Add(name);
                }
            }
            for (int number = 1; ; number++)
            {
                string name = prefix + number;
                if (!names.Contains(name))
                    return name;
            }
        }

        private static string GetItemName(object item)
        {
            if (item is INamedObject named)
                return named.Name;
            if (item is ITabSheet sheet)
                return sheet.Name;
            if (item is IChart chart)
                return chart.Name;
            if (item is XlsShape shape)
                return shape.Name;
            return null;
        }
    }
}
