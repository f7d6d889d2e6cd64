using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	internal partial class BorderSettings
	{
		/// <summary>
		/// Returns the border color with priority.
		/// </summary>
		/// <param name="directionColor">Color of the direction border.</param>
		/// <param name="nonDirectionColor">Color of the non direction border.</param>
		/// <param name="defaultColor">The default color.</param>
		/// <returns></returns>
		private Color SelectColor(Color directionColor, Color nonDirectionColor, Color defaultColor)
		{
			if (directionColor != Color.Empty)
			{
				return directionColor;
			}
			if (nonDirectionColor != Color.Empty)
			{
				return nonDirectionColor;
			}
			return defaultColor;
		}

		/// <summary>
		/// Returns a value with priority
		/// </summary>
		/// <param name="directionSpacing">The direction spacing.</param>
		/// <param name="nonDirectionSpacing">The non direction spacing.</param>
		/// <param name="defaultSpacing">The default spacing.</param>
		/// <returns></returns>
		private float SelectWidth(float directionSpacing, float nonDirectionSpacing, float defaultSpacing)
		{
			if (directionSpacing != -1f)
			{
				return directionSpacing;
			}
			if (nonDirectionSpacing != -1f)
			{
				return nonDirectionSpacing;
			}
			return defaultSpacing;
		}

		/// <summary>
		/// Returns a value with priority
		/// </summary>
		/// <param name="directionStyle">The direction style.</param>
		/// <param name="nonDirectionStyle">The non direction style.</param>
		/// <param name="defaultStyle">The default style.</param>
		/// <returns></returns>
		private BorderStyle SelectStyle(BorderStyle directionStyle, BorderStyle nonDirectionStyle, BorderStyle defaultStyle)
		{
			if (directionStyle != BorderStyle.None)
			{
				return directionStyle;
			}
			if (nonDirectionStyle != BorderStyle.None)
			{
				return nonDirectionStyle;
			}
			return defaultStyle;
		}

		private void ApplyBorder(Border border, BorderStyle style, float width, Color color)
		{
			if (width != -1f)
			{
				if (style != BorderStyle.None)
				{
					border.LineWidth = width;
				}
				border.BorderType = style;
				if (color == Color.Empty)
				{
					border.Color = Color.Silver;
				}
			}
			if (style != BorderStyle.None)
			{
				border.BorderType = style;
				border.Color = Color.Silver;
				if (width == -1f)
				{
					border.LineWidth = 1f;
				}
			}
			if (color != Color.Empty)
			{
				border.Color = color;
			}
		}

		/// <summary>
		/// set borders width
		/// </summary>
		/// <param name="borders">the borders</param>
		/// <param name="width">width</param>
		private void SetBordersWidth(Borders borders, float width)
		{
			borders.LineWidth = width;
			borders.Horizontal.LineWidth = width;
			borders.Vertical.LineWidth = width;
		}

		/// <summary>
		/// set borders color
		/// </summary>
		/// <param name="borders">the borders</param>
		/// <param name="color">color</param>
		private void SetBordersColor(Borders borders, Color color)
		{
			borders.Color = color;
			borders.Horizontal.Color = color;
			borders.Vertical.Color = color;
		}

		/// <summary>
		/// set borders style
		/// </summary>
		/// <param name="borders">the borders</param>
		/// <param name="style">style</param>
		private void SetBordersStyle(Borders borders, BorderStyle style)
		{
			borders.BorderType = style;
			borders.Horizontal.BorderType = style;
			borders.Vertical.BorderType = style;
		}

		/// <summary>
		/// convert string to border
		/// </summary>
		/// <param name="value">string value</param>
		/// <returns> Border style</returns>
		private BorderStyle ParseBorderStyle(string value)
		{
			int stringKey = 5;
			string key = value.ToLower();
			if (LookupTables.afwj == null)
			{
				Dictionary<string, int> styles = new Dictionary<string, int>(10);
				styles.Add(ColumnCollection.b("", stringKey), 0);
				styles.Add(ColumnCollection.b("", stringKey), 1);
				styles.Add(ColumnCollection.b("", stringKey), 2);
				styles.Add(ColumnCollection.b("", stringKey), 3);
				styles.Add(ColumnCollection.b("", stringKey), 4);
				styles.Add(ColumnCollection.b("", stringKey), 5);
				styles.Add(ColumnCollection.b("", stringKey), 6);
				styles.Add(ColumnCollection.b("", stringKey), 7);
				styles.Add(ColumnCollection.b("", stringKey), 8);
				styles.Add(ColumnCollection.b("", stringKey), 9);
				LookupTables.afwj = styles;
			}
			int index;
			if (!LookupTables.afwj.TryGetValue(key, out index))
			{
				return BorderStyle.None;
			}
			switch (index)
			{
				case 0:
					return BorderStyle.DashLargeGap;
				case 1:
					return BorderStyle.Dot;
				case 2:
					return BorderStyle.Double;
				case 3:
					return BorderStyle.Engrave3D;
				case 4:
					return BorderStyle.Inset;
				case 5:
					return BorderStyle.Outset;
				case 6:
					return BorderStyle.Emboss3D;
				case 7:
					return BorderStyle.Single;
				case 8:
					return BorderStyle.None;
				case 9:
					return BorderStyle.None;
			}
			return BorderStyle.None;
		}
	}

	/// <summary>
	/// Represents a page break type.
	/// </summary>
	internal enum HtmlPageBreak
	{
		Auto,
		Always,
		Avoid,
		Left,
		Right
	}

	/// <summary>
	/// Represents a three state type.
	/// </summary>
	internal enum ThreeState
	{
		False,
		True,
		Unknown
	}
}
