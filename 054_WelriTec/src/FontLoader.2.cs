/// <summary>
/// Holds a GDI+ private font collection that fonts are added to from files or unmanaged memory,
/// then looks up families by index, by partial name or by whole name. Every member except Dispose
/// first creates the collection if the field is null. FindFamilyIndex feeds GetFamilyByName, while
/// FindFamilyByNameIn compares whole names without regard to case, including names in given
/// languages.
/// </summary>
internal class FontLoader : System.IDisposable {
    private System.Drawing.Text.PrivateFontCollection fontCollection;

    public int FamilyCount() {
        return GetFamilies().Length;
    }

    private System.Drawing.FontFamily[] GetFamilies() {
        if (fontCollection == null) {
            fontCollection = new System.Drawing.Text.PrivateFontCollection();
        }
        return fontCollection.Families;
    }

    public FontLoader() {
        fontCollection = new System.Drawing.Text.PrivateFontCollection();
    }

    public void Dispose() {
        if (fontCollection != null) {
            fontCollection.Dispose();
        }
    }

    public void AddFontFile(string fileName) {
        if (fontCollection == null) {
            fontCollection = new System.Drawing.Text.PrivateFontCollection();
        }
        fontCollection.AddFontFile(fileName);
    }

    public void AddMemoryFont(System.IntPtr memory, int length) {
        if (fontCollection == null) {
            fontCollection = new System.Drawing.Text.PrivateFontCollection();
        }
        fontCollection.AddMemoryFont(memory, length);
    }

    /// <summary>
    /// Returns the first family whose name contains the text, using an ordinal case-sensitive
    /// check; -1 means no match.
    /// </summary>
    public int FindFamilyIndex(string name) {
        int i = 0;
        int count = GetFamilies().Length;
        while (i < count) {
            if (GetFamilies()[i].Name.Contains(name)) {
                return i;
            }
            i++;
        }
        return -1;
    }

    public System.Drawing.FontFamily GetFamily(int index) {
        if (GetFamilies().Length > index && index >= 0) {
            return GetFamilies()[index];
        }
        return null;
    }

    public System.Drawing.FontFamily GetFamilyByName(string name) {
        // A failed search gives -1, which GetFamily rejects, so the result is null.
        return GetFamily(FindFamilyIndex(name));
    }

    public System.Drawing.FontFamily FindFamilyByNameIn(string name, System.Collections.Generic.List<int> languages) {
        name = name.ToLowerInvariant();
        int count = GetFamilies().Length;
        for (int i = 0; i < count; i++) {
            System.Drawing.FontFamily family = GetFamilies()[i];
            if (name.Equals(family.Name.ToLowerInvariant())) {
                return family;
            }
            // Each language id goes to FontFamily.GetName, so a family also matches on its name in
            // that language; an empty list checks only the primary name.
            if (languages.Count > 0) {
                foreach (int language in languages) {
                    string localName = family.GetName(language).ToLowerInvariant();
                    if (name.Equals(localName)) {
                        return family;
                    }
                }
            }
        }
        return null;
    }
}
