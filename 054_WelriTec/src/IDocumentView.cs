/// <summary>
/// Items are reached by int index through GetItemAt, or by name through GetItemByName. GetCount
/// gives the count for index access.
/// </summary>
internal interface IDocumentView
{
    WelriTec.Document GetDocument();

    DrawingXmlWriter2 GetSettings();

    void SetTrackingEnabled(bool enabled);

    System.Collections.Generic.List<string> GetNames();

    System.Collections.Generic.List<string> GetValues();

    string GetItemAt(int index);

    string GetItemByName(string name);

    int GetCount();

    void ApplyHeaderFooter(WelriTec.HeaderFooter headerFooter);

    void ApplyAttributes(WelriTec.Formatting.FormatBase attributes, bool flag);
}
