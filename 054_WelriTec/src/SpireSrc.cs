// SectionWriter3: the diagram writer of the VML shape writer ShapeSerializer.5 (keys 1280-1341: editAs, the diagram element and its relation table), on Utf8RtfWriter
internal class SectionWriter3 {
    private Utf8RtfWriter writer;
    private IPicturePartContext model;
    private string title;
    private int settingCount;
    private string firstNumber;
    private string secondNumber;
    private string thirdNumber;
    private string fourthNumber;
    private string measures;
    private string firstText;
    private string secondText;
    private IntTriple[] entries;

    internal SectionWriter3(IPicturePartContext model, Utf8RtfWriter writer) {
        this.writer = writer;
        this.model = model;
    }

    internal string Title {
        get { return title; }
    }

    internal void ApplySetting(int key, object value) {
        settingCount++;
        switch (key) {
        case 1280:
            title = ShapeEnumConverter.EditAsToName((WelriTec.EditAs)value);
            settingCount--;
            return;
        case 1281:
            firstNumber = NumberParser.FormatNumber((int)value);
            return;
        case 1282:
        case 1283:
            return;
        case 1284:
            entries = (IntTriple[])value;
            return;
        case 1285:
            secondNumber = NumberParser.FormatNumber((int)value);
            return;
        case 1286:
            thirdNumber = NumberParser.FormatNumber((int)value);
            return;
        case 1287:
            fourthNumber = NumberParser.FormatNumber((int)value);
            return;
        case 1288:
            measures = ByteReader2.FormatIntArray((int[])value);
            return;
        case 1340:
            firstText = PropertyFormatter.FormatNullableBool(value);
            return;
        case 1341:
            secondText = PropertyFormatter.FormatNullableBool(value);
            return;
        }
    }

    internal void WriteEntries() {
        if (settingCount <= 0) {
            return;
        }
        writer.WriteText(WelriTec.BookmarkStart.b("", 10));
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), firstNumber);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), secondNumber);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), thirdNumber);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), fourthNumber);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), measures);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), firstText);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), secondText);
        if (entries != null && entries.Length > 0) {
            writer.WriteText(WelriTec.BookmarkStart.b("", 10));
            writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
            foreach (IntTriple entry in entries) {
                writer.WriteText(WelriTec.BookmarkStart.b("", 10));
                writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
                writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), model.GetShapeName(entry.First));
                writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), model.GetShapeName(entry.Second));
                writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 10), model.GetShapeName(entry.Third));
                writer.EndLine();
            }
            writer.EndLine();
        }
        writer.EndLine();
    }
}


#if WELRITEC_ENVIRONMENTHELPER_UNUSED // a second copy of the built CultureHelper (CultureHelper.cs: the same members in the same order, GetEmbeddedResource = OpenEmbeddedResource); its callers ShapeLookup and Utilities call CultureHelper
internal class EnvironmentHelper {
    private static readonly System.Globalization.CultureInfo originalCulture;
    private static readonly System.Globalization.CultureInfo defaultCulture;

    private EnvironmentHelper() {
    }

    public static System.IO.Stream GetEmbeddedResource(string name) {
        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
        System.IO.Stream stream = assembly.GetManifestResourceStream(name);
        if (stream == null) {
            throw new System.InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("", 1), (object)name));
        }
        return stream;
    }

    public static System.IO.Stream OpenStream(string path) {
        if (!PathUtil.IsUrl(path)) {
            return System.IO.File.OpenRead(path);
        }
        System.Net.WebRequest request = System.Net.WebRequest.Create(path);
        System.Net.WebResponse response = request.GetResponse();
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        using (System.IO.Stream responseStream = response.GetResponseStream()) {
            Utilities.CopyStream(responseStream, result);
        }
        result.Position = 0L;
        return result;
    }

    public static Platform GetPlatformKind() {
        System.PlatformID platform = System.Environment.OSVersion.Platform;
        bool isWindowsFamily = platform == System.PlatformID.Win32NT
            || platform == System.PlatformID.Win32S
            || platform == System.PlatformID.Win32Windows
            || platform == System.PlatformID.WinCE;
        if (isWindowsFamily) {
            return Platform.Windows;
        }
        int platformCode = (int)System.Environment.OSVersion.Platform;
        if (platformCode == 4 || platformCode == 6 || platformCode == 128) {
            return Platform.Unix;
        }
        return Platform.MacOS;
    }

    public static bool IsWindows() {
        return GetPlatformKind() == Platform.Unix;
    }

    public static bool IsWindows7OrLater() {
        System.OperatingSystem os = System.Environment.OSVersion;
        System.Version version = os.Version;
        if (os.Platform != System.PlatformID.Win32NT) {
            return false;
        }
        if (version.Major == 6) {
            return version.Minor > 0;
        }
        return version.Major > 6;
    }

    public static void CollectRegistryPaths(System.Collections.IDictionary paths) {
        try {
            string folder = GetProfileFolder();
            if (!Utilities.IsNonEmptyString(folder)) {
                return;
            }
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(WelriTec.BookmarkStart.b("", 1), false)) {
                if (key == null) {
                    return;
                }
                foreach (string valueName in key.GetValueNames()) {
                    try {
                        string value = (string)key.GetValue(valueName);
                        if (!System.IO.Path.IsPathRooted(value)) {
                            value = System.IO.Path.Combine(folder, value);
                        }
                        paths[(object)value] = (object)value;
                    } catch (System.ArgumentException) {
                    }
                }
            }
        } catch (System.Exception) {
        }
    }

    public static string GetProfileFolder() {
        string folder;
        try {
            folder = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable(WelriTec.BookmarkStart.b("", 4)), WelriTec.BookmarkStart.b("", 4));
        } catch (System.Security.SecurityException) {
            folder = string.Empty;
        }
        return folder;
    }

    public static string[] GetSearchPaths() {
        string[] paths = new string[4];
        paths[0] = GetEnvironmentSubFolder();
        paths[1] = WelriTec.BookmarkStart.b("", 3);
        paths[2] = WelriTec.BookmarkStart.b("", 3);
        paths[3] = WelriTec.BookmarkStart.b("", 3);
        return paths;
    }

    private static string GetEnvironmentSubFolder() {
        string root = System.Environment.GetEnvironmentVariable(WelriTec.BookmarkStart.b("", 6));
        if (!Utilities.IsNonEmptyString(root)) {
            return "";
        }
        return System.IO.Path.Combine(root, WelriTec.BookmarkStart.b("", 6));
    }

    public static int GetTickCount() {
        return System.Environment.TickCount;
    }

    public static void SetCurrentCulture(string name) {
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(name);
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
    }

    public static void SetCultureForScope(string name, CultureInfoType scope) {
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(name);
        switch (scope) {
        case CultureInfoType.CurrentCulture:
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            return;
        case CultureInfoType.CurrentUICulture:
            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            return;
        default:
            return;
        }
    }

    public static string GetUICultureName() {
        return System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
    }

    public static string GetCultureName() {
        return System.Threading.Thread.CurrentThread.CurrentCulture.Name;
    }

    public static void ApplyDefaultCulture() {
        System.Threading.Thread.CurrentThread.CurrentCulture = defaultCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = defaultCulture;
    }

    public static void RestoreOriginalCulture() {
        System.Threading.Thread.CurrentThread.CurrentCulture = originalCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = originalCulture;
    }

    static EnvironmentHelper() {
        originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        defaultCulture = new System.Globalization.CultureInfo(WelriTec.BookmarkStart.b("", 14));
    }
}
#endif
