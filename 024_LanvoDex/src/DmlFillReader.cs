/*
 * Reads one fill element from a package part and turns it into a fill object. Read is the single
 * entry point: it initializes the base reader, takes the current element name and looks it up in a
 * name-to-index map, then calls the matching private reader (blip, group, stretch, cloneable item,
 * gradient or solid). Each private reader takes its attributes first, then walks the children with
 * ReadToNextChild and hands known child names to further readers. Children it does not know are
 * passed to SkipElement. Colors and color lists come from two lazily built helpers,
 * ShapeFillProperties and FillStyle. The string-to-index maps are built once and kept in
 * OperatorTable, so every instance shares them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;


/// <summary>
/// Fill reader built on ChartSerializerBase: it uses the base class's ElementReader, SkipElement,
/// Initialize and GetContext, and offers Read to callers through IFillSource.
/// </summary>
internal class DmlFillReader : ChartSerializerBase, IFillSource
{

    /// <summary>
    /// Backing field for ShapeFillProperties; it stays null until first use, or until a caller
    /// assigns a value.
    /// </summary>
    private ShapeFillProperties shapeFillProperties;

    /// <summary>
    /// Backing field for FillStyle; it is also created on first use and can be replaced through the
    /// setter.
    /// </summary>
    private FillStyle2 fillStyle;

    /// <summary>
    /// Holds no state of its own; the context goes to the base class, and the two helper fields are
    /// filled in later from GetContext().
    /// </summary>
    public DmlFillReader(ReaderContext XmlIndex) : base(XmlIndex)
    {
    }

    /// <summary>
    /// Returns the color-reading helper, building a ShapeFillNode from the current context on the
    /// first get. Assigning null makes the next get build a fresh node.
    /// </summary>
    public ShapeFillProperties ShapeFillProperties
    {
        get
        {
            if (shapeFillProperties == null)
                shapeFillProperties = new ShapeFillNode(GetContext());
            return shapeFillProperties;
        }
        set
        {
            shapeFillProperties = value;
        }
    }

    /// <summary>
    /// Returns the helper that ReadColorItems uses for each child. A FillStyleNode is built from
    /// GetContext() on the first get unless a value was set before.
    /// </summary>
    internal FillStyle2 FillStyle
    {
        get
        {
            if (fillStyle == null)
                fillStyle = new FillStyleNode(GetContext());
            return fillStyle;
        }
        set
        {
            fillStyle = value;
        }
    }

    /// <summary>
    /// Returns null when the element name is null or not in the map; in both cases the element is
    /// skipped first.
    /// </summary>
    public CloneableBase Read(PackagePart reader)
    {
        string name;
        int value;

        // Initialize must run before ReadElementName, because it binds the reader to the part that
        // the later calls read from.
        Initialize(reader);
        name = reader.ReadElementName();
        if (name != null)
        {
            // Built on the first call and kept in OperatorTable, so later calls from any instance
            // reuse the same six entries.
            if (OperatorTable.FillElementMap == null)
            {
                Dictionary<string, int> peitem = new Dictionary<string, int>(6);
                peitem.Add(Pdf3DActivation.b("", '\x0010'), 0);
                peitem.Add(Pdf3DActivation.b("", '\x0010'), 1);
                peitem.Add(Pdf3DActivation.b("", '\x0010'), 2);
                peitem.Add(Pdf3DActivation.b("", '\x0010'), 3);
                peitem.Add(Pdf3DActivation.b("", '\x0010'), 4);
                peitem.Add(Pdf3DActivation.b("", '\x0010'), 5);
                OperatorTable.FillElementMap = peitem;
            }

            // The index picks the reader: 0 blip, 1 group, 2 stretch, 3 cloneable item, 4
            // gradient, 5 solid. Each branch returns at once, so only unmatched names fall through
            // to the skip below.
            if (OperatorTable.FillElementMap.TryGetValue(name, out value))
            {
                switch (value)
                {
                    case 0:
                        return ReadBlipFill();
                    case 1:
                        return ReadGroupFill();
                    case 2:
                        return ReadStretch();
                    case 3:
                        return ReadCloneableItem();
                    case 4:
                        return ReadGradientFill();
                    case 5:
                        return ReadSolidFill();
                }
            }
        }

        // Skipping moves the reader past the whole unknown element, so the caller's loop can go on
        // with the next sibling.
        SkipElement();
        return null;
    }

    /// <summary>
    /// Has no child loop; the color is read straight from the current position by
    /// ShapeFillProperties.
    /// </summary>
    private SolidFill ReadSolidFill()
    {
        SolidFill result = new SolidFill();
        result.SetColor(ShapeFillProperties.Read(ElementReader));
        return result;
    }

    /// <summary>
    /// The preset pattern attribute is read first, before the child loop moves the reader off this
    /// element. Children can then set a foreground color and one more value through
    /// ShapeFillProperties.
    /// </summary>
    private GradientFill ReadGradientFill()
    {
        string name;

        GradientFill result = new GradientFill();
        result.SetValue(ReadPresetPattern());
        // The loop runs while ReadToNextChild reports another child under this element. A null
        // name or an unknown name is skipped so the loop keeps moving forward.
        while (ElementReader.ReadToNextChild(Pdf3DActivation.b("", '\x0011')))
        {
            name = ElementReader.ReadElementName();

            if (name == null)
            {
                SkipElement();
            }
            else if (name == Pdf3DActivation.b("", '\x0011'))
            {
                // A color child sets the foreground color. If the same child appears twice, the
                // later one overwrites the earlier, because each call is a plain setter.
                result.SetForegroundColor(ShapeFillProperties.Read(ElementReader));
            }
            else if (name == Pdf3DActivation.b("", '\x0011'))
            {
                result.SetValue(ShapeFillProperties.Read(ElementReader));
            }
            else
            {
                SkipElement();
            }
        }

        return result;
    }

    /// <summary>
    /// Reads nothing from the element and returns a new default instance. Read skips no content for
    /// this case.
    /// </summary>
    private CloneableItem ReadCloneableItem()
    {
        return new CloneableItem();
    }

    /// <summary>
    /// Like ReadCloneableItem, this returns a default object without moving the reader.
    /// </summary>
    private StretchInfo ReadStretch()
    {
        return new StretchInfo();
    }

    /// <summary>
    /// Two attributes are taken first: the flip mode, and a flag that defaults to false when
    /// absent. Then up to four kinds of child are read into the same result.
    /// </summary>
    private GroupFill ReadGroupFill()
    {
        string name;
        GroupFill result = new GroupFill();
        result.SetValue(ReadTileFlipMode());
        result.SetValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0005'), false));
        // Each child name is compared in order, and the first match wins. Gradient stops go in as
        // a list, and a tile offset or tile is cast to FillItem to pick that SetValue overload.
        while (ElementReader.ReadToNextChild(Pdf3DActivation.b("", '\x0005')))
        {
            name = ElementReader.ReadElementName();
            if (name == null)
            {
                SkipElement();
            }
            else if (name == Pdf3DActivation.b("", '\x0005'))
            {
                result.SetValue(ReadGradientStops());
            }
            else if (name == Pdf3DActivation.b("", '\x0005'))
            {
                result.SetValue((FillItem)ReadTileOffset());
            }
            else if (name == Pdf3DActivation.b("", '\x0005'))
            {
                result.SetValue((FillItem)ReadTile());
            }
            else if (name == Pdf3DActivation.b("", '\x0005'))
            {
                result.SetValue(ReadInsetRectangle());
            }
            else
            {
                SkipElement();
            }
        }

        return result;
    }

    /// <summary>
    /// Takes the shade type attribute, then reads only an inset rectangle from the children. Every
    /// other child is skipped.
    /// </summary>
    private TileInfo ReadTile()
    {
        string name;
        TileInfo result = new TileInfo();
        result.SetValue(ReadPathShadeType());
        // If a matching child comes more than once, the last inset rectangle read is the one kept.
        while (ElementReader.ReadToNextChild(Pdf3DActivation.b("", '\b')))
        {
            name = ElementReader.ReadElementName();
            if (name == Pdf3DActivation.b("", '\b'))
            {
                result.SetValue(ReadInsetRectangle());
            }
            else
            {
                SkipElement();
            }
        }

        return result;
    }

    /// <summary>
    /// Reads four attributes with no child loop. A missing attribute counts as 0, so an element
    /// with no attributes gives an inset of 0, 0, 0, 0.
    /// </summary>
    private InsetRectangle ReadInsetRectangle()
    {
        InsetRectangle result = new InsetRectangle();
        result.SetLeft(new DoubleValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\n'), 0d)));
        result.SetTop(new DoubleValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\n'), 0d)));
        result.SetRight(new DoubleValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\n'), 0d)));
        result.SetBottom(new DoubleValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\n'), 0d)));
        return result;
    }

    /// <summary>
    /// Maps the attribute text to a shade type. A null value, an unmatched value and the first
    /// listed value all give Shape; only the second and third matches give Circle and Rectangle.
    /// </summary>
    private DmlPathShadeType ReadPathShadeType()
    {
        // The default is string.Empty, not null. A missing attribute therefore reaches the
        // comparisons and, unless it matches one, ends in the final Shape branch.
        string name = ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0013'), string.Empty);
        if (name == null)
        {
            return DmlPathShadeType.Shape;
        }
        else if (name == Pdf3DActivation.b("", '\x0013'))
        {
            return DmlPathShadeType.Shape;
        }
        else if (name == Pdf3DActivation.b("", '\x0013'))
        {
            return DmlPathShadeType.Circle;
        }
        else if (name == Pdf3DActivation.b("", '\x0013'))
        {
            return DmlPathShadeType.Rectangle;
        }
        else
        {
            return DmlPathShadeType.Shape;
        }
    }

    /// <summary>
    /// Reads two attributes through two SetValue overloads: an OffsetValue whose number defaults to
    /// 0, and a bool that defaults to false.
    /// </summary>
    private TileOffset ReadTileOffset()
    {
        TileOffset result = new TileOffset();
        result.SetValue(new OffsetValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x000e'), 0d)));
        result.SetValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x000e'), false));
        return result;
    }

    /// <summary>
    /// Collects stops in document order into an untyped ArrayList. Only children with the stop name
    /// are added, so an element with no such children returns an empty list, not null.
    /// </summary>
    private ArrayList ReadGradientStops()
    {
        string name;

        ArrayList peitem = new ArrayList();
        while (ElementReader.ReadToNextChild(Pdf3DActivation.b("", '\x0013')))
        {
            name = ElementReader.ReadElementName();
            if (name == Pdf3DActivation.b("", '\x0013'))
                peitem.Add(ReadGradientStop());
            else
                SkipElement();
        }

        return peitem;
    }

    /// <summary>
    /// The position attribute defaults to 0 when absent. The stop's color then comes from
    /// ShapeFillProperties, read from the same element.
    /// </summary>
    private GradientStop ReadGradientStop()
    {
        GradientStop result = new GradientStop();
        result.SetValue(new DoubleValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0001'), 0d)));
        result.SetValue(ShapeFillProperties.Read(ElementReader));
        return result;
    }

    /// <summary>
    /// Like ReadPathShadeType, any value that is null or matches none of the keys gives None. Four
    /// key matches map in turn to None, Horizontal, Vertical and HorizontalAndVertical.
    /// </summary>
    private DmlTileFlipMode ReadTileFlipMode()
    {
        string name = ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x000e'), string.Empty);

        if (name == null)
            return DmlTileFlipMode.None;
        else if (name == Pdf3DActivation.b("", '\x000e'))
            return DmlTileFlipMode.None;
        else if (name == Pdf3DActivation.b("", '\x000e'))
            return DmlTileFlipMode.Horizontal;
        else if (name == Pdf3DActivation.b("", '\x000e'))
            return DmlTileFlipMode.Vertical;
        else if (name == Pdf3DActivation.b("", '\x000e'))
            return DmlTileFlipMode.HorizontalAndVertical;
        else
            return DmlTileFlipMode.None;
    }

    /// <summary>
    /// Reads two attributes and then up to four kinds of child. Picture-fill and shade-settings
    /// results are cast to FillBase, so both reach the same SetValue overload, and the one read
    /// last is kept.
    /// </summary>
    private BlipFillInfo ReadBlipFill()
    {
        string name;
        BlipFillInfo result = new BlipFillInfo();
        // The integer attribute defaults to 0 and is cast to uint. Under the default unchecked
        // context a negative value wraps, so -1 becomes 4294967295.
        result.SetValue((uint)ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0012'), 0));
        result.SetValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0012'), false));
        while (ElementReader.ReadToNextChild(Pdf3DActivation.b("", '\x0012')))
        {
            name = ElementReader.ReadElementName();
            if (name == null)
            {
                SkipElement();
            }
            else if (name == Pdf3DActivation.b("", '\x0012'))
            {
                result.SetValue(ReadPatternFill());
            }
            else if (name == Pdf3DActivation.b("", '\x0012'))
            {
                result.SetValue(ReadInsetRectangle());
            }
            else if (name == Pdf3DActivation.b("", '\x0012'))
            {
                result.SetValue((FillBase)ReadPictureFill());
            }
            else if (name == Pdf3DActivation.b("", '\x0012'))
            {
                result.SetValue((FillBase)ReadShadeSettings());
            }
            else
            {
                SkipElement();
            }
        }

        return result;
    }

    /// <summary>
    /// Reads only attributes and has no child loop. Alignment and flip mode come first, then four
    /// numbers.
    /// </summary>
    private ShadeSettings ReadShadeSettings()
    {
        ShadeSettings result = new ShadeSettings();
        result.SetValue(ReadRectangleAlignment());
        result.SetValue(ReadTileFlipMode());
        // Two of the numbers default to 1 and are wrapped in DoubleValue. The two raw doubles
        // below default to 0, so an element with no attributes gives 1, 1, 0, 0.
        result.SetHorizontalValue(new DoubleValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0011'), 1d)));
        result.SetValue(new DoubleValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0011'), 1d)));
        result.SetHorizontalValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0011'), 0d));
        result.SetValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0011'), 0d));
        return result;
    }

    /// <summary>
    /// Maps an attribute to one of nine alignments through a cached map. Anything not found,
    /// including the empty default for a missing attribute, falls through to TopLeft.
    /// </summary>
    private DmlRectangleAlignment ReadRectangleAlignment()
    {
        string value = null;

        // ReadAttribute is given string.Empty as its default, so this null test only fails if the
        // reader itself returns null. An empty value still goes on to the lookup.
        if ((value = ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x000f'), string.Empty)) != null)
        {
            if (OperatorTable.AlignmentMap == null)
            {
                Dictionary<string, int> peitem = new Dictionary<string, int>(9);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 0);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 1);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 2);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 3);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 4);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 5);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 6);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 7);
                peitem.Add(Pdf3DActivation.b("", '\x000f'), 8);
                OperatorTable.AlignmentMap = peitem;
            }

            int pvitem;
            // Indices 0 to 8 run row by row over a 3 by 3 grid from top left to bottom right. For
            // example, index 4 gives Center and index 6 gives BottomLeft.
            if (OperatorTable.AlignmentMap.TryGetValue(value, out pvitem))
            {
                switch (pvitem)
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
            }
        }

        return DmlRectangleAlignment.TopLeft;
    }

    /// <summary>
    /// Has no attributes. Among the children only an inset rectangle is read, so a picture fill
    /// with none keeps its default.
    /// </summary>
    private PictureFillInfo ReadPictureFill()
    {
        string name;
        PictureFillInfo result = new PictureFillInfo();
        while (ElementReader.ReadToNextChild(Pdf3DActivation.b("", '\x0005')))
        {
            name = ElementReader.ReadElementName();
            if (name == Pdf3DActivation.b("", '\x0005'))
            {
                result.SetValue(ReadInsetRectangle());
            }
            else
            {
                SkipElement();
            }
        }

        return result;
    }

    /// <summary>
    /// Attributes are read first, while the reader is still on this element. ReadColorItems runs
    /// last because it walks the children.
    /// </summary>
    private PatternFill2 ReadPatternFill()
    {
        PatternFill2 result = new PatternFill2();
        // Two string attributes follow, and each defaults to string.Empty. The first goes to
        // SetReference, the second to SetValue.
        result.SetValue(ReadCompressionState());
        result.SetReference(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0001'), string.Empty));
        result.SetValue(ElementReader.ReadAttribute(Pdf3DActivation.b("", '\x0001'), string.Empty));
        result.SetValue(ReadColorItems());
        return result;
    }

    /// <summary>
    /// Reads the children of the current element as color items. Each child is handed to
    /// FillStyle.Read, and null results are left out, so the list may have fewer entries than there
    /// are children.
    /// </summary>
    private ArrayList ReadColorItems()
    {
        string name;
        ArrayList peitem;
        ColorItem pvitem;
        peitem = new ArrayList();
        // The name is read before the loop because ReadToNextChild needs the parent element's name
        // to know when its children end.
        name = ElementReader.ReadElementName();
        while (ElementReader.ReadToNextChild(name))
        {
            // FillStyle.Read consumes the child itself. There is no SkipElement call here, so
            // moving past each child depends on that reader.
            pvitem = FillStyle.Read(ElementReader);
            if (pvitem != null)
            {
                peitem.Add(pvitem);
            }
        }

        return peitem;
    }

    /// <summary>
    /// Maps a text attribute to a compression state. A null value, an unmatched value and the first
    /// listed key all give Email; four other keys give Screen, Print, HighQualityPrint and None.
    /// </summary>
    private DmlCompressionState ReadCompressionState()
    {
        string value = ElementReader.ReadAttribute(Pdf3DActivation.b("", '\a'), string.Empty);
        if (value == null)
        {
            return DmlCompressionState.Email;
        }
        else if (value == Pdf3DActivation.b("", '\a'))
        {
            return DmlCompressionState.Email;
        }
        else if (value == Pdf3DActivation.b("", '\a'))
        {
            return DmlCompressionState.Screen;
        }
        else if (value == Pdf3DActivation.b("", '\a'))
        {
            return DmlCompressionState.Print;
        }
        else if (value == Pdf3DActivation.b("", '\a'))
        {
            return DmlCompressionState.HighQualityPrint;
        }
        else if (value == Pdf3DActivation.b("", '\a'))
        {
            return DmlCompressionState.None;
        }
        else
        {
            return DmlCompressionState.Email;
        }
    }

    /// <summary>
    /// Turns a preset name into a GDI+ HatchStyle using a 54-entry cached map. Any lookup that
    /// fails returns Horizontal.
    /// </summary>
    private HatchStyle ReadPresetPattern()
    {
        string value;
        int pvitem;

        // A missing attribute comes back as the empty default, not null. It therefore goes on to
        // the lookup, misses, and ends in the Horizontal fallback.
        if ((value = ElementReader.ReadAttribute(Pdf3DActivation.b("", '\a'), string.Empty)) != null)
        {
            if (OperatorTable.PresetMap == null)
            {
                // The capacity matches the 54 entries added below. The map is stored in
                // OperatorTable once it is filled, and shared from then on.
                Dictionary<string, int> peitem = new Dictionary<string, int>(54);
                peitem.Add(Pdf3DActivation.b("", '\a'), 0);
                peitem.Add(Pdf3DActivation.b("", '\a'), 1);
                peitem.Add(Pdf3DActivation.b("", '\a'), 2);
                peitem.Add(Pdf3DActivation.b("", '\a'), 3);
                peitem.Add(Pdf3DActivation.b("", '\a'), 4);
                peitem.Add(Pdf3DActivation.b("", '\a'), 5);
                peitem.Add(Pdf3DActivation.b("", '\a'), 6);
                peitem.Add(Pdf3DActivation.b("", '\a'), 7);
                peitem.Add(Pdf3DActivation.b("", '\a'), 8);
                peitem.Add(Pdf3DActivation.b("", '\a'), 9);
                peitem.Add(Pdf3DActivation.b("", '\a'), 10);
                peitem.Add(Pdf3DActivation.b("", '\a'), 11);
                peitem.Add(Pdf3DActivation.b("", '\a'), 12);
                peitem.Add(Pdf3DActivation.b("", '\a'), 13);
                peitem.Add(Pdf3DActivation.b("", '\a'), 14);
                peitem.Add(Pdf3DActivation.b("", '\a'), 15);
                peitem.Add(Pdf3DActivation.b("", '\a'), 16);
                peitem.Add(Pdf3DActivation.b("", '\a'), 17);
                peitem.Add(Pdf3DActivation.b("", '\a'), 18);
                peitem.Add(Pdf3DActivation.b("", '\a'), 19);
                peitem.Add(Pdf3DActivation.b("", '\a'), 20);
                peitem.Add(Pdf3DActivation.b("", '\a'), 21);
                peitem.Add(Pdf3DActivation.b("", '\a'), 22);
                peitem.Add(Pdf3DActivation.b("", '\a'), 23);
                peitem.Add(Pdf3DActivation.b("", '\a'), 24);
                peitem.Add(Pdf3DActivation.b("", '\a'), 25);
                peitem.Add(Pdf3DActivation.b("", '\a'), 26);
                peitem.Add(Pdf3DActivation.b("", '\a'), 27);
                peitem.Add(Pdf3DActivation.b("", '\a'), 28);
                peitem.Add(Pdf3DActivation.b("", '\a'), 29);
                peitem.Add(Pdf3DActivation.b("", '\a'), 30);
                peitem.Add(Pdf3DActivation.b("", '\a'), 31);
                peitem.Add(Pdf3DActivation.b("", '\a'), 32);
                peitem.Add(Pdf3DActivation.b("", '\a'), 33);
                peitem.Add(Pdf3DActivation.b("", '\a'), 34);
                peitem.Add(Pdf3DActivation.b("", '\a'), 35);
                peitem.Add(Pdf3DActivation.b("", '\a'), 36);
                peitem.Add(Pdf3DActivation.b("", '\a'), 37);
                peitem.Add(Pdf3DActivation.b("", '\a'), 38);
                peitem.Add(Pdf3DActivation.b("", '\a'), 39);
                peitem.Add(Pdf3DActivation.b("", '\a'), 40);
                peitem.Add(Pdf3DActivation.b("", '\a'), 41);
                peitem.Add(Pdf3DActivation.b("", '\a'), 42);
                peitem.Add(Pdf3DActivation.b("", '\a'), 43);
                peitem.Add(Pdf3DActivation.b("", '\a'), 44);
                peitem.Add(Pdf3DActivation.b("", '\a'), 45);
                peitem.Add(Pdf3DActivation.b("", '\a'), 46);
                peitem.Add(Pdf3DActivation.b("", '\a'), 47);
                peitem.Add(Pdf3DActivation.b("", '\a'), 48);
                peitem.Add(Pdf3DActivation.b("", '\a'), 49);
                peitem.Add(Pdf3DActivation.b("", '\a'), 50);
                peitem.Add(Pdf3DActivation.b("", '\a'), 51);
                peitem.Add(Pdf3DActivation.b("", '\a'), 52);
                peitem.Add(Pdf3DActivation.b("", '\a'), 53);
                OperatorTable.PresetMap = peitem;
            }

            // The index is mapped through a switch to System.Drawing.Drawing2D.HatchStyle. Indices
            // 0 to 11 are the percentage fills, for example index 6 gives Percent50, and later
            // indices cover lines, diagonals, grids and textures up to index 53, which gives
            // ZigZag.
            if (OperatorTable.PresetMap.TryGetValue(value, out pvitem))
            {

                switch (pvitem)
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
            }
        }

        // This is reached when the attribute is null or when its value is not a key in the map.
        return HatchStyle.Horizontal;
    }
}
