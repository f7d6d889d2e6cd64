/*
 * Holds a border's width, style and color, fills them from a space-separated border string, and
 * copies them into a new Border2 with a capped distance from text.
 */
using System;
using System.Drawing;
using WelriTec.Documents;

class BorderFormat2
{
	private double m_width;

	private BorderStyle m_border;

	private Color m_color = Color.Empty;

	internal static BorderFormat2 ParseBorder(BorderFormat2 A_0, string A_1)
	{
		// A null target is replaced by a new instance, so callers must use the returned object.
		if (A_0 == null)
		{
			A_0 = new BorderFormat2();
		}
		if (A_1 == WelriTec.BookmarkStart.spr8792ad84a05ef8c3("", 12))
		{
			A_0.Style = BorderStyle.None;
			return A_0;
		}
		string[] array = A_1.Split(new char[]
		{
			' '
		});
		// Each token is tried as a color, then as a width with a unit suffix, then as a style; a
		// style is taken only while Style is still None, so later style tokens are ignored once
		// one is set.
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i].Trim();
			if (text.StartsWith(WelriTec.BookmarkStart.spr8792ad84a05ef8c3("", 12)) || text == WelriTec.BookmarkStart.spr8792ad84a05ef8c3("", 12))
			{
				A_0.Color = DocumentFormatHelper.ParseHexColor(text);
			}
			else if (DocumentFormatHelper.HasUnitSuffix(text))
			{
				A_0.Width = DocumentFormatHelper.ParseMeasurementToInches(text);
			}
			else if (A_0.Style == BorderStyle.None)
			{
				A_0.Style = CharacterCodes.ParseBorderStyle(text);
			}
		}
		return A_0;
	}

	internal static Border2 BuildElement(BorderFormat2 A_0, double A_1, int A_2)
	{
		Border2 borderData = new Border2();
		// With a null format the line values keep Border2's defaults and only the distance is set.
		if (A_0 != null)
		{
			borderData.LineStyle = A_0.Style;
			borderData.LineColor = A_0.Color;
			borderData.LineWidth = DocumentFormatHelper.ScaleBorderWidth(borderData.LineStyle, A_0.Width);
		}
		// Distance above 31 is cut to 31 before rounding, e.g. 40.0 becomes 31, while 12.4 is
		// passed through to RoundToInt unchanged.
		borderData.DistanceFromText = MathHelper.RoundToInt(A_1 > 31.0 ? 31.0 : A_1);
		return borderData;
	}

	internal static Border2 ToElement(BorderFormat2 A_0)
	{
		return BorderFormat2.BuildElement(A_0, 0.0, 0);
	}

	internal double Width
	{
		get
		{
			return this.m_width;
		}
		set
		{
			this.m_width = value;
		}
	}

	internal BorderStyle Style
	{
		get
		{
			return this.m_border;
		}
		set
		{
			this.m_border = value;
		}
	}

	internal Color Color
	{
		get
		{
			return this.m_color;
		}
		set
		{
			this.m_color = value;
		}
	}
}
