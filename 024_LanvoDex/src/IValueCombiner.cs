/*
 * Combines two double values, first and second, into a single double.
 */
using LanvoDex.Native;

internal interface IValueCombiner
{
    double Combine(double first, double second);
}
