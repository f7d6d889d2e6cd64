/*
 * Resolves a System.Drawing.Font to a font file path. It searches the value names of a
 * LocalMachine registry key for the font name combined with a style suffix from GetStyleSuffix,
 * then joins a directory taken from an environment variable with the file name stored in the
 * matching value. GetFontCacheKey adds a fallback match on the bare name and stores non-empty
 * results in this.cache, so repeated requests skip the registry. The static constructor creates
 * one shared 1×1 Bitmap, and two static helpers draw line and grid patterns on a PdfCanvas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using LanvoDex.Actions;

internal partial class FontResolver3 : IDisposable
{

    #region Constructors and Destructor
    
    /// <summary>
    /// Runs once before the type is first used, so every instance shares this bitmap.
    /// </summary>
    static FontResolver3()
    {
        sharedBitmap = new Bitmap(1, 1);
    }
    
    #endregion

    #region Methods (static)

    /// <summary>
    /// Draws the top, bottom and middle horizontals across the full width, a vertical at half width
    /// in the upper half only, and the side edges in the lower half only; for a 100×40 size the
    /// vertical runs from (50,0) to (50,20).
    /// </summary>
    private static void DrawCellBorders(LanvoDex.Graphics.PdfCanvas canvas, LanvoDex.Graphics.PdfPen pen, SizeF size)
    {
        float num = size.Width / 2f;
        float num2 = size.Height / 2f;
        canvas.DrawLine(pen, 0f, 0f, size.Width, 0f);
        canvas.DrawLine(pen, 0f, size.Height, size.Width, size.Height);
        canvas.DrawLine(pen, 0f, num2, size.Width, num2);
        canvas.DrawLine(pen, num, 0f, num, num2);
        canvas.DrawLine(pen, 0f, num2, 0f, size.Height);
        canvas.DrawLine(pen, size.Width, num2, size.Width, size.Height);
    }

    /// <summary>
    /// Fills each whole cell of the grid with a brush in the pen's color; counts are truncated, so
    /// width 25 with cellSize 10 gives two columns and leaves the last 5 units empty.
    /// </summary>
    private static void DrawCheckerboard(LanvoDex.Graphics.PdfCanvas canvas, LanvoDex.Graphics.PdfPen pen, SizeF size, int cellSize)
    {
        int num = (int)(size.Width / cellSize);
        int num2 = (int)(size.Height / cellSize);
        LanvoDex.Graphics.PdfSolidBrush brush = new LanvoDex.Graphics.PdfSolidBrush(pen.Color);
        for (int i = 0; i < num2; i++)
        {
            float y = i * cellSize;
            for (int j = 0; j < num; j++)
            {
                float x = j * cellSize;
                canvas.DrawRectangle(brush, x, y, cellSize, cellSize);
            }
        }
    }

    #endregion

    #region Methods (instance)

    /// <summary>
    /// Returns the path for the first value name containing the name-and-style text and writes the
    /// stored file name to fileName; with no match it returns an empty string and fileName keeps
    /// its value.
    /// </summary>
    private string LookupFontFile(Font font, ref string fileName)
    {
        string PdfFontsPath = PdfNamedAction.b("ێُ\u07fd؝\u06d2ѫጜ\uab9d홞\ue69d𥚉𭛳龯㇐\u337bㆯ\ue6f9䃷㔶", 5);
        RegistryKey OpenSubKey = Registry.LocalMachine.OpenSubKey(PdfFontsPath, false);
        string[] VN = OpenSubKey.GetValueNames();
        string text = Environment.GetEnvironmentVariable(PdfNamedAction.b("\u06ff\u07d8\u085e\u0860", 5));
        string ret = "";
        string text3 = string.Format(PdfNamedAction.b("{0} ({1})", 5), font.Name, this.GetStyleSuffix(font.Style));
        for (int i = 0; i < VN.Length; i++)
        {
            if (!VN[i].Contains(text3))
            {
                continue;
            }
            ret = OpenSubKey.GetValue(VN[i]).ToString();
            fileName = ret;
            return string.Format(PdfNamedAction.b("{0}\\Fonts\\{1}", 5), text, ret);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns a resolved path rather than a key: an exact name-and-style match wins, otherwise the
    /// fallback below picks among names containing the font name; the search text is lowercased and
    /// Contains compares exactly, so only value names holding that lowercase text match.
    /// </summary>
    private string GetFontCacheKey(Font font)
    {
        string fontName = font.Name.ToLower().Trim();
        string text3 = string.Format(PdfNamedAction.b("{0} ({1})", 12), font.Name, this.GetStyleSuffix(font.Style)).ToLower().Trim();
        if (this.cache.ContainsKey(text3))
        {
            return (string)this.cache[text3];
        }
        string str = string.Empty;
        List<string> wn = new List<string>();
        string text = Environment.GetEnvironmentVariable(PdfNamedAction.b("\u06ff\u07d8\u085e\u0860", 12));
        int length = this.ListRegistryValueNames().Length;
        for (int num = 0; num < length; num++)
        {
            string valueName = this.ListRegistryValueNames()[num];
            if (valueName.Contains(text3))
            {
                string text4 = this.OpenLocalMachineKey().GetValue(valueName).ToString();
                str = string.Format(PdfNamedAction.b("{0}fiR{1}bw", 12), text, text4);
                break;
            }
            if (valueName.Contains(fontName))
            {
                wn.Add(valueName);
            }
        }
        if (string.IsNullOrEmpty(str) && wn.Count > 0)
        {
            int count = wn.Count;
            for (int i = 0; i < count; i++)
            {
                bool found = false;
                string entry = wn[i];
                int bracket = entry.IndexOf('(');
                // Takes the part before '(' and splits it on '&'; for entry "abc & abcd (x)" and
                // font name "abcd" the segments are "abc" and "abcd", and only the second starts
                // with "abcd".
                string[] names = (bracket >= 0 ? entry.Substring(0, bracket) : entry).Trim().Split(new char[] { '&' });
                for (int j = 0; j < names.Length; j++)
                {
                    if (names[j].Trim().StartsWith(fontName))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    string text5 = this.OpenLocalMachineKey().GetValue(wn[i]).ToString();
                    str = string.Format(PdfNamedAction.b("{0}fiR{1}bw", 12), text, text5);
                    break;
                }
            }
        }
        // Only non-empty results are cached, so a failed lookup searches the registry again on the
        // next call.
        if (!this.cache.ContainsKey(text3) && !string.IsNullOrEmpty(str))
        {
            this.cache.Add(text3, str);
        }
        wn.Clear();
        wn = null;
        return str;
    }

    /// <summary>
    /// Bold and Italic return from the switch; Bold|Italic matches no single case and is handled by
    /// the if, while Regular or any combination including other flags such as Underline returns an
    /// empty string.
    /// </summary>
    private string GetStyleSuffix(FontStyle style)
    {
        string str = string.Empty;
        switch (style)
        {
            case FontStyle.Bold:
                {
                    return PdfNamedAction.b(" \u06d0\u06e7\u06d0", 3);
                }
            case FontStyle.Italic:
                {
                    return PdfNamedAction.b("\u06fe\u06e7", 3);
                }
        }
        if (style == (FontStyle.Italic | FontStyle.Bold))
        {
            str = PdfNamedAction.b("\u06cb\u06de\u06dd\u06d8 \u06d0\u06e7\u06d0", 3);
        }
        return str;
    }
    #endregion
}
