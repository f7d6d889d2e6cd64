/*
 * Builds built-in table style definitions. Each method takes a style that must be an sprヸ and
 * writes a base layout onto it: paragraph spacing, cell padding, six single borders in borderColor
 * and background shading. It then fetches region entries through method_61 with BuiltinStyleIds
 * keys and adjusts their bold flags, borders and shading. ApplyHeadingStyles and ApplyTableStyles
 * write nearly the same base block; ApplyTableStyles also passes Color.Black to method_70 first.
 * They differ mainly in the region entries and in which caller-supplied colours go where. In each
 * method the base block runs first, and each region is written in full before the next is fetched.
 */
using WelriTec.Documents.XML;
using WelriTec.Interface;
using System;
using System.Drawing;

namespace WelriTec.Documents;

/// <summary>
/// Represents the style.
/// </summary>
public abstract partial class Style : DocumentSerializable, IStyle
{
	public partial class BuiltinStyleLoader
	{
		/// <summary>
		/// The style is cast with as, so a style that is not an sprヸ yields null and the first line
		/// throws NullReferenceException. The base block sets after-spacing 0 and line spacing 12
		/// with the Multiple rule. It sets padding of 0 on top and bottom and 5.4 on left and
		/// right. It gives all six edges (Top, Bottom, Left, Right, Horizontal, Vertical)
		/// BorderStyle.Single, width 1, borderColor and space 0. It then passes backgroundColor to
		/// method_76, Color.FromArgb(0, 255, 255, 255) to method_78 and TextureNone to method_80.
		/// </summary>
		private static void ApplyHeadingStyles(IStyle style, Color borderColor, Color backgroundColor, Color bandColor)
		{
			(style as sprヸ).__nf2b2dfce10f0d756c40d288d().AfterSpacing = 0f;
			(style as sprヸ).__nf2b2dfce10f0d756c40d288d().LineSpacing = 12f;
			(style as sprヸ).__nf2b2dfce10f0d756c40d288d().LineSpacingRule = LineSpacingRule.Multiple;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_102(1L);
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_100(1L);
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space = 0f;
			(style as sprヸ).__nc1417bd12785c833a8368555().method_76(backgroundColor);
			(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
			(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
			// WholeTable only gets its two bold flags here; this method leaves its borders and
			// shading as method_61 returns them.
			sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
			wholeTable.CharacterFormat.Bold = true;
			// Each Bold assignment is followed by smethod_63 with the format, the fixed number 60
			// and the Bold value read back through the getter. The BoldBidi pair below uses 250
			// instead. Keep each assignment before its call, since the call reads the property
			// after it is set.
			smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
			wholeTable.CharacterFormat.BoldBidi = true;
			smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
			// HeaderRow is the only region here given a border: a Top edge of width 2.25 in
			// borderColor, thicker than the base width of 1. Its other edges are not written by
			// this method.
			sprロ headerRow = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
			headerRow.CharacterFormat.Bold = true;
			smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
			headerRow.CharacterFormat.BoldBidi = true;
			smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
			headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
			headerRow.method_53().method_81().Top.LineWidth = 2.25f;
			headerRow.method_53().method_81().Top.Color = borderColor;
			headerRow.method_53().method_81().Top.Space = 0f;
			// FirstColumn, like WholeTable and LastRow, only has its bold pair written, with the
			// same 60 and 250 keys.
			sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
			firstColumn.CharacterFormat.Bold = true;
			smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
			firstColumn.CharacterFormat.BoldBidi = true;
			smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
			sprロ lastRow = (style as sprヸ).method_61(BuiltinStyleIds.LastRow);
			lastRow.CharacterFormat.Bold = true;
			smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
			lastRow.CharacterFormat.BoldBidi = true;
			smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
			// const_2 and const_1 receive identical shading values: bandColor, white with alpha 0
			// (fully transparent), and TextureNone. With these inputs both keys end up with the
			// same three values.
			sprロ conditionTwo = (style as sprヸ).method_61(BuiltinStyleIds.const_2);
			conditionTwo.method_53().method_76(bandColor);
			conditionTwo.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			conditionTwo.method_53().method_80(TextureStyle.TextureNone);
			sprロ conditionOne = (style as sprヸ).method_61(BuiltinStyleIds.const_1);
			conditionOne.method_53().method_76(bandColor);
			conditionOne.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			conditionOne.method_53().method_80(TextureStyle.TextureNone);
		}

		/// <summary>
		/// Has the same as-cast precondition as ApplyHeadingStyles. It writes the same base block
		/// after first passing Color.Black to method_70 on the base CharacterFormat. It then writes
		/// seven region entries: WholeTable, HeaderRow, FirstColumn, LastRow, const_2, const_1 and
		/// const_10. backgroundColor stays on the base shading. wholeTableColor goes only to the
		/// WholeTable shading and lastRowColor only to the LastRow shading.
		/// </summary>
		private static void ApplyTableStyles(IStyle style, Color borderColor, Color backgroundColor, Color wholeTableColor, Color lastRowColor, Color bandColor)
		{
			(style as sprヸ).CharacterFormat.method_70(Color.Black);
			(style as sprヸ).__nf2b2dfce10f0d756c40d288d().AfterSpacing = 0f;
			(style as sprヸ).__nf2b2dfce10f0d756c40d288d().LineSpacing = 12f;
			(style as sprヸ).__nf2b2dfce10f0d756c40d288d().LineSpacingRule = LineSpacingRule.Multiple;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_102(1L);
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_100(1L);
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType = BorderStyle.Single;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth = 1f;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color = borderColor;
			(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space = 0f;
			(style as sprヸ).__nc1417bd12785c833a8368555().method_76(backgroundColor);
			(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
			(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
			// Unlike the heading variant, WholeTable here also gets Color.Black through method_70
			// and its own shading in wholeTableColor, in addition to the bold pair.
			sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
			wholeTable.CharacterFormat.Bold = true;
			smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
			wholeTable.CharacterFormat.BoldBidi = true;
			smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
			wholeTable.CharacterFormat.method_70(Color.Black);
			wholeTable.method_53().method_76(wholeTableColor);
			wholeTable.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			wholeTable.method_53().method_80(TextureStyle.TextureNone);
			// HeaderRow's Top edge uses a fixed opaque black, Color.FromArgb(255, 0, 0, 0), rather
			// than borderColor, at width 1.5. Every other edge of this region is set to Cleared.
			sprロ headerRow = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
			headerRow.CharacterFormat.Bold = true;
			smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
			headerRow.CharacterFormat.BoldBidi = true;
			smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
			headerRow.CharacterFormat.method_70(Color.Black);
			headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
			headerRow.method_53().method_81().Top.LineWidth = 1.5f;
			headerRow.method_53().method_81().Top.Color = Color.FromArgb(255, 0, 0, 0);
			headerRow.method_53().method_81().Top.Space = 0f;
			// Only BorderType is written on the cleared edges; their width, colour and space are
			// left as method_53().method_81() holds them.
			headerRow.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
			headerRow.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
			headerRow.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
			headerRow.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
			headerRow.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
			// Alpha 255 makes this an opaque white. The second colour on the next line keeps alpha
			// 0, so it stays transparent, the same value every region in both methods passes to
			// method_78.
			headerRow.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
			headerRow.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			headerRow.method_53().method_80(TextureStyle.TextureNone);
			// FirstColumn gets the same treatment as HeaderRow except for borders. It is bold and
			// black, all six edges are Cleared with no edge drawn, and its shading is the same
			// opaque white.
			sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
			firstColumn.CharacterFormat.Bold = true;
			smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
			firstColumn.CharacterFormat.BoldBidi = true;
			smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
			firstColumn.CharacterFormat.method_70(Color.Black);
			firstColumn.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
			firstColumn.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
			firstColumn.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
			firstColumn.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
			firstColumn.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
			firstColumn.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
			firstColumn.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
			firstColumn.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			firstColumn.method_53().method_80(TextureStyle.TextureNone);
			// LastRow is the only region set to Bold = false and BoldBidi = false. smethod_63 is
			// still called with keys 60 and 250, now passing false, so the false values are handed
			// on just as true ones are elsewhere.
			sprロ lastRow = (style as sprヸ).method_61(BuiltinStyleIds.LastRow);
			lastRow.CharacterFormat.Bold = false;
			smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
			lastRow.CharacterFormat.BoldBidi = false;
			smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
			lastRow.CharacterFormat.method_70(Color.Black);
			// All six LastRow edges are Cleared, as for FirstColumn; only the BorderType is
			// written.
			lastRow.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
			lastRow.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
			lastRow.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
			lastRow.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
			lastRow.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
			lastRow.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
			// This is the single use of lastRowColor. Swapping it with wholeTableColor at the call
			// site would swap the WholeTable and LastRow shading.
			lastRow.method_53().method_76(lastRowColor);
			lastRow.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			lastRow.method_53().method_80(TextureStyle.TextureNone);
			// const_2 gets only shading in bandColor; no bold flags, character colour or borders
			// are written for it.
			sprロ conditionTwo = (style as sprヸ).method_61(BuiltinStyleIds.const_2);
			conditionTwo.method_53().method_76(bandColor);
			conditionTwo.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			conditionTwo.method_53().method_80(TextureStyle.TextureNone);
			// const_1 gets Horizontal and Vertical edges of width 0.75 in borderColor, thinner
			// than the base width of 1 and the header's 1.5. It also gets the same bandColor
			// shading as const_2. Its Top, Bottom, Left and Right edges are not written.
			sprロ conditionOne = (style as sprヸ).method_61(BuiltinStyleIds.const_1);
			conditionOne.method_53().method_81().Horizontal.BorderType = BorderStyle.Single;
			conditionOne.method_53().method_81().Horizontal.LineWidth = 0.75f;
			conditionOne.method_53().method_81().Horizontal.Color = borderColor;
			conditionOne.method_53().method_81().Horizontal.Space = 0f;
			conditionOne.method_53().method_81().Vertical.BorderType = BorderStyle.Single;
			conditionOne.method_53().method_81().Vertical.LineWidth = 0.75f;
			conditionOne.method_53().method_81().Vertical.Color = borderColor;
			conditionOne.method_53().method_81().Vertical.Space = 0f;
			conditionOne.method_53().method_76(bandColor);
			conditionOne.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			conditionOne.method_53().method_80(TextureStyle.TextureNone);
			// const_10 is written only in this method and only receives shading: opaque white,
			// transparent white as the second colour, and TextureNone.
			sprロ conditionTen = (style as sprヸ).method_61(BuiltinStyleIds.const_10);
			conditionTen.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
			conditionTen.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
			conditionTen.method_53().method_80(TextureStyle.TextureNone);
		}
	}
}
