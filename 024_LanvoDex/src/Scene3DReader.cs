/// <summary>
/// Reads a 3D scene description and 3D shape settings from an element-oriented ActionSource cursor
/// and turns them into ConverterA and Scene3DSettings objects. Find and Create are the entry
/// points: each binds the source with SetSource and then walks the current element, dispatching
/// each recognized child element or attribute to a private helper and skipping the rest. The
/// helpers share the cursor that was set, so they must run only after an entry point has bound it,
/// and each one reads from wherever that cursor currently stands. Preset attribute strings are
/// mapped to enum values through five static OrderedStringMap tables that the static constructor
/// fills once. When a lookup finds no entry, a fixed default member is used instead. Light rig and
/// camera children of a shape are handed to a separate reader exposed by the Scene3D property,
/// which is created on first use.
/// </summary>
internal class Scene3DReader : ActionBase4, IConverterRegistry {
    /// <summary>
    /// Backing field for the Scene3D property; it stays null until the getter runs or a caller
    /// assigns a reader.
    /// </summary>
    private ActionReaderBase scene3D;
    /// <summary>
    /// Maps preset strings to integer codes that ParseCameraPreset casts to DmlPresetCameraType; it
    /// is shared by all instances and is filled once by the static constructor.
    /// </summary>
    private static readonly OrderedStringMap cameraPresets;
    private static readonly OrderedStringMap lightDirections;
    private static readonly OrderedStringMap lightRigTypes;
    private static readonly OrderedStringMap materialPresets;
    private static readonly OrderedStringMap bevelPresets;

    /// <summary>
    /// Only forwards the reader context to the base class; the cursor is not bound here and is set
    /// later by Find or Create.
    /// </summary>
    public Scene3DReader(ReaderContext context) : base(context) {
    }

    /// <summary>
    /// Binds the given source, then reads child elements of the current element until
    /// TryReadElement reports no more. Each recognized child fills one part of a new ConverterA.
    /// The branches are tested from top to bottom, so if two tests match the same name, only the
    /// first one runs. The scene object is returned even when no children were read, in which case
    /// it keeps whatever values its constructor set.
    /// </summary>
    public ConverterA Find(ActionSource source) {
        int key = 1;
        SetSource(source);
        // A fresh ConverterA is made on every call, so results from earlier calls are never merged
        // into this one.
        ConverterA scene = new ConverterA();
        // Each iteration moves to the next child element; the loop ends when TryReadElement
        // returns false.
        while (GetSource().TryReadElement(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) {
            string name = GetSource().GetLocalName();
            // A child without a local name cannot be dispatched, so it is skipped. Skipping moves
            // the cursor past the child, which lets the loop continue with the next sibling.
            if (name == null) {
                SkipUnknownElement();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                scene.Outline = ReadOutline();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                ReadLightRig(scene.LightRigSettings);
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                ReadCamera(scene.CameraSettings);
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                ReadExtensionList();
            } else {
                SkipUnknownElement();
            }
        }
        // Elements that were never seen leave the matching ConverterA members at their constructor
        // values.
        return scene;
    }

    /// <summary>
    /// Reads one shape-settings element in two passes over the cursor. The first pass reads its
    /// attributes: three sizes as doubles and a material preset. The second pass reads its child
    /// elements: two bevels, a light rig, a camera and an extension list. The light rig and camera
    /// children go through the reader held by the Scene3D property, not through this class's own
    /// helpers.
    /// </summary>
    public Scene3DSettings Create(ActionSource source) {
        int key = 13;
        SetSource(source);
        Scene3DSettings settings = new Scene3DSettings();
        // Moves through the attributes one at a time; an element with no attributes skips straight
        // to the move back to the owner element.
        while (GetSource().MoveToNextAttribute()) {
            string name = GetSource().GetLocalName();
            if (name == null) {
                SkipUnknownAttribute();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                // GetValueAsDouble parses the current attribute value. A value that is not a
                // number is handled inside the source, which decides what happens to it.
                settings.Height = GetSource().GetValueAsDouble();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                settings.Depth = GetSource().GetValueAsDouble();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                settings.Width = GetSource().GetValueAsDouble();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                // The raw attribute text is mapped through the materialPresets table; an unknown
                // string becomes WarmMatte.
                settings.MaterialPreset = ParseMaterialPreset(GetSource().GetValue(), GetContext());
            } else {
                SkipUnknownAttribute();
            }
        }
        // Returns the cursor from the last attribute it visited to the owning element, so that the
        // child-element loop below starts from the element itself and not from an attribute.
        GetSource().MoveToOwnerElement();
        // Reads the child elements of the same element whose attributes were just consumed.
        while (GetSource().TryReadElement(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) {
            string name = GetSource().GetLocalName();
            if (name == null) {
                SkipUnknownElement();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                settings.TopBevel = ReadBevel();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                settings.BottomBevel = ReadBevel();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                // The light rig and camera children are read by whatever reader the Scene3D
                // property holds. Replacing that reader through the setter changes how both of
                // these children are parsed.
                settings.LightRig = Scene3D.ReadValue(GetSource());
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                settings.Camera = Scene3D.ReadValue(GetSource());
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                ReadExtensionList();
            } else {
                SkipUnknownElement();
            }
        }
        // Attributes or children that were absent leave their Scene3DSettings members at the
        // constructor defaults.
        return settings;
    }

    private void ReadLightRig(LightRigSettings settings) {
        int key = 4;
        while (GetSource().MoveToNextAttribute()) {
            string name = GetSource().GetLocalName();
            if (name == null) {
                SkipUnknownAttribute();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                // The direction text goes through the lightDirections table; an unknown string
                // becomes Top.
                settings.LightDirection = ParseLightDirection(GetSource().GetValue(), GetContext());
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                settings.LightType = ParseLightRigType(GetSource().GetValue(), GetContext());
            } else {
                SkipUnknownAttribute();
            }
        }
        // Same return to the owner element as in Create, which is needed before the child loop can
        // read children.
        GetSource().MoveToOwnerElement();
        // Only one child name is recognized here; every other child is skipped.
        while (GetSource().TryReadElement(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) {
            string name = GetSource().GetLocalName();
            // Tests for null before comparing, which keeps a nameless child on the skip path
            // below.
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                settings.LightRig = ReadRotation();
            } else {
                SkipUnknownElement();
            }
        }
    }

    /// <summary>
    /// Fills the caller's CameraSettings in the same attribute-then-children pattern as
    /// ReadLightRig. It reads the rotation, preset and zoom from attributes, and it recognizes one
    /// child, which is read with ReadRotation.
    /// </summary>
    private void ReadCamera(CameraSettings camera) {
        int key = 16;
        while (GetSource().MoveToNextAttribute()) {
            string name = GetSource().GetLocalName();
            if (name == null) {
                SkipUnknownAttribute();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                // The raw double is wrapped in Angle as it is read; no unit conversion or range
                // check happens here.
                camera.Rotation = new Angle(GetSource().GetValueAsDouble());
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                camera.CameraPreset = ParseCameraPreset(GetSource().GetValue(), GetContext());
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                // The zoom double is wrapped in ScaleValue without any scaling in this method.
                camera.Zoom = new ScaleValue(GetSource().GetValueAsDouble());
            } else {
                SkipUnknownAttribute();
            }
        }
        // Returns to the owning element so that the camera's child elements can be read.
        GetSource().MoveToOwnerElement();
        while (GetSource().TryReadElement(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) {
            string name = GetSource().GetLocalName();
            // When this child is present, Lighting is replaced by a new LightRig built from that
            // child's attributes.
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                camera.Lighting = ReadRotation();
            } else {
                SkipUnknownElement();
            }
        }
    }

    /// <summary>
    /// Builds a ShapeOutline from child elements only and reads no attributes of the outline
    /// element itself. One child gives a point and two others give vectors; an extension list is
    /// consumed and its content discarded.
    /// </summary>
    private ShapeOutline ReadOutline() {
        int key = 14;
        // A new outline is made on each call, so any child that is missing leaves its member at
        // the ShapeOutline default.
        ShapeOutline outline = new ShapeOutline();
        while (GetSource().TryReadElement(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) {
            string name = GetSource().GetLocalName();
            if (name == null) {
                SkipUnknownElement();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                // ReadPoint and ReadVector read only attributes of the current child. Any nested
                // content of that child is not consumed by them.
                outline.Anchor = ReadPoint();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                outline.Up = ReadVector();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                outline.Normal = ReadVector();
            } else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
                ReadExtensionList();
            } else {
                SkipUnknownElement();
            }
        }
        return outline;
    }

    /// <summary>
    /// Reads a bevel entirely from attributes of the current element, using GetAttribute lookups
    /// instead of walking the attributes, so their order does not matter. It does not advance past
    /// any child elements.
    /// </summary>
    private BevelSettings ReadBevel() {
        int key = 15;
        BevelSettings bevel = new BevelSettings();
        // A missing height or width attribute falls back to 0d, so a bevel element with no
        // attributes gives height 0 and width 0.
        bevel.Height = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        bevel.Width = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        // A missing preset attribute falls back to the empty string, and that string is then
        // looked up like any other value. If the lookup finds nothing, the preset becomes Circle.
        bevel.Preset = ParseBevelPreset(GetSource().GetAttribute(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ""), GetContext());
        return bevel;
    }

    /// <summary>
    /// Builds a LightRig from three angle attributes of the current element. Each attribute is read
    /// by name and falls back to 0d when it is absent. For example, an element that carries only
    /// the first attribute, with value 45, gives angles of 45, 0 and 0.
    /// </summary>
    private LightRig ReadRotation() {
        int key = 19;
        LightRig rotation = new LightRig();
        // Each double is wrapped in Angle directly, so the value is kept in whatever unit the
        // source used.
        rotation.FillStyle = new Angle(GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d));
        rotation.LineStyle = new Angle(GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d));
        rotation.EffectStyle = new Angle(GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d));
        return rotation;
    }

    /// <summary>
    /// Reads three coordinates from attributes of the current element. Y is assigned first, then X,
    /// then Z; the fields are independent, so this order does not change the result.
    /// </summary>
    private Vector3D ReadPoint() {
        int key = 5;
        // default(Vector3D) zeroes every component before the attributes are read, so a missing
        // attribute leaves its component at 0.
        Vector3D point = default(Vector3D);
        point.Y = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        point.X = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        point.Z = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        return point;
    }

    /// <summary>
    /// Has the same shape as ReadPoint and gives 0 for any component whose attribute is absent, so
    /// an element with no attributes yields the zero vector.
    /// </summary>
    private Vector3D ReadVector() {
        int key = 15;
        Vector3D vector = default(Vector3D);
        vector.Y = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        vector.X = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        vector.Z = GetSource().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0d);
        return vector;
    }

    /// <summary>
    /// Converts preset text to DmlPresetCameraType by looking up its integer code in cameraPresets.
    /// The context parameter is passed in but not read here.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType ParseCameraPreset(string value, ReaderContext context) {
        // The returned integer is either a code stored by InitCameraPresets or a value that
        // OrderedStringMap.IsMissingValue recognizes as "not found".
        int result = cameraPresets.Lookup(value);
        // Any string not in the table, including a misspelled one, maps to OrthographicFront
        // instead of raising an error.
        if (OrderedStringMap.IsMissingValue(result)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType.OrthographicFront;
        }
        // The cast keeps the stored number unchanged, so the table codes 0 to 61 must match the
        // numeric values of the enum members.
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType)result;
    }

    /// <summary>
    /// Same lookup-or-default pattern over lightRigTypes; an unknown string becomes Balanced, and a
    /// found code is cast to DmlLightRigType.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType ParseLightRigType(string value, ReaderContext context) {
        int result = lightRigTypes.Lookup(value);
        if (OrderedStringMap.IsMissingValue(result)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType.Balanced;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType)result;
    }

    /// <summary>
    /// Same lookup-or-default pattern over lightDirections; an unknown string becomes Top, and a
    /// found code 0 to 7 is cast to DmlLightRigDirection.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection ParseLightDirection(string value, ReaderContext context) {
        int result = lightDirections.Lookup(value);
        if (OrderedStringMap.IsMissingValue(result)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection.Top;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection)result;
    }

    /// <summary>
    /// Same lookup-or-default pattern over materialPresets; an unknown string becomes WarmMatte,
    /// and a found code 0 to 14 is cast to DmlPresetMaterialType.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType ParseMaterialPreset(string value, ReaderContext context) {
        int result = materialPresets.Lookup(value);
        if (OrderedStringMap.IsMissingValue(result)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType.WarmMatte;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType)result;
    }

    /// <summary>
    /// Same lookup-or-default pattern over bevelPresets; an unknown string becomes Circle, and a
    /// found code 0 to 11 is cast to DmlBevelPresetType.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType ParseBevelPreset(string value, ReaderContext context) {
        int result = bevelPresets.Lookup(value);
        if (OrderedStringMap.IsMissingValue(result)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType.Circle;
        }
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType)result;
    }

    /// <summary>
    /// Runs once per type before first use and builds all five lookup tables, so every instance and
    /// every static parse method shares the same filled maps.
    /// </summary>
    static Scene3DReader() {
        cameraPresets = new OrderedStringMap();
        lightDirections = new OrderedStringMap();
        lightRigTypes = new OrderedStringMap();
        materialPresets = new OrderedStringMap();
        // All five maps must exist before any Init method runs, because each Init method calls Add
        // on one of these static fields.
        bevelPresets = new OrderedStringMap();
        // The tables are independent of each other, so the order of these five calls does not
        // affect the result.
        InitCameraPresets();
        InitLightDirections();
        InitLightRigTypes();
        InitMaterialPresets();
        InitBevelPresets();
    }

    /// <summary>
    /// Adds 62 entries with consecutive codes 0 through 61. Each code is the value that
    /// ParseCameraPreset later casts to the enum, so inserting a name in the middle would shift the
    /// codes of all entries after it.
    /// </summary>
    private static void InitCameraPresets() {
        int key = 4;
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 1);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 2);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 3);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 4);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 5);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 6);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 7);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 8);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 9);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 10);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 11);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 12);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 13);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 14);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 15);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 16);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 17);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 18);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 19);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 20);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 21);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 22);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 23);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 24);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 25);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 26);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 27);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 28);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 29);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 30);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 31);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 32);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 33);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 34);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 35);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 36);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 37);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 38);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 39);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 40);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 41);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 42);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 43);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 44);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 45);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 46);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 47);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 48);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 49);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 50);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 51);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 52);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 53);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 54);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 55);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 56);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 57);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 58);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 59);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 60);
        cameraPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 61);
    }

    /// <summary>
    /// Adds 8 entries with codes 0 through 7, which are the values ParseLightDirection casts to
    /// DmlLightRigDirection.
    /// </summary>
    private static void InitLightDirections() {
        int key = 16;
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0);
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 1);
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 2);
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 3);
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 4);
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 5);
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 6);
        lightDirections.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 7);
    }

    /// <summary>
    /// Adds 27 entries with codes 0 through 26, which are the values ParseLightRigType casts to
    /// DmlLightRigType.
    /// </summary>
    private static void InitLightRigTypes() {
        int key = 14;
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 1);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 2);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 3);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 4);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 5);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 6);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 7);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 8);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 9);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 10);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 11);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 12);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 13);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 14);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 15);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 16);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 17);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 18);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 19);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 20);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 21);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 22);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 23);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 24);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 25);
        lightRigTypes.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 26);
    }

    /// <summary>
    /// Adds 15 entries with codes 0 through 14, which are the values ParseMaterialPreset casts to
    /// DmlPresetMaterialType.
    /// </summary>
    private static void InitMaterialPresets() {
        int key = 5;
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 1);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 2);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 3);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 4);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 5);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 6);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 7);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 8);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 9);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 10);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 11);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 12);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 13);
        materialPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 14);
    }

    /// <summary>
    /// Adds 12 entries with codes 0 through 11, which are the values ParseBevelPreset casts to
    /// DmlBevelPresetType.
    /// </summary>
    private static void InitBevelPresets() {
        int key = 1;
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 0);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 1);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 2);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 3);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 4);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 5);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 6);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 7);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 8);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 9);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 10);
        bevelPresets.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), 11);
    }

    /// <summary>
    /// Lazily supplies the reader that Create uses for light rig and camera children. The first get
    /// creates an ActionReader3 bound to this reader's context, and later gets return that same
    /// instance.
    /// </summary>
    public ActionReaderBase Scene3D {
        get {
            // The null check also runs after a caller assigns null, so the next get creates a
            // fresh ActionReader3 instead of returning null.
            if (scene3D == null) {
                scene3D = new ActionReader3(GetContext());
            }
            return scene3D;
        }
        // Lets a caller replace the nested reader, which changes how Create parses its light rig
        // and camera children from then on.
        set {
            scene3D = value;
        }
    }
}
