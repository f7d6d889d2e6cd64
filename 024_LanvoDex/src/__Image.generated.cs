/*
 * Turns effect elements read from an ElementReader into typed effect objects (blur, fill, glow,
 * tint, shadow, color, reflection and opacity) and passes each one that is built to an
 * EffectWriter. Parse loops over the elements. ParseEffect looks up each element name in a static
 * table on ActionIndex and calls the matching builder, which reads attributes and child elements
 * through the object returned by ogg(). The name tables on ActionIndex are built the first time
 * they are needed and then shared by every instance. Reader and Converter are created from ogh()
 * on first use unless assigned earlier, and the builders use them to turn nested content into
 * values for the effect.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using System;
using System.Collections.Generic;
internal class DmlEffectParser : ActionParserBase, IEffectParser
{
    /// <summary>
    /// Backing field for Converter. It stays null until the getter first runs or a caller assigns a
    /// value.
    /// </summary>
    private IResultConverter converter;

    /// <summary>
    /// Backing field for Reader. It stays null until the getter first runs or a caller assigns a
    /// value.
    /// </summary>
    private IActionSource reader;

    public DmlEffectParser(ParseContext A_0)
        : base(A_0)
    {
    }

    /// <summary>
    /// Builds an ActionParser from ogh() on the first read and returns that same instance
    /// afterwards. Assigning a value replaces it, and assigning null makes the next read build a
    /// new one. ParseGlow, ParseTint, ParseShadow and ParseColor use it for their nested content.
    /// </summary>
    public IActionSource Reader
    {
        get
        {
            if (reader == null)
            {
                reader = new ActionParser(ogh());
            }
            return reader;
        }
        set
        {
            reader = value;
        }
    }

    /// <summary>
    /// Lazily creates an EffectConverter from ogh() in the same way as Reader. Within this class
    /// only ParseFill uses it, once for each recognized child element.
    /// </summary>
    public IResultConverter Converter
    {
        get
        {
            if (converter == null)
            {
                converter = new EffectConverter(ogh());
            }
            return converter;
        }
        set
        {
            converter = value;
        }
    }

    /// <summary>
    /// Reads the current element name once and then loops while oas accepts that name, building one
    /// effect on each pass. A null result from ParseEffect is dropped, so nyb on the writer is only
    /// ever called with an effect that was actually built.
    /// </summary>
    public void Parse(EffectWriter A_0, ElementReader A_1)
    {
        Effect a = null;
        // The name is read once before the loop, and every later oas check compares against this
        // same value.
        string text = A_1.oan();
        while (A_1.oas(text))
        {
            a = ParseEffect(A_1);
            if (a != null)
            {
                A_0.nyb(a);
            }
        }
    }

    /// <summary>
    /// Calls ogi with the reader before anything else, then resolves the element name to one of
    /// eight builders. When the name is null or missing from the table, ogk() runs and the method
    /// returns null, which Parse then skips.
    /// </summary>
    public Effect ParseEffect(ElementReader A_0)
    {
        ogi(A_0);
        string text = A_0.oan();
        if (text != null)
        {
            // The table is a static field, built on the first call that reaches this line and
            // reused by later calls and by other instances. Its values 0 to 7 match the switch
            // cases below one for one. For example, a name stored with value 4 selects
            // ParseShadow().
            if (ActionIndex.aumc == null)
            {
                ActionIndex.aumc = new Dictionary<string, int>(8)
                {
                    { PdfNamedAction.b("", 3), 0 },
                    { PdfNamedAction.b("", 3), 1 },
                    { PdfNamedAction.b("", 3), 2 },
                    { PdfNamedAction.b("", 3), 3 },
                    { PdfNamedAction.b("", 3), 4 },
                    { PdfNamedAction.b("", 3), 5 },
                    { PdfNamedAction.b("", 3), 6 },
                    { PdfNamedAction.b("", 3), 7 }
                };
            }
            int value;
            // TryGetValue lets an unknown name fall through to ogk() instead of throwing an
            // exception.
            if (ActionIndex.aumc.TryGetValue(text, out value))
            {
                switch (value)
                {
                    case 0:
                        return ParseBlur();
                    case 1:
                        return ParseFill();
                    case 2:
                        return ParseGlow();
                    case 3:
                        return ParseTint();
                    case 4:
                        return ParseShadow();
                    case 5:
                        return ParseColor();
                    case 6:
                        return ParseReflection();
                    case 7:
                        return ParseOpacity();
                }
            }
        }
        // Reached on every path that does not return a built effect, including a recognized name
        // whose value has no matching case.
        ogk();
        return null;
    }

    /// <summary>
    /// Reads two attributes with fallback defaults, 0.0 for the radius and true for the enabled
    /// flag. This builder never calls oav() and never hands nested content to Reader.
    /// </summary>
    private BlurShapeEffect ParseBlur()
    {
        BlurShapeEffect blur = new BlurShapeEffect(ogh());
        // The attribute value is cast to int before AngleConverter.alef sees it, so any fraction
        // is lost. For example, 2.9 becomes 2 and -2.9 becomes -2. The result is then widened back
        // to double for BlurRadius.
        blur.BlurRadius((double)AngleConverter.alef((int)ogg().oao(PdfNamedAction.b("", 19), 0.0)));
        blur.BlurEnabled(ogg().oao(PdfNamedAction.b("", 19), true));
        return blur;
    }

    /// <summary>
    /// Sets the blend mode first from one attribute and then walks the child elements while oas
    /// accepts the name. Every name found in the six-entry table is handled in the same way, by
    /// passing the Converter result to spr. Children with no name or an unknown name go to ogk().
    /// </summary>
    private FillEffect ParseFill()
    {
        FillEffect spr = new FillEffect(ogh());
        // The attribute read supplies a string default when the attribute is missing, and
        // ParseBlendMode turns any string that matches none of its names into Overlay.
        spr.__n4523540f1504cd17100c4835(ParseBlendMode(ogg().oao(PdfNamedAction.b("", 16), "")));
        while (ogg().oas(PdfNamedAction.b("", 16)))
        {
            string text = ogg().oan();
            if (text != null)
            {
                if (ActionIndex.aumd == null)
                {
                    // Static and built once, like the other tables here. Only membership matters,
                    // because the stored value is never read after the lookup.
                    ActionIndex.aumd = new Dictionary<string, int>(6)
                    {
                        { PdfNamedAction.b("", 16), 0 },
                        { PdfNamedAction.b("", 16), 1 },
                        { PdfNamedAction.b("", 16), 2 },
                        { PdfNamedAction.b("", 16), 3 },
                        { PdfNamedAction.b("", 16), 4 },
                        { PdfNamedAction.b("", 16), 5 }
                    };
                }
                int value;
                if (ActionIndex.aumd.TryGetValue(text, out value))
                {
                    spr.__n4523540f1504cd17100c4835(Converter.__n5feceb66ffc86f38d952786c(ogg()));
                    // The continue skips the ogk() call below, so ogk() runs only for children
                    // that were not recognized.
                    continue;
                }
            }
            ogk();
        }
        return spr;
    }

    private GlowEffect ParseGlow()
    {
        GlowEffect glow = new GlowEffect(ogh());
        // The numeric attribute defaults to 0.0 when it is missing. It is read before oav() is
        // called, and the nested content goes to Reader only after that call.
        glow.__n4523540f1504cd17100c4835(ogg().oao(PdfNamedAction.b("", 16), 0.0));
        ogg().oav();
        glow.__n4523540f1504cd17100c4835(Reader.__n5feceb66ffc86f38d952786c(ogg()));
        return glow;
    }

    /// <summary>
    /// Loops while oaw() returns true and checks each name against three strings in turn, so the
    /// first match wins. The matching branch passes the oar() value either as it is or wrapped in
    /// an Angle. A null or unmatched name goes to ogm() so the loop can move on. After the loop,
    /// oav() is called and Reader parses the nested content into spr.
    /// </summary>
    private Effect ParseTint()
    {
        TintEffect spr = new TintEffect(ogh());
        while (ogg().oaw())
        {
            string text = ogg().oan();
            if (text == null)
            {
                ogm();
            }
            else if (text == PdfNamedAction.b("", 13))
            {
                spr.__n4523540f1504cd17100c4835(ogg().oar());
            }
            else if (text == PdfNamedAction.b("", 13))
            {
                spr.acwr(ogg().oar());
            }
            else if (text == PdfNamedAction.b("", 13))
            {
                spr.__n4523540f1504cd17100c4835(new Angle(ogg().oar()));
            }
            else
            {
                ogm();
            }
        }
        ogg().oav();
        spr.__n4523540f1504cd17100c4835(Reader.__n5feceb66ffc86f38d952786c(ogg()));
        return spr;
    }

    private ShadowEffect ParseShadow()
    {
        ShadowEffect spr = new ShadowEffect(ogh());
        // Same loop as ParseTint but driven by a nine-entry table. The same oar() value is passed
        // as it is, wrapped in FixedDecimal, or wrapped in Angle, and the argument type decides
        // which overload of __n4523540f1504cd17100c4835, tys or tyu receives it. Cases 7 and 8
        // read their value through oap() and __n535fa30d7e25dd8a49f15367() instead of oar().
        while (ogg().oaw())
        {
            string text = ogg().oan();
            if (text == null)
            {
                // A null name is passed to ogm() and the loop goes on, so one element with no name
                // does not end the attribute scan.
                ogm();
                continue;
            }
            if (ActionIndex.aume == null)
            {
                ActionIndex.aume = new Dictionary<string, int>(9)
                {
                    { PdfNamedAction.b("", 15), 0 },
                    { PdfNamedAction.b("", 15), 1 },
                    { PdfNamedAction.b("", 15), 2 },
                    { PdfNamedAction.b("", 15), 3 },
                    { PdfNamedAction.b("", 15), 4 },
                    { PdfNamedAction.b("", 15), 5 },
                    { PdfNamedAction.b("", 15), 6 },
                    { PdfNamedAction.b("", 15), 7 },
                    { PdfNamedAction.b("", 15), 8 }
                };
            }
            int value;
            // Names not in the table go to ogm() in the same way as null names. The default case
            // is kept for values that the switch does not list.
            if (!ActionIndex.aume.TryGetValue(text, out value))
            {
                ogm();
                continue;
            }
            switch (value)
            {
                case 0:
                    spr.__n4523540f1504cd17100c4835(ogg().oar());
                    break;
                case 1:
                    spr.tys(ogg().oar());
                    break;
                case 2:
                    spr.__n4523540f1504cd17100c4835(new Angle(ogg().oar()));
                    break;
                case 3:
                    spr.__n4523540f1504cd17100c4835(new FixedDecimal(ogg().oar()));
                    break;
                case 4:
                    spr.tys(new FixedDecimal(ogg().oar()));
                    break;
                case 5:
                    spr.tys(new Angle(ogg().oar()));
                    break;
                case 6:
                    spr.tyu(new Angle(ogg().oar()));
                    break;
                case 7:
                    // The string from oap() goes through ParseRectangleAlignment, so a missing or
                    // unrecognized value becomes TopLeft.
                    spr.__n4523540f1504cd17100c4835(ParseRectangleAlignment(ogg().oap()));
                    break;
                case 8:
                    spr.__n4523540f1504cd17100c4835(ogg().__n535fa30d7e25dd8a49f15367());
                    break;
                default:
                    ogm();
                    break;
            }
        }
        // Called only after the loop ends, so every attribute is already applied before Reader
        // adds the nested content.
        ogg().oav();
        spr.__n4523540f1504cd17100c4835(Reader.__n5feceb66ffc86f38d952786c(ogg()));
        return spr;
    }

    /// <summary>
    /// Uses the same loop and the same ending steps as ParseTint. Here the third name reads a
    /// string with oap() and turns it into a DmlPresetShadow through ParsePresetShadow.
    /// </summary>
    private ColorEffect ParseColor()
    {
        ColorEffect spr = new ColorEffect(ogh());
        while (ogg().oaw())
        {
            string text = ogg().oan();
            if (text == null)
            {
                ogm();
            }
            else if (text == PdfNamedAction.b("", 7))
            {
                spr.__n4523540f1504cd17100c4835(ogg().oar());
            }
            else if (text == PdfNamedAction.b("", 7))
            {
                spr.__n4523540f1504cd17100c4835(new Angle(ogg().oar()));
            }
            else if (text == PdfNamedAction.b("", 7))
            {
                // A null or unrecognized preset string becomes TopLeftDropShadow.
                spr.__n4523540f1504cd17100c4835(ParsePresetShadow(ogg().oap()));
            }
            else
            {
                ogm();
            }
        }
        ogg().oav();
        spr.__n4523540f1504cd17100c4835(Reader.__n5feceb66ffc86f38d952786c(ogg()));
        return spr;
    }

    /// <summary>
    /// Uses the same loop as ParseShadow with a fourteen-entry table, and again the wrapper type
    /// picks the overload. For example, a name stored with value 6 wraps oar() in an Angle for
    /// aoak, while value 8 wraps the same value in a FixedDecimal for aoak. Unlike the other
    /// loop-based builders, it ends with oav() and returns without a Reader step.
    /// </summary>
    private Effect ParseReflection()
    {
        ReflectionEffect spr = new ReflectionEffect(ogh());
        while (ogg().oaw())
        {
            string text = ogg().oan();
            if (text == null)
            {
                ogm();
                continue;
            }
            if (ActionIndex.aumf == null)
            {
                ActionIndex.aumf = new Dictionary<string, int>(14)
                {
                    { PdfNamedAction.b("", 10), 0 },
                    { PdfNamedAction.b("", 10), 1 },
                    { PdfNamedAction.b("", 10), 2 },
                    { PdfNamedAction.b("", 10), 3 },
                    { PdfNamedAction.b("", 10), 4 },
                    { PdfNamedAction.b("", 10), 5 },
                    { PdfNamedAction.b("", 10), 6 },
                    { PdfNamedAction.b("", 10), 7 },
                    { PdfNamedAction.b("", 10), 8 },
                    { PdfNamedAction.b("", 10), 9 },
                    { PdfNamedAction.b("", 10), 10 },
                    { PdfNamedAction.b("", 10), 11 },
                    { PdfNamedAction.b("", 10), 12 },
                    { PdfNamedAction.b("", 10), 13 }
                };
            }
            int value;
            if (!ActionIndex.aumf.TryGetValue(text, out value))
            {
                ogm();
                continue;
            }
            switch (value)
            {
                case 0:
                    spr.__n4523540f1504cd17100c4835(ogg().oar());
                    break;
                case 1:
                    spr.__n4523540f1504cd17100c4835(new FixedDecimal(ogg().oar()));
                    break;
                case 2:
                    spr.aoaq(new FixedDecimal(ogg().oar()));
                    break;
                case 3:
                    spr.aoao(new FixedDecimal(ogg().oar()));
                    break;
                case 4:
                    spr.aoaw(new FixedDecimal(ogg().oar()));
                    break;
                case 5:
                    spr.aoak(ogg().oar());
                    break;
                case 6:
                    spr.aoak(new Angle(ogg().oar()));
                    break;
                case 7:
                    spr.__n4523540f1504cd17100c4835(new Angle(ogg().oar()));
                    break;
                case 8:
                    spr.aoak(new FixedDecimal(ogg().oar()));
                    break;
                case 9:
                    spr.__nf5ca38f748a1d6eaf726b8a4(new FixedDecimal(ogg().oar()));
                    break;
                case 10:
                    spr.aoaq(new Angle(ogg().oar()));
                    break;
                case 11:
                    spr.__nf5ca38f748a1d6eaf726b8a4(new Angle(ogg().oar()));
                    break;
                case 12:
                    spr.__n4523540f1504cd17100c4835(ParseRectangleAlignment(ogg().oap()));
                    break;
                case 13:
                    spr.__n4523540f1504cd17100c4835(ogg().__n535fa30d7e25dd8a49f15367());
                    break;
                default:
                    ogm();
                    break;
            }
        }
        // This is the last reader call in the method, and spr is returned with only its attribute
        // values set.
        ogg().oav();
        return spr;
    }

    /// <summary>
    /// Reads a single numeric attribute that defaults to 0.0. There is no child loop, no oav() call
    /// and no Reader step.
    /// </summary>
    private OpacityEffect ParseOpacity()
    {
        OpacityEffect opacity = new OpacityEffect(ogh());
        opacity.__n4523540f1504cd17100c4835(ogg().oao(PdfNamedAction.b("", 2), 0.0));
        return opacity;
    }

    /// <summary>
    /// Maps an alignment string to DmlRectangleAlignment through a nine-entry static table. TopLeft
    /// is both the mapping for value 0 and the result for null or unknown input, so a caller cannot
    /// tell these cases apart. For example, a string stored with value 4 returns Center.
    /// </summary>
    private static DmlRectangleAlignment ParseRectangleAlignment(string A_0)
    {
        if (A_0 == null)
        {
            return DmlRectangleAlignment.TopLeft;
        }
        if (ActionIndex.aumg == null)
        {
            ActionIndex.aumg = new Dictionary<string, int>(9)
            {
                { PdfNamedAction.b("", 11), 0 },
                { PdfNamedAction.b("", 11), 1 },
                { PdfNamedAction.b("", 11), 2 },
                { PdfNamedAction.b("", 11), 3 },
                { PdfNamedAction.b("", 11), 4 },
                { PdfNamedAction.b("", 11), 5 },
                { PdfNamedAction.b("", 11), 6 },
                { PdfNamedAction.b("", 11), 7 },
                { PdfNamedAction.b("", 11), 8 }
            };
        }
        int value;
        if (ActionIndex.aumg.TryGetValue(A_0, out value))
        {
            // The cases are listed out of numeric order, but each value from 0 to 8 appears
            // exactly once.
            switch (value)
            {
                case 2:
                    return DmlRectangleAlignment.TopRight;
                case 4:
                    return DmlRectangleAlignment.Center;
                case 8:
                    return DmlRectangleAlignment.BottomRight;
                case 1:
                    return DmlRectangleAlignment.Top;
                case 7:
                    return DmlRectangleAlignment.Bottom;
                case 3:
                    return DmlRectangleAlignment.Left;
                case 0:
                    return DmlRectangleAlignment.TopLeft;
                case 6:
                    return DmlRectangleAlignment.BottomLeft;
                case 5:
                    return DmlRectangleAlignment.Right;
            }
        }
        return DmlRectangleAlignment.TopLeft;
    }

    /// <summary>
    /// Maps a preset string to one of twenty DmlPresetShadow values through a static table. Null
    /// input, an unknown string and value 0 all return TopLeftDropShadow.
    /// </summary>
    private static DmlPresetShadow ParsePresetShadow(string A_0)
    {
        if (A_0 == null)
        {
            return DmlPresetShadow.TopLeftDropShadow;
        }
        if (ActionIndex.aumh == null)
        {
            ActionIndex.aumh = new Dictionary<string, int>(20)
            {
                { PdfNamedAction.b("", 16), 0 },
                { PdfNamedAction.b("", 16), 1 },
                { PdfNamedAction.b("", 16), 2 },
                { PdfNamedAction.b("", 16), 3 },
                { PdfNamedAction.b("", 16), 4 },
                { PdfNamedAction.b("", 16), 5 },
                { PdfNamedAction.b("", 16), 6 },
                { PdfNamedAction.b("", 16), 7 },
                { PdfNamedAction.b("", 16), 8 },
                { PdfNamedAction.b("", 16), 9 },
                { PdfNamedAction.b("", 16), 10 },
                { PdfNamedAction.b("", 16), 11 },
                { PdfNamedAction.b("", 16), 12 },
                { PdfNamedAction.b("", 16), 13 },
                { PdfNamedAction.b("", 16), 14 },
                { PdfNamedAction.b("", 16), 15 },
                { PdfNamedAction.b("", 16), 16 },
                { PdfNamedAction.b("", 16), 17 },
                { PdfNamedAction.b("", 16), 18 },
                { PdfNamedAction.b("", 16), 19 }
            };
        }
        int value;
        if (ActionIndex.aumh.TryGetValue(A_0, out value))
        {
            // The case values 0 to 19 match the table entries one for one. For example, a string
            // stored with value 11 returns TopRightDropShadow.
            switch (value)
            {
                case 0:
                    return DmlPresetShadow.TopLeftDropShadow;
                case 1:
                    return DmlPresetShadow.TopLeftLargeDropShadow;
                case 2:
                    return DmlPresetShadow.BackLeftLongPerspectiveShadow;
                case 3:
                    return DmlPresetShadow.BackRightLongPerspectiveShadow;
                case 4:
                    return DmlPresetShadow.TopLeftDoubleDropShadow;
                case 5:
                    return DmlPresetShadow.BottomRightSmallDropShadow;
                case 6:
                    return DmlPresetShadow.FrontLeftLongPerspectiveShadow;
                case 7:
                    return DmlPresetShadow.FrontRightLongPerspectiveShadow;
                case 8:
                    return DmlPresetShadow.OuterBoxShadow3D;
                case 9:
                    return DmlPresetShadow.InnerBoxShadow3D;
                case 10:
                    return DmlPresetShadow.BackCenterPerspectiveShadow;
                case 11:
                    return DmlPresetShadow.TopRightDropShadow;
                case 12:
                    return DmlPresetShadow.FrontBottomShadow;
                case 13:
                    return DmlPresetShadow.BackLeftPerspectiveShadow;
                case 14:
                    return DmlPresetShadow.BackRightPerspectiveShadow;
                case 15:
                    return DmlPresetShadow.BottomLeftDropShadow;
                case 16:
                    return DmlPresetShadow.BottomRightDropShadow;
                case 17:
                    return DmlPresetShadow.FrontLeftPerspectiveShadow;
                case 18:
                    return DmlPresetShadow.FrontRightPerspectiveShadow;
                case 19:
                    return DmlPresetShadow.TopLeftSmallDropShadow;
            }
        }
        return DmlPresetShadow.TopLeftDropShadow;
    }

    /// <summary>
    /// Compares the string against five names in turn, and the first match wins. Null input, an
    /// unmatched string and the fourth name all return Overlay, which is also the mode ParseFill
    /// gets when the attribute is missing.
    /// </summary>
    private static DmlEffectBlendMode ParseBlendMode(string A_0)
    {
        if (A_0 == null)
        {
            return DmlEffectBlendMode.Overlay;
        }
        if (A_0 == PdfNamedAction.b("", 0))
        {
            return DmlEffectBlendMode.Darken;
        }
        if (A_0 == PdfNamedAction.b("", 0))
        {
            return DmlEffectBlendMode.Lighten;
        }
        if (A_0 == PdfNamedAction.b("", 0))
        {
            return DmlEffectBlendMode.Multiply;
        }
        if (A_0 == PdfNamedAction.b("", 0))
        {
            return DmlEffectBlendMode.Overlay;
        }
        if (A_0 == PdfNamedAction.b("", 0))
        {
            return DmlEffectBlendMode.Screen;
        }
        return DmlEffectBlendMode.Overlay;
    }
}
