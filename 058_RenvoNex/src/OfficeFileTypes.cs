/// <summary>
/// Picks the IDisplayName implementation for an embedded object from the object-type string found
/// through the writer's __n5feceb66ffc86f38d952786c() result. CreateFormatHandler reads that string
/// and compares it, ignoring case, against the type-name constants. If none match, it tries a
/// summary-property check and then falls back to OleObjectEmbedder. GetInstance creates one
/// instance on its first call and returns it on every later call.
/// </summary>
internal class OfficeFileTypes
{
    public const string AdobeAcrobatDocument = "Adobe Acrobat Document";
    public const string ExcelWorksheet = "Microsoft Office Excel Worksheet";
    public const string PowerPointPresentation = "Microsoft PowerPoint Presentation";
    public const string WordDocument = "Microsoft Office Word Document";
    public const string OutlookMessage = "Microsoft Outlook message";
    private static OfficeFileTypes instance;

    private OfficeFileTypes()
    {
    }

    public static OfficeFileTypes GetInstance()
    {
        if (instance == null)
        {
            instance = new OfficeFileTypes();
        }
        return instance;
    }

    /// <summary>
    /// Returns true when either the summary information entry or the document summary entry exists;
    /// only their presence is checked.
    /// </summary>
    public static bool HasSummaryProperty(PropertyWriter2 writer)
    {
        if (writer.__n5feceb66ffc86f38d952786c().EntryByKey(Constants.SummaryInformationProperty) != null)
        {
            return true;
        }
        if (writer.__n5feceb66ffc86f38d952786c().EntryByKey(Constants.DocumentSummaryProperty) != null)
        {
            return true;
        }
        return false;
    }

    public IDisplayName CreateFormatHandler(PropertyWriter2 writer, ArchiveEntry entry, DocumentItemCollection items)
    {
        PropertyItem property = writer.__n5feceb66ffc86f38d952786c().EntryByKey(Constants.ObjectTypeProperty);
        // The alternate key is tried only when the primary object-type entry is missing.
        if (property == null)
        {
            property = writer.__n5feceb66ffc86f38d952786c().EntryByKey(Constants.AlternateObjectTypeProperty);
        }
        if (property != null)
        {
            string typeName = property.ReadString();
            // A null or empty type name skips the dispatch and yields OleObjectEmbedder.
            if (typeName != null && typeName.Length > 0)
            {
                switch (typeName[0])
                {
                    case 'A':
                    case 'a':
                        // Adobe needs a whole-string match ignoring case, so a longer name that
                        // begins with it does not match.
                        if (System.String.Compare(typeName, OfficeFileTypes.AdobeAcrobatDocument, true) == 0)
                        {
                            return new ContentsReader();
                        }
                        break;
                    case 'M':
                    case 'm':
                        // The Office types are prefix matches: the constant's length is the limit,
                        // so the constant followed by extra text still matches, while a shorter
                        // name compares unequal.
                        if (System.String.Compare(typeName, 0, OfficeFileTypes.ExcelWorksheet, 0, OfficeFileTypes.ExcelWorksheet.Length, true) == 0)
                        {
                            return new CompressedEncodingProvider();
                        }
                        if (System.String.Compare(typeName, 0, OfficeFileTypes.WordDocument, 0, OfficeFileTypes.WordDocument.Length, true) == 0)
                        {
                            return new DefaultResultProvider();
                        }
                        if (System.String.Compare(typeName, 0, OfficeFileTypes.PowerPointPresentation, 0, OfficeFileTypes.PowerPointPresentation.Length, true) == 0)
                        {
                            return new PlainEncodingProvider();
                        }
                        // An 'M' name that matches none of the three prefixes skips the summary
                        // check and falls through to OleObjectEmbedder.
                        break;
                    case 'P':
                    case 'p':
                        if (System.String.Compare(typeName, 0, "package", 0, "package".Length, true) == 0)
                        {
                            return new OleNativeExtractor();
                        }
                        break;
                    default:
                        // Only names whose first letter is not A, M or P reach this
                        // summary-property test.
                        if (HasSummaryProperty(writer))
                        {
                            return new FolderItem();
                        }
                        break;
                }
            }
        }
        // Fallback for a missing property, an empty name, or any name no branch accepted.
        return new OleObjectEmbedder();
    }
}
