/*
 * Thin static wrappers over System.Array casts and queries: treat an object as an array, read its
 * length or an element, and get upper bounds of two-dimensional object, int and double arrays.
 */
using System;

internal class ArrayHelper
{
    internal static bool IsArray(object value)
    {
        return value is Array;
    }

    internal static Array AsArray(object value)
    {
        // The cast throws InvalidCastException when value is not an array, so check with IsArray
        // first.
        return (Array)value;
    }

    internal static object GetElement(object array, int index)
    {
        return ((Array)array).GetValue(index);
    }

    internal static int GetLength(object array)
    {
        return ((Array)array).Length;
    }

    internal static Array CreateArray(int length)
    {
        // Each element is itself an Array reference and starts as null.
        return new Array[length];
    }

    internal static double[] ToDoubleArray(Array array)
    {
        return (double[])array;
    }

    internal static int GetUpperBound(object[,] array, int dimension)
    {
        // The result is the last valid index of that dimension, so an empty dimension gives -1.
        return array.GetUpperBound(dimension);
    }

    internal static int GetUpperBound(int[,] array, int dimension)
    {
        return array.GetUpperBound(dimension);
    }

    internal static int GetUpperBound(double[,] array, int dimension)
    {
        return array.GetUpperBound(dimension);
    }
}
