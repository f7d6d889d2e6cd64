/*
 * Four private static builders inside BuiltinStyleLoader each write a fixed set of formatting
 * values onto a style passed as IStyle. Each one casts the same argument to Style to set
 * UnhideWhenUsed, and to sprヸ to reach its formatting objects. The argument must therefore be both
 * types: a wrong type throws InvalidCastException, and null fails with NullReferenceException on
 * the first line. Every builder first writes style-level values through
 * __n542f5297b1ec01093eed4c35, and three of them also make three calls on
 * __nc1417bd12785c833a8368555. Each then asks method_61 for one sprロ per BuiltinStyleIds region
 * and writes that region's values. The builders share no state; each region entry is fetched once
 * into a local and reused for all its writes.
 */
using WelriTec.Collections;
using WelriTec.Documents.XML;
using WelriTec.Interface;
using System;
using System.Drawing;

namespace WelriTec.Documents
{
	public abstract partial class Style : DocumentSerializable, IStyle, ICloneable
	{
		public partial class BuiltinStyleLoader
		{
			/// <summary>
			/// Writes the style-level method_91 lines on all six edges, Top, Bottom, Left, Right,
			/// Horizontal and Vertical, each as Single, 0.75 wide, opaque black, with zero space,
			/// so the inner lines match the outline. method_96 gets 0, and method_92 gets 0 for Top
			/// and Bottom and 5.4 for Left and Right. The three __nc1417bd12785c833a8368555 calls
			/// pass white RGB with alpha 0, which is fully transparent, plus TextureNone. After
			/// that, WholeTable is the only region written.
			/// </summary>
			private static void ApplyGridBorders(IStyle style)
			{
				((Style)style).UnhideWhenUsed = true;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_96(0f);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 0.75f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 0.75f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 0.75f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 0.75f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth = 0.75f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space = 0f;
				((sprヸ)style).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
				((sprヸ)style).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
				((sprヸ)style).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				// The sprロ that method_61 returns for WholeTable is held in a local, so every
				// write below targets that one object.
				sprロ wholeTable = ((sprヸ)style).method_61(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold = true;
				// Order matters here: Bold is set first, and smethod_63 then reads it back as its
				// third argument alongside 60. Moving this call above the setter would pass the
				// earlier Bold value instead.
				smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				// This is the same pairing for BoldBidi, with 250. Each setter must stay ahead of
				// its own smethod_63 call.
				smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				// method_70 gets Color.Empty. In System.Drawing that value has IsEmpty true and
				// does not compare equal to the alpha-0 colors used at style level, so the two are
				// not interchangeable.
				wholeTable.CharacterFormat.method_70(Color.Empty);
				// Both diagonals of the region are written with BorderType None, Color.Black, and
				// zero space and width. The same eight writes recur for every region in this file,
				// so any change to these values must be repeated in each block.
				wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// Region shading uses opaque values here: method_76 gets white (255, 255, 255,
				// 255), method_78 gets black, and method_80 gets TextureSolid. This contrasts with
				// the alpha-0 colors and TextureNone given at style level.
				wholeTable.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
				// Color.FromArgb(255, 0, 0, 0) has the same ARGB as Color.Black, but
				// System.Drawing equality also compares the known-color state, so == between the
				// two is false. Swapping one for the other can change comparison results.
				wholeTable.method_53().method_78(Color.FromArgb(255, 0, 0, 0));
				wholeTable.method_53().method_80(TextureStyle.TextureSolid);
			}

			/// <summary>
			/// Writes only the Top and Bottom style-level method_91 lines: Single, 1.5 wide, opaque
			/// green (0, 128, 0), with zero space. Left, Right, Horizontal and Vertical are not
			/// touched. The method_96 and method_92 values and the transparent
			/// __nc1417bd12785c833a8368555 calls match ApplyGridBorders. Two regions follow,
			/// WholeTable and HeaderRow, and neither changes its character format.
			/// </summary>
			private static void ApplyGreenTopBottomBorders(IStyle style)
			{
				((Style)style).UnhideWhenUsed = true;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_96(0f);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 128, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 128, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
				((sprヸ)style).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
				((sprヸ)style).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
				((sprヸ)style).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				sprロ wholeTable = ((sprヸ)style).method_61(BuiltinStyleIds.WholeTable);
				// WholeTable's Bottom uses the same green as the style-level lines but is 0.75
				// wide, half the 1.5 used at style level.
				wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
				wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 128, 0);
				wholeTable.method_53().method_81().Bottom.Space = 0f;
				wholeTable.method_53().method_81().Bottom.LineWidth = 0.75f;
				wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// HeaderRow is fetched separately from WholeTable and given its own green Top,
				// also 0.75 wide. Each region entry carries only the edges written to it here.
				sprロ headerRow = ((sprヸ)style).method_61(BuiltinStyleIds.HeaderRow);
				headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
				headerRow.method_53().method_81().Top.Color = Color.FromArgb(255, 0, 128, 0);
				headerRow.method_53().method_81().Top.Space = 0f;
				headerRow.method_53().method_81().Top.LineWidth = 0.75f;
				// This is the same diagonal reset as every other region in the file.
				headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				headerRow.method_53().method_81().DiagonalDown.Color = Color.Black;
				headerRow.method_53().method_81().DiagonalDown.Space = 0f;
				headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
				headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				headerRow.method_53().method_81().DiagonalUp.Color = Color.Black;
				headerRow.method_53().method_81().DiagonalUp.Space = 0f;
				headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
			}

			/// <summary>
			/// At style level this builder sets only method_96 and the four method_92 values. It
			/// writes no method_91 borders and makes no __nc1417bd12785c833a8368555 calls, so those
			/// keep whatever the style already held. Its work is in six regions: WholeTable,
			/// HeaderRow, FirstColumn, LastRow, FirstRow and LastColumn. Each region is first made
			/// bold through the same Bold, BoldBidi and smethod_63 sequence, then gets its border
			/// writes.
			/// </summary>
			private static void ApplyBoldSideBorders(IStyle style)
			{
				((Style)style).UnhideWhenUsed = true;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_96(0f);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				// WholeTable is fetched right after the method_92 values. As in the other
				// builders, each setter stays before the smethod_63 call that reads it back.
				sprロ wholeTable = ((sprヸ)style).method_61(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold = true;
				smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				// WholeTable's Bottom is Single, opaque black and 1.5 wide. That is twice the 0.75
				// used by HeaderRow's Top and LastRow's Left below.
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
				// HeaderRow receives the same bold sequence as WholeTable, even though
				// WholeTable's entry is already bold.
				sprロ headerRow = ((sprヸ)style).method_61(BuiltinStyleIds.HeaderRow);
				headerRow.CharacterFormat.Bold = true;
				smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
				headerRow.CharacterFormat.BoldBidi = true;
				smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
				// HeaderRow is the only region in this method that gets method_70, with
				// Color.Empty. The other five regions leave it unwritten.
				headerRow.CharacterFormat.method_70(Color.Empty);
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
				// FirstColumn follows the same pattern: the bold sequence, then one edge, then the
				// diagonal reset.
				sprロ firstColumn = ((sprヸ)style).method_61(BuiltinStyleIds.FirstColumn);
				firstColumn.CharacterFormat.Bold = true;
				smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
				firstColumn.CharacterFormat.BoldBidi = true;
				smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
				// FirstColumn's Right is the second 1.5-wide black line in this method, after
				// WholeTable's Bottom.
				firstColumn.method_53().method_81().Right.BorderType = BorderStyle.Single;
				firstColumn.method_53().method_81().Right.Color = Color.FromArgb(255, 0, 0, 0);
				firstColumn.method_53().method_81().Right.Space = 0f;
				firstColumn.method_53().method_81().Right.LineWidth = 1.5f;
				firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				firstColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
				firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
				firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
				firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				firstColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
				firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
				firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
				sprロ lastRow = ((sprヸ)style).method_61(BuiltinStyleIds.LastRow);
				lastRow.CharacterFormat.Bold = true;
				smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
				lastRow.CharacterFormat.BoldBidi = true;
				smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
				// LastRow writes its Left edge as Single, opaque black, 0.75 wide, with zero
				// space.
				lastRow.method_53().method_81().Left.BorderType = BorderStyle.Single;
				lastRow.method_53().method_81().Left.Color = Color.FromArgb(255, 0, 0, 0);
				lastRow.method_53().method_81().Left.Space = 0f;
				lastRow.method_53().method_81().Left.LineWidth = 0.75f;
				lastRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				lastRow.method_53().method_81().DiagonalDown.Color = Color.Black;
				lastRow.method_53().method_81().DiagonalDown.Space = 0f;
				lastRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
				lastRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				lastRow.method_53().method_81().DiagonalUp.Color = Color.Black;
				lastRow.method_53().method_81().DiagonalUp.Space = 0f;
				lastRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
				sprロ firstRow = ((sprヸ)style).method_61(BuiltinStyleIds.FirstRow);
				firstRow.CharacterFormat.Bold = true;
				smethod_63(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
				firstRow.CharacterFormat.BoldBidi = true;
				smethod_63(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
				// FirstRow's Left is written with BorderType None, Color.Black, and zero width and
				// space, the same values as the diagonal resets. This gives the edge explicit
				// no-line values rather than leaving it unwritten.
				firstRow.method_53().method_81().Left.BorderType = BorderStyle.None;
				firstRow.method_53().method_81().Left.Color = Color.Black;
				firstRow.method_53().method_81().Left.Space = 0f;
				firstRow.method_53().method_81().Left.LineWidth = 0f;
				firstRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				firstRow.method_53().method_81().DiagonalDown.Color = Color.Black;
				firstRow.method_53().method_81().DiagonalDown.Space = 0f;
				firstRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
				firstRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				firstRow.method_53().method_81().DiagonalUp.Color = Color.Black;
				firstRow.method_53().method_81().DiagonalUp.Space = 0f;
				firstRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
				sprロ lastColumn = ((sprヸ)style).method_61(BuiltinStyleIds.LastColumn);
				lastColumn.CharacterFormat.Bold = true;
				smethod_63(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
				lastColumn.CharacterFormat.BoldBidi = true;
				smethod_63(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
				// LastColumn's Top is written with the same explicit no-line values as FirstRow's
				// Left.
				lastColumn.method_53().method_81().Top.BorderType = BorderStyle.None;
				lastColumn.method_53().method_81().Top.Color = Color.Black;
				lastColumn.method_53().method_81().Top.Space = 0f;
				lastColumn.method_53().method_81().Top.LineWidth = 0f;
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
			/// Writes a thick black outline: the style-level method_91 Top, Bottom, Left and Right
			/// are Single, 1.5 wide, opaque black, with zero space. Horizontal and Vertical are not
			/// written, unlike ApplyGridBorders, which also sets those two at 0.75. The remaining
			/// style-level writes match ApplyGridBorders, and WholeTable is the only region.
			/// </summary>
			private static void ApplyBlackOutlineBorders(IStyle style)
			{
				((Style)style).UnhideWhenUsed = true;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_96(0f);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1.5f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1.5f;
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 0, 0);
				((sprヸ)style).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
				((sprヸ)style).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
				((sprヸ)style).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
				((sprヸ)style).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				sprロ wholeTable = ((sprヸ)style).method_61(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold = true;
				smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi = true;
				smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
				// Here method_70 gets opaque white (255, 255, 255, 255) instead of the Color.Empty
				// used by ApplyGridBorders. Otherwise the WholeTable writes equal that method's,
				// including the bold sequence and the diagonal reset.
				wholeTable.CharacterFormat.method_70(Color.FromArgb(255, 255, 255, 255));
				wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
				// The shading calls match ApplyGridBorders exactly: opaque white to method_76,
				// opaque black to method_78, and TextureSolid to method_80.
				wholeTable.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
				wholeTable.method_53().method_78(Color.FromArgb(255, 0, 0, 0));
				wholeTable.method_53().method_80(TextureStyle.TextureSolid);
			}
		}
	}
}
