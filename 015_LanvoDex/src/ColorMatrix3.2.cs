/*
 * Builds 4×5 float color matrices for saturation, hue rotation, luminance or caller-supplied rows,
 * and tags each with an integer kind that GetKind reports. Each static factory creates an
 * instance, sets kind and the matrix array, and returns it. A bitmap can be attached and read back
 * separately from the matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class ColorMatrix3
{
	private float[,] matrix;

	private Bitmap bitmap;

	/// <summary>
	/// Set to 0 by FromRows, 1 by saturation, 2 by hue rotation and 3 by luminance; an instance
	/// returned for rejected FromRows input also reads 0, with a null matrix.
	/// </summary>
	private int kind;

	/// <summary>
	/// Only the last row holds weights. This one array is shared by every CreateLuminance result,
	/// so a change made through GetMatrix shows in all of them.
	/// </summary>
	private static float[,] luminanceMatrix = new float[4, 5] { { 0f, 0f, 0f, 0f, 0f }, { 0f, 0f, 0f, 0f, 0f }, { 0f, 0f, 0f, 0f, 0f }, { 0.2125f, 0.7154f, 0.0721f, 0f, 0f } };

	public static ColorMatrix3 FromRows(float[][] rows)
	{
		// Null or wrongly sized input gives an empty instance instead of an exception.
		if (rows == null || rows.Length != 4)
		{
			return new ColorMatrix3();
		}
		float[,] array = new float[4, 5];
		for (int i = 0; i < 4; i++)
		{
			float[] row = rows[i];
			if (row == null || row.Length != 5)
			{
				return new ColorMatrix3();
			}
			// Values are copied one by one, so later edits to the caller's rows don't reach the
			// matrix.
			for (int j = 0; j < 5; j++)
			{
				array[i, j] = row[j];
			}
		}
		ColorMatrix3 result = new ColorMatrix3();
		result.kind = 0;
		result.matrix = array;
		return result;
	}

	public Bitmap GetBitmap()
	{
		return bitmap;
	}

	public static ColorMatrix3 CreateLuminance()
	{
		ColorMatrix3 result = new ColorMatrix3();
		result.kind = 3;
		result.matrix = luminanceMatrix;
		return result;
	}

	public int GetKind()
	{
		return kind;
	}

	public float[,] GetMatrix()
	{
		return matrix;
	}

	public static ColorMatrix3 CreateSaturation(float saturation)
	{
		ColorMatrix3 result = new ColorMatrix3();
		result.kind = 1;
		float[,] array = new float[4, 5];
		// Saturation 1 gives the identity (0.213 + 0.787 = 1, and the off-diagonal terms cancel);
		// saturation 0 makes all three rows (0.213, 0.715, 0.072), which is gray.
		array[0, 0] = 0.213f + 0.787f * saturation;
		array[0, 1] = 0.715f - 0.715f * saturation;
		array[0, 2] = 0.072f - 0.072f * saturation;
		array[1, 0] = 0.213f - 0.213f * saturation;
		array[1, 1] = 0.715f + 0.285f * saturation;
		array[1, 2] = 0.072f - 0.072f * saturation;
		array[2, 0] = 0.213f - 0.213f * saturation;
		array[2, 1] = 0.715f - 0.715f * saturation;
		array[2, 2] = 0.072f + 0.928f * saturation;
		// Keeps alpha; the fifth column stays zero, so no offset is added.
		array[3, 3] = 1f;
		result.matrix = array;
		return result;
	}

	public void SetBitmap(Bitmap value)
	{
		bitmap = value;
	}

	public static ColorMatrix3 CreateHueRotation(float angle)
	{
		ColorMatrix3 result = new ColorMatrix3();
		result.kind = 2;
		// The angle is in radians; at 0, cos is 1 and sin is 0, which yields the identity.
		float cos = (float)Math.Cos(angle);
		float sin = (float)Math.Sin(angle);
		float m00 = 0.213f + cos * 0.787f - sin * 0.213f;
		float m10 = 0.213f - cos * 0.213f + sin * 0.143f;
		float m20 = 0.213f - cos * 0.213f - sin * 0.787f;
		float m01 = 0.715f - cos * 0.715f - sin * 0.715f;
		float m11 = 0.715f + cos * 0.285f + sin * 0.14f;
		float m21 = 0.715f - cos * 0.715f + sin * 0.715f;
		float m02 = 0.072f - cos * 0.072f + sin * 0.928f;
		float m12 = 0.072f - cos * 0.072f - sin * 0.283f;
		float m22 = 0.072f + cos * 0.928f + sin * 0.072f;
		float[,] array = new float[4, 5];
		array[0, 0] = m00;
		array[0, 1] = m01;
		array[0, 2] = m02;
		array[1, 0] = m10;
		array[1, 1] = m11;
		array[1, 2] = m12;
		array[2, 0] = m20;
		array[2, 1] = m21;
		array[2, 2] = m22;
		array[3, 3] = 1f;
		result.matrix = array;
		return result;
	}
}
