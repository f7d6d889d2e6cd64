/*
 * Fills in the formatting of built-in table styles inside the nested BuiltinStyleLoader helper of
 * Style. Each static method takes an IStyle and casts it with as to TableStyle, and once to Style.
 * It then writes fixed values into the paragraph format, table format, paddings and borders, and
 * in the two coloured variants also into conditional styles fetched by BuiltinStyleIds keys.
 * Nothing is returned and no state is kept between calls; each method writes only the properties
 * it names and leaves the rest as they were. The caller must pass an object that is a TableStyle,
 * since otherwise the as-cast yields null and the first member access throws
 * NullReferenceException.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec.Documents
{
    public abstract partial class Style
    {
        //To load Builtin Style in Style Sheet
        public partial class BuiltinStyleLoader
        {
            //Semi hidden table style without borders
            static void ApplySemiHiddenStyle(IStyle istyle)
            {
                (istyle as Style).IsSemiHidden = true;
                (istyle as Style).UnhideWhenUsed = true;

                //---------------------Table------------------
                (istyle as TableStyle).GetTableFormat().SetCellSpacing(0f);
                (istyle as TableStyle).GetTableFormat().GetPaddings().Top = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Bottom = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Left = 5.4f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Right = 5.4f;
                // Only the two flags, cell spacing and the four paddings are written: zero above
                // and below, 5.4 on each side. Borders, paragraph and character settings keep
                // whatever the style already held.
                return;
            }

            //Table style with a black grid on every border
            static void ApplyGridBorderStyle(IStyle istyle)
            {
                //---------------------Paragraph------------------
                // ParagraphFormat.AfterSpacing
                (istyle as TableStyle).GetParagraphFormat().AfterSpacing = 0f;
                //ParagraphFormat.LineSpacing
                (istyle as TableStyle).GetParagraphFormat().LineSpacing = 12f;
                //ParagraphFormat.LineSpacingRule
                (istyle as TableStyle).GetParagraphFormat().LineSpacingRule = LineSpacingRule.Multiple;

                //---------------------Table------------------
                (istyle as TableStyle).GetTableFormat().SetCellSpacing(0f);
                (istyle as TableStyle).GetTableFormat().GetPaddings().Top = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Bottom = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Left = 5.4f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Right = 5.4f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Left.LineWidth = 0.5f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Left.Color = Color.Black;
                (istyle as TableStyle).GetTableFormat().GetBorders().Left.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Right.LineWidth = 0.5f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Right.Color = Color.Black;
                (istyle as TableStyle).GetTableFormat().GetBorders().Right.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.LineWidth = 0.5f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.Color = Color.Black;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.LineWidth = 0.5f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.Color = Color.Black;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Horizontal.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Horizontal.LineWidth = 0.5f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Horizontal.Color = Color.Black;
                (istyle as TableStyle).GetTableFormat().GetBorders().Horizontal.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Vertical.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Vertical.LineWidth = 0.5f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Vertical.Color = Color.Black;
                (istyle as TableStyle).GetTableFormat().GetBorders().Vertical.Space = 0f;
                // All six border edges end up identical: single, 0.5 wide, black, no spacing. That
                // includes the inner Horizontal and Vertical edges between cells. Unlike the
                // coloured variants, no conditional style is fetched or written, so header rows,
                // first column, last row and bands get no settings of their own.
                return;
            }

            /// <summary>
            /// Builds a table whose text is in fontcolor, with single 1-wide linecolor rules at the
            /// table's top and bottom edges. Its whole table, header row, first column and last row
            /// are bold, and its odd row and column bands are filled with shadingbackcolor. Both
            /// band sizes are set to 1. The table-level Left, Right, Horizontal and Vertical
            /// borders are not written here, so they keep their prior values. Example: linecolor
            /// Color.Blue and shadingbackcolor Color.LightGray store blue top and bottom table
            /// rules and light grey back colour on the two odd band styles.
            /// </summary>
            static void ApplyHeadingStyles2(IStyle istyle, Color fontcolor, Color linecolor, Color shadingbackcolor)
            {
                (istyle as TableStyle).CharacterFormat.SetTextColor(fontcolor);
                //---------------------Paragraph------------------
                // ParagraphFormat.AfterSpacing
                (istyle as TableStyle).GetParagraphFormat().AfterSpacing = 0f;
                //ParagraphFormat.LineSpacing
                (istyle as TableStyle).GetParagraphFormat().LineSpacing = 12f;
                //ParagraphFormat.LineSpacingRule
                (istyle as TableStyle).GetParagraphFormat().LineSpacingRule = LineSpacingRule.Multiple;

                //---------------------Table------------------
                (istyle as TableStyle).GetTableFormat().SetRowBandSize(1L);
                (istyle as TableStyle).GetTableFormat().SetColumnBandSize(1L);
                (istyle as TableStyle).GetTableFormat().SetCellSpacing(0f);
                (istyle as TableStyle).GetTableFormat().GetPaddings().Top = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Bottom = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Left = 5.4f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Right = 5.4f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.LineWidth = 1f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.Color = linecolor;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.LineWidth = 1f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.Color = linecolor;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.Space = 0f;

                // WholeTable repeats the table's paragraph spacing and adds cell borders. Top and
                // bottom are Single, 1 wide, in linecolor, while Left, Right, Horizontal and
                // Vertical are set to Cleared.
                TableConditionalStyle wholetablestyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.WholeTable);
                wholetablestyle.GetParagraphFormat().BeforeSpacing = 0f;
                wholetablestyle.GetParagraphFormat().AfterSpacing = 0f;
                wholetablestyle.GetParagraphFormat().LineSpacing = 12f;
                // BeforeSpacing is written on the conditional styles but not at table level, where
                // only AfterSpacing, LineSpacing and LineSpacingRule are set.
                wholetablestyle.GetParagraphFormat().LineSpacingRule = LineSpacingRule.Multiple;
                wholetablestyle.CharacterFormat.Bold = true;
                // After each bold flag is set, the value just stored is passed again to
                // SetCharacterProperty with a fixed numeric id: 60 follows Bold and 250 follows
                // BoldBidi. The same pair of calls is repeated for every conditional style that
                // turns bold on in this file.
                SetCharacterProperty(wholetablestyle.CharacterFormat, 60, wholetablestyle.CharacterFormat.Bold);
                wholetablestyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(wholetablestyle.CharacterFormat, 250, wholetablestyle.CharacterFormat.BoldBidi);
                wholetablestyle.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
                wholetablestyle.GetCellFormat().GetBorders().Top.LineWidth = 1f;
                wholetablestyle.GetCellFormat().GetBorders().Top.Color = linecolor;
                wholetablestyle.GetCellFormat().GetBorders().Top.Space = 0f;

                wholetablestyle.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                wholetablestyle.GetCellFormat().GetBorders().Bottom.LineWidth = 1f;
                wholetablestyle.GetCellFormat().GetBorders().Bottom.Color = linecolor;
                wholetablestyle.GetCellFormat().GetBorders().Bottom.Space = 0f;

                // Only BorderType is written for the cleared edges; LineWidth, Color and Space
                // keep whatever they held before.
                wholetablestyle.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Cleared;
                wholetablestyle.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Cleared;

                wholetablestyle.GetCellFormat().GetBorders().Horizontal.BorderType = BorderStyle.Cleared;
                wholetablestyle.GetCellFormat().GetBorders().Vertical.BorderType = BorderStyle.Cleared;

                // HeaderRow is configured exactly like WholeTable, value for value, so the two
                // blocks must be edited together if they are to stay matching.
                TableConditionalStyle headerrowstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
                headerrowstyle.GetParagraphFormat().BeforeSpacing = 0f;
                headerrowstyle.GetParagraphFormat().AfterSpacing = 0f;
                headerrowstyle.GetParagraphFormat().LineSpacing = 12f;
                headerrowstyle.GetParagraphFormat().LineSpacingRule = LineSpacingRule.Multiple;
                headerrowstyle.CharacterFormat.Bold = true;
                SetCharacterProperty(headerrowstyle.CharacterFormat, 60, headerrowstyle.CharacterFormat.Bold);
                headerrowstyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(headerrowstyle.CharacterFormat, 250, headerrowstyle.CharacterFormat.BoldBidi);
                headerrowstyle.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
                headerrowstyle.GetCellFormat().GetBorders().Top.LineWidth = 1f;
                headerrowstyle.GetCellFormat().GetBorders().Top.Color = linecolor;
                headerrowstyle.GetCellFormat().GetBorders().Top.Space = 0f;

                headerrowstyle.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                headerrowstyle.GetCellFormat().GetBorders().Bottom.LineWidth = 1f;
                headerrowstyle.GetCellFormat().GetBorders().Bottom.Color = linecolor;
                headerrowstyle.GetCellFormat().GetBorders().Bottom.Space = 0f;

                headerrowstyle.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Cleared;
                headerrowstyle.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Cleared;

                headerrowstyle.GetCellFormat().GetBorders().Horizontal.BorderType = BorderStyle.Cleared;
                headerrowstyle.GetCellFormat().GetBorders().Vertical.BorderType = BorderStyle.Cleared;

                // FirstColumn and LastRow only receive bold and bold-bidi text; their borders,
                // spacing and shading are not written.
                TableConditionalStyle firstcolumnstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
                firstcolumnstyle.CharacterFormat.Bold = true;
                SetCharacterProperty(firstcolumnstyle.CharacterFormat, 60, firstcolumnstyle.CharacterFormat.Bold);
                firstcolumnstyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(firstcolumnstyle.CharacterFormat, 250, firstcolumnstyle.CharacterFormat.BoldBidi);

                TableConditionalStyle lastrowstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.LastRow);
                lastrowstyle.CharacterFormat.Bold = true;
                SetCharacterProperty(lastrowstyle.CharacterFormat, 60, lastrowstyle.CharacterFormat.Bold);
                lastrowstyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(lastrowstyle.CharacterFormat, 250, lastrowstyle.CharacterFormat.BoldBidi);

                // The odd column band clears its side and inner cell borders and gets a fill. Its
                // Top and Bottom edges are not written, so they keep their prior values.
                TableConditionalStyle columnbandstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.OddColumnBanding);
                columnbandstyle.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Cleared;
                columnbandstyle.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Cleared;

                columnbandstyle.GetCellFormat().GetBorders().Horizontal.BorderType = BorderStyle.Cleared;
                columnbandstyle.GetCellFormat().GetBorders().Vertical.BorderType = BorderStyle.Cleared;

                // The back colour is shadingbackcolor and the texture is TextureNone. The fore
                // colour is white with alpha 0, which makes it fully transparent.
                columnbandstyle.GetCellFormat().SetBackColor(shadingbackcolor);
                columnbandstyle.GetCellFormat().SetForeColor(Color.FromArgb(0, 255, 255, 255));
                columnbandstyle.GetCellFormat().SetTextureStyle(TextureStyle.TextureNone);

                // The odd row band mirrors the odd column band call for call, so both band
                // directions carry the same cleared edges and the same shadingbackcolor.
                TableConditionalStyle rowbandstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.OddRowBanding);
                rowbandstyle.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Cleared;
                rowbandstyle.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Cleared;

                rowbandstyle.GetCellFormat().GetBorders().Horizontal.BorderType = BorderStyle.Cleared;
                rowbandstyle.GetCellFormat().GetBorders().Vertical.BorderType = BorderStyle.Cleared;

                rowbandstyle.GetCellFormat().SetBackColor(shadingbackcolor);
                rowbandstyle.GetCellFormat().SetForeColor(Color.FromArgb(0, 255, 255, 255));
                rowbandstyle.GetCellFormat().SetTextureStyle(TextureStyle.TextureNone);

                // Only OddColumnBanding and OddRowBanding are fetched, so no even band style
                // receives a fill or border setting here.
                return;
            }

            /// <summary>
            /// Builds a boxed coloured table with a Single 1-wide linecolor frame on the table's
            /// four outer edges. The whole table gets shadingbackcolor with opaque white bold text,
            /// and the header row gets a double top line. Odd row and column bands are boxed in
            /// linecolor on all four sides. Horizontal and Vertical table borders are not written.
            /// Unlike ApplyHeadingStyles2, no text colour is set on the style itself and the bands
            /// get no fill.
            /// </summary>
            static void ApplyColoredBorderStyles2(IStyle istyle, Color linecolor, Color shadingbackcolor)
            {
                //---------------------Paragraph------------------
                // ParagraphFormat.AfterSpacing
                (istyle as TableStyle).GetParagraphFormat().AfterSpacing = 0f;
                //ParagraphFormat.LineSpacing
                (istyle as TableStyle).GetParagraphFormat().LineSpacing = 12f;
                //ParagraphFormat.LineSpacingRule
                (istyle as TableStyle).GetParagraphFormat().LineSpacingRule = LineSpacingRule.Multiple;

                //---------------------Table------------------
                (istyle as TableStyle).GetTableFormat().SetRowBandSize(1L);
                (istyle as TableStyle).GetTableFormat().SetColumnBandSize(1L);
                (istyle as TableStyle).GetTableFormat().SetCellSpacing(0f);
                (istyle as TableStyle).GetTableFormat().GetPaddings().Top = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Bottom = 0f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Left = 5.4f;
                (istyle as TableStyle).GetTableFormat().GetPaddings().Right = 5.4f;

                //Load Border Set
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.LineWidth = 1f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.Color = linecolor;
                (istyle as TableStyle).GetTableFormat().GetBorders().Top.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.LineWidth = 1f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.Color = linecolor;
                (istyle as TableStyle).GetTableFormat().GetBorders().Bottom.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Left.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Left.LineWidth = 1f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Left.Color = linecolor;
                (istyle as TableStyle).GetTableFormat().GetBorders().Left.Space = 0f;

                (istyle as TableStyle).GetTableFormat().GetBorders().Right.BorderType = BorderStyle.Single;
                (istyle as TableStyle).GetTableFormat().GetBorders().Right.LineWidth = 1f;
                (istyle as TableStyle).GetTableFormat().GetBorders().Right.Color = linecolor;
                (istyle as TableStyle).GetTableFormat().GetBorders().Right.Space = 0f;

                // Here WholeTable carries the fill instead of the bands. It has the same spacing
                // and bold settings as in ApplyHeadingStyles2, plus white text on
                // shadingbackcolor.
                TableConditionalStyle wholetablestyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.WholeTable);
                wholetablestyle.GetParagraphFormat().BeforeSpacing = 0f;
                wholetablestyle.GetParagraphFormat().AfterSpacing = 0f;
                wholetablestyle.GetParagraphFormat().LineSpacing = 12f;
                wholetablestyle.GetParagraphFormat().LineSpacingRule = LineSpacingRule.Multiple;
                wholetablestyle.CharacterFormat.Bold = true;
                SetCharacterProperty(wholetablestyle.CharacterFormat, 60, wholetablestyle.CharacterFormat.Bold);
                wholetablestyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(wholetablestyle.CharacterFormat, 250, wholetablestyle.CharacterFormat.BoldBidi);
                // FromArgb(255, 255, 255, 255) is opaque white text. It differs from the alpha-0
                // white used as the cell fore colour two lines down, which is fully transparent.
                wholetablestyle.CharacterFormat.SetTextColor(Color.FromArgb(255, 255, 255, 255));
                wholetablestyle.GetCellFormat().SetBackColor(shadingbackcolor);
                wholetablestyle.GetCellFormat().SetForeColor(Color.FromArgb(0, 255, 255, 255));
                wholetablestyle.GetCellFormat().SetTextureStyle(TextureStyle.TextureNone);

                // HeaderRow repeats the WholeTable spacing and bold settings but gets no fill or
                // text colour; its cell format only receives borders.
                TableConditionalStyle headerrowstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.HeaderRow);
                headerrowstyle.GetParagraphFormat().BeforeSpacing = 0f;
                headerrowstyle.GetParagraphFormat().AfterSpacing = 0f;
                headerrowstyle.GetParagraphFormat().LineSpacing = 12f;
                headerrowstyle.GetParagraphFormat().LineSpacingRule = LineSpacingRule.Multiple;
                headerrowstyle.CharacterFormat.Bold = true;
                SetCharacterProperty(headerrowstyle.CharacterFormat, 60, headerrowstyle.CharacterFormat.Bold);
                headerrowstyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(headerrowstyle.CharacterFormat, 250, headerrowstyle.CharacterFormat.BoldBidi);
                // The header top edge is Double and 0.75 wide, while bottom, left and right are
                // Single and 1 wide, all in linecolor. Example: with Color.Navy the header's cell
                // format stores a navy double top edge and single navy edges on its other three
                // sides.
                headerrowstyle.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Double;
                headerrowstyle.GetCellFormat().GetBorders().Top.LineWidth = 0.75f;
                headerrowstyle.GetCellFormat().GetBorders().Top.Color = linecolor;
                headerrowstyle.GetCellFormat().GetBorders().Top.Space = 0f;

                headerrowstyle.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                headerrowstyle.GetCellFormat().GetBorders().Bottom.LineWidth = 1f;
                headerrowstyle.GetCellFormat().GetBorders().Bottom.Color = linecolor;
                headerrowstyle.GetCellFormat().GetBorders().Bottom.Space = 0f;

                headerrowstyle.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Single;
                headerrowstyle.GetCellFormat().GetBorders().Left.LineWidth = 1f;
                headerrowstyle.GetCellFormat().GetBorders().Left.Color = linecolor;
                headerrowstyle.GetCellFormat().GetBorders().Left.Space = 0f;

                headerrowstyle.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Single;
                headerrowstyle.GetCellFormat().GetBorders().Right.LineWidth = 1f;
                headerrowstyle.GetCellFormat().GetBorders().Right.Color = linecolor;
                headerrowstyle.GetCellFormat().GetBorders().Right.Space = 0f;

                // As in ApplyHeadingStyles2, FirstColumn and LastRow only turn on Bold and
                // BoldBidi, each followed by its SetCharacterProperty call.
                TableConditionalStyle firstcolumnstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.FirstColumn);
                firstcolumnstyle.CharacterFormat.Bold = true;
                SetCharacterProperty(firstcolumnstyle.CharacterFormat, 60, firstcolumnstyle.CharacterFormat.Bold);
                firstcolumnstyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(firstcolumnstyle.CharacterFormat, 250, firstcolumnstyle.CharacterFormat.BoldBidi);

                TableConditionalStyle lastrowstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.LastRow);
                lastrowstyle.CharacterFormat.Bold = true;
                SetCharacterProperty(lastrowstyle.CharacterFormat, 60, lastrowstyle.CharacterFormat.Bold);
                lastrowstyle.CharacterFormat.BoldBidi = true;
                SetCharacterProperty(lastrowstyle.CharacterFormat, 250, lastrowstyle.CharacterFormat.BoldBidi);

                // The odd column band boxes its cells with Single, 1-wide linecolor edges on all
                // four sides instead of clearing them. No back colour, fore colour or texture is
                // written for it.
                TableConditionalStyle columnbandstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.OddColumnBanding);
                columnbandstyle.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
                columnbandstyle.GetCellFormat().GetBorders().Top.LineWidth = 1f;
                columnbandstyle.GetCellFormat().GetBorders().Top.Color = linecolor;
                columnbandstyle.GetCellFormat().GetBorders().Top.Space = 0f;

                columnbandstyle.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                columnbandstyle.GetCellFormat().GetBorders().Bottom.LineWidth = 1f;
                columnbandstyle.GetCellFormat().GetBorders().Bottom.Color = linecolor;
                columnbandstyle.GetCellFormat().GetBorders().Bottom.Space = 0f;

                columnbandstyle.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Single;
                columnbandstyle.GetCellFormat().GetBorders().Left.LineWidth = 1f;
                columnbandstyle.GetCellFormat().GetBorders().Left.Color = linecolor;
                columnbandstyle.GetCellFormat().GetBorders().Left.Space = 0f;

                columnbandstyle.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Single;
                columnbandstyle.GetCellFormat().GetBorders().Right.LineWidth = 1f;
                columnbandstyle.GetCellFormat().GetBorders().Right.Color = linecolor;
                columnbandstyle.GetCellFormat().GetBorders().Right.Space = 0f;

                // Row banding repeats the column banding border set edge for edge, with the same
                // width, colour and zero spacing.
                TableConditionalStyle rowbandstyle = (istyle as TableStyle).GetConditionalStyle(BuiltinStyleIds.OddRowBanding);
                rowbandstyle.GetCellFormat().GetBorders().Top.BorderType = BorderStyle.Single;
                rowbandstyle.GetCellFormat().GetBorders().Top.LineWidth = 1f;
                rowbandstyle.GetCellFormat().GetBorders().Top.Color = linecolor;
                rowbandstyle.GetCellFormat().GetBorders().Top.Space = 0f;

                rowbandstyle.GetCellFormat().GetBorders().Bottom.BorderType = BorderStyle.Single;
                rowbandstyle.GetCellFormat().GetBorders().Bottom.LineWidth = 1f;
                rowbandstyle.GetCellFormat().GetBorders().Bottom.Color = linecolor;
                rowbandstyle.GetCellFormat().GetBorders().Bottom.Space = 0f;

                rowbandstyle.GetCellFormat().GetBorders().Left.BorderType = BorderStyle.Single;
                rowbandstyle.GetCellFormat().GetBorders().Left.LineWidth = 1f;
                rowbandstyle.GetCellFormat().GetBorders().Left.Color = linecolor;
                rowbandstyle.GetCellFormat().GetBorders().Left.Space = 0f;

                // Right is the last edge written. Horizontal and Vertical cell borders of both
                // band styles are never set here and keep their prior values.
                rowbandstyle.GetCellFormat().GetBorders().Right.BorderType = BorderStyle.Single;
                rowbandstyle.GetCellFormat().GetBorders().Right.LineWidth = 1f;
                rowbandstyle.GetCellFormat().GetBorders().Right.Color = linecolor;
                rowbandstyle.GetCellFormat().GetBorders().Right.Space = 0f;
            }
        }
    }
}
