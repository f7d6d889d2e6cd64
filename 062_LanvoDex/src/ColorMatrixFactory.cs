/*
 * Builds 5x5 float colour matrices wrapped in ColorMatrixData: a tone curve, a fixed grayscale
 * mix, a two-colour difference mapping and an alpha scale. Each puts per-channel factors on the
 * diagonal and per-channel constants in the last row, and ToUnit turns 0–255 channel values into
 * 0–1. The grayscale matrix is built once and then shared through a static field, while the others
 * are built new on each call.
 */
using System;

internal class ColorMatrixFactory {
    private static ColorMatrixData grayscaleMatrix;

    internal static ColorMatrixData CreateToneMatrix(float tone, float offset)
    {
        float num;
        // The gain is continuous at 0.5. Below it, 2*tone runs from 0 to 1. Above it, the tangent
        // curve starts at 1, so tone 0.75 gives 1.1*tan(pi/4)+1 = 2.1, and it is capped at 500.
        // Above 0.99, 500 is used directly.
        if (tone < 0.5f) {
            num = 2f * tone;
        } else if (tone > 0.99f) {
            num = 500f;
        } else {
            num = Math.Min(1.1f * (float)Math.Tan(Math.PI * (tone - 0.5f)) + 1f, 500f);
        }

        // One shared constant for red, green and blue: gain 2.1 with offset 0.5 gives
        // 2.1*(-0.5)+0.5 = -0.55.
        float num3 = num * (offset - 1f) + offset;
        float[][] array = new float[5][]
        {
            new float[5] { num, 0f, 0f, 0f, 0f },
            new float[5] { 0f, num, 0f, 0f, 0f },
            new float[5] { 0f, 0f, num, 0f, 0f },
            new float[5] { 0f, 0f, 0f, 1f, 0f },
            new float[5] { num3, num3, num3, 0f, 1f }
        };
        return new ColorMatrixData(array);
    }

    internal static ColorMatrixData GetGrayscaleMatrix()
    {
        if (grayscaleMatrix == null) {
            float[][] array = new float[5][];
            array[0] = new float[5] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
            array[1] = new float[5] { 0.7154f, 0.7154f, 0.7154f, 0f, 0f };
            array[2] = new float[5] { 0.0721f, 0.0721f, 0.0721f, 0f, 0f };
            array[3] = new float[5] { 0f, 0f, 0f, 1f, 0f };
            array[4] = new float[5] { 1E-07f, 1E-07f, 1E-07f, 0f, 1f };
            grayscaleMatrix = new ColorMatrixData(array);
        }

        return grayscaleMatrix;
    }

    internal static ColorMatrixData CreateDifferenceMatrix(IColorTransform context, ThemeResolver theme, IHierarchy from, IHierarchy to)
    {
        ArgbColor obj = from.Process(theme, context);
        ArgbColor obj2 = to.Process(theme, context);
        // Input 0 maps to the from colour and input 1 to the to colour in each channel. From red
        // 100 to red 200 gives a scale of 100/255 and an offset of 100/255, so input 1 yields
        // 200/255.
        float[][] array = new float[5][]
        {
            new float[5] { ToUnit(obj2.Red - obj.Red), 0f, 0f, 0f, 0f },
            new float[5] { 0f, ToUnit(obj2.Green - obj.Green), 0f, 0f, 0f },
            new float[5] { 0f, 0f, ToUnit(obj2.Blue - obj.Blue), 0f, 0f },
            new float[5] { 0f, 0f, 0f, 1f, 0f },
            new float[5] { ToUnit(obj.Red), ToUnit(obj.Green), ToUnit(obj.Blue), 0f, 1f }
        };
        return new ColorMatrixData(array);
    }

    // CreateOpacityMatrix(alpha): the alpha-scaling matrix of the fuller (out) 024 ColorMatrixFactory copy; called by 024 ImageEditor.
    internal static ColorMatrixData CreateOpacityMatrix(int alpha)
    {
        float[][] array = new float[][]
        {
            new float[] { 1, 0, 0, 0, 0 },
            new float[] { 0, 1, 0, 0, 0 },
            new float[] { 0, 0, 1, 0, 0 },
            new float[] { 0, 0, 0, ToUnit(alpha), 0 },
            new float[] { 0, 0, 0, 0, 1 }
        };
        return new ColorMatrixData(array);
    }

    /// <summary>
    /// Channel differences can be negative, so results go down to -1.
    /// </summary>
    private static float ToUnit(int value)
    {
        return value / 255f;
    }
}
