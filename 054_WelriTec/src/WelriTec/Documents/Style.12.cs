/*
 * Three private static methods of BuiltinStyleLoader each write a fixed set of table formatting
 * values into the style object passed in as IStyle. Each one first sets UnhideWhenUsed. It then
 * writes values on the objects returned by __n542f5297b1ec01093eed4c35, and in the first method
 * also by __nc1417bd12785c833a8368555. Finally it asks method_61 for a sprロ for each of several
 * BuiltinStyleIds and sets bold, italic, edge, diagonal and method_76/78/80 values on each one.
 * The argument must be both a Style and a sprヸ, because every access goes through an as-cast on
 * it.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents.XML;

namespace WelriTec.Documents
{
    /// <summary>
    /// Represents all directly defined formatting of a style, as well as the style it is based upon (the parent style), 
    /// the style that follows it, and any other inherited properties.   
    /// <seealso cref="WelriTec.Interface.IStyle"/>
    /// </summary>
    abstract public partial class Style : DocumentSerializable, IStyle
    {
        public partial class BuiltinStyleLoader
        {
            /// <summary>
            /// Sets the four outer entries of method_91 (Top, Bottom, Left, Right) to single opaque
            /// black lines of width 0.75. It sets method_92 to 0 above and below and 5.4 on each
            /// side, and gives the __nc1417bd12785c833a8368555 object white, black and
            /// Texture50Percent. If the argument is not a Style, the first line throws
            /// NullReferenceException. If it is a Style but not a sprヸ, UnhideWhenUsed stays true
            /// and the next line throws. Each line calls __n542f5297b1ec01093eed4c35 again, so the
            /// writes add up on one object only if that call keeps returning the same instance.
            /// </summary>
            static void ApplyGridTableStyle2(IStyle istyle_0)
            {
                (istyle_0 as Style).UnhideWhenUsed = true;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_102(1);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0;

                (istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_76(Color.FromArgb(255, 255, 255, 255));
                (istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_78(Color.FromArgb(255, 0, 0, 0));
                (istyle_0 as sprヸ).__nc1417bd12785c833a8368555().method_80(TextureStyle.Texture50Percent);


                // The sprロ returned for BuiltinStyleIds.WholeTable receives every write up to the
                // next method_61 call, whatever the variable is named.
                sprロ tableRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.WholeTable);
                tableRow.CharacterFormat.Bold = true;
                // smethod_63 runs right after the assignment and gets the value Bold reports at
                // that point, not the literal. Swapping the two lines would pass the value Bold
                // held before. Throughout this file 60 is passed beside Bold and 250 beside
                // BoldBidi.
                smethod_63(tableRow.CharacterFormat, 60, tableRow.CharacterFormat.Bold);
                tableRow.CharacterFormat.BoldBidi = true;
                smethod_63(tableRow.CharacterFormat, 250, tableRow.CharacterFormat.BoldBidi);
                // Only the Bottom edge gets a line for this entry: single, black, no space, width
                // 1.5, which is twice the 0.75 used for the outer edges above.
                tableRow.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableRow.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
                tableRow.method_53().method_81().Bottom.Space = 0;
                tableRow.method_53().method_81().Bottom.LineWidth = 1.5F;
                // Both diagonals get BorderType None, Color.Black, zero space and zero width.
                // Every sprロ configured in this file receives this same eight-assignment block, so
                // changing the diagonal defaults means editing each copy.
                tableRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                tableRow.method_53().method_81().DiagonalDown.Color = Color.Black;
                tableRow.method_53().method_81().DiagonalDown.Space = 0;
                tableRow.method_53().method_81().DiagonalDown.LineWidth = 0;
                tableRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                tableRow.method_53().method_81().DiagonalUp.Color = Color.Black;
                tableRow.method_53().method_81().DiagonalUp.Space = 0;
                tableRow.method_53().method_81().DiagonalUp.LineWidth = 0;

                // FirstColumn gets the same Bold and BoldBidi pair as WholeTable, but its 1.5
                // black line goes on the Right edge instead of the Bottom.
                sprロ firstCol = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
                firstCol.CharacterFormat.Bold = true;
                smethod_63(firstCol.CharacterFormat, 60, firstCol.CharacterFormat.Bold);
                firstCol.CharacterFormat.BoldBidi = true;
                smethod_63(firstCol.CharacterFormat, 250, firstCol.CharacterFormat.BoldBidi);
                firstCol.method_53().method_81().Right.BorderType = BorderStyle.Single;
                firstCol.method_53().method_81().Right.Color = Color.FromArgb(255, 0, 0, 0);
                firstCol.method_53().method_81().Right.Space = 0;
                firstCol.method_53().method_81().Right.LineWidth = 1.5F;
                firstCol.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstCol.method_53().method_81().DiagonalDown.Color = Color.Black;
                firstCol.method_53().method_81().DiagonalDown.Space = 0;
                firstCol.method_53().method_81().DiagonalDown.LineWidth = 0;
                firstCol.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstCol.method_53().method_81().DiagonalUp.Color = Color.Black;
                firstCol.method_53().method_81().DiagonalUp.Space = 0;
                firstCol.method_53().method_81().DiagonalUp.LineWidth = 0;

                // The const_1 entry gets no character settings in this method, only the diagonal
                // block and the three method_76/78/80 values.
                sprロ border = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.const_1);
                border.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                border.method_53().method_81().DiagonalDown.Color = Color.Black;
                border.method_53().method_81().DiagonalDown.Space = 0;
                border.method_53().method_81().DiagonalDown.LineWidth = 0;
                border.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                border.method_53().method_81().DiagonalUp.Color = Color.Black;
                border.method_53().method_81().DiagonalUp.Space = 0;
                border.method_53().method_81().DiagonalUp.LineWidth = 0;
                // method_76 gets opaque white in every call in this file, while method_78 and
                // method_80 vary per entry. Here they are black and Texture25Percent, unlike the
                // Texture50Percent given to the __nc1417bd12785c833a8368555 object above.
                border.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                border.method_53().method_78(Color.FromArgb(255, 0, 0, 0));
                border.method_53().method_80(TextureStyle.Texture25Percent);
            }

            /// <summary>
            /// Sets the outer Top and Bottom entries of method_91 to single (0,128,0) lines of
            /// width 1.5 and Left and Right to the same color at 0.75. It also adds a Horizontal
            /// entry in black at 0.75. The method_102, method_96 and method_92 values match the
            /// other two methods, and unlike the first method it writes nothing through
            /// __nc1417bd12785c833a8368555.
            /// </summary>
            static void ApplyGreenHeaderTableStyle(IStyle istyle_0)
            {
                (istyle_0 as Style).UnhideWhenUsed = true;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_102(1);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 1.5F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 128, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 1.5F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 128, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 128, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 128, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Horizontal.Space = 0;

                // In this method WholeTable gets the Bold and BoldBidi pair, a green Bottom edge
                // and method_76/78/80 values, so it carries both an edge and a color/texture
                // setting.
                sprロ tableRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.WholeTable);
                tableRow.CharacterFormat.Bold = true;
                smethod_63(tableRow.CharacterFormat, 60, tableRow.CharacterFormat.Bold);
                tableRow.CharacterFormat.BoldBidi = true;
                smethod_63(tableRow.CharacterFormat, 250, tableRow.CharacterFormat.BoldBidi);
                // The Bottom edge reuses the (0,128,0) of the outer frame rather than black, with
                // the 1.5 width of the outer Top and Bottom entries.
                tableRow.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableRow.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 128, 0);
                tableRow.method_53().method_81().Bottom.Space = 0;
                tableRow.method_53().method_81().Bottom.LineWidth = 1.5F;
                tableRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                tableRow.method_53().method_81().DiagonalDown.Color = Color.Black;
                tableRow.method_53().method_81().DiagonalDown.Space = 0;
                tableRow.method_53().method_81().DiagonalDown.LineWidth = 0;
                tableRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                tableRow.method_53().method_81().DiagonalUp.Color = Color.Black;
                tableRow.method_53().method_81().DiagonalUp.Space = 0;
                tableRow.method_53().method_81().DiagonalUp.LineWidth = 0;
                tableRow.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                // (192,192,192) goes to method_78 and is paired below with TextureSolid. The
                // italic method is the only other place in this file where TextureSolid is used,
                // also for WholeTable.
                tableRow.method_53().method_78(Color.FromArgb(255, 192, 192, 192));
                tableRow.method_53().method_80(TextureStyle.TextureSolid);

                // HeaderRow gets the same kind of edge as WholeTable but on the Top side: single
                // (0,128,0) at width 1.5. It also gets the bold pair and the diagonal block, and
                // no method_76/78/80 values.
                sprロ headerRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.CharacterFormat.Bold = true;
                smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
                headerRow.CharacterFormat.BoldBidi = true;
                smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
                headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Top.Color = Color.FromArgb(255, 0, 128, 0);
                headerRow.method_53().method_81().Top.Space = 0;
                headerRow.method_53().method_81().Top.LineWidth = 1.5F;
                headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalDown.Color = Color.Black;
                headerRow.method_53().method_81().DiagonalDown.Space = 0;
                headerRow.method_53().method_81().DiagonalDown.LineWidth = 0;
                headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalUp.Color = Color.Black;
                headerRow.method_53().method_81().DiagonalUp.Space = 0;
                headerRow.method_53().method_81().DiagonalUp.LineWidth = 0;

                // In this method FirstColumn gets only the bold pair and the diagonal block, with
                // no edge and no method_76/78/80 values, unlike its Right edge in the first
                // method.
                sprロ firstColumn = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = true;
                smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = true;
                smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
                firstColumn.method_53().method_81().DiagonalDown.Space = 0;
                firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0;
                firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
                firstColumn.method_53().method_81().DiagonalUp.Space = 0;
                firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0;

                // LastRow receives exactly the same writes as FirstColumn above.
                sprロ lastRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.LastRow);
                lastRow.CharacterFormat.Bold = true;
                smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
                lastRow.CharacterFormat.BoldBidi = true;
                smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
                lastRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalDown.Color = Color.Black;
                lastRow.method_53().method_81().DiagonalDown.Space = 0;
                lastRow.method_53().method_81().DiagonalDown.LineWidth = 0;
                lastRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalUp.Color = Color.Black;
                lastRow.method_53().method_81().DiagonalUp.Space = 0;
                lastRow.method_53().method_81().DiagonalUp.LineWidth = 0;

                // const_1 gets a character-level call plus the diagonal block and method_76/78/80
                // values, but no bold pair.
                sprロ border = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.const_1);
                // method_70 is called with Color.Empty on const_1's CharacterFormat. The italic
                // method makes the same call on const_1, but the first method does not.
                border.CharacterFormat.method_70(Color.Empty);
                border.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                border.method_53().method_81().DiagonalDown.Color = Color.Black;
                border.method_53().method_81().DiagonalDown.Space = 0;
                border.method_53().method_81().DiagonalDown.LineWidth = 0;
                border.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                border.method_53().method_81().DiagonalUp.Color = Color.Black;
                border.method_53().method_81().DiagonalUp.Space = 0;
                border.method_53().method_81().DiagonalUp.LineWidth = 0;
                border.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                border.method_53().method_78(Color.FromArgb(255, 0, 0, 0));
                // Black with Texture20Percent is the method_78/method_80 pair here;
                // Texture20Percent appears nowhere else in this file.
                border.method_53().method_80(TextureStyle.Texture20Percent);

                // const_3 gets no character settings, only the diagonal block and white,
                // (255,255,0) and Texture25Percent.
                sprロ horizontal = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.const_3);
                horizontal.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                horizontal.method_53().method_81().DiagonalDown.Color = Color.Black;
                horizontal.method_53().method_81().DiagonalDown.Space = 0;
                horizontal.method_53().method_81().DiagonalDown.LineWidth = 0;
                horizontal.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                horizontal.method_53().method_81().DiagonalUp.Color = Color.Black;
                horizontal.method_53().method_81().DiagonalUp.Space = 0;
                horizontal.method_53().method_81().DiagonalUp.LineWidth = 0;
                horizontal.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                horizontal.method_53().method_78(Color.FromArgb(255, 255, 255, 0));
                horizontal.method_53().method_80(TextureStyle.Texture25Percent);
            }

            /// <summary>
            /// Sets four outer method_91 entries plus a Vertical entry to single black lines of
            /// width 0.75, and no edge in this method reaches 1.5. After that it configures the
            /// same sequence as the green method: WholeTable, HeaderRow, FirstColumn, LastRow,
            /// const_1, const_3. Only the values differ.
            /// </summary>
            static void ApplyItalicVerticalTableStyle(IStyle istyle_0)
            {
                (istyle_0 as Style).UnhideWhenUsed = true;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_102(1);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_96(0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Top = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Bottom = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Left = 5.4F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_92().Right = 5.4F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Top.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Bottom.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Left.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Right.Space = 0;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.BorderType = BorderStyle.Single;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.LineWidth = 0.75F;
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Color = Color.FromArgb(255, 0, 0, 0);
                (istyle_0 as sprヸ).__n542f5297b1ec01093eed4c35().method_91().Vertical.Space = 0;

                // This WholeTable is the only entry in the file that also gets Italic and
                // ItalicBidi on top of Bold and BoldBidi.
                sprロ tableRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.WholeTable);
                tableRow.CharacterFormat.Bold = true;
                smethod_63(tableRow.CharacterFormat, 60, tableRow.CharacterFormat.Bold);
                tableRow.CharacterFormat.BoldBidi = true;
                smethod_63(tableRow.CharacterFormat, 250, tableRow.CharacterFormat.BoldBidi);
                tableRow.CharacterFormat.Italic = true;
                // The italic calls keep the same set-then-pass-back order as the bold ones, with
                // 70 beside Italic and 260 beside ItalicBidi.
                smethod_63(tableRow.CharacterFormat, 70, tableRow.CharacterFormat.Italic);
                tableRow.CharacterFormat.ItalicBidi = true;
                smethod_63(tableRow.CharacterFormat, 260, tableRow.CharacterFormat.ItalicBidi);
                // The Bottom edge is black at 0.75, the same width as the outer frame, whereas the
                // WholeTable Bottom edge in the other two methods is 1.5.
                tableRow.method_53().method_81().Bottom.BorderType = BorderStyle.Single;
                tableRow.method_53().method_81().Bottom.Color = Color.FromArgb(255, 0, 0, 0);
                tableRow.method_53().method_81().Bottom.Space = 0;
                tableRow.method_53().method_81().Bottom.LineWidth = 0.75F;
                tableRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                tableRow.method_53().method_81().DiagonalDown.Color = Color.Black;
                tableRow.method_53().method_81().DiagonalDown.Space = 0;
                tableRow.method_53().method_81().DiagonalDown.LineWidth = 0;
                tableRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                tableRow.method_53().method_81().DiagonalUp.Color = Color.Black;
                tableRow.method_53().method_81().DiagonalUp.Space = 0;
                tableRow.method_53().method_81().DiagonalUp.LineWidth = 0;
                // (255,255,0) with TextureSolid goes to method_78 and method_80 here; const_1
                // below reuses that color with Texture25Percent.
                tableRow.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                tableRow.method_53().method_78(Color.FromArgb(255, 255, 255, 0));
                tableRow.method_53().method_80(TextureStyle.TextureSolid);

                // HeaderRow follows the green method's pattern of a Top edge, here black at width
                // 0.75.
                sprロ headerRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.HeaderRow);
                headerRow.CharacterFormat.Bold = true;
                smethod_63(headerRow.CharacterFormat, 60, headerRow.CharacterFormat.Bold);
                headerRow.CharacterFormat.BoldBidi = true;
                smethod_63(headerRow.CharacterFormat, 250, headerRow.CharacterFormat.BoldBidi);
                headerRow.method_53().method_81().Top.BorderType = BorderStyle.Single;
                headerRow.method_53().method_81().Top.Color = Color.FromArgb(255, 0, 0, 0);
                headerRow.method_53().method_81().Top.Space = 0;
                headerRow.method_53().method_81().Top.LineWidth = 0.75F;
                headerRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalDown.Color = Color.Black;
                headerRow.method_53().method_81().DiagonalDown.Space = 0;
                headerRow.method_53().method_81().DiagonalDown.LineWidth = 0;
                headerRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                headerRow.method_53().method_81().DiagonalUp.Color = Color.Black;
                headerRow.method_53().method_81().DiagonalUp.Space = 0;
                headerRow.method_53().method_81().DiagonalUp.LineWidth = 0;

                // As in the green method, FirstColumn and LastRow receive only the bold pair and
                // the diagonal block.
                sprロ firstColumn = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.FirstColumn);
                firstColumn.CharacterFormat.Bold = true;
                smethod_63(firstColumn.CharacterFormat, 60, firstColumn.CharacterFormat.Bold);
                firstColumn.CharacterFormat.BoldBidi = true;
                smethod_63(firstColumn.CharacterFormat, 250, firstColumn.CharacterFormat.BoldBidi);
                firstColumn.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalDown.Color = Color.Black;
                firstColumn.method_53().method_81().DiagonalDown.Space = 0;
                firstColumn.method_53().method_81().DiagonalDown.LineWidth = 0;
                firstColumn.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                firstColumn.method_53().method_81().DiagonalUp.Color = Color.Black;
                firstColumn.method_53().method_81().DiagonalUp.Space = 0;
                firstColumn.method_53().method_81().DiagonalUp.LineWidth = 0;

                // The LastRow writes match the FirstColumn writes above line for line.
                sprロ lastRow = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.LastRow);
                lastRow.CharacterFormat.Bold = true;
                smethod_63(lastRow.CharacterFormat, 60, lastRow.CharacterFormat.Bold);
                lastRow.CharacterFormat.BoldBidi = true;
                smethod_63(lastRow.CharacterFormat, 250, lastRow.CharacterFormat.BoldBidi);
                lastRow.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalDown.Color = Color.Black;
                lastRow.method_53().method_81().DiagonalDown.Space = 0;
                lastRow.method_53().method_81().DiagonalDown.LineWidth = 0;
                lastRow.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                lastRow.method_53().method_81().DiagonalUp.Color = Color.Black;
                lastRow.method_53().method_81().DiagonalUp.Space = 0;
                lastRow.method_53().method_81().DiagonalUp.LineWidth = 0;

                sprロ border = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.const_1);
                // const_1 again has method_70 called with Color.Empty on its CharacterFormat
                // before the diagonal block.
                border.CharacterFormat.method_70(Color.Empty);
                border.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                border.method_53().method_81().DiagonalDown.Color = Color.Black;
                border.method_53().method_81().DiagonalDown.Space = 0;
                border.method_53().method_81().DiagonalDown.LineWidth = 0;
                border.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                border.method_53().method_81().DiagonalUp.Color = Color.Black;
                border.method_53().method_81().DiagonalUp.Space = 0;
                border.method_53().method_81().DiagonalUp.LineWidth = 0;
                // The (255,255,0) method_78 color for const_1 matches WholeTable's in this method,
                // while method_80 differs: Texture25Percent against TextureSolid.
                border.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                border.method_53().method_78(Color.FromArgb(255, 255, 255, 0));
                border.method_53().method_80(TextureStyle.Texture25Percent);

                // const_3 is the last entry configured here and gets no bold or italic settings.
                sprロ horizontal = (istyle_0 as sprヸ).method_61(BuiltinStyleIds.const_3);
                horizontal.method_53().method_81().DiagonalDown.BorderType = BorderStyle.None;
                horizontal.method_53().method_81().DiagonalDown.Color = Color.Black;
                horizontal.method_53().method_81().DiagonalDown.Space = 0;
                horizontal.method_53().method_81().DiagonalDown.LineWidth = 0;
                horizontal.method_53().method_81().DiagonalUp.BorderType = BorderStyle.None;
                horizontal.method_53().method_81().DiagonalUp.Color = Color.Black;
                horizontal.method_53().method_81().DiagonalUp.Space = 0;
                horizontal.method_53().method_81().DiagonalUp.LineWidth = 0;
                horizontal.method_53().method_76(Color.FromArgb(255, 255, 255, 255));
                // (255,0,0) with Texture50Percent for const_3 is the only red in the file.
                horizontal.method_53().method_78(Color.FromArgb(255, 255, 0, 0));
                // The method returns nothing, so the caller sees the result only through the style
                // object it passed in.
                horizontal.method_53().method_80(TextureStyle.Texture50Percent);
            }
        }
    }
}
