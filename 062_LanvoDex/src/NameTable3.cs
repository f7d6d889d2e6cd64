/*
 * Stores font name strings by name kind and language id, using one hash table each for full name,
 * subfamily, PostScript name and family name. SetName fills these tables. LookupName prefers the
 * language id 0x409 entry and otherwise returns any stored value. GetRequiredName throws when
 * nothing is found, and GetAllNames returns the strings for every stored language. Kinds that have
 * no table, such as FontId and Version, are ignored on write and read back as null or an empty
 * array.
 */
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;
using System;
using System.Collections;

internal class NameTable3
{
    private readonly Hashtable familyNames = new Hashtable();
    private readonly Hashtable fullNames = new Hashtable();
    private readonly Hashtable postScriptNames = new Hashtable();
    private readonly Hashtable subfamilyNames = new Hashtable();

    internal void SetName(NameString postEncoding, int languageId, string nameString)
    {
        Hashtable nameStrings = this.GetNameStrings(postEncoding);
        if ((nameStrings != null) && sprᾘ.IsNotNullOrEmpty(nameString))
        {
            // A later call with the same kind and language overwrites the earlier string.
            nameStrings[languageId] = nameString;
        }
    }

    internal string GetRequiredName(NameString nameId)
    {
        string str = this.LookupName(nameId);
        if (str == null)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }
        return str;
    }

    internal string LookupName(NameString nameId)
    {
        string str = null;
        Hashtable nameStrings = this.GetNameStrings(nameId);
        if (nameStrings == null)
        {
            return null;
        }
        if (nameStrings.Count > 0)
        {
            // A missing 0x409 key yields null from the Hashtable indexer, which sends the lookup
            // on to the fallback.
            str = (string) nameStrings[0x409];
        }
        if (str != null)
        {
            return str;
        }
        // Hashtable order is unspecified, so which language is returned here when 0x409 is absent
        // cannot be predicted.
        return (string) TryGetAnyValue(nameStrings);
    }

    internal string[] GetAllNames(NameString nameId)
    {
        Hashtable nameStrings = this.GetNameStrings(nameId);
        if (nameStrings == null)
        {
            return new string[0];
        }
        int index = 0;
        string[] array = new string[nameStrings.Count];
        // Strings come out in Hashtable order, not grouped or sorted by language id.
        foreach (string str in nameStrings.Values)
        {
            array[index] = str;
            index++;
        }
        return array;
    }

    private Hashtable GetNameStrings(NameString nameId)
    {
        switch (nameId)
        {
            case NameString.FullFontName:
                return this.fullNames;

            case NameString.SubFamilyName:
                return this.subfamilyNames;

            case NameString.FontId:
            case NameString.Version:
                return null;

            case NameString.PostSciptName:
                return this.postScriptNames;

            case NameString.FamilyName:
                return this.familyNames;
        }
        return null;
    }

    private static object TryGetAnyValue(Hashtable table)
    {
        foreach (object obj2 in table.Values)
        {
            // Returns the first value the enumeration yields, or null when the table is empty.
            return obj2;
        }
        return null;
    }
}
