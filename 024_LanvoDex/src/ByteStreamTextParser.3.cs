/*
 * Chooses a routine to turn a byte array into text by inspecting the PDF dictionaries that a list
 * of references points to, with a parallel list of names. A first pass resolves each reference,
 * follows a nested dictionary and collects the items of one array into a list of strings, stored
 * in the shared static nameValueLists under the matching name. A second pass reads keys on the
 * same dictionaries and hands the bytes to ExtractText, ExtractUnicodeText or ReadTextContent,
 * returning the first result it reaches. Every lookup goes through one cross table, which comes
 * from the page's document when a page is given.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ByteStreamTextParser
{
    /// <summary>
    /// Replaced at the start of each ExtractFieldName call that gets past the null check, so it
    /// holds only that call's lists and is shared by all callers.
    /// </summary>
    private static Dictionary<string, List<string>> nameValueLists;
    public static string ExtractFieldName(byte[] A_0, PdfPageBase A_1, List<PdfName> A_2, List<IEnabledCheck> A_3)
    {
        // With no names there is nothing to pair with the references, so null is returned before
        // any lookup.
        if (A_2 == null)
        {
            return null;
        }
        string a = null;
        // This empty table is kept only when A_1 is null; otherwise the page document's table
        // replaces it so that references resolve against that document.
        PdfCrossTable b = new PdfCrossTable();
        if (A_1 is PdfPageWidget)
        {
            b = (A_1 as PdfPageWidget).Document.CrossTable;
        }
        else if (A_1 != null)
        {
            b = A_1.Document.CrossTable;
        }
        nameValueLists = new Dictionary<string, List<string>>();
        // A_2 and A_3 are read by the same index, so A_3 needs at least as many entries as A_2;
        // entries that are not references are skipped.
        for (int c = 0; c < A_2.Count; c++)
        {
            if (!(A_3[c] is PdfReference))
            {
                continue;
            }
            PdfReference d = A_3[c] as PdfReference;
            PdfDictionary e = b.Dereference(d) as PdfDictionary;
            List<string> h = new List<string>();
            // The entry is skipped when the value under this key equals the comparison string;
            // only differing values go on to the nested lookup.
            if (!(e.GetValue(PdfNamedAction.DecryptString("\x5a", 13)).ToString() != PdfNamedAction.DecryptString("\x5a", 13)))
            {
                continue;
            }
            if (!e.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                continue;
            }
            PdfReference f = (e.GetValue(PdfNamedAction.DecryptString("\x5a", 13)) as PdfReference);
            PdfDictionary g = b.Dereference(f) as PdfDictionary;
            if (g == null)
            {
                continue;
            }
            if (!g.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                continue;
            }
            g.Items();
            // For each item with the matching key, the value is resolved as an array: numbers
            // become their integer text, for example 3 gives "3", and other items are trimmed of
            // '/' and passed through DecodeName.
            foreach (var i in g.Items())
            {
                if (!i.Key.GetValue().Equals(PdfNamedAction.DecryptString("\x5a", 13)))
                {
                    continue;
                }
                PdfArray j = b.Dereference(i.Value) as PdfArray;
                int k = j.ItemCount();
                string l = null;
                for (int m = 0; m < k; m++)
                {
                    if (j.GetItemAt(m) is PdfNumber)
                    {
                        PdfNumber n = j.GetItemAt(m) as PdfNumber;
                        int o = n.IntValue();
                        l = o.ToString();
                    }
                    else
                    {
                        l = DecodeName(j.GetItemAt(m).ToString().Trim(new char[] { '\x2f' }));
                    }
                    h.Add(l);
                }
            }
            // The list, empty if no item matched, is stored under the name trimmed of '/';
            // Dictionary.Add throws if two names trim to the same key.
            nameValueLists.Add(A_2[c].ToString().Trim(new char[] { '\x2f' }), h);
        }
        // Entries that meet no branch fall through to the next one, so the first entry that meets
        // a branch decides the result.
        for (int p = 0; p < A_2.Count; p++)
        {
            if (!(A_3[p] is PdfReference))
            {
                continue;
            }
            PdfReference q = A_3[p] as PdfReference;
            PdfDictionary r = b.Dereference(q) as PdfDictionary;
            string s = string.Empty;
            if (r.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                s = r.GetValue(PdfNamedAction.DecryptString("\x5a", 13)).ToString();
            }
            else if (r.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                s = r.GetValue(PdfNamedAction.DecryptString("\x5a", 13)).ToString();
            }
            // When this key holds the comparison value, the reference-aware ExtractText is used if
            // the second key is absent or matches too, and ExtractUnicodeText is used otherwise.
            if (r.GetValue(PdfNamedAction.DecryptString("\x5a", 13)).ToString() == PdfNamedAction.DecryptString("\x5a", 13))
            {
                if (!r.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13))
                    || r.GetValue(PdfNamedAction.DecryptString("\x5a", 13)).ToString() == PdfNamedAction.DecryptString("\x5a", 13))
                {
                    a = ExtractText(A_0, A_3, A_2, b);
                    return a;
                }
                a = ExtractUnicodeText(A_0, A_1, A_2, A_3);
                return a;
            }
            // Without this key the single-argument ExtractText, which needs only the bytes, is
            // used.
            if (!r.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                a = ExtractText(A_0);
                return a;
            }
            // A match of s against any of these values also takes the plain ExtractText path.
            if (s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13))
                || s.Equals(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                a = ExtractText(A_0);
                return a;
            }
            if (r.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                PdfReference t = (r.GetValue(PdfNamedAction.DecryptString("\x5a", 13)) as PdfReference);
                // A reference value selects ExtractUnicodeText; a direct value is compared as
                // text, giving plain ExtractText on a match and ReadTextContent otherwise.
                if (!PdfReference.AreEqual(t, null))
                {
                    a = ExtractUnicodeText(A_0, A_1, A_2, A_3);
                    return a;
                }
                string u = r.GetValue(PdfNamedAction.DecryptString("\x5a", 13)).ToString();
                if (u == PdfNamedAction.DecryptString("\x5a", 13))
                {
                    a = ExtractText(A_0);
                    return a;
                }
                a = ReadTextContent(A_0, A_3, A_2, b);
                return a;
            }
            if (r.ContainsKey(PdfNamedAction.DecryptString("\x5a", 13)))
            {
                a = ExtractUnicodeText(A_0, A_1, A_2, A_3);
                return a;
            }
        }
        // Reached when A_2 is empty or no entry met a branch, so a is still null.
        return a;
    }
}
