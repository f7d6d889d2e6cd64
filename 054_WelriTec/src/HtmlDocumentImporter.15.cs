/*
 * Turns style values from imported HTML into formatting: a load mode becomes a field kind, and
 * space-separated tokens become cell or row background colors, background images, and border
 * color, width and style. LoadImage walks its tokens, sets color tokens directly, and loads image
 * tokens from the web, from a path resolved against baseUri, or from a local file. Network
 * credentials are attached only when IsSameOriginAsBase matches the target to baseUri. ParseBorder
 * relies on IsMeasurement, ParseBorderWidth and SplitNumberAndUnit to sort each token into color,
 * width or style.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;


using WelriTec.Formatting;

using WelriTec.Tables;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    #region Methods

    /// <summary>
    /// Maps a mode string onto a field kind; any value other than the four listed constants yields
    /// FieldKind2.None.
    /// </summary>
    private FieldKind2 ResolveLoadMode(string mode)
    {
        switch (mode)
        {
            case LookupTables.ahxh:
                return FieldKind2.Text;

            case LookupTables.ahxx:
                return FieldKind2.Masked;

            case LookupTables.ahxi:
                return FieldKind2.Toggle;

            case LookupTables.ahxp:
                return FieldKind2.Option;

            case LookupTables.ahxb:
                return FieldKind2.None;
        }

        return FieldKind2.None;
    }

    /// <summary>
    /// Extracts the part of the url value between its first and last marker.
    /// </summary>
    private string ExtractBetweenMarkers(string value)
    {
        // Returns an empty string when no marker pair is found, so callers must handle that.
        string fileName = string.Empty;
        value = value.Replace(LookupTables.ahxi, string.Empty);
        int index = 0;
        int last = 0;
        // IndexOf returns -1 when there is no marker, which makes index 0, so the check below
        // depends on last being -1 in that case.
        index = value.IndexOf(LookupTables.ahxi) + 1;
        last = value.LastIndexOf(LookupTables.ahxi);
        if (index > -1 && last > -1 && last >= index)
        {
            // The length is last minus index, which leaves out both markers; with markers at
            // positions 3 and 10, index is 4 and six characters are taken.
            fileName = value.Substring(index, (last - index));
        }
        return fileName;
    }

    /// <summary>
    /// Loads the background color or image given by a style value.
    /// </summary>
    /// <param name="builder">The style builder to fill</param>
    /// <param name="value">Input url or file path</param>
    /// <returns></returns>
    private HtmlDocumentImporter.CellStyleBuilder LoadImage(HtmlDocumentImporter.CellStyleBuilder builder, string value)
    {
        string url = null;
        System.Net.WebClient client = null;
        System.Uri uri = null;
        System.Net.WebClient uriClient = null;
        // Split the input link by space.
        string[] srcArry = value.Split(' ');
        foreach (string srcInfo in srcArry)
        {
            // Judge url is a color or not, if it is then set the background color.
            if (IsColorName(srcInfo))
            {
                builder.SetBackground(ColorParser.Parse(srcInfo));
                continue;
            }

            // Tokens without the marker are neither colors nor image references, so they are
            // skipped.
            if (!srcInfo.Contains(LookupTables.ahxi))
            {
                continue;
            }

            try
            {
                url = ExtractBetweenMarkers(srcInfo);
                // Absolute URLs and values starting with the marker are opened directly; anything
                // else falls through to baseUri resolution and then to the file system checks.
                if (System.Uri.IsWellFormedUriString(url, System.UriKind.Absolute) || url.StartsWith(LookupTables.ahxi))
                {
                    client = new System.Net.WebClient();
                    try
                    {
                        System.Uri target;
                        if (System.Uri.TryCreate(url, System.UriKind.Absolute, out target) && IsSameOriginAsBase(target))
                        {
                            // Default credentials go only to a server whose scheme, host and port
                            // match baseUri.
                            client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                        }
                        client.Headers.Set(LookupTables.ahxi, LookupTables.ahxi);
                        using (System.IO.Stream stream = client.OpenRead(url))
                        {
                            builder.SetBackground(System.Drawing.Image.FromStream(stream));
                        }
                    }
                    finally
                    {
                        if (client != null)
                        {
                            client.Dispose();
                        }
                    }
                }
                else if (baseUri != (System.Uri)null)
                {
                    // A relative value is resolved against baseUri before it is downloaded.
                    uri = new System.Uri(baseUri, url);
                    uriClient = new System.Net.WebClient();
                    try
                    {
                        if (IsSameOriginAsBase(uri))
                        {
                            uriClient.Credentials = System.Net.CredentialCache.DefaultCredentials;
                        }
                        uriClient.Headers.Set(LookupTables.ahxi, LookupTables.ahxi);
                        using (System.IO.Stream stream = uriClient.OpenRead(uri))
                        {
                            builder.SetBackground(System.Drawing.Image.FromStream(stream));
                        }
                    }
                    finally
                    {
                        if (uriClient != null)
                        {
                            uriClient.Dispose();
                        }
                    }
                }
                else if (System.IO.File.Exists(url))
                {
                    builder.SetBackground(System.Drawing.Image.FromFile(url));
                }
                else if (System.IO.File.Exists(string.Concat(GetBasePath(), LookupTables.ahxi, url)))
                {
                    builder.SetBackground(System.Drawing.Image.FromFile(string.Concat(GetBasePath(), LookupTables.ahxi, url)));
                }
            }
            catch (System.Exception)
            {
                // Any failure while loading one token is dropped and the loop goes on to the next
                // token, so a bad image never stops the rest of the style.
                continue;
            }
        }

        return builder;
    }

    /// <summary>
    /// Determines whether the address has the same scheme, host and port as the base address.
    /// </summary>
    private bool IsSameOriginAsBase(System.Uri uri)
    {
        // Returns false when either URI is null or relative; otherwise compares only
        // SchemeAndServer, which covers scheme, host and port, ignoring case, so paths may differ.
        return baseUri != (System.Uri)null && uri != null && uri.IsAbsoluteUri && baseUri.IsAbsoluteUri
            && System.Uri.Compare(uri, baseUri, System.UriComponents.SchemeAndServer, System.UriFormat.SafeUnescaped, System.StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// Determines whether the string denotes a color.
    /// </summary>
    bool IsColorName(string value)
    {
        // Trimming first lets padded tokens such as " red " match the checks below.
        value = value.Trim();
        // The ahxt pattern is tried first, then known color names, then the ahxh pattern; the
        // first match returns true.
        if (System.Text.RegularExpressions.Regex.Match(value, LookupTables.ahxt).Success)
        {
            return true;
        }

        bool isColor = false;
        // Color.FromName accepts known names without regard to case, so "Red" or "red" gives
        // IsKnownColor true.
        var color = System.Drawing.Color.FromName(value);
        if (color.IsKnownColor)
        {
            return true;
        }
        else if (System.Text.RegularExpressions.Regex.Match(value, LookupTables.ahxh).Success)
        {
            return true;
        }

        return isColor;
    }

    /// <summary>
    /// Set the cell style
    /// </summary>
    private WelriTec.Formatting.CellFormat ApplyCellBackColor(WelriTec.Formatting.CellFormat format, string value)
    {
        // Values that are not colors leave the format unchanged and are returned as passed in.
        if (IsColorName(value))
        {
            format.BackColor = ColorParser.Parse(value);
            // The parsed color is also passed to ResolveState().SetBackground, so the state picks
            // up the cell color.
            ResolveState().SetBackground(format.BackColor);
        }

        return format;
    }

    /// <summary>
    /// Set the row style
    /// </summary>
    private WelriTec.Formatting.RowFormat ApplyRowBackColor(WelriTec.Formatting.RowFormat format, string value)
    {
        if (IsColorName(value))
        {
            format.BackColor = ColorParser.Parse(value);
            // Same as the cell case: the row color is stored on the format and passed to the state
            // from ResolveState.
            ResolveState().SetBackground(format.BackColor);
        }

        return format;
    }

    /// <summary>
    /// Set table border style.
    /// </summary>
    /// <param name="inputString">style string</param>
    /// <param name="borderColor">table border color</param>
    /// <param name="borderSize">table border width</param>
    /// <param name="borderStyle">table border style</param>
    void ParseBorder(string inputString, ref System.Drawing.Color borderColor, ref float borderSize, ref WelriTec.Documents.BorderStyle borderStyle)
    {
        // Split the input string by space.
        string[] list = inputString.Split(' ');
        // Tokens equal to one of these entries are read as a border style, not as a color.
        string[] array = new string[] { "broder-top", "border-bottom", "border-right", "border-left", "border-top-width", "border-bottom-width", "border-right-width", "border-left-width", "border-top-style", "border-top-left" };
        // Tokens are handled left to right and each one overwrites its output, so the last color,
        // width or style token wins.
        for (int v = 0; v < list.Length; v++)
        {
            // Border color
            if (list[v].StartsWith(LookupTables.ahxi))
            {
                // Short marker tokens of six characters or fewer go to ColorParser as they are.
                if (list[v].Length <= 6)
                {
                    borderColor = ColorParser.Parse(list[v]);
                    continue;
                }
                // Remove invaild prefix.
                list[v] = list[v].Replace(LookupTables.ahxi, string.Empty);
                // After the marker is removed the first six characters are read as hex pairs;
                // "1a2b3c" gives r=26, g=43, b=60.
                int r = int.Parse(list[v].Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int g = int.Parse(list[v].Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int b = int.Parse(list[v].Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                borderColor = System.Drawing.Color.FromArgb(r, g, b);
                continue;
            }
            //Judge border width.
            if (IsMeasurement(list[v]))
            {
                borderSize = ParseBorderWidth(list[v]);
                continue;
            }
            // Judge outline border style.
            foreach (string substr in array)
            {
                if (list[v] == substr)
                {
                    // IsCellOpen holds the match result, and it is cleared below so the next token
                    // starts unmatched.
                    IsCellOpen = true;
                    break;
                }
            }
            if (IsCellOpen)
            {
                borderStyle = ParseBorderStyle(list[v]);
                IsCellOpen = false;
                continue;
            }
            // Any token that is not a marker color, a measurement or a listed style keyword is
            // parsed as a color.
            borderColor = ColorParser.Parse(list[v]);
        }
    }

    /// <summary>
    /// Judge whether the word is a measurement
    /// </summary>
    bool IsMeasurement(string word)
    {
        if (word.EndsWith(LookupTables.ahxl) || word.EndsWith(LookupTables.ahxl)
            || word.EndsWith(LookupTables.ahxl) || word.EndsWith(LookupTables.ahxl)
            || word.EndsWith(LookupTables.ahxl) || word.EndsWith(LookupTables.ahxl))
        {
            return true;
        }
        if (word == LookupTables.ahxl || word == LookupTables.ahxl
            || word == LookupTables.ahxl)
        {
            return true;
        }
        float f = 0f;
        // Bare numbers such as "2" or "0.5" count as measurements; parsing uses the current
        // culture.
        if (float.TryParse(word, out f))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Get the Border Style Width value from string
    /// </summary>
    internal float ParseBorderWidth(string outline)
    {
        // Each branch turns the token into points: unit suffixes go through ConvertLength and the
        // two keyword tokens map to the fixed widths 3 and 4.5.
        float borderWidth = 0f;
        if (outline.EndsWith(LookupTables.ahxl) || outline.EndsWith(LookupTables.ahxl)
            || outline.EndsWith(LookupTables.ahxl) || outline.EndsWith(LookupTables.ahxl)
            || outline.EndsWith(LookupTables.ahxl))
        {
            borderWidth = System.Convert.ToSingle(ConvertLength(outline));
        }
        else if (outline.EndsWith(LookupTables.ahxl))
        {
            // For this suffix the token is split first, so a token with no digits at all yields
            // 0.75 instead of being passed to ConvertLength.
            string[] strArry = SplitNumberAndUnit(outline);
            if (strArry[1] != null)
            {
                borderWidth = System.Convert.ToSingle(ConvertLength(outline));
            }
            else
            {
                borderWidth = 0.75f;
            }
        }
        else if (outline == LookupTables.ahxl)
        {
            borderWidth = 3f;
        }
        else if (outline == LookupTables.ahxl)
        {
            borderWidth = 4.5f;
        }
        else
        {
            // All other tokens, including bare numbers accepted by IsMeasurement, go through
            // ConvertLength.
            borderWidth = System.Convert.ToSingle(ConvertLength(outline));
        }

        return borderWidth;
    }

    /// <summary>
    /// Splits the string into its non-digit characters and its digits
    /// </summary>
    /// <returns></returns>
    string[] SplitNumberAndUnit(string value)
    {
        // Index 0 collects non-digits and index 1 collects digits; an element stays null when no
        // character of its kind appears.
        string[] returnStr = new string[2];
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            // Only digits go to index 1, so "1.5x" splits into ".x" and "15"; the decimal point
            // and any sign go to index 0.
            if (char.IsDigit(c))
            {
                returnStr[1] += c;
            }
            else
            {
                returnStr[0] += c;
            }
        }

        return returnStr;
    }
    #endregion
}
