/*
 * Serializes a theme into the Writer's element-coded stream: a Theme scope, the theme name, then
 * one child holding color-scheme entries, major and minor font tables, and the format scheme's
 * fill, line and background-fill styles. Elements are bracketed by BeginElement and EndElement,
 * and attributes sit between ElementBeginMarker and ElementEndMarker, written through typed
 * attribute calls or as raw index and value bytes. WriteChild and WriteList supply that bracketing
 * around a WriteAction callback, so the section methods compose by passing one another as
 * delegates. Enum values become small byte codes through switch statements.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;

internal class ThemeWriter2 : WriterBase
{
    /// <summary>
    /// Callback that writes one element's content for a value; WriteChild and WriteList issue
    /// BeginElement and EndElement around it, so a callback writes only what goes inside.
    /// </summary>
    internal delegate void WriteAction<T>(T value);

    internal ThemeWriter2(DocumentFormatWriter formatWriter, ref Document document, byte code = 9)
        : base(ref formatWriter, ref document, code)
    {
    }

    /// <summary>
    /// Top-level call for a whole theme; the using block disposes the Theme scope once WriteFontSet
    /// returns or throws.
    /// </summary>
    internal void WriteWrapped(ThemeColors theme)
    {
        using (new WriteScope(ref Writer, (byte)ThemeCodes.Theme, 0))
        {
            WriteFontSet(theme);
        }
    }

    /// <summary>
    /// Writes the theme name as attribute 0 of the enclosing element, then child 0 filled by
    /// WriteSections. As everywhere in this class, the attribute block is finished before any child
    /// element starts.
    /// </summary>
    internal void WriteFontSet(ThemeColors theme)
    {
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        Writer.WriteStringAttribute(0, theme.GetName());
        Writer.WriteByte(UnitConverter.ElementEndMarker);
        WriteChild<ThemeColors>(0, theme, new WriteAction<ThemeColors>(WriteSections));
    }

    /// <summary>
    /// Nothing checks value, so a null reaches the callback, and the element is still begun and
    /// ended even when the callback writes nothing, as several callbacks here do on null.
    /// </summary>
    internal void WriteChild<T>(byte code, T value, WriteAction<T> action)
    {
        Writer.BeginElement(code);
        action(value);
        Writer.EndElement();
    }

    /// <summary>
    /// Fixed layout of the theme child: child 0 holds the color-scheme entries, child 1 the major
    /// and minor font tables, child 2 the format scheme.
    /// </summary>
    internal void WriteSections(ThemeColors theme)
    {
        WriteChild<ThemeColors>(0, theme, new WriteAction<ThemeColors>(WriteFontNames));
        WriteChild<ThemeColors>(1, theme, new WriteAction<ThemeColors>(WriteFontTables));
        WriteChild<FormatScheme>(2, theme.GetFormatScheme(), new WriteAction<FormatScheme>(WriteFormatScheme));
    }

    /// <summary>
    /// Despite its name, writes the color scheme: attribute 0 is the fixed text "Office", then one
    /// child per color-scheme key, whose element code comes from ParseSchemeColorIndex of the key
    /// and whose content comes from WriteColorEntry.
    /// </summary>
    internal void WriteFontNames(ThemeColors theme)
    {
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        Writer.WriteStringAttribute(0, "Office");
        Writer.WriteByte(UnitConverter.ElementEndMarker);
        // The keys are copied into a list for indexed access; children follow the dictionary's
        // enumeration order, while their codes come from the key names.
        List<string> list = new List<string>(theme.GetColorScheme().Keys);
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            WriteChild<ColorEntry>(UnitConverter.ParseSchemeColorIndex(list[i]), theme.GetColorScheme()[list[i]], new WriteAction<ColorEntry>(WriteColorEntry));
        }
    }

    /// <summary>
    /// Writes one color as its own element inside the caller's element: 1 for RGB, 2 for preset, 3
    /// for scheme and placeholder, 4 for system. Each branch writes its attribute block, then any
    /// transforms through WriteColorTransforms, then closes the element. A null color or any other
    /// type writes nothing, leaving the caller's element empty.
    /// </summary>
    internal void WriteColorChoice(ColorChoice color)
    {
        if (color != null)
        {
            if (color is PresetColor)
            {
                Writer.BeginElement(2);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                Writer.WriteStringAttribute(0, ((PresetColor)color).GetValue());
                Writer.WriteByte(UnitConverter.ElementEndMarker);
                WriteColorTransforms(((PresetColor)color).GetTransforms());
                Writer.EndElement();
            }
            else if (color is SchemeColor || color is PlaceholderColor)
            {
                Writer.BeginElement(3);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                // Placeholder and scheme colors share element 3; a placeholder puts the fixed byte
                // 14 in attribute 0 where a scheme color puts its index.
                if (color is PlaceholderColor)
                {
                    Writer.WriteByteAttribute(0, 14);
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    WriteColorTransforms(((PlaceholderColor)color).GetTransforms());
                }
                else
                {
                    // The scheme enum goes to a name through SchemeColorNames.ToName and then to a
                    // byte through ParseSchemeColorIndex, the mapping WriteFontNames uses for
                    // child codes; WriteColorEntry writes the name itself instead.
                    Writer.WriteByteAttribute(0, UnitConverter.ParseSchemeColorIndex(SchemeColorNames.ToName(((SchemeColor)color).GetSchemeColor())));
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    WriteColorTransforms(((SchemeColor)color).GetTransforms());
                }
                Writer.EndElement();
            }
            else if (color is RgbColor)
            {
                Writer.BeginElement(1);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                // RgbColor.FromHex splits the hex string into components, and red, green and blue
                // go to attributes 0, 1 and 2, each cast to a byte.
                ColorValue value = RgbColor.FromHex(((RgbColor)color).GetHex());
                Writer.WriteByteAttribute(0, (byte)value.GetRed());
                Writer.WriteByteAttribute(1, (byte)value.GetGreen());
                Writer.WriteByteAttribute(2, (byte)value.GetBlue());
                Writer.WriteByte(UnitConverter.ElementEndMarker);
                WriteColorTransforms(((RgbColor)color).GetTransforms());
                Writer.EndElement();
            }
            else if (color is SystemColor)
            {
                Writer.BeginElement(4);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                // The name goes to attribute 0 and the last color's components to attributes 1 to
                // 3; here the last color is always parsed and written, whereas WriteColorEntry
                // writes the components only when it is non-empty.
                ColorValue value = RgbColor.FromHex(((SystemColor)color).GetLastColor());
                Writer.WriteStringAttribute(0, ((SystemColor)color).GetName());
                Writer.WriteByteAttribute(1, (byte)value.GetRed());
                Writer.WriteByteAttribute(2, (byte)value.GetGreen());
                Writer.WriteByteAttribute(3, (byte)value.GetBlue());
                Writer.WriteByte(UnitConverter.ElementEndMarker);
                WriteColorTransforms(((SystemColor)color).GetTransforms());
                Writer.EndElement();
            }
        }
    }

    /// <summary>
    /// Uses the same element codes as WriteColorChoice but picks the branch from GetKind, not the
    /// runtime type. Each branch casts GetColor to the type its kind names, so a kind that
    /// disagrees with the stored color throws InvalidCastException, and a null color throws on its
    /// first member call. A null entry or a kind with no case writes nothing.
    /// </summary>
    internal void WriteColorEntry(ColorEntry colorEntry)
    {
        if (colorEntry != null)
        {
            colorEntry.GetName();
            ColorChoice color = colorEntry.GetColor();
            switch (colorEntry.GetKind())
            {
                case ColorKind.System:
                    Writer.BeginElement(4);
                    Writer.WriteByte(UnitConverter.ElementBeginMarker);
                    Writer.WriteStringAttribute(0, ((SystemColor)color).GetName());
                    // The RGB attributes appear only when a last color is stored, so a system
                    // entry can carry just its name.
                    if (!string.IsNullOrEmpty(((SystemColor)color).GetLastColor()))
                    {
                        ColorValue lastColor = RgbColor.FromHex(((SystemColor)color).GetLastColor());
                        Writer.WriteByteAttribute(1, (byte)lastColor.GetRed());
                        Writer.WriteByteAttribute(2, (byte)lastColor.GetGreen());
                        Writer.WriteByteAttribute(3, (byte)lastColor.GetBlue());
                    }
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    WriteColorTransforms(((SystemColor)color).GetTransforms());
                    Writer.EndElement();
                    break;
                case ColorKind.Rgb:
                    Writer.BeginElement(1);
                    Writer.WriteByte(UnitConverter.ElementBeginMarker);
                    ColorValue value = RgbColor.FromHex(((RgbColor)color).GetHex());
                    Writer.WriteByteAttribute(0, (byte)value.GetRed());
                    Writer.WriteByteAttribute(1, (byte)value.GetGreen());
                    Writer.WriteByteAttribute(2, (byte)value.GetBlue());
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    WriteColorTransforms(((RgbColor)color).GetTransforms());
                    Writer.EndElement();
                    break;
                case ColorKind.Preset:
                    Writer.BeginElement(2);
                    Writer.WriteByte(UnitConverter.ElementBeginMarker);
                    Writer.WriteStringAttribute(0, ((PresetColor)color).GetValue());
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    WriteColorTransforms(((PresetColor)color).GetTransforms());
                    Writer.EndElement();
                    break;
                case ColorKind.Scheme:
                    Writer.BeginElement(3);
                    Writer.WriteByte(UnitConverter.ElementBeginMarker);
                    // Unlike WriteColorChoice, which writes a byte index, a scheme entry stores
                    // the scheme color's name as string attribute 0.
                    Writer.WriteStringAttribute(0, SchemeColorNames.ToName(((SchemeColor)color).GetSchemeColor()));
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    WriteColorTransforms(((SchemeColor)color).GetTransforms());
                    Writer.EndElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Writes attribute 0 as the fixed text "Office", then the major fonts as child 0 and the minor
    /// fonts as child 1, both laid out by WriteScriptFonts.
    /// </summary>
    internal void WriteFontTables(ThemeColors theme)
    {
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        Writer.WriteStringAttribute(0, "Office");
        Writer.WriteByte(UnitConverter.ElementEndMarker);
        WriteChild<Dictionary<string, FontEntry>>(0, theme.GetMajorFonts(), new WriteAction<Dictionary<string, FontEntry>>(WriteScriptFonts));
        WriteChild<Dictionary<string, FontEntry>>(1, theme.GetMinorFonts(), new WriteAction<Dictionary<string, FontEntry>>(WriteScriptFonts));
    }

    /// <summary>
    /// Expects the keys "latin", "ea" and "cs"; the Dictionary indexer throws KeyNotFoundException
    /// if any is missing. Those three become children 0, 1 and 2, and the rest go into element 3.
    /// For example, keys latin, ea, cs, Jpan and Hang give children 0 to 2, then element 3 with
    /// count 2.
    /// </summary>
    internal void WriteScriptFonts(Dictionary<string, FontEntry> fonts)
    {
        WriteChild<FontEntry>(0, fonts["latin"], new WriteAction<FontEntry>(WriteFontFace));
        WriteChild<FontEntry>(1, fonts["ea"], new WriteAction<FontEntry>(WriteFontFace));
        WriteChild<FontEntry>(2, fonts["cs"], new WriteAction<FontEntry>(WriteFontFace));
        // The removal changes the dictionary object passed in, so that WriteOtherFonts counts only
        // the remaining scripts.
        fonts.Remove("latin");
        fonts.Remove("ea");
        fonts.Remove("cs");
        WriteOtherFonts(fonts);
    }

    /// <summary>
    /// Writes element 3 with a count and one element 0 per entry, holding the entry's script as
    /// attribute 0 and typeface as attribute 1. The count is the dictionary size, which equals the
    /// number of elements only when the three base keys are absent, as WriteScriptFonts arranges by
    /// removing them first.
    /// </summary>
    internal void WriteOtherFonts(Dictionary<string, FontEntry> fonts)
    {
        Writer.BeginElement(3);
        Writer.WriteCount(fonts.Count);
        List<string> list = new List<string>(fonts.Keys);
        int count = fonts.Count;
        for (int i = 0; i < count; i++)
        {
            // The script attribute is taken from the FontEntry, not from the dictionary key.
            if (list[i] != "latin" && list[i] != "ea" && list[i] != "cs")
            {
                Writer.BeginElement(0);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                Writer.WriteStringAttribute(0, fonts[list[i]].GetScript());
                Writer.WriteStringAttribute(1, fonts[list[i]].GetTypeface());
                Writer.WriteByte(UnitConverter.ElementEndMarker);
                Writer.EndElement();
            }
        }
        Writer.EndElement();
    }

    /// <summary>
    /// Writes only attribute 3, the typeface; a null font or null typeface falls back to "Arial",
    /// so the element always carries a typeface. An empty typeface string is written as it is.
    /// </summary>
    internal void WriteFontFace(FontEntry font)
    {
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        if (font != null && font.GetTypeface() != null)
        {
            Writer.WriteStringAttribute(3, font.GetTypeface());
            Writer.WriteByte(UnitConverter.ElementEndMarker);
        }
        else
        {
            Writer.WriteStringAttribute(3, "Arial");
            Writer.WriteByte(UnitConverter.ElementEndMarker);
        }
    }

    /// <summary>
    /// The name falls back to "Office" when null or empty. Fill styles go to list 0, line styles to
    /// list 1 and background fills to list 3; code 2 is not used here. formatScheme itself must not
    /// be null, since GetName is called on it first.
    /// </summary>
    internal void WriteFormatScheme(FormatScheme formatScheme)
    {
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        string text = formatScheme.GetName();
        if (string.IsNullOrEmpty(text))
        {
            text = "Office";
        }
        Writer.WriteStringAttribute(0, text);
        Writer.WriteByte(UnitConverter.ElementEndMarker);
        WriteList<FillProperties>(0, 0, formatScheme.GetFillStyles(), new WriteAction<FillProperties>(WriteFillProperties));
        WriteList<Outline>(1, 0, formatScheme.GetLineStyles(), new WriteAction<Outline>(WriteOutline));
        WriteList<FillProperties>(3, 0, formatScheme.GetBackgroundFillStyles(), new WriteAction<FillProperties>(WriteFillProperties));
    }

    /// <summary>
    /// A null or empty list writes nothing, so the list element is absent rather than present with
    /// count 0. Each item is cast to T, so an item of another type throws InvalidCastException; a
    /// null item still gets an empty child, because WriteFillProperties and WriteOutline return
    /// early on null.
    /// </summary>
    internal void WriteList<T>(byte listCode, byte itemCode, ArrayList items, WriteAction<T> action)
    {
        if (items != null && items.Count > 0)
        {
            int count = items.Count;
            Writer.BeginElement(listCode);
            Writer.WriteCount(count);
            for (int i = 0; i < count; i++)
            {
                WriteChild<T>(itemCode, (T)items[i], action);
            }
            Writer.EndElement();
        }
    }

    /// <summary>
    /// Writes one fill as its own element chosen by runtime type: 1 BlipFill, 2 NoFill, 3
    /// SolidFill, 4 GradientFill, 5 PatternFill, 6 GroupFill. Null and unlisted types write
    /// nothing, leaving the caller's element empty; NoFill and GroupFill carry no content beyond
    /// their code.
    /// </summary>
    internal void WriteFillProperties(FillProperties fill)
    {
        if (fill == null)
        {
            return;
        }
        if (fill is NoFill)
        {
            Writer.BeginElement(2);
            Writer.EndElement();
        }
        else if (fill is GroupFill)
        {
            Writer.BeginElement(6);
            Writer.EndElement();
        }
        else if (fill is GradientFill)
        {
            GradientFill gradient = (GradientFill)fill;
            Writer.BeginElement(4);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            // Rotate-with-shape is written only when false, as the raw index byte 1 followed by a
            // bool; when true the attribute block is empty.
            if (!gradient.GetRotateWithShape())
            {
                Writer.WriteByte(1);
                Writer.WriteBool(false);
            }
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            // Stops go in child 0: a count, then one element 0 per stop with the position as int
            // attribute 0 and its color as child 0. Each stop is cast from the untyped list, and
            // any fraction in the position is dropped by the int cast.
            Writer.BeginElement(0);
            int count = gradient.GetStops().Count;
            Writer.WriteCount(count);
            for (int i = 0; i < count; i++)
            {
                Writer.BeginElement(0);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                GradientStop stop = (GradientStop)gradient.GetStops()[i];
                Writer.WriteIntAttribute(0, (int)stop.GetPosition().GetValue());
                Writer.WriteByte(UnitConverter.ElementEndMarker);
                WriteChild<ColorChoice>(0, stop.GetColor(), new WriteAction<ColorChoice>(WriteColorChoice));
                Writer.EndElement();
            }
            Writer.EndElement();
            // The shade child is optional: a LinearShade becomes element 1 with the angle
            // truncated to int as attribute 0 and the scale flag as attribute 1; a PathShade
            // becomes element 2; any other shade type writes nothing.
            if (gradient.GetShade() != null)
            {
                GradientShade shade = gradient.GetShade();
                if (shade is LinearShade)
                {
                    Writer.BeginElement(1);
                    Writer.WriteByte(UnitConverter.ElementBeginMarker);
                    Writer.WriteIntAttribute(0, (int)((LinearShade)shade).GetAngle().GetAngleValue());
                    Writer.WriteBoolAttribute(1, ((LinearShade)shade).IsScaled());
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    Writer.EndElement();
                }
                else if (shade is PathShade)
                {
                    PathShade pathShade = (PathShade)shade;
                    // Path codes are Circle 0, Rectangle 1, Shape 2, and 2 for any value without a
                    // case; they go out as raw index 0 and the code, so Rectangle writes bytes 0
                    // and 1.
                    int num = 2;
                    switch (pathShade.GetPathType())
                    {
                        case PathShadeType.Shape:
                            num = 2;
                            break;
                        case PathShadeType.Circle:
                            num = 0;
                            break;
                        case PathShadeType.Rectangle:
                            num = 1;
                            break;
                    }
                    Writer.BeginElement(2);
                    Writer.WriteByte(UnitConverter.ElementBeginMarker);
                    Writer.WriteByte(0);
                    Writer.WriteByte((byte)num);
                    Writer.WriteByte(UnitConverter.ElementEndMarker);
                    Writer.EndElement();
                }
            }
            Writer.EndElement();
        }
        else if (fill is PatternFill)
        {
            // A pattern is element 5 with the hatch code from UnitConverter.FromHatchStyle as raw
            // attribute 0, then the foreground color as child 0 and the background color as child
            // 1; a null color still yields its child, left empty.
            PatternFill pattern = (PatternFill)fill;
            Writer.BeginElement(5);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            Writer.WriteByte(0);
            Writer.WriteByte(UnitConverter.FromHatchStyle(pattern.GetPattern()));
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            WriteChild<ColorChoice>(0, pattern.GetForeColor(), new WriteAction<ColorChoice>(WriteColorChoice));
            WriteChild<ColorChoice>(1, pattern.GetBackColor(), new WriteAction<ColorChoice>(WriteColorChoice));
            Writer.EndElement();
        }
        else if (fill is BlipFill)
        {
            // A BlipFill becomes element 1 with an empty attribute block, then in order the blip
            // as child 0, an optional source rectangle as child 1, and either tile settings as
            // child 2 or an empty child 3. The blip and its effects list are dereferenced, so
            // neither may be null.
            BlipFill blipFill = (BlipFill)fill;
            Blip blip = blipFill.GetBlip();
            Writer.BeginElement(1);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            Writer.BeginElement(0);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            // Blip effects form list 2 only when there is at least one; each is cast to Effect and
            // written by WriteEffect inside a child 0.
            int count2 = blip.GetEffects().Count;
            if (count2 > 0)
            {
                Writer.BeginElement(2);
                Writer.WriteCount(count2);
                for (int i = 0; i < count2; i++)
                {
                    WriteChild<Effect>(0, (Effect)blip.GetEffects()[i], new WriteAction<Effect>(WriteEffect));
                }
                Writer.EndElement();
            }
            Writer.BeginElement(3);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            string text = "";
            Writer.WriteStringAttribute(0, text);
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            Writer.EndElement();
            Writer.EndElement();
            // The source rectangle is child 1; its left, top, right and bottom edges map to
            // attributes 0, 1, 2 and 3.
            if (blipFill.GetSourceRect() != null)
            {
                Writer.BeginElement(1);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                if (blipFill.GetSourceRect().GetLeft() != null)
                {
                    // The crop edges are scaled by 1000 and written as strings. For example, 0.25
                    // becomes "250". Only edges that are present are emitted. ToString uses the
                    // invariant culture.
                    string left = (blipFill.GetSourceRect().GetLeft().GetValue() * 1000d).ToString(CultureInfo.InvariantCulture) ?? "";
                    Writer.WriteStringAttribute(0, left);
                }
                if (blipFill.GetSourceRect().GetTop() != null)
                {
                    string top = (blipFill.GetSourceRect().GetTop().GetValue() * 1000d).ToString(CultureInfo.InvariantCulture) ?? "";
                    Writer.WriteStringAttribute(1, top);
                }
                if (blipFill.GetSourceRect().GetRight() != null)
                {
                    string right = (blipFill.GetSourceRect().GetRight().GetValue() * 1000d).ToString(CultureInfo.InvariantCulture) ?? "";
                    Writer.WriteStringAttribute(2, right);
                }
                if (blipFill.GetSourceRect().GetBottom() != null)
                {
                    string bottom = (blipFill.GetSourceRect().GetBottom().GetValue() * 1000d).ToString(CultureInfo.InvariantCulture) ?? "";
                    Writer.WriteStringAttribute(3, bottom);
                }
                Writer.WriteByte(UnitConverter.ElementEndMarker);
                Writer.EndElement();
            }
            // Only a TileFill writes child 2: offsets as int attributes 0 and 1 and scales as int
            // attributes 2 and 3, each truncated, then the alignment pair from WriteEnumCode
            // before the end marker. A null or any other fill mode writes the empty child 3.
            if (blipFill.GetFillMode() != null && blipFill.GetFillMode() is TileFill)
            {
                TileFill tile = (TileFill)blipFill.GetFillMode();
                Writer.BeginElement(2);
                Writer.WriteByte(UnitConverter.ElementBeginMarker);
                Writer.WriteIntAttribute(0, (int)tile.GetOffsetX().GetValue());
                Writer.WriteIntAttribute(1, (int)tile.GetOffsetY().GetValue());
                Writer.WriteIntAttribute(2, (int)tile.GetScaleX());
                Writer.WriteIntAttribute(3, (int)tile.GetScaleY());
                WriteEnumCode(tile.GetAlignment());
                Writer.WriteByte(UnitConverter.ElementEndMarker);
                Writer.EndElement();
            }
            else
            {
                Writer.BeginElement(3);
                Writer.EndElement();
            }
            Writer.EndElement();
        }
        else if (fill is SolidFill)
        {
            // A solid fill is element 3; its color child 0 is written only for a non-null color,
            // so a colorless solid fill is an empty element 3.
            SolidFill solid = (SolidFill)fill;
            Writer.BeginElement(3);
            if (solid.GetColor() != null)
            {
                WriteChild<ColorChoice>(0, solid.GetColor(), new WriteAction<ColorChoice>(WriteColorChoice));
            }
            Writer.EndElement();
        }
    }

    /// <summary>
    /// Maps a rectangle alignment to a byte code and writes raw index 4 followed by that code, so
    /// the caller must have an attribute block open. Unlisted values get 7, the same as TopLeft.
    /// For example, Center writes bytes 4 and 3.
    /// </summary>
    internal void WriteEnumCode(RectangleAlignment alignment)
    {
        int num = 7;
        switch (alignment)
        {
            case RectangleAlignment.TopLeft:
                num = 7;
                break;
            case RectangleAlignment.Top:
                num = 6;
                break;
            case RectangleAlignment.TopRight:
                num = 8;
                break;
            case RectangleAlignment.Left:
                num = 4;
                break;
            case RectangleAlignment.Center:
                num = 3;
                break;
            case RectangleAlignment.Right:
                num = 5;
                break;
            case RectangleAlignment.BottomLeft:
                num = 1;
                break;
            case RectangleAlignment.Bottom:
                num = 0;
                break;
            case RectangleAlignment.BottomRight:
                num = 2;
                break;
        }
        Writer.WriteByte(4);
        Writer.WriteByte((byte)num);
    }

    /// <summary>
    /// Writes one picture effect using the type's element code. Every attribute block is closed
    /// with ElementEndMarker before the element ends. Effect types that are not listed
    /// write nothing.
    /// </summary>
    internal void WriteEffect(Effect effect)
    {
        if (effect is AlphaModFixEffect)
        {
            AlphaModFixEffect alphaModFix = (AlphaModFixEffect)effect;
            Writer.BeginElement(21);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            Writer.WriteIntAttribute(0, (int)alphaModFix.GetAmount().GetValue());
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            Writer.EndElement();
        }
        else if (effect is ColorChangeEffect)
        {
            // A color change has no attribute block. The count is 2 when both colors exist and 1
            // when only one does, and it is omitted when neither does; the from color is child 0
            // and the to color child 1.
            ColorChangeEffect colorChange = (ColorChangeEffect)effect;
            Writer.BeginElement(3);
            int num = 0;
            if (colorChange.GetFromColor() != null && colorChange.GetToColor() != null)
            {
                num = 2;
            }
            else if (colorChange.GetFromColor() != null || colorChange.GetToColor() != null)
            {
                num = 1;
            }
            if (num > 0)
            {
                Writer.WriteCount(num);
            }
            if (colorChange.GetFromColor() != null)
            {
                WriteChild<ColorChoice>(0, colorChange.GetFromColor(), new WriteAction<ColorChoice>(WriteColorChoice));
            }
            if (colorChange.GetToColor() != null)
            {
                WriteChild<ColorChoice>(1, colorChange.GetToColor(), new WriteAction<ColorChoice>(WriteColorChoice));
            }
            Writer.EndElement();
        }
        else if (effect is BlurEffect)
        {
            BlurEffect blur = (BlurEffect)effect;
            Writer.BeginElement(5);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            // The radius is truncated to int in attribute 0, and grow always follows as raw index
            // byte 1 plus a bool.
            Writer.WriteIntAttribute(0, (int)blur.GetRadius());
            Writer.WriteByte(1);
            Writer.WriteBool(blur.GetGrow());
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            Writer.EndElement();
        }
        else if (effect is LuminanceEffect)
        {
            LuminanceEffect luminance = (LuminanceEffect)effect;
            Writer.BeginElement(15);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            Writer.WriteIntAttribute(0, (int)luminance.GetBrightness().GetValue());
            Writer.WriteIntAttribute(1, (int)luminance.GetContrast().GetValue());
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            Writer.EndElement();
        }
        else if (effect is BiLevelEffect)
        {
            BiLevelEffect biLevel = (BiLevelEffect)effect;
            Writer.BeginElement(23);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            Writer.WriteIntAttribute(0, (int)biLevel.GetThreshold().GetValue());
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            Writer.EndElement();
        }
    }

    /// <summary>
    /// Writes one line style into the caller's element; a null outline writes nothing. Alignment,
    /// cap and compound go out as raw index-and-byte pairs 0, 1 and 2, the width truncated to int
    /// as attribute 3, then children fill 0, dash 1, join 2 and the optional ends 3 and 4.
    /// Alignment is 1 for Inset and 0 otherwise.
    /// </summary>
    internal void WriteOutline(Outline outline)
    {
        if (outline == null)
        {
            return;
        }
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        byte b = 0;
        switch (outline.GetAlignment())
        {
            case PenAlignment.Inset:
                b = 1;
                break;
            case PenAlignment.Center:
                b = 0;
                break;
        }
        Writer.WriteByte(0);
        Writer.WriteByte(b);
        // Cap codes are Flat 1, Round 2 and Square 3.
        switch (outline.GetCap())
        {
            case LineCap.Round:
                b = 2;
                break;
            case LineCap.Square:
                b = 3;
                break;
            case LineCap.Flat:
                b = 1;
                break;
        }
        Writer.WriteByte(1);
        Writer.WriteByte(b);
        // Compound codes are Double 0, Single 1, ThickThin 2, ThinThick 3 and Triple 4; unlisted
        // values write 1 like Single.
        switch (outline.GetCompound())
        {
            default:
                b = 1;
                break;
            case CompoundLine.Single:
                b = 1;
                break;
            case CompoundLine.Double:
                b = 0;
                break;
            case CompoundLine.ThickThin:
                b = 2;
                break;
            case CompoundLine.ThinThick:
                b = 3;
                break;
            case CompoundLine.Triple:
                b = 4;
                break;
        }
        Writer.WriteByte(2);
        Writer.WriteByte(b);
        Writer.WriteIntAttribute(3, (int)outline.GetWidth());
        Writer.WriteByte(UnitConverter.ElementEndMarker);
        // A null fill or dash still produces child elements 0 and 1. WriteCapStyle, which writes
        // the dash, writes a null or non-preset dash as solid.
        WriteChild<FillProperties>(0, outline.GetFill(), new WriteAction<FillProperties>(WriteFillProperties));
        WriteChild<LineDash>(1, outline.GetDash(), new WriteAction<LineDash>(WriteCapStyle));
        // The outline itself is passed to WriteTransform, which writes its join and miter limit as
        // child 2.
        WriteChild<Outline>(2, outline, new WriteAction<Outline>(WriteTransform));
        // Head and tail ends are written only when present. Both bind to WriteFillTransform, which
        // takes a LineEnd, so HeadEnd and TailEnd must derive from LineEnd for these delegates to
        // compile.
        if (outline.GetHeadEnd() != null)
        {
            WriteChild<HeadEnd>(3, outline.GetHeadEnd(), new WriteAction<HeadEnd>(WriteFillTransform));
        }
        if (outline.GetTailEnd() != null)
        {
            WriteChild<TailEnd>(4, outline.GetTailEnd(), new WriteAction<TailEnd>(WriteFillTransform));
        }
    }

    /// <summary>
    /// Despite the name, this writes the dash pattern. A null or non-preset lineDash is written as
    /// solid. Solid and unknown values both map to 6.
    /// </summary>
    internal void WriteCapStyle(LineDash lineDash)
    {
        PresetLineDash presetDash = lineDash as PresetLineDash;
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        byte b = 0;
        // For example, PresetDash.DashDot is written as raw index 0 followed by 3, and SystemDash
        // as 0 followed by 7.
        switch (presetDash != null ? presetDash.GetPreset() : PresetDash.Solid)
        {
            default:
                b = 6;
                break;
            case PresetDash.Solid:
                b = 6;
                break;
            case PresetDash.Dot:
                b = 0;
                break;
            case PresetDash.Dash:
                b = 1;
                break;
            case PresetDash.LargeDash:
                b = 2;
                break;
            case PresetDash.DashDot:
                b = 3;
                break;
            case PresetDash.LargeDashDot:
                b = 4;
                break;
            case PresetDash.LargeDashDotDot:
                b = 5;
                break;
            case PresetDash.SystemDash:
                b = 7;
                break;
            case PresetDash.SystemDot:
                b = 8;
                break;
            case PresetDash.SystemDashDot:
                b = 9;
                break;
            case PresetDash.SystemDashDotDot:
                b = 10;
                break;
        }
        Writer.WriteByte(0);
        Writer.WriteByte(b);
        Writer.WriteByte(UnitConverter.ElementEndMarker);
    }

    /// <summary>
    /// Despite the name, writes line join and miter limit. A null outline gets only attribute 0 set
    /// to 0; otherwise the join code goes to attribute 0 (Round 1, Bevel 2, Miter 3, anything else
    /// 0) and the miter limit, truncated to int, to attribute 1, so GetMiterLimit must not return
    /// null.
    /// </summary>
    internal void WriteTransform(Outline outline)
    {
        if (outline == null)
        {
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            Writer.WriteIntAttribute(0, 0);
            Writer.WriteByte(UnitConverter.ElementEndMarker);
        }
        else
        {
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            byte b = 0;
            switch (outline.GetJoin())
            {
                case LineJoin.Round:
                    b = 1;
                    break;
                case LineJoin.Bevel:
                    b = 2;
                    break;
                case LineJoin.Miter:
                    b = 3;
                    break;
            }
            Writer.WriteIntAttribute(0, b);
            Writer.WriteIntAttribute(1, (int)outline.GetMiterLimit().GetValue());
            Writer.WriteByte(UnitConverter.ElementEndMarker);
        }
    }

    /// <summary>
    /// Despite the name, writes a line end's type as attribute 0, width as attribute 1 and length
    /// as attribute 2, all as ints. lineEnd must not be null; WriteOutline calls it only when an
    /// end exists.
    /// </summary>
    internal void WriteFillTransform(LineEnd lineEnd)
    {
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        byte b = 0;
        // End types are None and unlisted 0, Triangle 1, Stealth 2, Diamond 3, Oval 4 and Arrow 5.
        switch (lineEnd.GetEndType())
        {
            default:
                b = 0;
                break;
            case LineEndType.None:
                b = 0;
                break;
            case LineEndType.Triangle:
                b = 1;
                break;
            case LineEndType.Stealth:
                b = 2;
                break;
            case LineEndType.Diamond:
                b = 3;
                break;
            case LineEndType.Oval:
                b = 4;
                break;
            case LineEndType.Arrow:
                b = 5;
                break;
        }
        Writer.WriteIntAttribute(0, b);
        // Sizes are Small 0, Medium 1 and Large 2; an unlisted width writes 1 like Medium, and
        // length uses the same codes.
        switch (lineEnd.GetWidth())
        {
            default:
                b = 1;
                break;
            case LineEndSize.Large:
                b = 2;
                break;
            case LineEndSize.Small:
                b = 0;
                break;
            case LineEndSize.Medium:
                b = 1;
                break;
        }
        Writer.WriteIntAttribute(1, b);
        switch (lineEnd.GetLength())
        {
            case LineEndSize.Large:
                b = 2;
                break;
            case LineEndSize.Small:
                b = 0;
                break;
            case LineEndSize.Medium:
                b = 1;
                break;
        }
        Writer.WriteIntAttribute(2, b);
        Writer.WriteByte(UnitConverter.ElementEndMarker);
    }

    /// <summary>
    /// Writes child 0 with a count and one element 1 per transform, holding the transform's name as
    /// string attribute 0 and its value as int attribute 1. A null or empty list writes nothing,
    /// and an unlisted type is still counted with an empty attribute block. For example, LumMod and
    /// LumOff with amounts 75000 and 25000 give count 2, then ("lumMod", 75000) and ("lumOff",
    /// 25000).
    /// </summary>
    internal void WriteColorTransforms(ArrayList transforms)
    {
        if (transforms == null)
        {
            return;
        }
        int count = transforms.Count;
        if (count == 0)
        {
            return;
        }
        Writer.BeginElement(0);
        Writer.WriteCount(count);
        for (int i = 0; i < count; i++)
        {
            object obj = transforms[i];
            Writer.BeginElement(1);
            Writer.WriteByte(UnitConverter.ElementBeginMarker);
            if (obj is AlphaTransform)
            {
                Writer.WriteStringAttribute(0, "alpha");
                Writer.WriteIntAttribute(1, GetTransformValue((AlphaTransform)obj));
            }
            else if (obj is AlphaModTransform)
            {
                Writer.WriteStringAttribute(0, "alphaMod");
                Writer.WriteIntAttribute(1, GetTransformValue((AlphaModTransform)obj));
            }
            else if (obj is AlphaOffTransform)
            {
                Writer.WriteStringAttribute(0, "alphaOff");
                Writer.WriteIntAttribute(1, GetTransformValue((AlphaOffTransform)obj));
            }
            else if (obj is BlueTransform)
            {
                Writer.WriteStringAttribute(0, "blue");
                Writer.WriteIntAttribute(1, GetTransformValue((BlueTransform)obj));
            }
            else if (obj is BlueModTransform)
            {
                Writer.WriteStringAttribute(0, "blueMod");
                Writer.WriteIntAttribute(1, GetTransformValue((BlueModTransform)obj));
            }
            else if (obj is BlueOffTransform)
            {
                Writer.WriteStringAttribute(0, "blueOff");
                Writer.WriteIntAttribute(1, GetTransformValue((BlueOffTransform)obj));
            }
            else if (obj is GreenTransform)
            {
                Writer.WriteStringAttribute(0, "green");
                Writer.WriteIntAttribute(1, GetTransformValue((GreenTransform)obj));
            }
            else if (obj is GreenModTransform)
            {
                Writer.WriteStringAttribute(0, "greenMod");
                Writer.WriteIntAttribute(1, GetTransformValue((GreenModTransform)obj));
            }
            else if (obj is GreenOffTransform)
            {
                Writer.WriteStringAttribute(0, "greenOff");
                Writer.WriteIntAttribute(1, GetTransformValue((GreenOffTransform)obj));
            }
            else if (obj is HueTransform)
            {
                Writer.WriteStringAttribute(0, "hue");
                // Hue takes its angle value directly, truncated to int, rather than going through
                // GetTransformValue, so there is no fallback to 0 when no amount is set; hueOff
                // does the same with its offset.
                Writer.WriteIntAttribute(1, (int)((HueTransform)obj).GetAmount().GetAngleValue());
            }
            else if (obj is HueModTransform)
            {
                Writer.WriteStringAttribute(0, "hueMod");
                Writer.WriteIntAttribute(1, GetTransformValue((HueModTransform)obj));
            }
            else if (obj is HueOffTransform)
            {
                Writer.WriteStringAttribute(0, "hueOff");
                Writer.WriteIntAttribute(1, (int)((HueOffTransform)obj).GetOffset().GetAngleValue());
            }
            else if (obj is LumTransform)
            {
                Writer.WriteStringAttribute(0, "lum");
                Writer.WriteIntAttribute(1, GetTransformValue((LumTransform)obj));
            }
            else if (obj is LumModTransform)
            {
                Writer.WriteStringAttribute(0, "lumMod");
                Writer.WriteIntAttribute(1, GetTransformValue((LumModTransform)obj));
            }
            else if (obj is LumOffTransform)
            {
                Writer.WriteStringAttribute(0, "lumOff");
                Writer.WriteIntAttribute(1, GetTransformValue((LumOffTransform)obj));
            }
            else if (obj is RedTransform)
            {
                Writer.WriteStringAttribute(0, "red");
                Writer.WriteIntAttribute(1, GetTransformValue((RedTransform)obj));
            }
            else if (obj is RedModTransform)
            {
                Writer.WriteStringAttribute(0, "redMod");
                Writer.WriteIntAttribute(1, GetTransformValue((RedModTransform)obj));
            }
            else if (obj is RedOffTransform)
            {
                Writer.WriteStringAttribute(0, "redOff");
                Writer.WriteIntAttribute(1, GetTransformValue((RedOffTransform)obj));
            }
            else if (obj is SatTransform)
            {
                Writer.WriteStringAttribute(0, "sat");
                Writer.WriteIntAttribute(1, GetTransformValue((SatTransform)obj));
            }
            else if (obj is SatModTransform)
            {
                Writer.WriteStringAttribute(0, "satMod");
                Writer.WriteIntAttribute(1, GetTransformValue((SatModTransform)obj));
            }
            else if (obj is SatOffTransform)
            {
                Writer.WriteStringAttribute(0, "satOff");
                Writer.WriteIntAttribute(1, GetTransformValue((SatOffTransform)obj));
            }
            else if (obj is ShadeTransform)
            {
                Writer.WriteStringAttribute(0, "shade");
                Writer.WriteIntAttribute(1, GetTransformValue((ShadeTransform)obj));
            }
            else if (obj is TintTransform)
            {
                Writer.WriteStringAttribute(0, "tint");
                Writer.WriteIntAttribute(1, GetTransformValue((TintTransform)obj));
            }
            Writer.WriteByte(UnitConverter.ElementEndMarker);
            Writer.EndElement();
        }
        Writer.EndElement();
    }

    /// <summary>
    /// Returns the amount truncated to int, or 0 when there is no amount. Every transform type
    /// passed here converts to ColorTransform implicitly, so each derives from it.
    /// </summary>
    internal int GetTransformValue(ColorTransform transform)
    {
        if (transform.GetAmount() != null)
        {
            return (int)transform.GetAmount().GetValue();
        }
        return 0;
    }
}
