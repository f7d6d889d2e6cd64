/*
 * Gives typed get and set access to named entries held in the inherited entry collection, creating
 * an entry on first access when a static definition describes it. Every accessor goes through the
 * string indexer, which first maps the name through a case-insensitive alias table and then asks
 * the base collection for the resulting key. If the base collection has nothing under that key,
 * the indexer searches the static definition list and adds a new entry built from the matching
 * definition. Both static tables are filled once by the static constructor and shared by all
 * instances; FindName gives the reverse lookup from an index and kind back to a definition's name.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using MellaRio.Core.Spreadsheet.Collections;

internal class PropertyRegistry : EntryCollection7 {
    /// <summary>
    /// Case-insensitive map from an alternative name to the key used in the base collection; a name
    /// with no alias is used as its own key.
    /// </summary>
    private static Hashtable aliases;
    /// <summary>
    /// Ordered list of CellDefinition objects searched linearly by FindDefinition and FindName, so
    /// where two definitions match the same query, the one added earlier is returned.
    /// </summary>
    private static ArrayList definitions;

    /// <summary>
    /// Holds no per-instance state of its own; all lookup data lives in the static tables built by
    /// the static constructor.
    /// </summary>
    internal PropertyRegistry(){
    }

    /// <summary>
    /// Resolves a name to an entry in three steps (alias lookup, existing entry, definition-driven
    /// creation) and returns null only when none of them produces an entry.
    /// </summary>
    public override TableEntry this[string name] {
        get
        {
            // The name is checked before any lookup, so the alias table and base collection are
            // only consulted with a name that passed this check.
            Utilities.RequireNonEmpty(name, RecordTableEnumerator.b("", 9));
            // A Hashtable indexer yields null for a missing key, and because the table is
            // case-insensitive, names differing only in letter case find the same alias.
            string key = (string)aliases[name];
            if (key == null)
                key = name;
            // The base collection is queried with the alias-resolved key, not the name as passed
            // in.
            TableEntry entry = base[key];
            // Reaching this branch means no entry exists yet under the resolved key, so one may be
            // created on demand.
            if (entry == null)
            {
                // The definition search uses the name as passed in rather than the resolved key,
                // and it compares names ignoring case.
                CellDefinition definition = FindDefinition(name);
                // When no definition matches, entry stays null and is returned as is, so the
                // caller receives null.
                if (definition != null)
                    entry = Add(definition.Worksheet, definition.Index, definition.Name, definition.DefaultValue, false);
            }
            return entry;
        }
    }

    /// <summary>
    /// Each Get method reads its entry through the indexer and converts it with ToString, AsInt32,
    /// AsDateTime or AsDouble. If the indexer returns null, the member call on it throws
    /// NullReferenceException.
    /// </summary>
    public string GetText1(){
        return this[RecordTableEnumerator.b("", 4)].ToString();
    }
    /// <summary>
    /// Each Set method assigns the value to the Value of the entry found or created by the indexer.
    /// A null entry from the indexer makes the assignment throw NullReferenceException.
    /// </summary>
    public void SetText1(string value){
        this[RecordTableEnumerator.b("", 13)].Value = value;
    }
    public int GetInt1(){
        return this[RecordTableEnumerator.b("", 1)].AsInt32();
    }
    public void SetInt1(int value){
        this[RecordTableEnumerator.b("", 13)].Value = value;
    }
    public int GetInt2(){
        return this[RecordTableEnumerator.b("", 6)].AsInt32();
    }
    public void SetInt2(int value){
        this[RecordTableEnumerator.b("", 6)].Value = value;
    }
    public int GetInt3(){
        return this[RecordTableEnumerator.b("", 4)].AsInt32();
    }
    public void SetInt3(int value){
        this[RecordTableEnumerator.b("", 5)].Value = value;
    }
    public string GetText2(){
        return this[RecordTableEnumerator.b("", 3)].ToString();
    }
    public void SetText2(string value){
        this[RecordTableEnumerator.b("", 6)].Value = value;
    }
    public string GetText3(){
        return this[RecordTableEnumerator.b("", 10)].ToString();
    }
    public void SetText3(string value){
        this[RecordTableEnumerator.b("", 18)].Value = value;
    }
    public string GetText4(){
        return this[RecordTableEnumerator.b("", 16)].ToString();
    }
    public void SetText4(string value){
        this[RecordTableEnumerator.b("", 13)].Value = value;
    }
    public string GetText5(){
        return this[RecordTableEnumerator.b("", 7)].ToString();
    }
    public void SetText5(string value){
        this[RecordTableEnumerator.b("", 5)].Value = value;
    }
    public string GetText6(){
        return this[RecordTableEnumerator.b("", 19)].ToString();
    }
    public void SetText6(string value){
        this[RecordTableEnumerator.b("", 15)].Value = value;
    }
    public string GetText7(){
        return this[RecordTableEnumerator.b("", 8)].ToString();
    }
    public void SetText7(string value){
        this[RecordTableEnumerator.b("", 12)].Value = value;
    }
    /// <summary>
    /// Date accessors convert the stored entry with AsDateTime on reads and assign the DateTime
    /// directly to Value on writes.
    /// </summary>
    public DateTime GetDate1(){
        return this[RecordTableEnumerator.b("", 9)].AsDateTime();
    }
    public void SetDate1(DateTime value){
        this[RecordTableEnumerator.b("", 16)].Value = value;
    }
    public string GetText8(){
        return this[RecordTableEnumerator.b("", 3)].ToString();
    }
    public void SetText8(string value){
        this[RecordTableEnumerator.b("", 1)].Value = value;
    }
    public DateTime GetDate2(){
        return this[RecordTableEnumerator.b("", 8)].AsDateTime();
    }
    public void SetDate2(DateTime value){
        this[RecordTableEnumerator.b("", 5)].Value = value;
    }
    public string GetText9(){
        return this[RecordTableEnumerator.b("", 18)].ToString();
    }
    public void SetText9(string value){
        this[RecordTableEnumerator.b("", 10)].Value = value;
    }
    public DateTime GetDate3(){
        return this[RecordTableEnumerator.b("", 18)].AsDateTime();
    }
    public void SetDate3(DateTime value){
        this[RecordTableEnumerator.b("", 15)].Value = value;
    }
    public int GetInt4(){
        return this[RecordTableEnumerator.b("", 4)].AsInt32();
    }
    public void SetInt4(int value){
        this[RecordTableEnumerator.b("", 2)].Value = value;
    }
    public string GetText10(){
        return this[RecordTableEnumerator.b("", 11)].ToString();
    }
    public void SetText10(string value){
        this[RecordTableEnumerator.b("", 19)].Value = value;
    }
    public string GetText11(){
        return this[RecordTableEnumerator.b("", 18)].ToString();
    }
    public void SetText11(string value){
        this[RecordTableEnumerator.b("", 4)].Value = value;
    }
    public int GetInt5(){
        return this[RecordTableEnumerator.b("", 2)].AsInt32();
    }
    public void SetInt5(int value){
        this[RecordTableEnumerator.b("", 13)].Value = value;
    }
    public int GetInt6(){
        return this[RecordTableEnumerator.b("", 1)].AsInt32();
    }
    public void SetInt6(int value){
        this[RecordTableEnumerator.b("", 6)].Value = value;
    }
    public int GetInt7(){
        return this[RecordTableEnumerator.b("", 13)].AsInt32();
    }
    public void SetInt7(int value){
        this[RecordTableEnumerator.b("", 4)].Value = value;
    }
    /// <summary>
    /// These two accessors are internal, unlike their neighbours, so only code in the same assembly
    /// can read or write this entry through them.
    /// </summary>
    internal int GetInt8(){
        return this[RecordTableEnumerator.b("", 3)].AsInt32();
    }
    internal void SetInt8(int value){
        this[RecordTableEnumerator.b("", 7)].Value = value;
    }
    public string GetText12(){
        return this[RecordTableEnumerator.b("", 11)].ToString();
    }
    public void SetText13(string value){
        this[RecordTableEnumerator.b("", 3)].Value = value;
    }
    public string GetText14(){
        return this[RecordTableEnumerator.b("", 0)].ToString();
    }
    public void SetText15(string value){
        this[RecordTableEnumerator.b("", 13)].Value = value;
    }
    public string GetText16(){
        return this[RecordTableEnumerator.b("", 13)].ToString();
    }
    public void SetText17(string value){
        this[RecordTableEnumerator.b("", 17)].Value = value;
    }
    /// <summary>
    /// The only floating-point pair: reads convert with AsDouble and writes store the double as the
    /// entry's Value.
    /// </summary>
    public double GetReal1(){
        return this[RecordTableEnumerator.b("", 11)].AsDouble();
    }
    public void SetReal1(double value){
        this[RecordTableEnumerator.b("", 10)].Value = value;
    }
    public int GetInt9(){
        return this[RecordTableEnumerator.b("", 6)].AsInt32();
    }
    public void SetInt9(int value){
        this[RecordTableEnumerator.b("", 16)].Value = value;
    }
    public int GetInt10(){
        return this[RecordTableEnumerator.b("", 0)].AsInt32();
    }
    public void SetInt10(int value){
        this[RecordTableEnumerator.b("", 7)].Value = value;
    }

    /// <summary>
    /// Reverse lookup from a numeric index and entry kind to a definition's name. For example,
    /// FindName(17, EntryKind.Summary) returns null because no Summary definition has index 17,
    /// while FindName(2, EntryKind.DocumentSummary) returns the name of the first of the three
    /// DocumentSummary definitions with index 2.
    /// </summary>
    internal static string FindName(int index, EntryKind kind){
        for (int i = 0; i < definitions.Count; i++)
        {
            CellDefinition definition = (CellDefinition)definitions[i];
            // Both the index and the kind must match, since the same index number appears under
            // both Summary and DocumentSummary.
            if (definition.Index == index && definition.Worksheet == kind)
                return definition.Name;
        }
        // Null signals that no definition has this index and kind; callers must handle it.
        return null;
    }

    /// <summary>
    /// Linear, first-match search by name; it returns null when no definition matches, which the
    /// indexer takes as "do not create an entry".
    /// </summary>
    private static CellDefinition FindDefinition(string name){
        for (int i = 0; i < definitions.Count; i++)
        {
            CellDefinition definition = (CellDefinition)definitions[i];
            // Passing true to string.Compare makes the comparison ignore case using the current
            // culture, matching the case-insensitive alias table.
            if (string.Compare(definition.Name, name, true) == 0)
                return definition;
        }
        return null;
    }

    /// <summary>
    /// Runs once before first use of the class and fills both static tables, so every instance and
    /// static lookup sees the same data.
    /// </summary>
    static PropertyRegistry(){
        // The order of the Add calls below matters, because both search methods return the first
        // match.
        definitions = new ArrayList();
        definitions.Add(new CellDefinition(EntryKind.Summary, 2, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.Summary, 3, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.Summary, 4, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.Summary, 5, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.Summary, 6, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.Summary, 7, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.Summary, 8, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.Summary, 9, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.Summary, 10, RecordTableEnumerator.b("", 4), ValueKind.Duration));
        definitions.Add(new CellDefinition(EntryKind.Summary, 11, RecordTableEnumerator.b("", 4), ValueKind.DateTime));
        definitions.Add(new CellDefinition(EntryKind.Summary, 12, RecordTableEnumerator.b("", 4), ValueKind.DateTime));
        definitions.Add(new CellDefinition(EntryKind.Summary, 13, RecordTableEnumerator.b("", 4), ValueKind.DateTime));
        definitions.Add(new CellDefinition(EntryKind.Summary, 14, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.Summary, 15, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.Summary, 16, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        // The Summary definitions use index 19 before 18, and since lookups match on the index
        // value rather than the position, this order affects only which definition is found first.
        definitions.Add(new CellDefinition(EntryKind.Summary, 19, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.Summary, 18, RecordTableEnumerator.b("", 4), ValueKind.String));
        // The DocumentSummary definitions begin with three entries sharing index 2, so FindName
        // returns the first of them for that index and kind.
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 2, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 2, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 2, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 3, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 4, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 5, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 6, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 7, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 8, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 9, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 10, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        // Besides String and Int32, definitions carry Duration, DateTime and Boolean value kinds,
        // which the indexer passes on to Add through the definition.
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 11, RecordTableEnumerator.b("", 4), ValueKind.Boolean));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 14, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 15, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 20, RecordTableEnumerator.b("", 4), ValueKind.String));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 16, RecordTableEnumerator.b("", 4), ValueKind.Boolean));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 17, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        definitions.Add(new CellDefinition(EntryKind.DocumentSummary, 23, RecordTableEnumerator.b("", 4), ValueKind.Int32));
        // Created after the definition list, with case-insensitive key comparison, so alias
        // lookups in the indexer ignore letter case.
        aliases = CollectionsUtil.CreateCaseInsensitiveHashtable();
        // Each entry maps an alias (the first argument) to the key under which the indexer looks
        // the entry up in the base collection (the second argument).
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        // This is the last alias added; once the static constructor finishes, neither table is
        // changed by any code in this class.
        aliases.Add(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
    }
}
