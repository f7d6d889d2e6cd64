/*
 * Records drawing calls as a tree of group objects under a page that the constructor adds to the
 * canvas. jtm is the stack of open groups, jtr the stack of clip groups for the current clip
 * state, and jtl holds earlier jtr stacks. CurrentGroup picks the top clip group if there is one,
 * else the top open group, and each stroke, fill, image, text and clip call appends its result
 * there. Fill and stroke alphas are lowered to the minimum found along the state chain, jtq gates
 * text drawing and jtp gates per-glyph spacing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.GraphicsCore;

internal partial class PsViewLayer : nv, IDisposable
{
    public bool IsTextDrawingEnabled()
    {
        return jtq;
    }
    public void SetTextDrawingEnabled(bool value)
    {
        jtq = value;
    }
    public bool IsTextSpacingEnabled()
    {
        return jtp;
    }
    public void SetTextSpacingEnabled(bool value)
    {
        jtp = value;
    }
    /// <summary>
    /// The chained constructor has already pushed the group tied to the page, so this pushes a
    /// second one and CurrentGroup starts from it.
    /// </summary>
    public PsViewLayer(sprᰢ canvas)
      : this(canvas, sprᴡ.ᜂ(LayerType.GDIPlus))
    {
        jtm.Push(new spr᪶());
    }
    /// <summary>
    /// The canvas must be an sprᜱ or the cast throws; a group is pushed before the page is built so
    /// CurrentGroup can answer page.ᜁ.
    /// </summary>
    public PsViewLayer(sprᰢ canvas, il transform)
      : base(LayerType.PS, canvas, transform)
    {
        jtl = new Stack();
        jtm = new Stack();
        jtr = new Stack();
        jts = (sprᜱ)canvas;
        jtm.Push(new spr᪶());
        sprᱱ page = new sprᱱ((float)this.__n72e339a6c48df2d7f70e5ceb(), (float)this.__nb90eea43b1018d208bd0d121());
        page.ᜁ(this.CurrentGroup());
        jts.ᜀ().Add((object)page);
        // Both values on the state object start as a ct built from three zero bytes.
        this.__n844e20388dd97f9e974f1348().ᜀ((sprᜯ)new ct((byte)0, (byte)0, (byte)0));
        this.__n844e20388dd97f9e974f1348().ᜁ((sprᜯ)new ct((byte)0, (byte)0, (byte)0));
    }
    public override void ᜁ(sprᶣ state)
    {
        jtm.Push(new spr᪶());
        this.PushClipState();
    }
    public override void ᜀ(sprᶣ state)
    {
        // The clip state is restored before the pop so CurrentGroup then resolves against the
        // outer clip stack, nesting the closed group inside its parent.
        this.PopClipState();
        spr᪶ group = jtm.Pop() as spr᪶;
        this.CurrentGroup().ᜁ((spr᠙)group);
    }
    public override void ᜂ(sprᶣ state)
    {
        jtm.Push(new spr᪶());
        this.PushClipState();
    }
    /// <summary>
    /// Unlike ᜀ(sprᶣ), the popped group is dropped rather than attached, and the state goes to the
    /// state object before the clip state is restored.
    /// </summary>
    public override void ᜃ(sprᶣ state)
    {
        jtm.Pop();
        this.__n844e20388dd97f9e974f1348().ᜀ(state);
        this.PopClipState();
    }
    /// <summary>
    /// Multiply defaults to MatrixOrder.Prepend, so the given matrix acts first: a current
    /// translation dx 10 times a uniform scale of 2 stores 2,0,0,2,10,0.
    /// </summary>
    public override void ᜀ(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        il current = this.__n844e20388dd97f9e974f1348().ᜀ();
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ(), current.ᜐ(), current.ᜑ());
        matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        this.__n844e20388dd97f9e974f1348().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override sprᰢ ᜈ()
    {
        WriteCommand("");
        return jts;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool ᜀ()
    {
        return true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr᪶ CurrentGroup()
    {
        // A clip group wins so drawing after a clip lands inside it; with both stacks empty, Peek
        // throws InvalidOperationException.
        if (jtr.Count > 0)
        {
            return jtr.Peek() as spr᪶;
        }
        return jtm.Peek() as spr᪶;
    }
    public override void ᜀ(Stream stream, spr᯳ options)
    {
        WriteCommand("");
    }
    internal static LineCap ToLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;
            default:
                return LineCap.Square;
        }
    }
    /// <summary>
    /// DashCap has no square member, so SquareCap and unknown values map to Flat.
    /// </summary>
    internal static DashCap ToDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return DashCap.Flat;
            default:
                return DashCap.Flat;
        }
    }
    internal static LineJoin ToLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
            default:
                return LineJoin.Miter;
        }
    }
    protected override void ᜀ(sprᜋ pen, fo path)
    {
        // With jtk set and a shape left in jtt by the preceding fill, the stroke goes onto that
        // shape, so fill plus stroke yields one shape; jtt is cleared and the alpha handling below
        // is skipped.
        if (jtk && jtt != null)
        {
            jtt.ᜀ(pen.ᜊ() as sprᜉ);
            if (jtt.ᜀ() != null)
            {
                jtt.ᜀ().ᜂ((float)base.ᜀ((double)this.__n844e20388dd97f9e974f1348().ᜈ()));
            }
            jtt = null;
            return;
        }
        // The width is the state's ᜈ value passed through base.ᜀ; a result of exactly zero is
        // raised to 1.
        pen.ᜀ((float)base.ᜀ((double)this.__n844e20388dd97f9e974f1348().ᜈ()));
        if (pen.ᜁ() == 0f)
        {
            pen.ᜀ(1f);
        }
        sprᜉ stroke = pen.ᜊ() as sprᜉ;
        LineCap cap = ToLineCap(this.__n844e20388dd97f9e974f1348().ᜄ());
        if (this.__n844e20388dd97f9e974f1348().ᜆ() != null)
        {
            int count = this.__n844e20388dd97f9e974f1348().ᜆ().Length;
            // Dashes apply only with two or more entries and a second entry not near zero;
            // otherwise the line stays solid.
            if (count > 1 && Math.Abs(this.__n844e20388dd97f9e974f1348().ᜆ()[1]) > 0.01f)
            {
                stroke.ᜁ(1f);
                float[] dashes = new float[count];
                Array.Copy(this.__n844e20388dd97f9e974f1348().ᜆ(), 0, dashes, 0, count);
                for (int index = 0; index < dashes.Length; index++)
                {
                    // Entries are divided by the pen width: width 2 and a pattern 6,4 left
                    // unchanged by base.ᜀ give 3,2.
                    dashes[index] = (float)base.ᜀ((double)dashes[index]) / pen.ᜁ();
                }
                // For non-flat caps the first dash gains one and the first gap loses one, so 3,2
                // becomes 4,1.
                if (cap != LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                // Every entry is then kept at 1 or more, so a gap reduced to 0.5 becomes 1.
                for (int index = 0; index < dashes.Length; index++)
                {
                    if (dashes[index] < 1f)
                    {
                        dashes[index] = 1f;
                    }
                }
                stroke.ᜁ(dashes);
                stroke.ᜀ(ToDashCap(this.__n844e20388dd97f9e974f1348().ᜄ()));
            }
        }
        stroke.ᜁ(cap);
        stroke.ᜀ(ToLineJoin(this.__n844e20388dd97f9e974f1348().ᜅ()));
        stroke.ᜀ(this.__n844e20388dd97f9e974f1348().ᜇ());
        stroke.ᜀ(cap);
        spr᫄ shape = path.ᜊ() as spr᫄;
        shape.ᜀ(pen.ᜊ() as sprᜉ);
        // Below 1, a gradient takes the alpha directly and a solid color is rebuilt with
        // (int)(alpha*255) first, so 0.5 gives 127.
        float alpha = this.__n844e20388dd97f9e974f1348().ᜊ();
        this.CombineStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            sprᢇ gradient = shape.ᜀ().ᜌ() as sprᢇ;
            if (gradient != null)
            {
                gradient.ᜀ(alpha);
            }
            else
            {
                sprᩥ solid = shape.ᜀ().ᜌ() as sprᩥ;
                if (solid != null)
                {
                    sprṹ color = solid.ᜀ();
                    solid.ᜀ(sprṹ.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }
        this.CurrentGroup().ᜁ((spr᠙)shape);
    }
    /// <summary>
    /// The clip stack is saved and work continues on a shallow copy, so clips pushed afterwards are
    /// discarded by PopClipState while existing groups stay shared.
    /// </summary>
    public override void ᜁ()
    {
        base.ᜟ();
        jtl.Push(jtr);
        jtr = jtr.Clone() as Stack;
    }
    private void PushClipState()
    {
        // An empty clip stack makes CurrentGroup fall back to the top of jtm, the group the caller
        // just pushed.
        jtl.Push(jtr);
        jtr = new Stack();
    }
    private void PopClipState()
    {
        // With nothing saved, the current clip stack is kept.
        if (jtl.Count > 0)
        {
            jtr = jtl.Pop() as Stack;
        }
    }
    public override void ᜂ()
    {
        base.ᜠ();
        if (this.__n844e20388dd97f9e974f1348() != null)
        {
            this.PopClipState();
        }
    }
    protected override void ᜀ(spr᪁ brush, fo path)
    {
        float alpha = this.__n844e20388dd97f9e974f1348().ᜋ();
        this.CombineFillAlpha(ref alpha);
        spr᫄ shape = path.ᜊ() as spr᫄;
        shape.ᜀ(brush.ᜊ() as sprᤔ);
        // Unlike the stroke path, a gradient receives the alpha even when it is 1; a solid color
        // changes only when alpha differs from 1.
        sprᢇ gradient = shape.ᜈ() as sprᢇ;
        if (gradient != null)
        {
            gradient.ᜀ(alpha);
        }
        else
        {
            sprᩥ solid = shape.ᜈ() as sprᩥ;
            if (solid != null && alpha != 1f)
            {
                sprṹ color = solid.ᜀ();
                solid.ᜀ(sprṹ.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }
        // Keeping the shape in jtt lets the next stroke merge into it.
        if (jtk)
        {
            jtt = shape;
        }
        this.CurrentGroup().ᜁ((spr᠙)shape);
    }
    /// <summary>
    /// The node from flf() is not read itself; each step moves to dlu() and keeps the minimum, so
    /// 0.8 with later nodes at 0.5 and 1 yields 0.5.
    /// </summary>
    private void CombineFillAlpha(ref float alpha)
    {
        spr២ node = (spr២)((sl)(object)this.__n844e20388dd97f9e974f1348()).flf();
        while (node.__n9ba8e90e2376b82eff7294a5())
        {
            node = (spr២)node.dlu();
            alpha = Math.Min(alpha, ((mm)(object)node).ᜋ());
        }
    }
    private void CombineStrokeAlpha(ref float alpha)
    {
        spr២ node = (spr២)((sl)(object)this.__n844e20388dd97f9e974f1348()).flf();
        while (node.__n9ba8e90e2376b82eff7294a5())
        {
            node = (spr២)node.dlu();
            alpha = Math.Min(alpha, ((mm)(object)node).ᜊ());
        }
    }
    /// <summary>
    /// The text must be an sprᯀ; path always comes back null, since AddTextSpacing clears it.
    /// </summary>
    protected override void ᜀ(sprḧ text, out fo path)
    {
        sprᯀ textElement = text as sprᯀ;
        textElement.ᜊ();
        this.AddTextSpacing(text, out path);
    }
    public override void ᜀ(float x, float y)
    {
        WriteCommand(string.Format("", x, y));
    }
    /// <summary>
    /// The image must return an sprឬ from ᜊ(); the frame is placed at the origin, sized by ᜆ and ᜅ,
    /// inside a group carrying the current transform's ᜊ.
    /// </summary>
    public override void ᜀ(sprᨱ image)
    {
        sprឬ bounds = new sprឬ(new PointF(0f, 0f), new SizeF((float)image.ᜆ(), (float)image.ᜅ()), ((sprឬ)image.ᜊ()).ᜉ());
        spr᪶ group = new spr᪶();
        group.ᜀ((sprῌ)this.__n844e20388dd97f9e974f1348().ᜀ().ᜊ());
        group.ᜁ((spr᠙)bounds);
        this.CurrentGroup().ᜁ((spr᠙)group);
    }
    public override void ᜀ(sprῑ text)
    {
        // With text drawing off, nothing is done, not even the alpha lookup.
        if (!jtq)
            return;
        float alpha = this.__n844e20388dd97f9e974f1348().ᜋ();
        this.CombineFillAlpha(ref alpha);
        // The last argument is the value also used as the page's second dimension and in the clip
        // transform.
        text.ᜀ((sprᦷ)CurrentGroup(), alpha, this.__nb90eea43b1018d208bd0d121());
    }
    protected override void ᜀ(fo clipPath, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (clipPath != null)
        {
            // The group is attached before being pushed on jtr; the other order would make
            // CurrentGroup return the group and attach it to itself.
            spr᪶ group = new spr᪶();
            this.CurrentGroup().ᜁ((spr᠙)group);
            jtr.Push(group);
            clipPath = clipPath.__nf49f21b85715087a7275ff65();
            clipPath.ᜂ(this.__n844e20388dd97f9e974f1348().ᜀ());
            // Read in the element order of the matrix method above, this maps y to that dimension
            // minus y: with 800, y 100 becomes 700.
            clipPath.ᜂ(sprᴡ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)this.__nb90eea43b1018d208bd0d121(), this.__n7e6de8310002e8a3b1672ab1()));
            spr᫄ shape = clipPath.ᜊ() as spr᫄;
            group.ᜀ(shape.ᜆ());
            switch (fillMode)
            {
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                    group.ᜃ().ᜀ(FillMode.Alternate);
                    break;
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                    group.ᜃ().ᜀ(FillMode.Winding);
                    break;
                // An unknown fill mode throws after the clip group is already attached and pushed.
                default:
                    throw new ArgumentOutOfRangeException("");
            }
        }
    }
    private void AddTextSpacing(sprḧ text, out fo path)
    {
        path = null;
        sprᯀ textElement = text as sprᯀ;
        sprḀ glyphRun = textElement.ᜊ() as sprḀ;
        // If ᜊ does not give an sprḀ, nothing is added; otherwise the glyph run is added whether
        // spacing is on or not.
        if (glyphRun == null)
            return;
        if (jtp)
        {
            sprᶉ.ᜂ builder = new sprᶉ.ᜂ();
            double pending = 0.0;
            ld previous = null;
            // Each glyph's entry is emitted when the next glyph arrives, because its extra depends
            // on that glyph: ᜄ plus ᜃ when ᜅ() is 32, else ᜃ.
            foreach (ld glyph in text.ᜀ().ᜐ())
            {
                // Entries are emitted only while pending is positive, so a glyph with ᜂ().ᜁ zero
                // or below has its amount carried into the next entry.
                if (pending > 0.0)
                {
                    if (previous.ᜅ() == 32)
                    {
                        pending += (double)previous.ᜄ() + (double)previous.ᜃ();
                    }
                    else
                    {
                        pending += (double)previous.ᜃ();
                    }
                    builder.ᜀ((sprᶉ.ᜀ)null, (float)pending, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    pending = 0.0;
                }
                pending += (double)glyph.ᜂ().ᜁ;
                previous = glyph;
            }
            // The last glyph adds ᜄ alone when ᜅ() is 32 and is always emitted: glyphs with ᜁ 10,
            // ᜃ 1, then ᜅ 32, ᜁ 5, ᜄ 3 give entries 11 and 8.
            if (previous != null)
            {
                if (previous.ᜅ() == 32)
                {
                    pending += (double)previous.ᜄ();
                }
                else
                {
                    pending += (double)previous.ᜃ();
                }
                builder.ᜀ((sprᶉ.ᜀ)null, (float)pending, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                pending = 0.0;
            }
            glyphRun.ᜀ(builder.ᜃ());
        }
        this.CurrentGroup().ᜁ((spr᠙)glyphRun);
    }
    public override void Dispose()
    {
        WriteCommand("");
    }
    /// <summary>
    /// Forwards to the public override so disposing through IDisposable runs the same code.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose();
    }
    /// <summary>
    /// The body is empty, so every call in this class has no effect.
    /// </summary>
    private static void WriteCommand(string command)
    {
    }
}
