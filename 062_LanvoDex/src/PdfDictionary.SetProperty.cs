// SetProperty by PdfName key, as the page resources call it (PdfResources.AddFont/AddImage/AddTemplate...):
// the same as the string-key form, through the PdfName indexer.
internal partial class PdfDictionary
{
    internal void SetProperty(PdfName key, IPdfPrimitive primitive)
    {
        if (primitive == null)
        {
            m_items.Remove(key);
            return;
        }

        this[key] = primitive;
    }

    // 062 PdfAnnotation sets its entries by the PdfName keys (PdfName.BS/Border/T/F): the string-key forms.
    internal void SetProperty(PdfName key, IPdfWrapper wrapper)
    {
        SetProperty(key.Value, wrapper);
    }

    internal void SetString(PdfName key, string value)
    {
        SetString(key.Value, value);
    }

    internal void SetInt(PdfName key, int value)
    {
        SetInt(key.Value, value);
    }

    // 024 PdfDictionary's tracked flag (the cross table packs only tracked dictionaries into object streams; the
    // encryption dictionary is set untracked): B's SetTracked stores it in the 015 copy's IsLocal.
    internal bool GetTracked()
    {
        return IsLocal;
    }

    // The key names 062 PdfPageBase.Properties reads a page dictionary by (Contents, Rotate): the names of the keys themselves,
    // as the constant names say (held by no folder).
    internal static class DictionaryProperties
    {
        internal const string Contents = "Contents";
        internal const string Rotate = "Rotate";
    }

    // The typed setters and the string getter 062 ContentStreamParser builds an inline image's dictionary with (ᜀ(key, int),
    // ᜀ(key, float), ᜂ(key, text), ᜉ(key), ᜀ(key, values)); 024's copy of the parser (ContentStreamParser.2) names them
    // SetInteger/SetReal/SetText/GetString, this copy SetNumber/SetNumber/SetString/GetDictionary/SetArray.
    internal void ᜀ(string key, int value) { SetNumber(key, value); }
    internal void ᜀ(string key, float value) { SetNumber(key, value); }
    internal void ᜂ(string key, string value) { SetString(key, value); }
    internal PdfString ᜉ(string key) { return GetDictionary(key); }
    internal void ᜀ(string key, IPdfPrimitive[] values) { SetArray(key, values); }
}
