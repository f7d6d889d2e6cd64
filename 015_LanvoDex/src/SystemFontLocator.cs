/*
 * Gathers font file paths for the current platform and returns them as FileResource parts.
 * GetParts lists files from each directory GetSearchPaths returns, adds registry entries on
 * Windows, and collapses duplicates by keying a dictionary on the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Runtime;
using LanvoDex.Actions;

internal class SystemFontLocator : ByteContentSource
{
    internal override StreamSource[] GetParts()
    {
        try
        {
            IDictionary hashtable = CaseInsensitiveTables.CreateCaseInsensitiveTable();
            string[] array = GetSearchPaths();
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                // Empty entries and directories that do not exist are skipped instead of failing
                // the scan.
                if (!DataUtilities.IsNonEmpty(text))
                {
                    continue;
                }
                if (!Directory.Exists(text))
                {
                    continue;
                }
                foreach (string item in DataUtilities.GetFilesList(text, true))
                {
                    // The path is both key and value, so a file found twice, in two directories or
                    // through the registry, is kept once.
                    hashtable[item] = item;
                }
            }
            if (EnvironmentHelper.GetPlatform() == LanvoDex.General.Paper.Base.Platform.Windows)
            {
                EnvironmentHelper.LoadFontRegistry(hashtable);
            }
            ArrayList arrayList = new ArrayList();
            // Result order follows the dictionary's key enumeration, not the search order.
            foreach (object key in hashtable.Keys)
            {
                arrayList.Add(new FileResource((string)key));
            }
            return (StreamSource[])arrayList.ToArray(typeof(StreamSource));
        }
        catch (Exception)
        {
            // Any exception during the scan yields an empty array, not a partial list.
            return new StreamSource[0];
        }
    }

    internal static string[] GetSearchPaths()
    {
        // Unix takes its directory list from EnvironmentHelper; Windows and MacOS each use one
        // fixed directory.
        switch (EnvironmentHelper.GetPlatform())
        {
            case LanvoDex.General.Paper.Base.Platform.Windows:
                return new string[1]
                {
                    EnvironmentHelper.GetWindowsFontsPath()
                };
            case LanvoDex.General.Paper.Base.Platform.Unix:
                return EnvironmentHelper.GetFontSearchPaths();
            case LanvoDex.General.Paper.Base.Platform.MacOS:
                return new string[1]
                {
                    PdfNamedAction.b("꺚껸꿨쌓쑺쌔꿨쒮쎰쌔쏲쎼쎮쎴꺔꺀쐾쏲쒶", 16)
                };
            default:
                // Any other platform gets no directories and, not being Windows, no registry
                // lookup, so GetParts returns an empty array.
                return new string[0];
        }
    }
}
