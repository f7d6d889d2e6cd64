/*
 * Holds a 5×5 float matrix that recolors ArgbColor values: Transform treats a color as the row
 * vector (R, G, B, A, 255) and multiplies it by the matrix, and Multiply chains two matrices so
 * one transform does the work of both. The public parameterless constructor starts from identity,
 * and the private one can start from all zeros so products can be accumulated into it.
 */
using LanvoDex.Actions;

using System;



using System.Drawing;






[System.Reflection.DefaultMember("Item")]
internal class ArgbColorMatrix
{
    public ArgbColorMatrix() : this(true)
    {
    }

    public const int Size = 5;

    private readonly float[,] values = new float[5, 5];

	/// <summary>
	/// Copies the first five entries of the first five rows, so a shorter jagged array throws
	/// IndexOutOfRangeException.
	/// </summary>
	public ArgbColorMatrix(float[][] A_0)
	{
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				this.values[i, j] = A_0[i][j];
			}
		}
	}

	private ArgbColorMatrix(bool A_0)
	{
		if (A_0)
		{
			for (int i = 0; i < 5; i++)
			{
				this.values[i, i] = 1f;
			}
		}
	}

	public bool IsIdentity()
	{
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				float num = this.values[i, j];
				if (i == j)
				{
					if (num != 1f)
					{
						return false;
					}
				}
				else if (num != 0f)
				{
					return false;
				}
			}
		}
		return true;
	}

	public float GetValue(int A_0, int A_1)
    {
        return this.values[A_0, A_1];
    }

	public void SetValue(int A_0, int A_1, float A_2)
	{
		if (A_0 > 4 || A_1 > 4)
		{
			throw new IndexOutOfRangeException(":) Heyoka");
		}
		this.values[A_0, A_1] = A_2;
	}

	public static ArgbColorMatrix Multiply(ArgbColorMatrix A_0, ArgbColorMatrix A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(":) Heyoka");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(":) Heyoka");
		}
		ArgbColorMatrix result = new ArgbColorMatrix(false);
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				for (int k = 0; k < 5; k++)
				{
					// Accumulates row i of the left matrix times column j of the right, so
					// Transform with the product gives the same color as transforming by A_0 and
					// then by A_1.
					result.SetValue(i, j, result.GetValue(i, j) + A_0.GetValue(i, k) * A_1.GetValue(k, j));
				}
			}
		}
		return result;
	}

	public static ArgbColor Transform(ArgbColor A_0, ArgbColorMatrix A_1)
	{
		// Column 0 yields red, and row 4 is a constant offset scaled by 255: for example, entry
		// (4,0) = 0.5 adds 127.5 to red before clamping.
		int red = ColorMath.Clamp((double)((float)A_0.R() * A_1.GetValue(0, 0) + (float)A_0.G() * A_1.GetValue(1, 0) + (float)A_0.B() * A_1.GetValue(2, 0) + (float)A_0.A() * A_1.GetValue(3, 0) + 255f * A_1.GetValue(4, 0)));
		int green = ColorMath.Clamp((double)((float)A_0.R() * A_1.GetValue(0, 1) + (float)A_0.G() * A_1.GetValue(1, 1) + (float)A_0.B() * A_1.GetValue(2, 1) + (float)A_0.A() * A_1.GetValue(3, 1) + 255f * A_1.GetValue(4, 1)));
		int blue = ColorMath.Clamp((double)((float)A_0.R() * A_1.GetValue(0, 2) + (float)A_0.G() * A_1.GetValue(1, 2) + (float)A_0.B() * A_1.GetValue(2, 2) + (float)A_0.A() * A_1.GetValue(3, 2) + 255f * A_1.GetValue(4, 2)));
		int alpha = ColorMath.Clamp((double)((float)A_0.R() * A_1.GetValue(0, 3) + (float)A_0.G() * A_1.GetValue(1, 3) + (float)A_0.B() * A_1.GetValue(2, 3) + (float)A_0.A() * A_1.GetValue(3, 3) + 255f * A_1.GetValue(4, 3)));
		return new ArgbColor(alpha, red, green, blue);
	}}
