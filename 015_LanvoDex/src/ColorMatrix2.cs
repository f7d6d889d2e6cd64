using System;

/// <summary>
/// 5x5 color matrix.
/// </summary>
internal class ColorMatrix2
{
	/// <summary>
	/// Matrices dimension.
	/// </summary>
	public const int Size = 5;

	/// <summary>
	/// Creates a new instance of the <see cref="ColorMatrix2"/> class.
	/// </summary>
	public ColorMatrix2() : this(true)
	{
	}

	/// <summary>
	/// Matrix values.
	/// </summary>
	private readonly float[,] values = new float[Size, Size];

	/// <summary>
	/// Creates a new instance of the <see cref="ColorMatrix2"/> class.
	/// </summary>
	/// <param name="source">Input array to create from</param>
	public ColorMatrix2(float[][] source)
	{
		for (int row = 0; row < Size; row++)
		{
			for (int column = 0; column < Size; column++)
			{
				values[row, column] = source[row][column];
			}
		}
	}

	/// <summary>
	/// Creates a new instance of the <see cref="ColorMatrix2"/> class.
	/// </summary>
	/// <param name="identity">If <c>true</c> - to make neutral matrix.</param>
	private ColorMatrix2(bool identity)
	{
		if (identity)
		{
			for (int index = 0; index < Size; index++)
			{
				values[index, index] = 1.0f;
			}
		}
	}

	/// <summary>
	/// Returns a value indicating whether current matrix is identity.
	/// </summary>
	/// <returns>True if the matrix is identity.</returns>
	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsIdentity()
	{
		for (int row = 0; row < Size; row++)
		{
			for (int column = 0; column < Size; column++)
			{
				float value = values[row, column];
				if (!(row == column && value == 1.0f || row != column && value == 0.0f))
				{
					return false;
				}
			}
		}
		return true;
	}

	#region " Indexer "

	/// <summary>
	/// Matrix value.
	/// </summary>
	/// <param name="row">Row</param>
	/// <param name="column">Column</param>
	/// <returns>Matrix value.</returns>
	public float this[int row, int column]
	{
		get
		{
			return values[row, column];
		}
		set
		{
			if (row > Size - 1 || column > Size - 1)
			{
				throw new IndexOutOfRangeException();
			}
			values[row, column] = value;
		}
	}

	// SetValue(row, column, value): the method form 062 PdfPolyGonStyledPen calls (= the indexer setter).
	public void SetValue(int row, int column, float value) { this[row, column] = value; }

	#endregion

	#region " Matrices operations "

	/// <summary>
	/// Multiplies the specified matrices.
	/// </summary>
	/// <param name="first">The matrix A.</param>
	/// <param name="second">The matrix B.</param>
	/// <returns>Result of matrix multiplication.</returns>
	public static ColorMatrix2 Multiply(ColorMatrix2 first, ColorMatrix2 second)
	{
		if (first == null)
		{
			throw new ArgumentNullException();
		}
		if (second == null)
		{
			throw new ArgumentNullException();
		}

		ColorMatrix2 result = new ColorMatrix2(false);
		for (int row = 0; row < Size; row++)
		{
			for (int column = 0; column < Size; column++)
			{
				for (int index = 0; index < Size; index++)
				{
					result[row, column] = result[row, column] + first[row, index] * second[index, column];
				}
			}
		}
		return result;
	}

	#endregion

	/// <summary>
	/// Converts color components by multiplying the color components to the matrix.
	/// </summary>
	/// <param name="color">The color components.</param>
	/// <param name="matrix">The matrix.</param>
	/// <returns>Converted color components</returns>
	public static ArgbColor TransformColor(ArgbColor color, ColorMatrix2 matrix)
	{
		int red = MathHelper.TruncateToInt((double)(color.xyx() * matrix[0, 0] + color.xyy() * matrix[1, 0] + color.xyz() * matrix[2, 0] + color.xyw() * matrix[3, 0] + 255f * matrix[4, 0]));
		int green = MathHelper.TruncateToInt((double)(color.xyx() * matrix[0, 1] + color.xyy() * matrix[1, 1] + color.xyz() * matrix[2, 1] + color.xyw() * matrix[3, 1] + 255f * matrix[4, 1]));
		int blue = MathHelper.TruncateToInt((double)(color.xyx() * matrix[0, 2] + color.xyy() * matrix[1, 2] + color.xyz() * matrix[2, 2] + color.xyw() * matrix[3, 2] + 255f * matrix[4, 2]));
		int alpha = MathHelper.TruncateToInt((double)(color.xyx() * matrix[0, 3] + color.xyy() * matrix[1, 3] + color.xyz() * matrix[2, 3] + color.xyw() * matrix[3, 3] + 255f * matrix[4, 3]));
		return new ArgbColor(alpha, red, green, blue);
	}
}
