/*
 * Records drawing calls as a tree of ElementGroup2 containers instead of rendering them directly.
 * The two-argument constructor attaches a root group to a SizedElement on the owner. After that,
 * the stroke, fill, image, text and clip methods add their elements to CurrentContent(). Two
 * stacks decide that target: m_Stack holds the groups opened by PushGraphicsState and BeginGroup,
 * and m_GsStates holds clip groups, which take precedence while any exist. PushGraphicsState,
 * BeginGroup and SaveClipStack each park the current clip stack on m_States, and ResetState brings
 * it back, so saves and restores must stay paired. Emit has an empty body, so the operator strings
 * passed to it produce no output.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Render.ViewLayer;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer.Entities;
using System.IO;
using LanvoDex.General.Render.Collections;
using LanvoDex.General.Render.ViewLayer.ShaderLayer;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.Shapes;
using LanvoDex;
using LanvoDex.Security;
using LanvoDex.ColorSpace;
using System.Collections;
using System.Windows.Forms;

partial class spr4200
{
    public spr4200(spr3082 owner) : this(owner, spr874.aasq(LayerType.GDIPlus))
    {
        // Runs after the chained constructor has attached its root group to the document, so
        // drawing starts in this second group, which is attached only if PopGraphicsState pops it.
        this.m_Stack.Push(new ElementGroup2());
    }

    public spr4200(spr3082 owner, LayerValue value) :
        base(LayerType.PS, owner, value)
    {
        this.m_States = new System.Collections.Stack();
        this.m_Stack = new System.Collections.Stack();
        this.m_GsStates = new System.Collections.Stack();

        // The cast throws InvalidCastException unless owner is an spr3911.
        this.m_Graphic = (spr3911)owner;
        this.m_Stack.Push(new ElementGroup2());
        SizedElement cDoc = new SizedElement((float)__nc837649cce43f2729138e72c(), (float)__n7688b6ef52555962d008fff8());
        // The root group is pushed before CurrentContent() is read, so the SizedElement wraps that
        // root group before it is added to the owner's ackl() collection.
        cDoc.emw(CurrentContent());
        m_Graphic.ackl().Add(cDoc);
        __n39fa9ec190eee7b6f4dff110().__nf5ca38f748a1d6eaf726b8a4(new spr3069(0, 0, 0));
        __n39fa9ec190eee7b6f4dff110().__n6f4b6612125fb3a0daecd279(new spr3069(0, 0, 0));

    }

    public override void PushGraphicsState(TransformData transform)
    {
        // The new group is not attached yet; PopGraphicsState adds it to the enclosing content
        // once it is complete. Saving m_GsStates and starting an empty one makes CurrentContent()
        // return the new group even while clips are open.
        this.m_Stack.Push(new ElementGroup2());
        this.MoveGsStatesToNewItem();
    }

    public override void PopGraphicsState(TransformData transform)
    {
        // Restoring the saved clip stack first makes the CurrentContent() call below return the
        // enclosing target rather than a clip group opened inside the popped state.
        this.ResetState();

        ElementGroup2 oldCurrent = this.m_Stack.Pop() as ElementGroup2;

        CurrentContent().emw(oldCurrent);
    }

    public override void BeginGroup(TransformData transform)
    {
        this.m_Stack.Push(new ElementGroup2());
        this.MoveGsStatesToNewItem();
    }

    public override void EndGroup(TransformData transform)
    {
        // Unlike PopGraphicsState, the popped group is discarded rather than added to the
        // enclosing content; transform is then handed to __nf5ca38f748a1d6eaf726b8a4 before the
        // clip stack saved by BeginGroup is restored.
        this.m_Stack.Pop();

        __n39fa9ec190eee7b6f4dff110().__nf5ca38f748a1d6eaf726b8a4(transform);
        this.ResetState();
    }

    public override void ApplyMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {

        LayerValue matrix = __n39fa9ec190eee7b6f4dff110().__n9f14025af0065b30e47e23eb();

        System.Drawing.Drawing2D.Matrix matrix2da = new System.Drawing.Drawing2D.Matrix(
            matrix.__n4fc82b26aecb47d2868c4efb(),
            matrix.__n6b51d431df5d7f141cbececc(),
            matrix.__n3fdba35f04dc8c462986c992(),
            matrix.__n8527a891e224136950ff32ca(),
            matrix.__ne629fa6598d732768f7c726b(),
            matrix.__nb17ef6d19c7a5b1ee83b907c());

        // Matrix.Multiply defaults to MatrixOrder.Prepend, so in GDI+'s row-vector convention the
        // new transform acts on points before the existing one. Example: current (1,0,0,1,10,0)
        // with new (2,0,0,2,0,0) gives (2,0,0,2,10,0), a scale followed by a shift of 10.
        matrix2da.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));

        // Elements returns m11, m12, m21, m22, dx, dy, the same order in which the values were
        // read.
        float[] newMatrix = matrix2da.Elements;

        __n39fa9ec190eee7b6f4dff110().__n9f14025af0065b30e47e23eb().__n7902699be42c8a8e46fbbb45(
            newMatrix[0],
            newMatrix[1],
            newMatrix[2],
            newMatrix[3],
            newMatrix[4],
            newMatrix[5]
            );
    }

    public override spr3082 Owner
    {
        get
        {
            // The getter also calls Emit, which does nothing.
            Emit("q");
            return m_Graphic;
        }
    }

    public override bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// Clip groups opened by the clip overload of sad take priority over the group stack. Peek
    /// throws InvalidOperationException only if m_Stack has been popped more times than it was
    /// pushed.
    /// </summary>
    public ElementGroup2 CurrentContent()
    {
        if (this.m_GsStates.Count > 0)
        {
            return this.m_GsStates.Peek() as ElementGroup2;
        }
        return this.m_Stack.Peek() as ElementGroup2;
    }

    public override void DrawStream(System.IO.Stream stream, spr4796 options)
    {

        // stream and options are ignored.
        Emit("DP");
    }

    /// <summary>
    /// Values outside the three named caps fall back to Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap ToLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
            default:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has no square member, so SquareCap and unknown values become Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            default:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
    }

    /// <summary>
    /// Unknown joins fall back to Miter.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineJoin ToLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
            default:
                return System.Drawing.Drawing2D.LineJoin.Miter;
        }
    }

    protected override void sad(spr904 stroke, ShadingData shading)
    {
        // When mpw is set and the fill overload has recorded its BarGeometry, the stroke's pen is
        // attached to that element and no new element is added, so the fill and the stroke end up
        // as one element. Clearing the field means only the first stroke after each fill merges.
        if (mpw && this.m_currentGsPath != null)
        {
            this.m_currentGsPath.enf(stroke.__n35135aaa6cc23891b40cb3f3() as spr4679);
            if (this.m_currentGsPath.enf() != null)
            {
                this.m_currentGsPath.enf().swp((float)__ne629fa6598d732768f7c726b((double)__n39fa9ec190eee7b6f4dff110().__n44cb730c420480a0477b505a()));
            }
            this.m_currentGsPath = null;
            return;
        }

        stroke.__n7902699be42c8a8e46fbbb45((float)__ne629fa6598d732768f7c726b((double)__n39fa9ec190eee7b6f4dff110().__n44cb730c420480a0477b505a()));
        // A width of zero becomes 1, so the pen is never left at zero width.
        if (stroke.__n6f4b6612125fb3a0daecd279() == 0f)
        {
            stroke.__n7902699be42c8a8e46fbbb45(1f);
        }

        spr4679 pen = stroke.__n35135aaa6cc23891b40cb3f3() as spr4679;
        System.Drawing.Drawing2D.LineCap cap = ToLineCap(__n39fa9ec190eee7b6f4dff110().__n0b918943df0962bc7a1824c0());
        if (__n39fa9ec190eee7b6f4dff110().__n3d914f9348c9cc0ff8a79716() != null)
        {
            int dashCount = __n39fa9ec190eee7b6f4dff110().__n3d914f9348c9cc0ff8a79716().Length;
            // A dash pattern is used only when it has at least two entries and the second exceeds
            // 0.01 in magnitude. Otherwise the pen stays solid.
            if (dashCount > 1 && Math.Abs(__n39fa9ec190eee7b6f4dff110().__n3d914f9348c9cc0ff8a79716()[1]) > 0.01f)
            {
                pen.swq(1f);
                // The pattern is copied, so the scaling below leaves the state's own array
                // unchanged.
                float[] dashes = new float[dashCount];
                Array.Copy(__n39fa9ec190eee7b6f4dff110().__n3d914f9348c9cc0ff8a79716(), 0, dashes, 0, dashCount);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ dash lengths are multiples of the pen width, so each transformed length
                    // is divided by the stroke width. Example: width 2 and transformed pattern [6,
                    // 3] give [3, 1.5].
                    dashes[i] = (float)__ne629fa6598d732768f7c726b((double)dashes[i]) / stroke.__n6f4b6612125fb3a0daecd279();
                }
                // For round and square caps the first dash gains one width and the first gap loses
                // one: [3, 1.5] becomes [4, 0.5], which the clamp below raises to [4, 1].
                if (cap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                // No entry may fall below one pen width, which also replaces zero and negative
                // entries.
                for (int i = 0; i < dashes.Length; i++)
                {
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }
                pen.swq(dashes);
                pen.swn(ToDashCap(__n39fa9ec190eee7b6f4dff110().__n0b918943df0962bc7a1824c0()));
            }
        }

        pen.swq(cap);
        pen.swn(ToLineJoin(__n39fa9ec190eee7b6f4dff110().__nd59eced1ded07f84c145592f()));
        pen.swn(__n39fa9ec190eee7b6f4dff110().__n73475cb40a568e8da8a045ce());
        pen.swn(cap);

        // Assumes shading's value is a BarGeometry; otherwise state is null and the next line
        // throws NullReferenceException.
        BarGeometry state = shading.__n35135aaa6cc23891b40cb3f3() as BarGeometry;
        state.enf(stroke.__n35135aaa6cc23891b40cb3f3() as spr4679);
        // The effective alpha is the smallest of this state's stroke alpha and that of each state
        // reached by the walk.
        float alpha = __n39fa9ec190eee7b6f4dff110().__n811786ad1ae74adfdd20dd03();
        this.ApplyParentStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            ImageSource2 image = state.enf().swt() as ImageSource2;
            if (image != null)
            {
                image.rty(alpha);
            }
            else
            {
                spr5154 solid = state.enf().swt() as spr5154;
                if (solid != null && alpha != 1f)
                {
                    // The colour's alpha component is replaced, not multiplied: alpha 0.5 gives
                    // (int)127.5 = 127 whatever the old alpha was, and the other three components
                    // are kept.
                    Point2D color = solid.jso();
                    solid.jso(Point2D.aglh((int)(alpha * 255f), color.agld(), color.agle(), color.aglf()));
                }
            }
        }

        CurrentContent().emw(state);
    }

    public override void SaveClipStack()
    {
        base.__nda4ea2a5506f2693eae190d9();
        this.m_States.Push(this.m_GsStates);
        // Stack.Clone is shallow: later clip pushes leave the saved stack unchanged, but both
        // stacks share the same group objects.
        this.m_GsStates = this.m_GsStates.Clone() as Stack;
    }

    private void MoveGsStatesToNewItem()
    {
        // Each call adds one entry to m_States, which one later ResetState call removes.
        this.m_States.Push(this.m_GsStates);
        this.m_GsStates = new Stack();
    }

    private void ResetState()
    {
        // With nothing saved, the current clip stack is kept as it is.
        if (this.m_States.Count > 0)
        {
            this.m_GsStates = this.m_States.Pop() as Stack;
        }
    }

    public override void Restore()
    {
        base.__na68b412c4282555f15546cf6();
        if (__n39fa9ec190eee7b6f4dff110() != null)
        {
            this.ResetState();
        }
    }

    protected override void sad(spr5412 fill, ShadingData shading)
    {
        float alpha = __n39fa9ec190eee7b6f4dff110().__n25fc0e7096fc653718202dc3();
        this.ApplyParentFillAlpha(ref alpha);
        BarGeometry state = shading.__n35135aaa6cc23891b40cb3f3() as BarGeometry;
        state.enf(fill.__n35135aaa6cc23891b40cb3f3() as Brush2);
        // Unlike the stroke overload, an image source receives alpha even when it equals 1.
        ImageSource2 image = state.eng() as ImageSource2;
        if (image != null)
        {
            image.rty(alpha);
        }
        else
        {
            spr5154 solid = state.eng() as spr5154;
            if (solid != null && alpha != 1f)
            {
                Point2D color = solid.jso();
                solid.jso(Point2D.aglh((int)(alpha * 255f), color.agld(), color.agle(), color.aglf()));
            }
        }

        if (mpw)
        {
            // Recorded so that the next stroke, while mpw is set, merges its pen into this
            // element.
            this.m_currentGsPath = state;
        }

        this.CurrentContent().emw(state);
    }

    private void ApplyParentFillAlpha(ref float alpha)
    {
        // Walks from the proxy's fnc() state through kny() while __ne29c9c180c6279b0b02abd6a() is
        // true, keeping the minimum fill alpha. Example: own 0.8 and a reached state at 0.5 give
        // 0.5. The cast throws InvalidCastException unless __n39fa9ec190eee7b6f4dff110() returns a
        // LayerProxy.
        spr3954 state = (spr3954)((LayerProxy)__n39fa9ec190eee7b6f4dff110()).fnc();
        while (state.__ne29c9c180c6279b0b02abd6a())
        {
            state = (spr3954)state.kny();
            alpha = Math.Min(alpha, ((ILayerState)state).__n25fc0e7096fc653718202dc3());
        }
    }

    private void ApplyParentStrokeAlpha(ref float alpha)
    {
        // Same walk as ApplyParentFillAlpha, using stroke alpha.
        spr3954 state = (spr3954)((LayerProxy)__n39fa9ec190eee7b6f4dff110()).fnc();
        while (state.__ne29c9c180c6279b0b02abd6a())
        {
            state = (spr3954)state.kny();
            alpha = Math.Min(alpha, ((ILayerState)state).__n811786ad1ae74adfdd20dd03());
        }
    }

    protected override void sad(spr197 text, out ShadingData shading)
    {
        spr1884 oper = text as spr1884;
        // The value read here is discarded, and a text that is not an spr1884 leaves oper null, so
        // this line throws NullReferenceException.
        oper.__n35135aaa6cc23891b40cb3f3();
        AddTextPath(text, out shading);
    }

    public override void MoveTo(float x, float y)
    {
        Emit(string.Format("{0} {1} m", x, y));
    }

    public override void DrawImage(spr5245 image)
    {
        // The image sits at the origin with its own size, inside a fresh group that receives the
        // current matrix's value through abqz.
        ImageData ctx = new ImageData(
            new System.Drawing.PointF(0f, 0f),
            new System.Drawing.SizeF((float)image.__n7a61b53701befdae0eeeffae(), (float)image.__n76a50887d8f1c2e930175542()),
            ((ImageData)image.__n35135aaa6cc23891b40cb3f3()).niw());
        ElementGroup2 cont = new ElementGroup2();
        cont.abqz((spr5418)__n39fa9ec190eee7b6f4dff110().__n9f14025af0065b30e47e23eb().__n35135aaa6cc23891b40cb3f3());
        cont.emw(ctx);

        this.CurrentContent().emw(cont);
    }

    public override void FillPath(spr2534 path)
    {
        // Paths are drawn only while ClipPending is true; otherwise the call does nothing.
        if (!this.m_ClipPending)
        {
            return;
        }

        float alpha = __n39fa9ec190eee7b6f4dff110().__n25fc0e7096fc653718202dc3();
        this.ApplyParentFillAlpha(ref alpha);

        path.nwx(CurrentContent(), alpha, __n7688b6ef52555962d008fff8());
    }

    protected override void sad(ShadingData clip, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (clip == null)
        {
            return;
        }

        // The group is attached before being pushed, so it joins the tree at once, and later
        // drawing lands inside it until ResetState brings back an earlier clip stack.
        ElementGroup2 group = new ElementGroup2();
        CurrentContent().emw(group);

        m_GsStates.Push(group);

        clip = clip.__nb7a56873cd771f2c446d369b();
        // The current matrix is applied first, then (1, 0, 0, -1, 0, h) with h from
        // __n7688b6ef52555962d008fff8(), which maps y to h − y. Example: h = 800 turns y = 100
        // into 700.
        clip.__n19581e27de7ced00ff1ce50b(__n39fa9ec190eee7b6f4dff110().__n9f14025af0065b30e47e23eb());
        clip.__n19581e27de7ced00ff1ce50b(spr874.aasp(1f, 0f, 0f, -1f, 0f, (float)__n7688b6ef52555962d008fff8(), __n81b8a03f97e8787c53fe1a86()));
        BarGeometry state = clip.__n35135aaa6cc23891b40cb3f3() as BarGeometry;

        group.abqz(state.enk());

        switch (fillMode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                group.__n4e07408562bedb8b60ce05c1().enf(System.Drawing.Drawing2D.FillMode.Alternate);

                return;

            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                group.__n4e07408562bedb8b60ce05c1().enf(System.Drawing.Drawing2D.FillMode.Winding);

                return;

            // An unknown mode throws only after the group has been attached and pushed, so the
            // group stays in the tree and on the clip stack.
            default:
                throw new ArgumentOutOfRangeException("FillMode");
        }
    }

    private void AddTextPath(spr197 text, out ShadingData shading)
    {
        double wi;
        spr2797 preWord;

        // shading is always returned null.
        shading = null;

        spr1884 graph = text as spr1884;
        spr4670 path = graph.__n35135aaa6cc23891b40cb3f3() as spr4670;
        if (path == null)
        {
            return;
        }

        // While ClipActive is true, word widths are summed from afkp, and each word's entry is
        // written through gju when the next word starts, using its afkr and its negated afks.
        // Example: words with afkp 5 and 7, no code equal to 32, and __n4a44dc15364204a80fe80e90()
        // = 1 give entries 6 and 8.
        if (this.m_ClipActive)
        {
            spr3666.ba pathkind = new spr3666.ba();

            wi = 0.0;
            preWord = null;
            foreach (spr2797 word in text.__n4523540f1504cd17100c4835().__nc6f3ac57944a531490cd3990())
            {
                // A word that leaves wi at or below zero gets no entry of its own, and wi carries
                // into the next word.
                if (wi > 0.0)
                {
                    if (preWord.__n6b51d431df5d7f141cbececc() == 32)
                    {
                        wi += preWord.__n4fc82b26aecb47d2868c4efb() + preWord.__n4a44dc15364204a80fe80e90();
                    }
                    else
                    {
                        wi += preWord.__n4a44dc15364204a80fe80e90();
                    }
                    pathkind.gju(null, (float)wi, (float)preWord.__n19581e27de7ced00ff1ce50b().afkr, -(float)preWord.__n19581e27de7ced00ff1ce50b().afks);
                    wi = 0.0;
                }

                wi += word.__n19581e27de7ced00ff1ce50b().afkp;
                preWord = word;
            }

            if (preWord != null)
            {
                // The last word is closed the same way, except that a code of 32 adds only
                // __n4fc82b26aecb47d2868c4efb().
                if (preWord.__n6b51d431df5d7f141cbececc() == 32)
                {
                    wi += preWord.__n4fc82b26aecb47d2868c4efb();
                }
                else
                {
                    wi += preWord.__n4a44dc15364204a80fe80e90();
                }
                pathkind.gju(null, (float)wi, (float)preWord.__n19581e27de7ced00ff1ce50b().afkr, -(float)preWord.__n19581e27de7ced00ff1ce50b().afks);
                wi = 0.0;
            }

            path.gih(pathkind.gjw());
        }

        // The path is added whether or not ClipActive is set.
        this.CurrentContent().emw(path);
    }

    public override void Flush()
    {
        Emit("W");
    }

    private static void Emit(string op)
    { }
}
