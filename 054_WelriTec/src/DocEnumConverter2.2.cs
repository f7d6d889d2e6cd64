/*
 * Converts between document enum values and their text forms: single path-command letters become
 * PathSegmentType values, PathSegmentType, ColorAttribute and ShapeType values map to and from
 * names, and combinations of text-box alignment and orientation select a layout name. Every method
 * is static and independent, shares no state and needs no call order. Most lookups end in a
 * fallback, which is null, an empty string, Unknown, None or a default connector type.
 */
using System;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;

internal partial class DocEnumConverter2
{
	/// <summary>
	/// The match is case-sensitive, so 'Z' gives Close but 'z' gives Unknown, as does any character
	/// not listed.
	/// </summary>
	internal static PathSegmentType GetLetterCode(char letter)
	{
		switch (letter)
		{
		case 'A':
			return PathSegmentType.ArcTo;
		case 'B':
			return PathSegmentType.Arc;
		case 'C':
			return PathSegmentType.CurveTo;
		case 'M':
			return PathSegmentType.MoveTo;
		case 'N':
			return PathSegmentType.End;
		case 'Q':
			return PathSegmentType.QuadraticBezier;
		case 'S':
			return PathSegmentType.NoLine;
		case 'T':
			return PathSegmentType.AngleEllipseTo;
		case 'U':
			return PathSegmentType.AngleEllipse;
		case 'V':
			return PathSegmentType.ClockwiseArc;
		case 'W':
			return PathSegmentType.ClockwiseArcTo;
		case 'X':
			return PathSegmentType.EllipticalQuadrantX;
		case 'Y':
			return PathSegmentType.EllipticalQuadrantY;
		case 'Z':
			return PathSegmentType.Close;
		case 'L':
			return PathSegmentType.LineTo;
		case 'F':
			return PathSegmentType.NoFill;
		// These letters break out of the switch and end at the same Unknown return as unlisted
		// characters.
		case 'H':
		case 'I':
		case 'J':
		case 'K':
		case 'O':
		case 'P':
		case 'R':
			break;
		}
		return PathSegmentType.Unknown;
	}

	/// <summary>
	/// The letter is upper-cased first, so 'l' and 'L' both give LineTo, and several letters share
	/// a result: H, L and V all give LineTo, C and S give CurveTo, Q and T give QuadraticBezier.
	/// The same letter can mean something else than in GetLetterCode; 'S' is CurveTo here but
	/// NoLine there.
	/// </summary>
	internal static PathSegmentType GetUpperLetterCode(char letter)
	{
		switch (char.ToUpper(letter))
		{
		case 'A':
			return PathSegmentType.ArcTo;
		case 'H':
			return PathSegmentType.LineTo;
		case 'S':
			return PathSegmentType.CurveTo;
		case 'M':
			return PathSegmentType.MoveTo;
		case 'C':
			return PathSegmentType.CurveTo;
		case 'L':
			return PathSegmentType.LineTo;
		case 'V':
			return PathSegmentType.LineTo;
		case 'Q':
		case 'T':
			return PathSegmentType.QuadraticBezier;
		case 'Z':
			return PathSegmentType.Close;
		default:
			return PathSegmentType.Unknown;
		}
	}

	/// <summary>
	/// Unknown and LineTo share one branch and get the same name, and a value outside the listed
	/// cases returns an empty string rather than null.
	/// </summary>
	internal static string CodeKindToName(PathSegmentType kind)
	{
		switch (kind)
		{
		case PathSegmentType.Unknown:
		case PathSegmentType.LineTo:
			return BookmarkStart.b("", 9);
		case PathSegmentType.CurveTo:
			return BookmarkStart.b("", 9);
		case PathSegmentType.MoveTo:
			return BookmarkStart.b("", 9);
		case PathSegmentType.Close:
			return BookmarkStart.b("", 9);
		case PathSegmentType.End:
			return BookmarkStart.b("", 9);
		case PathSegmentType.AngleEllipseTo:
			return BookmarkStart.b("", 9);
		case PathSegmentType.AngleEllipse:
			return BookmarkStart.b("", 9);
		case PathSegmentType.ArcTo:
			return BookmarkStart.b("", 9);
		case PathSegmentType.Arc:
			return BookmarkStart.b("", 9);
		case PathSegmentType.ClockwiseArcTo:
			return BookmarkStart.b("", 9);
		case PathSegmentType.ClockwiseArc:
			return BookmarkStart.b("", 9);
		case PathSegmentType.EllipticalQuadrantX:
			return BookmarkStart.b("", 9);
		case PathSegmentType.EllipticalQuadrantY:
			return BookmarkStart.b("", 9);
		case PathSegmentType.QuadraticBezier:
			return BookmarkStart.b("", 9);
		case PathSegmentType.NoFill:
			return BookmarkStart.b("", 9);
		case PathSegmentType.NoLine:
			return BookmarkStart.b("", 9);
		default:
			return "";
		}
	}

	/// <summary>
	/// Only Rgb and Theme have a name; Auto, None and any other value return null, which callers
	/// must handle.
	/// </summary>
	internal static string ParseResultToText(ColorAttribute attribute)
	{
		switch (attribute)
		{
		case ColorAttribute.Rgb:
			return BookmarkStart.b("", 11);
		case ColorAttribute.Theme:
			return BookmarkStart.b("", 11);
		default:
			return null;
		}
	}

	/// <summary>
	/// String == is an ordinal, case-sensitive comparison, and the checks run top down, so the
	/// first match wins. Any value that matches none of them gives None.
	/// </summary>
	internal static ColorAttribute ParseParseResult(string value)
	{
		if (value == BookmarkStart.b("", 6))
		{
			return ColorAttribute.Rgb;
		}
		if (value == BookmarkStart.b("", 6))
		{
			return ColorAttribute.Rgb;
		}
		if (value == BookmarkStart.b("", 6))
		{
			return ColorAttribute.Auto;
		}
		if (value == BookmarkStart.b("", 6))
		{
			return ColorAttribute.Theme;
		}
		return ColorAttribute.None;
	}

	/// <summary>
	/// Input that matches nothing falls back to StraightConnector1, so the result is always one of
	/// three connector types and a failed parse cannot be told apart from a real straight
	/// connector.
	/// </summary>
	internal static ShapeType ParseShapeType(string value)
	{
		if (value == BookmarkStart.b("", 12))
		{
			return ShapeType.StraightConnector1;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return ShapeType.StraightConnector1;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return ShapeType.BentConnector3;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return ShapeType.CurvedConnector3;
		}
		return ShapeType.StraightConnector1;
	}

	/// <summary>
	/// Shape types other than the three connectors reach the default branch, so every input gets a
	/// string.
	/// </summary>
	internal static string ShapeTypeToName(ShapeType shapeType)
	{
		switch (shapeType)
		{
		case ShapeType.StraightConnector1:
			return BookmarkStart.b("", 16);
		case ShapeType.CurvedConnector3:
			return BookmarkStart.b("", 16);
		case ShapeType.BentConnector3:
			return BookmarkStart.b("", 16);
		default:
			return BookmarkStart.b("", 16);
		}
	}

	/// <summary>
	/// Branches on vertical alignment first, then on whether the orientation is Upward, then on
	/// horizontal alignment. For example, Top with Upward and Right matches neither inner test and
	/// falls to the general Top name.
	/// </summary>
	internal static string GetTextBoxAlignmentName(VerticalAlignment verticalAlignment, Shape.TextOrientation orientation, HorizontalAlignment horizontalAlignment, bool flag)
	{
		switch (verticalAlignment)
		{
		case VerticalAlignment.Top:
			if (orientation == Shape.TextOrientation.Upward)
			{
				if (horizontalAlignment == HorizontalAlignment.Left)
				{
					return BookmarkStart.b("", 0);
				}
				if (horizontalAlignment == HorizontalAlignment.Center)
				{
					return BookmarkStart.b("", 0);
				}
			}
			return BookmarkStart.b("", 0);
		case VerticalAlignment.Middle:
			if (orientation == Shape.TextOrientation.Upward)
			{
				if (horizontalAlignment == HorizontalAlignment.Left)
				{
					return BookmarkStart.b("", 0);
				}
				if (horizontalAlignment == HorizontalAlignment.Right)
				{
					return BookmarkStart.b("", 0);
				}
			}
			return BookmarkStart.b("", 0);
		case VerticalAlignment.Bottom:
			// For Bottom the test is inverted: a non-Upward orientation ignores horizontal
			// alignment and depends only on flag, where false gives null.
			if (orientation != Shape.TextOrientation.Upward)
			{
				if (flag)
				{
					return BookmarkStart.b("", 0);
				}
				return null;
			}
			if (horizontalAlignment == HorizontalAlignment.Right)
			{
				return BookmarkStart.b("", 0);
			}
			if (horizontalAlignment == HorizontalAlignment.Center)
			{
				return BookmarkStart.b("", 0);
			}
			return BookmarkStart.b("", 0);
		default:
			return null;
		}
	}

	/// <summary>
	/// Branches on horizontal alignment first. For Left, Upward with Bottom or Middle picks a
	/// specific name and every other case depends on flag. For Center, any non-Upward orientation
	/// is named, while Upward with Top gives null. For Right, only Upward with Top gives null.
	/// </summary>
	internal static string GetTextLayoutName(bool flag, HorizontalAlignment horizontalAlignment, Shape.TextOrientation orientation, VerticalAlignment verticalAlignment)
	{
		switch (horizontalAlignment)
		{
		case HorizontalAlignment.Left:
			if (orientation == Shape.TextOrientation.Upward)
			{
				if (verticalAlignment == VerticalAlignment.Bottom)
				{
					return BookmarkStart.b("", 1);
				}
				if (verticalAlignment == VerticalAlignment.Middle)
				{
					return BookmarkStart.b("", 1);
				}
			}
			if (flag)
			{
				return BookmarkStart.b("", 1);
			}
			return null;
		case HorizontalAlignment.Center:
			if (orientation != Shape.TextOrientation.Upward)
			{
				return BookmarkStart.b("", 1);
			}
			if (verticalAlignment == VerticalAlignment.Bottom)
			{
				return BookmarkStart.b("", 1);
			}
			if (verticalAlignment == VerticalAlignment.Middle)
			{
				return BookmarkStart.b("", 1);
			}
			return null;
		case HorizontalAlignment.Right:
			if (orientation == Shape.TextOrientation.Upward)
			{
				if (verticalAlignment == VerticalAlignment.Top)
				{
					return null;
				}
				if (verticalAlignment == VerticalAlignment.Middle)
				{
					return BookmarkStart.b("", 1);
				}
			}
			return BookmarkStart.b("", 1);
		// Justify and Distribute share one name whatever the other arguments are.
		case HorizontalAlignment.Justify:
		case HorizontalAlignment.Distribute:
			return BookmarkStart.b("", 1);
		default:
			return null;
		}
	}

	/// <summary>
	/// Horizontal and Upward both give null; the remaining listed values and any unlisted value get
	/// a name.
	/// </summary>
	internal static string TextOrientationToName(Shape.TextOrientation orientation)
	{
		switch (orientation)
		{
		case Shape.TextOrientation.Horizontal:
		case Shape.TextOrientation.Upward:
			return null;
		case Shape.TextOrientation.Downward:
			return BookmarkStart.b("", 2);
		case Shape.TextOrientation.HorizontalRotatedFarEast:
			return BookmarkStart.b("", 2);
		case Shape.TextOrientation.VerticalFarEast:
			return BookmarkStart.b("", 2);
		default:
			return BookmarkStart.b("", 2);
		}
	}
}
