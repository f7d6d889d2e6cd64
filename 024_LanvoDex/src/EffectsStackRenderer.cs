/*
 * Rebuilds a ChartElement tree as an effect layer by visiting it and copying each path or image as
 * an outline stroked in one color and width. Groups are cloned empty and nested through a stack
 * that mirrors the visit. ApplyEffects picks the mode and returns that copy directly in Simplified
 * mode. In other modes it first applies the alpha read from aaod when that alpha is not 255, then
 * blurs the result.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
internal class EffectsStackRenderer : RenderVisitor
{
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore renderingMode;
    private readonly double lineWidth;
    private readonly AlignmentMode color;
    private readonly System.Collections.Stack groupStack;
    /// <summary>
    /// The stack starts holding a fresh root (askq), so CurrentGroup always has a group to peek
    /// during the visit and the root collects every top-level shape.
    /// </summary>
    private EffectsStackRenderer(double A_0, AlignmentMode A_1, LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore A_2)
    {
        groupStack = new System.Collections.Stack();
        lineWidth = A_0;
        color = A_1;
        renderingMode = A_2;
        askq = new ChartElement();
        groupStack.Push(askq);
    }

	internal static ChartElement ApplyEffects(ChartElement A_0, RenderContext A_1, RenderingContext A_2)
	{
		LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore mode = A_2.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971();
		AlignmentMode effectColor = A_1.lfi().__n6b86b273ff34fce19d6b804e(A_2.__ne7f6c011776e8db7cd330b54(), null);
		// The alpha is read before Fine mode rebuilds the color, so the later check against 255
		// still sees the original value.
		int alpha = effectColor.aaod();
		if (mode == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Fine)
		{
			effectColor = new AlignmentMode(255, effectColor);
		}

		EffectsStackRenderer renderer = new EffectsStackRenderer(A_1.lfj(), effectColor, mode);
		A_0.__n454f63ac30c8322997ef025e(renderer);
		if (mode == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Simplified)
		{
			return renderer.CurrentGroup();
		}

		ChartElement source = alpha == 255 ? renderer.CurrentGroup() : EffectFactory.amli(renderer.CurrentGroup(), alpha, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu);
		BlurEffect blur = new BlurEffect(A_2);
		// The width is cast to int before halving, so a width of 5 gives 5 / 2 = 2 before alel
		// converts it.
		blur.Radius(AngleConverter.alel((int)A_1.lfj() / 2));
		return blur.__nd4735e3a265e16eee03f5971(source);
	}

    public override void VisitGroup(ChartElement A_0)
    {
        PushGroup(A_0);
    }
    public override void EndGroup(ChartElement A_0)
    {
        PopGroup();
    }
    public override void RenderPath(Canvas2 A_0)
    {
        Canvas2 shape = A_0.iha(true);
        // Clearing the brush and setting a stroke of the effect color and width with round joins
        // leaves only the outline for the effect.
        shape.iha((Brush2)null);
        shape.iha(new LineStyle(color, (float)lineWidth));
        shape.iha().ygf(LineJoin.Round);
        // In Simplified mode the shape goes through EffectFactory.amli with the width and color
        // instead of being added as it is.
        if (renderingMode == DmlEffectsRenderingModeCore.Simplified)
        {
            this.CurrentGroup().igr(EffectFactory.amli(shape, lineWidth, color));
            return;
        }
        this.CurrentGroup().igr(shape);
    }
    public override void RenderShape(ImageData A_0)
    {
        Canvas2 shape = Canvas2.ihc(A_0.aglq());
        shape.iha(new LineStyle(color, (float)lineWidth));
        shape.iha().ygf(LineJoin.Round);
        if (renderingMode == DmlEffectsRenderingModeCore.Simplified)
        {
            this.CurrentGroup().igr(EffectFactory.amli(shape, lineWidth, color));
            return;
        }
        this.CurrentGroup().igr(shape);
    }
    private void PushGroup(ChartElement A_0)
    {
        // The clone is added to the current group before it is pushed, so later shapes land inside
        // it and the nesting matches the source tree.
        ChartElement shapeGraphics = CloneGroup(A_0);
        this.CurrentGroup().igr(shapeGraphics);
        groupStack.Push(shapeGraphics);
    }
    private void PopGroup()
    {
        groupStack.Pop();
    }
    private ChartElement CloneGroup(ChartElement A_0)
    {
        ChartElement shapeGraphics = (ChartElement)A_0.__n0fd42b3f73c448b34940b339();
        shapeGraphics.ahyb(null);
        shapeGraphics.igs();
        return shapeGraphics;
    }
    private ChartElement CurrentGroup()
    {
        return (ChartElement)groupStack.Peek();
    }
}
