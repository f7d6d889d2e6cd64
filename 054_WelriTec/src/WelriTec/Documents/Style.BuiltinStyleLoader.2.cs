/*
 * Fills in three built-in table styles, each with a fixed set of literal values. Each static
 * helper takes one IStyle and casts it with `as` both to Style and to sprヸ, so the argument must
 * be of both types; any other object gives null, and the first member access then throws
 * NullReferenceException. Each helper works in two stages. First it sets table-level values
 * through the chains rooted at __n542f5297b1ec01093eed4c35 and __nc1417bd12785c833a8368555. Then
 * it fetches per-region sprロ objects with method_61 and a BuiltinStyleIds value and overrides
 * bold, diagonal borders and fill on them. The helpers keep no fields, and nothing is passed
 * between them.
 */
using System;

namespace WelriTec.Documents
{
    public abstract partial class Style
    {
        public partial class BuiltinStyleLoader
        {
            
            /// <summary>
            /// Sets UnhideWhenUsed and the table-level values. method_96 gets 0, method_92 gets Top
            /// and Bottom 0 and Left and Right 5.4, the four outer borders get Single black at
            /// 2.25, and Horizontal gets Single silver (192,192,192) at 0.75, a third of the outer
            /// width (0.75 × 3 = 2.25). The second chain then gets white for method_76, teal
            /// (0,128,128) for method_78 and Texture25Percent for method_80. Unlike the other two
            /// helpers, this one makes no method_100 call and sets no table-level bold. Every line
            /// rebuilds its chain from the cast style rather than holding an intermediate.
            /// </summary>
            private static void ApplyThickBorderTableStyle(WelriTec.Interface.IStyle style)
            {
                (style as Style).UnhideWhenUsed = true;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 2.25f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 2.25f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 2.25f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 2.25f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = System.Drawing.Color.FromArgb(255, 192, 192, 192);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
                (style as sprヸ).__nc1417bd12785c833a8368555().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                (style as sprヸ).__nc1417bd12785c833a8368555().method_78(System.Drawing.Color.FromArgb(255, 0, 128, 128));
                (style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.Texture25Percent);
                // method_61 returns the sprロ for the WholeTable region, which is kept in a local
                // so the later lines reach it through method_53 alone. The result is used without
                // a null check, so a null here would throw on the next line.
                sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
                // The whole-table region adds a Single black bottom border at 0.75, thinner than
                // the 2.25 table-level bottom edge set earlier. No other side of this region is
                // touched.
                wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                wholeTable.method_53().method_81().Bottom.LineWidth = 0.75f;
                wholeTable.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                wholeTable.method_53().method_81().Bottom.Space = 0f;
                // Both diagonals are set to None with a Black color, zero space and zero width.
                // The same eight assignments recur on every region this file fetches, except the
                // const_2 and const_4 regions in the later helpers. When adding a region, copy all
                // eight so that no diagonal property is left unset.
                wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                // Color.Black is a named color, while FromArgb(255,0,0,0) builds the same ARGB
                // value unnamed. System.Drawing.Color equality treats the two as different, so any
                // code that compares these colors with == will see them as distinct.
                wholeTable.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
                wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
                wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
                wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // The fill uses the same white and teal as the table level, but passes
                // TextureSolid to method_80 instead of Texture25Percent.
                wholeTable.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                wholeTable.method_53().method_78(System.Drawing.Color.FromArgb(255, 0, 128, 128));
                wholeTable.method_53().method_80(TextureStyle.TextureSolid);
                // The FirstColumn region gets its own left and right borders, diagonals and fill.
                // It does not change bold.
                sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
                // The left border is 4.5, twice the 2.25 outer table border. The right border, set
                // next, is 0.75, matching the whole-table bottom line.
                firstColumn.method_53().method_81().Left.BorderType = BorderStyle.Single;
                firstColumn.method_53().method_81().Left.LineWidth = 4.5f;
                firstColumn.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                firstColumn.method_53().method_81().Left.Space = 0f;
                firstColumn.method_53().method_81().Right.BorderType = BorderStyle.Single;
                firstColumn.method_53().method_81().Right.LineWidth = 0.75f;
                firstColumn.method_53().method_81().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                firstColumn.method_53().method_81().Right.Space = 0f;
                firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
                firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
                firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
                firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // This is the same fill triple as the whole-table region: white, teal, solid.
                firstColumn.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                firstColumn.method_53().method_78(System.Drawing.Color.FromArgb(255, 0, 128, 128));
                firstColumn.method_53().method_80(TextureStyle.TextureSolid);
                // The const_10 region is the only region in this helper that changes character
                // formatting.
                sprロ accentCells = (style as sprヸ).method_61(BuiltinStyleIds.const_10);
                // Each bold flag is assigned before smethod_63 is called, so smethod_63 receives
                // the value just stored, read back through the getter. Bold is always paired with
                // 60 and BoldBidi with 250 throughout this file, so edit each property and its
                // call together.
                accentCells.CharacterFormat.Bold = true;
                smethod_63(accentCells.CharacterFormat, 60, accentCells.CharacterFormat.Bold);
                accentCells.CharacterFormat.BoldBidi = true;
                smethod_63(accentCells.CharacterFormat, 250, accentCells.CharacterFormat.BoldBidi);
                // White goes to method_70 on the character format. The fill below pairs white with
                // black instead of teal.
                accentCells.CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                accentCells.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                accentCells.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                accentCells.method_53().method_81().DiagonalDown.Space = 0f;
                accentCells.method_53().method_81().DiagonalDown.LineWidth = 0f;
                accentCells.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                accentCells.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                accentCells.method_53().method_81().DiagonalUp.Space = 0f;
                accentCells.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // The fill is white for method_76, black (0,0,0) for method_78 and a solid
                // texture. No borders other than the diagonals are set on this region.
                accentCells.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                accentCells.method_53().method_78(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                accentCells.method_53().method_80(TextureStyle.TextureSolid);
            }

            /// <summary>
            /// Starts with table-level Bold and BoldBidi set to true, each followed by its
            /// smethod_63 call, then method_100(1L), method_96(0) and the same 0/0/5.4/5.4 values
            /// on method_92 as the thick helper. The four outer borders are Single black at 1.5,
            /// two thirds of the thick helper's 2.25. No Horizontal border and no second-chain fill
            /// are set. The regions then override the table-level bold: WholeTable, HeaderRow,
            /// FirstColumn and LastRow set it false, while FirstRow and LastColumn set it true.
            /// </summary>
            private static void ApplyMediumBorderTableStyle(WelriTec.Interface.IStyle style)
            {
                (style as Style).UnhideWhenUsed = true;
                (style as sprヸ).CharacterFormat.Bold = true;
                // 60 goes with Bold, matching the pairing used on every region.
                smethod_63((style as sprヸ).CharacterFormat, 60, (style as sprヸ).CharacterFormat.Bold);
                (style as sprヸ).CharacterFormat.BoldBidi = true;
                // 250 goes with BoldBidi. The argument is read from the property after the
                // assignment above, so it is true here.
                smethod_63((style as sprヸ).CharacterFormat, 250, (style as sprヸ).CharacterFormat.BoldBidi);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_100(1L);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1.5f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1.5f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
                // The whole-table region turns Bold and BoldBidi off, overriding the true set at
                // table level just above. Each change still goes through smethod_63 with its code.
                sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
                wholeTable.CharacterFormat.Bold = false;
                smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
                wholeTable.CharacterFormat.BoldBidi = false;
                smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
                // The bottom border here is Double at 0.75, whereas the outer table edges above
                // are Single at 1.5.
                wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Double;
                wholeTable.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                wholeTable.method_53().method_81().Bottom.Space = 0f;
                wholeTable.method_53().method_81().Bottom.LineWidth = 0.75f;
                wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
                wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
                wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
                wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // HeaderRow is fetched as a region separate from FirstRow further down. Here both
                // bold flags are cleared, while FirstRow sets them back to true.
                sprロ headerRow = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.CharacterFormat.Bold = false;
                smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
                headerRow.CharacterFormat.BoldBidi = false;
                smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
                headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalDown.Space = 0f;
                headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalUp.Space = 0f;
                headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // FirstColumn only clears bold and resets the diagonals. It gets no extra borders
                // or fill, unlike the thick helper's first column.
                sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = false;
                smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = false;
                smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
                firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
                firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
                firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // LastRow gets the same treatment as HeaderRow and FirstColumn: bold cleared and
                // diagonals reset.
                sprロ lastRow = (style as sprヸ).method_61(BuiltinStyleIds.LastRow);
                lastRow.CharacterFormat.Bold = false;
                smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
                lastRow.CharacterFormat.BoldBidi = false;
                smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
                lastRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalDown.Space = 0f;
                lastRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                lastRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalUp.Space = 0f;
                lastRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // The const_2 region passes Color.Empty to method_70, then sets a white, black,
                // Texture25Percent fill. It sets no bold flags and no diagonals.
                sprロ shadedCells = (style as sprヸ).method_61(BuiltinStyleIds.const_2);
                shadedCells.CharacterFormat.method_70(System.Drawing.Color.Empty);
                shadedCells.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                shadedCells.method_53().method_78(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                shadedCells.method_53().method_80(TextureStyle.Texture25Percent);
                // The const_4 region matches const_2 except that method_78 gets yellow (255,255,0)
                // instead of black.
                sprロ highlightedCells = (style as sprヸ).method_61(BuiltinStyleIds.const_4);
                highlightedCells.CharacterFormat.method_70(System.Drawing.Color.Empty);
                highlightedCells.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                highlightedCells.method_53().method_78(System.Drawing.Color.FromArgb(255, 255, 255, 0));
                highlightedCells.method_53().method_80(TextureStyle.Texture25Percent);
                // FirstRow restores Bold and BoldBidi to true after WholeTable and HeaderRow
                // cleared them. Each assignment is again followed by smethod_63 with 60 or 250.
                sprロ firstRow = (style as sprヸ).method_61(BuiltinStyleIds.FirstRow);
                firstRow.CharacterFormat.Bold = true;
                smethod_63(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
                firstRow.CharacterFormat.BoldBidi = true;
                smethod_63(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
                firstRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                firstRow.method_53().method_81().DiagonalDown.Space = 0f;
                firstRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                firstRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                firstRow.method_53().method_81().DiagonalUp.Space = 0f;
                firstRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // LastColumn repeats FirstRow's settings: bold on, with both diagonals set to None
                // and zero width.
                sprロ lastColumn = (style as sprヸ).method_61(BuiltinStyleIds.LastColumn);
                lastColumn.CharacterFormat.Bold = true;
                smethod_63(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
                lastColumn.CharacterFormat.BoldBidi = true;
                smethod_63(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
                lastColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastColumn.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                lastColumn.method_53().method_81().DiagonalDown.Space = 0f;
                lastColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
                lastColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastColumn.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                lastColumn.method_53().method_81().DiagonalUp.Space = 0f;
                lastColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
            }

            /// <summary>
            /// Opens with the same table-level sequence as the medium helper: bold on with its
            /// smethod_63 calls, method_100(1L), method_96(0) and margins 0/0/5.4/5.4. It sets no
            /// table-level borders and no second-chain fill. Colour comes from the regions: a navy
            /// solid whole-table fill with white passed to method_70, a black method_70 on the
            /// first column, and patterned fills on const_2 and const_4.
            /// </summary>
            private static void ApplyShadedTableStyle(WelriTec.Interface.IStyle style)
            {
                (style as Style).UnhideWhenUsed = true;
                (style as sprヸ).CharacterFormat.Bold = true;
                smethod_63((style as sprヸ).CharacterFormat, 60, (style as sprヸ).CharacterFormat.Bold);
                (style as sprヸ).CharacterFormat.BoldBidi = true;
                smethod_63((style as sprヸ).CharacterFormat, 250, (style as sprヸ).CharacterFormat.BoldBidi);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_100(1L);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
                (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
                // WholeTable is fetched first. Unlike the medium helper, it keeps the table-level
                // bold and changes colours instead.
                sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
                // White (255,255,255) goes to method_70 for the whole-table region.
                wholeTable.CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
                wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
                wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
                wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // Navy (0,0,128) goes to method_78 with a solid texture, and white to method_76,
                // matching the white passed to method_70 above.
                wholeTable.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                wholeTable.method_53().method_78(System.Drawing.Color.FromArgb(255, 0, 0, 128));
                wholeTable.method_53().method_80(TextureStyle.TextureSolid);
                // HeaderRow clears both bold flags and resets the diagonals, as in the medium
                // helper.
                sprロ headerRow = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.CharacterFormat.Bold = false;
                smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
                headerRow.CharacterFormat.BoldBidi = false;
                smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
                headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalDown.Space = 0f;
                headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalUp.Space = 0f;
                headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // FirstColumn clears bold and is the only region in this helper that passes black
                // (0,0,0) to method_70. The other regions pass white or Color.Empty.
                sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = false;
                smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = false;
                smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
                firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
                firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
                firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // LastRow clears bold and resets the diagonals. It sets no colour.
                sprロ lastRow = (style as sprヸ).method_61(BuiltinStyleIds.LastRow);
                lastRow.CharacterFormat.Bold = false;
                smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
                lastRow.CharacterFormat.BoldBidi = false;
                smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
                lastRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalDown.Space = 0f;
                lastRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                lastRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalUp.Space = 0f;
                lastRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // const_2 uses Texture30Percent here, against Texture25Percent in the medium
                // helper. The white and black colours and the Color.Empty passed to method_70 are
                // unchanged.
                sprロ shadedCells = (style as sprヸ).method_61(BuiltinStyleIds.const_2);
                shadedCells.CharacterFormat.method_70(System.Drawing.Color.Empty);
                shadedCells.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                shadedCells.method_53().method_78(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                shadedCells.method_53().method_80(TextureStyle.Texture30Percent);
                // const_4 passes lime (0,255,0) to method_78, where the medium helper passed
                // yellow. The texture stays at Texture25Percent.
                sprロ highlightedCells = (style as sprヸ).method_61(BuiltinStyleIds.const_4);
                highlightedCells.CharacterFormat.method_70(System.Drawing.Color.Empty);
                highlightedCells.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                highlightedCells.method_53().method_78(System.Drawing.Color.FromArgb(255, 0, 255, 0));
                highlightedCells.method_53().method_80(TextureStyle.Texture25Percent);
                // FirstRow sets Bold and BoldBidi back to true, each followed by its smethod_63
                // call, after HeaderRow and the other regions above cleared them.
                sprロ firstRow = (style as sprヸ).method_61(BuiltinStyleIds.FirstRow);
                firstRow.CharacterFormat.Bold = true;
                smethod_63(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
                firstRow.CharacterFormat.BoldBidi = true;
                smethod_63(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
                firstRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                firstRow.method_53().method_81().DiagonalDown.Space = 0f;
                firstRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                firstRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                firstRow.method_53().method_81().DiagonalUp.Space = 0f;
                firstRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // LastColumn is the last region configured and mirrors FirstRow: bold on,
                // diagonals None with zero width.
                sprロ lastColumn = (style as sprヸ).method_61(BuiltinStyleIds.LastColumn);
                lastColumn.CharacterFormat.Bold = true;
                smethod_63(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
                lastColumn.CharacterFormat.BoldBidi = true;
                smethod_63(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
                lastColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastColumn.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                lastColumn.method_53().method_81().DiagonalDown.Space = 0f;
                lastColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
                lastColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastColumn.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                lastColumn.method_53().method_81().DiagonalUp.Space = 0f;
                lastColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
            }
        }
    }
    
}
