/// <summary>
/// Maps ImageFileType values to and from up to three names each: a full name, a name and a short
/// name. The static constructor fills five collections once from a flat table read four entries at
/// a time. Register keeps the first value per kind in each forward map and the first kind per name
/// in each reverse list, so a repeated kind only adds names not already present. FromName and
/// FromSecondaryName resolve names to kinds, returning Unknown and None respectively when the name
/// is empty or not found. ToName, ToShortName and ToFullName look up by the kind's integer value.
/// </summary>
internal class KindCatalog {
    // Constructors
    static KindCatalog() {
        int index = 11;
        KindCatalog.fullNames = new AttributeMap(50);
        KindCatalog.byName = new CaseInsensitiveSortedList(false);
        KindCatalog.byShortName = new CaseInsensitiveSortedList(false);
        KindCatalog.names = new AttributeMap();
        KindCatalog.shortNames = new AttributeMap();
        // Each row holds kind, full name, name and short name. Rows with a null name register only
        // the full name and short name. A repeated kind such as Tiff, Jpeg or Bmp can therefore
        // add another short-name lookup for the same kind, while the kind's own names and
        // shortNames entries keep the first row's values.
        object[] data = new object[] {
            ImageFileType.Tiff, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Tiff, WelriTec.BookmarkStart.GetString("", index), null, WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Unknown, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Pict, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Jpeg, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Jpeg, WelriTec.BookmarkStart.GetString("", index), null, WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Emf, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Png, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Bmp, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Bmp, WelriTec.BookmarkStart.GetString("", index), null, WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Wmf, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index),
            ImageFileType.Gif, WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index)
        };
        // This must run after all five collections above are created, since Register writes into
        // each of them.
        KindCatalog.Register(data);
    }
    private KindCatalog() {
    }
    // Methods
    public static ImageFileType FromName(string name) {
        if (!Utilities.IsNonEmptyString(name)) {
            return ImageFileType.Unknown;
        }
        object kind = KindCatalog.byName[name];
        if (kind == null) {
            return ImageFileType.Unknown;
        }
        return (ImageFileType)kind;
    }
    public static ImageFileType FromSecondaryName(string name) {
        if (!Utilities.IsNonEmptyString(name)) {
            // Unlike FromName, an empty or unregistered name gives None rather than Unknown.
            return ImageFileType.None;
        }
        // When name starts with the string from BookmarkStart.GetString, exactly one leading
        // character is dropped before the lookup.
        if (name.StartsWith(WelriTec.BookmarkStart.GetString("", 0))) {
            name = name.Substring(1);
        }
        object kind = KindCatalog.byShortName[name];
        if (kind == null) {
            return ImageFileType.None;
        }
        return (ImageFileType)kind;
    }
    public static string ToName(ImageFileType kind) {
        // This is the reverse of FromName, keyed by the enum's integer value rather than by text.
        string text = (string)KindCatalog.names.GetValue((int)kind);
        return text;
    }
    public static string ToShortName(ImageFileType kind) {
        string text = (string)KindCatalog.shortNames.GetValue((int)kind);
        return text;
    }
    public static string ToFullName(ImageFileType kind) {
        string text = (string)KindCatalog.fullNames.GetValue((int)kind);
        return text;
    }
    private static void Register(params object[] entries) {
        // The array length must be a multiple of four, because a partial last row would index past
        // the end and throw IndexOutOfRangeException.
        for (int i = 0; i < entries.Length; i += 4) {
            ImageFileType kind = (ImageFileType)entries[i];
            string fullName = (string)entries[i + 1];
            string name = (string)entries[i + 2];
            string shortName = (string)entries[i + 3];
            // First registration wins, so a kind that is already present keeps its earlier full
            // name.
            if (!KindCatalog.fullNames.ContainsKey((int)kind)) {
                KindCatalog.fullNames.Add((int)kind, fullName);
            }
            if (name != null) {
                if (!KindCatalog.names.ContainsKey((int)kind)) {
                    KindCatalog.names.Add((int)kind, name);
                }
                // A name already in the reverse list keeps the kind it was first added with.
                if (!KindCatalog.byName.Contains(name)) {
                    KindCatalog.byName.Add(name, kind);
                }
            }
            if (shortName != null) {
                if (!KindCatalog.shortNames.ContainsKey((int)kind)) {
                    KindCatalog.shortNames.Add((int)kind, shortName);
                }
                if (!KindCatalog.byShortName.Contains(shortName)) {
                    KindCatalog.byShortName.Add(shortName, kind);
                }
            }
        }
    }
    // Fields
    private static readonly AttributeMap fullNames;
    private static readonly CaseInsensitiveSortedList byName;
    private static readonly CaseInsensitiveSortedList byShortName;
    private static readonly AttributeMap names;
    private static readonly AttributeMap shortNames;
}
