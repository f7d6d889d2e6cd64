/*
 * Draws two tile patterns onto a canvas and looks up installed font files through the registry.
 * Both lookups build a search string from the font name and the style suffix from GetStyleSuffix.
 * They match it against registry value names and join the matched value's file name to a folder
 * read from an environment variable. GetFontCacheKey also keeps found paths in fontPathCache and
 * falls back to looser name matching.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class GdiToZalviTraer
{
    /// <summary>
    /// Runs once for the type, so all instances share one 1x1 bitmap.
    /// </summary>
    static GdiToZalviTraer()
    {
        measureBitmap = new Bitmap(1, 1);
    }

    /// <summary>
    /// For a 10 by 10 size this draws horizontal lines at y 0, 5 and 10, a vertical line at x 5
    /// from y 0 to 5, and vertical lines at x 0 and x 10 from y 5 to 10, giving a half-offset brick
    /// cell.
    /// </summary>
    private static void DrawQuadrantLines(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float halfWidth = size.Width / 2f;
        float halfHeight = size.Height / 2f;
        canvas.DrawLine(pen, 0f, 0f, size.Width, 0f);
        canvas.DrawLine(pen, 0f, size.Height, size.Width, size.Height);
        canvas.DrawLine(pen, 0f, halfHeight, size.Width, halfHeight);
        canvas.DrawLine(pen, halfWidth, 0f, halfWidth, halfHeight);
        canvas.DrawLine(pen, 0f, halfHeight, 0f, size.Height);
        canvas.DrawLine(pen, size.Width, halfHeight, size.Width, size.Height);
    }

    /// <summary>
    /// Counts are truncated, so with width 25 and cellSize 10 only two columns are filled and the
    /// last 5 units stay blank; each cell is filled with a solid brush in the pen's colour rather
    /// than stroked.
    /// </summary>
    private static void DrawTiledCells(PdfCanvas canvas, PdfPen pen, SizeF size, int cellSize)
    {
        int columns = (int)(size.Width / cellSize);
        int rows = (int)(size.Height / cellSize);
        PdfSolidBrush brush = new PdfSolidBrush(pen.Color);
        for (int row = 0; row < rows; row++)
        {
            float y = row * cellSize;
            for (int column = 0; column < columns; column++)
            {
                float x = column * cellSize;
                canvas.DrawRectangle(brush, x, y, (float)cellSize, (float)cellSize);
            }
        }
    }

    /// <summary>
    /// Returns the first value whose name contains the pattern and sets fileName to that raw
    /// registry value; with no match it returns an empty string and leaves fileName as passed.
    /// OpenSubKey returns null for a missing key, which makes GetValueNames throw.
    /// </summary>
    private string FindInstalledFontPath(Font font, ref string fileName)
    {
        string keyPath = PdfNamedAction.b("", 5);
        RegistryKey fontsKey = Registry.LocalMachine.OpenSubKey(keyPath, false);
        string[] valueNames = fontsKey.GetValueNames();
        string fontsFolder = Environment.GetEnvironmentVariable(PdfNamedAction.b("", 5));
        string file = "";
        string pattern = string.Format(PdfNamedAction.b("", 5), font.Name, GetStyleSuffix(font.Style));
        int count = valueNames.Length;
        for (int i = 0; i < count; i++)
        {
            if (valueNames[i].Contains(pattern))
            {
                file = fontsKey.GetValue(valueNames[i]).ToString();
                fileName = file;
                return string.Format(PdfNamedAction.b("", 5), fontsFolder, file);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Despite the name this returns a font file path. An exact match on the name-plus-style key
    /// wins at once. Otherwise value names containing the bare lowercase name are kept and checked
    /// in order, each cut at '(' and split on '&amp;', and one matches when any part starts with
    /// the name. Parts are not trimmed one by one, so a part after "&amp; " starts with a space.
    /// </summary>
    private string GetFontCacheKey(Font font)
    {
        string name = font.Name.ToLower().Trim();
        string key = string.Format(PdfNamedAction.b("", 9), font.Name, GetStyleSuffix(font.Style)).ToLower().Trim();
        if (fontPathCache.ContainsKey(key))
        {
            return (string)fontPathCache[key];
        }

        string path = string.Empty;
        List<string> candidates = new List<string>();
        string fontsFolder = Environment.GetEnvironmentVariable(PdfNamedAction.b("", 9));
        int count = GetSortedValueNames().Length;
        for (int i = 0; i < count; i++)
        {
            string valueName = GetSortedValueNames()[i];
            if (valueName.Contains(key))
            {
                string file = GetSettingsKey().GetValue(valueName).ToString();
                path = string.Format(PdfNamedAction.b("", 9), fontsFolder, file);
                break;
            }

            if (valueName.Contains(name))
            {
                candidates.Add(valueName);
            }
        }

        if (string.IsNullOrEmpty(path) && candidates.Count > 0)
        {
            for (int i = 0; i < candidates.Count; i++)
            {
                bool found = false;
                string candidate = candidates[i];
                int bracket = candidate.IndexOf('(');
                string head = bracket >= 0 ? candidate.Substring(0, bracket) : candidate;
                string[] parts = head.Trim().Split(new char[] { '&' });
                for (int j = 0; j < parts.Length; j++)
                {
                    if (parts[j].StartsWith(name))
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    string file = GetSettingsKey().GetValue(candidates[i]).ToString();
                    path = string.Format(PdfNamedAction.b("", 9), fontsFolder, file);
                    break;
                }
            }
        }

        // Only non-empty paths are cached, so a font that isn't found is searched for again on
        // each call.
        if (!fontPathCache.ContainsKey(key) && !string.IsNullOrEmpty(path))
        {
            fontPathCache.Add(key, path);
        }

        candidates.Clear();
        return path;
    }

    /// <summary>
    /// Matches the style exactly, so Regular or any style that adds Underline or Strikeout gets an
    /// empty suffix.
    /// </summary>
    private string GetStyleSuffix(FontStyle style)
    {
        string suffix = string.Empty;
        if (style == FontStyle.Bold)
        {
            suffix = PdfNamedAction.b("", 10);
        }
        else if (style == FontStyle.Italic)
        {
            suffix = PdfNamedAction.b("", 10);
        }
        else if (style == (FontStyle.Bold | FontStyle.Italic))
        {
            suffix = PdfNamedAction.b("", 10);
        }

        return suffix;
    }
}
