/*
 * Three private static routines fill in the preset formatting of a table style passed in as an
 * IStyle, writing to it through both its Style and its sprヸ views. Each routine first sets
 * UnhideWhenUsed and calls method_96(0f) on the object returned by __n542f5297b1ec01093eed4c35. On
 * that object's method_92 result it sets Top and Bottom to 0 and Left and Right to 5.4. It then
 * fetches one sprロ per region with method_61, keyed by a BuiltinStyleIds value, and sets bold
 * flags, a method_70 colour, texture calls and border sides on it. The routines share no state
 * beyond the style they receive. They differ in which regions they configure, in whether
 * method_102(1L) and method_100(1L) are called, and in whether the white and silver TextureSolid
 * calls go on the whole style or on the const_2 and const_4 regions.
 */
using WelriTec.Collections;
using WelriTec.Documents.XML;
using WelriTec.Interface;
using WelriTec.Local;
using WelriTec.Reporting;
using System;
using System.Drawing;
namespace WelriTec.Documents
{
	public abstract partial class Style : DocumentSerializable, IStyle
	{
        public partial class BuiltinStyleLoader
        {
			/// <summary>
			/// Precondition: style must be both a Style and a sprヸ, because every access goes
			/// through an as cast, and a failed cast yields null, which throws
			/// NullReferenceException at the first member call. Unlike the other two routines it
			/// calls neither method_102 nor method_100. It passes opaque white, silver (192, 192,
			/// 192) and TextureSolid to the style-level __nc1417bd12785c833a8368555 object, then
			/// configures WholeTable, HeaderRow, FirstColumn, LastRow, FirstRow, const_10, const_11
			/// and LastColumn in that order.
			/// </summary>
			private static void ApplyBorderedHeadingStyles(IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				(style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(255, 255, 255, 255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(255, 192, 192, 192));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureSolid);
				// Each region block starts by fetching its sprロ through method_61 with one
				// BuiltinStyleIds value, and then writes only to that object.
				sprロ wholeTableFormat = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				wholeTableFormat.CharacterFormat.Bold = true;
				// smethod_63 receives 60 together with the Bold value read back after the
				// assignment just above. With the assignment first, it is passed true, so the two
				// lines must keep this order. The BoldBidi pair below follows the same rule with
				// 250.
				smethod_63(wholeTableFormat.CharacterFormat, 60, wholeTableFormat.CharacterFormat.Bold);
				wholeTableFormat.CharacterFormat.BoldBidi = true;
				smethod_63(wholeTableFormat.CharacterFormat, 250, wholeTableFormat.CharacterFormat.BoldBidi);
				// method_70 receives opaque purple (alpha 255, red 128, green 0, blue 128) for
				// this region; no other region in this routine except LastColumn gets a method_70
				// colour.
				wholeTableFormat.CharacterFormat.method_70(Color.FromArgb(255, 128, 0, 128));
				// A border side is fully described by four properties: BorderType, Color, Space
				// and LineWidth. A drawn side here is Single, with space 0 and width 0.75. A
				// cleared side is None, Color.Black and zero for both numbers. The chain
				// method_53().method_81() is evaluated again on every line rather than held in a
				// local.
				wholeTableFormat.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				wholeTableFormat.method_53().method_81().Bottom.Color = Color.FromArgb(255, 128, 128, 128);
				wholeTableFormat.method_53().method_81().Bottom.Space = 0f;
				wholeTableFormat.method_53().method_81().Bottom.LineWidth = 0.75f;
				// The diagonals are written out explicitly as None with zero width rather than
				// left as they were. Every region block in this file does the same for both
				// DiagonalDown and DiagonalUp.
				wholeTableFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTableFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTableFormat.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTableFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTableFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTableFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTableFormat.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTableFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// HeaderRow sets no character formatting. It only draws a white single top border
				// of width 0.75 and clears the two diagonals.
				sprロ headerRowFormat = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
				// Top is the only straight side this region writes; Bottom, Left and Right are
				// left untouched by this routine.
				headerRowFormat.method_53().method_81().Top.BorderType = BorderStyle.Single;
				headerRowFormat.method_53().method_81().Top.Color = Color.FromArgb(255, 255, 255, 255);
				headerRowFormat.method_53().method_81().Top.Space = 0f;
				headerRowFormat.method_53().method_81().Top.LineWidth = 0.75f;
				headerRowFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				headerRowFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				headerRowFormat.method_53().method_81().DiagonalDown.Space = 0f;
				headerRowFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				headerRowFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				headerRowFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				headerRowFormat.method_53().method_81().DiagonalUp.Space = 0f;
				headerRowFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// FirstColumn repeats the WholeTable bold and BoldBidi pairs, with the same 60 and
				// 250 arguments and the same read-back order, and then adds a border.
				sprロ firstColumnFormat = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
				firstColumnFormat.CharacterFormat.Bold = true;
				smethod_63(firstColumnFormat.CharacterFormat, 60, firstColumnFormat.CharacterFormat.Bold);
				firstColumnFormat.CharacterFormat.BoldBidi = true;
				smethod_63(firstColumnFormat.CharacterFormat, 250, firstColumnFormat.CharacterFormat.BoldBidi);
				// The right side is drawn in grey (128, 128, 128), Single, width 0.75. It is the
				// same grey and width as the WholeTable bottom border.
				firstColumnFormat.method_53().method_81().Right.BorderType = BorderStyle.Single;
				firstColumnFormat.method_53().method_81().Right.Color = Color.FromArgb(255, 128, 128, 128);
				firstColumnFormat.method_53().method_81().Right.Space = 0f;
				firstColumnFormat.method_53().method_81().Right.LineWidth = 0.75f;
				firstColumnFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				firstColumnFormat.method_53().method_81().DiagonalDown.Space = 0f;
				firstColumnFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				firstColumnFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				firstColumnFormat.method_53().method_81().DiagonalUp.Space = 0f;
				firstColumnFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// LastRow draws only a white single left border of width 0.75. Its top, bottom and
				// right sides are not written here.
				sprロ lastRowFormat = (style as sprヸ).method_61(BuiltinStyleIds.LastRow);
				lastRowFormat.method_53().method_81().Left.BorderType = BorderStyle.Single;
				lastRowFormat.method_53().method_81().Left.Color = Color.FromArgb(255, 255, 255, 255);
				lastRowFormat.method_53().method_81().Left.Space = 0f;
				lastRowFormat.method_53().method_81().Left.LineWidth = 0.75f;
				lastRowFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastRowFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastRowFormat.method_53().method_81().DiagonalDown.Space = 0f;
				lastRowFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastRowFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastRowFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastRowFormat.method_53().method_81().DiagonalUp.Space = 0f;
				lastRowFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// FirstRow draws nothing: bottom, left and both diagonals are all written as None,
				// with Color.Black and zero space and width. Top and right are not written.
				sprロ firstRowFormat = (style as sprヸ).method_61(BuiltinStyleIds.FirstRow);
				firstRowFormat.method_53().method_81().Bottom.BorderType = BorderStyle.None;
				firstRowFormat.method_53().method_81().Bottom.Color = Color.Black;
				firstRowFormat.method_53().method_81().Bottom.Space = 0f;
				firstRowFormat.method_53().method_81().Bottom.LineWidth = 0f;
				firstRowFormat.method_53().method_81().Left.BorderType = BorderStyle.None;
				firstRowFormat.method_53().method_81().Left.Color = Color.Black;
				firstRowFormat.method_53().method_81().Left.Space = 0f;
				firstRowFormat.method_53().method_81().Left.LineWidth = 0f;
				firstRowFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				firstRowFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				firstRowFormat.method_53().method_81().DiagonalDown.Space = 0f;
				firstRowFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				firstRowFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				firstRowFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				firstRowFormat.method_53().method_81().DiagonalUp.Space = 0f;
				firstRowFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// The const_10 region clears bottom and right together with the diagonals, and
				// draws no side.
				sprロ bottomRightClearedFormat = (style as sprヸ).method_61(BuiltinStyleIds.const_10);
				bottomRightClearedFormat.method_53().method_81().Bottom.BorderType = BorderStyle.None;
				bottomRightClearedFormat.method_53().method_81().Bottom.Color = Color.Black;
				bottomRightClearedFormat.method_53().method_81().Bottom.Space = 0f;
				bottomRightClearedFormat.method_53().method_81().Bottom.LineWidth = 0f;
				bottomRightClearedFormat.method_53().method_81().Right.BorderType = BorderStyle.None;
				bottomRightClearedFormat.method_53().method_81().Right.Color = Color.Black;
				bottomRightClearedFormat.method_53().method_81().Right.Space = 0f;
				bottomRightClearedFormat.method_53().method_81().Right.LineWidth = 0f;
				bottomRightClearedFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				bottomRightClearedFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				bottomRightClearedFormat.method_53().method_81().DiagonalDown.Space = 0f;
				bottomRightClearedFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				bottomRightClearedFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				bottomRightClearedFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				bottomRightClearedFormat.method_53().method_81().DiagonalUp.Space = 0f;
				bottomRightClearedFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// The const_11 region clears the opposite pair to const_10 (top and left) plus the
				// diagonals, again drawing no side.
				sprロ topLeftClearedFormat = (style as sprヸ).method_61(BuiltinStyleIds.const_11);
				topLeftClearedFormat.method_53().method_81().Top.BorderType = BorderStyle.None;
				topLeftClearedFormat.method_53().method_81().Top.Color = Color.Black;
				topLeftClearedFormat.method_53().method_81().Top.Space = 0f;
				topLeftClearedFormat.method_53().method_81().Top.LineWidth = 0f;
				topLeftClearedFormat.method_53().method_81().Left.BorderType = BorderStyle.None;
				topLeftClearedFormat.method_53().method_81().Left.Color = Color.Black;
				topLeftClearedFormat.method_53().method_81().Left.Space = 0f;
				topLeftClearedFormat.method_53().method_81().Left.LineWidth = 0f;
				topLeftClearedFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				topLeftClearedFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				topLeftClearedFormat.method_53().method_81().DiagonalDown.Space = 0f;
				topLeftClearedFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				topLeftClearedFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				topLeftClearedFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				topLeftClearedFormat.method_53().method_81().DiagonalUp.Space = 0f;
				topLeftClearedFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				sprロ lastColumnFormat = (style as sprヸ).method_61(BuiltinStyleIds.LastColumn);
				// LastColumn gets opaque navy (0, 0, 128) through method_70, the same call that
				// gives WholeTable purple. It is not made bold here.
				lastColumnFormat.CharacterFormat.method_70(Color.FromArgb(255, 0, 0, 128));
				// Top and right are cleared for LastColumn; bottom and left are not written by
				// this routine.
				lastColumnFormat.method_53().method_81().Top.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().Top.Color = Color.Black;
				lastColumnFormat.method_53().method_81().Top.Space = 0f;
				lastColumnFormat.method_53().method_81().Top.LineWidth = 0f;
				lastColumnFormat.method_53().method_81().Right.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().Right.Color = Color.Black;
				lastColumnFormat.method_53().method_81().Right.Space = 0f;
				lastColumnFormat.method_53().method_81().Right.LineWidth = 0f;
				lastColumnFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastColumnFormat.method_53().method_81().DiagonalDown.Space = 0f;
				lastColumnFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastColumnFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastColumnFormat.method_53().method_81().DiagonalUp.Space = 0f;
				lastColumnFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// Same precondition on the runtime type of style as the first routine. It adds
			/// method_102(1L) before method_96 and keeps the style-level white, silver and
			/// TextureSolid calls. It configures only WholeTable, FirstColumn, LastRow, const_1 and
			/// LastColumn, and moves bold from FirstColumn to LastColumn.
			/// </summary>
			private static void ApplyOutlinedBorderStyles(IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_102(1L);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				(style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(255, 255, 255, 255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(255, 192, 192, 192));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureSolid);
				// WholeTable keeps the bold and BoldBidi pairs, with the same read-back order.
				// Unlike the first routine, it sets no method_70 colour and no bottom border; only
				// the diagonals are cleared.
				sprロ wholeTableFormat = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				wholeTableFormat.CharacterFormat.Bold = true;
				smethod_63(wholeTableFormat.CharacterFormat, 60, wholeTableFormat.CharacterFormat.Bold);
				wholeTableFormat.CharacterFormat.BoldBidi = true;
				smethod_63(wholeTableFormat.CharacterFormat, 250, wholeTableFormat.CharacterFormat.BoldBidi);
				wholeTableFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTableFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTableFormat.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTableFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTableFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTableFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTableFormat.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTableFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// FirstColumn is not made bold in this routine. It clears top and bottom
				// explicitly before drawing its right side.
				sprロ firstColumnFormat = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
				firstColumnFormat.method_53().method_81().Top.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().Top.Color = Color.Black;
				firstColumnFormat.method_53().method_81().Top.Space = 0f;
				firstColumnFormat.method_53().method_81().Top.LineWidth = 0f;
				firstColumnFormat.method_53().method_81().Bottom.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().Bottom.Color = Color.Black;
				firstColumnFormat.method_53().method_81().Bottom.Space = 0f;
				firstColumnFormat.method_53().method_81().Bottom.LineWidth = 0f;
				// Right is the only side drawn for FirstColumn: grey (128, 128, 128), Single,
				// space 0, width 0.75.
				firstColumnFormat.method_53().method_81().Right.BorderType = BorderStyle.Single;
				firstColumnFormat.method_53().method_81().Right.Color = Color.FromArgb(255, 128, 128, 128);
				firstColumnFormat.method_53().method_81().Right.Space = 0f;
				firstColumnFormat.method_53().method_81().Right.LineWidth = 0.75f;
				firstColumnFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				firstColumnFormat.method_53().method_81().DiagonalDown.Space = 0f;
				firstColumnFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				firstColumnFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				firstColumnFormat.method_53().method_81().DiagonalUp.Space = 0f;
				firstColumnFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// LastRow draws a white single right border of width 0.75, where the first routine
				// drew the left side instead.
				sprロ lastRowFormat = (style as sprヸ).method_61(BuiltinStyleIds.LastRow);
				lastRowFormat.method_53().method_81().Right.BorderType = BorderStyle.Single;
				lastRowFormat.method_53().method_81().Right.Color = Color.FromArgb(255, 255, 255, 255);
				lastRowFormat.method_53().method_81().Right.Space = 0f;
				lastRowFormat.method_53().method_81().Right.LineWidth = 0.75f;
				lastRowFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastRowFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastRowFormat.method_53().method_81().DiagonalDown.Space = 0f;
				lastRowFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastRowFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastRowFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastRowFormat.method_53().method_81().DiagonalUp.Space = 0f;
				lastRowFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// The const_1 region draws two sides with different colours, both Single with zero
				// space and width 0.75.
				sprロ borderedFormat = (style as sprヸ).method_61(BuiltinStyleIds.const_1);
				// The top side is grey (128, 128, 128).
				borderedFormat.method_53().method_81().Top.BorderType = BorderStyle.Single;
				borderedFormat.method_53().method_81().Top.Color = Color.FromArgb(255, 128, 128, 128);
				borderedFormat.method_53().method_81().Top.Space = 0f;
				borderedFormat.method_53().method_81().Top.LineWidth = 0.75f;
				// The bottom side is white (255, 255, 255).
				borderedFormat.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				borderedFormat.method_53().method_81().Bottom.Color = Color.FromArgb(255, 255, 255, 255);
				borderedFormat.method_53().method_81().Bottom.Space = 0f;
				borderedFormat.method_53().method_81().Bottom.LineWidth = 0.75f;
				borderedFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				borderedFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				borderedFormat.method_53().method_81().DiagonalDown.Space = 0f;
				borderedFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				borderedFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				borderedFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				borderedFormat.method_53().method_81().DiagonalUp.Space = 0f;
				borderedFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// LastColumn takes the bold and BoldBidi pairs with 60 and 250, passing each flag
				// as read back after it is set. The order rule is the same as for WholeTable.
				sprロ lastColumnFormat = (style as sprヸ).method_61(BuiltinStyleIds.LastColumn);
				lastColumnFormat.CharacterFormat.Bold = true;
				smethod_63(lastColumnFormat.CharacterFormat, 60, lastColumnFormat.CharacterFormat.Bold);
				lastColumnFormat.CharacterFormat.BoldBidi = true;
				smethod_63(lastColumnFormat.CharacterFormat, 250, lastColumnFormat.CharacterFormat.BoldBidi);
				lastColumnFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastColumnFormat.method_53().method_81().DiagonalDown.Space = 0f;
				lastColumnFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastColumnFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastColumnFormat.method_53().method_81().DiagonalUp.Space = 0f;
				lastColumnFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// Same precondition on the runtime type of style. It calls both method_102(1L) and
			/// method_100(1L) and makes no style-level __nc1417bd12785c833a8368555 calls. The white
			/// and silver colours are instead placed on the const_2 and const_4 regions, which the
			/// other two routines never touch.
			/// </summary>
			private static void ApplyShadedTableStyles(IStyle style)
			{
				(style as Style).UnhideWhenUsed = true;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_102(1L);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_100(1L);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				// The blocks from WholeTable through LastRow match the second routine value for
				// value: bold pairs on WholeTable, a grey right border on FirstColumn, and a white
				// right border on LastRow.
				sprロ wholeTableFormat = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				wholeTableFormat.CharacterFormat.Bold = true;
				smethod_63(wholeTableFormat.CharacterFormat, 60, wholeTableFormat.CharacterFormat.Bold);
				wholeTableFormat.CharacterFormat.BoldBidi = true;
				smethod_63(wholeTableFormat.CharacterFormat, 250, wholeTableFormat.CharacterFormat.BoldBidi);
				wholeTableFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTableFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTableFormat.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTableFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTableFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTableFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTableFormat.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTableFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// As in the second routine, FirstColumn clears top and bottom and draws only the
				// grey right side.
				sprロ firstColumnFormat = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
				firstColumnFormat.method_53().method_81().Top.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().Top.Color = Color.Black;
				firstColumnFormat.method_53().method_81().Top.Space = 0f;
				firstColumnFormat.method_53().method_81().Top.LineWidth = 0f;
				firstColumnFormat.method_53().method_81().Bottom.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().Bottom.Color = Color.Black;
				firstColumnFormat.method_53().method_81().Bottom.Space = 0f;
				firstColumnFormat.method_53().method_81().Bottom.LineWidth = 0f;
				firstColumnFormat.method_53().method_81().Right.BorderType = BorderStyle.Single;
				firstColumnFormat.method_53().method_81().Right.Color = Color.FromArgb(255, 128, 128, 128);
				firstColumnFormat.method_53().method_81().Right.Space = 0f;
				firstColumnFormat.method_53().method_81().Right.LineWidth = 0.75f;
				firstColumnFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				firstColumnFormat.method_53().method_81().DiagonalDown.Space = 0f;
				firstColumnFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				firstColumnFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				firstColumnFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				firstColumnFormat.method_53().method_81().DiagonalUp.Space = 0f;
				firstColumnFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// LastRow draws the white single right border of width 0.75 and clears the
				// diagonals.
				sprロ lastRowFormat = (style as sprヸ).method_61(BuiltinStyleIds.LastRow);
				lastRowFormat.method_53().method_81().Right.BorderType = BorderStyle.Single;
				lastRowFormat.method_53().method_81().Right.Color = Color.FromArgb(255, 255, 255, 255);
				lastRowFormat.method_53().method_81().Right.Space = 0f;
				lastRowFormat.method_53().method_81().Right.LineWidth = 0.75f;
				lastRowFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastRowFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastRowFormat.method_53().method_81().DiagonalDown.Space = 0f;
				lastRowFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastRowFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastRowFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastRowFormat.method_53().method_81().DiagonalUp.Space = 0f;
				lastRowFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// const_2 receives white through method_76, silver through method_78 and
				// TextureSolid through method_80. These are the same three calls the other
				// routines make on the style-level object, here made on this region's method_53
				// result.
				sprロ solidShadedFormat = (style as sprヸ).method_61(BuiltinStyleIds.const_2);
				// Color.Empty, whose IsEmpty is true, is passed to method_70 rather than the
				// purple or navy used in the first routine.
				solidShadedFormat.CharacterFormat.method_70(Color.Empty);
				solidShadedFormat.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
				solidShadedFormat.method_53().method_78(Color.FromArgb(255, 192, 192, 192));
				solidShadedFormat.method_53().method_80(TextureStyle.TextureSolid);
				// const_4 differs from const_2 only in its texture: Texture50Percent replaces
				// TextureSolid, with the same white and silver colours and the same Color.Empty
				// passed to method_70.
				sprロ halfShadedFormat = (style as sprヸ).method_61(BuiltinStyleIds.const_4);
				halfShadedFormat.CharacterFormat.method_70(Color.Empty);
				halfShadedFormat.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
				halfShadedFormat.method_53().method_78(Color.FromArgb(255, 192, 192, 192));
				halfShadedFormat.method_53().method_80(TextureStyle.Texture50Percent);
				// const_1 is set exactly as in the second routine: a grey single top, a white
				// single bottom, both 0.75 wide, and cleared diagonals.
				sprロ borderedFormat = (style as sprヸ).method_61(BuiltinStyleIds.const_1);
				borderedFormat.method_53().method_81().Top.BorderType = BorderStyle.Single;
				borderedFormat.method_53().method_81().Top.Color = Color.FromArgb(255, 128, 128, 128);
				borderedFormat.method_53().method_81().Top.Space = 0f;
				borderedFormat.method_53().method_81().Top.LineWidth = 0.75f;
				borderedFormat.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				borderedFormat.method_53().method_81().Bottom.Color = Color.FromArgb(255, 255, 255, 255);
				borderedFormat.method_53().method_81().Bottom.Space = 0f;
				borderedFormat.method_53().method_81().Bottom.LineWidth = 0.75f;
				borderedFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				borderedFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				borderedFormat.method_53().method_81().DiagonalDown.Space = 0f;
				borderedFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				borderedFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				borderedFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				borderedFormat.method_53().method_81().DiagonalUp.Space = 0f;
				borderedFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// LastColumn ends the routine with the bold and BoldBidi pairs and cleared
				// diagonals, the same block as in the second routine. Its straight sides are not
				// written.
				sprロ lastColumnFormat = (style as sprヸ).method_61(BuiltinStyleIds.LastColumn);
				lastColumnFormat.CharacterFormat.Bold = true;
				smethod_63(lastColumnFormat.CharacterFormat, 60, lastColumnFormat.CharacterFormat.Bold);
				lastColumnFormat.CharacterFormat.BoldBidi = true;
				smethod_63(lastColumnFormat.CharacterFormat, 250, lastColumnFormat.CharacterFormat.BoldBidi);
				lastColumnFormat.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastColumnFormat.method_53().method_81().DiagonalDown.Space = 0f;
				lastColumnFormat.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastColumnFormat.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastColumnFormat.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastColumnFormat.method_53().method_81().DiagonalUp.Space = 0f;
				lastColumnFormat.method_53().method_81().DiagonalUp.LineWidth = 0f;
			}
		}
	}
}
