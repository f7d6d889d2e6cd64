/*
 * Writes fixed formatting values into four built-in table styles, changing the passed-in style
 * object in place and returning nothing. Each method casts the incoming IStyle twice. The first
 * cast is to Style, to set UnhideWhenUsed. The second is to TableStyleCore, to reach the
 * table-wide format and the conditional styles. The table-wide part sets band size, cell spacing,
 * paddings and, in three of the four methods, borders; the rest fetches conditional styles by
 * BuiltinStyleIds and sets character and cell formatting on each. Character flags follow a
 * set-then-record pattern: the property is assigned, then passed with a number to
 * SetCharacterProperty.
 */
using System;
using System.Drawing;
using WelriTec.Documents.XML;
using WelriTec.Interface;

namespace WelriTec.Documents
{
    public abstract partial class Style : DocumentSerializable, IStyle
    {
        public partial class BuiltinStyleLoader
        {
			/// <summary>
			/// Configures a style whose table borders share one dark blue colour and whose
			/// whole-table text is white over a solid fill. The caller must pass an object that is
			/// both a Style and a TableStyleCore: with the as casts, any other type yields null,
			/// and the first member access throws NullReferenceException.
			/// </summary>
			private static void ApplyGridTableStyle(WelriTec.Interface.IStyle style)
	        {
		        (style as Style).UnhideWhenUsed = true;
		        // tableStyle is the single handle used for every table-format and
		        // conditional-style lookup that follows in this method.
		        TableStyleCore tableStyle = style as TableStyleCore;
		        // Each flag is assigned first and then read back as the value argument of
		        // SetCharacterProperty, so the assignment must stay before the call; swapping them
		        // would record the previous value. Throughout this file 60 is always paired with
		        // Bold and 250 with BoldBidi.
		        tableStyle.CharacterFormat.Bold = true;
				SetCharacterProperty(tableStyle.CharacterFormat, 60, tableStyle.CharacterFormat.Bold);
		        tableStyle.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(tableStyle.CharacterFormat, 250, tableStyle.CharacterFormat.BoldBidi);
		        // Row band size is set to 1 here, as in the next two methods, while
		        // ApplyStripedTableStyle sets a column band size instead to match its column
		        // banding styles.
		        tableStyle.GetTableFormat().SetRowBandSize(1L);
		        tableStyle.GetTableFormat().SetCellSpacing(0f);
		        // Top and bottom paddings are zero while left and right are 5.4, the same four
		        // padding values every method in this file uses.
		        tableStyle.GetTableFormat().GetPaddings().Top = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Bottom = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Left = 5.4f;
		        tableStyle.GetTableFormat().GetPaddings().Right = 5.4f;
		        // The four outer borders and the inner Vertical border all get Single type, width
		        // 0.75, zero space and the colour with alpha 255, red 0, green 0, blue 128; no
		        // Horizontal border is set in this method.
		        tableStyle.GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Top.LineWidth = 0.75f;
		        tableStyle.GetTableFormat().GetBorders().Top.Color = Color.FromArgb(255, 0, 0, 128);
		        tableStyle.GetTableFormat().GetBorders().Top.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Bottom.LineWidth = 0.75f;
		        tableStyle.GetTableFormat().GetBorders().Bottom.Color = Color.FromArgb(255, 0, 0, 128);
		        tableStyle.GetTableFormat().GetBorders().Bottom.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Left.LineWidth = 0.75f;
		        tableStyle.GetTableFormat().GetBorders().Left.Color = Color.FromArgb(255, 0, 0, 128);
		        tableStyle.GetTableFormat().GetBorders().Left.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Right.LineWidth = 0.75f;
		        tableStyle.GetTableFormat().GetBorders().Right.Color = Color.FromArgb(255, 0, 0, 128);
		        tableStyle.GetTableFormat().GetBorders().Right.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Vertical.LineWidth = 0.75f;
		        tableStyle.GetTableFormat().GetBorders().Vertical.Color = Color.FromArgb(255, 0, 0, 128);
		        tableStyle.GetTableFormat().GetBorders().Vertical.Space = 0f;
				// WholeTable text is white (255, 255, 255, 255), and its cell shading combines a
				// white back colour, the same blue as the borders for the fore colour, and a solid
				// texture.
				ConditionalTableStyle wholeTable = tableStyle.GetConditionalStyle(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.SetTextColor(Color.FromArgb(255, 255, 255, 255));
				// Both diagonals are set to None with Black colour, zero space and zero width. The
				// same eight assignments repeat in each conditional style here that touches
				// borders, so a change to the diagonal defaults must be made in every block.
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Shading is set through three separate calls (back colour, fore colour, texture);
				// the banding blocks below use the same three calls with different fore colours
				// and textures.
				wholeTable.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				wholeTable.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 0, 128));
				wholeTable.GetCellFormat().SetShadingTexture(TextureStyle.TextureSolid);
				// HeaderRow turns bold off, overriding the table-level true set above, and adds a
				// Top cell border with the same type, width, colour and space as the table's outer
				// border.
				ConditionalTableStyle headerRow = tableStyle.GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRow.CharacterFormat.Bold = false;
				SetCharacterProperty(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
				headerRow.CharacterFormat.BoldBidi = false;
				SetCharacterProperty(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
				headerRow.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				headerRow.GetCellFormat().GetBorders().Top.LineWidth = 0.75f;
				headerRow.GetCellFormat().GetBorders().Top.Color = Color.FromArgb(255, 0, 0, 128);
				headerRow.GetCellFormat().GetBorders().Top.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// FirstColumn and LastRow, like HeaderRow, switch bold off again. That leaves
				// FirstRow as the only conditional style in this method that ends up bold.
				ConditionalTableStyle firstColumn = tableStyle.GetConditionalStyle(BuiltinStyleIds.FirstColumn);
				firstColumn.CharacterFormat.Bold = false;
				SetCharacterProperty(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
				firstColumn.CharacterFormat.BoldBidi = false;
				SetCharacterProperty(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				ConditionalTableStyle lastRow = tableStyle.GetConditionalStyle(BuiltinStyleIds.LastRow);
				lastRow.CharacterFormat.Bold = false;
				SetCharacterProperty(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
				lastRow.CharacterFormat.BoldBidi = false;
				SetCharacterProperty(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
				lastRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// OddRowBanding clears the text colour with Color.Empty and shades solid with fore
				// colour (192, 192, 192), while EvenRowBanding below uses black at a 10 percent
				// texture.
				ConditionalTableStyle oddRowBanding = tableStyle.GetConditionalStyle(BuiltinStyleIds.OddRowBanding);
				oddRowBanding.CharacterFormat.SetTextColor(Color.Empty);
				oddRowBanding.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				oddRowBanding.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 192, 192, 192));
				oddRowBanding.GetCellFormat().SetShadingTexture(TextureStyle.TextureSolid);
				ConditionalTableStyle evenRowBanding = tableStyle.GetConditionalStyle(BuiltinStyleIds.EvenRowBanding);
				evenRowBanding.CharacterFormat.SetTextColor(Color.Empty);
				evenRowBanding.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				evenRowBanding.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 0, 0));
				evenRowBanding.GetCellFormat().SetShadingTexture(TextureStyle.Texture10Percent);
				// FirstRow is configured after HeaderRow under its own id and sets bold back on.
				// Edits to either block affect only that id's conditional style.
				ConditionalTableStyle firstRow = tableStyle.GetConditionalStyle(BuiltinStyleIds.FirstRow);
				firstRow.CharacterFormat.Bold = true;
				SetCharacterProperty(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
				firstRow.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
				firstRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
	        }
			/// <summary>
			/// Shaded variant with no table-level borders: only band size, spacing and paddings are
			/// set before the conditional styles. It has the same Style and TableStyleCore cast
			/// requirement as ApplyGridTableStyle.
			/// </summary>
			private static void ApplyShadedTableStyle2(WelriTec.Interface.IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				TableStyleCore tableStyle = style as TableStyleCore;
		        // These table-level values are identical to ApplyGridTableStyle's; only the border
		        // assignments are absent.
		        tableStyle.GetTableFormat().SetRowBandSize(1L);
		        tableStyle.GetTableFormat().SetCellSpacing(0f);
		        tableStyle.GetTableFormat().GetPaddings().Top = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Bottom = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Left = 5.4f;
		        tableStyle.GetTableFormat().GetPaddings().Right = 5.4f;
				ConditionalTableStyle wholeTable = tableStyle.GetConditionalStyle(BuiltinStyleIds.WholeTable);
				// Whole-table text is white over solid shading, this time with a black fore colour
				// instead of the blue used in ApplyGridTableStyle.
				wholeTable.CharacterFormat.SetTextColor(Color.FromArgb(255, 255, 255, 255));
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				wholeTable.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				wholeTable.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 0, 0));
				wholeTable.GetCellFormat().SetShadingTexture(TextureStyle.TextureSolid);
				// Unlike the grid method, HeaderRow and LastRow turn bold on here, and this method
				// has no FirstColumn or FirstRow blocks.
				ConditionalTableStyle headerRow = tableStyle.GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRow.CharacterFormat.Bold = true;
				SetCharacterProperty(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
				headerRow.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
				headerRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				ConditionalTableStyle lastRow = tableStyle.GetConditionalStyle(BuiltinStyleIds.LastRow);
				lastRow.CharacterFormat.Bold = true;
				SetCharacterProperty(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
				lastRow.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
				lastRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Odd bands use fore colour (0, 128, 128) at a 50 percent texture, while even
				// bands repeat ApplyGridTableStyle's black at 10 percent. Both clear the text
				// colour with Color.Empty.
				ConditionalTableStyle oddRowBanding = tableStyle.GetConditionalStyle(BuiltinStyleIds.OddRowBanding);
				oddRowBanding.CharacterFormat.SetTextColor(Color.Empty);
				oddRowBanding.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				oddRowBanding.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 128, 128));
				oddRowBanding.GetCellFormat().SetShadingTexture(TextureStyle.Texture50Percent);
				ConditionalTableStyle evenRowBanding = tableStyle.GetConditionalStyle(BuiltinStyleIds.EvenRowBanding);
				evenRowBanding.CharacterFormat.SetTextColor(Color.Empty);
				evenRowBanding.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				evenRowBanding.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 0, 0));
				evenRowBanding.GetCellFormat().SetShadingTexture(TextureStyle.Texture10Percent);
			}
			/// <summary>
			/// Bordered variant with gray outer borders at width 1.5, a thinner and lighter inner
			/// vertical line, and bold italic text across the whole table. The cast requirement is
			/// the same as in the other methods.
			/// </summary>
			private static void ApplyBorderedTableStyle(WelriTec.Interface.IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				TableStyleCore tableStyle = style as TableStyleCore;
		        tableStyle.GetTableFormat().SetRowBandSize(1L);
		        tableStyle.GetTableFormat().SetCellSpacing(0f);
		        tableStyle.GetTableFormat().GetPaddings().Top = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Bottom = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Left = 5.4f;
		        tableStyle.GetTableFormat().GetPaddings().Right = 5.4f;
		        // Outer borders use width 1.5 and colour (128, 128, 128), while the Vertical
		        // border set after them is 0.75 wide and lighter at (192, 192, 192).
		        tableStyle.GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Top.LineWidth = 1.5f;
		        tableStyle.GetTableFormat().GetBorders().Top.Color = Color.FromArgb(255, 128, 128, 128);
		        tableStyle.GetTableFormat().GetBorders().Top.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Bottom.LineWidth = 1.5f;
		        tableStyle.GetTableFormat().GetBorders().Bottom.Color = Color.FromArgb(255, 128, 128, 128);
		        tableStyle.GetTableFormat().GetBorders().Bottom.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Left.LineWidth = 1.5f;
		        tableStyle.GetTableFormat().GetBorders().Left.Color = Color.FromArgb(255, 128, 128, 128);
		        tableStyle.GetTableFormat().GetBorders().Left.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Right.LineWidth = 1.5f;
		        tableStyle.GetTableFormat().GetBorders().Right.Color = Color.FromArgb(255, 128, 128, 128);
		        tableStyle.GetTableFormat().GetBorders().Right.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Vertical.LineWidth = 0.75f;
		        tableStyle.GetTableFormat().GetBorders().Vertical.Color = Color.FromArgb(255, 192, 192, 192);
		        tableStyle.GetTableFormat().GetBorders().Vertical.Space = 0f;
				ConditionalTableStyle wholeTable = tableStyle.GetConditionalStyle(BuiltinStyleIds.WholeTable);
				// Italic is paired with 70 and ItalicBidi with 260 in the same set-then-record
				// order used for bold, so each assignment must again precede its
				// SetCharacterProperty call.
				wholeTable.CharacterFormat.Bold = true;
				SetCharacterProperty(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				wholeTable.CharacterFormat.Italic = true;
				SetCharacterProperty(wholeTable.CharacterFormat, 70, wholeTable.CharacterFormat.Italic);
				wholeTable.CharacterFormat.ItalicBidi = true;
				SetCharacterProperty(wholeTable.CharacterFormat, 260, wholeTable.CharacterFormat.ItalicBidi);
				// WholeTable gives each cell a gray Bottom border of width 0.75, and HeaderRow
				// below adds a matching Top cell border in the same colour and width.
				wholeTable.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
				wholeTable.GetCellFormat().GetBorders().Bottom.Color = Color.FromArgb(255, 128, 128, 128);
				wholeTable.GetCellFormat().GetBorders().Bottom.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().Bottom.LineWidth = 0.75f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				ConditionalTableStyle headerRow = tableStyle.GetConditionalStyle(BuiltinStyleIds.HeaderRow);
				headerRow.CharacterFormat.Bold = true;
				SetCharacterProperty(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
				headerRow.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
				headerRow.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
				headerRow.GetCellFormat().GetBorders().Top.Color = Color.FromArgb(255, 128, 128, 128);
				headerRow.GetCellFormat().GetBorders().Top.Space = 0f;
				headerRow.GetCellFormat().GetBorders().Top.LineWidth = 0.75f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				headerRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// HeaderRow, FirstColumn and LastRow each set bold to true, the same value as the
				// whole-table setting above. Each block repeats the assignment and
				// SetCharacterProperty pair for its own conditional style.
				ConditionalTableStyle firstColumn = tableStyle.GetConditionalStyle(BuiltinStyleIds.FirstColumn);
				firstColumn.CharacterFormat.Bold = true;
				SetCharacterProperty(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
				firstColumn.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				firstColumn.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				ConditionalTableStyle lastRow = tableStyle.GetConditionalStyle(BuiltinStyleIds.LastRow);
				lastRow.CharacterFormat.Bold = true;
				SetCharacterProperty(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
				lastRow.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
				lastRow.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				lastRow.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				// Only odd row bands get shading here: solid (192, 192, 192) over white.
				ConditionalTableStyle oddRowBanding = tableStyle.GetConditionalStyle(BuiltinStyleIds.OddRowBanding);
				oddRowBanding.CharacterFormat.SetTextColor(Color.Empty);
				oddRowBanding.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				oddRowBanding.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 192, 192, 192));
				oddRowBanding.GetCellFormat().SetShadingTexture(TextureStyle.TextureSolid);
				// The EvenRowBanding style is fetched and used inline without a local because only
				// its text colour is cleared; it gets no shading or borders in this method.
				tableStyle.GetConditionalStyle(BuiltinStyleIds.EvenRowBanding).CharacterFormat.SetTextColor(Color.Empty);
			}
			/// <summary>
			/// Striped variant banded by column: a column band size replaces the row band size, and
			/// the only table borders set are the inner Horizontal and Vertical lines, both white
			/// at width 2.25.
			/// </summary>
			private static void ApplyStripedTableStyle(WelriTec.Interface.IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				TableStyleCore tableStyle = style as TableStyleCore;
		        tableStyle.GetTableFormat().SetColumnBandSize(1L);
		        tableStyle.GetTableFormat().SetCellSpacing(0f);
		        tableStyle.GetTableFormat().GetPaddings().Top = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Bottom = 0f;
		        tableStyle.GetTableFormat().GetPaddings().Left = 5.4f;
		        tableStyle.GetTableFormat().GetPaddings().Right = 5.4f;
		        // No Top, Bottom, Left or Right table borders are assigned in this method; only
		        // these two inner lines are.
		        tableStyle.GetTableFormat().GetBorders().Horizontal.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Horizontal.LineWidth = 2.25f;
		        tableStyle.GetTableFormat().GetBorders().Horizontal.Color = Color.FromArgb(255, 255, 255, 255);
		        tableStyle.GetTableFormat().GetBorders().Horizontal.Space = 0f;
		        tableStyle.GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Single;
		        tableStyle.GetTableFormat().GetBorders().Vertical.LineWidth = 2.25f;
		        tableStyle.GetTableFormat().GetBorders().Vertical.Color = Color.FromArgb(255, 255, 255, 255);
		        tableStyle.GetTableFormat().GetBorders().Vertical.Space = 0f;
				// The whole table is bold, has its text colour cleared with Color.Empty, and is
				// shaded black at a 20 percent texture over a white back colour.
				ConditionalTableStyle wholeTable = tableStyle.GetConditionalStyle(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold = true;
				SetCharacterProperty(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				SetCharacterProperty(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				wholeTable.CharacterFormat.SetTextColor(Color.Empty);
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				wholeTable.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				wholeTable.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				wholeTable.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 0, 0));
				wholeTable.GetCellFormat().SetShadingTexture(TextureStyle.Texture20Percent);
				// Odd and even column bands differ only in texture. Odd columns use a lighter 5
				// percent and even columns repeat the whole-table 20 percent; text colour,
				// diagonals and shading colours are identical in both blocks.
				ConditionalTableStyle oddColumnBanding = tableStyle.GetConditionalStyle(BuiltinStyleIds.OddColumnBanding);
				oddColumnBanding.CharacterFormat.SetTextColor(Color.Empty);
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				oddColumnBanding.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				oddColumnBanding.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				oddColumnBanding.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 0, 0));
				oddColumnBanding.GetCellFormat().SetShadingTexture(TextureStyle.Texture5Percent);
				ConditionalTableStyle evenColumnBanding = tableStyle.GetConditionalStyle(BuiltinStyleIds.EvenColumnBanding);
				evenColumnBanding.CharacterFormat.SetTextColor(Color.Empty);
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalDown.BorderType = BorderStyle.None;
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalDown.Color = Color.Black;
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalDown.Space = 0f;
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalDown.LineWidth = 0f;
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalUp.BorderType = BorderStyle.None;
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalUp.Color = Color.Black;
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalUp.Space = 0f;
				evenColumnBanding.GetCellFormat().GetBorders().DiagonalUp.LineWidth = 0f;
				evenColumnBanding.GetCellFormat().SetShadingBackColor(Color.FromArgb(255, 255, 255, 255));
				evenColumnBanding.GetCellFormat().SetShadingForeColor(Color.FromArgb(255, 0, 0, 0));
				evenColumnBanding.GetCellFormat().SetShadingTexture(TextureStyle.Texture20Percent);
			}
		}
    }
}
