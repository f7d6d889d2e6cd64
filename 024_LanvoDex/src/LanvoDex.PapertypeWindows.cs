/// <summary>
/// Gathers font file paths from the current platform's font folders into a dictionary keyed by
/// path, adds registered fonts on Windows, and wraps each distinct path in a FileSerializer.
/// GetPlatformPaths chooses the folders to scan, and any exception during collection yields an
/// empty array.
/// </summary>
internal class PlatformFontCollector : CollectorBase {
    internal override SerializerBase[] GetCandidates() {
        SerializerBase[] result;
        try {
            var fonts = DictionaryFactory.Create();
            foreach (string folder in GetPlatformPaths()) {
                // Invalid or nonexistent folders are skipped, so one missing folder does not stop
                // the others from being scanned.
                if (!FileHelper.IsValidPath(folder) || !System.IO.Directory.Exists(folder))
                    continue;
                var files = FileHelper.GetFiles(folder, true).GetEnumerator();
                try {
                    while (files.MoveNext()) {
                        string file = files.Current;
                        // Using the path as both key and value collapses duplicates found across
                        // folders.
                        fonts[file] = file;
                    }
                }
                finally {
                    // Disposing only when the enumerator implements IDisposable mirrors what
                    // foreach does.
                    var disposableFiles = files as System.IDisposable;
                    if (null != disposableFiles)
                        disposableFiles.Dispose();
                }
            }
            if (PlatformInfo.GetPlatform() == LanvoDex.General.Paper.Base.Platform.Windows)
                PlatformInfo.AddRegisteredFonts(fonts);
            var candidates = new System.Collections.ArrayList();
            var keys = fonts.Keys.GetEnumerator();
            try {
                while (keys.MoveNext()) {
                    string file = (string)keys.Current;
                    candidates.Add(new FileSerializer(file));
                }
            }
            finally {
                var disposableKeys = keys as System.IDisposable;
                if (null != disposableKeys)
                    disposableKeys.Dispose();
            }
            result = (SerializerBase[])candidates.ToArray(typeof(SerializerBase));
        }
        catch (System.Exception) {
            // Any failure discards partial results and returns an empty array instead of throwing.
            result = new SerializerBase[0];
        }
        return result;
    }
    internal static string[] GetPlatformPaths() {
        switch (PlatformInfo.GetPlatform()) {
        case LanvoDex.General.Paper.Base.Platform.Windows:
            return new string[] { PlatformInfo.GetWindowsFontsFolder() };
        case LanvoDex.General.Paper.Base.Platform.Unix:
            return PlatformInfo.GetUnixFontFolders();
        case LanvoDex.General.Paper.Base.Platform.MacOS:
            return new string[] { LanvoDex.Actions.PdfNamedAction.b("" , 1) };
        }
        // An unmatched platform gets no folders, so GetCandidates returns an empty array for it.
        return new string[0];
    }
}
