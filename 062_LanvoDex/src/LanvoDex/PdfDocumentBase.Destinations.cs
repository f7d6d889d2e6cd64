// Named destinations of PdfDocumentBase, written from their callers (062 PdfPageBase.Resources ResolveElement: GetDestination(name|string)
// for an annotation's /Dest when the page is copied; 015 PdfPageBase.14 and the bookmark widgets: GetNamedDestination): the
// destination array a name stands for, looked up in the catalog's /Dests dictionary and its /Names /Dests name tree (ISO 32000
// 12.3.2.3); a dictionary value holds the array under /D.

namespace LanvoDex
{
    public abstract partial class PdfDocumentBase
    {
        internal PdfArray GetDestination(PdfName name)
        {
            return name == null ? null : FindNamedDestination(name.Value);
        }

        internal PdfArray GetDestination(PdfString text)
        {
            return text == null ? null : FindNamedDestination(text.Value);
        }

        internal PdfArray GetNamedDestination(PdfName name)
        {
            return GetDestination(name);
        }

        internal PdfArray GetNamedDestination(PdfString text)
        {
            return GetDestination(text);
        }

        private PdfArray FindNamedDestination(string key)
        {
            PdfDictionary catalog = Catalog;
            if (catalog == null || key == null)
            {
                return null;
            }
            PdfDictionary dests = PdfCrossTable.Dereference(catalog["Dests"]) as PdfDictionary;
            if (dests != null)
            {
                PdfArray found = DestinationArray(dests[key]);
                if (found != null)
                {
                    return found;
                }
            }
            PdfDictionary names = PdfCrossTable.Dereference(catalog["Names"]) as PdfDictionary;
            PdfDictionary tree = names == null ? null : PdfCrossTable.Dereference(names["Dests"]) as PdfDictionary;
            return tree == null ? null : DestinationArray(SearchNameTree(tree, key, 0));
        }

        private static PdfObject SearchNameTree(PdfDictionary node, string key, int depth)
        {
            if (node == null || depth > 64)
            {
                return null;
            }
            PdfArray pairs = PdfCrossTable.Dereference(node["Names"]) as PdfArray;
            if (pairs != null)
            {
                for (int i = 0; i + 1 < pairs.Count; i += 2)
                {
                    PdfObject entry = PdfCrossTable.Dereference(pairs[i]);
                    string entryKey = entry is PdfString ? ((PdfString)entry).Value : entry is PdfName ? ((PdfName)entry).Value : null;
                    if (entryKey == key)
                    {
                        return pairs[i + 1];
                    }
                }
            }
            PdfArray kids = PdfCrossTable.Dereference(node["Kids"]) as PdfArray;
            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfObject found = SearchNameTree(PdfCrossTable.Dereference(kids[i]) as PdfDictionary, key, depth + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private static PdfArray DestinationArray(PdfObject value)
        {
            value = PdfCrossTable.Dereference(value);
            PdfDictionary dictionary = value as PdfDictionary;
            if (dictionary != null)
            {
                value = PdfCrossTable.Dereference(dictionary["D"]);
            }
            return value as PdfArray;
        }
    }
}
