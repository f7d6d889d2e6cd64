/// <summary>
/// Reads and writes named string entries of a document element, with default values when an entry
/// is missing. Typed reads turn stored text into any type through its TypeDescriptor converter
/// using one fixed culture, and fall back to the default if the text is absent, fails to match or
/// fails to convert.
/// </summary>
internal class NamedActionSettings : Element4 {
    /// <summary>
    /// Built once in the static constructor so every conversion parses with the same culture,
    /// independent of the thread's current culture.
    /// </summary>
    private static readonly System.Globalization.CultureInfo culture;
    protected internal NamedActionSettings(NamespaceBinding binding, DomDocument document) : base(binding, document) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Keywords() {
        // An absent entry reads as an empty string, not null.
        return ReadString(LanvoDex.Actions.PdfNamedAction.b("", 5), "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Keywords(string value) {
        shs(LanvoDex.Actions.PdfNamedAction.b("", 4), value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Title() {
        return ReadString(LanvoDex.Actions.PdfNamedAction.b("", 15), "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Title(string value) {
        shs(LanvoDex.Actions.PdfNamedAction.b("", 0), value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Author() {
        return ReadString(spr2132.amsn, "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Author(string value) {
        shs(spr2132.amsn, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Subject() {
        return ReadString(spr2132.amso, "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Subject(string value) {
        shs(spr2132.amso, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Creator() {
        return ReadString(spr2132.amsp, "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Creator(string value) {
        shs(spr2132.amsp, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Producer() {
        return ReadString(spr2132.amsq, "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Producer(string value) {
        shs(spr2132.amsq, value);
    }
    protected T ReadValueOr<T>(string name, T defaultValue) {
        string text = shr(name);
        if (text != null) {
            return this.ConvertValue<T>(text, defaultValue);
        }
        return defaultValue;
    }
    static NamedActionSettings() {
        culture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }
    /// <summary>
    /// Only the first regex match is converted, e.g. pattern \d+ on stored text 12pt gives 12; no
    /// match returns the default.
    /// </summary>
    protected T MatchValue<T>(string name, T defaultValue, string pattern) {
        string text = shr(name);
        if (text != null) {
            // The regex is built anew on every call.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
            System.Text.RegularExpressions.Match match = regex.Match(text);
            if (match.Success) {
                return this.ConvertValue<T>(match.Value, defaultValue);
            }
        }
        return defaultValue;
    }
    private T ConvertValue<T>(string text, T defaultValue) {
        // Every exception from the converter is caught, so malformed text silently gives
        // defaultValue.
        try {
            return (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null,
                culture, text);
        } catch {
        }
        return defaultValue;
    }
    protected void WriteInt(string name, int value) {
        shs(name, value.ToString());
    }
    protected void WriteFloat(string name, float value) {
        shs(name, value.ToString());
    }
    protected void WriteBool(string name, bool value) {
        // Booleans are stored as bool.TrueString or bool.FalseString, i.e. True or False.
        shs(name, value ? bool.TrueString : bool.FalseString);
    }
    protected string ReadString(string name, string defaultValue) {
        // A missing node or a node whose text is null both give defaultValue.
        DocumentFragmentNode node = __nd2f483672c0239f6d7dd3c9e().ulc(name);
        if (node != null) {
            string text = node.ixo();
            if (text != null)
                return text;
        }
        return defaultValue;
    }
    protected ElementList2 CreateList(System.Collections.Generic.IEnumerable<string> names) {
        return new NodeIterator((TreeNode)this, names);
    }
    protected ElementList2 CreateNamedList(string name) {
        return new NodeIterator((TreeNode)this, name);
    }
}
