/// <summary>
/// Reads shape settings for the element under the context's reader and, when they are
/// ExtendedSettings, appends an empty field for the owner with the given character format and
/// style. ApplyCharacterStyle clears the current name, reads the settings and their attributes, and
/// then skips child elements. The order matters because the reader is shared: attributes must be
/// read while the reader is still on the element, before the children are skipped. The attribute
/// lookup table is a static field on LookupTables, so it is built on first use and reused by every
/// later call.
/// </summary>
internal class BookmarkStyler {
    private BookmarkStyler() {
    }
    internal static void ApplyCharacterStyle(DocumentContext4 context, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat characterFormat, WelriTec.Documents.Style style) {
        context.SetCurrentName(null);
        ShapeSettings settings = ReadShapeSettings(context);
        SkipChildElements(context);
        // Settings that are null, or that are not ExtendedSettings, add no field, but the children
        // have already been skipped either way.
        if (settings is ExtendedSettings) {
            FieldWriter.AppendEmptyField(context, owner, settings as ExtendedSettings, characterFormat, style);
        }
    }
    /// <summary>
    /// The settings object comes from the context's shape store, keyed by one attribute value; if
    /// the store returns null, the method returns before reading any attributes.
    /// </summary>
    private static ShapeSettings ReadShapeSettings(DocumentContext4 context) {
        DocumentStreamReader reader = context.GetReader();
        ShapeSettings settings = context.GetShapeStore().FindSettings(reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", 1), ""));
        if (settings == null) {
            return null;
        }

        reader.BeginAttributes();
        while (reader.MoveToNextAttribute()) {
            // Namespace declarations are not shape attributes, so they never reach the name
            // lookup.
            if (context.IsNamespaceDeclaration(reader)) {
                continue;
            }

            string attributeName;
            if ((attributeName = reader.ReadLocalName()) == null) {
                continue;
            }

            // The table is filled once with 17 names mapped to indices 0 through 16 and kept for
            // all later attributes and calls.
            if (LookupTables.ShapeAttributeMap == null) {
                System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(17);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 0);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 1);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 2);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 3);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 4);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 5);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 6);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 7);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 8);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 9);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 10);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 11);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 12);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 13);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 14);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 15);
                map.Add(WelriTec.BookmarkStart.DecodeString("", 1), 16);
                LookupTables.ShapeAttributeMap = map;
            }

            int attributeIndex;
            // Names that are not in the table are skipped without reading their values.
            if (!LookupTables.ShapeAttributeMap.TryGetValue(attributeName, out attributeIndex)) {
                continue;
            }

            // Only indices 0 and 1 change the settings; the other indices in the table are matched
            // but left without effect.
            switch (attributeIndex) {
            case 0:
                // The attribute text is parsed as a double and stored on the same settings object
                // the store returned, so the change is visible to anyone else holding it.
                settings.Opacity = UnitConverter4.ParseDouble(reader.ReadValue());
                break;
            case 1:
                settings.Weight = UnitConverter4.ParseDouble(reader.ReadValue());
                break;
            default:
                break;
            }
        }

        return settings;
    }
    /// <summary>
    /// Moves past every matching child element in turn, so the reader ends after the last one.
    /// </summary>
    private static void SkipChildElements(DocumentContext4 context) {
        DocumentStreamReader reader = context.GetReader();
        while (reader.ReadToChild(WelriTec.BookmarkStart.DecodeString("", 19))) {
            context.GetReader().ReadLocalName();
            reader.SkipElement();
        }
    }
}
