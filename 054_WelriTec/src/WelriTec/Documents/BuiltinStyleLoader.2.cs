/*
 * Writes fixed formatting values into three table styles. Each method takes an IStyle, writes
 * straight into it, returns nothing and shares no state with the others. Each method first sets
 * the style's own values through the sprヸ cast: UnhideWhenUsed, method_96(0f), method_92 with 0,
 * 0, 5.4 and 5.4 for Top, Bottom, Left and Right, border entries from method_91, and the
 * method_76/method_78/method_80 triple. It then fetches region objects with method_61 and a
 * BuiltinStyleIds key, and writes character settings and method_53 entries on each, one region at
 * a time.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Drawing;
using System;

namespace WelriTec.Documents;

public abstract partial class Style
{
    public partial class BuiltinStyleLoader
    {
        /// <summary>
        /// Gives the whole table italic text and the first row and last column bold text, and
        /// writes the first row's italic flags as false. At style level the method_91 Top and
        /// Bottom entries are Single, 1.5 wide and opaque black. The triple passes
        /// Color.FromArgb(0, 255, 255, 255) twice, which has alpha 0 and so is fully transparent,
        /// with TextureNone. The style must be both a Style and an sprヸ: with the as casts, any
        /// other type yields null and the first member access throws NullReferenceException.
        /// </summary>
        private static void ApplyItalicBorderStyles(IStyle style)
        {
            (style as Style).UnhideWhenUsed = true;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
            (style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
            (style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
            (style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
            // method_61 is called afresh for each region with a BuiltinStyleIds key, and the
            // result is kept in a local so all the following writes go to that one object.
            sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
            wholeTable.CharacterFormat.Italic = true;
            // Each Bold, BoldBidi, Italic and ItalicBidi assignment in this file is followed by
            // smethod_63 with the same CharacterFormat, a fixed number and the property read back.
            // The pairing never varies: 60 with Bold, 250 with BoldBidi, 70 with Italic, 260 with
            // ItalicBidi. The property must be set first, because the call passes the value read
            // at that moment; swapping the two lines would pass the earlier value.
            smethod_63(wholeTable.CharacterFormat, 70, wholeTable.CharacterFormat.Italic);
            wholeTable.CharacterFormat.ItalicBidi = true;
            smethod_63(wholeTable.CharacterFormat, 260, wholeTable.CharacterFormat.ItalicBidi);
            // Non-diagonal region entries in this file are 0.75 wide, half the 1.5 of the
            // style-level method_91 entries. The one exception is the header row's Top entry in
            // ApplyNavyBorderStyles, at 1.5.
            wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
            wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
            wholeTable.method_53().method_81().Bottom.Space = 0f;
            wholeTable.method_53().method_81().Bottom.LineWidth = 0.75f;
            // Every region fetched in this file writes both diagonal entries the same way:
            // BorderType None, Color.Black, Space 0 and LineWidth 0, so these eight lines recur
            // unchanged in each region.
            wholeTable.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
            wholeTable.method_53().method_81().DiagonalDown.Color = Color.Black;
            wholeTable.method_53().method_81().DiagonalDown.Space = 0f;
            wholeTable.method_53().method_81().DiagonalDown.LineWidth = 0f;
            wholeTable.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
            wholeTable.method_53().method_81().DiagonalUp.Color = Color.Black;
            wholeTable.method_53().method_81().DiagonalUp.Space = 0f;
            wholeTable.method_53().method_81().DiagonalUp.LineWidth = 0f;
            // The header row here changes only its text colour and its Top entry, which is Single,
            // opaque black and 0.75 wide.
            sprロ headerRow = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
            // Color.Empty is passed here instead of a FromArgb colour; in System.Drawing it is the
            // default Color value, whose IsEmpty is true.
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
            // The only region in the file that writes a Right entry: Single, opaque black, zero
            // space, 0.75 wide.
            sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
            firstColumn.method_53().method_81().Right.BorderType = BorderStyle.Single;
            firstColumn.method_53().method_81().Right.Color = Color.FromArgb(255, 0, 0, 0);
            firstColumn.method_53().method_81().Right.Space = 0f;
            firstColumn.method_53().method_81().Right.LineWidth = 0.75f;
            firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
            firstColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
            firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
            firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
            firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
            firstColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
            firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
            firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
            // The first row writes Bold and BoldBidi true, each followed by its smethod_63 call.
            sprロ firstRow = (style as sprヸ).method_61(BuiltinStyleIds.FirstRow);
            firstRow.CharacterFormat.Bold = true;
            smethod_63(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
            firstRow.CharacterFormat.BoldBidi = true;
            smethod_63(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
            // Italic and ItalicBidi are set false here rather than left untouched, so this region
            // holds an explicit false next to the whole-table region's true.
            firstRow.CharacterFormat.Italic = false;
            smethod_63(firstRow.CharacterFormat, 70, firstRow.CharacterFormat.Italic);
            firstRow.CharacterFormat.ItalicBidi = false;
            smethod_63(firstRow.CharacterFormat, 260, firstRow.CharacterFormat.ItalicBidi);
            firstRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
            firstRow.method_53().method_81().DiagonalDown.Color = Color.Black;
            firstRow.method_53().method_81().DiagonalDown.Space = 0f;
            firstRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
            firstRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
            firstRow.method_53().method_81().DiagonalUp.Color = Color.Black;
            firstRow.method_53().method_81().DiagonalUp.Space = 0f;
            firstRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
            // The last column gets bold only, with no italic, colour or border entries besides the
            // two diagonals.
            sprロ lastColumn = (style as sprヸ).method_61(BuiltinStyleIds.LastColumn);
            lastColumn.CharacterFormat.Bold = true;
            smethod_63(lastColumn.CharacterFormat, 60, lastColumn.CharacterFormat.Bold);
            lastColumn.CharacterFormat.BoldBidi = true;
            smethod_63(lastColumn.CharacterFormat, 250, lastColumn.CharacterFormat.BoldBidi);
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
        /// Writes solid triples on the whole table, the first column and a region keyed by
        /// BuiltinStyleIds.const_10. The style level matches ApplyItalicBorderStyles, with a
        /// transparent triple and TextureNone. Colours set here: white text for the whole table and
        /// RGB (0, 0, 128) text for the last column. The method_78 values are RGB (128, 0, 128) for
        /// the whole table and the const_10 region, and RGB (192, 192, 192) for the first column.
        /// The same cast precondition holds as in the other two methods.
        /// </summary>
        private static void ApplyTealHeaderStyles(IStyle style)
        {
            (style as Style).UnhideWhenUsed = true;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
            (style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(0, 255, 255, 255));
            (style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(0, 255, 255, 255));
            (style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureNone);
            // Text colour for the whole table is opaque white, passed to method_70 with alpha 255.
            sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
            wholeTable.CharacterFormat.method_70(Color.FromArgb(255, 255, 255, 255));
            // This Bottom entry matches the whole-table one in ApplyItalicBorderStyles: Single,
            // opaque black, zero space, 0.75 wide.
            wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
            wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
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
            // Each solid triple in this file passes opaque white to method_76, a varying colour to
            // method_78 and TextureSolid to method_80; here method_78 gets RGB (128, 0, 128).
            wholeTable.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
            wholeTable.method_53().method_78(Color.FromArgb(255, 128, 0, 128));
            wholeTable.method_53().method_80(TextureStyle.TextureSolid);
            // Unlike the same region in ApplyItalicBorderStyles, this header row writes no
            // character format, only its Top entry and the diagonals.
            sprロ headerRow = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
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
            // The first column gets bold text and, after its diagonals, a solid triple with RGB
            // (192, 192, 192) in method_78.
            sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
            firstColumn.CharacterFormat.Bold = true;
            smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
            firstColumn.CharacterFormat.BoldBidi = true;
            smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
            firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
            firstColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
            firstColumn.method_53().method_81().DiagonalDown.Space = 0f;
            firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0f;
            firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
            firstColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
            firstColumn.method_53().method_81().DiagonalUp.Space = 0f;
            firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0f;
            firstColumn.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
            firstColumn.method_53().method_78(Color.FromArgb(255, 192, 192, 192));
            firstColumn.method_53().method_80(TextureStyle.TextureSolid);
            // The first row writes bold only, with no italic lines, since no region in this method
            // sets italic.
            sprロ firstRow = (style as sprヸ).method_61(BuiltinStyleIds.FirstRow);
            firstRow.CharacterFormat.Bold = true;
            smethod_63(firstRow.CharacterFormat, 60, firstRow.CharacterFormat.Bold);
            firstRow.CharacterFormat.BoldBidi = true;
            smethod_63(firstRow.CharacterFormat, 250, firstRow.CharacterFormat.BoldBidi);
            firstRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
            firstRow.method_53().method_81().DiagonalDown.Color = Color.Black;
            firstRow.method_53().method_81().DiagonalDown.Space = 0f;
            firstRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
            firstRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
            firstRow.method_53().method_81().DiagonalUp.Color = Color.Black;
            firstRow.method_53().method_81().DiagonalUp.Space = 0f;
            firstRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
            // The region keyed by const_10 gets the same triple as the whole table, opaque white,
            // RGB (128, 0, 128) and TextureSolid, but no character settings.
            sprロ bandStyle = (style as sprヸ).method_61(BuiltinStyleIds.const_10);
            bandStyle.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
            bandStyle.method_53().method_81().DiagonalDown.Color = Color.Black;
            bandStyle.method_53().method_81().DiagonalDown.Space = 0f;
            bandStyle.method_53().method_81().DiagonalDown.LineWidth = 0f;
            bandStyle.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
            bandStyle.method_53().method_81().DiagonalUp.Color = Color.Black;
            bandStyle.method_53().method_81().DiagonalUp.Space = 0f;
            bandStyle.method_53().method_81().DiagonalUp.LineWidth = 0f;
            bandStyle.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
            bandStyle.method_53().method_78(Color.FromArgb(255, 128, 0, 128));
            bandStyle.method_53().method_80(TextureStyle.TextureSolid);
            // Besides the diagonals, the last column writes only a text colour of RGB (0, 0, 128),
            // and no bold.
            sprロ lastColumn = (style as sprヸ).method_61(BuiltinStyleIds.LastColumn);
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
        /// Differs from the other two methods at style level. It also sets a text colour of RGB (0,
        /// 0, 128) on the style's own CharacterFormat. It writes Left and Right method_91 entries
        /// as well, so all four sides are Single, 1.5 wide and opaque black. Its triple is solid:
        /// opaque white, RGB (192, 192, 192) and TextureSolid. It writes only three regions: whole
        /// table, header row and first column.
        /// </summary>
        private static void ApplyNavyBorderStyles(IStyle style)
        {
            (style as Style).UnhideWhenUsed = true;
            (style as sprヸ).CharacterFormat.method_70(Color.FromArgb(255, 0, 0, 128));
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0f);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 1.5f;
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 0, 0);
            (style as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0f;
            (style as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(255, 255, 255, 255));
            (style as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(255, 192, 192, 192));
            (style as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.TextureSolid);
            // The whole table gets all four flags, Bold, BoldBidi, Italic and ItalicBidi, set
            // true, each followed by its smethod_63 call. It then gets white text and a solid
            // triple with RGB (0, 0, 128) in method_78.
            sprロ wholeTable = (style as sprヸ).method_61(BuiltinStyleIds.WholeTable);
            wholeTable.CharacterFormat.Bold = true;
            smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
            wholeTable.CharacterFormat.BoldBidi = true;
            smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
            wholeTable.CharacterFormat.Italic = true;
            smethod_63(wholeTable.CharacterFormat, 70, wholeTable.CharacterFormat.Italic);
            wholeTable.CharacterFormat.ItalicBidi = true;
            smethod_63(wholeTable.CharacterFormat, 260, wholeTable.CharacterFormat.ItalicBidi);
            // Whole-table text is white while the style-level CharacterFormat above got RGB (0, 0,
            // 128); both are written, one on the style and one on the region.
            wholeTable.CharacterFormat.method_70(Color.FromArgb(255, 255, 255, 255));
            wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
            wholeTable.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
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
            wholeTable.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
            wholeTable.method_53().method_78(Color.FromArgb(255, 0, 0, 128));
            wholeTable.method_53().method_80(TextureStyle.TextureSolid);
            // The header row's text colour RGB (0, 0, 128) repeats the style-level value. Its
            // triple passes opaque white to both method_76 and method_78, with TextureSolid.
            sprロ headerRow = (style as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
            headerRow.CharacterFormat.method_70(Color.FromArgb(255, 0, 0, 128));
            headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
            headerRow.method_53().method_81().Top.Color = Color.FromArgb(255, 0, 0, 0);
            headerRow.method_53().method_81().Top.Space = 0f;
            // LineWidth 1.5 here, double the 0.75 of every other non-diagonal region entry in this
            // file.
            headerRow.method_53().method_81().Top.LineWidth = 1.5f;
            headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
            headerRow.method_53().method_81().DiagonalDown.Color = Color.Black;
            headerRow.method_53().method_81().DiagonalDown.Space = 0f;
            headerRow.method_53().method_81().DiagonalDown.LineWidth = 0f;
            headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
            headerRow.method_53().method_81().DiagonalUp.Color = Color.Black;
            headerRow.method_53().method_81().DiagonalUp.Space = 0f;
            headerRow.method_53().method_81().DiagonalUp.LineWidth = 0f;
            headerRow.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
            headerRow.method_53().method_78(Color.FromArgb(255, 255, 255, 255));
            headerRow.method_53().method_80(TextureStyle.TextureSolid);
            // The first column gets bold and opaque black text through method_70. Unlike the whole
            // table and header row, it makes no method_76/method_78/method_80 calls of its own.
            sprロ firstColumn = (style as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
            firstColumn.CharacterFormat.Bold = true;
            smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
            firstColumn.CharacterFormat.BoldBidi = true;
            smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
            firstColumn.CharacterFormat.method_70(Color.FromArgb(255, 0, 0, 0));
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
