/*
 * Builds a tree of entity groups on an EntityCanvas instead of painting pixels. The constructor
 * roots a RenderContext at an initial group. Each drawing call adds entities to CurrentContainer,
 * which is the top of imageStack (clip groups pushed by FillPath) or, when that is empty, the
 * innermost open group on graphicsStack. BeginGroup/BeginLayer and SaveState park the current
 * image stack on stateStack, and EndGroup/EndLayer and Finish restore it, so these calls must
 * nest. Fill and stroke alpha are reduced to the smallest value found up the content-node ancestry
 * before entities are added or rendered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Decrypt;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.Decoder;
using LanvoDex.Graphics;
using LanvoDex.General.Render.ViewLayer.Entities;
using FillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;
using LineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using LineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;

/// <summary>
/// 透明层对象，该对象用于描述一个透明层
/// </summary>
class TransparencyLayer : RenderBase, IDisposable
{
    #region 成员变量

    // save-restore state stack
    /// <summary>
    /// 状态栈
    /// </summary>
	private Stack stateStack;

    // clone-restore graphics stack
    /// <summary>
    /// graphics栈
    /// </summary>
	private Stack graphicsStack; 

    // push-pop image stack (one for each clone-restore graphics stack element)
    /// <summary>
    /// 图像栈
    /// </summary>
	private Stack imageStack;

    // image the transparent layer is currently painted on
    /// <summary>
    /// 将要透明绘制的图形
    /// </summary>
    private EntityCanvas surface;

    // pattern fill paint state, if filling is currently done with a pattern (special case)
    //special case
    /// <summary>
    /// 一种特殊情况的填充状态
    /// </summary>
    private PaintBuilder patternPaint;

    // state for types of masks
    /// <summary>
    /// 形状蒙版
    /// </summary>
    private bool clipActive;

    /// <summary>
    /// 目标对象类型蒙版
    /// </summary>
    private bool drawingEnabled;


    /// <summary>
    /// While false, Render returns without drawing. The field defaults to false.
    /// </summary>
    public bool IsDrawingEnabled
    {
        get
        {
            return drawingEnabled;
        }
        set
        {
            drawingEnabled = value;
        }
    }



    /// <summary>
    /// When true, BuildTextClip appends a path built from the text run's glyph advances to the
    /// shape list before adding it.
    /// </summary>
    public bool IsClipActive
    {
        get
        {
            return clipActive;
        }
        set
        {
            clipActive = value;
        }
    }

    #endregion

    #region 构造器

    /// <summary>
    /// 构造器
    /// </summary>
    /// <param name="canvas">绘制上下文</param>
    public TransparencyLayer(PdfCanvas canvas)
        : this(canvas, TransformFactory.CreateDefault(LayerType.GDIPlus))
    {
        graphicsStack.Push(new EntityGroup());
    }

    /// <summary>
    /// 构造器
    /// </summary>
	public TransparencyLayer(PdfCanvas canvas, Transform transform)
        : base(LayerType.PS, canvas, transform)
	{
		// The stacks must exist before CurrentContainer is read a few lines below, because it
		// peeks both imageStack and graphicsStack.
		this.stateStack = new Stack();
		this.graphicsStack = new Stack();
		this.imageStack = new Stack();

		// Throws InvalidCastException if the canvas is not an EntityCanvas.
		this.surface = (EntityCanvas)canvas;
		graphicsStack.Push(new EntityGroup());
		// The image stack is still empty, so CurrentContainer here is the group just pushed. It
		// becomes the root of a context sized to this layer.
		RenderContext item = new RenderContext(
			(float)GetWidth(), 
			(float)GetHeight());
        item.SetRoot(CurrentContainer);
		surface.GetElements().Add(item);

        // Stroke and fill both start as black.
        GetState().SetStrokeBrush(new RgbColor(0, 0, 0));
        GetState().SetFillBrush(new RgbColor(0, 0, 0));
	}

    #endregion

    #region 绘制操作

    /// <summary>
    /// Pushes a fresh group, then parks the current image stack and starts an empty one. Until
    /// EndGroup, CurrentContainer is the new group, and clip groups opened outside it do not
    /// capture its content.
    /// </summary>
    public override void BeginGroup(GroupDescriptor group)
    {
        graphicsStack.Push(new EntityGroup());
        PushImageStack();
    }

    public override void EndGroup(GroupDescriptor group)
    {
        // The image stack is restored and the group popped before CurrentContainer is read. The
        // finished group is therefore added to the enclosing clip group or parent group.
        PopImageStack();
        EntityGroup item = graphicsStack.Pop() as EntityGroup;
        CurrentContainer.Add(item);
    }

    public override void BeginLayer(GroupDescriptor group)
    {
        graphicsStack.Push(new EntityGroup());
        PushImageStack();
    }

	public override void EndLayer(GroupDescriptor group)
    {
        // Unlike EndGroup, the popped group is added to no container. Only the descriptor is
        // stored on the state.
        graphicsStack.Pop();
		GetState().SetGroup(group);
		PopImageStack();
    }

    public override void MultiplyTransform(
        float m11, float m12, float m21, float m22, float dx, float dy)
    {          
        Transform lt_tmp = GetState().GetTransform();
        // Copies the current transform into a GDI+ Matrix so that Matrix.Multiply can compose it
        // with the new matrix.
        Matrix clone_matrix = new Matrix(lt_tmp.GetM11(), lt_tmp.GetM12(), lt_tmp.GetM21(), lt_tmp.GetM22(), lt_tmp.GetOffsetX(), lt_tmp.GetOffsetY());

        Matrix concat_matrix = new Matrix(m11, m12, m21, m22, dx, dy);
		
        // Matrix.Multiply prepends by default, so the new matrix applies before the existing one.
        // Example: current translation (10,0) and new scale 2 map point (1,0) to (2,0), then to
        // (12,0).
        clone_matrix.Multiply(concat_matrix);
        

        // Elements come back in the order m11, m12, m21, m22, dx, dy, matching SetElements.
        float[] elements = clone_matrix.Elements;
        this.GetState().GetTransform().SetElements(
            elements[0], elements[1], elements[2], elements[3], 
            elements[4], elements[5]);
    }
    #endregion

    #region 图像相关方法

    public override PdfCanvas Surface
    {
        get
        {
            Trace("8");
            return surface;
        }
    }

    public override bool IsTransparencySupported
    {
        get
        {
            return true;
        }
    }

    // gets the painting part of the current graphics state
    // (current painting graphics p.142 point 4)
    /// <summary>
    /// get painting part of current Graphics
    /// </summary>
    public EntityGroup CurrentContainer
    {
        // Stack.Peek throws on an empty stack, so graphicsStack must not be popped more times than
        // it was pushed.
        get
        {
            if (imageStack.Count > 0) 
            {
                return imageStack.Peek() as EntityGroup;
            }
            return graphicsStack.Peek() as EntityGroup;
        }
    }

    public override void Save(Stream output, ExportOptions options)
    {
        // Nothing is written to output.
        Trace("10");
    }

    #endregion

    #region 返回.Net等效枚举

    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LineCap cap)
    {
        switch (cap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
			case LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
			default:
                // Any unrecognized cap maps to Square.
                return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    internal static DashCap ToGdiDashCap(LineCap cap)
    {
        switch (cap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
			case LineCap.SquareCap:
                // GDI+ DashCap has only Flat, Round and Triangle, so square caps cannot be kept on
                // dashes.
                return System.Drawing.Drawing2D.DashCap.Flat;// 虚线线帽效果跟实线一样
			default:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
    }

    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LineJoin join)
    {
        switch (join)
        {
            case LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
			case LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
			default:
                // Any unrecognized join maps to Miter.
                return System.Drawing.Drawing2D.LineJoin.Miter;
        }
    }

    #endregion
    #region 画图

    /// <summary>
    /// 创建话图区域
    /// </summary>
    protected override void DrawPath(PathDescriptor path, RenderStyle style)
    {
        // In pattern mode, DrawImage has already added the paint and stored it here. This path
        // only supplies its shape and pen width, then clears it. No new entity is added.
        if (patternMode && patternPaint != null)
        {
            patternPaint.SetShape(path.GetShape() as ShapeInfo);
            if (patternPaint.GetPen() != null)
            {
                patternPaint.GetPen().SetWidth((float)ScaleLength(GetState().GetLineWidth()));
            }
            patternPaint = null;
            return;
        }

        path.SetLineWidth((float)ScaleLength(GetState().GetLineWidth()));
        if (path.GetLineWidth() == 0f)
        {
            // A zero scaled width becomes 1, so hairlines still draw.
            path.SetLineWidth(1f);
        }

        ShapeInfo lm_shape = path.GetShape() as ShapeInfo;
        System.Drawing.Drawing2D.LineCap lm_lin_cap = ToGdiLineCap(GetState().GetLineCap());
        // Dashing applies only when the pattern has a gap entry whose magnitude exceeds 0.01.
        // Otherwise the stroke stays solid.
        if (GetState().GetDashPattern() != null
            && GetState().GetDashPattern().Length > 1
            && Math.Abs(GetState().GetDashPattern()[1]) > 0.01f)
        {
            int count = GetState().GetDashPattern().Length;
            lm_shape.SetWidth(1f);
            float[] dashes = new float[count];
            Array.Copy(GetState().GetDashPattern(), 0, dashes, 0, count);
            for (int i = 0; i < dashes.Length; i++)
            {
                // GDI+ dash lengths are multiples of pen width, so each scaled length is divided
                // by the line width. Example: a scaled dash of 6 at width 2 becomes 3.
                dashes[i] = (float)ScaleLength(dashes[i]) / path.GetLineWidth();
            }
            // Round and square caps stick out past each dash, so one width unit moves from the
            // first gap to the first dash. Example: [3, 1.5] becomes [4, 0.5], then the clamp
            // below makes it [4, 1].
            if (lm_lin_cap != System.Drawing.Drawing2D.LineCap.Flat)
            {
                dashes[0] += 1f;
                if (dashes.Length > 1)
                {
                    dashes[1] -= 1f;
                }
            }
            for (int i = 0; i < dashes.Length; i++)
            {
                // No dash or gap may be shorter than one line width.
                if (dashes[i] < 1f)
                {
                    dashes[i] = 1f;
                }
            }
            lm_shape.SetDashPattern(dashes);
            lm_shape.SetDashCap(ToGdiDashCap(GetState().GetLineCap()));
        }

        lm_shape.SetStartCap(lm_lin_cap);
        lm_shape.SetLineJoin(ToGdiLineJoin(GetState().GetLineJoin()));
        lm_shape.SetMiterLimit(GetState().GetMiterLimit());
        lm_shape.SetEndCap(lm_lin_cap);

        PaintBuilder paint = style.GetPaint() as PaintBuilder;
        paint.SetShape(path.GetShape() as ShapeInfo);
        float num = GetState().GetStrokeAlpha();
        this.ApplyStrokeAlpha(ref num);
        // Alpha is changed only when it is below the inherited value of 1. An opacity mask takes
        // the value directly. A solid brush gets it as color alpha, truncated: 0.5 gives 127.
        if (num != 1f)
        {
            OpacityMask go2 = paint.GetPen().GetBrush() as OpacityMask;
            if (go2 != null)
            {
                go2.SetOpacity(num);
            }
            else
            {
                SolidFill go = paint.GetPen().GetBrush() as SolidFill;
                if (go != null)
                {
                    ArgbColor rr = go.GetColor();
                    go.SetColor(
                        ArgbColor.FromArgb((int)(num * 255.0f), rr.GetRed(), rr.GetGreen(), rr.GetBlue()));
                }
            }
        }
        CurrentContainer.Add(paint);
    }

    protected override void DrawImage(ImageContext image, RenderStyle style)
    {
        // Unlike DrawPath, an opacity mask receives the fill alpha even when it is 1. A solid fill
        // is changed only when alpha differs from 1.
        float num = GetState().GetFillAlpha();
        this.ApplyFillAlpha(ref num);
        PaintBuilder tmp_maker = style.GetPaint() as PaintBuilder;
        tmp_maker.SetSource(image.GetSource() as IPaintSource);
        OpacityMask go2 = (tmp_maker.GetFill() as OpacityMask);
        if (go2 != null)
        {
            go2.SetOpacity(num);
        }
        else
        {
            SolidFill go = (tmp_maker.GetFill() as SolidFill);
            if (go != null && num != 1f)
            {
                ArgbColor rr = go.GetColor();
                go.SetColor(
                    ArgbColor.FromArgb((int)(num * 255.0f), rr.GetRed(), rr.GetGreen(), rr.GetBlue()));
            }
        }
        // In pattern mode the builder is remembered so that the next DrawPath can give it a shape
        // and pen width.
        if (patternMode)
        {
            patternPaint = tmp_maker;
        }
        CurrentContainer.Add(tmp_maker);
    }

    private void PushImageStack()
    {
        // Shares stateStack with SaveState, so group and save calls must be balanced in nesting
        // order.
        stateStack.Push(imageStack);
        imageStack = new Stack();
    }

	private void PopImageStack()
    {
        // With nothing parked, the current image stack stays as it is.
        if (stateStack.Count > 0)
        {
			imageStack = stateStack.Pop() as Stack;
        }
	}

    /// <summary>
    /// Walks up from the state's content node through every ancestor, keeping the smallest fill
    /// alpha. Example: a start of 0.8 with ancestors at 0.5 and 1 yields 0.5. Each cast throws if a
    /// node is not of the expected type.
    /// </summary>
    private void ApplyFillAlpha(ref float alpha)
    {
        ContentNode node = (ContentNode)((DocumentNode)GetState()).GetContentNode();
        while (node.HasParent())
        {
            node = (ContentNode)node.GetParent();
            alpha = Math.Min(alpha, ((MetricsProvider)node).GetFillAlpha());
        }
    }

    /// <summary>
    /// Same walk as ApplyFillAlpha, but over stroke alpha.
    /// </summary>
    private void ApplyStrokeAlpha(ref float alpha)
    {
        ContentNode node = (ContentNode)((DocumentNode)GetState()).GetContentNode();
        while (node.HasParent())
        {
            node = (ContentNode)node.GetParent();
            alpha = Math.Min(alpha, ((MetricsProvider)node).GetStrokeAlpha());
        }
    }

    #endregion

    #region 一些"非"概念

    public override void SaveState()
    {
        base.PushState();
        stateStack.Push(imageStack);
        // Stack.Clone is shallow, so the saved clip groups are shared. Groups pushed after this
        // point vanish when Finish restores the parked stack.
        imageStack = (imageStack.Clone() as Stack);
    }

    public override void Finish()
    {
        // The image stack is restored only if a state remains after popping.
        base.PopState();
        if (GetState() != null)
        {
            PopImageStack();
        }
    }

    /// <summary>
    /// 如果mask 绘制应该使用此函数进行
    /// </summary>
    protected override void PrepareContent(ContentItem content, out RenderStyle style)
    {
        ContentStream lm_spr = content as ContentStream;
        lm_spr.GetShapes();
        // Builds the clip content and returns the style through BuildTextClip.
        this.BuildTextClip(content, out style);
    }

    /// <summary>
    /// 仅仅是做了一个绘制剪切的坑而已
    /// </summary>
    public override void SetPosition(float x, float y)
    {
        Trace(string.Format("17 {0} {1}", x, y));
    }

    public override void AddPageBackground(PageInfo page)
    {
		// A page-sized rectangle at the origin, colored from the page background. The background
		// cast throws if it is not a RectangleEntity.
		RectangleEntity lm_el = new RectangleEntity(
            new PointF(0f, 0f), 
            new SizeF((float)page.GetWidth(), (float)page.GetHeight()),
            ((RectangleEntity)page.GetBackground()).GetColor());

        EntityGroup pg = new EntityGroup();
        // Wrapping the rectangle in a group lets it take the current transform without changing
        // the container's own transform.
        pg.SetTransform((MatrixEntity)GetState().GetTransform().GetEntity());
        pg.Add(lm_el);
        CurrentContainer.Add(pg);
    }

    public override void Render(PageRenderer renderer)
    {
        if (!drawingEnabled)
        {
            return;
        }
        float num = GetState().GetFillAlpha();
        this.ApplyFillAlpha(ref num);
        // The renderer receives the current container, the alpha after ancestor reduction and the
        // layer height.
        renderer.Render(CurrentContainer, num, GetHeight());
    }

    /// <summary>
    /// 绘制前的设置
    /// </summary>
    protected override void FillPath(RenderStyle style, FillMode mode)
    {
        // A null style adds nothing.
        if (style == null)
        {
            return;
        }
        EntityGroup pg = new EntityGroup();
        CurrentContainer.Add(pg);
        // The clip group is pushed on imageStack, so all later drawing lands inside it until
        // SaveState/Finish or group nesting restores an earlier image stack.
        imageStack.Push(pg);
        // The style is cloned so that the transforms below leave the caller's copy unchanged.
        style = style.Clone();
        style.ApplyTransform(GetState().GetTransform());
        // Flips the y-axis about the layer height: y' = height - y. Example: with height 800, y
        // 100 becomes 700.
        style.ApplyTransform(TransformFactory.Create(1f, 0f, 0f, -1f, 0f,
            (float)GetHeight(), GetLayerType()));
        PaintBuilder tmp_maker = style.GetPaint() as PaintBuilder;
        pg.SetClip(tmp_maker.GetClip());
        switch (mode)
        {
            case FillMode.Alternate:
                pg.GetClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                pg.GetClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // An unrecognized mode throws only after the clip group has been added and pushed.
                throw new ArgumentOutOfRangeException("");
        }
    }

    /// <summary>
    /// 创建剪切区域核心方法
    /// </summary>
    private void BuildTextClip(ContentItem content, out RenderStyle style)
	{
		// When the content has no shape list, style stays null and nothing is added.
		style = null;
        ContentStream modpath = content as ContentStream;
        ShapeList lm_path = modpath.GetShapes() as ShapeList;
		if (lm_path == null)
        {
            return;
        }

        if (clipActive)
        {
            double num = 0.0;

            PathBuilder.PathBuilderState job = new PathBuilder.PathBuilderState();
            GlyphInfo glyph = null;
            foreach (GlyphInfo item in content.GetTextRun().GetGlyphs())
            {
                // Each glyph after the first emits its predecessor: the accumulated advance plus
                // spacing, with word spacing added for code 32, at the predecessor's offsets.
                // Example: 'a' (advance 5) then a space (advance 3), with char spacing 1 and word
                // spacing 2, emit 6 for 'a'.
                if (num > 0.0)
                {
                    if (glyph.GetCharCode() == 32)
                    {
                        num += glyph.GetWordSpacing() + glyph.GetCharSpacing();
                    }
                    else
                    {
                        num += glyph.GetCharSpacing();
                    }
                    job.AddGlyph((PathBuilder.PathCommand)null, (float)num,
                        (float)glyph.GetMetrics().OffsetX, -(float)glyph.GetMetrics().OffsetY);
                    num = 0.0;
                }
                num += item.GetMetrics().Advance;
                glyph = item;
            }
            // For the last glyph, a space adds only word spacing and any other glyph adds only
            // char spacing. In the example above, the trailing space emits 3 + 2 = 5.
            if (glyph != null)
            {
                if (glyph.GetCharCode() == 32)
                {
                    num += glyph.GetWordSpacing();
                }
                else
                {
                    num += glyph.GetCharSpacing();
                }
                job.AddGlyph((PathBuilder.PathCommand)null, (float)num,
                    (float)glyph.GetMetrics().OffsetX, -(float)glyph.GetMetrics().OffsetY);
            }
            lm_path.AddPath(job.GetPath());
        }
        // The shape list is added whether or not clipping is active.
        CurrentContainer.Add(lm_path);
	}
    #endregion

    #region 释放

	public override void Dispose()
	{
		// Releases nothing; it only traces.
		Trace("11");
	}

	/// <summary>
	/// Dispose接口实现
	/// </summary>
	void IDisposable.Dispose()
	{
		Dispose();
	}

    /// <summary>
    /// The body is empty, so every Trace call has no effect.
    /// </summary>
    private static void Trace(string message)
    {
    }
    #endregion
}
