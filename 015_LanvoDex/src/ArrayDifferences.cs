/*
 * Computes successive differences of a double array: for {1, 4, 9} it returns {3, 5}. A
 * one-element array yields null, and a null or empty array throws ArgumentException.
 */
using System;
using LanvoDex.Actions;

internal class ArrayDifferences
{
	internal static double[] ComputeDifferences(double[] values)
	{
		EnsureNotEmpty(values);
		double[] array = null;
		if (values.Length > 1)
		{
			array = new double[values.Length - 1];
			for (int i = 1; i < values.Length; i++)
			{
				array[i - 1] = values[i] - values[i - 1];
			}
		}
		return array;
	}

	private static void EnsureNotEmpty(double[] values)
	{
		if (values != null && values.Length != 0)
		{
			return;
		}
		throw new ArgumentException(PdfNamedAction.b("큰욺풵촲島嬣\u06d4蒐꟯詌퉵댅늷\uebc9\uee3d㾓ꢴㆊ\u276c\u0888\ue696␢\ue6a0\u0018㔢秐⬎妤数捴᮶肺侺ⲽ", 5));
	}
}
