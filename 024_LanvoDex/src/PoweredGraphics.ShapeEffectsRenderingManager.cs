/*
 * Keeps at most one shape effect per effect type and applies them to a rendered container in a
 * fixed order. ApplyEffects returns the input unchanged when the context's effects rendering mode
 * is None or no effect is enabled; otherwise it wraps the input and runs the chain, which layers
 * shadows, glow, blur and reflection into new combined elements.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal class ShapeEffectCollection
{
    internal void Add(IShapeEffect A_0)
    {
        if (A_0 != null)
        {
            // A later effect of the same type replaces the earlier one; null is ignored.
            this.effects[A_0.GetEffectType()] = A_0;
        }
    }

    internal ContainerNode2 ApplyEffects(ContainerNode2 A_0, ActionContext A_1)
    {
        if (A_1.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() == DmlEffectsRenderingModeCore.None)
        {
            return A_0;
        }
        if (!this.HasEnabledEffects())
        {
            return A_0;
        }
        LayoutElement2 wrapper = new LayoutElement2();
        wrapper.Add3(A_0);
        wrapper.SetParentElement(new TransformMatrix2());
        return this.ApplyEffectChain(wrapper, A_1);
    }

    private ContainerNode2 ApplyEffectChain(LayoutElement2 A_0, ActionContext A_1)
    {
        BoundsMeasurer measurer = new BoundsMeasurer();
        // The bounds are measured before any effect so the glow's growth can be found later.
        RectangleF bounds = measurer.MeasureBounds(A_0);
        if (this.HasEffect(DmlShapeEffectType.FillOverlay))
        {
            A_0 = this.GetEffect(DmlShapeEffectType.FillOverlay).Apply(A_0);
        }
        if (this.HasEffect(DmlShapeEffectType.InnerShadow))
        {
            LayoutElement2 innerShadow = this.GetEffect(DmlShapeEffectType.InnerShadow).Apply(A_0);
            // The inner shadow is added after the body it was built from.
            A_0 = Combine(new LayoutElement2[] { A_0, innerShadow });
        }
        LayoutElement2 presetShadow = null;
        if (this.HasEffect(DmlShapeEffectType.PresetShadow))
        {
            // The preset shadow is built before soft edges are applied, while blur, glow and outer
            // shadow use the softened element.
            presetShadow = this.GetEffect(DmlShapeEffectType.PresetShadow).Apply(A_0);
        }
        if (this.HasEffect(DmlShapeEffectType.SoftEdges))
        {
            A_0 = this.GetEffect(DmlShapeEffectType.SoftEdges).Apply(A_0);
        }
        LayoutElement2 blur = null;
        if (this.HasEffect(DmlShapeEffectType.Blur))
        {
            blur = this.GetEffect(DmlShapeEffectType.Blur).Apply(A_0);
        }
        LayoutElement2 glow = null;
        if (this.HasEffect(DmlShapeEffectType.Glow))
        {
            glow = this.GetEffect(DmlShapeEffectType.Glow).Apply(A_0);
        }
        LayoutElement2 outerShadow = null;
        if (this.HasEffect(DmlShapeEffectType.OuterShadow))
        {
            outerShadow = this.GetEffect(DmlShapeEffectType.OuterShadow).Apply(A_0);
        }
        LayoutElement2 body = blur != null ? blur : A_0;
        // Layers are added in this order, with null ones skipped; blur replaces the plain body.
        A_0 = Combine(new LayoutElement2[] { presetShadow, outerShadow, glow, body });
        if (!this.HasEffect(DmlShapeEffectType.Reflection))
        {
            return A_0;
        }
        LayoutElement2 reflection = this.GetEffect(DmlShapeEffectType.Reflection).Apply(A_0);
        if (glow != null)
        {
            RectangleF glowBounds = measurer.MeasureBounds(glow);
            // The reflection is moved up by how much the glow grew: an original height of 100 and
            // a glow height of 120 give a shift of 20.
            float shift = glowBounds.Height - bounds.Height;
            if (TransformMatrix2.alhg(reflection.Page, null))
            {
                reflection.SetParentElement(new TransformMatrix2());
            }
            reflection.Page.alhe(0f, -shift, MatrixOrder.Append);
        }
        // The reflection is added before the combined shape.
        A_0 = Combine(new LayoutElement2[] { reflection, A_0 });
        return A_0;
    }

    private static LayoutElement2 Combine(params LayoutElement2[] A_0)
    {
        LayoutElement2 result = new LayoutElement2();
        for (int i = 0; i < A_0.Length; i++)
        {
            if (A_0[i] != null)
            {
                result.Add3(A_0[i]);
            }
        }
        return result;
    }

    private bool HasEffect(DmlShapeEffectType A_0)
    {
        // A Hashtable returns null for an absent key, so a missing type reads as false.
        return this.effects[A_0] != null;
    }

    private IShapeEffect GetEffect(DmlShapeEffectType A_0)
    {
        return (IShapeEffect)this.effects[A_0];
    }

    private bool HasEnabledEffects()
    {
        bool result = false;
        foreach (object obj in this.effects.Values)
        {
            IShapeEffect effect = (IShapeEffect)obj;
            // An empty collection gives false.
            result |= effect.IsEnabled;
        }
        return result;
    }

    internal int Count
    {
        get
        {
            // Counts stored effect types, enabled or not.
            return this.effects.Count;
        }
    }

    private readonly Hashtable effects = new Hashtable();
}
