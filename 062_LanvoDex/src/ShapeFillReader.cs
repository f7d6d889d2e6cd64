/*
 * Turns the current fill element into a fill definition object. Load reads the element's local
 * name, maps it to a code through a lookup table that is built once and kept in a static field,
 * and hands off to one reader per fill kind. Unknown elements are skipped and give null. Each
 * reader sets its object from attributes, then walks the child elements with ReadChild. Nested
 * colour fills go to the Fill converter factory and image effects go to the Shape parser, both
 * created on first use from the reader context. Enumerated attributes fall back to a fixed default
 * when absent or unmatched. Readers that have children always read their attributes before the
 * child loop starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

/// <summary>
/// Reads shape fill definitions from the current element.
/// </summary>
internal class ShapeFillReader : ElementReaderBase, IBlobLoader
{
    /// <summary>
    /// Backing field for Fill. It stays null until the first get creates a ConverterFactory, unless
    /// a caller assigns its own factory first.
    /// </summary>
    private IConverterFactory fill;

    /// <summary>
    /// Backing field for Shape, filled lazily the same way with an ElementParser.
    /// </summary>
    private IEffectParser shape;

    /// <summary>
    /// Only passes the context to the base. Both collaborators are left null so that they are built
    /// on first use or injected through their setters.
    /// </summary>
    public ShapeFillReader(ReaderContext readerContext)
        : base(readerContext)
    {
    }

    /// <summary>
    /// Builds converters for nested fill elements. Style fills, hatch foreground and background,
    /// and tile layers all use it. Assigning a factory before Load replaces the default one.
    /// Assigning null makes the next get build a fresh ConverterFactory from GetContext.
    /// </summary>
    public IConverterFactory Fill
    {
        get
        {
            if (fill == null)
            {
                fill = new ConverterFactory(GetContext());
            }
            return fill;
        }
        set
        {
            fill = value;
        }
    }

    /// <summary>
    /// Turns each child of a blob element into an ImageEffect. Only ReadEffects uses it. It has the
    /// same lazy creation and null-reset behaviour as Fill.
    /// </summary>
    internal IEffectParser Shape
    {
        get
        {
            if (shape == null)
            {
                shape = new ElementParser(GetContext());
            }
            return shape;
        }
        set
        {
            shape = value;
        }
    }

    /// <summary>
    /// Entry point. BeginElement runs before the name is read and before any helper touches
    /// ElementReader. The result is one of six fill types, or null when the element is not
    /// recognised.
    /// </summary>
    public FillDefinition Load(ElementCursor element)
    {
        BeginElement(element);
        string name = element.LocalName();
        if (name != null)
        {
            // The six-entry table is created on the first call of any instance and then reused
            // from the static field. Its codes 0 to 5 match the switch cases below one to one.
            // Dictionary.Add throws if two keys are equal.
            if (LookupTables.StringCodeTable89 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(PdfNamedAction.DecryptString("", 7), 0);
                table.Add(PdfNamedAction.DecryptString("", 7), 1);
                table.Add(PdfNamedAction.DecryptString("", 7), 2);
                table.Add(PdfNamedAction.DecryptString("", 7), 3);
                table.Add(PdfNamedAction.DecryptString("", 7), 4);
                table.Add(PdfNamedAction.DecryptString("", 7), 5);
                LookupTables.StringCodeTable89 = table;
            }
            int index;
            // A null name, or a name not in the table, skips the switch and reaches SkipElement.
            // Callers must therefore expect a null result.
            if (LookupTables.StringCodeTable89.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        return ReadImageFill();
                    case 1:
                        return ReadTileFill();
                    case 2:
                        return CreateDefaultFill();
                    case 3:
                        return CreateEmptyFill();
                    case 4:
                        return ReadHatchFill();
                    case 5:
                        return ReadStyleFill();
                }
            }
        }
        // Consumes the unrecognised element so that the reader stays positioned for whatever the
        // caller reads next.
        SkipElement();
        return null;
    }

    /// <summary>
    /// Style fill. It wraps one converter that Fill builds from the current element. This method
    /// reads no attributes or children itself.
    /// </summary>
    private StyleWrapper ReadStyleFill()
    {
        StyleWrapper wrapper = new StyleWrapper();
        wrapper.Fill(Fill.CreateConverter(ElementReader));
        return wrapper;
    }

    /// <summary>
    /// Hatch fill. The hatch style comes from an attribute, then the children are walked. Two child
    /// names supply the foreground and background converters, and every other child is skipped.
    /// </summary>
    private HatchBrush2 ReadHatchFill()
    {
        HatchBrush2 hatch = new HatchBrush2();
        hatch.Hatch(ReadHatchStyle());
        while (ElementReader.ReadChild(PdfNamedAction.DecryptString("", 5)))
        {
            string name = ElementReader.LocalName();
            // Null names are skipped here, so the string comparisons below only ever see a real
            // name.
            if (name == null)
            {
                SkipElement();
            }
            else if (name == PdfNamedAction.DecryptString("", 5))
            {
                hatch.ForeFill(Fill.CreateConverter(ElementReader));
            }
            else if (name == PdfNamedAction.DecryptString("", 5))
            {
                hatch.BackFill(Fill.CreateConverter(ElementReader));
            }
            else
            {
                SkipElement();
            }
        }
        return hatch;
    }

    /// <summary>
    /// Reads nothing from the element and returns a new empty-fill marker.
    /// </summary>
    private EmptyShapeFill CreateEmptyFill()
    {
        return new EmptyShapeFill();
    }

    /// <summary>
    /// Reads nothing from the element and returns a new default-fill marker.
    /// </summary>
    private DefaultFill CreateDefaultFill()
    {
        return new DefaultFill();
    }

    /// <summary>
    /// Tile fill. Flip mode and a rotate-with-shape flag (default false) come from attributes. The
    /// child loop then recognises layers, two kinds of transform, and a tile-settings rectangle.
    /// </summary>
    private TileFill ReadTileFill()
    {
        TileFill tile = new TileFill();
        tile.SetFlipMode(ReadFlipMode());
        tile.SetRotateWithShape(ElementReader.Attr(PdfNamedAction.DecryptString("", 18), false));
        while (ElementReader.ReadChild(PdfNamedAction.DecryptString("", 18)))
        {
            string name = ElementReader.LocalName();
            if (name == null)
            {
                SkipElement();
            }
            else if (name == PdfNamedAction.DecryptString("", 18))
            {
                tile.SetLayers(ReadLayers());
            }
            else if (name == PdfNamedAction.DecryptString("", 18))
            {
                // Two child names both feed SetTransform, one with a ShapeRenderer built from
                // attributes and one with a PathGradientRenderer built from its own children.
                tile.SetTransform(ReadShapeRenderer());
            }
            else if (name == PdfNamedAction.DecryptString("", 18))
            {
                tile.SetTransform(ReadPathRenderer());
            }
            else if (name == PdfNamedAction.DecryptString("", 18))
            {
                // The tile settings reuse the generic four-edge rectangle reader.
                tile.SetTileSettings(ReadRectangle());
            }
            else
            {
                SkipElement();
            }
        }
        return tile;
    }

    /// <summary>
    /// Path gradient renderer. The shade type comes from an attribute. Exactly one recognised child
    /// kind supplies the outline rectangle, and all others are skipped.
    /// </summary>
    private PathGradientRenderer ReadPathRenderer()
    {
        PathGradientRenderer renderer = new PathGradientRenderer();
        renderer.SetPathShadeType(ReadPathShadeType());
        while (ElementReader.ReadChild(PdfNamedAction.DecryptString("", 7)))
        {
            string name = ElementReader.LocalName();
            if (name != null && name == PdfNamedAction.DecryptString("", 7))
            {
                renderer.SetOutline(ReadRectangle());
            }
            else
            {
                SkipElement();
            }
        }
        return renderer;
    }

    /// <summary>
    /// Reads four edge attributes from the element the cursor is on, each defaulting to 0 and
    /// wrapped in ScaledValue. An element with no edge attributes gives all four edges as 0. It
    /// reads no children, so it can serve the tile settings, path outline, image source rect and
    /// stretch brush data alike.
    /// </summary>
    private FillRectangle ReadRectangle()
    {
        FillRectangle rect = new FillRectangle();
        rect.SetLeft(new ScaledValue(ElementReader.Attr(PdfNamedAction.DecryptString("", 7), 0d)));
        rect.SetTop(new ScaledValue(ElementReader.Attr(PdfNamedAction.DecryptString("", 7), 0d)));
        rect.SetRight(new ScaledValue(ElementReader.Attr(PdfNamedAction.DecryptString("", 7), 0d)));
        rect.SetBottom(new ScaledValue(ElementReader.Attr(PdfNamedAction.DecryptString("", 7), 0d)));
        return rect;
    }

    /// <summary>
    /// The attribute default is string.Empty, so the null branch only matters if Attr itself
    /// returns null. Null, the first match and any unmatched value all give Shape, so only the
    /// other two matches change the result.
    /// </summary>
    private DmlPathShadeType ReadPathShadeType()
    {
        string value = ElementReader.Attr(PdfNamedAction.DecryptString("", 2), string.Empty);
        if (value == null)
        {
            return DmlPathShadeType.Shape;
        }
        if (value == PdfNamedAction.DecryptString("", 2))
        {
            return DmlPathShadeType.Shape;
        }
        if (value == PdfNamedAction.DecryptString("", 2))
        {
            return DmlPathShadeType.Circle;
        }
        if (value == PdfNamedAction.DecryptString("", 2))
        {
            return DmlPathShadeType.Rectangle;
        }
        return DmlPathShadeType.Shape;
    }

    /// <summary>
    /// The angle attribute defaults to 0 and is wrapped in Angle. The visibility flag defaults to
    /// false. No children are read.
    /// </summary>
    private ShapeRenderer ReadShapeRenderer()
    {
        ShapeRenderer renderer = new ShapeRenderer();
        renderer.Style(new Angle(ElementReader.Attr(PdfNamedAction.DecryptString("", 19), 0d)));
        renderer.IsVisible(ElementReader.Attr(PdfNamedAction.DecryptString("", 19), false));
        return renderer;
    }

    /// <summary>
    /// Collects one TileLayer per matching child in an untyped ArrayList. Non-matching children are
    /// skipped. With no matching children the result is an empty list, not null.
    /// </summary>
    private ArrayList ReadLayers()
    {
        ArrayList layers = new ArrayList();
        while (ElementReader.ReadChild(PdfNamedAction.DecryptString("", 17)))
        {
            string name = ElementReader.LocalName();
            if (name != null && name == PdfNamedAction.DecryptString("", 17))
            {
                layers.Add(ReadLayer());
            }
            else
            {
                SkipElement();
            }
        }
        return layers;
    }

    /// <summary>
    /// Spacing defaults to 0 and is wrapped in ScaledValue. The layer's Font slot gets a converter
    /// that Fill builds from this same layer element.
    /// </summary>
    private TileLayer ReadLayer()
    {
        TileLayer layer = new TileLayer();
        layer.Spacing = new ScaledValue(ElementReader.Attr(PdfNamedAction.DecryptString("", 1), 0d));
        layer.Font = Fill.CreateConverter(ElementReader);
        return layer;
    }

    /// <summary>
    /// Null, unmatched values and the first match all give None. The remaining three matches select
    /// Horizontal, Vertical or both.
    /// </summary>
    private DmlTileFlipMode ReadFlipMode()
    {
        string value = ElementReader.Attr(PdfNamedAction.DecryptString("", 3), string.Empty);
        if (value == null)
        {
            return DmlTileFlipMode.None;
        }
        if (value == PdfNamedAction.DecryptString("", 3))
        {
            return DmlTileFlipMode.None;
        }
        if (value == PdfNamedAction.DecryptString("", 3))
        {
            return DmlTileFlipMode.Horizontal;
        }
        if (value == PdfNamedAction.DecryptString("", 3))
        {
            return DmlTileFlipMode.Vertical;
        }
        if (value == PdfNamedAction.DecryptString("", 3))
        {
            return DmlTileFlipMode.HorizontalAndVertical;
        }
        return DmlTileFlipMode.None;
    }

    /// <summary>
    /// Image fill. The dpi attribute defaults to 0 and the rotate flag defaults to false. The
    /// children supply the encoded data, a source rectangle, and a fill mode.
    /// </summary>
    private ImageFill ReadImageFill()
    {
        ImageFill image = new ImageFill();
        image.SetDpi((uint)ElementReader.Attr(PdfNamedAction.DecryptString("", 3), 0));
        image.SetRotateWithShape(ElementReader.Attr(PdfNamedAction.DecryptString("", 3), false));
        while (ElementReader.ReadChild(PdfNamedAction.DecryptString("", 3)))
        {
            string name = ElementReader.LocalName();
            if (name == null)
            {
                SkipElement();
            }
            else if (name == PdfNamedAction.DecryptString("", 3))
            {
                image.SetData(ReadStreamData());
            }
            else if (name == PdfNamedAction.DecryptString("", 3))
            {
                image.SetSourceRect(ReadRectangle());
            }
            else if (name == PdfNamedAction.DecryptString("", 3))
            {
                // Stretch and aligned tile both feed SetMode, so the mode object depends on which
                // of these two children the element contains.
                image.SetMode(ReadStretchFill());
            }
            else if (name == PdfNamedAction.DecryptString("", 3))
            {
                image.SetMode(ReadAlignedTileFill());
            }
            else
            {
                SkipElement();
            }
        }
        return image;
    }

    /// <summary>
    /// Alignment and flip mode come through their own readers. Scales default to 1 and are wrapped
    /// in ScaledValue. For example, a missing horizontal scale attribute gives a scale of 1.
    /// Offsets default to 0 and are passed as plain doubles.
    /// </summary>
    private AlignedTileFill ReadAlignedTileFill()
    {
        AlignedTileFill tile = new AlignedTileFill();
        tile.SetAlignment(ReadAlignment());
        tile.SetFlipMode(ReadFlipMode());
        tile.SetScaleX(new ScaledValue(ElementReader.Attr(PdfNamedAction.DecryptString("", 6), 1d)));
        tile.SetScaleY(new ScaledValue(ElementReader.Attr(PdfNamedAction.DecryptString("", 6), 1d)));
        tile.SetOffsetX(ElementReader.Attr(PdfNamedAction.DecryptString("", 6), 0d));
        tile.SetOffsetY(ElementReader.Attr(PdfNamedAction.DecryptString("", 6), 0d));
        return tile;
    }

    /// <summary>
    /// A null value returns TopLeft before the table is even built.
    /// </summary>
    private DmlRectangleAlignment ReadAlignment()
    {
        string value = ElementReader.Attr(PdfNamedAction.DecryptString("", 18), string.Empty);
        if (value == null)
        {
            return DmlRectangleAlignment.TopLeft;
        }
        // The nine-entry table is built once and kept in a static field. Codes 0 to 8 follow the
        // switch below: three top positions, three middle, then three bottom.
        if (LookupTables.StringCodeTable90 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(9);
            table.Add(PdfNamedAction.DecryptString("", 18), 0);
            table.Add(PdfNamedAction.DecryptString("", 18), 1);
            table.Add(PdfNamedAction.DecryptString("", 18), 2);
            table.Add(PdfNamedAction.DecryptString("", 18), 3);
            table.Add(PdfNamedAction.DecryptString("", 18), 4);
            table.Add(PdfNamedAction.DecryptString("", 18), 5);
            table.Add(PdfNamedAction.DecryptString("", 18), 6);
            table.Add(PdfNamedAction.DecryptString("", 18), 7);
            table.Add(PdfNamedAction.DecryptString("", 18), 8);
            LookupTables.StringCodeTable90 = table;
        }
        int index;
        // An unknown value gives TopLeft, the same result as a missing attribute or code 0.
        if (!LookupTables.StringCodeTable90.TryGetValue(value, out index))
        {
            return DmlRectangleAlignment.TopLeft;
        }
        switch (index)
        {
            case 0:
                return DmlRectangleAlignment.TopLeft;
            case 1:
                return DmlRectangleAlignment.Top;
            case 2:
                return DmlRectangleAlignment.TopRight;
            case 3:
                return DmlRectangleAlignment.Left;
            case 4:
                return DmlRectangleAlignment.Center;
            case 5:
                return DmlRectangleAlignment.Right;
            case 6:
                return DmlRectangleAlignment.BottomLeft;
            case 7:
                return DmlRectangleAlignment.Bottom;
            case 8:
                return DmlRectangleAlignment.BottomRight;
        }
        return DmlRectangleAlignment.TopLeft;
    }

    /// <summary>
    /// Stretch fill. One recognised child kind supplies the rectangle passed to BrushData, and
    /// every other child is skipped. With no such child, the fill has no rectangle set here.
    /// </summary>
    private StretchFill ReadStretchFill()
    {
        StretchFill stretch = new StretchFill();
        while (ElementReader.ReadChild(PdfNamedAction.DecryptString("", 12)))
        {
            string name = ElementReader.LocalName();
            if (name != null && name == PdfNamedAction.DecryptString("", 12))
            {
                stretch.BrushData(ReadRectangle());
            }
            else
            {
                SkipElement();
            }
        }
        return stretch;
    }

    /// <summary>
    /// Compression, then two string attributes defaulting to empty, all come from attributes. After
    /// that, ReadEffects consumes the children, so the attributes must be read first.
    /// </summary>
    private EncodedStreamData ReadStreamData()
    {
        EncodedStreamData data = new EncodedStreamData();
        data.Compression = ReadCompression();
        data.Name = ElementReader.Attr(PdfNamedAction.DecryptString("", 4), string.Empty);
        data.Label = ElementReader.Attr(PdfNamedAction.DecryptString("", 4), string.Empty);
        data.Filters = ReadEffects();
        return data;
    }

    /// <summary>
    /// Collects image effects from the children of the current element. Shape.Find returns null for
    /// a child it does not recognise, and nothing is added for that child. A blob with no children
    /// gives an empty list.
    /// </summary>
    private ArrayList ReadEffects()
    {
        ImageEffect effect = null;
        ArrayList effects = new ArrayList();
        // The element's own local name is captured before the loop and passed to ReadChild, so the
        // loop is bounded by this element rather than by a fixed string.
        string endName = ElementReader.LocalName();
        while (ElementReader.ReadChild(endName))
        {
            effect = Shape.Find(ElementReader);
            if (effect != null)
            {
                effects.Add(effect);
            }
        }
        return effects;
    }

    /// <summary>
    /// Null, the first match and any unmatched value all give Email. The other four matches give
    /// Screen, Print, HighQualityPrint or None.
    /// </summary>
    private DmlCompressionState ReadCompression()
    {
        string value = ElementReader.Attr(PdfNamedAction.DecryptString("", 1), string.Empty);
        if (value == null)
        {
            return DmlCompressionState.Email;
        }
        if (value == PdfNamedAction.DecryptString("", 1))
        {
            return DmlCompressionState.Email;
        }
        if (value == PdfNamedAction.DecryptString("", 1))
        {
            return DmlCompressionState.Screen;
        }
        if (value == PdfNamedAction.DecryptString("", 1))
        {
            return DmlCompressionState.Print;
        }
        if (value == PdfNamedAction.DecryptString("", 1))
        {
            return DmlCompressionState.HighQualityPrint;
        }
        if (value == PdfNamedAction.DecryptString("", 1))
        {
            return DmlCompressionState.None;
        }
        return DmlCompressionState.Email;
    }

    /// <summary>
    /// A null value returns Horizontal before the table is built.
    /// </summary>
    private HatchStyle ReadHatchStyle()
    {
        string value = ElementReader.Attr(PdfNamedAction.DecryptString("", 17), string.Empty);
        if (value == null)
        {
            return HatchStyle.Horizontal;
        }
        // The 54-entry table is built on the first call from any instance and reused afterwards.
        // Its capacity equals its entry count, and its codes 0 to 53 match the switch cases below.
        if (LookupTables.StringCodeTable91 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(54);
            table.Add(PdfNamedAction.DecryptString("", 17), 0);
            table.Add(PdfNamedAction.DecryptString("", 17), 1);
            table.Add(PdfNamedAction.DecryptString("", 17), 2);
            table.Add(PdfNamedAction.DecryptString("", 17), 3);
            table.Add(PdfNamedAction.DecryptString("", 17), 4);
            table.Add(PdfNamedAction.DecryptString("", 17), 5);
            table.Add(PdfNamedAction.DecryptString("", 17), 6);
            table.Add(PdfNamedAction.DecryptString("", 17), 7);
            table.Add(PdfNamedAction.DecryptString("", 17), 8);
            table.Add(PdfNamedAction.DecryptString("", 17), 9);
            table.Add(PdfNamedAction.DecryptString("", 17), 10);
            table.Add(PdfNamedAction.DecryptString("", 17), 11);
            table.Add(PdfNamedAction.DecryptString("", 17), 12);
            table.Add(PdfNamedAction.DecryptString("", 17), 13);
            table.Add(PdfNamedAction.DecryptString("", 17), 14);
            table.Add(PdfNamedAction.DecryptString("", 17), 15);
            table.Add(PdfNamedAction.DecryptString("", 17), 16);
            table.Add(PdfNamedAction.DecryptString("", 17), 17);
            table.Add(PdfNamedAction.DecryptString("", 17), 18);
            table.Add(PdfNamedAction.DecryptString("", 17), 19);
            table.Add(PdfNamedAction.DecryptString("", 17), 20);
            table.Add(PdfNamedAction.DecryptString("", 17), 21);
            table.Add(PdfNamedAction.DecryptString("", 17), 22);
            table.Add(PdfNamedAction.DecryptString("", 17), 23);
            table.Add(PdfNamedAction.DecryptString("", 17), 24);
            table.Add(PdfNamedAction.DecryptString("", 17), 25);
            table.Add(PdfNamedAction.DecryptString("", 17), 26);
            table.Add(PdfNamedAction.DecryptString("", 17), 27);
            table.Add(PdfNamedAction.DecryptString("", 17), 28);
            table.Add(PdfNamedAction.DecryptString("", 17), 29);
            table.Add(PdfNamedAction.DecryptString("", 17), 30);
            table.Add(PdfNamedAction.DecryptString("", 17), 31);
            table.Add(PdfNamedAction.DecryptString("", 17), 32);
            table.Add(PdfNamedAction.DecryptString("", 17), 33);
            table.Add(PdfNamedAction.DecryptString("", 17), 34);
            table.Add(PdfNamedAction.DecryptString("", 17), 35);
            table.Add(PdfNamedAction.DecryptString("", 17), 36);
            table.Add(PdfNamedAction.DecryptString("", 17), 37);
            table.Add(PdfNamedAction.DecryptString("", 17), 38);
            table.Add(PdfNamedAction.DecryptString("", 17), 39);
            table.Add(PdfNamedAction.DecryptString("", 17), 40);
            table.Add(PdfNamedAction.DecryptString("", 17), 41);
            table.Add(PdfNamedAction.DecryptString("", 17), 42);
            table.Add(PdfNamedAction.DecryptString("", 17), 43);
            table.Add(PdfNamedAction.DecryptString("", 17), 44);
            table.Add(PdfNamedAction.DecryptString("", 17), 45);
            table.Add(PdfNamedAction.DecryptString("", 17), 46);
            table.Add(PdfNamedAction.DecryptString("", 17), 47);
            table.Add(PdfNamedAction.DecryptString("", 17), 48);
            table.Add(PdfNamedAction.DecryptString("", 17), 49);
            table.Add(PdfNamedAction.DecryptString("", 17), 50);
            table.Add(PdfNamedAction.DecryptString("", 17), 51);
            table.Add(PdfNamedAction.DecryptString("", 17), 52);
            table.Add(PdfNamedAction.DecryptString("", 17), 53);
            LookupTables.StringCodeTable91 = table;
        }
        int index;
        // An unknown value gives Horizontal, the same result as a missing attribute and as code
        // 12.
        if (!LookupTables.StringCodeTable91.TryGetValue(value, out index))
        {
            return HatchStyle.Horizontal;
        }
        // The mapping is not one to one: codes 22 and 37 both give Cross, and code 12 shares its
        // result with the two fallbacks.
        switch (index)
        {
            case 0:
                return HatchStyle.Percent05;
            case 1:
                return HatchStyle.Percent10;
            case 2:
                return HatchStyle.Percent20;
            case 3:
                return HatchStyle.Percent25;
            case 4:
                return HatchStyle.Percent30;
            case 5:
                return HatchStyle.Percent40;
            case 6:
                return HatchStyle.Percent50;
            case 7:
                return HatchStyle.Percent60;
            case 8:
                return HatchStyle.Percent70;
            case 9:
                return HatchStyle.Percent75;
            case 10:
                return HatchStyle.Percent80;
            case 11:
                return HatchStyle.Percent90;
            case 12:
                return HatchStyle.Horizontal;
            case 13:
                return HatchStyle.Vertical;
            case 14:
                return HatchStyle.LightHorizontal;
            case 15:
                return HatchStyle.LightVertical;
            case 16:
                return HatchStyle.DarkHorizontal;
            case 17:
                return HatchStyle.DarkVertical;
            case 18:
                return HatchStyle.NarrowHorizontal;
            case 19:
                return HatchStyle.NarrowVertical;
            case 20:
                return HatchStyle.DashedHorizontal;
            case 21:
                return HatchStyle.DashedVertical;
            case 22:
                return HatchStyle.Cross;
            case 23:
                return HatchStyle.BackwardDiagonal;
            case 24:
                return HatchStyle.ForwardDiagonal;
            case 25:
                return HatchStyle.LightDownwardDiagonal;
            case 26:
                return HatchStyle.LightUpwardDiagonal;
            case 27:
                return HatchStyle.DarkDownwardDiagonal;
            case 28:
                return HatchStyle.DarkUpwardDiagonal;
            case 29:
                return HatchStyle.WideDownwardDiagonal;
            case 30:
                return HatchStyle.WideUpwardDiagonal;
            case 31:
                return HatchStyle.DashedDownwardDiagonal;
            case 32:
                return HatchStyle.DashedUpwardDiagonal;
            case 33:
                return HatchStyle.DiagonalCross;
            case 34:
                return HatchStyle.SmallCheckerBoard;
            case 35:
                return HatchStyle.LargeCheckerBoard;
            case 36:
                return HatchStyle.SmallGrid;
            case 37:
                return HatchStyle.Cross;
            case 38:
                return HatchStyle.DottedGrid;
            case 39:
                return HatchStyle.SmallConfetti;
            case 40:
                return HatchStyle.LargeConfetti;
            case 41:
                return HatchStyle.HorizontalBrick;
            case 42:
                return HatchStyle.DiagonalBrick;
            case 43:
                return HatchStyle.SolidDiamond;
            case 44:
                return HatchStyle.OutlinedDiamond;
            case 45:
                return HatchStyle.DottedDiamond;
            case 46:
                return HatchStyle.Plaid;
            case 47:
                return HatchStyle.Sphere;
            case 48:
                return HatchStyle.Weave;
            case 49:
                return HatchStyle.Divot;
            case 50:
                return HatchStyle.Shingle;
            case 51:
                return HatchStyle.Wave;
            case 52:
                return HatchStyle.Trellis;
            case 53:
                return HatchStyle.ZigZag;
        }
        return HatchStyle.Horizontal;
    }
}
