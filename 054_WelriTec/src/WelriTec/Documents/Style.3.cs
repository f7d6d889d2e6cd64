/*
 * Fills a table style with built-in formatting through two private static routines that differ in
 * how many borders they draw. Both first write paragraph spacing, row settings and base cell
 * shading on the TableStyle itself. They then obtain six conditional regions through method_61
 * (whole table, header row, first column, last row, odd and even row banding) and set each
 * region's character format, borders and shading in turn. The three Color arguments pick the
 * shading of the table, of the emphasised regions and of the banded rows, while every border
 * colour is a fixed opaque white. Nothing is returned, and all changes land on the passed style
 * object.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents.XML;
using WelriTec.Interface;

namespace WelriTec.Documents
{
    public abstract partial class Style : DocumentSerializable, IStyle
    {
        #region Buildin Methods
        /// <summary>
        /// Create the buildin style
        /// </summary>
        public partial class BuiltinStyleLoader
        {
            /// <summary>
            /// Gives a table style a fully bordered look. The style must be a TableStyle, because
            /// each `as` cast gives null otherwise and the first property access throws
            /// NullReferenceException before anything is written. The prologue sets spacing, the
            /// method_102, method_100 and method_96 row values, and method_92 margins of Top 0,
            /// Bottom 0, Left 5.4 and Right 5.4. It then draws all six method_91 row borders, with
            /// the outer edges at width 1 and Horizontal and Vertical at 0.75, and gives the table
            /// shading tableShading, a fully transparent white (alpha 0) and TextureNone.
            /// </summary>
            private static void ApplyFullBorderStyles(IStyle style, Color tableShading, Color headerShading, Color bandShading)
            {
                (style as TableStyle).ParagraphFormat.AfterSpacing = 0f;
                (style as TableStyle).ParagraphFormat.LineSpacing = 12f;
                (style as TableStyle).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                (style as TableStyle).GetRowFormat().method_102(1L);
                (style as TableStyle).GetRowFormat().method_100(1L);
                (style as TableStyle).GetRowFormat().method_96(0f);
                (style as TableStyle).GetRowFormat().method_92().Top = 0f;
                (style as TableStyle).GetRowFormat().method_92().Bottom = 0f;
                (style as TableStyle).GetRowFormat().method_92().Left = 5.4f;
                (style as TableStyle).GetRowFormat().method_92().Right = 5.4f;
                (style as TableStyle).GetRowFormat().method_91().Top.BorderType = BorderStyle.Single;
                (style as TableStyle).GetRowFormat().method_91().Top.LineWidth = 1f;
                (style as TableStyle).GetRowFormat().method_91().Top.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                (style as TableStyle).GetRowFormat().method_91().Top.Space = 0f;
                (style as TableStyle).GetRowFormat().method_91().Bottom.BorderType = BorderStyle.Single;
                (style as TableStyle).GetRowFormat().method_91().Bottom.LineWidth = 1f;
                (style as TableStyle).GetRowFormat().method_91().Bottom.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                (style as TableStyle).GetRowFormat().method_91().Bottom.Space = 0f;
                (style as TableStyle).GetRowFormat().method_91().Left.BorderType = BorderStyle.Single;
                (style as TableStyle).GetRowFormat().method_91().Left.LineWidth = 1f;
                (style as TableStyle).GetRowFormat().method_91().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                (style as TableStyle).GetRowFormat().method_91().Left.Space = 0f;
                (style as TableStyle).GetRowFormat().method_91().Right.BorderType = BorderStyle.Single;
                (style as TableStyle).GetRowFormat().method_91().Right.LineWidth = 1f;
                (style as TableStyle).GetRowFormat().method_91().Right.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                (style as TableStyle).GetRowFormat().method_91().Right.Space = 0f;
                (style as TableStyle).GetRowFormat().method_91().Horizontal.BorderType = BorderStyle.Single;
                (style as TableStyle).GetRowFormat().method_91().Horizontal.LineWidth = 0.75f;
                (style as TableStyle).GetRowFormat().method_91().Horizontal.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                (style as TableStyle).GetRowFormat().method_91().Horizontal.Space = 0f;
                (style as TableStyle).GetRowFormat().method_91().Vertical.BorderType = BorderStyle.Single;
                (style as TableStyle).GetRowFormat().method_91().Vertical.LineWidth = 0.75f;
                (style as TableStyle).GetRowFormat().method_91().Vertical.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                (style as TableStyle).GetRowFormat().method_91().Vertical.Space = 0f;
                (style as TableStyle).TableCellShadingSetting.method_76(tableShading);
                (style as TableStyle).TableCellShadingSetting.method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                (style as TableStyle).TableCellShadingSetting.method_80(TextureStyle.TextureNone);
                // The whole-table region gets bold, non-italic text in both the plain and Bidi
                // variants and white text through method_70. It also gets its own border set and
                // headerShading rather than tableShading, which goes only to the table's own cell
                // shading above.
                TableConditionalStyle wholeTable = (style as TableStyle).method_61(BuiltinStyleIds.WholeTable);
                wholeTable.CharacterFormat.Bold = true;
                // Each property assignment is followed by smethod_63 with the same
                // CharacterFormat, a fixed number and the property read back, so the call receives
                // the value just set; swapping the two lines would pass the earlier value instead.
                // The numbers stay tied to one property throughout this file: 60 with Bold, 250
                // with BoldBidi, 70 with Italic and 260 with ItalicBidi. A change to one side of a
                // pair needs the matching change to the other.
                smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
                wholeTable.CharacterFormat.BoldBidi = true;
                smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
                // Italic is written as false rather than left alone, and the false value still
                // goes through smethod_63 with its number, just like the true values above.
                wholeTable.CharacterFormat.Italic = false;
                smethod_63(wholeTable.CharacterFormat, 70, wholeTable.CharacterFormat.Italic);
                wholeTable.CharacterFormat.ItalicBidi = false;
                smethod_63(wholeTable.CharacterFormat, 260, wholeTable.CharacterFormat.ItalicBidi);
                // method_70 receives opaque white (alpha 255, red, green and blue 255), and so do
                // the header row, first column and last row in this routine.
                wholeTable.CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                // A drawn edge takes four writes: BorderType Single, LineWidth, Color and Space 0.
                // An edge set to Cleared takes only its BorderType, with no width, colour or space
                // written.
                wholeTable.method_53().method_81().Top.BorderType = BorderStyle.Single;
                wholeTable.method_53().method_81().Top.LineWidth = 1f;
                wholeTable.method_53().method_81().Top.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                wholeTable.method_53().method_81().Top.Space = 0f;
                wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                // Bottom is 3 wide against 1 on Top, Left, Right and Vertical, so it is the one
                // heavy edge of the whole-table region.
                wholeTable.method_53().method_81().Bottom.LineWidth = 3f;
                wholeTable.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                wholeTable.method_53().method_81().Bottom.Space = 0f;
                wholeTable.method_53().method_81().Left.BorderType = BorderStyle.Single;
                wholeTable.method_53().method_81().Left.LineWidth = 1f;
                wholeTable.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                wholeTable.method_53().method_81().Left.Space = 0f;
                wholeTable.method_53().method_81().Right.BorderType = BorderStyle.Single;
                wholeTable.method_53().method_81().Right.LineWidth = 1f;
                wholeTable.method_53().method_81().Right.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                wholeTable.method_53().method_81().Right.Space = 0f;
                // Horizontal is Cleared here, while the base row grid above draws Horizontal at
                // 0.75.
                wholeTable.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                wholeTable.method_53().method_81().Vertical.BorderType = BorderStyle.Single;
                wholeTable.method_53().method_81().Vertical.LineWidth = 1f;
                wholeTable.method_53().method_81().Vertical.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                wholeTable.method_53().method_81().Vertical.Space = 0f;
                // The region's shading takes three calls: method_76 gets the caller's
                // headerShading, method_78 a fully transparent white and method_80 TextureNone.
                // Every region in this routine ends with the same three calls, and only the first
                // argument changes between them.
                wholeTable.method_53().method_76(headerShading);
                wholeTable.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                wholeTable.method_53().method_80(TextureStyle.TextureNone);
                // The header row repeats the whole-table text settings exactly but reverses its
                // heavy edge: Top is 3 wide and Bottom 1. Horizontal is again Cleared and Vertical
                // is drawn at 1.
                TableConditionalStyle headerRow = (style as TableStyle).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.CharacterFormat.Bold = true;
                smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
                headerRow.CharacterFormat.BoldBidi = true;
                smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
                headerRow.CharacterFormat.Italic = false;
                smethod_63(headerRow.CharacterFormat, 70, headerRow.CharacterFormat.Italic);
                headerRow.CharacterFormat.ItalicBidi = false;
                smethod_63(headerRow.CharacterFormat, 260, headerRow.CharacterFormat.ItalicBidi);
                headerRow.CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Top.LineWidth = 3f;
                headerRow.method_53().method_81().Top.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                headerRow.method_53().method_81().Top.Space = 0f;
                headerRow.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Bottom.LineWidth = 1f;
                headerRow.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                headerRow.method_53().method_81().Bottom.Space = 0f;
                headerRow.method_53().method_81().Left.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Left.LineWidth = 1f;
                headerRow.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                headerRow.method_53().method_81().Left.Space = 0f;
                headerRow.method_53().method_81().Right.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Right.LineWidth = 1f;
                headerRow.method_53().method_81().Right.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                headerRow.method_53().method_81().Right.Space = 0f;
                headerRow.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                headerRow.method_53().method_81().Vertical.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Vertical.LineWidth = 1f;
                headerRow.method_53().method_81().Vertical.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                headerRow.method_53().method_81().Vertical.Space = 0f;
                headerRow.method_53().method_76(headerShading);
                headerRow.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                headerRow.method_53().method_80(TextureStyle.TextureNone);
                // The first column writes only Left, Right, Horizontal and Vertical; its Top and
                // Bottom are never touched here. Its heavy edge is Right at 3 wide, and both inner
                // edges are Cleared.
                TableConditionalStyle firstColumn = (style as TableStyle).method_61(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = true;
                smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = true;
                smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.CharacterFormat.Italic = false;
                smethod_63(firstColumn.CharacterFormat, 70, firstColumn.CharacterFormat.Italic);
                firstColumn.CharacterFormat.ItalicBidi = false;
                smethod_63(firstColumn.CharacterFormat, 260, firstColumn.CharacterFormat.ItalicBidi);
                firstColumn.CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                firstColumn.method_53().method_81().Left.BorderType = BorderStyle.Single;
                firstColumn.method_53().method_81().Left.LineWidth = 1f;
                firstColumn.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                firstColumn.method_53().method_81().Left.Space = 0f;
                firstColumn.method_53().method_81().Right.BorderType = BorderStyle.Single;
                firstColumn.method_53().method_81().Right.LineWidth = 3f;
                firstColumn.method_53().method_81().Right.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                firstColumn.method_53().method_81().Right.Space = 0f;
                firstColumn.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                firstColumn.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                // Sharing headerShading with the whole table, header row and last row means one
                // argument controls the shading of all four emphasised regions in this routine.
                firstColumn.method_53().method_76(headerShading);
                firstColumn.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                firstColumn.method_53().method_80(TextureStyle.TextureNone);
                // The last row keeps the bold, non-italic white text but draws only one edge, Left
                // at 3 wide. Top, Bottom, Right, Horizontal and Vertical are all Cleared.
                TableConditionalStyle lastRow = (style as TableStyle).method_61(BuiltinStyleIds.LastRow);
                lastRow.CharacterFormat.Bold = true;
                smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
                lastRow.CharacterFormat.BoldBidi = true;
                smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
                lastRow.CharacterFormat.Italic = false;
                smethod_63(lastRow.CharacterFormat, 70, lastRow.CharacterFormat.Italic);
                lastRow.CharacterFormat.ItalicBidi = false;
                smethod_63(lastRow.CharacterFormat, 260, lastRow.CharacterFormat.ItalicBidi);
                lastRow.CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                lastRow.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Left.BorderType = BorderStyle.Single;
                lastRow.method_53().method_81().Left.LineWidth = 3f;
                lastRow.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                lastRow.method_53().method_81().Left.Space = 0f;
                lastRow.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_76(headerShading);
                lastRow.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                lastRow.method_53().method_80(TextureStyle.TextureNone);
                // Odd banding has no character-format writes. It draws the four outer edges at
                // width 1 and clears Horizontal and Vertical.
                TableConditionalStyle oddBanding = (style as TableStyle).method_61(BuiltinStyleIds.OddRowBanding);
                oddBanding.method_53().method_81().Top.BorderType = BorderStyle.Single;
                oddBanding.method_53().method_81().Top.LineWidth = 1f;
                oddBanding.method_53().method_81().Top.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                oddBanding.method_53().method_81().Top.Space = 0f;
                oddBanding.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                oddBanding.method_53().method_81().Bottom.LineWidth = 1f;
                oddBanding.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                oddBanding.method_53().method_81().Bottom.Space = 0f;
                oddBanding.method_53().method_81().Left.BorderType = BorderStyle.Single;
                oddBanding.method_53().method_81().Left.LineWidth = 1f;
                oddBanding.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                oddBanding.method_53().method_81().Left.Space = 0f;
                oddBanding.method_53().method_81().Right.BorderType = BorderStyle.Single;
                oddBanding.method_53().method_81().Right.LineWidth = 1f;
                oddBanding.method_53().method_81().Right.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                oddBanding.method_53().method_81().Right.Space = 0f;
                oddBanding.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                oddBanding.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                // Both banding regions take bandShading, so in this routine odd and even rows get
                // the same shading and differ only in their borders.
                oddBanding.method_53().method_76(bandShading);
                oddBanding.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                oddBanding.method_53().method_80(TextureStyle.TextureNone);
                // Even banding is the only region in this routine that draws all six edges,
                // including Horizontal and Vertical at width 1, which odd banding clears.
                TableConditionalStyle evenBanding = (style as TableStyle).method_61(BuiltinStyleIds.EvenRowBanding);
                evenBanding.method_53().method_81().Top.BorderType = BorderStyle.Single;
                evenBanding.method_53().method_81().Top.LineWidth = 1f;
                evenBanding.method_53().method_81().Top.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                evenBanding.method_53().method_81().Top.Space = 0f;
                evenBanding.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                evenBanding.method_53().method_81().Bottom.LineWidth = 1f;
                evenBanding.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                evenBanding.method_53().method_81().Bottom.Space = 0f;
                evenBanding.method_53().method_81().Left.BorderType = BorderStyle.Single;
                evenBanding.method_53().method_81().Left.LineWidth = 1f;
                evenBanding.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                evenBanding.method_53().method_81().Left.Space = 0f;
                evenBanding.method_53().method_81().Right.BorderType = BorderStyle.Single;
                evenBanding.method_53().method_81().Right.LineWidth = 1f;
                evenBanding.method_53().method_81().Right.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                evenBanding.method_53().method_81().Right.Space = 0f;
                evenBanding.method_53().method_81().Horizontal.BorderType = BorderStyle.Single;
                evenBanding.method_53().method_81().Horizontal.LineWidth = 1f;
                evenBanding.method_53().method_81().Horizontal.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                evenBanding.method_53().method_81().Horizontal.Space = 0f;
                evenBanding.method_53().method_81().Vertical.BorderType = BorderStyle.Single;
                evenBanding.method_53().method_81().Vertical.LineWidth = 1f;
                evenBanding.method_53().method_81().Vertical.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                evenBanding.method_53().method_81().Vertical.Space = 0f;
                evenBanding.method_53().method_76(bandShading);
                evenBanding.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                evenBanding.method_53().method_80(TextureStyle.TextureNone);
            }

            /// <summary>
            /// Gives the same six regions a lighter look. The row format gets no method_91 borders,
            /// and each region draws at most one edge, always 2.25 wide. The prologue matches the
            /// full-border routine except that the table's own CharacterFormat.method_70 receives
            /// opaque white first. The same TableStyle precondition holds: any other style type
            /// makes the first cast null and the first access throw.
            /// </summary>
            private static void ApplyPartialBorderStyles(IStyle style, Color tableShading, Color headerShading, Color bandShading)
            {
                (style as TableStyle).CharacterFormat.method_70(System.Drawing.Color.FromArgb(255, 255, 255, 255));
                (style as TableStyle).ParagraphFormat.AfterSpacing = 0f;
                (style as TableStyle).ParagraphFormat.LineSpacing = 12f;
                (style as TableStyle).ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                (style as TableStyle).GetRowFormat().method_102(1L);
                (style as TableStyle).GetRowFormat().method_100(1L);
                (style as TableStyle).GetRowFormat().method_96(0f);
                (style as TableStyle).GetRowFormat().method_92().Top = 0f;
                (style as TableStyle).GetRowFormat().method_92().Bottom = 0f;
                (style as TableStyle).GetRowFormat().method_92().Left = 5.4f;
                (style as TableStyle).GetRowFormat().method_92().Right = 5.4f;
                (style as TableStyle).TableCellShadingSetting.method_76(tableShading);
                (style as TableStyle).TableCellShadingSetting.method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                (style as TableStyle).TableCellShadingSetting.method_80(TextureStyle.TextureNone);
                // Only Bold and BoldBidi are written for this region. Italic and its text colour
                // are left as they are, and of the six edges only Bottom is drawn.
                TableConditionalStyle wholeTable = (style as TableStyle).method_61(BuiltinStyleIds.WholeTable);
                wholeTable.CharacterFormat.Bold = true;
                smethod_63(wholeTable.CharacterFormat, 60, wholeTable.CharacterFormat.Bold);
                wholeTable.CharacterFormat.BoldBidi = true;
                smethod_63(wholeTable.CharacterFormat, 250, wholeTable.CharacterFormat.BoldBidi);
                wholeTable.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                wholeTable.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                // Every drawn edge in this routine uses 2.25, a single width in place of the 0.75,
                // 1 and 3 used by the full-border routine.
                wholeTable.method_53().method_81().Bottom.LineWidth = 2.25f;
                wholeTable.method_53().method_81().Bottom.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                wholeTable.method_53().method_81().Bottom.Space = 0f;
                wholeTable.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                wholeTable.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                wholeTable.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                wholeTable.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                // Here the shading is a fixed opaque black (alpha 255, red, green and blue 0)
                // instead of one of the Color arguments, so neither headerShading nor bandShading
                // reaches the whole-table region in this routine.
                wholeTable.method_53().method_76(System.Drawing.Color.FromArgb(255, 0, 0, 0));
                wholeTable.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                wholeTable.method_53().method_80(TextureStyle.TextureNone);
                // The header row gets no character-format writes. Only its Top edge is drawn, at
                // 2.25, and it is the only region in this routine that takes headerShading.
                TableConditionalStyle headerRow = (style as TableStyle).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Top.LineWidth = 2.25f;
                headerRow.method_53().method_81().Top.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                headerRow.method_53().method_81().Top.Space = 0f;
                headerRow.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                headerRow.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                headerRow.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                headerRow.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                headerRow.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                headerRow.method_53().method_76(headerShading);
                headerRow.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                headerRow.method_53().method_80(TextureStyle.TextureNone);
                // The first column draws only Right at 2.25 and takes bandShading, where the
                // full-border routine gives it headerShading, bold white text and a Left edge as
                // well.
                TableConditionalStyle firstColumn = (style as TableStyle).method_61(BuiltinStyleIds.FirstColumn);
                firstColumn.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                firstColumn.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                firstColumn.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                firstColumn.method_53().method_81().Right.BorderType = BorderStyle.Single;
                firstColumn.method_53().method_81().Right.LineWidth = 2.25f;
                firstColumn.method_53().method_81().Right.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                firstColumn.method_53().method_81().Right.Space = 0f;
                firstColumn.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                firstColumn.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                firstColumn.method_53().method_76(bandShading);
                firstColumn.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                firstColumn.method_53().method_80(TextureStyle.TextureNone);
                // The last row draws only Left at 2.25 and, like the first column here, uses
                // bandShading instead of headerShading.
                TableConditionalStyle lastRow = (style as TableStyle).method_61(BuiltinStyleIds.LastRow);
                lastRow.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Left.BorderType = BorderStyle.Single;
                lastRow.method_53().method_81().Left.LineWidth = 2.25f;
                lastRow.method_53().method_81().Left.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                lastRow.method_53().method_81().Left.Space = 0f;
                lastRow.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                lastRow.method_53().method_76(bandShading);
                lastRow.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                lastRow.method_53().method_80(TextureStyle.TextureNone);
                // Both banding regions clear all six edges and only set shading. In this routine
                // they differ from the first column and last row only in having no drawn edge.
                TableConditionalStyle oddBanding = (style as TableStyle).method_61(BuiltinStyleIds.OddRowBanding);
                oddBanding.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                oddBanding.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                oddBanding.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                oddBanding.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                oddBanding.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                oddBanding.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                oddBanding.method_53().method_76(bandShading);
                oddBanding.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                oddBanding.method_53().method_80(TextureStyle.TextureNone);
                // Even banding is written the same as odd banding here, so this routine gives odd
                // and even rows the same borders and shading.
                TableConditionalStyle evenBanding = (style as TableStyle).method_61(BuiltinStyleIds.EvenRowBanding);
                evenBanding.method_53().method_81().Top.BorderType = BorderStyle.Cleared;
                evenBanding.method_53().method_81().Bottom.BorderType = BorderStyle.Cleared;
                evenBanding.method_53().method_81().Left.BorderType = BorderStyle.Cleared;
                evenBanding.method_53().method_81().Right.BorderType = BorderStyle.Cleared;
                evenBanding.method_53().method_81().Horizontal.BorderType = BorderStyle.Cleared;
                evenBanding.method_53().method_81().Vertical.BorderType = BorderStyle.Cleared;
                // This is the last shading write. bandShading ends up on four regions in this
                // routine: the first column, the last row and both banding regions.
                evenBanding.method_53().method_76(bandShading);
                evenBanding.method_53().method_78(System.Drawing.Color.FromArgb(0, 255, 255, 255));
                evenBanding.method_53().method_80(TextureStyle.TextureNone);
            }
        }
        #endregion
    }
}
