/*
 * Keeps a lookup from integer codes to name strings on top of a non-generic Hashtable, storing
 * each code as a boxed int key. Entries come in through SetEntry, the int indexer, or
 * PopulateDefaults, which gets both code text and name text from nested helper calls and hands
 * each pair to SetOctalEntry. SetOctalEntry parses the code text as a base-8 number and then
 * stores through the same int indexer, so every write path ends in one overwriting assignment on
 * the base table. No constructor is declared, so a new table starts empty and holds the defaults
 * only after PopulateDefaults has run; lookups before that return null.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

/// <summary>
/// Because this derives from Hashtable rather than wrapping it, inherited members such as Count,
/// ContainsKey, Remove, Clear and enumeration work on the same storage that the int-typed members
/// below fill. Enumerating yields DictionaryEntry items whose keys are boxed ints and whose values
/// are the stored names, in an order set by the hash buckets rather than by when entries were
/// added, so code that needs the default sequence cannot get it back by iterating.
/// </summary>
internal class NamedActionTable : Hashtable
{
    /// <summary>
    /// Stores name under code, replacing any name already held for that code instead of throwing as
    /// Hashtable.Add would on a duplicate key. A null name is stored as a present entry, so
    /// ContainsKey(code) becomes true while the int indexer still reads back null. Behaves the same
    /// as the indexer setter, so callers can use either form.
    /// </summary>
    public void SetEntry(int code, string name)
    {
        // Indexing base with an int boxes it to Int32, and that is the key type every lookup in
        // this class must match; a value set through the inherited object indexer with a long or
        // short of the same number lands under a different key, because boxed numbers of different
        // types don't compare equal.
        base[code] = name;
    }

    /// <summary>
    /// Adds an int-typed overload beside Hashtable's object indexer, so a call with an int argument
    /// binds here and gets a string back without a cast at the call site.
    /// </summary>
    public string this[int code]
    {
        get
        {
            // A missing code makes the base indexer return null, and casting null to string gives
            // null, so absent codes read as null rather than throwing; a non-string value placed
            // under the key through Add or the object indexer makes this cast throw
            // InvalidCastException instead.
            return (string)base[code];
        }

        set
        {
            // Same overwrite-on-duplicate store as SetEntry, with no check on the value, so
            // assigning null keeps the key present with a null name rather than removing it.
            base[code] = value;
        }
    }

    /// <summary>
    /// Adds the default code-to-name pairs through a fixed sequence of SetOctalEntry calls. It
    /// never clears the table, so entries put in earlier by SetEntry or the indexer survive unless
    /// a default uses the same code, in which case the default replaces them. When two calls here
    /// yield the same code, the later one wins, so the order of the lines decides which name
    /// remains. If any call throws, for instance when a code text fails the octal parse, the method
    /// stops there and the assignments already made stay in the table.
    /// </summary>
    public void PopulateDefaults()
    {
        // The same value is passed as the second argument of every b call below. Each string is
        // produced by calling agkz on a byte array, with an extra int argument in every call but
        // the first, and then passing that result with this value to b.
        int key = 7;
        // The first argument is the code text, which must come out as a string of octal digits for
        // SetOctalEntry to accept it; the second is the name stored under the parsed code.
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199]), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 202, 195, 237, 217, 199], 15), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 199, 209, 220, 211], 4), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206], 11), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([193, 221, 207, 223], 0), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195, 249, 217, 204], 42), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 214, 196, 199, 227, 193, 213, 203, 251, 217, 199, 223, 214, 194, 209], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199, 217, 249], 38), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 210, 193, 199, 223, 223], 13), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195, 249, 217, 223, 214, 194, 209], 42), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 195, 223, 214, 194, 209, 217, 249], 2), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 199, 210, 203, 209, 196, 237], 2), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195, 249, 217, 223, 214, 194, 209], 42), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 203, 197, 217], 60), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206, 195, 227, 193, 210, 209, 200, 223, 217, 199, 249, 225, 193, 206, 209, 237], 50), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([203, 196, 238, 236, 238, 224, 249, 238, 224, 251, 239, 226, 239, 226, 226, 222, 223, 236, 237, 223], 5), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([193, 214, 225, 214, 198, 214, 199], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 214, 196, 199, 227, 193, 213, 203, 251, 217, 199, 223, 214, 194, 209], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195], 34), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([203, 196, 238, 238, 226, 251, 239, 234, 222, 233, 237, 226, 222, 238, 224, 249, 225, 233, 226, 226, 236, 225], 0), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([220, 253], 41), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199, 217, 249], 38), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 199, 192, 203, 210, 203, 203, 220], 8), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([203, 196, 238, 238, 226, 251, 239, 234, 222, 233, 237, 226, 222, 238, 224, 249, 225, 233, 226, 226, 236, 225], 0), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([193, 214, 209, 199], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199, 217, 249], 38), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([197, 203, 207, 199, 237, 211], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195, 249, 217, 199, 223, 214, 194, 209], 42), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206], 11), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 195, 223, 214, 194, 209, 217, 249], 2), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 203, 199, 207, 237, 211, 217, 249], 56), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 199, 210, 203, 209, 196, 237], 2), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([208, 237, 195, 203, 222, 217, 203, 198, 220], 2), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206, 195, 227, 193, 210, 209, 200, 223, 217, 199, 249, 225, 193, 206, 209, 237], 50), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([237, 222, 217, 200, 209], 32), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206, 195, 227, 193, 210, 209, 200, 223, 217, 199, 249, 225, 193, 206, 209, 237], 50), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195], 34), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199, 217, 249], 38), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 199, 210, 231], 0), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206], 11), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([197, 203, 207, 199, 237, 211], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 214, 196, 199, 227, 193, 213, 203, 251, 217, 199, 223, 214, 194, 209], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195], 34), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206, 195, 227, 193, 210, 209, 200, 223, 217, 199, 249, 217, 223, 193, 209, 237], 37), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 206, 193, 223, 211, 203, 195, 237, 217, 199], 34), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 210, 193, 199, 223, 223], 13), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195, 249, 217, 223, 214, 194, 209], 42), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195, 249, 217, 204], 42), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 214, 196, 199, 227, 193, 213, 203, 251, 217, 199, 223, 214, 194, 209], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 250, 195, 203, 222, 217, 203, 198, 220], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 214, 203, 199, 206, 195, 249, 217, 199, 223, 214, 194, 209], 42), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([237, 223, 214, 194, 209, 217, 199, 237, 211], 63), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([221, 200, 214, 209, 201], 61), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199, 217, 249], 38), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([214, 225, 214, 199, 223, 223], 60), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 214, 196, 199, 227, 193, 213, 203, 251, 217, 199, 223, 214, 194, 209], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 214, 196, 199, 227, 193, 213, 203, 251, 217, 199, 223, 214, 194, 209], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 199, 199, 215], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206, 195, 227, 193, 210, 209, 200, 223, 217, 199, 249, 217, 223, 193, 209, 237], 37), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([214, 222, 255], 47), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([200, 223, 249, 211, 217, 199, 210], 36), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([193, 218, 199], 0), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 223], 48), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([198, 214, 236], 5), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199], 17), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([195, 203, 214, 211, 199, 249, 211, 214, 195, 217], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 214, 196, 199, 227, 193, 213, 203, 251, 217, 199, 223, 214, 194, 209], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 203, 222, 206, 193, 217], 26), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 214, 193, 198, 193, 211, 199, 217, 249], 38), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([225, 236, 236, 210, 214, 213, 206, 228, 209], 5), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206, 195, 227, 193, 210, 209, 200, 223, 217, 199, 249, 225, 193, 206, 209, 237], 50), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([198, 193, 203, 206, 217, 220], 9), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 217, 206, 214, 200, 193, 206], 11), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 199, 193, 197], 2), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 249, 196, 199, 195, 236, 196, 216], 20), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 214, 206, 249, 211, 249], 23), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 249, 207, 214], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 199, 203, 211, 193, 199, 211], 6), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([224, 199, 222, 212, 203, 199, 219], 1), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 203, 237, 199], 40), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([214, 210, 199, 223, 222, 217, 193, 200, 219], 32), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 196, 207, 222], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 217, 214, 213, 204, 209, 201, 231], 36), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 196, 199], 27), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([202, 216, 227, 238, 239, 239, 224, 252], 12), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([234, 227, 238], 28), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 196], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([237, 222, 199, 196, 214, 216], 0), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 196], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 214, 209], 47), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 196], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 199, 198], 7), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 196], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 203, 202, 225, 212, 209, 201], 13), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 196], 26), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([213, 199, 214, 199, 197], 5), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 199, 210, 218], 38), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([214, 194, 207, 212, 199], 3), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([206, 209, 206, 206], 18), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([241, 242, 243, 238], 23), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 227, 216, 238, 239], 33), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([240, 20, 238, 239], 17), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 227, 240, 239, 239], 8), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 237, 239, 240, 239], 28), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 253, 21, 240, 239], 13), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 25, 25, 199], 58), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 214, 222, 214], 12), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 209, 253], 35), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 199, 226], 2), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([241, 25, 222], 47), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 211, 253], 27), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([214, 27, 25], 18), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([217, 241, 240, 207, 215], 65), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([238, 212, 238, 214], 63), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([237, 209, 20], 16), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 238, 236, 242, 25, 200], 13), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([24, 20, 238, 239, 238], 9), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 238, 240, 239, 239], 41), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 199, 197, 203, 209, 226, 217, 238, 239], 6), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([214, 238, 212, 239, 240, 236, 26, 217], 10), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 24, 216, 227, 216], 39), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 237, 239, 237], 19), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 203, 198, 226, 239], 11), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([230, 25, 216, 227, 238, 239], 10), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([231, 236, 238, 25, 215], 0), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 224, 211, 227, 238, 223, 226], 43), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([213, 227, 25, 240], 12), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([207, 228, 249, 240, 239, 237, 27], 7), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([208, 216, 240, 239, 239], 34), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([241, 242, 243, 238], 23), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 25, 216, 240], 35), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([26, 240, 198, 217, 239], 34), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([236, 216, 209, 227], 46), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([241, 25, 216], 34), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 222, 199, 24, 218], 36), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([26, 238, 223, 222], 37), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([220, 238, 21, 222, 214, 199, 198], 26), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([223, 25, 227, 27, 239, 238, 224], 5), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([220, 240, 25, 20], 46), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([236, 199, 240, 27, 217, 25], 18), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([220, 216, 238, 199, 211, 226], 62), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([222, 240, 236, 25, 224, 27, 223, 226], 64), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 222, 203, 196, 214], 15), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 214, 212, 240, 199, 24, 220], 12), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 216, 196, 214, 198], 27), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([194, 199, 212, 227, 20, 201], 2), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([216, 27, 24], 64), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([217, 239, 25, 209, 238, 212], 84), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([240, 209, 199, 201, 216], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([213, 24, 216, 212, 199, 199], 61), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([209, 20, 199, 211, 209], 13), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 25, 202, 212, 242, 25, 210, 233, 216, 240, 233], 14), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([196, 209, 20, 199, 220], 32), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([25, 212, 227, 238, 212, 199, 240], 49), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 24, 215, 200], 12), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([24, 238, 216, 234, 202, 20, 227, 207], 1), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 211, 214, 238], 4), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([25, 238, 208, 207, 235, 242, 24, 234, 25, 20, 232], 8), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([20, 238, 239, 213, 27, 219], 5), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([236, 212, 24, 202, 24, 211, 209, 209], 6), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([215, 209, 24, 20, 203, 215], 5), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 199, 27, 203, 208, 200, 216], 13), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 242, 216, 238, 198], 17), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([199, 199, 27, 203, 208, 200, 216], 13), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 242, 216, 238, 198, 8, 193, 236, 216], 4), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([216, 238, 219, 24, 20, 20], 17), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 216], 4), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([216, 203, 21, 199], 28), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([237, 203, 238, 240, 247, 209], 16), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([220, 203, 238, 240, 24, 238, 216], 9), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([24, 216, 200, 220, 201, 27], 22), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([26, 213, 24, 212, 199, 46], 34), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 209, 199, 237, 216, 214], 3), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([240, 213, 27, 239], 6), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([249, 27, 210, 196, 24, 246, 8, 212, 196, 199, 220, 249, 20, 228, 21], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([219, 240, 236, 28, 193], 7), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 199, 194, 7, 24, 215, 214, 238], 1), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([20, 238, 236, 236, 212, 199, 240], 49), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 20, 239, 240], 52), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([25, 240, 215], 6), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 237, 241, 25, 213], 37), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([218, 199, 195, 240, 196, 214], 29), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([214, 241, 196, 199, 196, 236], 42), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([249, 238, 20, 216, 238, 24, 20], 2), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([232, 238, 24, 20], 0), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([201, 199, 24, 237, 209, 26, 27], 1), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([242, 25, 209], 49), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([210, 214, 212, 240, 199, 24, 220], 12), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([215, 238, 239, 239], 23), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([195, 227, 201, 209, 249, 223, 224, 20, 201], 9), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 209, 214, 24, 216], 42), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([220, 237, 212, 209, 223, 216, 209, 238, 239], 0), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([236, 209, 238, 240], 3), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([215, 209, 24, 20, 203, 215], 5), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([221, 209, 24, 20, 203, 215], 29), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 212, 212, 214, 20], 56), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 212, 212, 214, 20], 56), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([208, 212, 227, 20, 240, 27, 21], 3), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 212, 212, 214, 20], 56), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([213, 27, 28, 249, 216, 25], 36), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 212, 212, 214, 20], 56), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([212, 238, 199, 24, 20], 17), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 212, 212, 214, 20], 56), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([203, 240, 199, 216, 24, 216, 227, 238], 60), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([220, 238, 21, 222, 214, 199, 198], 26), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([211, 203, 224, 214, 20, 199, 24, 227], 3), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([213, 240, 25, 222, 198, 25, 210, 214], 54), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([200, 238, 216, 203, 209, 20, 199], 0), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([213, 240, 25, 222, 198, 25, 210, 214], 54), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([20, 242, 210, 216, 25, 242, 239, 25, 216, 8, 216, 199, 24], 36), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 209, 214, 24, 216], 42), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([233, 216, 249, 196, 25, 235, 25, 201, 215, 204, 249], 24), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([240, 27, 25, 240, 227, 238, 239], 16), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([241, 25, 216], 34), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([236, 237, 240, 216, 25, 215, 209, 25], 56), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([215, 238, 209, 223, 25, 217, 203, 25], 15), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([236, 237, 240, 216, 25, 215, 209, 25], 56), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([20, 238, 208, 216, 219, 239, 25, 24, 212, 214, 238, 27, 249, 216, 25], 17), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 209, 214, 24, 216], 42), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([216, 209, 199, 24, 217, 204, 20, 24, 199], 29), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([21, 238, 212, 212, 214, 20], 56), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([215, 209, 24, 20, 203, 215], 5), key));
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([236, 24, 209, 24, 20, 203, 215], 2), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([27, 212, 203, 216, 25, 38], 85), key));
        // This is the last default. The table's Count afterwards equals the number of distinct
        // codes produced above, which can be smaller than the number of calls because repeated
        // codes collapse into one key.
        SetOctalEntry(LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([216, 240, 25, 38], 86), key), LanvoDex.Actions.PdfNamedAction.b(spr9906.agkz([221, 209, 196, 214, 216, 25, 20], 27), key));
    }

    /// <summary>
    /// Converts the code text from base 8 and stores the name through the int indexer, so it
    /// follows the same overwrite-on-duplicate rule. Protected visibility lets a derived table add
    /// octal-coded entries of its own. For example, "17" becomes 1*8+7 = 15, "777" becomes
    /// 7*64+7*8+7 = 511, and "0" becomes 0.
    /// </summary>
    protected void SetOctalEntry(string octalCode, string name)
    {
        // A null string converts to 0, so a null code text stores under key 0. An empty string
        // throws ArgumentOutOfRangeException, a digit 8 or 9 or any other non-octal character
        // throws FormatException, and a leading minus sign throws ArgumentException. Text needing
        // more than 32 bits overflows, while eleven digits whose top bit is set read as a negative
        // two's-complement value, so "37777777777" gives -1.
        int code = System.Convert.ToInt32(octalCode, 8);
        // Goes through this class's int indexer rather than base, so code keys end up boxed as
        // Int32 exactly like entries written by SetEntry, and the int getter finds them.
        this[code] = name;
    }
}
