/*
 * Moves document properties in both directions between a compound storage and in-memory builtin
 * and custom property collections. Reading opens property-set streams from the storage and routes
 * each numbered entry by id to SetBuiltinProperty, which checks the value's type and assigns the
 * matching BuiltinDocumentProperties member; entries of sets that are not doc-summary sets become
 * custom properties with optional link sources. Saving builds fresh property sets, fills them from
 * the collections' hash tables through the Add* helpers, and stores the serialized streams back
 * into the storage. Both entry points first store the two collections in fields that every helper
 * uses, while the set fields and the custom-id counter are assigned only by SavePropertySets.
 * Static id/name tables, built once in the static constructor, translate between numeric property
 * ids and the names used for lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec;
using DocumentProperty = WelriTec.DocumentProperty;

internal class DocumentPropertyWriter
{
    /// <summary>
    /// Code page given to every new property set; 1200 is the Windows identifier for UTF-16
    /// little-endian.
    /// </summary>
    private const int CodePage = 1200;
    /// <summary>
    /// Bit 24 (0x01000000). A user-defined entry whose id has this bit set carries the link source
    /// of the property whose id is the remaining bits, e.g. 16777221 pairs with id 5.
    /// </summary>
    private const int LinkFlag = 16777216;
    private const string LinkBaseName = "_PID_LINKBASE";
    /// <summary>
    /// Collections stored by ReadDocumentProperties or SavePropertySets; every read and write
    /// helper works on these fields, so one of those entry points must run first.
    /// </summary>
    private BuiltinDocumentProperties builtinProperties;
    private CustomDocumentProperties customProperties;
    /// <summary>
    /// Sets assigned only in SavePropertySets; the Add* helpers and CurrentPropertyList dereference
    /// them, so they are null until the first save.
    /// </summary>
    private PropertySet summarySet;
    private PropertySet docSummarySet;
    private PropertySet userDefinedSet;
    /// <summary>
    /// Next id handed out by AddCustomProperty; reset to 2 at the start of each save, so
    /// user-defined ids run 2, 3, 4 and so on in write order.
    /// </summary>
    private int nextCustomId;
    /// <summary>
    /// Base for converting between minutes and DateTime values; the editing-time property is stored
    /// as this epoch plus a number of minutes.
    /// </summary>
    private static readonly DateTime FileTimeEpoch = new DateTime(1601, 1, 1);
    /// <summary>
    /// Two-way id/name tables for the doc-summary and summary sets, filled once by the static
    /// constructor and read by the Get*Property* helpers.
    /// </summary>
    private static readonly Hashtable DocSummaryIdToName = new Hashtable();
    private static readonly Hashtable DocSummaryNameToId = new Hashtable();
    private static readonly Hashtable SummaryIdToName = new Hashtable();
    private static readonly Hashtable SummaryNameToId = new Hashtable();

    static DocumentPropertyWriter()
    {
        // Flat array of alternating id and name values; it covers every id that
        // ReadDocumentSummaryEntries resolves by name through GetDocSummaryPropertyName.
        object[] docSummaryNames = new object[] {
            23, BookmarkStart.DecodeString("", 18),
            17, BookmarkStart.DecodeString("", 18),
            2, BookmarkStart.DecodeString("", 18),
            4, BookmarkStart.DecodeString("", 18),
            5, BookmarkStart.DecodeString("", 18),
            6, BookmarkStart.DecodeString("", 18),
            12, BookmarkStart.DecodeString("", 18),
            13, BookmarkStart.DecodeString("", 18),
            14, BookmarkStart.DecodeString("", 18),
            15, BookmarkStart.DecodeString("", 18),
            16, BookmarkStart.DecodeString("", 18),
            27, BookmarkStart.DecodeString("", 18),
            26, BookmarkStart.DecodeString("", 18)
        };
        DictionaryHelper.Populate(docSummaryNames, DocSummaryIdToName, DocSummaryNameToId);
        // Same alternating layout for the summary set; it covers every id that
        // ReadSummaryInformation resolves through GetSummaryPropertyName.
        object[] summaryNames = new object[] {
            2, BookmarkStart.DecodeString("", 18),
            3, BookmarkStart.DecodeString("", 18),
            4, BookmarkStart.DecodeString("", 18),
            5, BookmarkStart.DecodeString("", 18),
            6, BookmarkStart.DecodeString("", 18),
            7, BookmarkStart.DecodeString("", 18),
            8, BookmarkStart.DecodeString("", 18),
            11, BookmarkStart.DecodeString("", 18),
            12, BookmarkStart.DecodeString("", 18),
            13, BookmarkStart.DecodeString("", 18),
            14, BookmarkStart.DecodeString("", 18),
            15, BookmarkStart.DecodeString("", 18),
            16, BookmarkStart.DecodeString("", 18),
            19, BookmarkStart.DecodeString("", 18),
            18, BookmarkStart.DecodeString("", 18)
        };
        DictionaryHelper.Populate(summaryNames, SummaryIdToName, SummaryNameToId);
    }

    /// <summary>
    /// Read entry point: stores the target collections, then reads the summary stream before the
    /// doc-summary stream, and both write into the same collections.
    /// </summary>
    internal void ReadDocumentProperties(CompoundStorage2 storage, BuiltinDocumentProperties builtinProperties, CustomDocumentProperties customProperties)
    {
        this.builtinProperties = builtinProperties;
        this.customProperties = customProperties;
        this.ReadSummaryInformation(storage);
        this.ReadDocumentSummaryInformation(storage);
    }

    private void ReadSummaryInformation(CompoundStorage2 storage)
    {
        Stream stream = storage.GetStream(BookmarkStart.DecodeString(@"畀瑳Θ汾慦Чõ慔汢Ц渀数癵畡⁬楰=", 14));
        // A missing stream leaves the collections untouched.
        if (stream == null)
        {
            return;
        }
        PropertySetStream setStream = new PropertySetStream(stream);
        // Only the first property set of this stream is read; a stream with no sets yields
        // nothing.
        if (setStream.GetPropertySets().Count == 0)
        {
            return;
        }
        PropertySet set = (PropertySet)setStream.GetPropertySets()[0];
        ShapeEntryList entries = set.GetProperties();
        for (int i = 0; i < entries.Count(); i++)
        {
            PropertyEntry entry = entries.GetEntry(i);
            // Ids are grouped by the value type SetBuiltinProperty must see; an entry whose value
            // has another type is dropped there, and ids not listed here are ignored.
            switch (entry.Id)
            {
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 18:
                    this.SetBuiltinProperty(GetSummaryPropertyName(entry.Id), entry.Value, PropertyValueType.String);
                    break;

                // Id 9 is taken only when its value is already a string; the target name comes
                // from a fixed argument rather than from the id table.
                case 9:
                    if (entry.Value is string)
                    {
                        this.SetBuiltinProperty(BookmarkStart.DecodeString("", 14), entry.Value, PropertyValueType.String);
                    }
                    break;

                // The editing time arrives as a DateTime counted from FileTimeEpoch and is turned
                // back into a TimeSpan, e.g. 1601-01-01 01:30 becomes 90 minutes;
                // DateTime.MinValue or a date at or before the epoch becomes zero.
                case 10:
                    if (entry.Value is DateTime)
                    {
                        this.SetBuiltinProperty(BookmarkStart.DecodeString("", 14), TimeSpan.FromMinutes((double)DateTimeToMinutes((DateTime)entry.Value)), PropertyValueType.Other);
                    }
                    break;

                case 11:
                case 12:
                case 13:
                    this.SetBuiltinProperty(GetSummaryPropertyName(entry.Id), entry.Value, PropertyValueType.Date);
                    break;

                case 14:
                case 15:
                case 16:
                case 19:
                    this.SetBuiltinProperty(GetSummaryPropertyName(entry.Id), entry.Value, PropertyValueType.Int);
                    break;
            }
        }
    }

    private void ReadDocumentSummaryInformation(CompoundStorage2 storage)
    {
        Stream stream = storage.GetStream(BookmarkStart.DecodeString(@"畀瑳Θ汾慦Чõ慔汢Ц渀数癵畡⁬楰=", 14));
        if (stream == null)
        {
            return;
        }
        PropertySetStream setStream = new PropertySetStream(stream);
        // Every set in the stream is visited; a set with the doc-summary GUID feeds builtin
        // properties, and a set with any other GUID is treated as user-defined custom properties.
        foreach (PropertySet current in setStream.GetPropertySets())
        {
            Guid setId = current.GetSetId();
            if (setId.Equals(PropertySet.DocSummaryGuid))
            {
                this.ReadDocumentSummaryEntries(current.GetProperties());
            }
            else
            {
                this.ReadUserDefinedEntries(current.GetProperties());
            }
        }
    }

    private void ReadDocumentSummaryEntries(ShapeEntryList entries)
    {
        for (int i = 0; i < entries.Count(); i++)
        {
            PropertyEntry entry = entries.GetEntry(i);
            // Ids 12, 13 and 16 use fixed names and expect object-array, string-array and Boolean
            // values respectively; the other listed ids get their names from the doc-summary
            // table.
            switch (entry.Id)
            {
                case 2:
                case 14:
                case 15:
                case 26:
                case 27:
                    this.SetBuiltinProperty(GetDocSummaryPropertyName(entry.Id), entry.Value, PropertyValueType.String);
                    break;

                case 4:
                case 5:
                case 6:
                case 17:
                case 23:
                    this.SetBuiltinProperty(GetDocSummaryPropertyName(entry.Id), entry.Value, PropertyValueType.Int);
                    break;

                case 12:
                    this.SetBuiltinProperty(BookmarkStart.DecodeString("", 5), entry.Value, PropertyValueType.ObjectArray);
                    break;

                case 13:
                    this.SetBuiltinProperty(BookmarkStart.DecodeString("", 5), entry.Value, PropertyValueType.StringArray);
                    break;

                case 16:
                    this.SetBuiltinProperty(BookmarkStart.DecodeString("", 5), entry.Value, PropertyValueType.Boolean);
                    break;
            }
        }
    }

    /// <summary>
    /// Works in two passes so that a link entry may appear before or after the property it refers
    /// to.
    /// </summary>
    private void ReadUserDefinedEntries(ShapeEntryList entries)
    {
        Hashtable propertiesById = new Hashtable();
        Hashtable linkSources = new Hashtable();
        for (int i = 0; i < entries.Count(); i++)
        {
            PropertyEntry entry = entries.GetEntry(i);
            if (entry.Name == BookmarkStart.DecodeString("", 0))
            {
                continue;
            }
            // Link entries are recorded under the id with the flag removed, e.g. 0x01000003
            // becomes 3, and are matched only after all entries have been seen.
            if ((entry.Id & LinkFlag) != 0)
            {
                int id = entry.Id & ~LinkFlag;
                linkSources[id] = entry.Value;
                continue;
            }
            // Entries without a non-empty name cannot become custom properties, since custom
            // properties are keyed by name.
            if (!Utilities.IsNonEmptyString(entry.Name))
            {
                continue;
            }
            if (!(entry.Name != BookmarkStart.DecodeString("", 0)))
            {
                continue;
            }
            DocumentProperty property = null;
            // A name already present keeps its existing property and value; the read value is not
            // applied to it, but its id is still recorded so a link source can attach.
            if (customProperties.CustomHash.ContainsKey(entry.Name))
            {
                property = customProperties.GetProperty(entry.Name);
            }
            else
            {
                property = customProperties.Add(entry.Name, entry.Value);
            }
            propertiesById[entry.Id] = property;
        }
        // Second pass: a link source is attached only if a named property with that id was found,
        // and unmatched link entries are discarded. When two link entries share an id, the later
        // one wins because its table slot is overwritten.
        foreach (DictionaryEntry linkEntry in linkSources)
        {
            int key = (int)linkEntry.Key;
            DocumentProperty linked = (DocumentProperty)propertiesById[key];
            if (linked != null)
            {
                linked.LinkSource = (string)linkEntry.Value;
            }
        }
    }

    /// <summary>
    /// Assigns one read value to the builtin member selected by name. The value's detected type
    /// must equal valueType, otherwise the value is ignored without error; only then are the name
    /// and value checked by the Utilities validation helpers.
    /// </summary>
    private void SetBuiltinProperty(string name, object value, PropertyValueType valueType)
    {
        PropertyValueType actualType = DocumentProperty.GetValueType(value);
        if (actualType != valueType)
        {
            return;
        }
        Utilities.ValidateNotEmpty(name, BookmarkStart.DecodeString(@"畀瑳Θ汾慦Чõ慔汢Ц渀数癵畡⁬摳=", 13));
        Utilities.ValidateNotNull(value, BookmarkStart.DecodeString(@"畀瑳Θ潾ㅕ温敶瑮≧㥤㙣♣㘸桩㈢歳慦≩穉獟居浶确", 13));
        // Used only by position 22, which stores the whole property object instead of setting a
        // typed member.
        DocumentProperty property = new DocumentProperty(name, value);
        string key = name;
        if (key == null)
        {
            return;
        }
        // The name-to-position index is built on first use and kept in LookupTables, so all
        // instances share one copy; positions 0 to 28 are the switch cases below.
        if (LookupTables.BuiltinPropertyIndex == null)
        {
            Dictionary<string, int> index = new Dictionary<string, int>(29);
            index.Add(BookmarkStart.DecodeString("", 13), 0);
            index.Add(BookmarkStart.DecodeString("", 13), 1);
            index.Add(BookmarkStart.DecodeString("", 13), 2);
            index.Add(BookmarkStart.DecodeString("", 13), 3);
            index.Add(BookmarkStart.DecodeString("", 13), 4);
            index.Add(BookmarkStart.DecodeString("", 13), 5);
            index.Add(BookmarkStart.DecodeString("", 13), 6);
            index.Add(BookmarkStart.DecodeString("", 13), 7);
            index.Add(BookmarkStart.DecodeString("", 13), 8);
            index.Add(BookmarkStart.DecodeString("", 13), 9);
            index.Add(BookmarkStart.DecodeString("", 13), 10);
            index.Add(BookmarkStart.DecodeString("", 13), 11);
            index.Add(BookmarkStart.DecodeString("", 13), 12);
            index.Add(BookmarkStart.DecodeString("", 13), 13);
            index.Add(BookmarkStart.DecodeString("", 13), 14);
            index.Add(BookmarkStart.DecodeString("", 13), 15);
            index.Add(BookmarkStart.DecodeString("", 13), 16);
            index.Add(BookmarkStart.DecodeString("", 13), 17);
            index.Add(BookmarkStart.DecodeString("", 13), 18);
            index.Add(BookmarkStart.DecodeString("", 13), 19);
            index.Add(BookmarkStart.DecodeString("", 13), 20);
            index.Add(BookmarkStart.DecodeString("", 13), 21);
            index.Add(BookmarkStart.DecodeString("", 13), 22);
            index.Add(BookmarkStart.DecodeString("", 13), 23);
            index.Add(BookmarkStart.DecodeString("", 13), 24);
            index.Add(BookmarkStart.DecodeString("", 13), 25);
            index.Add(BookmarkStart.DecodeString("", 13), 26);
            index.Add(BookmarkStart.DecodeString("", 13), 27);
            index.Add(BookmarkStart.DecodeString("", 13), 28);
            LookupTables.BuiltinPropertyIndex = index;
        }
        int position;
        // Names missing from the index are ignored.
        if (!LookupTables.BuiltinPropertyIndex.TryGetValue(key, out position))
        {
            return;
        }
        // Several positions share one member (7 and 8, 10 and 11, 19 and 20), so two different
        // names can set the same property.
        switch (position)
        {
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
                builtinProperties.LastPrinted = (DateTime)value;
                return;
            case 10:
            case 11:
                builtinProperties.CreateDate = (DateTime)value;
                return;
            case 12:
                builtinProperties.LastSaveDate = (DateTime)value;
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
                builtinProperties.DocSecurity = (int)value;
                return;
            case 18:
                builtinProperties.ApplicationName = (string)value;
                return;
            case 19:
            case 20:
                builtinProperties.TotalEditingTime = (TimeSpan)value;
                return;
            case 21:
                builtinProperties.CharCountWithSpace = (int)value;
                return;
            case 22:
                // Only the first value for key 12 is kept; a later one is ignored.
                if (!builtinProperties.DocumentHash.ContainsKey(12))
                {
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

    /// <summary>
    /// Save entry point. Builds two new property-set streams: the first holds one set, and the
    /// second holds the doc-summary set followed by the user-defined set. Builtin properties are
    /// written before custom ones, so a custom entry created while writing builtins takes the first
    /// ids and custom properties follow it.
    /// </summary>
    internal void SavePropertySets(BuiltinDocumentProperties builtinProperties, CustomDocumentProperties customProperties, CompoundStorage2 storage)
    {
        this.builtinProperties = builtinProperties;
        this.customProperties = customProperties;
        PropertySetStream summaryStreamSets = new PropertySetStream();
        summarySet = new PropertySet(PropertySet.SummaryGuid, CodePage);
        summaryStreamSets.GetPropertySets().Add(summarySet);
        PropertySetStream docSummaryStreamSets = new PropertySetStream();
        docSummarySet = new PropertySet(PropertySet.DocSummaryGuid, CodePage);
        docSummaryStreamSets.GetPropertySets().Add(docSummarySet);
        userDefinedSet = new PropertySet(PropertySet.UserDefinedGuid, CodePage);
        docSummaryStreamSets.GetPropertySets().Add(userDefinedSet);
        nextCustomId = 2;
        this.WriteBuiltinProperties();
        this.WriteCustomProperties();
        // An empty user-defined set is removed, so the second stream then carries only the
        // doc-summary set.
        if (userDefinedSet.GetProperties().Count() == 0)
        {
            docSummaryStreamSets.GetPropertySets().Remove(userDefinedSet);
        }
        // Each stream is serialized into its own MemoryStream and assigned to the storage under a
        // fixed name.
        MemoryStream stream = new MemoryStream();
        summaryStreamSets.Save(stream);
        storage[BookmarkStart.DecodeString(@"畀瑳Θ汾慦Чõ慔汢͕潾ㅕ͕杩灥慴ゥ", 8)] = stream;
        MemoryStream stream2 = new MemoryStream();
        docSummaryStreamSets.Save(stream2);
        storage[BookmarkStart.DecodeString(@"畀瑳Θ汾慦Чõ慔汢͕楰=", 8)] = stream2;
    }

    /// <summary>
    /// Summary-hash properties take the summary path and document-hash properties the doc-summary
    /// path; the key order of each hash decides the order of entries in the sets.
    /// </summary>
    private void WriteBuiltinProperties()
    {
        foreach (int key in builtinProperties.SummaryHash.Keys)
        {
            this.WriteSummaryProperty(builtinProperties.SummaryHash[key]);
        }
        foreach (int key in builtinProperties.DocumentHash.Keys)
        {
            this.WriteBuiltinProperty(builtinProperties.DocumentHash[key], true);
        }
    }

    private void WriteSummaryProperty(WelriTec.DocumentProperty property)
    {
        this.WriteBuiltinProperty(property, false);
    }

    /// <summary>
    /// Routes one builtin property into the summary, doc-summary or user-defined set. The
    /// isDocumentSummary branch switches on the raw numeric PropertyId, and the other branch
    /// switches on the BuiltInProperty enum. A null property is ignored.
    /// </summary>
    private void WriteBuiltinProperty(WelriTec.DocumentProperty property, bool isDocumentSummary)
    {
        if (property == null)
        {
            return;
        }
        if (isDocumentSummary)
        {
            int id = (int)property.PropertyId;
            switch (id)
            {
                // These ids are written to the doc-summary set under the property's own id.
                case 4:
                case 5:
                case 6:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 23:
                case 26:
                case 27:
                    this.AddDocSummaryProperty((int)property.PropertyId, property.Value);
                    return;

                // These ids are not written from the document hash.
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 18:
                case 19:
                case 21:
                case 22:
                case 24:
                case 25:
                    return;

                // Id 20 goes to the user-defined set as UTF-16 bytes followed by a two-byte zero
                // terminator left by the array's default zeros, e.g. "abc" gives 8 bytes; an empty
                // value is not written.
                case 20:
                {
                    string text = property.Value.ToString();
                    if (Utilities.IsNonEmptyString(text))
                    {
                        byte[] buffer = new byte[text.Length * 2 + 2];
                        Encoding.Unicode.GetBytes(text, 0, text.Length, buffer, 0);
                        this.AddCustomProperty(BookmarkStart.DecodeString(@"畀瑳Θ汾慦Чõ慔汢Ц精扵獥⁬流䔩潣楤㩧=", 8), buffer);
                    }
                    return;
                }
            }
            // Any other id is written only when it equals 1000.
            if (id == 1000)
            {
                this.AddDocSummaryProperty((int)property.PropertyId, property.Value);
            }
            return;
        }

        // Properties from the summary hash reach this path; those whose enum value belongs to the
        // doc-summary group fall through to the second switch and are still written to the
        // doc-summary set.
        Spire.CompoundFile.Doc.BuiltInProperty propertyId = property.PropertyId;
        switch (propertyId)
        {
            case Spire.CompoundFile.Doc.BuiltInProperty.Title:
            case Spire.CompoundFile.Doc.BuiltInProperty.Subject:
            case Spire.CompoundFile.Doc.BuiltInProperty.Author:
            case Spire.CompoundFile.Doc.BuiltInProperty.Comments:
            case Spire.CompoundFile.Doc.BuiltInProperty.Template:
            case Spire.CompoundFile.Doc.BuiltInProperty.LastAuthor:
            case Spire.CompoundFile.Doc.BuiltInProperty.LastPrinted:
            case Spire.CompoundFile.Doc.BuiltInProperty.CreationDate:
            case Spire.CompoundFile.Doc.BuiltInProperty.PageCount:
            case Spire.CompoundFile.Doc.BuiltInProperty.WordCount:
            case Spire.CompoundFile.Doc.BuiltInProperty.CharCount:
            case Spire.CompoundFile.Doc.BuiltInProperty.ApplicationName:
            case Spire.CompoundFile.Doc.BuiltInProperty.Security:
                // The written id is looked up by the property's name in the summary table, not
                // taken from PropertyId.
                this.AddSummaryProperty(GetSummaryPropertyId(property.Name), property.Value);
                return;

            // Keywords and Thumbnail are not written.
            case Spire.CompoundFile.Doc.BuiltInProperty.Keywords:
            case Spire.CompoundFile.Doc.BuiltInProperty.Thumbnail:
                return;

            // The revision number is always stored as a string under id 9, matching the read path,
            // which accepts id 9 only as a string.
            case Spire.CompoundFile.Doc.BuiltInProperty.RevisionNumber:
                this.AddSummaryProperty(9, property.Value.ToString());
                return;

            // Editing time is truncated to whole minutes and stored as a DateTime, e.g. 90.7
            // minutes becomes 1601-01-01 01:30; zero minutes becomes DateTime.MinValue.
            case Spire.CompoundFile.Doc.BuiltInProperty.EditTime:
            {
                TimeSpan span = (TimeSpan)property.Value;
                double totalMinutes = span.TotalMinutes;
                int minutes = (int)totalMinutes;
                this.AddSummaryProperty(10, MinutesToDateTime(minutes));
                return;
            }

            // The stored last-save date is ignored; the current time in UTC is written under id
            // 13.
            case Spire.CompoundFile.Doc.BuiltInProperty.LastSaveDate:
            {
                DateTime time = DateTime.Now;
                this.AddSummaryProperty(13, time.ToUniversalTime());
                return;
            }
        }

        switch (propertyId)
        {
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
                // As in the summary group, the id comes from the name through the doc-summary
                // table.
                this.AddDocSummaryProperty(GetDocSummaryPropertyId(property.Name), property.Value);
                return;

            // Link base is stored like id 20 above: UTF-16 bytes with a zero terminator in the
            // user-defined set, skipped when empty.
            case Spire.CompoundFile.Doc.BuiltInProperty.LinkBase:
            {
                string str = property.Value.ToString();
                if (Utilities.IsNonEmptyString(str))
                {
                    byte[] buffer = new byte[str.Length * 2 + 2];
                    Encoding.Unicode.GetBytes(str, 0, str.Length, buffer, 0);
                    this.AddCustomProperty(BookmarkStart.DecodeString(@"畀瑳Θ汾慦Чõ慔汢Ц精扵獥⁬流䔩潣楤㩧=", 8), buffer);
                }
                return;
            }
        }
    }

    /// <summary>
    /// The four lookups read the static tables filled in the static constructor; the two id lookups
    /// unbox the result to int.
    /// </summary>
    private static string GetSummaryPropertyName(int id)
    {
        return (string)DictionaryHelper.GetValue(SummaryIdToName, id);
    }

    private static string GetDocSummaryPropertyName(int id)
    {
        return (string)DictionaryHelper.GetValue(DocSummaryIdToName, id);
    }

    private static int GetSummaryPropertyId(string name)
    {
        return (int)DictionaryHelper.GetValue(SummaryNameToId, name);
    }

    private static int GetDocSummaryPropertyId(string name)
    {
        return (int)DictionaryHelper.GetValue(DocSummaryNameToId, name);
    }

    /// <summary>
    /// Summary and doc-summary entries are unnamed and identified by id only.
    /// </summary>
    private void AddSummaryProperty(int id, object value)
    {
        summarySet.GetProperties().Add(new PropertyEntry(id, null, value));
    }

    private void AddDocSummaryProperty(int id, object value)
    {
        docSummarySet.GetProperties().Add(new PropertyEntry(id, null, value));
    }

    /// <summary>
    /// Takes the next sequential id and returns it so the caller can pair a link entry with it,
    /// e.g. the third entry added in a save gets id 4.
    /// </summary>
    private int AddCustomProperty(string name, object value)
    {
        int id = nextCustomId++;
        userDefinedSet.GetProperties().Add(new PropertyEntry(id, name, value));
        return id;
    }

    /// <summary>
    /// Each custom property gets a named entry and, when it has a link source, an unnamed companion
    /// whose id is the property's id with LinkFlag set, e.g. id 3 pairs with 16777219;
    /// ReadUserDefinedEntries takes this layout apart.
    /// </summary>
    private void WriteCustomProperties()
    {
        foreach (string str in customProperties.CustomHash.Keys)
        {
            DocumentProperty property = customProperties.CustomHash[str];
            int id = this.AddCustomProperty(property.Name, property.Value);
            if (Utilities.IsNonEmptyString(property.LinkSource))
            {
                userDefinedSet.GetProperties().Add(new PropertyEntry(LinkFlag | id, null, property.LinkSource));
            }
        }
    }

    /// <summary>
    /// Whole minutes from FileTimeEpoch to value, truncated. DateTime.MinValue, dates at or before
    /// the epoch, and spans of int.MaxValue minutes or more all give 0, e.g. 1601-01-02 00:00 gives
    /// 1440.
    /// </summary>
    private static int DateTimeToMinutes(DateTime value)
    {
        if (value == DateTime.MinValue)
        {
            return 0;
        }
        TimeSpan span = value - FileTimeEpoch;
        double totalMinutes = span.TotalMinutes;
        if (!(totalMinutes > 0.0))
        {
            return 0;
        }
        if (totalMinutes < 2147483647)
        {
            return (int)totalMinutes;
        }
        return 0;
    }

    /// <summary>
    /// Inverse of DateTimeToMinutes for non-negative input: 0 maps to DateTime.MinValue, so a zero
    /// editing time round-trips to 0, and 1440 maps to 1601-01-02.
    /// </summary>
    private static DateTime MinutesToDateTime(int minutes)
    {
        if (minutes == 0)
        {
            return DateTime.MinValue;
        }
        TimeSpan span = TimeSpan.FromMinutes((double)minutes);
        return FileTimeEpoch + span;
    }

    /// <summary>
    /// Returns the user-defined list built by the last SavePropertySets call, even when that set
    /// was left out of the stream because it was empty; before any save the field is null and this
    /// throws NullReferenceException.
    /// </summary>
    internal ShapeEntryList CurrentPropertyList()
    {
        return userDefinedSet.GetProperties();
    }
}
