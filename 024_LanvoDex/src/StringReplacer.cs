/// <summary>
/// Static helpers that pull text out of markup: one returns a named regex group, and the other
/// reads the attributes of the first XML node that has any into new XmlAttribute objects.
/// </summary>
internal sealed class StringReplacer {
    private StringReplacer() {
    }
    public static string ExtractMatch(string input, string name) {
        System.Text.RegularExpressions.Regex regex;
        System.Text.RegularExpressions.Match match;
        // The pattern is rebuilt on every call by placing name twice between three encoded
        // fragments; name enters the pattern as given, so any regex syntax in it takes effect.
        regex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b("", 8) + name + LanvoDex.Actions.PdfNamedAction.b("", 8) + name + LanvoDex.Actions.PdfNamedAction.b("", 8));
        match = regex.Match(input);
        // When nothing matches, the group's Value is an empty string, not null.
        return match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 8)].Value;
    }
    public static System.Collections.Generic.List<System.Xml.XmlAttribute> ParseAttributes(string source, string content, System.Xml.XmlDocument document) {
        System.Xml.XmlTextReader reader;
        System.Collections.Generic.List<System.Xml.XmlAttribute> attributes;
        System.Xml.XmlAttribute attribute;
        attributes = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        // Null or empty content returns an empty list without parsing anything.
        if (string.IsNullOrEmpty(content)) {
            return attributes;
        }
        // The content is wrapped between two encoded fragments and appended to source to form a
        // single XML text.
        source = source + LanvoDex.Actions.PdfNamedAction.b("", 15) + content + LanvoDex.Actions.PdfNamedAction.b("", 15);
        reader = new System.Xml.XmlTextReader(new System.IO.StringReader(source));
        // DTDs are skipped and no resolver is set, so no external entities or resources are loaded
        // while reading.
        reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
        reader.XmlResolver = null;
        // Any read error is swallowed, and the list returned holds whatever attributes were added
        // before the error.
        try {
            while (reader.Read()) {
                if (reader.HasAttributes) {
                    for (int index = 0; index < reader.AttributeCount; index++) {
                        reader.MoveToAttribute(index);
                        // Names are lowercased, and each attribute is created by document but is
                        // not attached to any element.
                        attribute = document.CreateAttribute(reader.Name.ToLowerInvariant());
                        attribute.Value = reader.Value;
                        attributes.Add(attribute);
                    }
                    // Only the first node that has attributes is read.
                    break;
                }
            }
        } catch {
        }
        return attributes;
    }
}
