/*
 * Applies three fixed table-style presets to a style object passed in as IStyle, each preset a
 * private static routine of the nested BuiltinStyleLoader that writes literal values and reads
 * nothing back except the bold flags. Each routine first marks the style UnhideWhenUsed. It then
 * sets table-wide values through the sprヸ view of the same object: a 0 value, four side values, an
 * outer and inner border grid, and a transparent fill with no texture. Finally it fetches sprロ
 * entries by BuiltinStyleIds through method_61 and sets their fonts, borders and fills. The
 * routines share no state, and each needs an argument that casts to both Style and sprヸ.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using WelriTec.Documents.XML;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Lists;

namespace WelriTec.Documents
{
    public abstract partial class Style : DocumentSerializable, IStyle
    {
        public partial class BuiltinStyleLoader
        {
            /// <summary>
            /// Requires style to be both a Style and a sprヸ. Otherwise an as-cast yields null and
            /// the next member access throws NullReferenceException. If it is a Style but not a
            /// sprヸ, UnhideWhenUsed has already been set when that happens. The table-wide grid set
            /// here covers Left and Right at 1.5 and Horizontal and Vertical at 0.75, all single
            /// and opaque black (alpha 255, RGB 0,0,0); Top and Bottom are not written. The side
            /// values 0, 0, 5.4, 5.4 give only left and right a nonzero 5.4. Both fill colors are
            /// FromArgb(0,255,255,255), which has alpha 0 and so is fully transparent, with
            /// TextureNone.
            /// </summary>
            private static void ApplyLeftAccentStyle(IStyle style)
            {
                ((style as Style)).UnhideWhenUsed = true;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_96(0f);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth = 0.75f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space = 0f;
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_76(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
                // method_61 is called once per BuiltinStyleIds value, and the returned sprロ is
                // kept in a local so each later change goes through that same reference. In this
                // routine the WholeTable and HeaderRow entries get a fill of their own that
                // differs from the transparent table-wide fill above.
                sprロ wholeTable = ((style as sprヸ)).method_61(BuiltinStyleIds.WholeTable);
                // Passes Color.Empty, the System.Drawing value whose IsEmpty is true, rather than
                // any ARGB color; the HeaderRow and LastRow entries below make the same call.
                wholeTable.CharacterFormat.method_70(System.Drawing.Color.Empty);
                // The whole-table entry gets a single opaque black bottom edge 0.75 wide, half the
                // 1.5 width of this routine's outer Left and Right sides.
                wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                wholeTable.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                wholeTable.method_53().method_81().Bottom.Space = 0f;
                wholeTable.method_53().method_81().Bottom.LineWidth = 0.75f;
                // Both diagonals are written out as BorderType None with Color.Black and zero
                // space and width, instead of being left unset. Every other entry in this file
                // writes the same none state, and only the const_10 entries in the other two
                // routines turn DiagonalDown on.
                wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                // Color.Black is a named known color, so under System.Drawing equality it does not
                // compare equal to the FromArgb(255,0,0,0) used for the visible edges, even though
                // the ARGB values match. Keep that in mind before comparing these colors.
                wholeTable.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
                wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
                wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
                wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // Opaque white (255,255,255,255) goes to method_76 and opaque yellow (alpha 255,
                // RGB 255,255,0) goes to method_78, the same order as the table-wide transparent
                // pair. Texture30Percent follows in place of TextureNone.
                wholeTable.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                wholeTable.method_53().method_78(System.Drawing.Color.FromArgb(255, 255, 255, 0));
                wholeTable.method_53().method_80(TextureStyle.Texture30Percent);
                // The header row entry receives the same Color.Empty call, fill and diagonals as
                // the whole-table entry. Its single 0.75 edge is on Top rather than Bottom, and it
                // is also bolded.
                sprロ headerRow = ((style as sprヸ)).method_61(BuiltinStyleIds.HeaderRow);
                // Bold and BoldBidi are set as a pair. Each assignment is followed by smethod_63,
                // passing this entry's CharacterFormat, a fixed number (60 after Bold, 250 after
                // BoldBidi) and the value read back from the property just set. Every bolded entry
                // in this file uses the same four-line pattern, so keep each call next to its
                // assignment.
                headerRow.CharacterFormat.Bold = true;
                smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
                headerRow.CharacterFormat.BoldBidi = true;
                smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
                headerRow.CharacterFormat.method_70(System.Drawing.Color.Empty);
                // This Top edge mirrors the whole-table Bottom edge: single, opaque black, zero
                // space and width 0.75.
                headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                headerRow.method_53().method_81().Top.Space = 0f;
                headerRow.method_53().method_81().Top.LineWidth = 0.75f;
                headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalDown.Space = 0f;
                headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalUp.Space = 0f;
                headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // Same fill triple as the whole-table entry: opaque white, opaque yellow, then
                // Texture30Percent.
                headerRow.method_53().method_76(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                headerRow.method_53().method_78(System.Drawing.Color.FromArgb(255, 255, 255, 0));
                headerRow.method_53().method_80(TextureStyle.Texture30Percent);
                // The last row entry is bolded and gets the Color.Empty call like the header row.
                // It has no edge or fill of its own, only the none state for both diagonals.
                sprロ lastRow = ((style as sprヸ)).method_61(BuiltinStyleIds.LastRow);
                lastRow.CharacterFormat.Bold = true;
                smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
                lastRow.CharacterFormat.BoldBidi = true;
                smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
                lastRow.CharacterFormat.method_70(System.Drawing.Color.Empty);
                // Gets the same explicit none values for both diagonals as the other entries.
                lastRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalDown.Space = 0f;
                lastRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                lastRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalUp.Space = 0f;
                lastRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
            }
            /// <summary>
            /// Uses the same preconditions, zero value, side values and transparent TextureNone
            /// fill as the routine above. Here the grid has all four outer sides (Top, Bottom,
            /// Left, Right) single, opaque black and 1.5 wide, plus 0.75 Horizontal and Vertical
            /// inner lines. No entry in this routine calls method_70 or sets a fill, so the only
            /// fills written are the transparent table-wide ones.
            /// </summary>
            private static void ApplyBoxBorderStyle(IStyle style)
            {
                ((style as Style)).UnhideWhenUsed = true;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_96(0f);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth = 0.75f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space = 0f;
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_76(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
                // The whole-table Bottom edge here is 1.5 wide, matching the outer border width,
                // where the first routine used 0.75.
                sprロ wholeTable = ((style as sprヸ)).method_61(BuiltinStyleIds.WholeTable);
                wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                wholeTable.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                wholeTable.method_53().method_81().Bottom.Space = 0f;
                wholeTable.method_53().method_81().Bottom.LineWidth = 1.5f;
                // As elsewhere, both diagonals are written in the none state.
                wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
                wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
                wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                wholeTable.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
                wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // The header row entry is only bolded and given none diagonals; unlike in the
                // first routine, it gets no Top edge and no fill.
                sprロ headerRow = ((style as sprヸ)).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.CharacterFormat.Bold = true;
                smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
                headerRow.CharacterFormat.BoldBidi = true;
                smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
                // Same explicit none diagonals as the whole-table entry.
                headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalDown.Space = 0f;
                headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalUp.Space = 0f;
                headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // The last row entry is handled exactly like the header row entry in this routine.
                sprロ lastRow = ((style as sprヸ)).method_61(BuiltinStyleIds.LastRow);
                lastRow.CharacterFormat.Bold = true;
                smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
                lastRow.CharacterFormat.BoldBidi = true;
                smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
                lastRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalDown.Space = 0f;
                lastRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                lastRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                lastRow.method_53().method_81().DiagonalUp.Space = 0f;
                lastRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // The entry for BuiltinStyleIds.const_10, held in a local named cornerCell, is the
                // only entry in this routine with a visible diagonal. It sets no font or fill,
                // only the two diagonals.
                sprロ cornerCell = ((style as sprヸ)).method_61(BuiltinStyleIds.const_10);
                // DiagonalDown becomes single, opaque black and 0.75 wide, the same width as the
                // inner grid lines, while DiagonalUp below is written as none.
                cornerCell.method_53().method_81().DiagonalDown.BorderType = BorderStyle.Single;
                cornerCell.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                cornerCell.method_53().method_81().DiagonalDown.Space = 0f;
                cornerCell.method_53().method_81().DiagonalDown.LineWidth = 0.75f;
                cornerCell.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                cornerCell.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                cornerCell.method_53().method_81().DiagonalUp.Space = 0f;
                cornerCell.method_53().method_81().DiagonalUp.LineWidth = 0f;
            }
            /// <summary>
            /// Uses the same preconditions, side values and transparent fill as the first two
            /// routines. The grid has single 1.5 black Top, Bottom, Left and Right sides and a 0.75
            /// Vertical inner line. No Horizontal line is written, so that part of the grid is left
            /// as it was before the call.
            /// </summary>
            private static void ApplyTopAccentStyle(IStyle style)
            {
                ((style as Style)).UnhideWhenUsed = true;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_96(0f);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1.5f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType = BorderStyle.Single;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth = 0.75f;
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                ((style as sprヸ)).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space = 0f;
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_76(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                ((style as sprヸ)).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
                // Unlike the other two routines, bold is applied to the whole-table entry, and the
                // header row entry below sets no bold of its own.
                sprロ wholeTable = ((style as sprヸ)).method_61(BuiltinStyleIds.WholeTable);
                // Uses the usual Bold and BoldBidi pairs, each followed by smethod_63 with 60 and
                // 250 respectively.
                wholeTable.CharacterFormat.Bold = true;
                smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
                wholeTable.CharacterFormat.BoldBidi = true;
                smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
                // The whole-table entry gets a single 0.75 Bottom edge, the same as in the first
                // routine.
                wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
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
                // The header row entry gets the Color.Empty call and a 0.75 single black Top edge,
                // but no fill, unlike the header row in the first routine.
                sprロ headerRow = ((style as sprヸ)).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.CharacterFormat.method_70(System.Drawing.Color.Empty);
                headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Top.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                headerRow.method_53().method_81().Top.Space = 0f;
                headerRow.method_53().method_81().Top.LineWidth = 0.75f;
                headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalDown.Space = 0f;
                headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
                headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                headerRow.method_53().method_81().DiagonalUp.Space = 0f;
                headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // This routine configures FirstColumn instead of LastRow. The column entry is
                // bolded with the usual smethod_63 pairs and gets only the none diagonals.
                sprロ firstColumn = ((style as sprヸ)).method_61(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = true;
                smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = true;
                smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
                firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
                firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
                firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
                // Same const_10 setup as in the box-border routine: a single 0.75 opaque black
                // DiagonalDown, a none DiagonalUp, and no font or fill.
                sprロ cornerCell = ((style as sprヸ)).method_61(BuiltinStyleIds.const_10);
                cornerCell.method_53().method_81().DiagonalDown.BorderType = BorderStyle.Single;
                cornerCell.method_53().method_81().DiagonalDown.Color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                cornerCell.method_53().method_81().DiagonalDown.Space = 0f;
                cornerCell.method_53().method_81().DiagonalDown.LineWidth = 0.75f;
                cornerCell.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                cornerCell.method_53().method_81().DiagonalUp.Color = System.Drawing.Color.Black;
                cornerCell.method_53().method_81().DiagonalUp.Space = 0f;
                cornerCell.method_53().method_81().DiagonalUp.LineWidth = 0f;
            }
        }
    }
}
