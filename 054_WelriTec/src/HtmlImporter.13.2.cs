/*
 * Turns the space-separated CSS-like values met during HTML import into document formatting: ruby
 * alignment, background colours and pictures, and border colour, width and style. LoadImages,
 * ApplyCellShading and ApplyRowShading split a style on single spaces and use IsColorName to pick
 * colour tokens. LoadImages also fetches url( tokens from the web, relative to baseUri, or from
 * disk. ParseBorder sorts each part into colour, width or style through IsLengthValue,
 * ParseBorderWidth and a style-name list. Shared state is baseUri, the lazily built
 * LookupTables.alignMap and IsItalicText, which ParseBorder uses as a scratch flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    /// <summary>
    /// Null or unknown text gives Center; the lookup is case-sensitive, so "center" also falls
    /// through to Center. Indices 4 to 6 all give Right, so "Line-ruby" maps to 6 and then to
    /// Right.
    /// </summary>
    private RubyAlign GetRubyAlign(string value)
    {
        if (value == null)
        {
            return RubyAlign.Center;
        }

        // The name-to-index map is built on the first call and then reused by every later call.
        if (LookupTables.alignMap == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add("Left", 0);
            dictionary.Add("Center", 1);
            dictionary.Add("Distribute-letter", 2);
            dictionary.Add("Distribute-space", 3);
            dictionary.Add("Right", 4);
            dictionary.Add("Cell-ruby", 5);
            dictionary.Add("Line-ruby", 6);
            LookupTables.alignMap = dictionary;
        }

        if (LookupTables.alignMap.TryGetValue(value, out int index))
        {
            switch (index)
            {
                case 0:
                    return RubyAlign.Left;
                case 1:
                    return RubyAlign.Center;
                case 2:
                    return RubyAlign.DistributeLetter;
                case 3:
                    return RubyAlign.DistributeSpace;
                case 4:
                case 5:
                case 6:
                    return RubyAlign.Right;
            }
        }

        return RubyAlign.Center;
    }

    private string ExtractInnerText(string value)
    {
        string result = string.Empty;
        // Removes every "url" substring, then returns the text from just after the first "(" up to
        // the last "(".
        value = value.Replace("url", string.Empty);
        int start = 0;
        int end = 0;
        start = value.IndexOf("(") + 1;
        end = value.LastIndexOf("(");
        result = value.Substring(start, end - start);
        return result;
    }

    private ElementContext LoadImages(ElementContext element, string style)
    {
        string[] tokens = style.Split(' ');
        // Tokens are handled independently, so the colour and picture setters may be called
        // several times for one style.
        foreach (string token in tokens)
        {
            if (IsColorName(token))
            {
                element.SetHighlightColor(ColorParser.ewr(token));
                continue;
            }

            if (!token.Contains("url("))
            {
                continue;
            }

            // Any failure while reading or decoding one image is swallowed, so the remaining
            // tokens are still processed.
            try
            {
                string imagePath = ExtractInnerText(token);
                if (Uri.IsWellFormedUriString(imagePath, UriKind.Absolute) || imagePath.StartsWith("www."))
                {
                    using (WebClient webClient = new WebClient())
                    {
                        Uri target;
                        if (Uri.TryCreate(imagePath, UriKind.Absolute, out target) && IsSameOriginAsBase(target))
                        {
                            webClient.Credentials = CredentialCache.DefaultCredentials;
                        }
                        webClient.Headers.Set("User-Agent", "user agent");
                        using (Stream stream = webClient.OpenRead(imagePath))
                        {
                            element.SetPicture(Image.FromStream(stream));
                        }
                    }
                }
                else if (baseUri != null)
                {
                    Uri address = new Uri(baseUri, imagePath);
                    using (WebClient webClient2 = new WebClient())
                    {
                        // Default Windows credentials go only to a host that matches baseUri.
                        if (IsSameOriginAsBase(address))
                        {
                            webClient2.Credentials = CredentialCache.DefaultCredentials;
                        }
                        webClient2.Headers.Set("User-Agent", "user agent");
                        using (Stream stream = webClient2.OpenRead(address))
                        {
                            element.SetPicture(Image.FromStream(stream));
                        }
                    }
                }
                else if (File.Exists(imagePath))
                {
                    element.SetPicture(Image.FromFile(imagePath));
                }
                else if (File.Exists(GetBaseDirectory() + "\\" + imagePath))
                {
                    element.SetPicture(Image.FromFile(GetBaseDirectory() + "\\" + imagePath));
                }
            }
            catch (Exception)
            {
            }
        }

        return element;
    }

    private bool IsSameOriginAsBase(Uri uri)
    {
        // False when baseUri is missing or the URI is relative. Otherwise scheme, host and port
        // are compared case-insensitively, while path and query are ignored.
        return baseUri != null && uri.IsAbsoluteUri
            && Uri.Compare(uri, baseUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0;
    }

    private bool IsColorName(string value)
    {
        value = value.Trim();
        // The first pattern accepts "#" followed by any non-space, or "rg" followed by any number
        // of "b" anywhere in the token. The second accepts one to three digits followed by "%", so
        // "50%" counts as a colour.
        Regex regex = new Regex("(#[\\S].*)|(rgb*)");
        Regex regex2 = new Regex("[0-9]{1,3}%");
        bool result = false;
        Color color = Color.FromName(value);
        if (color.IsKnownColor)
        {
            return true;
        }

        if (regex.Match(value).Success)
        {
            return true;
        }

        result = regex2.Match(value).Success;
        return result;
    }

    private CellFormat ApplyCellShading(CellFormat format, string style)
    {
        string[] tokens = style.Split(' ');
        // Each colour token overwrites BackColor, so the last one wins. Each one also sets the
        // highlight of the current element, which is created if needed.
        foreach (string token in tokens)
        {
            if (!IsColorName(token))
            {
                continue;
            }

            format.BackColor = ColorParser.ewr(token);
            GetOrCreateCurrentElement().SetHighlightColor(format.BackColor);
        }

        return format;
    }

    private RowFormat ApplyRowShading(RowFormat format, string style)
    {
        string[] tokens = style.Split(' ');
        // Same handling as for cells: the last colour token sets BackColor, and each one also
        // highlights the current element.
        foreach (string token in tokens)
        {
            if (!IsColorName(token))
            {
                continue;
            }

            format.BackColor = ColorParser.ewr(token);
            GetOrCreateCurrentElement().SetHighlightColor(format.BackColor);
        }

        return format;
    }

    private void ParseBorder(string value, ref Color color, ref float width, ref BorderStyle style)
    {
        string[] styleNames = new string[10]
        {
            "None", "Single", "Thick", "Double", "Hairline", "Dot", "DashLargeGap", "DotDash", "DotDotDash", "Inset"
        };
        // Each part updates only its own ref output, so the caller's values survive for any
        // category the string lacks.
        string[] parts = value.Split(' ');
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].StartsWith("#"))
            {
                // Short hex forms of up to six characters including "#", such as "#fff", go to
                // ColorParser. Longer forms read the first six digits as RGB, so "#ff8000" gives
                // 255, 128, 0, and any later characters are ignored.
                if (parts[i].Length <= 6)
                {
                    color = ColorParser.ewr(parts[i]);
                }
                else
                {
                    parts[i] = parts[i].Replace("#", string.Empty);
                    int red = int.Parse(parts[i].Substring(0, 2), NumberStyles.AllowHexSpecifier);
                    int green = int.Parse(parts[i].Substring(2, 2), NumberStyles.AllowHexSpecifier);
                    int blue = int.Parse(parts[i].Substring(4, 2), NumberStyles.AllowHexSpecifier);
                    color = Color.FromArgb(red, green, blue);
                }

                continue;
            }

            if (IsLengthValue(parts[i]))
            {
                width = ParseBorderWidth(parts[i]);
                continue;
            }

            // The match is exact and case-sensitive. IsItalicText holds the result only until it
            // is consumed below.
            foreach (string name in styleNames)
            {
                if (parts[i] == name)
                {
                    IsItalicText = true;
                    break;
                }
            }

            if (IsItalicText)
            {
                style = ParseBorderStyle(parts[i]);
                IsItalicText = false;
            }
            else
            {
                // A part that is neither hex, length nor a listed style name is handed to
                // ColorParser as a colour.
                color = ColorParser.ewr(parts[i]);
            }
        }
    }

    private bool IsLengthValue(string value)
    {
        if (value.EndsWith("px"))
        {
            return true;
        }

        if (value.EndsWith("em"))
        {
            return true;
        }

        if (value.EndsWith("pt"))
        {
            return true;
        }

        if (value.EndsWith("cm"))
        {
            return true;
        }

        if (value.EndsWith("%"))
        {
            return true;
        }

        if (value.EndsWith("mm"))
        {
            return true;
        }

        if (value == "thin")
        {
            return true;
        }

        if (value == "medium")
        {
            return true;
        }

        if (value == "thick")
        {
            return true;
        }

        // Bare numbers, parsed with the current culture, also count as lengths.
        if (float.TryParse(value, out var _))
        {
            return true;
        }

        return false;
    }

    internal float ParseBorderWidth(string value)
    {
        float result = 0f;
        // Unit suffixes all go through NormalizeMeasure. "mm" has no branch of its own and reaches
        // the final else, which does the same.
        if (value.EndsWith("px"))
        {
            result = Convert.ToSingle(NormalizeMeasure(value));
        }
        else if (value.EndsWith("em"))
        {
            result = Convert.ToSingle(NormalizeMeasure(value));
        }
        else if (value.EndsWith("pt"))
        {
            result = Convert.ToSingle(NormalizeMeasure(value));
        }
        else if (value.EndsWith("cm"))
        {
            result = Convert.ToSingle(NormalizeMeasure(value));
        }
        else if (value.EndsWith("%"))
        {
            result = Convert.ToSingle(NormalizeMeasure(value));
        }
        else if (value.EndsWith("thin"))
        {
            string[] parts = SplitNumericParts(value);
            if (parts[1] != null)
            {
                result = Convert.ToSingle(NormalizeMeasure(value));
            }
            else
            {
                result = 0.75f;
            }
        }
        else if (value == "medium")
        {
            result = 3f;
        }
        else if (value == "thick")
        {
            result = 4.5f;
        }
        else
        {
            result = Convert.ToSingle(NormalizeMeasure(value));
        }

        return result;
    }

    private string[] SplitNumericParts(string value)
    {
        // Digits go to parts[1] and every other character to parts[0], keeping their order. A slot
        // stays null when no character of its kind occurs. For example, "1.5px" gives ".px" and
        // "15".
        string[] parts = new string[2];
        foreach (char c in value)
        {
            if (char.IsDigit(c))
            {
                parts[1] += c;
            }
            else
            {
                parts[0] += c;
            }
        }

        return parts;
    }
}
