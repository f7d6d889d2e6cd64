/*
 * Computes where a picture watermark is drawn on a page, as part of a renderer class. The single
 * method takes the watermark, a layout rectangle and an object that supplies page setup and two
 * vertical extents. It returns a copy of the rectangle with X and Y moved; its width and height
 * are never changed. Inline pictures are centred in the rectangle. Floating pictures are placed by
 * their horizontal and vertical origin and alignment, measured against the page size, the margins
 * and the rectangle's own edges, and inside, outside, inner and outer placements pick a side from
 * the parity of ᜭ().
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Spire.License;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Collections.Settings;
using WelriTec.Formatting;
using System.Drawing.Imaging;
using WelriTec.Fields;
	internal partial class spr᪼ : RendererBase, IDisposable
	{
		/// <summary>
		/// A_1 is a value-type rectangle, so the caller's copy is untouched and only the returned
		/// one carries the new position. Throughout, the picture's drawn size is its size times its
		/// scale percent: Width 200 at WidthScale 50 gives 200 * 0.5 = 100.
		/// </summary>
		private RectangleF ᜀ(PictureWatermark A_0, RectangleF A_1, sprⅻ A_2)
		{
			// Inline pictures ignore origin and alignment and are centred in A_1 on both axes.
			// With A_1 at X 0, Width 500 and a drawn width of 100, X becomes 0 + 250 - 50 = 200.
			if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				A_1.X += A_1.Width / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f;
				A_1.Y += A_1.Height / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f;
				return A_1;
			}
			// The page size and margins used by every floating case below come from A_2.
			PageSetup pageSetup = A_2.ᜢ();
			// Any origin or alignment value not handled in a switch leaves the incoming X as it
			// is.
			switch (A_0.WordPicture.HorizontalOrigin)
			{
			// Margin and column origins share one set of rules. None offsets from the left margin,
			// while Center and Right use A_1's edges rather than the margins.
			case HorizontalOrigin.Margin:
			case HorizontalOrigin.Column:
				switch (A_0.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					A_1.X = pageSetup.Margins.Left + A_0.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					A_1.X = pageSetup.Margins.Left;
					break;
				case ShapeHorizontalAlignment.Center:
					A_1.X += A_1.Width / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f;
					break;
				case ShapeHorizontalAlignment.Right:
					A_1.X = A_1.Right - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					break;
				case ShapeHorizontalAlignment.Inside:
					// The parity of ᜭ() picks the side. A remainder other than 1 puts the picture
					// flush with A_1's right edge; by C# remainder rules this covers even values
					// and negative odd ones. A remainder of 1 puts it on the left margin, and
					// Outside below uses the opposite pairing.
					if (ᜭ() % 2 != 1)
					{
						A_1.X = A_1.Right - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					}
					else
					{
						A_1.X = pageSetup.Margins.Left;
					}
					break;
				case ShapeHorizontalAlignment.Outside:
					if (ᜭ() % 2 != 1)
					{
						A_1.X = pageSetup.Margins.Left;
					}
					else
					{
						A_1.X = A_1.Right - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					}
					break;
				}
				break;
			// Page origin measures from the page's left edge at 0, so None takes
			// HorizontalPosition as an absolute X.
			case HorizontalOrigin.Page:
				switch (A_0.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					A_1.X = A_0.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					A_1.X = 0f;
					break;
				case ShapeHorizontalAlignment.Center:
					A_1.X = pageSetup.PageSize.Width / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f;
					break;
				case ShapeHorizontalAlignment.Right:
					A_1.X = pageSetup.PageSize.Width - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					break;
				case ShapeHorizontalAlignment.Inside:
					if (ᜭ() % 2 != 1)
					{
						A_1.X = pageSetup.PageSize.Width - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					}
					else
					{
						A_1.X = 0f;
					}
					break;
				case ShapeHorizontalAlignment.Outside:
					if (ᜭ() % 2 != 1)
					{
						A_1.X = 0f;
					}
					else
					{
						A_1.X = pageSetup.PageSize.Width - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					}
					break;
				}
				break;
			// Character origin centres the picture horizontally in A_1, as in the inline case.
			case HorizontalOrigin.Character:
				A_1.X += A_1.Width / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f;
				break;
			// Left margin area spans 0 to Margins.Left, and Inside and Outside are not handled
			// here, so they keep the incoming X. Center with Margins.Left 72 and a drawn width of
			// 40 gives 36 - 20 = 16.
			case HorizontalOrigin.LeftMarginArea:
				switch (A_0.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					A_1.X = A_0.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					A_1.X = 0f;
					break;
				case ShapeHorizontalAlignment.Center:
					A_1.X = pageSetup.Margins.Left / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f;
					break;
				case ShapeHorizontalAlignment.Right:
					A_1.X = pageSetup.Margins.Left - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					break;
				}
				break;
			// Right margin area is taken to start at A_1.Right, while Right alignment pins to the
			// page's right edge. Center with A_1.Right 523, Margins.Right 72 and a drawn width of
			// 40 gives 523 + 36 - 20 = 539.
			case HorizontalOrigin.RightMarginArea:
				switch (A_0.WordPicture.HorizontalAlignment)
				{
				case ShapeHorizontalAlignment.None:
					A_1.X = A_1.Right + A_0.WordPicture.HorizontalPosition;
					break;
				case ShapeHorizontalAlignment.Left:
					A_1.X = A_1.Right;
					break;
				case ShapeHorizontalAlignment.Center:
					A_1.X = A_1.Right + (pageSetup.Margins.Right / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f);
					break;
				case ShapeHorizontalAlignment.Right:
					A_1.X = pageSetup.PageSize.Width - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
					break;
				}
				break;
			case HorizontalOrigin.InnerMarginArea:
				// A remainder other than 1 uses the right-margin-area rules above; a remainder of
				// 1 uses the left-margin-area rules.
				if (ᜭ() % 2 != 1)
				{
					switch (A_0.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						A_1.X = A_1.Right + A_0.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						A_1.X = A_1.Right;
						break;
					case ShapeHorizontalAlignment.Center:
						A_1.X = A_1.Right + (pageSetup.Margins.Right / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f);
						break;
					case ShapeHorizontalAlignment.Right:
						A_1.X = pageSetup.PageSize.Width - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
						break;
					}
				}
				else
				{
					switch (A_0.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						A_1.X = A_0.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						A_1.X = 0f;
						break;
					case ShapeHorizontalAlignment.Center:
						A_1.X = pageSetup.Margins.Left / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f;
						break;
					case ShapeHorizontalAlignment.Right:
						A_1.X = pageSetup.Margins.Left - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
						break;
					}
				}
				break;
			case HorizontalOrigin.OuterMarginArea:
				// Outer margin area reverses the inner pairing: a remainder other than 1 uses the
				// left-margin-area rules, and 1 uses the right-margin-area rules.
				if (ᜭ() % 2 != 1)
				{
					switch (A_0.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						A_1.X = A_0.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						A_1.X = 0f;
						break;
					case ShapeHorizontalAlignment.Center:
						A_1.X = pageSetup.Margins.Left / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f;
						break;
					case ShapeHorizontalAlignment.Right:
						A_1.X = pageSetup.Margins.Left - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
						break;
					}
				}
				else
				{
					switch (A_0.WordPicture.HorizontalAlignment)
					{
					case ShapeHorizontalAlignment.None:
						A_1.X = A_1.Right + A_0.WordPicture.HorizontalPosition;
						break;
					case ShapeHorizontalAlignment.Left:
						A_1.X = A_1.Right;
						break;
					case ShapeHorizontalAlignment.Center:
						A_1.X = A_1.Right + (pageSetup.Margins.Right / 2f - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f) / 2f);
						break;
					case ShapeHorizontalAlignment.Right:
						A_1.X = pageSetup.PageSize.Width - A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
						break;
					}
				}
				break;
			}
			// The top and bottom extents are each the larger of a value from A_2 and the page
			// margin, so a top of 50 against a 72 margin still gives 72.
			float val = Math.Max(A_2.ᜑ(), pageSetup.Margins.Top);
			float val2 = Math.Max(A_2.ᜩ(), pageSetup.Margins.Bottom);
			// As with X, unhandled origins or alignments keep the incoming Y.
			switch (A_0.WordPicture.VerticalOrigin)
			{
			case VerticalOrigin.Margin:
				switch (A_0.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					A_1.Y = val + A_0.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					A_1.Y = val;
					break;
				case ShapeVerticalAlignment.Center:
					// Half of val plus half of (page height minus val2) lands on the middle of the
					// band between the two extents. With page height 842, val and val2 both 72 and
					// a drawn height of 100: 36 + (385 - 50) = 371, which equals 72 + (842 - 144)
					// / 2 - 50.
					A_1.Y = val / 2f + ((pageSetup.PageSize.Height - val2) / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f);
					break;
				case ShapeVerticalAlignment.Bottom:
					A_1.Y = pageSetup.PageSize.Height - val2 - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					// Inside tests for a remainder other than 0 to choose the top, so odd values
					// go to the top and even ones to the bottom. Outside below tests for a
					// remainder other than 1, giving the reverse for positive values.
					if (ᜭ() % 2 != 0)
					{
						A_1.Y = val;
					}
					else
					{
						A_1.Y = pageSetup.PageSize.Height - val2 - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					break;
				case ShapeVerticalAlignment.Outside:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = val;
					}
					else
					{
						A_1.Y = pageSetup.PageSize.Height - val2 - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					break;
				}
				break;
			// Page origin uses absolute coordinates measured from the top edge at 0.
			case VerticalOrigin.Page:
				switch (A_0.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					A_1.Y = A_0.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					A_1.Y = 0f;
					break;
				case ShapeVerticalAlignment.Center:
					A_1.Y = pageSetup.PageSize.Height / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f;
					break;
				case ShapeVerticalAlignment.Bottom:
					A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					else
					{
						A_1.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = 0f;
					}
					else
					{
						A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					break;
				}
				break;
			// Paragraph and line origins centre the picture vertically in A_1.
			case VerticalOrigin.Paragraph:
			case VerticalOrigin.Line:
				A_1.Y += A_1.Height / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f;
				break;
			// Top margin area spans 0 to val, and Bottom puts the picture's lower edge on val.
			case VerticalOrigin.TopMarginArea:
				switch (A_0.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					A_1.Y = A_0.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					A_1.Y = 0f;
					break;
				case ShapeVerticalAlignment.Center:
					A_1.Y = val / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f;
					break;
				case ShapeVerticalAlignment.Bottom:
					A_1.Y = val - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = val - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					else
					{
						A_1.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					// Outside here tests for a remainder other than 0, so odd values place the
					// picture against val and even ones at 0. Inside above gives the reverse for
					// positive values.
					if (ᜭ() % 2 != 0)
					{
						A_1.Y = val - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					else
					{
						A_1.Y = 0f;
					}
					break;
				}
				break;
			// Bottom margin area spans from page height minus val2 down to the page height. Center
			// with height 842, val2 72 and a drawn height of 100 gives 842 - 36 - 50 = 756.
			case VerticalOrigin.BottomMarginArea:
				switch (A_0.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					A_1.Y = pageSetup.PageSize.Height - val2 + A_0.WordPicture.VerticalPosition;
					break;
				case ShapeVerticalAlignment.Top:
					A_1.Y = pageSetup.PageSize.Height - val2;
					break;
				case ShapeVerticalAlignment.Center:
					A_1.Y = pageSetup.PageSize.Height - val2 / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f;
					break;
				case ShapeVerticalAlignment.Bottom:
					A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					break;
				case ShapeVerticalAlignment.Inside:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					else
					{
						A_1.Y = pageSetup.PageSize.Height - val2;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					if (ᜭ() % 2 != 0)
					{
						A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					else
					{
						A_1.Y = pageSetup.PageSize.Height - val2;
					}
					break;
				}
				break;
			// Inner and outer margin areas share one rule set, which chooses between the bottom
			// and top margin areas by the parity of ᜭ().
			case VerticalOrigin.InnerMarginArea:
			case VerticalOrigin.OuterMarginArea:
				switch (A_0.WordPicture.VerticalAlignment)
				{
				case ShapeVerticalAlignment.None:
					// For None, Top and Center, a remainder other than 1 uses the bottom margin
					// area and a remainder of 1 uses the top one.
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = pageSetup.PageSize.Height - val2 + A_0.WordPicture.VerticalPosition;
					}
					else
					{
						A_1.Y = A_0.WordPicture.VerticalPosition;
					}
					break;
				case ShapeVerticalAlignment.Top:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = pageSetup.PageSize.Height - val2;
					}
					else
					{
						A_1.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Center:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = pageSetup.PageSize.Height - val2 / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f;
					}
					else
					{
						A_1.Y = val / 2f - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f) / 2f;
					}
					break;
				case ShapeVerticalAlignment.Bottom:
					// Bottom tests for a remainder other than 0 instead, so odd values end at val
					// in the top area and even ones at the page bottom.
					if (ᜭ() % 2 != 0)
					{
						A_1.Y = val - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					else
					{
						A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					break;
				case ShapeVerticalAlignment.Inside:
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = pageSetup.PageSize.Height - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					else
					{
						A_1.Y = 0f;
					}
					break;
				case ShapeVerticalAlignment.Outside:
					// Outside pairs the top of the bottom area with a remainder other than 1, and
					// the bottom edge of the top area with a remainder of 1.
					if (ᜭ() % 2 != 1)
					{
						A_1.Y = pageSetup.PageSize.Height - val2;
					}
					else
					{
						A_1.Y = val - A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
					}
					break;
				}
				break;
			}
			// Every non-inline picture reaches this return, with any of X and Y that the switches
			// did not set left as passed in.
			return A_1;
		}
	}
