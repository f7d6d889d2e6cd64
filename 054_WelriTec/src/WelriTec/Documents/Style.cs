/*
 * Builds the look of built-in table styles in two private static helpers of the nested loader,
 * each writing straight into the properties of the style it is given. Both first set base
 * paragraph spacing, band sizes, cell paddings and table-wide borders, then add a fixed run of
 * conditional styles by id (WholeTable, HeaderRow, FirstColumn, LastRow, OddColumnBanding,
 * OddRowBanding, EvenRowBanding) and fill each one. The first helper draws borders in
 * colorToFormat on nearly every conditional style and shades the banding styles with
 * colorFormatted. The second shades the WholeTable conditional style with colorFormatted and white
 * text, shades banding with its extra color argument, and clears most inner borders. Both cast the
 * style with "as BuiltinStyle" on every access, so passing any other IStyle gives null and a
 * NullReferenceException on the first property write.
 */
using System;
using WelriTec.Interface;
using WelriTec.Documents.XML;
using WelriTec.Formatting;
using WelriTec.Fields;
using System.Drawing;


namespace WelriTec.Documents
{
    /// <summary>
    /// Represents style of a document, which is a collection of character and paragraph formatting instructions that you name and store as a set. 
    /// </summary>
    public abstract partial class Style : DocumentSerializable, IStyle
    {
        #region BuiltinStyleLoader
        /// <summary>
        /// Applies the formatting of built-in table styles.
        /// </summary>
        public partial class BuiltinStyleLoader
        {

            #region  Methods--private

            /// <summary>
            /// Applies table formatting with bordered conditional styles and shaded bands
            /// </summary>
            /// <param name="style">current style</param>
            /// <param name="colorToFormat">color to format style</param>
            /// <param name="colorFormatted">background color to format style</param>
            private static void ApplyHeadingStyles(IStyle style, Color colorToFormat, Color colorFormatted)
            {
                //Paragraph	
                (style as BuiltinStyle).ParagraphFormat.AfterSpacing = 0;
                (style as BuiltinStyle).ParagraphFormat.LineSpacing = 12;
                (style as BuiltinStyle).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                //Table
                (style as BuiltinStyle).TableProperties.RowBandSize = 1;
                (style as BuiltinStyle).TableProperties.ColumnBandSize = 1;
                (style as BuiltinStyle).TableProperties.LeftIndent = 0;
                (style as BuiltinStyle).TableProperties.Paddings.Top = 0;
                (style as BuiltinStyle).TableProperties.Paddings.Bottom = 0;
                (style as BuiltinStyle).TableProperties.Paddings.Left = 5.4f;
                (style as BuiltinStyle).TableProperties.Paddings.Right = 5.4f;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.Space = 0;

                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.Space = 0;

                (style as BuiltinStyle).TableProperties.TableBorders.Left.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Left.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Left.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Left.Space = 0;

                (style as BuiltinStyle).TableProperties.TableBorders.Right.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Right.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Right.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Right.Space = 0;

                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.Space = 0;

                (style as BuiltinStyle).TableProperties.TableBorders.Vertical.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Vertical.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Vertical.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Vertical.Space = 0;
                // The first conditional style added is the one keyed by
                // BuiltinStyleIds.WholeTable; the local name is only a handle, and the id passed
                // to AddConditionalStyle alone decides which part of the table these settings
                // belong to.
                ConditionalFormattingStyle cFirstColumn = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.WholeTable);
                // Spacing is zeroed before and after and the line spacing is set again here, so
                // this conditional style carries its own paragraph values rather than relying on
                // the base values set on the style above.
                cFirstColumn.ParagraphFormat.BeforeSpacing = 0;
                cFirstColumn.ParagraphFormat.AfterSpacing = 0;
                cFirstColumn.ParagraphFormat.LineSpacing = 12;
                cFirstColumn.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                // Bold is assigned first, then SetBoldValue gets the same character format, the
                // key 0x3C and the value read back from Bold; the BoldBidi pair below does the
                // same with 0x0FA, so each property and its keyed entry are written together.
                cFirstColumn.CharacterFormat.Bold = true;
                SetBoldValue(cFirstColumn.CharacterFormat, 0x3C, cFirstColumn.CharacterFormat.Bold);
                cFirstColumn.CharacterFormat.BoldBidi = true;
                SetBoldValue(cFirstColumn.CharacterFormat, 0x0FA, cFirstColumn.CharacterFormat.BoldBidi);
                // The outer edges of this conditional style are drawn in colorToFormat with zero
                // spacing; only the bottom edge, set just below, differs in width.
                cFirstColumn.TableFormat.Borders.Top.BorderType = BorderStyle.Single;
                cFirstColumn.TableFormat.Borders.Top.LineWidth = 1;
                cFirstColumn.TableFormat.Borders.Top.Color = colorToFormat;
                cFirstColumn.TableFormat.Borders.Top.Space = 0;
                cFirstColumn.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                // The bottom border here is 2.25 where every other border in this method is 1 or
                // 0.75, giving this conditional style a heavier lower edge.
                cFirstColumn.TableFormat.Borders.Bottom.LineWidth = 2.25f;
                cFirstColumn.TableFormat.Borders.Bottom.Color = colorToFormat;
                cFirstColumn.TableFormat.Borders.Bottom.Space = 0;
                cFirstColumn.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                cFirstColumn.TableFormat.Borders.Left.LineWidth = 1;
                cFirstColumn.TableFormat.Borders.Left.Color = colorToFormat;
                cFirstColumn.TableFormat.Borders.Left.Space = 0;
                cFirstColumn.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                cFirstColumn.TableFormat.Borders.Right.LineWidth = 1;
                cFirstColumn.TableFormat.Borders.Right.Color = colorToFormat;
                cFirstColumn.TableFormat.Borders.Right.Space = 0;
                // Horizontal is set to Cleared with no width, colour or space, so it removes inner
                // horizontal lines for this region instead of drawing them.
                cFirstColumn.TableFormat.Borders.Horizontal.BorderType = BorderStyle.Cleared;
                // Vertical stays a single line in colorToFormat, so inner column dividers remain
                // while the horizontal dividers above are cleared.
                cFirstColumn.TableFormat.Borders.Vertical.BorderType = BorderStyle.Single;
                cFirstColumn.TableFormat.Borders.Vertical.LineWidth = 1;
                cFirstColumn.TableFormat.Borders.Vertical.Color = colorToFormat;
                cFirstColumn.TableFormat.Borders.Vertical.Space = 0;

                // The HeaderRow conditional style repeats the paragraph and bold settings of the
                // previous one but differs in its top border.
                ConditionalFormattingStyle firstRow = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.HeaderRow);
                firstRow.ParagraphFormat.BeforeSpacing = 0;
                firstRow.ParagraphFormat.AfterSpacing = 0;
                firstRow.ParagraphFormat.LineSpacing = 12;
                firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                firstRow.CharacterFormat.Bold = true;
                SetBoldValue(firstRow.CharacterFormat, 0x3c, firstRow.CharacterFormat.Bold);
                firstRow.CharacterFormat.BoldBidi = true;
                SetBoldValue(firstRow.CharacterFormat, 0x0fa, firstRow.CharacterFormat.BoldBidi);
                // The top edge here is Double at width 0.75, the only double border in this
                // method; every other edge of this conditional style is a single line of width 1.
                firstRow.TableFormat.Borders.Top.BorderType = BorderStyle.Double;
                firstRow.TableFormat.Borders.Top.LineWidth = 0.75f;
                firstRow.TableFormat.Borders.Top.Color = colorToFormat;
                firstRow.TableFormat.Borders.Top.Space = 0;
                firstRow.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                firstRow.TableFormat.Borders.Bottom.LineWidth = 1;
                firstRow.TableFormat.Borders.Bottom.Color = colorToFormat;
                firstRow.TableFormat.Borders.Bottom.Space = 0;
                firstRow.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                firstRow.TableFormat.Borders.Left.LineWidth = 1;
                firstRow.TableFormat.Borders.Left.Color = colorToFormat;
                firstRow.TableFormat.Borders.Left.Space = 0;
                firstRow.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                firstRow.TableFormat.Borders.Right.LineWidth = 1;
                firstRow.TableFormat.Borders.Right.Color = colorToFormat;
                firstRow.TableFormat.Borders.Right.Space = 0;
                // As with the WholeTable entry, inner horizontal lines are cleared while inner
                // vertical lines below are kept.
                firstRow.TableFormat.Borders.Horizontal.BorderType = BorderStyle.Cleared;
                firstRow.TableFormat.Borders.Vertical.BorderType = BorderStyle.Single;
                firstRow.TableFormat.Borders.Vertical.LineWidth = 1;
                firstRow.TableFormat.Borders.Vertical.Color = colorToFormat;
                firstRow.TableFormat.Borders.Vertical.Space = 0;
                // The FirstColumn conditional style only makes text bold through the same
                // Bold/BoldBidi pairs; it sets no borders or shading, so those come from the
                // table-wide and other settings.
                ConditionalFormattingStyle lastColumn = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.FirstColumn);
                lastColumn.CharacterFormat.Bold = true;
                SetBoldValue(lastColumn.CharacterFormat, 0x3C, lastColumn.CharacterFormat.Bold);
                lastColumn.CharacterFormat.BoldBidi = true;
                SetBoldValue(lastColumn.CharacterFormat, 0x0FA, lastColumn.CharacterFormat.BoldBidi);
                // The LastRow conditional style is bold and draws all four outer edges as single
                // lines of width 1 in colorToFormat; it leaves inner horizontal and vertical
                // borders unset.
                ConditionalFormattingStyle evenColumn = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.LastRow);
                evenColumn.CharacterFormat.Bold = true;
                SetBoldValue(evenColumn.CharacterFormat, 0x3C, evenColumn.CharacterFormat.Bold);
                evenColumn.CharacterFormat.BoldBidi = true;
                SetBoldValue(evenColumn.CharacterFormat, 0x0FA, evenColumn.CharacterFormat.BoldBidi);
                // Each of the four edges follows the same four writes: border type, line width,
                // colour, then space of zero.
                evenColumn.TableFormat.Borders.Top.BorderType = BorderStyle.Single;
                evenColumn.TableFormat.Borders.Top.LineWidth = 1;
                evenColumn.TableFormat.Borders.Top.Color = colorToFormat;
                evenColumn.TableFormat.Borders.Top.Space = 0;
                evenColumn.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                evenColumn.TableFormat.Borders.Bottom.LineWidth = 1;
                evenColumn.TableFormat.Borders.Bottom.Color = colorToFormat;
                evenColumn.TableFormat.Borders.Bottom.Space = 0;
                evenColumn.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                evenColumn.TableFormat.Borders.Left.LineWidth = 1;
                evenColumn.TableFormat.Borders.Left.Color = colorToFormat;
                evenColumn.TableFormat.Borders.Left.Space = 0;
                evenColumn.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                evenColumn.TableFormat.Borders.Right.LineWidth = 1;
                evenColumn.TableFormat.Borders.Right.Color = colorToFormat;
                evenColumn.TableFormat.Borders.Right.Space = 0;

                // The OddColumnBanding conditional style draws all four outer edges and then
                // shades its background with colorFormatted.
                ConditionalFormattingStyle evenRow = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.OddColumnBanding);
                evenRow.TableFormat.Borders.Top.BorderType = BorderStyle.Single;
                evenRow.TableFormat.Borders.Top.LineWidth = 1;
                evenRow.TableFormat.Borders.Top.Color = colorToFormat;
                evenRow.TableFormat.Borders.Top.Space = 0;
                evenRow.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                evenRow.TableFormat.Borders.Bottom.LineWidth = 1;
                evenRow.TableFormat.Borders.Bottom.Color = colorToFormat;
                evenRow.TableFormat.Borders.Bottom.Space = 0;
                evenRow.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                evenRow.TableFormat.Borders.Left.LineWidth = 1;
                evenRow.TableFormat.Borders.Left.Color = colorToFormat;
                evenRow.TableFormat.Borders.Left.Space = 0;
                evenRow.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                evenRow.TableFormat.Borders.Right.LineWidth = 1;
                evenRow.TableFormat.Borders.Right.Color = colorToFormat;
                evenRow.TableFormat.Borders.Right.Space = 0;
                // colorFormatted is used only as a background fill in this method; borders use
                // colorToFormat throughout.
                evenRow.TableFormat.BackgroundPatternColor = colorFormatted;
                // The foreground pattern colour has alpha 0, so it is fully transparent, and with
                // the texture set to none just below, only the background colour shows.
                evenRow.TableFormat.ForegroundPatternColor = Color.FromArgb(0x0, 0xff, 0xff, 0xff);
                // TextureNone means no pattern overlay; the same three shading writes recur for
                // every shaded conditional style in both methods.
                evenRow.TableFormat.Texture = TextureStyle.TextureNone;

                // The OddRowBanding conditional style draws the four outer edges and, unlike the
                // OddColumnBanding one, also sets the inner vertical border.
                ConditionalFormattingStyle oddRow = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.OddRowBanding);
                oddRow.TableFormat.Borders.Top.BorderType = BorderStyle.Single;
                oddRow.TableFormat.Borders.Top.LineWidth = 1;
                oddRow.TableFormat.Borders.Top.Color = colorToFormat;
                oddRow.TableFormat.Borders.Top.Space = 0;
                oddRow.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                oddRow.TableFormat.Borders.Bottom.LineWidth = 1;
                oddRow.TableFormat.Borders.Bottom.Color = colorToFormat;
                oddRow.TableFormat.Borders.Bottom.Space = 0;
                oddRow.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                oddRow.TableFormat.Borders.Left.LineWidth = 1;
                oddRow.TableFormat.Borders.Left.Color = colorToFormat;
                oddRow.TableFormat.Borders.Left.Space = 0;
                oddRow.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                oddRow.TableFormat.Borders.Right.LineWidth = 1;
                oddRow.TableFormat.Borders.Right.Color = colorToFormat;
                oddRow.TableFormat.Borders.Right.Space = 0;
                // The inner vertical line is a single colorToFormat line of width 1, while no
                // inner horizontal border is set for this region.
                oddRow.TableFormat.Borders.Vertical.BorderType = BorderStyle.Single;
                oddRow.TableFormat.Borders.Vertical.LineWidth = 1;
                oddRow.TableFormat.Borders.Vertical.Color = colorToFormat;
                oddRow.TableFormat.Borders.Vertical.Space = 0;

                // Odd row bands get the same colorFormatted shading as odd column bands, with the
                // same transparent foreground and no texture.
                oddRow.TableFormat.BackgroundPatternColor = colorFormatted;
                oddRow.TableFormat.ForegroundPatternColor = Color.FromArgb(0x0, 0xff, 0xff, 0xff);
                oddRow.TableFormat.Texture = TextureStyle.TextureNone;

                // The EvenRowBanding conditional style repeats the borders of the odd row band,
                // including the inner vertical line, but sets no shading, so even rows differ from
                // odd rows only by the missing fill.
                ConditionalFormattingStyle evenRowBand = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.EvenRowBanding);
                evenRowBand.TableFormat.Borders.Top.BorderType = BorderStyle.Single;
                evenRowBand.TableFormat.Borders.Top.LineWidth = 1;
                evenRowBand.TableFormat.Borders.Top.Color = colorToFormat;
                evenRowBand.TableFormat.Borders.Top.Space = 0;
                evenRowBand.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                evenRowBand.TableFormat.Borders.Bottom.LineWidth = 1;
                evenRowBand.TableFormat.Borders.Bottom.Color = colorToFormat;
                evenRowBand.TableFormat.Borders.Bottom.Space = 0;
                evenRowBand.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                evenRowBand.TableFormat.Borders.Left.LineWidth = 1;
                evenRowBand.TableFormat.Borders.Left.Color = colorToFormat;
                evenRowBand.TableFormat.Borders.Left.Space = 0;
                evenRowBand.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                evenRowBand.TableFormat.Borders.Right.LineWidth = 1;
                evenRowBand.TableFormat.Borders.Right.Color = colorToFormat;
                evenRowBand.TableFormat.Borders.Right.Space = 0;
                // This vertical border is the last write in the method; nothing in the method
                // depends on the order of the conditional styles beyond the order they are added.
                evenRowBand.TableFormat.Borders.Vertical.BorderType = BorderStyle.Single;
                evenRowBand.TableFormat.Borders.Vertical.LineWidth = 1;
                evenRowBand.TableFormat.Borders.Vertical.Color = colorToFormat;
                evenRowBand.TableFormat.Borders.Vertical.Space = 0;

            }

            /// <summary>
            /// Applies table formatting with a shaded header row and shaded bands
            /// </summary>
            /// <param name="style">current style</param>
            /// <param name="colorToFormat">color to format style</param>
            /// <param name="colorFormatted">background color to format style</param>
            /// <param name="color">background color of the bands</param>
            private static void ApplyHeadingStylesWithShading(IStyle style, Color colorToFormat, Color colorFormatted, Color color)
            {

                //Paragraph	
                (style as BuiltinStyle).ParagraphFormat.AfterSpacing = 0;
                (style as BuiltinStyle).ParagraphFormat.LineSpacing = 12;
                (style as BuiltinStyle).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                //Table
                (style as BuiltinStyle).TableProperties.RowBandSize = 1;
                (style as BuiltinStyle).TableProperties.ColumnBandSize = 1;
                (style as BuiltinStyle).TableProperties.LeftIndent = 0;
                (style as BuiltinStyle).TableProperties.Paddings.Top = 0;
                (style as BuiltinStyle).TableProperties.Paddings.Bottom = 0;
                (style as BuiltinStyle).TableProperties.Paddings.Left = 5.4f;
                (style as BuiltinStyle).TableProperties.Paddings.Right = 5.4f;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Top.Space = 0;
                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Bottom.Space = 0;
                (style as BuiltinStyle).TableProperties.TableBorders.Left.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Left.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Left.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Left.Space = 0;
                (style as BuiltinStyle).TableProperties.TableBorders.Right.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Right.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Right.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Right.Space = 0;
                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.BorderType = BorderStyle.Single;
                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.LineWidth = 1;
                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.Color = colorToFormat;
                (style as BuiltinStyle).TableProperties.TableBorders.Horizontal.Space = 0;
                // In this method the WholeTable conditional style carries the shading, white text
                // and cleared inner borders, so it takes over what the banded regions did in the
                // method above.
                ConditionalFormattingStyle firstCel = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.WholeTable);
                // Paragraph spacing and line rule are set here just as in the first method, with
                // before and after spacing both zero.
                firstCel.ParagraphFormat.BeforeSpacing = 0;
                firstCel.ParagraphFormat.AfterSpacing = 0;
                firstCel.ParagraphFormat.LineSpacing = 12;
                firstCel.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                // Bold and BoldBidi are each assigned and then passed to SetBoldValue with the
                // keys 0x3C and 0x0FA, matching the pattern used for every bold region in this
                // file.
                firstCel.CharacterFormat.Bold = true;
                SetBoldValue(firstCel.CharacterFormat, 0x3C, firstCel.CharacterFormat.Bold);
                firstCel.CharacterFormat.BoldBidi = true;
                SetBoldValue(firstCel.CharacterFormat, 0x0FA, firstCel.CharacterFormat.BoldBidi);
                // Text colour is opaque white, with alpha, red, green and blue all 0xFF; it is set
                // only on this conditional style, so other regions keep their own text colour.
                firstCel.CharacterFormat.TextColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
                // The four outer edges are single lines of width 1 in colorToFormat, like the
                // table-wide borders above.
                firstCel.TableFormat.Borders.Top.BorderType = BorderStyle.Single;
                firstCel.TableFormat.Borders.Top.LineWidth = 1;
                firstCel.TableFormat.Borders.Top.Color = colorToFormat;
                firstCel.TableFormat.Borders.Top.Space = 0;
                firstCel.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                firstCel.TableFormat.Borders.Bottom.LineWidth = 1;
                firstCel.TableFormat.Borders.Bottom.Color = colorToFormat;
                firstCel.TableFormat.Borders.Bottom.Space = 0;
                firstCel.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                firstCel.TableFormat.Borders.Left.LineWidth = 1;
                firstCel.TableFormat.Borders.Left.Color = colorToFormat;
                firstCel.TableFormat.Borders.Left.Space = 0;
                firstCel.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                firstCel.TableFormat.Borders.Right.LineWidth = 1;
                firstCel.TableFormat.Borders.Right.Color = colorToFormat;
                firstCel.TableFormat.Borders.Right.Space = 0;
                // Both inner horizontal and inner vertical lines are cleared here, whereas the
                // first method keeps the vertical ones for this id.
                firstCel.TableFormat.Borders.Horizontal.BorderType = BorderStyle.Cleared;
                firstCel.TableFormat.Borders.Vertical.BorderType = BorderStyle.Cleared;
                // colorFormatted fills this region; the extra color argument is kept for the
                // banding styles further down.
                firstCel.TableFormat.BackgroundPatternColor = colorFormatted;
                // The transparent white foreground and TextureNone let the background colour show
                // unpatterned.
                firstCel.TableFormat.ForegroundPatternColor = Color.FromArgb(0x0, 0xff, 0xff, 0xff);
                firstCel.TableFormat.Texture = TextureStyle.TextureNone;
                // The HeaderRow conditional style keeps the bold text and double top edge of the
                // first method but clears both inner border directions.
                ConditionalFormattingStyle secondC = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.HeaderRow);
                secondC.ParagraphFormat.BeforeSpacing = 0;
                secondC.ParagraphFormat.AfterSpacing = 0;
                secondC.ParagraphFormat.LineSpacing = 12;
                secondC.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                secondC.CharacterFormat.Bold = true;
                SetBoldValue(secondC.CharacterFormat, 0x3C, secondC.CharacterFormat.Bold);
                secondC.CharacterFormat.BoldBidi = true;
                SetBoldValue(secondC.CharacterFormat, 0x0FA, secondC.CharacterFormat.BoldBidi);
                // Double at width 0.75 is the only non-single border in this method, as in the
                // first one.
                secondC.TableFormat.Borders.Top.BorderType = BorderStyle.Double;
                secondC.TableFormat.Borders.Top.LineWidth = 0.75f;
                secondC.TableFormat.Borders.Top.Color = colorToFormat;
                secondC.TableFormat.Borders.Top.Space = 0;
                secondC.TableFormat.Borders.Bottom.BorderType = BorderStyle.Single;
                secondC.TableFormat.Borders.Bottom.LineWidth = 1;
                secondC.TableFormat.Borders.Bottom.Color = colorToFormat;
                secondC.TableFormat.Borders.Bottom.Space = 0;
                secondC.TableFormat.Borders.Left.BorderType = BorderStyle.Single;
                secondC.TableFormat.Borders.Left.LineWidth = 1;
                secondC.TableFormat.Borders.Left.Color = colorToFormat;
                secondC.TableFormat.Borders.Left.Space = 0;
                secondC.TableFormat.Borders.Right.BorderType = BorderStyle.Single;
                secondC.TableFormat.Borders.Right.LineWidth = 1;
                secondC.TableFormat.Borders.Right.Color = colorToFormat;
                secondC.TableFormat.Borders.Right.Space = 0;
                // Clearing both inner directions here removes the vertical lines that the first
                // method keeps for the same id.
                secondC.TableFormat.Borders.Horizontal.BorderType = BorderStyle.Cleared;
                secondC.TableFormat.Borders.Vertical.BorderType = BorderStyle.Cleared;
                // The FirstColumn conditional style sets only the two bold pairs, with no borders
                // or shading.
                ConditionalFormattingStyle thirdC = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.FirstColumn);
                thirdC.CharacterFormat.Bold = true;
                SetBoldValue(thirdC.CharacterFormat, 0x3C, thirdC.CharacterFormat.Bold);
                thirdC.CharacterFormat.BoldBidi = true;
                SetBoldValue(thirdC.CharacterFormat, 0x0FA, thirdC.CharacterFormat.BoldBidi);
                // The LastRow conditional style is also bold only here; unlike the first method it
                // sets no borders, so its edges come from other settings.
                ConditionalFormattingStyle text4 = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.LastRow);
                text4.CharacterFormat.Bold = true;
                SetBoldValue(text4.CharacterFormat, 0x3C, text4.CharacterFormat.Bold);
                text4.CharacterFormat.BoldBidi = true;
                SetBoldValue(text4.CharacterFormat, 0x0FA, text4.CharacterFormat.BoldBidi);
                // The OddColumnBanding conditional style sets only shading, taken from the color
                // argument, and no borders.
                ConditionalFormattingStyle evenRow = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.OddColumnBanding);
                // Banded regions use color, not colorFormatted, which lets a caller pick a band
                // fill separate from the one given to the WholeTable entry.
                evenRow.TableFormat.BackgroundPatternColor = color;
                evenRow.TableFormat.ForegroundPatternColor = Color.FromArgb(0x0, 0xff, 0xff, 0xff);
                evenRow.TableFormat.Texture = TextureStyle.TextureNone;
                // The OddRowBanding conditional style clears inner borders and applies the same
                // color shading as the odd column band.
                ConditionalFormattingStyle oddRow = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.OddRowBanding);
                // Clearing both inner directions here removes the horizontal dividers drawn by the
                // table-wide borders inside odd row bands.
                oddRow.TableFormat.Borders.Horizontal.BorderType = BorderStyle.Cleared;
                oddRow.TableFormat.Borders.Vertical.BorderType = BorderStyle.Cleared;
                oddRow.TableFormat.BackgroundPatternColor = color;
                oddRow.TableFormat.ForegroundPatternColor = Color.FromArgb(0x0, 0xff, 0xff, 0xff);
                oddRow.TableFormat.Texture = TextureStyle.TextureNone;
                // The EvenRowBanding conditional style only clears inner borders and sets no
                // shading, so even rows stay unfilled while odd rows carry color.
                ConditionalFormattingStyle evenRowBand = (style as BuiltinStyle).AddConditionalStyle(BuiltinStyleIds.EvenRowBanding);
                // With both inner directions cleared in odd and even row bands, banded rows lose
                // the inner dividers from the table-wide settings, and only the alternate fill
                // sets them apart.
                evenRowBand.TableFormat.Borders.Horizontal.BorderType = BorderStyle.Cleared;
                evenRowBand.TableFormat.Borders.Vertical.BorderType = BorderStyle.Cleared;

            }
            #endregion

        }
        #endregion
    }
}
