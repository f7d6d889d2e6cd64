/*
 * Builds the list of installed font files by scanning the platform's font directories. Each file
 * path found is stored as both key and value of a dictionary, so a path seen twice is kept once.
 * On Windows the dictionary is also handed to EnvironmentHelper.apvg. Every remaining key is then
 * wrapped in a FontFile. Any exception during the scan yields an empty array instead.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class SystemFontFinder : FontFinderBase
{
    internal override SystemFont[] FindFonts()
    {
        SystemFont[] fonts;
        try
        {
            IDictionary fontFiles = DictionaryFactory.apvp();
            string[] directories = GetFontDirectories();
            for (int i = 0; i < directories.Length; i++)
            {
                string directory = directories[i];
                // Directories that fail the aawg check or do not exist are skipped instead of
                // aborting the whole scan.
                if (!BitFlags.aawg(directory) || !Directory.Exists(directory))
                {
                    continue;
                }

                foreach (string file in BitFlags.aawb(directory, true))
                {
                    fontFiles[file] = file;
                }
            }

            if (EnvironmentHelper.apvd() == Platform.Windows)
            {
                EnvironmentHelper.apvg(fontFiles);
            }

            ArrayList list = new ArrayList();
            foreach (string key in fontFiles.Keys)
            {
                list.Add(new FontFile(key));
            }
            // The cast to SystemFont[] requires each FontFile to be a SystemFont; a failure here
            // also lands in the catch.
            fonts = (SystemFont[])list.ToArray(typeof(SystemFont));
        }
        catch (Exception)
        {
            fonts = new SystemFont[0];
        }
        return fonts;
    }

    internal static string[] GetFontDirectories()
    {
        // Platforms other than the three listed get no directories, so FindFonts returns an empty
        // array for them.
        switch (EnvironmentHelper.apvd())
        {
            case Platform.Windows:
                return new string[] { EnvironmentHelper.apvh() };
            case Platform.Unix:
                return EnvironmentHelper.apvi();
            case Platform.MacOS:
                return new string[] { PdfNamedAction.b("", 0) };
            default:
                return new string[0];
        }
    }
}
