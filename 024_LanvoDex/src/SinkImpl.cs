/// <summary>
/// Reads shape-effect elements from an ActionSource and turns each into an effect object added to a
/// ShapeEffectCollection. WriteAction loops over the children of the current element and passes
/// each one to CreateAction. CreateAction stores the source with SetReader, then picks one Read
/// method per effect kind from the element's local name, using a lookup table built on first use.
/// The Read methods take attribute values from the stored reader, and the shadow and glow readers
/// then return to the owning element to read a color through the action table. The action table and
/// the fill-reading provider are created on first use unless a setter supplies them first, and
/// unknown elements or attributes are skipped instead of raising an error.
/// </summary>
internal class SinkImpl : ActionBase4, SinkWriter {
    /// <summary>
    /// Null until GetFallbackAction creates a DefaultStyleProvider or SetFallbackAction assigns
    /// one. ReadFillOverlay uses it to parse every recognised fill child.
    /// </summary>
    private MetricsProvider fallbackAction;
    /// <summary>
    /// Null until GetActionTable creates an ActionReader3 or SetActionTable assigns one. The glow
    /// and shadow readers use it to read their color once their attributes are done.
    /// </summary>
    private ActionTable actionTable;

    /// <summary>
    /// The context goes to the base class. Every effect and every collaborator created on demand is
    /// then built with GetContext().
    /// </summary>
    public SinkImpl(DocumentContext A_0) : base(A_0) { }

    /// <summary>
    /// The parent's local name is read once, before the loop, and passed to each TryReadElement
    /// call, which decides when the loop ends. CreateAction returns null for an element it does not
    /// recognise, after skipping it, so such elements never reach Register and the loop goes on
    /// with the next sibling.
    /// </summary>
    public void WriteAction(ShapeEffectCollection A_0, ActionSource A_1) {
        string attr = A_1.GetLocalName();
        while (A_1.TryReadElement(attr)) {
            PdfAction2 shape = CreateAction(A_1);
            if (shape != null) {
                A_0.Register(shape);
            }
        }
    }

    /// <summary>
    /// Returns a new effect for the element the source is on, or null when the name is null or not
    /// in the table. SetReader runs first because every Read helper reaches the source only through
    /// GetReader.
    /// </summary>
    public PdfAction2 CreateAction(ActionSource A_0) {
        string candidate;
        int value;
        // This must come before any GetReader call in the helpers below; otherwise they would read
        // from whatever source was stored before.
        SetReader(A_0);
        if ((candidate = A_0.GetLocalName()) != null) {
            // The table is built on the first call and kept in KeywordTable, so later calls reuse
            // it. Dictionary.Add throws on a repeated key, so the eight keys must be distinct.
            // They map to 0 through 7, the order the switch below expects.
            if (KeywordTable.EffectElementKeys == null) {
                var dict = new System.Collections.Generic.Dictionary<string, int>(8);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 0);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 1);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 2);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 3);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 4);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 5);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 6);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), 7);
                KeywordTable.EffectElementKeys = dict;
            }
            // The name becomes an index, and the switch sends it to one reader. For example, a
            // name stored with 4 returns the result of ReadOuterShadow, and a name stored with 7
            // returns the result of ReadSoftEdge.
            if (KeywordTable.EffectElementKeys.TryGetValue(candidate, out value)) {
                switch (value) {
                case 0:
                    return ReadBlur();
                case 1:
                    return ReadFillOverlay();
                case 2:
                    return ReadGlow();
                case 3:
                    return ReadInnerShadow();
                case 4:
                    return ReadOuterShadow();
                case 5:
                    return ReadPresetShadow();
                case 6:
                    return ReadReflection();
                case 7:
                    return ReadSoftEdge();
                }
            }
        }
        // Reached when the name is null or not in the table. Skipping the element keeps the reader
        // lined up, so the caller's next TryReadElement starts at the following sibling.
        SkipUnknownElement();
        return null;
    }

    /// <summary>
    /// Reads two attributes straight from the current element, with no attribute walk, so no return
    /// to the owning element is needed.
    /// </summary>
    private ShadowBuilder ReadBlur() {
        var shapes = new ShadowBuilder(GetContext());
        // The double is cast to int before EmuToPoints, so the fraction is cut off: 12700.9
        // becomes 12700 before the conversion. If the attribute is absent, the default 0.0 passes
        // through as 0.
        shapes.SetBlurRadius(UnitConverter.EmuToPoints((int)GetReader().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8), 0.0)));
        // The default of true applies when the attribute is not present.
        shapes.SetEnabled(GetReader().GetAttributeBool(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8), true));
        return shapes;
    }

    /// <summary>
    /// Sets the blend mode from one attribute, then walks the child elements and turns each
    /// recognised fill child into a fill through the fallback provider. Each match calls SetFill
    /// again, so with several fill children the later calls come after the earlier ones.
    /// </summary>
    private FillOverlayEffect ReadFillOverlay() {
        var shape = new FillOverlayEffect(GetContext());
        // The empty default goes to ParseBlendMode, which returns Overlay whenever none of its
        // listed names match.
        shape.SetBlendMode(ParseBlendMode(GetReader().GetAttribute(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), "")));
        while (GetReader().TryReadElement(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10))) {
            string child = GetReader().GetLocalName();
            if (child != null) {
                // The table is built once and shared through KeywordTable. Its six keys map to 0
                // through 5, and all six lead to the same fill read below.
                if (KeywordTable.FillOverlayChildKeys == null) {
                    var dict = new System.Collections.Generic.Dictionary<string, int>(6);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), 0);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), 1);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), 2);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), 3);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), 4);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), 5);
                    KeywordTable.FillOverlayChildKeys = dict;
                }
                if (KeywordTable.FillOverlayChildKeys.TryGetValue(child, out var value)) {
                    switch (value) {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        // The whole reader is handed over, so ReadFill parses the child element in
                        // place and leaves the reader wherever its own parsing ends.
                        shape.SetFill(GetFallbackAction().ReadFill(GetReader()));
                        // The continue jumps past SkipUnknownElement, so a child that was just
                        // read is not skipped as well.
                        continue;
                    }
                }
            }
            // Reached for a null name or a name not in the table. The unknown child is skipped so
            // the loop can go on to the next sibling.
            SkipUnknownElement();
        }
        return shape;
    }

    /// <summary>
    /// Reads the radius attribute with a default of 0.0 and then the glow color. The color reader
    /// is called only after the reader is back on the owning element.
    /// </summary>
    private GlowEffect ReadGlow() {
        var shape = new GlowEffect(GetContext());
        shape.GlowRadius(GetReader().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4), 0.0));
        GetReader().MoveToOwnerElement();
        shape.GlowColor(GetActionTable().ReadColor(GetReader()));
        return shape;
    }

/// <summary>
/// Walks every attribute of the element. The first comparison that matches sets a property on the
/// inner shadow, and anything else is skipped. After the walk, the color is read from the element
/// and applied through Style.
/// </summary>
private PdfAction2 ReadInnerShadow() {
    var shape = new InnerShadowEffect(GetContext());
    while (GetReader().MoveToNextAttribute()) {
        string child = GetReader().GetLocalName();
        if (child == LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)) {
            shape.BlurRadius(GetReader().GetValueAsDouble());
            continue;
        }
        if (child == LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)) {
            shape.Angle(GetReader().GetValueAsDouble());
            continue;
        }
        if (child == LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)) {
            shape.Offset(new Angle(GetReader().GetValueAsDouble()));
            continue;
        }
        SkipUnknownAttribute();
    }
    // After the attribute walk, the reader is left on the last attribute. Moving back to the
    // owning element lets ReadColor start from the shadow element itself.
    GetReader().MoveToOwnerElement();
    shape.Style(GetActionTable().ReadColor(GetReader()));
    return shape;
}

    /// <summary>
    /// Walks every attribute and sends each known name through a table to one of nine setters.
    /// Angles are wrapped in Angle, scales in ScaleValue, the alignment string is parsed by
    /// ParseRectangleAlignment, and rotation is read as a bool. After the walk, the reader returns
    /// to the element and the color is read.
    /// </summary>
    private OuterShadowEffect ReadOuterShadow() {
        var shape = new OuterShadowEffect(GetContext());
        while (GetReader().MoveToNextAttribute()) {
            string child = GetReader().GetLocalName();
            if (child != null) {
                // Built on first use and stored in KeywordTable. Its nine keys map to 0 through 8
                // in the order of the switch cases.
                if (KeywordTable.OuterShadowAttributeKeys == null) {
                    var dict = new System.Collections.Generic.Dictionary<string, int>(9);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 0);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 1);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 2);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 3);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 4);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 5);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 6);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 7);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13), 8);
                    KeywordTable.OuterShadowAttributeKeys = dict;
                }
                if (KeywordTable.OuterShadowAttributeKeys.TryGetValue(child, out var value)) {
                    switch (value) {
                    case 0:
                        // Each case ends with continue, which goes straight to the next attribute
                        // and passes over the SkipUnknownAttribute call at the bottom of the loop.
                        shape.BlurRadius(GetReader().GetValueAsDouble());
                        continue;
                    case 1:
                        shape.Distance(GetReader().GetValueAsDouble());
                        continue;
                    case 2:
                        shape.Direction(new Angle(GetReader().GetValueAsDouble()));
                        continue;
                    case 3:
                        shape.ScaleX(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 4:
                        shape.ScaleY(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 5:
                        shape.SkewX(new Angle(GetReader().GetValueAsDouble()));
                        continue;
                    case 6:
                        shape.SkewY(new Angle(GetReader().GetValueAsDouble()));
                        continue;
                    case 7:
                        // An alignment string the parser does not recognise gives TopLeft, so a
                        // bad value still produces an alignment and raises no error.
                        shape.Alignment(ParseRectangleAlignment(GetReader().GetValue()));
                        continue;
                    case 8:
                        shape.RotateWithShape(GetReader().GetValueAsBool());
                        continue;
                    }
                }
            }
            // Reached for a null name or an unmatched one. The attribute is skipped and the walk
            // goes on.
            SkipUnknownAttribute();
        }
        // Leaves the attribute walk so that ReadColor reads the color from the outer shadow
        // element.
        GetReader().MoveToOwnerElement();
        shape.Color(GetActionTable().ReadColor(GetReader()));
        return shape;
    }

    /// <summary>
    /// Reads up to three attributes, a radius, a direction and a preset name, in any order. The
    /// first comparison that matches decides which setter runs. After the walk, the color is read
    /// from the element as in the other shadow readers.
    /// </summary>
    private PresetShadowEffect ReadPresetShadow() {
        var shape = new PresetShadowEffect(GetContext());
        string attr;
        while (GetReader().MoveToNextAttribute()) {
            attr = GetReader().GetLocalName();
            if (attr == LanvoDex.Actions.PdfNamedAction.DecodeString("", 8)) {
                shape.BlurRadius(GetReader().GetValueAsDouble());
                continue;
            }
            if (attr == LanvoDex.Actions.PdfNamedAction.DecodeString("", 8)) {
                shape.Direction(new Angle(GetReader().GetValueAsDouble()));
                continue;
            }
            if (attr == LanvoDex.Actions.PdfNamedAction.DecodeString("", 8)) {
                // The preset string goes through ParsePresetShadow. A missing or unknown preset
                // name becomes TopLeftDropShadow.
                shape.Preset(ParsePresetShadow(GetReader().GetValue()));
                continue;
            }
            SkipUnknownAttribute();
        }
        GetReader().MoveToOwnerElement();
        shape.Color(GetActionTable().ReadColor(GetReader()));
        return shape;
    }

    /// <summary>
    /// Sends each attribute through a fourteen-entry table to setters for blur, positions, alpha
    /// range, distance, scale, skew, offset, alignment and rotation. Unlike the shadow readers, it
    /// reads no color afterwards.
    /// </summary>
    private PdfAction2 ReadReflection() {
        var shape = new ReflectionShapeEffect(GetContext());
        while (GetReader().MoveToNextAttribute()) {
            string child = GetReader().GetLocalName();
            if (child != null) {
                // Built on first use and stored in KeywordTable. Its fourteen keys map to 0
                // through 13, matching the switch below.
                if (KeywordTable.ReflectionAttributeKeys == null) {
                    var dict = new System.Collections.Generic.Dictionary<string, int>(14);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 0);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 1);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 2);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 3);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 4);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 5);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 6);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 7);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 8);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 9);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 10);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 11);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 12);
                    dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 13);
                    KeywordTable.ReflectionAttributeKeys = dict;
                }
                if (KeywordTable.ReflectionAttributeKeys.TryGetValue(child, out var value)) {
                    switch (value) {
                    case 0:
                        shape.BlurRadius(GetReader().GetValueAsDouble());
                        continue;
                    case 1:
                        shape.StartPosition(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 2:
                        shape.EndPosition(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 3:
                        shape.StartAlpha(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 4:
                        shape.EndAlpha(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 5:
                        shape.Distance(GetReader().GetValueAsDouble());
                        continue;
                    case 6:
                        shape.Scale(new Angle(GetReader().GetValueAsDouble()));
                        continue;
                    case 7:
                        shape.Padding(new Angle(GetReader().GetValueAsDouble()));
                        continue;
                    case 8:
                        shape.ScaleX(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 9:
                        shape.ScaleY(new ScaleValue(GetReader().GetValueAsDouble()));
                        continue;
                    case 10:
                        shape.Skew(new Angle(GetReader().GetValueAsDouble()));
                        continue;
                    case 11:
                        shape.Offset(new Angle(GetReader().GetValueAsDouble()));
                        continue;
                    case 12:
                        shape.Alignment(ParseRectangleAlignment(GetReader().GetValue()));
                        continue;
                    case 13:
                        shape.RotateWithShape(GetReader().GetValueAsBool());
                        continue;
                    }
                }
            }
            SkipUnknownAttribute();
        }
        // The reader still returns to the owning element, even though no color follows, so the
        // caller resumes from the element and not from one of its attributes.
        GetReader().MoveToOwnerElement();
        return shape;
    }

    /// <summary>
    /// Takes a single radius attribute, with a default of 0.0. Unlike ReadBlur, the value is stored
    /// as read, with no integer cast and no unit conversion.
    /// </summary>
    private SoftEdgeEffect ReadSoftEdge() {
        var shape = new SoftEdgeEffect(GetContext());
        shape.Radius(GetReader().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), 0.0));
        return shape;
    }

/// <summary>
/// Maps an alignment string to one of nine rectangle positions, ordered row by row from top to
/// bottom. For example, a key stored with 4 returns Center, and one stored with 8 returns
/// BottomRight.
/// </summary>
private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment ParseRectangleAlignment(string A_0) {
    string candidate;
    int value;
    if ((candidate = A_0) != null) {
        // The nine-key table is built once and kept in KeywordTable for all later calls.
        if (KeywordTable.RectangleAlignmentKeys == null) {
            var dict = new System.Collections.Generic.Dictionary<string, int>(9);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 0);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 1);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 2);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 3);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 4);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 5);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 6);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 7);
            dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19), 8);
            KeywordTable.RectangleAlignmentKeys = dict;
        }
        if (KeywordTable.RectangleAlignmentKeys.TryGetValue(candidate, out value)) {
            switch (value) {
            case 0:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
            case 1:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Top;
            case 2:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopRight;
            case 3:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Left;
            case 4:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Center;
            case 5:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Right;
            case 6:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomLeft;
            case 7:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom;
            case 8:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight;
            }
        }
    }
        // A null or unrecognised string gives TopLeft, the same result as index 0, so the caller
        // cannot tell a missing value from an explicit top-left.
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
    }

    /// <summary>
    /// Maps a preset name to one of twenty preset shadows through a table. For example, a key
    /// stored with 8 returns OuterBoxShadow3D.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow ParsePresetShadow(string A_0) {
        string candidate;
        int value;
        if ((candidate = A_0) != null) {
            // Built on first use and stored in KeywordTable. Its twenty keys map to 0 through 19
            // in the order of the switch cases.
            if (KeywordTable.PresetShadowKeys == null) {
                var dict = new System.Collections.Generic.Dictionary<string, int>(20);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 0);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 1);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 2);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 3);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 4);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 5);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 6);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 7);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 8);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 9);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 10);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 11);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 12);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 13);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 14);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 15);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 16);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 17);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 18);
                dict.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), 19);
                KeywordTable.PresetShadowKeys = dict;
            }
            if (KeywordTable.PresetShadowKeys.TryGetValue(candidate, out value)) {
                switch (value) {
                case 0:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDropShadow;
                case 1:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftLargeDropShadow;
                case 2:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackLeftLongPerspectiveShadow;
                case 3:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackRightLongPerspectiveShadow;
                case 4:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDoubleDropShadow;
                case 5:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BottomRightSmallDropShadow;
                case 6:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontLeftLongPerspectiveShadow;
                case 7:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontRightLongPerspectiveShadow;
                case 8:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.OuterBoxShadow3D;
                case 9:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.InnerBoxShadow3D;
                case 10:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackCenterPerspectiveShadow;
                case 11:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopRightDropShadow;
                case 12:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontBottomShadow;
                case 13:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackLeftPerspectiveShadow;
                case 14:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BackRightPerspectiveShadow;
                case 15:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BottomLeftDropShadow;
                case 16:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.BottomRightDropShadow;
                case 17:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontLeftPerspectiveShadow;
                case 18:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.FrontRightPerspectiveShadow;
                case 19:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftSmallDropShadow;
                }
            }
        }
        // A null or unrecognised name gives TopLeftDropShadow, which is also the result for index
        // 0.
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDropShadow;
    }

    /// <summary>
    /// Compares the string against five names in turn, with no table. The first match wins, so the
    /// order of the checks decides the result if two names were ever equal.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode ParseBlendMode(string A_0) {
        string candidate;
        if ((candidate = A_0) != null) {
            if (candidate == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Darken;
            }
            else if (candidate == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Lighten;
            }
            else if (candidate == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Multiply;
            }
            else if (candidate == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Overlay;
            }
            else if (candidate == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Screen;
            }
        }
        // A null or unmatched string gives Overlay, the same value as the fourth match.
        // ReadFillOverlay therefore always receives a valid blend mode.
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Overlay;
    }

    /// <summary>
    /// Creates an ActionReader3 on the first call and returns that same object on every later call.
    /// If SetActionTable ran before the first call, its table is returned instead and no default is
    /// built.
    /// </summary>
    public ActionTable GetActionTable() {
        if (actionTable == null) {
            actionTable = new ActionReader3(GetContext());
        }
        return actionTable;
    }

    /// <summary>
    /// Replaces the table used by later color reads. Assigning null makes the next GetActionTable
    /// call build a new default.
    /// </summary>
    public void SetActionTable(ActionTable A_0) {
        actionTable = A_0;
    }

    /// <summary>
    /// Creates a DefaultStyleProvider on the first call and keeps it for later calls, unless
    /// SetFallbackAction already supplied a provider.
    /// </summary>
    public MetricsProvider GetFallbackAction() {
        if (fallbackAction == null) {
            fallbackAction = new DefaultStyleProvider(GetContext());
        }
        return fallbackAction;
    }

    /// <summary>
    /// Replaces the provider used for later fill reads. After null, the next GetFallbackAction call
    /// creates a new default.
    /// </summary>
    public void SetFallbackAction(MetricsProvider A_0) {
        fallbackAction = A_0;
    }
}
