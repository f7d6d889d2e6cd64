/*
 * Fills in default table-style formatting through four private static methods, each taking an
 * IStyle and writing fixed values into it. Each method follows the same order. It sets
 * UnhideWhenUsed, writes table-level values through __n542f5297b1ec01093eed4c35 (a zero to
 * method_96, four values on method_92, borders on method_91), and writes two colours and a texture
 * through __nc1417bd12785c833a8368555. It then fetches regions with method_61, keyed by
 * BuiltinStyleIds, and sets their character flags and cell borders. No state is shared between the
 * methods; each writes only into the style it receives, and they differ in border kinds and
 * widths, which regions they fetch and which flags they turn on.
 */
using System;
using System.Drawing;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Documents.XML;
namespace WelriTec.Documents
{
	public abstract partial class Style : DocumentSerializable, WelriTec.Interface.IStyle
	{
		#region Nested Types
		/// <summary>
		/// Contains static methods loading default Word documents styles
		/// </summary>
		public partial class BuiltinStyleLoader 
		{
			#region Methods
			/// <summary>
			/// Double-edged variant. The style must be both a Style and an sprヸ: if it is not a
			/// Style, the first as-cast yields null and the first statement throws
			/// NullReferenceException. If it is a Style but not an sprヸ, the throw comes on the
			/// second statement, after UnhideWhenUsed is already set, leaving the style partly
			/// written. Top, Bottom, Left and Right become BorderStyle.Double at 0.75 while
			/// Horizontal and Vertical stay Single at 0.75, all opaque black with zero space. The
			/// two colours sent to method_76 and method_78 have alpha 0, so though their RGB is
			/// white they are fully transparent.
			/// </summary>
			private static void ApplyDoubleRuleHeadingStyles(WelriTec.Interface.IStyle style)
			{
				(style as Style).UnhideWhenUsed=true;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType=BorderStyle.Double;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType=BorderStyle.Double;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType=BorderStyle.Double;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType=BorderStyle.Double;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space=0f;
				(style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				// Only the WholeTable region is fetched in this method; no other BuiltinStyleIds
				// region is written here.
				sprロ wholeTable=(style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				// AllCaps is set without a following smethod_63 call, unlike every Bold and Italic
				// flag in the other three methods, each of which is followed by one.
				wholeTable.CharacterFormat.AllCaps=true;
				// Color.Empty is the System.Drawing value for no colour, which differs from every
				// FromArgb colour, transparent ones included, so method_70 receives an unset
				// colour rather than black or white.
				wholeTable.CharacterFormat.method_70(Color.Empty);
				// Both diagonals are switched off with BorderType None, and their colour, space
				// and width are still written as black, zero and zero. The same four-field reset
				// of DiagonalDown and DiagonalUp is applied to every region fetched by any of the
				// four methods.
				wholeTable.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color=Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space=0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth=0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color=Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space=0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth=0f;
			}
			/// <summary>
			/// Single-edged variant with italic rows. The table-level block matches
			/// ApplyDoubleRuleHeadingStyles except that all six borders, outer edges included, are
			/// BorderStyle.Single at 0.75. No WholeTable region is fetched; only HeaderRow and
			/// LastRow are changed, and only in italics and diagonals.
			/// </summary>
			private static void ApplyItalicStyles(WelriTec.Interface.IStyle style)
			{
				(style as Style).UnhideWhenUsed=true;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space=0f;
				(style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				// The header region gets both the normal and the Bidi italic flag.
				sprロ headerRow=(style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
				headerRow.CharacterFormat.Italic=true;
				// smethod_63 is passed the flag as read back after the assignment above, so it
				// receives true. The assignment must stay first; reading the property before it
				// would pass whatever value the region held before. The number pairs with the
				// flag: 70 goes with Italic and 260 with ItalicBidi, as 60 goes with Bold and 250
				// with BoldBidi in the bold methods.
				smethod_63(headerRow.CharacterFormat,70,headerRow.CharacterFormat.Italic);
				headerRow.CharacterFormat.ItalicBidi=true;
				smethod_63(headerRow.CharacterFormat,260,headerRow.CharacterFormat.ItalicBidi);
				// Same diagonal reset as on the whole-table region of the double-edged variant.
				headerRow.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				headerRow.method_53().method_81().DiagonalDown.Color=Color.Black;
				headerRow.method_53().method_81().DiagonalDown.Space=0f;
				headerRow.method_53().method_81().DiagonalDown.LineWidth=0f;
				headerRow.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				headerRow.method_53().method_81().DiagonalUp.Color=Color.Black;
				headerRow.method_53().method_81().DiagonalUp.Space=0f;
				headerRow.method_53().method_81().DiagonalUp.LineWidth=0f;
				// LastRow receives exactly the settings HeaderRow does, so a change meant for both
				// rows has to be made in both blocks.
				sprロ lastRow=(style as sprヸ).method_61(BuiltinStyleIds.LastRow);
				lastRow.CharacterFormat.Italic=true;
				smethod_63(lastRow.CharacterFormat,70,lastRow.CharacterFormat.Italic);
				lastRow.CharacterFormat.ItalicBidi=true;
				smethod_63(lastRow.CharacterFormat,260,lastRow.CharacterFormat.ItalicBidi);
				lastRow.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				lastRow.method_53().method_81().DiagonalDown.Color=Color.Black;
				lastRow.method_53().method_81().DiagonalDown.Space=0f;
				lastRow.method_53().method_81().DiagonalDown.LineWidth=0f;
				lastRow.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				lastRow.method_53().method_81().DiagonalUp.Color=Color.Black;
				lastRow.method_53().method_81().DiagonalUp.Space=0f;
				lastRow.method_53().method_81().DiagonalUp.LineWidth=0f;
			}
			/// <summary>
			/// Variant that writes no Top, Bottom, Left or Right border at table level. Only
			/// Horizontal and Vertical are set, Single at 0.75 and opaque black. The method_96
			/// value, the four method_92 values, the transparent colours and TextureNone match the
			/// other methods. Four regions are fetched here, more than in any other method, and all
			/// four are made bold.
			/// </summary>
			private static void ApplyBoldHorizontalRuleStyles(WelriTec.Interface.IStyle style)
			{
				(style as Style).UnhideWhenUsed=true;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space=0f;
				(style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				// Unlike the other three methods, WholeTable here gets Bold and BoldBidi turned
				// on, so the header, first-column and last-row regions below repeat flags already
				// set on the whole table.
				sprロ wholeTable=(style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				wholeTable.CharacterFormat.Bold=true;
				// Key 60 pairs with Bold and 250 with BoldBidi, each call receiving the value just
				// assigned, which is true.
				smethod_63(wholeTable.CharacterFormat,60,wholeTable.CharacterFormat.Bold);
				wholeTable.CharacterFormat.BoldBidi=true;
				smethod_63(wholeTable.CharacterFormat,250,wholeTable.CharacterFormat.BoldBidi);
				wholeTable.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color=Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space=0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth=0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color=Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space=0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth=0f;
				// HeaderRow is the only region in this method given a border edge besides the
				// diagonals.
				sprロ headerRow=(style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
				headerRow.CharacterFormat.Bold=true;
				smethod_63(headerRow.CharacterFormat,60,headerRow.CharacterFormat.Bold);
				headerRow.CharacterFormat.BoldBidi=true;
				smethod_63(headerRow.CharacterFormat,250,headerRow.CharacterFormat.BoldBidi);
				// Top edge of the header region: Single, opaque black, zero space, width 0.75, the
				// same kind and width as the table-level Horizontal border. No other edge of this
				// region is written here.
				headerRow.method_53().method_81().Top.BorderType=BorderStyle.Single;
				headerRow.method_53().method_81().Top.Color=Color.FromArgb(255,0,0,0);
				headerRow.method_53().method_81().Top.Space=0f;
				headerRow.method_53().method_81().Top.LineWidth=0.75f;
				headerRow.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				headerRow.method_53().method_81().DiagonalDown.Color=Color.Black;
				headerRow.method_53().method_81().DiagonalDown.Space=0f;
				headerRow.method_53().method_81().DiagonalDown.LineWidth=0f;
				headerRow.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				headerRow.method_53().method_81().DiagonalUp.Color=Color.Black;
				headerRow.method_53().method_81().DiagonalUp.Space=0f;
				headerRow.method_53().method_81().DiagonalUp.LineWidth=0f;
				// FirstColumn is fetched only in this method; it gets bold and the diagonal reset
				// but no edges.
				sprロ firstColumn=(style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
				firstColumn.CharacterFormat.Bold=true;
				smethod_63(firstColumn.CharacterFormat,60,firstColumn.CharacterFormat.Bold);
				firstColumn.CharacterFormat.BoldBidi=true;
				smethod_63(firstColumn.CharacterFormat,250,firstColumn.CharacterFormat.BoldBidi);
				firstColumn.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				firstColumn.method_53().method_81().DiagonalDown.Color=Color.Black;
				firstColumn.method_53().method_81().DiagonalDown.Space=0f;
				firstColumn.method_53().method_81().DiagonalDown.LineWidth=0f;
				firstColumn.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				firstColumn.method_53().method_81().DiagonalUp.Color=Color.Black;
				firstColumn.method_53().method_81().DiagonalUp.Space=0f;
				firstColumn.method_53().method_81().DiagonalUp.LineWidth=0f;
				// LastRow matches FirstColumn's settings; unlike HeaderRow it gets no Top edge.
				sprロ lastRow=(style as sprヸ).method_61(BuiltinStyleIds.LastRow);
				lastRow.CharacterFormat.Bold=true;
				smethod_63(lastRow.CharacterFormat,60,lastRow.CharacterFormat.Bold);
				lastRow.CharacterFormat.BoldBidi=true;
				smethod_63(lastRow.CharacterFormat,250,lastRow.CharacterFormat.BoldBidi);
				lastRow.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				lastRow.method_53().method_81().DiagonalDown.Color=Color.Black;
				lastRow.method_53().method_81().DiagonalDown.Space=0f;
				lastRow.method_53().method_81().DiagonalDown.LineWidth=0f;
				lastRow.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				lastRow.method_53().method_81().DiagonalUp.Color=Color.Black;
				lastRow.method_53().method_81().DiagonalUp.Space=0f;
				lastRow.method_53().method_81().DiagonalUp.LineWidth=0f;
			}
			/// <summary>
			/// Variant with heavier side edges: Top and Bottom are Single at 0.75, Left and Right
			/// Single at 1.5, twice that width, and Vertical Single at 0.75. Horizontal is never
			/// written here, while the double-edged and italic variants set it.
			/// </summary>
			private static void ApplyBoldTableStyles(WelriTec.Interface.IStyle style)
			{
				(style as Style).UnhideWhenUsed=true;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right=5.4f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth=1.5f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth=1.5f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space=0f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType=BorderStyle.Single;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth=0.75f;
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color=Color.FromArgb(255,0,0,0);
				(style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space=0f;
				(style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0,255,255,255));
				(style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
				// WholeTable here carries no character flags but receives a bottom edge and its
				// own colours and texture, which no region in the other methods gets.
				sprロ wholeTable=(style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
				// Bottom edge of the whole-table region: Single, opaque black, zero space, width
				// 0.75.
				wholeTable.method_53().method_81().Bottom.BorderType=BorderStyle.Single;
				wholeTable.method_53().method_81().Bottom.Color=Color.FromArgb(255,0,0,0);
				wholeTable.method_53().method_81().Bottom.Space=0f;
				wholeTable.method_53().method_81().Bottom.LineWidth=0.75f;
				wholeTable.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalDown.Color=Color.Black;
				wholeTable.method_53().method_81().DiagonalDown.Space=0f;
				wholeTable.method_53().method_81().DiagonalDown.LineWidth=0f;
				wholeTable.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				wholeTable.method_53().method_81().DiagonalUp.Color=Color.Black;
				wholeTable.method_53().method_81().DiagonalUp.Space=0f;
				wholeTable.method_53().method_81().DiagonalUp.LineWidth=0f;
				// Unlike the table-level calls, whose colours have alpha 0, this region's
				// method_76 gets opaque white (255,255,255,255). method_78 gets opaque yellow
				// (255,255,255,0, meaning full red, full green, no blue). method_80 gets
				// Texture30Percent in place of TextureNone.
				wholeTable.method_53().method_76(Color.FromArgb(255,255,255,255));
				wholeTable.method_53().method_78(Color.FromArgb(255,255,255,0));
				wholeTable.method_53().method_80(TextureStyle.Texture30Percent);
				// HeaderRow and LastRow below each get the Bold and BoldBidi pair with keys 60 and
				// 250 plus the diagonal reset, and no edges of their own.
				sprロ headerRow=(style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
				headerRow.CharacterFormat.Bold=true;
				smethod_63(headerRow.CharacterFormat,60,headerRow.CharacterFormat.Bold);
				headerRow.CharacterFormat.BoldBidi=true;
				smethod_63(headerRow.CharacterFormat,250,headerRow.CharacterFormat.BoldBidi);
				headerRow.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				headerRow.method_53().method_81().DiagonalDown.Color=Color.Black;
				headerRow.method_53().method_81().DiagonalDown.Space=0f;
				headerRow.method_53().method_81().DiagonalDown.LineWidth=0f;
				headerRow.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				headerRow.method_53().method_81().DiagonalUp.Color=Color.Black;
				headerRow.method_53().method_81().DiagonalUp.Space=0f;
				headerRow.method_53().method_81().DiagonalUp.LineWidth=0f;
				sprロ lastRow=(style as sprヸ).method_61(BuiltinStyleIds.LastRow);
				lastRow.CharacterFormat.Bold=true;
				smethod_63(lastRow.CharacterFormat,60,lastRow.CharacterFormat.Bold);
				lastRow.CharacterFormat.BoldBidi=true;
				smethod_63(lastRow.CharacterFormat,250,lastRow.CharacterFormat.BoldBidi);
				lastRow.method_53().method_81().DiagonalDown.BorderType=BorderStyle.None;
				lastRow.method_53().method_81().DiagonalDown.Color=Color.Black;
				lastRow.method_53().method_81().DiagonalDown.Space=0f;
				lastRow.method_53().method_81().DiagonalDown.LineWidth=0f;
				// The DiagonalUp reset is the last write; nothing is returned, so every result
				// lives in the style object that was passed in.
				lastRow.method_53().method_81().DiagonalUp.BorderType=BorderStyle.None;
				lastRow.method_53().method_81().DiagonalUp.Color=Color.Black;
				lastRow.method_53().method_81().DiagonalUp.Space=0f;
				lastRow.method_53().method_81().DiagonalUp.LineWidth=0f;
			}
			#endregion
		}
		#endregion
	}
}
