internal partial class sprᯰ : sprᝂ, System.IDisposable
{
    public bool ᜉ()
    {
        return this.joa;
    }

    public void ᜁ(bool
        value)
    {
        this.joa = value;
    }

    public bool ᜊ()
    {
        return this.jnz;
    }

    public void ᜀ(bool value)
    {
        this.jnz = value;
    }

    public sprᯰ(sprᰠ target) : this(target, sprᴛ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        this.jnw.Push(new spr᪷());
    }

    public sprᯰ(sprᰠ target, hz transform) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, target, transform)
    {
        this.jnv = new System.Collections.Stack();
        this.jnw = new System.Collections.Stack();
        this.job = new System.Collections.Stack();
        this.joc = (sprᜳ)target;
        this.jnw.Push(new spr᪷());
        sprᱰ canvas = new sprᱰ((float)this.__nb90eea43b1018d208bd0d121(), (float)this.__ne22aa5195d3e052c35b9387e());
        canvas.ᜁ(this.ᜆ());
        this.joc.ᜀ().Add(canvas);
        this.__n31947bfb9e0da96472aaac41().ᜀ(new cp(0, 0, 0));
        this.__n31947bfb9e0da96472aaac41().ᜁ(new cp(0, 0, 0));
    }


    public override void ᜁ(sprᶜ group)
    {
        this.jnw.Push(new spr᪷());
        this.PushClipStack();
    }


    /// <summary>
    /// Ends a group begun by ᜁ(sprᶜ), in the reverse order: it restores the clip stack first, then
    /// pops the group and adds it to whatever ᜆ() now returns, which is the enclosing clip group if
    /// one is active, otherwise the parent group.
    /// </summary>
    public override void ᜀ(sprᶜ group)
    {
        this.PopClipStack();
        spr᪷ spr = this.jnw.Pop() as spr᪷;
        this.ᜆ().ᜁ(spr);
    }


    public override void ᜂ(sprᶜ group)
    {
        this.jnw.Push(new spr᪷());
        this.PushClipStack();
    }

    /// <summary>
    /// Unlike ᜀ(sprᶜ), the popped spr᪷ is discarded rather than attached; the group object itself
    /// is handed to the state's ᜀ before the clip stack is restored.
    /// </summary>
    public override void ᜃ(sprᶜ group)
    {
        this.jnw.Pop();
        this.__n31947bfb9e0da96472aaac41().ᜀ(group);
        this.PopClipStack();
    }

    /// <summary>
    /// GDI+ Matrix.Multiply defaults to MatrixOrder.Prepend, so the new matrix applies before the
    /// current one. For example, with current = translate(10,0) and new = scale(2), point (1,0)
    /// goes to (2,0) and then to (12,0). The six result elements are written back into the current
    /// transform.
    /// </summary>
    public override void ᜀ(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        hz current = this.__n31947bfb9e0da96472aaac41().ᜀ();
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ(), current.ᜐ(), current.ᜑ());
        matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        this.__n31947bfb9e0da96472aaac41().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }


    public override sprᰠ ᜈ()
    {
        sprᯰ.Trace("GInit");
        return this.joc;
    }


    public override bool ᜀ()
    {
        return true;
    }

    /// <summary>
    /// Returns the drawing target: the innermost clip group on job if any is active, otherwise the
    /// top group of jnw. Stack.Peek throws InvalidOperationException if both stacks are empty.
    /// </summary>
    public spr᪷ ᜆ()
    {
        if (this.job.Count > 0)
        {
            return this.job.Peek() as spr᪷;
        }
        return this.jnw.Peek() as spr᪷;
    }

    /// <summary>
    /// Only calls Trace, whose body is empty, so neither the stream nor the settings are used.
    /// </summary>
    public override void ᜀ(System.IO.Stream stream, spr᯳ settings)
    {
        sprᯰ.Trace("render");
    }

    internal static System.Drawing.Drawing2D.LineCap ᜁ(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
        // Any value not matched above falls back to Square.
        return System.Drawing.Drawing2D.LineCap.Square;
    }

    /// <summary>
    /// GDI+ DashCap has no square member, so SquareCap maps to Flat here, as does any unmatched
    /// value.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ᜀ(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
        return System.Drawing.Drawing2D.DashCap.Flat;
    }

    internal static System.Drawing.Drawing2D.LineJoin ᜀ(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        return System.Drawing.Drawing2D.LineJoin.Miter;
    }

    protected override void ᜀ(sprᜌ stroke, ff path)
    {
        // When jnu is set and the preceding fill left its shape in jod, the pen is attached to
        // that existing shape instead of adding a second one. jod is then cleared so only one
        // stroke reuses it.
        if (this.jnu && this.jod != null)
        {
            this.jod.ᜀ(stroke.ᜊ() as sprᜊ);
            if (this.jod.ᜀ() != null)
            {
                this.jod.ᜀ().ᜂ((float)base.ᜀ((double)this.__n31947bfb9e0da96472aaac41().ᜈ()));
            }
            this.jod = null;
            return;
        }
        // If the value read back through ᜁ is exactly 0, it is replaced by 1. That value is also
        // the divisor for the dash entries below.
        stroke.ᜀ((float)base.ᜀ((double)this.__n31947bfb9e0da96472aaac41().ᜈ()));
        if (stroke.ᜁ() == 0f)
        {
            stroke.ᜀ(1f);
        }
        sprᜊ pen = stroke.ᜊ() as sprᜊ;
        System.Drawing.Drawing2D.LineCap cap = sprᯰ.ᜁ(this.__n31947bfb9e0da96472aaac41().ᜄ());
        float[] pattern = this.__n31947bfb9e0da96472aaac41().ᜆ();
        // A dash pattern is applied only when it has at least two entries and the second is larger
        // than 0.01 in magnitude; otherwise the pen keeps its default solid style.
        if (pattern != null && pattern.Length > 1 && System.Math.Abs(pattern[1]) > 0.01f)
        {
            pen.ᜁ(1f);
            float[] dashes = new float[pattern.Length];
            System.Array.Copy(pattern, 0, dashes, 0, pattern.Length);
            // Each entry is converted with base.ᜀ and divided by the stroke value, because GDI+
            // dash lengths are multiples of the pen width. For example, [6,3] with width 3 becomes
            // [2,1].
            for (int i = 0; i < dashes.Length; i++)
            {
                dashes[i] = (float)base.ᜀ((double)dashes[i]) / stroke.ᜁ();
            }
            // For non-flat caps the first dash grows by one unit and the first gap shrinks by one.
            // With a round cap, [2,1] becomes [3,0], and the clamp below turns it into [3,1].
            if (cap != System.Drawing.Drawing2D.LineCap.Flat)
            {
                dashes[0] += 1f;
                if (dashes.Length > 1)
                {
                    dashes[1] -= 1f;
                }
            }
            // Keeps every entry at least 1, so no entry is zero or negative after the cap
            // adjustment.
            for (int i = 0; i < dashes.Length; i++)
            {
                if (dashes[i] < 1f)
                {
                    dashes[i] = 1f;
                }
            }
            pen.ᜁ(dashes);
            pen.ᜀ(sprᯰ.ᜀ(this.__n31947bfb9e0da96472aaac41().ᜄ()));
        }
        pen.ᜁ(cap);
        pen.ᜀ(sprᯰ.ᜀ(this.__n31947bfb9e0da96472aaac41().ᜅ()));
        pen.ᜀ(this.__n31947bfb9e0da96472aaac41().ᜇ());
        pen.ᜀ(cap);
        spr᫅ shape = path.ᜊ() as spr᫅;
        shape.ᜀ(stroke.ᜊ() as sprᜊ);
        // The state's stroke alpha is lowered by the chain in ClampStrokeAlpha. Below 1, a
        // gradient brush receives it directly, while a solid brush is rebuilt with alpha
        // (int)(value*255), for example 0.5 gives 127, keeping the other three colour parts.
        float value = this.__n31947bfb9e0da96472aaac41().ᜉ();
        this.ClampStrokeAlpha(ref value);
        if (value != 1f)
        {
            sprᢐ gradient = shape.ᜀ().ᜌ() as sprᢐ;
            if (gradient != null)
            {
                gradient.ᜀ(value);
            }
            else
            {
                sprᩩ solid = shape.ᜀ().ᜌ() as sprᩩ;
                if (solid != null)
                {
                    sprṮ color = solid.ᜀ();
                    solid.ᜀ(sprṮ.ᜀ((int)(value * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }
        this.ᜆ().ᜁ(shape);
    }

    protected override void ᜀ(spr᪅ fill, ff path)
    {
        // A gradient brush always receives the clamped fill alpha, even when it is 1; a solid
        // brush is recoloured only when the alpha is not 1.
        float value = this.__n31947bfb9e0da96472aaac41().ᜊ();
        this.ClampFillAlpha(ref value);
        spr᫅ shape = path.ᜊ() as spr᫅;
        shape.ᜀ(fill.ᜊ() as sprᤙ);
        sprᢐ gradient = shape.ᜈ() as sprᢐ;
        if (gradient != null)
        {
            gradient.ᜀ(value);
        }
        else
        {
            sprᩩ solid = shape.ᜈ() as sprᩩ;
            if (solid != null && value != 1f)
            {
                sprṮ color = solid.ᜀ();
                solid.ᜀ(sprṮ.ᜀ((int)(value * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }
        // Remembers the shape so that the next stroke under jnu attaches its pen to it.
        if (this.jnu)
        {
            this.jod = shape;
        }
        this.ᜆ().ᜁ(shape);
    }

    /// <summary>
    /// Walks from the object returned by fhw through dio while __ndaa8f60f065c43639695d66b is true,
    /// keeping the minimum ᜊ seen. For example, 0.8 with values 0.5 and 0.9 along the chain yields
    /// 0.5.
    /// </summary>
    private void ClampFillAlpha(ref float alpha)
    {
        spr៩ mask = (spr៩)((spr᳸)this.__n31947bfb9e0da96472aaac41()).fhw();
        while (mask.__ndaa8f60f065c43639695d66b())
        {
            mask = (spr៩)mask.dio();
            alpha = System.Math.Min(alpha, ((lf)mask).ᜊ());
        }
    }

    /// <summary>
    /// Same walk as ClampFillAlpha, but it takes the minimum of ᜉ, the value paired with strokes.
    /// </summary>
    private void ClampStrokeAlpha(ref float alpha)
    {
        spr៩ mask = (spr៩)((spr᳸)this.__n31947bfb9e0da96472aaac41()).fhw();
        while (mask.__ndaa8f60f065c43639695d66b())
        {
            mask = (spr៩)mask.dio();
            alpha = System.Math.Min(alpha, ((lf)mask).ᜉ());
        }
    }


    protected override void ᜀ(sprḡ text, out ff path)
    {
        sprᯁ textRun = text as sprᯁ;
        // The result of ᜊ is discarded here; AddTextRuns reads it again.
        textRun.ᜊ();
        this.AddTextRuns(text, out path);
    }


    public override void ᜀ(float x, float y)
    {
        sprᯰ.Trace(string.Format("Compositing with background color at {0} {1} point is not supported", x, y));
    }

    public override void ᜀ(sprᨵ image)
    {
        // The group's bounds are placed at the origin with the image's two size values, and its
        // transform comes from the current state.
        sprឱ bounds = new sprឱ(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)image.ᜆ(), (float)image.ᜅ()), ((sprឱ)image.ᜊ()).ᜉ());
        spr᪷ group = new spr᪷();
        group.ᜀ((rk)this.__n31947bfb9e0da96472aaac41().ᜀ().ᜊ());
        group.ᜁ(bounds);
        this.ᜆ().ᜁ(group);
    }

    public override void ᜀ(sprῄ content)
    {
        // Content is drawn only when joa is set through ᜁ(bool), and it uses the clamped fill
        // alpha.
        if (!this.joa)
        {
            return;
        }
        float num = this.__n31947bfb9e0da96472aaac41().ᜊ();
        this.ClampFillAlpha(ref num);
        content.ᜀ(this.ᜆ(), num, this.__ne22aa5195d3e052c35b9387e());
    }

    protected override void ᜀ(ff path, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode)
    {
        if (path != null)
        {
            // The clip group is added to the current target and pushed on job, so every later draw
            // lands inside it until the clip stack is restored.
            spr᪷ group = new spr᪷();
            this.ᜆ().ᜁ(group);
            this.job.Push(group);
            // The transforms are applied to the path returned by __nf49f21b85715087a7275ff65, not
            // to the argument. The current matrix goes first, then a flip that maps y to height −
            // y, for example y = 100 with height 800 becomes 700.
            path = path.__nf49f21b85715087a7275ff65();
            path.ᜂ(this.__n31947bfb9e0da96472aaac41().ᜀ());
            path.ᜂ(sprᴛ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)this.__ne22aa5195d3e052c35b9387e(), this.__n956e6de7a9f35b6174829277()));
            spr᫅ shape = path.ᜊ() as spr᫅;
            group.ᜀ(shape.ᜆ());
            switch (mode)
            {
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                    group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                    return;
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                    group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                    return;
                // By this point the group is already attached and pushed, so the throw leaves it
                // in place.
                default:
                    throw new System.ArgumentOutOfRangeException("fill mode");
            }
        }
    }

    private void AddTextRuns(sprḡ text, out ff path)
    {
        // path is always returned as null; callers get no path back from text.
        path = null;
        sprᯁ textRun = text as sprᯁ;
        spr᷺ glyphs = textRun.ᜊ() as spr᷺;
        if (glyphs == null)
        {
            return;
        }
        // With jnz set, each glyph's entry is emitted only once the next glyph arrives and the
        // accumulated offset is positive. The offset is the glyph's own ᜂ().ᜁ plus ᜃ, and ᜄ as
        // well for code 32. For example, with A(ᜁ=5, ᜃ=1) and B(ᜁ=6, ᜃ=2), A gets 6 and B gets 8.
        if (this.jnz)
        {
            sprᶃ.ᜂ builder = new sprᶃ.ᜂ();
            double offset = 0.0;
            sprᾨ previous = null;
            foreach (sprᾨ glyph in text.ᜀ().ᜐ())
            {
                // If a glyph's ᜁ is 0, offset stays 0, so the previous glyph is not emitted and
                // its value carries into the next one.
                if (offset > 0.0)
                {
                    if (previous.ᜅ() == 32)
                    {
                        offset += previous.ᜄ() + previous.ᜃ();
                    }
                    else
                    {
                        offset += previous.ᜃ();
                    }
                    builder.ᜀ(null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    offset = 0.0;
                }
                offset += glyph.ᜂ().ᜁ;
                previous = glyph;
            }
            if (previous != null)
            {
                // For a trailing code-32 glyph only ᜄ is added, without ᜃ, unlike inside the loop.
                if (previous.ᜅ() == 32)
                {
                    offset += previous.ᜄ();
                }
                else
                {
                    offset += previous.ᜃ();
                }
                builder.ᜀ(null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                offset = 0.0;
            }
            glyphs.ᜀ(builder.ᜃ());
        }
        this.ᜆ().ᜁ(glyphs);
    }

    public override void Dispose()
    {
        sprᯰ.Trace("Dispose");
    }


    /// <summary>
    /// Casting to sprᝂ still dispatches to the override above, so both Dispose paths behave the
    /// same.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        ((sprᝂ)this).Dispose();
    }

    /// <summary>
    /// Saves the active clip stack on jnv and starts an empty one, so ᜆ() falls back to the top of
    /// jnw inside a new group.
    /// </summary>
    private void PushClipStack()
    {
        this.jnv.Push(this.job);
        this.job = new System.Collections.Stack();
    }

    private void PopClipStack()
    {
        // The break makes this pop at most once; when jnv is empty, job is left unchanged.
        while (this.jnv.Count > 0)
        {
            this.job = (this.jnv.Pop() as System.Collections.Stack);
            break;
        }
    }

    /// <summary>
    /// Restores the clip stack saved by ᜁ() or PushClipStack, but only when the state returned by
    /// __n31947bfb9e0da96472aaac41 is not null.
    /// </summary>
    public override void ᜂ()
    {
        base.ᜟ();
        if (this.__n31947bfb9e0da96472aaac41() != null)
        {
            this.PopClipStack();
        }
    }

    private static void Trace(string message)
    {
    }

    public override void ᜁ()
    {
        base.__n7e6de8310002e8a3b1672ab1();
        this.jnv.Push(this.job);
        // Stack.Clone is shallow, so clip groups active before the save stay active. Clips pushed
        // after it disappear when ᜂ() restores the saved stack.
        this.job = (this.job.Clone() as System.Collections.Stack);
    }
}
