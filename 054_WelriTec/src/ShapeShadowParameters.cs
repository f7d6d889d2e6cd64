/*
 * Fills the shadow settings from a shape's shadow properties. Index 0 of colors and of the offset
 * lists is the main shadow. Only kind Value1 adds a second entry, built from the highlight colour
 * and the second offsets.
 */
#region Using

using WelriTec.Fields;

using System.Collections;
using System.Collections.Generic;

#endregion

internal class ShapeShadowParameters : ShadowParameters
{
	public ShapeShadowParameters(ShapeObject shape)
	{
		// The smethod_76 value is scaled to the 0–255 range and truncated, so 0.5 gives 127.
		int opacity = (int)(255.0 * sprザ.smethod_76(shape.ShadowOpacity));
		shadowKind = ToShadowKind(shape.ShadowType);
		colors = new ArrayList();
		colors.Add(new spr䎛(opacity, shape.ShadowColor));
		offsetsX = new List<double>(16);
		offsetsY = new List<double>(16);
		offsetsX.Add(sprザ.smethod_48(shape.ShadowOffsetX));
		offsetsY.Add(sprザ.smethod_48(shape.ShadowOffsetY));
		scaleXToX = sprザ.smethod_76(shape.ShadowScaleXtoX);
		scaleXToY = sprザ.smethod_76(shape.ShadowScaleXtoY);
		scaleYToX = sprザ.smethod_76(shape.ShadowScaleYtoX);
		scaleYToY = sprザ.smethod_76(shape.ShadowScaleYtoY);
		originX = sprザ.smethod_76(shape.ShadowOriginX);
		originY = sprザ.smethod_76(shape.ShadowOriginY);
		perspectiveX = sprザ.smethod_48(shape.ShadowPerspectiveX);
		perspectiveY = sprザ.smethod_48(shape.ShadowPerspectiveY);
		// GetOffsetX(1) and GetOffsetY(1) are valid only when this branch has run.
		if (shadowKind == FieldKind.Value1)
		{
			colors.Add(new spr䎛(opacity, shape.ShadowHighlight));
			offsetsX.Add(sprザ.smethod_48(shape.ShadowSecondOffsetX));
			offsetsY.Add(sprザ.smethod_48(shape.ShadowSecondOffsetY));
		}
	}

	private static FieldKind ToShadowKind(Choice417 shadowType)
	{
		// Maps each Choice417 member to the FieldKind of the same name, and any other value falls
		// back to Value0.
		return shadowType switch
		{
			Choice417.Value0 => FieldKind.Value0, 
			Choice417.Value1 => FieldKind.Value1, 
			Choice417.Value2 => FieldKind.Value2, 
			Choice417.Value3 => FieldKind.Value3, 
			Choice417.Value4 => FieldKind.Value4, 
			Choice417.Value5 => FieldKind.Value5, 
			_ => FieldKind.Value0, 
		};
	}
}
