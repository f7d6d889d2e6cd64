/*
 * Turns a color element and its children into color objects, each carrying a list of transform
 * objects. Read walks the children of the current element and hands each recognized child to
 * ReadColor. ReadColor maps the child's name through a lookup table to one of six builders. Each
 * builder reads its attributes and then calls ReadTransforms, which walks that element's own
 * children into an ArrayList. The three name-to-index tables are stored on KeywordTable, filled on
 * first use and reused by later calls, and unrecognized elements are passed to SkipElement so the
 * reader moves past them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Reads color elements and the transforms applied to them.
/// </summary>
class ActionReader3 : ActionBase4, IColorElementReader
{
    public ActionReader3(ReaderContext context):base(context)
	{
	}
	/// <summary>
    /// Reads the color held by the children of the current element.
    /// </summary>
    /// <param name="source">The source to read the color from.</param>
    /// <returns>The color that was read, or null.</returns>
    public CellRow Read(ActionSource source)
    {
        // The source is handed to BeginElement before any name is read, so the name read next
        // belongs to the element this method was called on.
        BeginElement(source);

        // Read the name of the enclosing element.
        String action_type = Reader.ReadName();
        // Stays null when no child yields a color. When several children yield one, each non-null
        // result replaces the previous one. For example, children giving color X, then an unknown
        // name, then color Y return Y.
        CellRow action = null;

        // Each pass must either read or skip exactly one child, or the loop would not advance
        // through the children of the element named action_type.
        while (Reader.ReadNextChild(action_type))
        {
            String child_name = Reader.ReadName();
            Int32 child_index;
            // A child with no name cannot be looked up in the table, so it is skipped and the loop
            // moves to the next child.
            if (child_name == null)
            {
                SkipElement();
                continue;
            }
            // The table is built only while the shared field is null; after that every call reuses
            // the same dictionary instead of rebuilding it.
            if (KeywordTable.ColorElementKeys == null)
            {
                // The capacity of 6 matches the six entries added below, so the dictionary does
                // not grow while it is filled.
                Dictionary<string, int> keys = new Dictionary<string, int>(6);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 0);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 1);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 2);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 3);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 4);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 5);
                KeywordTable.ColorElementKeys = keys;
            }
            // Lookup uses the dictionary's default ordinal string comparison, so a name must match
            // an entry exactly, including case. A recognized name sends the child to ReadColor and
            // any other name is skipped.
            if (KeywordTable.ColorElementKeys.TryGetValue(child_name, out child_index))
            {
                // ReadColor is given the current Reader, so its own assignment to Reader keeps the
                // position shared with this loop.
                CellRow color = ReadColor(Reader);
                // A null from ReadColor, meaning an unknown color type, leaves any earlier result
                // in place rather than clearing it.
                if (color != null)
                {
                    action = color;
                }
            }
            else
            {
                SkipElement();
            }
        }

        return action;
    }
    /// <summary>
    /// Reads the color held by the children of the current element.
    /// </summary>
    /// <param name="source">The source to read the color from.</param>
    /// <returns>The color that was read, or null.</returns>
    CellRow IColorElementReader.Read(ActionSource source)
    {
        // The explicit interface member forwards to the public Read, so calls through
        // IColorElementReader and direct calls take the same path.
        return this.Read(source);
    }
    /// <summary>
    /// Reads a single color element.
    /// </summary>
    /// <param name="source">The source to read the color from.</param>
    /// <returns>The color that was read, or null if the element is unknown.</returns>
    public CellRow ReadColor(ActionSource source)
    {
        // The private builders below take no parameter and read from Reader, so the source must be
        // assigned here before any of them runs.
        Reader = source;

        // Read the type of color.
        String action_type = Reader.ReadName();
        Int32 color_index;
        // A null type name skips the lookup entirely and falls through to the skip at the end of
        // the method.
        if (action_type != null)
        {
            if (KeywordTable.ColorTypeKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(6);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11), 0);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11), 1);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11), 2);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11), 3);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11), 4);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11), 5);
                KeywordTable.ColorTypeKeys = keys;
            }
            if (KeywordTable.ColorTypeKeys.TryGetValue(action_type, out color_index))
            {
                // The table index picks the builder: 0 HSL, 1 text, 2 scheme, 3 three-component, 4
                // CSS, 5 system. Every case returns, so only a name missing from the table reaches
                // the code below the switch.
                switch (color_index)
                {
                    case 0:
                        return ReadHslColor();
                    case 1:
                        return ReadTextColor();
                    case 2:
                        return ReadSchemeColor();
                    case 3:
                        return ReadRgbColor();
                    case 4:
                        return ReadCssColor();
                    case 5:
                        return ReadSystemColor();
                }
            }
        }
        // Reached for a null or unrecognized type name. Skipping consumes the element so the
        // caller's loop can continue, and the null return tells Read that no color came from this
        // child.
        SkipElement();
        return null;
    }
    /// <summary>
    /// Reads a single color element.
    /// </summary>
    /// <param name="source">The source to read the color from.</param>
    /// <returns>The color that was read, or null if the element is unknown.</returns>
    CellRow IColorElementReader.ReadColor(ActionSource source)
    {
        // The explicit interface member forwards to the public ReadColor, so both call paths
        // behave the same.
        return this.ReadColor(source);
    }
    /// <summary>
    /// Creates a system color object.
    /// </summary>
    /// <returns>The system color object.</returns>
    private ActionNode ReadSystemColor()
    {
        // The value and the last color are both taken from attribute "S", with an empty string
        // when it is absent. As in the other builders, attributes are read before ReadTransforms
        // walks the element's children.
        SystemColorValue three_d_action = new SystemColorValue();
        three_d_action.SetValue(Reader.GetAttribute("S", String.Empty));
        three_d_action.SetLastColor(Reader.GetAttribute("S", String.Empty));
        three_d_action.SetTransforms(ReadTransforms());
        return three_d_action;
    }
    /// <summary>
    /// Reads the transforms applied to the current color.
    /// </summary>
    /// <returns>The list of transforms.</returns>
    private ArrayList ReadTransforms()
    {
        // Transforms are added in document order. A color element with no recognized transform
        // children gets an empty list, never null.
        ArrayList events = new ArrayList();
        // The name read here bounds the loop below, so only the children of the color element
        // being built are treated as transforms.
        String eventName = Reader.ReadName();
        while (Reader.ReadNextChild(eventName))
        {
            String childName = Reader.ReadName();
            Int32 eventIndex;
            if (childName == null)
            {
                SkipElement();
                continue;
            }
            if (KeywordTable.TransformKeys == null)
            {
                // The capacity of 28 matches indexes 0 through 27, one for each case in the switch
                // below.
                Dictionary<string, int> keys = new Dictionary<string, int>(28);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 0);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 1);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 2);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 3);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 4);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 5);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 6);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 7);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 8);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 9);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 10);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 11);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 12);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 13);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 14);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 15);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 16);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 17);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 18);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 19);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 20);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 21);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 22);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 23);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 24);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 25);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 26);
                keys.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 27);
                KeywordTable.TransformKeys = keys;
            }
            // An unknown transform name is skipped, and nothing is added to the list for it.
            if (!KeywordTable.TransformKeys.TryGetValue(childName, out eventIndex))
            {
                SkipElement();
                continue;
            }
            // Most cases pass a new transform through ReadTransformValue to take a scale from
            // attribute "Next". Cases 6, 7, 8, 15 and 16 add a transform without reading a value.
            // Cases 12 and 14 read an angle through helper methods. For example, index 20 adds a
            // SaturationTransform whose value is the "Next" attribute, or 0 when that attribute is
            // missing.
            switch (eventIndex)
            {
                case 0:
                    events.Add(ReadTransformValue(new AlphaColorTransform()));
                    break;
                case 1:
                    events.Add(ReadTransformValue(new ShadeTransform()));
                    break;
                case 2:
                    events.Add(ReadTransformValue(new OpacityEffect()));
                    break;
                case 3:
                    events.Add(ReadTransformValue(new AlphaTransform2()));
                    break;
                case 4:
                    events.Add(ReadTransformValue(new ScaledLength()));
                    break;
                case 5:
                    events.Add(ReadTransformValue(new AlphaTransform()));
                    break;
                case 6:
                    events.Add(new RoundingTransform());
                    break;
                case 7:
                    events.Add(new InverseTransform());
                    break;
                case 8:
                    events.Add(new GrayscaleFilter());
                    break;
                case 9:
                    events.Add(ReadTransformValue(new AlphaTransform3()));
                    break;
                case 10:
                    events.Add(ReadTransformValue(new FontSizeScaler()));
                    break;
                case 11:
                    events.Add(ReadTransformValue(new HueTransform()));
                    break;
                case 12:
                    AddHueOffset(events);
                    break;
                case 13:
                    events.Add(ReadTransformValue(new TintTransform()));
                    break;
                case 14:
                    AddHueRotation(events);
                    break;
                case 15:
                    events.Add(new GreenTransform());
                    break;
                case 16:
                    events.Add(new ComplementTransform());
                    break;
                case 17:
                    events.Add(ReadTransformValue(new SnapshotBuilder()));
                    break;
                case 18:
                    events.Add(ReadTransformValue(new AlphaScaleFilter()));
                    break;
                case 19:
                    events.Add(ReadTransformValue(new PositionAdvancer()));
                    break;
                case 20:
                    events.Add(ReadTransformValue(new SaturationTransform()));
                    break;
                case 21:
                    events.Add(ReadTransformValue(new AdjustTransform()));
                    break;
                case 22:
                    events.Add(ReadTransformValue(new OpacityColorTransform()));
                    break;
                case 23:
                    events.Add(ReadTransformValue(new LuminanceTransform()));
                    break;
                case 24:
                    events.Add(ReadTransformValue(new PairScaler()));
                    break;
                case 25:
                    events.Add(ReadTransformValue(new GammaTransform()));
                    break;
                case 26:
                    events.Add(ReadTransformValue(new RedTransform()));
                    break;
                case 27:
                    events.Add(ReadTransformValue(new BlueTransform()));
                    break;
                // Covers any index outside 0 through 27; such a child is skipped like an unknown
                // name.
                default:
                    SkipElement();
                    break;
            }
        }
        return events;
    }
    /// <summary>
    /// Reads the value of a given transform.
    /// </summary>
    /// <param name="transform">The transform to initialize.</param>
    /// <returns>The initialized transform.</returns>
    private ColorTransform ReadTransformValue(ColorTransform transform)
    {
        // Attribute "Next" is read as a double that defaults to 0, wrapped in a ScaleValue and
        // stored on the transform. The same transform is returned so callers can create, fill and
        // add it in one expression.
        transform.SetValue(new ScaleValue(Reader.GetAttribute("Next", 0d)));
        return transform;
    }
    /// <summary>
    /// Adds a hue rotation transform to the list.
    /// </summary>
    /// <param name="events">The list of transforms.</param>
    private void AddHueRotation(ArrayList events)
    {
        HueRotationTransform rotation = new HueRotationTransform();
        // The rotation angle comes from attribute "Last" and is 0 when that attribute is absent.
        rotation.SetRotation(new Angle(Reader.GetAttribute("Last", 0d)));
        events.Add(rotation);
    }
    /// <summary>
    /// Adds a hue offset transform to the list.
    /// </summary>
    /// <param name="events">The list of transforms.</param>
    private void AddHueOffset(ArrayList events)
    {
        HueOffsetTransform hueOffset = new HueOffsetTransform();
        // The angle comes from attribute "PageNum" and defaults to 0. It is passed through
        // Rotation, whereas AddHueRotation uses SetRotation.
        hueOffset.Rotation(new Angle(Reader.GetAttribute("PageNum", 0d)));
        events.Add(hueOffset);
    }
    /// <summary>
    /// Creates a CSS color object.
    /// </summary>
    /// <returns>The CSS color object.</returns>
    private ActionNode ReadCssColor()
    {
        CssColorValue goto_action = new CssColorValue();
        // The text comes from attribute "T", or an empty string when absent, and is set before the
        // element's children are read as transforms.
        goto_action.Text = Reader.GetAttribute("T", String.Empty);
        goto_action.SetTransforms(ReadTransforms());
        return goto_action;
    }
    /// <summary>
    /// Creates a color object from three components.
    /// </summary>
    /// <returns>The color object.</returns>
    private ActionNode ReadRgbColor()
    {
        RgbColorValue goto_remote_action = new RgbColorValue();
        // Each of the three components is built from attribute "F", defaulting to an empty string,
        // before the transforms are read.
        goto_remote_action.SetRed(new ColorComponent(Reader.GetAttribute("F", String.Empty)));
        goto_remote_action.SetGreen(new ColorComponent(Reader.GetAttribute("F", String.Empty)));
        goto_remote_action.SetBlue(new ColorComponent(Reader.GetAttribute("F", String.Empty)));
        goto_remote_action.SetTransforms(ReadTransforms());
        return goto_remote_action;
    }
    /// <summary>
    /// Creates a scheme color object.
    /// </summary>
    /// <returns>The scheme color object.</returns>
    private CellRow ReadSchemeColor()
    {
        // Attribute "SA" picks the result type. A value equal to "SA" yields a CloneableStyle that
        // carries only transforms. Any other value, including the default for an absent attribute,
        // goes to ThemeColorConverter.ParseColor.
        String annotation_type = Reader.GetAttribute("SA", String.Empty);
        if (annotation_type == "SA")
        {
            CloneableStyle placeholder = new CloneableStyle();
            placeholder.SetTransforms(ReadTransforms());
            return placeholder;
        }
        else
        {
            SchemeColorFill goto_embedded = new SchemeColorFill();
            goto_embedded.SetColor(ThemeColorConverter.ParseColor(annotation_type));
            goto_embedded.SetTransforms(ReadTransforms());
            return goto_embedded;
        }
    }
    /// <summary>
    /// Creates a text color object.
    /// </summary>
    /// <returns>The text color object.</returns>
    private ActionNode ReadTextColor()
    {
        TextValue thread_action = new TextValue();
        // The text comes from attribute "D", or an empty string when absent, followed by the
        // element's transforms.
        thread_action.Text = Reader.GetAttribute("D", String.Empty);
        thread_action.SetTransforms(ReadTransforms());
        return thread_action;
    }
    /// <summary>
    /// Creates a hue, saturation and lightness color object.
    /// </summary>
    /// <returns>The color object.</returns>
    private ActionNode ReadHslColor()
    {
        ColorStyle launch_action = new ColorStyle();
        // The hue is read from attribute "Win" with an integer default of 0 and cast to double
        // before it is wrapped in an Angle. Lightness and saturation are both built from attribute
        // "F".
        launch_action.Hue(new Angle((Double)Reader.GetAttribute("Win", 0)));
        launch_action.Lightness(new ColorComponent(Reader.GetAttribute("F", String.Empty)));
        launch_action.Saturation(new ColorComponent(Reader.GetAttribute("F", String.Empty)));
        launch_action.SetTransforms(ReadTransforms());
        return launch_action;
    }
}
