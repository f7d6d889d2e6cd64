/// <summary>
/// Describes a text content control whose rich-text choice, fixed at construction, decides the tag
/// type it reports.
/// </summary>
internal class TextControlProperties : WelriTec.Documents.SdtControlProperties {
    private bool isRichText;
    private bool isChecked;

    internal TextControlProperties(bool richText)
    {
        isRichText = richText;
    }
    internal bool IsChecked
    {
        get { return isChecked; }
        set { isChecked = value; }
    }
    /// <summary>
    /// False gives plain Text and true gives RichText; IsChecked plays no part in this choice.
    /// </summary>
    internal override WelriTec.Documents.SdtType GetSdtType()
    {
        if (!isRichText)
        {
            return WelriTec.Documents.SdtType.Text;
        }
        return WelriTec.Documents.SdtType.RichText;
    }
}
