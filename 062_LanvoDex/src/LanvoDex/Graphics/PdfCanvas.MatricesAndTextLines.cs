/*
 * Turns drawing requests into content-stream operators for the PDF canvas: path point arrays, clip
 * rectangles, page flips, transform matrices and lines of text. The path and clip helpers write
 * operators straight to the shared contentStream, and the clip setters also store the rectangle in
 * canvasBounds. The matrix helpers change a caller's Transform2, or a new one, and return it. Text
 * goes one of three ways: written whole as encoded bytes, as an ASCII PdfString, or as glyph
 * strings through DrawJustifiedText, which may split the line into words and place each one with
 * relative moves in DrawWordLines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General;
using LanvoDex.Texts;
using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the PdfCanvas.
    /// </summary>
    public sealed partial class PdfCanvas
    {
        #region Methods

        /// <summary>
        /// Writes the path points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="types">The types.</param>
        private void WritePathPoints(PointF[] points, byte[] types)
        {
            // Walks the parallel points and types arrays by index; points.Length bounds the loop,
            // so types must be at least as long.
            int i = 0, length = points.Length;
            while (i < length)
            {
                byte pointTypes = types[i];
                PointF point = points[i];
                // The 0x0f mask keeps only the point-type bits and drops flag bits such as
                // CloseSubpath (0x80), so a flagged point still matches Start, Line or Bezier.
                PathPointType pathPointType = (PathPointType)(pointTypes & 0x0f);
                switch (pathPointType)
                {
                    case PathPointType.Start:
                        contentStream.WritePointOffset(point);
                        break;
                    case PathPointType.Line:
                        contentStream.WritePointLine(point);
                        break;
                    case PathPointType.Bezier:
                        PointF point2;
                        PointF point3;
                        // Passing i by ref lets ReadBezierPoints move the index past the extra
                        // control points it reads, so the three points of the curve are used once
                        // each.
                        ReadBezierPoints(points, types, ref i, out point2, out point3);
                        contentStream.CurveToPoints(point, point2, point3);
                        break;
                    default:
                        // Any type other than Start, Line or Bezier stops the whole path write
                        // with an exception; nothing rolls back operators already written for
                        // earlier points.
                        throw new ArithmeticException();
                }
                // The type byte is read again because i may have moved during a Bezier, so the
                // flags come from the point the index now stands on, which is the last point used.
                pointTypes = types[i];
                ApplyPathFlags(pointTypes);
                i++;
            }
        }


        /// <summary>
        /// Applies the path point flags.
        /// </summary>
        /// <param name="types">The point type flags.</param>
        private void ApplyPathFlags(byte types)
        {

            // Only the CloseSubpath bit is tested; other flag bits in the byte are ignored here.
            if ((types & (byte)PathPointType.CloseSubpath) == (byte)PathPointType.CloseSubpath)
            {
                contentStream.ClipPath();
            }
        }

        /// <summary>
        /// Builds the text rendering mode from which drawing objects are present: pen and brush
        /// give FillStroke, brush alone Fill, pen alone Stroke, and neither leaves None. A format
        /// with ClipPath set then ORs in ClipFill; for example, pen, brush and ClipPath together
        /// return FillStroke | ClipFill.
        /// </summary>
        private TextRenderingMode GetTextRenderingMode(PdfPen pen, PdfBrush brush, PdfStringFormat strformat)
        {
            TextRenderingMode renderMode = TextRenderingMode.None;
            if (pen != null && brush != null)
            {
                renderMode = TextRenderingMode.FillStroke;
            }
            else if (brush != null)
            {
                renderMode = TextRenderingMode.Fill;
            }
            else if (pen != null)
            {
                renderMode = TextRenderingMode.Stroke;
            }
            if (strformat != null && strformat.ClipPath)
            {
                renderMode |= TextRenderingMode.ClipFill;
            }
            return renderMode;
        }

        /// <summary>
        /// Sets the clip.
        /// </summary>
        /// <param name="x">The X offset.</param>
        /// <param name="y">The Y offset.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        internal void SetClipMargins(float x, float y, float left, float top, float right, float bottom)
        {
            // The clip rectangle is the canvas size minus the margins; for a 600 by 800 canvas
            // with margins 40, 50, 40, 50 it is (40, 50, 520, 700). Margins larger than the size
            // give a negative width or height, which is not checked.
            RectangleF r = new RectangleF(left, top, Size.Width - left - right, Size.Height - top - bottom);
            // canvasBounds is overwritten, so the most recent clip call decides the stored bounds.
            canvasBounds = r;
            // The clip operators are written between two "SetClip" text strings; the rectangle is
            // appended and clipped before the translation, so the clip uses the coordinates in
            // force before the move.
            contentStream.WriteTextString("SetClip");
            contentStream.AppendRectangle(r);
            contentStream.ClipPath();
            contentStream.SetLineDashPattern(false);
            contentStream.WriteTextString("SetClip");
            // The origin moves by (x, y) after clipping, so later drawing is placed relative to
            // that offset rather than to the clip corner.
            TranslateTransform(x, y);
        }

        /// <summary>
        /// Does the same as SetClipMargins but takes the rectangle as given and moves the origin to
        /// its top-left corner.
        /// </summary>
        internal void SetClipRectangle(RectangleF r)
        {
            canvasBounds = r;
            contentStream.WriteTextString("SetClip");
            contentStream.AppendRectangle(r);
            contentStream.ClipPath();
            contentStream.SetLineDashPattern(false);
            contentStream.WriteTextString("SetClip");
            TranslateTransform(r.X, r.Y);
        }

        /// <summary>
        /// Translates the canvas to the bottom of the page.
        /// </summary>
        internal void TranslateToPageBottom()
        {

            // Writes the "ClearClip" text string, then moves the origin down by an offset made
            // with Negate from the canvas height; the x offset stays zero.
            contentStream.WriteTextString("ClearClip");
            float offX = 0.0f;
            TranslateTransform(offX, Negate(Size.Height));
        }

        /// <summary>
        /// Sets up the page transformation.
        /// </summary>
        internal void SetupPageTransform(PdfPageBase page)
        {
            // The translation below is written only when both "Rotate" entries read from the page
            // dictionary convert to equal rectangles.
            bool isSameBox = false;
            if (page.Dictionary.ContainsKey("Rotate") && page.Dictionary.ContainsKey("Rotate"))
            {
                // Both entries are read with an as-cast, so a value that is not a PdfArray gives
                // null here.
                PdfArray array1 = page.Dictionary["Rotate"] as PdfArray;
                PdfArray array2 = page.Dictionary["Rotate"] as PdfArray;
                if (array1.ToRectangleF() == array2.ToRectangleF())
                {
                    isSameBox = true;
                }
            }
            if (isSameBox)
            {
                // When the boxes match, the "SetHorizontalTransformationMatrix" string is written
                // and the origin moves by the page height, as in TranslateToPageBottom but without
                // the clear-clip string.
                contentStream.WriteTextString("SetHorizontalTransformationMatrix");
                float offX = 0.0f;
                TranslateTransform(offX, Negate(Size.Height));
            }
        }

        /// <summary>
        /// Flips the canvas by the Y axis.
        /// </summary>
        private void FlipVertically()
        {
            // Combines a translation by the canvas height with a Y scale of -1, so the mirrored
            // page stays on the canvas, and writes the matrix to the content stream in one
            // operand.
            Transform2 transformationMatrix = new Transform2();
            transformationMatrix.Translate(0, Size.Height);
            transformationMatrix.Scale(1, -1);
            contentStream.WriteOperandChecked(transformationMatrix);
        }

        /// <summary>
        /// Flips the canvas by the X axis.
        /// </summary>
        private void FlipHorizontally()
        {
            // Mirrors FlipVertically on the other axis: a translation by the canvas width combined
            // with an X scale of -1.
            Transform2 transformationMatrix = new Transform2();
            transformationMatrix.Translate(Size.Width, 0);
            transformationMatrix.Scale(-1, 1);
            contentStream.WriteOperandChecked(transformationMatrix);
        }

        /// <summary>
        /// Translates the transform.
        /// </summary>
        /// <param name="offsetX">The off X.</param>
        /// <param name="offsetY">The off Y.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The matrix.</returns>
        private Transform2 TranslateMatrix(float offsetX, float offsetY, Transform2 matrix)
        {
            // A null matrix gets a fresh Transform2; otherwise the caller's matrix is changed in
            // place and returned, so calls can be chained on one instance.
            if (matrix == null) matrix = new Transform2();
            // The Y offset goes through Negate before translating, while X is passed as given.
            matrix.Translate(offsetX, Negate(offsetY));
            return matrix;
        }

        /// <summary>
        /// Scales the transform.
        /// </summary>
        /// <param name="scaleX">The scale X.</param>
        /// <param name="scaleY">The scale Y.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The matrix.</returns>
        private Transform2 ScaleMatrix(float scaleX, float scaleY, Transform2 matrix)
        {
            // Same null handling as TranslateMatrix, but the scale factors are applied without any
            // sign change.
            if (matrix == null) matrix = new Transform2();
            matrix.Scale(scaleX, scaleY);
            return matrix;
        }

        /// <summary>
        /// Rotates the transform.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The matrix.</returns>
        private Transform2 RotateMatrix(float angle, Transform2 matrix)
        {
            // The angle goes through Negate before rotating; the matrix is changed in place as in
            // the other helpers.
            if (matrix == null) matrix = new Transform2();
            matrix.Rotate(Negate(angle));
            return matrix;
        }

        /// <summary>
        /// Rotates the transform.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="point">The point.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The matrix.</returns>
        private Transform2 ApplyMatrixOffset(float angle, PointF point, Transform2 matrix)
        {
            // Rotates about the given point instead of the origin, with the angle passed through
            // Negate like RotateMatrix.
            if (matrix == null) matrix = new Transform2();
            matrix.RotateAt(Negate(angle), point);
            return matrix;
        }

        /// <summary>
        /// Skews the transform.
        /// </summary>
        /// <param name="angleX">The angle X.</param>
        /// <param name="angleY">The angle Y.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The matrix.</returns>
        private Transform2 SkewMatrix(float angleX, float angleY, Transform2 matrix)
        {
            if (matrix == null) matrix = new Transform2();
            // Both skew angles go through Negate before they are applied.
            matrix.Skew(Negate(angleX), Negate(angleY));
            return matrix;
        }

        /// <summary>
        /// Draws the line.
        /// </summary>
        /// <param name="lineString">The line string.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="font">The font.</param>
        /// <param name="stringFormat">The string format.</param>
        private void ShowEncodedLine(LineInfo lineString, RectangleF rect, PdfFontBase font, PdfStringFormat stringFormat)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }
            // Justified spacing for the line is worked out from the rectangle width before the
            // text is written.
            GetJustifiedSpacing(lineString, rect.Width, stringFormat);
            string text = lineString.Text;
            // The line is written as escaped Unicode bytes rather than as a PdfString object.
            byte[] array = EncodeText(text);
            contentStream.WriteBytesWithFlag(array, false);
            array = null;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Byte.</returns>
        private byte[] EncodeText(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // Escaping runs after Unicode encoding so it acts on the final bytes that go into the
            // stream.
            byte[] result = PdfString.EncodeUnicode(value, false);
            result = PdfString.EscapeBytes(result);
            return result;
        }
        
        /// <summary>
        /// Draws the encode non trans line.
        /// </summary>
        /// <param name="lineString">The line string.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="font">The font.</param>
        /// <param name="stringFormat">The string format.</param>
        private void ShowTextLine(LineInfo lineString, RectangleF rect, PdfFontBase font, PdfStringFormat stringFormat)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }
            GetJustifiedSpacing(lineString, rect.Width, stringFormat);
            string text = lineString.Text;
            // The line is wrapped in a PdfString with ASCII forced encoding, unlike
            // ShowEncodedLine, which writes raw encoded bytes.
            PdfString value = CreateTextString(text);
            contentStream.WriteStringOperation(value);
        }

        /// <summary>
        /// Encodes the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>
        /// The PdfString.
        /// </returns>
        private PdfString CreateTextString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            PdfString pdfString = new PdfString(text);
            pdfString.ForcedEncoding = PdfString.ForceEncoding.ASCII;
            return pdfString;
        }

        /// <summary>
        /// Draws the special line.
        /// </summary>
        /// <param name="lineString">The line string.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="font">The font.</param>
        /// <param name="stringFormat">The string format.</param>
        private void DrawJustifiedText(LineInfo lineString, RectangleF rect, PdfFontBase font, PdfStringFormat stringFormat)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            // Chooses among three ways to write the line: right-to-left text is split by
            // FontTextSplitter, text with word spacing or Justify alignment is split into words,
            // and any other text is written whole as one glyph string.
            string text = lineString.Text;

            bool isRightToLeft = false;
            if (stringFormat != null)
            {
                isRightToLeft = stringFormat.RightToLeft;
            }

            bool isSpaceJustification = false;
            if (stringFormat != null)
            {
                // Any nonzero WordSpacing or Justify alignment sends the line through word-by-word
                // placement, so spaces can be widened.
                isSpaceJustification = stringFormat.WordSpacing != 0f || stringFormat.Alignment == PdfTextAlignment.Justify;
            }
            // trueTypeFont is null when font is not a PdfTrueTypeFont; the word and whole-line
            // paths then throw ArgumentNullException from SplitTextLines or ConvertGlyphs.
            PdfTrueTypeFont trueTypeFont = font as PdfTrueTypeFont;
            // charSize is the extra space-width computed for justification; DrawWordLines adds it
            // to each space and uses it to decide whether WordSpacing also applies.
            float charSize = GetJustifiedSpacing(lineString, rect.Width, stringFormat);

            if (isRightToLeft)
            {
                bool rightDirection = false;
                if (stringFormat != null)
                {
                    rightDirection = stringFormat.Alignment == PdfTextAlignment.Right;
                }
                string[] array = FontTextSplitter.SplitTextForFont(text, trueTypeFont, rightDirection, isSpaceJustification);
                string[] array2;
                // With one piece or none, the text to measure is the whole line as one element.
                // DrawWordLines indexes this array by the first array's indexes, so it must be at
                // least as long.
                if (array.Length <= 1)
                {
                    array2 = new string[]
					{
						text
					};
                }
                else
                {
                    array2 = FontTextSplitter.SplitTextWithFontCheck(text, trueTypeFont, rightDirection, isSpaceJustification);
                }
                DrawWordLines(array, array2, font, stringFormat, charSize);
                return;
            }

            if (isSpaceJustification)
            {
                string[] text2show = null;
                string[] lines = SplitTextLines(text, trueTypeFont, out text2show);
                DrawWordLines(lines, text2show, font, stringFormat, charSize);
                return;
            }

            // The default path converts the whole line to glyph IDs at once and writes it as one
            // string operation.
            string glyphIds = ConvertGlyphs(text, trueTypeFont);
            PdfString value = CreateAsciiString(glyphIds);
            contentStream.WriteStringOperation(value);
        }


        /// <summary>
        /// Constructs the text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>PdfString.</returns>
        private PdfString CreateAsciiString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            PdfString pdfString = new PdfString(text);
            // Unlike CreateTextString, this marks the string with IsEncrypted as well as forcing
            // ASCII encoding.
            pdfString.IsEncrypted = true;
            pdfString.ForcedEncoding = PdfString.ForceEncoding.ASCII;
            return pdfString;
        }

        /// <summary>
        /// Constructs the special text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="truetype">The truetype.</param>
        /// <param name="text2show">The words of the text.</param>
        /// <returns>String [].</returns>
        private string[] SplitTextLines(string text, PdfTrueTypeFont truetype, out string[] text2show)
        {
            string[] array;
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (truetype == null)
            {
                throw new ArgumentNullException("truetype");
            }
            // Split(null) splits on whitespace characters, and runs of spaces produce empty
            // entries; "ab  cd" gives "ab", "", "cd". The empty entries are kept so each gap still
            // adds one space width later.
            text2show = text.Split(null);
            // The result is parallel to text2show: entry i holds the glyph string for word i.
            array = new string[text2show.Length];
            for (int i = 0; i < text2show.Length; i++)
            {
                string text_hex = text2show[i];
                string convertedString = ConvertGlyphs(text_hex, truetype);
                array[i] = convertedString;
            }
            return array;
        }

        /// <summary>
        /// Converts the double byte string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="truetype">The TrueType PDF font.</param>
        /// <returns>String.</returns>
        private string ConvertGlyphs(string text, PdfTrueTypeFont truetype)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (truetype == null)
            {
                throw new ArgumentNullException("truetype");
            }
            // The glyph encoder comes from the font's composite inner font.
            TrueTypeFont2 subFont = (truetype.InternalFont as CompositeFont).GetTrueTypeFont();
            // The characters are passed to SetSymbols before encoding so the font records which
            // symbols this text uses.
            truetype.SetSymbols(text);
            string glyphIds = subFont.EncodeText(text);
            // The glyph-ID string is run through Unicode encoding and turned back into a string
            // with BytesToString, so the returned value holds that byte form rather than the glyph
            // characters.
            byte[] bytes = PdfString.EncodeUnicode(glyphIds, false);
            glyphIds = PdfString.BytesToString(bytes);
            return glyphIds;
        }

        /// <summary>
        /// Draws the lines.
        /// </summary>
        /// <param name="lines">The lines.</param>
        /// <param name="lines2show">The lines2show.</param>
        /// <param name="font">The font.</param>
        /// <param name="stringFormat">The string format.</param>
        /// <param name="charSize">Size of the char.</param>
        private void DrawWordLines(string[] lines, string[] lines2show, PdfFontBase font, PdfStringFormat stringFormat, float charSize)
        {
            if (lines == null)
            {
                throw new ArgumentNullException("lines");
            }
            if (lines2show == null)
            {
                throw new ArgumentNullException("lines2show");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            // Starts a new text line, then places each word with relative moves from that point.
            contentStream.NextLine();

            float offset = 0;
            float totalOffset = 0;

            // The caller's indents are saved and cleared while the words are measured, and the
            // finally block restores them even if writing throws, so the caller's format comes
            // back unchanged.
            float firstLineIndent = 0;
            float paragraphIndent = 0;

            try
            {
                if (stringFormat != null)
                {
                    firstLineIndent = stringFormat.FirstLineIndent;
                    paragraphIndent = stringFormat.ParagraphIndent;
                    stringFormat.FirstLineIndent = 0;
                    stringFormat.ParagraphIndent = 0;
                }

                // Gap after each word = space width + charSize + CharacterSpacing + WordSpacing.
                // For example, a 2.5 space with charSize 0, spacing 0.5 and word spacing 3 gives a
                // gap of 6.
                float spaceWidth = font.GetCharWidth(' ', stringFormat) + charSize;

                float characterSpacing;
                if (stringFormat != null)
                {
                    characterSpacing = stringFormat.CharacterSpacing;
                }
                else
                {
                    characterSpacing = 0;
                }

                float wordSpace;
                // WordSpacing is added only when charSize is 0, so a format whose spacing already
                // went into the justification amount is not counted twice.
                if (stringFormat != null && charSize == 0f)
                {
                    wordSpace = stringFormat.WordSpacing;
                }
                else
                {
                    wordSpace = 0;
                }
                spaceWidth += characterSpacing + wordSpace;

                for (int index = 0; index < lines.Length; index++)
                {
                    string text = lines[index];
                    string text2 = lines2show[index];
                    float width = 0;

                    // The move uses the offset left by the previous word, so the first word is
                    // drawn at the line start and each later word is shifted by the width of the
                    // word before it plus one gap.
                    if (offset != 0f)
                    {
                        contentStream.MoveToCoordinates(offset, 0f);
                    }

                    // Width is measured on lines2show, the readable word, while the glyph string
                    // from lines is what gets written; an empty word writes nothing but still
                    // advances by one gap.
                    if (text2.Length > 0)
                    {
                        width += font.MeasureString(text2, stringFormat).Width;
                        width += characterSpacing;
                        PdfString value = CreateAsciiString(text);
                        contentStream.WriteRawString(value);
                    }

                    // No gap is added after the last word. With widths 10, 20, 15 and a gap of 6,
                    // the moves are 16 and then 26, and totalOffset ends at 42.
                    if (index != lines.Length - 1)
                    {
                        offset = width + spaceWidth;
                        totalOffset += offset;
                    }
                }

                // Moving back by totalOffset cancels the word moves, so text written after this
                // call starts from the line start again.
                if (totalOffset > 0f)
                {
                    contentStream.MoveToCoordinates(-totalOffset, 0f);
                }
            }
            finally
            {
                if (stringFormat != null)
                {
                    stringFormat.FirstLineIndent = firstLineIndent;
                    stringFormat.ParagraphIndent = paragraphIndent;
                }
            }
        }

        #endregion
    }
}
