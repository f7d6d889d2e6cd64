/*
 * Moves document metadata between a compound storage's property-set streams and the
 * BuiltinDocumentProperties and CustomDocumentProperties objects. The read path,
 * WritePropertiesWithOptions, opens two streams and walks each entry by its numeric id. It checks
 * the value's type, then copies the value into a builtin property chosen by name or adds it as a
 * custom property. The write path, WritePropertyStreams, builds new property sets, fills them from
 * the builtin and custom hashes, and stores them in the storage as memory streams. Both paths work
 * through the instance fields set when they start, and static tables map ids to names in both
 * directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using WelriTec.Collections;

/// <summary>
/// Reads and writes the summary, document summary and custom property sets of a compound document.
/// </summary>
internal class DocumentPropertiesWriter
{
    /// <summary>
    /// Code page 1200 is UTF-16 little-endian, so strings in the new property sets are stored as
    /// two-byte characters.
    /// </summary>
    private const int CodePage = 1200;
    /// <summary>
    /// Bit 24 (0x01000000) marks an entry as the link source of the custom property whose id is in
    /// the lower bits.
    /// </summary>
    private const int LinkSourceFlag = 16777216;
    private const string LinkBaseName = "_PID_LINKBASE";
    /// <summary>
    /// A document-summary property with this id is written even though it is not in the PIDDSI list
    /// handled below.
    /// </summary>
    private const int ExtendedPropertyId = 1000;
    private const int RevisionNumberId = 9;
    private const int EditTimeId = 10;

    private BuiltinDocumentProperties builtinProperties;
    private CustomDocumentProperties customProperties;
    private PropertySet summarySet;
    private PropertySet documentSummarySet;
    private PropertySet customSet;
    /// <summary>
    /// Next id to give out in the custom set. It restarts at 2 on each write because ids 0 and 1
    /// are reserved in the property set format for the dictionary and the code page.
    /// </summary>
    private int nextCustomId;
    /// <summary>
    /// Windows FILETIME epoch. Edit time is stored as a date counted from this moment.
    /// </summary>
    private static readonly DateTime FileTimeStart;
    private ConverterOptions options;
    /// <summary>
    /// Document-summary id-to-name and name-to-id tables, filled once in the static constructor
    /// from alternating id/name pairs.
    /// </summary>
    private static readonly Hashtable documentSummaryNames;
    private static readonly Hashtable documentSummaryIds;
    private static readonly Hashtable summaryNames;
    private static readonly Hashtable summaryIds;

    static DocumentPropertiesWriter()
    {
        FileTimeStart = new DateTime(1601, 1, 1);
        documentSummaryNames = new Hashtable();
        documentSummaryIds = new Hashtable();
        summaryNames = new Hashtable();
        summaryIds = new Hashtable();

        // Alternating id, name pairs. GetDocumentSummaryName and GetDocumentSummaryId later read
        // the tables that DictionaryHelper.mem builds from this array.
        object[] documentSummaryMap = new object[]
        {
            23, ColumnCollection.b("", 19),
            17, ColumnCollection.b("", 19),
            2, ColumnCollection.b("", 19),
            4, ColumnCollection.b("", 19),
            5, ColumnCollection.b("", 19),
            6, ColumnCollection.b("", 19),
            12, ColumnCollection.b("", 19),
            13, ColumnCollection.b("", 19),
            14, ColumnCollection.b("", 19),
            15, ColumnCollection.b("", 19),
            16, ColumnCollection.b("", 19),
            27, ColumnCollection.b("", 19),
            26, ColumnCollection.b("", 19)
        };
        DictionaryHelper.mem(documentSummaryMap, documentSummaryNames, documentSummaryIds);

        // The same id, name pair layout for the summary set, read by GetSummaryName and
        // GetSummaryId.
        object[] summaryMap = new object[]
        {
            2, ColumnCollection.b("", 19),
            3, ColumnCollection.b("", 19),
            4, ColumnCollection.b("", 19),
            5, ColumnCollection.b("", 19),
            6, ColumnCollection.b("", 19),
            7, ColumnCollection.b("", 19),
            8, ColumnCollection.b("", 19),
            11, ColumnCollection.b("", 19),
            12, ColumnCollection.b("", 19),
            13, ColumnCollection.b("", 19),
            14, ColumnCollection.b("", 19),
            15, ColumnCollection.b("", 19),
            16, ColumnCollection.b("", 19),
            19, ColumnCollection.b("", 19),
            18, ColumnCollection.b("", 19)
        };
        DictionaryHelper.mem(summaryMap, summaryNames, summaryIds);
    }

    internal void WriteProperties(CompoundStorage storage, BuiltinDocumentProperties builtinProperty, CustomDocumentProperties customProperty)
    {
        WritePropertiesWithOptions(storage, builtinProperty, customProperty, null);
    }

    /// <summary>
    /// Despite its name, this loads properties from the storage into the given objects. The options
    /// are stored but not read anywhere in this class.
    /// </summary>
    internal void WritePropertiesWithOptions(CompoundStorage storage, BuiltinDocumentProperties builtinProperty, CustomDocumentProperties customProperty, ConverterOptions converterOptions)
    {
        options = converterOptions;
        builtinProperties = builtinProperty;
        customProperties = customProperty;
        // The two streams are read independently. If either stream is missing, only that stream's
        // properties are skipped.
        ReadSummaryInformation(storage);
        ReadDocumentSummaryInformation(storage);
    }

    private void ReadSummaryInformation(CompoundStorage storage)
    {
        Stream stream = storage.rgr(ColumnCollection.b("", 11));
        if (stream == null)
            return;

        PropertySetStorage setStorage = new PropertySetStorage(stream);
        // A stream with no property sets leaves the builtin properties untouched.
        if (setStorage.acie().Count == 0)
            return;

        // Only the first set in the summary stream is read, and any further sets are ignored.
        PropertySet set = (PropertySet)setStorage.acie()[0];
        ItemList2 items = set.vbo();
        for (int i = 0; i < items.Count(); i++)
        {
            PropertyEntry entry = items.vbu(i);
            // Ids are grouped by the value type they must carry. SetBuiltinProperty drops any
            // entry whose value has a different type, so a malformed entry is skipped instead of
            // cast.
            switch (entry.hvn)
            {
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 18:
                    SetBuiltinProperty(GetSummaryName(entry.hvn), entry.hvp, PropertyValueType.String);
                    break;
                // The revision number is accepted only when stored as a string. Other value types
                // are ignored here.
                case 9:
                    if (entry.hvp is string)
                        SetBuiltinProperty(ColumnCollection.b("", 11), entry.hvp, PropertyValueType.String);
                    break;
                case 10:
                    if (entry.hvp is DateTime)
                        SetBuiltinProperty(ColumnCollection.b("", 11), TimeSpan.FromMinutes(DateTimeToMinutes((DateTime)entry.hvp)), PropertyValueType.Other);
                    break;
                case 11:
                case 12:
                case 13:
                    SetBuiltinProperty(GetSummaryName(entry.hvn), entry.hvp, PropertyValueType.Date);
                    break;
                case 14:
                case 15:
                case 16:
                case 19:
                    SetBuiltinProperty(GetSummaryName(entry.hvn), entry.hvp, PropertyValueType.Int);
                    break;
            }
        }
    }

    private void ReadDocumentSummaryInformation(CompoundStorage storage)
    {
        // Each set in this stream is dispatched by its format id, so a stream that holds both the
        // document-summary set and the custom set fills both.
        Stream stream = storage.rgr(ColumnCollection.b("", 13));
        if (stream == null)
            return;

        PropertySetStorage setStorage = new PropertySetStorage(stream);
        foreach (PropertySet set in setStorage.acie())
        {
            Guid id = set.vbp();
            // A set whose id matches PropertySet.vbj is read as the document summary. Every other
            // set is treated as custom properties.
            if (id.Equals(PropertySet.vbj))
                ReadDocumentSummaryProperties(set.vbo());
            else
                ReadCustomProperties(set.vbo());
        }
    }

    private void ReadDocumentSummaryProperties(ItemList2 items)
    {
        for (int i = 0; i < items.Count(); i++)
        {
            PropertyEntry entry = items.vbu(i);
            // Ids 12, 13 and 16 carry an array of objects, an array of strings and a boolean. They
            // are passed under a fixed name instead of a name looked up from the table.
            switch (entry.hvn)
            {
                case 2:
                case 14:
                case 15:
                case 26:
                case 27:
                    SetBuiltinProperty(GetDocumentSummaryName(entry.hvn), entry.hvp, PropertyValueType.String);
                    break;
                case 4:
                case 5:
                case 6:
                case 17:
                case 23:
                    SetBuiltinProperty(GetDocumentSummaryName(entry.hvn), entry.hvp, PropertyValueType.Int);
                    break;
                case 12:
                    SetBuiltinProperty(ColumnCollection.b("", 18), entry.hvp, PropertyValueType.ObjectArray);
                    break;
                case 13:
                    SetBuiltinProperty(ColumnCollection.b("", 18), entry.hvp, PropertyValueType.StringArray);
                    break;
                case 16:
                    SetBuiltinProperty(ColumnCollection.b("", 18), entry.hvp, PropertyValueType.Boolean);
                    break;
            }
        }
    }

    /// <summary>
    /// Copies one value into the matching builtin property. It returns without effect when the
    /// value's type differs from expectedType, when the name is null, or when the name is not among
    /// the 29 known names.
    /// </summary>
    private void SetBuiltinProperty(string name, object value, PropertyValueType expectedType)
    {
        // This type check is what makes the casts in the switch below hold. For example, an Int
        // entry that really holds a string never reaches (int)value.
        PropertyValueType valueType = DocumentProperty.buw(value);
        if (valueType != expectedType)
            return;

        StringHelper.gnm(name, ColumnCollection.b("", 6));
        StringHelper.gnl(value, ColumnCollection.b("", 6));
        DocumentProperty property = new DocumentProperty(name, value);

        string key = name;
        if (key == null)
            return;

        // The name-to-index dictionary is built lazily on first use and then shared through
        // LookupTables.aget by later calls.
        if (LookupTables.aget == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(29);
            names.Add(ColumnCollection.b("", 6), 0);
            names.Add(ColumnCollection.b("", 6), 1);
            names.Add(ColumnCollection.b("", 6), 2);
            names.Add(ColumnCollection.b("", 6), 3);
            names.Add(ColumnCollection.b("", 6), 4);
            names.Add(ColumnCollection.b("", 6), 5);
            names.Add(ColumnCollection.b("", 6), 6);
            names.Add(ColumnCollection.b("", 6), 7);
            names.Add(ColumnCollection.b("", 6), 8);
            names.Add(ColumnCollection.b("", 6), 9);
            names.Add(ColumnCollection.b("", 6), 10);
            names.Add(ColumnCollection.b("", 6), 11);
            names.Add(ColumnCollection.b("", 6), 12);
            names.Add(ColumnCollection.b("", 6), 13);
            names.Add(ColumnCollection.b("", 6), 14);
            names.Add(ColumnCollection.b("", 6), 15);
            names.Add(ColumnCollection.b("", 6), 16);
            names.Add(ColumnCollection.b("", 6), 17);
            names.Add(ColumnCollection.b("", 6), 18);
            names.Add(ColumnCollection.b("", 6), 19);
            names.Add(ColumnCollection.b("", 6), 20);
            names.Add(ColumnCollection.b("", 6), 21);
            names.Add(ColumnCollection.b("", 6), 22);
            names.Add(ColumnCollection.b("", 6), 23);
            names.Add(ColumnCollection.b("", 6), 24);
            names.Add(ColumnCollection.b("", 6), 25);
            names.Add(ColumnCollection.b("", 6), 26);
            names.Add(ColumnCollection.b("", 6), 27);
            names.Add(ColumnCollection.b("", 6), 28);
            LookupTables.aget = names;
        }

        int index;
        // Names outside the table are ignored, so unknown ids cannot reach the switch.
        if (!LookupTables.aget.TryGetValue(key, out index))
            return;

        switch (index)
        {
            case 0:
                builtinProperties.RevisionNumber = (string)value;
                break;
            case 1:
                builtinProperties.Title = (string)value;
                break;
            case 2:
                builtinProperties.Subject = (string)value;
                break;
            case 3:
                builtinProperties.Author = (string)value;
                break;
            case 4:
                builtinProperties.Keywords = (string)value;
                break;
            case 5:
                builtinProperties.Comments = (string)value;
                break;
            case 6:
                builtinProperties.Template = (string)value;
                break;
            // Some pairs of names map to the same property, so either spelling fills it: 7 and 8,
            // 10 and 11, and 19 and 20.
            case 7:
            case 8:
                builtinProperties.LastAuthor = (string)value;
                break;
            case 9:
                builtinProperties.LastPrinted = (DateTime)value;
                break;
            case 10:
            case 11:
                builtinProperties.CreateDate = (DateTime)value;
                break;
            case 12:
                builtinProperties.LastSaveDate = (DateTime)value;
                break;
            case 13:
                builtinProperties.PageCount = (int)value;
                break;
            case 14:
                builtinProperties.WordCount = (int)value;
                break;
            case 15:
                builtinProperties.Thumbnail = (string)value;
                break;
            case 16:
                builtinProperties.CharCount = (int)value;
                break;
            case 17:
                builtinProperties.DocSecurity = (int)value;
                break;
            case 18:
                builtinProperties.ApplicationName = (string)value;
                break;
            case 19:
            case 20:
                builtinProperties.TotalEditingTime = (TimeSpan)value;
                break;
            case 21:
                builtinProperties.CharCountWithSpace = (int)value;
                break;
            case 22:
                // This name is not a plain property. The DocumentProperty built above is stored in
                // DocumentHash under key 12.
                builtinProperties.DocumentHash.Add(12, property);
                break;
            case 23:
                builtinProperties.Category = (string)value;
                break;
            case 24:
                builtinProperties.Manager = (string)value;
                break;
            case 25:
                builtinProperties.Company = (string)value;
                break;
            case 26:
                builtinProperties.BytesCount = (int)value;
                break;
            case 27:
                builtinProperties.LinesCount = (int)value;
                break;
            case 28:
                builtinProperties.ParagraphCount = (int)value;
                break;
        }
    }

    /// <summary>
    /// Runs two passes so that a link-source entry can come before or after the property it belongs
    /// to.
    /// </summary>
    private void ReadCustomProperties(ItemList2 items)
    {
        Hashtable propertiesById = new Hashtable();
        Hashtable linkSources = new Hashtable();
        for (int i = 0; i < items.Count(); i++)
        {
            PropertyEntry entry = items.vbu(i);
            // Entries carrying this reserved name are skipped before any other test.
            if (entry.hvo == ColumnCollection.b("", 1))
                continue;

            if ((entry.hvn & LinkSourceFlag) != 0)
            {
                // The flag is cleared so the key equals the target property's id. For example,
                // 16777219 (0x01000003) is stored under key 3.
                linkSources[entry.hvn & ~LinkSourceFlag] = entry.hvp;
                continue;
            }

            // Unnamed entries are skipped because custom properties are added by name.
            if (!StringHelper.gnq(entry.hvo))
                continue;

            if (entry.hvo != ColumnCollection.b("", 1))
            {
                DocumentProperty property = customProperties.Add(entry.hvo, entry.hvp);
                propertiesById[entry.hvn] = property;
            }
        }

        // Attaches each link source to the property with the same id. The Hashtable indexer gives
        // null for a missing key, so a link with no matching property is dropped.
        foreach (DictionaryEntry link in linkSources)
        {
            int id = (int)link.Key;
            DocumentProperty property = (DocumentProperty)propertiesById[id];
            if (property != null)
                property.LinkSource = (string)link.Value;
        }
    }

    /// <summary>
    /// Builds fresh sets on every call, replacing any earlier sets held in the fields. The summary
    /// stream gets one set, and the document-summary stream gets the document-summary set followed
    /// by the custom set.
    /// </summary>
    internal void WritePropertyStreams(BuiltinDocumentProperties builtinProperty, CustomDocumentProperties customProperty, CompoundStorage storage)
    {
        builtinProperties = builtinProperty;
        customProperties = customProperty;

        PropertySetStorage summaryStorage = new PropertySetStorage();
        summarySet = new PropertySet(PropertySet.vbi, CodePage);
        summaryStorage.acie().Add(summarySet);

        PropertySetStorage documentSummaryStorage = new PropertySetStorage();
        documentSummarySet = new PropertySet(PropertySet.vbj, CodePage);
        documentSummaryStorage.acie().Add(documentSummarySet);
        customSet = new PropertySet(PropertySet.vbk, CodePage);
        documentSummaryStorage.acie().Add(customSet);
        // Custom ids start at 2 so they do not collide with the reserved ids 0 and 1.
        nextCustomId = 2;

        // Builtin properties are written before custom ones. WriteLinkBase, which runs in that
        // first step, takes the first custom ids, and the user's custom properties follow after
        // it.
        WriteBuiltinProperties();
        WriteCustomProperties();

        // An empty custom set is removed so the stream does not carry an empty second set. The
        // field still refers to it, so GetCustomPropertyList returns an empty list.
        if (customSet.vbo().Count() == 0)
            documentSummaryStorage.acie().Remove(customSet);

        MemoryStream summaryStream = new MemoryStream();
        summaryStorage.acie(summaryStream);
        storage[ColumnCollection.b("", 11)] = summaryStream;

        MemoryStream documentSummaryStream = new MemoryStream();
        documentSummaryStorage.acie(documentSummaryStream);
        storage[ColumnCollection.b("", 11)] = documentSummaryStream;
    }

    /// <summary>
    /// Summary-hash entries are routed by their BuiltInProperty id. Document-hash entries are
    /// routed by their PIDDSI id.
    /// </summary>
    private void WriteBuiltinProperties()
    {
        foreach (int key in builtinProperties.SummaryHash.Keys)
            WriteProperty(builtinProperties.SummaryHash[key]);

        foreach (int key in builtinProperties.DocumentHash.Keys)
            WriteProperty(builtinProperties.DocumentHash[key], true);
    }

    private void WriteProperty(WelriTec.DocumentProperty property)
    {
        WriteProperty(property, false);
    }

    /// <summary>
    /// Properties whose ids are not handled in either switch are silently not written.
    /// </summary>
    private void WriteProperty(WelriTec.DocumentProperty property, bool isDocumentSummary)
    {
        if (property == null)
            return;

        if (isDocumentSummary)
        {
            switch ((PIDDSI)property.PropertyId)
            {
                case PIDDSI.ByteCount:
                case PIDDSI.LineCount:
                case PIDDSI.ParCount:
                case PIDDSI.HeadingPair:
                case PIDDSI.DocParts:
                case PIDDSI.Manager:
                case PIDDSI.Company:
                case PIDDSI.LinksDirty:
                case PIDDSI.CharactersWithSpaces:
                case PIDDSI.Version:
                case PIDDSI.ContentType:
                case PIDDSI.ContentStatus:
                    AddDocumentSummaryProperty((int)property.PropertyId, property.Value);
                    break;
                // The link base is not a document-summary entry. It goes to the custom set as a
                // named byte array.
                case PIDDSI.LinkBase:
                    WriteLinkBase(property.Value.ToString());
                    break;
                default:
                    // Any other PIDDSI id is dropped unless it equals ExtendedPropertyId (1000).
                    if ((int)property.PropertyId == ExtendedPropertyId)
                        AddDocumentSummaryProperty((int)property.PropertyId, property.Value);
                    break;
            }
            return;
        }

        switch (property.PropertyId)
        {
            case BuiltInProperty.Title:
            case BuiltInProperty.Subject:
            case BuiltInProperty.Author:
            case BuiltInProperty.Comments:
            case BuiltInProperty.Template:
            case BuiltInProperty.LastAuthor:
            case BuiltInProperty.LastPrinted:
            case BuiltInProperty.CreationDate:
            case BuiltInProperty.LastSaveDate:
            case BuiltInProperty.PageCount:
            case BuiltInProperty.WordCount:
            case BuiltInProperty.CharCount:
            case BuiltInProperty.ApplicationName:
            case BuiltInProperty.Security:
                // These use the id from the summary name table, so property.Name must be one of
                // the names in summaryMap.
                AddSummaryProperty(GetSummaryId(property.Name), property.Value);
                break;
            case BuiltInProperty.RevisionNumber:
                // The revision number is always written as a string, matching the string check on
                // read.
                AddSummaryProperty(RevisionNumberId, property.Value.ToString());
                break;
            case BuiltInProperty.EditTime:
                TimeSpan editTime = (TimeSpan)property.Value;
                double totalMinutes = editTime.TotalMinutes;
                // The truncation drops fractions of a minute. For example, 90.7 minutes is written
                // as 1601-01-01 01:30 and reads back as 90 minutes.
                int minutes = (int)totalMinutes;
                AddSummaryProperty(EditTimeId, MinutesToDateTime(minutes));
                break;
            case BuiltInProperty.Category:
            case BuiltInProperty.ByteCount:
            case BuiltInProperty.LineCount:
            case BuiltInProperty.ParagraphCount:
            case BuiltInProperty.HeadingPair:
            case BuiltInProperty.DocParts:
            case BuiltInProperty.Manager:
            case BuiltInProperty.Company:
            case BuiltInProperty.LinksDirty:
            case BuiltInProperty.CharactersWithSpaces:
            case BuiltInProperty.Version:
            case BuiltInProperty.ContentType:
            case BuiltInProperty.ContentStatus:
                // These go to the document-summary set even when they arrive through the summary
                // hash, with the id found by name.
                AddDocumentSummaryProperty(GetDocumentSummaryId(property.Name), property.Value);
                break;
            case BuiltInProperty.LinkBase:
                WriteLinkBase(property.Value.ToString());
                break;
        }
    }

    /// <summary>
    /// Stores the link as UTF-16 bytes with a terminating null. An empty or invalid link, as judged
    /// by StringHelper.gnq, writes nothing.
    /// </summary>
    private void WriteLinkBase(string link)
    {
        if (!StringHelper.gnq(link))
            return;

        // Two bytes per character plus two more. For example, "ab" gives 6 bytes: GetBytes fills 4
        // of them and the last 2 stay zero as the terminator.
        byte[] data = new byte[link.Length * 2 + 2];
        Encoding.Unicode.GetBytes(link, 0, link.Length, data, 0);
        AddCustomProperty(ColumnCollection.b("", 9), data);
    }

    private static string GetSummaryName(int id)
    {
        return (string)DictionaryHelper.mem(summaryNames, id);
    }

    private static string GetDocumentSummaryName(int id)
    {
        return (string)DictionaryHelper.mem(documentSummaryNames, id);
    }

    private static int GetSummaryId(string name)
    {
        return (int)DictionaryHelper.mem(summaryIds, name);
    }

    private static int GetDocumentSummaryId(string name)
    {
        return (int)DictionaryHelper.mem(documentSummaryIds, name);
    }

    /// <summary>
    /// Summary and document-summary entries are added by id with a null name. Only custom entries
    /// carry names.
    /// </summary>
    private void AddSummaryProperty(int id, object value)
    {
        summarySet.vbo().Add(new PropertyEntry(id, null, value));
    }

    private void AddDocumentSummaryProperty(int id, object value)
    {
        documentSummarySet.vbo().Add(new PropertyEntry(id, null, value));
    }

    /// <summary>
    /// Gives each custom property the next free id and returns it so the caller can add a linked
    /// entry with that id.
    /// </summary>
    private int AddCustomProperty(string name, object value)
    {
        int id = nextCustomId++;
        customSet.vbo().Add(new PropertyEntry(id, name, value));
        return id;
    }

    private void WriteCustomProperties()
    {
        foreach (string key in customProperties.CustomHash.Keys)
        {
            DocumentProperty property = customProperties.CustomHash[key];
            int id = AddCustomProperty(property.Name, property.Value);
            // A link source is written as an unnamed entry whose id is the property's id with
            // LinkSourceFlag set, the form that ReadCustomProperties decodes.
            if (StringHelper.gnq(property.LinkSource))
                customSet.vbo().Add(new PropertyEntry(LinkSourceFlag | id, null, property.LinkSource));
        }
    }

    /// <summary>
    /// Returns whole minutes since 1601-01-01. For example, 1601-01-02 gives 1440.
    /// </summary>
    private static int DateTimeToMinutes(DateTime dt)
    {
        if (dt == DateTime.MinValue)
            return 0;

        TimeSpan span = dt - FileTimeStart;
        double minutes = span.TotalMinutes;
        // Dates before the epoch, or too far past it to fit an int, read as 0 minutes, the same
        // result as DateTime.MinValue.
        if (minutes > 0 && minutes < int.MaxValue)
            return (int)minutes;
        return 0;
    }

    /// <summary>
    /// This is the inverse of DateTimeToMinutes. Zero maps to DateTime.MinValue, and 1440 maps to
    /// 1601-01-02.
    /// </summary>
    private static DateTime MinutesToDateTime(int min)
    {
        if (min == 0)
            return DateTime.MinValue;

        TimeSpan span = TimeSpan.FromMinutes(min);
        return FileTimeStart + span;
    }

    /// <summary>
    /// customSet is assigned only in WritePropertyStreams, so this list is available only after
    /// that call. It includes link-base and link-source entries as well as the user's custom
    /// properties.
    /// </summary>
    internal ItemList2 GetCustomPropertyList()
    {
        return customSet.vbo();
    }
}
