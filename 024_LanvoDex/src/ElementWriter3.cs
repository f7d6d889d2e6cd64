/*
 * Collects DrawingML shape effects, one per effect type, and layers their outputs around a
 * rendered canvas. ApplyEffects returns the canvas untouched when the rendering options turn
 * effects off or when no stored effect reports itself enabled. Otherwise it wraps the canvas in a
 * group node with a fresh transform, and RenderEffects chains the effects in a fixed order. Each
 * effect's result is either fed into the next one or gathered into a new group.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ElementWriter3
{
	/// <summary>
	/// A Hashtable indexer returns null for a missing key, and HasEffect relies on that.
	/// </summary>
	private readonly Hashtable effects = new Hashtable();

	internal void Add(DmlEffect effect)
	{
		if (effect != null)
		{
			// Indexer assignment replaces an earlier effect of the same type rather than throwing.
			this.effects[effect.EffectType()] = effect;
		}
	}

	internal Canvas3 ApplyEffects(Canvas3 canvas, ActionContext context)
	{
		if (context.RenderingOptions().EffectsRenderingMode() == DmlEffectsRenderingModeCore.None)
		{
			return canvas;
		}
		if (!this.HasActiveEffects())
		{
			return canvas;
		}
		// The wrapper carries its own TransformMatrix, so effects work on a group node rather than
		// on the bare canvas.
		LayoutNode node = new LayoutNode();
		node.AddChild((ChartElement) canvas);
		node.Marker(new TransformMatrix());
		return this.RenderEffects(node, context);
	}

	private Canvas3 RenderEffects(LayoutNode node, ActionContext context)
	{
		BoundsCalculator2 boundsCalculator = new BoundsCalculator2();
		// These bounds are taken before any effect changes the node, so they are the baseline for
		// the reflection offset below.
		RectangleF bounds = boundsCalculator.GetBounds((ChartElement) node);
		if (this.HasEffect(DmlShapeEffectType.FillOverlay))
		{
			node = this.GetEffect(DmlShapeEffectType.FillOverlay).Apply(node);
		}
		if (this.HasEffect(DmlShapeEffectType.InnerShadow))
		{
			LayoutNode innerShadow = this.GetEffect(DmlShapeEffectType.InnerShadow).Apply(node);
			node = Combine(new LayoutNode[] { node, innerShadow });
		}
		// Preset shadow is built before soft edges, so it uses the unsoftened node, while blur,
		// glow and outer shadow use the softened one.
		LayoutNode presetShadow = null;
		if (this.HasEffect(DmlShapeEffectType.PresetShadow))
		{
			presetShadow = this.GetEffect(DmlShapeEffectType.PresetShadow).Apply(node);
		}
		if (this.HasEffect(DmlShapeEffectType.SoftEdges))
		{
			node = this.GetEffect(DmlShapeEffectType.SoftEdges).Apply(node);
		}
		LayoutNode blur = null;
		if (this.HasEffect(DmlShapeEffectType.Blur))
		{
			blur = this.GetEffect(DmlShapeEffectType.Blur).Apply(node);
		}
		LayoutNode glow = null;
		if (this.HasEffect(DmlShapeEffectType.Glow))
		{
			glow = this.GetEffect(DmlShapeEffectType.Glow).Apply(node);
		}
		LayoutNode outerShadow = null;
		if (this.HasEffect(DmlShapeEffectType.OuterShadow))
		{
			outerShadow = this.GetEffect(DmlShapeEffectType.OuterShadow).Apply(node);
		}
		LayoutNode content = blur != null ? blur : node;
		// Children are added in this order, so shadows and glow come before the content, and blur
		// replaces the plain content when present.
		node = Combine(new LayoutNode[] { presetShadow, outerShadow, glow, content });
		if (this.HasEffect(DmlShapeEffectType.Reflection))
		{
			LayoutNode reflection = this.GetEffect(DmlShapeEffectType.Reflection).Apply(node);
			if (glow != null)
			{
				RectangleF glowBounds = boundsCalculator.GetBounds((ChartElement) glow);
				// If the glow bounds are 120 high and the original bounds are 100 high, the
				// reflection is shifted up by 20.
				float offset = glowBounds.Height - bounds.Height;
				// The reflection is given a matrix when it has none, so the Translate below has a
				// target.
				if (TransformMatrix.AreEqual(reflection.Primary(), null))
				{
					reflection.Marker(new TransformMatrix());
				}
				reflection.Primary().Translate(0f, -offset, MatrixOrder.Append);
			}
			node = Combine(new LayoutNode[] { reflection, node });
		}
		return node;
	}

	/// <summary>
	/// Null entries are skipped, so absent effects add no children, and all-null input yields an
	/// empty group.
	/// </summary>
	private static LayoutNode Combine(params LayoutNode[] nodes)
	{
		LayoutNode group = new LayoutNode();
		for (int index = 0; index < nodes.Length; ++index)
		{
			if (nodes[index] != null)
			{
				group.AddChild((ChartElement) nodes[index]);
			}
		}
		return group;
	}

	private bool HasEffect(DmlShapeEffectType type)
	{
		return this.effects[type] != null;
	}

	private DmlEffect GetEffect(DmlShapeEffectType type)
	{
		return (DmlEffect) this.effects[type];
	}

	/// <summary>
	/// Returns false for an empty table and true if any stored effect is enabled.
	/// </summary>
	private bool HasActiveEffects()
	{
		bool flag = false;
		foreach (DmlEffect effect in this.effects.Values)
		{
			flag |= effect.IsEnabled();
		}
		return flag;
	}

	/// <summary>
	/// Counts the stored effects whether or not they are enabled.
	/// </summary>
	internal int EffectCount()
	{
		return this.effects.Count;
	}
}
