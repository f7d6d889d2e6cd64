/// <summary>
/// Reads 3D scene and shape settings from an element reader into Scene3D2 and Shape3D objects,
/// turning attribute strings into enum values through static lookup tables. ReadScene and ReadShape
/// each call Begin on the reader, then walk its attributes and child elements with switch
/// statements, passing nested elements to private helpers that read camera, light rig, rotation,
/// bevel and point values. Unknown attributes and elements are skipped rather than rejected. The
/// five EnumLookup tables are built once in the static constructor and shared by every instance,
/// and a string not found in a table falls back to a fixed enum member. Action children of a shape
/// go to ActionSource, which is created from the parse context on first use unless one has been
/// assigned.
/// </summary>
internal class Scene3DParser : ActionParserBase, IScene3DReader {
    /// <summary>
    /// Backing field for ActionSource; stays null until the getter first runs or a value is
    /// assigned.
    /// </summary>
    private IActionSource actionSource;
    /// <summary>
    /// Five string-to-index tables, filled once by the static constructor and read by the Parse
    /// helpers; since they are static, every parser instance shares them.
    /// </summary>
    private static readonly EnumLookup PresetCameraTypes;
    private static readonly EnumLookup LightRigDirections;
    private static readonly EnumLookup LightRigTypes;
    private static readonly EnumLookup PresetMaterials;
    private static readonly EnumLookup BevelPresets;
    public Scene3DParser(ParseContext context) : base(context) {
    }
    /// <returns>The result of the operation.</returns>
    public Scene3D2 ReadScene(ElementReader reader) {
        // Positions the base parser on the given element so that every later Reader() call reads
        // from it. The loop then handles only child elements: "page" builds a whole Camera3D
        // through ReadCamera, while "a" and "type" fill the objects returned by result.LightRig()
        // and result.Camera() in place. Which ReadInto overload runs depends on the compile-time
        // type those calls return.
        Begin(reader);
        var result = new Scene3D2();
        while (Reader().ReadNextChild("type")) {
            switch (Reader().LocalName()) {
                case "page":
                    result.Camera(ReadCamera());
                    break;
                case "a":
                    ReadInto(result.LightRig());
                    break;
                case "type":
                    ReadInto(result.Camera());
                    break;
                // An ignored element and an unknown one are both skipped; they differ only in
                // which base method handles them.
                case "destination":
                    SkipIgnoredElement();
                    break;
                default:
                    SkipUnknownElement();
                    break;
            }
        }
        return result;
    }
    /// <returns>The result of the operation.</returns>
    public Shape3D ReadShape(ElementReader reader) {
        // Shape attributes are read before any children, so a child that calls the same SetFront
        // or SetBack overload as an attribute overwrites the attribute's value. The overload is
        // chosen by argument type: a number, a preset material, a bevel or an action.
        Begin(reader);
        var result = new Shape3D();
        while (Reader().MoveToNextAttribute()) {
            switch (Reader().LocalName()) {
                case "a":
                    result.SetFront(Reader().ValueAsNumber());
                    break;
                case "false":
                    result.SetDepth(Reader().ValueAsNumber());
                    break;
                case "show-information":
                    result.SetBack(Reader().ValueAsNumber());
                    break;
                case "actions":
                    // A material name missing from PresetMaterials does not fail;
                    // ParsePresetMaterial returns WarmMatte instead.
                    result.SetFront(ParsePresetMaterial(Reader().Value(), Context()));
                    break;
                default:
                    SkipUnknownAttribute();
                    break;
            }
        }
        // Moves the reader off the last attribute and back to the element itself, so that
        // ReadNextChild starts from the element and not from an attribute node.
        Reader().MoveToElement();
        // The same ReadBevel helper serves both the "g" and "page" children; only the setter it
        // feeds differs.
        while (Reader().ReadNextChild("action")) {
            switch (Reader().LocalName()) {
                case "g":
                    result.SetFront(ReadBevel());
                    break;
                case "page":
                    result.SetBack(ReadBevel());
                    break;
                case "type":
                    // Reading the ActionSource property creates the default ActionParser on first
                    // use. The shared reader is passed on, so the action parser reads from the
                    // current child element.
                    result.SetBack(ActionSource.ReadAction(Reader()));
                    break;
                case "show-information":
                    result.SetFront(ActionSource.ReadAction(Reader()));
                    break;
                case "destination":
                    SkipIgnoredElement();
                    break;
                default:
                    SkipUnknownElement();
                    break;
            }
        }
        return result;
    }
    /// <summary>
    /// Fills a scene writer from the current element: two enum attributes first, then any "type"
    /// children as rotations. Each repeated attribute or child calls Set again, and the writer
    /// decides what a second call does.
    /// </summary>
    private void ReadInto(ISceneWriter writer) {
        while (Reader().MoveToNextAttribute()) {
            switch (Reader().LocalName()) {
                case "page":
                    // An unrecognised direction string becomes Top and an unrecognised rig type
                    // becomes Balanced, so a bad value never stops the parse.
                    writer.Set(ParseLightRigDirection(Reader().Value(), Context()));
                    break;
                case "type":
                    writer.Set(ParseLightRigType(Reader().Value(), Context()));
                    break;
                default:
                    SkipUnknownAttribute();
                    break;
            }
        }
        // Needed before child reading for the same reason as in ReadShape: the attribute loop
        // leaves the reader on an attribute.
        Reader().MoveToElement();
        while (Reader().ReadNextChild("type")) {
            switch (Reader().LocalName()) {
                case "type":
                    writer.Set(ReadRotation());
                    break;
                default:
                    SkipUnknownElement();
                    break;
            }
        }
    }
    /// <summary>
    /// Fills a shape writer with an angle, a preset camera and a fixed-decimal value from
    /// attributes, then with rotations from "type" children. The Set overload is chosen by the
    /// wrapper type: Angle, camera enum or FixedDecimal.
    /// </summary>
    private void ReadInto(IShapeWriter writer) {
        while (Reader().MoveToNextAttribute()) {
            switch (Reader().LocalName()) {
                case "a":
                    // ValueAsNumber is wrapped rather than passed bare so that the Angle overload
                    // of Set is chosen instead of the FixedDecimal one.
                    writer.Set(new Angle(Reader().ValueAsNumber()));
                    break;
                case "page":
                    writer.Set(ParsePresetCamera(Reader().Value(), Context()));
                    break;
                case "type":
                    writer.Set(new FixedDecimal(Reader().ValueAsNumber()));
                    break;
                default:
                    SkipUnknownAttribute();
                    break;
            }
        }
        Reader().MoveToElement();
        while (Reader().ReadNextChild("type")) {
            switch (Reader().LocalName()) {
                case "type":
                    writer.Set(ReadRotation());
                    break;
                default:
                    SkipUnknownElement();
                    break;
            }
        }
    }
    /// <summary>
    /// Builds a camera only from child elements; this method does not look at the element's own
    /// attributes. A child not named "type", "g" or "section" leaves the matching property at
    /// whatever new Camera3D() holds.
    /// </summary>
    private Camera3D ReadCamera() {
        var result = new Camera3D();
        while (Reader().ReadNextChild("page")) {
            switch (Reader().LocalName()) {
                case "type":
                    result.SetAnchor(ReadPoint());
                    break;
                case "g":
                    // The "g" and "section" children both go through ReadDirection, so they read
                    // the same three attribute names and differ only in which setter receives the
                    // result.
                    result.SetUp(ReadDirection());
                    break;
                case "section":
                    result.SetNormal(ReadDirection());
                    break;
                case "page":
                    SkipIgnoredElement();
                    break;
                default:
                    SkipUnknownElement();
                    break;
            }
        }
        return result;
    }
    /// <summary>
    /// Reads a bevel from attributes of the current element only. A missing attribute yields 0 for
    /// the two numeric reads; the preset read passes its string through ParseBevelPreset, which
    /// falls back to Circle for any string the table lacks.
    /// </summary>
    private Vector3 ReadBevel() {
        Vector3 result;
        result = new Vector3();
        result.SetWidth(Reader().AttributeValue("offset", 0d));
        result.Set(Reader().AttributeValue("offset", 0d));
        result.Set(ParseBevelPreset(Reader().AttributeValue("offset", ""), Context()));
        return result;
    }
    /// <summary>
    /// Each of the three angles defaults to 0 when its attribute is absent. For example, an element
    /// carrying only top="30" gives latitude 0, longitude 30 and revolution 0.
    /// </summary>
    private Rotation3D ReadRotation() {
        Rotation3D result;
        result = new Rotation3D();
        result.SetLatitude(new Angle(Reader().AttributeValue("left", 0d)));
        result.SetLongitude(new Angle(Reader().AttributeValue("top", 0d)));
        result.SetRevolution(new Angle(Reader().AttributeValue("zoom", 0d)));
        return result;
    }
    private Position3D ReadPoint() {
        Position3D result;
        // The result starts from the type's default value, so any coordinate whose attribute is
        // absent stays at the 0 passed as the AttributeValue default.
        result = default;
        result.SetX(Reader().AttributeValue("secret", 0d));
        result.SetY(Reader().AttributeValue("key", 0d));
        result.SetZ(Reader().AttributeValue("name", 0d));
        return result;
    }
    /// <summary>
    /// Same shape as ReadPoint but with a different set of attribute names, so points and
    /// directions can be read from differently named attributes into the same Position3D type.
    /// </summary>
    private Position3D ReadDirection() {
        Position3D result;
        result = default;
        result.SetX(Reader().AttributeValue("ugly", 0d));
        result.SetY(Reader().AttributeValue("text", 0d));
        result.SetZ(Reader().AttributeValue("document", 0d));
        return result;
    }
    /// <summary>
    /// Looks the string up and casts the found index straight to the enum, so the result is only
    /// correct while the table's indexes match the enum's underlying values. For example, a string
    /// stored with index 7 yields the member whose value is 7. A missing string yields
    /// OrthographicFront.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType ParsePresetCamera(string value, ParseContext context) {
        var index = PresetCameraTypes.Lookup(value);
        if (EnumLookup.IsMissing(index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType.OrthographicFront;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType)index;
    }
    /// <summary>
    /// Same lookup-then-cast pattern; a string not in LightRigTypes gives Balanced.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType ParseLightRigType(string value, ParseContext context) {
        var index = LightRigTypes.Lookup(value);
        if (EnumLookup.IsMissing(index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType.Balanced;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType)index;
    }
    /// <summary>
    /// Same pattern over LightRigDirections; a string not in the table gives Top.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection ParseLightRigDirection(string value, ParseContext context) {
        var index = LightRigDirections.Lookup(value);
        if (EnumLookup.IsMissing(index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection.Top;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection)index;
    }
    /// <summary>
    /// Same pattern over PresetMaterials; a string not in the table gives WarmMatte.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType ParsePresetMaterial(string value, ParseContext context) {
        var index = PresetMaterials.Lookup(value);
        if (EnumLookup.IsMissing(index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType.WarmMatte;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType)index;
    }
    /// <summary>
    /// Same pattern over BevelPresets; a string not in the table gives Circle.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType ParseBevelPreset(string value, ParseContext context) {
        var index = BevelPresets.Lookup(value);
        if (EnumLookup.IsMissing(index)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType.Circle;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType)index;
    }
    /// <summary>
    /// Runs once, before the first instance is built or a static member is used. The tables must be
    /// created before the Fill calls, because each Fill method adds entries to an existing table;
    /// static readonly fields can only be assigned here.
    /// </summary>
    static Scene3DParser() {
        PresetCameraTypes = new EnumLookup();
        LightRigDirections = new EnumLookup();
        LightRigTypes = new EnumLookup();
        PresetMaterials = new EnumLookup();
        BevelPresets = new EnumLookup();
        FillPresetCameraTypes();
        FillLightRigDirections();
        FillLightRigTypes();
        FillPresetMaterials();
        FillBevelPresets();
    }
    /// <summary>
    /// Registers camera strings with indexes 0 through 61 in order, and ParsePresetCamera later
    /// casts these indexes to the enum.
    /// </summary>
    private static void FillPresetCameraTypes() {
        PresetCameraTypes.Add("legacyObliqueTopLeft", 0);
        PresetCameraTypes.Add("type", 1);
        PresetCameraTypes.Add("type", 2);
        PresetCameraTypes.Add("type", 3);
        PresetCameraTypes.Add("type", 4);
        PresetCameraTypes.Add("type", 5);
        PresetCameraTypes.Add("type", 6);
        PresetCameraTypes.Add("g", 7);
        PresetCameraTypes.Add("type", 8);
        PresetCameraTypes.Add("type", 9);
        PresetCameraTypes.Add("type", 10);
        PresetCameraTypes.Add("type", 11);
        PresetCameraTypes.Add("type", 12);
        PresetCameraTypes.Add("type", 13);
        PresetCameraTypes.Add("type", 14);
        PresetCameraTypes.Add("type", 15);
        PresetCameraTypes.Add("g", 16);
        PresetCameraTypes.Add("type", 17);
        PresetCameraTypes.Add("type", 18);
        PresetCameraTypes.Add("type", 19);
        PresetCameraTypes.Add("type", 20);
        PresetCameraTypes.Add("type", 21);
        PresetCameraTypes.Add("type", 22);
        PresetCameraTypes.Add("type", 23);
        PresetCameraTypes.Add("type", 24);
        PresetCameraTypes.Add("type", 25);
        PresetCameraTypes.Add("type", 26);
        PresetCameraTypes.Add("type", 27);
        PresetCameraTypes.Add("type", 28);
        PresetCameraTypes.Add("type", 29);
        PresetCameraTypes.Add("type", 30);
        PresetCameraTypes.Add("type", 31);
        PresetCameraTypes.Add("page", 32);
        PresetCameraTypes.Add("idmap", 33);
        PresetCameraTypes.Add("activex", 34);
        PresetCameraTypes.Add("type", 35);
        PresetCameraTypes.Add("languageId", 36);
        PresetCameraTypes.Add("position", 37);
        PresetCameraTypes.Add("type", 38);
        PresetCameraTypes.Add("type", 39);
        PresetCameraTypes.Add("type", 40);
        PresetCameraTypes.Add("type", 41);
        PresetCameraTypes.Add("type", 42);
        PresetCameraTypes.Add("type", 43);
        PresetCameraTypes.Add("type", 44);
        PresetCameraTypes.Add("type", 45);
        PresetCameraTypes.Add("type", 46);
        PresetCameraTypes.Add("link", 47);
        PresetCameraTypes.Add("link", 48);
        PresetCameraTypes.Add("ansi", 49);
        PresetCameraTypes.Add("type", 50);
        PresetCameraTypes.Add("type", 51);
        PresetCameraTypes.Add("type", 52);
        PresetCameraTypes.Add("type", 53);
        PresetCameraTypes.Add("type", 54);
        PresetCameraTypes.Add("type", 55);
        PresetCameraTypes.Add("type", 56);
        PresetCameraTypes.Add("type", 57);
        PresetCameraTypes.Add("type", 58);
        PresetCameraTypes.Add("type", 59);
        PresetCameraTypes.Add("type", 60);
        PresetCameraTypes.Add("type", 61);
    }
    /// <summary>
    /// Indexes 0 through 7, cast to DmlLightRigDirection by ParseLightRigDirection.
    /// </summary>
    private static void FillLightRigDirections() {
        LightRigDirections.Add("type", 0);
        LightRigDirections.Add("type", 1);
        LightRigDirections.Add("type", 2);
        LightRigDirections.Add("type", 3);
        LightRigDirections.Add("type", 4);
        LightRigDirections.Add("type", 5);
        LightRigDirections.Add("type", 6);
        LightRigDirections.Add("type", 7);
    }
    /// <summary>
    /// Indexes 0 through 26, cast to DmlLightRigType by ParseLightRigType.
    /// </summary>
    private static void FillLightRigTypes() {
        LightRigTypes.Add("type", 0);
        LightRigTypes.Add("type", 1);
        LightRigTypes.Add("type", 2);
        LightRigTypes.Add("type", 3);
        LightRigTypes.Add("type", 4);
        LightRigTypes.Add("type", 5);
        LightRigTypes.Add("type", 6);
        LightRigTypes.Add("type", 7);
        LightRigTypes.Add("type", 8);
        LightRigTypes.Add("type", 9);
        LightRigTypes.Add("type", 10);
        LightRigTypes.Add("type", 11);
        LightRigTypes.Add("type", 12);
        LightRigTypes.Add("type", 13);
        LightRigTypes.Add("type", 14);
        LightRigTypes.Add("type", 15);
        LightRigTypes.Add("type", 16);
        LightRigTypes.Add("type", 17);
        LightRigTypes.Add("type", 18);
        LightRigTypes.Add("type", 19);
        LightRigTypes.Add("type", 20);
        LightRigTypes.Add("type", 21);
        LightRigTypes.Add("type", 22);
        LightRigTypes.Add("type", 23);
        LightRigTypes.Add("type", 24);
        LightRigTypes.Add("type", 25);
        LightRigTypes.Add("type", 26);
    }
    /// <summary>
    /// Indexes 0 through 14, cast to DmlPresetMaterialType by ParsePresetMaterial.
    /// </summary>
    private static void FillPresetMaterials() {
        PresetMaterials.Add("align", 0);
        PresetMaterials.Add("cols", 1);
        PresetMaterials.Add("type", 2);
        PresetMaterials.Add("type", 3);
        PresetMaterials.Add("a:prstTxWarp", 4);
        PresetMaterials.Add("type", 5);
        PresetMaterials.Add("type", 6);
        PresetMaterials.Add("type", 7);
        PresetMaterials.Add("type", 8);
        PresetMaterials.Add("type", 9);
        PresetMaterials.Add("type", 10);
        PresetMaterials.Add("type", 11);
        PresetMaterials.Add("type", 12);
        PresetMaterials.Add("type", 13);
        PresetMaterials.Add("type", 14);
    }
    /// <summary>
    /// Indexes 0 through 11, cast to DmlBevelPresetType by ParseBevelPreset.
    /// </summary>
    private static void FillBevelPresets() {
        BevelPresets.Add("type", 0);
        BevelPresets.Add("refX", 1);
        BevelPresets.Add("stopColor", 2);
        BevelPresets.Add("type", 3);
        BevelPresets.Add("type", 4);
        BevelPresets.Add("type", 5);
        BevelPresets.Add("type", 6);
        BevelPresets.Add("info", 7);
        BevelPresets.Add("type", 8);
        BevelPresets.Add("type", 9);
        BevelPresets.Add("type", 10);
        BevelPresets.Add("type", 11);
    }
    /// <summary>
    /// Exposes the action reader used for the shape's action children and lets another one be
    /// supplied in place of the default.
    /// </summary>
    public IActionSource ActionSource {
        get {
            // Created lazily from the same parse context as this parser, so the action reader
            // shares its context.
            if ((actionSource == null)) {
                actionSource = new ActionParser(Context());
            }
            return actionSource;
        }
        // Assigning null does not disable action reading; the next get builds a fresh
        // ActionParser.
        set {
            actionSource = value;
        }
    }
}
