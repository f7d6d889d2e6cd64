namespace LanvoDex.General
{
    /// <summary>
    /// The field type (/FT) of the form field whose appearance the page renderer draws; the renderer tells
    /// text fields (Tx) from the rest (None). Written from its callers.
    /// </summary>
    internal enum FormFieldFTType
    {
        None,
        Tx
    }
}
