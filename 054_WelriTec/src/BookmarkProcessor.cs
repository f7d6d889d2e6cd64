/*
 * Reads font entries from a document stream reader taken from the context and records them in the
 * context. ProcessBookmarks runs the outer loop: it hands each element that matches a looked-up
 * string to ReadFontEntry and steps past any other element. ReadFontEntry collects an alternate
 * name, font name, family, pitch and charset from the element's children. It then records the font
 * name against its alternate name in a context dictionary and appends a built FontInfo to the
 * context's font list. Both methods use the reader returned by context.wwf(), so ReadFontEntry
 * moves the position that the outer loop continues from.
 */
using System;
using WelriTec;

internal class BookmarkProcessor
{
    private BookmarkProcessor()
    {
    }

    /// <summary>
    /// Repeats while the reader call jgy, given the looked-up string, returns true. Each pass
    /// either reads a matching element in full or calls the argument-less jgy to move past it.
    /// </summary>
    internal static void ProcessBookmarks(DocumentContext4 context)
    {
        string value;
        DocumentStreamReader textParser;

        textParser = context.wwf();
        while (textParser.jgy(BookmarkStart.b("", 6)))
        {
            value = textParser.jgq();
            if (value != null && value == BookmarkStart.b("", 6))
            {
                ReadFontEntry(context);
            }
            else
            {
                textParser.jgy();
            }
        }
    }

    private static void ReadFontEntry(DocumentContext4 context)
    {
        string[] array;
        FontInfo resultFont;
        string strB;
        DocumentStreamReader textParser;
        string altName;
        string fontName;
        string familyName;
        string pitchName;
        string charsetName;

        textParser = context.wwf();
        altName = null;
        fontName = null;
        familyName = null;
        pitchName = null;
        charsetName = null;
        // Reads child values until jhb returns false; a pass where jgq gives null reads no value.
        while (textParser.jhb())
        {
            if ((strB = textParser.jgq()) == null)
            {
                continue;
            }
            if (strB == BookmarkStart.b("", 5))
            {
                // The alternate name is the text before the first comma, trimmed of spaces, after
                // every occurrence of the looked-up string is removed; for example "A, B" gives
                // "A".
                array = textParser.jgs().Replace(BookmarkStart.b("", 5), "").Split(new char[]
                {
                    ','
                });
                if (array.Length > 0)
                {
                    altName = array[0].Trim(new char[]
                    {
                        ' '
                    });
                }
            }
            else if (strB == BookmarkStart.b("", 5))
            {
                fontName = textParser.jgs();
            }
            else if (strB == BookmarkStart.b("", 5))
            {
                familyName = textParser.jgs();
            }
            else if (strB == BookmarkStart.b("", 5))
            {
                pitchName = textParser.jgs();
            }
            else if (strB == BookmarkStart.b("", 5))
            {
                charsetName = textParser.jgs();
            }
        }
        // Without a font name nothing is recorded, not even the alternate name.
        if (fontName == null)
        {
            return;
        }
        // Only the first alternate name seen for a font name is kept, but every entry that has a
        // font name still adds a FontInfo below.
        if (!context.wxd().ContainsKey(fontName))
        {
            context.wxd().Add(fontName, altName);
        }
        resultFont = new FontInfo();
        resultFont.jbk(fontName);
        // Family and pitch are set only when SupportUtils.HasText accepts their text;
        // CharacterCodes turns the names into values.
        if (SupportUtils.HasText(familyName))
        {
            resultFont.jbk(CharacterCodes.NameToFontFamilyKind(familyName));
        }
        if (SupportUtils.HasText(pitchName))
        {
            resultFont.jbk(CharacterCodes.NameToFontPitch(pitchName));
        }
        // Only a charset equal to the looked-up string passes 2 to jbk; any other charset leaves
        // that value unset.
        if (charsetName == BookmarkStart.b("", 5))
        {
            resultFont.jbk(2);
        }
        context.wwd().FontInfoList.adtm(resultFont);
    }
}
