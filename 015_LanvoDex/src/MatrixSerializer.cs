/*
 * Converts between TransformMatrix and the System.Drawing Matrix, and turns matrices, points and
 * numbers into strings. ToMatrix and FromMatrix map the same six values in the same order: four
 * linear elements followed by the two offsets. Each Serialize overload takes the value's raw bytes
 * from BitConverter and passes them to one shared helper, four bytes per float and eight per
 * double.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class MatrixSerializer
{
	/// <summary>
	/// The private constructor prevents instances; every member is static.
	/// </summary>
	private MatrixSerializer()
	{
	}

	public static Matrix ToMatrix(TransformMatrix matrix)
	{
		return new Matrix(matrix.ᜐ(), matrix.qqb(), matrix.qqc(), matrix.ᜌ(), matrix.ᜊ(), matrix.ᜍ());
	}

	public static TransformMatrix FromMatrix(Matrix matrix)
	{
		float[] elements = matrix.Elements;
		return new TransformMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public static string Serialize(TransformMatrix matrix)
	{
		return string.Format(PdfNamedAction.b("", 4), new object[]
		{
			StreamHelper.ᜀ(BitConverter.GetBytes(matrix.ᜐ()), 0, 4, true),
			StreamHelper.ᜀ(BitConverter.GetBytes(matrix.qqb()), 0, 4, true),
			StreamHelper.ᜀ(BitConverter.GetBytes(matrix.qqc()), 0, 4, true),
			StreamHelper.ᜀ(BitConverter.GetBytes(matrix.ᜌ()), 0, 4, true),
			StreamHelper.ᜀ(BitConverter.GetBytes(matrix.ᜊ()), 0, 4, true),
			StreamHelper.ᜀ(BitConverter.GetBytes(matrix.ᜍ()), 0, 4, true)
		});
	}

	public static string Serialize(PointF point)
	{
		return string.Format(PdfNamedAction.b("", 17), StreamHelper.ᜀ(BitConverter.GetBytes(point.X), 0, 4, true), StreamHelper.ᜀ(BitConverter.GetBytes(point.Y), 0, 4, true));
	}

	public static string Serialize(float value)
	{
		return StreamHelper.ᜀ(BitConverter.GetBytes(value), 0, 4, true);
	}

	public static string Serialize(double value)
	{
		return StreamHelper.ᜀ(BitConverter.GetBytes(value), 0, 8, true);
	}
}
