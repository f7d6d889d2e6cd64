/*
 * Collects the font files available on the current platform and returns them as stream sources.
 * LoadFonts asks GetFontDirectories for the platform's folders, skips entries that are empty or
 * missing, and gathers every path that CommonUtils.GetFilePaths returns into one case-insensitive
 * table. On Windows, SystemHelper.LoadFontPaths then adds to that same table. Each unique path
 * becomes a FileSource.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class FontFileLoader : FontSourceLoader {
    internal override StreamSource[] LoadFonts() {
        StreamSource[] result;
        try
        {
            // Keys compare without regard to case, so a path that is found twice with different
            // casing yields only one FileSource.
            var system = CollectionFactory.CreateCaseInsensitiveTable();

            var strings = GetFontDirectories();
            for (int i = 0; i < strings.Length; i++)
            {
                var text = strings[i];
                if (!CommonUtils.IsNotNullOrEmpty(text))
                {
                    continue;
                }

                if (!Directory.Exists(text))
                {
                    continue;
                }

                var fonts = CommonUtils.GetFilePaths(text, true);
                foreach (string item in fonts)
                {
                    system[item] = item;
                }
            }

            // This runs after the directory scan and writes into the same table, so paths it adds
            // are merged with the scanned ones.
            if (SystemHelper.GetPlatform() == Platform.Windows)
            {
                SystemHelper.LoadFontPaths(system);
            }

            var list = new ArrayList();
            foreach (string text2 in system.Keys)
            {
                list.Add(new FileSource(text2));
            }

            result = list.ToArray(typeof(StreamSource)) as StreamSource[];
        }
        catch (Exception)
        {
            // Any exception from the scan or conversion discards partial results, so callers get
            // an empty array instead of an error.
            result = new StreamSource[0];
        }

        return result;
    }

    /// <summary>
    /// Windows gets the single local font folder, Unix gets whatever GetFontFolders returns, and
    /// MacOS gets one path built by DecryptString. Any other platform gets an empty array, which
    /// leaves LoadFonts with no directories to scan.
    /// </summary>
    internal static string[] GetFontDirectories()
    {
        Platform platform = SystemHelper.GetPlatform();
        switch (platform)
        {
        case Platform.Windows:
            return new string[]
            {
                SystemHelper.GetLocalFontFolder()
            };
        case Platform.Unix:
            return SystemHelper.GetFontFolders();
        case Platform.MacOS:
            return new string[]
            {
                PdfNamedAction.DecryptString("", 19)
            };
        }

        return new string[0];
    }
}
