/*
 * Turns a tree of elements, read through a shared reader, into color values that each carry a list
 * of transforms. BuildActionChain walks the children of the current element and passes each
 * recognized child to ResolveAction. ResolveAction picks one of six color readers by element name,
 * using a lookup table that is built on first use. Each color reader takes its attributes from the
 * reader and then calls ReadTransforms, which walks that element's own children and turns each
 * recognized name into a transform object. All readers use the inherited writer field, so
 * BuildActionChain or ResolveAction must set it before any private reader runs; null or unknown
 * names lead to ClosePartAndFlush instead of an object.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

/// <summary>
/// Reads color definitions and the transforms applied to them from the current part.
/// </summary>
internal class ActionBuilder : ChartPartBase, IActionResolver
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ActionBuilder"/> class.
    /// </summary>
    /// <param name="context">Parser context.</param>
    public ActionBuilder(ParserContext context) : base(context)
    {
    }

    /// <summary>
    /// Reads the child elements of the current element and returns the last color that could be resolved.
    /// </summary>
    /// <returns>The last resolved color, or null.</returns>
    /// <param name="context">Reading context.</param>
    public CssValue BuildActionChain(ActionContext3 context)
    {
        CssValue result;

        // Stores the context as the shared writer; ResolveAction and every private reader below
        // read from that field rather than from a parameter.
        SetWriter(context);

        // The parent's name is taken before the loop so that MoveToChild can stop at the end of
        // this element's children rather than at the end of some nested element.
        string text = writer.ReadElementName();
        // Stays null when no child resolves, so the caller gets null for an empty element or one
        // with no recognized colors.
        result = null;

        while (writer.MoveToChild(text))
        {
            string childName = writer.ReadElementName();
            if (childName != null)
            {
                // The table lives in shared CharacterMaps state and is filled only on the first
                // call that finds it null; later calls and other instances reuse it.
                if (CharacterMaps.ActionChainMap == null)
                {
                    CharacterMaps.ActionChainMap = new Dictionary<string, int>(6) {
                        {PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 4), 0},
                        {PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 4), 1},
                        {PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 4), 2},
                        {PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 4), 3},
                        {PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 4), 4},
                        {PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 4), 5}
                    };
                }

                int num;
                // A name missing from the table falls through to ClosePartAndFlush below, in the
                // same way as a null name.
                if (CharacterMaps.ActionChainMap.TryGetValue(childName, out num))
                {
                    switch (num)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                            {
                                // Passes the shared writer, so ResolveAction reads the child
                                // element the loop has just moved to.
                                CssValue value = ResolveAction(writer);
                                // A child that yields null does not overwrite an earlier result.
                                // For children that resolve to A, null and then B, the result is
                                // B; for A followed by null, it stays A.
                                if (value != null)
                                {
                                    result = value;
                                }
                                // Skips the ClosePartAndFlush call below, which runs only for null
                                // or unmatched child names.
                                continue;
                            }
                    }
                }
            }
            ClosePartAndFlush();
        }

        // Only the last non-null color is returned; earlier ones are read and then dropped.
        return result;
    }

    /// <summary>
    /// Explicit interface member that forwards to the public method, so callers through
    /// IActionResolver get the same behavior.
    /// </summary>
    CssValue IActionResolver.BuildActionChain(ActionContext3 context)
    {
        return this.BuildActionChain(context);
    }

    /// <summary>
    /// Reads the color described by the current element.
    /// </summary>
    /// <returns>The color, or null when the element is not a known color.</returns>
    /// <param name="context">Reading context.</param>
    public CssValue ResolveAction(ActionContext3 context)
    {
        // Replaces the shared writer, so a direct call works without BuildActionChain having set
        // it first.
        writer = context;

        string text = context.ReadElementName();

        // A null name skips the lookup and goes straight to ClosePartAndFlush and a null return.
        if (text != null)
        {
            // Built lazily in shared CharacterMaps state, like the table in BuildActionChain.
            if (CharacterMaps.ActionMap == null)
            {
                CharacterMaps.ActionMap = new Dictionary<string, int>(6) {
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㌱㌵㌳", 12), 0},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㌱㌵㌳", 12), 1},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㌱㌵㌳", 12), 2},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㌱㌵㌳", 12), 3},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㌱㌵㌳", 12), 4},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㌱㌵㌳", 12), 5}
                };
            }

            int value;
            // The table maps to 0 through 5 and each of those values has its own return below, so
            // a found name never reaches ClosePartAndFlush.
            if (CharacterMaps.ActionMap.TryGetValue(text, out value))
            {
                switch (value)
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
            }
        }
        // Reached only for a null or unknown name; the method then returns null, which
        // BuildActionChain ignores.
        ClosePartAndFlush();

        return null;
    }

    /// <summary>
    /// Explicit interface member forwarding to the public ResolveAction.
    /// </summary>
    CssValue IActionResolver.ResolveAction(ActionContext3 context)
    {
        return this.ResolveAction(context);
    }

    /// <summary>
    /// Reads a color given by a name and a text value.
    /// </summary>
    /// <returns>The color.</returns>
    private ColorElement ReadSystemColor()
    {
        // Both attributes default to an empty string when absent, so Text and Name are never left
        // at their default values by this method.
        NamedTextElement stateImage = new NamedTextElement();
        stateImage.Text = writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 13), string.Empty);
        stateImage.Name = writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㈯㌹☱㐲㐳㌼", 13), string.Empty);
        // Transforms are read after the attributes, while the reader is still on this element,
        // because ReadTransforms then moves into its children.
        stateImage.Transforms = ReadTransforms();
        return stateImage;
    }

    /// <summary>
    /// Reads the list of transforms applied to a color.
    /// </summary>
    /// <returns>The transforms.</returns>
    private System.Collections.ArrayList ReadTransforms()
    {
        System.Collections.ArrayList propertiesList;

        // Starts empty, so an element with no children, or with only unknown children, yields an
        // empty list rather than null.
        propertiesList = new System.Collections.ArrayList();
        // Captured before the loop so that MoveToChild only visits this color element's own
        // children.
        string parentName = writer.ReadElementName();

        while (writer.MoveToChild(parentName))
        {
            string propertyMarker = writer.ReadElementName();
            // A child with no name is passed to ClosePartAndFlush and adds nothing to the list.
            if (propertyMarker == null)
            {
                ClosePartAndFlush();
                continue;
            }

            // The 28-entry table is filled once and then shared through CharacterMaps.
            if (CharacterMaps.TransformMap == null)
            {
                CharacterMaps.TransformMap = new Dictionary<string, int>(28) {
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 0},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 1},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 2},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 3},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 4},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 5},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 6},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 7},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 8},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 9},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 10},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 11},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 12},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 13},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 14},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 15},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 16},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 17},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 18},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 19},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 20},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 21},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 22},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 23},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 24},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 25},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 26},
                    {PdfNamedAction.DecodeString("☳㌹☲☰㌹☳㐱㌹㐹㌳", 7), 27}
                };
            }

            int value;
            // Unknown names add nothing, so for three children where the middle one is unknown,
            // the list holds two transforms in document order.
            if (!CharacterMaps.TransformMap.TryGetValue(propertyMarker, out value))
            {
                ClosePartAndFlush();
                continue;
            }

            // Most cases fill a new transform through ReadTransformValue; cases 6, 7, 8, 15 and 16
            // add an object without reading any attribute, and cases 12 and 14 read an angle
            // through their own helpers.
            switch (value)
            {
                case 0:
                    propertiesList.Add(ReadTransformValue(new OpacityEffect()));
                    break;
                case 1:
                    propertiesList.Add(ReadTransformValue(new ColorTintTransform()));
                    break;
                case 2:
                    propertiesList.Add(ReadTransformValue(new OpacityFilter()));
                    break;
                case 3:
                    propertiesList.Add(ReadTransformValue(new ColorShadeTransform()));
                    break;
                case 4:
                    propertiesList.Add(ReadTransformValue(new GammaTransform()));
                    break;
                case 5:
                    propertiesList.Add(ReadTransformValue(new OpacityTransform()));
                    break;
                case 6:
                    propertiesList.Add(new ColorRoundingTransform());
                    break;
                case 7:
                    propertiesList.Add(new PlainLayoutFactory());
                    break;
                case 8:
                    propertiesList.Add(new InverseGammaTransform());
                    break;
                case 9:
                    propertiesList.Add(ReadTransformValue(new ColorScaler()));
                    break;
                case 10:
                    propertiesList.Add(ReadTransformValue(new ColorBrightnessTransform()));
                    break;
                case 11:
                    propertiesList.Add(ReadTransformValue(new SaturationTransform()));
                    break;
                case 12:
                    // The helper adds the filter to the list itself instead of returning it.
                    AddHueRotation(propertiesList);
                    break;
                case 13:
                    propertiesList.Add(ReadTransformValue(new LightenTransform()));
                    break;
                case 14:
                    // Like AddHueRotation, the helper adds its filter directly to the list.
                    AddHueOffset(propertiesList);
                    break;
                case 15:
                    propertiesList.Add(new ColorInvertTransform());
                    break;
                case 16:
                    propertiesList.Add(new ElementFactory());
                    break;
                case 17:
                    propertiesList.Add(ReadTransformValue(new ComplementTransform()));
                    break;
                case 18:
                    propertiesList.Add(ReadTransformValue(new LuminanceTransform()));
                    break;
                case 19:
                    propertiesList.Add(ReadTransformValue(new BaselineOffsetFilter()));
                    break;
                case 20:
                    propertiesList.Add(ReadTransformValue(new RedTransform()));
                    break;
                case 21:
                    propertiesList.Add(ReadTransformValue(new WidthScaler()));
                    break;
                case 22:
                    propertiesList.Add(ReadTransformValue(new ColorAlphaTransform()));
                    break;
                case 23:
                    propertiesList.Add(ReadTransformValue(new GreenTransform()));
                    break;
                case 24:
                    propertiesList.Add(ReadTransformValue(new ScaleTransform()));
                    break;
                case 25:
                    propertiesList.Add(ReadTransformValue(new BlueTransform()));
                    break;
                case 26:
                    propertiesList.Add(ReadTransformValue(new HueTransform()));
                    break;
                case 27:
                    propertiesList.Add(ReadTransformValue(new AdjustedColorTransform()));
                    break;
                default:
                    ClosePartAndFlush();
                    break;
            }
        }
        return propertiesList;
    }

    /// <summary>
    /// Reads the value of a transform.
    /// </summary>
    /// <returns>The transform.</returns>
    /// <param name="transform">Transform to fill.</param>
    private TransformBase ReadTransformValue(TransformBase transform)
    {
        // A missing attribute gives the default 0, so the transform gets a value of 0 rather than
        // staying unset; the same object is returned so the caller can add it in one expression.
        transform.SetValue(new BaselineKind(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㌹㌲㌱㌰㇮", 0), 0D)));
        return transform;
    }

    /// <summary>
    /// Reads a hue offset and adds it to the list.
    /// </summary>
    /// <param name="propertiesList">Properties list.</param>
    private void AddHueOffset(System.Collections.ArrayList propertiesList)
    {
        HueOffsetFilter filter = new HueOffsetFilter();
        // Uses SetAngle, while AddHueRotation assigns the Rotation property; a missing attribute
        // gives an angle of 0 in both.
        filter.SetAngle(new Angle(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㌹㌲㌱㌰㇮", 6), 0D)));
        propertiesList.Add(filter);
    }

    /// <summary>
    /// Reads a hue rotation and adds it to the list.
    /// </summary>
    /// <param name="propertiesList">Properties list.</param>
    private void AddHueRotation(System.Collections.ArrayList propertiesList)
    {
        HueRotationFilter filter = new HueRotationFilter();
        // A missing attribute gives a rotation of 0.
        filter.Rotation = new Angle(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㌹㌲㌱㌰㇮", 14), 0D));
        propertiesList.Add(filter);
    }

    /// <summary>
    /// Reads a color given by its name and its transforms.
    /// </summary>
    /// <returns>The color.</returns>
    private ColorElement ReadPresetColor()
    {
        NamedColorValue stateImage = new NamedColorValue();
        // Only one attribute is read; it defaults to an empty string when absent.
        stateImage.Text = writer.GetAttribute(PdfNamedAction.DecodeString("☳㌲☳㌹♴㌲㌺㐵㌹", 16), string.Empty);
        stateImage.Transforms = ReadTransforms();
        return stateImage;
    }

    /// <summary>
    /// Reads a color given by three percentages and its transforms.
    /// </summary>
    /// <returns>The color.</returns>
    private ColorElement ReadPercentColor()
    {
        PercentRgbColor stateImage = new PercentRgbColor();
        // The three channels are set in red, green, blue order, each from a string attribute that
        // defaults to empty; how Percentage treats an empty string is up to that type.
        stateImage.SetRed(new Percentage(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌲☳㌹♴㌲㌺㐵㌹", 2), string.Empty)));
        stateImage.SetGreen(new Percentage(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌲☳㌹♴㌲㌺㐵㌹", 2), string.Empty)));
        stateImage.SetBlue(new Percentage(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌲☳㌹♴㌲㌺㐵㌹", 2), string.Empty)));
        // Transforms are read last, after all three channels, because ReadTransforms moves the
        // reader into the child elements.
        stateImage.Transforms = ReadTransforms();
        return stateImage;
    }

    /// <summary>
    /// Reads a scheme color and its transforms.
    /// </summary>
    /// <returns>The color.</returns>
    private CssValue ReadSchemeColor()
    {
        // Defaults to an empty string, which then takes the else branch unless it equals the value
        // compared below.
        string jobOperatorText = writer.GetAttribute(PdfNamedAction.DecodeString("☳㌲☳㌹♴㌲㌺㐵㌹", 7), string.Empty);
        CssValue stateJob;

        // When the attribute matches this value, no scheme color is parsed and only the transforms
        // are kept.
        if (jobOperatorText == PdfNamedAction.DecodeString("☳㌲☳㌹♴㌲㌺㐵㌹", 7))
        {
            // The cast gives access to the Transforms member, which is reached through
            // ColorElement here.
            ValueHolder holder = new ValueHolder();
            ((ColorElement)holder).Transforms = ReadTransforms();
            stateJob = holder;
        }
        else
        {
            // For any other value, including an empty one, ColorSchemeMap.Parse decides the color
            // from the text.
            SolidFill stateImage = new SolidFill();
            stateImage.Color = ColorSchemeMap.Parse(jobOperatorText);
            // Both branches read transforms, so children are consumed whichever branch runs.
            stateImage.Transforms = ReadTransforms();
            stateJob = stateImage;
        }

        return stateJob;
    }

    /// <summary>
    /// Reads a color given as text and its transforms.
    /// </summary>
    /// <returns>The color.</returns>
    private ColorElement ReadTextColor()
    {
        TextNode adapterUIState = new TextNode();
        // The text defaults to empty when the attribute is absent.
        adapterUIState.SetText(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㌹㌲㌱㌰㈸", 2), string.Empty));
        adapterUIState.Transforms = ReadTransforms();
        return adapterUIState;
    }

    /// <summary>
    /// Reads a hue, saturation and lightness color and its transforms.
    /// </summary>
    /// <returns>The color.</returns>
    private ColorElement ReadHslColor()
    {
        HslColor headerState = new HslColor();
        // The hue is read with an integer default of 0 and cast to double, so a missing attribute
        // gives a hue angle of 0.
        headerState.Hue = new Angle((double)writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㌹㌲㌱㌰㈸", 14), 0));
        // Saturation and lightness are read as strings, unlike the hue, and default to empty.
        headerState.Saturation = new Percentage(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㌹㌲㌱㌰㈸", 14), string.Empty));
        headerState.Lightness = new Percentage(writer.GetAttribute(PdfNamedAction.DecodeString("☳㌹☲☰㌹㌲㌱㌰㈸", 14), string.Empty));
        headerState.Transforms = ReadTransforms();
        return headerState;
    }
}
