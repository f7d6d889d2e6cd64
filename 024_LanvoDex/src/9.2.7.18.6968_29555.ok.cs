/// <summary>
/// Scales values by a fixed factor. One overload takes the largest of a number read from each
/// element of a segment and scales it, and the other builds a new vector from three scaled
/// components of the input.
/// </summary>
internal class Scaler : ContentNode
{
    private readonly double factor;

    public Scaler(double factor)
    {
        this.factor = factor;
    }

    public double __n5feceb66ffc86f38d952786c(ThemeSegment segment)
    {
        // Starting at 0 means an empty segment returns 0 and negative values never win, so values
        // 2, 5 and 3 with factor 1.5 give 7.5.
        double number = 0.0;
        Element2[] elements = segment.__nd4735e3a265e16eee03f5971();
        for (int i = 0; i < elements.Length; i++)
        {
            Element2 element = elements[i];
            if (number < element.__n6b86b273ff34fce19d6b804e().__n7902699be42c8a8e46fbbb45().fzu())
            {
                number = element.__n6b86b273ff34fce19d6b804e().__n7902699be42c8a8e46fbbb45().fzu();
            }
        }
        return number * factor;
    }

    public Vector3 __n5feceb66ffc86f38d952786c(Vector3 vector)
    {
        // A new vector is returned, and the input vector is only read.
        MutableVector result = new MutableVector();
        result.thb(vector.__n4b227777d4dd1fc61c6f884f() * factor);
        result.__nef2d127de37b942baad06145(vector.__ne7f6c011776e8db7cd330b54() * factor);
        result.thc(vector.__nef2d127de37b942baad06145() * factor);
        return result;
    }
}
