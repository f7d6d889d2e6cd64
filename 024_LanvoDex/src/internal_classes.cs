/// <summary>
/// Holds several small internal helpers for reading and rendering page content. One is a stack of
/// element references searched by index, and another is a stack of graphics states where each
/// pushed state is derived from the state below it. A renderer uses embedded fallback image data
/// when that is enabled and present, and otherwise defers to its base class. A fixed-layout binary
/// header is read field by field and checked with an XOR checksum. A set of shape effects, keyed by
/// effect type, is applied in a fixed order, and the partial results are merged into nested groups.
/// </summary>
internal class ObjectStack
    {
        private readonly System.Collections.Stack items = new System.Collections.Stack();

        public void Push(ElementRef reference) {
            items.Push(reference);
        }

        public ElementRef Find(int index) {
            // The search is destructive: it pops every entry above the match and the match itself.
            // If no entry has the index, the stack ends up empty and null is returned.
            while (items.Count > 0)
            {
                ElementRef reference = (ElementRef)items.Pop();
                if (reference.Index == index)
                {
                    return reference;
                }
            }
            return null;
        }
    }
internal class FallbackRenderer2 : RendererBase
    {
        public FallbackRenderer2(Bounds3 bounds, PageTextState state) : base(bounds, state) {
        }

        public override ShapeGroup2 Render(System.Drawing.SizeF size, LayoutArgs args) {
            // The fallback path is taken only when the options allow it and the reader yields
            // data. A null result falls through to the base rendering.
            if (args.IsFallbackEnabled())
            {
                byte[] imageData = new FallbackImageReader(GetSource()).ReadImageData();
                if (imageData != null)
                {
                    // A new renderer is built from the fallback bytes with the same page state,
                    // and the result is delegated to it.
                    RendererBase renderer = RendererBase.CreateRenderer(imageData, pageState);
                    return renderer.Render(size, args);
                }
            }
            return base.Render(size, args);
        }

        protected override ShapeGroup2 RenderCore(System.Drawing.SizeF size, LayoutArgs args) {
            // The reader is used through its ShapeBuilder view, and the render options from the
            // layout arguments are passed on.
            GeometryReader reader = new GeometryReader(GetSource(), pageState);
            return ((ShapeBuilder)reader).Build(size, args.GetRenderOptions());
        }
    }
internal class FileHeader
    {
        private uint key;
        private short handle;
        private short left;
        private short top;
        private short right;
        private short bottom;
        private short kind;
        private uint reserved;
        private short checksum;

        internal bool IsVisible {
            get {
                // Both width and height must be strictly positive. A header with right equal to
                // left, or bottom above top, is not visible.
                if (right - left > 0)
                {
                    return bottom - top > 0;
                }
                return false;
            }
        }

        internal System.Drawing.RectangleF Bounds {
            get {
                // Width and height are plain differences, so inverted edges give negative sizes
                // here. IsVisible is what rules them out.
                return new System.Drawing.RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top));
            }
        }

        internal int Kind {
            get {
                return kind;
            }
        }

        /// <summary>
        /// Reads 22 bytes in fixed order, little-endian as BinaryReader does. The checksum is
        /// verified only after every field is in.
        /// </summary>
        internal void Read(System.IO.BinaryReader reader) {
            key = reader.ReadUInt32();
            handle = reader.ReadInt16();
            left = reader.ReadInt16();
            top = reader.ReadInt16();
            right = reader.ReadInt16();
            bottom = reader.ReadInt16();
            kind = reader.ReadInt16();
            reserved = reader.ReadUInt32();
            checksum = reader.ReadInt16();
            VerifyChecksum();
        }

        private void VerifyChecksum() {
            // XORs every 16-bit word of the header except the checksum, splitting each 32-bit
            // field into its low and high halves. For example, key 0x00030001 adds 1 and then 3,
            // and 1 ^ 3 = 2.
            short num = 0;
            num ^= (short)(key & 0xFFFF);
            num ^= (short)((key & 0xFFFF0000) >> 16);
            num ^= handle;
            num ^= left;
            num ^= top;
            num ^= right;
            num ^= bottom;
            num ^= kind;
            num ^= (short)(reserved & 0xFFFF);
            num ^= (short)((reserved & 0xFFFF0000) >> 16);
            // A mismatch throws, so Read never returns with a header whose stored checksum
            // disagrees with its fields.
            if (num != checksum)
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("¬«ª¯°±²³¤µ¨«ª·°", 6));
            }
        }
    }
internal class GraphicsStateStack
    {
        private readonly System.Collections.Stack states = new System.Collections.Stack();

        public GraphicsState Current {
            get {
                // An empty stack yields a fresh default state on each call. That state is not
                // stored, so changes to it are lost.
                if (states.Count == 0)
                {
                    return new GraphicsState();
                }
                return (GraphicsState)states.Peek();
            }
        }

        public void Push(Element2 element) {
            // The new state is the current one combined with the element. Nested pushes therefore
            // build on their parents, and the first push builds on a default state.
            GraphicsState state = Current.Combine(element);
            states.Push(state);
        }

        public void Pop() {
            // Popping an empty stack is ignored rather than throwing.
            if (states.Count > 0)
            {
                states.Pop();
            }
        }

        public TransformChain GetBounds(float x, float y) {
            GraphicsState state = Current;
            // Both transforms come from the same current state: the local one for the given point
            // and the world one for the whole state.
            TransformMatrix3 localTransform = state.GetLocalTransform(x, y);
            TransformMatrix3 worldTransform = state.GetWorldTransform();
            return new TransformChain(localTransform, worldTransform);
        }
    }
internal class ShapeEffectSet
    {
        private readonly System.Collections.Hashtable effects = new System.Collections.Hashtable();

        internal void Register(ShapeEffect effect) {
            if (effect != null)
            {
                // Keyed by effect type, so registering a second effect of the same type replaces
                // the first. Null effects are skipped.
                effects[effect.EffectType()] = effect;
            }
        }

        internal ContentGroup ApplyEffects(ContentGroup content, RenderContext context) {
            if (context.GetOptions().GetEffectsRenderingMode() == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.None)
            {
                return content;
            }
            // Effects are applied only if at least one registered effect reports itself active.
            // Once that holds, each registered type is applied whether or not it is active itself.
            if (!HasActiveEffects())
            {
                return content;
            }
            ShapeGroup2 group = new ShapeGroup2();
            // The content is wrapped in a group with a new transform, so the effect chain works on
            // a ShapeGroup2 whatever the content was.
            group.Add((ContentElement)content);
            group.Transform = new TransformMatrix3();
            return ApplyEffectChain(group, context);
        }

        private ContentGroup ApplyEffectChain(ShapeGroup2 shape, RenderContext context) {
            BoundsCalculator2 calculator = new BoundsCalculator2();
            // The bounds before any effect are kept so that glow growth can be measured against
            // them later.
            System.Drawing.RectangleF originalBounds = calculator.GetBounds((ContentElement)shape);

            if (HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.FillOverlay))
            {
                shape = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.FillOverlay).Apply(shape);
            }
            if (HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.InnerShadow))
            {
                ShapeGroup2 innerShadow = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.InnerShadow).Apply(shape);
                // The inner shadow is merged after the shape, and the preset shadow and later
                // effects are computed from that combined group.
                shape = Merge(new ShapeGroup2[] { shape, innerShadow });
            }

            ShapeGroup2 presetShadow = null;
            if (HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.PresetShadow))
            {
                // Preset shadow is taken before soft edges are applied, so it follows the
                // unsoftened outline.
                presetShadow = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.PresetShadow).Apply(shape);
            }
            if (HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.SoftEdges))
            {
                shape = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.SoftEdges).Apply(shape);
            }

            ShapeGroup2 blurred = null;
            if (HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Blur))
            {
                // Blur, glow and outer shadow are all computed from the same soft-edged shape, not
                // from one another.
                blurred = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Blur).Apply(shape);
            }

            ShapeGroup2 glow = null;
            if (HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Glow))
            {
                glow = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Glow).Apply(shape);
            }

            ShapeGroup2 outerShadow = null;
            if (HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.OuterShadow))
            {
                outerShadow = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.OuterShadow).Apply(shape);
            }

            // A blurred result stands in for the body. Otherwise the soft-edged shape is used.
            ShapeGroup2 body = blurred != null ? blurred : shape;
            // Null entries are dropped by Merge. The shadows and glow are added ahead of the body.
            shape = Merge(new ShapeGroup2[] { presetShadow, outerShadow, glow, body });

            if (!HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Reflection))
            {
                return shape;
            }

            // The reflection is taken from the fully merged group, so it includes shadows and
            // glow.
            ShapeGroup2 reflection = GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Reflection).Apply(shape);
            if (glow != null)
            {
                System.Drawing.RectangleF glowBounds = calculator.GetBounds((ContentElement)glow);
                // This moves the reflection up by however much the glow grew the height. For
                // example, original height 100 and glow height 120 give an offset of 20, and the
                // transform gets an appended translate of (0, -20).
                float offset = glowBounds.Height - originalBounds.Height;
                if (TransformMatrix3.AreEqual(reflection.Transform, (TransformMatrix3)null))
                {
                    // A missing transform is replaced first so the translate has something to act
                    // on.
                    reflection.Transform = new TransformMatrix3();
                }
                reflection.Transform.Translate(0f, -offset, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
            return Merge(new ShapeGroup2[] { reflection, shape });
        }

        private static ShapeGroup2 Merge(params ShapeGroup2[] groups) {
            ShapeGroup2 result = new ShapeGroup2();
            // Each non-null group is added in array order. If all of them are null, the result is
            // an empty group.
            for (int i = 0; i < groups.Length; i++)
            {
                if (groups[i] != null)
                {
                    result.Add((ContentElement)groups[i]);
                }
            }
            return result;
        }

        private bool HasEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType type) {
            // This checks only for registration. A Hashtable returns null for an absent key, so an
            // unregistered type reads as false.
            return effects[type] != null;
        }

        private ShapeEffect GetEffect(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType type) {
            return (ShapeEffect)effects[type];
        }

        private bool HasActiveEffects() {
            bool result = false;
            // Every effect is visited with a non-short-circuit OR. An empty set returns false.
            foreach (ShapeEffect effect in effects.Values)
            {
                result |= effect.IsActive();
            }
            return result;
        }

        internal int Count {
            get {
                return effects.Count;
            }
        }
    }
