/*
 * Helpers for a text-frame renderer. One pass rewrites text lines, folding lines made only of the
 * 0x16 character into the line before. Width helpers add a fixed increment per character. Point
 * helpers rotate or swap coordinates for vertical text, and GetPDFInitialPoint shifts a start
 * point by frame bounds, padding and alignment. DrawString forwards to ᜀ with a final false
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Rendering;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
	internal partial class spr᪼ : RendererBase, IDisposable
    {
        /// <summary>
        /// Builds a new array and leaves the input untouched, and the result can be shorter than
        /// the input. For example, ["ab", "\x16", "c"] becomes ["ab" + bzz, "c"]. A null array, or
        /// a null element, throws at its Length access.
        /// </summary>
        private string[] GraphemetoCharacter(string[] textLines)
        {
            int i, len;
            string textLine;

            string[] adjnewTextLines = new string[0];
            List<string> adjnewTextLinesList = new List<string>();

            for (i = 0, len = textLines.Length; i < len; ++i)
            {
                textLine = textLines[i];
                // A line made of exactly one 0x16 character is not kept as its own line. Instead
                // bzz is appended to the previous output line, or becomes the first line if
                // nothing precedes it.
                if (textLine.Length == 1 && textLine[0] == (char)0x16)
                {
                    if (adjnewTextLinesList.Count > 0)
                        adjnewTextLinesList[adjnewTextLinesList.Count - 1] = adjnewTextLinesList[adjnewTextLinesList.Count - 1] + bzz;
                    else
                        adjnewTextLinesList.Add(bzz);
                }
                else
                {
                    // In every other line, each 0x16 character is replaced by a space, so the line
                    // keeps its length.
                    adjnewTextLinesList.Add(textLine.Replace((char)0x16, ' '));
                }
            }

            adjnewTextLines = adjnewTextLinesList.ToArray();
            adjnewTextLinesList.Clear();
            adjnewTextLinesList = null;

            return adjnewTextLines;
        }

        internal SizeF Adjust_Width(SizeF size, int number_of_chars, float increment)
        {
            return new SizeF(Adjust_Width(size.Width, number_of_chars, increment), size.Height);
        }

        /// <summary>
        /// A negative increment narrows the width. For example, width 100 with 5 characters and
        /// increment 1.5 gives 107.5.
        /// </summary>
        internal float Adjust_Width(float width, int number_of_chars, float increment)
        {
            return width + increment * number_of_chars;
        }

        /// <summary>
        /// Rotates a point about Origin by rotation degrees. For 90 degrees, (1,0) about (0,0)
        /// gives about (0,-1), with a tiny float error because cos 90° is not exactly zero.
        /// </summary>
        private PointF TransFormXY(PointF point, PointF Origin, double rotation)
        {
            double a = rotation * Math.PI / 180;
            PointF PointResult = new PointF();
            double x1 = (point.X - Origin.X) * Math.Cos(a) + (point.Y - Origin.Y) * Math.Sin(a) + Origin.X;
            double y1 = (point.Y - Origin.Y) * Math.Cos(a) - (point.X - Origin.X) * Math.Sin(a) + Origin.Y;
            PointResult.X = (float)x1;
            PointResult.Y = (float)y1;
            return PointResult;
        }

        /// <summary>
        /// Rotating by 90 maps (x,y) to (y, width - x), so (2,5) with width 10 becomes (5,8).
        /// Rotating by 270 maps it to (width - y, x), giving (5,2). Any other direction returns the
        /// point unchanged.
        /// </summary>
        private PointF MovePoint(PointF tempPoint, float width, int tempDirection)
        {
            PointF PointResult = tempPoint;
            switch (tempDirection)
            {
                case 90:
                    PointResult = new PointF(tempPoint.Y, width - tempPoint.X);
                    break;
                case 270:
                    PointResult = new PointF(width - tempPoint.Y, tempPoint.X);
                    break;
            }
            return PointResult;
        }

        private void GetVertDirPosition(TextFrameDrawingInfo graphicsHelper, ref float textRotation, ref float txRot)
        {
            // A direction not listed here leaves both ref values as the caller set them.
            switch (graphicsHelper.TextDirection)
            {
                case DrawingTextDirection.Horizontal:
                    textRotation = 0f;
                    txRot = 0f;
                    break;
                case DrawingTextDirection.HorizontalEastAsiaRotation:
                    textRotation = 270f;
                    txRot = 0f;
                    break;
                case DrawingTextDirection.Vertical:
                    textRotation = 0f;
                    txRot = 90f;
                    break;
                case DrawingTextDirection.TopToBottom:
                    textRotation = 90f;
                    txRot = 90f;
                    break;
                case DrawingTextDirection.BottomToTop:
                    textRotation = 270f;
                    txRot = 270f;
                    break;
            }
        }

        private PointF GetPDFInitialPoint(
            TextFrameDrawingInfo graphicsHelper,
            float tempWidth,
            float tempHeight)
        {
            // Margins stay zero when Paddings is empty, and only the Left alignment cases below
            // add them.
            float marginTop = 0f;
            float marginLeft = 0f;
            if (!graphicsHelper.Paddings.IsEmpty)
            {
                var Margins = graphicsHelper.Paddings;
                marginTop = Margins.Top;
                marginLeft = Margins.Left;
            }

            PointF tempPoint = new PointF(tempWidth, tempHeight);
            RectangleF bounds = graphicsHelper.Bounds;
            // The input point comes back unchanged for empty bounds, horizontal text directions,
            // or a horizontal alignment outside the four listed.
            if (bounds.IsEmpty)
            {
                return tempPoint;
            }

            DrawingTextDirection textDirection = graphicsHelper.TextDirection;
            if (textDirection != DrawingTextDirection.Vertical
                && textDirection != DrawingTextDirection.TopToBottom
                && textDirection != DrawingTextDirection.BottomToTop)
            {
                return tempPoint;
            }

            var HA = graphicsHelper.HorizontalAlignment;
            var VA = graphicsHelper.VerticalAlignment;
            if (HA != HorizontalAlignment.Left
                && HA != HorizontalAlignment.Center
                && HA != HorizontalAlignment.Right
                && HA != HorizontalAlignment.Justify)
            {
                return tempPoint;
            }

            // The shift is based on how far the frame is from square. For bounds of 200x100,
            // difference is 100 and isWide is true, so Middle adds 50 to Y and Bottom adds 100. A
            // tall frame subtracts instead.
            float difference = Math.Abs(bounds.Width - bounds.Height);
            bool isWide = bounds.Width > bounds.Height;
            switch (VA)
            {
                // Every case first subtracts the bounds origin, and only Top with Left alignment
                // applies both margins.
                case VerticalAlignment.Top:
                    tempPoint.X = tempWidth - bounds.X;
                    tempPoint.Y = tempHeight - bounds.Y;
                    if (HA == HorizontalAlignment.Left)
                    {
                        tempPoint.X = tempWidth - bounds.X + marginLeft;
                        tempPoint.Y = tempHeight - bounds.Y + marginTop;
                    }
                    break;
                case VerticalAlignment.Middle:
                    tempPoint.X = tempWidth - bounds.X;
                    if (HA == HorizontalAlignment.Left)
                    {
                        tempPoint.X = tempWidth - bounds.X + marginLeft;
                    }
                    if (isWide)
                        tempPoint.Y = tempHeight - bounds.Y + difference / 2f;
                    else
                        tempPoint.Y = tempHeight - bounds.Y - difference / 2f;
                    break;
                // Bottom applies no margins even for Left alignment. A vertical alignment not
                // listed here returns the raw point.
                case VerticalAlignment.Bottom:
                    tempPoint.X = tempWidth - bounds.X;
                    if (isWide)
                        tempPoint.Y = tempHeight - bounds.Y + difference;
                    else
                        tempPoint.Y = tempHeight - bounds.Y - difference;
                    break;
            }
            return tempPoint;
        }

        private float DrawString(
            string str,
            TextFrameDrawingInfo graphicsHelper,
            Font printFont,
            Color printColor,
            RectangleF rectangle,
            StringFormat printFormat)
        {
            return ᜀ(str, graphicsHelper, printFont, printColor, rectangle, printFormat, false);
        }
    }
