/*
 * Defines small sequential-layout structs for points, rectangles and dimensions, with static
 * helpers that convert them to and from System.Drawing types. ShortPoint stores 16-bit
 * coordinates. PrivateRectangle stores its four edges rather than a location and size.
 * DimensionsOption stores a width and height. Sequential layout keeps each struct's fields in
 * declaration order in memory.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential)]
    internal struct ShortPoint
    {
        public Int16 x;
        public Int16 y;

        public ShortPoint(Int16 X, Int16 Y)
        {
            this.x = X;
            this.y = Y;
        }

        public static Point ToPoint(ShortPoint int16_point)
        {
            return new Point((int) int16_point.x, (int) int16_point.y);
        }

        public static PointF ToPointF(ShortPoint int16_point)
        {
            return new PointF((float) int16_point.x, (float) int16_point.y);
        }

        /// <summary>
        /// In an unchecked context, casting an int to Int16 keeps only the low 16 bits, so 40000
        /// becomes -25536.
        /// </summary>
        public static ShortPoint FromPoint(Point point)
        {
            return new ShortPoint((Int16) point.X, (Int16) point.Y);
        }

        /// <summary>
        /// Converting a float to Int16 drops the fraction toward zero, so 2.7 gives 2 and -2.7
        /// gives -2.
        /// </summary>
        public static ShortPoint FromPointF(PointF pointF)
        {
            return new ShortPoint((Int16) pointF.X, (Int16) pointF.Y);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PrivateRectangle
    {
        /// <summary>
        /// Under sequential layout, the order Left, Top, Right, Bottom is the order of the fields
        /// in memory, so reordering these fields changes the layout.
        /// </summary>
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public PrivateRectangle(int Left, int Top, int Right, int Bottom)
        {
            this.Left = Left;
            this.Top = Top;
            this.Right = Right;
            this.Bottom = Bottom;
        }

        /// <summary>
        /// Right and Bottom are edges, not extents, so Left 10 and Right 50 give a width of 40. If
        /// the edges are swapped, the width comes out negative.
        /// </summary>
        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }

        public Point Location
        {
            get { return new Point(Left, Top); }
        }

        public Size Size
        {
            get { return new Size(Width, Height); }
        }

        public override string ToString()
        {
            // The result uses the Point and Size text forms, for example "{X=10,Y=20},
            // {Width=40,Height=30}".
            return string.Format("{0}, {1}", Location, Size);
        }

        public static Rectangle ToRectangle(PrivateRectangle privateRect)
        {
            return Rectangle.FromLTRB(privateRect.Left, privateRect.Top, privateRect.Right, privateRect.Bottom);
        }

        public static RectangleF ToRectangleF(PrivateRectangle privateRect)
        {
            return RectangleF.FromLTRB(privateRect.Left, privateRect.Top, privateRect.Right, privateRect.Bottom);
        }

        public static Size ToSize(PrivateRectangle privateRect)
        {
            // This gives the same result as the Size property.
            return new Size(privateRect.Right - privateRect.Left, privateRect.Bottom - privateRect.Top);
        }

        /// <summary>
        /// Rectangle.Right is X plus Width, so a rectangle 40 wide at X 10 gets Right 50 and comes
        /// back unchanged through ToRectangle.
        /// </summary>
        public static PrivateRectangle ToPrivateRectangle(Rectangle Rectangle)
        {
            return new PrivateRectangle
            {
                Left = Rectangle.Left,
                Right = Rectangle.Right,
                Top = Rectangle.Top,
                Bottom = Rectangle.Bottom
            };
        }

    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DimensionsOption
    {
        public int width;
        public int height;

        /// <summary>
        /// Each int width and height converts to float without any other change.
        /// </summary>
        public static SizeF ToSizeF(DimensionsOption option)
        {
            return new SizeF((float) option.width, (float) option.height);
        }
    }
