/*
 * Reads drawing-effect XML elements and turns each into an effect node object. The element-level
 * entry point looks up the current element's local name in a name-to-index table that is built on
 * first use. It dispatches to one of eight private readers, or calls oyu and returns null when the
 * name is not recognised. Most readers create their node from oyr(), fill it from attributes or
 * nested content, and read through oyq() rather than a reader parameter. Soft-edge, fill, gradient
 * and effect-container readers finish by handing the element to the shape factory, while the
 * container reader recurses through the effect factory for its child elements.
 */
using NamedAction = LanvoDex.Actions.PdfNamedAction;

/// <summary>
/// Holds two collaborators that are created on first access unless a setter has supplied them. Its
/// state is limited to those two fields plus whatever the base class keeps for oyq() and oyr().
/// </summary>
internal class DmlEffectReader : ActionBase2, ITransformer {
    /// <summary>
    /// Resolver used by ReadContainer to read each recognised child element. It stays null until
    /// EffectFactory() creates one or SetEffectFactory assigns one.
    /// </summary>
    private IResolver effectFactory;
    /// <summary>
    /// Converter that reads nested content for the soft-edge, fill, gradient and effect-container
    /// readers. It stays null until ShapeFactory() creates one or SetShapeFactory assigns one.
    /// </summary>
    private IConverter shapeFactory;
    public DmlEffectReader(ActionContext context) : base(context) {
    }
    /// <summary>
    /// Captures the current element's local name once, then repeatedly calls ReadToElement with
    /// that same name. Each element reached is read by the single-element overload, and the loop
    /// ends when ReadToElement returns false.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(ElementWriter3 writer, XmlReaderBase reader) {
        DmlEffect effect = default;
        string name = reader.CurrentLocalName();
        while (reader.ReadToElement(name)) {
            // A null result means the element's name was missing or unknown. It is dropped here,
            // so the writer only receives recognised effects through oql.
            effect = __n5feceb66ffc86f38d952786c(reader);
            if (effect != null) writer.oql(effect);
        }
    }
    /// <summary>
    /// Reads one effect from the current element. oys(reader) runs before dispatch; none of the
    /// private readers take reader as an argument, and they go through oyq() and oyr() instead.
    /// </summary>
    public DmlEffect __n5feceb66ffc86f38d952786c(XmlReaderBase reader) {
        string name = default;
        int index = default;
        oys(reader);
        // A null local name skips the lookup entirely and ends at oyu with a null result.
        if ((name = reader.CurrentLocalName()) != null) {
            // The static table is created only when it is still null, then reused on every later
            // call. Its eight entries map names to indexes 0 through 7, and each index selects
            // exactly one reader in the switch below.
            if (LookupTables.StringIndexTableAvfo == null) LookupTables.StringIndexTableAvfo = new System.Collections.Generic.Dictionary<string, int>(8) { { NamedAction.b("", 5), 0 }, { NamedAction.b("", 5), 1 }, { NamedAction.b("", 5), 2 }, { NamedAction.b("", 5), 3 }, { NamedAction.b("", 5), 4 }, { NamedAction.b("", 5), 5 }, { NamedAction.b("", 5), 6 }, { NamedAction.b("", 5), 7 } };
            // A name that is not in the table falls out of the if and reaches the same
            // oyu-and-null path as a null name.
            if (LookupTables.StringIndexTableAvfo.TryGetValue(name, out index)) {
                switch (index) {
                case 0:
                    return ReadBlur();
                case 1:
                    return ReadContainer();
                case 2:
                    return ReadSoftEdge();
                case 3:
                    return ReadFill();
                case 4:
                    return ReadGradient();
                case 5:
                    return ReadEffectContainer();
                case 6:
                    return ReadShadow();
                case 7:
                    return ReadReflection();
                }
            }
        }
        // Every input that does not return from the switch ends here. Since the table only stores
        // indexes 0 to 7, the switch itself never falls through.
        oyu();
        return null;
    }
    /// <summary>
    /// Builds the node from oyr() and reads two attributes, each with its own default for when it
    /// is absent.
    /// </summary>
    private BlurEffect ReadBlur() {
        BlurEffect blur;
        blur = new BlurEffect(oyr());
        // The attribute's double is truncated toward zero by the int cast before
        // UnitConverter.alxr sees it. For example, 2.9 becomes 2 and -2.9 becomes -2, while a
        // missing attribute passes 0.
        blur.SetOpacity(UnitConverter.alxr((int)oyq().GetAttributeDoubleOrDefault(NamedAction.b("", 3), 0d)));
        // A missing attribute leaves the effect enabled, because the default passed is true.
        blur.SetEnabled(oyq().GetAttributeBoolOrDefault(NamedAction.b("", 3), true));
        return blur;
    }
    /// <summary>
    /// Reads a container: first its blend-mode attribute, then each child element found by
    /// ReadToElement. Children whose names are in the six-entry table are read recursively, and any
    /// other child goes to oyu before the loop advances.
    /// </summary>
    private DmlContainerNode ReadContainer() {
        string name = default;
        int index = default;
        DmlContainerNode container;
        container = new DmlContainerNode(oyr());
        // The attribute defaults to an empty string. Whatever text matches none of
        // ParseBlendMode's five names ends up as Overlay.
        container.__n4523540f1504cd17100c4835(ParseBlendMode(oyq().GetAttributeOrDefault(NamedAction.b("", 17), "")));
        while (oyq().ReadToElement(NamedAction.b("", 17))) {
            if ((name = oyq().CurrentLocalName()) != null) {
                // Like the other tables, this one is built once and shared through LookupTables.
                // Its six entries only decide whether a child is read; no entry changes how that
                // child is read.
                if (LookupTables.StringIndexTableAvfp == null) LookupTables.StringIndexTableAvfp = new System.Collections.Generic.Dictionary<string, int>(6) { { NamedAction.b("", 17), 0 }, { NamedAction.b("", 17), 1 }, { NamedAction.b("", 17), 2 }, { NamedAction.b("", 17), 3 }, { NamedAction.b("", 17), 4 }, { NamedAction.b("", 17), 5 } };
                if (LookupTables.StringIndexTableAvfp.TryGetValue(name, out index)) {
                    switch (index) {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        // All six indexes share this branch. The child goes through the effect
                        // factory, which may itself be this reader type, so nested containers are
                        // handled by recursion. The continue skips the oyu call below.
                        container.__n4523540f1504cd17100c4835(EffectFactory().__n5feceb66ffc86f38d952786c(oyq()));
                        continue;
                    }
                }
            }
            oyu();
        }
        return container;
    }
    /// <summary>
    /// Reads one double attribute, with 0 when it is absent, then passes the element to the shape
    /// factory.
    /// </summary>
    private DmlSoftEdgeNode ReadSoftEdge() {
        DmlSoftEdgeNode softEdge;
        softEdge = new DmlSoftEdgeNode(oyr());
        softEdge.__n4523540f1504cd17100c4835(oyq().GetAttributeDoubleOrDefault(NamedAction.b("", 3), 0d));
        // Puts the reader back on the element after the attribute read, so the shape factory
        // starts from the element itself.
        oyq().MoveToElement();
        softEdge.__n4523540f1504cd17100c4835(ShapeFactory().__n5feceb66ffc86f38d952786c(oyq()));
        return softEdge;
    }
    /// <summary>
    /// Walks the element's attribute-level siblings with MoveToNextSibling and compares each name
    /// in order, so the first match wins. A null name and any unmatched name both go to oyw before
    /// the walk continues.
    /// </summary>
    private DmlEffect ReadFill() {
        string name = default;
        DmlFillNode fill;
        fill = new DmlFillNode(oyr());
        while (oyq().MoveToNextSibling()) {
            name = oyq().CurrentLocalName();
            if (name == null) {
                oyw();
            } else if (name == NamedAction.b("", 8)) {
                // The first matching name sets a plain double through the first setter; the next
                // two branches use a second setter and a RotationAngle wrapper.
                fill.__n4523540f1504cd17100c4835(oyq().CurrentDouble());
            } else if (name == NamedAction.b("", 8)) {
                fill.__n4ec9599fc203d176a301536c(oyq().CurrentDouble());
            } else if (name == NamedAction.b("", 8)) {
                fill.__n4523540f1504cd17100c4835(new RotationAngle(oyq().CurrentDouble()));
            } else {
                oyw();
            }
        }
        // After the walk, the reader is moved back to the element so the shape factory reads from
        // there.
        oyq().MoveToElement();
        fill.__n4523540f1504cd17100c4835(ShapeFactory().__n5feceb66ffc86f38d952786c(oyq()));
        return fill;
    }
    /// <summary>
    /// Reads gradient settings from the attribute-level siblings through a nine-entry table. Each
    /// recognised name sets exactly one property and continues, and anything else, including a null
    /// name, reaches oyw.
    /// </summary>
    private DmlGradientNode ReadGradient() {
        string name = default;
        int index = default;
        DmlGradientNode gradient;
        gradient = new DmlGradientNode(oyr());
        while (oyq().MoveToNextSibling()) {
            if ((name = oyq().CurrentLocalName()) != null) {
                // Indexes 0 to 8 select the cases below. The overload called depends on the
                // wrapper built: a raw double, RotationAngle, FixedPointValue, an alignment enum,
                // or a bool.
                if (LookupTables.StringIndexTableAvfq == null) LookupTables.StringIndexTableAvfq = new System.Collections.Generic.Dictionary<string, int>(9) { { NamedAction.b("", 12), 0 }, { NamedAction.b("", 12), 1 }, { NamedAction.b("", 12), 2 }, { NamedAction.b("", 12), 3 }, { NamedAction.b("", 12), 4 }, { NamedAction.b("", 12), 5 }, { NamedAction.b("", 12), 6 }, { NamedAction.b("", 12), 7 }, { NamedAction.b("", 12), 8 } };
                if (LookupTables.StringIndexTableAvfq.TryGetValue(name, out index)) {
                    switch (index) {
                    case 0:
                        gradient.__n4523540f1504cd17100c4835(oyq().CurrentDouble());
                        continue;
                    case 1:
                        gradient.ury(oyq().CurrentDouble());
                        continue;
                    case 2:
                        gradient.ury(new RotationAngle(oyq().CurrentDouble()));
                        continue;
                    case 3:
                        // As a trace, a name mapped to index 3 reads its double, wraps it in
                        // FixedPointValue, and passes it to ury. Index 1 passes the raw double to
                        // ury instead.
                        gradient.ury(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 4:
                        gradient.__n4523540f1504cd17100c4835(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 5:
                        gradient.__n9400f1b21cb527d7fa3d3eab(new RotationAngle(oyq().CurrentDouble()));
                        continue;
                    case 6:
                        gradient.__n4523540f1504cd17100c4835(new RotationAngle(oyq().CurrentDouble()));
                        continue;
                    case 7:
                        // The raw text goes to ParseRectangleAlignment. A null value or unknown
                        // text becomes TopLeft rather than failing.
                        gradient.__n4523540f1504cd17100c4835(ParseRectangleAlignment(oyq().CurrentValue()));
                        continue;
                    case 8:
                        gradient.__n4523540f1504cd17100c4835(oyq().CurrentBool());
                        continue;
                    }
                }
            }
            // Only names that matched no case reach this call, because every case ends with
            // continue.
            oyw();
        }
        // Returns to the element before the shape factory reads the nested content.
        oyq().MoveToElement();
        gradient.__n4523540f1504cd17100c4835(ShapeFactory().__n5feceb66ffc86f38d952786c(oyq()));
        return gradient;
    }
    /// <summary>
    /// Follows the same sibling walk as ReadFill with three ordered name checks. The third check
    /// parses a preset-shadow name, where unknown text becomes TopLeftDropShadow.
    /// </summary>
    private DmlEffectContainer ReadEffectContainer() {
        string name = default;
        DmlEffectContainer container;
        container = new DmlEffectContainer(oyr());
        while (oyq().MoveToNextSibling()) {
            name = oyq().CurrentLocalName();
            if (name == null) {
                oyw();
            } else if (name == NamedAction.b("", 16)) {
                container.__n4523540f1504cd17100c4835(oyq().CurrentDouble());
            } else if (name == NamedAction.b("", 16)) {
                container.__n4523540f1504cd17100c4835(new RotationAngle(oyq().CurrentDouble()));
            } else if (name == NamedAction.b("", 16)) {
                container.__n4523540f1504cd17100c4835(ParsePresetShadow(oyq().CurrentValue()));
            } else {
                oyw();
            }
        }
        oyq().MoveToElement();
        container.__n4523540f1504cd17100c4835(ShapeFactory().__n5feceb66ffc86f38d952786c(oyq()));
        return container;
    }
    /// <summary>
    /// Reads shadow settings through a fourteen-entry table, with one setter call per recognised
    /// name and oyw for everything else. It ends with MoveToElement but passes nothing to the shape
    /// factory, unlike the soft-edge, fill, gradient and effect-container readers.
    /// </summary>
    private DmlEffect ReadShadow() {
        string name = default;
        int index = default;
        DmlShadowNode shadow;
        shadow = new DmlShadowNode(oyr());
        while (oyq().MoveToNextSibling()) {
            if ((name = oyq().CurrentLocalName()) != null) {
                // Indexes 0 to 13 map to the cases below. Several setters such as aott, aoty and
                // __n9400f1b21cb527d7fa3d3eab are called with different wrapper types, so the
                // wrapper chosen in each case decides which overload runs.
                if (LookupTables.StringIndexTableAvfr == null) LookupTables.StringIndexTableAvfr = new System.Collections.Generic.Dictionary<string, int>(14) { { NamedAction.b("", 18), 0 }, { NamedAction.b("", 18), 1 }, { NamedAction.b("", 18), 2 }, { NamedAction.b("", 18), 3 }, { NamedAction.b("", 18), 4 }, { NamedAction.b("", 18), 5 }, { NamedAction.b("", 18), 6 }, { NamedAction.b("", 18), 7 }, { NamedAction.b("", 18), 8 }, { NamedAction.b("", 18), 9 }, { NamedAction.b("", 18), 10 }, { NamedAction.b("", 18), 11 }, { NamedAction.b("", 18), 12 }, { NamedAction.b("", 18), 13 } };
                if (LookupTables.StringIndexTableAvfr.TryGetValue(name, out index)) {
                    switch (index) {
                    case 0:
                        shadow.__n4523540f1504cd17100c4835(oyq().CurrentDouble());
                        continue;
                    case 1:
                        shadow.aoty(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 2:
                        shadow.__n4523540f1504cd17100c4835(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 3:
                        shadow.aouc(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 4:
                        shadow.aotw(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 5:
                        shadow.aott(oyq().CurrentDouble());
                        continue;
                    case 6:
                        shadow.__n9400f1b21cb527d7fa3d3eab(new RotationAngle(oyq().CurrentDouble()));
                        continue;
                    case 7:
                        shadow.aott(new RotationAngle(oyq().CurrentDouble()));
                        continue;
                    case 8:
                        shadow.aott(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 9:
                        shadow.__n9400f1b21cb527d7fa3d3eab(new FixedPointValue(oyq().CurrentDouble()));
                        continue;
                    case 10:
                        shadow.aoty(new RotationAngle(oyq().CurrentDouble()));
                        continue;
                    case 11:
                        shadow.__n4523540f1504cd17100c4835(new RotationAngle(oyq().CurrentDouble()));
                        continue;
                    case 12:
                        shadow.__n4523540f1504cd17100c4835(ParseRectangleAlignment(oyq().CurrentValue()));
                        continue;
                    case 13:
                        shadow.__n4523540f1504cd17100c4835(oyq().CurrentBool());
                        continue;
                    }
                }
            }
            // Reached only when the name was null or not in the table.
            oyw();
        }
        oyq().MoveToElement();
        return shadow;
    }
    /// <summary>
    /// Reads one double attribute, with 0 when it is absent, and returns without moving the reader
    /// back or reading nested content.
    /// </summary>
    private DmlReflectionNode ReadReflection() {
        DmlReflectionNode reflection;
        reflection = new DmlReflectionNode(oyr());
        reflection.__n4523540f1504cd17100c4835(oyq().GetAttributeDoubleOrDefault(NamedAction.b("", 5), 0d));
        return reflection;
    }
    /// <summary>
    /// Maps alignment text to one of nine enum values through a table built once. A null value,
    /// unknown text and index 0 all give TopLeft. The default branch only guards against indexes
    /// outside 0 to 8, which the table never stores.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment ParseRectangleAlignment(string value) {
        int index = default;
        if (value == null) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
        if (LookupTables.StringIndexTableAvfs == null) LookupTables.StringIndexTableAvfs = new System.Collections.Generic.Dictionary<string, int>(9) { { NamedAction.b("", 2), 0 }, { NamedAction.b("", 2), 1 }, { NamedAction.b("", 2), 2 }, { NamedAction.b("", 2), 3 }, { NamedAction.b("", 2), 4 }, { NamedAction.b("", 2), 5 }, { NamedAction.b("", 2), 6 }, { NamedAction.b("", 2), 7 }, { NamedAction.b("", 2), 8 } };
        if (!LookupTables.StringIndexTableAvfs.TryGetValue(value, out index)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
        switch (index) {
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
        default:
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
        }
    }
    /// <summary>
    /// Maps preset-shadow text to one of twenty enum values through a table built once. A null
    /// value, unknown text and index 0 all give TopLeftDropShadow, and the default branch covers
    /// indexes the table never holds.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow ParsePresetShadow(string value) {
        int index = default;
        if (value == null) return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDropShadow;
        if (LookupTables.StringIndexTableAvft == null) LookupTables.StringIndexTableAvft = new System.Collections.Generic.Dictionary<string, int>(20) { { NamedAction.b("", 11), 0 }, { NamedAction.b("", 11), 1 }, { NamedAction.b("", 11), 2 }, { NamedAction.b("", 11), 3 }, { NamedAction.b("", 11), 4 }, { NamedAction.b("", 11), 5 }, { NamedAction.b("", 11), 6 }, { NamedAction.b("", 11), 7 }, { NamedAction.b("", 11), 8 }, { NamedAction.b("", 11), 9 }, { NamedAction.b("", 11), 10 }, { NamedAction.b("", 11), 11 }, { NamedAction.b("", 11), 12 }, { NamedAction.b("", 11), 13 }, { NamedAction.b("", 11), 14 }, { NamedAction.b("", 11), 15 }, { NamedAction.b("", 11), 16 }, { NamedAction.b("", 11), 17 }, { NamedAction.b("", 11), 18 }, { NamedAction.b("", 11), 19 } };
        if (!LookupTables.StringIndexTableAvft.TryGetValue(value, out index)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDropShadow;
        switch (index) {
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
        default:
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow.TopLeftDropShadow;
        }
    }
    /// <summary>
    /// Compares the text against five names in order and returns on the first match. A null value
    /// or a value that matches none of them gives Overlay, which is the same result as the fourth
    /// check.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode ParseBlendMode(string value) {
        if (value != null) {
            if (value == NamedAction.b("", 2)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Darken;
            if (value == NamedAction.b("", 2)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Lighten;
            if (value == NamedAction.b("", 2)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Multiply;
            if (value == NamedAction.b("", 2)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Overlay;
            if (value == NamedAction.b("", 2)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Screen;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode.Overlay;
    }
    /// <summary>
    /// Creates an ActionTreeBuilder from oyr() on first call and returns that same instance
    /// afterward. A converter set earlier through SetShapeFactory is returned instead.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IConverter ShapeFactory() {
        if (shapeFactory == null) shapeFactory = new ActionTreeBuilder(oyr());
        return shapeFactory;
    }
    /// <summary>
    /// Replaces the shape converter for all later reads. Passing null makes the next ShapeFactory()
    /// call build a new ActionTreeBuilder.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetShapeFactory(IConverter value) {
        shapeFactory = value;
    }
    /// <summary>
    /// Creates an EffectFactory from oyr() on first call and reuses it for every child that
    /// ReadContainer reads. A resolver set earlier through SetEffectFactory takes its place.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IResolver EffectFactory() {
        if (effectFactory == null) effectFactory = new EffectFactory(oyr());
        return effectFactory;
    }
    /// <summary>
    /// Replaces the child-effect resolver for later container reads. Passing null makes the next
    /// EffectFactory() call create a fresh one.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEffectFactory(IResolver value) {
        effectFactory = value;
    }
}
