// Written from its callers: the layout code's affine matrix (the six floats of TransformMatrix.cs) as the callers use it -
// built identity, GDI+-style Translate/Rotate/RotateAt/Scale/Multiply (Prepend unless told otherwise), point mapping, Clone.
// Points are row vectors: x' = x*M11 + y*M21 + OffsetX, y' = x*M12 + y*M22 + OffsetY.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WelriTec
{
    internal partial class TransformMatrix
    {
        internal TransformMatrix()
        {
            M11 = 1f;
            M22 = 1f;
        }

        internal TransformMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = dx;
            OffsetY = dy;
        }

        internal bool IsIdentity
        {
            get { return M11 == 1f && M12 == 0f && M21 == 0f && M22 == 1f && OffsetX == 0f && OffsetY == 0f; }
        }

        internal TransformMatrix Clone()
        {
            return new TransformMatrix(M11, M12, M21, M22, OffsetX, OffsetY);
        }

        internal void Multiply(TransformMatrix matrix, MatrixOrder order)
        {
            TransformMatrix a = order == MatrixOrder.Append ? this : matrix;
            TransformMatrix b = order == MatrixOrder.Append ? matrix : this;
            float m11 = a.M11 * b.M11 + a.M12 * b.M21;
            float m12 = a.M11 * b.M12 + a.M12 * b.M22;
            float m21 = a.M21 * b.M11 + a.M22 * b.M21;
            float m22 = a.M21 * b.M12 + a.M22 * b.M22;
            float dx = a.OffsetX * b.M11 + a.OffsetY * b.M21 + b.OffsetX;
            float dy = a.OffsetX * b.M12 + a.OffsetY * b.M22 + b.OffsetY;
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = dx;
            OffsetY = dy;
        }

        internal void Translate(float dx, float dy)
        {
            Translate(dx, dy, MatrixOrder.Prepend);
        }

        internal void Translate(float dx, float dy, MatrixOrder order)
        {
            Multiply(new TransformMatrix(1f, 0f, 0f, 1f, dx, dy), order);
        }

        internal void Scale(float sx, float sy)
        {
            Scale(sx, sy, MatrixOrder.Prepend);
        }

        internal void Scale(float sx, float sy, MatrixOrder order)
        {
            Multiply(new TransformMatrix(sx, 0f, 0f, sy, 0f, 0f), order);
        }

        internal void Rotate(float angle)
        {
            Rotate(angle, MatrixOrder.Prepend);
        }

        internal void Rotate(float angle, MatrixOrder order)
        {
            double radians = angle * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            Multiply(new TransformMatrix(cos, sin, -sin, cos, 0f, 0f), order);
        }

        internal void RotateAt(float angle, PointF point, MatrixOrder order)
        {
            if (order == MatrixOrder.Append)
            {
                Translate(-point.X, -point.Y, MatrixOrder.Append);
                Rotate(angle, MatrixOrder.Append);
                Translate(point.X, point.Y, MatrixOrder.Append);
            }
            else
            {
                Translate(point.X, point.Y);
                Rotate(angle);
                Translate(-point.X, -point.Y);
            }
        }

        internal PointF TransformPoint(PointF point)
        {
            return new PointF(point.X * M11 + point.Y * M21 + OffsetX, point.X * M12 + point.Y * M22 + OffsetY);
        }

        internal void TransformPoints(PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = TransformPoint(points[i]);
            }
        }
    }
}
