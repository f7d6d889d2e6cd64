/*
 * Base class for point transforms: GetPoint packs one x,y pair into a two-element array, lets the
 * subclass's Transform rewrite it in place, and reads it back as a PointF.
 */
using System.Drawing;

internal abstract class Filter
{
    internal Filter()
    {
    }

    internal virtual PointF GetPoint(float x, float y)
    {
        float[] array = new float[2];
        array[0] = x;
        array[1] = y;
        float[] array2 = array;
        Transform(array2);
        return new PointF(array2[0], array2[1]);
    }

    internal abstract void Transform(float[] points);
}
