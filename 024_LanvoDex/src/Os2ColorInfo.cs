/*
 * Holds red, green, blue, alpha and an index, each as a ushort.
 */
using System;

internal struct Os2ColorInfo
{
    public ushort Red;
    public ushort Green;
    public ushort Blue;
    public ushort Alpha;
    public ushort Index;
}
