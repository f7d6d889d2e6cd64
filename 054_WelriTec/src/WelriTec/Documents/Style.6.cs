/*
 * Fills in three built-in table styles by changing the IStyle handed to each private static method
 * of the nested BuiltinStyleLoader. Each method first sets padding, outer borders and cell shading
 * on the style itself, then fetches ConditionalStyle objects for table regions through
 * GetConditionalStyle with BuiltinStyleIds values, and sets their character flags, text color,
 * cell borders and shading. The methods share no state and read back nothing except flags they
 * have just written; every value is a literal. The argument must be a WordStyle that is also a
 * Style, because each method casts it with as and uses the result at once.
 */
using System;
using WelriTec.Documents.XML;
using WelriTec.Interface;

namespace WelriTec.Documents
{
    /// <summary>
    /// Represents a style that should be implemented by all styles.
    /// </summary>
    public abstract partial class Style : DocumentSerializable, IStyle
    {
        #region BuiltInStyleLoader
        public partial class BuiltinStyleLoader
        {
            /// <summary>
            /// Sets up a table style with a black outer frame. All four outer borders are single,
            /// opaque black, with space 0; top and bottom are 1.5 wide and left and right are 0.75.
            /// Cell padding is 5.4 on the left and right and 0 on the top and bottom. At table
            /// level both cell colors are FromArgb with alpha 0, so they are fully transparent
            /// white, paired with TextureNone. If style is not a Style, the first as cast gives
            /// null and the first line throws NullReferenceException. If it is a Style but not a
            /// WordStyle, UnhideWhenUsed is set before the second line throws.
            /// </summary>
            private static void ApplyBlackBorderTableStyle(IStyle style)
            {
                (style as Style).UnhideWhenUsed = true;
                (style as WordStyle).ParagraphFormat.SetCellSpacing(0f);
                (style as WordStyle).ParagraphFormat.GetPaddings().Top = 0f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Bottom = 0f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Left = 5.4f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Right = 5.4f;
                (style as WordStyle).ParagraphFormat.GetBorders().Top.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Top.LineWidth = 1.5f;
                (style as WordStyle).ParagraphFormat.GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as WordStyle).ParagraphFormat.GetBorders().Top.Space = 0f;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.LineWidth = 1.5f;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.Space = 0f;
                (style as WordStyle).ParagraphFormat.GetBorders().Left.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Left.LineWidth = 0.75f;
                (style as WordStyle).ParagraphFormat.GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as WordStyle).ParagraphFormat.GetBorders().Left.Space = 0f;
                (style as WordStyle).ParagraphFormat.GetBorders().Right.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Right.LineWidth = 0.75f;
                (style as WordStyle).ParagraphFormat.GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as WordStyle).ParagraphFormat.GetBorders().Right.Space = 0f;
                (style as WordStyle).CellFormat.SetForeColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                (style as WordStyle).CellFormat.SetBackColor(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                (style as WordStyle).CellFormat.SetTextureStyle(TextureStyle.TextureNone);

                // Whole-table overrides: bold and italic in both plain and Bidi forms, opaque
                // white text, a black bottom cell border 0.75 wide, and a 50 percent texture of
                // white over navy (0, 0, 128).
                ConditionalStyle wholeTable = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.WholeTable);
                wholeTable.CharacterFormat.Bold = true;
                // Each flag assignment is followed by SetFormatProperty with the same format, a
                // numeric key and the flag read back from the property. The key for each flag is
                // the same in every method here: 60 with Bold, 250 with BoldBidi, 70 with Italic
                // and 260 with ItalicBidi. A new flag line must keep that pairing. The assignment
                // must come first, because the third argument is read after it.
                SetFormatProperty(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
                // Plain and Bidi flags are always set in pairs with the same value in this file,
                // so a change to one should be mirrored in the other to keep the pattern.
                wholeTable.CharacterFormat.BoldBidi = true;
                SetFormatProperty(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
                wholeTable.CharacterFormat.Italic = true;
                SetFormatProperty(wholeTable.CharacterFormat, 70, wholeTable.CharacterFormat.Italic);
                wholeTable.CharacterFormat.ItalicBidi = true;
                SetFormatProperty(wholeTable.CharacterFormat, 260, wholeTable.CharacterFormat.ItalicBidi);
                // Text color is opaque white here, which sets it apart from the navy text the
                // header row and last column get below.
                wholeTable.CharacterFormat.SetTextColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                // This bottom border belongs to the region's cells, not the table frame. It
                // repeats the frame's black color at the thinner 0.75 width used for the side
                // borders.
                wholeTable.CellFormat.GetBorders().Bottom.BorderType = BorderStyle.Single;
                wholeTable.CellFormat.GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                wholeTable.CellFormat.GetBorders().Bottom.Space = 0f;
                wholeTable.CellFormat.GetBorders().Bottom.LineWidth = 0.75f;
                // Both diagonals are reset to no border, black, space 0 and width 0. The same
                // eight lines appear for every conditional region in all three methods, so a
                // region added here would need them to match the rest.
                wholeTable.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                wholeTable.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.CellFormat.GetBorders().DiagonalDown.Space = 0;
                wholeTable.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                wholeTable.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.CellFormat.GetBorders().DiagonalUp.Space = 0;
                wholeTable.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                // Cell shading is given everywhere in this file as three calls: fore color, back
                // color, then texture style. Here that is opaque white over navy at 50 percent
                // texture.
                wholeTable.CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                wholeTable.CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 0, 0, 128));
                wholeTable.CellFormat.SetTextureStyle(TextureStyle.Texture50Percent);

                // Header row: navy text, a black bottom cell border 0.75 wide, cleared diagonals,
                // and white over black at 50 percent texture. No bold or italic flags are set for
                // this region.
                ConditionalStyle headerRow = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
                // The navy used for the header text is the same RGB value (0, 0, 128) as the
                // whole-table back color above.
                headerRow.CharacterFormat.SetTextColor(System.Drawing.Color.FromArgb(255, 0, 0, 128));
                headerRow.CellFormat.GetBorders().Bottom.BorderType = BorderStyle.Single;
                headerRow.CellFormat.GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                headerRow.CellFormat.GetBorders().Bottom.Space = 0f;
                headerRow.CellFormat.GetBorders().Bottom.LineWidth = 0.75f;
                headerRow.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                headerRow.CellFormat.GetBorders().DiagonalDown.Space = 0;
                headerRow.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                headerRow.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                headerRow.CellFormat.GetBorders().DiagonalUp.Space = 0;
                headerRow.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                headerRow.CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                headerRow.CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                headerRow.CellFormat.SetTextureStyle(TextureStyle.Texture50Percent);

                // First column: bold in both forms, with no italic flags, no text color and no
                // shading; only the diagonals are cleared besides the flags.
                ConditionalStyle firstColumn = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = true;
                SetFormatProperty(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = true;
                SetFormatProperty(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                firstColumn.CellFormat.GetBorders().DiagonalDown.Space = 0;
                firstColumn.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                firstColumn.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                firstColumn.CellFormat.GetBorders().DiagonalUp.Space = 0;
                firstColumn.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                // The corner cell gets exactly the same settings as the first column: bold and
                // BoldBidi true, italic untouched, and cleared diagonals.
                ConditionalStyle cornerCell = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.CornerCell);
                cornerCell.CharacterFormat.Bold = true;
                SetFormatProperty(cornerCell.CharacterFormat, 60, cornerCell.CharacterFormat.Bold);
                cornerCell.CharacterFormat.BoldBidi = true;
                SetFormatProperty(cornerCell.CharacterFormat, 250, cornerCell.CharacterFormat.BoldBidi);
                cornerCell.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                cornerCell.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                cornerCell.CellFormat.GetBorders().DiagonalDown.Space = 0;
                cornerCell.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                cornerCell.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                cornerCell.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                cornerCell.CellFormat.GetBorders().DiagonalUp.Space = 0;
                cornerCell.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;


                // Last column: only a navy text color and cleared diagonals. Unlike the other two
                // methods, no bold or italic flag is written for this region.
                ConditionalStyle lastColumn = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.LastColumn);
                lastColumn.CharacterFormat.SetTextColor(System.Drawing.Color.FromArgb(255, 0, 0, 128));
                lastColumn.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                lastColumn.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                lastColumn.CellFormat.GetBorders().DiagonalDown.Space = 0;
                lastColumn.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                lastColumn.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                lastColumn.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                lastColumn.CellFormat.GetBorders().DiagonalUp.Space = 0;
                lastColumn.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
            }

            /// <summary>
            /// Sets up a teal-framed table style. Unlike the black style, it gives the style itself
            /// an opaque white text color. All four outer borders are single, 1.5 wide and teal (0,
            /// 128, 128), and padding is the same as in the other styles. It is the only method
            /// here that sets the Horizontal border: 0.75 wide, in cyan (0, 255, 255). Cells are
            /// white over teal with a solid texture. The cast rules for style are the same as in
            /// the black border method.
            /// </summary>
            private static void ApplyTealBorderTableStyle(IStyle style)
            {
                (style as Style).UnhideWhenUsed = true;
                (style as WordStyle).CharacterFormat.SetTextColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                (style as WordStyle).ParagraphFormat.SetCellSpacing(0f);
                (style as WordStyle).ParagraphFormat.GetPaddings().Top = 0f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Bottom = 0f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Left = 5.4f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Right = 5.4f;
                (style as WordStyle).ParagraphFormat.GetBorders().Top.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Top.LineWidth = 1.5f;
                (style as WordStyle).ParagraphFormat.GetBorders().Top.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
                (style as WordStyle).ParagraphFormat.GetBorders().Top.Space = 0f;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.LineWidth = 1.5f;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.Space = 0f;
                (style as WordStyle).ParagraphFormat.GetBorders().Left.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Left.LineWidth = 1.5f;
                (style as WordStyle).ParagraphFormat.GetBorders().Left.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
                (style as WordStyle).ParagraphFormat.GetBorders().Left.Space = 0f;
                (style as WordStyle).ParagraphFormat.GetBorders().Right.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Right.LineWidth = 1.5f;
                (style as WordStyle).ParagraphFormat.GetBorders().Right.Color = System.Drawing.Color.FromArgb(255, 0, 128, 128);
                (style as WordStyle).ParagraphFormat.GetBorders().Right.Space = 0f;
                (style as WordStyle).ParagraphFormat.GetBorders().Horizontal.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Horizontal.LineWidth = 0.75f;
                (style as WordStyle).ParagraphFormat.GetBorders().Horizontal.Color = System.Drawing.Color.FromArgb(255, 0, 255, 255);
                (style as WordStyle).ParagraphFormat.GetBorders().Horizontal.Space = 0f;
                (style as WordStyle).CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                (style as WordStyle).CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 0, 128, 128));
                (style as WordStyle).CellFormat.SetTextureStyle(TextureStyle.TextureSolid);

                // Whole table: bold and italic in both forms, with no text color and no bottom
                // cell border, unlike the black style's whole-table region. Shading is white over
                // opaque black with a solid texture.
                ConditionalStyle wholeTable = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.WholeTable);
                wholeTable.CharacterFormat.Bold = true;
                SetFormatProperty(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
                wholeTable.CharacterFormat.BoldBidi = true;
                SetFormatProperty(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
                wholeTable.CharacterFormat.Italic = true;
                SetFormatProperty(wholeTable.CharacterFormat, 70, wholeTable.CharacterFormat.Italic);
                wholeTable.CharacterFormat.ItalicBidi = true;
                SetFormatProperty(wholeTable.CharacterFormat, 260, wholeTable.CharacterFormat.ItalicBidi);
                // Diagonals are cleared with the same eight-line pattern used in every region of
                // this file.
                wholeTable.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                wholeTable.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.CellFormat.GetBorders().DiagonalDown.Space = 0;
                wholeTable.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                wholeTable.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.CellFormat.GetBorders().DiagonalUp.Space = 0;
                wholeTable.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                // Solid texture here replaces the 50 percent texture the black style uses for the
                // same region.
                wholeTable.CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                wholeTable.CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                wholeTable.CellFormat.SetTextureStyle(TextureStyle.TextureSolid);


                // First column: bold and italic in both forms, cleared diagonals, and white over
                // navy (0, 0, 128) with a solid texture.
                ConditionalStyle firstColumn = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = true;
                SetFormatProperty(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = true;
                SetFormatProperty(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.CharacterFormat.Italic = true;
                SetFormatProperty(firstColumn.CharacterFormat, 70, firstColumn.CharacterFormat.Italic);
                firstColumn.CharacterFormat.ItalicBidi = true;
                SetFormatProperty(firstColumn.CharacterFormat, 260, firstColumn.CharacterFormat.ItalicBidi);
                firstColumn.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                firstColumn.CellFormat.GetBorders().DiagonalDown.Space = 0;
                firstColumn.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                firstColumn.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                firstColumn.CellFormat.GetBorders().DiagonalUp.Space = 0;
                firstColumn.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                firstColumn.CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                firstColumn.CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 0, 0, 128));
                firstColumn.CellFormat.SetTextureStyle(TextureStyle.TextureSolid);

                // Corner cell: no character flags, only cleared diagonals and shading. The shading
                // (white over black, solid) is the same as the whole-table region's.
                ConditionalStyle cornerCell = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.CornerCell);
                cornerCell.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                cornerCell.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                cornerCell.CellFormat.GetBorders().DiagonalDown.Space = 0;
                cornerCell.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                cornerCell.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                cornerCell.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                cornerCell.CellFormat.GetBorders().DiagonalUp.Space = 0;
                cornerCell.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                cornerCell.CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                cornerCell.CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                cornerCell.CellFormat.SetTextureStyle(TextureStyle.TextureSolid);

                // Last column: bold in both forms, with italic written explicitly as false instead
                // of being left unset.
                ConditionalStyle lastColumn = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.LastColumn);
                lastColumn.CharacterFormat.Bold = true;
                SetFormatProperty(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
                lastColumn.CharacterFormat.BoldBidi = true;
                SetFormatProperty(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
                // The false values go through SetFormatProperty with the same keys as true values
                // elsewhere. So this region states italic off, whereas the black style's last
                // column never touches its italic flags.
                lastColumn.CharacterFormat.Italic = false;
                SetFormatProperty(lastColumn.CharacterFormat, 70, lastColumn.CharacterFormat.Italic);
                lastColumn.CharacterFormat.ItalicBidi = false;
                SetFormatProperty(lastColumn.CharacterFormat, 260, lastColumn.CharacterFormat.ItalicBidi);
                lastColumn.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                lastColumn.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                lastColumn.CellFormat.GetBorders().DiagonalDown.Space = 0;
                lastColumn.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                lastColumn.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                lastColumn.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                lastColumn.CellFormat.GetBorders().DiagonalUp.Space = 0;
                lastColumn.CellFormat.GetBorders().DiagonalUp.LineWidth = 0.0f;
            }

            /// <summary>
            /// Sets up a yellow-shaded table style. Padding is the same as in the other two styles,
            /// but the only outer border is a black bottom border 1.5 wide, with no top, left or
            /// right border set. Cells are white over yellow (255, 255, 0) at 20 percent texture,
            /// and the style itself gets no text color. The cast rules for style are the same as in
            /// the black border method.
            /// </summary>
            private static void ApplyYellowShadedTableStyle(IStyle style)
            {
                (style as Style).UnhideWhenUsed = true;
                (style as WordStyle).ParagraphFormat.SetCellSpacing(0f);
                (style as WordStyle).ParagraphFormat.GetPaddings().Top = 0f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Bottom = 0f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Left = 5.4f;
                (style as WordStyle).ParagraphFormat.GetPaddings().Right = 5.4f;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.BorderType = BorderStyle.Single;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.LineWidth = 1.5f;
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as WordStyle).ParagraphFormat.GetBorders().Bottom.Space = 0f;
                (style as WordStyle).CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                (style as WordStyle).CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 255, 255, 0));
                (style as WordStyle).CellFormat.SetTextureStyle(TextureStyle.Texture20Percent);

                // Whole table: bold and italic in both forms, opaque white text, and white over
                // maroon (128, 0, 0) with a solid texture.
                ConditionalStyle wholeTable = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.WholeTable);
                wholeTable.CharacterFormat.Bold = true;
                SetFormatProperty(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
                wholeTable.CharacterFormat.BoldBidi = true;
                SetFormatProperty(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
                wholeTable.CharacterFormat.Italic = true;
                SetFormatProperty(wholeTable.CharacterFormat, 70, wholeTable.CharacterFormat.Italic);
                wholeTable.CharacterFormat.ItalicBidi = true;
                SetFormatProperty(wholeTable.CharacterFormat, 260, wholeTable.CharacterFormat.ItalicBidi);
                wholeTable.CharacterFormat.SetTextColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                // This region's bottom cell border is 1.5 wide, twice the 0.75 the black style
                // uses for its whole-table bottom border, and matches this style's frame bottom.
                wholeTable.CellFormat.GetBorders().Bottom.BorderType = BorderStyle.Single;
                wholeTable.CellFormat.GetBorders().Bottom.LineWidth = 1.5f;
                wholeTable.CellFormat.GetBorders().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                wholeTable.CellFormat.GetBorders().Bottom.Space = 0f;
                wholeTable.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                wholeTable.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.CellFormat.GetBorders().DiagonalDown.Space = 0;
                wholeTable.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                wholeTable.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.CellFormat.GetBorders().DiagonalUp.Space = 0;
                wholeTable.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                wholeTable.CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                wholeTable.CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 128, 0, 0));
                wholeTable.CellFormat.SetTextureStyle(TextureStyle.TextureSolid);

                // First column: bold and italic in both forms with cleared diagonals. No text
                // color or shading is set, so this region has no cell colors of its own.
                ConditionalStyle firstColumn = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = true;
                SetFormatProperty(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = true;
                SetFormatProperty(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.CharacterFormat.Italic = true;
                SetFormatProperty(firstColumn.CharacterFormat, 70, firstColumn.CharacterFormat.Italic);
                firstColumn.CharacterFormat.ItalicBidi = true;
                SetFormatProperty(firstColumn.CharacterFormat, 260, firstColumn.CharacterFormat.ItalicBidi);
                firstColumn.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                firstColumn.CellFormat.GetBorders().DiagonalDown.Space = 0;
                firstColumn.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                firstColumn.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                firstColumn.CellFormat.GetBorders().DiagonalUp.Space = 0;
                firstColumn.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;

                // Last row is fetched only in this method. It gets no character flags, only
                // cleared diagonals and white over silver (192, 192, 192) with a solid texture.
                ConditionalStyle lastRow = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.LastRow);
                lastRow.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                lastRow.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                lastRow.CellFormat.GetBorders().DiagonalDown.Space = 0;
                lastRow.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                lastRow.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                lastRow.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                lastRow.CellFormat.GetBorders().DiagonalUp.Space = 0;
                lastRow.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
                // The solid texture with an opaque silver back color follows the same fore, back,
                // texture order as every other shading block.
                lastRow.CellFormat.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                lastRow.CellFormat.SetBackColor(System.Drawing.Color.FromArgb(255, 192, 192, 192));
                lastRow.CellFormat.SetTextureStyle(TextureStyle.TextureSolid);

                // Last column: same flags as the teal style's last column, with bold true in both
                // forms and italic written explicitly as false in both forms, each passed through
                // SetFormatProperty with its fixed key.
                ConditionalStyle lastColumn = (style as WordStyle).GetConditionalStyle(BuiltinStyleIds.LastColumn);
                lastColumn.CharacterFormat.Bold = true;
                SetFormatProperty(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
                lastColumn.CharacterFormat.BoldBidi = true;
                SetFormatProperty(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
                lastColumn.CharacterFormat.Italic = false;
                SetFormatProperty(lastColumn.CharacterFormat, 70, lastColumn.CharacterFormat.Italic);
                lastColumn.CharacterFormat.ItalicBidi = false;
                SetFormatProperty(lastColumn.CharacterFormat, 260, lastColumn.CharacterFormat.ItalicBidi);
                // The diagonal reset closes the method. As in the other regions, it is written out
                // in full rather than shared, so each region's diagonal values can only be changed
                // where that region is set up.
                lastColumn.CellFormat.GetBorders().DiagonalDown.BorderType = BorderStyle.None;
                lastColumn.CellFormat.GetBorders().DiagonalDown.Color = System.Drawing.Color.Black;
                lastColumn.CellFormat.GetBorders().DiagonalDown.Space = 0;
                lastColumn.CellFormat.GetBorders().DiagonalDown.LineWidth = 0f;
                lastColumn.CellFormat.GetBorders().DiagonalUp.BorderType = BorderStyle.None;
                lastColumn.CellFormat.GetBorders().DiagonalUp.Color = System.Drawing.Color.Black;
                lastColumn.CellFormat.GetBorders().DiagonalUp.Space = 0;
                lastColumn.CellFormat.GetBorders().DiagonalUp.LineWidth = 0f;
            }
        }
        #endregion
    }
}
