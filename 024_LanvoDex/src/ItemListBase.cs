/// <summary>
/// Contract returning entries as an untyped ArrayList, plus a separate set of text layout options.
/// </summary>
internal interface ItemListBase {
    System.Collections.ArrayList ReadEntries();
    ITextLayoutOptions GetLayoutOptions();
}
