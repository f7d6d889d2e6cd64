/*
 * Gathers font file paths for the current platform and wraps each one as a FileStreamSource
 * content part. GetSources takes its directories from GetFontDirectories and lists the files in
 * each one that exists. On Windows it also lets EnvironmentHelper.LoadFontRegistry add to the same
 * dictionary, then turns the collected keys into the returned array. Any exception along the way
 * yields an empty array instead.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Finds the font files installed on the system.
/// </summary>
internal class FontFinder : ContentProvider
{
    #region Methods

    internal override ContentPart[] GetSources()
    {
        ContentPart[] result;
        try
        {
            // The case-insensitive table keyed by path collapses entries that differ only in
            // letter case, including any added later by the registry load.
            IDictionary files = HashtableFactory.CreateCaseInsensitiveTable();
            string[] directories = GetFontDirectories();
            for (int i = 0; i < directories.Length; i++)
            {
                string directory = directories[i];
                // Empty directory entries and paths that do not exist are skipped rather than
                // failing the scan.
                if (!CommonHelpers.IsNotEmpty(directory))
                {
                    continue;
                }
                if (!Directory.Exists(directory))
                {
                    continue;
                }
                foreach (string file in CommonHelpers.ListFiles(directory, true))
                {
                    files[file] = file;
                }
            }

            if (EnvironmentHelper.GetPlatform() == LanvoDex.General.Paper.Base.Platform.Windows)
            {
                EnvironmentHelper.LoadFontRegistry(files);
            }

            ArrayList sources = new ArrayList();
            foreach (string file in files.Keys)
            {
                sources.Add(new FileStreamSource(file));
            }
            result = (ContentPart[])sources.ToArray(typeof(ContentPart));
        }
        catch (Exception)
        {
            // A failure anywhere discards the partial results, so callers get an empty array,
            // never null.
            result = new ContentPart[0];
        }
        return result;
    }

    internal static string[] GetFontDirectories()
    {
        switch (EnvironmentHelper.GetPlatform())
        {
            case LanvoDex.General.Paper.Base.Platform.Windows:
                return new string[] { EnvironmentHelper.GetWindowsFontsPath() };
            case LanvoDex.General.Paper.Base.Platform.Unix:
                return EnvironmentHelper.GetFontSearchPaths();
            case LanvoDex.General.Paper.Base.Platform.MacOS:
                return new string[] { LanvoDex.Actions.PdfNamedAction.b("", 15) };
            default:
                // Other platforms get no directories, and the registry step runs only on Windows,
                // so GetSources then returns an empty array.
                return new string[0];
        }
    }

    #endregion
}
