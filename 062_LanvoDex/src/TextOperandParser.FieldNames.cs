// Two fields of TextOperandParser.cs under the names the parts of TextOperandParser other than FontLookup and RenderFonts use: the font dictionary
// (fontSource; TextOperandParser.cs holds it as fontDictionary, set by the constructor; BindFontContext "sets the font
// dictionary" through fontSource) and the simple font's encoding (currentEncoding; TextOperandParser.cs declares it as
// charEncoding, the type CreateEncoding returns, and uses it nowhere else; 062 EncodingMap, of which 024 ActionBase is a copy).
using System.Collections.Generic;

internal partial class TextOperandParser
{
    private PdfDictionary fontSource
    {
        get { return fontDictionary; }
        set { fontDictionary = value; }
    }

    private EncodingMap currentEncoding
    {
        get { return charEncoding; }
        set { charEncoding = value; }
    }

    // The installed-font index (normalized family name -> its font files) under the names TextOperandParser.FontLookup uses:
    // IndexFontFiles fills FileGroups, FindFontEntry/LoadFont read GetFileGroups(); TextOperandParser.cs keeps it as
    // fontTable, returned by FontTable (which builds it on first use). One field: 062's copy FontTool has it as fileIndex,
    // filled by BuildFileIndex and returned by FontTable.
    private static System.Collections.Hashtable FileGroups
    {
        get { return fontTable; }
        set { fontTable = value; }
    }

    private static System.Collections.Hashtable GetFileGroups()
    {
        if (fontTable == null)
        {
            IndexFontFiles();
        }
        return fontTable;
    }

    // Three more fields of TextOperandParser.cs (declared there and used nowhere else) under the parts' names: the font-name
    // map CharacterMap() builds (characterMap = fontNameMap; 062's copy FontResolver.3 names the getter FontNameMap()), the
    // cached font entry GetCurrentPair()/ResolveFontEntry keep (cachedEntry = fontEntry; 062: FallbackEntry()), and the style
    // the Style getter parses once (style = fontStyle).
    private Dictionary<string, string> characterMap
    {
        get { return fontNameMap; }
        set { fontNameMap = value; }
    }

    private KeyValuePair<string, string> cachedEntry
    {
        get { return fontEntry; }
        set { fontEntry = value; }
    }

    private System.Drawing.FontStyle style
    {
        get { return fontStyle; }
        set { fontStyle = value; }
    }

    // The font's name as read from the font dictionary, before ResolveFontName maps it (TextOperandParser.ResolveFont keeps it in label,
    // Label() returns it): TextOperandParser.cs declares it as rawFontName (string.Empty) and uses it nowhere else.
    private string label
    {
        get { return rawFontName; }
        set { rawFontName = value; }
    }

    // The last text shown through the font and its raw form (TextOperandParser.ProcessTextOperand stores _chars/_unicodechars here when the font
    // is loaded; TextOperandParser.DrawGlyphs decodes them again with DecodeText(text, rawText) when a glyph index runs out of range).
    // No field of TextOperandParser.cs or of its copies holds them.
    private string DefaultFontName = string.Empty;

    private string DefaultFontStyle = string.Empty;

    // The font's last character code as TextOperandParser.Encoding IsEncodable reads it (position < 32 && position != -1): TextOperandParser.cs
    // keeps the LastChar entry in lastChar (-1 until read); 024's copy FontCatalog.10 reads it as lastCode at the same spot.
    private int position
    {
        get { return lastChar; }
    }

    // Set by TextOperandParser.ResolveFont when the font name maps to the Wingdings fallback for a symbol font (024's copy FontCatalog.12 sets
    // isResolved2 there); no field of TextOperandParser.cs holds it.
    private bool fontResolved;

    // The TJ array's number before a string (TextOperandParser.ProcessTextOperand ProcessTextOperand sets it before the show callback and 0 after;
    // 024's copy FontCatalog.7 calls it SetTextAdjustment): TextOperandParser.cs keeps it in scale (Scale), which
    // TextOperandParser.DrawGlyphs DrawGlyphs reads (a line-break glyph is skipped while it is 0) and nothing else sets.
    internal void SetKerning(float value)
    {
        Scale = value;
    }
}
