/*
 * Keeps a box of X, Y, Width and Height on top of avi and builds from it a matrix that relates the
 * stored box to the values from ᜐ, qjl, qjm and qjn. Scaling and translating update the base state
 * first and then the local fields. CopyTo and Clone copy the base state and then the four fields.
 * RestoreBounds copies those four values back into the box.
 */
namespace FenteRa
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class ElementBounds : avi
    {
        private double height;
        private double width;
        private double x;
        private double y;

        /// <summary>
        /// Afterwards each ratio is 1 and GetMatrix's offsets are zero, as long as ᜐ, qjl, qjm and
        /// qjn return the same values again.
        /// </summary>
        public void RestoreBounds()
        {
            this.Width = this.ᜐ();
            this.Height = this.qjl();
            this.X = this.qjm();
            this.Y = this.qjn();
        }

        public override void ScaleBy(double scaleX, double scaleY)
        {
            base.ScaleBy(scaleX, scaleY);
            // Location is mapped through a matrix built from the negated point ᜑ(), the scale
            // factors and ᜑ() again, appended in that order. Width and height need no such point
            // and are multiplied directly.
            sprẜ matrix = new sprẜ();
            PointF origin = this.ᜑ();
            matrix.ᜀ(-origin.X, -origin.Y, MatrixOrder.Append);
            matrix.ᜁ((float)scaleX, (float)scaleY, MatrixOrder.Append);
            matrix.ᜀ(origin.X, origin.Y, MatrixOrder.Append);
            this.Location = matrix.ᜀ(this.Location);
            this.width *= scaleX;
            this.height *= scaleY;
        }

        public override avi Clone()
        {
            ElementBounds element = new ElementBounds();
            this.CopyTo(element);
            return element;
        }

        public override void Translate(float offsetX, float offsetY)
        {
            // The local corner moves by the same offsets given to the base.
            base.Translate(offsetX, offsetY);
            this.x += offsetX;
            this.y += offsetY;
        }

        protected void CopyTo(ElementBounds target)
        {
            // Base fields are copied through base.ᜀ before the four box fields. Clone relies on
            // this to fill a fresh ElementBounds.
            base.ᜀ(target);
            target.height = this.height;
            target.width = this.width;
            target.x = this.x;
            target.y = this.y;
        }

        public sprẜ CreateScaleMatrix(double scaleX, double scaleY)
        {
            // Unlike ScaleBy, this only returns the matrix and changes nothing. It starts from the
            // negated Center and ends with the point from ᜑ().
            sprẜ matrix = new sprẜ();
            PointF center = this.Center;
            PointF origin = this.ᜑ();
            matrix.ᜀ(-center.X, -center.Y, MatrixOrder.Append);
            matrix.ᜁ((float)scaleX, (float)scaleY, MatrixOrder.Append);
            matrix.ᜀ(origin.X, origin.Y, MatrixOrder.Append);
            return matrix;
        }

        public override sprẜ GetTransform()
        {
            sprẜ matrix = this.GetMatrix();
            sprẜ a = this.__n01485efd6a05ab365aec7ee8();
            // The matrix from __n01485efd6a05ab365aec7ee8 is added with MatrixOrder.Append after
            // the box matrix is built.
            matrix.ᜀ(a, MatrixOrder.Append);
            return matrix;
        }

        public override sprẜ GetMatrix()
        {
            float y = this.GetVerticalRatio();
            float x = this.GetHorizontalRatio();
            // Offsets are chosen so that ratio times X plus dx equals qjm(). With ᜐ() 200, Width
            // 100, qjm() 50 and X 10, the ratio is 2 and dx is 50 - 20 = 30.
            float dx = (float) (this.qjm() - (x * this.X));
            float dy = (float) (this.qjn() - (y * this.Y));
            return new sprẜ(x, 0f, 0f, y, dx, dy);
        }

        private float GetVerticalRatio()
        {
            // Falls back to 1 when either height is zero. This avoids a division by zero and a
            // ratio of zero.
            if ((this.qjl() != 0.0) && (this.Height != 0.0))
            {
                return (float) (this.qjl() / this.Height);
            }
            return 1f;
        }

        private float GetHorizontalRatio()
        {
            if ((this.ᜐ() != 0.0) && (this.Width != 0.0))
            {
                return (float) (this.ᜐ() / this.Width);
            }
            return 1f;
        }

        public PointF Center
        {
            get
            {
                // With X 10 and Width 4 the center's X is 12.
                return new PointF((float) (this.X + (this.Width / 2.0)), (float) (this.Y + (this.Height / 2.0)));
            }
        }

        public PointF Location
        {
            get
            {
                return new PointF((float) this.X, (float) this.Y);
            }
            set
            {
                this.X = value.X;
                this.Y = value.Y;
            }
        }

        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public double X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public double Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        public override double Right
        {
            get
            {
                // Measured as qjm() minus X rather than from Width, so it is 0 right after
                // RestoreBounds.
                return (this.qjm() - this.X);
            }
        }

        public override double Bottom
        {
            get
            {
                return (this.qjn() - this.Y);
            }
        }

        public override float ScaleX
        {
            get
            {
                // Equals the ratio used by GetMatrix, so it is 1 whenever either width is zero.
                float num = 1f;
                return (num * this.GetHorizontalRatio());
            }
        }

        public override float ScaleY
        {
            get
            {
                float num = 1f;
                return (num * this.GetVerticalRatio());
            }
        }
    }
}
