/// <summary>
/// Reads 3D scene and shape-effect settings from the current element into ActionData and
/// AnnotationAction objects, turning attribute strings into enum values through static
/// string-to-integer tables. Each public reader calls Begin with the context and then walks
/// attributes and/or child elements through Reader(), choosing a branch by local name and sending
/// unrecognised names to HandleUnknownAttribute or HandleUnknownElement. Private helpers read
/// nested pieces such as styles, bevels, rotations and sizes from the attributes of whichever
/// element the reader is on. The five EnumMap tables are filled once, in the static constructor,
/// before any parse helper can run. Context supplies a lazily created converter for some child
/// nodes.
/// </summary>
internal class ScenePropertyReader : ActionParserBase, IObjectReader {
	/// <summary>
	/// Backing store for Context; it stays null until Context is first read or assigned.
	/// </summary>
	private IConverter converter;
	public ScenePropertyReader(IComponentProvider provider) : base(provider) {
	}
	/// <summary>
	/// Begin must run before any Reader() call so that the reader is positioned by the given
	/// context; with no child elements the result is a fresh, unfilled ActionData.
	/// </summary>
	public ActionData ReadActionData(ActionContext context) {
		string b;
		Begin(context);
		ActionData a = new ActionData();
		// Each pass handles one child element, and the loop ends when ReadChild returns false.
		while (Reader().ReadChild("")) {
			if ((b = Reader().LocalName()) == "OuterShdw") {
				// The TextStyle is built from this child's own children and then handed to
				// ActionData.
				a.Style(ReadTextStyle());
			} else if (b == "softEdge") {
				// The ReadProperties overload is picked from the static type that a.Lighting()
				// returns, and values are applied to that returned target rather than to a new
				// object.
				this.ReadProperties(a.Lighting());
			} else if (b == "InnerShdw") {
				// The same element name handled here in the other overload goes through the
				// SettingsTarget variant because a.Style() returns a different target type.
				this.ReadProperties(a.Style());
			} else if (b == "") {
				SkipElement();
			} else {
				// Names not matched above are passed to the base class handler instead of being
				// silently ignored.
				HandleUnknownElement();
			}
		}

		return a;
	}
	/// <summary>
	/// Reads in two phases, attributes first and then children. Several attributes and children
	/// feed the same setter, so the values that reach the object depend on document order.
	/// </summary>
	public AnnotationAction ReadAnnotationAction(ActionContext context) {
		string b;
		string c;
		Begin(context);
		AnnotationAction a = new AnnotationAction();
		while (Reader().MoveToNextAttribute()) {
			if ((b = Reader().LocalName()) == "lightRig") {
				a.SetSecondary(Reader().ValueAsDouble());
			} else if (b == "extrusionH") {
				a.SetDepth(Reader().ValueAsDouble());
			} else if (b == "camera") {
				a.SetPrimary(Reader().ValueAsDouble());
			} else if (b == "prstMaterial") {
				// Material names not in the Materials table become WarmMatte instead of failing.
				a.SetSecondary(ParseMaterial(Reader().Value(), Provider()));
			} else {
				HandleUnknownAttribute();
			}
		}

		// Puts the reader back on the owning element after the attribute walk, so that the child
		// loop below starts from the element and not from the last attribute.
		Reader().MoveToElement();
		while (Reader().ReadChild("scene3d")) {
			if ((c = Reader().LocalName()) == "bevelB") {
				// ReadBevel reads only the attributes of this child, so its contents are not
				// descended into here.
				a.SetSecondary(ReadBevel());
			} else if (c == "bevelT") {
				a.SetPrimary(ReadBevel());
			} else if (c == "contourW") {
				// Reading Context here creates the default converter on first use if none was
				// assigned.
				a.SetPrimary(Context.ReadNode(Reader()));
			} else if (c == "extrusionClr") {
				a.SetSecondary(Context.ReadNode(Reader()));
			} else if (c == "flatTx") {
				SkipElement();
			} else {
				HandleUnknownElement();
			}
		}

		return a;
	}
	/// <summary>
	/// Fills a lighting target from the current element. For example, algn="tr" looks up 2 in
	/// LightDirections and is cast to that direction enum, while an unlisted value gives Top. An
	/// unlisted rotWithShape value gives Balanced.
	/// </summary>
	private void ReadProperties(LightingTarget target) {
		string a;
		string b;
		while (Reader().MoveToNextAttribute()) {
			if ((a = Reader().LocalName()) == "algn") {
				target.Apply(ParseLightDirection(Reader().Value(), Provider()));
			} else if (a == "rotWithShape") {
				target.Apply(ParseLightRigType(Reader().Value(), Provider()));
			} else {
				HandleUnknownAttribute();
			}
		}

		// Returns to the element before reading its children, as in ReadAnnotationAction.
		Reader().MoveToElement();
		while (Reader().ReadChild("blurRad")) {
			if ((b = Reader().LocalName()) == "dir") {
				target.Apply(ReadRotation());
			} else {
				HandleUnknownElement();
			}
		}
	}
	/// <summary>
	/// Fills a settings target. The g attribute is applied as a plain NumberValue and r is wrapped
	/// in ScaledValue, so the two numbers reach Apply as different types. An unlisted camera name
	/// in b gives OrthographicFront.
	/// </summary>
	private void ReadProperties(SettingsTarget target) {
		string a;
		string b;
		while (Reader().MoveToNextAttribute()) {
			if ((a = Reader().LocalName()) == "g") {
				target.Apply(new NumberValue(Reader().ValueAsDouble()));
			} else if (a == "b") {
				target.Apply(ParseCameraType(Reader().Value(), Provider()));
			} else if (a == "r") {
				target.Apply(new ScaledValue(Reader().ValueAsDouble()));
			} else {
				HandleUnknownAttribute();
			}
		}

		Reader().MoveToElement();
		while (Reader().ReadChild("srgbClr")) {
			if ((b = Reader().LocalName()) == "prstClr") {
				target.Apply(ReadRotation());
			} else {
				HandleUnknownElement();
			}
		}
	}
	/// <summary>
	/// Builds a new TextStyle whose three size slots are set from matching children. A slot with no
	/// matching child is never set, and softEdge children are skipped.
	/// </summary>
	private TextStyle ReadTextStyle() {
		string b;
		TextStyle a = new TextStyle();
		while (Reader().ReadChild("effect")) {
			if ((b = Reader().LocalName()) == "innerShdw") {
				a.SetPrimarySize(ReadSize());
			} else if (b == "glow") {
				a.SetSecondarySize(ReadScale());
			} else if (b == "outerShdw") {
				a.SetTertiarySize(ReadScale());
			} else if (b == "softEdge") {
				SkipElement();
			} else {
				HandleUnknownElement();
			}
		}

		return a;
	}
	/// <summary>
	/// Reads three attributes of the current element, passing 0 or an empty string as the fallback
	/// value. A preset name that is not in BevelPresets gives Circle.
	/// </summary>
	private ShapeBevel ReadBevel() {
		ShapeBevel a = new ShapeBevel();
		a.SetHeight(Reader().GetAttribute("w", 0d));
		a.SetWidth(Reader().GetAttribute("h", 0d));
		a.SetBevelPreset(ParseBevelPreset(Reader().GetAttribute("prst", ""), Provider()));
		return a;
	}
	/// <summary>
	/// Each angle is wrapped in a NumberValue before it is stored.
	/// </summary>
	private Rotation3D ReadRotation() {
		Rotation3D a = new Rotation3D();
		a.SetAngleX(new NumberValue(Reader().GetAttribute("rad", 0d)));
		a.SetAngleY(new NumberValue(Reader().GetAttribute("rad", 0d)));
		a.SetAngleZ(new NumberValue(Reader().GetAttribute("rad", 0d)));
		return a;
	}
	private Size3D ReadSize() {
		Size3D a = default(Size3D);
		a.SetX(Reader().GetAttribute("dist", 0d));
		a.SetY(Reader().GetAttribute("dist", 0d));
		a.SetZ(Reader().GetAttribute("dist", 0d));
		return a;
	}
	private Size3D ReadScale() {
		Size3D a = default(Size3D);
		a.SetX(Reader().GetAttribute("dist", 0d));
		a.SetY(Reader().GetAttribute("dist", 0d));
		a.SetZ(Reader().GetAttribute("dist", 0d));
		return a;
	}
	/// <summary>
	/// Looks the name up in CameraTypes and casts the integer straight to the enum. This works only
	/// while the table numbers match the enum's underlying values; for example, "isometricTopUp"
	/// gives 19. Undefined lookups fall back to OrthographicFront.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType ParseCameraType(string value, IComponentProvider provider) {
		int a = CameraTypes.Lookup(value);
		if (EnumMap.IsUndefined(a)) {
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType.OrthographicFront;
		}
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetCameraType)a;
	}
	/// <summary>
	/// Same lookup-and-cast pattern using LightRigTypes, with Balanced as the fallback.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType ParseLightRigType(string value, IComponentProvider provider) {
		int a = LightRigTypes.Lookup(value);
		if (EnumMap.IsUndefined(a)) {
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType.Balanced;
		}
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType)a;
	}
	/// <summary>
	/// Same pattern using LightDirections, with Top as the fallback.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection ParseLightDirection(string value, IComponentProvider provider) {
		int a = LightDirections.Lookup(value);
		if (EnumMap.IsUndefined(a)) {
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection.Top;
		}
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection)a;
	}
	/// <summary>
	/// Same pattern using Materials, with WarmMatte as the fallback.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType ParseMaterial(string value, IComponentProvider provider) {
		int a = Materials.Lookup(value);
		if (EnumMap.IsUndefined(a)) {
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType.WarmMatte;
		}
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType)a;
	}
	/// <summary>
	/// Same pattern using BevelPresets, with Circle as the fallback.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType ParseBevelPreset(string value, IComponentProvider provider) {
		int a = BevelPresets.Lookup(value);
		if (EnumMap.IsUndefined(a)) {
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType.Circle;
		}
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType)a;
	}
	/// <summary>
	/// These name tables are shared by all instances and are written only during static
	/// construction.
	/// </summary>
	private static readonly EnumMap CameraTypes;
	private static readonly EnumMap LightDirections;
	private static readonly EnumMap LightRigTypes;
	private static readonly EnumMap Materials;
	private static readonly EnumMap BevelPresets;
	/// <summary>
	/// All five maps must exist before the Init methods run, because each Init method adds entries
	/// into an already constructed map.
	/// </summary>
	static ScenePropertyReader() {
		CameraTypes = new EnumMap();
		LightDirections = new EnumMap();
		LightRigTypes = new EnumMap();
		Materials = new EnumMap();
		BevelPresets = new EnumMap();
		InitCameraTypes();
		InitLightDirections();
		InitLightRigTypes();
		InitMaterials();
		InitBevelPresets();
	}
	/// <summary>
	/// Adds 62 camera names numbered 0 to 61 in the order listed; inserting or reordering entries
	/// changes which enum value each name is cast to.
	/// </summary>
	private static void InitCameraTypes() {
		CameraTypes.Add("legacyObliqueTopLeft", 0);
		CameraTypes.Add("legacyObliqueTop", 1);
		CameraTypes.Add("legacyObliqueTopRight", 2);
		CameraTypes.Add("legacyObliqueLeft", 3);
		CameraTypes.Add("legacyObliqueFront", 4);
		CameraTypes.Add("legacyObliqueRight", 5);
		CameraTypes.Add("legacyObliqueBottomLeft", 6);
		CameraTypes.Add("legacyObliqueBottom", 7);
		CameraTypes.Add("legacyObliqueBottomRight", 8);
		CameraTypes.Add("legacyPerspectiveTopLeft", 9);
		CameraTypes.Add("legacyPerspectiveTop", 10);
		CameraTypes.Add("legacyPerspectiveTopRight", 11);
		CameraTypes.Add("legacyPerspectiveLeft", 12);
		CameraTypes.Add("legacyPerspectiveFront", 13);
		CameraTypes.Add("legacyPerspectiveRight", 14);
		CameraTypes.Add("legacyPerspectiveBottomLeft", 15);
		CameraTypes.Add("legacyPerspectiveBottom", 16);
		CameraTypes.Add("legacyPerspectiveBottomRight", 17);
		CameraTypes.Add("orthographicFront", 18);
		CameraTypes.Add("isometricTopUp", 19);
		CameraTypes.Add("isometricTopDown", 20);
		CameraTypes.Add("isometricBottomUp", 21);
		CameraTypes.Add("isometricBottomDown", 22);
		CameraTypes.Add("isometricLeftUp", 23);
		CameraTypes.Add("isometricLeftDown", 24);
		CameraTypes.Add("isometricRightUp", 25);
		CameraTypes.Add("isometricRightDown", 26);
		CameraTypes.Add("isometricOffAxis1Left", 27);
		CameraTypes.Add("isometricOffAxis1Right", 28);
		CameraTypes.Add("isometricOffAxis1Top", 29);
		CameraTypes.Add("isometricOffAxis2Left", 30);
		CameraTypes.Add("isometricOffAxis2Right", 31);
		CameraTypes.Add("isometricOffAxis2Top", 32);
		CameraTypes.Add("isometricOffAxis3Left", 33);
		CameraTypes.Add("isometricOffAxis3Right", 34);
		CameraTypes.Add("isometricOffAxis3Bottom", 35);
		CameraTypes.Add("isometricOffAxis4Left", 36);
		CameraTypes.Add("isometricOffAxis4Right", 37);
		CameraTypes.Add("isometricOffAxis4Bottom", 38);
		CameraTypes.Add("obliqueTopLeft", 39);
		CameraTypes.Add("obliqueTop", 40);
		CameraTypes.Add("obliqueTopRight", 41);
		CameraTypes.Add("obliqueLeft", 42);
		CameraTypes.Add("obliqueRight", 43);
		CameraTypes.Add("obliqueBottomLeft", 44);
		CameraTypes.Add("obliqueBottom", 45);
		CameraTypes.Add("obliqueBottomRight", 46);
		CameraTypes.Add("perspectiveFront", 47);
		CameraTypes.Add("perspectiveLeft", 48);
		CameraTypes.Add("perspectiveRight", 49);
		CameraTypes.Add("perspectiveAbove", 50);
		CameraTypes.Add("perspectiveBelow", 51);
		CameraTypes.Add("perspectiveAboveLeftFacing", 52);
		CameraTypes.Add("perspectiveAboveRightFacing", 53);
		CameraTypes.Add("perspectiveContrastingLeftFacing", 54);
		CameraTypes.Add("perspectiveContrastingRightFacing", 55);
		CameraTypes.Add("perspectiveHeroicLeftFacing", 56);
		CameraTypes.Add("perspectiveHeroicRightFacing", 57);
		CameraTypes.Add("perspectiveHeroicExtremeLeftFacing", 58);
		CameraTypes.Add("perspectiveHeroicExtremeRightFacing", 59);
		CameraTypes.Add("perspectiveRelaxed", 60);
		CameraTypes.Add("perspectiveRelaxedModerately", 61);
	}
	/// <summary>
	/// Adds eight direction codes numbered 0 to 7 in the order listed.
	/// </summary>
	private static void InitLightDirections() {
		LightDirections.Add("tl", 0);
		LightDirections.Add("t", 1);
		LightDirections.Add("tr", 2);
		LightDirections.Add("l", 3);
		LightDirections.Add("r", 4);
		LightDirections.Add("bl", 5);
		LightDirections.Add("b", 6);
		LightDirections.Add("br", 7);
	}
	/// <summary>
	/// Adds 27 light rig names numbered 0 to 26 in the order listed.
	/// </summary>
	private static void InitLightRigTypes() {
		LightRigTypes.Add("legacyFlat1", 0);
		LightRigTypes.Add("legacyFlat2", 1);
		LightRigTypes.Add("legacyFlat3", 2);
		LightRigTypes.Add("legacyFlat4", 3);
		LightRigTypes.Add("legacyNormal1", 4);
		LightRigTypes.Add("legacyNormal2", 5);
		LightRigTypes.Add("legacyNormal3", 6);
		LightRigTypes.Add("legacyNormal4", 7);
		LightRigTypes.Add("legacyHarsh1", 8);
		LightRigTypes.Add("legacyHarsh2", 9);
		LightRigTypes.Add("legacyHarsh3", 10);
		LightRigTypes.Add("legacyHarsh4", 11);
		LightRigTypes.Add("threePt", 12);
		LightRigTypes.Add("balanced", 13);
		LightRigTypes.Add("soft", 14);
		LightRigTypes.Add("harsh", 15);
		LightRigTypes.Add("flood", 16);
		LightRigTypes.Add("contrasting", 17);
		LightRigTypes.Add("morning", 18);
		LightRigTypes.Add("sunrise", 19);
		LightRigTypes.Add("sunset", 20);
		LightRigTypes.Add("chilly", 21);
		LightRigTypes.Add("freezing", 22);
		LightRigTypes.Add("flat", 23);
		LightRigTypes.Add("twoPt", 24);
		LightRigTypes.Add("glow", 25);
		LightRigTypes.Add("brightRoom", 26);
	}
	/// <summary>
	/// Adds 15 material names numbered 0 to 14 in the order listed.
	/// </summary>
	private static void InitMaterials() {
		Materials.Add("legacyMatte", 0);
		Materials.Add("legacyPlastic", 1);
		Materials.Add("legacyMetal", 2);
		Materials.Add("legacyWireframe", 3);
		Materials.Add("matte", 4);
		Materials.Add("plastic", 5);
		Materials.Add("metal", 6);
		Materials.Add("warmMatte", 7);
		Materials.Add("translucentPowder", 8);
		Materials.Add("powder", 9);
		Materials.Add("dkEdge", 10);
		Materials.Add("softEdge", 11);
		Materials.Add("clear", 12);
		Materials.Add("flat", 13);
		Materials.Add("softmetal", 14);
	}
	/// <summary>
	/// Adds 12 bevel preset names numbered 0 to 11 in the order listed.
	/// </summary>
	private static void InitBevelPresets() {
		BevelPresets.Add("relaxedInset", 0);
		BevelPresets.Add("circle", 1);
		BevelPresets.Add("slope", 2);
		BevelPresets.Add("cross", 3);
		BevelPresets.Add("angle", 4);
		BevelPresets.Add("softRound", 5);
		BevelPresets.Add("convex", 6);
		BevelPresets.Add("coolSlant", 7);
		BevelPresets.Add("divot", 8);
		BevelPresets.Add("riblet", 9);
		BevelPresets.Add("hardEdge", 10);
		BevelPresets.Add("artDeco", 11);
	}
	/// <summary>
	/// The getter creates an ActionReader2 from Provider() the first time it finds no converter.
	/// Assigning null makes the next read build a fresh one, and assigning a converter replaces the
	/// default for later child reads.
	/// </summary>
	public IConverter Context {
		get {
			if (converter == null) {
				converter = new ActionReader2(Provider());
			}
			return converter;
		}
		set {
			converter = value;
		}
	}
}
