/*
 * Holds a lazily built, process-wide registry of function descriptors. Each descriptor gives an
 * id, a name, a byte-sized minimum and maximum argument count, the value kinds of its parameters
 * and the kind of its result. BuildTable fills a 266-slot array ordered by ascending id, then a
 * Hashtable keyed by name, plus further name-keyed entries that never enter the array. FindById
 * binary-searches the array, FindFunction reads the Hashtable with two special cases under
 * ArrayContext, and Register adds entries under an upper-cased key. Each of these three calls
 * BuildTable first if the array is still null. The other static members test a string, a node's
 * parent label or an id against fixed literals.
 */
using System;
using System.Collections;

/// <summary>
/// A descriptor of one function's call shape. All fields are internal and writable, and the objects
/// in functionTable and functionsByName are shared by every caller of FindById and FindFunction.
/// Changing a field on a returned descriptor therefore changes what every later lookup of that id
/// or name returns. The exceptions are the two ArrayContext cases in FindFunction, which build a
/// new object on each call.
/// </summary>
internal class FunctionDef {
    /// <summary>
    /// Id given to every descriptor that Register creates. The name-only entries added at the end
    /// of BuildTable pass the literal 255, the same value. No slot of functionTable has id 255: the
    /// ids jump from 252 to 261. So FindById(255) returns null and these descriptors are reachable
    /// only by name.
    /// </summary>
    private const int UnspecifiedId = 255;
    /// <summary>
    /// Key that FindById searches on. Ids in the table run from 0 up to 480, past the 0 to 255
    /// range of a byte, and ushort holds them. The id is not the slot index: slot 53 holds id 56
    /// and slot 265 holds id 480.
    /// </summary>
    internal ushort Id;
    /// <summary>
    /// Stored as given by the constructor. BuildTable's loop keys functionsByName by this exact
    /// string, while Register keys by its upper-cased form. So whether a FindFunction call finds an
    /// entry depends on which of the two paths added it.
    /// </summary>
    internal String Name;
    /// <summary>
    /// Lowest argument count the descriptor admits, filled by a byte cast in the constructor. In
    /// the table it ranges from 0, as in slots 0, 8 and 10, up to 5, as in slot 163. Among the
    /// name-only entries it reaches 8.
    /// </summary>
    internal byte MinArgs;
    /// <summary>
    /// Highest argument count, also cast to byte. In the table it takes small values such as 1 to 7
    /// and also 255. The constructor does not check MaxArgs against MinArgs; the shown entries all
    /// have MinArgs no greater than MaxArgs.
    /// </summary>
    internal byte MaxArgs;
    /// <summary>
    /// Per-position value kinds. The array is stored by reference, and its length need not equal
    /// the argument bounds. For example, slot 14 admits 2 or 3 arguments with the one-element
    /// ValueParams, and slot 225 admits exactly 4 with the three-element ArrayPairParams.
    /// </summary>
    internal ValueKind2[] ParamClasses;
    /// <summary>
    /// Kind of the result. It is mostly Value; for example, slots 1, 29, 75, 76, 82 and 111 give
    /// Reference, and slots 49 to 52, 77, 114, 115 and 175 give Array.
    /// </summary>
    internal ValueKind2 ReturnClass;
    /// <summary>
    /// One-element shape shared by most entries, such as slots 2, 3, 8 and 13. Every descriptor
    /// built with it holds the same array object. Writing an element of ValueParams, or of any of
    /// the shared arrays below, alters the parameter kinds of every such descriptor at once.
    /// </summary>
    internal static ValueKind2[] ValueParams = new ValueKind2[] { ValueKind2.Value };
    /// <summary>
    /// Shared one-element shape, used for example by slot 0 (0 to 255 arguments), slot 40 (exactly
    /// 3) and slot 72 (exactly 1). Descriptors with RefParams and ValueParams can have the same
    /// argument bounds yet differ only in this kind.
    /// </summary>
    internal static ValueKind2[] RefParams = new ValueKind2[] { ValueKind2.Reference };
    /// <summary>
    /// Shared one-element shape, used for example by slot 77 (id 83, which also returns Array),
    /// slot 113 (id 163) and the run of slots 212 to 224 (ids 303 to 315, except 309), which each
    /// take exactly 2 arguments.
    /// </summary>
    internal static ValueKind2[] ArrayParams = new ValueKind2[] { ValueKind2.Array };
    /// <summary>
    /// Three kinds: two Array positions followed by a Value. Used by slot 225 (id 316, exactly 4
    /// arguments) and slot 226 (id 317, 3 or 4 arguments). In both, the argument bounds exceed the
    /// array length.
    /// </summary>
    internal static ValueKind2[] ArrayPairParams = new ValueKind2[] { ValueKind2.Array, ValueKind2.Array,
            ValueKind2.Value };
    /// <summary>
    /// Two kinds, Reference then Value. Used for example by slot 29 (id 29, 2 to 4 arguments,
    /// Reference result), slot 75 (id 78, 3 to 5, Reference result) and the run of slots 234 to 238
    /// (ids 325 to 329), each exactly 2.
    /// </summary>
    internal static ValueKind2[] RefValueParams = new ValueKind2[] { ValueKind2.Reference, ValueKind2.Value };
    /// <summary>
    /// Three kinds, Reference, Value, Reference. Used by slot 247 (id 345, 2 or 3 arguments) and
    /// slot 248 (id 346, exactly 2).
    /// </summary>
    internal static ValueKind2[] RefValueRefParams = new ValueKind2[] { ValueKind2.Reference, ValueKind2.Value,
            ValueKind2.Reference };
    /// <summary>
    /// Two kinds, Value then Reference. Used by slots holding ids 1, 11, 28, 64, 100, 125, 170, 185
    /// and 344, and by one name-only entry that takes exactly 3 arguments. Under ArrayContext,
    /// FindFunction's special cases for ids 1 and 28 use ValueArrayParams instead.
    /// </summary>
    internal static ValueKind2[] ValueRefParams = new ValueKind2[] { ValueKind2.Value, ValueKind2.Reference };
    /// <summary>
    /// Four kinds: three Value positions, then a Reference. Among the shown entries, only the
    /// name-only entry that takes exactly 4 arguments uses it, so there the argument count and the
    /// array length agree.
    /// </summary>
    internal static ValueKind2[] ValueTripleParams = new ValueKind2[] { ValueKind2.Value, ValueKind2.Value,
            ValueKind2.Value, ValueKind2.Reference };
    /// <summary>
    /// Three kinds, Value, Reference, Value. Used by slot 159 (id 216), which admits 2 or 3
    /// arguments.
    /// </summary>
    internal static ValueKind2[] ValueRefValueParams = new ValueKind2[] { ValueKind2.Value, ValueKind2.Reference,
            ValueKind2.Value };
    /// <summary>
    /// Four kinds, Value, Reference, Reference, Value. Used by slots 83 and 84 (ids 101 and 102),
    /// each admitting 3 or 4 arguments.
    /// </summary>
    internal static ValueKind2[] ValueRefRefValueParams = new ValueKind2[] { ValueKind2.Value, ValueKind2.Reference,
            ValueKind2.Reference, ValueKind2.Value };
    /// <summary>
    /// Two kinds, Value then Array. Used by slot 218 (id 309, exactly 3 arguments) and by both
    /// descriptors that FindFunction builds for its ArrayContext special names.
    /// </summary>
    internal static ValueKind2[] ValueArrayParams = new ValueKind2[] { ValueKind2.Value, ValueKind2.Array };
    /// <summary>
    /// Three kinds, Reference, Reference, Value. Used by slot 49 (id 49, 1 to 4 arguments, Array
    /// result), slot 51 (id 51, same bounds and result) and one name-only entry with 2 or 3
    /// arguments.
    /// </summary>
    internal static ValueKind2[] RefRefValueParams = new ValueKind2[] { ValueKind2.Reference, ValueKind2.Reference,
            ValueKind2.Value };
    /// <summary>
    /// Four kinds: three Reference positions, then a Value. Used by slot 50 (id 50, 1 to 3
    /// arguments) and slot 52 (id 52, 1 to 4), both with an Array result.
    /// </summary>
    internal static ValueKind2[] RefRefRefValueParams = new ValueKind2[] { ValueKind2.Reference, ValueKind2.Reference,
            ValueKind2.Reference, ValueKind2.Value };

    /// <summary>
    /// The id-ordered array. It stays null until BuildTable assigns it, and that null is the test
    /// FindById, FindFunction and Register use to trigger the build. Once assigned, it has 266
    /// filled slots in strictly ascending Id order, which FindById's binary search relies on.
    /// </summary>
    private static FunctionDef[] functionTable;

    /// <summary>
    /// Created at class load so that BuildTable has an object to lock and Register has an object to
    /// query before any build. BuildTable replaces this instance with a new one, so any reference
    /// held from before a build no longer sees later entries.
    /// </summary>
    private static Hashtable functionsByName = new Hashtable();

    /// <summary>
    /// Copies the arguments into the fields. The two int counts are cast to byte, which in C#'s
    /// default unchecked context keeps only the low 8 bits. A call passing 256 would store 0 and
    /// 300 would store 44, while every count in the shown calls lies between 0 and 255. The
    /// parameter array is kept by reference, not copied.
    /// </summary>
    internal FunctionDef(ushort id, String name, int minArgs, int maxArgs,
            ValueKind2[] paramClasses, ValueKind2 returnClass) {
        Id = id;
        Name = name;
        MinArgs = (byte) minArgs;
        MaxArgs = (byte) maxArgs;
        ParamClasses = paramClasses;
        ReturnClass = returnClass;
    }

    internal static void Reset() {
    }

    internal static void Warmup() {
    }

    /// <summary>
    /// Returns true only when name equals one of the fixed literals, compared by C# string equality
    /// (ordinal and case-sensitive), so the same text in other casing gives false. A null name
    /// matches no case label of a string switch and falls through to false. The method does not
    /// touch the registry and does not need BuildTable to have run.
    /// </summary>
    internal static Boolean IsColorName(String name) {
        switch (name)
        {
            // The stacked case labels share the single return true below. Adding or removing a
            // label changes the accepted set without any other edit.
            case "\u0078\u006c\u002e\u0042\u0069\u0066\u0066":
            case "\u0078\u006c\u002e\u004e\u0075\u006c\u006c":
            case "\u0073\u0074\u003a\u0072\u0075\u006e":
            case "\u0073\u0074\u003a\u006c\u0061\u0072\u0067\u0065\u0052\u0075\u006e":
            case "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0065\u0067\u0069\u006e":
            case "\u006d\u006f\u0076\u006d\u0061\u0074\u0068":
            case "\u006d\u006f\u0076\u006d\u0061\u0074\u0068\u0050\u0061\u0072\u0061":
            case "\u006d\u006f\u0076\u006d\u0061\u0074\u0068\u0050\u0072":
            case "\u006d\u006f\u0076\u006d\u0061\u0074\u0068\u0052":
            case "\u006d\u006f\u0076\u006d\u0061\u0074\u0068\u0052\u0050\u0072":
            case "\u0073\u0077\u0070":
            case "\u0054\u0065\u0078\u0074\u0042\u006f\u0078":
            case "\u0077\u0027\u003a\u0073\u006f\u0066\u0074\u0068\u0079\u0070\u0068\u0065\u006e":
            case "\u0077\u0064\u003a\u006f\u0064\u0064\u0050\u0061\u0067\u0065\u0020\u0063\u0068\u0061\u0072\u0067\u0065\u0020\u0074\u0065\u0078\u0074":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Looks only at the node's parent, not at the node itself. A node with no parent, or whose
    /// parent has a null label, gives false. Otherwise the label is compared by string equality
    /// against a fixed set of literals.
    /// </summary>
    internal static Boolean IsColorFormula(SpreadsheetNode node) {
        // Parent() is called again on the next line rather than stored, so the check and the use
        // each make their own call.
        if (node.Parent() == null)
            return false;
        String label = node.Parent().Label();
        // Without this check a null label would reach the comparisons below. Those are string ==
        // comparisons that simply give false for null, so this early return does not change the
        // result, only skips the comparisons.
        if (label == null)
            return false;
        // Each match returns at once. The order of these tests does not affect the result, since
        // any match gives true.
        if (label == "\u006c\u0069\u0073\u0074\u006e\u0075\u006d")
            return true;
        if (label == "\u0078\u006c\u002e\u004e\u0075\u006c\u006c")
            return true;
        if (label == "\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e")
            return true;
        if (label == "\u0078\u006c\u002e\u0042\u0069\u0066\u0066")
            return true;
        // The last comparison's result is returned directly, so a label that matches none of the
        // literals gives false.
        return label == "\u0078\u006c\u002e\u004e\u0075\u006c\u006c";
    }

    /// <summary>
    /// Adds one descriptor with id UnspecifiedId under the upper-cased form of name, using the
    /// current culture's casing rules. BuildTable runs first if needed, so the built-in entries are
    /// in place before the duplicate check. The name must be non-null, since ToUpper is called on
    /// it.
    /// </summary>
    internal static void Register(String name, int minArgs, int maxArgs,
            ValueKind2[] paramClasses, ValueKind2 returnClass) {
        // Building here, before the check, matters for ordering. If the build ran after this Add,
        // BuildTable would replace functionsByName with a new Hashtable and the registered entry
        // would be lost. A later explicit BuildTable call still drops every Register entry.
        if (functionTable == null)
            BuildTable();
        // A name already present under the upper-cased key leaves the existing entry untouched,
        // whether it came from the build or from an earlier Register call. For example,
        // registering a name twice with different argument bounds keeps the first bounds. The
        // Hashtable indexer returns null for a missing key, which lets the Add run.
        if (functionsByName[name.ToUpper()] != null)
            return;
        // The stored descriptor keeps name in its original casing in Name, while the key is the
        // upper-cased form. FindFunction looks keys up exactly as passed, so a caller must use the
        // upper-cased spelling to reach this entry.
        functionsByName.Add(name.ToUpper(), new FunctionDef(UnspecifiedId, name, minArgs, maxArgs, paramClasses, returnClass));
    }

    /// <summary>
    /// Fills the id-ordered array and then the name map. The lock is taken on the Hashtable
    /// instance that functionsByName refers to when the method starts; the field is reassigned
    /// inside the block. Every entry is built with the constructor above, so each count passes
    /// through its byte cast.
    /// </summary>
    internal static void BuildTable() {
        lock (functionsByName)
        {
            // Size 266 gives slots 0 to 265, and each is assigned exactly once below. FindById
            // starts its search with high = Length - 1 = 265 and reads Id from every slot it
            // probes without a null check, so this size and the number of assignments must stay
            // equal.
            FunctionDef[] table = new FunctionDef[266];
            // Slots 0 to 52 have Id equal to their index, so for these ids the binary search lands
            // on slot id. For example, FindById(7) returns table[7].
            table[0] = new FunctionDef(0, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 255, RefParams, ValueKind2.Value);
            // This table entry for id 1 uses ValueRefParams with a Reference result. FindFunction
            // under ArrayContext returns a different, newly built descriptor with the same id and
            // bounds but ValueArrayParams. So the two paths give objects that differ in
            // ParamClasses.
            table[1] = new FunctionDef(1, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueRefParams, ValueKind2.Reference);
            table[2] = new FunctionDef(2, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[3] = new FunctionDef(3, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[4] = new FunctionDef(4, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 255, RefParams, ValueKind2.Value);
            table[5] = new FunctionDef(5, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[6] = new FunctionDef(6, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[7] = new FunctionDef(7, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[8] = new FunctionDef(8, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 1, ValueParams, ValueKind2.Value);
            table[9] = new FunctionDef(9, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 1, ValueParams, ValueKind2.Value);
            // Both bounds 0: the descriptor admits no arguments at all. The same holds for slots
            // 19, 34, 35, 60, 71, 122, 123 and 162.
            table[10] = new FunctionDef(10, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[11] = new FunctionDef(11, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 255, ValueRefParams, ValueKind2.Value);
            table[12] = new FunctionDef(12, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[13] = new FunctionDef(13, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[14] = new FunctionDef(14, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueParams, ValueKind2.Value);
            table[15] = new FunctionDef(15, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[16] = new FunctionDef(16, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[17] = new FunctionDef(17, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[18] = new FunctionDef(18, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[19] = new FunctionDef(19, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[20] = new FunctionDef(20, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[21] = new FunctionDef(21, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[22] = new FunctionDef(22, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[23] = new FunctionDef(23, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[24] = new FunctionDef(24, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[25] = new FunctionDef(25, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[26] = new FunctionDef(26, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[27] = new FunctionDef(27, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            // Id 28 is the second id that FindFunction's ArrayContext path rebuilds. This entry
            // keeps ValueRefParams, while that path supplies ValueArrayParams with the same 2 to 3
            // bounds and Value result.
            table[28] = new FunctionDef(28, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueRefParams, ValueKind2.Value);
            // One of the entries whose result is Reference, with 2 to 4 arguments over a two-kind
            // array.
            table[29] = new FunctionDef(29, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 4, RefValueParams, ValueKind2.Reference);
            table[30] = new FunctionDef(30, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[31] = new FunctionDef(31, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[32] = new FunctionDef(32, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[33] = new FunctionDef(33, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[34] = new FunctionDef(34, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[35] = new FunctionDef(35, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[36] = new FunctionDef(36, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[37] = new FunctionDef(37, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[38] = new FunctionDef(38, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[39] = new FunctionDef(39, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[40] = new FunctionDef(40, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[41] = new FunctionDef(41, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[42] = new FunctionDef(42, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[43] = new FunctionDef(43, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[44] = new FunctionDef(44, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[45] = new FunctionDef(45, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[46] = new FunctionDef(46, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[47] = new FunctionDef(47, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[48] = new FunctionDef(48, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            // Slots 49 to 52 are the entries here whose parameter arrays hold three or four kinds
            // and whose result is Array. Each is built from RefRefValueParams or
            // RefRefRefValueParams.
            table[49] = new FunctionDef(49, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 4, RefRefValueParams, ValueKind2.Array);
            table[50] = new FunctionDef(50, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 3, RefRefRefValueParams, ValueKind2.Array);
            table[51] = new FunctionDef(51, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 4, RefRefValueParams, ValueKind2.Array);
            table[52] = new FunctionDef(52, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 4, RefRefRefValueParams, ValueKind2.Array);
            // Ids 53, 54 and 55 are absent. Slot 53 holds id 56, and from here each Id exceeds its
            // index by 3, so FindById(54) finishes with low > high and returns null. Tracing
            // FindById(56): mid 132 (id 183), 65 (68), 32 (32), 48 (48), 56 (59), 52 (52), 54
            // (57), then 53, where id 56 matches.
            table[53] = new FunctionDef(56, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 5, ValueParams, ValueKind2.Value);
            table[54] = new FunctionDef(57, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 5, ValueParams, ValueKind2.Value);
            table[55] = new FunctionDef(58, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 5, ValueParams, ValueKind2.Value);
            table[56] = new FunctionDef(59, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 5, ValueParams, ValueKind2.Value);
            // Slot 57 widens the upper bound to 6 while keeping MinArgs 3, unlike its four
            // neighbours, which stop at 5.
            table[57] = new FunctionDef(60, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 6, ValueParams, ValueKind2.Value);
            table[58] = new FunctionDef(61, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefValueParams, ValueKind2.Value);
            table[59] = new FunctionDef(62, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, RefValueParams, ValueKind2.Value);
            table[60] = new FunctionDef(63, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[61] = new FunctionDef(64, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueRefParams, ValueKind2.Value);
            table[62] = new FunctionDef(65, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[63] = new FunctionDef(66, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[64] = new FunctionDef(67, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[65] = new FunctionDef(68, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[66] = new FunctionDef(69, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[67] = new FunctionDef(70, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[68] = new FunctionDef(71, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[69] = new FunctionDef(72, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[70] = new FunctionDef(73, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[71] = new FunctionDef(74, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[72] = new FunctionDef(75, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            table[73] = new FunctionDef(76, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            table[74] = new FunctionDef(77, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            // Id 78 takes 3 to 5 arguments and returns a Reference. The next slot skips ids 79 to
            // 81.
            table[75] = new FunctionDef(78, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 5, RefValueParams, ValueKind2.Reference);
            // Ids 79 to 81 are missing, so from this slot the gap between Id and index grows to 6
            // (slot 76 holds id 82).
            table[76] = new FunctionDef(82, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueParams, ValueKind2.Reference);
            // Takes one Array argument and returns Array. The next slot jumps to id 86, making the
            // offset 8.
            table[77] = new FunctionDef(83, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ArrayParams, ValueKind2.Array);
            table[78] = new FunctionDef(86, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            // The id jumps from 86 to 97, so slot 79 holds id 97 and the offset becomes 18. Any id
            // from 87 to 96 gives null from FindById.
            table[79] = new FunctionDef(97, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[80] = new FunctionDef(98, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[81] = new FunctionDef(99, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            // 2 to 255 arguments and a Reference result, built over ValueRefParams.
            table[82] = new FunctionDef(100, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 255, ValueRefParams, ValueKind2.Reference);
            table[83] = new FunctionDef(101, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 4, ValueRefRefValueParams, ValueKind2.Value);
            table[84] = new FunctionDef(102, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 4, ValueRefRefValueParams, ValueKind2.Value);
            // Ids 103 and 104 are absent, so slot 85 holds id 105 (offset 20). The following slots
            // skip again to 109 (offset 23) and 111 (offset 24).
            table[85] = new FunctionDef(105, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            table[86] = new FunctionDef(109, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[87] = new FunctionDef(111, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[88] = new FunctionDef(112, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[89] = new FunctionDef(113, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[90] = new FunctionDef(114, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[91] = new FunctionDef(115, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[92] = new FunctionDef(116, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[93] = new FunctionDef(117, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[94] = new FunctionDef(118, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[95] = new FunctionDef(119, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[96] = new FunctionDef(120, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 4, ValueParams, ValueKind2.Value);
            table[97] = new FunctionDef(121, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[98] = new FunctionDef(124, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueParams, ValueKind2.Value);
            table[99] = new FunctionDef(125, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueRefParams, ValueKind2.Value);
            table[100] = new FunctionDef(126, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[101] = new FunctionDef(127, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[102] = new FunctionDef(128, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[103] = new FunctionDef(129, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[104] = new FunctionDef(130, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            table[105] = new FunctionDef(131, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            // Ids 132 to 139 are absent, so slot 106 holds id 140 and the offset rises from 26 to
            // 34.
            table[106] = new FunctionDef(140, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[107] = new FunctionDef(141, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[108] = new FunctionDef(142, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[109] = new FunctionDef(143, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[110] = new FunctionDef(144, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 5, ValueParams, ValueKind2.Value);
            // Id 148 sits after a gap of three ids and before a gap up to 162. Its result is
            // Reference, with 1 or 2 arguments.
            table[111] = new FunctionDef(148, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Reference);
            // Slot 112 holds id 162, an offset of 50. FindById for any id from 149 to 161 returns
            // null.
            table[112] = new FunctionDef(162, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[113] = new FunctionDef(163, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ArrayParams, ValueKind2.Value);
            // Slots 114 and 115 take Array arguments and return Array. Slot 115 takes exactly 2
            // arguments, though ArrayParams has one kind.
            table[114] = new FunctionDef(164, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ArrayParams, ValueKind2.Array);
            table[115] = new FunctionDef(165, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Array);
            // Id 166 is absent, so slot 116 holds id 167 (offset 51).
            table[116] = new FunctionDef(167, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 6, ValueParams, ValueKind2.Value);
            table[117] = new FunctionDef(168, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 6, ValueParams, ValueKind2.Value);
            // Admits 0 to 255 arguments over the single Reference kind, the same bounds and shape
            // as slot 0.
            table[118] = new FunctionDef(169, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 255, RefParams, ValueKind2.Value);
            table[119] = new FunctionDef(170, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueRefParams, ValueKind2.Value);
            table[120] = new FunctionDef(171, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 4, ValueParams, ValueKind2.Value);
            table[121] = new FunctionDef(172, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[122] = new FunctionDef(173, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[123] = new FunctionDef(174, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            table[124] = new FunctionDef(175, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[125] = new FunctionDef(176, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[126] = new FunctionDef(177, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[127] = new FunctionDef(178, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[128] = new FunctionDef(179, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[129] = new FunctionDef(180, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 1, ValueParams, ValueKind2.Value);
            table[130] = new FunctionDef(181, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 1, ValueParams, ValueKind2.Value);
            table[131] = new FunctionDef(182, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[132] = new FunctionDef(183, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 255, RefParams, ValueKind2.Value);
            table[133] = new FunctionDef(184, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[134] = new FunctionDef(185, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueRefParams, ValueKind2.Value);
            table[135] = new FunctionDef(186, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[136] = new FunctionDef(187, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[137] = new FunctionDef(188, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[138] = new FunctionDef(189, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[139] = new FunctionDef(190, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            // Ids 191 and 192 are missing, so slot 140 holds id 193 (offset 53).
            table[140] = new FunctionDef(193, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[141] = new FunctionDef(194, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[142] = new FunctionDef(195, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[143] = new FunctionDef(196, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            table[144] = new FunctionDef(197, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[145] = new FunctionDef(198, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[146] = new FunctionDef(199, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            // Ids 200 to 203 are missing, so slot 147 holds id 204 (offset 57).
            table[147] = new FunctionDef(204, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[148] = new FunctionDef(205, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueParams, ValueKind2.Value);
            table[149] = new FunctionDef(206, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueParams, ValueKind2.Value);
            table[150] = new FunctionDef(207, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[151] = new FunctionDef(208, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[152] = new FunctionDef(209, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[153] = new FunctionDef(210, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[154] = new FunctionDef(211, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[155] = new FunctionDef(212, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[156] = new FunctionDef(213, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[157] = new FunctionDef(214, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[158] = new FunctionDef(215, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            // The only table slot built over ValueRefValueParams, so its positions have three
            // distinct kinds for up to 3 arguments.
            table[159] = new FunctionDef(216, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueRefValueParams, ValueKind2.Value);
            // Ids 217 and 218 are absent, so slot 160 holds id 219 (offset 59).
            table[160] = new FunctionDef(219, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 5, ValueParams, ValueKind2.Value);
            table[161] = new FunctionDef(220, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, ValueParams, ValueKind2.Value);
            table[162] = new FunctionDef(221, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 0, ValueParams, ValueKind2.Value);
            // MinArgs 5 is the largest lower bound in the table array.
            table[163] = new FunctionDef(222, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    5, 7, ValueParams, ValueKind2.Value);
            // Ids 223 to 226 are absent, so slot 164 holds id 227 (offset 63).
            table[164] = new FunctionDef(227, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            // Takes 1 to 255 arguments over ArrayParams, unlike the 1 to 255 entries around it,
            // which use RefParams.
            table[165] = new FunctionDef(228, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, ArrayParams, ValueKind2.Value);
            table[166] = new FunctionDef(229, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[167] = new FunctionDef(230, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[168] = new FunctionDef(231, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[169] = new FunctionDef(232, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[170] = new FunctionDef(233, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[171] = new FunctionDef(234, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[172] = new FunctionDef(235, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, RefParams, ValueKind2.Value);
            // Ids 236 to 243 are absent, so slot 173 holds id 244 (offset 71). The next two slots
            // jump to 247 (offset 73) and 252 (offset 77).
            table[173] = new FunctionDef(244, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[174] = new FunctionDef(247, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 5, ValueParams, ValueKind2.Value);
            // Exactly 2 arguments over RefParams with an Array result, the last Array-returning
            // entry in the table.
            table[175] = new FunctionDef(252, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefParams, ValueKind2.Array);
            // Ids 253 to 260 are absent, so slot 176 holds id 261 (offset 85). This gap contains
            // 255, the id every name-only entry below carries, so none of those can collide with a
            // table slot in FindById.
            table[176] = new FunctionDef(261, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            // Ids 262 to 267 are absent, so slot 177 holds id 268 (offset 91). From here ids run
            // without gaps up to 332.
            table[177] = new FunctionDef(268, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[178] = new FunctionDef(269, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[179] = new FunctionDef(270, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 5, ValueParams, ValueKind2.Value);
            table[180] = new FunctionDef(271, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[181] = new FunctionDef(272, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 5, ValueParams, ValueKind2.Value);
            table[182] = new FunctionDef(273, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[183] = new FunctionDef(274, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[184] = new FunctionDef(275, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[185] = new FunctionDef(276, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[186] = new FunctionDef(277, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[187] = new FunctionDef(278, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[188] = new FunctionDef(279, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[189] = new FunctionDef(280, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[190] = new FunctionDef(281, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[191] = new FunctionDef(282, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[192] = new FunctionDef(283, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[193] = new FunctionDef(284, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[194] = new FunctionDef(285, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[195] = new FunctionDef(286, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[196] = new FunctionDef(287, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[197] = new FunctionDef(288, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[198] = new FunctionDef(289, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[199] = new FunctionDef(290, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[200] = new FunctionDef(291, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[201] = new FunctionDef(292, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[202] = new FunctionDef(293, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[203] = new FunctionDef(294, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[204] = new FunctionDef(295, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[205] = new FunctionDef(296, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[206] = new FunctionDef(297, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[207] = new FunctionDef(298, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[208] = new FunctionDef(299, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[209] = new FunctionDef(300, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[210] = new FunctionDef(301, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[211] = new FunctionDef(302, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            // Slots 212 to 224 all take exactly 2 arguments over ArrayParams, except slot 218 (id
            // 309), which takes 3 over ValueArrayParams.
            table[212] = new FunctionDef(303, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[213] = new FunctionDef(304, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[214] = new FunctionDef(305, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[215] = new FunctionDef(306, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[216] = new FunctionDef(307, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[217] = new FunctionDef(308, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            // The single table entry built on ValueArrayParams. FindFunction's two ArrayContext
            // descriptors share the same array object.
            table[218] = new FunctionDef(309, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueArrayParams, ValueKind2.Value);
            table[219] = new FunctionDef(310, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[220] = new FunctionDef(311, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[221] = new FunctionDef(312, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[222] = new FunctionDef(313, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[223] = new FunctionDef(314, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            table[224] = new FunctionDef(315, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ArrayParams, ValueKind2.Value);
            // Slots 225 and 226 use ArrayPairParams. Slot 225 requires exactly 4 arguments and
            // slot 226 accepts 3 or 4.
            table[225] = new FunctionDef(316, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ArrayPairParams, ValueKind2.Value);
            table[226] = new FunctionDef(317, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 4, ArrayPairParams, ValueKind2.Value);
            // Slots 227 to 232 admit open-ended counts over RefParams. Slot 230 alone allows 0 as
            // the minimum.
            table[227] = new FunctionDef(318, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[228] = new FunctionDef(319, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[229] = new FunctionDef(320, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[230] = new FunctionDef(321, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 255, RefParams, ValueKind2.Value);
            table[231] = new FunctionDef(322, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[232] = new FunctionDef(323, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[233] = new FunctionDef(324, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, RefValueParams, ValueKind2.Value);
            // Slots 234 to 238 and 240 all take exactly 2 arguments over RefValueParams, so each
            // position has its own kind.
            table[234] = new FunctionDef(325, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefValueParams, ValueKind2.Value);
            table[235] = new FunctionDef(326, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefValueParams, ValueKind2.Value);
            table[236] = new FunctionDef(327, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefValueParams, ValueKind2.Value);
            table[237] = new FunctionDef(328, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefValueParams, ValueKind2.Value);
            table[238] = new FunctionDef(329, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefValueParams, ValueKind2.Value);
            table[239] = new FunctionDef(330, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, ArrayParams, ValueKind2.Value);
            table[240] = new FunctionDef(331, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefValueParams, ValueKind2.Value);
            table[241] = new FunctionDef(332, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            // Ids 333 to 335 are absent, so slot 242 holds id 336 (offset 94). It admits 0 to 255
            // arguments over ValueParams.
            table[242] = new FunctionDef(336, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    0, 255, ValueParams, ValueKind2.Value);
            table[243] = new FunctionDef(337, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            // Ids 338 to 341 are absent, so slot 244 holds id 342 (offset 98).
            table[244] = new FunctionDef(342, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[245] = new FunctionDef(343, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[246] = new FunctionDef(344, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 255, ValueRefParams, ValueKind2.Value);
            // Slots 247 and 248 share RefValueRefParams but differ in bounds: 2 to 3 for id 345,
            // exactly 2 for id 346.
            table[247] = new FunctionDef(345, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 3, RefValueRefParams, ValueKind2.Value);
            table[248] = new FunctionDef(346, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, RefValueRefParams, ValueKind2.Value);
            table[249] = new FunctionDef(347, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            // Ids 348 and 349 are absent, so slot 250 holds id 350 (offset 100).
            table[250] = new FunctionDef(350, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    4, 4, ValueParams, ValueKind2.Value);
            table[251] = new FunctionDef(351, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    3, 3, ValueParams, ValueKind2.Value);
            table[252] = new FunctionDef(352, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, ValueParams, ValueKind2.Value);
            table[253] = new FunctionDef(353, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            table[254] = new FunctionDef(354, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            // Ids 355 to 357 are absent, so slot 255 holds id 358 (offset 103). This entry takes 2
            // to 255 arguments.
            table[255] = new FunctionDef(358, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 255, ValueParams, ValueKind2.Value);
            table[256] = new FunctionDef(359, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 2, ValueParams, ValueKind2.Value);
            table[257] = new FunctionDef(360, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 1, RefParams, ValueKind2.Value);
            // Slots 258 to 264 (ids 361 to 367) each take 1 to 255 arguments over RefParams.
            table[258] = new FunctionDef(361, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[259] = new FunctionDef(362, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[260] = new FunctionDef(363, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[261] = new FunctionDef(364, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[262] = new FunctionDef(365, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[263] = new FunctionDef(366, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            table[264] = new FunctionDef(367, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    1, 255, RefParams, ValueKind2.Value);
            // Last slot, holding the largest id, 480, the value IsPlaceholderId tests for. It
            // starts the search's upper end, so FindById(480) finds it on the ninth probe: mids
            // 132, 199, 232, 249, 257, 261, 263, 264, then 265. Any id above 480 returns null.
            table[265] = new FunctionDef(480, "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                    2, 2, ValueParams, ValueKind2.Value);
            // The field is assigned only after all 266 slots are filled. A caller that sees
            // functionTable non-null therefore never reads a partly filled array.
            functionTable = table;
            // A new map replaces the old one. Entries placed in the old instance, including
            // anything Register added, are not carried over.
            functionsByName = new Hashtable();
            // Walks the array in slot order, so names are added in ascending id order.
            for (int i = 0; i < functionTable.Length; i++)
            {
                // Skips unset slots; in the code above every slot from 0 to 265 is assigned. The
                // key is Name exactly as stored, with no upper-casing, unlike Register.
                if (functionTable[i] != null)
                    functionsByName.Add(functionTable[i].Name, functionTable[i]);
            }
            // From here, descriptors are added to the name map only. They carry id 255, do not
            // appear in functionTable and cannot be found by FindById. The key passed to Add is a
            // separate literal from the descriptor's Name field, so the map key and Name need not
            // match.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 3, RefParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 3, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 3, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 5, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            // Takes 1 to 255 arguments, and the two entries after it have the same bounds.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 255, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 255, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 255, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            // The single use of ValueTripleParams. It fixes the count at 4, equal to that array's
            // length.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        4, 4, ValueTripleParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            // Lower bounds of 5 or more first appear among the name-only entries here.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        5, 7, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        5, 7, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        6, 7, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        6, 7, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 4, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 4, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 4, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 4, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 4, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 4, ValueParams, ValueKind2.Value));
            // Exactly 6 arguments; the next entry repeats these bounds.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        6, 6, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        6, 6, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        4, 5, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        4, 5, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        4, 5, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        5, 6, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            // MinArgs 8, the highest lower bound in the file, here and in the next entry, both
            // with a maximum of 9.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        8, 9, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        8, 9, ValueParams, ValueKind2.Value));
            // 7 to 8 arguments, repeated in the next entry.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        7, 8, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        7, 8, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        6, 7, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        4, 5, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        5, 6, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        4, 5, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 3, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 3, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 3, ValueParams, ValueKind2.Value));
            // A name-only entry on RefRefValueParams, admitting 2 or 3 arguments, so at most the
            // three positions of that array.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 3, RefRefValueParams, ValueKind2.Value));
            // Exactly 3 arguments over the two-kind ValueRefParams.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 3, ValueRefParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        6, 7, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        4, 5, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        5, 6, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 3, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        3, 3, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 255, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        2, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 255, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 1, ValueParams, ValueKind2.Value));
            // Last name-only entry. BuildTable ends here with the lock released, and functionTable
            // and the new functionsByName are both in place.
            functionsByName.Add("\u0077\u0064\u003a\u0066\u006c\u0064\u0063\u0068\u0061\u0072\u0065\u006e", new FunctionDef(255,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0072\u0042\u0067\u0063\u006f\u006c\u006f\u0072",
                        1, 2, ValueParams, ValueKind2.Value));
        }
    }

    /// <summary>
    /// The inverse of a membership test: returns false when name equals one of the listed literals
    /// and true for anything else. A null name matches no case label and gives true, and so does a
    /// listed text in different casing, since the comparison is ordinal and case-sensitive. The
    /// method does not consult the registry.
    /// </summary>
    internal static Boolean IsUnknownName(String name) {
        switch (name)
        {
            // All labels fall through to the single return false, so each listed literal is
            // treated the same way.
            case "\u006c\u0065\u0066\u0074":
            case "\u007a\u0065\u0072\u006f":
            case "\u0068\u0061\u006c\u0066\u0053\u0070\u0061\u0063\u0065":
            case "\u0075\u006d\u006c\u0061\u0075\u0074":
            case "\u0031\u0071\u0075\u0061\u006c\u0069\u0074\u0079":
            case "\u0024\u0050\u003a\u0009\u0062\u006f\u006c\u0064":
            case "\u0068\u0074\u0074\u0070\u003a\u002f\u002f\u0077\u0077\u0077\u002e\u0077\u0033\u002e\u006f\u0072\u0067\u002f\u0031\u0039\u0039\u0038\u002f\u004d\u0061\u0074\u0068\u004d\u004c\u002f\u006e\u0061\u006d\u0065\u0073\u0070\u0061\u0063\u0065":
            case "\u006c\u0069\u006d\u006c\u006f\u0077\u0065\u0072":
            case "\u0070\u006f\u0073\u0074":
            case "\u006d\u0061\u0063\u0072\u0065\u0063":
            case "\u0075\u0070\u0072\u006f\u006f\u0074":
            case "\u0062\u0072\u0061\u006e\u0063\u0068":
            case "\u0054\u0065\u0078\u0074":
            case "\u0031\u0065\u0078\u0074\u0065\u0072\u006e\u0061\u006c\u004c\u0065\u0061\u0064\u0069\u006e\u0067":
            case "\u0077 \u0077":
            case "\u006c\u0061\u0072\u0067\u0065\u004f\u0070":
            case "\u0064\u0069\u0066\u0066\u0044\u0069\u0066\u0066":
            case "\u0061\u0063\u0075\u0074\u0065":
            case "\u0066\u0067\u002d\u0068\u006c\u0069\u006e\u0065":
            case "\u006c\u0065\u0066\u0074\u0043\u006f\u006e\u0076\u0065\u0072\u0073\u0069\u006f\u006e":
            case "\u006d\u0061\u0043\u0068\u0075\u0043\u0068\u0061\u0072":
            case "\u0045\u004d\u0050\u0054\u0059":
            case "\u0078\u006c\u002d\u0066\u0069\u006c\u006c":
            case "\u004e\u0075\u006c\u006c":
            case "\u0072\u006f\u0074\u0061\u0074\u0065":
            case "\u006c\u0061\u0072\u0067\u0065\u004f\u0070\u0065\u0072\u0061\u0074\u006f\u0072":
            case "\u0041\u0072\u0069\u0061\u006c":
            case "\u006c\u0065\u0066\u0074\u0043\u0065\u0069\u006c\u0069\u006e\u0067":
            case "\u006c\u0061\u0072\u0067\u0065\u0055\u0070\u0070\u0065\u0072":
            case "\u0078\u006d\u006c\u006e\u0073\u003a\u0078\u006c\u0073\u0070\u0063\u006f\u0064\u0065":
            case "\u006d\u0069\u006e\u0075\u0073\u0050\u006c\u0075\u0073":
            case "\u0078\u006d\u006c\u003a\u0073\u0070\u0061\u0063\u0065":
            case "\u004d\u0069\u0063\u0072\u006f\u0073\u006f\u0066\u0074\u0020\u0049\u006e\u0074\u0065\u0072\u006e\u0065\u0074\u0020\u0045\u0078\u0070\u006c\u006f\u0072\u0065\u0072\u0020\u0034\u002e\u0030":
            case "\u003e":
            case "\u0063\u0061\u006c\u0063":
            case "\u0022\u003e":
            case "\u0077\u0064\u003a\u0063\u0061\u006c\u0063":
            case "\u0077\u0064\u003a\u0073\u0068\u0061\u0070\u0065":
                return false;
        }
        // Reached for every string not listed above, including the empty string unless it appears
        // among the labels.
        return true;
    }

    /// <summary>
    /// Binary search over functionTable by Id, returning the shared descriptor or null. It relies
    /// on two rules BuildTable keeps: ids strictly ascending by slot, and no null slot, since Id is
    /// read from every probed slot. Ids falling in the gaps between table ids, such as 53 or 255,
    /// and ids above 480 or below 0 give null.
    /// </summary>
    internal static FunctionDef FindById(int id) {
        if (functionTable == null)
            BuildTable();
        // Inclusive bounds 0 and 265 cover every slot.
        int low = 0;
        int high = functionTable.Length - 1;
        // The loop ends when the range is empty. Each pass either returns or shrinks the range by
        // at least one slot.
        while (low <= high)
        {
            // Addition binds tighter than shift, so this is (low + high) >> 1. With low 49 and
            // high 64 it gives 113 >> 1 = 56. Both bounds stay within 0 to 265, so the sum cannot
            // overflow.
            int mid = low + high >> 1;
            // The ushort Id widens to int, so it compares directly with the int argument; a
            // negative id is below every entry and ends with null.
            int midId = functionTable[mid].Id;
            if (midId < id)
                low = mid + 1;
            else if (midId > id)
                high = mid - 1;
            else
                return functionTable[mid];
        }
        return null;
    }

    /// <summary>
    /// Looks up a descriptor by name. When flags equals ParseFlags.ArrayContext exactly, two
    /// one-character names get descriptors built on the spot; every other case reads
    /// functionsByName. The test is equality, not a bit test, so any other flags value skips the
    /// special cases. BuildTable runs first if needed.
    /// </summary>
    internal static FunctionDef FindFunction(String name, ParseFlags flags) {
        if (functionTable == null)
            BuildTable();
        // The null check applies only to this branch. A null name with any flags still reaches the
        // Hashtable indexer below, which throws ArgumentNullException for a null key.
        if (flags == ParseFlags.ArrayContext && name != null)
        {
            // A new descriptor is created on every call, so two lookups of this name return
            // distinct objects. Changes to one do not reach the registry. Its id 1 and bounds 2 to
            // 3 match table slot 1, but its parameters are ValueArrayParams instead of
            // ValueRefParams.
            if (name == "\u0003")
                return new FunctionDef(1,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0172\u0042\u0067\u0463\u006f\u006c\u006f\u0072",
                        2, 3, ValueArrayParams, ValueKind2.Reference);
            // Same pattern for id 28: a new object per call, bounds 2 to 3 and a Value result as
            // in slot 28, but with ValueArrayParams.
            if (name == "\u0018")
                return new FunctionDef(28,
                        "\u0077\u0064\u003a\u0066\u006c\u0064\u0043\u0068\u0061\u0172\u0042\u0067\u0463\u006f\u006c\u006f\u0072",
                        2, 3, ValueArrayParams, ValueKind2.Value);
        }
        // The Hashtable indexer returns null for an absent key, and the cast keeps it null, so an
        // unknown name gives null. Keys are matched exactly: entries added by Register are stored
        // upper-cased and are found only if name is passed in that form.
        return (FunctionDef)functionsByName[name];
    }

    /// <summary>
    /// True for 480 alone, the id of the last table slot. It is a plain comparison and does not
    /// consult the registry, so it works before BuildTable has run.
    /// </summary>
    internal static Boolean IsPlaceholderId(int id) {
        return id == 480;
    }
}
