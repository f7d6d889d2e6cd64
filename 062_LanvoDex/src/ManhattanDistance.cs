/*
 * Adds the absolute differences of values paired by index from the two arguments while the index
 * stays below A_0.ᜀ().
 */
using LanvoDex;
using System;
internal class ManhattanDistance : sprᯧ
{
    double sprᯧ.ᜀ(sprᮀ A_0, sprᮀ A_1)
    {
        double result = 0;
        int index = 0;
        while (index < A_0.ᜀ())
        {
            result += Math.Abs(A_0.ᜀ(index) - A_1.ᜀ(index));
            index++;
        }
        return result;
    }
}
