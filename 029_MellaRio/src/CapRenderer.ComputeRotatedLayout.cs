/*
 * Lays out and draws cell text that is turned on its side or stacked one character per line, using
 * GDI+ transforms on a Canvas. ComputeRotatedLayout builds string-format settings from a style
 * and, for the two vertical wrap modes, installs a matrix on the canvas: a quarter turn about the
 * box centre plus an offset picked by the vertical and horizontal alignment pair. It then hands
 * the text to a CellTextLayout to render. DrawRotatedText draws a string directly: unrotated,
 * turned by 90 degrees, or turned by any other angle about the box centre. ToAlignment maps
 * alignment kinds onto StringAlignment, and three helpers convert doubles to ints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct CapRenderer
{
    private static void ComputeRotatedLayout(Canvas A_0, ShapeStyle5 A_1, RectangleF A_2)
    {
        StringFormatSettings vFormatSettings = new StringFormatSettings();
        vFormatSettings.Options = A_1.Border;
        vFormatSettings.HorizontalAlignment = ToAlignment(A_1.GetHorizontalAlignment());
        vFormatSettings.Trimming = A_1.WrapMode;
        vFormatSettings.VerticalAlignment = ToAlignment(A_1.GetVerticalAlignment());

        // For Vertical270 the box width becomes the single-line width of the text, measured
        // against an effectively unbounded size, and the height is kept. RectangleF is a value
        // type, so the caller's rectangle is unchanged.
        if (A_1.WrapMode == ValueKind7.Vertical270)
        {
            SizeF vTextSize = GraphicsHelper.MeasureTextSize(
                A_0, A_1.GetText(), A_1.GetFont(), new SizeF(int.MaxValue, int.MaxValue));
            A_2 = new RectangleF(A_2.X, A_2.Y, vTextSize.Width, A_2.Height);
        }

        // The layout is built after the width change, so it sees the widened box.
        CellTextLayout vLayout = new CellTextLayout(A_2, vFormatSettings, A_1.Children, A_1.GetFont());
        ShapeStyleKind vVertical = A_1.GetVerticalAlignment();
        ShapeStyleKind vHorizontal = A_1.GetHorizontalAlignment();

        // Only the two vertical wrap modes touch the transform. Other modes render with whatever
        // transform the canvas already holds.
        if (A_1.WrapMode == ValueKind7.Vertical270 || A_1.WrapMode == ValueKind7.Vertical)
        {
            // GDI+ has y pointing down, so positive angles turn clockwise on screen: Vertical270
            // turns counterclockwise and Vertical turns clockwise.
            float vAngle = -90f;
            if (A_1.WrapMode == ValueKind7.Vertical)
            {
                vAngle = 90f;
            }

            // The centre is truncated to whole pixels. Example: X 10 and width 25 give 22.5,
            // stored as 22.
            Point vCenter = new Point((int)(A_2.Left + A_2.Width / 2), (int)(A_2.Top + A_2.Height / 2));
            Matrix vMatrix = new Matrix();
            // Matrix.Translate prepends by default, so each offset below is applied to points
            // before the rotation and is turned by the same quarter turn.
            vMatrix.RotateAt(vAngle, new PointF(vCenter.X, vCenter.Y));

            // Example for Center/Center: style width 100 and centre X 60 give a y offset of -(60 -
            // 50) = -10.
            if (vVertical == ShapeStyleKind.Center && vHorizontal == ShapeStyleKind.Center)
            {
                vMatrix.Translate(0, -(vCenter.X - A_1.Width() / 2));
            }
            else if (vVertical == ShapeStyleKind.Top && vHorizontal == ShapeStyleKind.Center)
            {
                vMatrix.Translate(A_2.Height / 2 - A_2.Width / 2, A_2.Height / 2 - (vCenter.X - A_1.Width() / 2) - 5);
            }
            else if (vVertical == ShapeStyleKind.Top && vHorizontal == ShapeStyleKind.Left)
            {
                vMatrix.Translate(A_2.Height / 2 - A_2.Width / 4, A_2.Height / 2 - vCenter.X - 5);
            }
            else if (vVertical == ShapeStyleKind.Top && vHorizontal == ShapeStyleKind.Right)
            {
                // Which Top/Right offset is used depends on whether the style is wider than the
                // possibly widened box.
                if (A_1.Width() > A_2.Width)
                {
                    vMatrix.Translate(A_2.Height / 2 - A_2.Width / 2, A_1.Height() / 2 + A_1.Width() / 2);
                }
                else
                {
                    vMatrix.Translate(A_2.Height / 2 - A_2.Width / 2, A_1.Height() / 2 - A_1.Width() / 2);
                }
            }
            else if (vVertical == ShapeStyleKind.Top && vHorizontal == ShapeStyleKind.Justify)
            {
                vMatrix.Translate(A_2.Height / 2 - A_2.Width / 4, A_2.Height / 2 - vCenter.X - 5);
            }
            else if (vVertical == ShapeStyleKind.Center && vHorizontal == ShapeStyleKind.Left)
            {
                vMatrix.Translate(0, -(vCenter.X - A_2.Left));
            }
            else if (vVertical == ShapeStyleKind.Center && vHorizontal == ShapeStyleKind.Right)
            {
                vMatrix.Translate(0, -(vCenter.X - A_1.Width() + A_2.Left));
            }
            else if (vVertical == ShapeStyleKind.Center && vHorizontal == ShapeStyleKind.Justify)
            {
                vMatrix.Translate(0, -(vCenter.X - A_2.Left));
            }
            else if (vVertical == ShapeStyleKind.Bottom && vHorizontal == ShapeStyleKind.Left)
            {
                // In each Bottom row the formula depends on whether the box is wider than the
                // style.
                if (A_2.Width > A_1.Width())
                {
                    vMatrix.Translate(-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_1.Width()));
                }
                else
                {
                    vMatrix.Translate(-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_2.Width / 2 - A_2.Left));
                }
            }
            else if (vVertical == ShapeStyleKind.Bottom && vHorizontal == ShapeStyleKind.Center)
            {
                if (A_2.Width > A_1.Width())
                {
                    vMatrix.Translate(-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_1.Width() / 2 - A_2.Left));
                }
                else
                {
                    vMatrix.Translate(-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 - (A_1.Width() / 2 - A_2.Width / 2) - A_2.Left));
                }
            }
            else if (vVertical == ShapeStyleKind.Bottom && vHorizontal == ShapeStyleKind.Right)
            {
                if (A_2.Width > A_1.Width())
                {
                    vMatrix.Translate(-(A_2.Height / 2 - A_1.Width()), -(A_2.Height / 2 + A_1.Width() / 2 + A_2.Left));
                }
                else
                {
                    vMatrix.Translate(-(A_2.Height / 2 - (A_1.Width() - A_2.Width + 10)), -(A_2.Height / 2 - A_1.Width() / 2 - A_2.Left));
                }
            }
            else if (vVertical == ShapeStyleKind.Bottom && vHorizontal == ShapeStyleKind.Justify)
            {
                if (A_2.Width > A_1.Width())
                {
                    vMatrix.Translate(-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_1.Width()));
                }
                else
                {
                    vMatrix.Translate(-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_2.Width / 2 - A_2.Left));
                }
            }
            else if (vVertical == ShapeStyleKind.Justify && vHorizontal == ShapeStyleKind.Left)
            {
                vMatrix.Translate(vCenter.X - A_2.Height / 2, vCenter.Y - A_2.Width / 2);
            }
            else if (vVertical == ShapeStyleKind.Justify && vHorizontal == ShapeStyleKind.Center)
            {
                // Example for the else branch: style width 80 and box width 40 give vOffset (80 -
                // 40) / 4 = 10. x then moves back by 10 and y forward by 10.
                if (A_1.Width() < A_2.Width)
                {
                    vMatrix.Translate(vCenter.X - A_2.Height / 2, vCenter.Y - A_1.Width() / 2);
                }
                else
                {
                    float vOffset = (A_1.Width() - A_2.Width) / 4;
                    vMatrix.Translate(vCenter.X - A_2.Height / 2 - vOffset, vCenter.Y + vOffset);
                }
            }
            else if (vVertical == ShapeStyleKind.Justify && vHorizontal == ShapeStyleKind.Right)
            {
                if (A_1.Width() < A_2.Width)
                {
                    vMatrix.Translate(vCenter.X - A_2.Height / 2, A_2.Height / 2 - A_2.Width / 2 + A_1.Width() / 2);
                }
                else
                {
                    // vOverflow is how far the style width exceeds the box width; it is zero or
                    // positive here because this branch runs only when the style is not narrower.
                    float vOverflow = A_1.Width() - A_2.Width;
                    vMatrix.Translate(vCenter.X - A_2.Height / 2 - vOverflow, vCenter.Y + A_1.Width() / 2);
                }
            }
            else if (vVertical == ShapeStyleKind.Justify && vHorizontal == ShapeStyleKind.Justify)
            {
                vMatrix.Translate(vCenter.X - A_2.Height / 2, vCenter.Y - A_2.Width / 2);
            }

            // Pairs not listed above leave only the rotation. SetTransform replaces the canvas
            // transform, and the transform is still set when rendering runs below.
            A_0.SetTransform(vMatrix);
        }

        // C# % keeps the sign, so 0, 90, -90 and 180 all make vWrap true, while 45 makes it false.
        bool vWrap = A_1.Rotation() % 90 == 0;
        vLayout.RenderWithWrap(A_0, vWrap);
    }

    /// <summary>
    /// A_4 is an angle in degrees, and A_7 and A_8 are the horizontal and vertical alignments, as
    /// their use in the non-stacked branch shows. The brush and format created here are disposed on
    /// every return path.
    /// </summary>
    private static void DrawRotatedText(Canvas A_0, ShapeStyle5 A_1, RectangleF A_2, string A_3, int A_4, Font A_5, Color A_6, ShapeStyleKind A_7, ShapeStyleKind A_8)
    {
        // The copy is independent of the shared GenericTypographic instance. LineLimit makes only
        // whole lines show.
        StringFormat vStringFormat = new StringFormat(StringFormat.GenericTypographic);
        vStringFormat.FormatFlags |= StringFormatFlags.LineLimit;
        SolidBrush vBrush = new SolidBrush(A_6);

        // The measured size is used only by the stacked branch.
        SizeF vStringSize = MeasureText(
            A_0, A_3, A_5, new SizeF(int.MaxValue, int.MaxValue));

        // Stacked text gets a column 12 units wide. The format alignment is not set in this
        // branch, so it keeps its defaults.
        if (A_1.WrapMode == ValueKind7.Stacked) //vertical text
        {
            float vCharWidth = 12;//The width of one char
            int vCharCount = A_3.Length;
            int vOffsetByteCount = vCharCount * 2 - 1;
            // Example: "ABC" measured 36 wide gives 12 per character and 5 slots, so vTextHeight
            // is 60. This only serves to centre the stack vertically. An empty string gives a zero
            // height.
            float vTextHeight = vCharCount == 0 ? 0 : vStringSize.Width / vCharCount * vOffsetByteCount;

            // Only the Center rows other than Center/Center use vTextHeight for Y. The Bottom rows
            // start at half the box height. A pair not matched keeps the original rectangle.
            if (A_8 == ShapeStyleKind.Center && A_7 == ShapeStyleKind.Center)
            {
                // Example: X 0, width 100 give a column at X 0 + 50 - 6 = 44, 12 wide.
                A_2 = new RectangleF(A_2.X + A_2.Width / 2 - vCharWidth / 2, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Top && A_7 == ShapeStyleKind.Left)
            {
                A_2 = new RectangleF(A_2.X, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Top && A_7 == ShapeStyleKind.Center)
            {
                A_2 = new RectangleF(A_2.Width / 2 - vCharWidth / 2, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Top && A_7 == ShapeStyleKind.Right)
            {
                A_2 = new RectangleF(A_2.X + A_2.Width - vCharWidth, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Top && A_7 == ShapeStyleKind.Justify)
            {
                A_2 = new RectangleF(A_2.Width - vCharWidth, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Center && A_7 == ShapeStyleKind.Left)
            {
                // Example: box height 100 and vTextHeight 60 give Y = 50 - 30 = 20.
                A_2 = new RectangleF(A_2.X, A_2.Height / 2 - vTextHeight / 2, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Center && A_7 == ShapeStyleKind.Right)
            {
                A_2 = new RectangleF(A_2.Width - vCharWidth / 2, A_2.Height / 2 - vTextHeight / 2, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Center && A_7 == ShapeStyleKind.Justify)
            {
                A_2 = new RectangleF(A_2.Width - vCharWidth, A_2.Height / 2 - vTextHeight / 2, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Bottom && A_7 == ShapeStyleKind.Left)
            {
                A_2 = new RectangleF(A_2.X, A_2.Height / 2, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Bottom && A_7 == ShapeStyleKind.Center)
            {
                A_2 = new RectangleF(A_2.Width / 2 - vCharWidth / 2, A_2.Height / 2, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Bottom && A_7 == ShapeStyleKind.Right)
            {
                A_2 = new RectangleF(A_2.Width - vCharWidth / 2, A_2.Height / 2, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Bottom && A_7 == ShapeStyleKind.Justify)
            {
                A_2 = new RectangleF(A_2.Width - vCharWidth, A_2.Height / 2, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Justify && A_7 == ShapeStyleKind.Left)
            {
                A_2 = new RectangleF(A_2.X, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Justify && A_7 == ShapeStyleKind.Center)
            {
                A_2 = new RectangleF(A_2.Width / 2 - vCharWidth / 2, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Justify && A_7 == ShapeStyleKind.Right)
            {
                A_2 = new RectangleF(A_2.Width - vCharWidth / 2, A_2.Y, vCharWidth, A_2.Height);
            }
            else if (A_8 == ShapeStyleKind.Justify && A_7 == ShapeStyleKind.Justify)
            {
                A_2 = new RectangleF(A_2.Width - vCharWidth, A_2.Y, vCharWidth, A_2.Height);
            }
        }
        else
        {
            vStringFormat.Alignment = ToAlignment(A_7);
            vStringFormat.LineAlignment = ToAlignment(A_8);
        }

        // The absolute value only picks the branch. The rotation below uses -A_4, so 90 and -90
        // turn in opposite directions. int.MinValue makes Math.Abs throw OverflowException.
        int vRotationAngle = Math.Abs(A_4);

        if (vRotationAngle == 0)
        {
            A_0.DrawString(A_3, A_5, vBrush, A_2, vStringFormat);
            vBrush.Dispose();
            vStringFormat.Dispose();
            return;
        }

        if (vRotationAngle == 90)
        {
            // The origin moves to the box centre and the canvas turns by -A_4. The rectangle then
            // swaps width and height and is centred on the origin, so it covers the same area
            // after turning. Example: a 40 by 100 box becomes (-50, -20, 100, 40).
            A_0.TranslateTransform(A_2.Left + A_2.Width / 2, A_2.Top + A_2.Height / 2);
            A_0.RotateTransform(-A_4);
            A_2 = new RectangleF(-A_2.Height / 2, -A_2.Width / 2, A_2.Height, A_2.Width);
            A_0.DrawString(A_3, A_5, vBrush, A_2, vStringFormat);
            vBrush.Dispose();
            vStringFormat.Dispose();
            // ResetTransform sets the identity, which also drops any transform the canvas held
            // before this call.
            A_0.ResetTransform();
            return;
        }

        // The box diagonal bounds the measured width. Example: 30 by 40 gives 50.
        int vLongestLen = (int)Math.Sqrt(Math.Pow(A_2.Width, 2) + Math.Pow(A_2.Height, 2));
        // Assigning replaces every flag, including LineLimit and those copied from
        // GenericTypographic, so the text stays on one line.
        vStringFormat.FormatFlags = StringFormatFlags.NoWrap;
        SizeF vRotatedStringSize = A_0.MeasureString(A_3, A_5, vLongestLen, vStringFormat);
        A_0.TranslateTransform(A_2.Left + A_2.Width / 2, A_2.Top + A_2.Height / 2);
        A_0.RotateTransform(-A_4);
        // Centring the measured text on the translated origin makes the rotation turn it about the
        // box centre.
        RectangleF vRect = new RectangleF(-vRotatedStringSize.Width / 2, -vRotatedStringSize.Height / 2, vRotatedStringSize.Width, vRotatedStringSize.Height);
        A_0.DrawString(A_3, A_5, vBrush, vRect, vStringFormat);
        vBrush.Dispose();
        vStringFormat.Dispose();
        A_0.ResetTransform();
    }

    /// <summary>
    /// Justify and any other unlisted value fall through to Near.
    /// </summary>
    public static StringAlignment ToAlignment(ShapeStyleKind A_0)
    {
        switch (A_0)
        {
            case ShapeStyleKind.Center:
                return StringAlignment.Center;
            case ShapeStyleKind.Left:
            case ShapeStyleKind.Top:
                return StringAlignment.Near;
            case ShapeStyleKind.Bottom:
            case ShapeStyleKind.Right:
                return StringAlignment.Far;
        }

        return StringAlignment.Near;
    }

    internal static int CeilingToInt(double A_0)
    {
        // Example: 2.1 gives 3 and -2.1 gives -2.
        return (int)Math.Ceiling(A_0);
    }

    internal static int FloorToInt(double A_0)
    {
        // Example: 2.9 gives 2 and -2.1 gives -3.
        return (int)Math.Floor(A_0);
    }

    internal static int RoundToInt(double A_0)
    {
        // Adds 0.5 and then truncates toward zero. Examples: 2.5 gives 3, -2.5 gives -2, and -2.6
        // gives -2.
        return (int)(A_0 + 0.5);
    }
}
