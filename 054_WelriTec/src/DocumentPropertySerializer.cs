/// <summary>
/// Moves document metadata between a compound storage and the built-in and custom property objects,
/// in both directions. Load opens two property-set streams by name. It routes each entry of the
/// first stream's first section by numeric id and expected value type through SetBuiltinProperty.
/// The document-summary section of the second stream goes to the same setter, and any other section
/// becomes custom properties, with link sources attached in a second pass. Save rebuilds two
/// property sets from scratch, with a user-defined section inside the second one, fills them from
/// the built-in and custom collections, and writes each set into a memory stream placed in storage.
/// The property objects, the three sections and the next user-defined id are instance state set at
/// the start of Load or Save, and every helper depends on them being set first.
/// </summary>
internal class DocumentPropertySerializer {
    /// <summary>
    /// Code page stamped on each section that Save creates; 1200 identifies UTF-16 little-endian.
    /// </summary>
    private const int CodePageUnicode = 1200;
    /// <summary>
    /// Bit 24 (0x01000000) marks a user-defined entry as the link source of another entry, and the
    /// low bits give that entry's id, e.g. 16777221 pairs with id 5.
    /// </summary>
    private const int LinkFlag = 16777216;
    private const string LinkBaseName = "_PID_LINKBASE";
    private WelriTec.BuiltinDocumentProperties builtinProperties;
    private WelriTec.CustomDocumentProperties customProperties;
    private PropertySection summarySection;
    private PropertySection documentSummarySection;
    private PropertySection userDefinedSection;
    /// <summary>
    /// Next id handed out by AddUserDefinedProperty; Save resets it to 2 because ids 0 and 1 are
    /// reserved in the property-set format for the dictionary and code page.
    /// </summary>
    private int nextPropertyId;
    /// <summary>
    /// Origin of the file-time scale, set in the static constructor; editing time is stored as a
    /// date that many minutes past it.
    /// </summary>
    private static readonly System.DateTime FileTimeBase;
    /// <summary>
    /// Id/name maps for the two built-in sections, filled once in the static constructor from
    /// paired arrays.
    /// </summary>
    private static readonly System.Collections.Hashtable DocumentSummaryNamesById;
    private static readonly System.Collections.Hashtable DocumentSummaryIdsByName;
    private static readonly System.Collections.Hashtable SummaryNamesById;
    private static readonly System.Collections.Hashtable SummaryIdsByName;

    /// <summary>
    /// The caller supplies the objects that receive the values; they go into fields first because
    /// every reader below writes through them. Summary information is read before document summary
    /// information, so a target set by both keeps the later value.
    /// </summary>
    internal void Load(CompoundStorage storage, WelriTec.BuiltinDocumentProperties builtin, WelriTec.CustomDocumentProperties custom) {
        builtinProperties = builtin;
        customProperties = custom;
        this.ReadSummaryInformation(storage);
        this.ReadDocumentSummaryInformation(storage);
    }

    private void ReadSummaryInformation(CompoundStorage storage) {
        // A null stream means there is nothing to read, and the property objects are left
        // unchanged.
        System.IO.Stream stream = storage.ᜃ(WelriTec.BookmarkStart.b("", 14));
        if (stream == null) {
            return;
        }
        PropertySet propertySet = new PropertySet(stream);
        // Only the first section is consulted; an empty set leaves everything as is.
        if (propertySet.ᜀ().Count == 0) {
            return;
        }
        PropertySection section = (PropertySection)propertySet.ᜀ()[0];
        PropertyCollection properties = section.ᜂ();
        for (int i = 0; i < properties.ᜂ(); i++) {
            sprḬ property = properties.ᜀ(i);
            // The id selects both the target name and the type the value must already have.
            // SetBuiltinProperty drops a value of any other type, so a mismatched entry is skipped
            // rather than converted, and ids not listed here are ignored.
            switch (property.ewu) {
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 18:
                this.SetBuiltinProperty(GetSummaryName(property.ewu), property.ᜂ, WelriTec.PropertyValueType.String);
                break;
            case 9:
                // Id 9 is accepted only as a string.
                if (property.ᜂ is string) {
                    this.SetBuiltinProperty(WelriTec.BookmarkStart.b("", 14), property.ᜂ, WelriTec.PropertyValueType.String);
                }
                break;
            case 10:
                // Id 10 holds editing time encoded as a date, turned back into a TimeSpan of whole
                // minutes; e.g. a date 90 minutes past FileTimeBase gives 90 minutes.
                if (property.ᜂ is System.DateTime) {
                    this.SetBuiltinProperty(WelriTec.BookmarkStart.b("", 14), System.TimeSpan.FromMinutes(GetEditingMinutes((System.DateTime)property.ᜂ)), WelriTec.PropertyValueType.Other);
                }
                break;
            case 11:
            case 12:
            case 13:
                this.SetBuiltinProperty(GetSummaryName(property.ewu), property.ᜂ, WelriTec.PropertyValueType.Date);
                break;
            case 14:
            case 15:
            case 16:
            case 19:
                this.SetBuiltinProperty(GetSummaryName(property.ewu), property.ᜂ, WelriTec.PropertyValueType.Int);
                break;
            }
        }
    }

    private void ReadDocumentSummaryInformation(CompoundStorage storage) {
        System.IO.Stream stream = storage.ᜃ(WelriTec.BookmarkStart.b("", 6));
        if (stream == null) {
            return;
        }
        PropertySet propertySet = new PropertySet(stream);
        // A section whose format id equals the document-summary id feeds built-in properties;
        // every other section is read as custom properties.
        foreach (PropertySection section in propertySet.ᜀ()) {
            if (section.ᜁ().Equals(PropertySection.ᜋ)) {
                this.ReadDocumentSummaryProperties(section.ᜂ());
            } else {
                this.ReadCustomProperties(section.ᜂ());
            }
        }
    }

    private void ReadDocumentSummaryProperties(PropertyCollection properties) {
        for (int i = 0; i < properties.ᜂ(); i++) {
            sprḬ property = properties.ᜀ(i);
            // Same routing as the summary reader but with document-summary ids; 12 and 13 carry
            // arrays, 16 a boolean, and unlisted ids are ignored.
            switch (property.ewu) {
            case 2:
            case 14:
            case 15:
            case 26:
            case 27:
                this.SetBuiltinProperty(GetDocumentSummaryName(property.ewu), property.ᜂ, WelriTec.PropertyValueType.String);
                break;
            case 4:
            case 5:
            case 6:
            case 17:
            case 23:
                this.SetBuiltinProperty(GetDocumentSummaryName(property.ewu), property.ᜂ, WelriTec.PropertyValueType.Int);
                break;
            case 12:
                this.SetBuiltinProperty(WelriTec.BookmarkStart.b("", 14), property.ᜂ, WelriTec.PropertyValueType.ObjectArray);
                break;
            case 13:
                this.SetBuiltinProperty(WelriTec.BookmarkStart.b("", 14), property.ᜂ, WelriTec.PropertyValueType.StringArray);
                break;
            case 16:
                this.SetBuiltinProperty(WelriTec.BookmarkStart.b("", 14), property.ᜂ, WelriTec.PropertyValueType.Boolean);
                break;
            }
        }
    }

    private void SetBuiltinProperty(string name, object value, WelriTec.PropertyValueType valueType) {
        // Type guard: the value's type class must match what the caller expects, otherwise nothing
        // is stored, which keeps the casts in the switch below from failing.
        WelriTec.PropertyValueType actualType = WelriTec.DocumentProperty.ᜀ(value);
        if (actualType != valueType) {
            return;
        }
        BinaryWriterHelper.ᜁ(name, WelriTec.BookmarkStart.b("", 8));
        BinaryWriterHelper.ᜀ(value, WelriTec.BookmarkStart.b("", 8));
        // The wrapper is used only by index 22, which stores the whole DocumentProperty rather
        // than a typed field.
        WelriTec.DocumentProperty property = new WelriTec.DocumentProperty(name, value);
        if (name == null) {
            return;
        }
        // The name-to-index table is built lazily on the first call and cached in a static, then
        // reused by every later call and instance.
        if (LookupTables.mal == null) {
            System.Collections.Generic.Dictionary<string, int> names = new System.Collections.Generic.Dictionary<string, int>(29);
            names.Add(WelriTec.BookmarkStart.b("", 8), 0);
            names.Add(WelriTec.BookmarkStart.b("", 8), 1);
            names.Add(WelriTec.BookmarkStart.b("", 8), 2);
            names.Add(WelriTec.BookmarkStart.b("", 8), 3);
            names.Add(WelriTec.BookmarkStart.b("", 8), 4);
            names.Add(WelriTec.BookmarkStart.b("", 8), 5);
            names.Add(WelriTec.BookmarkStart.b("", 8), 6);
            names.Add(WelriTec.BookmarkStart.b("", 8), 7);
            names.Add(WelriTec.BookmarkStart.b("", 8), 8);
            names.Add(WelriTec.BookmarkStart.b("", 8), 9);
            names.Add(WelriTec.BookmarkStart.b("", 8), 10);
            names.Add(WelriTec.BookmarkStart.b("", 8), 11);
            names.Add(WelriTec.BookmarkStart.b("", 8), 12);
            names.Add(WelriTec.BookmarkStart.b("", 8), 13);
            names.Add(WelriTec.BookmarkStart.b("", 8), 14);
            names.Add(WelriTec.BookmarkStart.b("", 8), 15);
            names.Add(WelriTec.BookmarkStart.b("", 8), 16);
            names.Add(WelriTec.BookmarkStart.b("", 8), 17);
            names.Add(WelriTec.BookmarkStart.b("", 8), 18);
            names.Add(WelriTec.BookmarkStart.b("", 8), 19);
            names.Add(WelriTec.BookmarkStart.b("", 8), 20);
            names.Add(WelriTec.BookmarkStart.b("", 8), 21);
            names.Add(WelriTec.BookmarkStart.b("", 8), 22);
            names.Add(WelriTec.BookmarkStart.b("", 8), 23);
            names.Add(WelriTec.BookmarkStart.b("", 8), 24);
            names.Add(WelriTec.BookmarkStart.b("", 8), 25);
            names.Add(WelriTec.BookmarkStart.b("", 8), 26);
            names.Add(WelriTec.BookmarkStart.b("", 8), 27);
            names.Add(WelriTec.BookmarkStart.b("", 8), 28);
            LookupTables.mal = names;
        }
        int index;
        // Names without an entry are ignored.
        if (!LookupTables.mal.TryGetValue(name, out index)) {
            return;
        }
        // Each index maps to one typed setter. Indexes 7 and 8, 10 and 11, and 19 and 20 share a
        // target, so two names can set the same field and the last one read wins.
        switch (index) {
        case 0:
            builtinProperties.RevisionNumber = (string)value;
            return;
        case 1:
            builtinProperties.Title = (string)value;
            return;
        case 2:
            builtinProperties.Subject = (string)value;
            return;
        case 3:
            builtinProperties.Author = (string)value;
            return;
        case 4:
            builtinProperties.Keywords = (string)value;
            return;
        case 5:
            builtinProperties.Comments = (string)value;
            return;
        case 6:
            builtinProperties.Template = (string)value;
            return;
        case 7:
        case 8:
            builtinProperties.LastAuthor = (string)value;
            return;
        case 9:
            builtinProperties.LastPrinted = (System.DateTime)value;
            return;
        case 10:
        case 11:
            builtinProperties.CreateDate = (System.DateTime)value;
            return;
        case 12:
            builtinProperties.LastSaveDate = (System.DateTime)value;
            return;
        case 13:
            builtinProperties.PageCount = (int)value;
            return;
        case 14:
            builtinProperties.WordCount = (int)value;
            return;
        case 15:
            builtinProperties.Thumbnail = (string)value;
            return;
        case 16:
            builtinProperties.CharCount = (int)value;
            return;
        case 17:
            builtinProperties.ApplicationName = (string)value;
            return;
        case 18:
            builtinProperties.DocSecurity = (int)value;
            return;
        case 19:
        case 20:
            builtinProperties.TotalEditingTime = (System.TimeSpan)value;
            return;
        case 21:
            builtinProperties.CharCountWithSpace = (int)value;
            return;
        case 22:
            // Only the first value for key 12 is kept, since the key is checked before adding.
            if (!builtinProperties.DocumentHash.ContainsKey(12)) {
                builtinProperties.DocumentHash.Add(12, property);
            }
            return;
        case 23:
            builtinProperties.Category = (string)value;
            return;
        case 24:
            builtinProperties.Manager = (string)value;
            return;
        case 25:
            builtinProperties.Company = (string)value;
            return;
        case 26:
            builtinProperties.BytesCount = (int)value;
            return;
        case 27:
            builtinProperties.LinesCount = (int)value;
            return;
        case 28:
            builtinProperties.ParagraphCount = (int)value;
            return;
        }
    }

    private void ReadCustomProperties(PropertyCollection properties) {
        // Two maps are filled in one pass and joined afterwards, because a link-source entry can
        // appear before the property it points to.
        System.Collections.Hashtable propertiesById = new System.Collections.Hashtable();
        System.Collections.Hashtable linkSources = new System.Collections.Hashtable();
        for (int i = 0; i < properties.ᜂ(); i++) {
            sprḬ entry = properties.ᜀ(i);
            if (entry.ᜁ == WelriTec.BookmarkStart.b("", 6)) {
                continue;
            }
            // Masking off the flag recovers the target id, e.g. 0x01000003 yields 3. A repeated
            // target id keeps the last link.
            if ((entry.ewu & LinkFlag) != 0) {
                int id = entry.ewu & ~LinkFlag;
                linkSources[id] = entry.ᜂ;
                continue;
            }
            // Entries whose name fails this check are not turned into custom properties.
            if (!BinaryWriterHelper.ᜋ(entry.ᜁ)) {
                continue;
            }
            if (entry.ᜁ == WelriTec.BookmarkStart.b("", 6)) {
                continue;
            }
            WelriTec.DocumentProperty property = null;
            // An existing custom property of the same name is reused as is, so the file's value
            // does not replace it; otherwise a new one is added with the file's value.
            if (customProperties.CustomHash.ContainsKey(entry.ᜁ)) {
                property = customProperties.ᜀ(entry.ᜁ);
            } else {
                property = customProperties.Add(entry.ᜁ, entry.ᜂ);
            }
            propertiesById[entry.ewu] = property;
        }
        // Links whose target id was never recorded are dropped, because the Hashtable indexer
        // yields null for a missing key.
        foreach (System.Collections.DictionaryEntry link in linkSources) {
            int id = (int)link.Key;
            WelriTec.DocumentProperty property = (WelriTec.DocumentProperty)propertiesById[id];
            if (property != null) {
                property.LinkSource = (string)link.Value;
            }
        }
    }

    /// <summary>
    /// The sets and sections are rebuilt on every call. The document-summary set holds the built-in
    /// section first and the user-defined section second.
    /// </summary>
    internal void Save(WelriTec.BuiltinDocumentProperties builtin, WelriTec.CustomDocumentProperties custom, CompoundStorage storage) {
        builtinProperties = builtin;
        customProperties = custom;
        PropertySet summarySet = new PropertySet();
        summarySection = new PropertySection(PropertySection.ᜊ, CodePageUnicode);
        summarySet.ᜀ().Add(summarySection);
        PropertySet documentSummarySet = new PropertySet();
        documentSummarySection = new PropertySection(PropertySection.ᜋ, CodePageUnicode);
        documentSummarySet.ᜀ().Add(documentSummarySection);
        userDefinedSection = new PropertySection(PropertySection.ᜌ, CodePageUnicode);
        documentSummarySet.ᜀ().Add(userDefinedSection);
        nextPropertyId = 2;
        // Built-ins are written first, so a link-base entry takes the lowest user-defined id
        // before custom properties are numbered.
        this.WriteBuiltinProperties();
        this.WriteCustomProperties();
        // An empty user-defined section is removed, so the set carries only sections with content.
        if (userDefinedSection.ᜂ().ᜂ() == 0) {
            documentSummarySet.ᜀ().Remove(userDefinedSection);
        }
        // Each set is serialized into its own MemoryStream, which is handed to the storage by
        // name.
        System.IO.MemoryStream summaryStream = new System.IO.MemoryStream();
        summarySet.ᜀ(summaryStream);
        storage[WelriTec.BookmarkStart.b("", 12)] = summaryStream;
        System.IO.MemoryStream documentSummaryStream = new System.IO.MemoryStream();
        documentSummarySet.ᜀ(documentSummaryStream);
        storage[WelriTec.BookmarkStart.b("", 12)] = documentSummaryStream;
    }

    private void WriteBuiltinProperties() {
        // The flag tells WriteProperty which id scheme applies: summary entries use the name
        // lookup, document entries their own id.
        foreach (int key in builtinProperties.SummaryHash.Keys) {
            this.WriteProperty(builtinProperties.SummaryHash[key]);
        }
        foreach (int key in builtinProperties.DocumentHash.Keys) {
            this.WriteProperty(builtinProperties.DocumentHash[key], true);
        }
    }

    private void WriteProperty(WelriTec.DocumentProperty property) {
        this.WriteProperty(property, false);
    }

    private void WriteProperty(WelriTec.DocumentProperty property, bool isDocumentSummary) {
        if (property == null) {
            return;
        }
        if (isDocumentSummary) {
            // For document-summary entries the stored property id is reused directly as the
            // section id. The listed ids and 1000 are written unchanged, and any other id is
            // dropped.
            switch ((Spire.CompoundFile.Doc.Native.PIDDSI)property.PropertyId) {
            case Spire.CompoundFile.Doc.Native.PIDDSI.ByteCount:
            case Spire.CompoundFile.Doc.Native.PIDDSI.LineCount:
            case Spire.CompoundFile.Doc.Native.PIDDSI.ParCount:
            case Spire.CompoundFile.Doc.Native.PIDDSI.HeadingPair:
            case Spire.CompoundFile.Doc.Native.PIDDSI.DocParts:
            case Spire.CompoundFile.Doc.Native.PIDDSI.Manager:
            case Spire.CompoundFile.Doc.Native.PIDDSI.Company:
            case Spire.CompoundFile.Doc.Native.PIDDSI.LinksDirty:
            case Spire.CompoundFile.Doc.Native.PIDDSI.CharactersWithSpaces:
            case Spire.CompoundFile.Doc.Native.PIDDSI.Version:
            case Spire.CompoundFile.Doc.Native.PIDDSI.ContentType:
            case Spire.CompoundFile.Doc.Native.PIDDSI.ContentStatus:
            case (Spire.CompoundFile.Doc.Native.PIDDSI)1000:
                this.AddDocumentSummaryProperty((int)property.PropertyId, property.Value);
                break;
            // Link base is written as a user-defined entry rather than in this section. Its value
            // is the UTF-16 text plus a two-byte zero terminator, e.g. a 3-character string gives
            // 8 bytes whose last two stay zero from array allocation.
            case Spire.CompoundFile.Doc.Native.PIDDSI.LinkBase: {
                    string linkBase = property.Value.ToString();
                    if (BinaryWriterHelper.ᜋ(linkBase)) {
                        byte[] data = new byte[linkBase.Length * 2 + 2];
                        System.Text.Encoding.Unicode.GetBytes(linkBase, 0, linkBase.Length, data, 0);
                        this.AddUserDefinedProperty(WelriTec.BookmarkStart.b("", 19), data);
                    }
                    break;
                }
            }
            return;
        }
        // For summary entries the section id is taken from SummaryIdsByName by property name, not
        // from PropertyId.
        switch (property.PropertyId) {
        case Spire.CompoundFile.Doc.BuiltInProperty.Title:
        case Spire.CompoundFile.Doc.BuiltInProperty.Subject:
        case Spire.CompoundFile.Doc.BuiltInProperty.Author:
        case Spire.CompoundFile.Doc.BuiltInProperty.Comments:
        case Spire.CompoundFile.Doc.BuiltInProperty.Template:
        case Spire.CompoundFile.Doc.BuiltInProperty.LastAuthor:
        case Spire.CompoundFile.Doc.BuiltInProperty.LastPrinted:
        case Spire.CompoundFile.Doc.BuiltInProperty.CreationDate:
        case Spire.CompoundFile.Doc.BuiltInProperty.LastSaveDate:
        case Spire.CompoundFile.Doc.BuiltInProperty.PageCount:
        case Spire.CompoundFile.Doc.BuiltInProperty.WordCount:
        case Spire.CompoundFile.Doc.BuiltInProperty.CharCount:
        case Spire.CompoundFile.Doc.BuiltInProperty.ApplicationName:
        case Spire.CompoundFile.Doc.BuiltInProperty.Security:
            this.AddSummaryProperty(GetSummaryId(property.Name), property.Value);
            break;
        case Spire.CompoundFile.Doc.BuiltInProperty.RevisionNumber:
            // Revision number is written as text under id 9, matching the reader, which accepts id
            // 9 only as a string.
            this.AddSummaryProperty(9, property.Value.ToString());
            break;
        // Edit time is truncated to whole minutes and stored as a date, e.g. 90.7 minutes becomes
        // 90 and then FileTimeBase plus 90 minutes; zero becomes DateTime.MinValue.
        case Spire.CompoundFile.Doc.BuiltInProperty.EditTime: {
                System.TimeSpan editingTime = (System.TimeSpan)property.Value;
                double totalMinutes = editingTime.TotalMinutes;
                int minutes = (int)totalMinutes;
                this.AddSummaryProperty(10, GetEditingTimeDate(minutes));
                break;
            }
        case Spire.CompoundFile.Doc.BuiltInProperty.Category:
        case Spire.CompoundFile.Doc.BuiltInProperty.ByteCount:
        case Spire.CompoundFile.Doc.BuiltInProperty.LineCount:
        case Spire.CompoundFile.Doc.BuiltInProperty.ParagraphCount:
        case Spire.CompoundFile.Doc.BuiltInProperty.HeadingPair:
        case Spire.CompoundFile.Doc.BuiltInProperty.DocParts:
        case Spire.CompoundFile.Doc.BuiltInProperty.Manager:
        case Spire.CompoundFile.Doc.BuiltInProperty.Company:
        case Spire.CompoundFile.Doc.BuiltInProperty.LinksDirty:
        case Spire.CompoundFile.Doc.BuiltInProperty.CharactersWithSpaces:
        case Spire.CompoundFile.Doc.BuiltInProperty.Version:
        case Spire.CompoundFile.Doc.BuiltInProperty.ContentType:
        case Spire.CompoundFile.Doc.BuiltInProperty.ContentStatus:
            // These built-ins go to the document-summary section under the id found by name.
            this.AddDocumentSummaryProperty(GetDocumentSummaryId(property.Name), property.Value);
            break;
        // Same link-base encoding as the document-summary path above: UTF-16 bytes plus a zero
        // terminator, as a named user-defined entry.
        case Spire.CompoundFile.Doc.BuiltInProperty.LinkBase: {
                string linkBase = property.Value.ToString();
                if (BinaryWriterHelper.ᜋ(linkBase)) {
                    byte[] data = new byte[linkBase.Length * 2 + 2];
                    System.Text.Encoding.Unicode.GetBytes(linkBase, 0, linkBase.Length, data, 0);
                    this.AddUserDefinedProperty(WelriTec.BookmarkStart.b("", 19), data);
                }
                break;
            }
        }
    }

    /// <summary>
    /// The lookup helpers read the static tables through DictionaryHelper; the by-name pair unboxes
    /// its result to int.
    /// </summary>
    private static string GetSummaryName(int id) {
        return (string)DictionaryHelper.ᜁ(SummaryNamesById, id);
    }

    private static string GetDocumentSummaryName(int id) {
        return (string)DictionaryHelper.ᜁ(DocumentSummaryNamesById, id);
    }

    private static int GetSummaryId(string name) {
        return (int)DictionaryHelper.ᜁ(SummaryIdsByName, name);
    }

    private static int GetDocumentSummaryId(string name) {
        return (int)DictionaryHelper.ᜁ(DocumentSummaryIdsByName, name);
    }

    /// <summary>
    /// Built-in entries carry no name, so only the id identifies them.
    /// </summary>
    private void AddSummaryProperty(int id, object value) {
        summarySection.ᜂ().ᜀ(new sprḬ(id, null, value));
    }

    private void AddDocumentSummaryProperty(int id, object value) {
        documentSummarySection.ᜂ().ᜀ(new sprḬ(id, null, value));
    }

    /// <summary>
    /// Each call takes the next id, starting at 2 after Save resets it, and returns it so the
    /// caller can attach a link entry to the same id.
    /// </summary>
    private int AddUserDefinedProperty(string name, object value) {
        int id = nextPropertyId++;
        userDefinedSection.ᜂ().ᜀ(new sprḬ(id, name, value));
        return id;
    }

    private void WriteCustomProperties() {
        // Each custom property becomes a named user-defined entry. When it has a link source, a
        // second unnamed entry with LinkFlag set on the same id follows, e.g. id 4 gets 16777220,
        // which ReadCustomProperties decodes back to 4.
        foreach (string key in customProperties.CustomHash.Keys) {
            WelriTec.DocumentProperty property = customProperties.CustomHash[key];
            int id = this.AddUserDefinedProperty(property.Name, property.Value);
            if (BinaryWriterHelper.ᜋ(property.LinkSource)) {
                userDefinedSection.ᜂ().ᜀ(new sprḬ(LinkFlag | id, null, property.LinkSource));
            }
        }
    }

    /// <summary>
    /// Inverse of GetEditingTimeDate. DateTime.MinValue, dates at or before FileTimeBase, and spans
    /// of int.MaxValue minutes or more all give 0; otherwise minutes are truncated, e.g.
    /// FileTimeBase plus 90.5 minutes gives 90.
    /// </summary>
    private static int GetEditingMinutes(System.DateTime date) {
        if (date == System.DateTime.MinValue) {
            return 0;
        }
        System.TimeSpan span = date - FileTimeBase;
        double minutes = span.TotalMinutes;
        if (!(minutes > 0d)) {
            return 0;
        }
        if (minutes < 2147483647d) {
            return (int)minutes;
        }
        return 0;
    }

    /// <summary>
    /// Zero maps to DateTime.MinValue rather than FileTimeBase; GetEditingMinutes also reads that
    /// as 0, so a zero editing time survives a save and load.
    /// </summary>
    private static System.DateTime GetEditingTimeDate(int minutes) {
        if (minutes == 0) {
            return System.DateTime.MinValue;
        }
        System.TimeSpan span = System.TimeSpan.FromMinutes(minutes);
        return FileTimeBase + span;
    }

    /// <summary>
    /// Exposes the user-defined section built by Save; the field is assigned only there, so read
    /// this after Save has run.
    /// </summary>
    internal PropertyCollection NamedProperties {
        get {
            return userDefinedSection.ᜂ();
        }
    }

    /// <summary>
    /// Sets the file-time origin and fills the id/name tables once per process. Each array
    /// alternates an int id and its name and is passed with the by-id and by-name tables.
    /// </summary>
    static DocumentPropertySerializer() {
        FileTimeBase = new System.DateTime(1601, 1, 1);
        DocumentSummaryNamesById = new System.Collections.Hashtable();
        DocumentSummaryIdsByName = new System.Collections.Hashtable();
        SummaryNamesById = new System.Collections.Hashtable();
        SummaryIdsByName = new System.Collections.Hashtable();
        object[] documentSummaryNames = new object[] {
            23, WelriTec.BookmarkStart.b("", 12),
            17, WelriTec.BookmarkStart.b("", 12),
            2, WelriTec.BookmarkStart.b("", 12),
            4, WelriTec.BookmarkStart.b("", 12),
            5, WelriTec.BookmarkStart.b("", 12),
            6, WelriTec.BookmarkStart.b("", 12),
            12, WelriTec.BookmarkStart.b("", 12),
            13, WelriTec.BookmarkStart.b("", 12),
            14, WelriTec.BookmarkStart.b("", 12),
            15, WelriTec.BookmarkStart.b("", 12),
            16, WelriTec.BookmarkStart.b("", 12),
            27, WelriTec.BookmarkStart.b("", 12),
            26, WelriTec.BookmarkStart.b("", 12)
        };
        DictionaryHelper.ᜁ(documentSummaryNames, DocumentSummaryNamesById, DocumentSummaryIdsByName);
        object[] summaryNames = new object[] {
            2, WelriTec.BookmarkStart.b("", 12),
            3, WelriTec.BookmarkStart.b("", 12),
            4, WelriTec.BookmarkStart.b("", 12),
            5, WelriTec.BookmarkStart.b("", 12),
            6, WelriTec.BookmarkStart.b("", 12),
            7, WelriTec.BookmarkStart.b("", 12),
            8, WelriTec.BookmarkStart.b("", 12),
            11, WelriTec.BookmarkStart.b("", 12),
            12, WelriTec.BookmarkStart.b("", 12),
            13, WelriTec.BookmarkStart.b("", 12),
            14, WelriTec.BookmarkStart.b("", 12),
            15, WelriTec.BookmarkStart.b("", 12),
            16, WelriTec.BookmarkStart.b("", 12),
            19, WelriTec.BookmarkStart.b("", 12),
            18, WelriTec.BookmarkStart.b("", 12)
        };
        DictionaryHelper.ᜁ(summaryNames, SummaryNamesById, SummaryIdsByName);
    }

    public DocumentPropertySerializer() {
    }
}
