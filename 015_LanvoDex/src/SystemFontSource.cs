/*
 * Collects font files as file content sources by scanning the platform's search directories and,
 * on Windows, adding installed entries too. Paths go into a dictionary keyed by the path itself,
 * so a file found more than once is listed once.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.General.Paper.Base;

internal class SystemFontSource : DataSourceBase {
    internal override ContentSource2[] GetFileEntries() {
        ContentSource2[] result;
        try {
            IDictionary files = HashtableFactory.Create();
            string[] directories = GetSearchDirectories();
            for (int index = 0; index < directories.Length; index++) {
                string directory = directories[index];
                // Directories that fail NameComparer.IsValidPath or do not exist are skipped
                // without error.
                if (!NameComparer.IsValidPath(directory))
                    continue;
                if (!Directory.Exists(directory))
                    continue;
                // Using the path as both key and value collapses duplicates found across
                // directories.
                foreach (string file in NameComparer.GetFiles(directory, true))
                    files[(object) file] = (object) file;
            }

            if (ResourceLoader.GetPlatform() == Platform.Windows)
                ResourceLoader.AddInstalledEntries(files);

            ArrayList entries = new ArrayList();
            foreach (string key in files.Keys)
                entries.Add(new FileContentSource(key));

            result = (ContentSource2[]) entries.ToArray(typeof(ContentSource2));
        } catch (Exception) {
            result = new ContentSource2[0];
        }

        return result;
    }

    internal static string[] GetSearchDirectories() {
        // Windows and Unix take their directories from ResourceLoader, and MacOS uses the single
        // string returned by PdfNamedAction.b. Any other platform gets an empty array, so nothing
        // is scanned.
        int key = 2;
        switch (ResourceLoader.GetPlatform()) {
            case Platform.Windows:
                return new string[1] {ResourceLoader.GetWindowsDirectory()};
            case Platform.Unix:
                return ResourceLoader.GetUnixDirectories();
            case Platform.MacOS:
                return new string[1] {LanvoDex.Actions.PdfNamedAction.b("", key)};
        }

        return new string[0];
    }
}
