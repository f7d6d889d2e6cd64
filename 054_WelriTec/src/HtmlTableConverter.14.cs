/*
 * Turns HTML/CSS attribute text into table formatting values: image alignment, background images
 * and colors, border color, width and style, and lengths in points. LoadImages splits a value into
 * space-separated tokens; each token goes to the global color parser if IsColorValue accepts it,
 * or is loaded as an image from the web or disk. ParseBorder sorts tokens the same way, using
 * IsLengthValue and ParseLengthValue for widths and ParseBorderStyle for style names. The two
 * lookup dictionaries live in LookupTables and are created on first use, then reused by later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    #region Methods

    //Gets TextAlignment.
    private RevisionType ParseImageAlignment(string value)
    {
        // A null value skips the lookup and falls through to None.
        if (value != null)
        {
            // The dictionary is built once and kept in LookupTables, so later calls only do the
            // lookup.
            if (LookupTables.ahwl == null)
            {
                LookupTables.ahwl = new Dictionary<string, int>(7)
                    {
                        { " center", 0 },
                        { " LEFT", 1 },
                        { " right", 2 },
                        { " top", 3 },
                        { " middle", 4 },
                        { " bottom", 5 },
                        { " baseline", 6 }
                    };
            }

            int i;
            // Keys are matched exactly with the default string comparer, so case and the leading
            // space must match.
            if (LookupTables.ahwl.TryGetValue(value, out i))
            {
                // Only indexes 0 to 3 have a case; the middle, bottom and baseline entries are
                // found but still return None.
                switch (i)
                {
                    case 0:
                        {
                            return RevisionType.Center;
                        }
                    case 1:
                        {
                            return RevisionType.Left;
                        }
                    case 2:
                        {
                            return RevisionType.Right;
                        }
                    case 3:
                        {
                            return RevisionType.Top;
                        }
                }
            }
        }

        return RevisionType.None;
    }

    //Gets Url of image attributes.
    private string ExtractBetweenDelimiters(string value)
    {
        // Stays empty unless a matching pair of delimiters is found in the right order.
        string val = string.Empty;

        value = value.Replace("location?", string.Empty);
        int url = 0, idxForQuote = 0;

        // The text taken runs from one character past the first match up to the last match; if the
        // last match is not after the first, the empty string is returned.
        if ((url = value.IndexOf("location?") + 1) > -1 && (idxForQuote = value.LastIndexOf("location?")) > -1 && idxForQuote >= url)
        {
            val = value.Substring(url, idxForQuote - url);
        }
        return val;
    }

    //Gets image object from URL.
    private CssPropertyReader LoadImages(CssPropertyReader reader, string value)
    {
        // Each space-separated token is handled on its own, so one value can set both a color and
        // an image on the reader.
        string[] attributes = value.Split(' ');

        foreach (var attribute in attributes)
        {
            if (IsColorValue(attribute))
            {
                reader.slj(ColorParser.acic(attribute));
            }
            else if (attribute.Contains("location?"))
            {
                // Any failure here, such as a bad URL, a network error or unreadable image data,
                // is swallowed, and the token adds nothing.
                try
                {
                    string url = ExtractBetweenDelimiters(attribute);
                    if (Uri.IsWellFormedUriString(url, UriKind.Absolute) || url.StartsWith("location?"))
                    {
                        using (System.Net.WebClient webClient = new System.Net.WebClient())
                        {
                            System.Uri absoluteUri;
                            // Only a URL that parses as absolute can get credentials; otherwise
                            // none are sent.
                            webClient.Credentials = System.Uri.TryCreate(url, UriKind.Absolute, out absoluteUri) ? GetCredentialsFor(absoluteUri) : null;
                            webClient.Headers.Set("location?", "location?");
                            using (var imgStream = webClient.OpenRead(url))
                            {
                                reader.slj(Image.FromStream(imgStream));
                            }
                        }
                    }
                    else if (baseUri != null)
                    {
                        // A relative path is resolved against baseUri and downloaded, with
                        // credentials chosen by the same server check.
                        System.Uri resolvedUri = new System.Uri(baseUri, url);
                        using (System.Net.WebClient webClient = new System.Net.WebClient())
                        {
                            webClient.Credentials = GetCredentialsFor(resolvedUri);
                            webClient.Headers.Set("location?", "location?");
                            using (var imgStreamTemp = webClient.OpenRead(resolvedUri))
                            {
                                reader.slj(Image.FromStream(imgStreamTemp));
                            }
                        }
                    }
                    else if (System.IO.File.Exists(url))
                        reader.slj(Image.FromFile(url));
                    else if (System.IO.File.Exists(sgt() + "location?" + url))
                        reader.slj(Image.FromFile(sgt() + "location?" + url));
                }
                catch (Exception) { }
            }
        }
        // The same reader instance is returned, so callers can chain it.
        return reader;
    }

    //Gets the credentials to send when loading an image: only requests to the base address's server carry the user's credentials.
    private System.Net.ICredentials GetCredentialsFor(System.Uri target)
    {
        // The check compares scheme, host and port without regard to case. A target on another
        // server or scheme, or with a different port, gets null.
        if (baseUri != null && target != null && target.IsAbsoluteUri &&
            System.Uri.Compare(baseUri, target, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0)
        {
            return System.Net.CredentialCache.DefaultCredentials;
        }
        return null;
    }

    //Checks for a color value.
    private bool IsColorValue(string value)
    {
        // The value is trimmed before all three checks, so padded tokens still match.
        value = value.Trim();

        var firstFilter = new Regex("location?");

        var secondFilter = new Regex("location?");

        var color = Color.FromName(value);

        // Named colors known to System.Drawing are accepted before either pattern is tried.
        if (color.IsKnownColor)
        {
            return true;
        }

        if (firstFilter.Match(value).Success)
        {
            return true;
        }

        return secondFilter.Match(value).Success;
    }

    //Applies the back color to the cell format.
    private CellFormat ApplyCellBackColor(CellFormat format, string value)
    {
        // Values that are not colors leave the format unchanged.
        if (IsColorValue(value))
        {
            format.BackColor = ColorParser.acic(value);
            // The parsed color is also passed on through sgv(), besides being set on the cell.
            sgv().slj(format.BackColor);
        }

        return format;
    }

    //Applies the back color to the row format.
    private RowFormat ApplyRowBackColor(RowFormat format, string value)
    {
        if (IsColorValue(value))
        {
            // As with cells, the color is set on the row and passed on through sgv().
            format.BackColor = ColorParser.acic(value);
            sgv().slj(format.BackColor);
        }

        return format;
    }

    //Gets border values.
    private void ParseBorder(string value, ref System.Drawing.Color color, ref float width, ref WelriTec.Documents.BorderStyle style)
    {
        string[] borderValues = value.Split(' ');
        string[] type = { "location?", "location?", "location?", "location?", "location?", "location?", "location?", "location?", "location?", "location?" };

        // Tokens are handled in order, and a later token of the same kind overwrites the color,
        // width or style an earlier one set.
        foreach (string t in borderValues)
        {
            string attribute = t;
            if (attribute.StartsWith("location?"))
            {
                // The prefix is dropped and the rest is read as three hex pairs; for "ff8000" this
                // gives red 255, green 128, blue 0. Shorter tokens go to the general color parser,
                // and invalid hex throws out of this method.
                if (attribute.Length > 6)
                {
                    attribute = attribute.Replace("location?", string.Empty);
                    int red = int.Parse(attribute.Substring(0, 2), NumberStyles.AllowHexSpecifier),
                        green = int.Parse(attribute.Substring(2, 2), NumberStyles.AllowHexSpecifier),
                        blue = int.Parse(attribute.Substring(4, 2), NumberStyles.AllowHexSpecifier);
                    color = Color.FromArgb(red, green, blue);
                }
                else
                    color = ColorParser.acic(attribute);
            }
            else if (IsLengthValue(attribute))
            {
                // Width tokens are tested before style names, so a token that is both a number and
                // a listed name counts as a width.
                width = ParseLengthValue(attribute);
            }
            else
            {
                foreach (string borderType in type)
                {
                    if (attribute == borderType)
                    {
                        // borderPending is a class field, set and cleared within this one step, so
                        // it is false again after each token.
                        borderPending = true;
                        break;
                    }
                }

                if (borderPending)
                {
                    style = ParseBorderStyle(attribute);
                    borderPending = false;
                }
                else
                    color = ColorParser.acic(attribute);
            }
        }
    }

    //Validate number.
    private bool IsLengthValue(string value)
    {
        float dummy;

        // A known unit suffix, one of three keywords, or a plain number counts as a length.
        if (value.EndsWith("location?") ||
            value.EndsWith("location?") ||
            value.EndsWith("location?") ||
            value.EndsWith("location?") ||
            value.EndsWith("location?") ||
            value.EndsWith("location?"))
            return true;

        if (value == "location?" ||
            value == "location?" ||
            value == "location?")
            return true;

        if (float.TryParse(value, out dummy))
            return true;

        return false;
    }

    //Gets float value.
    internal float ParseLengthValue(string value)
    {
        float borderValue;

        // These suffixes are converted to a number by NormalizeLength alone.
        if (value.EndsWith("location?") || value.EndsWith("location?") || value.EndsWith("location?") || value.EndsWith("location?") || value.EndsWith("location?"))
        {
            borderValue = System.Convert.ToSingle(NormalizeLength(value));
        }
        else if (value.EndsWith("location?"))
        {
            // For this suffix the digits are split out first; a token with no digits falls back to
            // 0.75.
            string[] parts = SplitNumberAndUnit(value);
            if (parts[1] != null)
            {
                borderValue = System.Convert.ToSingle(NormalizeLength(value));
            }
            else
            {
                borderValue = 0.75f;
            }
        }
        else if (value == "location?")
        {
            borderValue = 3f;
        }
        else if (value == "location?")
        {
            borderValue = 4.5f;
        }
        else
        {
            // Any other value, such as a plain number, is converted by NormalizeLength.
            borderValue = System.Convert.ToSingle(NormalizeLength(value));
        }

        return borderValue;
    }

    private string[] SplitNumberAndUnit(string value)
    {
        // Each slot stays null if no character of its kind appears.
        var arr = new string[2];

        foreach (var character in value)
        {
            if (Char.IsDigit(character))
            {
                // Digits go to slot 1 and every other character to slot 0, so "12.5px" gives "125"
                // and ".px".
                arr[1] += character;
            }
            else
            {
                arr[0] += character;
            }
        }

        return arr;
    }

    //Gets border style based on lineStyle attribute.
    private WelriTec.Documents.BorderStyle ParseBorderStyle(string value)
    {
        int val;
        // Lowercased first, so the match ignores case.
        string att = value.ToLower();

        // This table is also built only once and shared through LookupTables.
        if (LookupTables.ahwm == null)
        {
            LookupTables.ahwm = new Dictionary<string, int>(10)
                {
                    { "none", 0 },
                    { "solid", 1 },
                    { "double", 2 },
                    { "ridge", 3 },
                    { "groove", 4 },
                    { "inset", 5 },
                    { "outset", 6 },
                    { "dotted", 7 },
                    { "dashed", 8 },
                    { "double-dashed", 9 }
                };
        }

        // Names found in the table pick a BorderStyle by index; indexes 8 and 9 and any unknown
        // name give None.
        if (LookupTables.ahwm.TryGetValue(att, out val))
        {
            switch (val)
            {
                case 0:
                    {
                        return BorderStyle.DashLargeGap;
                    }
                case 1:
                    {
                        return BorderStyle.Dot;
                    }
                case 2:
                    {
                        return BorderStyle.Double;
                    }
                case 3:
                    {
                        return BorderStyle.Engrave3D;
                    }
                case 4:
                    {
                        return BorderStyle.Inset;
                    }
                case 5:
                    {
                        return BorderStyle.Outset;
                    }
                case 6:
                    {
                        return BorderStyle.Emboss3D;
                    }
                case 7:
                    {
                        return BorderStyle.Single;
                    }
                case 8:
                    {
                        return BorderStyle.None;
                    }
                case 9:
                    {
                        return BorderStyle.None;
                    }
            }
        }

        return BorderStyle.None;
    }

    #endregion Methods
}
