/*
 * Fills built-in table style definitions with fixed values for borders, padding, shading and bold
 * text. Each private static routine takes an IStyle that must really be a TableStyleDefinition,
 * since every member access goes through an `as` cast. Each routine first writes the table-level
 * format: indent, padding and, in some routines, outer or grid borders. Where a routine touches
 * conditional regions, it fetches each one by BuiltinStyleIds and sets its cell borders, shading
 * or character format. Two routines work mainly through regions such as header row, first column
 * and row banding. The other two set uniform borders on all six table-level edges.
 */
using System;
using WelriTec.Documents;

namespace WelriTec.Documents {
	public abstract partial class Style : WelriTec.Documents.XML.DocumentSerializable, WelriTec.Interface.IStyle {
		public partial class BuiltinStyleLoader {
			/// <summary>
			/// Sets up a banded table style whose emphasis lives in conditional regions. It gives a
			/// heavy top edge to the header row and a heavy bottom edge to the whole table, shades
			/// the header row and odd bands, and makes the first row and last column bold. The
			/// argument must be a TableStyleDefinition, and so also a Style. Any other IStyle makes
			/// the `as` casts yield null, and the first member access throws
			/// NullReferenceException. Before the regions it sets row band size 1, zero left
			/// indent, zero top and bottom padding, and 5.4 left and right padding.
			/// </summary>
			private static void ApplyShadedBorderLayout(WelriTec.Interface.IStyle style) {
				(style as Style).UnhideWhenUsed = true;
				(style as TableStyleDefinition).GetTableFormat().SetRowBandSize(1L);
				(style as TableStyleDefinition).GetTableFormat().SetLeftIndent(0f);
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Top = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Bottom = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Left = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Right = 5.4f;
				// Each region below follows the same steps: fetch its conditional style by id,
				// write the edges it emphasises, add any shading or bold, then reset both
				// diagonals. Whole-table cells get a 0.75 top edge and a bottom edge twice as
				// thick at 1.5.
				ConditionalTableStyle wholeTable = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.WholeTable);
				wholeTable.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				// FromArgb(255, 0, 0, 0) has the same ARGB value as Color.Black. System.Drawing's
				// Color.Equals also compares known-color state, though, so an equality test
				// against Color.Black would report these two values as different.
				wholeTable.GetCellFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				wholeTable.GetCellFormat().GetBorders().Top.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().Top.LineWidth = 0.75f;
				wholeTable.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				wholeTable.GetCellFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				wholeTable.GetCellFormat().GetBorders().Bottom.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().Bottom.LineWidth = 1.5f;
				// Both diagonals are set to None, with black colour, zero space and zero width.
				// This four-line reset is repeated for every conditional style in the file, so a
				// region added here should carry the same block to match the others.
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Header row: only the top edge is set, at 1.5, the same width as the whole-table
				// bottom edge. Its left, right and bottom edges are not written in this routine.
				ConditionalTableStyle headerRow = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRow.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				headerRow.GetCellFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				headerRow.GetCellFormat().GetBorders().Top.Space = 0f;
				headerRow.GetCellFormat().GetBorders().Top.LineWidth = 1.5f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Header shading uses an opaque white foreground, an opaque background of RGB
				// 128,0,128 and a 25 percent texture. Fore, back and texture are set as a group,
				// and the same three-call pattern recurs for odd banding here and for the first
				// column and last row in the next routine.
				headerRow.GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				headerRow.GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(255, 128, 0, 128));
				headerRow.GetCellFormat().SetTextureStyle(TextureStyle.Texture25Percent);
				// First column: a 1.5 right edge and the usual diagonal reset, with no shading in
				// this routine.
				ConditionalTableStyle firstColumn = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
				firstColumn.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Single;
				firstColumn.GetCellFormat().GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				firstColumn.GetCellFormat().GetBorders().Right.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().Right.LineWidth = 1.5f;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Last row: the edge written is Left at 1.5, not Top or Bottom. Go by this code
				// rather than the region name when comparing it with the other routines.
				ConditionalTableStyle lastRow = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.LastRow);
				lastRow.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Single;
				lastRow.GetCellFormat().GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				lastRow.GetCellFormat().GetBorders().Left.Space = 0f;
				lastRow.GetCellFormat().GetBorders().Left.LineWidth = 1.5f;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Odd row bands get a 0.75 bottom edge plus shading: an opaque white foreground, a
				// background of RGB 128,128,0 and a 25 percent texture. Of the four routines, only
				// this one calls SetRowBandSize, with 1, and only this one defines an
				// OddRowBanding region.
				ConditionalTableStyle oddBanding = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.OddRowBanding);
				oddBanding.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				oddBanding.GetCellFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				oddBanding.GetCellFormat().GetBorders().Bottom.Space = 0f;
				oddBanding.GetCellFormat().GetBorders().Bottom.LineWidth = 0.75f;
				oddBanding.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				oddBanding.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				oddBanding.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				oddBanding.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				oddBanding.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				oddBanding.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				oddBanding.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				oddBanding.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				oddBanding.GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				oddBanding.GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(255, 128, 128, 0));
				oddBanding.GetCellFormat().SetTextureStyle(TextureStyle.Texture25Percent);
				// First row gets no border edge and no shading here, only bold text. HeaderRow and
				// FirstRow are separate ids, so the header's shading and the first row's bolding
				// are stored in different conditional styles.
				ConditionalTableStyle firstRow = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.FirstRow);
				firstRow.CharacterFormat.Bold = true;
				// The property is set first, and then its freshly stored value is read back and
				// passed to SetCharacterFormatFlag. The flag call therefore receives true.
				// Swapping the two lines would pass the earlier value instead. Bold is paired with
				// key 60 here.
				SetCharacterFormatFlag(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
				firstRow.CharacterFormat.BoldBidi = true;
				// BoldBidi follows the same set-then-flag order, paired with key 250. Keep each
				// key with its own property when editing.
				SetCharacterFormatFlag(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
				firstRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Last column repeats the first-row pattern exactly: bold and bidi bold with the
				// same keys 60 and 250, diagonals reset, and no edge or shading.
				ConditionalTableStyle lastColumn = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.LastColumn);
				lastColumn.CharacterFormat.Bold = true;
				SetCharacterFormatFlag(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
				lastColumn.CharacterFormat.BoldBidi = true;
				SetCharacterFormatFlag(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// Variant that draws 0.75 single left and right outer borders on the table format
			/// itself and moves shading onto the first column and last row. It never calls
			/// SetRowBandSize and defines no OddRowBanding region. The precondition is the same:
			/// the style must be a TableStyleDefinition, or the casts yield null and the first
			/// access throws. Indent and padding match the other routines: zero indent, zero top
			/// and bottom, 5.4 left and right.
			/// </summary>
			private static void ApplyLeftRightBorderLayout(WelriTec.Interface.IStyle style) {
				(style as Style).UnhideWhenUsed = true;
				(style as TableStyleDefinition).GetTableFormat().SetLeftIndent(0f);
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Top = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Bottom = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Left = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Right = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Space = 0f;
				// Whole table: only a 1.5 bottom edge, with no top edge. The only heavy top rule
				// in this routine is on the header row below.
				ConditionalTableStyle wholeTable = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.WholeTable);
				wholeTable.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				wholeTable.GetCellFormat().GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				wholeTable.GetCellFormat().GetBorders().Bottom.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().Bottom.LineWidth = 1.5f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Header row: a 1.5 top edge and reset diagonals. Unlike the shaded layout, no
				// foreground, background or texture shading is applied.
				ConditionalTableStyle headerRow = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRow.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				headerRow.GetCellFormat().GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				headerRow.GetCellFormat().GetBorders().Top.Space = 0f;
				headerRow.GetCellFormat().GetBorders().Top.LineWidth = 1.5f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// First column: a 1.5 right edge plus shading, with an opaque white foreground on
				// an RGB 0,128,0 background at 25 percent texture.
				ConditionalTableStyle firstColumn = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
				firstColumn.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Single;
				firstColumn.GetCellFormat().GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				firstColumn.GetCellFormat().GetBorders().Right.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().Right.LineWidth = 1.5f;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				firstColumn.GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				firstColumn.GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(255, 0, 128, 0));
				firstColumn.GetCellFormat().SetTextureStyle(TextureStyle.Texture25Percent);
				// Last row: a 1.5 left edge plus shading. Its RGB 128,128,0 background is the one
				// the shaded layout uses for odd bands, again with a white foreground and 25
				// percent texture.
				ConditionalTableStyle lastRow = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.LastRow);
				lastRow.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Single;
				lastRow.GetCellFormat().GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
				lastRow.GetCellFormat().GetBorders().Left.Space = 0f;
				lastRow.GetCellFormat().GetBorders().Left.LineWidth = 1.5f;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				lastRow.GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
				lastRow.GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(255, 128, 128, 0));
				lastRow.GetCellFormat().SetTextureStyle(TextureStyle.Texture25Percent);
				// First row gets bold and bidi bold through the same set-then-flag sequence, with
				// keys 60 and 250, as in the shaded layout. Keep the property write before the
				// flag call so the flag receives the new value.
				ConditionalTableStyle firstRow = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.FirstRow);
				firstRow.CharacterFormat.Bold = true;
				SetCharacterFormatFlag(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
				firstRow.CharacterFormat.BoldBidi = true;
				SetCharacterFormatFlag(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
				firstRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Last column mirrors the first row: bold only, with no edges or shading, and the
				// diagonals reset.
				ConditionalTableStyle lastColumn = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.LastColumn);
				lastColumn.CharacterFormat.Bold = true;
				SetCharacterFormatFlag(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
				lastColumn.CharacterFormat.BoldBidi = true;
				SetCharacterFormatFlag(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastColumn.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastColumn.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// Uniform thin grid: all six table-level edges (the outer four plus inner horizontal
			/// and vertical) become single 0.5 lines in Color.Black with zero space. No conditional
			/// style is fetched, so header, banding and bold regions are not written. Indent and
			/// padding match the other routines, and the same cast precondition applies.
			/// </summary>
			private static void ApplyThinGridBorders(WelriTec.Interface.IStyle style) {
				(style as Style).UnhideWhenUsed = true;
				(style as TableStyleDefinition).GetTableFormat().SetLeftIndent(0f);
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Top = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Bottom = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Left = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Right = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.LineWidth = 0.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.LineWidth = 0.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.LineWidth = 0.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.LineWidth = 0.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.LineWidth = 0.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Single;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.LineWidth = 0.5f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Space = 0f;
			}

			/// <summary>
			/// Outset grid: sets cell spacing to 1, then writes all six table-level edges as Outset
			/// at 0.75 in Color.Black. It is the only routine here that sets cell spacing, writes
			/// the style's base cell and paragraph formats, or uses Outset edges. Base cell shading
			/// uses FromArgb(0, 255, 255, 255); alpha 0 makes both foreground and background fully
			/// transparent, and there is no texture. Paragraph line spacing is set to 1. A
			/// non-TableStyleDefinition argument makes the casts throw NullReferenceException.
			/// </summary>
			private static void ApplyOutsetBorderStyle(WelriTec.Interface.IStyle style) {
				(style as Style).UnhideWhenUsed = true;
				(style as TableStyleDefinition).GetTableFormat().SetCellSpacing(1f);
				(style as TableStyleDefinition).GetTableFormat().SetLeftIndent(0f);
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Top = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Bottom = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Left = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetPaddings().Right = 5.4f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Outset;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Top.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Outset;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Bottom.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Outset;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Left.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Outset;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Right.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.BorderType = BorderStyle.Outset;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Horizontal.Space = 0f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Outset;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.LineWidth = 0.75f;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Color = System.Drawing.Color.Black;
				(style as TableStyleDefinition).GetTableFormat().GetBorders().Vertical.Space = 0f;
				(style as TableStyleDefinition).GetCellFormat().SetForeColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
				(style as TableStyleDefinition).GetCellFormat().SetBackColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
				(style as TableStyleDefinition).GetCellFormat().SetTextureStyle(TextureStyle.TextureNone);
				(style as TableStyleDefinition).GetParagraphFormat().SetLineSpacing(1f);
				// Only the whole-table region is touched. It gets an empty text colour and the
				// usual diagonal reset, with no edges, shading or bold.
				ConditionalTableStyle wholeTable = (style as TableStyleDefinition).GetConditionalStyle(BuiltinStyleIds.WholeTable);
				// Color.Empty is the default System.Drawing.Color value, with IsEmpty true. It
				// does not equal Color.Transparent or FromArgb(0, 0, 0, 0) even though its ARGB
				// value is zero.
				wholeTable.CharacterFormat.SetTextColor(System.Drawing.Color.Empty);
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
			}
		}
	}
}
