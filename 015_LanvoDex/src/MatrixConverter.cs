/*
 * Converts between TransformMatrix2 and System.Drawing.Drawing2D.Matrix, and renders matrices,
 * points and numbers as text built from their raw bytes. The six TransformMatrix2 fields go in the
 * order Matrix takes them: m11, m12, m21, m22, dx, dy. FromMatrix reads Elements back in that same
 * order.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class MatrixConverter
{
	/// <summary>
	/// With a private constructor, no instance can be created from outside.
	/// </summary>
	private MatrixConverter()
	{
	}

	public static Matrix ToMatrix(TransformMatrix2 matrix)
	{
		return new Matrix(matrix.ᜐ, matrix.qrh, matrix.qri, matrix.ᜌ, matrix.ᜊ, matrix.ᜍ);
	}

	public static TransformMatrix2 FromMatrix(Matrix matrix)
	{
		float[] elements = matrix.Elements;
		return new TransformMatrix2(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public static string FormatMatrix(TransformMatrix2 matrix)
	{
		int formatId = 13;
		// Each float becomes its 4 bytes from BitConverter, in the machine's byte order, before
		// NameComparer.ᜀ turns them into text.
		return string.Format(PdfNamedAction.b("", formatId), new object[]
		{
			NameComparer.ᜀ(BitConverter.GetBytes(matrix.ᜐ), 0, 4, true),
			NameComparer.ᜀ(BitConverter.GetBytes(matrix.qrh), 0, 4, true),
			NameComparer.ᜀ(BitConverter.GetBytes(matrix.qri), 0, 4, true),
			NameComparer.ᜀ(BitConverter.GetBytes(matrix.ᜌ), 0, 4, true),
			NameComparer.ᜀ(BitConverter.GetBytes(matrix.ᜊ), 0, 4, true),
			NameComparer.ᜀ(BitConverter.GetBytes(matrix.ᜍ), 0, 4, true)
		});
	}

	public static string FormatPoint(System.Drawing.PointF point)
	{
		int formatId = 16;
		return string.Format(PdfNamedAction.b("", formatId), NameComparer.ᜀ(BitConverter.GetBytes(point.X), 0, 4, true), NameComparer.ᜀ(BitConverter.GetBytes(point.Y), 0, 4, true));
	}

	public static string FormatSingle(float value)
	{
		return NameComparer.ᜀ(BitConverter.GetBytes(value), 0, 4, true);
	}

	public static string FormatDouble(double value)
	{
		// A double contributes 8 bytes, where a float contributes 4.
		return NameComparer.ᜀ(BitConverter.GetBytes(value), 0, 8, true);
	}
}
