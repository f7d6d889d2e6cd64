/*
 * Reads named destinations and builds a title string from action-style PDF dictionaries.
 * CollectDestinations starts at the document catalog's Names entry, resolves it when it is an
 * indirect reference, and switches to its Dests dictionary when one is present. It then flattens
 * the entries into a PropertyBag2 keyed by name strings. ComposeTitle takes a dictionary's D
 * string, or follows its Dest reference through a chain of A links and nests each D string it
 * finds into one path-like string. The two methods share only the page field and need no call
 * order.
 */
using System;
using System.Collections.Generic;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
    /// <summary>
    /// A stored value is the resolved inner object, or a FontCatalog around it for children of a
    /// Kids entry when page is set; what repeated keys do depends on PropertyBag2.Add.
    /// </summary>
    private PropertyBag2 CollectDestinations()
    {
        PropertyBag2 result = new PropertyBag2();
        PdfDictionary obj = null;
        // Without a Names entry the empty bag is returned.
        if (page.zvj().Document.Catalog.ContainsKey2("Names"))
        {
            if (page.zvj().Document.Catalog.kiu("Names") is PdfDictionary)
            {
                obj = page.zvj().Document.Catalog.kiu("Names") as PdfDictionary;
            }
            else if (page.zvj().Document.Catalog.kiu("Names") is IndirectReference)
            {
                obj = (page.zvj().Document.Catalog.kiu("Names") as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            // When Dests exists, the loop walks its entries instead of those of the Names
            // dictionary.
            if (obj != null && obj.ContainsKey2("Dests"))
            {
                obj = obj.kiu("Dests") as PdfDictionary;
            }
            // Any exception during the walk is swallowed, so the bag keeps whatever entries were
            // added before it.
            try
            {
                foreach (KeyValuePair<PdfName, PdfObject> item in obj.GetDictionary())
                {
                    // Only these two keys are expanded, and only one level deep; their children
                    // are not descended further.
                    if (item.Key.aeee() == "Dests" || item.Key.aeee() == "Kids")
                    {
                        PdfObject val = item.Value;
                        PdfDictionary val2 = ((val is IndirectReference) ? ((val as IndirectReference).GetInnerObject() as PdfDictionary) : (val as PdfDictionary));
                        foreach (KeyValuePair<PdfName, PdfObject> item2 in val2.GetDictionary())
                        {
                            PdfObject val3 = item2.Value;
                            if (val3 is IndirectReference)
                            {
                                val3 = (val3 as IndirectReference).GetInnerObject();
                            }
                            if (item.Key.aeee() == "Kids" && page != null)
                            {
                                result.Add(item2.Key.aeee(), new FontCatalog(page.zvj(), val3));
                            }
                            else
                            {
                                result.Add(item2.Key.aeee(), val3);
                            }
                        }
                    }
                    else
                    {
                        // Any other entry is stored directly, after resolving one level of
                        // indirection.
                        PdfObject val = item.Value;
                        if (val is IndirectReference)
                        {
                            val = (val as IndirectReference).GetInnerObject();
                        }
                        result.Add(item.Key.aeee(), val);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        return result;
    }

    private string ComposeTitle(PdfDictionary A_0)
    {
        string text = null;
        PdfString val = null;
        PdfDictionary val2 = null;
        // A direct D entry wins; the result is null when that entry is not a string.
        if (A_0.ContainsKey2("D"))
        {
            val = A_0.kiu("D") as PdfString;
            if (val != null)
            {
                text = val.mqm();
            }
            return text;
        }
        if (!A_0.ContainsKey2("Dest"))
        {
            val = A_0.kiu("Dest") as PdfString;
            if (val != null)
            {
                text = val.mqm();
            }
            return text;
        }
        val2 = (A_0.kiu("Dest") as IndirectReference).GetInnerObject() as PdfDictionary;
        // The visited set ends the walk when A links form a cycle, because a dictionary seen twice
        // stops the loop.
        HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
        while (val2.ContainsKey2("A") && visited.Add(val2))
        {
            if (val2.ContainsKey2("D"))
            {
                if (text != null)
                {
                    // Each later D wraps the text built so far: D strings "x" then "y" give
                    // "y/D[x]".
                    text = string.Format("{0}/D[{1}]", (val2.kiu("D") as PdfString).mqm(), text);
                }
                else
                {
                    text = (val2.kiu("D") as PdfString).mqm();
                }
            }
            val2 = (val2.kiu("A") as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        // The last dictionary reached adds its D with an /A/D wrapper, giving for example
        // "z/A/D[y/D[x]]", and then a /Dest suffix is appended.
        if (val2.ContainsKey2("D"))
        {
            if (text != null)
            {
                text = string.Format("{0}/A/D[{1}]", (val2.kiu("D") as PdfString).mqm(), text);
            }
            else
            {
                text = (val2.kiu("D") as PdfString).mqm();
            }
            text += string.Format("/Dest[{0}]", (A_0.kiu("Dest") as PdfString).mqm());
        }
        return text;
    }
}
