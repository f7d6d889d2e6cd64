/*
 * Fills shadow fields from an inner shadow effect: the offset kind, a one-item list holding the
 * style resolved against the context, and x/y offsets.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shadow;

internal class RenderContext2 : ShadowEffectBase
{
	internal RenderContext2(InnerShadowEffect effect, ParentContext context)
	{
		ᜋ = BasicShadowType.Offset;
		rbn = new ArrayList();
		rbn.Add(effect.Style.ᜀ(context, (IFilter)null));
		// Negated polar-to-Cartesian step; e.g. Angle 4, Offset.Sine 0 gives (-4, 0).
		double offsetX = -effect.Angle * Math.Cos(effect.Offset.Sine);
		double offsetY = -effect.Angle * Math.Sin(effect.Offset.Sine);
		rbo = new ShapeFactory2();
		rbp = new ShapeFactory2();
		rbo.ᜀ(offsetX);
		rbp.ᜀ(offsetY);
		rbq = 1d;
		rbr = 0d;
		rbs = 0d;
		rbt = 1d;
		rbu = 0.5;
		rbv = 0.5;
		ᜊ = 0d;
		rbw = 0d;
	}
}
