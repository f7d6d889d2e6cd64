/*
 * Wraps a PDF dictionary describing an action and gives typed reads and writes of its entries,
 * each keyed by a string that PdfNamedAction.b produces. One constructor adopts an existing
 * dictionary, the other builds a new one from a script, target and visibility. GetBrush returns
 * that same dictionary, so writes made here reach its other holders.
 */
using System;
using LanvoDex.Actions;

internal class ActionBinding : IBrushProvider
{
    private PdfDictionary dictionary;

    private bool enabled;

    public ActionBinding(PdfDictionary dictionary, bool enabled)
    {
        // Keeps the caller's dictionary by reference rather than copying it.
        this.dictionary = dictionary;
        this.enabled = enabled;
    }

    public ActionBinding(string script, string target, bool visible)
    {
        int num = 9;
        dictionary = new PdfDictionary();
        // Fills a fresh dictionary with the script as a string, a fixed name, the target as a name
        // and the visibility flag.
        dictionary.SetValue2(PdfNamedAction.b("Ì", num), new PdfString(script));
        dictionary.SetValue2(PdfNamedAction.b("Ì", num), new PdfName(PdfNamedAction.b("Ì", num)));
        dictionary.SetValue2(PdfNamedAction.b("Ì", num), new PdfName(target));
        dictionary.SetValue2(PdfNamedAction.b("Ì", num), new PdfBooleanObject(visible));
        enabled = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfObject GetBrush()
    {
        return dictionary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled()
    {
        return enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ReadScript()
    {
        string text = "";
        int num = 15;
        // Returns an empty string when the entry is absent or holds something other than a string
        // or an indirect reference.
        if (dictionary.ContainsKey2(PdfNamedAction.b("S", num)))
        {
            if (dictionary.kiu(PdfNamedAction.b("S", num)) is PdfString)
            {
                text = (dictionary.kiu(PdfNamedAction.b("S", num)) as PdfString).mqm();
            }
            else if (dictionary.kiu(PdfNamedAction.b("S", num)) is IndirectReference)
            {
                // An indirect reference is resolved through GetInnerObject and must lead to a
                // PdfString.
                text = ((dictionary.kiu(PdfNamedAction.b("S", num)) as IndirectReference).GetInnerObject() as PdfString).mqm();
            }
        }
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteScript(string script)
    {
        // Null, empty and whitespace-only scripts are ignored, which leaves any existing entry as
        // it is.
        if (script != null && script.Trim() != "")
        {
            int num = 19;
            dictionary.SetValue2(PdfNamedAction.b("L", num), new PdfString(script));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ReadName()
    {
        int num = 0;
        // Returns a constant derived from a fixed literal, independent of the dictionary's
        // contents.
        return PdfNamedAction.b("¦", num);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ReadTarget()
    {
        string text = "";
        int num = 8;
        if (dictionary.ContainsKey2(PdfNamedAction.b("ñ", num)))
        {
            // When the target entry is present, it must be a PdfName.
            text = (dictionary.kiu(PdfNamedAction.b("ñ", num)) as PdfName).aeee();
        }
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void AppendScript(string script)
    {
        if (script != null && script.Trim() != "")
        {
            int num = 17;
            dictionary.SetValue2(PdfNamedAction.b("ö", num), new PdfString(script));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool ReadVisible()
    {
        // Visibility defaults to true when the dictionary has no such entry.
        bool result = true;
        int num = 10;
        if (dictionary.ContainsKey2(PdfNamedAction.b("ó", num)))
        {
            result = (dictionary.kiu(PdfNamedAction.b("ó", num)) as PdfBooleanObject).abwv();
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteVisible(bool visible)
    {
        int num = 5;
        dictionary.SetValue2(PdfNamedAction.b("Ü", num), new PdfBooleanObject(visible));
    }
}
