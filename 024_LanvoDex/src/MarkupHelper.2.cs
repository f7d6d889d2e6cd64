/// <summary>
/// Holds two static text helpers and cannot be instantiated. ExtractGroup inserts the delimiter
/// unescaped into a pattern with a greedy, newline-spanning value group and returns the group named
/// by spr2538.sol, or an empty string if nothing matches. ParseAttributes appends tag text to the
/// markup and reads it without resolving external resources. It turns each attribute of the first
/// node that has any into a lowercase-named attribute of the given document. A null or empty tag
/// name gives an empty list, and a parse error returns whatever was collected.
/// </summary>
internal sealed class MarkupHelper {
    private MarkupHelper() {
    }

    public static string ExtractGroup(string text, string delimiter) {
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(spr2538.sol("") + delimiter + "(?<value>[\\s\\S]*)" + delimiter + spr2538.sol(""));
        System.Text.RegularExpressions.Match match = regex.Match(text);
        return match.Groups[spr2538.sol("")].Value;
    }

    public static System.Collections.Generic.List<System.Xml.XmlAttribute> ParseAttributes(string markup, string tagName, System.Xml.XmlDocument document) {
        System.Collections.Generic.List<System.Xml.XmlAttribute> attributes = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        if (string.IsNullOrEmpty(tagName)) {
            return attributes;
        }
        markup = markup + spr2538.sol("") + tagName + spr2538.sol("");
        System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(markup));
        reader.XmlResolver = null;
        try {
            while (reader.Read()) {
                if (!reader.HasAttributes) {
                    continue;
                }
                for (int index = 0; index < reader.AttributeCount; index++) {
                    reader.MoveToAttribute(index);
                    System.Xml.XmlAttribute attribute = document.CreateAttribute(reader.Name.ToLowerInvariant());
                    attribute.Value = reader.Value;
                    attributes.Add(attribute);
                }
                break;
            }
        } catch {
        }
        return attributes;
    }
}
