/*
 * Moves document properties between two property-set streams in a StreamStorage and two
 * collections, a PropertyCatalog and PropertyOptions. WriteSummaryInformation reads the existing
 * streams into the collections, and CreateStreams builds fresh property sets from the collections
 * and stores them. Sections are cached in fields so Load and Fill can reach them. Revision numbers
 * and edit times are converted in opposite directions on each path so that their values
 * round-trip.
 */
using System;
using System.IO;

/// <summary>
/// Reads and writes the summary information property streams.
/// </summary>
internal class SummaryInfoWriter
{
    /// <summary>
    /// Code page given to every section that CreateStreams builds.
    /// </summary>
    private const int CodePage = 1200;
    private PropertyCatalog catalog;
    private PropertyOptions options;
    private PropertyNode summarySection;
    private PropertyNode documentSection;
    private PropertyNode userSection;
    /// <summary>
    /// Base date for edit times: an edit time of 90 minutes is stored as this date plus 90 minutes.
    /// </summary>
    private static readonly DateTime FileTimeOrigin = new DateTime(1601, 1, 1);

    internal void WriteSummaryInformation(StreamStorage storage, PropertyCatalog catalog, PropertyOptions options)
    {
        this.catalog = catalog;
        this.options = options;
        // Either stream may be absent; a missing one leaves the collections untouched for that
        // group.
        Stream summaryStream = storage.GetStream("\u0005SummaryInformation");
        if (summaryStream != null)
        {
            ReadSummaryStream(summaryStream);
        }
        Stream documentStream = storage.GetStream("\u0005DocumentSummaryInformation");
        if (documentStream != null)
        {
            ReadDocumentSummaryStream(documentStream);
        }
    }

    private void ReadSummaryStream(Stream stream)
    {
        PropertySet set = new PropertySet(stream);
        if (set.GetSections().Count > 0)
        {
            summarySection = set.GetSections().GetAt(0);
            Load(summarySection, catalog, ThreeChoice.Summary);
        }
    }

    private void ReadDocumentSummaryStream(Stream stream)
    {
        PropertySet set = new PropertySet(stream);
        if (set.GetSections().Count > 0)
        {
            documentSection = set.GetSections().GetAt(0);
            Load(documentSection, catalog, ThreeChoice.Document);
        }
        // The second section of the document stream, when present, holds custom properties and
        // goes to the options collection rather than the catalog.
        if (set.GetSections().Count > 1)
        {
            userSection = set.GetSections().GetAt(1);
            Load(userSection, options, ThreeChoice.Custom);
        }
    }

    private static void Load(PropertyNode section, PropertyNodeCollection target, ThreeChoice group)
    {
        PartList parts = section.GetParts();
        for (int i = 0; i < parts.Count; i++)
        {
            Part part = parts.GetAt(i);
            string name;
            switch (group)
            {
                case ThreeChoice.Summary:
                    name = PropertyCatalog.GetName(part.Id, group);
                    // Revision numbers are read as text and become an int, with 0 when the text is
                    // not an invariant integer; edit times become minutes.
                    switch ((VariantType)part.Id)
                    {
                        case VariantType.RevisionNumber:
                            int revision;
                            if (BinaryHelper.TryParseInt32Invariant((string)part.Value, out revision))
                            {
                                part.Value = revision;
                            }
                            else
                            {
                                part.Value = 0;
                            }
                            break;
                        case VariantType.EditTime:
                            part.Value = ToMinutes((DateTime)part.Value);
                            break;
                    }
                    break;
                case ThreeChoice.Document:
                    name = PropertyCatalog.GetName(part.Id, group);
                    break;
                case ThreeChoice.Custom:
                    name = part.Name;
                    break;
                default:
                    // An unknown group stops loading with an exception, and parts already added to
                    // the target stay there.
                    throw new ArgumentException("None property group type.", "propGroup");
            }
            bool generated = false;
            // A part whose id has no known name, or a custom part with no name, gets a generated
            // name built from the group number and id and is flagged as generated.
            if (name == null)
            {
                name = string.Format("퀀_generated_{0}.{1}", (int)group, part.Id);
                generated = true;
            }
            target.Add(group, part.Id, name, part.Value, generated);
        }
    }

    internal void CreateStreams(PropertyCatalog catalog, PropertyOptions options, StreamStorage storage)
    {
        this.catalog = catalog;
        this.options = options;
        PropertySet summarySet = new PropertySet();
        summarySection = new PropertyNode(PropertyNode.SummaryFormatId, CodePage);
        summarySet.GetSections().Add(summarySection);
        PropertySet documentSet = new PropertySet();
        documentSection = new PropertyNode(PropertyNode.DocumentFormatId, CodePage);
        documentSet.GetSections().Add(documentSection);
        userSection = new PropertyNode(PropertyNode.UserFormatId, CodePage);
        documentSet.GetSections().Add(userSection);
        // Fill relies on the three section fields created just above, so these calls must come
        // after them; catalog entries are added before options entries.
        Fill(this.catalog);
        Fill(this.options);
        // An empty custom section is removed so the document stream holds only the document
        // section.
        if (userSection.GetParts().Count == 0)
        {
            documentSet.GetSections().Remove(userSection);
        }
        MemoryStream summaryStream = new MemoryStream();
        summarySet.Save(summaryStream);
        storage["\u0005SummaryInformation"] = summaryStream;
        MemoryStream documentStream = new MemoryStream();
        documentSet.Save(documentStream);
        storage["\u0005DocumentSummaryInformation"] = documentStream;
    }

    private void Fill(PropertyNodeCollection source)
    {
        foreach (NamedValue item in source)
        {
            switch (item.Owner)
            {
                case ThreeChoice.Summary:
                    object value = item.GetValue();
                    // Reverses Load: the revision number goes back to text, and the minutes value,
                    // which must be a boxed double, goes back to a DateTime.
                    switch ((VariantType)item.Flags)
                    {
                        case VariantType.RevisionNumber:
                            value = value.ToString();
                            break;
                        case VariantType.EditTime:
                            value = FromMinutes((double)value);
                            break;
                    }
                    summarySection.GetParts().Add(new Part(item.Flags, null, value));
                    break;
                case ThreeChoice.Document:
                    documentSection.GetParts().Add(new Part(item.Flags, null, item.GetValue()));
                    break;
                case ThreeChoice.Custom:
                    // Read-only custom items are written with no name.
                    string name = item.IsReadOnly ? null : item.Name;
                    userSection.GetParts().Add(new Part(item.Flags, name, item.GetValue()));
                    break;
                default:
                    throw new ArgumentException("None property group.");
            }
        }
    }

    private static double ToMinutes(DateTime value)
    {
        // DateTime.MinValue and 0 map to each other in both helpers, so an unset edit time
        // survives a read and a write unchanged.
        if (value == DateTime.MinValue)
        {
            return 0d;
        }
        return (value - FileTimeOrigin).TotalMinutes;
    }

    private static DateTime FromMinutes(double value)
    {
        if (value == 0d)
        {
            return DateTime.MinValue;
        }
        TimeSpan span = TimeSpan.FromMinutes(value);
        return FileTimeOrigin + span;
    }

    public SummaryInfoWriter()
    {
    }
}
