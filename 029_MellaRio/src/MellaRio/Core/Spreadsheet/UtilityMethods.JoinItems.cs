// Written from its callers (ShapeXmlSerializer.WriteShapeListAttribute and WriteJoinedAttribute, the VML
// shape writers of the .xlsx save): the style entries a shape collects (FillStyleEntries, "name:value" items) joined
// into one attribute value with the separator the caller passes. (The callers named it baju, a name UtilityMethods'
// other callers give to unrelated routines.)
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    internal static partial class UtilityMethods
    {
        internal static string JoinItems(string separator, List<string> items)
        {
            return string.Join(separator, items);
        }
    }
}
