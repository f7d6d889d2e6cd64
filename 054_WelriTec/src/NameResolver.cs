/// <summary>
/// Maps a name to a fixed output string through a lookup table built on the first call that passes
/// a non-null name. The table maps each of 16 keys to an index from 0 to 15. A switch then turns
/// that index into the matching result. A null name, or a name not in the table, falls through to
/// one fallback string at the end.
/// </summary>
internal class NameResolver {
    /// <summary>
    /// Holds key-to-index entries. It stays null until the first call with a non-null name fills
    /// it, and is reused by every later call.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> nameIndices;

    internal static string ResolveName(string name) {
        int index;
        if (name != null) {
            if (nameIndices == null) {
                // The table is filled in a local variable and stored in the field only once all 16
                // entries are added. Dictionary.Add throws ArgumentException if two decoded keys
                // are equal, so every key must be distinct.
                System.Collections.Generic.Dictionary<string, int> indices = new System.Collections.Generic.Dictionary<string, int>(16);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 0);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 1);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 2);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 3);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 4);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 5);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 6);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 7);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 8);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 9);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 10);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 11);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 12);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 13);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 14);
                indices.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 17), 15);
                nameIndices = indices;
            }
            // Lookup is case-sensitive with the default string comparer. A name found at index 3,
            // for example, returns the string in case 3.
            if (nameIndices.TryGetValue(name, out index)) {
                switch (index) {
                case 0:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 1:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 2:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 3:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 4:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 5:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 6:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 7:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 8:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 9:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 10:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 11:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 12:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 13:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 14:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                case 15:
                    return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
                }
            }
        }
        // Reached for a null name, for a name missing from the table, and for any index outside 0
        // to 15, though the table holds only those indices.
        return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
    }

    public NameResolver() {
    }
}
