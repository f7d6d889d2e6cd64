/*
 * Tracks the bounding box of the pixels a BlobDetector fill adds, growing it one point at a time
 * through Extend and reporting its rectangle, area and corner coordinates.
 */
using GaldeVik.WebUI;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class Blob
{
    /// <summary>
    /// MinX at int.MaxValue is the empty marker that IsEmpty tests; the first Extend with
    /// non-negative coordinates replaces all four sentinels.
    /// </summary>
    public int MinX = 2147483647;
    public int MinY = 2147483647;
    public int MaxX = -1;
    public int MaxY = -1;
    public BlobDetector Owner;
    public Blob(BlobDetector owner)
    {
        Owner = owner;
    }
    public void Extend(int x, int y)
    {
        if (x < MinX)
        {
            MinX = x;
        }
        if (x > MaxX)
        {
            MaxX = x;
        }
        if (y < MinY)
        {
            MinY = y;
        }
        if (y > MaxY)
        {
            MaxY = y;
        }
    }
    public bool IsEmpty()
    {
        return MinX == 2147483647;
    }
    [SpecialName]
    public Rectangle Bounds()
    {
        // Width and height are coordinate differences, not pixel counts: points (3,5) and (7,5)
        // give a 4 by 0 rectangle and an Area of 0.
        return new Rectangle(MinX, MinY, Math.Abs(MaxX - MinX), Math.Abs(MaxY - MinY));
    }
    [SpecialName]
    public double Area()
    {
        return Math.Abs(MaxX - MinX) * Math.Abs(MaxY - MinY);
    }
    public override string ToString()
    {
        string format = BarCodeHtmlHelper.DecodeString("", 12);
        object[] array = new object[4];
        array[0] = MinX;
        array[1] = MinY;
        array[2] = MaxX;
        array[3] = MaxY;
        return string.Format(format, array);
    }
}
