/*
 * Moves summary and document summary property sets between a compound storage and two property
 * collections. Write reads the first section of the SummaryInformation stream and the first
 * section of the DocumentSummaryInformation stream into the first collection. The second,
 * user-defined section goes into the second collection. CreateStreams builds fresh property sets
 * with code page 1200, routes each entry by its group and saves both streams back into the
 * storage. Revision number and edit time are converted on both paths, so the collections hold an
 * int and a minute count.
 */
using System;
using System.IO;

internal class SummaryInfoWriter
{
    /// <summary>
    /// Code page 1200 is UTF-16 little-endian, and every property set created by CreateStreams uses
    /// it.
    /// </summary>
    private const int codePage = 1200;

    /// <summary>
    /// Targets of ReadSection and sources of WriteSection; both entry points set them before doing
    /// anything else.
    /// </summary>
    private SectionIdList summaryInformation;

    private SectionFormatList documentSummaryInformation;

    /// <summary>
    /// The sets last read or created; WriteSection adds to them, so CreateStreams must create them
    /// before calling it.
    /// </summary>
    private PropertyItem resultSummaryPropSet;

    private PropertyItem resultDocPropSet1;

    private PropertyItem resultDocPropSet2;

    /// <summary>
    /// Start of the FILETIME epoch; edit times are counted in minutes from here.
    /// </summary>
    private static readonly DateTime MIN_FILETIME = new DateTime(1601, 1, 1);

    internal void Write(CompoundStorage storage, SectionIdList si, SectionFormatList dsi)
    {
        summaryInformation = si;
        documentSummaryInformation = dsi;
        Stream stream2 = storage.GetStream("\u0005SummaryInformation");
        if (stream2 != null)
        {
            this.ReadSummaryInformation(stream2);
        }
        Stream stream = storage.GetStream("\u0005DocumentSummaryInformation");
        if (stream != null)
        {
            this.ReadDocumentSummaryInformation(stream);
        }
    }

    private void ReadSummaryInformation(Stream siStream)
    {
        PropertyStorage propertyStorage = new PropertyStorage(siStream);
        // An empty property storage adds nothing and leaves resultSummaryPropSet as it was.
        if (propertyStorage.Entries.Count > 0)
        {
            this.resultSummaryPropSet = propertyStorage.Entries.GetItem(0);
            ReadSection(this.resultSummaryPropSet, this.summaryInformation, ImportanceLevel2.SI);
        }
    }

    private void ReadDocumentSummaryInformation(Stream dsiStream)
    {
        PropertyStorage propertyStorage = new PropertyStorage(dsiStream);
        if (propertyStorage.Entries.Count > 0)
        {
            this.resultDocPropSet1 = propertyStorage.Entries.GetItem(0);
            ReadSection(this.resultDocPropSet1, this.summaryInformation, ImportanceLevel2.DSI);
        }
        // A second section, when present, holds the user-defined properties, whose names come from
        // the section itself.
        if (propertyStorage.Entries.Count > 1)
        {
            this.resultDocPropSet2 = propertyStorage.Entries.GetItem(1);
            ReadSection(this.resultDocPropSet2, this.documentSummaryInformation, ImportanceLevel2.USI);
        }
    }

    /// <summary>
    /// Turns each property of a section into a collection entry tagged with its group; unnamed
    /// properties get a built name and are flagged as generated.
    /// </summary>
    private static void ReadSection(PropertyItem section, PropertyCollection target, ImportanceLevel2 group)
    {
        AttachmentCollection3 values = section.Properties;
        for (int i = 0; i < values.Count; i++)
        {
            NamedValue value = values.GetItem(i);
            string name;
            switch (group)
            {
                case ImportanceLevel2.SI:
                    name = SectionIdList.GetPropertyName(value.Index, group);
                    switch ((StatusCode)value.Index)
                    {
                        // The revision is read as text and kept as an int, and text that fails to
                        // parse becomes 0; for example "12" gives 12 and "x" gives 0.
                        case StatusCode.RevisionNumber:
                            {
                                int revision;
                                if (EmailUtilities.TryParseInt322((string)value.Value, out revision))
                                {
                                    value.Value = revision;
                                }
                                else
                                {
                                    value.Value = 0;
                                }
                                break;
                            }
                        // The edit time arrives as a DateTime and is kept as minutes since
                        // MIN_FILETIME; see ToMinutes.
                        case StatusCode.EditTime:
                            value.Value = ToMinutes((DateTime)value.Value);
                            break;
                    }
                    break;
                case ImportanceLevel2.DSI:
                    name = SectionIdList.GetPropertyName(value.Index, group);
                    break;
                case ImportanceLevel2.USI:
                    name = value.Name;
                    break;
                default:
                    throw new ArgumentException("None property group type.", "propGroup");
            }

            // A missing name is built from the group's numeric value and the property index; group
            // value 2 with index 5 gives a name ending in _generated_2.5. The generated flag lets
            // WriteSection write such entries back without a name.
            bool generated = false;
            if (name == null)
            {
                name = string.Format("퀀_generated_{0}.{1}", (int)group, value.Index);
                generated = true;
            }
            target.Add(group, value.Index, name, value.Value, generated);
        }
    }

    /// <summary>
    /// Builds both storages from scratch, replacing any earlier result sets; the document storage
    /// starts with both of its sections.
    /// </summary>
    internal void CreateStreams(SectionIdList si, SectionFormatList dsi, CompoundStorage storage)
    {
        summaryInformation = si;
        documentSummaryInformation = dsi;

        PropertyStorage summaryStorage = new PropertyStorage();
        this.resultSummaryPropSet = new PropertyItem(PropertyItem.FormatIdSummary, codePage);
        summaryStorage.Entries.Add(this.resultSummaryPropSet);

        PropertyStorage documentStorage = new PropertyStorage();
        this.resultDocPropSet1 = new PropertyItem(PropertyItem.FormatIdDocumentSummary, codePage);
        documentStorage.Entries.Add(this.resultDocPropSet1);
        this.resultDocPropSet2 = new PropertyItem(PropertyItem.FormatIdUserDefined, codePage);
        documentStorage.Entries.Add(this.resultDocPropSet2);

        // Entries are routed by their own group, not by the collection that holds them, so DSI
        // entries kept in si still land in the document summary section.
        this.WriteSection(summaryInformation);
        this.WriteSection(documentSummaryInformation);

        // An empty user-defined section is dropped, so the document stream then holds only its
        // first section.
        if (this.resultDocPropSet2.Properties.Count == 0)
        {
            documentStorage.Entries.Remove(this.resultDocPropSet2);
        }

        MemoryStream summaryStream = new MemoryStream();
        summaryStorage.Save(summaryStream);
        storage["\u0005SummaryInformation"] = summaryStream;

        MemoryStream documentStream = new MemoryStream();
        documentStorage.Save(documentStream);
        storage["\u0005DocumentSummaryInformation"] = documentStream;
    }

    private void WriteSection(PropertyCollection collection)
    {
        foreach (PropertyEntry entry in collection)
        {
            switch (entry.Group)
            {
                case ImportanceLevel2.SI:
                    {
                        object value = entry.Value;
                        switch ((StatusCode)entry.Id)
                        {
                            // Reverses ReadSection: the int revision is written as text, and the
                            // minute count is written as a DateTime.
                            case StatusCode.RevisionNumber:
                                value = value.ToString();
                                break;
                            case StatusCode.EditTime:
                                // The value must be a boxed double, as ToMinutes produces on the
                                // read path.
                                value = FromMinutes((double)value);
                                break;
                        }
                        this.resultSummaryPropSet.Properties.Add(new NamedValue(entry.Id, null, value));
                        break;
                    }
                case ImportanceLevel2.DSI:
                    this.resultDocPropSet1.Properties.Add(new NamedValue(entry.Id, null, entry.Value));
                    break;
                case ImportanceLevel2.USI:
                    {
                        // Generated names are written as null, so a built name never reaches the
                        // stream.
                        string name = entry.IsGenerated ? null : entry.Name;
                        this.resultDocPropSet2.Properties.Add(new NamedValue(entry.Id, name, entry.Value));
                        break;
                    }
                default:
                    throw new ArgumentException("None property group.");
            }
        }
    }

    /// <summary>
    /// DateTime.MinValue maps to 0 minutes; otherwise one day after MIN_FILETIME gives 1440.
    /// </summary>
    private static double ToMinutes(DateTime time)
    {
        if (time == DateTime.MinValue)
        {
            return 0d;
        }
        return (time - MIN_FILETIME).TotalMinutes;
    }

    /// <summary>
    /// Inverse of ToMinutes: 0 maps back to DateTime.MinValue, so an unset edit time survives a
    /// round trip, and 1440 gives one day after MIN_FILETIME.
    /// </summary>
    private static DateTime FromMinutes(double minutes)
    {
        if (minutes == 0d)
        {
            return DateTime.MinValue;
        }
        TimeSpan span = TimeSpan.FromMinutes(minutes);
        return MIN_FILETIME + span;
    }

    public SummaryInfoWriter()
    {
    }
}
