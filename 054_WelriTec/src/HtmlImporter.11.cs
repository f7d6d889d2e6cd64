/*
 * Turns CSS-style property values met during HTML import into formatting. Background values are
 * split on spaces into colour tokens and url tokens, border shorthand into colour, width and
 * style, and width keywords into points. Paragraph alignment comes from a style attribute or from
 * the table-cell state. Image lookup draws on the importer's BaseUri and BasePath, border parsing
 * briefly uses the IsUnderlineActive field as a flag, and alignment reads currentParagraph,
 * cellAlignment and PendingAlignment.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    private string ExtractBetweenMarkers(string value)
    {
		value = value.Replace("\"","");
		int num = 0;
		int num2 = 0;
		num = value.IndexOf("\"") + 1;
		num2 = value.LastIndexOf("\"");
		return value.Substring(num, num2 - num);
    }
    /// <summary>
    /// Each space-separated token is handled on its own. A colour token sets the back colour. A
    /// token containing "url" is loaded as a picture by the first source that applies: an absolute
    /// URI, then the token resolved against BaseUri when one is set, then a local file, then the
    /// file under BasePath\HTMLImages.
    /// </summary>
    private FormatSnapshot LoadImage(FormatSnapshot format, string value)
    {
        string[] array = value.Split(' ');
        foreach (string text in array)
        {
            if (IsColorName(text))
            {
                format.BackColor(ColorParser.ParseColor(text));
                continue;
            }
            if (!text.Contains("url"))
            {
                continue;
            }
            string fileName = ExtractBetweenMarkers(text);
            // The well-formedness check and both downloads use the raw token, while only the
            // file-system branches use the extracted name.
            if (Uri.IsWellFormedUriString(text, UriKind.Absolute))
            {
                WebClient client = new WebClient();
                try
                {
                    Stream stream = client.OpenRead(text);
                    try
                    {
                        format.Picture(Image.FromStream(stream));
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Dispose();
                        }
                    }
                }
                finally
                {
                    if (client != null)
                    {
                        ((IDisposable)client).Dispose();
                    }
                }
                continue;
            }
            if (BaseUri != null)
            {
                Uri address = new Uri(BaseUri, text);
                WebClient webClient = new WebClient();
                try
                {
                    Stream stream2 = webClient.OpenRead(address);
                    try
                    {
                        format.Picture(Image.FromStream(stream2));
                    }
                    finally
                    {
                        if (stream2 != null)
                        {
                            stream2.Dispose();
                        }
                    }
                }
                finally
                {
                    if (webClient != null)
                    {
                        ((IDisposable)webClient).Dispose();
                    }
                }
                continue;
            }
            if (File.Exists(fileName))
            {
                format.Picture(Image.FromFile(fileName));
                continue;
            }
            if (File.Exists(BasePath + @"\HTMLImages\" + fileName))
            {
                format.Picture(Image.FromFile(BasePath + @"\HTMLImages\" + fileName));
            }
        }
        return format;
    }
    /// <summary>
    /// Accepts a known .NET colour name, a 3- or 6-digit hex value with an optional leading '#', or
    /// rgb() with one- to three-digit components that may end in '%'. For example "#fff" and
    /// "rgb(10, 20,30)" match, but "rgb( 10,20,30)" does not, because no space is allowed after the
    /// parenthesis.
    /// </summary>
    private bool IsColorName(string value)
    {
        Regex regex = new Regex("^#?([0-9a-fA-F]{6}|[0-9a-fA-F]{3})$");
        Regex regex2 = new Regex("^rgb\\(([0-9]{1,3}%?),\\s*([0-9]{1,3}%?),\\s*([0-9]{1,3}%?)\\)$");
        bool result = false;
        value = value.Trim();
        Color color = Color.FromName(value);
        if (color.IsKnownColor || regex.Match(value).Success || regex2.Match(value).Success)
        {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Every colour token is applied in turn, so the last one wins: "red none blue" leaves
    /// BackColor blue. Non-colour tokens are ignored.
    /// </summary>
    private CellFormat ApplyCellShading(CellFormat format, string value)
    {
        string[] array = value.Split(' ');
        string[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            string text = array2[i];
            if (!IsColorName(text))
            {
                continue;
            }
            format.BackColor = ColorParser.ParseColor(text);
        }
        return format;
    }
    /// <summary>
    /// Works the same way as ApplyCellShading, but on a RowFormat; the last colour token in the
    /// value is the one kept.
    /// </summary>
    private RowFormat ApplyRowShading(RowFormat format, string value)
    {
        string[] array = value.Split(' ');
        string[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            string text = array2[i];
            if (!IsColorName(text))
            {
                continue;
            }
            format.BackColor = ColorParser.ParseColor(text);
        }
        return format;
    }
    /// <summary>
    /// Assigns to the ref arguments only for tokens that are recognised, so callers should pre-load
    /// defaults. A later token overwrites an earlier one of the same kind.
    /// </summary>
    private void ParseBorder(string value, ref Color color, ref float width, ref BorderStyle style)
    {
        string[] array = new string[]{
            "RIDGE", 
            "INSET", 
            "GROOVE", 
            "OUTSET", 
            "DOTTED", 
            "DASHED", 
            "DOUBLE", 
            "SOLID", 
            "NONE", 
            "HIDDEN"
        };
        string[] array2 = value.Split(' ');
        for (int i = 0; i < array2.Length; i++)
        {
            if (array2[i].StartsWith("#"))
            {
                // Tokens longer than six characters are read as '#RRGGBB': "#1a2b3c" gives
                // (26,43,60). Shorter ones such as "#abc" go to ColorParser.
                if (array2[i].Length > 6)
                {
                    array2[i] = array2[i].Replace("#", string.Empty);
                    int red = int.Parse(array2[i].Substring(0, 2), NumberStyles.AllowHexSpecifier);
                    int green = int.Parse(array2[i].Substring(2, 2), NumberStyles.AllowHexSpecifier);
                    int blue = int.Parse(array2[i].Substring(4, 2), NumberStyles.AllowHexSpecifier);
                    color = Color.FromArgb(red, green, blue);
                }
                else
                {
                    color = ColorParser.ParseColor(array2[i]);
                }
                continue;
            }
            // HasUnitSuffix is true for tokens ending in the lowercase keywords dashed, double,
            // inset, outset, ridge or solid, or equal to dotted, groove or none. Those tokens are
            // routed to ParseBorderWidth.
            if (HasUnitSuffix(array2[i]))
            {
                width = ParseBorderWidth(array2[i]);
                continue;
            }
            // Only exact uppercase keywords from the list match here. IsUnderlineActive serves as
            // the match flag and is cleared straight after use, so it is false again before the
            // next token.
            string[] array3 = array;
            for (int j = 0; j < array3.Length; j++)
            {
                string text = array3[j];
                if (array2[i] == text)
                {
                    IsUnderlineActive = true;
                    break;
                }
            }
            if (IsUnderlineActive)
            {
                style = ParseBorderStyle(array2[i]);
                IsUnderlineActive = false;
            }
            else
            {
                // Any token not matched by an earlier test falls through to ColorParser.
                color = ColorParser.ParseColor(array2[i]);
            }
        }
    }
    private bool HasUnitSuffix(string value)
    {
        if (!value.EndsWith("dashed") && !value.EndsWith("double") && !value.EndsWith("inset") && !value.EndsWith("outset") && !value.EndsWith("ridge") && !value.EndsWith("solid") && !(value == "dotted") && !(value == "groove"))
        {
            return value == "none";
        }
        return true;
    }
    /// <summary>
    /// Tokens ending in px, pt, %, cm or mm are converted by ConvertToPoints. "auto" and "normal"
    /// give fixed widths of 3 and 4.5 points, and anything else also goes to ConvertToPoints.
    /// </summary>
    internal float ParseBorderWidth(string value)
    {
        float result = 0f;
        if (value.EndsWith("px") || value.EndsWith("pt") || value.EndsWith("%") || value.EndsWith("cm") || value.EndsWith("mm"))
        {
            result = Convert.ToSingle(ConvertToPoints(value));
            return result;
        }
        if (value.EndsWith("thin"))
        {
            // SplitNumberAndUnit leaves element 1 null when the token has no digits, so a bare
            // "thin" becomes 0.75 points, while "2thin" goes through ConvertToPoints.
            string[] array2 = SplitNumberAndUnit(value);
            if (array2[1] != null)
            {
                result = Convert.ToSingle(ConvertToPoints(value));
            }
            else
            {
                result = 0.75f;
            }
            return result;
        }
        if (value == "auto")
        {
            return 3f;
        }
        if (value == "normal")
        {
            return 4.5f;
        }
        result = Convert.ToSingle(ConvertToPoints(value));
        return result;
    }
    /// <summary>
    /// Splits characters by type while keeping their order: element 0 gathers non-digits and
    /// element 1 gathers digits, and either stays null if nothing goes into it. For example "1.5pt"
    /// gives ".pt" and "15", because the decimal point is not a digit.
    /// </summary>
    private string[] SplitNumberAndUnit(string value)
    {
        string[] array = new string[2];
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            if (!char.IsDigit(c))
            {
                array[0] = array[0] + c;
            }
            else
            {
                array[1] = array[1] + c;
            }
        }
        return array;
    }
    /// <summary>
    /// The key is lowercased before the lookup in AlignmentLookup.BorderStyleKeys. Codes 8 and 9,
    /// any unlisted code and a missing key all give BorderStyle.None.
    /// </summary>
    private BorderStyle ParseBorderStyle(string value)
    {
		string key = value.ToLower();
		if (AlignmentLookup.BorderStyleKeys.TryGetValue(key, out int num))
		{
			switch (num)
			{
			case 0:
				return BorderStyle.DashLargeGap;
			case 1:
				return BorderStyle.Dot;
			case 2:
				return BorderStyle.Double;
			case 3:
				return BorderStyle.Engrave3D;
			case 4:
				return BorderStyle.Inset;
			case 5:
				return BorderStyle.Outset;
			case 6:
				return BorderStyle.Emboss3D;
			case 7:
				return BorderStyle.Single;
			case 8:
			case 9:
				return BorderStyle.None;
			}
		}
		return BorderStyle.None;
    }
    /// <summary>
    /// Pops only when the matching start step pushed, so ElementStack stays balanced with its
    /// pushes.
    /// </summary>
    private void EndElement(bool isPushed)
    {
        if (isPushed)
        {
            ElementStack.Pop();
        }
    }
    /// <summary>
    /// Nothing happens without a current paragraph.
    /// </summary>
    private void ApplyAlignment(XmlNode node)
    {
        if (currentParagraph == null)
        {
            return;
        }
        ParagraphFormat format = currentParagraph.Format;
        string value = GetAttributeValue(node, "style").ToLower();
        // The style is compared as a whole lowercased string, so only an exact "text-align:center"
        // or "text-align:right" counts. A non-Left cellAlignment can also set the alignment here,
        // and this branch returns whether or not anything was set.
        if (value != string.Empty && node.Name.ToLower() != "h1")
        {
            if (value == "text-align:center" || cellAlignment == HorizontalAlignment.Center)
            {
                format.HorizontalAlignment = HorizontalAlignment.Center;
                return;
            }
            if (value == "text-align:right" || cellAlignment == HorizontalAlignment.Right)
            {
                format.HorizontalAlignment = HorizontalAlignment.Right;
            }
            return;
        }
        // The remaining path, for an empty style or an h1 element, changes only paragraphs inside
        // a cell.
        if (!currentParagraph.IsInCell)
        {
            return;
        }
        if (PendingAlignment != HorizontalAlignment.Left)
        {
            currentParagraph.Format.HorizontalAlignment = PendingAlignment;
        }
        // Applied after PendingAlignment, so a non-Left cell alignment overrides it.
        if (cellAlignment != HorizontalAlignment.Left)
        {
            currentParagraph.Format.HorizontalAlignment = cellAlignment;
        }
    }
}
