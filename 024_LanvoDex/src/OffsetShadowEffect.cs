/*
 * Builds a single-color offset shadow from an inner shadow effect, resolving its color through the
 * theme resolver and setting identity scale and skew, a centered origin, no blur and no rotation.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents shadow parameters for an offset shadow
/// </summary>
internal class OffsetShadowEffect : ShadowEffectBase
{
	internal OffsetShadowEffect(InnerShadowEffect effect, IThemeResolver resolver)
	{
		base.ShadowType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Shadow.BasicShadowType.Offset;
		base.Colors = new ArrayList();
		base.Colors.Add(effect.Context().ResolveColor(resolver, null));
		// The offset is the negated projection of Angle along Direction; Angle 4 at direction 0
		// gives X -4, Y 0.
		double num = -effect.Angle() * Math.Cos(effect.Direction().ToRadians());
		double num2 = -effect.Angle() * Math.Sin(effect.Direction().ToRadians());
		base.OffsetsX = new DoubleList();
		base.OffsetsY = new DoubleList();
		base.OffsetsX.Add(num);
		base.OffsetsY.Add(num2);
		base.ScaleX = 1.0;
		base.SkewX = 0.0;
		base.SkewY = 0.0;
		base.ScaleY = 1.0;
		base.OriginX = 0.5;
		base.OriginY = 0.5;
		base.BlurRadius = 0.0;
		base.Rotation = 0.0;
	}
}
