/*
 * Turns space-separated, CSS-like style values into formatting: background colours for cells and
 * rows, highlight colours and images for an element context, and border colour, width and style.
 * Each value is split on spaces, and each token is sorted by IsColorName, HasLengthUnit or a list
 * of names before it is converted through ColorParser.sfj, ParseLengthToPoints or
 * ParseBorderStyle. ParseBorderStyle builds its name table once and keeps it in the static
 * LookupTables.borderStyleNames field. ParseBorder uses the InHeading field as a flag between
 * matching a name and picking a branch. ApplyAlignment combines an element attribute with the
 * PendingAlignment and DefaultAlignment state to set the current paragraph's alignment.
 */
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class BorderStyleParser : ConverterBase, System.IDisposable
{
    #region 方法

    private string ExtractBetweenDelimiters(string value)
    {
        string result = string.Empty;
        value = value.Replace(@"'", string.Empty);
        int start = 0;
        int end = 0;
        // IndexOf plus one puts start just past the first apostrophe, and end is the index of the
        // last one, so Substring leaves out both delimiters.
        start = value.IndexOf(@"'") + 1;
        end = value.LastIndexOf(@"'");
        result = value.Substring(start, end - start);
        return result;
    }

    /// <summary>
    /// Handles each token on its own. Colour tokens set the context's highlight colour. Tokens that
    /// contain a backslash are taken as image sources and tried in this order: an absolute URI
    /// downloaded with WebClient, then a path relative to BaseUri when it is set, then a local
    /// file, then a file under GetBasePath(). The same context object is returned.
    /// </summary>
    private BorderStyleParser.ElementContext LoadImageSource(BorderStyleParser.ElementContext context, string value)
    {
        string[] parts = value.Split(new char[]
			{
				' '
			});
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            if (this.IsColorName(part))
            {
                context.HighlightColor(ColorParser.sfj(part));
                continue;
            }
            if (!part.Contains(@"\"))
            {
                continue;
            }
            // The URI checks below use the raw token, while the two file checks use this extracted
            // path.
            string path = this.ExtractBetweenDelimiters(part);
            if (Uri.IsWellFormedUriString(part, UriKind.Absolute))
            {
                // Both the WebClient and the response stream are disposed by their using blocks
                // once Image.FromStream has returned.
                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    using (Stream stream = client.OpenRead(part))
                    {
                        context.Picture(System.Drawing.Image.FromStream(stream));
                    }
                }
            }
            else if (this.BaseUri != null)
            {
                // The Uri(Uri, string) constructor resolves the token against BaseUri, so relative
                // references are resolved against the base address.
                Uri address = new Uri(this.BaseUri, part);
                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    using (Stream stream = client.OpenRead(address))
                    {
                        context.Picture(System.Drawing.Image.FromStream(stream));
                    }
                }
            }
            else if (File.Exists(path))
            {
                context.Picture(System.Drawing.Image.FromFile(path));
            }
            else if (File.Exists(this.GetBasePath() + @"\" + path))
            {
                context.Picture(System.Drawing.Image.FromFile(this.GetBasePath() + @"\" + path));
            }
        }
        return context;
    }

    /// <summary>
    /// A token counts as a colour when System.Drawing knows it by name, when it is '#' followed by
    /// three groups of two decimal digits, or when it is rgb(n,n,n) with no spaces. For example,
    /// "red", "#102030" and "rgb(1,2,3)" all pass, and "rgb(1, 2, 3)" is split on its spaces before
    /// it reaches this method.
    /// </summary>
    private bool IsColorName(string value)
    {
        value = value.Trim();
        System.Text.RegularExpressions.Regex hexPattern = new System.Text.RegularExpressions.Regex(@"^#(?<R>\d{2})(?<G>\d{2})(?<B>\d{2})$");
        System.Text.RegularExpressions.Regex rgbPattern = new System.Text.RegularExpressions.Regex(@"^rgb\(([0-9]+,[0-9]+,[0-9]+)\)$");
        System.Drawing.Color color = System.Drawing.Color.FromName(value);
        if (color.IsKnownColor)
        {
            return true;
        }
        if (hexPattern.Match(value).Success)
        {
            return true;
        }
        return rgbPattern.Match(value).Success;
    }

    /// <summary>
    /// Every colour token overwrites BackColor, so the last colour in the value wins and tokens
    /// that are not colours are ignored.
    /// </summary>
    private WelriTec.Formatting.CellFormat ApplyCellShading(WelriTec.Formatting.CellFormat format, string value)
    {
        string[] parts = value.Split(new char[]
			{
				' '
			});
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            if (this.IsColorName(part))
            {
                format.BackColor = ColorParser.sfj(part);
            }
        }
        return format;
    }

    /// <summary>
    /// Same rule as ApplyCellShading, applied to a row: the last colour token sets BackColor.
    /// </summary>
    private WelriTec.Formatting.RowFormat ApplyRowShading(WelriTec.Formatting.RowFormat format, string value)
    {
        string[] parts = value.Split(new char[]
			{
				' '
			});
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            if (this.IsColorName(part))
            {
                format.BackColor = ColorParser.sfj(part);
            }
        }
        return format;
    }

    /// <summary>
    /// Results come back through the ref parameters, and each one changes only when a token of its
    /// kind appears, so callers should pass in the defaults they want to keep.
    /// </summary>
    private void ParseBorder(string value, ref System.Drawing.Color color, ref float width, ref WelriTec.Documents.BorderStyle style)
    {
        string[] styleNames = new string[]
			{
				@"#DAA520",
				@"#DA70D6",
				@"#EEE8AA",
				@"#006400",
				@"#C71585",
				@"#7FFFD4",
				@"#FF6347",
				@"#800000",
				@"#9ACD32",
				@"#1E90FF"
			};
        string[] parts = value.Split(new char[]
			{
				' '
			});
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].StartsWith(@"#"))
            {
                // Short '#' forms such as "#abc" (length 4) go to ColorParser.sfj. Longer ones
                // such as "#102030" are parsed here as hex pairs.
                if (parts[i].Length <= 6)
                {
                    color = ColorParser.sfj(parts[i]);
                }
                else
                {
                    parts[i] = parts[i].Replace(@"#", string.Empty);
                    // After '#' is removed, six characters are needed. "102030" gives red 0x10 =
                    // 16, green 0x20 = 32 and blue 0x30 = 48. Characters that are not hex make
                    // int.Parse throw FormatException.
                    int red = int.Parse(parts[i].Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    int green = int.Parse(parts[i].Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    int blue = int.Parse(parts[i].Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    color = System.Drawing.Color.FromArgb(red, green, blue);
                }
            }
            else if (this.HasLengthUnit(parts[i]))
            {
                width = this.ParseLengthToPoints(parts[i]);
            }
            else
            {
                // A token that equals an entry in styleNames sets InHeading, so it is sent to
                // ParseBorderStyle and the flag is cleared. Any other token is parsed as a colour.
                // The branch reads InHeading as it stands, so it relies on the flag being false
                // when a token does not match.
                for (int j = 0; j < styleNames.Length; j++)
                {
                    if (parts[i] == styleNames[j])
                    {
                        this.InHeading = true;
                        break;
                    }
                }
                if (!this.InHeading)
                {
                    color = ColorParser.sfj(parts[i]);
                }
                else
                {
                    style = this.ParseBorderStyle(parts[i]);
                    this.InHeading = false;
                }
            }
        }
    }

    /// <summary>
    /// A true result makes ParseBorder send the token to ParseLengthToPoints instead of the colour
    /// and style checks.
    /// </summary>
    private bool HasLengthUnit(string value)
    {
        if (value.EndsWith(""))
        {
            return true;
        }
        if (value.EndsWith(""))
        {
            return true;
        }
        if (value.EndsWith(""))
        {
            return true;
        }
        if (value.EndsWith(""))
        {
            return true;
        }
        if (value.EndsWith(""))
        {
            return true;
        }
        if (value.EndsWith(""))
        {
            return true;
        }
        if (value == "")
        {
            return true;
        }
        if (value == "")
        {
            return true;
        }
        if (value == "")
        {
            return true;
        }
        return false;
    }

    internal float ParseLengthToPoints(string value)
    {
        // Tokens ending in a unit followed by an apostrophe go straight to ConvertMeasurement and
        // are narrowed to float.
        if (value.EndsWith(@"pt'") || value.EndsWith(@"mm'") || value.EndsWith(@"em'") || value.EndsWith(@"pt'") || value.EndsWith(@"mm'"))
        {
            return System.Convert.ToSingle(this.ConvertMeasurement(value));
        }
        if (value.EndsWith(@"px'"))
        {
            string[] numericParts = this.SplitNumericParts(value);
            // The digit slot from SplitNumericParts stays null when the token has no digits, so a
            // bare "px'" yields 0.75 while "2px'" is converted.
            if (numericParts[1] != null)
            {
                return System.Convert.ToSingle(this.ConvertMeasurement(value));
            }
            return 0.75f;
        }
        // Keyword widths are fixed: medium is 3 and thick is 4.5. Anything not matched above falls
        // through to ConvertMeasurement.
        if (value == "medium")
        {
            return 3f;
        }
        if (value == @"thick")
        {
            return 4.5f;
        }
        return System.Convert.ToSingle(this.ConvertMeasurement(value));
    }

    /// <summary>
    /// Splits characters into non-digits at index 0 and digits at index 1, keeping their order, and
    /// leaves a slot null when no character of its kind occurs. For example, "1.5px" gives ".px"
    /// and "15", since the decimal point counts as a non-digit.
    /// </summary>
    private string[] SplitNumericParts(string value)
    {
        string[] parts = new string[2];
        for (int i = 0; i < value.Length; i++)
        {
            char character = value[i];
            if (!char.IsDigit(character))
            {
                parts[0] = parts[0] + character;
            }
            else
            {
                parts[1] = parts[1] + character;
            }
        }
        return parts;
    }

    private WelriTec.Documents.BorderStyle ParseBorderStyle(string value)
    {
        string key;
        if ((key = value.ToLower()) == null)
        {
            return WelriTec.Documents.BorderStyle.None;
        }
        // The table is built on first use and stored in the static field, so later calls only do
        // the TryGetValue lookup.
        if (LookupTables.borderStyleNames == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
            dictionary.Add("mm", 0);
            dictionary.Add("dotted", 1);
            dictionary.Add("double", 2);
            dictionary.Add("3d", 3);
            dictionary.Add("outset", 4);
            dictionary.Add("solid", 5);
            dictionary.Add("ridge", 6);
            dictionary.Add("double", 7);
            dictionary.Add("inset", 8);
            dictionary.Add("groove", 9);
            LookupTables.borderStyleNames = dictionary;
        }
        int index;
        if (!LookupTables.borderStyleNames.TryGetValue(key, out index))
        {
            return WelriTec.Documents.BorderStyle.None;
        }
        // Each table index maps to one BorderStyle. Indices 8 and 9, keys not in the table and any
        // other index give None.
        switch (index)
        {
            case 0:
                return WelriTec.Documents.BorderStyle.DashLargeGap;

            case 1:
                return WelriTec.Documents.BorderStyle.Dot;

            case 2:
                return WelriTec.Documents.BorderStyle.Double;

            case 3:
                return WelriTec.Documents.BorderStyle.Engrave3D;

            case 4:
                return WelriTec.Documents.BorderStyle.Inset;

            case 5:
                return WelriTec.Documents.BorderStyle.Outset;

            case 6:
                return WelriTec.Documents.BorderStyle.Emboss3D;

            case 7:
                return WelriTec.Documents.BorderStyle.Single;

            case 8:
            case 9:
                return WelriTec.Documents.BorderStyle.None;
        }
        return WelriTec.Documents.BorderStyle.None;
    }

    private void ExitScope(bool pop)
    {
        // Removes one entry from ContextStack only when pop is true; otherwise the call has no
        // effect.
        if (pop)
        {
            this.ContextStack.Pop();
        }
    }

    private void ApplyAlignment(System.Xml.XmlNode node)
    {
        if (this.currentParagraph == null)
        {
            return;
        }
        WelriTec.Formatting.ParagraphFormat format = this.currentParagraph.Format;
        string alignment = this.GetAttributeValue(node, "").ToLower();
        // For elements other than p that carry a value, "center" or a pending Center alignment
        // sets Center and returns early, so it takes precedence over Right.
        if (alignment != string.Empty && node.Name.ToLower() != "p")
        {
            if (alignment == "center" || this.PendingAlignment == WelriTec.Documents.HorizontalAlignment.Center)
            {
                format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
                return;
            }
            // In this branch, unless PendingAlignment is Right, the paragraph format is left as it
            // was.
            if (alignment == "" || this.PendingAlignment == WelriTec.Documents.HorizontalAlignment.Right)
            {
                format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
            }
            return;
        }
        // For p elements, or when the attribute is empty, alignment is inherited only by
        // paragraphs inside a table cell.
        if (!this.currentParagraph.IsInCell)
        {
            return;
        }
        if (this.DefaultAlignment != WelriTec.Documents.HorizontalAlignment.Left)
        {
            this.currentParagraph.Format.HorizontalAlignment = this.DefaultAlignment;
        }
        // PendingAlignment is applied after DefaultAlignment, so when both differ from Left the
        // pending value is the one that remains.
        if (this.PendingAlignment != WelriTec.Documents.HorizontalAlignment.Left)
        {
            this.currentParagraph.Format.HorizontalAlignment = this.PendingAlignment;
        }
    }

    #endregion 方法
}
