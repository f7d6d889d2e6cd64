/// <summary>
/// Keeps static lookup tables linking file formats to extensions, MIME types and image extensions,
/// filled once by the static constructor through Register. Register reads a flat array as groups of
/// four values. It adds each value to the matching format-keyed list and reverse map only when the
/// key is not already present, so the first entry for a key wins. GetFileFormat and GetImageFormat
/// search the reverse maps by string and fall back to Auto or Unknown. GetMimeType,
/// GetImageExtension and GetExtension read the format-keyed lists.
/// </summary>
internal class FormatRegistry
{
    // Fields
    private static readonly IntSortedList extensions;
    /// <summary>
    /// Reverse maps from string to format; Register adds to them only for entries whose MIME type
    /// or image extension is not null.
    /// </summary>
    private static readonly AttributeMap formatsByMimeType;
    private static readonly AttributeMap formatsByImageExtension;
    private static readonly IntSortedList mimeTypes;
    private static readonly IntSortedList imageExtensions;

    // Static constructor
    static FormatRegistry()
    {
        extensions = new IntSortedList(50);
        formatsByMimeType = new AttributeMap(false);
        formatsByImageExtension = new AttributeMap(false);
        mimeTypes = new IntSortedList();
        imageExtensions = new IntSortedList();
        // Twelve groups of four values: format, extension, MIME type, image extension. Xml is
        // listed twice and Html three times. Because the first registration wins, GetExtension
        // returns the extension from the first entry for each. Later distinct MIME types or image
        // extensions still reach the reverse maps.
        Register(WelriTec.FileFormat.Xml, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), null, WelriTec.FileFormat.Xml, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), null, WelriTec.FileFormat.Html, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Html, WelriTec.Collections.ColumnCollection.b("", 8), null, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Html, WelriTec.Collections.ColumnCollection.b("", 8), null, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Txt, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Doc, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Dot, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Docx, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Docm, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Dotx, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.FileFormat.Dotm, WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8), WelriTec.Collections.ColumnCollection.b("", 8));
    }

    // Constructor
    private FormatRegistry()
    {
    }

    // Methods
    public static WelriTec.FileFormat GetFileFormat(string mimeType)
    {
        object format = null;

        // Input that StringHelper.gnq rejects skips the lookup and yields Auto, as does a MIME
        // type with no entry.
        if (StringHelper.gnq(mimeType))
        {
            format = formatsByMimeType[mimeType];

            if (format == null)
            {
                return WelriTec.FileFormat.Auto;
            }

            return (WelriTec.FileFormat)format;
        }
        else
        {
            return WelriTec.FileFormat.Auto;
        }
    }

    public static WelriTec.Documents.ImageFormat GetImageFormat(string extension)
    {
        object format = null;

        if (StringHelper.gnq(extension))
        {
            // When the extension starts with the string from ColumnCollection.b, exactly one
            // leading character is dropped before the lookup.
            if (extension.StartsWith(WelriTec.Collections.ColumnCollection.b("", 6)))
            {
                extension = extension.Substring(1);
            }

            format = formatsByImageExtension[extension];

            if (format == null)
            {
                return WelriTec.Documents.ImageFormat.Unknown;
            }

            return (WelriTec.Documents.ImageFormat)format;
        }
        else
        {
            return WelriTec.Documents.ImageFormat.Unknown;
        }
    }

    public static string GetMimeType(WelriTec.FileFormat format)
    {
        // Formats registered only with a null MIME type never get an entry in mimeTypes.
        string mimeType = (string)mimeTypes.GetItem((int)format);

        return mimeType;
    }

    public static string GetImageExtension(WelriTec.Documents.ImageFormat format)
    {
        string extension = (string)imageExtensions.GetItem((int)format);

        return extension;
    }

    public static string GetExtension(WelriTec.FileFormat format)
    {
        string extension = (string)extensions.GetItem((int)format);

        return extension;
    }

    /// <summary>
    /// Entries must come in groups of four, in the order format, extension, MIME type, image
    /// extension. A length that is not a multiple of four makes the index + 3 read throw
    /// IndexOutOfRangeException, and a non-string in a string slot throws InvalidCastException.
    /// </summary>
    private static void Register(params object[] entries)
    {
        WelriTec.FileFormat format = default;
        string extension = default, mimeType = default, imageExtension = default;

        for (int index = 0; index < entries.Length; index += 4)
        {
            format = (WelriTec.FileFormat)entries[index];
            extension = (string)entries[index + 1];
            mimeType = (string)entries[index + 2];
            imageExtension = (string)entries[index + 3];

            // The extension is stored without a null check, but only for the first occurrence of
            // its format.
            if (!extensions.ContainsKey((int)format))
            {
                extensions.Add((int)format, extension);
            }

            // A null MIME type skips both MIME tables, but the entry's image extension is still
            // processed.
            if (mimeType != null)
            {
                if (!mimeTypes.ContainsKey((int)format))
                {
                    mimeTypes.Add((int)format, mimeType);
                }

                if (!formatsByMimeType.Contains(mimeType))
                {
                    formatsByMimeType.Add((object)mimeType, (object)format);
                }
            }

            // A null image extension ends this entry, and the loop moves on to the next group of
            // four.
            if (imageExtension == null)
            {
                continue;
            }

            if (!imageExtensions.ContainsKey((int)format))
            {
                imageExtensions.Add((int)format, imageExtension);
            }

            if (!formatsByImageExtension.Contains(imageExtension))
            {
                formatsByImageExtension.Add((object)imageExtension, (object)format);
            }
        }
    }
}
