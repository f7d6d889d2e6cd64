/*
 * Moves document metadata between the two OLE property set streams of a compound DOC storage and
 * the built-in and custom property collections. For reading, StoreProperties keeps both
 * collections in fields and then reads the summary stream and the document summary stream. Values
 * from the summary stream and from the document summary section go to SetBuiltinProperty, while
 * any other section is read as custom properties. For writing, WriteToStorage builds fresh
 * property sets, fills them through WriteBuiltinProperties and WriteCustomProperties, drops an
 * empty custom section and puts each serialized package into the storage. Static hashtables built
 * in the static constructor translate numeric property ids to display names and back, and the
 * instance fields carry state from each public call to its helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using WelriTec;
using Spire.CompoundFile.Doc;

/// <summary>
/// Reads and writes built-in and custom document properties of a DOC file.
/// </summary>
internal class DocumentPropertyWriter
{
    #region Fields
    private const Int32 MappingCount = 1200;

    /// <summary>
    /// Flag that marks the identifier of a custom property's link source.
    /// </summary>
    private const Int32 IncludedItemsMask = 0x01000000;

    private const String PID_LINKBASE = "_PID_LINKBASE";

    /// <summary>
    /// Set at the start of StoreProperties and WriteToStorage; the read path writes into these
    /// collections and the write path reads from them.
    /// </summary>
    BuiltinDocumentProperties m_builtinProperties;
    CustomDocumentProperties m_customProperties;
    /// <summary>
    /// Summary section that AddSummaryProperty fills during WriteToStorage.
    /// </summary>
    OlePropertySet m_defDataStream;
    /// <summary>
    /// Document summary section that AddDocumentProperty fills during WriteToStorage.
    /// </summary>
    OlePropertySet m_propertyStream;
    /// <summary>
    /// Section with the null format id that holds custom properties and their link sources;
    /// GetLinkSet reads it, so WriteToStorage must have run first.
    /// </summary>
    OlePropertySet m_extendedProperties;
    /// <summary>
    /// Next id handed out by AddCustomProperty; it is reset to 2 on every write, so custom ids
    /// start at 2 and rise by one per entry.
    /// </summary>
    Int32 m_extendedIndex;

    /// <summary>
    /// Refenence date that is detault in Microsoft Windows.
    /// </summary>
    static readonly DateTime dt01011601 = new DateTime(1601, 1, 1);

    /// <summary>
    /// Converts identifier of Document property
    /// into respective string name (GUI).
    /// </summary>
    static readonly Hashtable documentIdToNameGui;

    /// <summary>
    /// Converts a string name GUI
    /// into identifier of Document property.
    /// </summary>
    static readonly Hashtable documentNameGuiToNameId;

    /// <summary>
    /// Converts identifier of Summary property
    /// into respective string name GUI.
    /// </summary>
    static readonly Hashtable summaryNameIdToNameGui;

    /// <summary>
    /// Converts a string name GUI
    /// into identifier of Summary property.
    /// </summary>
    static readonly Hashtable summaryNameGuiToNameId;

    /// <summary>
    /// Index of the built-in property names handled by SetBuiltinProperty.
    /// </summary>
    static Dictionary<String, Int32> s_builtinNameIndex;
    #endregion

    #region Methods

    /// <summary>
    /// Reads built-in and custom document properties from the property set streams of the storage.
    /// </summary>
    /// <param name="storage">Storage holding the property set streams.</param>
    /// <param name="builtinProperties">Built-in doc properties.</param>
    /// <param name="customProperties">Custom doc properties.</param>
    internal void StoreProperties(IPackageItem storage,
        BuiltinDocumentProperties builtinProperties, CustomDocumentProperties customProperties)
    {
        // Both fields must be set before the readers run, because SetBuiltinProperty and
        // ReadCustomProperties write through them.
        m_builtinProperties = builtinProperties;

        m_customProperties = customProperties;

        // The summary stream is read first, so if both streams set the same built-in field, the
        // value from the document summary stream is the one kept.
        ReadSummaryInformation(storage);
        ReadDocumentSummaryInformation(storage);
    }

    /// <summary>
    /// Gets names of Summary read from Summary stream and stores them in members.
    /// </summary>
    /// <param name="storage">Storage.</param>
    private void ReadSummaryInformation(IPackageItem storage)
    {
        Stream summaryInfoStream = storage.GetStream(
            "\u0005SummaryInformation");
        // A missing stream means there are no summary properties, and the collections are left as
        // they were.
        if (summaryInfoStream == null)
        {
            return;
        }
        PackageIndex package = new PackageIndex(summaryInfoStream);
        // An empty package is skipped, and only the first section of the summary stream is read.
        if (package.Entries().Count == 0)
        {
            return;
        }
        OlePropertySet section = (OlePropertySet)package.Entries()[0];
        RtfEntryList properties = section.Properties();
        for (Int32 i = 0; i < properties.Count; i++)
        {
            NamedProperty property = properties[i];
            // Each id is paired with the value type it should carry; SetBuiltinProperty drops a
            // value of any other type, so a malformed entry is ignored rather than cast.
            switch (property.Id)
            {
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 18:
                    SetBuiltinProperty(GetSummaryName(property.Id), property.Value,
                        PropertyValueType.String);
                    break;
                // Id 9 is only taken when its value is a string.
                case 9:
                    if (property.Value is String)
                    {
                        SetBuiltinProperty(BookmarkStart.b("", 8), property.Value,
                            PropertyValueType.String);
                    }
                    break;
                // Edit time arrives as a date; ToMinutes turns it into minutes after the 1601
                // reference, so a value 2 hours 30 minutes past it gives a TimeSpan of 150
                // minutes. A date not after the reference gives zero.
                case 10:
                    if (property.Value is DateTime)
                    {
                        SetBuiltinProperty(BookmarkStart.b("", 8),
                            TimeSpan.FromMinutes((Double)ToMinutes((DateTime)property.Value)),
                            PropertyValueType.Other);
                    }
                    break;
                // Ids 11 to 13 must carry DateTime values.
                case 11:
                case 12:
                case 13:
                    SetBuiltinProperty(GetSummaryName(property.Id), property.Value,
                        PropertyValueType.Date);
                    break;
                // Ids 14, 15, 16 and 19 must carry Int32 values.
                case 14:
                case 15:
                case 16:
                case 19:
                    SetBuiltinProperty(GetSummaryName(property.Id), property.Value,
                        PropertyValueType.Int);
                    break;
            }
        }
    }

    /// <summary>
    /// Gets names of summary read from DocumentSummary stream and stores them in members.
    /// </summary>
    /// <param name="storage">Storage.</param>
    private void ReadDocumentSummaryInformation(IPackageItem storage)
    {
        Stream stream1 = storage.GetStream(
            "\u0005DocumentSummaryInformation");
        if (stream1 == null)
        {
            // A missing stream leaves the built-in and custom collections unchanged.
            return;
        }
        PackageIndex package = new PackageIndex(stream1);
        // Each section is routed by its format id: the document summary id goes to built-in
        // handling, and any other id is read as user defined properties.
        foreach (OlePropertySet section in package.Entries())
        {
            Guid formatId = section.FormatId();
            if (formatId.Equals(OlePropertySet.DocumentSummaryFormatId))
            {
                ReadDocumentProperties(section.Properties());
            }
            else
            {
                ReadCustomProperties(section.Properties());
            }
        }
    }

    /// <summary>
    /// Stores the properties of the document summary section.
    /// </summary>
    /// <param name="properties">Properties of the section.</param>
    private void ReadDocumentProperties(RtfEntryList properties)
    {
        for (Int32 i = 0; i < properties.Count; i++)
        {
            NamedProperty property = properties[i];
            // As in the summary reader, the expected type per id filters out values that do not
            // match.
            switch (property.Id)
            {
                case 2:
                case 14:
                case 15:
                case 26:
                case 27:
                    SetBuiltinProperty(GetDocumentName(property.Id), property.Value,
                        PropertyValueType.String);
                    break;
                case 4:
                case 5:
                case 6:
                case 17:
                case 23:
                    SetBuiltinProperty(GetDocumentName(property.Id), property.Value,
                        PropertyValueType.Int);
                    break;
                // Ids 12, 13 and 16 each expect a different value type: an object array, a string
                // array and a boolean.
                case 12:
                    SetBuiltinProperty(BookmarkStart.b("", 17), property.Value,
                        PropertyValueType.ObjectArray);
                    break;
                case 13:
                    SetBuiltinProperty(BookmarkStart.b("", 17), property.Value,
                        PropertyValueType.StringArray);
                    break;
                case 16:
                    SetBuiltinProperty(BookmarkStart.b("", 17), property.Value,
                        PropertyValueType.Boolean);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets a built-in property when the value has the expected type.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <param name="value">Value of the property.</param>
    /// <param name="valueType">Expected type of the value.</param>
    private void SetBuiltinProperty(String name, Object value, PropertyValueType valueType)
    {
        // The type check runs before the argument checks, so a value of the wrong type returns
        // quietly instead of reaching the checks.
        if (DocumentProperty.GetValueType(value) != valueType)
        {
            return;
        }
        StringHelper.CheckNotNullOrEmpty(name, BookmarkStart.b("", 15));
        StringHelper.CheckNotNull(value, BookmarkStart.b("", 15));
        // This object is only used by index 22, which keeps the property object itself rather than
        // a plain value.
        DocumentProperty property = new DocumentProperty(name, value);
        if (name == null)
        {
            return;
        }
        // The name index is built on the first call and then cached in the static field for every
        // instance.
        if (s_builtinNameIndex == null)
        {
            Dictionary<String, Int32> nameIndex = new Dictionary<String, Int32>(29);
            nameIndex.Add(BookmarkStart.b("", 15), 0);
            nameIndex.Add(BookmarkStart.b("", 15), 1);
            nameIndex.Add(BookmarkStart.b("", 15), 2);
            nameIndex.Add(BookmarkStart.b("", 15), 3);
            nameIndex.Add(BookmarkStart.b("", 15), 4);
            nameIndex.Add(BookmarkStart.b("", 15), 5);
            nameIndex.Add(BookmarkStart.b("", 15), 6);
            nameIndex.Add(BookmarkStart.b("", 15), 7);
            nameIndex.Add(BookmarkStart.b("", 15), 8);
            nameIndex.Add(BookmarkStart.b("", 15), 9);
            nameIndex.Add(BookmarkStart.b("", 15), 10);
            nameIndex.Add(BookmarkStart.b("", 15), 11);
            nameIndex.Add(BookmarkStart.b("", 15), 12);
            nameIndex.Add(BookmarkStart.b("", 15), 13);
            nameIndex.Add(BookmarkStart.b("", 15), 14);
            nameIndex.Add(BookmarkStart.b("", 15), 15);
            nameIndex.Add(BookmarkStart.b("", 15), 16);
            nameIndex.Add(BookmarkStart.b("", 15), 17);
            nameIndex.Add(BookmarkStart.b("", 15), 18);
            nameIndex.Add(BookmarkStart.b("", 15), 19);
            nameIndex.Add(BookmarkStart.b("", 15), 20);
            nameIndex.Add(BookmarkStart.b("", 15), 21);
            nameIndex.Add(BookmarkStart.b("", 15), 22);
            nameIndex.Add(BookmarkStart.b("", 15), 23);
            nameIndex.Add(BookmarkStart.b("", 15), 24);
            nameIndex.Add(BookmarkStart.b("", 15), 25);
            nameIndex.Add(BookmarkStart.b("", 15), 26);
            nameIndex.Add(BookmarkStart.b("", 15), 27);
            nameIndex.Add(BookmarkStart.b("", 15), 28);
            s_builtinNameIndex = nameIndex;
        }
        Int32 index;
        // A name missing from the index is ignored.
        if (!s_builtinNameIndex.TryGetValue(name, out index))
        {
            return;
        }
        // Some indexes share a target: 7 and 8 both set LastAuthor, 10 and 11 set CreateDate, and
        // 19 and 20 set TotalEditingTime.
        switch (index)
        {
            case 0:
                m_builtinProperties.RevisionNumber = (String)value;
                break;
            case 1:
                m_builtinProperties.Title = (String)value;
                break;
            case 2:
                m_builtinProperties.Subject = (String)value;
                break;
            case 3:
                m_builtinProperties.Author = (String)value;
                break;
            case 4:
                m_builtinProperties.Keywords = (String)value;
                break;
            case 5:
                m_builtinProperties.Comments = (String)value;
                break;
            case 6:
                m_builtinProperties.Template = (String)value;
                break;
            case 7:
            case 8:
                m_builtinProperties.LastAuthor = (String)value;
                break;
            case 9:
                m_builtinProperties.LastPrinted = (DateTime)value;
                break;
            case 10:
            case 11:
                m_builtinProperties.CreateDate = (DateTime)value;
                break;
            case 12:
                m_builtinProperties.LastSaveDate = (DateTime)value;
                break;
            case 13:
                m_builtinProperties.PageCount = (Int32)value;
                break;
            case 14:
                m_builtinProperties.WordCount = (Int32)value;
                break;
            case 15:
                m_builtinProperties.Thumbnail = (String)value;
                break;
            case 16:
                m_builtinProperties.CharCount = (Int32)value;
                break;
            case 17:
                m_builtinProperties.DocSecurity = (Int32)value;
                break;
            case 18:
                m_builtinProperties.ApplicationName = (String)value;
                break;
            case 19:
            case 20:
                m_builtinProperties.TotalEditingTime = (TimeSpan)value;
                break;
            case 21:
                m_builtinProperties.CharCountWithSpace = (Int32)value;
                break;
            case 22:
                // Only the first value for index 22 is kept under key 12 of DocumentHash; later
                // values are ignored.
                if (!m_builtinProperties.DocumentHash.ContainsKey(12))
                {
                    m_builtinProperties.DocumentHash.Add(12, property);
                }
                break;
            case 23:
                m_builtinProperties.Category = (String)value;
                break;
            case 24:
                m_builtinProperties.Manager = (String)value;
                break;
            case 25:
                m_builtinProperties.Company = (String)value;
                break;
            case 26:
                m_builtinProperties.BytesCount = (Int32)value;
                break;
            case 27:
                m_builtinProperties.LinesCount = (Int32)value;
                break;
            case 28:
                m_builtinProperties.ParagraphCount = (Int32)value;
                break;
        }
    }

    /// <summary>
    /// Stores the user defined properties and their link sources.
    /// </summary>
    /// <param name="properties">Properties of the section.</param>
    private void ReadCustomProperties(RtfEntryList properties)
    {
        // Maps each property id to its DocumentProperty, so that link sources listed before or
        // after their property can be attached in a second pass.
        Hashtable propertiesById = new Hashtable();
        Hashtable linkSources = new Hashtable();
        for (Int32 i = 0; i < properties.Count; i++)
        {
            NamedProperty entry = properties[i];
            if (entry.Name == BookmarkStart.b("", 2))
            {
                continue;
            }
            // An id with the mask bit set is a link source; clearing the bit gives the id of its
            // property, so 0x01000004 yields 4. A later link for the same id replaces an earlier
            // one.
            if ((entry.Id & IncludedItemsMask) != 0)
            {
                Int32 id = entry.Id & ~IncludedItemsMask;
                linkSources[id] = entry.Value;
                continue;
            }
            // Entries with no name cannot be added to the custom collection and are skipped.
            if (!StringHelper.HasValue(entry.Name))
            {
                continue;
            }
            if (entry.Name == BookmarkStart.b("", 2))
            {
                continue;
            }
            DocumentProperty property;
            // When the name is already present, the stored property is reused and keeps its
            // existing value.
            if (m_customProperties.CustomHash.ContainsKey(entry.Name))
            {
                property = m_customProperties.GetProperty(entry.Name);
            }
            else
            {
                property = m_customProperties.Add(entry.Name, entry.Value);
            }
            // If ids repeat, the last property seen is the one kept.
            propertiesById[entry.Id] = property;
        }
        // A link whose id has no matching property is dropped.
        foreach (DictionaryEntry link in linkSources)
        {
            Int32 id = (Int32)link.Key;
            DocumentProperty property = (DocumentProperty)propertiesById[id];
            if (property != null)
            {
                property.LinkSource = (String)link.Value;
            }
        }
    }

    /// <summary>
    /// Writes built-in and custom document properties as property set streams into the storage.
    /// </summary>
    /// <param name="builtinProperties">Built-in doc properties.</param>
    /// <param name="customProperties">Custom doc properties.</param>
    /// <param name="storage">Storage receiving the streams.</param>
    internal void WriteToStorage(BuiltinDocumentProperties builtinProperties,
        CustomDocumentProperties customProperties, IPackageItem storage)
    {
        m_builtinProperties = builtinProperties;
        m_customProperties = customProperties;
        // The summary package gets one section, and the document package gets the document summary
        // section followed by the custom section.
        PackageIndex summaryPackage = new PackageIndex();
        m_defDataStream = new OlePropertySet(OlePropertySet.SummaryFormatId, 1200);
        summaryPackage.Entries().Add(m_defDataStream);
        PackageIndex documentPackage = new PackageIndex();
        m_propertyStream = new OlePropertySet(OlePropertySet.DocumentSummaryFormatId, 1200);
        documentPackage.Entries().Add(m_propertyStream);
        m_extendedProperties = new OlePropertySet(OlePropertySet.NullFormatId, 1200);
        documentPackage.Entries().Add(m_extendedProperties);
        m_extendedIndex = 2;
        // Built-ins are written first, so a link base written from the built-ins takes custom id 2
        // ahead of the user properties.
        WriteBuiltinProperties();
        WriteCustomProperties();
        // An empty custom section is removed, so only the document summary section is written.
        if (m_extendedProperties.Properties().Count == 0)
        {
            documentPackage.Entries().Remove(m_extendedProperties);
        }
        // Each package is serialized into its own memory stream, which is handed to the storage
        // through its indexer.
        MemoryStream summaryStream = new MemoryStream();
        summaryPackage.WritePackage(summaryStream);
        storage[BookmarkStart.b("", 11)] = summaryStream;
        MemoryStream documentStream = new MemoryStream();
        documentPackage.WritePackage(documentStream);
        storage[BookmarkStart.b("", 11)] = documentStream;
    }

    /// <summary>
    /// Writes the summary and document summary properties.
    /// </summary>
    private void WriteBuiltinProperties()
    {
        // Summary entries go through the switch keyed on the BuiltInProperty value, and document
        // entries go through the numeric-id switch; both follow the key order of their hash.
        foreach (Int32 key in m_builtinProperties.SummaryHash.Keys)
        {
            WriteProperty(m_builtinProperties.SummaryHash[key]);
        }
        foreach (Int32 key in m_builtinProperties.DocumentHash.Keys)
        {
            WriteProperty(m_builtinProperties.DocumentHash[key], true);
        }
    }

    private void WriteProperty(DocumentProperty property)
    {
        WriteProperty(property, false);
    }

    /// <summary>
    /// Writes a built-in property into the matching property set.
    /// </summary>
    /// <param name="property">The property.</param>
    /// <param name="isDocumentProperty">True for a property of the document summary.</param>
    private void WriteProperty(DocumentProperty property, Boolean isDocumentProperty)
    {
        // Null entries in either hash are skipped.
        if (property == null)
        {
            return;
        }
        if (isDocumentProperty)
        {
            // Document entries are chosen by numeric id: the listed ids are copied unchanged into
            // the document summary section, id 20 becomes a custom link-base entry, and any other
            // id is not written.
            Int32 id = (Int32)property.PropertyId;
            switch (id)
            {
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
                case 1000:
                    AddDocumentProperty((Int32)property.PropertyId, property.Value);
                    return;
                case 20:
                    String linkBase = property.Value.ToString();
                    if (StringHelper.HasValue(linkBase))
                    {
                        // The buffer holds the UTF-16 text plus two zero bytes as a terminator; a
                        // link base of 5 characters gives 12 bytes, and the last two stay zero.
                        Int32 length = linkBase.Length * 2 + 2;
                        Byte[] data = new Byte[length];
                        Encoding.Unicode.GetBytes(linkBase, 0, linkBase.Length, data, 0);
                        AddCustomProperty(BookmarkStart.b("", 4), data);
                    }
                    return;
            }
            return;
        }
        // Summary entries are chosen by their BuiltInProperty value, and most take their numeric
        // id from the display-name table.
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
            case BuiltInProperty.PageCount:
            case BuiltInProperty.WordCount:
            case BuiltInProperty.CharCount:
            case BuiltInProperty.ApplicationName:
            case BuiltInProperty.Security:
                AddSummaryProperty(GetSummaryId(property.Name), property.Value);
                return;
            case BuiltInProperty.RevisionNumber:
                // The revision is always written as a string under id 9, which matches the
                // string-only check for id 9 on reading.
                AddSummaryProperty(9, property.Value.ToString());
                return;
            // Edit time is cut to whole minutes and stored as a date that many minutes after the
            // 1601 reference; 90.7 minutes is written as 1 hour 30 minutes past it, and zero
            // minutes becomes DateTime.MinValue.
            case BuiltInProperty.EditTime:
                TimeSpan editTime = (TimeSpan)property.Value;
                Double totalMinutes = editTime.TotalMinutes;
                Int32 minutes = (Int32)totalMinutes;
                AddSummaryProperty(10, FromMinutes(minutes));
                return;
            // The stored value is not used here; the current time, converted to UTC, is written as
            // the last save date.
            case BuiltInProperty.LastSaveDate:
                DateTime now = DateTime.Now;
                AddSummaryProperty(13, now.ToUniversalTime());
                return;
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
                AddDocumentProperty(GetDocumentId(property.Name), property.Value);
                return;
            // A link base from the summary hash is encoded in the same way as id 20 of the
            // document hash and is added as a custom entry.
            case BuiltInProperty.LinkBase:
                String linkBaseText = property.Value.ToString();
                if (StringHelper.HasValue(linkBaseText))
                {
                    Int32 size = linkBaseText.Length * 2 + 2;
                    Byte[] bytes = new Byte[size];
                    Encoding.Unicode.GetBytes(linkBaseText, 0, linkBaseText.Length, bytes, 0);
                    AddCustomProperty(BookmarkStart.b("", 4), bytes);
                }
                return;
        }
    }

    /// <summary>
    /// The id-to-name lookups turn read ids into the names that SetBuiltinProperty expects, and
    /// GetSummaryId and GetDocumentId do the reverse when writing.
    /// </summary>
    private static String GetSummaryName(Int32 id)
    {
        return (String)CollectionUtil.GetValue(summaryNameIdToNameGui, id);
    }

    private static String GetDocumentName(Int32 id)
    {
        return (String)CollectionUtil.GetValue(documentIdToNameGui, id);
    }

    private static Int32 GetSummaryId(String name)
    {
        return (Int32)CollectionUtil.GetValue(summaryNameGuiToNameId, name);
    }

    private static Int32 GetDocumentId(String name)
    {
        return (Int32)CollectionUtil.GetValue(documentNameGuiToNameId, name);
    }

    /// <summary>
    /// Summary and document entries carry only an id and no name, unlike custom entries.
    /// </summary>
    private void AddSummaryProperty(Int32 id, Object value)
    {
        m_defDataStream.Properties().Add(new NamedProperty(id, null, value));
    }

    private void AddDocumentProperty(Int32 id, Object value)
    {
        m_propertyStream.Properties().Add(new NamedProperty(id, null, value));
    }

    /// <summary>
    /// Returns the id it used so that WriteCustomProperties can tag the link source with the mask
    /// bit.
    /// </summary>
    private Int32 AddCustomProperty(String name, Object value)
    {
        Int32 id = m_extendedIndex++;
        m_extendedProperties.Properties().Add(new NamedProperty(id, name, value));
        return id;
    }

    /// <summary>
    /// Writes the custom properties and their link sources.
    /// </summary>
    private void WriteCustomProperties()
    {
        // A property that has a link source and gets id 3 is followed by a second entry with id
        // 0x01000003 holding the link text, which is the layout ReadCustomProperties expects.
        foreach (String key in m_customProperties.CustomHash.Keys)
        {
            DocumentProperty property = m_customProperties.CustomHash[key];
            Int32 id = AddCustomProperty(property.Name, property.Value);
            if (StringHelper.HasValue(property.LinkSource))
            {
                m_extendedProperties.Properties().Add(
                    new NamedProperty(IncludedItemsMask | id, null, property.LinkSource));
            }
        }
    }

    /// <summary>
    /// Converts a date into minutes elapsed since 01/01/1601.
    /// </summary>
    private static Int32 ToMinutes(DateTime date)
    {
        // DateTime.MinValue maps to 0, which FromMinutes maps back to MinValue, so an unset date
        // survives a round trip.
        if (date == DateTime.MinValue)
        {
            return 0;
        }
        TimeSpan span = date - dt01011601;
        Double minutes = span.TotalMinutes;
        // Dates not after the reference give 0, and spans of Int32.MaxValue minutes or more also
        // give 0 instead of overflowing the cast.
        if (!(minutes > 0d))
        {
            return 0;
        }
        if (minutes < 2147483647d)
        {
            return (Int32)minutes;
        }
        return 0;
    }

    /// <summary>
    /// Converts minutes elapsed since 01/01/1601 into a date.
    /// </summary>
    private static DateTime FromMinutes(Int32 minutes)
    {
        // Zero marks the absence of a date, mirroring ToMinutes.
        if (minutes == 0)
        {
            return DateTime.MinValue;
        }
        TimeSpan span = TimeSpan.FromMinutes((Double)minutes);
        return dt01011601 + span;
    }

    /// <summary>
    /// Exposes the custom section built by the last WriteToStorage, including its link-source
    /// entries.
    /// </summary>
    internal RtfEntryList GetLinkSet()
    {
        return m_extendedProperties.Properties();
    }

    /// <summary>
    /// Each array alternates an id and a display name, and AddPairs fills both direction tables
    /// from it; the array sizes are twice the pair counts, 13 document pairs and 15 summary pairs.
    /// </summary>
    static DocumentPropertyWriter()
    {
        documentIdToNameGui = new Hashtable();
        documentNameGuiToNameId = new Hashtable();
        summaryNameIdToNameGui = new Hashtable();
        summaryNameGuiToNameId = new Hashtable();
        Object[] documentNames = new Object[26]
        {
            23, "LinkBase",
            17, "Characters with spaces count",
            2, "Category",
            4, "Bytes count",
            5, "Lines count",
            6, "Paragraphs count",
            12, "Heading Pair " +
                "[ HeadingCategory (string), Pages Count (Int32), Ending " +
                "tag (empty string) ]",
            13, "Contained Document Names",
            14, "Manager",
            15, "Company",
            16, "Links Dirty",
            27, "Excel Digital Signature",
            26, "Version of client that created the file"
        };
        CollectionUtil.AddPairs(documentNames, documentIdToNameGui, documentNameGuiToNameId);
        Object[] summaryNames = new Object[30]
        {
            2, "Title",
            3, "Subject",
            4, "Author",
            5, "Keywords",
            6, "Comments",
            7, "Template",
            8, "LastAuthor",
            11, "Last Printed",
            12, "Create Date",
            13, "Last Save Date",
            14, "Page Count",
            15, "Words Count",
            16, "Characters Count",
            19, "Security",
            18, "Application Name"
        };
        CollectionUtil.AddPairs(summaryNames, summaryNameIdToNameGui, summaryNameGuiToNameId);
    }

    #endregion
}
