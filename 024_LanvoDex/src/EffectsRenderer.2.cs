/*
 * Walks a content tree as a visitor and rebuilds it as a tree of outlines for a soft edge effect.
 * Groups are copied without children and pushed on a stack, so each traced outline is added to the
 * copy of its own group. Shapes are cloned without fill, and pictures become their bounding
 * rectangles, both stroked with the soft-edge color at a width equal to the radius. In simple mode
 * each outline is wrapped by CreateOutline and the tree is returned as it is. In fine mode the
 * strokes are drawn opaque, the original alpha is applied to the whole tree, and the tree is
 * blurred.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

/// <summary>
/// Traces the outlines of shapes and pictures so that a soft edge effect can be built from them.
/// </summary>
internal class EffectsRenderer : ContentVisitor
{
	private readonly DmlEffectsRenderingModeCore _embedEffectsRenderingMode;
	private readonly double _lineWidthMetric;
	private readonly ColorValue _lineColor;
	private readonly LayoutNode _target;
	private readonly Stack _paths = new Stack();

	private EffectsRenderer(double lineWidthMetric, ColorValue lineColor, DmlEffectsRenderingModeCore embedEffectsRenderingMode)
	{
		_lineWidthMetric = lineWidthMetric;
		_lineColor = lineColor;
		_embedEffectsRenderingMode = embedEffectsRenderingMode;
		_target = new LayoutNode();
		// The root stays at the bottom of the stack, so CurrentPath always has a target, even for
		// content with no groups.
		_paths.Push(_target);
	}

	/// <summary>
	/// Creates the effect tree of the outlines of the given content. In the fine mode the traced
	/// outlines are blurred by half of the soft edge radius.
	/// </summary>
	internal static LayoutNode CreateEffectTree(LayoutNode original, DmlSoftEdgeNode softEdge, ActionContext renderContext)
	{
		DmlEffectsRenderingModeCore embedEffectsRenderingMode = renderContext.GetRenderingOptions().Primary();
		ColorValue lineColor = softEdge.GetColor().Resolve(renderContext.GetColorScheme(), null);
		int alpha = lineColor.A;
		if (embedEffectsRenderingMode == DmlEffectsRenderingModeCore.Fine)
		{
			// The strokes are drawn fully opaque here, and the saved alpha is applied once to the
			// whole tree below.
			lineColor = new ColorValue(255, lineColor);
		}

		EffectsRenderer result = new EffectsRenderer(softEdge.GetRadius(), lineColor, embedEffectsRenderingMode);
		((ChartElement)original).Accept(result);
		if (embedEffectsRenderingMode == DmlEffectsRenderingModeCore.Simple)
		{
			return result.CurrentPath;
		}

		LayoutNode content;
		if (alpha == 255)
		{
			content = result.CurrentPath;
		}
		else
		{
			content = EffectFactory2.ApplyAlpha(result.CurrentPath, alpha, PsUnits.Emu);
		}

		BlurEffect blur = new BlurEffect(renderContext);
		// The radius is in EMU and is halved by integer division before conversion; a radius of
		// 12700 EMU gives 6350 EMU, which is half a point.
		blur.SetOpacity(UnitConverter.EmuToPoints((int)softEdge.GetRadius() / 2));
		return blur.Apply(content);
	}

	public override void EnterGroup(LayoutNode group)
	{
		BeginGroup(group);
	}

	public override void ExitGroup(LayoutNode group)
	{
		EndGroup();
	}

	public override void RenderShape(ChartPath path)
	{
		ChartPath outline = path.Clone(true);
		outline.SetFill(null);
		outline.SetStroke(new Pen2(_lineColor, (float)_lineWidthMetric));
		outline.GetStroke().SetLineJoin(LineJoin.Round);
		if (_embedEffectsRenderingMode == DmlEffectsRenderingModeCore.Simple)
		{
			CurrentPath.Add((ChartElement)EffectFactory2.CreateOutline(outline, _lineWidthMetric, _lineColor));
			return;
		}
		CurrentPath.Add(outline);
	}

	public override void RenderPicture(ImageElement2 picture)
	{
		ChartPath outline = ChartPath.FromRectangle(picture.GetBounds());
		outline.SetStroke(new Pen2(_lineColor, (float)_lineWidthMetric));
		outline.GetStroke().SetLineJoin(LineJoin.Round);
		if (_embedEffectsRenderingMode == DmlEffectsRenderingModeCore.Simple)
		{
			CurrentPath.Add((ChartElement)EffectFactory2.CreateOutline(outline, _lineWidthMetric, _lineColor));
			return;
		}
		CurrentPath.Add(outline);
	}

	private void BeginGroup(LayoutNode group)
	{
		LayoutNode emptyGroup = CreateEmptyGroup(group);
		CurrentPath.Add(emptyGroup);
		_paths.Push(emptyGroup);
	}

	private void EndGroup()
	{
		// Pops only the stack; the copied group was already added to its parent in BeginGroup.
		_paths.Pop();
	}

	private LayoutNode CreateEmptyGroup(LayoutNode group)
	{
		LayoutNode newGroup = (LayoutNode)group.DeepCopy();
		// The copy keeps the group's own properties but drops its links and children, which the
		// visitor then fills with outlines.
		newGroup.Sibling = null;
		newGroup.ClearChildren();
		return newGroup;
	}

	private LayoutNode CurrentPath
	{
		get
		{
			return (LayoutNode)_paths.Peek();
		}
	}
}
