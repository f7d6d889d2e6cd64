/*
 * Converts between a gradient-style description (stop positions, stop colours, angle, offsets and
 * scales) and a SheetShape's two-colour appearance. Build reads the shape's two fills, effect and
 * spacing into a new LineFormat, and returns null unless IsMirrored() reports true. ApplyShape
 * maps a LineFormat back onto the shape through SetAppearance, then calls IsMirrored(true). Every
 * angle Build writes is one that ApplyShape's angle switch recognises, so the linear cases map
 * back to the same effect and spacing. IsEqualTo compares two instances field by field.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class LineFormat
{
	internal double StartOffset;
	internal double EndOffset;
	internal double HorizontalScale;
	internal double VerticalScale;
	internal string Key;
	/// <summary>
	/// Degrees; ApplyShape recognises only the multiples of 45 from 0 to 315.
	/// </summary>
	internal int Angle;
	/// <summary>
	/// Stop positions, parallel to Ends; Build fills them with 0 and 1, adding 0.5 for the
	/// three-stop mirrored form.
	/// </summary>
	internal double[] Positions;
	internal ColorSpec[] Ends;

	/// <summary>
	/// Two nulls are equal, and doubles are compared with exact !=. A null array equals only
	/// another null array, not an empty one, and Ends items are compared with Equals.
	/// </summary>
	internal static bool IsEqualTo(LineFormat first, LineFormat second)
	{
		if (first == null)
		{
			return second == null;
		}
		if (second == null)
		{
			return false;
		}
		if (first.StartOffset != second.StartOffset)
		{
			return false;
		}
		if (first.EndOffset != second.EndOffset)
		{
			return false;
		}
		if (first.HorizontalScale != second.HorizontalScale)
		{
			return false;
		}
		if (first.VerticalScale != second.VerticalScale)
		{
			return false;
		}
		if (first.Key != second.Key)
		{
			return false;
		}
		if (first.Angle != second.Angle)
		{
			return false;
		}
		if (first.Positions != null || second.Positions != null)
		{
			if (first.Positions == null || second.Positions == null)
			{
				return false;
			}
			if (first.Positions.Length != second.Positions.Length)
			{
				return false;
			}
			for (int i = 0; i < first.Positions.Length; i++)
			{
				if (first.Positions[i] != second.Positions[i])
				{
					return false;
				}
			}
		}
		if (first.Ends == null && second.Ends == null)
		{
			return true;
		}
		if (first.Ends == null || second.Ends == null)
		{
			return false;
		}
		if (first.Ends.Length != second.Ends.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Ends.Length; i++)
		{
			if (!first.Ends[i].Equals(second.Ends[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static void ApplyShape(LineFormat format, SheetShape shape)
	{
		ColorSpec first = null;
		ColorSpec second = null;
		ColorMode2 effect = ColorMode2.Horizontal;
		int spacing = 0;
		// Only an empty Ends leaves the shape untouched; otherwise the first two stop colours
		// become the shape's two colours.
		if (format.Ends.Length == 0)
		{
			return;
		}
		first = format.Ends[0];
		second = format.Ends[1];
		// In this branch a HorizontalScale of 0.5 means centre, while 1 or 0 pick a corner and
		// StartOffset tells which one. For example, 1 and 1 give spacing 4, and 0 and 0 give 1.
		// Any other scale keeps spacing 0.
		if (format.Key != null && format.Key == RecordTableEnumerator.GetString("", 0))
		{
			if (format.HorizontalScale == 0.5)
			{
				effect = ColorMode2.FromCenter;
			}
			else
			{
				effect = ColorMode2.FromCorner;
				if (format.HorizontalScale == 1d)
				{
					spacing = format.StartOffset != 1d ? 3 : 4;
				}
				else if (format.HorizontalScale == 0d)
				{
					spacing = format.StartOffset != 0d ? 2 : 1;
				}
			}
		}
		else
		{
			int angle = format.Angle;
			// Three stops signal the mirrored form (spacing 3). Angles 0 to 135 use 3 or 1, and
			// the opposite angles 180 to 315 always use 2. For example, Angle 225 gives DiagonalUp
			// with spacing 2, and an unlisted angle keeps Horizontal with spacing 0.
			int variant = format.Ends.Length == 3 ? 3 : 1;
			switch (angle)
			{
				case 0:
					effect = ColorMode2.Vertical;
					spacing = variant;
					break;
				case 45:
					effect = ColorMode2.DiagonalUp;
					spacing = variant;
					break;
				case 90:
					effect = ColorMode2.Horizontal;
					spacing = variant;
					break;
				case 135:
					effect = ColorMode2.DiagonalDown;
					spacing = variant;
					break;
				case 180:
					effect = ColorMode2.Vertical;
					spacing = 2;
					break;
				case 225:
					effect = ColorMode2.DiagonalUp;
					spacing = 2;
					break;
				case 270:
					effect = ColorMode2.Horizontal;
					spacing = 2;
					break;
				case 315:
					effect = ColorMode2.DiagonalDown;
					spacing = 2;
					break;
			}
		}
		shape.SetAppearance(first, second, effect, spacing);
		shape.IsMirrored(true);
	}

	internal static LineFormat Build(SheetShape shape)
	{
		if (!shape.IsMirrored())
		{
			return null;
		}
		ColorSpec first = shape.BackgroundFill;
		ColorSpec second = shape.ForegroundFill;
		ColorMode2 effect = shape.Effect();
		int spacing = shape.Spacing();
		LineFormat format = new LineFormat();
		// This first pass sets the stops. Spacing 3 puts the first colour at both ends around the
		// second. Any other spacing for a linear effect leaves Positions and Ends null.
		switch (effect)
		{
			case ColorMode2.DiagonalDown:
			case ColorMode2.DiagonalUp:
			case ColorMode2.Horizontal:
			case ColorMode2.Vertical:
				switch (spacing)
				{
					case 1:
					case 2:
						format.Positions = new double[] { 0d, 1d };
						format.Ends = new ColorSpec[] { first, second };
						break;
					case 3:
						format.Positions = new double[] { 0d, 0.5, 1d };
						format.Ends = new ColorSpec[] { first, second, first };
						break;
				}
				break;
			case ColorMode2.FromCenter:
			case ColorMode2.FromCorner:
				format.Key = RecordTableEnumerator.GetString("", 7);
				format.Positions = new double[] { 0d, 1d };
				format.Ends = new ColorSpec[] { first, second };
				break;
		}
		// This second pass sets the direction. Spacing 2 picks the opposite angle, for example 315
		// instead of 135 for DiagonalDown. Corner spacings set the offsets and scales to 1 in the
		// combinations ApplyShape reads back.
		switch (effect)
		{
			case ColorMode2.DiagonalDown:
				switch (spacing)
				{
					case 1:
					case 3:
						format.Angle = 135;
						break;
					case 2:
						format.Angle = 315;
						break;
				}
				break;
			case ColorMode2.DiagonalUp:
				switch (spacing)
				{
					case 1:
					case 3:
						format.Angle = 45;
						break;
					case 2:
						format.Angle = 225;
						break;
				}
				break;
			case ColorMode2.FromCenter:
				format.VerticalScale = 0.5;
				format.StartOffset = 0.5;
				format.EndOffset = 0.5;
				format.HorizontalScale = 0.5;
				break;
			case ColorMode2.FromCorner:
				switch (spacing)
				{
					case 2:
						format.StartOffset = 1d;
						format.EndOffset = 1d;
						break;
					case 3:
						format.HorizontalScale = 1d;
						format.VerticalScale = 1d;
						break;
					case 4:
						format.VerticalScale = 1d;
						format.StartOffset = 1d;
						format.EndOffset = 1d;
						format.HorizontalScale = 1d;
						break;
				}
				break;
			case ColorMode2.Horizontal:
				switch (spacing)
				{
					case 1:
					case 3:
						format.Angle = 90;
						break;
					case 2:
						format.Angle = 270;
						break;
				}
				break;
			case ColorMode2.Vertical:
				switch (spacing)
				{
					case 1:
					case 3:
						format.Angle = 0;
						break;
					case 2:
						format.Angle = 180;
						break;
				}
				break;
		}
		return format;
	}
}
