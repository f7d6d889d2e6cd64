/*
 * Holds one color setting as a kind code, a 24-bit value and an optional list of stops, and turns
 * it into a concrete color or a palette position. ResolveColor is the hub: it reads the kind from
 * the low four bits of flags, then takes RGB values as they are, theme values through the context,
 * and indexed values through the workbook palette, and finally passes the result through any
 * stops. ToRgb, ToBgrValue and FindPosition build on that result. The comparison methods come in
 * pairs whose results are exact negations. Tint is stored either as a single Tint stop or as
 * LumMod/LumOff stops, depending on the 0x10 flag bit.
 */
using System;
using System.Drawing;

internal class ColorFormat
{
	/// <summary>
	/// Only the low 24 bits are read as the color value; SetColor leaves the top byte as it was.
	/// </summary>
	private uint colorValue;

	/// <summary>
	/// The low nibble holds the kind code: 0 None, 1 Rgb, 2 Theme, 3 Indexed, 4 Automatic; codes 5
	/// to 15 read as None. Bit 0x10 is the IsAlphaEnabled flag.
	/// </summary>
	private byte flags;

	/// <summary>
	/// Null until Stops or CopyFrom creates it; null and empty are treated alike everywhere.
	/// </summary>
	private GradientStopList2 stopList;

	internal ColorFormat(bool alphaEnabled)
	{
		IsAlphaEnabled = alphaEnabled;
	}

	/// <summary>
	/// Automatic and Indexed return the stored value itself as the index, and None returns
	/// defaultIndex; all three report found as true.
	/// </summary>
	internal int FindPosition(Workbook2 workbook, int defaultIndex, out bool found)
	{
		found = true;
		switch (ColorType)
		{
		case ColorKind.None:
			return defaultIndex;
		case ColorKind.Automatic:
			return RgbValue;
		case ColorKind.Indexed:
			return RgbValue;
		}
		int bgr = ToBgrValue(workbook.fev());
		Palette palette = workbook.feu();
		// Entries 8 to 63 are searched before 0 to 7, so a color in both ranges resolves to the
		// higher slot.
		for (int i = 8; i <= 63; i++)
		{
			if (bgr == (int)palette.qip()[i])
			{
				return i;
			}
		}
		for (int i = 0; i < 8; i++)
		{
			if (bgr == (int)palette.qip()[i])
			{
				return i;
			}
		}
		found = false;
		return defaultIndex;
	}

	/// <summary>
	/// Same search as FindPosition, but on a miss it returns the palette's qit result for bgr
	/// instead of defaultIndex.
	/// </summary>
	internal int FindPositionInRange(Workbook2 workbook, int defaultIndex, out bool found)
	{
		found = true;
		switch (ColorType)
		{
		case ColorKind.None:
			return defaultIndex;
		case ColorKind.Automatic:
			return RgbValue;
		case ColorKind.Indexed:
			return RgbValue;
		}
		int bgr = ToBgrValue(workbook.fev());
		Palette palette = workbook.feu();
		for (int i = 8; i <= 63; i++)
		{
			if (bgr == (int)palette.qip()[i])
			{
				return i;
			}
		}
		for (int i = 0; i < 8; i++)
		{
			if (bgr == (int)palette.qip()[i])
			{
				return i;
			}
		}
		found = false;
		return palette.qit(bgr);
	}

	/// <summary>
	/// True for None and Automatic. Setting false clears the kind bits and selects Rgb with the
	/// stored value. Setting true leaves kind None. Either way bit 0x10 is kept.
	/// </summary>
	internal bool IsSpecified
	{
		get
		{
			if (ColorType != ColorKind.None)
			{
				return ColorType == ColorKind.Automatic;
			}
			return true;
		}
		set
		{
			flags &= 240;
			if (!value)
			{
				flags |= 1;
			}
		}
	}

	internal ColorKind ColorType
	{
		get
		{
			switch (flags & 15)
			{
			case 0:
				return ColorKind.None;
			case 1:
				return ColorKind.Rgb;
			case 2:
				return ColorKind.Theme;
			case 3:
				return ColorKind.Indexed;
			case 4:
				return ColorKind.Automatic;
			default:
				return ColorKind.None;
			}
		}
	}

	internal bool IsAlphaEnabled
	{
		get
		{
			return (flags & 16) != 0;
		}
		set
		{
			flags &= 239;
			if (value)
			{
				flags |= 16;
			}
		}
	}

	internal int RgbValue
	{
		get
		{
			return (int)colorValue & 0xFFFFFF;
		}
	}

	/// <summary>
	/// Returns -1 for kind codes 0 and 4. Otherwise it swaps the outer bytes: RGB 0x123456 gives
	/// blue 0x56, green 0x34 and red 0x12, so the result is 0x563412.
	/// </summary>
	internal int ToBgrValue(EvaluationContext context)
	{
		int kind = flags & 15;
		if (kind == 0 || kind == 4)
		{
			return -1;
		}
		int rgb = ToRgb(context);
		int blue = rgb & 0xFF;
		int green = (rgb & 0xFF00) >> 8;
		int red = (rgb & 0xFF0000) >> 16;
		return (blue << 16) + (green << 8) + red;
	}

	internal Color ResolveColor(EvaluationContext context)
	{
		ColorKind kind = ColorType;
		if (kind == ColorKind.None || kind == ColorKind.Automatic)
		{
			return Color.Empty;
		}
		Color result = Color.Empty;
		// The 24-bit value has a zero alpha byte, so Color.FromArgb gives a transparent color;
		// ToRgb and the comparisons mask alpha off.
		int value = (int)colorValue & 0xFFFFFF;
		switch (flags & 15)
		{
		case 0:
		case 4:
			return Color.Empty;
		case 1:
			result = Color.FromArgb(value);
			break;
		case 2:
			result = context.ahgd.anhi(value);
			break;
		case 3:
			result = context.ahgx().feu().qir(value);
			break;
		}
		// Stops adjust the base color only when at least one is present.
		if (stopList == null)
		{
			return result;
		}
		if (stopList.Count != 0)
		{
			return stopList.wvr(result, IsAlphaEnabled);
		}
		return result;
	}

	internal int ToRgb(EvaluationContext context)
	{
		return ResolveColor(context).ToArgb() & 0xFFFFFF;
	}

	internal void ClearStops()
	{
		stopList = null;
	}

	/// <summary>
	/// Keeps the upper flag bits (including 0x10) and the top byte of colorValue. The value is ORed
	/// in unmasked, so it must fit in 24 bits.
	/// </summary>
	internal void SetColor(ColorKind kind, int value)
	{
		flags &= 240;
		colorValue &= 4278190080u;
		switch (kind)
		{
		case ColorKind.Theme:
			colorValue |= (uint)value;
			flags |= 2;
			break;
		case ColorKind.Rgb:
			colorValue |= (uint)value;
			flags |= 1;
			break;
		case ColorKind.Indexed:
			colorValue |= (uint)value;
			flags |= 3;
			break;
		case ColorKind.None:
			colorValue |= (uint)value;
			break;
		case ColorKind.Automatic:
			colorValue |= (uint)value;
			flags |= 4;
			break;
		}
	}

	/// <summary>
	/// Works on one 0–255 channel and truncates the result. Value 200 with tint -0.25 gives 150;
	/// with tint 0.5 it gives 100 + 127.5 = 227.
	/// </summary>
	internal static int ApplyTint(int value, double tint)
	{
		if (tint < 0.0)
		{
			double darkened = (double)value * (1.0 + tint);
			return (int)darkened;
		}
		if (tint > 0.0)
		{
			double lightened = (double)value * (1.0 - tint) + (255.0 - 255.0 * (1.0 - tint));
			return (int)lightened;
		}
		return value;
	}

	/// <summary>
	/// None and Automatic count as equal to each other whatever their stored values are. Any other
	/// pair must match in kind, 24-bit value and stops.
	/// </summary>
	internal bool IsEqualTo(ColorFormat other)
	{
		if (IsSpecified)
		{
			return other.IsSpecified;
		}
		if (other.IsSpecified)
		{
			return false;
		}
		if (ColorType != other.ColorType)
		{
			return false;
		}
		if ((colorValue & 0xFFFFFFu) != (other.colorValue & 0xFFFFFFu))
		{
			return false;
		}
		return StopsEqual(other);
	}

	/// <summary>
	/// Rgb against Indexed compares resolved colors, stops included. Two Indexed values compare raw
	/// indexes only when they share the same context object. Otherwise each palette is resolved,
	/// since the same index may map to different colors. Theme never matches Rgb or Indexed.
	/// </summary>
	internal bool IsSameAs(ColorFormat other, EvaluationContext context, EvaluationContext otherContext)
	{
		ColorKind kind = ColorType;
		ColorKind otherKind = other.ColorType;
		switch (kind)
		{
		case ColorKind.None:
		case ColorKind.Automatic:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return true;
			default:
				return false;
			}
		case ColorKind.Rgb:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return false;
			case ColorKind.Rgb:
				if ((colorValue & 0xFFFFFFu) != (other.colorValue & 0xFFFFFFu))
				{
					return false;
				}
				return StopsEqual(other);
			case ColorKind.Indexed:
				return ToRgb(context) == other.ToRgb(otherContext);
			default:
				return false;
			}
		case ColorKind.Indexed:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return false;
			case ColorKind.Rgb:
				return ToRgb(context) == other.ToRgb(otherContext);
			case ColorKind.Indexed:
				if ((object)context != (object)otherContext)
				{
					return ToRgb(context) == other.ToRgb(otherContext);
				}
				return (colorValue & 0xFFFFFFu) == (other.colorValue & 0xFFFFFFu);
			default:
				return false;
			}
		case ColorKind.Theme:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return false;
			case ColorKind.Rgb:
			case ColorKind.Indexed:
				return false;
			case ColorKind.Theme:
				if ((colorValue & 0xFFFFFFu) != (other.colorValue & 0xFFFFFFu))
				{
					return false;
				}
				return StopsEqual(other);
			default:
				return false;
			}
		default:
			return true;
		}
	}

	/// <summary>
	/// Null and empty stop lists count as equal.
	/// </summary>
	internal bool StopsEqual(ColorFormat other)
	{
		if (stopList == null || stopList.Count == 0)
		{
			return other.stopList == null || other.stopList.Count == 0;
		}
		if (other.stopList == null || other.stopList.Count == 0)
		{
			return false;
		}
		return stopList.wvs(other.stopList);
	}

	/// <summary>
	/// An unset color matches only if color is empty or equal to defaultColor. A set color is
	/// resolved, then compared on RGB alone against color, or against defaultColor when color is
	/// empty.
	/// </summary>
	internal bool ColorsMatch(Color color, Color defaultColor, EvaluationContext context)
	{
		if (IsSpecified)
		{
			if (color.IsEmpty)
			{
				return true;
			}
			return color == defaultColor;
		}
		Color resolved = ResolveColor(context);
		if (!color.IsEmpty)
		{
			return (resolved.ToArgb() & 0xFFFFFF) == (color.ToArgb() & 0xFFFFFF);
		}
		return (resolved.ToArgb() & 0xFFFFFF) == (defaultColor.ToArgb() & 0xFFFFFF);
	}

	/// <summary>
	/// Exact negation of IsEqualTo, branch by branch.
	/// </summary>
	internal bool IsDifferentFrom(ColorFormat other)
	{
		if (IsSpecified)
		{
			return !other.IsSpecified;
		}
		if (other.IsSpecified)
		{
			return true;
		}
		if (ColorType != other.ColorType)
		{
			return true;
		}
		if ((colorValue & 0xFFFFFFu) != (other.colorValue & 0xFFFFFFu))
		{
			return true;
		}
		return !StopsEqual(other);
	}

	/// <summary>
	/// Exact negation of IsSameAs, including its context-dependent Indexed and cross-kind cases.
	/// </summary>
	internal bool IsDifferentResolved(ColorFormat other, EvaluationContext context, EvaluationContext otherContext)
	{
		ColorKind kind = ColorType;
		ColorKind otherKind = other.ColorType;
		switch (kind)
		{
		case ColorKind.None:
		case ColorKind.Automatic:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return false;
			default:
				return true;
			}
		case ColorKind.Rgb:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return true;
			case ColorKind.Rgb:
				if ((colorValue & 0xFFFFFFu) != (other.colorValue & 0xFFFFFFu))
				{
					return true;
				}
				return !StopsEqual(other);
			case ColorKind.Indexed:
				return !(ToRgb(context) == other.ToRgb(otherContext));
			default:
				return true;
			}
		case ColorKind.Indexed:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return true;
			case ColorKind.Rgb:
				return !(ToRgb(context) == other.ToRgb(otherContext));
			case ColorKind.Indexed:
				if ((object)context != (object)otherContext)
				{
					return !(ToRgb(context) == other.ToRgb(otherContext));
				}
				return !((colorValue & 0xFFFFFFu) == (other.colorValue & 0xFFFFFFu));
			default:
				return true;
			}
		case ColorKind.Theme:
			switch (otherKind)
			{
			case ColorKind.None:
			case ColorKind.Automatic:
				return true;
			case ColorKind.Rgb:
			case ColorKind.Indexed:
				return true;
			case ColorKind.Theme:
				if ((colorValue & 0xFFFFFFu) != (other.colorValue & 0xFFFFFFu))
				{
					return true;
				}
				return !StopsEqual(other);
			default:
				return true;
			}
		default:
			return false;
		}
	}

	internal double Tint
	{
		get
		{
			// Reading a missing list returns 0 without creating one.
			if (stopList == null)
			{
				return 0.0;
			}
			if (!IsAlphaEnabled)
			{
				// Without the flag, a Tint stop value of 50000 reads as 0.5.
				return Stops.wvr(StopProperty.Tint) / 100000f;
			}
			return GetTintFromStops();
		}
		set
		{
			if (IsAlphaEnabled)
			{
				ApplyTintToStops(value);
				return;
			}
			// Midpoints round away from zero before storing.
			Stops.wvr(StopProperty.Tint, (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero));
		}
	}

	internal double GetTintFromStops()
	{
		GradientStopList2 stops = Stops;
		// A lone LumMod stop is read as a darkening: LumMod = 0.75 × aryr gives -0.25.
		if (stops.Count == 1)
		{
			GradientStop2 single = stops.wvr(0);
			if (single.lip != StopProperty.LumMod)
			{
				return 0.0;
			}
			return (single.liq - UnitScale.aryr) * 1.0 / UnitScale.aryr;
		}
		if (stops.Count != 2)
		{
			return 0.0;
		}
		GradientStop2 lumMod = null;
		GradientStop2 lumOff = null;
		for (int i = 0; i < stops.Count; i++)
		{
			GradientStop2 stop = stops.wvr(i);
			if (stop.lip == StopProperty.LumMod)
			{
				lumMod = stop;
			}
			else if (stop.lip == StopProperty.LumOff)
			{
				lumOff = stop;
			}
		}
		if (lumMod == null)
		{
			return 0.0;
		}
		if (lumOff == null)
		{
			return 0.0;
		}
		// Two stops are read as a lightening only if LumMod and LumOff add up to aryr. LumMod 0.6
		// × aryr with LumOff 0.4 × aryr gives 0.4.
		if (lumMod.liq + lumOff.liq != UnitScale.aryr)
		{
			return 0.0;
		}
		return (UnitScale.aryr - lumMod.liq) * 1.0 / UnitScale.aryr;
	}

	internal void ApplyTintToStops(double tint)
	{
		// Setting the flag makes the Tint getter read back through GetTintFromStops.
		IsAlphaEnabled = true;
		GradientStopList2 stops = Stops;
		for (int i = 0; i < stops.Count; i++)
		{
			GradientStop2 stop = stops.wvr(i);
			if (stop.lip == StopProperty.Luminance || stop.lip == StopProperty.Brightness || stop.lip == StopProperty.LumMod || stop.lip == StopProperty.LumOff || stop.lip == StopProperty.Shade || stop.lip == StopProperty.Tint)
			{
				// Decrementing i after RemoveAt re-checks the element that moved into slot i.
				stops.RemoveAt(i--);
			}
		}
		if (tint == 0.0)
		{
			return;
		}
		if (tint > 0.0)
		{
			// Tint 0.4 stores LumMod 60000 and LumOff 40000; the fractions are truncated by the
			// int cast.
			stops.wvs(StopProperty.LumMod, 100000 - (int)(tint * 100000.0));
			stops.wvs(StopProperty.LumOff, (int)(tint * 100000.0));
			return;
		}
		// Tint -0.25 stores only LumMod 75000.
		stops.wvs(StopProperty.LumMod, 100000 - (int)(Math.Abs(tint) * 100000.0));
	}

	/// <summary>
	/// Unlike Stops, this may return null and never allocates.
	/// </summary>
	internal GradientStopList2 GetStopList()
	{
		return stopList;
	}

	internal GradientStopList2 Stops
	{
		get
		{
			if (stopList == null)
			{
				stopList = new GradientStopList2();
			}
			return stopList;
		}
	}

	/// <summary>
	/// The copy gets its own stop list object instead of sharing other's reference.
	/// </summary>
	internal void CopyFrom(ColorFormat other)
	{
		colorValue = other.colorValue;
		flags = other.flags;
		if (other.stopList != null)
		{
			stopList = new GradientStopList2();
			stopList.wvr(other.stopList);
		}
		else
		{
			stopList = null;
		}
	}
}
