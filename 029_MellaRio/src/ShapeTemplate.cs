/*
 * Converts gradient fill descriptions between a ShapeTemplate (stop weights, colors, angle, scale
 * and skew) and a CellFormat7's fill settings (two colors, an Orientation3 style and a numeric
 * variant), and compares templates and border-derived TextStyle2 values field by field. ApplyTo
 * writes a template into a format and sets the format's IsSuperscript flag. CreateFrom returns
 * null unless that flag is set, then rebuilds a template. Its scale, skew and angle values feed
 * back into ApplyTo's branches to give the same style and variant. TextStyle2 takes a border's
 * color and style name, and MatchesStyle compares those two.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class FilePair
{
	internal string First;

	internal string Second;

	internal string Third;

	/// <summary>
	/// Created empty with the object, so items can be added without a null check.
	/// </summary>
	internal ArrayList Items = new ArrayList();
}
internal class ShapeTemplate
{
	internal double ScaleX;

	internal double ScaleY;

	internal double SkewX;

	internal double SkewY;

	internal string Pattern;

	internal int Angle;

	internal double[] Weights;

	internal ColorValue2[] Colors;

	/// <summary>
	/// Two nulls match, and one null against a template fails. Numbers are compared with exact
	/// equality, so 0.5 and 0.5000001 differ.
	/// </summary>
	internal static bool MatchesShape(ShapeTemplate left, ShapeTemplate right)
	{
		if (left == null && right == null)
		{
			return true;
		}
		if (left == null)
		{
			return false;
		}
		if (right == null)
		{
			return false;
		}
		if (left.ScaleX != right.ScaleX)
		{
			return false;
		}
		if (left.ScaleY != right.ScaleY)
		{
			return false;
		}
		if (left.SkewX != right.SkewX)
		{
			return false;
		}
		if (left.SkewY != right.SkewY)
		{
			return false;
		}
		if (left.Pattern != right.Pattern)
		{
			return false;
		}
		if (left.Angle != right.Angle)
		{
			return false;
		}
		// Weights are checked only when at least one side has them, and then they must have equal
		// length and equal entries.
		if (left.Weights != null || right.Weights != null)
		{
			if (left.Weights == null)
			{
				return false;
			}
			if (right.Weights == null)
			{
				return false;
			}
			if (left.Weights.Length != right.Weights.Length)
			{
				return false;
			}
			for (int i = 0; i < left.Weights.Length; i++)
			{
				if (left.Weights[i] != right.Weights[i])
				{
					return false;
				}
			}
		}
		// This check returns true for two null color arrays, after all the other fields have
		// already matched.
		if (left.Colors == null && right.Colors == null)
		{
			return true;
		}
		if (left.Colors == null)
		{
			return false;
		}
		if (right.Colors == null)
		{
			return false;
		}
		if (left.Colors.Length != right.Colors.Length)
		{
			return false;
		}
		for (int j = 0; j < left.Colors.Length; j++)
		{
			if (!left.Colors[j].Equals(right.Colors[j]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Does nothing when there are no colors, and otherwise passes the first two colors to
	/// SetProps.
	/// </summary>
	internal static void ApplyTo(ShapeTemplate template, CellFormat7 format)
	{
		if (template.Colors.Length == 0)
		{
			return;
		}
		ColorValue2 first = template.Colors[0];
		ColorValue2 second = template.Colors[1];
		Orientation3 style = Orientation3.Horizontal;
		int variant = 0;
		// A matching pattern gives the corner and center styles, and anything else is read as a
		// linear gradient by angle.
		if (template.Pattern != null && template.Pattern == RecordTableEnumerator.b("", 17))
		{
			if (template.SkewX == 0.5)
			{
				style = Orientation3.FromCenter;
			}
			else
			{
				style = Orientation3.FromCorner;
				// SkewX 1 gives variant 4 when ScaleX is 1 and 3 otherwise, while SkewX 0 gives
				// variant 1 when ScaleX is 0 and 2 otherwise. Any other SkewX leaves variant at 0.
				if (template.SkewX == 1.0)
				{
					variant = template.ScaleX != 1.0 ? 3 : 4;
				}
				else if (template.SkewX == 0.0)
				{
					variant = template.ScaleX != 0.0 ? 2 : 1;
				}
			}
		}
		else
		{
			// Only exact multiples of 45 from 0 to 315 change the style. An angle such as 30 keeps
			// Horizontal with variant 0.
			int angle = template.Angle;
			// The forward angles 0, 45, 90 and 135 use variant 3 for three stops and 1 otherwise.
			// The reversed angles 180 to 315 always use variant 2.
			int stopVariant = template.Colors.Length == 3 ? 3 : 1;
			if (angle > 135)
			{
				if (angle > 225)
				{
					if (angle == 270)
					{
						style = Orientation3.Horizontal;
						variant = 2;
					}
					else if (angle == 315)
					{
						style = Orientation3.DiagonalUp;
						variant = 2;
					}
				}
				else if (angle == 180)
				{
					style = Orientation3.Vertical;
					variant = 2;
				}
				else if (angle == 225)
				{
					style = Orientation3.DiagonalDown;
					variant = 2;
				}
			}
			else if (angle > 45)
			{
				if (angle == 90)
				{
					style = Orientation3.Horizontal;
					variant = stopVariant;
				}
				else if (angle == 135)
				{
					style = Orientation3.DiagonalUp;
					variant = stopVariant;
				}
			}
			else if (angle == 0)
			{
				style = Orientation3.Vertical;
				variant = stopVariant;
			}
			else if (angle == 45)
			{
				style = Orientation3.DiagonalDown;
				variant = stopVariant;
			}
		}
		format.SetProps(first, second, style, variant);
		// Sets the flag that CreateFrom checks before it reads the fill back.
		format.IsSuperscript(true);
	}

	internal static ShapeTemplate CreateFrom(CellFormat7 format)
	{
		if (!format.IsSuperscript())
		{
			return null;
		}
		ColorValue2 first = format.FillProps;
		ColorValue2 second = format.BackFillProps;
		Orientation3 style = format.FillStyle();
		// The variant picks the stop layout and decides whether the angle is forward or reversed.
		int variant = format.FillIndex();
		ShapeTemplate result = new ShapeTemplate();
		switch (style)
		{
		case Orientation3.FromCenter:
		case Orientation3.FromCorner:
			result.Pattern = RecordTableEnumerator.b("", 13);
			result.Weights = new double[]
			{
				0.0,
				1.0
			};
			result.Colors = new ColorValue2[]
			{
				first,
				second
			};
			break;
		case Orientation3.DiagonalUp:
		case Orientation3.DiagonalDown:
		case Orientation3.Horizontal:
		case Orientation3.Vertical:
			// Variants other than 1, 2 or 3 leave Weights and Colors null.
			if (variant == 1 || variant == 2)
			{
				result.Weights = new double[]
				{
					0.0,
					1.0
				};
				result.Colors = new ColorValue2[]
				{
					first,
					second
				};
			}
			else if (variant == 3)
			{
				// Variant 3 mirrors the first color around a middle stop at 0.5, so ApplyTo sees
				// three colors and sets variant 3 again.
				result.Weights = new double[]
				{
					0.0,
					0.5,
					1.0
				};
				result.Colors = new ColorValue2[]
				{
					first,
					second,
					first
				};
			}
			break;
		}
		switch (style)
		{
		case Orientation3.DiagonalUp:
			if (variant == 1 || variant == 3)
			{
				result.Angle = 135;
			}
			else if (variant == 2)
			{
				result.Angle = 315;
			}
			break;
		case Orientation3.DiagonalDown:
			if (variant == 1 || variant == 3)
			{
				result.Angle = 45;
			}
			else if (variant == 2)
			{
				result.Angle = 225;
			}
			break;
		case Orientation3.FromCenter:
			result.ScaleX = 0.5;
			result.ScaleY = 0.5;
			result.SkewX = 0.5;
			result.SkewY = 0.5;
			break;
		case Orientation3.FromCorner:
			// These values match ApplyTo's branches. Variant 2 sets ScaleX 1 with SkewX 0, variant
			// 3 sets SkewX 1 with ScaleX 0, and variant 4 sets both to 1.
			if (variant == 2)
			{
				result.ScaleX = 1.0;
				result.ScaleY = 1.0;
			}
			else if (variant == 3)
			{
				result.SkewX = 1.0;
				result.SkewY = 1.0;
			}
			else if (variant == 4)
			{
				result.ScaleX = 1.0;
				result.ScaleY = 1.0;
				result.SkewX = 1.0;
				result.SkewY = 1.0;
			}
			break;
		case Orientation3.Horizontal:
			// Variant 1 and 3 map to 90 and variant 2 to 270, which ApplyTo maps back to
			// Horizontal with the same variant.
			if (variant == 1 || variant == 3)
			{
				result.Angle = 90;
			}
			else if (variant == 2)
			{
				result.Angle = 270;
			}
			break;
		case Orientation3.Vertical:
			if (variant == 1 || variant == 3)
			{
				result.Angle = 0;
			}
			else if (variant == 2)
			{
				result.Angle = 180;
			}
			break;
		}
		return result;
	}
}
internal partial class TextStyle2
{
	internal string FontName;

	internal ColorValue2 Formatting = new ColorValue2(false);

	internal ImageLayer FontInfo;

	/// <summary>
	/// Reads the border for the given edge from the format's Annotation2 and uses its line color
	/// and style.
	/// </summary>
	internal static TextStyle2 Create(CellFormat7 format, BorderEdge edge)
	{
		TextStyle2 result = new TextStyle2();
		result.Formatting.CopyFrom(format.Annotation2().GetBorder(edge).line);
		// A system color is replaced with indexed color 64.
		if (result.Formatting.IsSystem())
		{
			result.Formatting.SetColor(FormulaErrorKind.Indexed, 64);
		}
		result.FontName = CellTokenMapper.KindToString(format.Annotation2().GetBorder(edge).Style());
		result.FontInfo = format.Annotation2().GetBorder(edge).Style();
		return result;
	}

	internal static TextStyle2 Create(BorderFormat border)
	{
		TextStyle2 result = new TextStyle2();
		result.Formatting.CopyFrom(border.line);
		if (result.Formatting.IsSystem())
		{
			result.Formatting.SetColor(FormulaErrorKind.Indexed, 64);
		}
		result.FontName = CellTokenMapper.KindToString(border.Style());
		result.FontInfo = border.Style();
		return result;
	}

	/// <summary>
	/// FontInfo is not compared, so only the color and the style name decide a match.
	/// </summary>
	internal static bool MatchesStyle(TextStyle2 left, TextStyle2 right)
	{
		if (left == null && right == null)
		{
			return true;
		}
		if (left == null)
		{
			return false;
		}
		if (right == null)
		{
			return false;
		}
		if (left.Formatting.IsDifferentFrom(right.Formatting))
		{
			return false;
		}
		return left.FontName.Equals(right.FontName);
	}
}
