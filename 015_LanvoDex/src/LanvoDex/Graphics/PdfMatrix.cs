using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents a 3 by 3 matrix that represents a geometric transform.
	/// </summary>
	public class PdfMatrix
	{
		private float m_elem11 = 1.0f;
		private float m_elem21 = 0.0f;
		private byte m_flags;
		private float m_elem12 = 0.0f;
		private float m_elem22 = 1.0f;
		private float offsetX = 0.0f;
		private float offsetY = 0.0f;

		/// <summary>
		/// Gets the x translation value (the dx value, or the bottom row of the matrix).
		/// </summary>
		/// <value>The x translation value (the dx value, or the bottom row of the matrix).</value>
		public float OffsetX
		{
			get
			{
				return this.offsetX;
			}
		}

		/// <summary>
		/// Gets the y translation value (dy, or the bottom row of the matrix).
		/// </summary>
		/// <value>The y translation value (dy, or the bottom row of the matrix).</value>
		public float OffsetY
		{
			get
			{
				return this.offsetY;
			}
		}

		/// <summary>
		/// Gets an array of floating-point values that represents the elements of this affine matrix.
		/// </summary>
		/// <value>An array of floating-point values that represents the elements of this affine matrix.</value>
		public float[] Elements
		{
			get
			{
				return new float[] {
				this.m_elem11,
				this.m_elem12,
				this.m_elem21,
				this.m_elem22,
				this.offsetX,
				this.offsetY};
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMatrix"/> class.
		/// </summary>
		public PdfMatrix()
		{
			this.m_elem11 = 1.0f;
			this.m_elem12 = 0.0f;
			this.m_elem21 = 0.0f;
			this.m_elem22 = 1.0f;
			this.offsetX = 0.0f;
			this.offsetY = 0.0f;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMatrix"/> class.
		/// </summary>
		/// <param name="m11">The value in the first row and first column of the new <see cref="PdfMatrix"/>.</param>
		/// <param name="m12">The value in the first row and second column of the new <see cref="PdfMatrix"/>.</param>
		/// <param name="m21">The value in the second row and first column of the new <see cref="PdfMatrix"/>.</param>
		/// <param name="m22">The value in the second row and second column of the new <see cref="PdfMatrix"/>.</param>
		/// <param name="dx">The x translation value (dx value, or bottom row of the matrix) in the new <see cref="PdfMatrix"/>.</param>
		/// <param name="dy">The y translation value (dy value, or bottom row of the matrix) in the new <see cref="PdfMatrix"/>.</param>
		public PdfMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
		{
			this.m_elem11 = m11;
			this.m_elem12 = m12;
			this.m_elem21 = m21;
			this.m_elem22 = m22;
			this.offsetX = dx;
			this.offsetY = dy;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMatrix"/> class.
		/// </summary>
		/// <param name="rect">A <see cref="Rectangle"/> that represents the rectangle to be transformed.</param>
		/// <param name="plgpts">An array of three <see cref="Point"/> structures that represent the points to which the rectangle is transformed.</param>
		public PdfMatrix(Rectangle rect, Point[] plgpts)
		{
			ConvertToMatrix((float)rect.X, (float)rect.Y, (float)(rect.X + rect.Width),
			(float)rect.Y, (float)rect.X, (float)(rect.Y + rect.Height), (float)plgpts[0].X,
			(float)plgpts[1].X, (float)plgpts[2].X, out m_elem11, out m_elem21, out offsetX);
			ConvertToMatrix((float)rect.X, (float)rect.Y, (float)(rect.X + rect.Width),
			(float)rect.Y, (float)rect.X, (float)(rect.Y + rect.Height), (float)plgpts[0].Y,
			(float)plgpts[1].Y, (float)plgpts[2].Y, out m_elem12, out m_elem22, out offsetY);
		}

		public PdfMatrix(RectangleF rect, PointF[] plgpts)
		{
			ConvertToMatrix(rect.X, rect.Y, rect.X + rect.Width,
			rect.Y, rect.X, rect.Y + rect.Height, plgpts[0].X,
			plgpts[1].X, plgpts[2].X, out m_elem11, out m_elem21, out offsetX);
			ConvertToMatrix(rect.X, rect.Y, rect.X + rect.Width,
			rect.Y, rect.X, rect.Y + rect.Height, plgpts[0].Y,
			plgpts[1].Y, plgpts[2].Y, out m_elem12, out m_elem22, out offsetY);
		}
		/// <summary>
		/// Multiplies the specified matrixs.
		/// </summary>
		/// <param name="matrix">The <see cref="PdfMatrix"/> to multiply.</param>
		public void Multiply(PdfMatrix matrix)
		{
			this.Multiply(matrix, PdfMatrixOrder.Prepend);
		}

		/// <summary>
		/// Multiplies the specified matrix by the specified order.
		/// </summary>
		/// <param name="matrix">The <see cref="PdfMatrix"/> to multiply.</param>
		/// <param name="order">The <see cref="PdfMatrixOrder"/> in which to multiply the matrixs.</param>
		public void Multiply(PdfMatrix matrix, PdfMatrixOrder order)
		{
			if (order == PdfMatrixOrder.Prepend)
			{
				Multiply(matrix, this);
			}
			else
			{
				if (order != PdfMatrixOrder.Append)
				{
					return;
				}
				Multiply(this, matrix);
			}
		}

		/// <summary>
		/// Applies a translation vector to this matrix by prepending the translation vector.
		/// </summary>
		/// <param name="offsetX">The x value by which to translate this matrix.</param>
		/// <param name="offsetY">The y value by which to translate this matrix.</param>
		public void Translate(float offsetX, float offsetY)
		{
			this.Translate(offsetX, offsetY, PdfMatrixOrder.Prepend);
		}

		/// <summary>
		/// Applies a translation vector to this matrix in the specified order.
		/// </summary>
		/// <param name="offsetX">The x value by which to translate this matrix.</param>
		/// <param name="offsetY">The y value by which to translate this matrix.</param>
		/// <param name="order"> A <see cref="PdfMatrixOrder"/> that specifies the order in which to apply the translation.</param>
		public void Translate(float offsetX, float offsetY, PdfMatrixOrder order)
		{
			this.Multiply(new PdfMatrix(1f, 0f, 0f, 1f, offsetX, offsetY), order);
		}

		/// <summary>
		/// Applies the specified scale vector to this <see cref="PdfMatrix"/> by prepending the scale vector.
		/// </summary>
		/// <param name="scaleX">The value by which to scale this <see cref="PdfMatrix"/> in the x axis direction.</param>
		/// <param name="scaleY">The value by which to scale this <see cref="PdfMatrix"/> in the y axis direction.</param>
		public void Scale(float scaleX, float scaleY)
		{
			this.Scale(scaleX, scaleY, PdfMatrixOrder.Prepend);
		}

		/// <summary>
		/// Applies the specified scale vector to this <see cref="PdfMatrix"/> using the specified order.
		/// </summary>
		/// <param name="scaleX">The value by which to scale this <see cref="PdfMatrix"/> in the x axis direction.</param>
		/// <param name="scaleY">The value by which to scale this <see cref="PdfMatrix"/> in the y axis direction.</param>
		/// <param name="order">An <see cref="PdfMatrixOrder"/> that specifies the order in which to apply the scale operation.</param>
		public void Scale(float scaleX, float scaleY, PdfMatrixOrder order)
		{
			this.Multiply(new PdfMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f), order);
		}

		/// <summary>
		/// Applies the specified rotation to this <see cref="PdfMatrix"/> by prepending the rotation.
		/// </summary>
		/// <param name="angle">The angle of rotation.</param>
		public void Rotate(float angle)
		{
			this.Rotate(angle, PdfMatrixOrder.Prepend);
		}

		/// <summary>
		/// Applies the specified rotation to this <see cref="PdfMatrix"/> using the specified order.
		/// </summary>
		/// <param name="angle">The angle of rotation</param>
		/// <param name="order">An <see cref="PdfMatrixOrder"/> that specifies the order in which to apply the rotation.</param>
		public void Rotate(float angle, PdfMatrixOrder order)
		{
			this.Multiply(new PdfMatrix((float)Math.Cos(DegreeToRadian(angle)), (float)Math.Sin(DegreeToRadian(angle)), -(float)Math.Sin(DegreeToRadian(angle)), (float)Math.Cos(DegreeToRadian(angle)), 0f, 0f), order);
		}

		/// <summary>
		/// Applies the specified shear vector to this matrix by prepending the shear vector.
		/// </summary>
		/// <param name="angleX">The horizontal shear factor.</param>
		/// <param name="angleY">The vertical shear factor.</param>

		public void Skew(float angleX, float angleY)
		{
			this.Skew(angleX, angleY, PdfMatrixOrder.Prepend);
		}

		/// <summary>
		/// Applies the specified shear vector to this matrix in the specified order.
		/// </summary>
		/// <param name="angleX">The horizontal shear factor.</param>
		/// <param name="angleY">The vertical shear factor.</param>
		/// <param name="order">The order in which to apply the shear.</param>
		public void Skew(float angleX, float angleY, PdfMatrixOrder order)
		{
			this.Multiply(new PdfMatrix(1f, (float)Math.Tan(DegreeToRadian(angleY)), (float)Math.Tan(DegreeToRadian(angleX)), 1f, 0f, 0f), order);
		}

		/// <summary>
		/// Applies the specified shear vector to this matrix by prepending the shear vector.
		/// </summary>
		/// <param name="shearX">The horizontal shear factor.</param>
		/// <param name="shearY">The vertical shear factor.</param>

		public void Shear(float shearX, float shearY)
		{
			this.Shear(shearX, shearY, PdfMatrixOrder.Prepend);
		}

		/// <summary>
		/// Applies the specified shear vector to this <see cref="PdfMatrix"/> in the specified order.
		/// </summary>
		/// <param name="shearX">The horizontal shear factor.</param>
		/// <param name="shearY">The vertical shear factor.</param>
		/// <param name="order">The order in which to apply the shear.</param>
		public void Shear(float shearX, float shearY, PdfMatrixOrder order)
		{
			this.Multiply(new PdfMatrix(1f, shearY, shearX, 1f, 0f, 0f), order);
		}

		private void Multiply(PdfMatrix first, PdfMatrix second)
		{
			float[] numArray = first.Elements;
			float[] numArray2 = second.Elements;
			this.m_elem11 = numArray[0] * numArray2[0] + numArray[1] * numArray2[2];
			this.m_elem12 = numArray[0] * numArray2[1] + numArray[1] * numArray2[3];
			this.m_elem21 = numArray[2] * numArray2[0] + numArray[3] * numArray2[2];
			this.m_elem22 = numArray[2] * numArray2[1] + numArray[3] * numArray2[3];
			this.offsetX = numArray[4] * numArray2[0] + numArray[5] * numArray2[2] + numArray2[4];
			this.offsetY = numArray[4] * numArray2[1] + numArray[5] * numArray2[3] + numArray2[5];
		}

		public double DegreeToRadian(double degree)
		{
			return degree * Math.PI / 180.0;
		}
		private double RadianToDegree(double radian)
		{
			return (radian * 180.0 / Math.PI);
		}

		private void ConvertToMatrix(int x1, int y1, int x2, int y2,
		int x3, int y3, int x1a, int x2a, int x3a, out int ma, out int mb, out int c)
		{
			ma = (y1 * x3a - y1 * x2a - y2 * x3a + y2 * x1a + y3 * x2a - y3 * x1a) / (x1 * y2 - x1 * y3 -
			x2 * y1 + x2 * y3 + x3 * y1 - x3 * y2);
			mb = -(x1 * x3a - x1 * x2a - x2 * x3a + x2 * x1a + x3 * x2a - x3 * x1a) / (x1 * y2 - x1 * y3 -
			x2 * y1 + x2 * y3 + x3 * y1 - x3 * y2);
			c = (x1 * y2 * x3a - x1 * y3 * x2a - x2 * y1 * x3a + x2 * y3 * x1a + x3 * y1 *
			x2a - x3 * y2 * x1a) / (x1 * y2 - x1 * y3 - x2 * y1 + x2 * y3 + x3 * y1 - x3 * y2);
		}
		private void ConvertToMatrix(float x1, float y1, float x2, float y2, float x3, float y3, float x1a, float x2a, float x3a, out float ma, out float mb, out float c)
		{
			ma = (y1 * x3a - y1 * x2a - y2 * x3a + y2 * x1a + y3 * x2a - y3 * x1a) / (x1 * y2 - x1 * y3 - x2 * y1 + x2 * y3 + x3 * y1 - x3 * y2);
			mb = -(x1 * x3a - x1 * x2a - x2 * x3a + x2 * x1a + x3 * x2a - x3 * x1a) / (x1 * y2 - x1 * y3 - x2 * y1 + x2 * y3 + x3 * y1 - x3 * y2);
			c = (x1 * y2 * x3a - x1 * y3 * x2a - x2 * y1 * x3a + x2 * y3 * x1a + x3 * y1 * x2a - x3 * y2 * x1a) / (x1 * y2 - x1 * y3 - x2 * y1 + x2 * y3 + x3 * y1 - x3 * y2);
		}

	}
}
