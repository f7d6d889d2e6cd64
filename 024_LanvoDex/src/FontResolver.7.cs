/*
 * Draws small line patterns on a PdfCanvas and maps a System.Drawing Font to a font file path by
 * scanning Windows registry value names. Lookup keys join the font name with a suffix from
 * GetStyleSuffix, so both path methods depend on it. GetFontFileName memoizes found paths in the
 * shared cache field, keyed by the lowercased name-and-style string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
    #region Methods

    #region Static
    /// <summary>
    /// Draws one line from the center of the area to its bottom-right corner; for a 10x20 size that
    /// is (5,10) to (10,20).
    /// </summary>
    private static void DrawCenterDiagonal(PdfCanvas graph, PdfPen p, SizeF size)
    {
        float x1 = size.Width / 2;
        float y1 = size.Height / 2;
        graph.DrawLine(p, x1, y1, size.Width, size.Height);
    }

    /// <summary>
    /// Draws the top, middle and bottom horizontals, a vertical from the top center down to the
    /// middle, and the left and right edges over the lower half only.
    /// </summary>
    private static void DrawCrossBorder(PdfCanvas graph, PdfPen p, SizeF size)
    {
        float x1 = size.Width / 2;
        float y1 = size.Height / 2;
        graph.DrawLine(p, 0, 0, size.Width, 0);
        graph.DrawLine(p, 0, size.Height, size.Width, size.Height);
        graph.DrawLine(p, 0, y1, size.Width, y1);
        graph.DrawLine(p, x1, 0, x1, y1);
        graph.DrawLine(p, 0, y1, 0, size.Height);
        graph.DrawLine(p, size.Width, y1, size.Width, size.Height);
    }
    private static void FillCheckerboard(PdfCanvas graph, PdfPen p, SizeF size, int gDin)
    {
        // Counts whole cells only, so leftover strips at the right and bottom stay empty: width 25
        // with gDin 10 gives two columns covering 0 to 20.
        int x = (int)(size.Width / gDin), y = (int)(size.Height / gDin);
        PdfSolidBrush brush = new PdfSolidBrush(p.Color);
        float t;
        for (int i = 0; i < y; i++)
        {
            t = i * gDin;
            for (int j = 0; j < x; j++)
                graph.DrawRectangle(brush, j * gDin, t, gDin, gDin);
        }
    }

    #endregion

    #region Private
    /// <summary>
    /// Returns the first registry entry whose value name contains the name-and-style key, formatted
    /// with the environment folder, and passes the raw registry value back through fontpath;
    /// returns empty with fontpath untouched when nothing matches.
    /// </summary>
    private string ResolveInstalledFontFile(Font font, ref string fontpath)
    {
        string regfonts = PdfNamedAction.cs(12470);
        RegistryKey reg = Registry.LocalMachine.OpenSubKey(regfonts, false);
        String[] farr = reg.GetValueNames();
        string allFontPath = Environment.GetEnvironmentVariable(PdfNamedAction.cs(12470));
        string rtValue = "";
        string key = String.Format(PdfNamedAction.cs(9319), font.Name, GetStyleSuffix(font.Style));
        for (int i = 0; i < farr.Length; i++)
        {
            if (farr[i].Contains(key))
            {
                rtValue = reg.GetValue(farr[i]).ToString();
                fontpath = rtValue;
                return String.Format(PdfNamedAction.cs(12498), allFontPath, rtValue);
            }
        }
        return string.Empty;

    }

    private string GetFontFileName(Font font)
    {
        String familyName = font.Name.ToLower().Trim();
        String familyKey = String.Format(PdfNamedAction.cs(9319), font.Name, GetStyleSuffix(font.Style)).ToLower().Trim();
        // A cached hit skips the registry scan; only non-empty paths are cached, so failed lookups
        // rescan on every call.
        if (cache.ContainsKey(familyKey))
            return (string)cache[familyKey];
        string fontpath = String.Empty;
        List<string> keysvalues = new List<string>();
        String allFontPath = Environment.GetEnvironmentVariable(PdfNamedAction.cs(12466));

        string key = null;
        int count = GetRegeditKeyValue().Length;
        // The first value name containing the full name-and-style key wins; names containing only
        // the family name are kept as fallback candidates.
        for (int i = 0; i < count; i++)
        {
            key = GetRegeditKeyValue()[i];
            if (key.Contains(familyKey))
            {
                string typestring = GetRegedit().GetValue(key).ToString();
                fontpath = String.Format(PdfNamedAction.cs(9319), allFontPath, typestring);
                break;
            }
            if (key.Contains(familyName))
            {
                keysvalues.Add(key);
            }
        }
        if (string.IsNullOrEmpty(fontpath) && keysvalues.Count > 0)
        {
            for (int i = 0; i < keysvalues.Count; i++)
            {
                string r = keysvalues[i];
                // Takes the part of the value name before '(' and splits it on '&', accepting the
                // candidate when any piece starts with the family name.
                string[] vs = r.Substring(0, r.IndexOf('(')).Trim().Split('&');
                bool bol = false;
                foreach (string v in vs)
                {
                    if (v.StartsWith(familyName))
                    {
                        bol = true;
                        break;
                    }
                }
                if (!bol)
                {
                    continue;
                }
                string regValue = GetRegedit().GetValue(keysvalues[i]).ToString();
                fontpath = String.Format(PdfNamedAction.cs(9322), allFontPath, regValue);
                break;
            }
        }
        if (!cache.ContainsKey(familyKey) && !string.IsNullOrEmpty(fontpath))
        {
            cache.Add(familyKey, fontpath);
        }
        keysvalues.Clear();
        keysvalues = null;
        return fontpath;
    }


    /// <summary>
    /// Only exact Bold, Italic or Bold|Italic values get a suffix; Regular and any combination
    /// including Underline or Strikeout yield an empty string.
    /// </summary>
    private string GetStyleSuffix(FontStyle style)
    {
        string s = "";
        switch (style)
        {
            case FontStyle.Bold:
                s = PdfNamedAction.cs(9317);
                break;
            case FontStyle.Italic:
                s = PdfNamedAction.cs(9316);
                break;
            case FontStyle.Bold | FontStyle.Italic:
                s = PdfNamedAction.cs(9318);
                break;
        }
        return s;
    }
    #endregion

    #endregion
}
