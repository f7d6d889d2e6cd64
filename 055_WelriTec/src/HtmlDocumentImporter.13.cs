/*
 * Imports HTML and CSS style values into document formatting, turning ruby alignment names, border
 * shorthands, lengths, colours and background image references into the library's enum, colour,
 * size and picture values. Style strings are split on spaces and each token is classified by the
 * helpers here, such as IsColorValue and IsDimensionValue, before ColorParser, ParseSizeValue or
 * ParseBorderStyle converts it. The shading methods write their colour both to the format passed
 * in and to the state returned by GetOrCreateState, so later content sees the same background.
 * ParseBorder uses the IsBorderPending field as a per-token flag, which it sets and then clears
 * within the same iteration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter
{
    /// <summary>
    /// Name lookup is case-sensitive, and a null or unlisted name yields Center; the name table is
    /// built lazily on first use and then cached in LookupTables.
    /// </summary>
    private RubyAlign ParseRubyAlign(string value)
    {
        if (value == null)
        {
            return RubyAlign.Center;
        }
        if (LookupTables.RubyAlignNames == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add("Left", 0);
            dictionary.Add("Right", 1);
            dictionary.Add("DistributeSpace", 2);
            dictionary.Add("DistributeJustify", 3);
            dictionary.Add("DistributeLetter", 4);
            dictionary.Add("Center", 5);
            dictionary.Add("Distribute", 6);
            LookupTables.RubyAlignNames = dictionary;
        }
        int index;
        if (!LookupTables.RubyAlignNames.TryGetValue(value, out index))
        {
            return RubyAlign.Center;
        }
        switch (index)
        {
            case 0:
                return RubyAlign.Left;

            case 1:
                return RubyAlign.Right;

            case 2:
                return RubyAlign.DistributeSpace;

            case 3:
                return RubyAlign.DistributeLetter;

            default:
                return RubyAlign.Center;
        }
    }


    /// <summary>
    /// Removes every "/image", then returns the text after the first character of the first "image"
    /// and before the last "image"; if "image" is absent, Substring gets a negative length and
    /// throws, which LoadImages catches.
    /// </summary>
    private string ExtractQuoted(string value)
    {
        string str = string.Empty;
        value = value.Replace("/image", string.Empty);
        int index = 0;
        int num3 = 0;
        index = value.IndexOf("image") + 1;
        num3 = value.LastIndexOf("image");
        str = value.Substring(index, num3 - index);
        return str;
    }


    /// <summary>
    /// Each space-separated token is handled on its own, so a later colour or image token
    /// overwrites one set earlier in the same style string.
    /// </summary>
    private HtmlDocumentImporter.ElementState LoadImages(HtmlDocumentImporter.ElementState state, string style)
    {
        string[] parts = style.Split(new char[] { ' ' });
        for (int id = 0; id < parts.Length; id++)
        {
            string b = parts[id];
            if (this.IsColorValue(b))
            {
                state.BackColor = ColorParser.Parse(b);
                continue;
            }
            if (!b.Contains("src"))
            {
                continue;
            }
            // Any failure while fetching or decoding an image is swallowed, leaving Picture as it
            // was and moving on to the next token.
            try
            {
                string c = this.ExtractQuoted(b);
                if (Uri.IsWellFormedUriString(c, UriKind.Absolute) || c.StartsWith("file://"))
                {
                    using (WebClient d = new WebClient())
                    {
                        Uri target;
                        // Default Windows credentials are sent only when the image URL has the
                        // same scheme and server as BaseUri, compared case-insensitively.
                        if (this.BaseUri != null && Uri.TryCreate(c, UriKind.Absolute, out target)
                            && Uri.Compare(target, this.BaseUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            d.Credentials = CredentialCache.DefaultCredentials;
                        }
                        d.Headers.Set("User-Agent", "Mozilla/5.0");
                        using (Stream p = d.OpenRead(c))
                        {
                            state.Picture = Image.FromStream(p);
                        }
                    }
                }
                else if (this.BaseUri != null)
                {
                    // A relative reference is resolved against BaseUri, so with a base URI set,
                    // the local file branches below are never reached.
                    Uri s = new Uri(this.BaseUri, c);
                    using (WebClient client = new WebClient())
                    {
                        if (Uri.Compare(s, this.BaseUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            client.Credentials = CredentialCache.DefaultCredentials;
                        }
                        client.Headers.Set("User-Agent", "Mozilla/5.0");
                        using (Stream stream = client.OpenRead(s))
                        {
                            state.Picture = Image.FromStream(stream);
                        }
                    }
                }
                else if (File.Exists(c))
                {
                    state.Picture = Image.FromFile(c);
                }
                else if (File.Exists(this.GetBaseDirectory() + "\\" + c))
                {
                    state.Picture = Image.FromFile(this.GetBaseDirectory() + "\\" + c);
                }
            }
            catch (Exception)
            {
            }
        }
        return state;
    }


    /// <summary>
    /// Accepts a known colour name, or rgb(r,g,b) with or without spaces around the numbers; hex
    /// forms such as "#FF0000" are not matched here.
    /// </summary>
    private bool IsColorValue(string value)
    {
        value = value.Trim();
        Regex regex = new Regex(@"^rgb\(\d+,\d+,\d+\)$");
        Regex regex2 = new Regex(@"^rgb\( *(\d+) *, *(\d+) *, *(\d+) *\)$");
        if (Color.FromName(value).IsKnownColor)
        {
            return true;
        }
        if (regex.Match(value).Success)
        {
            return true;
        }
        return regex2.Match(value).Success;
    }


    /// <summary>
    /// Every colour token in the style is applied in turn, so the last one wins.
    /// </summary>
    private CellFormat ApplyCellShading(CellFormat format, string style)
    {
        string[] parts = style.Split(new char[] { ' ' });
        for (int i = 0; i < parts.Length; i++)
        {
            string b = parts[i];
            if (this.IsColorValue(b))
            {
                format.BackColor = ColorParser.Parse(b);
                this.GetOrCreateState().BackColor = format.BackColor;
            }
        }
        return format;
    }


    private RowFormat ApplyRowShading(RowFormat format, string style)
    {
        string[] parts = style.Split(new char[] { ' ' });
        for (int i = 0; i < parts.Length; i++)
        {
            string b = parts[i];
            if (this.IsColorValue(b))
            {
                format.BackColor = ColorParser.Parse(b);
                this.GetOrCreateState().BackColor = format.BackColor;
            }
        }
        return format;
    }


    /// <summary>
    /// Each token is checked in order: a "#" colour, then a dimension, then a style name, and
    /// anything else is passed to ColorParser. For example, "Single 2pt #FF0000" sets the style
    /// from "Single", the width from "2pt", and the colour to 255,0,0.
    /// </summary>
    private void ParseBorder(string value, ref Color color, ref float width, ref BorderStyle borderStyle)
    {
        string[] styleNames = new string[] { "None", "Single", "Thick", "Double", "Hairline", "Dot", "DashSmallGap", "DashDotStroked", "Dashed", "Dotted" };
        string[] b = value.Split(new char[] { ' ' });
        for (int s = 0; s < b.Length; s++)
        {
            if (b[s].StartsWith("#"))
            {
                // Hex strings of at least six digits are read as RR GG BB pairs, and any digits
                // past the sixth are ignored; shorter forms go to ColorParser.
                if (b[s].Length > 6)
                {
                    b[s] = b[s].Replace("#", string.Empty);
                    int red = int.Parse(b[s].Substring(0, 2), NumberStyles.AllowHexSpecifier);
                    int green = int.Parse(b[s].Substring(2, 2), NumberStyles.AllowHexSpecifier);
                    int blue = int.Parse(b[s].Substring(4, 2), NumberStyles.AllowHexSpecifier);
                    color = Color.FromArgb(red, green, blue);
                }
                else
                {
                    color = ColorParser.Parse(b[s]);
                }
                continue;
            }
            // Because IsDimensionValue accepts any number, a bare "0" or "1" is taken as a width
            // rather than a colour.
            if (this.IsDimensionValue(b[s]))
            {
                width = this.ParseSizeValue(b[s]);
                continue;
            }
            foreach (string name in styleNames)
            {
                if (b[s] == name)
                {
                    this.IsBorderPending = true;
                    break;
                }
            }
            if (this.IsBorderPending)
            {
                borderStyle = this.ParseBorderStyle(b[s]);
                this.IsBorderPending = false;
            }
            else
            {
                color = ColorParser.Parse(b[s]);
            }
        }
    }


    /// <summary>
    /// Besides the unit suffixes and the CSS keywords, any string that float.TryParse accepts under
    /// the current culture counts as a dimension.
    /// </summary>
    private bool IsDimensionValue(string value)
    {
        if (value.EndsWith("pt") || value.EndsWith("px") || value.EndsWith("cm") || value.EndsWith("mm") || value.EndsWith("in") || value.EndsWith("em"))
        {
            return true;
        }
        if (value == "thin" || value == "medium" || value == "thick")
        {
            return true;
        }
        float num;
        return float.TryParse(value, out num);
    }


    /// <summary>
    /// The keywords map to fixed point widths: thin 0.75, medium 3 and thick 4.5. Unit values and
    /// anything unrecognised go to ConvertLength, including "em" values, which skip the first
    /// branch.
    /// </summary>
    internal float ParseSizeValue(string value)
    {
        if (value.EndsWith("pt") || value.EndsWith("px") || value.EndsWith("cm") || value.EndsWith("mm") || value.EndsWith("in"))
        {
            return Convert.ToSingle(this.ConvertLength(value));
        }
        if (value.EndsWith("thin"))
        {
            // A value such as "2thin" contains digits, so it is passed to ConvertLength, while a
            // plain "thin" has a null digit part and yields 0.75.
            string[] b = this.SplitDigitGroups(value);
            if (b[1] != null)
            {
                return Convert.ToSingle(this.ConvertLength(value));
            }
            return 0.75f;
        }
        if (value == "medium")
        {
            return 3f;
        }
        if (value == "thick")
        {
            return 4.5f;
        }
        return Convert.ToSingle(this.ConvertLength(value));
    }


    /// <summary>
    /// Separates characters into non-digits in slot 0 and digits in slot 1, keeping their order; a
    /// slot stays null if it gets no characters, so "2thin" gives ["thin", "2"].
    /// </summary>
    private string[] SplitDigitGroups(string value)
    {
        string[] a = new string[2];
        for (int c = 0; c < value.Length; c++)
        {
            char ch = value[c];
            if (!char.IsDigit(ch))
            {
                a[0] = a[0] + ch;
            }
            else
            {
                a[1] = a[1] + ch;
            }
        }
        return a;
    }
}
