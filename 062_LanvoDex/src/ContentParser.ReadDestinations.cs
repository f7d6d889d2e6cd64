/*
 * ReadDestinations makes two passes over the parallel lists propNames and propValues, and in both
 * passes only values of type spr᳸ take part. The first pass rebuilds the static destinationMap:
 * each qualifying property name is mapped to strings taken from arrays in a dictionary it resolves
 * to. The second pass resolves each property again and uses entries of that dictionary to choose
 * ExtractText, DecodeText or ByteTextParser.ParseCMap, then returns the first result. The method
 * returns null when propNames is null or when no property reaches a branch that returns.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ContentParser
{
    /// <summary>
    /// Rebuilt on every call and static, so it holds only the most recent call's map, keyed by
    /// property name with '/' trimmed from both ends.
    /// </summary>
    private static Dictionary<string, List<string>> destinationMap;

    private static List<string> pageNames;

    public static string ReadDestinations(byte[] values, PdfPageBase page, List<sprិ> propNames,
                                            List<PdfObject> propValues)
    {
        // Every DecryptString call below passes this same value as its second argument.
        int stringKey = 16;
        if (propNames == null)
        {
            return null;
        }
        string value = null;
        // A fresh writer is used only when page is null; otherwise the cross table of the page's
        // document replaces it.
        PdfDocumentWriter2 cross = new PdfDocumentWriter2();
        if (page is PdfPageWidget)
        {
            cross = (page as PdfPageWidget).Document.CrossTable;
        }
        else if (page != null)
        {
            cross = page.Document.CrossTable;
        }
        destinationMap = new Dictionary<string, List<string>>();
        // propValues is indexed with the same i, so it needs at least propNames.Count items or the
        // indexer throws.
        for (int i = 0; i < propNames.Count; i++)
        {
            if (!(propValues[i] is spr᳸))
            {
                continue;
            }
            PdfDictionary dic = cross.ResolveReference(propValues[i]) as PdfDictionary;
            List<string> names = new List<string>();
            if (!(dic.ᜈ(PdfNamedAction.DecryptString("", stringKey)).ToString() != PdfNamedAction.DecryptString("", stringKey)))
            {
                continue;
            }
            if (!dic.ᜆ(PdfNamedAction.DecryptString("", stringKey)))
            {
                continue;
            }
            spr᳸ reference = dic.ᜈ(PdfNamedAction.DecryptString("", stringKey)) as spr᳸;
            PdfDictionary destinations = cross.ResolveObject(reference) as PdfDictionary;
            if (destinations == null || !destinations.ᜆ(PdfNamedAction.DecryptString("", stringKey)))
            {
                continue;
            }
            destinations.dmh();
            // Only entries whose key matches the decrypted string add to names, and names collects
            // values from every such entry in turn.
            foreach (KeyValuePair<sprិ, PdfObject> entry in destinations.dmh())
            {
                if (!entry.Key.ᜅ().Equals(PdfNamedAction.DecryptString("", stringKey)))
                {
                    continue;
                }
                string s = default(string);
                PdfArray array = cross.ResolveReference(entry.Value) as PdfArray;
                int count = array.Count;
                // Each array element adds exactly one string, so three elements add three names.
                for (int w = 0; w < count; w++)
                {
                    if (array.ᜂ(w) is PdfNumber)
                    {
                        PdfNumber pdfNumber = array.ᜂ(w) as PdfNumber;
                        // A number is stored as the decimal text of GetStatus, so a status of 3
                        // becomes "3".
                        int m = pdfNumber.GetStatus();
                        s = m.ToString();
                    }
                    else
                        s = ByteTextParser.ResolveActionName(array.ᜂ(w).ToString().Trim('/'));
                    names.Add(s);
                }
            }
            // The list may be empty if no entry matched. Dictionary.Add throws if two property
            // names trim to the same key, such as "/A" and "A".
            destinationMap.Add(propNames[i].ToString().Trim('/'), names);
        }
        // The checks run in a fixed order, and the first branch that matches ends the whole
        // method. A property that matches no branch passes control to the next property.
        for (int r = 0; r < propNames.Count; r++)
        {
            if (!(propValues[r] is spr᳸))
            {
                continue;
            }
            PdfDictionary action = cross.ResolveReference(propValues[r]) as PdfDictionary;
            // actionName stays empty when neither lookup succeeds, so the long comparison below is
            // then made against an empty string.
            string actionName = string.Empty;
            if (action.ᜆ(PdfNamedAction.DecryptString("", stringKey)))
            {
                actionName = action.ᜈ(PdfNamedAction.DecryptString("", stringKey)).ToString();
            }
            else if (action.ᜆ(PdfNamedAction.DecryptString("", stringKey)))
            {
                actionName = action.ᜈ(PdfNamedAction.DecryptString("", stringKey)).ToString();
            }
            if (action.ᜈ(PdfNamedAction.DecryptString("", stringKey)).ToString() == PdfNamedAction.DecryptString("", stringKey))
            {
                if (!action.ᜆ(PdfNamedAction.DecryptString("", stringKey))
                    || action.ᜈ(PdfNamedAction.DecryptString("", stringKey)).ToString() == PdfNamedAction.DecryptString("", stringKey))
                {
                    // This overload receives both lists and the cross table, unlike the
                    // one-argument ExtractText calls further down.
                    value = ExtractText(values, propValues, propNames, cross);
                    return value;
                }
                value = ByteTextParser.ParseCMap(values, page, propNames, propValues);
                return value;
            }
            // Reached only when the first test failed, and it returns whenever the tested key is
            // absent.
            if (!action.ᜆ(PdfNamedAction.DecryptString("", stringKey)))
            {
                value = ExtractText(values);
                return value;
            }
            if (actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey))
                || actionName.Equals(PdfNamedAction.DecryptString("", stringKey)))
            {
                value = ExtractText(values);
                return value;
            }
            if (action.ᜆ(PdfNamedAction.DecryptString("", stringKey)))
            {
                spr᳸ target = action.ᜈ(PdfNamedAction.DecryptString("", stringKey)) as spr᳸;
                // If the value is not an spr᳸, the method falls back to ParseCMap below instead of
                // DecodeText.
                if (target != null)
                {
                    string targetName = action.ᜈ(PdfNamedAction.DecryptString("", stringKey)).ToString();
                    if (targetName == PdfNamedAction.DecryptString("", stringKey))
                    {
                        value = ExtractText(values);
                        return value;
                    }
                    value = DecodeText(values, propValues, propNames, cross);
                    return value;
                }
                value = ByteTextParser.ParseCMap(values, page, propNames, propValues);
                return value;
            }
            // This is the last branch, and control reaches it only when every earlier test for
            // this property failed.
            if (action.ᜆ(PdfNamedAction.DecryptString("", stringKey)))
            {
                value = ByteTextParser.ParseCMap(values, page, propNames, propValues);
                return value;
            }
        }
        // Still null here if no property returned inside the loop.
        return value;
    }
}
