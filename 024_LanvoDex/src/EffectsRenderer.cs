/*
 * Builds a glow copy of a shape tree. ApplyEffects resolves the glow color and walks the source
 * group with this visitor, which re-creates the group nesting as emptied clones and replaces each
 * path or shape with an outline stroked in the glow color at the glow radius. In Simplified mode
 * each outline is rendered at once and the tree is returned as is. In other modes, a non-opaque
 * alpha is applied to the whole tree and a blur is added.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class EffectsRenderer : IShapeVisitor
{
	private readonly DmlEffectsRenderingModeCore renderingMode;

	private readonly double glowRadius;

	private readonly ColorValue2 glowColor;

	private readonly ShapeGroup2 rootGroup;

	/// <summary>
	/// Output groups, with rootGroup at the bottom, so CurrentGroup has a target as long as
	/// BeginGroup and EndGroup calls stay balanced.
	/// </summary>
	private readonly Stack groupStack = new Stack();

	private EffectsRenderer(double radius, ColorValue2 color, DmlEffectsRenderingModeCore mode)
	{
		glowRadius = radius;
		glowColor = color;
		renderingMode = mode;
		rootGroup = new ShapeGroup2();
		groupStack.Push(rootGroup);
	}

	internal static ShapeGroup2 ApplyEffects(ShapeGroup2 group, GlowEffect glow, EffectRenderingContext context)
	{
		DmlEffectsRenderingModeCore mode = context.GetOptions().GetEffectsRenderingMode();
		ColorValue2 color = glow.GlowColor.Resolve(context.GetTheme(), (IFilter)null);
		// Alpha is read before Fine mode forces the color opaque, so the original transparency can
		// still be applied to the whole glow group below.
		int alpha = color.GetAlpha();
		if (mode == DmlEffectsRenderingModeCore.Fine)
		{
			color = new ColorValue2(255, color);
		}
		EffectsRenderer renderer = new EffectsRenderer(glow.GlowRadius, color, mode);
		group.Accept(renderer);
		if (mode == DmlEffectsRenderingModeCore.Simplified)
		{
			// Simplified outlines were already rendered in DrawPath or DrawShape, so no alpha pass
			// and no blur are added.
			return renderer.CurrentGroup;
		}
		ShapeGroup2 glowGroup;
		// A fully opaque glow needs no alpha pass; any other alpha is applied to the group as a
		// whole.
		if (alpha == 255)
		{
			glowGroup = renderer.CurrentGroup;
		}
		else
		{
			glowGroup = ShapeFactory.ApplyResolution(renderer.CurrentGroup, alpha, PsUnits.Emu);
		}
		ShadowBuilder builder = new ShadowBuilder(context);
		// This is integer division, so a radius of 7.9 becomes 7 and then 3 before conversion.
		builder.SetBlurRadius((double)UnitConverter.ToEmu((int)glow.GlowRadius / 2));
		return builder.ApplyEffect(glowGroup);
	}

	public override void BeginGroup(ShapeGroup2 group)
	{
		PushGroup(group);
	}

	public override void EndGroup(ShapeGroup2 group)
	{
		PopGroup();
	}

	public override void DrawPath(PdfPath2 path)
	{
		PdfPath2 obj = path.Clone(true);
		// The brush is cleared so only the widened stroke forms the glow.
		obj.SetBrush((BrushBase)null);
		obj.SetPen(new PenDefinition(glowColor, (float)glowRadius));
		obj.GetPen().LineJoin = LineJoin.Round;
		if (renderingMode == DmlEffectsRenderingModeCore.Simplified)
		{
			CurrentGroup.AddChild(ShapeFactory.Render(obj, glowRadius, glowColor));
			return;
		}
		CurrentGroup.AddChild(obj);
	}

	public override void DrawShape(ShapeElement shape)
	{
		PdfPath2 obj = PdfPath2.FromGeometry(shape.GetGeometry());
		obj.SetPen(new PenDefinition(glowColor, (float)glowRadius));
		obj.GetPen().LineJoin = LineJoin.Round;
		if (renderingMode == DmlEffectsRenderingModeCore.Simplified)
		{
			CurrentGroup.AddChild(ShapeFactory.Render(obj, glowRadius, glowColor));
			return;
		}
		CurrentGroup.AddChild(obj);
	}

	private void PushGroup(ShapeGroup2 group)
	{
		ShapeGroup2 val = CloneGroup(group);
		// The clone is attached to its parent before it is pushed, so the output mirrors the
		// source hierarchy.
		CurrentGroup.AddChild(val);
		groupStack.Push(val);
	}

	private void PopGroup()
	{
		groupStack.Pop();
	}

	private ShapeGroup2 CloneGroup(ShapeGroup2 group)
	{
		ShapeGroup2 val = (ShapeGroup2)group.Clone();
		// The clip and children are dropped, so the copy keeps the group's other properties but
		// holds only glow outlines.
		val.SetClipPath((PdfPath2)null);
		val.ClearChildren();
		return val;
	}

	private ShapeGroup2 CurrentGroup
	{
		get
		{
			return (ShapeGroup2)groupStack.Peek();
		}
	}
}
