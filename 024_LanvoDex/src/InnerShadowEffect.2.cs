internal partial class InnerShadowEffect : sprᮥ {

    /// <summary>
    /// Without explicit units the effect works in Emu.
    /// </summary>
    internal InnerShadowEffect(RenderTarget target) : this(target, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu) {
    }

    internal InnerShadowEffect(RenderTarget target, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) : base(target, units) {
        // Color starts as ShadowColor(0d) until a caller assigns another value.
        owq = new ShadowColor(0d);
    }

    public override EffectTarget Render(EffectTarget source) {
        Color color;
        int alpha;
        EffectTarget result, blurred, inner, clipped;
        LineBox outline, shadow;
        ShadowShape clip;
        sprῈ blur;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;
        ShapeContext context = new ShapeContext(this, hkb.ᜂ());
        sprᾲ builder = new sprᾲ(context);
        // One outline is produced per shape of the source, and each one yields its own clipped
        // shadow below.
        System.Collections.ArrayList outlines = builder.ᜅ(source);
        Fill shadowOffset = new Fill();
        shadowOffset.ᜀ((float)context.ᜁ(0), (float)context.ᜀ(0));
        // The area covers the source at both its own and its shifted position; e.g. (0,0,100,50)
        // with offset (10,5) becomes (0,0,110,55).
        System.Drawing.RectangleF area = ᜑ().ᜁ((IDrawable)source);
        System.Drawing.RectangleF shifted = shadowOffset.ᜀ(area);
        area = System.Drawing.RectangleF.Union(area, shifted);
        if (hkb.ᜃ().ᜀ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Fine) {
            // In Fine mode the area grows by Distance on every side, so Distance 4 turns
            // (0,0,110,55) into (-4,-4,118,63), leaving room for the blur spread.
            float distance = (float)Distance;
            area = new System.Drawing.RectangleF(area.X - distance, area.Y - distance, area.Width + 2 * distance, area.Height + 2 * distance);
        }
        color = ShadowOptions.ᜀ(hkb.ᜂ(), (sprᰬ)null);
        // Alpha is read before the colour is made fully opaque, so each outline is drawn solid and
        // the transparency is applied once to the combined result at the end.
        alpha = color.ᜁ();
        color = new Color(0xff, color);
        result = new EffectTarget();
        enumerator = outlines.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                outline = (LineBox)enumerator.Current;
                shadow = OffsetOutline(outline, shadowOffset);

                // Adding the area rectangle and filling with Alternate (even-odd) makes the filled
                // region the frame between the rectangle and the outline, which is what the blur
                // then spreads inward.
                clip = ShadowShape.ᜀ(area);
                outline.ᜁ((IDrawable)clip);
                outline.ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                // Mode 0 uses the sprọ shadow routine; any other mode fills the frame with the
                // opaque colour and blurs it with a radius derived from Distance.
                if (hkb.ᜃ().ᜀ() != 0) {
                    outline.ᜀ((IPathSegment)new ColorFill(color));
                    inner = new EffectTarget();
                    inner.ᜁ((IDrawable)outline);
                    blur = new sprῈ(hkb);
                    blur.ᜀ((double)sprὀ.ᜈ((int)Distance));
                    blur.ᜀ(new Color(1, color));
                    blurred = blur.ᜀ(inner);
                } else {
                    blurred = sprọ.ᜀ(outline, Distance, color, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu, true);
                }
                clipped = new EffectTarget();
                // The offset outline is set on the clipped target before the blurred frame is
                // added to it.
                clipped.ᜀ(shadow);
                clipped.ᜁ((IDrawable)blurred);
                result.ᜁ((IDrawable)clipped);
            }
        } finally {
            if ((disposable = enumerator as System.IDisposable) != null)
                disposable.Dispose();
        }
        // A fully opaque colour (0xff) needs no extra transparency pass.
        if (alpha == 0xff)
            return result;
        return sprọ.ᜀ(result, alpha, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu);
    }

    private LineBox OffsetOutline(LineBox source, Fill offset) {
        Fill transform = offset.rup();
        LineBox moved = new LineBox();
        int index = 0;
        ShadowShape shape;
        // Every shape of source, taken through ᜆ(), is transformed by offset.rup() and added to a
        // new LineBox; an outline with no shapes gives an empty LineBox.
        while (index < source.ᜋ()) {
            shape = (ShadowShape)(object)((sprᬺ)source).ᜀ(index).ᜆ();
            shape.ᜀ(transform);
            moved.ᜁ((IDrawable)shape);
            index++;
        }
        return moved;
    }

    public override bool IsEnabled {
        get {
            return true;
        }
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType {
        get {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.InnerShadow;
        }
    }

    internal CssValue ShadowOptions {
        get {
            return owo;
        }
        set {
            owo = value;
        }
    }

    internal double Distance {
        get {
            return owp;
        }
        set {
            owp = value;
        }
    }

    internal ShadowColor Color {
        get {
            return owq;
        }
        set {
            owq = value;
        }
    }

    internal double Angle {
        get {
            return owr;
        }
        set {
            owr = value;
        }
    }
}
