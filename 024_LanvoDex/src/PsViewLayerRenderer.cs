/*
 * Turns drawing calls from the base renderer into a tree of nested spr᪶ groups under a root sprᱰ,
 * which the constructor adds to a collection of the target page. groupStack holds the open groups
 * and clipStack holds the clip groups opened inside the current clip scope; ᜆ() picks the
 * innermost of these, and drawn output is added there. Group, clip-scope and state calls push and
 * pop savedClipStacks in pairs, so each open must be matched by its close in reverse order. Fill
 * and stroke alpha are capped by walking a chain of nodes from __n956e6de7a9f35b6174829277().
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class PsViewLayerRenderer : nq, IDisposable
{
    /// <summary>
    /// Clip stacks set aside by PushClipScope and ᜁ(); PopClipScope restores the most recent one.
    /// </summary>
    private Stack savedClipStacks;
    /// <summary>
    /// Open groups; ᜆ() falls back to the top of this stack, so it must never be empty while
    /// drawing.
    /// </summary>
    private Stack groupStack;
    /// <summary>
    /// Clip groups pushed by the clip method; while any exist, the top one receives drawing instead
    /// of the current group.
    /// </summary>
    private Stack clipStack;
    private sprᜱ target;
    private bool textAsPathEnabled = true;
    /// <summary>
    /// When false, the shading method returns without drawing anything.
    /// </summary>
    private bool shadingEnabled = true;
    /// <summary>
    /// When true, the fill method records its element in pendingFill, and the next stroke puts its
    /// pen on that element instead of adding a new one, then clears pendingFill.
    /// </summary>
    private bool mergeStrokeWithFill;
    private spr᫄ pendingFill;

    [System.Runtime.CompilerServices.SpecialName]
    public bool ᜈ()
    {
        return this.shadingEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ᜁ(bool value)
    {
        this.shadingEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool ᜋ()
    {
        return this.textAsPathEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ᜀ(bool value)
    {
        this.textAsPathEnabled = value;
    }

    public PsViewLayerRenderer(sprᰡ page)
        : this(page, sprᴟ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        this.groupStack.Push(new spr᪶());
    }

    public PsViewLayerRenderer(sprᰡ page, ii transform)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, page, transform)
    {
        // The stacks are created before anything is pushed, and the first group exists before ᜆ()
        // is read for the root.
        this.savedClipStacks = new Stack();
        this.groupStack = new Stack();
        this.clipStack = new Stack();
        this.target = (sprᜱ)page;
        this.groupStack.Push(new spr᪶());
        // The root is sized from the two dimensions, cast to float; the second one is also used as
        // the height in the vertical flip applied to clips.
        sprᱰ root = new sprᱰ((float)this.__nf49f21b85715087a7275ff65(), (float)this.__n72e339a6c48df2d7f70e5ceb());
        root.ᜁ(this.ᜆ());
        this.target.ᜀ().Add(root);
        this.__n956e6de7a9f35b6174829277().ᜀ(new cx(0, 0, 0));
        this.__n956e6de7a9f35b6174829277().ᜁ(new cx(0, 0, 0));
    }

    /// <summary>
    /// Pairs with ᜀ(sprᶡ): a new group plus an empty clip scope, so clips set outside the group do
    /// not capture its content.
    /// </summary>
    public override void ᜁ(sprᶡ group)
    {
        this.groupStack.Push(new spr᪶());
        this.PushClipScope();
    }

    public override void ᜀ(sprᶡ group)
    {
        // The clip scope is popped before the group so that ᜆ() resolves against the enclosing
        // scope when the finished group is added to its parent.
        this.PopClipScope();
        spr᪶ item = this.groupStack.Pop() as spr᪶;
        this.ᜆ().ᜁ(item);
    }

    public override void ᜂ(sprᶡ group)
    {
        this.groupStack.Push(new spr᪶());
        this.PushClipScope();
    }

    /// <summary>
    /// Unlike ᜀ(sprᶡ), the popped group is discarded rather than added, and the sprᶡ is handed to
    /// the state object before the clip scope is closed.
    /// </summary>
    public override void ᜃ(sprᶡ group)
    {
        this.groupStack.Pop();
        this.__n956e6de7a9f35b6174829277().ᜀ(group);
        this.PopClipScope();
    }

    /// <summary>
    /// Multiply uses MatrixOrder.Prepend by default, so the result is given × current and the given
    /// matrix applies first; e.g. current translate (10,0) and given scale 2 send (1,0) to (2,0),
    /// then to (12,0). The six elements are written back into the current transform.
    /// </summary>
    public override void ᜀ(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        ii current = this.__n956e6de7a9f35b6174829277().ᜀ();
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ(), current.ᜐ(), current.ᜑ());
        matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        this.__n956e6de7a9f35b6174829277().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override sprᰡ ᜊ()
    {
        Trace(PdfNamedAction.b("جᰘᰛᰎДᰒᰛ敞Кᰐᰝᰐᰝ壪Кᰐᰜᰖ", 15));
        return this.target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool ᜀ()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public spr᪶ ᜆ()
    {
        if (this.clipStack.Count > 0)
        {
            return this.clipStack.Peek() as spr᪶;
        }
        return this.groupStack.Peek() as spr᪶;
    }

    public override void ᜀ(Stream stream, spr᯲ options)
    {
        Trace(PdfNamedAction.b("جᰘᰛᰎДᰒᰛ敞Kᰐᰜːᰗᰖᰚḕᰒᰘᰚ", 2));
    }

    internal static System.Drawing.Drawing2D.LineCap ᜁ(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        // Butt maps to Flat, Round to Round, and Square or any other value to Square.
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                {
                    return System.Drawing.Drawing2D.LineCap.Flat;
                }
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                {
                    return System.Drawing.Drawing2D.LineCap.Round;
                }
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                {
                    return System.Drawing.Drawing2D.LineCap.Square;
                }
        }

        return System.Drawing.Drawing2D.LineCap.Square;
    }

    internal static System.Drawing.Drawing2D.DashCap ᜀ(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        // Only Round maps to DashCap.Round; Butt, Square and any other value give Flat.
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                {
                    return System.Drawing.Drawing2D.DashCap.Flat;
                }
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                {
                    return System.Drawing.Drawing2D.DashCap.Round;
                }
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                {
                    return System.Drawing.Drawing2D.DashCap.Flat;
                }
        }

        return System.Drawing.Drawing2D.DashCap.Flat;
    }

    internal static System.Drawing.Drawing2D.LineJoin ᜀ(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
    {
        // Any join other than the three listed falls back to Miter.
        switch (lineJoin)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                {
                    return System.Drawing.Drawing2D.LineJoin.Miter;
                }
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                {
                    return System.Drawing.Drawing2D.LineJoin.Round;
                }
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                {
                    return System.Drawing.Drawing2D.LineJoin.Bevel;
                }
        }

        return System.Drawing.Drawing2D.LineJoin.Miter;
    }

    protected override void ᜀ(sprᜋ path, fq shape)
    {
        // In merge mode the stroke only adds its pen and width to the element recorded by the last
        // fill, so no second element is added for the same path.
        if (this.mergeStrokeWithFill && this.pendingFill != null)
        {
            this.pendingFill.ᜀ(path.ᜊ() as sprᜉ);
            if (this.pendingFill.ᜀ() != null)
            {
                this.pendingFill.ᜀ().ᜂ((float)base.ᜀ((double)this.__n956e6de7a9f35b6174829277().ᜈ()));
            }
            this.pendingFill = null;
            return;
        }

        // The width from the state is scaled through base.ᜀ; if the value read back is zero it is
        // forced to 1, which also keeps the later division of dash lengths by it from producing
        // infinities.
        path.ᜀ((float)base.ᜀ((double)this.__n956e6de7a9f35b6174829277().ᜈ()));
        if (path.ᜁ() == 0f)
        {
            path.ᜀ(1f);
        }

        sprᜉ pen = path.ᜊ() as sprᜉ;
        System.Drawing.Drawing2D.LineCap lineCap = ᜁ(this.__n956e6de7a9f35b6174829277().ᜄ());
        if (this.__n956e6de7a9f35b6174829277().ᜆ() != null)
        {
            int dashCount = this.__n956e6de7a9f35b6174829277().ᜆ().Length;
            // A dash pattern is applied only with at least two entries and a second entry larger
            // than 0.01 in magnitude; otherwise the line stays solid.
            if (dashCount > 1 && Math.Abs(this.__n956e6de7a9f35b6174829277().ᜆ()[1]) > 0.01f)
            {
                pen.ᜁ(1f);
                float[] dashes = new float[dashCount];
                Array.Copy(this.__n956e6de7a9f35b6174829277().ᜆ(), 0, dashes, 0, dashCount);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // Dash entries are divided by the width to get multiples of the pen width;
                    // e.g. a dash of 6 (after scaling) with width 2 becomes 3.
                    dashes[i] = (float)base.ᜀ((double)dashes[i]) / path.ᜁ();
                }

                // For round or square caps the first entry grows by one width unit and the second
                // shrinks by one, keeping their sum; e.g. [3, 3] becomes [4, 2].
                if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }

                // Every entry below 1 is raised to 1, so all entries stay positive; e.g. [4, 0.5]
                // becomes [4, 1], which lengthens the pattern.
                for (int j = 0; j < dashes.Length; j++)
                {
                    if (dashes[j] < 1f)
                    {
                        dashes[j] = 1f;
                    }
                }

                pen.ᜁ(dashes);
                pen.ᜀ(ᜀ(this.__n956e6de7a9f35b6174829277().ᜄ()));
            }
        }

        // Caps and join are set whether or not a dash pattern was applied.
        pen.ᜁ(lineCap);
        pen.ᜀ(ᜀ(this.__n956e6de7a9f35b6174829277().ᜅ()));
        pen.ᜀ(this.__n956e6de7a9f35b6174829277().ᜇ());
        pen.ᜀ(lineCap);
        spr᫄ element = shape.ᜊ() as spr᫄;
        element.ᜀ(path.ᜊ() as sprᜉ);
        float alpha = this.__n956e6de7a9f35b6174829277().ᜊ();
        // The stroke alpha is capped by the node chain; at 1 the brush is left as it is.
        this.ClampStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            sprᢈ gradientBrush = element.ᜀ().ᜌ() as sprᢈ;
            if (gradientBrush != null)
            {
                gradientBrush.ᜀ(alpha);
            }
            else
            {
                sprᩦ solidBrush = element.ᜀ().ᜌ() as sprᩦ;
                if (solidBrush != null)
                {
                    sprṹ color = solidBrush.ᜀ();
                    // The solid colour keeps its other three components and takes alpha × 255
                    // truncated as alpha; e.g. 0.5 gives 127.
                    solidBrush.ᜀ(sprṹ.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }

        this.ᜆ().ᜁ(element);
    }

    /// <summary>
    /// Opens an empty clip scope before handing the clip to the state object; ᜉ() must be called to
    /// close it.
    /// </summary>
    public void ᜀ(fq clip)
    {
        this.PushClipScope();
        this.__n956e6de7a9f35b6174829277().ᜀ(clip);
    }

    public void ᜉ()
    {
        this.PopClipScope();
    }

    /// <summary>
    /// Unlike PushClipScope, this continues with a shallow Stack.Clone of the current clip stack,
    /// so clip groups already open keep receiving drawing, while later pushes leave the saved stack
    /// untouched.
    /// </summary>
    public override void ᜁ()
    {
        base.ᜠ();
        this.savedClipStacks.Push(this.clipStack);
        this.clipStack = (this.clipStack.Clone() as Stack);
    }

    private void PushClipScope()
    {
        this.savedClipStacks.Push(this.clipStack);
        this.clipStack = new Stack();
    }

    private void PopClipScope()
    {
        // With nothing saved the current clip stack is kept, so an extra pop does not throw.
        if (this.savedClipStacks.Count > 0)
        {
            this.clipStack = (this.savedClipStacks.Pop() as Stack);
        }
    }

    public override void ᜂ()
    {
        base.ᜡ();
        // The clip scope saved by ᜁ() is restored only when the state object is present after
        // base.ᜡ().
        if (this.__n956e6de7a9f35b6174829277() != null)
        {
            this.PopClipScope();
        }
    }

    protected override void ᜀ(spr᪁ path, fq shape)
    {
        float alpha = this.__n956e6de7a9f35b6174829277().ᜋ();
        this.ClampFillAlpha(ref alpha);
        spr᫄ element = shape.ᜊ() as spr᫄;
        element.ᜀ(path.ᜊ() as sprᤖ);
        sprᢈ gradientBrush = element.ᜈ() as sprᢈ;
        // A gradient brush always gets the alpha, even 1; a solid brush is changed only when alpha
        // differs from 1.
        if (gradientBrush != null)
        {
            gradientBrush.ᜀ(alpha);
        }
        else
        {
            sprᩦ solidBrush = element.ᜈ() as sprᩦ;
            if (solidBrush != null && alpha != 1f)
            {
                sprṹ color = solidBrush.ᜀ();
                solidBrush.ᜀ(sprṹ.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }

        if (this.mergeStrokeWithFill)
        {
            // Recorded before being added, so a stroke that follows can reuse this same element.
            this.pendingFill = element;
        }

        this.ᜆ().ᜁ(element);
    }

    private void ClampFillAlpha(ref float alpha)
    {
        // Starts at the node from foa() and advances with dos() while the node's check holds,
        // taking the minimum with each reached node's ᜋ(); the starting node's own value is never
        // read. E.g. 0.8 with reached values 0.5 and 0.9 gives 0.5.
        spr២ node = (spr២)((sl)this.__n956e6de7a9f35b6174829277()).foa();
        while (node.__n6235e2d6b703075f237d6e78())
        {
            node = (spr២)node.dos();
            alpha = Math.Min(alpha, ((md)node).ᜋ());
        }
    }

    private void ClampStrokeAlpha(ref float alpha)
    {
        // Same walk as ClampFillAlpha, but it reads ᜊ() from each reached node.
        spr២ node = (spr២)((sl)this.__n956e6de7a9f35b6174829277()).foa();
        while (node.__n6235e2d6b703075f237d6e78())
        {
            node = (spr២)node.dos();
            alpha = Math.Min(alpha, ((md)node).ᜊ());
        }
    }

    protected override void ᜀ(sprḥ text, out fq path)
    {
        sprᮿ textObject = text as sprᮿ;
        textObject.ᜊ();
        // BuildTextPath always leaves path null; the text element is added to the current
        // container directly.
        this.BuildTextPath(text, out path);
    }

    public override void ᜀ(float x, float y)
    {
        Trace(string.Format(PdfNamedAction.b("", 18), x, y));
    }

    public override void ᜀ(sprᨲ image)
    {
        // The picture is placed at the origin, sized from the image's two dimensions, and wrapped
        // in a group that carries a value from the state's transform.
        sprឬ picture = new sprឬ(new PointF(0f, 0f), new SizeF((float)image.ᜆ(), (float)image.ᜅ()), ((sprឬ)image.ᜊ()).ᜉ());
        spr᪶ group = new spr᪶();
        group.ᜀ((rz)this.__n956e6de7a9f35b6174829277().ᜀ().ᜊ());
        group.ᜁ(picture);
        this.ᜆ().ᜁ(group);
    }

    public override void ᜀ(sprΐ shading)
    {
        if (!this.shadingEnabled)
        {
            return;
        }

        float alpha = this.__n956e6de7a9f35b6174829277().ᜋ();
        this.ClampFillAlpha(ref alpha);
        // The shading draws itself into the current container with the capped fill alpha and the
        // second page dimension.
        shading.ᜀ((sprᦸ)this.ᜆ(), alpha, this.__n72e339a6c48df2d7f70e5ceb());
    }

    protected override void ᜀ(fq clip, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (clip == null)
        {
            return;
        }

        // The clip group is added to the current container and then pushed, so later drawing nests
        // inside it until the enclosing clip scope is popped.
        spr᪶ group = new spr᪶();
        this.ᜆ().ᜁ(group);
        this.clipStack.Push(group);
        clip = clip.__nf49f21b85715087a7275ff65();
        clip.ᜂ(this.__n956e6de7a9f35b6174829277().ᜀ());
        // After the state transform, the matrix (1, 0, 0, -1, 0, h) sends y to h − y; e.g. with h
        // 792 a point at y 100 ends at 692.
        clip.ᜂ(sprᴟ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)this.__n72e339a6c48df2d7f70e5ceb(), this.ᜟ()));
        spr᫄ element = clip.ᜊ() as spr᫄;
        group.ᜀ(element.ᜆ());
        switch (fillMode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // By this point the clip group has already been added and pushed.
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
        }
    }

    private void BuildTextPath(sprḥ text, out fq path)
    {
        path = null;
        sprᮿ textObject = text as sprᮿ;
        spr᷾ element = textObject.ᜊ() as spr᷾;
        if (element == null)
        {
            return;
        }

        // Each glyph's entry is emitted one step late, when the next glyph begins, and the last
        // one after the loop. E.g. advances 5 and 7 with ᜃ() of 1 emit 6 for the first and 8 for
        // the second. A glyph whose advance is zero leaves offset at 0, so no entry is emitted for
        // the glyph before it.
        if (this.textAsPathEnabled)
        {
            sprᶇ.ᜂ builder = new sprᶇ.ᜂ();
            double offset = 0d;
            sprᾷ previous = null;
            foreach (sprᾷ glyph in text.ᜀ().ᜐ())
            {
                if (offset > 0d)
                {
                    // When ᜅ() is 32, ᜄ() is added as well; for the last glyph only ᜄ() is added
                    // in that case, not ᜃ().
                    if (previous.ᜅ() == 32)
                    {
                        offset += previous.ᜄ() + previous.ᜃ();
                    }
                    else
                    {
                        offset += previous.ᜃ();
                    }

                    // Each entry takes the previous glyph's two coordinates, with the second one
                    // negated.
                    builder.ᜀ((sprᶇ.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    offset = 0d;
                }

                offset += glyph.ᜂ().ᜁ;
                previous = glyph;
            }

            if (previous != null)
            {
                if (previous.ᜅ() == 32)
                {
                    offset += previous.ᜄ();
                }
                else
                {
                    offset += previous.ᜃ();
                }

                builder.ᜀ((sprᶇ.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                offset = 0d;
            }

            element.ᜀ(builder.ᜃ());
        }

        // The element is added whether or not its glyph offsets were rebuilt.
        this.ᜆ().ᜁ(element);
    }

    internal void ᜀ(spr᪶ group)
    {
        // Gives the group a value from the current state transform, cast to rz, before adding it
        // to the current container.
        group.ᜀ((rz)this.__n956e6de7a9f35b6174829277().ᜀ().ᜊ());
        this.ᜆ().ᜁ(group);
    }

    internal void ᜀ(sprឬ picture)
    {
        spr᪶ group = new spr᪶();
        group.ᜀ((rz)this.__n956e6de7a9f35b6174829277().ᜀ().ᜊ());
        group.ᜁ(picture);
        this.ᜆ().ᜁ(group);
    }

    internal void ᜀ(spr᷾ glyphs)
    {
        spr᪶ group = new spr᪶();
        group.ᜀ((rz)this.__n956e6de7a9f35b6174829277().ᜀ().ᜊ());
        // Like the picture overload, but the group also takes the element from the state's ᜍ().
        group.ᜀ((spr᫄)this.__n956e6de7a9f35b6174829277().ᜍ().ᜊ());
        group.ᜁ(glyphs);
        this.ᜆ().ᜁ(group);
    }

    internal void ᜀ(sprᜉ pen, spr᫄ element)
    {
        // The pen is put on the element before the element is added to the current container.
        element.ᜀ(pen);
        this.ᜆ().ᜁ(element);
    }

    public override void Dispose()
    {
        Trace(PdfNamedAction.b("压[锺TXR棅ZⰦℬ☤☲┮┭┽┻├⸁冃䖎䰋⤇⤚⤗⤒⤅⤃⤂║║╚╁╬╣⸃克", 7));
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private static void Trace(string message)
    {
    }
}
