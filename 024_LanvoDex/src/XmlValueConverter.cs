/// <summary>
/// Converts bool, float, int, Uri and DateTime values to and from the text of XML elements. Every
/// Set method goes through SetText, which clears the element through RemoveAllChildren and then
/// appends a single text node, so the element ends up holding only the new text. The numeric
/// parsers return zero instead of throwing on text they cannot read. ParseDateTime falls back to
/// ParseDateTimeExact, which returns the current time when parsing throws.
/// </summary>
internal class XmlValueConverter {
    private const string FalseText = "False";
    private const string TrueText = "True";
    private const string NumberPattern = "^[+-]?[\\d]+([.]?[\\d])*$";
    private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
    private XmlValueConverter() {
    }
    public static void SetText(System.Xml.XmlElement element, string text) {
        if (element == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        if (text == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        RemoveAllChildren(element);
        // The node is created from the element's own OwnerDocument so that AppendChild accepts it.
        System.Xml.XmlText textNode = element.OwnerDocument.CreateTextNode(text);
        element.AppendChild(textNode);
    }
    public static void SetBoolValue(System.Xml.XmlElement element, bool value) {
        if (element == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        string text = value ? LanvoDex.Actions.PdfNamedAction.b("", 16) : LanvoDex.Actions.PdfNamedAction.b("", 16);
        SetText(element, text);
    }
    public static bool ParseBool(string value) {
        if (value == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        // The comparison is ordinal and case-sensitive, so only an exact match gives true and any
        // other text gives false.
        return value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }
    public static void SetFloatValue(System.Xml.XmlElement element, float value) {
        if (element == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        string text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        SetText(element, text);
    }
    public static float ParseFloat(string value) {
        if (value == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        double result = 0d;
        // If TryParse fails, result stays 0, so "abc" gives 0f; the double is then narrowed to
        // float.
        double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        return (float)result;
    }
    public static void SetIntValue(System.Xml.XmlElement element, int value) {
        if (element == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        string text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        SetText(element, text);
    }
    public static int ParseInt(string value) {
        if (value == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        double result = 0d;
        // NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimal
        // point, so "  -7 " gives -7 while "12.5" fails and gives 0.
        double.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result);
        return (int)result;
    }
    public static void SetUriValue(System.Xml.XmlElement element, System.Uri value) {
        if (element == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        string text = value.ToString();
        SetText(element, text);
    }
    public static System.Uri ParseUri(string value) {
        if (value == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        // The Uri(string) constructor throws UriFormatException for a relative or malformed
        // string.
        return new System.Uri(value);
    }
    public static void SetDateTimeValue(System.Xml.XmlElement element, System.DateTime value) {
        if (element == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        // No format provider is passed, so the current culture supplies the separators and the
        // calendar.
        string text = value.ToString(LanvoDex.Actions.PdfNamedAction.b("", 16));
        SetText(element, text);
    }
    public static System.DateTime ParseDateTime(string value) {
        if (value == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        if (value == string.Empty) {
            // An empty string returns the current local time instead of failing.
            return System.DateTime.Now;
        }
        System.DateTime result;
        // TryParse reads the text with the current culture; only text it rejects reaches the exact
        // parse.
        if (System.DateTime.TryParse(value, out result)) {
            return result;
        }
        return ParseDateTimeExact(value, LanvoDex.Actions.PdfNamedAction.b("", 2));
    }
    public static System.DateTime ParseDateTimeExact(string value, string format) {
        if (value == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        System.DateTime result = default;
        try {
            if (value.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 3))) {
                // This branch needs at least 2 + format.Length characters. If the value is
                // shorter, Substring throws and the catch returns DateTime.Now. If both
                // TryParseExact calls below fail, the result stays default(DateTime).
                value = value.Substring(2, format.Length);
                if (value.Contains(LanvoDex.Actions.PdfNamedAction.b("", 3))) {
                    value = value.Split(new char[]{'+'})[0];
                }
                if (!System.DateTime.TryParseExact(value, LanvoDex.Actions.PdfNamedAction.b("", 3), System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out result)) {
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 3));
                    System.DateTime.TryParseExact(value, LanvoDex.Actions.PdfNamedAction.b("", 3), culture, System.Globalization.DateTimeStyles.None, out result);
                }
            }
            else {
                // With a 19-character format, a 10-character value makes Substring throw, so the
                // method returns DateTime.Now.
                value = value.Substring(0, format.Length);
                result = System.DateTime.Parse(value);
            }
        } catch {
            result = System.DateTime.Now;
        }
        return result;
    }
    public static void AppendChildElement(System.Xml.XmlElement parent, System.Xml.XmlElement child) {
        if (parent == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        if (child == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        // Any existing children are replaced, so the parent ends up with exactly one child.
        // AppendChild throws if the child belongs to another document.
        RemoveAllChildren(parent);
        parent.AppendChild(child);
    }
    private static void RemoveAllChildren(System.Xml.XmlNode node) {
        if (node == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        System.Xml.XmlNodeList children = node.ChildNodes;
        int count = children.Count;
        // The count is read once, and index 0 is removed each time because the node list is live
        // and shifts after every removal. For three children, children[0] is removed three times,
        // whereas indexing by i would skip nodes.
        for (int i = 0; i < count; i++) {
            System.Xml.XmlNode child = children[0];
            node.RemoveChild(child);
        }
    }
}
