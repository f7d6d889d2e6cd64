/// <summary>
/// Items are reached by int index through GetItemAt, or by name through GetItemByName. GetCount
/// gives the count for index access.
/// </summary>
internal interface IDocumentView
{
    WelriTec.Document GetDocument();

#if WELRITEC_IDOCUMENTVIEW_GETSETTINGS_UNUSED // implemented and called by nothing built; DrawingXmlWriter2 is declared nowhere and settled by no twin
    DrawingXmlWriter2 GetSettings();
#endif

    void SetTrackingEnabled(bool enabled);

    System.Collections.Generic.List<string> GetNames();

    System.Collections.Generic.List<string> GetValues();

    string GetItemAt(int index);

    string GetItemByName(string name);

    int GetCount();

    void ApplyHeaderFooter(WelriTec.HeaderFooter headerFooter);

    void ApplyAttributes(WelriTec.Formatting.FormatBase attributes, bool flag);
}
