/*
 * Fills in four built-in table styles by writing fixed formatting values onto a style passed in as
 * an IStyle. Each Apply method casts that one argument to Style, to set UnhideWhenUsed, and to
 * sprヸ. The results of __n542f5297b1ec01093eed4c35 and __nc1417bd12785c833a8368555 on the sprヸ
 * take the table-wide numbers, borders and colors. The method then asks sprヸ.method_61 for the
 * sprロ tied to each BuiltinStyleIds key and sets that object's CharacterFormat and method_53
 * borders and colors. Every bold or italic flag written on a CharacterFormat is followed by a
 * BuiltinStyleLoader.smethod_63 call that gets a fixed number and the flag just written. The
 * methods read no fields and keep nothing between calls.
 */
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;

namespace WelriTec.Documents
{
	/// <summary>
	/// Represents a WordprocessingML style. Styles are streamlined methods for applying collections of formatting consistently.
	/// </summary>
	public abstract partial class Style : WelriTec.Documents.XML.DocumentSerializable, WelriTec.Interface.IStyle
	{
		/// <summary>
		/// Provides a set of methods and properties to deal with built-in styles.
		/// </summary>
		public partial class BuiltinStyleLoader
		{
			/// <summary>
			/// Writes a preset whose table-wide part has one single bottom line, 1.5 wide, in
			/// opaque gray (ARGB 255,128,128,128). It then configures five sprロ entries:
			/// WholeTable, HeaderRow, const_1, const_3 and LastColumn. istyle_0 must be both a
			/// Style and an sprヸ; for any other object the as-casts give null and the first member
			/// access throws NullReferenceException. Of the four methods here, only this one calls
			/// method_102, passing 2L.
			/// </summary>
			private static void ApplyBorderedHeaderStyle(WelriTec.Interface.IStyle istyle_0)
			{
				(istyle_0 as Style).UnhideWhenUsed = true;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_102(2L);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 128, 128, 128);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
				// The sprロ returned for the BuiltinStyleIds key is kept in a local, and every line
				// up to the HeaderRow lookup goes through that local instead of calling method_61
				// again.
				sprロ wholeTable = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				// Bold is written first and smethod_63 then reads it back as its third argument;
				// swapping the two lines would hand smethod_63 the value Bold held before this
				// method ran. The 60 here goes with Bold and the 250 below with BoldBidi, and the
				// same pairs recur for every bold setting in this file.
				wholeTable.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				// method_70 gets opaque white here; const_1 and const_3 below pass Color.Empty
				// instead, and the top-and-bottom preset passes navy (0,0,128).
				wholeTable.CharacterFormat.method_70(Color.FromArgb(255, 255, 255, 255));
				// The WholeTable bottom line is black and 0.75 wide, thinner than the 1.5 gray
				// bottom line set on the style itself above.
				wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				wholeTable.method_53().method_81().Bottom.Space = 0f;
				wholeTable.method_53().method_81().Bottom.LineWidth = 0.75f;
				// Both diagonals are written outright as BorderType None with black color and zero
				// space and width. Every sprロ entry in this file repeats these eight assignments,
				// so a change to the pattern has to be made in each block.
				wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// method_76 gets opaque green (0,128,0), method_78 gets teal (0,128,128) and
				// method_80 gets Texture75Percent; the three are set together on the method_53
				// result, as they are for const_1 below.
				wholeTable.method_53().method_76(Color.FromArgb(255, 0, 128, 0));
				wholeTable.method_53().method_78(Color.FromArgb(255, 0, 128, 128));
				wholeTable.method_53().method_80(TextureStyle.Texture75Percent);
				sprロ headerRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
				headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
				headerRow.method_53().method_81().Top.Color = Color.FromArgb(255, 0, 0, 0);
				headerRow.method_53().method_81().Top.Space = 0f;
				headerRow.method_53().method_81().Top.LineWidth = 0.75f;
				headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.method_53().method_81().DiagonalDown.Color = Color.Black;
				headerRow.method_53().method_81().DiagonalDown.Space = 0f;
				headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
				headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.method_53().method_81().DiagonalUp.Color = Color.Black;
				headerRow.method_53().method_81().DiagonalUp.Space = 0f;
				headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// const_1 is passed to method_61 as it stands. It receives Color.Empty through
				// method_70, the cleared diagonals, and then opaque white and pure green (0,255,0)
				// with Texture20Percent.
				sprロ conditionalStyle1 = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.const_1);
				conditionalStyle1.CharacterFormat.method_70(Color.Empty);
				conditionalStyle1.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				conditionalStyle1.method_53().method_81().DiagonalDown.Color = Color.Black;
				conditionalStyle1.method_53().method_81().DiagonalDown.Space = 0f;
				conditionalStyle1.method_53().method_81().DiagonalDown.LineWidth = 0f;
				conditionalStyle1.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				conditionalStyle1.method_53().method_81().DiagonalUp.Color = Color.Black;
				conditionalStyle1.method_53().method_81().DiagonalUp.Space = 0f;
				conditionalStyle1.method_53().method_81().DiagonalUp.LineWidth = 0f;
				conditionalStyle1.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
				conditionalStyle1.method_53().method_78(Color.FromArgb(255, 0, 255, 0));
				conditionalStyle1.method_53().method_80(TextureStyle.Texture20Percent);
				// const_3 repeats the const_1 setup without the method_76, method_78 and method_80
				// calls, so only Color.Empty and the cleared diagonals are written to it.
				sprロ conditionalStyle3 = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.const_3);
				conditionalStyle3.CharacterFormat.method_70(Color.Empty);
				conditionalStyle3.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				conditionalStyle3.method_53().method_81().DiagonalDown.Color = Color.Black;
				conditionalStyle3.method_53().method_81().DiagonalDown.Space = 0f;
				conditionalStyle3.method_53().method_81().DiagonalDown.LineWidth = 0f;
				conditionalStyle3.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				conditionalStyle3.method_53().method_81().DiagonalUp.Color = Color.Black;
				conditionalStyle3.method_53().method_81().DiagonalUp.Space = 0f;
				conditionalStyle3.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// LastColumn is bold in both the Bold and BoldBidi properties, each followed by
				// its smethod_63 call. Unlike WholeTable, it passes no color to method_70.
				sprロ lastColumn = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.LastColumn);
				lastColumn.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.smethod_63(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
				lastColumn.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.smethod_63(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
				lastColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastColumn.method_53().method_81().DiagonalDown.Space = 0f;
				lastColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastColumn.method_53().method_81().DiagonalUp.Space = 0f;
				lastColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
			}

			private static void ApplyTopAndBottomBorderStyle(WelriTec.Interface.IStyle istyle_0)
			{
				(istyle_0 as Style).UnhideWhenUsed = true;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				sprロ wholeTable = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold = true;
				// As in the first preset, each flag is written before the smethod_63 call that
				// reads it back, with 60 for Bold and 250 for BoldBidi.
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				wholeTable.CharacterFormat.method_70(Color.FromArgb(255, 0, 0, 128));
				wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				wholeTable.method_53().method_81().Bottom.Space = 0f;
				wholeTable.method_53().method_81().Bottom.LineWidth = 1.5f;
				wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
				sprロ headerRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
				headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
				headerRow.method_53().method_81().Top.Color = Color.FromArgb(255, 0, 0, 0);
				headerRow.method_53().method_81().Top.Space = 0f;
				headerRow.method_53().method_81().Top.LineWidth = 1.5f;
				headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.method_53().method_81().DiagonalDown.Color = Color.Black;
				headerRow.method_53().method_81().DiagonalDown.Space = 0f;
				headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
				headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.method_53().method_81().DiagonalUp.Color = Color.Black;
				headerRow.method_53().method_81().DiagonalUp.Space = 0f;
				headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// LastColumn is italic rather than bold. Italic pairs with 70 and ItalicBidi with
				// 260 in the smethod_63 calls, and each value is written before the call that
				// reads it.
				sprロ lastColumn = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.LastColumn);
				lastColumn.CharacterFormat.Italic = true;
				Style.BuiltinStyleLoader.smethod_63(lastColumn.CharacterFormat, 70, lastColumn.CharacterFormat.Italic);
				lastColumn.CharacterFormat.ItalicBidi = true;
				Style.BuiltinStyleLoader.smethod_63(lastColumn.CharacterFormat, 260, lastColumn.CharacterFormat.ItalicBidi);
				// The navy passed here matches the WholeTable color above, so both entries share
				// one text color through method_70.
				lastColumn.CharacterFormat.method_70(Color.FromArgb(255, 0, 0, 128));
				lastColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastColumn.method_53().method_81().DiagonalDown.Space = 0f;
				lastColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastColumn.method_53().method_81().DiagonalUp.Space = 0f;
				lastColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// Extends the top-and-bottom preset with single black Left and Right lines, so all
			/// four outer edges are 1.5 wide while Horizontal stays 0.75. The values sent through
			/// __nc1417bd12785c833a8368555 are again transparent white with TextureNone. Afterwards
			/// only the WholeTable key is passed to method_61, and no header or column entry is
			/// configured.
			/// </summary>
			private static void ApplyOutsideBorderStyle(WelriTec.Interface.IStyle istyle_0)
			{
				(istyle_0 as Style).UnhideWhenUsed = true;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1.5f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1.5f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				sprロ wholeTable = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				wholeTable.CharacterFormat.method_70(Color.FromArgb(255, 255, 255, 255));
				wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				wholeTable.method_53().method_81().Bottom.Space = 0f;
				wholeTable.method_53().method_81().Bottom.LineWidth = 1.5f;
				wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// This opaque white and gray pair goes with TextureSolid, while the style-level
				// calls above used alpha 0 white with TextureNone. The two sets go to different
				// objects: method_53 of this sprロ and __nc1417bd12785c833a8368555 of the style.
				wholeTable.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
				wholeTable.method_53().method_78(Color.FromArgb(255, 128, 128, 128));
				wholeTable.method_53().method_80(TextureStyle.TextureSolid);
			}

			/// <summary>
			/// Draws the same outline as ApplyOutsideBorderStyle, except that every table-wide line
			/// (Top, Bottom, Left, Right and Horizontal) is 0.75 wide. It then configures
			/// WholeTable and FirstColumn. It is the only method here that touches FirstColumn and
			/// the only one whose WholeTable entry passes no color to method_70.
			/// </summary>
			private static void ApplyThinOutsideBorderStyle(WelriTec.Interface.IStyle istyle_0)
			{
				(istyle_0 as Style).UnhideWhenUsed = true;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 0.75f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 0.75f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 0.75f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 0.75f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75f;
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = Color.FromArgb(255, 0, 0, 0);
				(istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
				(istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				sprロ wholeTable = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				wholeTable.method_53().method_81().Bottom.Space = 0f;
				wholeTable.method_53().method_81().Bottom.LineWidth = 1.5f;
				wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// FirstColumn takes the same bold pair as WholeTable, with smethod_63 called after
				// each assignment using 60 and 250, and only the cleared diagonals for borders.
				sprロ firstColumn = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
				firstColumn.CharacterFormat.Bold = true;
				Style.BuiltinStyleLoader.smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
				firstColumn.CharacterFormat.BoldBidi = true;
				Style.BuiltinStyleLoader.smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
				firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				firstColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
				firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
				firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
				firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				firstColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
				firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
				firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
			}
		}
	}
}
