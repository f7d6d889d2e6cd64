/*
 * Reads color definitions from an XML element stream into color objects, each carrying a list of
 * transform effects. ReadColor walks the children of a fill element and passes each recognized
 * child to ReadDestinationType. That method picks one of six color readers by the element's local
 * name. Each reader takes its attributes from the current element, then calls ReadTransforms to
 * gather the effect elements beneath it. All methods share the reader field, so each read starts
 * where the previous call left the reader. Element names are matched through tables in
 * ActionCodeTable that are filled on first use and reused afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ActionBuilder : ActionBase2, ElementContext
{
    public ActionBuilder(IElementSource source) : base(source)
    {
    }

    /// <summary>
    /// Returns the color from the last child whose name is in the fill table and which yields a
    /// non-null color, or null when no child does; for example, with three children where the first
    /// and third give colors and the second is unknown, the second is skipped and the third's color
    /// replaces the first's.
    /// </summary>
    public IItemCollection2 ReadColor(XmlElementReader elementReader)
    {
        int key = 13;
        // The reader must be bound first, because parentName is taken from its current element and
        // the loop below keeps moving only while MoveToNamedElement accepts that name.
        SetReader(elementReader);
        string parentName = reader.LocalName;
        IItemCollection2 result = null;
        while (reader.MoveToNamedElement(parentName))
        {
            string name = reader.LocalName;
            if (name == null)
            {
                SkipElement();
                continue;
            }
            // The shared name table is built only on the first lookup and is then reused by every
            // later call and every instance.
            if (ActionCodeTable.FillCodes == null)
            {
                Dictionary<string, int> codes = new Dictionary<string, int>(6);
                codes.Add(PdfNamedAction.b("", key), 0);
                codes.Add(PdfNamedAction.b("", key), 1);
                codes.Add(PdfNamedAction.b("", key), 2);
                codes.Add(PdfNamedAction.b("", key), 3);
                codes.Add(PdfNamedAction.b("", key), 4);
                codes.Add(PdfNamedAction.b("", key), 5);
                ActionCodeTable.FillCodes = codes;
            }
            int index;
            // Names missing from the table are skipped element by element, so the loop can go on
            // to the next element instead of stopping.
            if (!ActionCodeTable.FillCodes.TryGetValue(name, out index))
            {
                SkipElement();
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    // All six entries are handled the same way: the child goes to
                    // ReadDestinationType, which must also find the name in its own table or it
                    // returns null.
                    IItemCollection2 color = ReadDestinationType(reader);
                    if (color != null)
                    {
                        // A null color leaves any earlier result in place, so only successful
                        // reads replace it.
                        result = color;
                    }
                    break;
                default:
                    SkipElement();
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a color from the element the reader is on, choosing the reader method by the
    /// element's local name; nameless or unrecognized elements are skipped and give null.
    /// </summary>
    public IItemCollection2 ReadDestinationType(XmlElementReader elementReader)
    {
        int key = 2;
        // Unlike ReadColor, this stores the reader directly without SetReader, and the helper
        // methods below all read from this same reader.
        reader = elementReader;
        string name = elementReader.LocalName;
        if (name == null)
        {
            SkipElement();
            return null;
        }
        if (ActionCodeTable.ColorCodes == null)
        {
            Dictionary<string, int> codes = new Dictionary<string, int>(6);
            codes.Add(PdfNamedAction.b("", key), 0);
            codes.Add(PdfNamedAction.b("", key), 1);
            codes.Add(PdfNamedAction.b("", key), 2);
            codes.Add(PdfNamedAction.b("", key), 3);
            codes.Add(PdfNamedAction.b("", key), 4);
            codes.Add(PdfNamedAction.b("", key), 5);
            ActionCodeTable.ColorCodes = codes;
        }
        int index;
        if (!ActionCodeTable.ColorCodes.TryGetValue(name, out index))
        {
            SkipElement();
            return null;
        }
        switch (index)
        {
            case 0:
                return ReadHslColor();
            case 1:
                return ReadTextColor();
            case 2:
                return ReadSchemeColor();
            case 3:
                return ReadPercentColor();
            case 4:
                return ReadPresetColor();
            case 5:
                return ReadSystemColor();
        }
        SkipElement();
        return null;
    }

    /// <summary>
    /// Both attributes fall back to an empty string when absent; the transforms are read only after
    /// the attributes.
    /// </summary>
    private ColorFillBase ReadSystemColor()
    {
        int key = 12;
        SystemColorFill color = new SystemColorFill();
        color.Value = reader.GetAttribute(PdfNamedAction.b("", key), string.Empty);
        color.LastValue = reader.GetAttribute(PdfNamedAction.b("", key), string.Empty);
        color.SetItems(ReadTransforms());
        return color;
    }

    /// <summary>
    /// Collects one effect object per recognized child of the current element, in the order they
    /// appear, and returns an empty list when none match. It must be called while the reader is
    /// still on the color element, because parentName is taken from it; this is why every color
    /// reader reads its attributes before calling it.
    /// </summary>
    private ArrayList ReadTransforms()
    {
        int key = 17;
        ArrayList transforms = new ArrayList();
        string parentName = reader.LocalName;
        while (reader.MoveToNamedElement(parentName))
        {
            string name = reader.LocalName;
            if (name == null)
            {
                SkipElement();
                continue;
            }
            if (ActionCodeTable.TransformCodes == null)
            {
                Dictionary<string, int> codes = new Dictionary<string, int>(28);
                codes.Add(PdfNamedAction.b("", key), 0);
                codes.Add(PdfNamedAction.b("", key), 1);
                codes.Add(PdfNamedAction.b("", key), 2);
                codes.Add(PdfNamedAction.b("", key), 3);
                codes.Add(PdfNamedAction.b("", key), 4);
                codes.Add(PdfNamedAction.b("", key), 5);
                codes.Add(PdfNamedAction.b("", key), 6);
                codes.Add(PdfNamedAction.b("", key), 7);
                codes.Add(PdfNamedAction.b("", key), 8);
                codes.Add(PdfNamedAction.b("", key), 9);
                codes.Add(PdfNamedAction.b("", key), 10);
                codes.Add(PdfNamedAction.b("", key), 11);
                codes.Add(PdfNamedAction.b("", key), 12);
                codes.Add(PdfNamedAction.b("", key), 13);
                codes.Add(PdfNamedAction.b("", key), 14);
                codes.Add(PdfNamedAction.b("", key), 15);
                codes.Add(PdfNamedAction.b("", key), 16);
                codes.Add(PdfNamedAction.b("", key), 17);
                codes.Add(PdfNamedAction.b("", key), 18);
                codes.Add(PdfNamedAction.b("", key), 19);
                codes.Add(PdfNamedAction.b("", key), 20);
                codes.Add(PdfNamedAction.b("", key), 21);
                codes.Add(PdfNamedAction.b("", key), 22);
                codes.Add(PdfNamedAction.b("", key), 23);
                codes.Add(PdfNamedAction.b("", key), 24);
                codes.Add(PdfNamedAction.b("", key), 25);
                codes.Add(PdfNamedAction.b("", key), 26);
                codes.Add(PdfNamedAction.b("", key), 27);
                ActionCodeTable.TransformCodes = codes;
            }
            int index;
            if (!ActionCodeTable.TransformCodes.TryGetValue(name, out index))
            {
                SkipElement();
                continue;
            }
            // Most entries read an amount through ApplyAmount; entries 6, 7, 8, 15 and 16 add an
            // effect without reading any attribute, and entries 12 and 14 read an angle instead.
            switch (index)
            {
                case 0:
                    transforms.Add(ApplyAmount(new DarkenEffect()));
                    break;
                case 1:
                    transforms.Add(ApplyAmount(new RedEffect()));
                    break;
                case 2:
                    transforms.Add(ApplyAmount(new GreenEffect()));
                    break;
                case 3:
                    transforms.Add(ApplyAmount(new BlueEffect()));
                    break;
                case 4:
                    transforms.Add(ApplyAmount(new RedOffsetEffect()));
                    break;
                case 5:
                    transforms.Add(ApplyAmount(new AlphaOffsetEffect()));
                    break;
                case 6:
                    transforms.Add(new GammaEffect());
                    break;
                case 7:
                    transforms.Add(new GrayscaleEffect());
                    break;
                case 8:
                    transforms.Add(new ComplementEffect());
                    break;
                case 9:
                    transforms.Add(ApplyAmount(new GreenOffsetEffect()));
                    break;
                case 10:
                    transforms.Add(ApplyAmount(new BlueOffsetEffect()));
                    break;
                case 11:
                    transforms.Add(ApplyAmount(new AlphaAdjuster()));
                    break;
                case 12:
                    AddAngleOffset(transforms);
                    break;
                case 13:
                    transforms.Add(ApplyAmount(new MultiplyFilter()));
                    break;
                case 14:
                    AddRotation(transforms);
                    break;
                case 15:
                    transforms.Add(new InvertEffect());
                    break;
                case 16:
                    transforms.Add(new CopyableTransform());
                    break;
                case 17:
                    transforms.Add(ApplyAmount(new ScaleFilter()));
                    break;
                case 18:
                    transforms.Add(ApplyAmount(new RedModulationEffect()));
                    break;
                case 19:
                    transforms.Add(ApplyAmount(new TranslatedGeometryTransform()));
                    break;
                case 20:
                    transforms.Add(ApplyAmount(new GreenModulationEffect()));
                    break;
                case 21:
                    transforms.Add(ApplyAmount(new BlueModulationEffect()));
                    break;
                case 22:
                    transforms.Add(ApplyAmount(new LightenEffect()));
                    break;
                case 23:
                    transforms.Add(ApplyAmount(new SaturationEffect()));
                    break;
                case 24:
                    transforms.Add(ApplyAmount(new TransparencyEffect()));
                    break;
                case 25:
                    transforms.Add(ApplyAmount(new SaturationOffsetEffect()));
                    break;
                case 26:
                    transforms.Add(ApplyAmount(new ColorTransform()));
                    break;
                case 27:
                    transforms.Add(ApplyAmount(new BrightnessTransform()));
                    break;
                default:
                    SkipElement();
                    break;
            }
        }
        return transforms;
    }

    /// <summary>
    /// Sets the effect's Amount from a double attribute, using 0 when the attribute is missing, and
    /// returns the same object so the call can sit inside transforms.Add.
    /// </summary>
    private ColorEffect ApplyAmount(ColorEffect effect)
    {
        int key = 9;
        effect.Amount = new Measurement(reader.GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        return effect;
    }

    /// <summary>
    /// Adds a rotation whose angle comes from a double attribute, 0 when absent.
    /// </summary>
    private void AddRotation(ArrayList transforms)
    {
        int key = 12;
        RotateTransform rotation = new RotateTransform();
        rotation.Rotation = new AngleSource(reader.GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        transforms.Add(rotation);
    }

    /// <summary>
    /// Adds a hue offset whose angle comes from a double attribute, 0 when absent; it is kept apart
    /// from ApplyAmount because the value goes to Angle rather than Amount.
    /// </summary>
    private void AddAngleOffset(ArrayList transforms)
    {
        int key = 14;
        HueOffsetEffect offset = new HueOffsetEffect();
        offset.Angle = new AngleSource(reader.GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        transforms.Add(offset);
    }

    /// <summary>
    /// Reads a preset color value into Value, empty when the attribute is missing, and then reads
    /// its transforms.
    /// </summary>
    private ColorFillBase ReadPresetColor()
    {
        int key = 5;
        PresetColorFill color = new PresetColorFill();
        color.Value = reader.GetAttribute(PdfNamedAction.b("", key), string.Empty);
        color.SetItems(ReadTransforms());
        return color;
    }

    private ColorFillBase ReadPercentColor()
    {
        int key = 8;
        PercentColorFill color = new PercentColorFill();
        // Each channel is handed to Percentage as the raw attribute string, or as an empty string
        // when the attribute is absent.
        color.Red = new Percentage(reader.GetAttribute(PdfNamedAction.b("", key), string.Empty));
        color.Green = new Percentage(reader.GetAttribute(PdfNamedAction.b("", key), string.Empty));
        color.Blue = new Percentage(reader.GetAttribute(PdfNamedAction.b("", key), string.Empty));
        color.SetItems(ReadTransforms());
        return color;
    }

    /// <summary>
    /// Returns either a PlaceholderColor or a SchemeColor, depending on the attribute value, and
    /// each carries the transforms read below.
    /// </summary>
    private IItemCollection2 ReadSchemeColor()
    {
        int key = 6;
        string value = reader.GetAttribute(PdfNamedAction.b("", key), string.Empty);
        // When the attribute equals the string that PdfNamedAction.b gives for this key, no theme
        // color is parsed and a placeholder holding only the transforms is returned.
        if (value == PdfNamedAction.b("", key))
        {
            PlaceholderColor placeholder = new PlaceholderColor();
            placeholder.SetItems(ReadTransforms());
            return placeholder;
        }
        SchemeColor color = new SchemeColor();
        // Any other value, including the empty default for a missing attribute, is passed to
        // ParseThemeColor.
        color.Color = ThemeColorResolver.ParseThemeColor(value);
        color.SetItems(ReadTransforms());
        return color;
    }

    /// <summary>
    /// Reads one attribute into Text, empty when the attribute is missing, and then reads the
    /// transforms.
    /// </summary>
    private ColorFillBase ReadTextColor()
    {
        int key = 18;
        TextValue color = new TextValue();
        color.Text = reader.GetAttribute(PdfNamedAction.b("", key), string.Empty);
        color.SetItems(ReadTransforms());
        return color;
    }

    private ColorFillBase ReadHslColor()
    {
        int key = 2;
        HslColorFill color = new HslColorFill();
        // Hue is read as an integer, 0 when absent, and widened to double for AngleSource, while
        // saturation and luminance stay as attribute strings for Percentage.
        color.Hue = new AngleSource((double)reader.GetAttributeInt(PdfNamedAction.b("", key), 0));
        color.Saturation = new Percentage(reader.GetAttribute(PdfNamedAction.b("", key), string.Empty));
        color.Luminance = new Percentage(reader.GetAttribute(PdfNamedAction.b("", key), string.Empty));
        color.SetItems(ReadTransforms());
        return color;
    }
}
