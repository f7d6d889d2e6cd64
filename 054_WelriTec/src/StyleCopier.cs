/// <summary>
/// Checks the name, the collection and the style, then picks a SymbolCode2 identifier for the
/// style. A user style is always User. Otherwise the identifier comes from the name, and the name
/// is changed to its style name. If the collection already holds that identifier, the style becomes
/// User. The identifier and the name are then set on the style.
/// </summary>
internal class StyleCopier {
    private StyleCopier() {
    }
    internal static void CopyStyleProperties(string name, WelriTec.Collections.StyleCollection styles, bool isUserStyle, WelriTec.Documents.Style style) {
        SupportUtils.ValidateNotEmpty(name, WelriTec.BookmarkStart.DecodeString("", 6));
        SupportUtils.ThrowIfNull(styles, WelriTec.BookmarkStart.DecodeString("", 6));
        SupportUtils.ThrowIfNull(style, WelriTec.BookmarkStart.DecodeString("", 6));

        SymbolCode2 identifier = isUserStyle ? SymbolCode2.User : DirectionConverter.ToSymbolCode(name);
        if (identifier != SymbolCode2.User) {
            name = DirectionConverter.ToStyleName(name);
        }

        if (styles.InnerList.Contains(identifier)) {
            identifier = SymbolCode2.User;
        }

        int index = StyleIndexLookup.IndexOf(identifier);
        if (index == 4095) {
            index = styles.GetNextIndex();
        }

        style.SetIdentifier(identifier);
        style.Name = name;
    }
}
