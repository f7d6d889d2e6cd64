/*
 * Applies keyword and value strings to the formatting of the reader's current targets: page
 * vertical alignment on OutputContext, outline level on the current paragraph, and border type,
 * width, spacing and color on cell, row, section or paragraph borders. ApplyBordersToAll picks the
 * target object from the reader's flags and sends each selected border side to
 * ApplyBorderSettings. ApplyBorderSettings either sets one property or falls back to
 * ParseBorderStyle. Border keywords resolve through a static lookup table built on first use and
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Fields;
using Spire.License;
using Spire.License.Interface;

internal partial class RtfReader : IDisposable
{
	/// <summary>
	/// Maps each border-style keyword to a code from 0 to 19 that ParseBorderStyle switches on. It
	/// stays null until the first non-null keyword is parsed and is then reused for the life of the
	/// process.
	/// </summary>
	private static Dictionary<string, int> borderStyleCodes;

	#region Methods
	
	/// <summary>
	/// Only A_1 is examined. It is compared with each keyword in turn, and the first match sets
	/// OutputContext.VerticalAlignment and returns. A null or unmatched A_1 leaves the current
	/// alignment as it was.
	/// </summary>
	private void SetVerticalAlignment(string A_0, string A_1, string A_2)
	{
		if (A_1 == null)
		{
			return;
		}
		if (A_1 == ColumnCollection.DecodeString("", 12))
		{
			this.OutputContext.VerticalAlignment = PageAlignment.Bottom;
			return;
		}
		if (A_1 == ColumnCollection.DecodeString("", 12))
		{
			this.OutputContext.VerticalAlignment = PageAlignment.Bottom;
			return;
		}
		if (A_1 == ColumnCollection.DecodeString("", 12))
		{
			this.OutputContext.VerticalAlignment = PageAlignment.Top;
			return;
		}
		if (A_1 == ColumnCollection.DecodeString("", 12))
		{
			this.OutputContext.VerticalAlignment = PageAlignment.Middle;
			return;
		}
		if (A_1 == ColumnCollection.DecodeString("", 12))
		{
			this.OutputContext.VerticalAlignment = PageAlignment.Justified;
		}
	}
	
	private void SetOutlineLevel(string A_0, string A_1, string A_2)
	{
		// Convert.ToInt32 returns 0 for a null string and throws FormatException for non-numeric
		// text.
		switch (Convert.ToInt32(A_2))
		{
			case 1:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level1;
				break;
			case 2:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level2;
				break;
			case 3:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level3;
				break;
			case 4:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level4;
				break;
			case 5:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level5;
				break;
			case 6:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level6;
				break;
			case 7:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level7;
				break;
			case 8:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level8;
				break;
			case 9:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Level9;
				break;
			// Zero, negatives and values above 9 give Body. For example, A_2 "3" gives Level3,
			// while "0", "10" or a null A_2 give Body.
			default:
				this.CurrentParagraph().Format.OutlineLevel = OutlineLevel.Body;
				break;
		}
	}
	
	/// <summary>
	/// Returns None for a null keyword or one not in the table, so an unknown style sets the border
	/// type to None rather than keeping the old one.
	/// </summary>
	private BorderStyle ParseBorderStyle(string A_0)
	{
		int c;
		BorderStyle a = BorderStyle.None;
		if (A_0 != null)
		{
			if (borderStyleCodes == null)
			{
				borderStyleCodes = new Dictionary<string, int>(20)
				{
					{ ColumnCollection.DecodeString("", 12), 0 },
					{ ColumnCollection.DecodeString("", 12), 1 },
					{ ColumnCollection.DecodeString("", 12), 2 },
					{ ColumnCollection.DecodeString("", 12), 3 },
					{ ColumnCollection.DecodeString("", 12), 4 },
					{ ColumnCollection.DecodeString("", 12), 5 },
					{ ColumnCollection.DecodeString("", 12), 6 },
					{ ColumnCollection.DecodeString("", 12), 7 },
					{ ColumnCollection.DecodeString("", 12), 8 },
					{ ColumnCollection.DecodeString("", 12), 9 },
					{ ColumnCollection.DecodeString("", 12), 10 },
					{ ColumnCollection.DecodeString("", 12), 11 },
					{ ColumnCollection.DecodeString("", 12), 12 },
					{ ColumnCollection.DecodeString("", 12), 13 },
					{ ColumnCollection.DecodeString("", 12), 14 },
					{ ColumnCollection.DecodeString("", 12), 15 },
					{ ColumnCollection.DecodeString("", 12), 16 },
					{ ColumnCollection.DecodeString("", 12), 17 },
					{ ColumnCollection.DecodeString("", 12), 18 },
					{ ColumnCollection.DecodeString("", 12), 19 }
				};
			}
			// A missing key falls through to the default None without throwing.
			if (borderStyleCodes.TryGetValue(A_0, out c))
			{
				switch (c)
				{
					case 0:
					{
						return BorderStyle.None;
					}
					case 1:
					{
						return BorderStyle.Single;
					}
					case 2:
					{
						return BorderStyle.Thick;
					}
					case 3:
					{
						return BorderStyle.Double;
					}
					case 4:
					{
						return BorderStyle.Dot;
					}
					case 5:
					{
						return BorderStyle.DashSmallGap;
					}
					case 6:
					{
						return BorderStyle.DashLargeGap;
					}
					case 7:
					{
						return BorderStyle.DotDotDash;
					}
					case 8:
					{
						return BorderStyle.ThickThinMediumGap;
					}
					case 9:
					{
						return BorderStyle.ThickThinSmallGap;
					}
					case 10:
					{
						return BorderStyle.ThinThickSmallGap;
					}
					case 11:
					{
						return BorderStyle.ThinThickThinSmallGap;
					}
					case 12:
					{
						return BorderStyle.ThinThickMediumGap;
					}
					case 13:
					{
						return BorderStyle.ThinThickThinMediumGap;
					}
					case 14:
					{
						return BorderStyle.ThickThinLargeGap;
					}
					case 15:
					{
						return BorderStyle.ThinThickLargeGap;
					}
					case 16:
					{
						return BorderStyle.Emboss3D;
					}
					case 17:
					{
						return BorderStyle.Engrave3D;
					}
					// Codes 18 and 19 come from two different keywords that both map to Cleared.
					case 18:
					{
						return BorderStyle.Cleared;
					}
					case 19:
					{
						return BorderStyle.Cleared;
					}
				}
			}
		}
		return a;
	}
	
	/// <summary>
	/// A_1 names the border property and A_2 carries its value. Three keywords set width, spacing
	/// or color. Every other keyword, including null, is treated as a border style name.
	/// </summary>
	private void ApplyBorderSettings(Border A_0, string A_1, string A_2)
	{
		string str = A_1;
		if (str != null)
		{
			if (str == ColumnCollection.DecodeString("", 8))
			{
				A_0.LineWidth = this.ConvertTwipsToPoints(A_2);
				return;
			}
			if (str == ColumnCollection.DecodeString("", 8))
			{
				A_0.Space = this.ConvertTwipsToPoints(A_2);
				return;
			}
			if (str == ColumnCollection.DecodeString("", 8))
			{
				// A_2 is an index into the color table. A null A_2 gives index 0.
				int colorIndex = Convert.ToInt32(A_2);
				// The index must be non-negative, below the table count and present as a key. For
				// example, index 5 in a table of 3 entries is ignored.
				if (colorIndex > -1 && this.ColorsByIndex.Count > colorIndex && this.ColorsByIndex.ContainsKey(colorIndex))
				{
					this.SetCurrentColor(this.ColorsByIndex[colorIndex]);
				}
				// This runs whether or not the index was valid, so an ignored index gives the
				// border the color that was current before this call.
				A_0.Color = this.CurrentColorState().GetColor();
				return;
			}
		}
		A_0.BorderType = this.ParseBorderStyle(A_1);
	}
	
	/// <summary>
	/// Sends one keyword and value to every border side whose flag is set, so a single call can
	/// update several borders. hasAllBorders takes precedence over hasTabStops, and when neither is
	/// set the current paragraph's borders are the target.
	/// </summary>
	private void ApplyBordersToAll(string A_0, string A_1)
	{
		// The cell's four sides use the same four flags as the section and paragraph branches. Six
		// more flags select the row's horizontal, vertical and outer borders.
		if (this.hasAllBorders)
		{
			if (this.hasBottomEdge)
			{
				this.ApplyBorderSettings(this.CurrentCellFormat().Borders.Bottom, A_0, A_1);
			}
			if (this.hasRightEdge)
			{
				this.ApplyBorderSettings(this.CurrentCellFormat().Borders.Left, A_0, A_1);
			}
			if (this.hasLeftEdge)
			{
				this.ApplyBorderSettings(this.CurrentCellFormat().Borders.Top, A_0, A_1);
			}
			if (this.borderPending)
			{
				this.ApplyBorderSettings(this.CurrentCellFormat().Borders.Right, A_0, A_1);
			}
			if (this.hasBorders)
			{
				this.ApplyBorderSettings(this.CurrentRowFormat().Borders.Horizontal, A_0, A_1);
			}
			if (this.hasTopBorder)
			{
				this.ApplyBorderSettings(this.CurrentRowFormat().Borders.Vertical, A_0, A_1);
			}
			if (this.hasTopOption)
			{
				this.ApplyBorderSettings(this.CurrentRowFormat().Borders.Top, A_0, A_1);
			}
			if (this.hasBottomOption)
			{
				this.ApplyBorderSettings(this.CurrentRowFormat().Borders.Bottom, A_0, A_1);
			}
			if (this.hasLeftOption)
			{
				this.ApplyBorderSettings(this.CurrentRowFormat().Borders.Left, A_0, A_1);
			}
			if (this.hasRightOption)
			{
				this.ApplyBorderSettings(this.CurrentRowFormat().Borders.Right, A_0, A_1);
			}
		}
		else if (this.hasTabStops)
		{
			// Section page borders are driven only by the four side flags; the row flags are not
			// consulted here.
			if (this.hasBottomEdge)
			{
				this.ApplyBorderSettings(this.CurrentSection().PageSetup.Borders.Bottom, A_0, A_1);
			}
			if (this.hasRightEdge)
			{
				this.ApplyBorderSettings(this.CurrentSection().PageSetup.Borders.Left, A_0, A_1);
			}
			if (this.hasLeftEdge)
			{
				this.ApplyBorderSettings(this.CurrentSection().PageSetup.Borders.Top, A_0, A_1);
			}
			if (this.borderPending)
			{
				this.ApplyBorderSettings(this.CurrentSection().PageSetup.Borders.Right, A_0, A_1);
			}
		}
		else
		{
			if (this.hasBottomEdge)
			{
				this.ApplyBorderSettings(this.CurrentParagraph().Format.Borders.Bottom, A_0, A_1);
			}
			if (this.hasRightEdge)
			{
				this.ApplyBorderSettings(this.CurrentParagraph().Format.Borders.Left, A_0, A_1);
			}
			if (this.hasLeftEdge)
			{
				this.ApplyBorderSettings(this.CurrentParagraph().Format.Borders.Top, A_0, A_1);
			}
			if (this.borderPending)
			{
				this.ApplyBorderSettings(this.CurrentParagraph().Format.Borders.Right, A_0, A_1);
			}
		}
	}
	#endregion
}
