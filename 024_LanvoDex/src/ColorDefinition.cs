/*
 * Describes a color by hue, saturation and lightness and produces a color value from them when
 * evaluated. The hue angle is divided by 360 before an HSL color is built and converted.
 */
using System;
using System.Collections.Generic;

class ColorDefinition : ColorSourceBase
{
	private ColorComponent saturation;
	private ColorComponent lightness;
	private ColorInfo hueInfo;

	public ColorComponent Saturation()
	{
		return saturation;
	}
	public void SetSaturation(ColorComponent value)
	{
		saturation = value;
	}
	public ColorComponent Lightness()
	{
		return lightness;
	}
	public void SetLightness(ColorComponent value)
	{
		lightness = value;
	}
	public ColorInfo HueInfo()
	{
		return hueInfo;
	}
	public void SetHueInfo(ColorInfo value)
	{
		hueInfo = value;
	}
	public override ColorSource Clone()
	{
		ColorDefinition retValue = new ColorDefinition();
		// Passes the current saturation, lightness and hue info to the new instance, then lets the
		// base class copy its own state into it.
		retValue.SetSaturation(Saturation());
		retValue.SetLightness(Lightness());
		retValue.SetHueInfo(HueInfo());
		base.CopyTo(retValue);
		return retValue;
	}

	protected override ColorValue Evaluate(RenderContext context)
	{
		// For example, a hue of 180 becomes 0.5, while saturation and lightness are passed on
		// unchanged.
		double br = HueInfo().Hue() / 360d; //角度归一化计算法

		HslColor retValue = new HslColor(br, Saturation().Value(), Lightness().Value());
		return retValue.ToColor();
	}

	public ColorDefinition()
	{
		// Starts with saturation and lightness at zero until they are set.
		hueInfo = new ColorInfo();
		lightness = new ColorComponent(0d);
		saturation = new ColorComponent(0d);
	}
}
