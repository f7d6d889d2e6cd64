/*
 * Fills a table style with one of three fixed layouts of borders, fills and text colors, taking
 * only the colors from the caller. Each of the three private static helpers starts with the same
 * steps: black body text, paragraph spacing, stripe sizes of 1 and equal side cell margins. Each
 * then sets the table-level borders and background and edits the conditional sub-styles fetched by
 * id, in the order whole table, header row, first column, last row, odd band, even band. No state
 * is kept between calls. The passed style must be a Style, because every access casts it with as
 * and a null result would throw.
 */
using System;
using System.Drawing;
using WelriTec.Documents.XML;
using WelriTec.Interface;

namespace WelriTec.Documents
{
	/// <summary>
	/// Represents a style in the document.
	/// </summary>
	public abstract partial class Style : DocumentSerializable, IStyle
	{
		/// <summary>
		/// Represents document builtin table style loader.
		/// </summary>
		public partial class BuiltinStyleLoader
		{
			/// <summary>
			/// Loads the color of the builtin table.
			/// </summary>
			/// <param name="style">The table style to fill in.</param>
			/// <param name="accentColor">The color of the top border and the whole-table bottom border.</param>
			/// <param name="borderColor">The color of the outer bottom, left and right borders.</param>
			/// <param name="backgroundColor">The table background color.</param>
			/// <param name="fillColor">The fill color of the header, first column and last row.</param>
			/// <param name="firstBandColor">The fill color of the first band.</param>
			/// <param name="secondBandColor">The fill color of the second band.</param>
			private static void ApplyBuiltinStyleFull(IStyle style, Color accentColor, Color borderColor, Color backgroundColor, Color fillColor, Color firstBandColor, Color secondBandColor)
			{
				(style as Style).CharacterFormat.TextColor = Color.FromArgb(255, 0, 0, 0);
				(style as Style).ParagraphFormat.AfterSpacing = 0f;
				(style as Style).ParagraphFormat.LineSpacing = 12f;
				(style as Style).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
				// The table-level properties are read through the same cast, so they end up on the
				// passed style; the stripe values of 1 put one row or column in each band.
				TableStyle tableStyle = (style as Style).TableStyle;
				tableStyle.RowStripe = 1L;
				tableStyle.ColumnStripe = 1L;
				tableStyle.BackColor = 0f;
				tableStyle.TableCellMargins.Top = 0f;
				tableStyle.TableCellMargins.Bottom = 0f;
				tableStyle.TableCellMargins.Left = 5.4f;
				tableStyle.TableCellMargins.Right = 5.4f;
				// The outer frame is uneven: the top edge is a thicker line in the accent color,
				// while the bottom, left and right edges share the thinner line in the border
				// color.
				tableStyle.TableBorders.Top.BorderType = BorderStyle.Single;
				tableStyle.TableBorders.Top.LineWidth = 3f;
				tableStyle.TableBorders.Top.Color = accentColor;
				tableStyle.TableBorders.Top.Space = 0f;
				tableStyle.TableBorders.Bottom.BorderType = BorderStyle.Single;
				tableStyle.TableBorders.Bottom.LineWidth = 0.5f;
				tableStyle.TableBorders.Bottom.Color = borderColor;
				tableStyle.TableBorders.Bottom.Space = 0f;
				tableStyle.TableBorders.Left.BorderType = BorderStyle.Single;
				tableStyle.TableBorders.Left.LineWidth = 0.5f;
				tableStyle.TableBorders.Left.Color = borderColor;
				tableStyle.TableBorders.Left.Space = 0f;
				tableStyle.TableBorders.Right.BorderType = BorderStyle.Single;
				tableStyle.TableBorders.Right.LineWidth = 0.5f;
				tableStyle.TableBorders.Right.Color = borderColor;
				tableStyle.TableBorders.Right.Space = 0f;
				// The inner lines between cells use opaque white at the thin width, so over a
				// filled background they read as gaps between cells rather than as drawn lines.
				tableStyle.TableBorders.Horizontal.BorderType = BorderStyle.Single;
				tableStyle.TableBorders.Horizontal.LineWidth = 0.5f;
				tableStyle.TableBorders.Horizontal.Color = Color.FromArgb(255, 255, 255, 255);
				tableStyle.TableBorders.Horizontal.Space = 0f;
				tableStyle.TableBorders.Vertical.BorderType = BorderStyle.Single;
				tableStyle.TableBorders.Vertical.LineWidth = 0.5f;
				tableStyle.TableBorders.Vertical.Color = Color.FromArgb(255, 255, 255, 255);
				tableStyle.TableBorders.Vertical.Space = 0f;
				(style as Style).TableBackground.ForegroundColor = backgroundColor;
				(style as Style).TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				(style as Style).TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The whole-table conditional style turns on bold and adds a second thick accent
				// line at the bottom, while clearing every other edge so the table-level frame is
				// not drawn twice.
				ConditionalStyle conditionalStyle = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.WholeTable);
				// The bold flag is set first and then read back into SetCharacterProperty under a
				// fixed numeric key, so the key receives exactly the value the property now
				// returns; the same set-then-record pair repeats for BoldBidi and for every bold
				// block below.
				conditionalStyle.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle.CharacterFormat, 60, conditionalStyle.CharacterFormat.Bold);
				conditionalStyle.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle.CharacterFormat, 250, conditionalStyle.CharacterFormat.BoldBidi);
				conditionalStyle.TableProperties.TableBorders.Top.BorderType = BorderStyle.Cleared;
				conditionalStyle.TableProperties.TableBorders.Bottom.BorderType = BorderStyle.Single;
				conditionalStyle.TableProperties.TableBorders.Bottom.LineWidth = 3f;
				conditionalStyle.TableProperties.TableBorders.Bottom.Color = accentColor;
				conditionalStyle.TableProperties.TableBorders.Bottom.Space = 0f;
				conditionalStyle.TableProperties.TableBorders.Left.BorderType = BorderStyle.Cleared;
				conditionalStyle.TableProperties.TableBorders.Right.BorderType = BorderStyle.Cleared;
				conditionalStyle.TableProperties.TableBorders.Horizontal.BorderType = BorderStyle.Cleared;
				conditionalStyle.TableProperties.TableBorders.Vertical.BorderType = BorderStyle.Cleared;
				// Opaque white is the whole-table fill here, unlike the table-level fill set from
				// the background color above.
				conditionalStyle.TableProperties.TableBackground.ForegroundColor = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The header row gets white bold text on the fill color, and its top edge is drawn
				// in white so it does not contrast with the light table body.
				ConditionalStyle conditionalStyle2 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.HeaderRow);
				conditionalStyle2.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle2.CharacterFormat, 60, conditionalStyle2.CharacterFormat.Bold);
				conditionalStyle2.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle2.CharacterFormat, 250, conditionalStyle2.CharacterFormat.BoldBidi);
				conditionalStyle2.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle2.TableProperties.TableBorders.Top.BorderType = BorderStyle.Single;
				conditionalStyle2.TableProperties.TableBorders.Top.LineWidth = 0.75f;
				conditionalStyle2.TableProperties.TableBorders.Top.Color = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle2.TableProperties.TableBorders.Top.Space = 0f;
				conditionalStyle2.TableProperties.TableBackground.ForegroundColor = fillColor;
				conditionalStyle2.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle2.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The first column reuses the fill color and white text from the header. Its outer
				// edges are cleared, and its horizontal inner lines take the fill color, so they
				// blend into the column's own fill.
				ConditionalStyle conditionalStyle3 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.FirstColumn);
				conditionalStyle3.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle3.TableProperties.TableBorders.Top.BorderType = BorderStyle.Cleared;
				conditionalStyle3.TableProperties.TableBorders.Bottom.BorderType = BorderStyle.Cleared;
				conditionalStyle3.TableProperties.TableBorders.Left.BorderType = BorderStyle.Cleared;
				conditionalStyle3.TableProperties.TableBorders.Right.BorderType = BorderStyle.Cleared;
				conditionalStyle3.TableProperties.TableBorders.Horizontal.BorderType = BorderStyle.Single;
				conditionalStyle3.TableProperties.TableBorders.Horizontal.LineWidth = 0.5f;
				conditionalStyle3.TableProperties.TableBorders.Horizontal.Color = fillColor;
				conditionalStyle3.TableProperties.TableBorders.Horizontal.Space = 0f;
				conditionalStyle3.TableProperties.TableBorders.Vertical.BorderType = BorderStyle.Cleared;
				conditionalStyle3.TableProperties.TableBackground.ForegroundColor = fillColor;
				conditionalStyle3.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle3.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The last row clears all six edges and shares the header's fill color and white
				// text, so the top and bottom of the table match.
				ConditionalStyle conditionalStyle4 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.LastRow);
				conditionalStyle4.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle4.TableProperties.TableBorders.Top.BorderType = BorderStyle.Cleared;
				conditionalStyle4.TableProperties.TableBorders.Bottom.BorderType = BorderStyle.Cleared;
				conditionalStyle4.TableProperties.TableBorders.Left.BorderType = BorderStyle.Cleared;
				conditionalStyle4.TableProperties.TableBorders.Right.BorderType = BorderStyle.Cleared;
				conditionalStyle4.TableProperties.TableBorders.Horizontal.BorderType = BorderStyle.Cleared;
				conditionalStyle4.TableProperties.TableBorders.Vertical.BorderType = BorderStyle.Cleared;
				conditionalStyle4.TableProperties.TableBackground.ForegroundColor = fillColor;
				conditionalStyle4.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle4.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// Band fills come straight from the two band colors, so alternating rows or
				// columns differ only when the caller passes two different colors.
				ConditionalStyle conditionalStyle5 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.OddBand);
				conditionalStyle5.TableProperties.TableBackground.ForegroundColor = firstBandColor;
				conditionalStyle5.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle5.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				ConditionalStyle conditionalStyle6 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.EvenBand);
				conditionalStyle6.TableProperties.TableBackground.ForegroundColor = secondBandColor;
				conditionalStyle6.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle6.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// This exact string comparison is case-sensitive. Any style whose name is not the
				// single literal here also gets opaque black text on its first-row and last-cell
				// conditional styles; for that one name, both keep whatever text color they
				// already had.
				if (style.Name != "Colorful Shading Accent 3")
				{
					(style as Style).ConditionalFormattingStyle(BuiltinStyleIds.FirstRow).CharacterFormat.TextColor = Color.FromArgb(255, 0, 0, 0);
					(style as Style).ConditionalFormattingStyle(BuiltinStyleIds.LastCell).CharacterFormat.TextColor = Color.FromArgb(255, 0, 0, 0);
				}
			}
			/// <summary>
			/// Loads the color of the builtin table.
			/// </summary>
			/// <param name="style">The table style to fill in.</param>
			/// <param name="backgroundColor">The table background color.</param>
			/// <param name="accentColor">The header fill color and the last row text color.</param>
			/// <param name="firstBandColor">The fill color of the first band.</param>
			/// <param name="secondBandColor">The fill color of the second band.</param>
			private static void ApplyBuiltinStyleBordered(IStyle style, Color backgroundColor, Color accentColor, Color firstBandColor, Color secondBandColor)
			{
				(style as Style).CharacterFormat.TextColor = Color.FromArgb(255, 0, 0, 0);
				(style as Style).ParagraphFormat.AfterSpacing = 0f;
				(style as Style).ParagraphFormat.LineSpacing = 12f;
				(style as Style).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
				// The base settings repeat those of the full-border layout, but no table-level
				// border is set here, so the table frame stays at whatever the style already
				// holds.
				TableStyle tableStyle = (style as Style).TableStyle;
				tableStyle.RowStripe = 1L;
				tableStyle.ColumnStripe = 1L;
				tableStyle.BackColor = 0f;
				tableStyle.TableCellMargins.Top = 0f;
				tableStyle.TableCellMargins.Bottom = 0f;
				tableStyle.TableCellMargins.Left = 5.4f;
				tableStyle.TableCellMargins.Right = 5.4f;
				(style as Style).TableBackground.ForegroundColor = backgroundColor;
				(style as Style).TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				(style as Style).TableBackground.TextureStyle = TextureStyle.TextureNone;
				// In this layout the whole-table conditional style carries the strong look: bold
				// white text on the accent fill, with a thicker white line at the bottom.
				ConditionalStyle conditionalStyle = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.WholeTable);
				conditionalStyle.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle.CharacterFormat, 60, conditionalStyle.CharacterFormat.Bold);
				conditionalStyle.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle.CharacterFormat, 250, conditionalStyle.CharacterFormat.BoldBidi);
				conditionalStyle.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
				// The whole-table bottom line is 1.5 wide and white, the same width as the
				// header's top line set further down, which is black.
				conditionalStyle.TableProperties.TableBorders.Bottom.BorderType = BorderStyle.Single;
				conditionalStyle.TableProperties.TableBorders.Bottom.LineWidth = 1.5f;
				conditionalStyle.TableProperties.TableBorders.Bottom.Color = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle.TableProperties.TableBorders.Bottom.Space = 0f;
				conditionalStyle.TableProperties.TableBackground.ForegroundColor = accentColor;
				conditionalStyle.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The header row inverts the whole-table colors: the accent color becomes the text
				// color on an opaque white fill, and its top edge is a black 1.5 line.
				ConditionalStyle conditionalStyle2 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.HeaderRow);
				conditionalStyle2.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle2.CharacterFormat, 60, conditionalStyle2.CharacterFormat.Bold);
				conditionalStyle2.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle2.CharacterFormat, 250, conditionalStyle2.CharacterFormat.BoldBidi);
				conditionalStyle2.CharacterFormat.TextColor = accentColor;
				conditionalStyle2.TableProperties.TableBorders.Top.BorderType = BorderStyle.Single;
				conditionalStyle2.TableProperties.TableBorders.Top.LineWidth = 1.5f;
				conditionalStyle2.TableProperties.TableBorders.Top.Color = Color.FromArgb(255, 0, 0, 0);
				conditionalStyle2.TableProperties.TableBorders.Top.Space = 0f;
				conditionalStyle2.TableProperties.TableBackground.ForegroundColor = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle2.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle2.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The first column and the last row only gain bold; no fill or border is set for
				// them, so they keep what the style already holds for those ids.
				ConditionalStyle conditionalStyle3 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.FirstColumn);
				conditionalStyle3.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle3.CharacterFormat, 60, conditionalStyle3.CharacterFormat.Bold);
				conditionalStyle3.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle3.CharacterFormat, 250, conditionalStyle3.CharacterFormat.BoldBidi);
				ConditionalStyle conditionalStyle4 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.LastRow);
				conditionalStyle4.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle4.CharacterFormat, 60, conditionalStyle4.CharacterFormat.Bold);
				conditionalStyle4.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle4.CharacterFormat, 250, conditionalStyle4.CharacterFormat.BoldBidi);
				// Only the odd band clears all six edges before taking the first band color; the
				// even band sets its fill alone and leaves its borders as they were.
				ConditionalStyle conditionalStyle5 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.OddBand);
				conditionalStyle5.TableProperties.TableBorders.Top.BorderType = BorderStyle.Cleared;
				conditionalStyle5.TableProperties.TableBorders.Bottom.BorderType = BorderStyle.Cleared;
				conditionalStyle5.TableProperties.TableBorders.Left.BorderType = BorderStyle.Cleared;
				conditionalStyle5.TableProperties.TableBorders.Right.BorderType = BorderStyle.Cleared;
				conditionalStyle5.TableProperties.TableBorders.Horizontal.BorderType = BorderStyle.Cleared;
				conditionalStyle5.TableProperties.TableBorders.Vertical.BorderType = BorderStyle.Cleared;
				conditionalStyle5.TableProperties.TableBackground.ForegroundColor = firstBandColor;
				conditionalStyle5.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle5.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The even band takes the second band color. For example, passing light grey and
				// white makes every other band grey.
				ConditionalStyle conditionalStyle6 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.EvenBand);
				conditionalStyle6.TableProperties.TableBackground.ForegroundColor = secondBandColor;
				conditionalStyle6.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle6.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
			}
			/// <summary>
			/// Loads the color of the builtin table.
			/// </summary>
			/// <param name="style">The table style to fill in.</param>
			/// <param name="backgroundColor">The table background color.</param>
			/// <param name="rowColor">The fill color of the header and last rows.</param>
			/// <param name="columnColor">The fill color of the first and last columns.</param>
			/// <param name="bandColor">The fill color of both bands.</param>
			private static void ApplyBuiltinStyleHorizontal(IStyle style, Color backgroundColor, Color rowColor, Color columnColor, Color bandColor)
			{
				(style as Style).CharacterFormat.TextColor = Color.FromArgb(255, 0, 0, 0);
				(style as Style).ParagraphFormat.AfterSpacing = 0f;
				(style as Style).ParagraphFormat.LineSpacing = 12f;
				(style as Style).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
				// The base settings match the other two helpers; of the table-level borders, only
				// the inner horizontal line is set afterwards.
				TableStyle tableStyle = (style as Style).TableStyle;
				tableStyle.RowStripe = 1L;
				tableStyle.ColumnStripe = 1L;
				tableStyle.BackColor = 0f;
				tableStyle.TableCellMargins.Top = 0f;
				tableStyle.TableCellMargins.Bottom = 0f;
				tableStyle.TableCellMargins.Left = 5.4f;
				tableStyle.TableCellMargins.Right = 5.4f;
				// A thin opaque white line between rows is the only table-level border here;
				// vertical lines and the outer frame are left unchanged.
				tableStyle.TableBorders.Horizontal.BorderType = BorderStyle.Single;
				tableStyle.TableBorders.Horizontal.LineWidth = 0.5f;
				tableStyle.TableBorders.Horizontal.Color = Color.FromArgb(255, 255, 255, 255);
				tableStyle.TableBorders.Horizontal.Space = 0f;
				(style as Style).TableBackground.ForegroundColor = backgroundColor;
				(style as Style).TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				(style as Style).TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The whole-table conditional style is bold with the row color as its fill, the
				// same fill the header row receives below.
				ConditionalStyle conditionalStyle = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.WholeTable);
				conditionalStyle.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle.CharacterFormat, 60, conditionalStyle.CharacterFormat.Bold);
				conditionalStyle.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle.CharacterFormat, 250, conditionalStyle.CharacterFormat.BoldBidi);
				conditionalStyle.TableProperties.TableBackground.ForegroundColor = rowColor;
				conditionalStyle.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The header row is bold with opaque black text on the row color. For example, a
				// pale row color gives dark text on a light header band.
				ConditionalStyle conditionalStyle2 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.HeaderRow);
				conditionalStyle2.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle2.CharacterFormat, 60, conditionalStyle2.CharacterFormat.Bold);
				conditionalStyle2.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.SetCharacterProperty(conditionalStyle2.CharacterFormat, 250, conditionalStyle2.CharacterFormat.BoldBidi);
				conditionalStyle2.CharacterFormat.TextColor = Color.FromArgb(255, 0, 0, 0);
				conditionalStyle2.TableProperties.TableBackground.ForegroundColor = rowColor;
				conditionalStyle2.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle2.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The first column takes white text on the column color, and the last row below
				// uses the same pair, not the row color.
				ConditionalStyle conditionalStyle3 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.FirstColumn);
				conditionalStyle3.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle3.TableProperties.TableBackground.ForegroundColor = columnColor;
				conditionalStyle3.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle3.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The last row shows white text on the column color, the same as the first column;
				// its borders are left as they are.
				ConditionalStyle conditionalStyle4 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.LastRow);
				conditionalStyle4.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
				conditionalStyle4.TableProperties.TableBackground.ForegroundColor = columnColor;
				conditionalStyle4.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle4.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// Both bands take the same band color, so odd and even bands look alike.
				ConditionalStyle conditionalStyle5 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.OddBand);
				conditionalStyle5.TableProperties.TableBackground.ForegroundColor = bandColor;
				conditionalStyle5.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle5.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
				// The even band repeats the odd band's fill; nothing is set after this, so the
				// header and column styles above stay as written.
				ConditionalStyle conditionalStyle6 = (style as Style).ConditionalFormattingStyle(BuiltinStyleIds.EvenBand);
				conditionalStyle6.TableProperties.TableBackground.ForegroundColor = bandColor;
				conditionalStyle6.TableProperties.TableBackground.BackgroundColor = Color.FromArgb(0, 255, 255, 255);
				conditionalStyle6.TableProperties.TableBackground.TextureStyle = TextureStyle.TextureNone;
			}
		}
	}
}
