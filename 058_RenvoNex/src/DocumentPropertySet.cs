/// <summary>
/// Maps document property names to entries of the underlying collection, creating an entry with the
/// defined group, id and default value the first time a known name is read. A static table of
/// definitions pairs each name with its storage group (SummaryInfo or DocSummaryInfo), its numeric
/// id and its value type. A case-insensitive alias table turns display names such as "Number of
/// Pages" into those names. Every typed Get/Set pair goes through the indexer, so reading a
/// property that is not yet present adds it. GetPropertyName runs the table in reverse, from group
/// and id back to a name, and the static constructor fills both tables before any member can run.
/// </summary>
internal class DocumentPropertySet : PropertyCollectionBase {
    /// <summary>
    /// Case-insensitive map from display names to canonical names in definitions; the indexer
    /// checks it before any other lookup, and a name not found in it is used unchanged.
    /// </summary>
    private static System.Collections.Hashtable aliases;

    /// <summary>
    /// Holds DocumentProperty entries in insertion order; both lookups scan it from the start and
    /// take the first match, so a later entry with the same name, or with the same group and id,
    /// would never be found.
    /// </summary>
    private static System.Collections.ArrayList definitions;

    internal DocumentPropertySet() {
    }

    /// <summary>
    /// Returns the stored property for a name or alias, or adds one from its definition when it is
    /// missing; a name that is neither stored nor defined yields null. Example: this["number of
    /// pages"] maps to "Pages", and if base has no "Pages" entry, the SummaryInfo definition with
    /// id 14 is found and added.
    /// </summary>
    public override CustomProperty this[string name] {
        get {
            string empty;
            CustomProperty property;
            DocumentProperty definition;
            ArgumentGuard.kog(name, "name");
            // The Hashtable indexer returns null for an absent key, and that null is what makes
            // the code fall back to the name as given.
            empty = (string)aliases[name];
            if (empty == null) {
                empty = name;
            }
            // base is queried only with the translated name, so an alias spelling never reaches
            // the collection itself.
            property = base[empty];
            // The definition search uses the translated name, so an alias such as "Creation Date"
            // finds the same definition as its canonical name and is auto-created like it.
            if (property == null && (definition = FindDefinition(empty)) != null) {
                // The entry is added under definition.Name, not the caller's spelling, so reading
                // "author" creates an entry named "Author" with the group, id and default value
                // from the table.
                property = Add(definition.Group, definition.Id, definition.Name, definition.DefaultValue(), false);
            }
            return property;
        }
    }

    /// <summary>
    /// Each accessor pair below reads or writes through the indexer with a fixed name, so calling a
    /// getter on an empty set first adds that property with its default value. String getters then
    /// use ToString, and every setter passes its value to ojx.
    /// </summary>
    public string GetAuthor() {
        return this["Author"].ToString();
    }

    public void SetAuthor(string value) {
        this["Author"].ojx(value);
    }

    /// <summary>
    /// Number-typed definitions are read with oke and DateTime ones with okg, matching the
    /// SsPropertyType recorded for each name in the static table.
    /// </summary>
    public int GetBytes() {
        return this["Bytes"].oke();
    }

    public void SetBytes(int value) {
        this["Bytes"].ojx(value);
    }

    public int GetCharacters() {
        return this["Characters"].oke();
    }

    public void SetCharacters(int value) {
        this["Characters"].ojx(value);
    }

    public int GetCharactersWithSpaces() {
        return this["CharactersWithSpaces"].oke();
    }

    public void SetCharactersWithSpaces(int value) {
        this["CharactersWithSpaces"].ojx(value);
    }

    public string GetComments() {
        return this["Comments"].ToString();
    }

    public void SetComments(string value) {
        this["Comments"].ojx(value);
    }

    public string GetCategory() {
        return this["Category"].ToString();
    }

    public void SetCategory(string value) {
        this["Category"].ojx(value);
    }

    public string GetCompany() {
        return this["Company"].ToString();
    }

    public void SetCompany(string value) {
        this["Company"].ojx(value);
    }

    public System.DateTime GetCreateTime() {
        return this["CreateTime"].okg();
    }

    public void SetCreateTime(System.DateTime value) {
        this["CreateTime"].ojx(value);
    }

    public string GetKeywords() {
        return this["Keywords"].ToString();
    }

    public void SetKeywords(string value) {
        this["Keywords"].ojx(value);
    }

    public System.DateTime GetLastPrinted() {
        return this["LastPrinted"].okg();
    }

    public void SetLastPrinted(System.DateTime value) {
        this["LastPrinted"].ojx(value);
    }

    public string GetLastSavedBy() {
        return this["LastSavedBy"].ToString();
    }

    public void SetLastSavedBy(string value) {
        this["LastSavedBy"].ojx(value);
    }

    public System.DateTime GetLastSavedTime() {
        return this["LastSavedTime"].okg();
    }

    public void SetLastSavedTime(System.DateTime value) {
        this["LastSavedTime"].ojx(value);
    }

    public int GetLines() {
        return this["Lines"].oke();
    }

    public void SetLines(int value) {
        this["Lines"].ojx(value);
    }

    public string GetManager() {
        return this["Manager"].ToString();
    }

    public void SetManager(string value) {
        this["Manager"].ojx(value);
    }

    public string GetNameOfApplication() {
        return this["NameOfApplication"].ToString();
    }

    public void SetNameOfApplication(string value) {
        this["NameOfApplication"].ojx(value);
    }

    public int GetPages() {
        return this["Pages"].oke();
    }

    public void SetPages(int value) {
        this["Pages"].ojx(value);
    }

    public int GetParagraphs() {
        return this["Paragraphs"].oke();
    }

    public void SetParagraphs(int value) {
        this["Paragraphs"].ojx(value);
    }

    public int GetRevisionNumber() {
        return this["RevisionNumber"].oke();
    }

    public void SetRevisionNumber(int value) {
        this["RevisionNumber"].ojx(value);
    }

    /// <summary>
    /// Internal only; "_certificate" is the SummaryInfo definition with id 19 and has no alias.
    /// </summary>
    internal int GetCertificate() {
        return this["_certificate"].oke();
    }

    internal void SetCertificate(int value) {
        this["_certificate"].ojx(value);
    }

    public string GetSubject() {
        return this["Subject"].ToString();
    }

    public void SetSubject(string value) {
        this["Subject"].ojx(value);
    }

    public string GetTemplate() {
        return this["Template"].ToString();
    }

    public void SetTemplate(string value) {
        this["Template"].ojx(value);
    }

    public string GetTitle() {
        return this["Title"].ToString();
    }

    public void SetTitle(string value) {
        this["Title"].ojx(value);
    }

    /// <summary>
    /// TotalEditingTime is the only Double definition in the table, so this is the only getter that
    /// uses okf.
    /// </summary>
    public double GetTotalEditingTime() {
        return this["TotalEditingTime"].okf();
    }

    public void SetTotalEditingTime(double value) {
        this["TotalEditingTime"].ojx(value);
    }

    public int GetVersion() {
        return this["Version"].oke();
    }

    public void SetVersion(int value) {
        this["Version"].ojx(value);
    }

    public int GetWords() {
        return this["Words"].oke();
    }

    public void SetWords(int value) {
        this["Words"].ojx(value);
    }

    /// <summary>
    /// Reverse lookup for a property known only by group and id; it returns the name of the first
    /// definition that matches both, or null. The group is needed because ids repeat across groups:
    /// id 4 gives "Author" in SummaryInfo but "Bytes" in DocSummaryInfo.
    /// </summary>
    internal static string GetPropertyName(int propertyId, RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup dsPropertyGroup) {
        DocumentProperty definition;
        int i;
        i = 0;
        while (i < definitions.Count) {
            definition = (DocumentProperty)definitions[i];
            if (definition.Id == propertyId && definition.Group == dsPropertyGroup) {
                return definition.Name;
            }
            i++;
        }
        // Null is returned when nothing matches, for example SummaryInfo id 17, which the table
        // does not list.
        return null;
    }

    /// <summary>
    /// Case-insensitive linear search by canonical name only; an alias must be translated first, as
    /// the indexer does, or "Creation Date" finds nothing.
    /// </summary>
    private static DocumentProperty FindDefinition(string name) {
        DocumentProperty definition;
        int i;
        i = 0;
        while (i < definitions.Count) {
            definition = (DocumentProperty)definitions[i];
            // string.Compare with ignoreCase set to true uses the current culture, so "title" and
            // "TITLE" both match "Title".
            if (string.Compare(definition.Name, name, true) == 0) {
                return definition;
            }
            i++;
        }
        return null;
    }

    /// <summary>
    /// Runs once before the class is first used, so definitions and aliases are already filled when
    /// the indexer, FindDefinition or GetPropertyName run.
    /// </summary>
    static DocumentPropertySet() {
        definitions = new System.Collections.ArrayList();
        // SummaryInfo entries use ids 2 to 16, then 19 and 18, with no id 17; the typed accessors
        // and the alias targets refer to the names given here.
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 2, "Title", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 3, "Subject", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 4, "Author", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 5, "Keywords", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 6, "Comments", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 7, "Template", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 8, "LastSavedBy", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 9, "RevisionNumber", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 10, "TotalEditingTime", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Double));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 11, "LastPrinted", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.DateTime));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 12, "CreateTime", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.DateTime));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 13, "LastSavedTime", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.DateTime));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 14, "Pages", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 15, "Words", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 16, "Characters", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        // Id 19 is listed before id 18; order matters only when two entries match the same lookup,
        // since every search walks the list from the start.
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 19, "_certificate", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.SummaryInfo, 18, "NameOfApplication", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        // DocSummaryInfo entries reuse small ids, which is why GetPropertyName compares the group
        // as well as the id. Format, Slides, Notes, HiddenSlides, MultimediaClips, ScaleCrop,
        // HeadingPairs, TitlesOfParts and LinksUpToDate have no typed accessor and can be reached
        // only through the indexer.
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 2, "Category", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 3, "Format", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 4, "Bytes", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 5, "Lines", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 6, "Paragraphs", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 7, "Slides", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 8, "Notes", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 9, "HiddenSlides", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 10, "MultimediaClips", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 11, "ScaleCrop", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Boolean));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 12, "HeadingPairs", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Other));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 13, "TitlesOfParts", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Other));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 14, "Manager", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 15, "Company", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.String));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 16, "LinksUpToDate", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Boolean));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 21, "CharactersWithSpaces", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        definitions.Add(new DocumentProperty(RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.PropertyGroup.DocSummaryInfo, 23, "Version", RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties.SsPropertyType.Number));
        // Keys compare case-insensitively, so Hashtable.Add throws ArgumentException if a new key
        // differs from an existing one only in letter case.
        aliases = System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
        // Every alias target below is a name present in definitions, so an alias whose entry is
        // missing from the collection still finds a definition to add.
        aliases.Add("Last Author", "LastSavedBy");
        aliases.Add("Revision Number", "RevisionNumber");
        aliases.Add("Total Editing Time", "TotalEditingTime");
        aliases.Add("Last Print Date", "LastPrinted");
        aliases.Add("Creation Date", "CreateTime");
        aliases.Add("Last SaveToFile Time", "LastSavedTime");
        aliases.Add("Number of Pages", "Pages");
        aliases.Add("Number of Words", "Words");
        aliases.Add("Number of Characters", "Characters");
        aliases.Add("Application Name", "NameOfApplication");
        aliases.Add("Number of Bytes", "Bytes");
        aliases.Add("Number of Lines", "Lines");
        aliases.Add("Number of Paragraphs", "Paragraphs");
    }
}
