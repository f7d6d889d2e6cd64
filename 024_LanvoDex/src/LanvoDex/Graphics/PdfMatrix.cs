/*
 * Holds a 2D affine transform as six floats in row-vector form, mapping (x, y) to (x*m11 + y*m21 +
 * dx, x*m12 + y*m22 + dy). Translate, Scale, Rotate, Skew and Shear each build a small matrix and
 * hand it to Multiply, which rewrites this instance in place through MultiplyMatrices. The
 * rectangle constructors instead derive all six values from three corner mappings.
 */
using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
    public class PdfMatrix
    {
        /// <summary>
        /// m11 and m22 start at 1 and the rest at 0, so the parameterless constructor gives
        /// identity.
        /// </summary>
        private float m11 = 1f;

        private float m12;
        
        private float m21;

        private float m22=1f;

        private float dx;

        private float dy;

        public float OffsetX
        {
            get
            {
                return dx;
            }
        }

        public float OffsetY
        {
            get
            {
                return dy;
            }
        }

        /// <summary>
        /// Returns a fresh array ordered m11, m12, m21, m22, dx, dy; changing it leaves the matrix
        /// as it was.
        /// </summary>
        public float[] Elements
        {
            get
            {
                return new float[]
                {
                    this.m11,
                    this.m12,
                    this.m21,
                    this.m22,
                    this.dx,
                    this.dy
                };
            }
        }
        public PdfMatrix()
        {
            
        }
        public PdfMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.dx = dx;
            this.dy = dy;
        }

        /// <summary>
        /// Maps the rectangle's top-left, top-right and bottom-left corners to plgpts[0], [1] and
        /// [2], so plgpts needs at least three points. Example: rect (0,0,10,10) with points (0,0),
        /// (20,0), (0,10) gives m11 = 2, m22 = 1 and all else 0.
        /// </summary>
        public PdfMatrix(Rectangle rect, Point[] plgpts)
        {
            SolveAffineCoefficients(rect.X, rect.Y, rect.X + rect.Width, rect.Y,
                    rect.X, rect.Y + rect.Height, plgpts[0].X, plgpts[1].X, plgpts[2].X,
                    out m11, out m21, out dx);
            SolveAffineCoefficients(rect.X, rect.Y, rect.X + rect.Width, rect.Y,
                     rect.X, rect.Y + rect.Height, plgpts[0].Y, plgpts[1].Y, plgpts[2].Y,
                     out m12, out m22, out dy);
        }

        public PdfMatrix(RectangleF rect, PointF[] plgpts)
        {
            SolveAffineCoefficients(rect.X, rect.Y, rect.X + rect.Width, rect.Y,
                    rect.X, rect.Y + rect.Height, plgpts[0].X, plgpts[1].X, plgpts[2].X,
                    out this.m11, out this.m21, out this.dx);
            SolveAffineCoefficients(rect.X, rect.Y, rect.X + rect.Width, rect.Y,
                     rect.X, rect.Y + rect.Height, plgpts[0].Y, plgpts[1].Y, plgpts[2].Y,
                     out this.m12, out this.m22, out this.dy);
        }


        public void Multiply(PdfMatrix matrix)
        {
            Multiply(matrix, PdfMatrixOrder.Prepend);
        }
        /// <summary>
        /// Prepend computes matrix × this, Append computes this × matrix; any other order value
        /// leaves the matrix unchanged.
        /// </summary>
        public void Multiply(PdfMatrix matrix, PdfMatrixOrder order)
        {
            if (order == PdfMatrixOrder.Prepend)
            {
                MultiplyMatrices(matrix, this);
            }
            else if (order == PdfMatrixOrder.Append)
            {
                MultiplyMatrices(this, matrix);
            }
        }

        public void Translate(float offsetX, float offsetY)
        {
            Translate(offsetX, offsetY, PdfMatrixOrder.Prepend);
        }

        public void Translate(float offsetX, float offsetY, PdfMatrixOrder order)
        {
                this.Multiply(new PdfMatrix(1, 0, 0, 1, offsetX, offsetY), order);
        }

        public void Scale(float scaleX, float scaleY)
        {
            Scale(scaleX, scaleY, PdfMatrixOrder.Prepend);
        }

        public void Scale(float scaleX, float scaleY, PdfMatrixOrder order)
        {
            this.Multiply(new PdfMatrix(scaleX, 0, 0, scaleY, 0, 0), order);
        }

        public void Rotate(float angle)
        {
            Rotate(angle, PdfMatrixOrder.Prepend);
        }

        public void Rotate(float angle, PdfMatrixOrder order)
        {
            // At 90 degrees this is about (0, 1, -1, 0), so (1, 0) maps to roughly (0, 1); the
            // cosine is not exactly zero after float conversion.
            Multiply(new PdfMatrix((float)(Math.Cos(DegreeToRadian(angle))), (float)(Math.Sin(DegreeToRadian(angle))), -(float)(Math.Sin(DegreeToRadian(angle))), (float)(Math.Cos(DegreeToRadian(angle))), 0, 0), order);
        }

        public void Skew(float angleX, float angleY)
        {
            Skew(angleX, angleY, PdfMatrixOrder.Prepend);
        }

        public void Skew(float angleX, float angleY, PdfMatrixOrder order)
        {
                // tan(angleX) goes into m21, so x gains y·tan(angleX); at 45 degrees (0, 1) maps
                // to about (1, 1).
                Multiply(new PdfMatrix(1, (float)(Math.Tan(DegreeToRadian(angleY))), (float)(Math.Tan(DegreeToRadian(angleX))), 1, 0, 0), order);
        }

        public void Shear(float shearX, float shearY)
        {
            Shear(shearX, shearY, PdfMatrixOrder.Prepend);
        }

        public void Shear(float shearX, float shearY, PdfMatrixOrder order)
        {
                // Unlike Skew, the factors are used as given: shearX in m21, shearY in m12.
                Multiply(new PdfMatrix(1, shearY, shearX, 1, 0, 0), order);
        }

        /// <summary>
        /// Both operands are copied through Elements before any field is written, which keeps the
        /// product correct when left or right is this instance.
        /// </summary>
        private void MultiplyMatrices(PdfMatrix left, PdfMatrix right)
        {
            float[] array = left.Elements;
            float[] array2 = right.Elements;
            this.m11               = array[0] * array2[0] + array[1] * array2[2];
            this.m12 = array[0] * array2[1] + array[1] * array2[3];
            this.m21               = array[2] * array2[0] + array[3] * array2[2];
            this.m22             = array[2] * array2[1] + array[3] * array2[3];
            this.dx             = array[4] * array2[0] + array[5] * array2[2] + array2[4];
            this.dy             = array[4] * array2[1] + array[5] * array2[3] + array2[5];
        }

        /// <summary>
        /// Solves a·x + b·y + c = v through three points by Cramer's rule. For the rectangle
        /// corners the shared divisor works out to width × height, so a zero-size rectangle yields
        /// infinite or NaN coefficients.
        /// </summary>
        private void SolveAffineCoefficients(float x0, float y0, float x1, float y1, float x2, float y2, float v0, float v1, float v2, out float a, out float b, out float c)
        {
            a = (y0 * v2 - y0 * v1 - y1 * v2 + y1 * v0 + y2 * v1 - y2 * v0) / (x0 * y1 - x0 * y2 - x1 * y0 + x1 * y2 + x2 * y0 - x2 * y1);
            b = -(x0 * v2 - x0 * v1 - x1 * v2 + x1 * v0 + x2 * v1 - x2 * v0) / (x0 * y1 - x0 * y2 - x1 * y0 + x1 * y2 + x2 * y0 - x2 * y1);
            c = (x0 * y1 * v2 - x0 * y2 * v1 - x1 * y0 * v2 + x1 * y2 * v0 + x2 * y0 * v1 - x2 * y1 * v0) / (x0 * y1 - x0 * y2 - x1 * y0 + x1 * y2 + x2 * y0 - x2 * y1);
        }

        public double DegreeToRadian(double degree)
        {
            return (degree * Math.PI / 180.0f);
        }
    }
}
