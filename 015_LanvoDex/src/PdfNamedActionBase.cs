/*
 * Exposes a DOM element's attributes as typed properties: the NamedValue accessors read and write
 * attribute strings, with a missing attribute read back as an empty string. ReadOrDefault and
 * ReadMatched take an attribute's text, ReadMatched first cutting it down to a regex match, and
 * pass it to ConvertValue, which parses it with the TypeDescriptor converter for the target type
 * under the culture stored in yfe. The Set helpers format values as strings before writing them.
 * The static constructor fills yfe once for the type.
 */
using System.Collections.Generic;

internal partial class PdfNamedActionBase : DomElement {
    protected internal PdfNamedActionBase(PrefixedName name, DomNode owner) : base(name, owner) {
    }

    public string NamedValue1 {
        get {
            return this.ReadString(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15), "");
        }
        set {
            this.SetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14), value);
        }
    }

    public string NamedValue2 {
        get {
            return this.ReadString(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14), "");
        }
        set {
            this.SetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 7), value);
        }
    }

    public string NamedValue3 {
        get {
            return this.ReadString(AttributeNames.FirstKey, "");
        }
        set {
            this.SetAttribute(AttributeNames.FirstKey, value);
        }
    }

    public string NamedValue4 {
        get {
            return this.ReadString(AttributeNames.SecondKey, "");
        }
        set {
            this.SetAttribute(AttributeNames.SecondKey, value);
        }
    }

    public string NamedValue5 {
        get {
            return this.ReadString(AttributeNames.ThirdKey, "");
        }
        set {
            this.SetAttribute(AttributeNames.ThirdKey, value);
        }
    }

    public string NamedValue6 {
        get {
            return this.ReadString(AttributeNames.FourthKey, "");
        }
        set {
            this.SetAttribute(AttributeNames.FourthKey, value);
        }
    }

    protected T0 ReadOrDefault<T0>(string name, T0 defaultValue) {
        string properyValue = this.GetAttributeValue(name);
        if (properyValue != null) {
            return this.ConvertValue<T0>(properyValue, defaultValue);
        }
        return defaultValue;
    }

    /// <summary>
    /// Returns defaultValue when the attribute is absent or the pattern finds no match; otherwise
    /// only the first match is converted, so a pattern of \d+ on "12pt" turns "12" into 12 for an
    /// int.
    /// </summary>
    protected T0 ReadMatched<T0>(string name, T0 defaultValue, string pattern) {
        string text = this.GetAttributeValue(name);
        if (text == null) {
            return defaultValue;
        }
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
        System.Text.RegularExpressions.Match match = regex.Match(text);
        if (!match.Success) {
            return defaultValue;
        }
        return this.ConvertValue<T0>(match.Value, defaultValue);
    }

    /// <summary>
    /// Any exception from the converter, including one for text it cannot parse, yields
    /// defaultValue instead of propagating.
    /// </summary>
    private T0 ConvertValue<T0>(string text, T0 defaultValue) {
        try {
            return (T0) System.ComponentModel.TypeDescriptor.GetConverter(typeof (T0)).ConvertFromString(null, yfe, text);
        } catch {
            return defaultValue;
        }
    }

    protected void SetInt(string name, int value) {
        this.SetAttribute(name, value.ToString());
    }

    protected void SetFloat(string name, float value) {
        // Formats with the yfe culture, the same one ConvertValue uses when reading values back.
        this.SetAttribute(name, value.ToString(yfe));
    }

    protected void SetBool(string name, bool value) {
        // Writes bool.TrueString or bool.FalseString, which are "True" and "False".
        this.SetAttribute(name, value ? bool.TrueString : bool.FalseString);
    }

    /// <summary>
    /// Falls back to defaultValue both when no attribute matches the name and when the attribute
    /// exists but holds a null value.
    /// </summary>
    protected string ReadString(string name, string defaultValue) {
        DomAttribute attribute = this.GetAttributes().stw(name);
        if (attribute == null) {
            return defaultValue;
        }
        string value = attribute.Value;
        if (value == null) {
            return defaultValue;
        }
        return value;
    }

    protected NodeList CreateView(System.Collections.Generic.IEnumerable<string> names) {
        return new NodeSequence(this, names);
    }

    protected NodeList CreateNamedView(string name) {
        return new NodeSequence(this, name);
    }

    static PdfNamedActionBase() {
        PdfNamedActionBase.yfe = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }
}
