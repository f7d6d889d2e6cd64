/*
 * Reads font entries from the reader held by a ConversionContext. ReadFontTable walks the children
 * and hands each matching element to ReadFont, which reads that element's attributes from the same
 * reader. ReadFont then adds an EmbeddedFont to the document's FontInfoList and records a
 * style-name-to-family-name entry in the context's font-name map.
 */
using System;
using WelriTec;

internal class FontTableReader {

    private FontTableReader() {
    }

    internal static void ReadFontTable(ConversionContext context) {
        string text;
        var reader = context.GetReader();

        // Children whose name does not match are passed to Skip, so the loop moves past them
        // instead of reading their contents as siblings.
        while (reader.ReadChild(BookmarkStart.b("", 12))) {
            if ((text = reader.GetLocalName()) != null && text == BookmarkStart.b("", 12)) {
                ReadFont(context);
                continue;
            }

            reader.Skip();
        }
    }

    private static void ReadFont(ConversionContext context) {
        var reader = context.GetReader();
        string name;
        string familyName = null;
        string styleName = null;
        string genericFamily = null;
        string pitch = null;
        string charset = null;

        while (reader.MoveToNextAttribute()) {
            if ((name = reader.GetLocalName()) == null) {
                continue;
            }

            if (name == BookmarkStart.b("", 10)) {
                // The value keeps only its first comma-separated entry, with spaces trimmed, so
                // "Arial, Helvetica" gives "Arial".
                var value = reader.GetValue().Replace(BookmarkStart.b("", 10), "");
                string[] parts = value.Split(new char[] { ',' });
                if (parts.Length > 0) {
                    familyName = parts[0].Trim(new char[] { ' ' });
                }
            } else if (name == BookmarkStart.b("", 10)) {
                styleName = reader.GetValue();
            } else if (name == BookmarkStart.b("", 10)) {
                genericFamily = reader.GetValue();
            } else if (name == BookmarkStart.b("", 10)) {
                pitch = reader.GetValue();
            } else if (name == BookmarkStart.b("", 10)) {
                charset = reader.GetValue();
            }
        }

        // Without a style name the element is dropped entirely: no map entry and no font.
        if (styleName == null) {
            return;
        }

        if (!DataUtilities.HasText(familyName)) {
            familyName = styleName;
        }

        // Only the first element for a style name fills the map. Later duplicates keep the earlier
        // family but still add another EmbeddedFont below.
        if (!context.GetFontNames().ContainsKey((object) styleName)) {
            context.GetFontNames().Add((object) styleName, (object) familyName);
        }

        var font = new EmbeddedFont();
        font.SetName(styleName);
        if (DataUtilities.HasText(genericFamily)) {
            font.SetFamily(EnumConverter.ToFontFamily(genericFamily));
        }

        if (DataUtilities.HasText(pitch)) {
            font.SetPitch(EnumConverter.ToFontPitch(pitch));
        }

        // Charset is set only for one specific attribute value. Any other value leaves the font's
        // default.
        if (charset == BookmarkStart.b("", 10)) {
            font.SetCharset(2);
        }

        context.GetDocument().FontInfoList.Add(font);
    }
}
