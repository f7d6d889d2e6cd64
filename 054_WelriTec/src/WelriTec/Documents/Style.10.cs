/*
 * Fills three built-in table style definitions with fixed formatting, one private static method
 * per look, each nested in BuiltinStyleLoader inside the partial Style class. Each method casts
 * the incoming IStyle with `as` to both Style and TableStyleDefinition. If the argument is not a
 * TableStyleDefinition, the cast yields null and the first member access throws
 * NullReferenceException. Each method then marks the style UnhideWhenUsed, writes table-level
 * indent, paddings and borders, and finally fetches conditional styles by BuiltinStyleIds and
 * writes their character and cell formats. The methods share no state and return nothing; they
 * only change the style passed in, so a repeated call writes the same values again.
 */
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using System;
using WelriTec.Documents.XML;
using WelriTec.Fields.Shapes;

namespace WelriTec.Documents
{
	public abstract partial class Style : DocumentSerializable, IStyle
	{

		#region BuiltinStyleLoader
		/// <summary>
		/// Loads the base properties to the builtin style based on its style identifier.
		/// </summary>
		public partial class BuiltinStyleLoader
		{
			/// <summary>
			/// Loads a table style with black borders and a bold whole table.
			/// </summary>
			private static void ApplyBlackBorderStyle(IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				(style as TableStyleDefinition).CharacterFormat.Bold = true;
				// SetCharacterProperty gets the same format object, the number 60 and the Bold
				// value read back after the assignment on the line above. Throughout this file, 60
				// always accompanies Bold, 250 accompanies BoldBidi, 70 accompanies Italic and 260
				// accompanies ItalicBidi. A new flag write added to any method should keep that
				// same pairing and order.
				SetCharacterProperty((style as TableStyleDefinition).CharacterFormat, 60, (style as TableStyleDefinition).CharacterFormat.Bold);
				(style as TableStyleDefinition).CharacterFormat.BoldBidi = true;
				// BoldBidi is a separate flag from Bold and gets its own SetCharacterProperty
				// call. Setting only Bold would leave this flag at whatever the format held
				// before.
				SetCharacterProperty((style as TableStyleDefinition).CharacterFormat, 250, (style as TableStyleDefinition).CharacterFormat.BoldBidi);
				(style as TableStyleDefinition).GetTableFormat().SetLeftIndent(0f);
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Top = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Bottom = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Left = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Right = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.LineWidth = 1.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.LineWidth = 1.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.LineWidth = 1.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.LineWidth = 1.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Space = 0f;
				(style as TableStyleDefinition).GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
				(style as TableStyleDefinition).GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
				(style as TableStyleDefinition).GetCellFormat().SetTexture(TextureStyle.TextureNone);
				// From here on, formatting goes to conditional styles fetched by id rather than to
				// the table definition itself. Unlike the table-level character format made bold
				// above, the whole-table conditional style is written with Bold and BoldBidi
				// false.
				TableConditionalStyle wholeTableStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.WholeTable);
				wholeTableStyle.CharacterFormat.Bold = false;
				// The value passed is read back from the property rather than given as a literal,
				// so it equals what the previous line assigned. Swapping the two lines would hand
				// SetCharacterProperty whatever the property held before the assignment.
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 60, wholeTableStyle.CharacterFormat.Bold);
				wholeTableStyle.CharacterFormat.BoldBidi = false;
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 250, wholeTableStyle.CharacterFormat.BoldBidi);
				// The whole-table region gets one opaque black bottom cell border 1.5 wide. That
				// matches the width of the outer table borders above, not the 0.75 used for the
				// inner horizontal and vertical lines.
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.LineWidth = 1.5f;
				// Both diagonals are written as None with width 0, space 0 and Color.Black. The
				// same eight-line block recurs for every conditional style in this file, and only
				// the top-left cell turns DiagonalDown on. A changed default therefore has to be
				// repeated in each block.
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// The header row is also written as not bold in either script, the same as the
				// whole-table style, first column and last row in this method.
				TableConditionalStyle headerRowStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRowStyle.CharacterFormat.Bold = false;
				SetCharacterProperty(headerRowStyle.CharacterFormat, 60, headerRowStyle.CharacterFormat.Bold);
				headerRowStyle.CharacterFormat.BoldBidi = false;
				SetCharacterProperty(headerRowStyle.CharacterFormat, 250, headerRowStyle.CharacterFormat.BoldBidi);
				// Header cells get their own opaque black top border 0.75 wide, half the 1.5 width
				// given to the table-level top border.
				headerRowStyle.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				headerRowStyle.GetCellFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				headerRowStyle.GetCellFormat().GetBorders().Top.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().Top.LineWidth = 0.75f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// The first column only gets the bold flags cleared and the diagonals switched
				// off; it sets no other borders, shading or text colour.
				TableConditionalStyle firstColumnStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
				firstColumnStyle.CharacterFormat.Bold = false;
				SetCharacterProperty(firstColumnStyle.CharacterFormat, 60, firstColumnStyle.CharacterFormat.Bold);
				firstColumnStyle.CharacterFormat.BoldBidi = false;
				SetCharacterProperty(firstColumnStyle.CharacterFormat, 250, firstColumnStyle.CharacterFormat.BoldBidi);
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstColumnStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// The last row follows the same pattern as the first column: bold flags false,
				// diagonals off, nothing else set.
				TableConditionalStyle lastRowStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.LastRow);
				lastRowStyle.CharacterFormat.Bold = false;
				SetCharacterProperty(lastRowStyle.CharacterFormat, 60, lastRowStyle.CharacterFormat.Bold);
				lastRowStyle.CharacterFormat.BoldBidi = false;
				SetCharacterProperty(lastRowStyle.CharacterFormat, 250, lastRowStyle.CharacterFormat.BoldBidi);
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				TableConditionalStyle topLeftCellStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.TopLeftCell);
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.Single;
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0.75f;
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				topLeftCellStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// Loads a table style with navy borders and a navy shaded, bold whole table.
			/// </summary>
			private static void ApplyNavyBorderStyle(IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				(style as TableStyleDefinition).GetTableFormat().SetLeftIndent(0f);
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Top = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Bottom = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Left = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Right = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Color = System.Drawing.Color.FromArgb(255, 0, 0, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Color = System.Drawing.Color.FromArgb(255, 0, 0, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Space = 0f;
				(style as TableStyleDefinition).GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
				(style as TableStyleDefinition).GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
				(style as TableStyleDefinition).GetCellFormat().SetTexture(TextureStyle.TextureNone);
				// This method sets no table-level character format, so boldness comes only from
				// the conditional styles below. The whole-table style is bold in both scripts. Its
				// table-level borders above are all navy (0, 0, 128) and 0.75 wide, inner lines
				// included.
				TableConditionalStyle wholeTableStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.WholeTable);
				wholeTableStyle.CharacterFormat.Bold = true;
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 60, wholeTableStyle.CharacterFormat.Bold);
				wholeTableStyle.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 250, wholeTableStyle.CharacterFormat.BoldBidi);
				// The text colour is opaque white, ARGB (255, 255, 255, 255).
				wholeTableStyle.CharacterFormat.SetTextColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Whole-table cell shading uses an opaque white background, a navy (0, 0, 128)
				// foreground and a solid texture. This contrasts with the table-level cell format
				// above, whose colours have alpha 0 and whose texture is TextureNone.
				wholeTableStyle.GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				wholeTableStyle.GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(255, 0, 0, 128));
				wholeTableStyle.GetCellFormat().SetTexture(TextureStyle.TextureSolid);
				// The header row repeats the whole-table bold flags but takes a different text
				// colour on the line after them.
				TableConditionalStyle headerRowStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRowStyle.CharacterFormat.Bold = true;
				SetCharacterProperty(headerRowStyle.CharacterFormat, 60, headerRowStyle.CharacterFormat.Bold);
				headerRowStyle.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(headerRowStyle.CharacterFormat, 250, headerRowStyle.CharacterFormat.BoldBidi);
				// Color.Empty is passed instead of a concrete colour, so the header row does not
				// repeat the opaque white given to the whole-table style.
				headerRowStyle.CharacterFormat.SetTextColor(System.Drawing.Color.Empty);
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// The last row mirrors the header row exactly: bold in both scripts, Color.Empty
				// text and diagonals off. This method touches no first-column, top-left or banding
				// style.
				TableConditionalStyle lastRowStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.LastRow);
				lastRowStyle.CharacterFormat.Bold = true;
				SetCharacterProperty(lastRowStyle.CharacterFormat, 60, lastRowStyle.CharacterFormat.Bold);
				lastRowStyle.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(lastRowStyle.CharacterFormat, 250, lastRowStyle.CharacterFormat.BoldBidi);
				lastRowStyle.CharacterFormat.SetTextColor(System.Drawing.Color.Empty);
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastRowStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// Loads a table style with teal borders and a bold italic, shaded whole table.
			/// </summary>
			private static void ApplyTealItalicStyle(IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				(style as TableStyleDefinition).GetTableFormat().SetRowBandSize(1L);
				(style as TableStyleDefinition).GetTableFormat().SetLeftIndent(0f);
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Top = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Bottom = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Left = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Right = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.LineWidth = 1.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.LineWidth = 1.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Space = 0f;
				// Unlike the other two methods, this one sets no Horizontal or Vertical table
				// border and no table-level cell colours or texture before moving on to
				// conditional styles. Its teal (0, 128, 128) outer borders are 1.5 wide at top and
				// bottom and 0.75 wide at left and right.
				TableConditionalStyle wholeTableStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.WholeTable);
				wholeTableStyle.CharacterFormat.Bold = true;
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 60, wholeTableStyle.CharacterFormat.Bold);
				wholeTableStyle.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 250, wholeTableStyle.CharacterFormat.BoldBidi);
				wholeTableStyle.CharacterFormat.Italic = true;
				// Italic and ItalicBidi follow the same set-then-call pattern as the bold flags,
				// with 70 and 260 as the numbers passed.
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 70, wholeTableStyle.CharacterFormat.Italic);
				wholeTableStyle.CharacterFormat.ItalicBidi = true;
				SetCharacterProperty(wholeTableStyle.CharacterFormat, 260, wholeTableStyle.CharacterFormat.ItalicBidi);
				// The whole-table text colour is opaque ARGB (255, 128, 0, 0).
				wholeTableStyle.CharacterFormat.SetTextColor(System.Drawing.Color.FromArgb(255, 128, 0, 0));
				// Each cell in the whole-table region gets an opaque black bottom border 0.75
				// wide.
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().Bottom.LineWidth = 0.75f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTableStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Whole-table shading uses an opaque white background, an opaque (192, 192, 192)
				// foreground and a solid texture. The odd-band style below repeats exactly these
				// three values.
				wholeTableStyle.GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				wholeTableStyle.GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(255, 192, 192, 192));
				wholeTableStyle.GetCellFormat().SetTexture(TextureStyle.TextureSolid);
				// The header row sets no character format here, only an opaque black top cell
				// border 0.75 wide plus the usual diagonals-off block.
				TableConditionalStyle headerRowStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRowStyle.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				headerRowStyle.GetCellFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				headerRowStyle.GetCellFormat().GetBorders().Top.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().Top.LineWidth = 0.75f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRowStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// The odd and even banding styles go with the row band size of 1 set on the table
				// format at the top of this method. The odd band passes Color.Empty for its text
				// colour instead of the whole-table colour, and it copies the whole-table shading
				// values.
				TableConditionalStyle oddRowBandingStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.OddRowBanding);
				oddRowBandingStyle.CharacterFormat.SetTextColor(System.Drawing.Color.Empty);
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				oddRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				oddRowBandingStyle.GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				oddRowBandingStyle.GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(255, 192, 192, 192));
				oddRowBandingStyle.GetCellFormat().SetTexture(TextureStyle.TextureSolid);
				// The even band also gets Color.Empty text and the diagonals-off block. Unlike the
				// odd band, it is given no background, foreground or texture here.
				TableConditionalStyle evenRowBandingStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.EvenRowBanding);
				evenRowBandingStyle.CharacterFormat.SetTextColor(System.Drawing.Color.Empty);
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				evenRowBandingStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// The last column is set bold in both scripts, each flag with its
				// SetCharacterProperty call. It sets no italic, text colour or shading of its own.
				TableConditionalStyle lastColumnStyle = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.LastColumn);
				lastColumnStyle.CharacterFormat.Bold = true;
				SetCharacterProperty(lastColumnStyle.CharacterFormat, 60, lastColumnStyle.CharacterFormat.Bold);
				lastColumnStyle.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(lastColumnStyle.CharacterFormat, 250, lastColumnStyle.CharacterFormat.BoldBidi);
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastColumnStyle.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
			}
		}
		#endregion
	}
}
