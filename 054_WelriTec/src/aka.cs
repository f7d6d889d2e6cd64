/*
 * Loads a theme into the document's ThemeColors. It takes the theme part found through the ajc
 * argument, or an embedded theme1.xml resource when there is none, and registers the part and its
 * relations. It then walks the theme XML, sending each themeElements child to the font, color or
 * format scheme reader. Font parsing runs on the shared reader field, while the color and format
 * schemes are re-read from position 0 of the same themeStream by separate spr㾨 readers. method_0
 * must run first, because it sets document, themeStream and reader, which every private method
 * uses.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;

internal class aka : IDisposable
{
    /// <summary>
    /// Created in method_0 over themeStream; ReadThemeElements, ReadFontScheme, ReadFonts and
    /// ReadFontAttributes all advance this same instance.
    /// </summary>
    private tb reader;
    private Document document;
    /// <summary>
    /// Holds either the theme part's stream or the embedded resource stream; ReadFormatScheme and
    /// ReadColorScheme move its Position to re-read it from the start.
    /// </summary>
    private Stream themeStream;

    internal aka()
    {
    }

    /// <summary>
    /// Only clears the three references; the stream is not closed here.
    /// </summary>
    void IDisposable.Dispose()
    {
        reader = null;
        document = null;
        themeStream = null;
    }

    internal void method_0(ajc e)
    {
        // A null result means the document has no theme part, which selects the embedded fallback
        // below.
        vy themePart = e.method_57(e.method_61(), "theme");
        document = e.__nf5bc1917cc09e87bf804fa7f();
        // Creates the Themes object on first use so that the dictionary writes below always have a
        // target.
        if (document.Themes == null)
        {
            document.Themes = new ThemeColors(document);
        }
        ThemeColors themes = document.Themes;
        if (themePart != null)
        {
            // The part itself is keyed "theme1"; each relation for which method_3() is false is
            // resolved through e.method_58 and stored under relation.method_0(), and the indexer
            // lets a repeated key overwrite the earlier value.
            themes.method_4().Add("theme1", themePart);
            foreach (wb relation in themePart.method_6())
            {
                if (!relation.method_3())
                {
                    themes.method_4()[relation.method_0()] = e.method_58(themePart.method_9(relation));
                }
            }
            themeStream = themePart.method_4();
        }
        else
        {
            themeStream = sprㇱ.smethod_0("WelriTec.Resources.theme1.xml");
        }
        reader = new tb(themeStream);
        // The theme name comes from the "name" attribute, or the empty string when it is absent.
        themes.method_7(reader.method_19("name", ""));
        while (reader.method_16("theme"))
        {
            // The four listed names fall through to vmethod_1 exactly like unlisted names.
            // themeElements uses continue instead, because ReadThemeElements has already run its
            // own method_16 loop over that element.
            switch (reader.method_6())
            {
                case "themeElements":
                    ReadThemeElements(themes);
                    continue;
                case "custClrLst":
                case "extLst":
                case "extraClrSchemeLst":
                case "objectDefaults":
                    break;
            }
            reader.vmethod_1();
        }
    }

    private void ReadThemeElements(ThemeColors themes)
    {
        while (reader.method_16("themeElements"))
        {
            // Unrecognised children go to vmethod_1. The clrScheme and fmtScheme readers parse
            // through their own readers opened at position 0 of themeStream.
            switch (reader.method_6())
            {
                case "fontScheme":
                    ReadFontScheme(themes);
                    break;
                case "clrScheme":
                    ReadColorScheme(themes);
                    break;
                case "fmtScheme":
                    ReadFormatScheme(themes);
                    break;
                default:
                    reader.vmethod_1();
                    break;
            }
        }
    }

    /// <summary>
    /// Copies the node at the XmlReader's current position into a new UTF-8 MemoryStream; defattr
    /// false omits attributes that come only from DTD or schema defaults. The stream's Position is
    /// not reset after writing, so a caller must rewind it before reading.
    /// </summary>
    internal MemoryStream method_2(XmlReader xmlReader)
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlWriter xmlWriter = XmlHelper.smethod_24(memoryStream, Encoding.UTF8);
        xmlWriter.WriteNode(xmlReader, defattr: false);
        xmlWriter.Flush();
        return memoryStream;
    }

    private void ReadFormatScheme(ThemeColors themes)
    {
        // Stores the scheme as a stream in method_11() under "fmtScheme", adding or replacing it,
        // so only the most recent format scheme is kept.
        MemoryStream formatStream = sz.smethod_13(reader.method_15());
        if (!themes.method_11().ContainsKey("fmtScheme"))
        {
            themes.method_11().Add("fmtScheme", formatStream);
        }
        else
        {
            themes.method_11()["fmtScheme"] = formatStream;
        }
        // The saved position is restored at the end so that the shared tb reader resumes where it
        // was after this second parse from offset 0.
        long position = themeStream.Position;
        themeStream.Position = 0L;
        spr㾨 schemeReader = new spr㾨(themeStream);
        // The format scheme's name comes from the "name" attribute, with an empty default.
        themes.method_14().method_13(schemeReader.ᜀ("name", string.Empty));
        // A single context object is passed to the fill, line and effect readers so that all of
        // them share it.
        spr䕣 context = new spr䕣();
        spr䝱 fillReader = new spr䝣(context);
        spr䝴 lineReader = new spr䝦(context);
        while (schemeReader.ᜅ("fmtScheme"))
        {
            switch (schemeReader.ᜡ())
            {
                case "bgFillStyleLst":
                    ReadBackgroundFillStyles(schemeReader, themes.method_14(), fillReader);
                    break;
                case "fillStyleLst":
                    ReadFillStyles(schemeReader, themes.method_14(), fillReader);
                    break;
                case "lnStyleLst":
                    ReadLineStyles(schemeReader, themes.method_14(), lineReader);
                    break;
                case "effectStyleLst":
                    ReadEffectStyles(schemeReader, themes.method_14(), context);
                    break;
            }
        }
        themeStream.Position = position;
    }

    private void ReadBackgroundFillStyles(spr㾨 schemeReader, FormatScheme formatScheme, spr䝱 fillReader)
    {
        // Each child is handed to the fill reader, and null results are dropped; background fills
        // go to method_2, while ReadFillStyles sends plain fills to method_5.
        while (schemeReader.ᜅ("bgFillStyleLst"))
        {
            spr䛪 fill = fillReader.ᜀ(schemeReader);
            if (fill != null)
            {
                formatScheme.method_2(fill);
            }
        }
    }

    private void ReadFillStyles(spr㾨 schemeReader, FormatScheme formatScheme, spr䝱 fillReader)
    {
        while (schemeReader.ᜅ("fillStyleLst"))
        {
            spr䛪 fill = fillReader.ᜀ(schemeReader);
            if (fill != null)
            {
                formatScheme.method_5(fill);
            }
        }
    }

    private void ReadLineStyles(spr㾨 schemeReader, FormatScheme formatScheme, spr䝴 lineReader)
    {
        // Each child is parsed by the line reader, and non-null results are added through
        // method_8.
        while (schemeReader.ᜅ("lnStyleLst"))
        {
            spr䖉 line = lineReader.ᜀ(schemeReader);
            if (line != null)
            {
                formatScheme.method_8(line);
            }
        }
    }

    private void ReadEffectStyles(spr㾨 schemeReader, FormatScheme formatScheme, spr䕣 context)
    {
        // Unlike fills and lines, every iteration adds a new spr䜊 through method_11 without a null
        // check, even if ReadEffectStyle set nothing on it.
        while (schemeReader.ᜅ("effectStyleLst"))
        {
            spr䜊 effectStyle = new spr䜊();
            ReadEffectStyle(schemeReader, effectStyle, context);
            formatScheme.method_11(effectStyle);
        }
    }

    private void ReadEffectStyle(spr㾨 schemeReader, spr䜊 effectStyle, spr䕣 context)
    {
        spr䝫 effectReader = new spr䝫(context);
        spr䝩 sceneReader = new spr䝩(context);
        // effectLst and effectDag are handled the same way: each installs a fresh spr䕔 and fills
        // it through effectReader via effectStyle.ᜂ(). scene3d and sp3d go to sceneReader's ᜀ and
        // ᜁ, and any other child is passed to ᜩ.
        while (schemeReader.ᜅ("effectStyle"))
        {
            switch (schemeReader.ᜡ())
            {
                case "effectLst":
                    effectStyle.ᜀ(new spr䕔());
                    effectReader.ᜀ(effectStyle.ᜂ(), schemeReader);
                    break;
                case "scene3d":
                    effectStyle.ᜀ(sceneReader.ᜀ(schemeReader));
                    break;
                case "sp3d":
                    effectStyle.ᜀ(sceneReader.ᜁ(schemeReader));
                    break;
                case "effectDag":
                    effectStyle.ᜀ(new spr䕔());
                    effectReader.ᜀ(effectStyle.ᜂ(), schemeReader);
                    break;
                default:
                    schemeReader.ᜩ();
                    break;
            }
        }
    }

    private void ReadColorScheme(ThemeColors themes)
    {
        // The stream is rewound to 0 for this parse and is not restored afterwards, unlike in
        // ReadFormatScheme.
        themeStream.Position = 0L;
        spr䝟 colorReader = new spr䝟(new spr䕣());
        spr㾨 schemeReader = new spr㾨(themeStream);
        while (schemeReader.ᜅ("clrScheme"))
        {
            spr䗥 color = null;
            string colorName = schemeReader.ᜡ();
            string text = schemeReader.ᜡ();
            switch (text)
            {
                // These twelve names are the only ones that can produce a color; for any other
                // name, color stays null and no entry is created.
                case "dk1":
                case "dk2":
                case "lt1":
                case "lt2":
                case "accent1":
                case "accent2":
                case "accent3":
                case "accent4":
                case "accent5":
                case "accent6":
                case "hlink":
                case "folHlink":
                    // The color is parsed only when ᜅ accepts the child's name; otherwise this
                    // slot is skipped.
                    if (schemeReader.ᜅ(schemeReader.ᜡ()))
                    {
                        color = colorReader.ᜁ(schemeReader);
                    }
                    break;
            }
            if (color != null)
            {
                ColorEntry entry = new ColorEntry();
                entry.method_9(colorName);
                entry.method_3(color);
                // The resolved value is computed from color.ᜀ(themes, null).ᜆ(), so it depends on
                // the themes object being filled so far.
                entry.method_1(color.ᜀ(themes, null).ᜆ());
                // The type checks assign a ColorKind: spr䗤 gives const_0, spr䗞 const_1, spr䗟
                // const_2, spr䗢 const_3, spr䗣 const_4 and spr䗠 const_5. Only the spr䗤 and spr䗞
                // branches write to document.ColorScheme.
                if (color is spr䗤)
                {
                    string systemName = (color as spr䗤).ᜂ();
                    string systemValue = (color as spr䗤).ᜃ();
                    entry.method_5(systemName);
                    entry.method_7(systemValue);
                    entry.method_11(ColorKind.const_0);
                    // ColorScheme adds a key only when it is absent, so the first value wins. For
                    // a system color, both its system name and the slot name map to systemValue.
                    if (!document.ColorScheme.ContainsKey(systemName) && systemName != null)
                    {
                        document.ColorScheme.Add(systemName, systemValue);
                    }
                    if (!document.ColorScheme.ContainsKey(colorName))
                    {
                        document.ColorScheme.Add(colorName, systemValue);
                    }
                }
                if (color is spr䗞)
                {
                    string rgbValue = (color as spr䗞).ᜀ();
                    entry.method_11(ColorKind.const_1);
                    entry.method_7(rgbValue);
                    if (!document.ColorScheme.ContainsKey(colorName))
                    {
                        document.ColorScheme.Add(colorName, rgbValue);
                    }
                }
                if (color is spr䗠)
                {
                    entry.method_11(ColorKind.const_5);
                }
                if (color is spr䗣)
                {
                    entry.method_11(ColorKind.const_4);
                }
                if (color is spr䗢)
                {
                    entry.method_11(ColorKind.const_3);
                }
                if (color is spr䗟)
                {
                    entry.method_11(ColorKind.const_2);
                }
                // method_8 uses add-or-replace, so the last entry wins. If "accent1" appears
                // twice, method_8 keeps the second entry while ColorScheme keeps the first entry's
                // value.
                if (!themes.method_8().ContainsKey(colorName))
                {
                    themes.method_8().Add(colorName, entry);
                }
                else
                {
                    themes.method_8()[colorName] = entry;
                }
            }
        }
    }

    private void ReadFontScheme(ThemeColors themes)
    {
        // The name attribute is read here but its value is discarded.
        reader.method_19("name", "");
        while (reader.method_16("fontScheme"))
        {
            switch (reader.method_6())
            {
                case "majorFont":
                    // Major fonts are stored in method_10() and minor fonts in method_9().
                    ReadFonts(true, themes);
                    break;
                case "minorFont":
                    ReadFonts(false, themes);
                    break;
                default:
                    reader.vmethod_1();
                    break;
            }
        }
    }

    private void ReadFonts(bool isMajor, ThemeColors themes)
    {
        // The current element's name (majorFont or minorFont) becomes the name that the method_16
        // loop is bound to.
        string name = reader.method_6();
        while (reader.method_16(name))
        {
            switch (reader.method_6())
            {
                // For cs, ea and latin, the element name is both the dictionary key and the
                // script, and typeface defaults to empty. For example, a latin child under
                // majorFont replaces method_10()["latin"].
                case "cs":
                case "ea":
                case "latin":
                {
                    FontEntry font = new FontEntry();
                    string script = reader.method_6();
                    string typeface = reader.method_19("typeface", string.Empty);
                    font.method_13(typeface);
                    font.method_7(script);
                    if (isMajor)
                    {
                        if (!themes.method_10().ContainsKey(script))
                        {
                            themes.method_10().Add(script, font);
                        }
                        else
                        {
                            themes.method_10()[script] = font;
                        }
                    }
                    else if (!themes.method_9().ContainsKey(script))
                    {
                        themes.method_9().Add(script, font);
                    }
                    else
                    {
                        themes.method_9()[script] = font;
                    }
                    break;
                }
                // A font child is keyed by font.method_6() after its attributes are read, and a
                // repeated key replaces the earlier entry.
                case "font":
                {
                    FontEntry font = new FontEntry();
                    ReadFontAttributes(reader, font);
                    if (isMajor)
                    {
                        if (!themes.method_10().ContainsKey(font.method_6()))
                        {
                            themes.method_10().Add(font.method_6(), font);
                        }
                        else
                        {
                            themes.method_10()[font.method_6()] = font;
                        }
                    }
                    else if (!themes.method_9().ContainsKey(font.method_6()))
                    {
                        themes.method_9().Add(font.method_6(), font);
                    }
                    else
                    {
                        themes.method_9()[font.method_6()] = font;
                    }
                    break;
                }
                default:
                    reader.vmethod_1();
                    break;
            }
        }
    }

    private void ReadFontAttributes(tb attributeReader, FontEntry font)
    {
        // The loop visits attributes while method_27 returns true. A "script" attribute sets both
        // method_11 and method_7 to the same value, "typeface" sets method_13, and all other
        // attributes are ignored.
        while (attributeReader.method_27())
        {
            string text = reader.method_6();
            if (!(text == "script"))
            {
                if (text == "typeface")
                {
                    font.method_13(attributeReader.method_8());
                }
            }
            else
            {
                string script = attributeReader.method_8();
                font.method_11(script);
                font.method_7(script);
            }
        }
    }
}
