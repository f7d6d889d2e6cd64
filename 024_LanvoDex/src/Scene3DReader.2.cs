/*
 * Reads XML from an XmlStreamReader into a FillStyle2 (ReadScene3D) or a MaterialSettings
 * (Locate). Both public entry points call SetReader first, and every private helper then pulls
 * names and values from CurrentReader(), so the helpers work only inside one of those calls.
 * Element and attribute names are compared with strings from PdfNamedAction.b, and text values are
 * turned into enum members through five static EnumNameMap tables that the static constructor
 * fills once. Any value not found in its table becomes a fixed default member. Context2 lazily
 * builds a ParseContext, which Locate hands the reader to for two kinds of child element.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D;

/// <summary>
/// The reader state (SetReader, CurrentReader, CloseReader, DisposeReader, DisposeContext) and the
/// parameterless Context() used throughout are inherited from ActionHandlerBase, because this class
/// does not declare them.
/// </summary>
internal class Scene3DReader : ActionHandlerBase, IResourceResolver
{
    /// <summary>
    /// Cached result of Context2; it stays null until the first Context2 call or a call to
    /// Context(value).
    /// </summary>
    private ActionDestination destination;
    /// <summary>
    /// The five name tables are shared by all instances, assigned only in the static constructor
    /// and read only by the Convert methods.
    /// </summary>
    private static readonly EnumNameMap cameraTypeMap;
    private static readonly EnumNameMap directionMap;
    private static readonly EnumNameMap rigTypeMap;
    private static readonly EnumNameMap materialTypeMap;
    private static readonly EnumNameMap bevelTypeMap;

    public Scene3DReader(ActionContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Walks the child elements of the current element and fills a new FillStyle2. The loop runs
    /// while ReadUntilElement returns true for the name from PdfNamedAction.b. A null name or any
    /// name matching no branch goes to DisposeReader, and one matching branch calls CloseReader.
    /// The object is returned even when no child matched, so its members then keep whatever the
    /// FillStyle2 constructor set.
    /// </summary>
    public FillStyle2 ReadScene3D(XmlStreamReader reader)
    {
        int key = 15;
        // Must come first: ReadBackdrop and both ReadProperties overloads read from
        // CurrentReader(), which this call sets.
        SetReader(reader);
        FillStyle2 scene = new FillStyle2();
        while (CurrentReader().ReadUntilElement(PdfNamedAction.b("", key)))
        {
            string name = CurrentReader().LocalName();
            if (name == null)
            {
                DisposeReader();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // The Camera3D built by ReadBackdrop is passed to the setter form of Camera.
                scene.Camera(ReadBackdrop());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // The overload of ReadProperties is chosen by the return type of scene.Camera().
                // The properties are written into the object the getter returns rather than into a
                // new one.
                ReadProperties(scene.Camera());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // scene.LightRig() returns a LightRig, so this resolves to the LightRig overload,
                // which fills direction, type and rotation in place.
                ReadProperties(scene.LightRig());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                CloseReader();
            }
            else
            {
                DisposeReader();
            }
        }
        return scene;
    }

    /// <summary>
    /// Builds a MaterialSettings in two passes. The first loop steps with MoveToNextElement and
    /// sets numeric values through ValueAsDouble, or a material type through ConvertMaterialType.
    /// MoveToElement is called before the second loop reads child elements. Null or unmatched names
    /// go to DisposeContext in the first pass and to DisposeReader in the second.
    /// </summary>
    public MaterialSettings Locate(XmlStreamReader reader)
    {
        int key = 13;
        // Sets the reader that ReadBevel and the Context2().Locate calls below read from.
        SetReader(reader);
        MaterialSettings material = new MaterialSettings();
        while (CurrentReader().MoveToNextElement())
        {
            string attribute = CurrentReader().LocalName();
            if (attribute == null)
            {
                DisposeContext();
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                material.ZOffset(CurrentReader().ValueAsDouble());
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                material.TopBevel(CurrentReader().ValueAsDouble());
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                material.ContourWidth(CurrentReader().ValueAsDouble());
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                // An unknown material name does not fail here: ConvertMaterialType returns
                // WarmMatte when materialTypeMap has no entry for it.
                material.TopBevel(ConvertMaterialType(CurrentReader().Value(), Context()));
            }
            else
            {
                DisposeContext();
            }
        }
        // Called between the two loops, so the child-element loop starts from the element the
        // first loop stepped away from.
        CurrentReader().MoveToElement();
        while (CurrentReader().ReadUntilElement(PdfNamedAction.b("", key)))
        {
            string name = CurrentReader().LocalName();
            if (name == null)
            {
                DisposeReader();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // ReadBevel takes all its values from the current element's attributes through
                // GetAttributeDouble and GetAttribute, so it only reads the element the reader is
                // on.
                material.TopBevel(ReadBevel());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                material.ZOffset(ReadBevel());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // Delegates the current element to the ActionDestination from Context2, creating
                // the ParseContext on first use. The returned value is passed to ZOffset.
                material.ZOffset(Context2().Locate(CurrentReader()));
            }
            else if (name == PdfNamedAction.b("", key))
            {
                material.TopBevel(Context2().Locate(CurrentReader()));
            }
            else if (name == PdfNamedAction.b("", key))
            {
                CloseReader();
            }
            else
            {
                DisposeReader();
            }
        }
        return material;
    }

    /// <summary>
    /// Fills an existing LightRig in place. Two recognised names in the first loop set Direction
    /// and Type through the direction and rig-type maps. In the second loop a single recognised
    /// child name goes to ReadRotation, and every other child goes to DisposeReader.
    /// </summary>
    private void ReadProperties(LightRig rig)
    {
        int key = 6;
        while (CurrentReader().MoveToNextElement())
        {
            string attribute = CurrentReader().LocalName();
            if (attribute == null)
            {
                DisposeContext();
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                // A direction value missing from directionMap becomes DmlLightRigDirection.Top.
                rig.Direction(ConvertLightRigDirection(CurrentReader().Value(), Context()));
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                // A rig type missing from rigTypeMap becomes DmlLightRigType.Balanced.
                rig.Type(ConvertLightRigType(CurrentReader().Value(), Context()));
            }
            else
            {
                DisposeContext();
            }
        }
        CurrentReader().MoveToElement();
        while (CurrentReader().ReadUntilElement(PdfNamedAction.b("", key)))
        {
            string name = CurrentReader().LocalName();
            // Null is tested first so that only a real name reaches the comparison, and both null
            // and non-matching names take the DisposeReader branch.
            if (name == null || !(name == PdfNamedAction.b("", key)))
            {
                DisposeReader();
            }
            else
            {
                // Each matching child calls rig.Scene again, so if the name repeats, the last
                // LightScene read is the one passed last.
                rig.Scene(ReadRotation());
            }
        }
    }

    /// <summary>
    /// Fills an existing Scene3DProperties through SetProperty overloads. The overload is picked by
    /// argument type: an AffineTransform, a DmlPresetCameraType, a FixedDecimal or a LightScene. As
    /// in the LightRig overload, values come first from the MoveToNextElement loop and then from
    /// one recognised child element.
    /// </summary>
    private void ReadProperties(Scene3DProperties camera)
    {
        int key = 19;
        while (CurrentReader().MoveToNextElement())
        {
            string attribute = CurrentReader().LocalName();
            if (attribute == null)
            {
                DisposeContext();
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                // The double read here is wrapped in an AffineTransform, while the value at 184 is
                // wrapped in a FixedDecimal. The wrapper type alone decides which SetProperty
                // overload receives it.
                camera.SetProperty(new AffineTransform(CurrentReader().ValueAsDouble()));
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                // An unknown camera name becomes DmlPresetCameraType.OrthographicFront.
                camera.SetProperty(ConvertCameraType(CurrentReader().Value(), Context()));
            }
            else if (attribute == PdfNamedAction.b("", key))
            {
                camera.SetProperty(new FixedDecimal(CurrentReader().ValueAsDouble()));
            }
            else
            {
                DisposeContext();
            }
        }
        CurrentReader().MoveToElement();
        while (CurrentReader().ReadUntilElement(PdfNamedAction.b("", key)))
        {
            string name = CurrentReader().LocalName();
            if (name == null || !(name == PdfNamedAction.b("", key)))
            {
                DisposeReader();
            }
            else
            {
                camera.SetProperty(ReadRotation());
            }
        }
    }

    /// <summary>
    /// Collects a Camera3D from child elements. One branch sets the normal through ReadNormal, two
    /// set up and anchor through ReadPoint, and one calls CloseReader. Each helper reads three
    /// attributes of the element the reader is on.
    /// </summary>
    private Camera3D ReadBackdrop()
    {
        int key = 6;
        Camera3D backdrop = new Camera3D();
        while (CurrentReader().ReadUntilElement(PdfNamedAction.b("", key)))
        {
            string name = CurrentReader().LocalName();
            if (name == null)
            {
                DisposeReader();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                backdrop.SetNormal(ReadNormal());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                backdrop.SetUp(ReadPoint());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                backdrop.SetAnchor(ReadPoint());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                CloseReader();
            }
            else
            {
                DisposeReader();
            }
        }
        return backdrop;
    }

    /// <summary>
    /// Reads two doubles and one enum from the current element's attributes and performs no reader
    /// movement, so the reader's position is left to the calling loop. A missing double attribute
    /// gives 0. A bevel name not in bevelTypeMap gives Circle.
    /// </summary>
    private BackdropSettings ReadBevel()
    {
        int key = 10;
        BackdropSettings bevel = new BackdropSettings();
        bevel.SetWidth(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        // SetValue is called twice, first with a double here and then with a DmlBevelPresetType,
        // so two different SetValue overloads receive them.
        bevel.SetValue(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        bevel.SetValue(ConvertBevelType(CurrentReader().GetAttribute(PdfNamedAction.b("", key), ""), Context()));
        return bevel;
    }

    /// <summary>
    /// Reads three attributes as doubles, defaulting each missing one to 0, and wraps each in an
    /// AffineTransform for First, Second and Third. For example, an element with only the first
    /// attribute present yields that value, then 0 and 0.
    /// </summary>
    private LightScene ReadRotation()
    {
        int key = 4;
        LightScene rotation = new LightScene();
        rotation.First(new AffineTransform(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d)));
        rotation.Second(new AffineTransform(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d)));
        rotation.Third(new AffineTransform(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d)));
        return rotation;
    }

    /// <summary>
    /// Starts from default(Vector3) and sets X, Y and Z from three attributes, each falling back to
    /// 0 when absent. A point with no such attributes therefore comes out as (0, 0, 0).
    /// </summary>
    private Vector3 ReadNormal()
    {
        int key = 14;
        Vector3 vector = default(Vector3);
        vector.SetX(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        vector.SetY(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        vector.SetZ(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        return vector;
    }

    /// <summary>
    /// Reads three attributes into X, Y and Z with the same 0 fallback as ReadNormal. It is used
    /// for both the up and anchor values of the Camera3D.
    /// </summary>
    private Vector3 ReadPoint()
    {
        int key = 14;
        Vector3 vector = default(Vector3);
        vector.SetX(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        vector.SetY(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        vector.SetZ(CurrentReader().GetAttributeDouble(PdfNamedAction.b("", key), 0d));
        return vector;
    }

    /// <summary>
    /// IndexOf looks the text up in cameraTypeMap, and ValueIsNotConverted tells a failed lookup
    /// from a hit. A hit is cast straight to the enum. For example, a name registered with
    /// AddValue(..., 5) and found with index 5 gives (DmlPresetCameraType)5. The cast relies on the
    /// registered numbers matching the enum's numeric values.
    /// </summary>
    private static DmlPresetCameraType ConvertCameraType(string value, ActionContext context)
    {
        int index = cameraTypeMap.IndexOf(value);
        if (EnumNameMap.ValueIsNotConverted(index))
        {
            return DmlPresetCameraType.OrthographicFront;
        }
        return (DmlPresetCameraType)index;
    }

    /// <summary>
    /// Same lookup pattern over rigTypeMap, whose 27 entries are numbered 0 to 26. A miss returns
    /// Balanced.
    /// </summary>
    private static DmlLightRigType ConvertLightRigType(string value, ActionContext context)
    {
        int index = rigTypeMap.IndexOf(value);
        if (EnumNameMap.ValueIsNotConverted(index))
        {
            return DmlLightRigType.Balanced;
        }
        return (DmlLightRigType)index;
    }

    /// <summary>
    /// Same lookup pattern over directionMap, whose 8 entries are numbered 0 to 7. A miss returns
    /// Top.
    /// </summary>
    private static DmlLightRigDirection ConvertLightRigDirection(string value, ActionContext context)
    {
        int index = directionMap.IndexOf(value);
        if (EnumNameMap.ValueIsNotConverted(index))
        {
            return DmlLightRigDirection.Top;
        }
        return (DmlLightRigDirection)index;
    }

    /// <summary>
    /// Same lookup pattern over materialTypeMap, whose 15 entries are numbered 0 to 14. A miss
    /// returns WarmMatte.
    /// </summary>
    private static DmlPresetMaterialType ConvertMaterialType(string value, ActionContext context)
    {
        int index = materialTypeMap.IndexOf(value);
        if (EnumNameMap.ValueIsNotConverted(index))
        {
            return DmlPresetMaterialType.WarmMatte;
        }
        return (DmlPresetMaterialType)index;
    }

    /// <summary>
    /// Same lookup pattern over bevelTypeMap, whose 12 entries are numbered 0 to 11. A miss returns
    /// Circle.
    /// </summary>
    private static DmlBevelPresetType ConvertBevelType(string value, ActionContext context)
    {
        int index = bevelTypeMap.IndexOf(value);
        if (EnumNameMap.ValueIsNotConverted(index))
        {
            return DmlBevelPresetType.Circle;
        }
        return (DmlBevelPresetType)index;
    }

    /// <summary>
    /// Creates all five maps before any Init method runs, because each Init method calls AddValue
    /// on a static field. Running an Init method first would dereference a null field. This runs
    /// once per type, before any Convert method can be used.
    /// </summary>
    static Scene3DReader()
    {
        cameraTypeMap = new EnumNameMap();
        directionMap = new EnumNameMap();
        rigTypeMap = new EnumNameMap();
        materialTypeMap = new EnumNameMap();
        bevelTypeMap = new EnumNameMap();
        InitCameraTypes();
        InitDirections();
        InitRigTypes();
        InitMaterialTypes();
        InitBevelTypes();
    }

    /// <summary>
    /// Registers 62 camera names with consecutive numbers from 0 to 61. Each number is the value
    /// later cast to DmlPresetCameraType, so inserting or reordering a line shifts the meaning of
    /// every later entry.
    /// </summary>
    private static void InitCameraTypes()
    {
        int key = 17;
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 0);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 1);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 2);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 3);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 4);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 5);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 6);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 7);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 8);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 9);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 10);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 11);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 12);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 13);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 14);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 15);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 16);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 17);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 18);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 19);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 20);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 21);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 22);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 23);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 24);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 25);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 26);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 27);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 28);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 29);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 30);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 31);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 32);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 33);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 34);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 35);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 36);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 37);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 38);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 39);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 40);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 41);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 42);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 43);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 44);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 45);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 46);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 47);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 48);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 49);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 50);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 51);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 52);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 53);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 54);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 55);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 56);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 57);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 58);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 59);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 60);
        cameraTypeMap.AddValue(PdfNamedAction.b("", key), 61);
    }

    /// <summary>
    /// Registers 8 direction names numbered 0 to 7. The numbers become DmlLightRigDirection values
    /// through the cast in ConvertLightRigDirection.
    /// </summary>
    private static void InitDirections()
    {
        int key = 0;
        directionMap.AddValue(PdfNamedAction.b("", key), 0);
        directionMap.AddValue(PdfNamedAction.b("", key), 1);
        directionMap.AddValue(PdfNamedAction.b("", key), 2);
        directionMap.AddValue(PdfNamedAction.b("", key), 3);
        directionMap.AddValue(PdfNamedAction.b("", key), 4);
        directionMap.AddValue(PdfNamedAction.b("", key), 5);
        directionMap.AddValue(PdfNamedAction.b("", key), 6);
        directionMap.AddValue(PdfNamedAction.b("", key), 7);
    }

    /// <summary>
    /// Registers 27 rig-type names numbered 0 to 26 for the cast in ConvertLightRigType.
    /// </summary>
    private static void InitRigTypes()
    {
        int key = 1;
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 0);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 1);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 2);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 3);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 4);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 5);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 6);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 7);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 8);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 9);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 10);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 11);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 12);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 13);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 14);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 15);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 16);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 17);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 18);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 19);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 20);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 21);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 22);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 23);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 24);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 25);
        rigTypeMap.AddValue(PdfNamedAction.b("", key), 26);
    }

    /// <summary>
    /// Registers 15 material names numbered 0 to 14 for the cast in ConvertMaterialType.
    /// </summary>
    private static void InitMaterialTypes()
    {
        int key = 1;
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 0);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 1);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 2);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 3);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 4);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 5);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 6);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 7);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 8);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 9);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 10);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 11);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 12);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 13);
        materialTypeMap.AddValue(PdfNamedAction.b("", key), 14);
    }

    /// <summary>
    /// Registers 12 bevel names numbered 0 to 11 for the cast in ConvertBevelType.
    /// </summary>
    private static void InitBevelTypes()
    {
        int key = 12;
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 0);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 1);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 2);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 3);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 4);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 5);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 6);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 7);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 8);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 9);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 10);
        bevelTypeMap.AddValue(PdfNamedAction.b("", key), 11);
    }

    /// <summary>
    /// Lazily creates a ParseContext from the inherited Context() on the first call and returns
    /// that same instance afterwards. A value stored through Context(value) is returned as is.
    /// </summary>
    public ActionDestination Context2()
    {
        if (destination == null)
        {
            destination = new ParseContext(Context());
        }
        return destination;
    }

    /// <summary>
    /// Replaces the cached destination. Passing null makes the next Context2 call build a fresh
    /// ParseContext.
    /// </summary>
    public void Context(ActionDestination value)
    {
        destination = value;
    }
}
