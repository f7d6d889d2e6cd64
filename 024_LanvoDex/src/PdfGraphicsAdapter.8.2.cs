/*
 * Draws simple line and cell patterns on a canvas, and resolves a font's file path by matching its
 * name plus a style suffix against named entries. ResolveFontKey caches non-empty paths under the
 * lowercased key. ResolveInstalledFontPath reads a LocalMachine registry key on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Microsoft.Win32;

using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
    /// <summary>
    /// measureBitmap is created once for the type, before any member of it is first used.
    /// </summary>
    static PdfGraphicsAdapter()
    {
        measureBitmap = new Bitmap(1, 1);
    }

    /// <summary>
    /// Draws the top, bottom and middle horizontals, a centre vertical in the upper half only, and
    /// side lines in the lower half only; for 100x60 the centre line runs from (50,0) to (50,30).
    /// </summary>
    private static void DrawGridFrame(PdfCanvas dlgGraphics, PdfPen dlgPen, SizeF dlgSize)
    {
        float num = dlgSize.Width / 2;
        float num2 = dlgSize.Height / 2;
        dlgGraphics.DrawLine(dlgPen, 0f, 0f, dlgSize.Width, 0f);
        dlgGraphics.DrawLine(dlgPen, 0f, dlgSize.Height, dlgSize.Width, dlgSize.Height);
        dlgGraphics.DrawLine(dlgPen, 0f, num2, dlgSize.Width, num2);
        dlgGraphics.DrawLine(dlgPen, num, 0f, num, num2);
        dlgGraphics.DrawLine(dlgPen, 0f, num2, 0f, dlgSize.Height);
        dlgGraphics.DrawLine(dlgPen, dlgSize.Width, num2, dlgSize.Width, dlgSize.Height);
    }

    private static void DrawCellPattern(PdfCanvas dlgGraphics, PdfPen dlgPen, SizeF dlgSize, int dblStep)
    {
        // Integer truncation drops partial cells at the right and bottom: width 25 with step 10
        // gives two columns.
        int num = (int)(dlgSize.Width / dblStep);
        int num2 = (int)(dlgSize.Height / dblStep);
        PdfSolidBrush brush = new PdfSolidBrush(dlgPen.Color);
        for (int i = 0; i < num2; i++)
        {
            float y = i * dblStep;
            for (int j = 0; j < num; j++)
            {
                float x = j * dblStep;
                dlgGraphics.DrawRectangle(brush, x, y, dblStep, dblStep);
            }
        }
    }

    /// <summary>
    /// Returns the formatted path for the first value name that contains the name-plus-style string
    /// and copies that value into strKey; with no match it returns empty and leaves strKey
    /// unchanged.
    /// </summary>
    private string ResolveInstalledFontPath(Font dlgFont, ref string strKey)
    {
        RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(WordReplyEditor7.Resource.REString50, false);
        string[] valueNames = registryKey.GetValueNames();
        string environmentVariable = Environment.GetEnvironmentVariable(WordReplyEditor7.Resource.RESt, EnvironmentVariableTarget.Process);
        String exceptMessage = "";
        string b = string.Format(CultureInfo.InvariantCulture, WordReplyEditor7.Resource.REStr31, dlgFont.Name, StyleSuffix(dlgFont.Style));
        int i = 0;
        int arrCount = valueNames.Length;
        while (i < arrCount)
        {
            if (!valueNames[i].Contains(b))
            {
                i++;
                continue;
            }
            exceptMessage = registryKey.GetValue(valueNames[i]).ToString();
            strKey = exceptMessage;
            return string.Format(CultureInfo.InvariantCulture, WordReplyEditor7.Resource.RESt, environmentVariable, exceptMessage);
        }
        return string.Empty;
    }

    private string ResolveFontKey(Font dlgFont)
    {
        // The name and key are lowercased and trimmed, but entries are compared as returned with
        // case-sensitive Contains.
        string name = dlgFont.Name.ToLower().Trim();
        string text = string.Format(CultureInfo.InvariantCulture, WordReplyEditor7.Resource.REStr31, dlgFont.Name, StyleSuffix(dlgFont.Style)).ToLower().Trim();
        if (fontCache.ContainsKey(text))
        {
            return (string)fontCache[text];
        }
        string str = string.Empty;
        List<string> list = new List<string>();
        string environmentVariable = Environment.GetEnvironmentVariable(WordReplyEditor7.Resource.RESt, EnvironmentVariableTarget.Process);
        int count = wdt().Length;
        // An entry containing the full key ends the scan at once; entries that only contain the
        // bare name are kept, in order, as fallbacks.
        for (int i = 0; i < count; i++)
        {
            string entry = wdt()[i];
            if (entry.Contains(text))
            {
                string fileName = wds().GetValue(entry).ToString();
                str = string.Format(CultureInfo.InvariantCulture, WordReplyEditor7.Resource.RESt, environmentVariable, fileName);
                break;
            }
            if (entry.Contains(name))
            {
                list.Add(entry);
            }
        }
        // Fallback: for each candidate, takes the text before its first '(', splits it on '&' and
        // accepts the first candidate with a part starting with the name; e.g. "x&y (z)" with name
        // "y" gives parts "x" and "y" and matches.
        if (string.IsNullOrEmpty(str) && list.Count > 0)
        {
            int k = 0;
            int listCount = list.Count;
            while (k < listCount)
            {
                bool flag = false;
                string candidate = list[k];
                string[] array = candidate.Substring(0, candidate.IndexOf('(')).Trim().Split(new char[]
                {
                    '&'
                });
                for (int j = 0; j < array.Length; j++)
                {
                    string text4 = array[j];
                    if (text4.StartsWith(name))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    string text5 = wds().GetValue(list[k]).ToString();
                    str = string.Format(CultureInfo.InvariantCulture, WordReplyEditor7.Resource.RESt, environmentVariable, text5);
                    break;
                }
                k++;
            }
        }
        // Only non-empty results are cached, so a failed lookup runs again on every call.
        if (!fontCache.ContainsKey(text) && !string.IsNullOrEmpty(str))
        {
            fontCache.Add(text, str);
        }
        list.Clear();
        list = null;
        return str;
    }

    /// <summary>
    /// Only Bold, Italic or exactly Bold|Italic get a suffix; Regular, or a combination such as
    /// Bold|Underline, gives an empty one.
    /// </summary>
    private string StyleSuffix(FontStyle dlgStyle)
    {
        switch (dlgStyle)
        {
            case FontStyle.Bold
            :
            {
                string str = WordReplyEditor7.Resource.RERS3;
                return str;
            }
            case FontStyle.Italic
            :
            {
                string str2 = WordReplyEditor7.Resource.RERS4;
                return str2;
            }
            case (FontStyle.Bold | FontStyle.Italic)
            :
            {
                string str3 = WordReplyEditor7.Resource.RERS5;
                return str3;
            }
            default
            :
            {
                string str4 = string.Empty;
                return str4;
            }
        }
    }
}
