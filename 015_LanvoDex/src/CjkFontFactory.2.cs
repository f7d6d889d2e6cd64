/*
 * Builds a CjkFontInfo for each of seven PdfCjkFontFamily values from a font size and a
 * PdfFontStyle. CreateFont is the only public entry. It sends each family to its own private
 * builder and then writes the name and aspect fields that every family shares. Each builder
 * creates the info and attaches a FontProgram. It appends width entries, sets the vertical
 * metrics, the size and the height, and chooses a .pfa resource path from the Bold and Italic
 * bits. The class keeps no state; the one constant is the only class-level value.
 */
using System;
using LanvoDex.Graphics;

/// <summary>
///base font instance factory
/// </summary>
internal sealed class CjkFontFactory
{
    /// <summary>
    /// Holds the same value, 1.52, as the literal that CreateFont writes into both reduced aspect
    /// fields.
    /// </summary>
    const float ext = 1.52F;
    /// <summary>
    /// Private so that no instance can be made; every member used is static.
    /// </summary>
    private CjkFontFactory()
	{
	}

    /// <summary>
    /// Returns a fully populated info for a supported family. Every other enum value, including an
    /// undefined cast integer, throws an ArgumentException instead of returning null.
    /// </summary>
    public static CjkFontInfo CreateFont(PdfCjkFontFamily fontFamily,
        PdfFontStyle sytle, float size)
    {
        // Starts as null, but each case either assigns it or throws, so it is never null after the
        // switch.
        CjkFontInfo font = null;
        switch (fontFamily)
        {
            case PdfCjkFontFamily.MonotypeSungLight:
                font = CreateMonotypeSungLight(fontFamily, sytle, size);
                break;
            case PdfCjkFontFamily.HeiseiMinchoW3:
                font = CreateHeiseiMinchoW3(fontFamily, sytle, size);
                break;
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                font = CreateHanyangSystemsGothicMedium(fontFamily, sytle, size);
                break;
            case PdfCjkFontFamily.SinoTypeSongLight:
                font = CreateSinoTypeSongLight(fontFamily, sytle, size);
                break;
            case PdfCjkFontFamily.MonotypeHeiMedium:
                font = CreateMonotypeHeiMedium(fontFamily, sytle, size);
                break;
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
                font = CreateHeiseiKakuGothicW5(fontFamily, sytle, size);
                break;
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                font = CreateHanyangSystemsShinMyeongJoMedium(fontFamily, sytle, size);
                break;
            default:
                // The second argument is the parameter name, so callers see which argument was
                // rejected.
                throw new ArgumentException("The font family is not supported.", "fontFamily");
        }
        // Uses the enum member's name as the font name; for example, HeiseiMinchoW3 gives
        // "HeiseiMinchoW3". This is done here, after dispatch, so no builder has to set it.
        font._fontName = ((object)fontFamily).ToString();
        // Overrides whatever a builder might have set: both aspect fields are always 1.52 for
        // every family.
        font._reducedCjkMaspect = 1.52f;
        font._reducedCjkHeightAspect = 1.52f;
        return font;
    }

    /// <summary>
    /// Builds the Gothic Medium variant. It is the only builder whose style bits choose among
    /// different resource files.
    /// </summary>
    private static CjkFontInfo CreateHanyangSystemsGothicMedium(PdfCjkFontFamily fontFamily,
        PdfFontStyle sytle, float size)
    {
        CjkFontInfo font = new CjkFontInfo();
        // The value 1000 goes to the FontProgram constructor, and the Append calls below add
        // entries after the program has been handed to SetWidths.
        FontProgram map = new FontProgram(1000);
        font.SetWidths(map);
        // Adds a range entry for codes 0x0001 through 0x007F with the value 500; every builder in
        // this class starts with this same entry.
        map.Append(new BoundedRange(0x0001, 0x007F, 500));
        map.Append(new BoundedRange(0x1F9E, 0x1FFE, 500));
        font._maxY = 931;
        font._minY = -225;
        font._size = size;
        // The height is the full span between the extents, 931 - (-225) = 1156. It must be
        // computed after _maxY and _minY are set.
        font._height = font._maxY - font._minY;

        // Tests the flag bits, so a style can carry both Bold and Italic at once.
        bool bold = (sytle & PdfFontStyle.Bold) != 0;
        bool italic = (sytle & PdfFontStyle.Italic) != 0;
        // Checks the combined case first, because the single-flag branches would otherwise catch
        // it. For example, Bold|Italic gives HYrk.pfa, Bold alone gives HYb.pfa, Italic alone also
        // gives HYrk.pfa, and neither gives HYr.pfa.
        if (bold && italic)
        {
            font._path = "/Resources/HYrk.pfa";
        }
        else if (bold)
        {
            font._path = "/Resources/HYb.pfa";
        }
        else if (italic)
        {
            font._path = "/Resources/HYrk.pfa";
        }
        else
        {
            font._path = "/Resources/HYr.pfa";
        }
        return font;
    }
    /// <summary>
    /// Same layout as the other builders, with a second range of 0x3550 to 0x35AE.
    /// </summary>
    private static CjkFontInfo CreateMonotypeSungLight(PdfCjkFontFamily fontFamily, PdfFontStyle sytle, float size)
    {
        CjkFontInfo font = new CjkFontInfo();
        FontProgram map = new FontProgram(1000);
        font.SetWidths(map);
        map.Append(new BoundedRange(0x0001, 0x007F, 500));
        map.Append(new BoundedRange(0x3550, 0x35AE, 500));
        font._maxY = 931;
        font._minY = -225;
        font._size = size;
        font._height = font._maxY - font._minY;

        bool bold = (sytle & PdfFontStyle.Bold) != 0;
        bool italic = (sytle & PdfFontStyle.Italic) != 0;
        // For this family all four style branches assign the same MSung-Light resource.
        if (bold && italic)
        {
            font._path = "/Resources/MSung-Light.pfa";
        }
        else if (bold)
        {
            font._path = "/Resources/MSung-Light.pfa";
        }
        else if (italic)
        {
            font._path = "/Resources/MSung-Light.pfa";
        }
        else
        {
            font._path = "/Resources/MSung-Light.pfa";
        }
        return font;
    }
    /// <summary>
    /// Shares the width entries and metrics of CreateMonotypeSungLight; only the resource path
    /// differs.
    /// </summary>
    private static CjkFontInfo CreateMonotypeHeiMedium(PdfCjkFontFamily fontFamily, PdfFontStyle sytle, float size)
    {
        CjkFontInfo font = new CjkFontInfo();
        FontProgram map = new FontProgram(1000);
        font.SetWidths(map);
        map.Append(new BoundedRange(0x0001, 0x007F, 500));
        map.Append(new BoundedRange(0x3550, 0x35AE, 500));
        font._maxY = 931;
        font._minY = -225;
        font._size = size;
        font._height = font._maxY - font._minY;

        bool bold = (sytle & PdfFontStyle.Bold) != 0;
        bool italic = (sytle & PdfFontStyle.Italic) != 0;
        if (bold && italic)
        {
            font._path = "/Resources/MHei-Medium.pfa";
        }
        else if (bold)
        {
            font._path = "/Resources/MHei-Medium.pfa";
        }
        else if (italic)
        {
            font._path = "/Resources/MHei-Medium.pfa";
        }
        else
        {
            font._path = "/Resources/MHei-Medium.pfa";
        }
        return font;
    }
    /// <summary>
    /// Its second range runs from 0x00E7 to 0x0278, which is the same as CreateHeiseiKakuGothicW5.
    /// </summary>
    private static CjkFontInfo CreateHeiseiMinchoW3(PdfCjkFontFamily fontFamily, PdfFontStyle sytle, float size)
    {
        CjkFontInfo font = new CjkFontInfo();
        FontProgram map = new FontProgram(1000);
        font.SetWidths(map);
        map.Append(new BoundedRange(0x0001, 0x007F, 500));
        map.Append(new BoundedRange(0x00E7, 0x0278, 500));
        font._maxY = 931;
        font._minY = -225;
        font._size = size;
        font._height = font._maxY - font._minY;

        bool bold = (sytle & PdfFontStyle.Bold) != 0;
        bool italic = (sytle & PdfFontStyle.Italic) != 0;
        if (bold && italic)
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        else if (bold)
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        else if (italic)
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        else
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        return font;
    }
    /// <summary>
    /// This is the only builder that mixes range entries with WidthArray entries.
    /// </summary>
    private static CjkFontInfo CreateSinoTypeSongLight(PdfCjkFontFamily fontFamily, PdfFontStyle sytle, float size)
    {
        CjkFontInfo font = new CjkFontInfo();
        FontProgram map = new FontProgram(1000);
        font.SetWidths(map);
        map.Append(new BoundedRange(0x0001, 0x007F, 500));
        map.Append(new BoundedRange(0x032E, 0x03AB, 500));
        // Each WidthArray starts at a single code, 0x1E20 and then 0x1E24, and carries a
        // one-element array, 500.
        map.Append(new WidthArray(0x1E20, new int[] { (500) }));
        map.Append(new WidthArray(0x1E24, new int[] { (500) }));
        font._maxY = 931;
        font._minY = -225;
        font._size = size;
        font._height = font._maxY - font._minY;

        bool bold = (sytle & PdfFontStyle.Bold) != 0;
        bool italic = (sytle & PdfFontStyle.Italic) != 0;
        // Every style branch assigns the HeiseiMin-W3 resource path, the same path that
        // CreateHeiseiMinchoW3 uses.
        if (bold && italic)
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        else if (bold)
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        else if (italic)
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        else
        {
            font._path = "/Resources/HeiseiMin-W3.pfa";
        }
        return font;
    }
    /// <summary>
    /// Its width entries and metrics match CreateHeiseiMinchoW3, but it points at a different
    /// resource.
    /// </summary>
    private static CjkFontInfo CreateHeiseiKakuGothicW5(PdfCjkFontFamily fontFamily, PdfFontStyle sytle, float size)
    {
        CjkFontInfo font = new CjkFontInfo();
        FontProgram map = new FontProgram(1000);
        font.SetWidths(map);
        map.Append(new BoundedRange(0x0001, 0x007F, 500));
        map.Append(new BoundedRange(0x00E7, 0x0278, 500));
        font._maxY = 931;
        font._minY = -225;
        font._size = size;
        font._height = font._maxY - font._minY;

        bool bold = (sytle & PdfFontStyle.Bold) != 0;
        bool italic = (sytle & PdfFontStyle.Italic) != 0;
        if (bold && italic)
        {
            font._path = "/Resources/KozMinPro-Regular.pfa";
        }
        else if (bold)
        {
            font._path = "/Resources/KozMinPro-Regular.pfa";
        }
        else if (italic)
        {
            font._path = "/Resources/KozMinPro-Regular.pfa";
        }
        else
        {
            font._path = "/Resources/KozMinPro-Regular.pfa";
        }
        return font;
    }
    /// <summary>
    /// Its ranges match CreateHanyangSystemsGothicMedium, but every style resolves to a single
    /// resource here.
    /// </summary>
    private static CjkFontInfo CreateHanyangSystemsShinMyeongJoMedium(PdfCjkFontFamily fontFamily, PdfFontStyle sytle, float size)
    {
        CjkFontInfo font = new CjkFontInfo();
        FontProgram map = new FontProgram(1000);
        font.SetWidths(map);
        map.Append(new BoundedRange(0x0001, 0x007F, 500));
        map.Append(new BoundedRange(0x1F9E, 0x1FFE, 500));
        font._maxY = 931;
        font._minY = -225;
        font._size = size;
        font._height = font._maxY - font._minY;

        bool bold = (sytle & PdfFontStyle.Bold) != 0;
        bool italic = (sytle & PdfFontStyle.Italic) != 0;
        if (bold && italic)
        {
            font._path = "/Resources/KozPro-Regular.pfa";
        }
        else if (bold)
        {
            font._path = "/Resources/KozPro-Regular.pfa";
        }
        else if (italic)
        {
            font._path = "/Resources/KozPro-Regular.pfa";
        }
        else
        {
            font._path = "/Resources/KozPro-Regular.pfa";
        }
        // Returns without a name or aspect values; CreateFont fills those in after this call.
        return font;
    }
}
