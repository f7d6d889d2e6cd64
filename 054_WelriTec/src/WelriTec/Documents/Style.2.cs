/*
 * Writes fixed preset values into a built-in table style, through three private static helpers of
 * the nested BuiltinStyleLoader that each take an IStyle plus one or two colours. Each helper
 * follows the same path: it sets paragraph spacing on the style itself, then values on the row
 * format reached through TableStyle2.GetRowFormat(), then asks method_61 for the TableStyle tied
 * to each BuiltinStyleIds entry and sets that part's character format, the edges exposed by
 * method_81 and the values passed to method_76, method_78 and method_80. The helpers share no
 * state and write only to the style passed in, so the result depends on nothing but the arguments.
 * Because every access goes through an as cast, the object passed must be both a Style and a
 * TableStyle2, or the first member access throws NullReferenceException.
 */
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Drawing;
using WelriTec.Fields.Shapes;
using WelriTec.Collections;
using WelriTec.Documents.XML;
using WelriTec.Documents;
using TextureStyle = WelriTec.Documents.TextureStyle;
using WelriTec.Documents.Paragraphs.Tabs;
namespace WelriTec.Documents
{
    public abstract partial class Style : DocumentSerializable, ICloneable, IStyle

    {
        public partial class BuiltinStyleLoader
        {
            /// <summary>
            /// Sets fixed values in which color_0 is the only variable: the whole table, first
            /// column and last row receive color_0 through method_76 with opaque white text, the
            /// two banding parts get a fixed light grey, and the header row gets opaque white.
            /// Row-level borders here set only type, width 2.25 and space, with no colour, unlike
            /// the two helpers below, which also write color_0 to each of those edges.
            /// </summary>
            private static void ApplyTableHeadingStyles(IStyle istyle_0, Color color_0)
            {
                (istyle_0 as Style).ParagraphFormat.AfterSpacing = 0f;
                (istyle_0 as Style).ParagraphFormat.LineSpacing = 12f;
                (istyle_0 as Style).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                (istyle_0 as TableStyle2).GetRowFormat().method_102(1L);
                (istyle_0 as TableStyle2).GetRowFormat().method_100(1L);
                (istyle_0 as TableStyle2).GetRowFormat().method_96(0f);
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Top = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Bottom = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Left = 5.4f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Right = 5.4f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.LineWidth = 2.25f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.Space = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.LineWidth = 2.25f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.Space = 0f;
                // method_61 hands back the TableStyle for one part of the table, chosen by the
                // BuiltinStyleIds value; holding it in a local sends every following write for
                // that part to the one returned object instead of calling method_61 again on each
                // line.
                TableStyle tableStyle = (istyle_0 as Style).method_61(BuiltinStyleIds.WholeTable);
                // Repeats the spacing written to the whole style above and adds BeforeSpacing = 0,
                // which the style-level block leaves unset; LineSpacing 12 with
                // LineSpacingRule.Multiple is the pair every helper in this file uses.
                tableStyle.method_52().BeforeSpacing = 0f;
                tableStyle.method_52().AfterSpacing = 0f;
                tableStyle.method_52().LineSpacing = 12f;
                tableStyle.method_52().LineSpacingRule = LineSpacingRule.Multiple;
                // smethod_63 receives the format, the number 60 and Bold as read back after the
                // assignment, so it sees true here; moving the call above the assignment would
                // pass whatever Bold held before. The same pattern pairs 250 with BoldBidi on the
                // next two lines, and every bold part in the file repeats both pairs.
                tableStyle.CharacterFormat.Bold = true;
                smethod_63(tableStyle.CharacterFormat, 60, tableStyle.CharacterFormat.Bold);
                tableStyle.CharacterFormat.BoldBidi = true;
                smethod_63(tableStyle.CharacterFormat, 250, tableStyle.CharacterFormat.BoldBidi);
                // ARGB (255, 255, 255, 255) is opaque white, so this part's text is white while
                // method_76 below receives color_0.
                tableStyle.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
                // method_81 exposes six edges; here top and bottom become single lines of width
                // 2.25 with zero space, and left, right, horizontal and vertical are all set to
                // BorderStyle.Cleared.
                tableStyle.method_53().method_81().Top.BorderType = BorderStyle.Single;
                tableStyle.method_53().method_81().Top.LineWidth = 2.25f;
                tableStyle.method_53().method_81().Top.Space = 0f;
                tableStyle.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle.method_53().method_81().Bottom.LineWidth = 2.25f;
                tableStyle.method_53().method_81().Bottom.Space = 0f;
                tableStyle.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                // method_76 takes the caller's color_0, method_78 takes white with alpha 0, which
                // System.Drawing treats as fully transparent, and method_80 takes TextureNone;
                // every part in this file that makes these calls uses this order and this same
                // transparent second value.
                tableStyle.method_53().method_76(color_0);
                tableStyle.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle.method_53().method_80(TextureStyle.TextureNone);
                // The header row differs from the whole table in three ways: a Double top edge of
                // width 0.75 instead of Single 2.25, opaque white for method_76 in place of
                // color_0, and TextColor set to Color.Empty, the System.Drawing value whose
                // IsEmpty is true rather than a real colour. It also sets no bold.
                TableStyle tableStyle2 = (istyle_0 as Style).method_61(BuiltinStyleIds.HeaderRow);
                tableStyle2.method_52().BeforeSpacing = 0f;
                tableStyle2.method_52().AfterSpacing = 0f;
                tableStyle2.method_52().LineSpacing = 12f;
                tableStyle2.method_52().LineSpacingRule = LineSpacingRule.Multiple;
                tableStyle2.CharacterFormat.TextColor = Color.Empty;
                tableStyle2.method_53().method_81().Top.BorderType = BorderStyle.Double;
                tableStyle2.method_53().method_81().Top.LineWidth = 0.75f;
                tableStyle2.method_53().method_81().Top.Space = 0f;
                tableStyle2.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle2.method_53().method_81().Bottom.LineWidth = 2.25f;
                tableStyle2.method_53().method_81().Bottom.Space = 0f;
                tableStyle2.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                tableStyle2.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle2.method_53().method_80(TextureStyle.TextureNone);
                // The first column repeats the whole table's bold, white text and color_0, but
                // clears its top edge and keeps only a single 2.25 bottom line.
                TableStyle tableStyle3 = (istyle_0 as Style).method_61(BuiltinStyleIds.FirstColumn);
                tableStyle3.CharacterFormat.Bold = true;
                smethod_63(tableStyle3.CharacterFormat, 60, tableStyle3.CharacterFormat.Bold);
                tableStyle3.CharacterFormat.BoldBidi = true;
                smethod_63(tableStyle3.CharacterFormat, 250, tableStyle3.CharacterFormat.BoldBidi);
                tableStyle3.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
                tableStyle3.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle3.method_53().method_81().Bottom.LineWidth = 2.25f;
                tableStyle3.method_53().method_81().Bottom.Space = 0f;
                tableStyle3.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_76(color_0);
                tableStyle3.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle3.method_53().method_80(TextureStyle.TextureNone);
                // The last row gets bold, white text and color_0 like the first column, but its
                // top and bottom edges are not written here; only the four cleared edges below
                // are.
                TableStyle tableStyle4 = (istyle_0 as Style).method_61(BuiltinStyleIds.LastRow);
                tableStyle4.CharacterFormat.Bold = true;
                smethod_63(tableStyle4.CharacterFormat, 60, tableStyle4.CharacterFormat.Bold);
                tableStyle4.CharacterFormat.BoldBidi = true;
                smethod_63(tableStyle4.CharacterFormat, 250, tableStyle4.CharacterFormat.BoldBidi);
                tableStyle4.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
                tableStyle4.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_76(color_0);
                tableStyle4.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle4.method_53().method_80(TextureStyle.TextureNone);
                // Both banding parts use a fixed light grey, ARGB (255, 216, 216, 216), that does
                // not depend on color_0; row banding also clears its side and inner edges, while
                // column banding on the next part writes no edge at all.
                TableStyle tableStyle5 = (istyle_0 as Style).method_61(BuiltinStyleIds.OddRowBanding);
                tableStyle5.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_76(Color.FromArgb(255, 216, 216, 216));
                tableStyle5.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle5.method_53().method_80(TextureStyle.TextureNone);
                TableStyle tableStyle6 = (istyle_0 as Style).method_61(BuiltinStyleIds.OddColumnBanding);
                tableStyle6.method_53().method_76(Color.FromArgb(255, 216, 216, 216));
                tableStyle6.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle6.method_53().method_80(TextureStyle.TextureNone);
                // FirstRow gets the same six edge values as the whole table (single 2.25 top and
                // bottom, four cleared) but no method_76, method_78 or method_80 call and no
                // character format.
                TableStyle tableStyle7 = (istyle_0 as Style).method_61(BuiltinStyleIds.FirstRow);
                tableStyle7.method_53().method_81().Top.BorderType = BorderStyle.Single;
                tableStyle7.method_53().method_81().Top.LineWidth = 2.25f;
                tableStyle7.method_53().method_81().Top.Space = 0f;
                tableStyle7.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle7.method_53().method_81().Bottom.LineWidth = 2.25f;
                tableStyle7.method_53().method_81().Bottom.Space = 0f;
                tableStyle7.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle7.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle7.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle7.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                // TopLeftCell repeats FirstRow's edges and adds opaque white text; unlike the
                // whole table and the first column it sets no bold.
                TableStyle tableStyle8 = (istyle_0 as Style).method_61(BuiltinStyleIds.TopLeftCell);
                tableStyle8.CharacterFormat.TextColor = Color.FromArgb(255, 255, 255, 255);
                tableStyle8.method_53().method_81().Top.BorderType = BorderStyle.Single;
                tableStyle8.method_53().method_81().Top.LineWidth = 2.25f;
                tableStyle8.method_53().method_81().Top.Space = 0f;
                tableStyle8.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle8.method_53().method_81().Bottom.LineWidth = 2.25f;
                tableStyle8.method_53().method_81().Bottom.Space = 0f;
                tableStyle8.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle8.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle8.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle8.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
            }

            /// <summary>
            /// Uses two caller colours: color_0 goes to the colour of every edge this method
            /// writes, each a single line of width 1 with zero space, and color_1 goes through
            /// method_76 to both banding parts. Unlike ApplyTableHeadingStyles it first sets the
            /// whole style's TextColor to Color.Black, and it writes six parts, leaving out
            /// FirstRow and TopLeftCell.
            /// </summary>
            private static void ApplyColoredBorderStyles(IStyle istyle_0, Color color_0, Color color_1)
            {
                (istyle_0 as Style).CharacterFormat.TextColor = Color.Black;
                (istyle_0 as Style).ParagraphFormat.AfterSpacing = 0f;
                (istyle_0 as Style).ParagraphFormat.LineSpacing = 12f;
                (istyle_0 as Style).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                (istyle_0 as TableStyle2).GetRowFormat().method_102(1L);
                (istyle_0 as TableStyle2).GetRowFormat().method_100(1L);
                (istyle_0 as TableStyle2).GetRowFormat().method_96(0f);
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Top = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Bottom = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Left = 5.4f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Right = 5.4f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.LineWidth = 1f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.Color = color_0;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.Space = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.LineWidth = 1f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.Color = color_0;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.Space = 0f;
                // For the whole table the top edge is Cleared while the bottom is a single color_0
                // line of width 1; no method_76 call is made, and the side and inner edges are not
                // written here.
                TableStyle tableStyle = (istyle_0 as Style).method_61(BuiltinStyleIds.WholeTable);
                tableStyle.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle.method_53().method_81().Bottom.LineWidth = 1f;
                tableStyle.method_53().method_81().Bottom.Color = color_0;
                tableStyle.method_53().method_81().Bottom.Space = 0f;
                // The header row is the only part in this helper given its own text colour, ARGB
                // (255, 31, 73, 125), which is fixed and ignores both colour parameters; it is
                // also bold and has color_0 lines above and below.
                TableStyle tableStyle2 = (istyle_0 as Style).method_61(BuiltinStyleIds.HeaderRow);
                tableStyle2.CharacterFormat.Bold = true;
                smethod_63(tableStyle2.CharacterFormat, 60, tableStyle2.CharacterFormat.Bold);
                tableStyle2.CharacterFormat.BoldBidi = true;
                smethod_63(tableStyle2.CharacterFormat, 250, tableStyle2.CharacterFormat.BoldBidi);
                tableStyle2.CharacterFormat.TextColor = Color.FromArgb(255, 31, 73, 125);
                tableStyle2.method_53().method_81().Top.BorderType = BorderStyle.Single;
                tableStyle2.method_53().method_81().Top.LineWidth = 1f;
                tableStyle2.method_53().method_81().Top.Color = color_0;
                tableStyle2.method_53().method_81().Top.Space = 0f;
                tableStyle2.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle2.method_53().method_81().Bottom.LineWidth = 1f;
                tableStyle2.method_53().method_81().Bottom.Color = color_0;
                tableStyle2.method_53().method_81().Bottom.Space = 0f;
                // The first column gets only bold and BoldBidi, each followed by smethod_63 with
                // 60 or 250; no edge or colour call is made for it.
                TableStyle tableStyle3 = (istyle_0 as Style).method_61(BuiltinStyleIds.FirstColumn);
                tableStyle3.CharacterFormat.Bold = true;
                smethod_63(tableStyle3.CharacterFormat, 60, tableStyle3.CharacterFormat.Bold);
                tableStyle3.CharacterFormat.BoldBidi = true;
                smethod_63(tableStyle3.CharacterFormat, 250, tableStyle3.CharacterFormat.BoldBidi);
                // The last row is bold and gets color_0 lines of width 1 above and below, matching
                // the header row's edges but keeping the Black text colour set on the whole style.
                TableStyle tableStyle4 = (istyle_0 as Style).method_61(BuiltinStyleIds.LastRow);
                tableStyle4.CharacterFormat.Bold = true;
                smethod_63(tableStyle4.CharacterFormat, 60, tableStyle4.CharacterFormat.Bold);
                tableStyle4.CharacterFormat.BoldBidi = true;
                smethod_63(tableStyle4.CharacterFormat, 250, tableStyle4.CharacterFormat.BoldBidi);
                tableStyle4.method_53().method_81().Top.BorderType = BorderStyle.Single;
                tableStyle4.method_53().method_81().Top.LineWidth = 1f;
                tableStyle4.method_53().method_81().Top.Color = color_0;
                tableStyle4.method_53().method_81().Top.Space = 0f;
                tableStyle4.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle4.method_53().method_81().Bottom.LineWidth = 1f;
                tableStyle4.method_53().method_81().Bottom.Color = color_0;
                tableStyle4.method_53().method_81().Bottom.Space = 0f;
                // color_0 never reaches method_76 in this helper; only the two banding parts call
                // it, both with color_1, so a caller passing the same colour twice gets banding
                // that matches the lines.
                TableStyle tableStyle5 = (istyle_0 as Style).method_61(BuiltinStyleIds.OddRowBanding);
                tableStyle5.method_53().method_76(color_1);
                tableStyle5.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle5.method_53().method_80(TextureStyle.TextureNone);
                // Column banding is written exactly like row banding, and neither banding part
                // sets any edge in this helper.
                TableStyle tableStyle6 = (istyle_0 as Style).method_61(BuiltinStyleIds.OddColumnBanding);
                tableStyle6.method_53().method_76(color_1);
                tableStyle6.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle6.method_53().method_80(TextureStyle.TextureNone);
            }

            /// <summary>
            /// Starts like ApplyColoredBorderStyles, with black text and row-level top and bottom
            /// lines of width 1 in color_0, then also gives the left and right row edges the same
            /// single color_0 line, so all four outer edges set on the row format carry color_0.
            /// color_1 again goes only to the two banding parts. It writes eight parts and is the
            /// only helper here that touches LastColumn, while it leaves out FirstRow.
            /// </summary>
            private static void ApplyFrameBorderStyles(IStyle istyle_0, Color color_0, Color color_1)
            {
                (istyle_0 as Style).CharacterFormat.TextColor = Color.Black;
                (istyle_0 as Style).ParagraphFormat.AfterSpacing = 0f;
                (istyle_0 as Style).ParagraphFormat.LineSpacing = 12f;
                (istyle_0 as Style).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                (istyle_0 as TableStyle2).GetRowFormat().method_102(1L);
                (istyle_0 as TableStyle2).GetRowFormat().method_100(1L);
                (istyle_0 as TableStyle2).GetRowFormat().method_96(0f);
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Top = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Bottom = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Left = 5.4f;
                (istyle_0 as TableStyle2).GetRowFormat().method_92().Right = 5.4f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.LineWidth = 1f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.Color = color_0;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Top.Space = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.LineWidth = 1f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.Color = color_0;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Bottom.Space = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Left.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Left.LineWidth = 1f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Left.Color = color_0;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Left.Space = 0f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Right.BorderType = BorderStyle.Single;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Right.LineWidth = 1f;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Right.Color = color_0;
                (istyle_0 as TableStyle2).GetRowFormat().method_91().Right.Space = 0f;
                // Only this helper sets a font size: 12 for both FontSize and FontSizeBidi on the
                // whole-table part. Its bottom edge is a single color_0 line of width 3, thicker
                // than the width 1 used for every other line in this method.
                TableStyle tableStyle = (istyle_0 as Style).method_61(BuiltinStyleIds.WholeTable);
                tableStyle.CharacterFormat.FontSize = 12f;
                tableStyle.CharacterFormat.FontSizeBidi = 12f;
                tableStyle.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableStyle.method_53().method_81().Bottom.LineWidth = 3f;
                tableStyle.method_53().method_81().Bottom.Color = color_0;
                tableStyle.method_53().method_81().Bottom.Space = 0f;
                tableStyle.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                // Opaque white here and in the header row, first column, last row and top-left
                // cell means color_0 reaches no part through method_76 in this helper; it is used
                // only for lines.
                tableStyle.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                tableStyle.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle.method_53().method_80(TextureStyle.TextureNone);
                // The header row keeps only a color_0 top line and clears the other five edges; no
                // bold or text colour is set, unlike the header row in ApplyColoredBorderStyles.
                TableStyle tableStyle2 = (istyle_0 as Style).method_61(BuiltinStyleIds.HeaderRow);
                tableStyle2.method_53().method_81().Top.BorderType = BorderStyle.Single;
                tableStyle2.method_53().method_81().Top.LineWidth = 1f;
                tableStyle2.method_53().method_81().Top.Color = color_0;
                tableStyle2.method_53().method_81().Top.Space = 0f;
                tableStyle2.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle2.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                tableStyle2.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle2.method_53().method_80(TextureStyle.TextureNone);
                // The first column sets only its right edge, a single color_0 line of width 1 with
                // zero space, and clears the other five.
                TableStyle tableStyle3 = (istyle_0 as Style).method_61(BuiltinStyleIds.FirstColumn);
                tableStyle3.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Right.BorderType = BorderStyle.Single;
                tableStyle3.method_53().method_81().Right.LineWidth = 1f;
                tableStyle3.method_53().method_81().Right.Color = color_0;
                tableStyle3.method_53().method_81().Right.Space = 0f;
                tableStyle3.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle3.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                tableStyle3.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle3.method_53().method_80(TextureStyle.TextureNone);
                // The last row mirrors that pattern with only its left edge set to a single
                // color_0 line and the other five cleared.
                TableStyle tableStyle4 = (istyle_0 as Style).method_61(BuiltinStyleIds.LastRow);
                tableStyle4.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_81().Left.BorderType = BorderStyle.Single;
                tableStyle4.method_53().method_81().Left.LineWidth = 1f;
                tableStyle4.method_53().method_81().Left.Color = color_0;
                tableStyle4.method_53().method_81().Left.Space = 0f;
                tableStyle4.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle4.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                tableStyle4.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle4.method_53().method_80(TextureStyle.TextureNone);
                // Row banding clears the side and inner edges but leaves top and bottom unwritten,
                // while column banding below clears top, bottom and inner edges but leaves the
                // sides unwritten; both receive color_1 through method_76.
                TableStyle tableStyle5 = (istyle_0 as Style).method_61(BuiltinStyleIds.OddRowBanding);
                tableStyle5.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle5.method_53().method_76(color_1);
                tableStyle5.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle5.method_53().method_80(TextureStyle.TextureNone);
                TableStyle tableStyle6 = (istyle_0 as Style).method_61(BuiltinStyleIds.OddColumnBanding);
                tableStyle6.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                tableStyle6.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                tableStyle6.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                tableStyle6.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                tableStyle6.method_53().method_76(color_1);
                tableStyle6.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle6.method_53().method_80(TextureStyle.TextureNone);
                // TopLeftCell gets only the opaque white, transparent white and TextureNone
                // values, with no edge writes and no character format.
                TableStyle tableStyle7 = (istyle_0 as Style).method_61(BuiltinStyleIds.TopLeftCell);
                tableStyle7.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                tableStyle7.method_53().method_78(Color.FromArgb(0, 255, 255, 255));
                tableStyle7.method_53().method_80(TextureStyle.TextureNone);
                // LastColumn receives a single write that clears its top edge; its other edges,
                // its character format and the method_76 to method_80 values are not written here.
                TableStyle tableStyle8 = (istyle_0 as Style).method_61(BuiltinStyleIds.LastColumn);
                tableStyle8.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
            }
        }
    }
}
