/// <summary>
/// Keeps a 16-byte record tagged 4106 that holds two colours and two flag bytes. The display colour
/// sits in bytes 0–2 with its palette index in byte 12, the second colour in bytes 4–6 with its
/// index in byte 14, and bytes 8 and 10 hold flags. Assigning Source rebuilds these bytes from a
/// ShapeColorFormat through the palette. HasChanged turns true when a colour has no exact palette
/// entry or matches below index 9. The preset methods overwrite fixed bytes, and a later Source
/// assignment rewrites every colour byte.
/// </summary>
internal class ColorFormatRecord : PacketBase
{
	private ColorPalette2 palette;

	private bool changed;

	private ShapeColorFormat source;

	/// <summary>
	/// The defaults match the fallbacks UpdateFromSource writes: white at index 78 and zero at
	/// index 77, with bytes 8 and 10 set to 1.
	/// </summary>
	internal ColorFormatRecord(Session session, ColorPalette2 colorPalette)
	{
		palette = colorPalette;
		Tag(4106);
		kind = session;
		Size(16);
		data = new byte[16];
		data[0] = byte.MaxValue;
		data[1] = byte.MaxValue;
		data[2] = byte.MaxValue;
		data[8] = 1;
		data[10] = 1;
		data[12] = 78;
		data[14] = 77;
	}

	internal void ResetFormat()
	{
		data[0] = 0;
		data[1] = 0;
		data[2] = 0;
		data[8] = 0;
		data[12] = 77;
	}

	internal void ApplyDarkStyle()
	{
		data[0] = 153;
		data[1] = 153;
		data[4] = byte.MaxValue;
		data[5] = byte.MaxValue;
		data[6] = byte.MaxValue;
		data[12] = 24;
		data[14] = 9;
	}

	internal void ApplyLightStyle()
	{
		data[0] = 0;
		data[1] = 0;
		data[2] = 0;
		data[10] = 1;
	}

	internal void WriteFlags(int mode)
	{
		if (mode == 1)
		{
			data[10] |= 2;
		}
	}

	internal ShapeColorFormat Source
	{
		get
		{
			return source;
		}
		set
		{
			// The bytes are rebuilt at once, so a null value throws here.
			source = value;
			UpdateFromSource();
		}
	}

	internal bool HasChanged
	{
		get
		{
			return changed;
		}
	}

	private void UpdateFromSource()
	{
		bool flag = source.ColorType() == ColorKind.None;
		System.Drawing.Color displayColor = source.DisplayColor();
		System.Drawing.Color color = source.Color();
		// A missing display colour with a set second colour is shown as white.
		if (ColorHelper.IsEmptyColor(displayColor) && !ColorHelper.IsEmptyColor(color))
		{
			displayColor = System.Drawing.Color.White;
		}
		if (flag || ColorHelper.IsEmptyColor(displayColor))
		{
			data[0] = 255;
			data[1] = 255;
			data[2] = 255;
			data[12] = 78;
		}
		else
		{
			// Without an exact match, the nearest palette index is written beside the original
			// RGB, or white at index 78 if none is found.
			int num = palette.GetColorIndex(displayColor);
			if (num == -1)
			{
				changed = true;
				num = palette.FindClosestColorIndex(displayColor.R, displayColor.G, displayColor.B);
				if (num == -1)
				{
					data[0] = 255;
					data[1] = 255;
					data[2] = 255;
					data[12] = 78;
				}
				else
				{
					data[0] = displayColor.R;
					data[1] = displayColor.G;
					data[2] = displayColor.B;
					data[12] = (byte)num;
					data[10] &= 254;
				}
			}
			else
			{
				data[0] = displayColor.R;
				data[1] = displayColor.G;
				data[2] = displayColor.B;
				data[12] = (byte)num;
				data[10] &= 254;
				// Exact matches below index 9 still count as a change.
				if (num < 9)
				{
					changed = true;
				}
			}
		}
		if (flag || ColorHelper.IsEmptyColor(color))
		{
			data[4] = 0;
			data[5] = 0;
			data[6] = 0;
			data[14] = 77;
		}
		else
		{
			// The second colour has no nearest-match step, so a colour missing from the palette
			// becomes zero at index 77.
			int num2 = palette.GetColorIndex(color);
			if (num2 == -1)
			{
				changed = true;
				data[4] = 0;
				data[5] = 0;
				data[6] = 0;
				data[14] = 77;
			}
			else
			{
				data[4] = color.R;
				data[5] = color.G;
				data[6] = color.B;
				data[14] = (byte)num2;
				data[10] &= 254;
			}
		}
		// The colour kind then overrides the flags: Empty sets byte 10 to 1, None clears bytes 8
		// and 10, and Solid sets the low bit of byte 8.
		switch (source.ColorType())
		{
		case ColorKind.Empty:
			data[10] = 1;
			break;
		case ColorKind.None:
			data[8] = 0;
			data[10] = 0;
			break;
		case ColorKind.Solid:
			data[8] |= 1;
			data[10] = 0;
			break;
		}
		// The gradient pattern code and the dirty bit are applied last, so the switch above can't
		// clear them.
		if (source.CurrentColorInfo() != null && source.ColorInfo().GetStatus() == FillKind4.Gradient)
		{
			WriteCellKind();
		}
		if (source.IsDirty())
		{
			data[10] |= 2;
		}
	}

	/// <summary>
	/// Returns with no change when there is no colour info or no gradient fill, and unlisted
	/// patterns keep byte 8; for example, Percent50 writes 2.
	/// </summary>
	internal void WriteCellKind()
	{
		if (source.CurrentColorInfo() == null)
		{
			return;
		}
		if (source.ColorInfo().GetStatus() != FillKind4.Gradient)
		{
			return;
		}
		switch (source.ColorInfo().GetUnderline())
		{
		case ColorPalette6.Percent05:
		case ColorPalette6.Percent10:
			data[8] = 18;
			break;
		case ColorPalette6.Percent20:
		case ColorPalette6.SmallConfetti:
		case ColorPalette6.DottedDiamond:
			data[8] = 17;
			break;
		case ColorPalette6.Percent30:
		case ColorPalette6.Percent40:
		case ColorPalette6.LargeConfetti:
			data[8] = 16;
			break;
		case ColorPalette6.Percent50:
			data[8] = 2;
			break;
		case ColorPalette6.Percent60:
		case ColorPalette6.Percent70:
		case ColorPalette6.Percent75:
		case ColorPalette6.Percent80:
		case ColorPalette6.Percent90:
			data[8] = 3;
			break;
		case ColorPalette6.Percent25:
			data[8] = 4;
			break;
		case ColorPalette6.LightDownwardDiagonal:
		case ColorPalette6.DashedDownwardDiagonal:
		case ColorPalette6.ZigZag:
		case ColorPalette6.Wave:
		case ColorPalette6.DiagonalBrick:
		case ColorPalette6.DottedGrid:
		case ColorPalette6.Shingle:
		case ColorPalette6.OutlinedDiamond:
			data[8] = 13;
			break;
		case ColorPalette6.LightUpwardDiagonal:
		case ColorPalette6.DashedUpwardDiagonal:
		case ColorPalette6.Weave:
		case ColorPalette6.Divot:
			data[8] = 14;
			break;
		case ColorPalette6.DarkDownwardDiagonal:
		case ColorPalette6.WideDownwardDiagonal:
			data[8] = 7;
			break;
		case ColorPalette6.DarkUpwardDiagonal:
		case ColorPalette6.WideUpwardDiagonal:
			data[8] = 8;
			break;
		case ColorPalette6.LightVertical:
		case ColorPalette6.NarrowVertical:
		case ColorPalette6.DashedVertical:
			data[8] = 12;
			break;
		case ColorPalette6.LightHorizontal:
		case ColorPalette6.NarrowHorizontal:
		case ColorPalette6.DashedHorizontal:
			data[8] = 11;
			break;
		case ColorPalette6.DarkVertical:
			data[8] = 6;
			break;
		case ColorPalette6.DarkHorizontal:
			data[8] = 5;
			break;
		case ColorPalette6.HorizontalBrick:
		case ColorPalette6.SmallGrid:
		case ColorPalette6.LargeGrid:
			data[8] = 15;
			break;
		case ColorPalette6.Plaid:
		case ColorPalette6.Sphere:
		case ColorPalette6.SmallCheckerBoard:
		case ColorPalette6.LargeCheckerBoard:
		case ColorPalette6.SolidDiamond:
			data[8] = 9;
			break;
		case ColorPalette6.Trellis:
			data[8] = 10;
			break;
		}
	}
}
