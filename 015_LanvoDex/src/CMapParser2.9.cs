/*
 * Part of CMapParser2 that holds a font uri rewrite and a set of lazy accessors. FontUriOrganize
 * rewrites a font uri pass by pass, choosing each replacement from the character after the first
 * backslash. CodeToName2, NameToUnicode and BaseName compute their value through BuildCharMap,
 * ReadDictionary or ResolveFontName on first request and keep it in kxv, kxw or kxy. DefaultEntry
 * calls ResolveFontEntry while kxz has no value. A ready flag and a Type3 check on fontViewer
 * complete this part.
 */
using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class CMapParser2
{
    #region Private

    /// <summary>
    /// Resolves the backslash sequences in a font uri.
    /// </summary>
    /// <param name="fonturi">font uri</param>
    /// <returns></returns>
    private string FontUriOrganize(string fonturi)
    {
        string strend;
        int indexoffirst;
        int length = 5;
        // Each pass takes the character just after the first backslash and applies the replacement
        // that character selects; the loop runs until the searched string is gone. With no
        // backslash, IndexOf gives -1, so strend is the first character; with a trailing
        // backslash, strend stays empty.
        while (fonturi.Contains(PdfNamedAction.b("", length)))
        {
            indexoffirst = fonturi.IndexOf('\\');
            strend = string.Empty;
            if (indexoffirst + 1 < fonturi.Length)
            {
                strend = fonturi.Substring(indexoffirst + 1, 1);
            }
            if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else if (strend == PdfNamedAction.b("", length))
            {
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), PdfNamedAction.b("", length));
            }
            else
            {
                // A following character that matches none of the branches above has its target
                // string replaced by nothing.
                fonturi = fonturi.Replace(PdfNamedAction.b("", length), "");
            }
        }
        return fonturi;
    }

    #endregion

    #region Get method

    /// <summary>
    /// Get the dictionary, building it on first use.
    /// </summary>
    internal Dictionary<double, string> CodeToName2()
    {
        // Built once by BuildCharMap and then returned as the same instance, so every caller
        // shares and sees changes to one dictionary.
        if (kxv == null)
        {
            kxv = this.BuildCharMap();
        }
        return kxv;
    }

    /// <summary>
    /// Get the dictionary, reading it on first use.
    /// </summary>
    internal Dictionary<string, string> NameToUnicode()
    {
        // Read once by ReadDictionary, then the same dictionary instance is returned on each call.
        if (kxw == null)
        {
            kxw = ReadDictionary();
        }
        return kxw;
    }

    /// <summary>
    /// Get the base name, resolving it on first use.
    /// </summary>
    public string BaseName()
    {
        // Only a non-null name is kept, so if ResolveFontName returns null it runs again on the
        // next call.
        if (kxy != null)
        {
            return kxy;
        }

        kxy = this.ResolveFontName();

        return kxy;
    }

    /// <summary>
    /// Get the entry, resolving it while it has no value.
    /// </summary>
    public KeyValuePair<string, string> DefaultEntry()
    {
        // kxz is a struct pair, so its Value is tested; while Value is null, each call goes to
        // ResolveFontEntry, and this method does not store the result.
        if (kxz.Value == null)
        {
            return ResolveFontEntry();
        }
        else
        {
            return kxz;
        }
    }

    internal bool IsReady()
    {
        return this.kya;
    }

    internal void SetReady(bool ready)
    {
        this.kya = ready;
    }

    /// <summary>
    /// Whether the viewer is not a Type3 font.
    /// </summary>
    /// <returns></returns>
    internal bool IsNotType3Font()
    {
        // Also true when fontViewer is null, since the is test fails on null.
        return !(fontViewer is Type3Font);
    }

    #endregion

    internal delegate void ExtraInfo(string key, CMapParser2 parser, string value, bool flag);
}
