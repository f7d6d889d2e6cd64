/*
 * Overrides KeyedItem.Key and exposes three name strings; each is recomputed by
 * PdfNamedAction.DecryptString, with its own numeric argument, on every call.
 */
using LanvoDex.Actions;

internal class FontDescriptorNames : KeyedItem
{

    private const string TrueTypeExtension = "ttf";

    public override string Key { get  {
        return PdfNamedAction.DecryptString("", 16);
    }}

    public string GetBaseFontName()
    {
        return PdfNamedAction.DecryptString("", 9);
    }

    public string GetSubsetTag()
    {
        return PdfNamedAction.DecryptString("", 2);
    }

    public string GetStyleName()
    {
        return PdfNamedAction.DecryptString("", 4);
    }
}
