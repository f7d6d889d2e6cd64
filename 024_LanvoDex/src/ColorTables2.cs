/*
 * Keeps a table that maps whole-number keys to strings, built on Hashtable with int keys and
 * string values. PopulateActions fills it with a fixed list of entries: each entry is a pair of
 * strings run through PdfNamedAction.DecodeString, and SetPageFromOctal reads the decoded key as
 * an octal number and stores the pair through AddPage. SetPage and AddPage write single entries,
 * and GetPageAt reads one back as a string. The table is the only state; PopulateActions must run
 * before lookups can find its entries, and a later write to the same key replaces the earlier
 * value.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

/// <summary>
/// Gets storage, hashing and enumeration from Hashtable; the methods below add typed access with
/// int keys and string values. Keys are boxed ints, so a lookup with a boxed long or a string of
/// the same digits does not match.
/// </summary>
internal class ColorTables2 : Hashtable
{
    /// <summary>
    /// Stores or replaces the value for key A_0. The write goes through base[], which calls
    /// Hashtable's indexer directly; a subclass that overrode the indexer would change AddPage and
    /// GetPageAt but not this method.
    /// </summary>
    public void SetPage(int A_0, string A_1)
    {
        base[A_0] = A_1;
    }

    /// <summary>
    /// Returns the string stored under A_0, or null when the key is absent, because Hashtable's
    /// indexer returns null for a missing key and casting null to string yields null. If some other
    /// code stored a non-string object under that key through the Hashtable API, the cast throws
    /// InvalidCastException.
    /// </summary>
    public string GetPageAt(int A_0)
    {
        return (string)this[A_0];
    }

    /// <summary>
    /// Adds or replaces the entry for A_0 through the indexer, so a duplicate key does not throw.
    /// Hashtable.Add would throw ArgumentException for a duplicate. PopulateActions relies on this
    /// through SetPageFromOctal, because the same key can be stored more than once.
    /// </summary>
    public void AddPage(int A_0, string A_1)
    {
        this[A_0] = A_1;
    }

    /// <summary>
    /// Loads the fixed set of entries, one SetPageFromOctal call per line, in source order. The
    /// table is not cleared first, so entries that are already there stay unless one of these keys
    /// replaces them. Running this again writes the same keys again rather than adding more.
    /// Hashtable allows one writer with concurrent readers, so readers on other threads should not
    /// run at the same time as a second writer.
    /// </summary>
    public void PopulateActions()
    {
        // The same value of a goes to every DecodeString call in this method, keys and values
        // alike. Changing it here changes the input of every decode at once.
        int a = 4;
        // Every call passes the same value pair, "14" with a, so all entries come from one value
        // input. Only the key input changes from line to line.
        SetPageFromOctal(PdfNamedAction.DecodeString("7101", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("5062", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1267", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("5162", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("7262", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("5262", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1363", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("7363", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("5363", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1464", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("7464", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1565", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("3465", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("5565", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("3565", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2162", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("4162", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("6162", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2262", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("4262", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2363", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1362", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2462", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("3463", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1563", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("3563", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2664", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2062", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1262", a), PdfNamedAction.DecodeString("14", a));
        // This key input repeats one used earlier in the list, as several others do further down.
        // Because AddPage assigns through the indexer, a repeated key leaves one entry, holding
        // the value from the later call.
        SetPageFromOctal(PdfNamedAction.DecodeString("1363", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2563", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1464", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("3164", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("6264", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1564", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("3264", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("6164", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2565", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("5465", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("7465", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("6265", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("5464", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("7565", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("4363", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("6465", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("6565", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1165", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("2165", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("1262", a), PdfNamedAction.DecodeString("14", a));
        // From here the encoded key inputs grow from four to five characters. They go through the
        // same DecodeString call and the same base-8 parse as the earlier ones.
        SetPageFromOctal(PdfNamedAction.DecodeString("35677", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("35679", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("31658", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("39258", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("41259", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("53143", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37700", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("44253", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("33661", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("41776", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("39773", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("36757", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("36759", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("33730", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("38268", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("40269", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("53153", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("31756", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("39356", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("46179", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37757", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("45253", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("35156", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37112", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("46159", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("31635", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("38735", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("42177", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("32056", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37056", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("33757", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("34771", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("45252", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37771", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("38259", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("41266", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("33454", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("36777", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37541", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("31554", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("35777", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("30177", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37056", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("32055", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37176", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37256", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("44156", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("45256", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("31364", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37356", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("40179", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("33351", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("36156", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("37155", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("41253", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("33556", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("35656", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("35457", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("31141", a), PdfNamedAction.DecodeString("14", a));
        // The encoded key inputs get longer again here, yet each still ends in one Convert.ToInt32
        // call with base 8. The decoded text must therefore fit in 32 bits, or that call throws.
        SetPageFromOctal(PdfNamedAction.DecodeString("331176", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("344253", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("356157", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("335756", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("331177", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("331475", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("357773", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("330975", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("340374", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("335375", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("340275", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("337271", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("342462", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("352557", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("337757", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("342253", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("334653", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("342576", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("363041", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("337152", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("342152", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("337760", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("347271", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("351773", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("3361013", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("347157", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("352157", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("331441", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("340471", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("344252", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("330755", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("335655", a), PdfNamedAction.DecodeString("14", a));
        SetPageFromOctal(PdfNamedAction.DecodeString("335660", a), PdfNamedAction.DecodeString("14", a));
        // This is the last entry. A throw from DecodeString or from the octal parse in any earlier
        // call stops the method at that line, leaving only the entries stored before it.
        SetPageFromOctal(PdfNamedAction.DecodeString("341176", a), PdfNamedAction.DecodeString("14", a));
    }

    /// <summary>
    /// Parses the key text A_0 as base 8 and stores A_1 under the resulting int, so the text "17"
    /// becomes key 1*8+7 = 15. The method is protected, so derived classes can load entries the
    /// same way.
    /// </summary>
    protected void SetPageFromOctal(string A_0, string A_1)
    {
        // Convert.ToInt32 with base 8 accepts only the digits 0 through 7 and throws
        // FormatException on any other character. A null string gives 0. A value needing more than
        // 32 bits throws OverflowException. A full 32-bit pattern such as "37777777777" comes back
        // as the negative int -1 rather than throwing.
        int num = Convert.ToInt32(A_0, 8);
        // The store goes through AddPage, not SetPage, so it uses the overridable indexer and
        // replaces an existing key quietly instead of failing.
        AddPage(num, A_1);
    }
}
