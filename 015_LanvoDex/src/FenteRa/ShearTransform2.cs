/*
 * Holds a horizontal and a vertical shear factor and builds a GDI+ Matrix from them. The factors
 * can be changed through the setters, and each GetTransform call builds a fresh matrix.
 */
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace FenteRa
{
	internal class ShearTransform2 : TransformBase2
	{
		/// <summary>
		/// The single-factor form shears both axes by the same amount.
		/// </summary>
		public ShearTransform2(float A_0) : this(A_0, A_0)
		{
		}

		public ShearTransform2(float A_0, float A_1)
		{
			this.shearX = A_0;
			this.shearY = A_1;
		}

		        [System.Runtime.CompilerServices.SpecialName]
		internal override Matrix GetTransform()
		{
			Matrix matrix = new Matrix();
			// Shear on an identity matrix maps (x, y) to (x + shearX·y, y + shearY·x), so (0.5, 0)
			// moves (0, 2) to (1, 2).
			matrix.Shear(this.ShearX(), this.ShearY());
			return matrix;
		}

        [System.Runtime.CompilerServices.SpecialName]
		public float ShearX()
		{
			return this.shearX;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_ShearX(float A_0)
		{
			this.shearX = A_0;
		}

				[System.Runtime.CompilerServices.SpecialName]
		public float ShearY()
		{
			return this.shearY;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_ShearY(float A_0)
		{
			this.shearY = A_0;
		}

		private float shearX;

		private float shearY;
	}
}
